using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	private const string CSV = "type,name,reach,id\r\n0,Battle master,3,ach.battle_master\n1,Deadeye,2,ach.deadeye\n4,Weaponsmith,2,ach.weaponsmith";

	private static AchivementsManager StartAchievements(bool keepPrefs)
	{
		Engine.StartGame(keepPrefs);
		DailyMissionBase[] missions = { Mission(DailyMissionType.Fires, 3, 50), Mission(DailyMissionType.DriveMiles, 100, 70), Mission(DailyMissionType.DamageTanks, 200, 90) };
		AchivementsManager achievements = Engine.Make<AchivementsManager>("achievAsset", new TextAsset(CSV), "missionBases", missions);
		Engine.Make<GameCenterManager>();
		PlayerLoop.Run(0.1f);
		return achievements;
	}

	private static DailyMissionBase Mission(DailyMissionType type, float need, int reward)
	{
		GameObject prefab = PlayerLoop.CreatePrefab(type.ToString());
		return Engine.Add<DailyMissionBaseFloat>(prefab, "type", type, "rewardType", DailyMissionReward.Coins,
			"possibleReward", new List<int> { reward }, "possibleValue", new List<float> { need });
	}

	[Fact]
	public void WinsAndUpgradesAdvanceAchievementsWhichAreReachedOnceAndRemembered()
	{
		AchivementsManager achievements = StartAchievements(false);
		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		AchievementBase battleMaster = achievements.Achievements[AchivementType.BattleMaster];

		progress.BattleFinish(LevelType.VsAILevel, true);
		progress.BattleFinish(LevelType.VsAILevel, false);
		progress.BattleFinish(LevelType.Multiplayer, true);
		Assert.Equal(2f, battleMaster.Progress);
		Assert.False(battleMaster.IsReached);
		progress.BattleFinish(LevelType.VsAILevel, true);
		Assert.True(battleMaster.IsReached);

		progress.AddCoins(100);
		progress.SetWeaponCardsCount(WeaponType.BigShot, 5);
		Assert.True(progress.UpgradeWeapon(WeaponType.BigShot));
		Assert.True(achievements.Achievements[AchivementType.Weaponsmith].IsReached);
		Assert.Equal(3, achievements.Achievements.Count);

		achievements = StartAchievements(true);
		Assert.Equal(3f, achievements.Achievements[AchivementType.BattleMaster].Progress);
		Assert.True(achievements.Achievements[AchivementType.BattleMaster].IsReached);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HitsFromFullHealthInTheFirstRoundCountForDeadeyeAndWhatTheGameServiceKeptComesBackWithoutThePrefs()
	{
		AchivementsManager achievements = StartAchievements(false);
		Engine.Raise(typeof(Tank), "OnEnemyDamaged", 30f, false);
		Engine.Raise(typeof(Tank), "OnEnemyDamaged", 30f, true);
		AchievementBase deadeye = achievements.Achievements[AchivementType.DeadEye];
		Assert.Equal(1f, deadeye.Progress);
		Assert.False(deadeye.IsReached);
		Engine.Raise(typeof(Tank), "OnEnemyDamaged", 30f, true);
		Assert.True(deadeye.IsReached);
		PlayerLoop.Run(0.1f);

		PlayerPrefs.DeleteAll();
		achievements = StartAchievements(true);
		deadeye = achievements.Achievements[AchivementType.DeadEye];
		Assert.Equal(0f, deadeye.Progress);
		Assert.True(deadeye.IsReached);
		Assert.False(achievements.Achievements[AchivementType.BattleMaster].IsReached);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DailyMissionsAreDealtCountOnlyAfterTheFirstBattlesAndSurviveARestart()
	{
		AchivementsManager achievements = StartAchievements(false);
		Dictionary<int, DailyMissionBase> missions = achievements.CurrentMission;
		Assert.Equal(3, missions.Count);
		Assert.Equal(3, new HashSet<DailyMissionType>(new[] { missions[0].Type, missions[1].Type, missions[2].Type }).Count);
		DailyMissionBase fires = new List<DailyMissionBase>(missions.Values).Find(m => m.Type == DailyMissionType.Fires);
		Assert.Equal(3f, fires.NecessaryValue);
		Assert.Equal(50, fires.RewardValue);

		Engine.Raise(typeof(Level), "OnPlayerFire");
		Assert.Equal(0f, fires.CurrentValue);

		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		for (int i = 0; i < 3; i++)
		{
			progress.BattleFinish(LevelType.VsAILevel);
			PlayerPrefs.SetInt("total_sessions_count", i + 1);
		}
		for (int i = 0; i < 3; i++)
		{
			Assert.False(fires.IsMissionComplete);
			Engine.Raise(typeof(Level), "OnPlayerFire");
		}
		Engine.Raise(typeof(TankEngine), "OnMoveSomeDistance", 40f);
		Assert.True(fires.IsMissionComplete);
		Assert.False(achievements.IsAllMissionComplete());
		Assert.True(achievements.ShouldMissionNotification);
		achievements.SetClaimedMission(true, new List<int>(missions.Keys).Find(k => missions[k] == fires));
		Assert.False(achievements.ShouldMissionNotification);
		Engine.Raise(typeof(GameManager), "OnGameUnload");

		achievements = StartAchievements(true);
		List<DailyMissionBase> reloaded = new List<DailyMissionBase>(achievements.CurrentMission.Values);
		Assert.True(reloaded.Find(m => m.Type == DailyMissionType.Fires).IsMissionComplete);
		Assert.Equal(40f, reloaded.Find(m => m.Type == DailyMissionType.DriveMiles).CurrentValue);
		Assert.Equal(0f, reloaded.Find(m => m.Type == DailyMissionType.DamageTanks).CurrentValue);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AScoreForALevelWithoutALeaderboardIsAnsweredAsNotReported()
	{
		StartAchievements(false);
		Assert.True(SingletonMonoBehaviour<GameCenterManager>.Instance.IsAuthenticated);
		List<bool> answers = new List<bool>();

		SingletonMonoBehaviour<GameCenterManager>.Instance.ReportLeaderboardScore("level_1", 3, answers.Add);
		PlayerLoop.Run(0.1f);
		Assert.Equal(new[] { false }, answers);
	}
}
