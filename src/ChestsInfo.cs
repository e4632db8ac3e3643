/*
 * Serializable shop entry: price, garage box type, and two highlight flags.
 */
using System;

[Serializable]
public struct ChestsInfo
{
	public int priceInBucks;
	public GarageBoxType chestType;
	public bool isMostPopular;
	public bool isBestValue;
}
