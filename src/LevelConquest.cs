/*
 * Conquest level that reads the saved difficulty and round from PlayerPrefs, spawns one player
 * tank against the enemy tanks listed for that round, and gives every enemy a default AI.
 */
using System.Collections.Generic;

using UnityEngine;

public class LevelConquest : Level
{
	private const string CURRENT_CONQUEST_DIFICULTY_LEVEL_PPKEY = "currentConquestDifficultyLevel";
	private const string CURRENT_CONQUEST_ROUND_PPKEY = "currentConquestRound";
	
	[SerializeField]
	private List<ConquestDifficultyLevel> conquestDifficultyLevels;
	
	private int currentConquestDifficultyLevel;
	private int currentConquestRound;
	
	private List<ConquestTankInfo> conquestTankInfos;

	protected override void Awake()
	{
		// GetInt returns 0 for a missing key, so a first run starts at difficulty 0, round 0; the
		// stored values must index existing entries.
		currentConquestDifficultyLevel = PlayerPrefs.GetInt(CURRENT_CONQUEST_DIFICULTY_LEVEL_PPKEY);
		currentConquestRound = PlayerPrefs.GetInt(CURRENT_CONQUEST_ROUND_PPKEY);
		
		// Resolved before base.Awake, so the round's tank list is already set if the base class
		// builds tanks during Awake.
		conquestTankInfos = conquestDifficultyLevels[currentConquestDifficultyLevel].ConquestRounds[currentConquestRound].ConquestTankInfos;
		
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		// Runs after base.Start and adds an AI with AIType.Default settings to each second-team
		// tank.
		for(int i = 0; i < SecondTeamTanks.Count; i++)
		{
			AI ai = SecondTeamTanks[i].gameObject.AddComponent<AI>();
			AISettings AIs = AISettings.SetDefaultSettings(AIType.Default);
			ai.SetAISettings(AIs);
		}
	}
	
	private void OnApplicationQuit()
	{
		// Quitting resets only the round; the stored difficulty level stays.
		CustomPlayerPrefs.SetInt(CURRENT_CONQUEST_ROUND_PPKEY, 0, true);
	}
	
	protected override void FillListTankTypes()
	{
		Tank currentTank;
	
		currentTank = SingletonMonoBehaviour<CharacterManager>.Instance.TankByType(TankType.Koalitsia);
		// The first team gets one Koalitsia placed 1000 units left of the terrain's left border,
		// and the second team gets one tank per ConquestTankInfo placed 1000 units past the right
		// border.
		CreateTank(currentTank, "driverId", false, FirstTeamTanks, terrainManager.CurrentTerrain.LeftBorder-1000f, false);

		foreach (ConquestTankInfo tankInfo in conquestTankInfos)
		{
			currentTank = SingletonMonoBehaviour<CharacterManager>.Instance.TankByType(tankInfo.TankType);
			CreateTank(currentTank, "driverId", true, SecondTeamTanks, terrainManager.CurrentTerrain.RightBorder+1000f, false);
		}
	}
}
