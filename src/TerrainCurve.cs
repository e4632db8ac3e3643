using System;
using UnityEngine;

[Serializable]
public class TerrainCurve
{
    [SerializeField]
    private int levelNumber;
    [SerializeField]
    private AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0.5f, 1f, 0.5f);

    public int LevelNumber { get { return levelNumber; } }
    public AnimationCurve AnimationCurve { get { return animationCurve; } }
}
