using System;

[Serializable]
public struct WeaponSpawnObjects
{
	public WeaponGeneral spawnWeapon;
	public int spawnWeaponCount;
}
