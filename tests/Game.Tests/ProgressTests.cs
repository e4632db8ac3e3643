using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	[Fact]
	public void FirstLaunchOpensTheStartTankAndWeaponsAndProgressSurvivesARestart()
	{
		ProgressManager progress = Engine.StartGame();
		Assert.Equal(new[] { TankType.Abrams }, progress.OpenedTanks);
		Assert.Equal(new[] { WeaponType.BigShot, WeaponType.Nuke }, progress.OpenedWeapons);

		progress.AddCoins(420);
		progress.AddNewTank(TankType.Koalitsia, AnalyticsKeys.ParametersKeys.UnlockTypes.COINS);
		progress.AddWeaponByType(WeaponType.BigShot);
		progress.SetTankCardsCount(TankType.Koalitsia, 3);

		progress = Engine.StartGame(true);
		Assert.Equal(420, progress.Coins);
		Assert.Equal(new[] { TankType.Abrams, TankType.Koalitsia }, progress.OpenedTanks);
		Assert.Equal(new[] { WeaponType.BigShot, WeaponType.Nuke, WeaponType.Railgun }, progress.OpenedWeapons);
		Assert.Equal(2, progress.GetWeaponLevel(WeaponType.BigShot));
		Assert.Equal(3, progress.GetTankCardsCount(TankType.Koalitsia));
		Assert.Equal(2, progress.TotalUnlockedTanksCount);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FinishedBattlesAreCountedAndOnlyWinsAgainstAIOrOnlineCountAsWins()
	{
		ProgressManager progress = Engine.StartGame();
		List<KeyValuePair<int, LevelType>> wins = new List<KeyValuePair<int, LevelType>>();
		System.Action<int, LevelType> onWin = (count, type) => wins.Add(new KeyValuePair<int, LevelType>(count, type));
		ProgressManager.OnMathWin += onWin;
		try
		{
			progress.BattleFinish(LevelType.VsAILevel, true);
			progress.BattleFinish(LevelType.VsAILevel, false);
			progress.BattleFinish(LevelType.TwoVsTwoLevel, true);
			progress.BattleFinish(LevelType.Multiplayer, true);
		}
		finally
		{
			ProgressManager.OnMathWin -= onWin;
		}

		Assert.Equal(4, progress.BattleCount);
		Assert.Equal(2, progress.BattleWinCount);
		Assert.Equal(new[] { new KeyValuePair<int, LevelType>(1, LevelType.VsAILevel), new KeyValuePair<int, LevelType>(2, LevelType.Multiplayer) }, wins);
		Assert.Equal(0, progress.BattleCountWithSubscribtion);
	}
}
