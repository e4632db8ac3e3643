using System;

[Serializable]
public struct WeaponLevelSettings
{
	public WeaponSpawnObjects[] weaponSpawnObjects;
}
