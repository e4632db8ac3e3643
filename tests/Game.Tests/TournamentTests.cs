using System;
using UnityEngine;
using Xunit;

public class TournamentTests
{
	[Fact]
	public void AWonTournamentComesBackToTheMenusResultIsClaimedOnceAndTheDailyResetClearsIt()
	{
		string today = DateTime.Now.ToBinary().ToString();
		GarageTests.OnDevice("tournament", "\"Battles\": 10, \"opened_tanks_count\": 2",
			"\"open_tanks_64\": \"1;2\", \"open_weapon_64\": \"1;4;3;2;5;6\", \"tournament_reset\": \"" + today + "\", \"tournament_1\": \"" + today + "\", \"used_tank_1\": \"1;2\"", menu =>
		{
			ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
			LevelManager levels = SingletonMonoBehaviour<LevelManager>.Instance;
			GarageTests.Press(GarageTests.Field<tk2dUIItem>(menu, "playTournamentsButton"));
			GameObject[] cells = GarageTests.Field<GameObject[]>(menu, "tournamentCellParents");
			Assert.Equal(3, cells.Length);
			Assert.False(GarageTests.Field<GUILayouter>(menu, "tournamentResultLayouter").gameObject.activeInHierarchy);

			// What Level.FinishActions does after the last wave is won.
			levels.CurrentChoosedTournament = levels.TournamentInfo[0];
			levels.LastLevelType = LevelType.LevelTournament;
			levels.LastLevelResultType = ResultScreenType.Win;
			SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Map;
			Assert.True(StartTests.StepUntil(() => SingletonMonoBehaviour<GUIScreenManager>.Instance.ActiveScreen != menu && GUIManager.IsInputEnabled));
			MainMenuScreen result = (MainMenuScreen)SingletonMonoBehaviour<GUIScreenManager>.Instance.ActiveScreen;
			PlayerLoop.Run(1f);
			Assert.Equal(MainMenuState.TournamentResult, result.CurrentMainState);
			Assert.True(GarageTests.Field<GUILayouter>(result, "tournamentResultLayouter").gameObject.activeInHierarchy);

			GarageTests.Press(GarageTests.Field<tk2dUIItem>(result, "tournamentResultClaimButton"));
			Assert.True(progress.GetClaimTournament(1));

			progress.LastTournamentReset = DateTime.Now.AddDays(-1);
			PlayerLoop.Run(0.5f);
			Assert.False(progress.GetClaimTournament(1));
			Assert.True(progress.IsAvailableTournament(1));
			Assert.Null(progress.GetUsedTank(1));
			Assert.Empty(Engine.Errors);
		});
	}
}
