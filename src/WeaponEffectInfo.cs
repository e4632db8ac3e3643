using System;

[Serializable]
public struct WeaponEffectInfo
{
	public WeaponEffectType weaponEffectType;
	public AssetLink effectPrefabLink;
}
