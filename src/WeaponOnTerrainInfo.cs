/*
 * Plain field holder for a weapon's on-terrain effect: icon name, kinds, start round, round
 * counts, activation type and two damage descriptions.
 */
using UnityEngine;

public class WeaponOnTerrainInfo
{
    #region Public
    public string iconSpriteName;
    public WeaponOnTerrainType weaponOnTerrainType;
    public int startRound;
    public int roundsCount;
    public int indexLength;
    public RoundActivationType roundActivationType;
    public DamageInfo damageInfo;
    public WeaponType weaponType;
    public DamageInfo weaponOnTankDamageInfo;
    public int effectOnTerrainRoundCount;
    #endregion
}
