using System;
using System.Collections.Generic;

[Serializable]
public class TournamentWaveInfo
{
    [Serializable]
    public class WaveTankInfo
    {
        public TankType tankType;
        public AISettings aiSettings;
        public WeaponType[] weaponTypes;
        public float damageMultiplier = 1f;
        public float hpMultiplier = 1f;
    }

    public List<WaveTankInfo> tankInfos = new List<WaveTankInfo>();
}
