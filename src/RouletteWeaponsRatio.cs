/*
 * Serializable percentages for roulette weapon outcomes: new, upgrade and open weapons.
 */
using System;

[Serializable]
public struct RouletteWeaponsRatio
{
    public float newPercent;
    public float upgradePercent;
    public float openWeaponsPercent;
}
