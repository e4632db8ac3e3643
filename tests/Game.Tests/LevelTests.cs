using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests
{
	private static YouDiedPopup ReviveOffer()
	{
		YouDiedPopup popup = Battle.Prefab<YouDiedPopup>("YouDied", "typePopup", PopupType.YouDied);
		Engine.Set(popup, "timerLabel", Label(popup), "oneButtonObject", Battle.Child(popup, "one").gameObject, "twoButtonObject", Battle.Child(popup, "two").gameObject,
			"coinsButtons", new[] { Battle.Child(popup, "coins").gameObject.AddComponent<tk2dUIItem>() }, "adButton", Battle.Child(popup, "ad").gameObject.AddComponent<tk2dUIItem>(),
			"adButtonSprite", Sprite(popup), "coinsButtonSprites", new[] { Sprite(popup) }, "adLabel", Label(popup), "coinsLabels", new[] { Label(popup) },
			"coinsSprites", new[] { Sprite(popup) }, "adSprite", Sprite(popup), "closeButton", Battle.Child(popup, "close").gameObject.AddComponent<tk2dUIItem>());
		return popup;
	}

	private static tk2dTextMesh Label(Component owner)
	{
		return Battle.Child(owner, "label").gameObject.AddComponent<tk2dTextMesh>();
	}

	private static tk2dSprite Sprite(Component owner)
	{
		return Battle.Child(owner, "sprite").gameObject.AddComponent<tk2dSprite>();
	}

	private static Level KillPlayerByAI(int gems, out Tank player)
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		BigShot prefab = Battle.Prefab<BigShot>("BigShotPrefab");
		prefab.WeaponFlyType = WeaponFlyType.PhysicalArc;
		Engine.Set(prefab.gameObject.AddComponent<WeaponDamage>(), "isHit", true, "damageInfo", new DamageInfo { hitDamage = 5f });
		Level level = Battle.Level(prefab);
		Engine.Make<GUIPopupManager>("popups", new List<GUIPopup> { ReviveOffer() });
		SingletonMonoBehaviour<ProgressManager>.Instance.AddGems(gems);
		player = Battle.Tank(level, true, 5000f, terrain);
		Tank bot = Battle.Tank(level, false, 11000f, terrain);
		player.HealthPoints = 30;
		player.LastHealthPoints = 30;
		Battle.Bot(bot);

		PlayerLoop.Run(3f);
		Assert.Equal(LevelState.SecondTeamShoot, level.CurrentLevelState);
		Battle.Frames(level, 4f);
		Assert.False(player.IsAlive);
		Assert.Equal(PopupType.YouDied, GUIManager.AcivePopupType);
		Assert.NotEqual(LevelState.Finish, level.CurrentLevelState);
		return level;
	}

	private static tk2dUIItem PopupButton(string name)
	{
		object button = Engine.Get(GUIManager.ActivePopup, name);
		return button is tk2dUIItem[] ? ((tk2dUIItem[])button)[0] : (tk2dUIItem)button;
	}

	[Fact]
	public void PlayerKilledByAIGetsAReviveOfferAndDecliningItLosesTheBattle()
	{
		Tank player;
		Level level = KillPlayerByAI(5, out player);
		Assert.False(PopupButton("coinsButtons").SimulateClick());
		Assert.False(player.IsAlive);

		PopupButton("closeButton").SimulateClick();
		Battle.Frames(level, 8f);
		Assert.Equal(ResultScreenType.Defeat, SingletonMonoBehaviour<LevelManager>.Instance.LastLevelResultType);
		Assert.Equal(LevelState.Finish, level.CurrentLevelState);
		Assert.Equal(GameState.Result, SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState);
		Assert.Equal(1, SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount);
		Assert.Equal(5, SingletonMonoBehaviour<ProgressManager>.Instance.Gems);
		Assert.All(Engine.Errors, error => Assert.Contains("Tank.PlayDeathEffect", error));
	}

	[Fact]
	public void RevivingForGemsBringsThePlayerBackAndTheBattleGoesOn()
	{
		Tank player;
		Level level = KillPlayerByAI(15, out player);
		Assert.True(PopupButton("coinsButtons").SimulateClick());
		Assert.Equal(30, player.HealthPoints);
		Assert.Equal(5, SingletonMonoBehaviour<ProgressManager>.Instance.Gems);
		Assert.Null(GUIManager.ActivePopup);
		Battle.Frames(level, 8f);
		Assert.Equal(LevelState.FirstTeamTargeting, level.CurrentLevelState);
		Assert.True(player.IsAlive);
		Assert.Equal(0, SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	// The first tutorial match of a new device is made again while its level stands: the old level goes and a new tutorial level takes its place.
	[Fact]
	public void CreatingTheTutorialLevelAgainReplacesTheOneThatStands()
	{
		StartTests.Launch(StartTests.FirstStart(), () =>
		{
			LevelManager levels = SingletonMonoBehaviour<LevelManager>.Instance;
			Assert.True(StartTests.StepUntil(StartTests.IsStartOver));
			Assert.True(((tk2dUIItem)Engine.Get(GUIManager.ActivePopup, "closeButton")).SimulateClick());
			Assert.True(StartTests.StepUntil(() => levels.Level is LevelTutorial && levels.Level.CurrentLevelState == LevelState.FirstTeamTargeting, 30.0));
			Level old = levels.Level;

			levels.CreateLevel();
			Assert.True(StartTests.StepUntil(() => !old));
			Assert.True(levels.Level is LevelTutorial);
			Assert.True(StartTests.StepUntil(() => levels.Level && levels.Level.CurrentLevelState == LevelState.FirstTeamTargeting, 30.0));
			Assert.Empty(Engine.Errors);
		});
	}
}
