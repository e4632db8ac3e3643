/*
 * Builds the reward strip for a chest roulette and hands out the winning prize. CreateChest picks
 * the chest's RouletteInfo. RandomRoulette then fills a 20-slot strip with coin, gem, weapon-card
 * and tank-card rewards, in counts set by CalculateElementsCount, and draws the winner type by
 * weight, after which the winner is placed at slot 16. OpenChest queues one or more winners in
 * CurrentForGetRewards, and GetReward applies the current one to ProgressManager. The weapons and
 * tanks that may drop are cached in two lazily built lists that discount cards already queued and
 * are dropped after each grant so they are rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RouletteManager : SingletonMonoBehaviour<RouletteManager>
{
    public const int WEAPON_WITH_HIGHER_CHANCE_PROBABILITY = 67;  // %
    public const int WINNER_SLOR_NUMBER = 16; //Счисление с 0!!! Выигрышный слот - 17
    public const int TOTAL_SLOTS = 20;    //Колличество слотов в последовательности (16 нормальных + виньюр + 3 из хвоста = 20

    private const int WEAPON_MAX_LEVEL = 3;

    public const string LABEL_PREFIX_COINS = "x ";
    public const string ROULETTE_COINS_SPRITE_NAME_1 = "icon_coins_pinch";
    public const string ROULETTE_COINS_SPRITE_NAME_2 = "icon_coins_pocketful";
    public const string ROULETTE_COINS_SPRITE_NAME_3 = "icon_coins_pile";
    public const string ROULETTE_COINS_SPRITE_NAME_4 = "icon_coins_safe";
    public const string ROULETTE_GEMS_SPRITE_NAME_1 = "gems_3";
    public const string ROULETTE_GEMS_SPRITE_NAME_2 = "gems_5";

    [SerializeField]
    private RouletteRewardType[] rewardsTypes;
    [SerializeField]
    private RouletteInfo[] infosByType;

    [Header("CARDS COUNT. Element 0 - WEAPONS | Element 1 - TANKS | Element 2 - Gems")]
    [SerializeField]
    private int[] rewardSlotsRatio;
    [SerializeField]
    private RouletteSpriteCollections spriteCollections;

    /// <summary>
    /// Lazily built caches behind TanksWithAvailableUpgrade and WeaponsWithAvailableUpgrade; null
    /// means rebuild on the next read, which ClearTanksList and ClearWeaponsList rely on.
    /// </summary>
    private List<GUITank> tanksWithAvailableUpgrade;
    private List<GUIWeapon> weaponsWithAvailableUpgrade;

    /// <summary>
    /// The TOTAL_SLOTS-long strip of the last chest built; slot WINNER_SLOR_NUMBER holds the prize.
    /// </summary>
    private RouletteReward[] currentRewards;

    private RouletteChestType chestType;

    private ContentManager cachedContentManager;
    private ProgressManager cachedProgressManager;

    /// <summary>
    /// Stored by CreateChest and only exposed here, for whoever runs the scroll to call when it
    /// stops.
    /// </summary>
    private Action callBackAfterScrollEnd;

    /// <summary>
    /// Pools of concrete subtypes for each reward group, cast back to RouletteRewardType when a
    /// slot's subtype is drawn at random.
    /// </summary>
    private int[] coinsTypes = new int[] { (int)RouletteRewardType.Coins1, (int)RouletteRewardType.Coins2, (int)RouletteRewardType.Coins3, (int)RouletteRewardType.Coins4 };
    private int[] gemsTypes = new int[] { (int)RouletteRewardType.Gems1, (int)RouletteRewardType.Gems2 };
    private int[] weaponsTypes = new int[] { (int)RouletteRewardType.Weapon5, (int)RouletteRewardType.Weapon10 };
    private int[] tankTypes = new int[] { (int)RouletteRewardType.TankUpgrade1, (int)RouletteRewardType.TankUpgrade2 };

    /// <summary>
    /// Winners waiting to be granted; GetReward reads the one chosen by CurrentReward, and the
    /// upgrade caches subtract their cards.
    /// </summary>
    private List<RouletteReward> currentForGetRewards = new List<RouletteReward>();
    private List<RouletteWeaponReceived> weaponReceivedInRoulette = new List<RouletteWeaponReceived>();

    private RouletteInfo currentRouletteInfo;

    /// <summary>
    /// Set by RandomRoulette as a side effect and read by CreateChest right after, so the two must
    /// run in that order.
    /// </summary>
    private RouletteRewardType winnerType;

    #region Getters Setters

    /// <summary>
    /// Resolves the singleton on first use and reuses it afterwards; CachedProgressManager below
    /// works the same way.
    /// </summary>
    private ContentManager CachedContentManager
    {
        get
        {
            if (cachedContentManager == null)
            {
                cachedContentManager = SingletonMonoBehaviour<ContentManager>.Instance;
            }
            return cachedContentManager;
        }
    }

    private ProgressManager CachedProgressManager
    {
        get
        {
            if (cachedProgressManager == null)
            {
                cachedProgressManager = SingletonMonoBehaviour<ProgressManager>.Instance;
            }
            return cachedProgressManager;
        }
    }

    public Action CallBackAfterScrollEnd
    {
        get { return callBackAfterScrollEnd; }
    }
    public RouletteChestType ChestType
    {
        get { return chestType; }
    }

    public RouletteReward[] CurrentRewards
    {
        get { return currentRewards; }
    }
    public List<RouletteReward> CurrentForGetRewards
    {
        get { return currentForGetRewards; }
    }

    /// <summary>
    /// With more than one queued winner, the entry at CurrentRewardIndex is used; with one or none,
    /// the winner slot of the current strip is used, which is the same reward OpenChest(type,
    /// callback) queued.
    /// </summary>
    public RouletteReward CurrentReward
    {
        get
        {
            if (CurrentForGetRewards.Count > 1)
            {
                return CurrentForGetRewards[CurrentRewardIndex];
            }
            else return currentRewards[WINNER_SLOR_NUMBER];
        }
    }

    public RouletteSpriteCollections SpriteCollections
    {
        get { return spriteCollections; }
    }

    /// <summary>
    /// These amounts come from the RouletteInfo of the most recently built chest, so they change
    /// whenever another chest is built.
    /// </summary>
    public int Coins1
    {
        get { return currentRouletteInfo.coins1; }
    }
    public int Coins2
    {
        get { return currentRouletteInfo.coins2; }
    }
    public int Coins3
    {
        get { return currentRouletteInfo.coins3; }
    }
    public int Coins4
    {
        get { return currentRouletteInfo.coins4; }
    }
    public int Gems1
    {
        get { return currentRouletteInfo.gems1; }
    }
    public int Gems2
    {
        get { return currentRouletteInfo.gems2; }
    }

    public int Weapons1
    {
        get { return currentRouletteInfo.weapons1; }
    }
    public int Weapons2
    {
        get { return currentRouletteInfo.weapons2; }
    }

    public int TankCardCount1
    {
        get { return currentRouletteInfo.tankCardCount1; }
    }
    public int TankCardCount2
    {
        get { return currentRouletteInfo.tankCardCount2; }
    }

    /// <summary>
    /// Both flags read the lazy lists, so the first check after a clear triggers a rebuild.
    /// </summary>
    public bool IsNoWeaponsForUpgrade
    {
        get { return WeaponsWithAvailableUpgrade.Count == 0; }
    }
    public bool IsNoTanksForUpgrade
    {
        get { return TanksWithAvailableUpgrade.Count == 0; }
    }

    /// <summary>
    /// Built once per cache lifetime. For every weapon of every tank available for play, the cards
    /// still needed for all remaining upgrades are reduced by the cards of matching queued weapon
    /// rewards, and the weapon is listed only if some need remains. For example, a weapon needing
    /// 10 more cards with a queued Weapon10 reward of 10 cards drops to 0 and is left out.
    /// </summary>
    public List<GUIWeapon> WeaponsWithAvailableUpgrade
    {
        get
        {
            if (weaponsWithAvailableUpgrade == null)
            {
                weaponsWithAvailableUpgrade = new List<GUIWeapon>();

                foreach (TankType availableTankType in CachedProgressManager.AvailableTanksForPlay)
                {
                    foreach (WeaponType weaponType in CachedContentManager.WeaponTypesForTankType(availableTankType))
                    {
                        GUIWeapon weaponForDrop = CachedContentManager.GetWeaponByType(weaponType);
                        int needToUpgrade = weaponForDrop.EnoughCardsForRemainingUpgrade;
                        if (CurrentForGetRewards != null)
                        {
                            for (int i = 0; i < CurrentForGetRewards.Count; i++)
                            {
                                if (CurrentForGetRewards[i].type == RouletteRewardType.Weapon5
                                    || CurrentForGetRewards[i].type == RouletteRewardType.Weapon10
                                    || CurrentForGetRewards[i].type == RouletteRewardType.WeaponBigShot5
                                    || CurrentForGetRewards[i].type == RouletteRewardType.WeaponBigShot10)
                                {
                                    if (CurrentForGetRewards[i].weapon != null && CurrentForGetRewards[i].weapon.WeaponType == weaponForDrop.WeaponType)
                                    {
                                        needToUpgrade -= CurrentForGetRewards[i].cardsCount;
                                    }
                                }
                            }
                        }

                        if (needToUpgrade > 0)
                        {
                            weaponsWithAvailableUpgrade.Add(weaponForDrop);
                        }
                    }
                }
            }
            return weaponsWithAvailableUpgrade;
        }
    }

    /// <summary>
    /// Same scheme for tanks: each tank available for play is kept only while its remaining upgrade
    /// cards exceed those already queued in TankUpgrade rewards.
    /// </summary>
    public List<GUITank> TanksWithAvailableUpgrade
    {
        get
        {
            if (tanksWithAvailableUpgrade == null)
            {
                tanksWithAvailableUpgrade = new List<GUITank>();

                foreach (TankType availableTankType in CachedProgressManager.AvailableTanksForPlay)
                {
                    GUITank tankForDrop = CachedContentManager.GetTankByType(availableTankType);
                    int needToUpgrade = tankForDrop.EnoughCardsForRemainingUpgrade;

                    if (CurrentForGetRewards != null)
                    {
                        for (int i = 0; i < CurrentForGetRewards.Count; i++)
                        {
                            if (CurrentForGetRewards[i].type == RouletteRewardType.TankUpgrade1
                                || CurrentForGetRewards[i].type == RouletteRewardType.TankUpgrade2)
                            {
                                if (CurrentForGetRewards[i].tank != null && CurrentForGetRewards[i].tank.TankType == tankForDrop.TankType)
                                {
                                    needToUpgrade -= CurrentForGetRewards[i].cardsCount;
                                }
                            }
                        }
                    }

                    if (needToUpgrade > 0)
                    {
                        tanksWithAvailableUpgrade.Add(tankForDrop);
                    }
                }
            }
            return tanksWithAvailableUpgrade;
        }
    }

    public List<RouletteWeaponReceived> WeaponReceivedInRoulette
    {
        get { return weaponReceivedInRoulette; }
    }

    /// <summary>
    /// Position in CurrentForGetRewards read by CurrentReward; OpenChest(type, rewardCount) resets
    /// it to 0, and any advance goes through the public setter.
    /// </summary>
    public int CurrentRewardIndex
    {
        get; set;
    }
    #endregion

    /// <summary>
    /// Subscribes the debug button only while the component is enabled; OnDisable removes it, so
    /// the static event keeps no handler on a disabled object.
    /// </summary>
    private void OnEnable()
    {
        CustomGUI.OnDebugGUI += CustomGUI_OnDebugGUI;
    }

    private void OnDisable()
    {
        CustomGUI.OnDebugGUI -= CustomGUI_OnDebugGUI;
    }

    /// <summary>
    /// Builds one chest and queues its winner as the single pending reward before the roulette
    /// popup opens; CurrentReward then resolves to the strip's winner slot.
    /// </summary>
    public void OpenChest(RouletteChestType type, Action callback = null)
    {
        RouletteReward winner = CreateChest(type, callback);
        CurrentForGetRewards.Clear();
        CurrentForGetRewards.Add(winner);

        GUIManager.ShowPopup(PopupType.Roulette);
    }

    /// <summary>
    /// Queues CurrentReward, the winner currently shown, first and then builds rewardCount more
    /// chests, so the queue ends with rewardCount + 1 entries (3 extra chests give 4). Each pass
    /// drops the upgrade caches so they are rebuilt against the rewards queued so far, which keeps
    /// a weapon or tank from being offered beyond what it can still use.
    /// </summary>
    public void OpenChest(RouletteChestType type, int rewardCount, Action callback = null)
    {
        CurrentForGetRewards.Clear();
        CurrentForGetRewards.Add(CurrentReward);
        for (int i = 0; i < rewardCount; i++)
        {
            ClearWeaponsList(ref weaponsWithAvailableUpgrade);
            ClearTanksList(ref tanksWithAvailableUpgrade);

            // A Crystal chest with nothing left to upgrade switches to CrystalFake, and type stays
            // switched for the remaining passes.
            if (type == RouletteChestType.Crystal)
            {
                if (IsNoWeaponsForUpgrade && IsNoTanksForUpgrade)
                {
                    type = RouletteChestType.CrystalFake;
                }
            }
            // Passes the callback stored by the previous CreateChest, so the stored callback
            // carries over to each new chest.
            RouletteReward reward = CreateChest(type, callBackAfterScrollEnd);
            CurrentForGetRewards.Add(reward);
        }

        CurrentRewardIndex = 0;
    }

    /// <summary>
    /// Grants CurrentReward. Coin and gem amounts come from the current RouletteInfo, while card
    /// rewards add cardsCount to the stored count and flag an upgrade notification on the tank (for
    /// weapons, the tank that owns the weapon). Nothing happens when there is no current reward.
    /// </summary>
    public void GetReward(Action<RouletteRewardType> action = null)
    {
        if (CurrentReward != null)
        {
            switch (CurrentReward.type)
            {
                case RouletteRewardType.Coins1:
                    CachedProgressManager.AddCoins(Coins1);
                    break;
                case RouletteRewardType.Coins2:
                    CachedProgressManager.AddCoins(Coins2);
                    break;
                case RouletteRewardType.Coins3:
                    CachedProgressManager.AddCoins(Coins3);
                    break;
                case RouletteRewardType.Coins4:
                    CachedProgressManager.AddCoins(Coins4);
                    break;

                case RouletteRewardType.Gems1:
                    CachedProgressManager.AddGems(Gems1);
                    break;
                case RouletteRewardType.Gems2:
                    CachedProgressManager.AddGems(Gems2);
                    break;

                case RouletteRewardType.TankUpgrade1:
                case RouletteRewardType.TankUpgrade2:
                    TankType tankType = CurrentReward.tank.TankType;
                    CachedProgressManager.SetTankCardsCount(tankType, CachedProgressManager.GetTankCardsCount(tankType) + CurrentReward.cardsCount);
                    CachedProgressManager.SetTankUpgradeNotification(true, tankType);
                    break;

                case RouletteRewardType.Weapon5:
                case RouletteRewardType.Weapon10:
                case RouletteRewardType.WeaponBigShot5:
                case RouletteRewardType.WeaponBigShot10:
                    WeaponType weaponType = CurrentReward.weapon.WeaponType;
                    CachedProgressManager.SetWeaponCardsCount(weaponType, CachedProgressManager.GetWeaponCardsCount(weaponType) + CurrentReward.cardsCount);
                    CachedProgressManager.SetTankUpgradeNotification(true, CachedContentManager.GetTankTypeByWeaponType(weaponType));
                    break;
            }

            // The callback sees the reward type only after progress has been updated.
            if (action != null)
            {
                action(CurrentReward.type);
            }

            // Counts opened Ad chests, which drives the scripted first five prizes in
            // GetWinnerType.
            if (chestType == RouletteChestType.Ad)
            {
                CachedProgressManager.NumberOfResultChest++;
            }
            // Cards were just added, so the cached upgrade lists are dropped to be rebuilt with
            // the new counts.
            ClearWeaponsList(ref weaponsWithAvailableUpgrade);
            ClearTanksList(ref tanksWithAvailableUpgrade);
        }
    }

    /// <summary>
    /// Этот метод проставляет слотам в рулетке контент из случайных массивов всех типов
    /// </summary>
    private RouletteReward CreateChest(RouletteChestType type, Action callback)
    {
        // Later reads of Coins1 through TankCardCount2 and of the slot ratios all use this info,
        // so it must be set before RandomRoulette runs.
        currentRouletteInfo = Array.Find(infosByType, (item) => item.type == type);
        chestType = type;

        callBackAfterScrollEnd = callback;

        Dictionary<RouletteRewardType, int> weightDictionary = new Dictionary<RouletteRewardType, int>();

        int[] weights = currentRouletteInfo.weights;

        // Types with zero weight never enter the dictionary and so can never win.
        for (int i = 0; i < rewardsTypes.Length; i++)
        {
            if (weights[i] != 0)
            {
                weightDictionary.Add(rewardsTypes[i], weights[i]);
            }
        }

        currentRewards = RandomRoulette(weightDictionary);

        // The winner slot is overwritten with a fresh reward of the chosen type, whatever
        // RandomRoulette had put there.
        currentRewards[WINNER_SLOR_NUMBER] = GetReward(winnerType);

        return currentRewards[WINNER_SLOR_NUMBER]; //Победитель(Сам контент). Никакого рандома.
    }

    /// <summary>
    /// Выбор выигрышного слота и возврат его типа
    /// </summary>
    private RouletteRewardType GetWinnerType(int coinLength, int gemsLength, int weaponLength, int tanksLength, ref Dictionary<RouletteRewardType, int> weightDictionary)
    {
        // Kept if the weighted pass finds nothing, for example when every group was removed from
        // the dictionary.
        RouletteRewardType winnerType = RouletteRewardType.Weapon5;
        int numberOfResultChest = CachedProgressManager.NumberOfResultChest;

        // The first five Ad chests (counter 0 to 4) get a fixed prize sequence and skip the
        // weights.
        if (chestType == RouletteChestType.Ad && numberOfResultChest < 5)
        {
            winnerType = GetFirstSessionWinnerType(numberOfResultChest);
        }
        else
        {
            // Groups that got no slots on the strip are removed, so the winner is always a type
            // the strip can show; the removals change the caller's dictionary.
            if (tanksLength <= 0)
            {
                weightDictionary.Remove(RouletteRewardType.TankUpgrade1);
                weightDictionary.Remove(RouletteRewardType.TankUpgrade2);
            }
            if (weaponLength <= 0)
            {
                weightDictionary.Remove(RouletteRewardType.Weapon5);
                weightDictionary.Remove(RouletteRewardType.Weapon10);
            }

            if (coinLength <= 0)
            {
                weightDictionary.Remove(RouletteRewardType.Coins1);
                weightDictionary.Remove(RouletteRewardType.Coins2);
                weightDictionary.Remove(RouletteRewardType.Coins3);
                weightDictionary.Remove(RouletteRewardType.Coins4);
            }

            if (gemsLength <= 0)
            {
                weightDictionary.Remove(RouletteRewardType.Gems1);
                weightDictionary.Remove(RouletteRewardType.Gems2);
            }

            int totalWeight = 0;
            foreach (var item in weightDictionary)
            {
                totalWeight += item.Value;
            }

            // Weighted draw: rand is uniform in 1..totalWeight, and the first type whose running
            // total reaches it wins. With Coins1 10, Gems1 5 and Weapon5 5 in enumeration order,
            // the total is 20; a rand of 12 passes Coins1 at 10 and stops at Gems1 with 15.
            int rand = UnityEngine.Random.Range(1, totalWeight + 1);

            totalWeight = 0;
            foreach (var item in weightDictionary)
            {
                totalWeight += item.Value;
                if (rand <= totalWeight)
                {
                    winnerType = item.Key;
                    break;
                }
            }
        }

        return winnerType;
    }

    /// <summary>
    /// Возвращает тип приза для первых 5ти кликов
    /// </summary>
    private RouletteRewardType GetFirstSessionWinnerType(int chestCount)
    {
        // Coins1 is returned for any count outside 0 to 4, though the caller only passes 0 to 4.
        RouletteRewardType winnerType = RouletteRewardType.Coins1;
        switch (chestCount)
        {
            case 0:
                winnerType = RouletteRewardType.WeaponBigShot5;
                break;
            case 1:
                winnerType = RouletteRewardType.Coins2;
                break;
            case 2:
                winnerType = RouletteRewardType.WeaponBigShot10;
                break;
            case 3:
                winnerType = RouletteRewardType.Coins4;
                break;
            case 4:
                winnerType = RouletteRewardType.Coins4;
                break;
        }
        return winnerType;
    }

    private RouletteReward GetReward(RouletteRewardType type)
    {
        // Coin and gem rewards carry only their type; their amounts are looked up from the
        // RouletteInfo at grant time.
        RouletteReward winner = new RouletteReward(type);

        switch (type)
        {
            case RouletteRewardType.Weapon5:
            case RouletteRewardType.Weapon10:
                // Draws from the cached upgradable list, so the queued-rewards discount applies to
                // which weapon is chosen.
                winner.weapon = WeaponsWithAvailableUpgrade.RandomObject<GUIWeapon>();
                // Cards still missing for the weapon's current level. Weapon10 pays Weapons2 only
                // when more than Weapons1 cards are missing: with Weapons1 5 and Weapons2 10, 8
                // missing gives 10 and 3 missing gives 5.
                int remainingCardsForUpgrade =
                    winner.weapon.EnoughCardsForLevel[winner.weapon.Level].EnoughCardCount - CachedProgressManager.GetWeaponCardsCount(winner.weapon.WeaponType);
                winner.cardsCount = type == RouletteRewardType.Weapon10 && remainingCardsForUpgrade > Weapons1 ? Weapons2 : Weapons1;
                break;

            case RouletteRewardType.WeaponBigShot5:
            case RouletteRewardType.WeaponBigShot10:
                // BigShot rewards ignore the upgradable list and always name the BigShot weapon.
                winner.weapon = CachedContentManager.GetWeaponByType(WeaponType.BigShot);
                winner.cardsCount = type == RouletteRewardType.WeaponBigShot5 ? Weapons1 : Weapons2;
                break;            

            case RouletteRewardType.TankUpgrade1:
            case RouletteRewardType.TankUpgrade2:
                winner.tank = TanksWithAvailableUpgrade.RandomObject<GUITank>();
                winner.cardsCount = type == RouletteRewardType.TankUpgrade1 ? TankCardCount1 : TankCardCount2;
                break;
        }

        return winner;
    }

    /// <summary>
    /// Формирует случайные наборы призов для последовательностей
    /// </summary>
    private RouletteReward[] RandomRoulette(Dictionary<RouletteRewardType, int> weightDictionary)
    {
        // Slots that no group fills stay null.
        RouletteReward[] rewards = new RouletteReward[TOTAL_SLOTS];

        // Free slot positions; each placement removes its index so no slot is filled twice.
        List<int> slotIndex = new List<int>();

        for (int i = 0; i < TOTAL_SLOTS; i++)
        {
            slotIndex.Add(i);
        }

        // Provisional values; CalculateElementsCount overwrites them for each chest type.
        int weaponCount = IsNoWeaponsForUpgrade ? 0 : currentRouletteInfo.rewardSlotsRatioWeapons;
        int tankCount = IsNoTanksForUpgrade ? 0 : currentRouletteInfo.rewardSlotsRatioTanks;
        int gemCount = currentRouletteInfo.rewardSlotsRatioGems;
        int coinCount = currentRouletteInfo.rewardSlotsRatioCoins;

        CalculateElementsCount(chestType, ref coinCount, ref gemCount, ref weaponCount, ref tankCount);

        List<int> typesAvailableForWinning = new List<int>();
        if (coinCount > 0)
        {
            typesAvailableForWinning.AddRange(coinsTypes);
        }
        if (weaponCount > 0)
        {
            typesAvailableForWinning.AddRange(weaponsTypes);
        }
        if (tankCount > 0)
        {
            typesAvailableForWinning.AddRange(tankTypes);
        }
        if (gemCount > 0)
        {
            typesAvailableForWinning.AddRange(gemsTypes);
        }

        // Groups are placed in this order, each taking its count of random free slots.
        RandomRouletteSlotContent(coinCount, ref rewards, ref slotIndex, RouletteRewardType.Coins1);
        RandomRouletteSlotContent(weaponCount, ref rewards, ref slotIndex, RouletteRewardType.Weapon5);
        RandomRouletteSlotContent(tankCount, ref rewards, ref slotIndex, RouletteRewardType.TankUpgrade1);
        RandomRouletteSlotContent(gemCount, ref rewards, ref slotIndex, RouletteRewardType.Gems1);

        // The winner is drawn from the same group counts, so a group with no slots cannot win.
        winnerType = GetWinnerType(coinCount, gemCount, weaponCount, tankCount, ref weightDictionary);

        return rewards;
    }

    /// <summary>
    /// Each of the length iterations takes a random free index, fills it with a random subtype from
    /// the group's pool built through GetReward, and removes that index. rouletteRewardType only
    /// selects the group.
    /// </summary>
    private void RandomRouletteSlotContent(int length, ref RouletteReward[] rewards, ref List<int> indexes, RouletteRewardType rouletteRewardType)
    {
        for (int i = 0; i < length; i++)
        {
            int index = indexes.RandomObject<int>();

            switch (rouletteRewardType)
            {
                case RouletteRewardType.Coins1:
                case RouletteRewardType.Coins2:
                case RouletteRewardType.Coins3:
                case RouletteRewardType.Coins4:
                    rewards[index] = GetReward((RouletteRewardType)coinsTypes.RandomObject<int>());
                    break;
                case RouletteRewardType.TankUpgrade1:
                case RouletteRewardType.TankUpgrade2:
                    rewards[index] = GetReward((RouletteRewardType)tankTypes.RandomObject<int>());
                    break;
                case RouletteRewardType.Gems1:
                case RouletteRewardType.Gems2:
                    rewards[index] = GetReward((RouletteRewardType)gemsTypes.RandomObject<int>());
                    break;
                case RouletteRewardType.Weapon5:
                case RouletteRewardType.Weapon10:
                case RouletteRewardType.WeaponBigShot5:
                case RouletteRewardType.WeaponBigShot10:
                    rewards[index] = GetReward((RouletteRewardType)weaponsTypes.RandomObject<int>());
                    break;
            }

            indexes.Remove(index);
        }
    }

    /// <summary>
    /// Clears the list and nulls the caller's field through ref, so the lazy getter rebuilds the
    /// list on the next read.
    /// </summary>
    private void ClearWeaponsList(ref List<GUIWeapon> list)
    {
        if (list != null)
        {
            list.Clear();
            list = null;
        }
    }

    private void ClearTanksList(ref List<GUITank> list)
    {
        if (list != null)
        {
            list.Clear();
            list = null;
        }
    }

    /// <summary>
    /// Смотрит на тип сундука и принимает решение сколько призов каких вывести
    /// </summary>
    private void CalculateElementsCount(RouletteChestType type, ref int coinCount, ref int gemCount, ref int weaponCount, ref int tankCount)
    {
        // Simple and Gold chests, like any other type except the Crystal ones, give weapons and
        // tanks their ratios when upgradable, gems their ratio, and coins the rest. For example,
        // weapons 4, tanks 3 and gems 2 leave 20 - 2 - 3 - 4 = 11 coin slots.
        if (type == RouletteChestType.Simple || type == RouletteChestType.Gold)
        {
            weaponCount = IsNoWeaponsForUpgrade ? 0 : currentRouletteInfo.rewardSlotsRatioWeapons;
            tankCount = IsNoTanksForUpgrade ? 0 : currentRouletteInfo.rewardSlotsRatioTanks;
            gemCount = currentRouletteInfo.rewardSlotsRatioGems;
            coinCount = TOTAL_SLOTS - gemCount - tankCount - weaponCount;
        }
        else if (type == RouletteChestType.Crystal || type == RouletteChestType.CrystalFake)
        {
            // Crystal chests show only cards. If one card group has nothing to upgrade, the other
            // takes all 20 slots; otherwise weapons take their ratio and tanks the rest, for
            // example 6 and 14. With nothing upgradable at all, coins and gems get their ratios
            // instead.
            gemCount = 0;
            coinCount = 0;

            if (IsNoWeaponsForUpgrade && IsNoTanksForUpgrade)
            {
                weaponCount = 0;
                tankCount = 0;
                coinCount = currentRouletteInfo.rewardSlotsRatioCoins;
                gemCount = currentRouletteInfo.rewardSlotsRatioGems;
                return;
            }

            if (IsNoWeaponsForUpgrade)
            {
                weaponCount = 0;
                tankCount = TOTAL_SLOTS;
            }
            else if (IsNoTanksForUpgrade)
            {
                weaponCount = TOTAL_SLOTS;
                tankCount = 0;
            }
            else
            {
                weaponCount = currentRouletteInfo.rewardSlotsRatioWeapons;
                tankCount = TOTAL_SLOTS - weaponCount;
            }
        }
        else
        {
            weaponCount = IsNoWeaponsForUpgrade ? 0 : currentRouletteInfo.rewardSlotsRatioWeapons;
            tankCount = IsNoTanksForUpgrade ? 0 : currentRouletteInfo.rewardSlotsRatioTanks;
            gemCount = currentRouletteInfo.rewardSlotsRatioGems;
            coinCount = TOTAL_SLOTS - gemCount - tankCount - weaponCount;
        }
    }

    /// <summary>
    /// Debug button that sets every upgradable weapon's card count to 100. The cached list is not
    /// rebuilt inside the loop, so each entry is removed after its update, and the loop ends when
    /// the list is empty.
    /// </summary>
    private void CustomGUI_OnDebugGUI()
    {
        if (GUI.Button(new Rect(0, Screen.height - 200, 150, 70), "Add 100 card to Weapons"))
        {
            while (WeaponsWithAvailableUpgrade.Count != 0)
            {
                CachedProgressManager.SetWeaponCardsCount(WeaponsWithAvailableUpgrade[0].WeaponType, 100);
                weaponsWithAvailableUpgrade.RemoveAt(0);
            }
        }
    }
}
