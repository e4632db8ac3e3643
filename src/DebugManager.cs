/*
 * Exposes inspector debug switches to other managers as read-only properties: prefs reset,
 * tutorial skip, offline play, nickname and Game Center id, forced weapons, AI type, roulette
 * chest, start coins and damage circles. A persistent debug-feature flag kept in CustomPlayerPrefs
 * is switched on from a button in the debug GUI. Switching it on grants battles and coins, raises
 * OnDebugFeatureActivated, and makes SkipTutorial true. The forced weapon list is converted
 * lazily, first into ints and then into level-1 AccountInfoWeapon entries, each cached after its
 * first read.
 */
using UnityEngine;

public class DebugManager : SingletonMonoBehaviour<DebugManager>
{
    #region Events
    public static event System.Action<bool> OnDebugFeatureActivated;
    #endregion

    #region Inspector
    [SerializeField, Header("Roulette:")]
    private RouletteChestType rouletteChestType;

    [SerializeField, Header("AI:")]
    private AIType currentAIType;

    [SerializeField, Header("Flags:")]
    private bool startResetPrefs;

    [SerializeField, Header("Tutorial:")]
    private bool skipTutorial;

    [SerializeField, Header("Network:")]
    private bool playWithoutNetwork;

    [SerializeField]
    private string debugNickName;

    [SerializeField]
    private string debugGamecenterId;

    [SerializeField, Header("Weapon:")]
    private bool isEnableDebugWeaponTypes;

    [SerializeField]
    private WeaponType[] debugWeaponTypes;

    [SerializeField]
    private bool isNeedUnlockAllWeaponsOnLaunch;

    #region DrawDamageCircle
    [SerializeField, Header("Draw Damage:")]
    private bool isEnableVisualDamage = true;

    [SerializeField]
    private DamageCircle damageCirclePrefab;

    [SerializeField]
    private float destroyDelay = 5;
    #endregion

    #region StartCoinsCount
    [SerializeField, Header("StartCoinsCount")]
    private bool useStartCoins;

    [SerializeField]
    private int startCoinsCount;
    #endregion
    #endregion

    #region Private
    private AccountInfoWeapon[] debugWeaponInfos;
    private int[] debugWeaponTypesInt;
    #endregion

    #region Properties
    /// <summary>
    /// When useStartCoins is set, the inspector count is clamped to at least 0. Otherwise it
    /// returns the player's current ProgressManager coins.
    /// </summary>
    public int StartCoinsCount
    {
        get
        {
            return useStartCoins ? Mathf.Clamp(startCoinsCount, 0, int.MaxValue) : ProgressManager.Instance.Coins;
        }
    }

    public string DebugGamecenterId
    {
        get
        {
            return debugGamecenterId;
        }
    }

    public string DebugNickName
    {
        get
        {
            return debugNickName;
        }
    }

    public bool PlayWithoutNetwork
    {
        get
        {
            return playWithoutNetwork;
        }
    }

    public bool SkipTutorial
    {
        get
        {
            return skipTutorial || IsDebugFeatureActivated;
        }
    }

    public bool StartResetPrefs
    {
        get
        {
            return startResetPrefs;
        }
    }

    public bool IsEnableDebugWeaponTypes
    {
        get
        {
            return isEnableDebugWeaponTypes;
        }
    }

    public bool IsNeedUnlockAllWeaponsOnLaunch
    {
        get
        {
            return isNeedUnlockAllWeaponsOnLaunch;
        }
    }

    /// <summary>
    /// The first read converts the enum array to ints and caches them through DebugWeaponTypesInt.
    /// Assigning replaces that cache, and assigning null makes the next read rebuild it from the
    /// inspector.
    /// </summary>
    public int[] DebugWeaponTypes
    {
        get
        {
            if (DebugWeaponTypesInt == null)
            {
                DebugWeaponTypesInt = new int[debugWeaponTypes.Length];

                for (int i = 0; i < debugWeaponTypes.Length; i++)
                {
                    DebugWeaponTypesInt[i] = (int)debugWeaponTypes[i];
                }
            }
            return DebugWeaponTypesInt;
        }
        set
        {
            DebugWeaponTypesInt = value;
        }
    }

    public RouletteChestType RouletteChestType
    {
        get
        {
            return rouletteChestType;
        }
    }

    /// <summary>
    /// Built once from DebugWeaponTypes, with every entry at level 1. Later changes to
    /// DebugWeaponTypes do not reach it unless this property is set to null.
    /// </summary>
    public AccountInfoWeapon[] DebugWeaponInfos
    {
        get
        {
            if (debugWeaponInfos == null)
            {
                debugWeaponInfos = new AccountInfoWeapon[DebugWeaponTypes.Length];

                for (int i = 0; i < DebugWeaponTypes.Length; i++)
                {
                    debugWeaponInfos[i] = new AccountInfoWeapon();
                    debugWeaponInfos[i].type = (WeaponType)DebugWeaponTypes[i];
                    debugWeaponInfos[i].level = 1;
                }
            }

            return debugWeaponInfos;
        }
        set
        {
            debugWeaponInfos = value;
        }
    }

    public int[] DebugWeaponTypesInt
    {
        get
        {
            return debugWeaponTypesInt;
        }
        set
        {
            debugWeaponTypesInt = value;
        }
    }

    public bool IsEnableVisualDamage
    {
        get
        {
            return isEnableVisualDamage;
        }
    }

    public AIType CurrentAIType
    {
        get
        {
            return currentAIType;
        }
    }

    /// <summary>
    /// Stored in saved prefs with false as the default, so the flag survives restarts.
    /// </summary>
    public bool IsDebugFeatureActivated
    {
        get
        {
            return CustomPlayerPrefs.GetBool("is_debug_feature_activated", false);
        }
        set
        {
            CustomPlayerPrefs.SetBool("is_debug_feature_activated", true, true);
        }
    }
    #endregion

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();

        // DeleteAll also wipes the saved debug-feature flag. Clearing the field makes
        // StartResetPrefs read false afterwards.
        if (startResetPrefs)
        {
            CustomPlayerPrefs.DeleteAll();
            startResetPrefs = false;
        }
    }

    private void OnEnable()
    {
        CustomGUI.OnDebugGUI += CustomGUI_OnDebugGUI;
    }

    private void OnDisable()
    {
        CustomGUI.OnDebugGUI -= CustomGUI_OnDebugGUI;
    }
    #endregion

    #region PublicMethods
    /// <summary>
    /// Does nothing while visual damage is off. Otherwise it places a circle under the current
    /// terrain's transform, sized and positioned from the damage info.
    /// </summary>
    public void DrawDamageCircle(DamageInfo explosionInfo)
    {
        if (isEnableVisualDamage)
        {
            DamageCircle circle = Instantiate(damageCirclePrefab, TerrainManager.Instance.CurrentTerrain.TerrainTransform);
            circle.Radius = explosionInfo.radius;
            circle.transform.position = explosionInfo.position;
            Destroy(circle, destroyDelay);
        }
    }
    #endregion

    /// <summary>
    /// The button is 500 × 200, centred horizontally (x = width/2 − 250) at y 50, and its label
    /// shows the flag.
    /// </summary>
    private void CustomGUI_OnDebugGUI()
    {
        if (GUI.Button(new Rect((Screen.width / 2) - 250, 50, 500, 200), string.Format("Is Debug - {0}", IsDebugFeatureActivated)))
        {
            // The grant of 10 battles and 100000 coins, and the event, happen only on the click
            // that first activates the flag. Once it is saved, later clicks change nothing.
            if (!IsDebugFeatureActivated)
            {
                IsDebugFeatureActivated = true;
                ProgressManager.Instance.BattleCount += 10;
                ProgressManager.Instance.AddCoins(100000);

                if (OnDebugFeatureActivated != null)
                {
                    OnDebugFeatureActivated(IsDebugFeatureActivated);
                }
            }
        }
    }
}
