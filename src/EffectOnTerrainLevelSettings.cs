/*
 * Serializable wrapper that holds a single LevelSettings value, roundSettings.
 */
using UnityEngine;
using System;

[Serializable]
public struct EffectOnTerrainLevelSettings
{
	public LevelSettings roundSettings;
	
}
