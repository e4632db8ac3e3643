/*
 * Serializable per-level settings; holds only the number of rounds.
 */
using System;

[Serializable]
public struct LevelSettings
{
    public int roundCount;
}
