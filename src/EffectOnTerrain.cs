using UnityEngine;

public class EffectOnTerrain : MonoBehaviour
{
    [Header("Effect On Terrain")]
    [SerializeField]
    private WeaponType weaponType;

    [SerializeField]
    private WeaponOnTerrainType weaponOnTerrainType;

    [SerializeField]
    private RoundActivationType roundActivationType = RoundActivationType.InEndRound;

    [SerializeField]
    private int roundCount = 2;

    [SerializeField]
    private int roundsCountEffectOnTank = 1;

    [SerializeField]
    private float periodicOnTankEffectDamage;

    [SerializeField]
    private int indexLength = 3;

    private int startRound = -1;
    private int effectOnTerrainLevel = 1;
    private WeaponDamage weaponDamage;
    private EffectOnTerrainUpgradeSettings effectOnTerrainUpgradeSettings;
    private Transform cachedTransform;

    public WeaponType WeaponType
    {
        get { return weaponType; }
        set { weaponType = value; }
    }

    public WeaponOnTerrainType WeaponOnTerrainType
    {
        get { return weaponOnTerrainType; }
    }

    public RoundActivationType RoundActivationType
    {
        get { return roundActivationType; }
    }

    public int RoundCount
    {
        get { return roundCount; }
        set { roundCount = value; }
    }

    public int RoundsCountEffectOnTank
    {
        get { return roundsCountEffectOnTank; }
    }

    public float PeriodicOnTankEffectDamage
    {
        get { return periodicOnTankEffectDamage; }
    }

    public int StartRound
    {
        get { return startRound; }
        set { startRound = value; }
    }

    public string IconSpriteName { get; set; }

    public Tank OwnerTank { get; set; }

    public int EffectOnTerrainLevel
    {
        get { return effectOnTerrainLevel; }
        set
        {
            effectOnTerrainLevel = Mathf.Max(1, value);
            if (EffectOnTerrainUpgradeSettings != null && EffectOnTerrainUpgradeSettings.EffectOnTerrainLevelSettings != null
                && effectOnTerrainLevel <= EffectOnTerrainUpgradeSettings.EffectOnTerrainLevelSettings.Length)
            {
                SingletonMonoBehaviour<WeaponLevelUpgradeManager>.Instance.SetEffectOnTerrainForLevel(this, effectOnTerrainLevel);
            }
        }
    }

    public WeaponDamage WeaponDamage
    {
        get
        {
            if (weaponDamage == null)
            {
                weaponDamage = GetComponent<WeaponDamage>();
            }

            return weaponDamage;
        }
    }

    public EffectOnTerrainUpgradeSettings EffectOnTerrainUpgradeSettings
    {
        get
        {
            if (effectOnTerrainUpgradeSettings == null)
            {
                effectOnTerrainUpgradeSettings = GetComponent<EffectOnTerrainUpgradeSettings>();
            }

            return effectOnTerrainUpgradeSettings;
        }
    }

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }

            return cachedTransform;
        }
    }

    private void OnEnable()
    {
        Level.OnRoundChanged += Level_OnRoundChanged;
    }

    private void OnDisable()
    {
        Level.OnRoundChanged -= Level_OnRoundChanged;
        startRound = -1;
    }

    public void AddWeaponsOnTerrain(Tank ownerTank)
    {
        Level level = SingletonMonoBehaviour<LevelManager>.Instance.Level;
        OwnerTank = ownerTank;

        if (startRound < 0)
        {
            startRound = level.RoundNumber;
        }

        WeaponOnTerrainInfo info = new WeaponOnTerrainInfo();
        info.iconSpriteName = IconSpriteName;
        info.weaponOnTerrainType = weaponOnTerrainType;
        info.weaponType = weaponType;
        info.startRound = startRound;
        info.roundsCount = roundCount;
        info.indexLength = indexLength;
        info.roundActivationType = roundActivationType;
        info.effectOnTerrainRoundCount = roundsCountEffectOnTank;
        info.damageInfo = WeaponDamage != null ? WeaponDamage.DamageInfo : new DamageInfo();
        info.damageInfo.weaponType = weaponType;
        info.damageInfo.ownerTank = ownerTank;
        info.damageInfo.position = CachedTransform.position;
        info.weaponOnTankDamageInfo = info.damageInfo;
        info.weaponOnTankDamageInfo.hitDamage = periodicOnTankEffectDamage;

        if (weaponOnTerrainType != WeaponOnTerrainType.None && weaponOnTerrainType != WeaponOnTerrainType.Flame && weaponOnTerrainType != WeaponOnTerrainType.Ice)
        {
            SingletonMonoBehaviour<EffectsOnTerrainManager>.Instance.AddWeapon(CachedTransform.position, info);
        }

        if (!level.WeaponsOnTerrain.Contains(this))
        {
            level.WeaponsOnTerrain.Add(this);
        }
    }

    private void Level_OnRoundChanged(int roundNumber)
    {
        if (startRound >= 0 && roundNumber - startRound >= roundCount)
        {
            SingletonMonoBehaviour<LevelManager>.Instance.Level.WeaponsOnTerrain.Remove(this);
            ObjectPoolHelper.ReturnToPool(gameObject);
        }
    }
}
