/*
 * Serializable diamond pack; unlike CoinsInfo, its price is a float.
 */
using System;

[Serializable]
public struct DiamondsInfo
{
	public int diamondsCount;
	public int additionalDiamondsCount;
	public float priceInBucks;
	public string iconSpriteName;
	public bool isMostPopular;
	public bool isBestValue;
}
