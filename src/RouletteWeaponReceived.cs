/*
 * Records a weapon won from the roulette and the battle count at the time it arrived.
 */
using UnityEngine;
using System;

[Serializable]
public struct RouletteWeaponReceived
{
    public WeaponBarInfo WeaponBarInfo;
    public int BattleCountWhenReceived;
}
