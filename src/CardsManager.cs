/*
 * Offers a rotating set of tank and weapon upgrade cards, bought by rewarded video, gems or coins,
 * and stored as JSON in CustomPlayerPrefs under "cards_generation_list". On game load it computes
 * the tank-versus-weapon ratio. It then generates a new set if more than hoursToGenerateNewCards
 * have passed since the last one, or otherwise starts cardsTimer with the remaining time. Update
 * ticks that timer, and reaching zero generates again. Buying goes through TryGetUpgradeCard into
 * ClaimReward, which marks the card claimed, saves the list and opens the OpenWeapon popup, while
 * GetReward adds the card count to progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardsManager : SingletonMonoBehaviour<CardsManager>
{
    #region Inspector variables
    [SerializeField]
    private int tankUpgradePriceInCoins = 100;
    [SerializeField]
    private int tankUpgradePriceInGems = 100;
    /// <summary>
    /// Number of tank cards that one claimed tank card adds in GetReward.
    /// </summary>
    [SerializeField]
    private int tankUpgradeCardsCount = 5;
    [SerializeField]
    private int weaponUpgradePriceInCoins = 100;
    [SerializeField]
    private int weaponUpgradePriceInGems = 100;
    [SerializeField]
    private int weaponUpgradeCardsCount = 5;
    /// <summary>
    /// Number of card slots filled per generation, or fewer when there are not enough upgradeable
    /// tanks and weapons.
    /// </summary>
    [SerializeField]
    private int totalUpgradeCardsCount = 5;
    /// <summary>
    /// The first this-many slots are sold for a rewarded video and prefer a tank whenever one is
    /// available.
    /// </summary>
    [SerializeField]
    private int videoUpgradeCardsCount = 1;
    [Range(0f, 1f)]
    [SerializeField]
    private float tankUpgradeChance;
    [Range(0f, 1f)]
    [SerializeField]
    private float weaponUpgradeChance;
    [Range(0f, 1f)]
    [SerializeField]
    private float tankUpgradeByCoinsChance;
    [Range(0f, 1f)]
    [SerializeField]
    private float weaponUpgradeByCoinsChance;
    [SerializeField]
    private int hoursToGenerateNewCards = 24;
    [SerializeField]
    private CardsSpriteCollections cardsSpriteCollections;
	#endregion

	#region Non-inspector variables
	private GUITimer cardsTimer = new GUITimer();
    private ProgressManager cachedProgressManager;
    private ContentManager cachedContentManager;
    /// <summary>
    /// tankUpgradeChance divided by the sum of both chances, so 0.3 and 0.7 give 0.3.
    /// </summary>
    private float tankUpgradePercent;
    private float weaponUpgradePercent;

    /// <summary>
    /// Working copy of the card list; ClaimReward and CheckCardsStates change it and save it back
    /// to prefs.
    /// </summary>
    private List<UpgradeCardInfo> upgradeCardInfos = new List<UpgradeCardInfo>();
	#endregion

	#region Events
	public static event Action OnNewCardsGenerated;
	public static event Action OnCardsStatesChanged;
	#endregion

	#region Properties
	private ProgressManager CachedProgressManager
    {
        get
        {
            if (this.cachedProgressManager == null)
            {
                this.cachedProgressManager = SingletonMonoBehaviour<ProgressManager>.Instance;
            }
            return this.cachedProgressManager;
        }
    }

    private ContentManager CachedContentManager
    {
        get
        {
            if (this.cachedContentManager == null)
            {
                this.cachedContentManager = SingletonMonoBehaviour<ContentManager>.Instance;
            }
            return this.cachedContentManager;
        }
    }

    /// <summary>
    /// Defaults to two days before now when nothing is stored, so a first launch with the default
    /// 24 hours generates cards right away.
    /// </summary>
    public DateTime LastCardsGenerationDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_cards_generation_date", DateTime.Now.AddDays(-2));
        }

        set
        {
            CustomPlayerPrefs.SetDateTime("last_cards_generation_date", value, true);
        }
    }

    /// <summary>
    /// Reloads the list from prefs on every read and replaces the working copy, so changes to
    /// upgradeCardInfos that were not saved are dropped. Returns an empty list when nothing is
    /// stored.
    /// </summary>
    public List<UpgradeCardInfo> UpgradeCardInfos
    {
        get
        {
            if (string.IsNullOrEmpty(CustomPlayerPrefs.GetString("cards_generation_list")))
            {
                this.upgradeCardInfos = new List<UpgradeCardInfo>();
            }
            else
            {
                this.upgradeCardInfos = MiniJSON.Json.Deserialize<List<UpgradeCardInfo>>(CustomPlayerPrefs.GetString("cards_generation_list"));
            }

            return this.upgradeCardInfos;
        }
    }

    public int CurrentCardsTimerInSeconds
    {
        get { return (int)this.cardsTimer.TimerInSeconds; }
    }

    public int TankUpgradePriceInCoins
    {
        get { return this.tankUpgradePriceInCoins; }
    }

    public int TankUpgradePriceInGems
    {
        get { return this.tankUpgradePriceInGems; }
    }

    public int TankUpgradeCardsCount
    {
        get { return this.tankUpgradeCardsCount; }
    }

    public int WeaponUpgradePriceInCoins
    {
        get { return this.weaponUpgradePriceInCoins; }
    }

    public int WeaponUpgradePriceInGems
    {
        get { return this.weaponUpgradePriceInGems; }
    }

    public int WeaponUpgradeCardsCount
    {
        get { return this.weaponUpgradeCardsCount; }
    }

    public CardsSpriteCollections CardsSpriteCollections
    {
        get { return this.cardsSpriteCollections; }
    }

    /// <summary>
    /// Set by ClaimReward just before the OpenWeapon popup opens; GetReward reads it, so it must be
    /// set by then.
    /// </summary>
    public UpgradeCardInfo ClaimedUpgradeCardInfo { get; set; }

    public bool IsCardsNotificationNeeded
    {
        get { return CustomPlayerPrefs.GetBool("is_cards_notification_needed", false); }
        set { CustomPlayerPrefs.SetBool("is_cards_notification_needed", value, true); }
    }
    #endregion

    #region Methods
    void OnEnable()
    {
        GameManager.OnGameLoaded += this.GameManager_OnGameLoaded;
        ProgressManager.OnTankUpgraded += this.ProgressManager_OnTankUpgraded;
        ProgressManager.OnWeaponUpgraded += this.ProgressManager_OnWeaponUpgraded;
        this.cardsTimer.OnTimerChanged += this.CardsTimer_OnTimerChanged;
    }

    void OnDisable()
    {
        GameManager.OnGameLoaded -= this.GameManager_OnGameLoaded;
        ProgressManager.OnTankUpgraded -= this.ProgressManager_OnTankUpgraded;
        ProgressManager.OnWeaponUpgraded -= this.ProgressManager_OnWeaponUpgraded;
        this.cardsTimer.OnTimerChanged -= this.CardsTimer_OnTimerChanged;
    }

    void Update()
    {
        // Unscaled delta keeps the countdown independent of Time.timeScale.
        this.cardsTimer.UpdateTimer(Time.unscaledDeltaTime);
    }

    /// <summary>
    /// The callback receives the card's new state once it is claimed, and it is not called when
    /// payment fails or the video is not watched.
    /// </summary>
    public void TryGetUpgradeCard(UpgradeCardInfo info, Action<CardState> callback)
    {
        bool isBought = false;
        string purchaseType = info.upgradeType == UpgradeLevelType.UpgradeTank ? AnalyticsKeys.ParametersKeys.PurchaseType.TANK_CARD : AnalyticsKeys.ParametersKeys.PurchaseType.WEAPON_CARD;
        string purchaseContentID = info.upgradeType == UpgradeLevelType.UpgradeTank ? info.tankType.ToString() : info.weaponType.ToString();

		// Without a subscription, a video card plays a rewarded video and is claimed inside its
		// callback only if the video was watched. The return keeps the payment branches below from
		// running.
		if (info.cardState == CardState.ByVideo && !SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive)
		{
		    SingletonMonoBehaviour<AdvertisingManager>.Instance.VideoType = AnalyticsKeys.ParametersKeys.VideoType.CARD;
		    SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowVideo((bool isWatched) =>
		    {
		        if (isWatched)
		        {
		            info.cardState = CardState.Claimed;
		            isBought = true;

		            if (isBought)
		            {
		                this.ClaimReward(info, callback);
		                isBought = false;
		            }
		        }
		    });
			return;
		}

        // Because && binds before ||, this branch covers a video card with a subscription, which
        // is charged the gem price, or a gem card.
        if (info.cardState == CardState.ByVideo && SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive || info.cardState == CardState.ByGems)
        {
            int gemsCost = info.upgradeType == UpgradeLevelType.UpgradeTank ? this.tankUpgradePriceInGems : this.weaponUpgradePriceInGems;

            if (CachedProgressManager.Gems >= gemsCost)
            {
                CachedProgressManager.AddGems(-gemsCost, purchaseContentID, purchaseType);
                isBought = true;
            }
            else
            {
                // A short balance opens the gem shop; isBought stays false, so nothing is claimed.
                GUIManager.ShowPopup(PopupType.ShopGemsPopup);
            }
        }
        else if (info.cardState == CardState.ByCoins)
        {
            int coinsCost = info.upgradeType == UpgradeLevelType.UpgradeTank ? this.tankUpgradePriceInCoins : this.weaponUpgradePriceInCoins;

            if (CachedProgressManager.Coins >= coinsCost)
            {
                CachedProgressManager.AddCoins(-coinsCost, purchaseContentID, purchaseType);
                isBought = true;
            }
            else
            {
                GUIManager.ShowPopup(PopupType.ShopCoinsPopup);
            }
        }

        // A card that is already claimed matches none of the branches above and ends here with
        // nothing done.
        if (isBought)
        {
            this.ClaimReward(info, callback);
        }
    }

    /// <summary>
    /// Adds the configured card count to the stored count for the claimed tank or weapon, for
    /// example 3 stored tank cards plus 5 gives 8, and raises the upgrade notification. For a
    /// weapon the notification goes on the tank that carries it.
    /// </summary>
    public void GetReward()
    {
        if (this.ClaimedUpgradeCardInfo.upgradeType == UpgradeLevelType.UpgradeTank)
        {
            this.CachedProgressManager.SetTankCardsCount(this.ClaimedUpgradeCardInfo.tankType, this.CachedProgressManager.GetTankCardsCount(this.ClaimedUpgradeCardInfo.tankType) + this.tankUpgradeCardsCount);
            CachedProgressManager.SetTankUpgradeNotification(true, ClaimedUpgradeCardInfo.tankType);
        }
        else
        {
            this.CachedProgressManager.SetWeaponCardsCount(this.ClaimedUpgradeCardInfo.weaponType, this.CachedProgressManager.GetWeaponCardsCount(this.ClaimedUpgradeCardInfo.weaponType) + this.weaponUpgradeCardsCount);
            CachedProgressManager.SetTankUpgradeNotification(true, CachedContentManager.GetTankTypeByWeaponType(ClaimedUpgradeCardInfo.weaponType));
        }
    }

    /// <summary>
    /// Collects opened tanks below max level and those tanks' weapons below their last level. It
    /// then fills up to totalUpgradeCardsCount slots, removing each picked item so its list does
    /// not offer it twice.
    /// </summary>
    private void GenerateNewCards()
    {
        List<GUITank> tankInfos = this.CachedContentManager.AllTanks;
        List<GUITank> availableTanks = new List<GUITank>();
        List<GUIWeapon> availableWeapons = new List<GUIWeapon>();

        for (int i = 0; i < tankInfos.Count; i++)
        {
            if (this.CachedProgressManager.OpenedTanks.Contains(tankInfos[i].TankType) && !tankInfos[i].IsMaxLevel)
            {
                availableTanks.Add(tankInfos[i]);
                WeaponType[] tankWeapons = this.CachedContentManager.WeaponTypesForTankType(tankInfos[i].TankType);

                for (int j = 0; j < tankWeapons.Length; j++)
                {
                    // A weapon whose level has reached the length of EnoughCardsForLevel is
                    // treated as maxed and left out, the same test CheckCardsStates uses.
                    if (this.CachedProgressManager.WeaponsLevels[tankWeapons[j]].level >= this.CachedContentManager.GetWeaponByType(tankWeapons[j]).EnoughCardsForLevel.Length)
                    {
                        continue;
                    }
                    availableWeapons.Add(this.CachedContentManager.GetWeaponByType(tankWeapons[j]));
                }
            }
        }

        this.upgradeCardInfos = new List<UpgradeCardInfo>();

        if (availableWeapons.Count + availableTanks.Count >= 1)
        {
            for (int i = 0; i < totalUpgradeCardsCount; i++)
            {
                // Video slots take a tank whenever one is left. Later slots take a tank when
                // Random.value falls below tankUpgradePercent, so with 0.3 about 3 in 10. If both
                // chances are zero the percent is NaN, the comparison is always false, and only
                // video slots take tanks.
                if (availableTanks.Count > 0 && (UnityEngine.Random.value < tankUpgradePercent || i < this.videoUpgradeCardsCount))
                {
                    GUITank tankInfo = ArrayExtention.RandomObject(availableTanks);
                    UpgradeCardInfo info = new UpgradeCardInfo()
                    {
                        upgradeType = UpgradeLevelType.UpgradeTank,
                        tankType = tankInfo.TankType,
                        cardState = i < this.videoUpgradeCardsCount ? CardState.ByVideo : (UnityEngine.Random.value < tankUpgradeByCoinsChance ? CardState.ByCoins : CardState.ByGems)
                    };

                    availableTanks.Remove(tankInfo);
                    this.upgradeCardInfos.Add(info);
                    continue;
                }
                // A slot falls back to a weapon when no tank was taken, and the loop stops early
                // once both lists are empty.
                if (availableWeapons.Count > 0)
                {
                    GUIWeapon weaponInfo = ArrayExtention.RandomObject(availableWeapons);
                    UpgradeCardInfo info = new UpgradeCardInfo()
                    {
                        upgradeType = UpgradeLevelType.UpgradeWeapon,
                        weaponType = weaponInfo.WeaponType,
                        cardState = i < this.videoUpgradeCardsCount ? CardState.ByVideo : (UnityEngine.Random.value < weaponUpgradeByCoinsChance ? CardState.ByCoins : CardState.ByGems)
                    };

                    availableWeapons.Remove(weaponInfo);
                    this.upgradeCardInfos.Add(info);
                    continue;
                }
                break;
            }
        }

        // The date, timer and saved list change only when at least one card was made; otherwise
        // the stored list and date stay as they were. OnNewCardsGenerated is raised either way.
        if (this.upgradeCardInfos.Count > 0)
        {
            this.IsCardsNotificationNeeded = true;
            this.LastCardsGenerationDate = DateTime.Now;
            // Hours to seconds: 24 becomes 86400.
            this.cardsTimer.TimerInSeconds = hoursToGenerateNewCards * 60f * 60f;
            CustomPlayerPrefs.SetString("cards_generation_list", MiniJSON.Json.Serialize(this.upgradeCardInfos), true);
        }

		if (OnNewCardsGenerated != null)
		{
			OnNewCardsGenerated.Invoke();
		}
    }

    /// <summary>
    /// Marks the card claimed and writes it over every entry with the same upgrade type and the
    /// same tank or weapon type. The list is saved before the callback runs.
    /// </summary>
    private void ClaimReward(UpgradeCardInfo info, Action<CardState> callback)
    {
        info.cardState = CardState.Claimed;

        for (int i = 0; i < this.upgradeCardInfos.Count; i++)
        {
            if (this.upgradeCardInfos[i].upgradeType == info.upgradeType)
			{
				if ((this.upgradeCardInfos[i].upgradeType == UpgradeLevelType.UpgradeTank && this.upgradeCardInfos[i].tankType == info.tankType) ||
					this.upgradeCardInfos[i].upgradeType == UpgradeLevelType.UpgradeWeapon && this.upgradeCardInfos[i].weaponType == info.weaponType)
				{
					// Writing the changed value back into the list keeps the list correct whether
					// UpgradeCardInfo is a class or a struct.
					this.upgradeCardInfos[i] = info;
				}
			}
        }

        CustomPlayerPrefs.SetString("cards_generation_list", MiniJSON.Json.Serialize(this.upgradeCardInfos), true);

        if (callback != null)
        {
            callback(info.cardState);
        }

        SingletonMonoBehaviour<ProgressManager>.Instance.IsWeaponOpenPopupShowedFromRoulette = false;
        OpenWeaponPopup popup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ReturnPopupWithId(PopupType.OpenWeapon) as OpenWeaponPopup;

        if (popup != null)
        {
            popup.Type = info.upgradeType;
            // The popup's card starts at the popup manager's position, offset half the screen
            // height up and half the width right.
            popup.StartCardPosition = SingletonMonoBehaviour<GUIPopupManager>.Instance.CachedTransform.position + ScreenDimensions.Height / 2 * Vector3.up + ScreenDimensions.Width / 2 * Vector3.right;
        }

        // Set before the popup opens so later GetReward calls grant this card.
        this.ClaimedUpgradeCardInfo = info;
        GUIManager.ShowPopup(PopupType.OpenWeapon);
    }

    /// <summary>
    /// Marks unclaimed cards as claimed when their tank reached max level or their weapon level
    /// reached the length of EnoughCardsForLevel, so maxed items can no longer be bought. It saves
    /// and raises OnCardsStatesChanged only when something changed.
    /// </summary>
    private void CheckCardsStates()
    {
        bool isNeedSetCardOrder = false;

        for (int i = 0; i < this.upgradeCardInfos.Count; i++)
        {
            if (this.upgradeCardInfos[i].cardState != CardState.Claimed)
            {
                if (this.upgradeCardInfos[i].upgradeType == UpgradeLevelType.UpgradeTank)
                {
                    GUITank tankInfo = this.CachedContentManager.GetTankByType(this.upgradeCardInfos[i].tankType);
                    if (tankInfo != null && tankInfo.IsMaxLevel)
                    {
                        UpgradeCardInfo info = this.upgradeCardInfos[i];
                        info.cardState = CardState.Claimed;
                        this.upgradeCardInfos[i] = info;
                        isNeedSetCardOrder = true;
                    }
                }
                else if (this.upgradeCardInfos[i].upgradeType == UpgradeLevelType.UpgradeWeapon)
                {
                    GUIWeapon weaponInfo = this.CachedContentManager.GetWeaponByType(this.upgradeCardInfos[i].weaponType);
                    int weaponLevel = this.CachedProgressManager.WeaponsLevels[this.upgradeCardInfos[i].weaponType].level;

                    if (weaponInfo != null && weaponLevel >= weaponInfo.EnoughCardsForLevel.Length)
                    {
                        UpgradeCardInfo info = this.upgradeCardInfos[i];
                        info.cardState = CardState.Claimed;
                        this.upgradeCardInfos[i] = info;
                        isNeedSetCardOrder = true;
                    }
                }
            }
        }

        if (isNeedSetCardOrder)
        {
            CustomPlayerPrefs.SetString("cards_generation_list", MiniJSON.Json.Serialize(this.upgradeCardInfos), true);
			if (OnCardsStatesChanged != null)
			{
				OnCardsStatesChanged.Invoke();
			}
        }
    }

    /// <summary>
    /// A reported time of zero means the countdown ran out. A new set is generated, and the timer
    /// keeps running only if a stored list exists.
    /// </summary>
    private void CardsTimer_OnTimerChanged(int time)
    {
        if (time == 0)
        {
            this.GenerateNewCards();
            this.cardsTimer.IsTimerActive = this.UpgradeCardInfos.Count > 0;
        }
    }

    private void GameManager_OnGameLoaded()
    {
        // Recomputed on every game load from the inspector chances.
        this.tankUpgradePercent = this.tankUpgradeChance / (this.tankUpgradeChance + this.weaponUpgradeChance);
        this.weaponUpgradePercent = 1 - this.tankUpgradePercent;

        // With 24 hours, a set made 30 hours ago is replaced now. A set made 20 hours ago leaves 4
        // hours, so the timer starts at 14400 seconds.
        if ((DateTime.Now.Subtract(this.LastCardsGenerationDate)).TotalHours > this.hoursToGenerateNewCards)
        {
            this.GenerateNewCards();
        }
        else
        {
            this.cardsTimer.TimerInSeconds = (float)this.LastCardsGenerationDate.AddHours(this.hoursToGenerateNewCards).Subtract(DateTime.Now).TotalSeconds;
        }

        // Reading UpgradeCardInfos here also loads the working copy that ClaimReward and
        // CheckCardsStates use.
        this.cardsTimer.IsTimerActive = this.UpgradeCardInfos.Count > 0;
    }

    /// <summary>
    /// Any tank or weapon upgrade can max out an offered item, so both handlers recheck the cards.
    /// </summary>
    private void ProgressManager_OnWeaponUpgraded(int level)
    {
        CheckCardsStates();
    }

    private void ProgressManager_OnTankUpgraded(int level)
    {
        CheckCardsStates();
    }
	#endregion
}
