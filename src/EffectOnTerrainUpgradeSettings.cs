using UnityEngine;

public class EffectOnTerrainUpgradeSettings : MonoBehaviour
{
    [SerializeField]
    private EffectOnTerrainLevelSettings[] effectOnTerrainLevelSettings;

    public EffectOnTerrainLevelSettings[] EffectOnTerrainLevelSettings
    {
        get { return effectOnTerrainLevelSettings; }
    }
}
