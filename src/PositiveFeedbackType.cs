/*
 * Feedback kinds, from hits and combos to double and triple kills, plus None and Custom.
 */
using UnityEngine;

public enum PositiveFeedbackType
{
    None,
    HitDamage,
    Combo,
    Both,
    NoFuel,
    Custom,
    Hit,
    CriticalHit,
    PerfectShot,
    ToughNut,
    DoubleKill,
    TripleKill
}
