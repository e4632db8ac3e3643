/*
 * Serializable offer entry: which chest type and how many chests.
 */
using System;

[Serializable]
public struct ChestOfferInfo
{
    public ChestsType chestType;
    public int chestCount;
}
