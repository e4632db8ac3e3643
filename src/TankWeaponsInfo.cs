using System;

[Serializable]
public struct TankWeaponsInfo
{
	public TankType TankType;
	public WeaponType[] weaponTypes;
}
