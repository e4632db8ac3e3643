/*
 * Serializable per-player battle result: tank type, nickname, points and whether the tank
 * exploded.
 */
using UnityEngine;
using System;

[Serializable]
public struct ResultInfo
{
    public TankType tankType;
    public string playerNickname;
    public float gamePointsValue;
    public bool isExplode;
}
