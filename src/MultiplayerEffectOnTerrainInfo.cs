/*
 * Terrain effect record; CreateEffectOnTerrain picks the prefab by type and applies the start
 * round, position and owner.
 */
using UnityEngine;

public class MultiplayerEffectOnTerrainInfo {

    public int ID;
    public string OwnerDriverID;
    public WeaponOnTerrainType WeaponOnTerrainType;
    public int StartRound;
    public float Timer;
    public Vector3 Position;
}
