using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TournamentTests
{
	[Fact]
	public void AWonTournamentComesBackToTheMenusResultIsClaimedOnceAndTheDailyResetClearsIt()
	{
		OnDeviceWhoseFirstTournamentIsWon("tournament", 10, menu =>
		{
			ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
			GarageTests.Press(GarageTests.Field<tk2dUIItem>(menu, "playTournamentsButton"));
			GameObject[] cells = GarageTests.Field<GameObject[]>(menu, "tournamentCellParents");
			Assert.Equal(3, cells.Length);
			Assert.False(GarageTests.Field<GUILayouter>(menu, "tournamentResultLayouter").gameObject.activeInHierarchy);

			MainMenuScreen result = ComeBackFromTheWonTournament(menu);
			Assert.Equal(MainMenuState.TournamentResult, result.CurrentMainState);
			Assert.True(GarageTests.Field<GUILayouter>(result, "tournamentResultLayouter").gameObject.activeInHierarchy);

			GarageTests.Press(GarageTests.Field<tk2dUIItem>(result, "tournamentResultClaimButton"));
			Assert.True(progress.GetClaimTournament(1));
			// The claimed tournament's cell hides its buttons: no second chest, no new start before the reset.
			TournamentCell first = GarageTests.Field<GameObject[]>(result, "tournamentCellParents")[0].GetComponentInChildren<TournamentCell>();
			Assert.Equal(Vector3.zero, GarageTests.Field<tk2dUIItem>(first, "claimButton").transform.parent.localScale);

			progress.LastTournamentReset = DateTime.Now.AddDays(-1);
			PlayerLoop.Run(0.5f);
			Assert.False(progress.GetClaimTournament(1));
			Assert.True(progress.IsAvailableTournament(1));
			Assert.Null(progress.GetUsedTank(1));
			Assert.Equal(Vector3.one, GarageTests.Field<tk2dUIItem>(first, "tournamentButton").transform.parent.localScale);
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void AWonTournamentClaimedWithNoProposalOnTheMenuStillPaysItsChest()
	{
		OnDeviceWhoseFirstTournamentIsWon("tournament-no-proposal", 3, menu =>
		{
			ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
			MainMenuScreen result = ComeBackFromTheWonTournament(menu);
			Assert.Equal(MainMenuState.TournamentResult, result.CurrentMainState);
			Assert.True(result.CurrentProposal == null);

			GarageTests.Press(GarageTests.Field<tk2dUIItem>(result, "tournamentResultClaimButton"));
			Assert.True(progress.GetClaimTournament(1));
			Assert.Equal(1, progress.GetChestsCountByType(ChestsType.Simple));
			Assert.Equal(MainMenuState.Tournament, result.CurrentMainState);
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void AWonTournamentClaimedOnItsCellWithNoProposalOnTheMenuStillPaysItsChest()
	{
		OnDeviceWhoseFirstTournamentIsWon("tournament-cell-no-proposal", 3, menu =>
		{
			ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
			GarageTests.Press(GarageTests.Field<tk2dUIItem>(menu, "playTournamentsButton"));
			Assert.True(menu.CurrentProposal == null);
			TournamentCell first = GarageTests.Field<GameObject[]>(menu, "tournamentCellParents")[0].GetComponentInChildren<TournamentCell>();
			GarageTests.Press(GarageTests.Field<tk2dUIItem>(first, "claimButton"));
			Assert.True(progress.GetClaimTournament(1));
			Assert.Equal(1, progress.GetChestsCountByType(ChestsType.Simple));
			Assert.Empty(Engine.Errors);
		});
	}

	// A device with two tanks whose first tournament was won today, after the given number of battles.
	private static void OnDeviceWhoseFirstTournamentIsWon(string name, int battles, Action<MainMenuScreen> run)
	{
		string today = DateTime.Now.ToBinary().ToString();
		GarageTests.OnDevice(name, "\"Battles\": " + battles + ", \"opened_tanks_count\": 2",
			"\"open_tanks_64\": \"1;2\", \"open_weapon_64\": \"1;4;3;2;5;6\", \"tournament_reset\": \"" + today + "\", \"tournament_1\": \"" + today + "\", \"used_tank_1\": \"1;2\"", run);
	}

	// What Level.FinishActions does after the last wave is won: the menu comes back with the tournament's result.
	private static MainMenuScreen ComeBackFromTheWonTournament(MainMenuScreen menu)
	{
		LevelManager levels = SingletonMonoBehaviour<LevelManager>.Instance;
		levels.CurrentChoosedTournament = levels.TournamentInfo[0];
		levels.LastLevelType = LevelType.LevelTournament;
		levels.LastLevelResultType = ResultScreenType.Win;
		SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Map;
		Assert.True(StartTests.StepUntil(() => SingletonMonoBehaviour<GUIScreenManager>.Instance.ActiveScreen != menu && GUIManager.IsInputEnabled));
		MainMenuScreen result = (MainMenuScreen)SingletonMonoBehaviour<GUIScreenManager>.Instance.ActiveScreen;
		PlayerLoop.Run(1f);
		return result;
	}

	private static LevelTournamentWave Level
	{
		get { return SingletonMonoBehaviour<LevelManager>.Instance.Level as LevelTournamentWave; }
	}

	// On the player's turn the enemy loses its health as a hit would take it, and the player fires.
	private static void KillOnThisTurn(Tank tank)
	{
		tank.HealthPoints = 0;
		GarageTests.Field<tk2dUIItem>((Component)SingletonMonoBehaviour<GUIScreenManager>.Instance.ActiveScreen, "fireButton").SimulateClick();
	}

	[Fact]
	public void TwoChosenTanksStartTheFirstWaveAndAWinBringsTheNextWave()
	{
		GarageTests.OnDevice("tournament-waves", "\"Battles\": 10, \"opened_tanks_count\": 2", "\"open_tanks_64\": \"1;2\", \"open_weapon_64\": \"1;4;3;2;5;6\"", menu =>
		{
			GarageTests.Press(GarageTests.Field<tk2dUIItem>(menu, "playTournamentsButton"));
			TournamentCell first = GarageTests.Field<GameObject[]>(menu, "tournamentCellParents")[0].GetComponentInChildren<TournamentCell>();
			GarageTests.Press(GarageTests.Field<tk2dUIItem>(first, "tournamentButton"));
			GarageTests.Press(GarageTests.Field<tk2dUIItem>(menu, "battleButton"));
			GarageTests.Press(GarageTests.Field<tk2dUIItem>(menu, "rightScrollUIItem"));
			GarageTests.Press(GarageTests.Field<tk2dUIItem>(menu, "battleButton"));
			Assert.True(StartTests.StepUntil(() => Level != null && Level.CurrentLevelState == LevelState.FirstTeamTargeting, 60.0));
			Assert.Equal(TankType.Abrams, Level.PlayerTank.TankType);
			Assert.Equal(TankType.Koalitsia, SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeRightPlayer);
			Assert.Equal(1, Level.CurrentWave);
			// After a revive the enemy must miss: the level's aiParameters give its aim an error.
			AI ai = Level.SecondTeamTanks[0].AI;
			ai.IsMustMiss = true;
			Assert.True((float)typeof(AI).GetMethod("GetError", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ai, null) >= Level.MinAICurrencyWhenMustMiss);

			KillOnThisTurn(Level.SecondTeamTanks[0]);
			Assert.True(StartTests.StepUntil(() => Level.CurrentWave == 2 && Level.SecondTeamTanks.Exists(t => t.IsAlive), 60.0));
			Assert.Equal(TankType.Rocket, Level.SecondTeamTanks.Find(t => t.IsAlive).TankType);
			// The killed tank's navigation arrow went with it: the screen keeps one for each tank it still points at.
			Component game = (Component)SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen;
			Assert.Equal(GarageTests.Field<List<TankNavigationArrow>>(game, "tankNavigationArrows").Count,
				game.transform.Cast<Transform>().Count(child => child.name.StartsWith("tankNavigationArrowPrefab")));
		});
	}
}
