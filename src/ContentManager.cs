/*
 * Holds the game's tank, weapon, chest and icon catalogues set in the inspector, and indexes them
 * into lookup dictionaries at Start. Answers queries that map tanks to their configured weapon
 * types, levels and coin prices. Weapons are sorted into three inspector type groups plus an
 * in-game-only group, and the opened-weapon lists are rebuilt from ProgressManager at Start, when
 * a level enters Prepare, and when Play is pressed in the main menu. Play also fills in the
 * session's left and right tank types and their starting weapon lists on LevelManager. Weapon
 * levels and card counts are read from ProgressManager rather than stored here.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContentManager : SingletonMonoBehaviour<ContentManager>
{
    public static System.Action OnContentInitialized;

    /// <summary>
    /// Indexed by TankType into allTanksDictionary at Start.
    /// </summary>
    [SerializeField]
    private List<GUITank> allTanks;

    /// <summary>
    /// Start indexes these by WeaponType, and only the first weapon of each type is kept.
    /// </summary>
    [SerializeField]
    private GUIWeapon[] allWeapons;

    /// <summary>
    /// Each entry's array index becomes its key in allTankLevelsDictionary, so the order of the
    /// array matters.
    /// </summary>
    [SerializeField, Enum(typeof(TankIconsType))]
    private string[] allTanksLevels;

    [SerializeField, Enum(typeof(TournamentIconType))]
    private string[] allTournmaentIcons;

    /// <summary>
    /// GetChestByType returns the first entry whose Type matches.
    /// </summary>
    [SerializeField]
    private List<ChestInfo> allChestsInfo;
		
    [SerializeField, Header("Weapons")] 
    private List<WeaponType> commonWeapons;

    /// <summary>
    /// Membership in typeOne, typeTwo or typeThree decides which opened list a weapon lands in. A
    /// type listed in several groups counts only for the first group checked, in the order one,
    /// two, three.
    /// </summary>
    [SerializeField]
    private List<WeaponType> typeOne;

    [SerializeField]
    private List<WeaponType> typeTwo;

    [SerializeField]
    private List<WeaponType> typeThree;

    /// <summary>
    /// Pool for the per-match draw at Prepare, where two entries are picked.
    /// </summary>
    [SerializeField]
    private List<WeaponType> typeOnlyInGame;

    [SerializeField]
    private int typeOneCountOnRegular = 1;

    [SerializeField]
    private int typeTwoCountOnRegular = 1;

    [SerializeField]
    private int typeThreeCountOnRegular = 1;

    [SerializeField]
    private int weaponCountWhenBoxFall;

    [SerializeField]
    private int weaponCountAddWhenBoxFall = 4;

    [SerializeField]
    private int maxWeaponCountFromRouletteGivenInMatch = 2;

    [SerializeField]
    private int battleCountWeaponCanGive = 5;

    /// <summary>
    /// Each entry maps a TankType to its weapon types, and both directions of lookup stop at the
    /// first matching entry.
    /// </summary>
    [SerializeField, Header("Tanks")]
    private TankWeaponsInfo[] tankWeaponsInfos;

    private Dictionary<int, GUITank> allTanksDictionary = new Dictionary<int, GUITank>();
    private Dictionary<int, GUIWeapon> allCommonWeaponsDictionary = new Dictionary<int, GUIWeapon>();
    private Dictionary<int, string> allTankLevelsDictionary = new Dictionary<int, string>();
    /// <summary>
    /// Keyed by the int value of WeaponType. It backs GetWeaponByType and stays empty until Start
    /// runs.
    /// </summary>
    private Dictionary<int, GUIWeapon> allTankWeaponsDictionary = new Dictionary<int, GUIWeapon>();

    private List<GUIWeapon> allCommonWeapons = new List<GUIWeapon>();
    /// <summary>
    /// Only weapons the player has opened, each with its current level, and rebuilt by
    /// ReloadOpenedWeapons.
    /// </summary>
    private List<WeaponBarInfo> openedTypesOne = new List<WeaponBarInfo>();
    private List<WeaponBarInfo> openedTypesTwo = new List<WeaponBarInfo>();
    private List<WeaponBarInfo> openedTypesThree = new List<WeaponBarInfo>();

    /// <summary>
    /// Every type listed in each group, whether opened or not.
    /// </summary>
    private List<WeaponBarInfo> allTypesOne = new List<WeaponBarInfo>();
    private List<WeaponBarInfo> allTypesTwo = new List<WeaponBarInfo>();
    private List<WeaponBarInfo> allTypesThree = new List<WeaponBarInfo>();

    /// <summary>
    /// Holds the two entries drawn at Prepare, which GetNonRegularWeaponForTank picks from.
    /// </summary>
    private List<WeaponBarInfo> typeOnlyInGameForThisGame = new List<WeaponBarInfo>();

    private List<TankType> usedTanks = new List<TankType>();

    private ProgressManager cachedProgressManager;

    #region Properties
    /// <summary>
    /// Fetched on first use. Unity's overloaded null check also makes it fetch again if the cached
    /// instance has been destroyed.
    /// </summary>
    private ProgressManager CachedProgressManager
    {
        get
        {
            if (cachedProgressManager == null)
                cachedProgressManager = SingletonMonoBehaviour<ProgressManager>.Instance;

            return cachedProgressManager;
        }
    }
    #endregion

    #region Properties

    public List<ChestInfo> AllChestsInfo
    {
        get
        {
            return allChestsInfo;
        }
    }

    public int WeaponCountWhenBoxFall
    {
        get
        {
            return weaponCountWhenBoxFall;
        }
    }

    public int WeaponCountAddWhenBoxFall
    {
        get
        {
            return weaponCountAddWhenBoxFall;
        }
    }

    public string[] AllTournmaentIcons
    {
        get
        {
            return allTournmaentIcons;
        }
    }

    public GUIWeapon[] AllWeapons
    {
        get
        {
            return allWeapons;
        }
    }

    public List<GUITank> AllTanks
    {
        get
        {
            return allTanks;
        }
    }

    public List<GUIWeapon> AllCommonWeapons
    {
        get
        {
            return allCommonWeapons;
        }
    }

    public Dictionary<int, GUIWeapon> AllTankWeaponsDictionary
    {
        get
        {
            return allTankWeaponsDictionary;
        }
    }

    public Dictionary<int, string> AllTankLevelsDictionary
    {
        get
        {
            return allTankLevelsDictionary;
        }
    }

    public List<WeaponType> WeaponOnlyInGame
    {
        get
        {
            return typeOnlyInGame;
        }
    }

    public List<TankType> UsedTanks
    {
        get
        {
            return usedTanks;
        }
    }
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// The events are static, so OnDisable removes the handlers and a disabled or destroyed manager
    /// no longer receives them.
    /// </summary>
    private void OnEnable()
    {
        Level.OnLevelStateChanged += Level_OnLevelStateChanged;
        MainMenuScreen.OnPlayButtonClick += MainMenuScreen_OnPlayButtonClick;
    }

    private void OnDisable()
    {
        Level.OnLevelStateChanged -= Level_OnLevelStateChanged;
        MainMenuScreen.OnPlayButtonClick -= MainMenuScreen_OnPlayButtonClick;
    }

    /// <summary>
    /// The opened-weapon lists are built first, then the catalogue lookups. GetWeaponByType and
    /// GetTankByType return null until this has run.
    /// </summary>
    private void Start()
    {
        InitializeOpenedWeapons();

        for (int i = 0; i < allWeapons.Length; i++)
        {
            GUIWeapon weapon = allWeapons[i];

            int weaponType = (int)allWeapons[i].WeaponType;

            // If a weapon type appears more than once, the first weapon of that type goes into
            // both the dictionary and allCommonWeapons, and later ones are skipped.
            if (!allTankWeaponsDictionary.ContainsKey(weaponType))
            {
                allTankWeaponsDictionary.Add(weaponType, weapon);
                allCommonWeapons.Add(weapon);
            }
        }

        // The key is the array index, so allTanksLevels[2] is stored under key 2.
        for (int i = 0; i < allTanksLevels.Length; i++)
        {
            allTankLevelsDictionary.Add(i, allTanksLevels[i]);
        }

        foreach (GUITank tank in allTanks)
        {
            // The check compares GUITank objects, so the same tank listed twice is added once.
            if (!allTanksDictionary.ContainsValue(tank))
                allTanksDictionary.Add((int)tank.TankType, tank);
        }
    }
    #endregion

    #region PublicMethods

    /// <summary>
    /// Searches linearly and returns the first matching entry's array. For an unconfigured tank it
    /// returns a new empty array rather than null.
    /// </summary>
    public WeaponType[] WeaponTypesForTankType(TankType tankType)
    {
        for (int i = 0; i < tankWeaponsInfos.Length; i++)
        {
            if (tankWeaponsInfos[i].TankType == tankType)
                return tankWeaponsInfos[i].weaponTypes;
        }

        return new WeaponType[0];
    }

    /// <summary>
    /// Reverse lookup. It returns None for WeaponType.None, and otherwise the TankType of the first
    /// entry that lists the weapon, or None if no entry lists it.
    /// </summary>
    public TankType GetTankTypeByWeaponType(WeaponType weaponType)
    {
        if (weaponType != WeaponType.None)
        {
            for (int i = 0; i < tankWeaponsInfos.Length; i++)
            {
                for (int c = 0; c < tankWeaponsInfos[i].weaponTypes.Length; c++)
                {
                    if (tankWeaponsInfos[i].weaponTypes[c] == weaponType)
                        return tankWeaponsInfos[i].TankType;
                }
            }
        }

        return TankType.None;
    }

    /// <summary>
    /// Sums the ProgressManager levels as a float, divides by the weapon count and rounds. Levels
    /// 2, 3 and 3 give 8/3 ≈ 2.67, which rounds to 3. Mathf.RoundToInt sends an exact .5 to the
    /// even number, so levels 2 and 3 give 2.
    /// </summary>
    public int AverageWeaponLevelForTank(TankType tankType)
    {
        float averageLevel = 0f;

        WeaponType[] tankWeapons = WeaponTypesForTankType(tankType);

        for (int i = 0; i < tankWeapons.Length; i++)
        {
            averageLevel += SingletonMonoBehaviour<ProgressManager>.Instance.GetWeaponLevel(tankWeapons[i]);
        }

        return Mathf.RoundToInt(averageLevel / tankWeapons.Length);
    }

    /// <summary>
    /// Types that are only in typeOnlyInGame do not count.
    /// </summary>
    public bool IsWeaponInThreeTypes(WeaponType inWeaponType)
    {
        return typeOne.Contains(inWeaponType) || typeTwo.Contains(inWeaponType) || typeThree.Contains(inWeaponType);
    }

    /// <summary>
    /// None is rejected before the lookup. Unknown types, or any call before Start, give null.
    /// </summary>
    public GUITank GetTankByType(TankType type)
    {
        if (type != TankType.None && allTanksDictionary.ContainsKey((int)type))
            return allTanksDictionary[(int)type];

        return null;
    }

    /// <summary>
    /// Returns null for types missing from allWeapons, or before Start.
    /// </summary>
    public GUIWeapon GetWeaponByType(WeaponType type)
    {
        if (allTankWeaponsDictionary.ContainsKey((int)type))
            return allTankWeaponsDictionary[(int)type];

        return null;
    }

    /// <summary>
    /// Wraps one random entry from the pair drawn at Prepare in a new list and sets its level to 6.
    /// The entry is the same object held in typeOnlyInGameForThisGame, so it keeps level 6 there
    /// until the next Prepare rebuilds the pair.
    /// </summary>
    public List<WeaponBarInfo> GetNonRegularWeaponForTank(string tankId)
    {
        List<WeaponBarInfo> returnValue = new List<WeaponBarInfo>();

        returnValue.Add(typeOnlyInGameForThisGame.RandomObject());

        returnValue[0].level = 6;

        return returnValue;
    }

    /// <summary>
    /// Finds the tank by id in the current level and returns each of its configured weapon types
    /// that is missing from the tank's AvailableWeapons, as rare entries with level and cards from
    /// ProgressManager. A tank configured with A, B and C that has only A available gets B and C.
    /// </summary>
    public List<WeaponBarInfo> GetRegularWeaponForTank(string tankId, int weaponCount)
    {
        Tank tank = SingletonMonoBehaviour<LevelManager>.Instance.Level.GetTankByID(tankId);

        List<WeaponBarInfo> availableWeapons = tank.AvailableWeapons;

        List<WeaponBarInfo> returnValues = new List<WeaponBarInfo>();

        WeaponType[] tankWeapons = WeaponTypesForTankType(tank.TankType);

        for (int i = 0; i < tankWeapons.Length; i++)
        {
            // FindAll runs immediately within this iteration, so the lambda reads the current
            // value of i.
            if (availableWeapons.FindAll((item) =>
                {
                    return item.type == tankWeapons[i];
                }).Count == 0)
            {
                WeaponBarInfo weaponInfo = new WeaponBarInfo();
                weaponInfo.isRare = true;
                weaponInfo.type = tankWeapons[i];
                weaponInfo.level = SingletonMonoBehaviour<ProgressManager>.Instance.GetWeaponLevel(tankWeapons[i]);
                weaponInfo.cards = SingletonMonoBehaviour<ProgressManager>.Instance.GetWeaponCardsCount(tankWeapons[i]);
                returnValues.Add(weaponInfo);
            }
        }

        return returnValues;
    }

    /// <summary>
    /// Returns one rare entry per configured weapon of the tank, or an empty list for a tank
    /// without configuration.
    /// </summary>
    public List<WeaponBarInfo> GetStartWeaponForTank(TankType tankType, bool isAI = false)
    {
        WeaponType[] tankWeapons = WeaponTypesForTankType(tankType);

        List<WeaponBarInfo> returnValues = WeaponTypesFromWeaponBarInfos(tankWeapons);

        return returnValues;
    }

    /// <summary>
    /// Produces one entry per input element, in order and including duplicates, with level and card
    /// count read from ProgressManager.
    /// </summary>
    public static List<WeaponBarInfo> WeaponTypesFromWeaponBarInfos(WeaponType[] tankWeapons, bool isRare = true)
    {
        List<WeaponBarInfo> returnValues = new List<WeaponBarInfo>();

        for (int i = 0; i < tankWeapons.Length; i++)
        {
            WeaponBarInfo weaponInfo = new WeaponBarInfo();
            weaponInfo.isRare = isRare;
            weaponInfo.type = tankWeapons[i];
            weaponInfo.level = SingletonMonoBehaviour<ProgressManager>.Instance.GetWeaponLevel(tankWeapons[i]);
            weaponInfo.cards = SingletonMonoBehaviour<ProgressManager>.Instance.GetWeaponCardsCount(tankWeapons[i]);
            returnValues.Add(weaponInfo);
        }

        return returnValues;
    }

    /// <summary>
    /// Clears the three opened lists and refills them from ProgressManager.OpenedWeapons. Types are
    /// checked against the groups in order, so the first group that matches wins, and opened types
    /// in no group are dropped.
    /// </summary>
    public void ReloadOpenedWeapons()
    {
        openedTypesOne.Clear();
        openedTypesTwo.Clear();
        openedTypesThree.Clear();

        foreach (WeaponType type in CachedProgressManager.OpenedWeapons)
        {
            WeaponBarInfo barInfo = new WeaponBarInfo(type);
            barInfo.level = CachedProgressManager.GetWeaponLevel(barInfo.type);
            if (typeOne.Contains(type))
            {
                openedTypesOne.Add(barInfo);
            }
            else if (typeTwo.Contains(type))
            {
                openedTypesTwo.Add(barInfo);
            }
            else if (typeThree.Contains(type))
            {
                openedTypesThree.Add(barInfo);
            }
        }
    }

    /// <summary>
    /// Scans from the last entry down and returns the first one whose card threshold is met and
    /// whose money threshold is met, or ignored when withoutCoins is set. With card thresholds 10,
    /// 20 and 50, holding 25 cards and enough money returns entry 1. If the money only covers entry
    /// 0, it returns entry 0. When nothing qualifies it returns the type's default value.
    /// </summary>
    public WeaponUpgradeInfo GetNewLevelForItem(WeaponUpgradeInfo[] weaponUpgradeInfos, int currentCardCount, int currentMoney, bool withoutCoins = false)
    {
        for (int i = weaponUpgradeInfos.Length - 1; i >= 0; i--)
        {
            if (weaponUpgradeInfos[i].EnoughCardCount <= currentCardCount)
            {
                if (weaponUpgradeInfos[i].EnoughMoney <= currentMoney || withoutCoins)
                    return weaponUpgradeInfos[i];
            }
        }

        return default(WeaponUpgradeInfo);
    }

    /// <summary>
    /// Tanks without a store item are ignored. It returns true as soon as one unbought,
    /// coin-purchasable tank has a PriceInCoins within coins.
    /// </summary>
    public bool IsEnoughCoinsForTank(int coins)
    {
        foreach (GUITank tank in AllTanks)
        {
            TankStoreItem storeItem = tank.TankStoreItem;

            if (storeItem != null)
            {
                if (tank.PriceInCoins <= coins)
                {
                    if (storeItem.Bought == false && storeItem.CanBuyForCoins)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// A tank is playable if it is opened in progress, or if it is sold through DiamondMembership
    /// and the subscription is active.
    /// </summary>
    public bool IsAvailableTankForPlay(TankType type)
    {
        bool returnValue = CachedProgressManager.OpenedTanks.Contains(type);

        returnValue |= GetTankByType(type).BuyType == TankShopType.DiamondMembership && SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive;

        return returnValue;
    }

    public bool IsUsedInTournamentTank(TankType type)
    {
        return usedTanks.Contains(type);
    }

    /// <summary>
    /// Rebuilds usedTanks from every tournament in LevelManager, adding the saved tanks of those
    /// that no longer report as available. A tank can appear more than once if several tournaments
    /// used it.
    /// </summary>
    public void FillUsedInTournamentTanks()
    {
        usedTanks.Clear();

        for (int i = 0; i < SingletonMonoBehaviour<LevelManager>.Instance.TournamentInfo.Count; i++)
        {
            int tournamentNumber = SingletonMonoBehaviour<LevelManager>.Instance.TournamentInfo[i].number;

            List<TankType> tournamentTanks = CachedProgressManager.GetUsedTank(tournamentNumber);

            if (tournamentTanks != null && tournamentTanks.Count > 0 && !CachedProgressManager.IsAvailableTournament(tournamentNumber))
                usedTanks.AddRange(tournamentTanks);
        }
    }

    /// <summary>
    /// Picks the highest priceCoins among unbought, coin-purchasable tanks that cost no more than
    /// coins, and a tie keeps the earlier tank. Because maxPrice starts at 0, a tank priced 0 is
    /// never picked, and None is returned when nothing qualifies. With 500 coins and prices 300,
    /// 450 and 800, it returns the 450 tank.
    /// </summary>
    public TankType GetExpensiveTank(int coins)
    {
        TankType returnValue = TankType.None;

        int maxPrice = 0;

        foreach (GUITank tank in AllTanks)
        {
            TankStoreItem storeItem = tank.TankStoreItem;

            if (storeItem != null)
            {
                int tankPrice = storeItem.priceCoins;

                if (storeItem.Bought == false && storeItem.CanBuyForCoins && tankPrice <= coins)
                {
                    if (maxPrice < tankPrice)
                    {
                        maxPrice = tankPrice;
                        returnValue = tank.TankType;
                    }
                }
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Returns the first chest whose type matches, or null.
    /// </summary>
    public ChestInfo GetChestByType(ChestsType chestType)
    {
        ChestInfo info = null;
        for (int i = 0; i < allChestsInfo.Count; i++)
        {
            if (allChestsInfo[i].Type == chestType)
            {
                info = allChestsInfo[i];
                break;
            }
        }

        return info;
    }
    #endregion

    #region PrivateMethod

    /// <summary>
    /// Opened lists come from ReloadOpenedWeapons. The all-type entries are built from the type
    /// alone, and no level is assigned here.
    /// </summary>
    private void InitializeOpenedWeapons()
    {
        allTypesOne.Clear();
        allTypesTwo.Clear();
        allTypesThree.Clear();

        ReloadOpenedWeapons();

        foreach (WeaponType type in typeOne)
        {
            allTypesOne.Add(new WeaponBarInfo(type));
        }

        foreach (WeaponType type in typeTwo)
        {
            allTypesTwo.Add(new WeaponBarInfo(type));
        }

        foreach (WeaponType type in typeThree)
        {
            allTypesThree.Add(new WeaponBarInfo(type));
        }
    }

    /// <summary>
    /// Overwrites each entry's type by position: indices 0–1 draw from typeOne, 2–3 from typeTwo
    /// and 4–5 from typeThree. Each draw is independent, so repeats are possible, and indices 6 and
    /// above are left untouched.
    /// </summary>
    private void ResetTypesForWeaponList(List<WeaponBarInfo> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            switch (i)
            {
                case 0:
                case 1:
                    list[i].type = typeOne.RandomObject();
                    break;
                case 2:
                case 3:
                    list[i].type = typeTwo.RandomObject();
                    break;
                case 4:
                case 5:
                    list[i].type = typeThree.RandomObject();
                    break;
            }
        }
    }

    /// <summary>
    /// When uniqueCount is below the list size, it draws that many random elements from a copy,
    /// removing each pick so the same element is not chosen twice; with 5 items and 2 requested,
    /// two distinct elements come back. Otherwise it returns inputList itself, not a copy, in its
    /// original order.
    /// </summary>
    private List<T> GetUniqueWeaponTypes<T>(List<T> inputList, int uniqueCount)
    {
        if (uniqueCount < inputList.Count)
        {
            List<T> allWeapons = new List<T>(inputList);

            List<T> newUniqueList = new List<T>();

            for (int i = 0; i < uniqueCount; i++)
            {
                T wt = allWeapons.RandomObject();
                newUniqueList.Add(wt);
                allWeapons.Remove(wt);
            }

            return newUniqueList;
        }
        else
        {
            return inputList;
        }
    }

    /// <summary>
    /// For each object, removes at most one entry of the same type from removableList, searching
    /// from the end, and returns how many were removed. Removing [A, C] from [A, B, A] leaves [A,
    /// B] and returns 1.
    /// </summary>
    private int RemoveConcurrences(ref List<WeaponBarInfo> removableList, System.Collections.Generic.List<WeaponBarInfo> forRemoveObjects)
    {
        int resultCount = 0;

        for (int i = 0; i < forRemoveObjects.Count; i++)
        {
            for (int j = removableList.Count - 1; j >= 0; j--)
            {
                if (removableList[j].type == forRemoveObjects[i].type)
                {
                    removableList.RemoveAt(j);
                    resultCount++;
                    break;
                }
            }
        }

        return resultCount;
    }

    /// <summary>
    /// On Prepare, rebuilds the groups and draws two in-game-only weapons with their progress
    /// levels.
    /// </summary>
    private void Level_OnLevelStateChanged(LevelState newLevelState, LevelState prevState)
    {
        if (newLevelState == LevelState.Prepare)
        {
            InitializeOpenedWeapons();

            typeOnlyInGameForThisGame.Clear();

            List<WeaponType> localTypeOnlyInGame = new List<WeaponType>(typeOnlyInGame);

            WeaponBarInfo weapon1 = new WeaponBarInfo(localTypeOnlyInGame.RandomObject());
            weapon1.level = CachedProgressManager.GetWeaponLevel(weapon1.type);
            // Removing the first pick from the local copy means the second draw cannot repeat that
            // type.
            localTypeOnlyInGame.Remove(weapon1.type);

            WeaponBarInfo weapon2 = new WeaponBarInfo(localTypeOnlyInGame.RandomObject());
            weapon2.level = CachedProgressManager.GetWeaponLevel(weapon2.type);
            localTypeOnlyInGame.Remove(weapon2.type);

            typeOnlyInGameForThisGame.Add(weapon1);
            typeOnlyInGameForThisGame.Add(weapon2);
        }
    }

    /// <summary>
    /// Before the two start weapon lists are rebuilt, the session tanks are filled in only where
    /// still None: the left side takes the current tank, and the right side a random tank from
    /// allTanks.
    /// </summary>
    private void MainMenuScreen_OnPlayButtonClick(LevelType type)
    {
        InitializeOpenedWeapons();

        LevelManager levelManager = SingletonMonoBehaviour<LevelManager>.Instance;

        if (levelManager.CurrentSessionTankTypeLeftPlayer == TankType.None)
            levelManager.CurrentSessionTankTypeLeftPlayer = levelManager.CurrentTankType;

        if (levelManager.CurrentSessionTankTypeRightPlayer == TankType.None)
            levelManager.CurrentSessionTankTypeRightPlayer = allTanks.RandomObject().TankType;

        levelManager.CurrentSessionWeaponLeftPlayer = GetStartWeaponForTank(levelManager.CurrentSessionTankTypeLeftPlayer, false);
        levelManager.CurrentSessionWeaponRightPlayer = GetStartWeaponForTank(levelManager.CurrentSessionTankTypeRightPlayer, (type == LevelType.VsAILevel));
    }

    #endregion
}
