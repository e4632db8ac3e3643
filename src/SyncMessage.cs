/*
 * Match snapshot received under event code 12 and kept as LastSyncMessage. Sync applies its seeds,
 * terrain points, tank info, counters, round, level state (cast to the enum), timer and terrain
 * effects on non-master clients.
 */
using UnityEngine;
using System.Collections.Generic;

public class SyncMessage : ActMessage {

    public int[] RandomSeeds;
    public Vector2[] StartTerrainPoints;
    public List<MultiplayerTankInfo> TanksInfo;
    public double Time;
    public TimeMessage TimeMessage;
    public int LevelState;
    public int RoundNumber;
    public int CounterID;
    public int BonusCounterID;
    public List<DornevoNetworkPlayer> Players;
    public List<int> WeaponLeftTeamWeaponsType;
    public List<int> WeaponRightTeamWeaponsType;
    public bool WasTimerActive;
    public MapInfoMessage MapInfo;
    public List<MultiplayerEffectOnTerrainInfo> EffectOnTerrainInfos;
    public List<BoxInfoMessage> BonusBoxes;
}
