using System;

[Serializable]
public struct SoundAnimationSettings
{
    public string animationName;
    public string audioKey;
}
