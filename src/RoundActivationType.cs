/*
 * Whether something activates at the end of a round or during it.
 */
using UnityEngine;

public enum RoundActivationType
{
    None,
    InEndRound,
    DuringRound
}
