using System;

[Serializable]
public struct AIRoundParameters
{
    public int round;
    public float minMultiplyer;
    public float maxMultiplyer;
}
