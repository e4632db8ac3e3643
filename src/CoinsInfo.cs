/*
 * Serializable coin pack: base and extra coins, diamond price, icon, highlight flags.
 */
using System;

[Serializable]
public struct CoinsInfo
{
	public int coinsCount;
	public int additionalCoinsCount;
	public int priceInDiamonds;
	public string iconSpriteName;
	public bool isMostPopular;
	public bool isBestValue;
}
