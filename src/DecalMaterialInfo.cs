/*
 * Serializable pairing of a decal material with a render queue number.
 */
using UnityEngine;
using System;

[Serializable]
public struct DecalMaterialInfo
{
	public Material material;
	public int renderQueue;
}
