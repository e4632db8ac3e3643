using System;

[Serializable]
public struct StoneSpawnInfo
{
    public DecalType DecalType;
    public int StoneCount;
}
