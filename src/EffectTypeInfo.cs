/*
 * Serializable pairing of an effect type with its prefab asset link.
 */
using UnityEngine;
using System;

[Serializable]
public struct EffectTypeInfo
{
	public EffectType effectType;
	[ResourceLink]
	public AssetLink effectPrefabLink;
}
