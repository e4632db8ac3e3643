/*
 * Serializable roulette reward table for one chest type: a weights array, tiered coin, gem, weapon
 * and tank-card amounts, and a slot ratio per reward category.
 */
using UnityEngine;
using System;

[Serializable]
public struct RouletteInfo
{
    public RouletteChestType type;

    public int[] weights;

    public int coins1;
    public int coins2;
    public int coins3;
    public int coins4;

    public int gems1;
    public int gems2;

    public int weapons1;
    public int weapons2;

    public int tankCardCount1;
    public int tankCardCount2;

    public int rewardSlotsRatioWeapons;
    public int rewardSlotsRatioCoins;
    public int rewardSlotsRatioGems;
    public int rewardSlotsRatioTanks;
}
