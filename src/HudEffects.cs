/*
 * Serializable pair of asset links for two HUD effect prefabs.
 */
using System;

[Serializable]
public struct HudEffects
{
	[ResourceLink]
	public AssetLink buttomHudEffecPrefabLink;
	[ResourceLink]
	public AssetLink moveControlHudEffectPrefabLink;
}
