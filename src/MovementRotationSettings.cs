/*
 * Serializable rotation tuning while moving: three durations picked by angle interval, a
 * forceChangeAngle switch, and an ignore angle enabled by isNeedIgnoreAngle.
 */
using System;
using UnityEngine;

[Serializable]
struct MovementRotationSettings
{
    public bool forceChangeAngle;
    [Header(">30 degrees")]
    public float firstIntervalRotationDuration;
    [Header("30 - 60 degrees")]
    public float secondIntervalRotationDuration;
    [Header("60 - 90 degrees")]
    public float thirdIntervalRotationDuration;

    public bool isNeedIgnoreAngle;
    public float ignoreAngle;
}
