/*
 * Serializable pairing of a decal type with a distance value.
 */
using System;

[Serializable]
public struct DecalDistanceInfo
{
	public DecalType DecalType;
	public float DecalDistance;
}
