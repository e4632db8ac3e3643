/*
 * Serializable spawn range, min and max count, for one ObjectOnTerrainType.
 */
using System;

[Serializable]
public struct AnimalInfo
{
	public int minSpawnCount;
	public int maxSpawnCount;
	public ObjectOnTerrainType type;
}
