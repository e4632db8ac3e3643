/*
 * Serializable pairing of a terrain weapon type with its HUD effect links.
 */
using System;

[Serializable]
public struct HudEffectInfo
{
	public WeaponOnTerrainType weaponOnTerrainType;
	public HudEffects hudEffectsPrefab;
}
