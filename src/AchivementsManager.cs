/*
 * Tracks achievement progress and a three-slot set of daily missions, driven by static game
 * events. OnEnable subscribes handlers to level, physics, progress, bonus and engine events, and
 * OnDisable removes the same set. Each handler either advances an AchievementBase through
 * ChangeProgress or routes a value through UpdateMission to the matching daily mission.
 * InitializeAchievements builds the achievement table from a CSV text asset and can reconcile it
 * with a Game Center list. Missions live in currentMission under slots 0 to 2, are reloaded or
 * regenerated from LateUpdate, and persist per slot through CustomPlayerPrefs at level finish and
 * on game unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

using BestHTTP.Extensions;

public class AchivementsManager : SingletonMonoBehaviour<AchivementsManager> 
{
	#region Cosnts

	public const string LEADERBOARD_ID = "LEADERBOARD_ID_PLACEHOLDER";

	#endregion

	#region Seriallized variables

	/// <summary>
	/// Weapon lists tested by IsNeedPlayWeaponSoundForWeapons to decide which hits count for the
	/// Bullseye, Impressive and Top Gun checks.
	/// </summary>
	[SerializeField]
	private WeaponType[] weaponsForBullseye;
	[SerializeField]
	private WeaponType[] weaponsForImpressive;
	[SerializeField]
	private WeaponType[] weaponsForTopGun;

	/// <summary>
	/// CSV read by InitializeAchievements: column 0 holds the numeric AchivementType, column 2 the
	/// reach target and column 3 the achievement ID.
	/// </summary>
	[SerializeField]
	private TextAsset achievAsset;

	/// <summary>
	/// Mission templates; missions are created by instantiating the template whose Type matches,
	/// parented under this object.
	/// </summary>
	[Header("Daily mission")]
	[SerializeField]
	private DailyMissionBase[] missionBases;
	[SerializeField]
	private int togetherMissionCount;

    #endregion

    #region Private variables
    /// <summary>
    /// wasFirstBlood is reset on each Prepare state, and the napalm and areastrike flags are reset
    /// at the start of every targeting turn.
    /// </summary>
    private bool wasFirstBlood;
	private bool wasNapalmFire;
	private bool wasAreastrikeFire;

	/// <summary>
	/// Cached on the Prepare state change. Hit handlers and IsTanksFromSameTeam read it, so it must
	/// be set before the first hit arrives.
	/// </summary>
	private Level level;
	private int currPlayerDamage;

	/// <summary>
	/// Shared out target for TryGetValue in several handlers; it holds no meaning between calls.
	/// </summary>
	private AchievementBase currentAchievement;
	/// <summary>
	/// Distinct tanks the player damaged or killed during the current targeting turn, cleared
	/// whenever a targeting state begins.
	/// </summary>
	private List<Tank> playerDamagedTanks = new List<Tank>();
	private List<Tank> playerKillTanks = new List<Tank>();
    #endregion

    #region Bullseye
    [Header("Bullseye")]
	[SerializeField]
    private float minDistanceForBullseye = 100f;
    #endregion
    #region Impressive
    [Header("Impressive")]
	[SerializeField]
    private float minDistanceForImpressive = 100f;
    #endregion
    #region Top Gun
    [Header("Top Gun")]
	[SerializeField]
    private int minDamageForTopGun = 20;
    #endregion

    private Dictionary<AchivementType, AchievementBase> achievements = new Dictionary<AchivementType, AchievementBase>();
	private Dictionary<int, DailyMissionBase> currentMission = new Dictionary<int, DailyMissionBase>();

    #region Properties
    public Dictionary<AchivementType, AchievementBase> Achievements
	{
		get
		{
			return achievements;
		}
	}
	public Dictionary<int, DailyMissionBase> CurrentMission
	{
		get
		{
			return currentMission;
		}
	}

	public bool IsClaimedChest
	{
		get
		{
			return CustomPlayerPrefs.GetBool("daily_mission_chest_claim");
		}
		set
		{
			CustomPlayerPrefs.SetBool("daily_mission_chest_claim", value);
		}
	}

	public bool DailyMissionPopupShouldView
	{
		get
		{
			return CustomPlayerPrefs.GetBool("daily_mission_should_view");
		}
		set
		{
			CustomPlayerPrefs.SetBool("daily_mission_should_view", value);
		}
	}

	/// <summary>
	/// Holds 02:00 of the day missions were last generated, as written by
	/// SetLastDailyMissionGenerate.
	/// </summary>
	public DateTime LastMissionGenerateDateTime
	{
		get
		{
			return CustomPlayerPrefs.GetDateTime("daily_mission_generate");
		}
		set
		{
			CustomPlayerPrefs.SetDateTime("daily_mission_generate", value);
		}
	}

	/// <summary>
	/// True as soon as any slot's mission is complete but unclaimed. Otherwise it is true only when
	/// all three slots are claimed and the chest is not. Example: slots claimed, claimed,
	/// complete-but-unclaimed returns true at slot 2; all three claimed with the chest unclaimed
	/// also returns true.
	/// </summary>
	public bool ShouldMissionNotification
	{
		get
		{
			bool isAllMissionComplete = true;
			for (int i = 0; i < 3; i++)
			{
				bool isClaimedMission = IsClaimedMission(i);
				isAllMissionComplete &= isClaimedMission;

				if (CurrentMission.ContainsKey(i) &&
					CurrentMission[i].IsMissionComplete &&
					!isClaimedMission)
				{
					return true;
				}
			}

			if (isAllMissionComplete)
			{
				return !IsClaimedChest;
			}
			return false;
		}
	}

    #endregion

    #region Mono

    private void OnEnable()
	{
		Level.OnLevelStateChanged += Level_OnLevelStateChanged;
		MovementsPhysics.OnCollisionStart += MovementsPhysics_OnCollisionStart;
		RailGun.OnRailgunCollision += RailGun_OnRailgunCollision;
		Level.OnApplyHit += Level_OnApplyHit;
		ProgressManager.OnMathWin += ProgressManager_OnMathWin;
		Tank.OnEnemyDamaged += Tank_OnEnemyDamaged;
		AnimationProposalBase.OnChestOpened += ProposalBase_OnChestOpened;
		ProgressManager.OnWeaponUpgraded += ProgressManager_OnWeaponUpgraded;
		ProgressManager.OnTankUpgraded += ProgressManager_OnTankUpgraded;
		BonusBox.OnBonusReceived += BonusBox_OnBonusReceived;
		Level.OnPlayerFire += Level_OnPlayerFire;
		TankEngine.OnMoveSomeDistance += TankEngine_OnMoveSomeDistance;
		GameManager.OnGameUnload += GameManager_OnGameUnload;
	}

    private void OnDisable()
	{
		Level.OnLevelStateChanged -= Level_OnLevelStateChanged;
		MovementsPhysics.OnCollisionStart -= MovementsPhysics_OnCollisionStart;
		RailGun.OnRailgunCollision -= RailGun_OnRailgunCollision;
		Level.OnApplyHit -= Level_OnApplyHit;
		ProgressManager.OnMathWin -= ProgressManager_OnMathWin;
		Tank.OnEnemyDamaged -= Tank_OnEnemyDamaged;
		AnimationProposalBase.OnChestOpened -= ProposalBase_OnChestOpened;
		ProgressManager.OnWeaponUpgraded -= ProgressManager_OnWeaponUpgraded;
		ProgressManager.OnTankUpgraded -= ProgressManager_OnTankUpgraded;
		BonusBox.OnBonusReceived -= BonusBox_OnBonusReceived;
		Level.OnPlayerFire -= Level_OnPlayerFire;
		TankEngine.OnMoveSomeDistance -= TankEngine_OnMoveSomeDistance;
		GameManager.OnGameUnload -= GameManager_OnGameUnload;
	}
	/// <summary>
	/// Runs every frame, but CheckMissionGenerator only rebuilds slots when a day has passed or
	/// fewer than three slots are filled.
	/// </summary>
	private void LateUpdate()
	{
		CheckMissionGenerator();
	}

	#endregion

	/// <summary>
	/// Rows whose type or reach column does not parse as an integer, such as a header, are skipped.
	/// Because the dictionary is never cleared, a repeated type or a second call makes
	/// Dictionary.Add throw.
	/// </summary>
	public void InitializeAchievements(List<AchievementBase> gcAchievementsList = null)
	{
		string[,] objects = CSVReader.SplitCsvGrid(achievAsset.text);
		int type = -1;
		int reach = -1;
		for (int i = 0, upperBound = objects.GetUpperBound(1); i < upperBound; i++)
		{
			if (int.TryParse(objects[0, i], out type))
				if (int.TryParse(objects[2, i], out reach))
					achievements.Add((AchivementType)type, new AchievementBase((AchivementType)type, objects[3, i], reach));
		}

		// Logs only the types whose numeric value lies between 0 and the enum's member count minus
		// one.
		int length = System.Enum.GetValues(typeof(AchivementType)).Length;
		
		for (int j = 0; j < length; j++)
		{
			AchievementBase abase = null;

			if(achievements.TryGetValue((AchivementType)j, out abase))
			{
				CustomDebug.Log(abase.AchievementID + "\t" + abase.Progress.ToString() + "\t" + abase.CurrentType.ToString());
			}
		}

		if(gcAchievementsList != null && gcAchievementsList.Count > 0)
		{
			Synchronize(gcAchievementsList);
		}
	}
	public bool IsClaimedMission(int cellNumber)
	{
		StringBuilder saveKeyMission = new StringBuilder("daily_mission_claim_");
		saveKeyMission.Append(cellNumber.ToString());

		return CustomPlayerPrefs.GetBool(saveKeyMission.ToString());
	}
	public void SetClaimedMission(bool value, int cellNumber)
	{
		StringBuilder saveKeyMission = new StringBuilder("daily_mission_claim_");
		saveKeyMission.Append(cellNumber.ToString());

		CustomPlayerPrefs.SetBool(saveKeyMission.ToString(), value);
	}

	/// <summary>
	/// Returns the time left until 24 hours after lastReset, clamped at zero. For example, a reset
	/// 20 hours ago gives 4 hours, and one 30 hours ago gives zero. cellNumber does not affect the
	/// result.
	/// </summary>
	public TimeSpan GetResetTournamentTimeNeed(int cellNumber, DateTime lastReset)
	{
		TimeSpan needTimeToUnlock = ProposalManager.Instance.DateTimeNowWithOffSet - lastReset;
		needTimeToUnlock = TimeSpan.FromDays(1) - needTimeToUnlock;

		return needTimeToUnlock < TimeSpan.Zero ? TimeSpan.Zero : needTimeToUnlock;
	}

	/// <summary>
	/// Returns false as soon as a slot is empty. Otherwise it is true only if every slot's mission
	/// is complete.
	/// </summary>
	public bool IsAllMissionComplete()
	{
		bool isAllMissionComplete = true;
		for (int i = 0; i < 3; i++)
		{
			if(CurrentMission.ContainsKey(i))
			{
				isAllMissionComplete &= CurrentMission[i].IsMissionComplete;
			}
			else
			{
				isAllMissionComplete = false;
				return isAllMissionComplete;
			}
		}

		return isAllMissionComplete;
	}

	/// <summary>
	/// Stamps are 02:00, so a stamp of Monday 02:00 gives need = true at Tuesday 03:00 (1.04 days,
	/// hour 3) and false at Tuesday 01:00 (0.96 days).
	/// </summary>
	public void CheckMissionGenerator(bool isForced = false)
	{
		DateTime now = ProposalManager.Instance.DateTimeNowWithOffSet;

		bool need = (now - LastMissionGenerateDateTime).TotalDays >= 2 || 
                    ((now - LastMissionGenerateDateTime).TotalDays >= 1 && now.Hour >= 2);

		// When no new day has come, this block still runs while fewer than three slots are filled,
		// for example right after startup. It then reloads saved slots. isForced only has an
		// effect inside this block.
		if (need || currentMission.Count < 3)
		{
			for (int i = 0; i < 3; i++)
			{
				DailyMissionBase mission = LoadCurrentMissions(i);
				// A slot is regenerated when a new day is due, when forced, or when nothing valid
				// is saved for it. Each regeneration clears the chest claim and asks for the
				// mission popup.
				if (need || isForced || mission == null)
				{
					if (!currentMission.ContainsKey(i))
					{
						currentMission.Add(i, GenerateMissions(i));
					}
					else
					{
						currentMission[i] = GenerateMissions(i);
					}

					IsClaimedChest = false;
					DailyMissionPopupShouldView = true;
				}
				else
				{
					if(!currentMission.ContainsKey(i))
					{
						currentMission.Add(i, mission);
					}
					else
					{
						currentMission[i] = mission;
					}
				}
			}
		}
	}
	#region Private
	private bool IsNeedPlayWeaponSoundForWeapons(WeaponType weaponType, WeaponType[] weaponTypes)
	{
		bool result = false;
		foreach(var elem in weaponTypes)
		{
			if(elem == weaponType)
			{
				result = true;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Two tanks count as teammates only if both appear in the first team list or both appear in
	/// the second.
	/// </summary>
	private bool IsTanksFromSameTeam(Tank tank1, Tank tank2)
	{
		return (level.FirstTeamTanks.Contains(tank1) && level.FirstTeamTanks.Contains(tank2)) ||
				(level.SecondTeamTanks.Contains(tank1) && level.SecondTeamTanks.Contains(tank2));
	}

	/// <summary>
	/// Runs only when Game Center is authenticated. For each local achievement with a matching
	/// remote ID, it resends local progress if the remote copy is behind, and force-shows the
	/// achievement if the remote copy is already reached.
	/// </summary>
	private void Synchronize(List<AchievementBase> gcAchievementsList)
	{
		if (GameCenterManager.Instance.IsAuthenticated)
		{
			AchievementBase existAchievementBase;
			foreach (KeyValuePair<AchivementType, AchievementBase> existingAchievement in achievements)
			{
				existAchievementBase = gcAchievementsList.Find(obj => obj.AchievementID == existingAchievement.Value.AchievementID);

				if (existAchievementBase != null)
				{
					if(existAchievementBase.Progress < existingAchievement.Value.Progress)
					{
						CustomDebug.Log("progress restoring^^^^");
						existingAchievement.Value.ChangeProgress(existingAchievement.Value.Progress);
					}

					if(existAchievementBase.IsReached)
					{
						existingAchievement.Value.ForceShow();
					}
				}
			}
		}
	}
	/// <summary>
	/// Stores only the mission type as an integer string. The mission's own progress is saved
	/// separately through SaveMission.
	/// </summary>
	private void SaveCurrentMissions(DailyMissionBase missionBase, int cellNumber)
	{
		StringBuilder saveKeyMission = new StringBuilder("daily_mission_cell_");
		saveKeyMission.Append(cellNumber.ToString());

		CustomPlayerPrefs.SetString(saveKeyMission.ToString(), ((int)missionBase.Type).ToString());
	}
	/// <summary>
	/// An empty saved string means nothing is stored. A stored type with no matching template also
	/// returns null, so the caller generates a new mission. Otherwise a fresh instance is created
	/// and its state is restored with LoadMission.
	/// </summary>
	private DailyMissionBase LoadCurrentMissions(int cellNumber)
	{
		StringBuilder saveKeyMission = new StringBuilder("daily_mission_cell_");
		saveKeyMission.Append(cellNumber.ToString());

		string result = CustomPlayerPrefs.GetString(saveKeyMission.ToString());
		if (!result.Equals(string.Empty))
		{
			DailyMissionType missionType = (DailyMissionType)result.ToInt32();
			DailyMissionBase saved = Array.Find(missionBases, item => item.Type == missionType);
			if(saved == null)
			{
				return null;
			}
			DailyMissionBase loadedMissionBase = Instantiate(saved, transform);
			loadedMissionBase.Type = missionType;
			loadedMissionBase.LoadMission();

			return loadedMissionBase;
		}

		return null;
	}
	/// <summary>
	/// The candidate pool starts with every template type, removes types held by the other two
	/// slots so slots do not repeat, and drops WinMultiplayerGame until ten battles are played. One
	/// type is then picked at random. Generation also resets the slot's claim flag and restamps the
	/// generation time.
	/// </summary>
	private DailyMissionBase GenerateMissions(int cellNumber)
	{
		List<DailyMissionType> generatedType = new List<DailyMissionType>();
		foreach (var existedMission in missionBases)
		{
			generatedType.Add(existedMission.Type);
		}

		for (int i = 0; i < 3; i++)
		{
			if (i != cellNumber)
			{
				if (CurrentMission.ContainsKey(i) && generatedType.Contains(CurrentMission[i].Type))
				{
					generatedType.Remove(CurrentMission[i].Type);
				}
			}
		}
		if (ProgressManager.Instance.BattleCount < 10)
		{
			if (generatedType.Contains(DailyMissionType.WinMultiplayerGame))
			{
				generatedType.Remove(DailyMissionType.WinMultiplayerGame);
			}
		}

		DailyMissionType randomedType = generatedType.RandomObject();
		DailyMissionBase selected = Array.Find(missionBases, item => item.Type == randomedType);
		DailyMissionBase generatedMissionBase = Instantiate(selected, transform);
		generatedMissionBase.Type = randomedType;
		generatedMissionBase.Generate();

		SetClaimedMission(false, cellNumber);

		SetLastDailyMissionGenerate();

		return generatedMissionBase;
	}
	/// <summary>
	/// Ignored unless the daily mission button is shown. Only the first mission of the given type
	/// is updated. With isAppend the value is added to the current one, for example Fires at 3 plus
	/// 1 gives 4; without it the value replaces the current one.
	/// </summary>
	private void UpdateMission(DailyMissionType type, float newValue, bool isAppend = false)
	{
		if (ProposalManager.Instance.ShouldDailyMissionButtonShow)
		{
			var item = CurrentMission.Values.ToList().Find(i => i.Type == type);

			if (item != null)
			{
				float oldValue = isAppend ? item.CurrentValue : 0;
				item.SetValue(newValue + oldValue);
			}
		}
	}

	/// <summary>
	/// The stamp is always today at 02:00, whatever the current time. A generation at 23:30 is
	/// stamped 02:00 of the same day, so the next rollover comes no later than 02:00 the next day.
	/// </summary>
	private void SetLastDailyMissionGenerate()
	{
		DateTime now = ProposalManager.Instance.DateTimeNowWithOffSet;
		DateTime result = new DateTime(now.Year, now.Month, now.Day, 2, 0, 0);
		LastMissionGenerateDateTime = result;
	}

	#endregion
	/// <summary>
	/// Prepare caches the level, Finish banks damage and saves slot types, and each targeting state
	/// resets the per-turn trackers.
	/// </summary>
	private void Level_OnLevelStateChanged(LevelState currentState, LevelState oldState)
	{
		switch (currentState)
		{
			case LevelState.Prepare:
				wasFirstBlood = false;
				level = LevelManager.Instance.Level;
				break;
			case LevelState.Finish:
				bool wasUndamaged = true;
				bool isWin = false;
				if (GUIScreenManager.Instance.ResultScreen != null)
				{
					isWin = GUIScreenManager.Instance.ResultScreen.ResultScreenType == ResultScreenType.Win;
				}

				if (isWin)
				{
					foreach (var tank in LevelManager.Instance.Level.FirstTeamTanks)
					{
						if (!tank.HealthPoints.Equals(tank.MaxHealthPoints))
						{
							wasUndamaged = false;
							break;
						}
					}
				}

				// The damage is added to DamageDealer before DamageCount is zeroed, so the next
				// level does not add the same damage again.
				AddPlayerDamage();
				LevelManager.Instance.Level.PlayerTank.DamageCount = 0;
				for (int i = 0; i < 3; i++)
				{
					if (CurrentMission.ContainsKey(i))
						SaveCurrentMissions(CurrentMission[i], i);
				}
				break;
			case LevelState.FirstTeamTargeting:
			case LevelState.SecondTeamTargeting:
				playerDamagedTanks.Clear();
				playerKillTanks.Clear();
				wasNapalmFire = false;
				wasAreastrikeFire = false;
				currPlayerDamage = 0;
				break;
		}
	}

	private void MovementsPhysics_OnCollisionStart(CollisionInfo collInfo, GameObject gameObject)
	{
		if (collInfo.Type == CollideObjectType.Tank)
		{
			WeaponGeneral weaponGeneral = gameObject.GetComponent<WeaponGeneral>();
			float distance = Vector3.Distance(collInfo.Tank.transform.position, collInfo.IntersectionPoint);

			if (IsNeedPlayWeaponSoundForWeapons(weaponGeneral.WeaponType, weaponsForBullseye))
			{
				if (distance < minDistanceForBullseye && AudioManager.Instance.IsSoundsEnabled)
				{
				}
			}
		}
	}
	private void RailGun_OnRailgunCollision(List<Vector3> collisionPositions, List<Tank> tanks)
	{
		float distanceFromTank;
		bool isDistanceOk = false;

		for (int i = 0; i < tanks.Count; i++)
		{
			distanceFromTank = Vector3.Distance(tanks[i].CachedTransform.position, collisionPositions[i]);

			if (distanceFromTank < minDistanceForImpressive)
			{
				isDistanceOk = true;
				break;
			}
		}

		
		if (IsNeedPlayWeaponSoundForWeapons(WeaponType.Railgun, weaponsForImpressive) && isDistanceOk && AudioManager.Instance.IsSoundsEnabled)
		{
		}
	}
	private void Level_OnApplyHit(AchivementInfo achivementInfo)
	{
		switch (achivementInfo.type)
		{
			case AchivementType.TankDeath:
				if (!wasFirstBlood)
				{
					if (LevelManager.Instance.Level.LevelType == LevelType.TwoVsTwoLevel && AudioManager.Instance.IsSoundsEnabled)
					{
						wasFirstBlood = true;
					}
				}
				// Records each distinct enemy the player killed this turn. The player's own tank
				// and teammates are excluded.
				if (achivementInfo.damageInfo.ownerTank == level.PlayerTank)
				{
					if (!playerKillTanks.Contains(achivementInfo.damagedTank) &&
						achivementInfo.damagedTank != level.PlayerTank &&
						!IsTanksFromSameTeam(level.PlayerTank, achivementInfo.damagedTank))
					{
						playerKillTanks.Add(achivementInfo.damagedTank);
					}
					if (playerKillTanks.Count == 2 && AudioManager.Instance.IsSoundsEnabled)
					{
					}
				}
				if (achivementInfo.damageInfo.ownerTank == level.PlayerTank && achivementInfo.damagedTank != level.PlayerTank)
				{
					UpdateMission(DailyMissionType.KillTanks, 1, true);
					// KillTankType receives the killed tank's type number as its value. Because
					// this does not append, it replaces the previous value.
					UpdateMission(DailyMissionType.KillTankType, (int)achivementInfo.damagedTank.TankType);
				}
				break;
			case AchivementType.TankHealthPointsChanged:
				if (achivementInfo.damageInfo.ownerTank == level.PlayerTank)
				{
					if (!playerDamagedTanks.Contains(achivementInfo.damagedTank) &&
						achivementInfo.damagedTank != level.PlayerTank)
					{
						playerDamagedTanks.Add(achivementInfo.damagedTank);
					}
				}
				// The napalm and Top Gun checks run only while exactly two distinct tanks have
				// been damaged by the player this turn. Top Gun damage accumulates in
				// currPlayerDamage until it exceeds minDamageForTopGun.
				if (playerDamagedTanks.Count == 2)
				{
					switch (achivementInfo.damageInfo.weaponType)
					{
						case WeaponType.Napalm:
							if (!wasNapalmFire && AudioManager.Instance.IsSoundsEnabled)
							{
								wasNapalmFire = true;
							}
							break;
					}

					if (IsNeedPlayWeaponSoundForWeapons(achivementInfo.damageInfo.weaponType, weaponsForTopGun))
					{
						currPlayerDamage += achivementInfo.damageHealthPoints;

						if (AudioManager.Instance.IsSoundsEnabled && !wasAreastrikeFire && currPlayerDamage > minDamageForTopGun)
						{
							wasAreastrikeFire = true;
						}
					}
				}
				break;
		}

		// Applies to both hit types: any damage the player deals to another tank is added to the
		// DamageTanks mission.
		if(achivementInfo.damageInfo.ownerTank == level.PlayerTank && achivementInfo.damagedTank != level.PlayerTank)
		{
			UpdateMission(DailyMissionType.DamageTanks, achivementInfo.damageHealthPoints, true);
		}
	}
	/// <summary>
	/// BattleMaster progress is set to the absolute win count passed in, not incremented.
	/// </summary>
	private void ProgressManager_OnMathWin(int battlesWin, LevelType levelType)
	{
		if (achievements.TryGetValue(AchivementType.BattleMaster, out currentAchievement))
		{
			currentAchievement.ChangeProgress(battlesWin);
		}

		if(levelType == LevelType.Multiplayer)
		{
			UpdateMission(DailyMissionType.WinMultiplayerGame, 1, true);
		}
	}
	/// <summary>
	/// Each damaging hit in the first round adds 1 to DeadEye progress.
	/// </summary>
	private void Tank_OnEnemyDamaged(float damage, bool isFirstRound)
	{
		if (isFirstRound)
		{
			if (achievements.TryGetValue(AchivementType.DeadEye, out currentAchievement))
			{
				currentAchievement.ChangeProgress(currentAchievement.Progress + 1);
			}
			else
			{
				CustomDebug.LogError("Can't find achievement 'Deadeye'!^^^^");
			}
		}
	}

	/// <summary>
	/// Called at level finish; adds the player tank's accumulated DamageCount to DamageDealer.
	/// </summary>
	private void AddPlayerDamage()
	{
		if (achievements.TryGetValue(AchivementType.DamageDealer, out currentAchievement))
		{
			currentAchievement.ChangeProgress(currentAchievement.Progress + LevelManager.Instance.Level.PlayerTank.DamageCount);
		}
		else
		{
			CustomDebug.LogError("Can't find achievement 'Damage dealer'!^^^^");
		}
	}
	private void ProposalBase_OnChestOpened()
	{
		if (achievements.TryGetValue(AchivementType.ChestMaster, out currentAchievement))
		{
			currentAchievement.ChangeProgress(currentAchievement.Progress + 1);
		}
		else
		{
			CustomDebug.LogError("Can't find achievement 'Chest master'!^^^^");
		}
	}

	/// <summary>
	/// Weaponsmith progress is set to the upgraded level. The parameter hides the level field
	/// inside this method.
	/// </summary>
	private void ProgressManager_OnWeaponUpgraded(int level)
	{
		if (achievements.TryGetValue(AchivementType.Weaponsmith, out currentAchievement))
		{
			currentAchievement.ChangeProgress(level);
		}
		else
		{
			CustomDebug.Log("Can't find achievement 'Weaponsmith'!^^^^");
		}

		UpdateMission(DailyMissionType.UpgradeSomething, 1, false);
	}
	private void ProgressManager_OnTankUpgraded(int level)
	{
		UpdateMission(DailyMissionType.UpgradeSomething, 1, false);
	}

	/// <summary>
	/// Only boxes picked up by the player count, matched by driver ID.
	/// </summary>
	private void BonusBox_OnBonusReceived(string driverId, List<WeaponBarInfo> weaponBarInfos, BonusType arg3)
	{
		if(LevelManager.Instance.Level.PlayerTank.DriverID.Equals(driverId))
		{
			UpdateMission(DailyMissionType.PickUpBoxes, 1, true);
		}
	}

	private void Level_OnPlayerFire()
	{
		UpdateMission(DailyMissionType.Fires, 1, true);
	}

	/// <summary>
	/// Adds each reported distance step to the DriveMiles mission's running total.
	/// </summary>
	private void TankEngine_OnMoveSomeDistance(float deltaDistance)
	{
		UpdateMission(DailyMissionType.DriveMiles, deltaDistance, true);
	}

	/// <summary>
	/// Saves each filled slot's type and its mission progress before the game unloads.
	/// </summary>
	private void GameManager_OnGameUnload()
	{
		for (int i = 0; i < 3; i++)
		{
			if (CurrentMission.ContainsKey(i))
			{
				SaveCurrentMissions(CurrentMission[i], i);
				CurrentMission[i].SaveMission();
			}
		}
	}
}
