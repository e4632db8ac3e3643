using System;

[Serializable]
public struct WeaponSoundInfo
{
	public WeaponSoundType weaponSoundType;
	public string audioKey;
}
