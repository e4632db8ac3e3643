using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Battles started from the main menu of the scene, on a device past the tutorial, as the player starts them.
public class BattleTests
{
	private static Level level
	{
		get { return SingletonMonoBehaviour<LevelManager>.Instance.Level; }
	}

	private static void Press(Component screen, string button)
	{
		tk2dUIItem item = (tk2dUIItem)Engine.Get(screen, button);
		Assert.True(StartTests.StepUntil(() => item.CanBePressed), button);
		Assert.True(item.SimulateClick(), button);
	}

	// A new device through consent, then past both tutorial matches: the battle opens from the main menu.
	// Touches the screen at the stick, moves the finger by step a frame for the given frames (checking each frame) and lifts it.
	private static void DragStick(GameScreen game, string stick, Vector2 step, int frames, Action eachFrame)
	{
		Transform stickTransform = ((Component)Engine.Get(game, stick)).transform;
		Assert.True(StartTests.StepUntil(() => stickTransform.localScale == Vector3.one, 5.0));
		Vector2 from = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.WorldToScreenPoint(stickTransform.position);
		tk2dUIItem background = ((tk2dUIItem[])Engine.Get(game, "backgroundButtons"))[0];
		Input.SetTouches(new Touch { position = from, rawPosition = from, phase = TouchPhase.Began, tapCount = 1 });
		Assert.True(background.SimulateDown());
		for (int i = 1; i <= frames; i++)
		{
			Input.SetTouches(new Touch { position = from + step * i, rawPosition = from, phase = TouchPhase.Moved, tapCount = 1 });
			PlayerLoop.Step(1f / 60f);
			eachFrame();
		}
		background.SimulateRelease(true);
		Input.SetTouches();
	}

	private static void FromMenu(Action<MainMenuScreen> run)
	{
		string device = StartTests.FirstStart();
		Application.SetPersistentDataPath(device);
		PlayerPrefs.SetInt("Battles", 5);
		PlayerPrefs.Save();
		Application.SetPersistentDataPath(Path.GetDirectoryName(device));
		StartTests.Launch(device, () =>
		{
			Assert.True(StartTests.StepUntil(() => StartTests.IsMainMenuShown() && GUIManager.IsInputEnabled));
			if (GUIManager.ActivePopup != null)
			{
				Press(GUIManager.ActivePopup, "closeButton");
			}
			Assert.True(StartTests.StepUntil(() => GUIManager.ActivePopup == null && GUIManager.IsInputEnabled));
			Engine.Set(SingletonMonoBehaviour<ContentManager>.Instance, "tankWeaponsInfos", Enum.GetValues(typeof(TankType)).Cast<TankType>()
				.Select(type => new TankWeaponsInfo { TankType = type, weaponTypes = new[] { WeaponType.BigShot, WeaponType.Railgun } }).ToArray());
			run((MainMenuScreen)SingletonMonoBehaviour<GUIScreenManager>.Instance.ActiveScreen);
		});
	}

	[Fact]
	public void AgainstTheComputerTheSecondTeamIsDrivenByAIWhichFiresWhenThePlayersTurnRunsOut()
	{
		FromMenu(menu =>
		{
			Press(menu, "playVsComputerButton");
			Press(menu, "battleButton");
			Assert.True(StartTests.StepUntil(() => level != null && level.CurrentLevelState == LevelState.FirstTeamTargeting, 30.0));
			Assert.False(level.PlayerTank.IsAI);
			Assert.True(level.SecondTeamTanks.Single().IsAI);
			Assert.InRange(level.CurrentTimerTime, 20f, level.TimerDuration);

			Assert.True(StartTests.StepUntil(() => level.CurrentLevelState == LevelState.SecondTeamTargeting, 30.0));
			Assert.True(StartTests.StepUntil(() => level.CurrentLevelState == LevelState.SecondTeamShoot, 30.0));
			Assert.Same(level.SecondTeamTanks[0], level.Weapons.Single().TankOwner);
		});
	}

	[Fact]
	public void TheHudScalesAwayTheFireButtonDuringTheComputersTurnAndBringsItBackInThePlayersNextTurn()
	{
		FromMenu(menu =>
		{
			Press(menu, "playVsComputerButton");
			Press(menu, "battleButton");
			Assert.True(StartTests.StepUntil(() => level != null && level.CurrentLevelState == LevelState.FirstTeamTargeting, 30.0));
			GameScreen game = (GameScreen)SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen;
			Transform fire = ((tk2dUIItem)Engine.Get(game, "fireButton")).transform;
			Press(game, "fireButton");

			Assert.True(StartTests.StepUntil(() => level.CurrentLevelState == LevelState.SecondTeamTargeting, 30.0));
			PlayerLoop.Step(1f / 60f);
			Assert.Equal(Vector3.zero, fire.localScale);
			Assert.True(StartTests.StepUntil(() => level.CurrentLevelState == LevelState.FirstTeamTargeting && fire.localScale == Vector3.one, 60.0));
		});
	}

	[Fact]
	public void AgainstAFriendTheSecondPlayerAimsItsOwnTankByDraggingTheStick()
	{
		FromMenu(menu =>
		{
			Press(menu, "playVsFriendButton");
			Press(menu, "battleButton");
			Press(menu, "battleButton");
			Assert.True(StartTests.StepUntil(() => level != null && level.CurrentLevelState == LevelState.FirstTeamTargeting, 30.0));
			GameScreen game = (GameScreen)SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen;
			Press(game, "fireButton");
			Assert.True(StartTests.StepUntil(() => level.CurrentLevelState == LevelState.SecondTeamTargeting, 30.0));

			Tank first = level.FirstTeamTanks[0];
			Tank second = level.SecondTeamTanks[0];
			Assert.Same(second, level.CurrentTank);
			float firstAngle = first.WeaponAngle;
			float secondAngle = second.WeaponAngle;
			Vector3 firstStretch = first.TrajectoryDrawer.LastStretchVector;
			DragStick(game, "controlWeaponSpriteVertical", new Vector2(-4f, 3f), 30, () => { });
			PlayerLoop.Step(1f / 60f);

			Assert.NotEqual(Vector3.zero, second.StretchVector);
			Assert.Equal(second.StretchVector, second.TrajectoryDrawer.LastStretchVector);
			Assert.NotEqual(secondAngle, second.WeaponAngle);
			Assert.Equal(firstAngle, first.WeaponAngle);
			Assert.Equal(firstStretch, first.TrajectoryDrawer.LastStretchVector);
		});
	}

	[Fact]
	public void ATouchOfTheTankStickShorterThanItsDeadZoneLeavesThePlayersTankStanding()
	{
		FromMenu(menu =>
		{
			Press(menu, "playVsComputerButton");
			Press(menu, "battleButton");
			Assert.True(StartTests.StepUntil(() => level != null && level.CurrentLevelState == LevelState.FirstTeamTargeting, 30.0));
			GameScreen game = (GameScreen)SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen;
			DragStick(game, "controlTankSpriteVertical", new Vector2(1f, 0f), 10, () => Assert.Equal(MovingState.None, level.PlayerTank.MovingState));
		});
	}

	[Theory]
	[InlineData(500, true)]
	[InlineData(5, false)]
	public void PlayerKilledByTheComputerIsOfferedARevivalForGemsWhichTheSceneButtonGrantsOnlyWithEnoughGems(int gems, bool revives)
	{
		FromMenu(menu =>
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.AddGems(gems - SingletonMonoBehaviour<ProgressManager>.Instance.Gems);
			Press(menu, "playVsComputerButton");
			Press(menu, "battleButton");
			Assert.True(StartTests.StepUntil(() => level != null && level.CurrentLevelState == LevelState.SecondTeamShoot, 60.0));
			Tank player = level.PlayerTank;
			player.ApplyHit(player.HealthPoints, new DamageInfo());
			Assert.True(StartTests.StepUntil(() => GUIManager.AcivePopupType == PopupType.YouDied, 30.0));

			tk2dUIItem revive = ((tk2dUIItem[])Engine.Get(GUIManager.ActivePopup, "coinsButtons"))[1];
			Assert.Equal(revives, revive.CanBePressed);
			if (revives)
			{
				Assert.True(revive.SimulateClick());
				Assert.True(player.IsAlive);
				Assert.Equal(gems - 10, SingletonMonoBehaviour<ProgressManager>.Instance.Gems);
				Assert.True(StartTests.StepUntil(() => level.CurrentLevelState == LevelState.FirstTeamTargeting, 30.0));
			}
			else
			{
				Assert.True(StartTests.StepUntil(() => level.CurrentLevelState == LevelState.Finish, 30.0));
				Assert.False(player.IsAlive);
				Assert.Equal(gems, SingletonMonoBehaviour<ProgressManager>.Instance.Gems);
			}
		});
	}
}
