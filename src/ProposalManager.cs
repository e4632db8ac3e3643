/*
 * Picks which promotional offer the player sees, from play counters and timestamps stored in the
 * ProgressManager singleton, and shows it either as a menu widget or as a popup. When the game
 * enters the Menu or Result state, the per-state popup priority list is walked and the first type
 * whose condition holds is chosen. Further popups are then held back through
 * BattlesCountBetweenOffset, input is disabled, and after half a second the popup opens through
 * GUIPopupManager and stays tracked in currentPopup until it hides. Once a second, Update picks
 * the menu proposal from its own priority list and raises ProposalTimeChange with a countdown
 * string. Nearly every cooldown is a configured period minus the time elapsed since a stored date,
 * clamped at zero, measured against the clock plus a shiftable debug offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProposalManager : SingletonMonoBehaviour<ProposalManager> {
	public const double STARTERPACK_COUNTDOWN_TIMER = 1.5;
	public const int TANK_OFFER_WITH_TIMER = 0;
	public const int TANK_OFFER_WITHOUT_TIMER = 1;

	/// <summary>
	/// Searched front to back by GetProposalPrefabWithType, so if two prefabs share a Type, only
	/// the first one is ever returned.
	/// </summary>
	[SerializeField]
	private List<ProposalBase> proposalsPrefabs = null;

    /// <summary>
    /// Order is priority: GetProposalType returns the first entry whose menu condition holds. It is
    /// iterated without a null check, so it must be assigned in the inspector.
    /// </summary>
    [SerializeField]
    private List<ProposalType> proposalsPriority = null;
	/// <summary>
	/// Popup priority used while the game is in the Menu state; GetProposalPopupType returns the
	/// first entry whose condition passes.
	/// </summary>
	[SerializeField]
	private List<ProposalPopupType> proposalPopupMenuPriority = null;
	/// <summary>
	/// Popup priority used in the Result state. If the current state is neither Menu nor Result, no
	/// list applies and the result is None.
	/// </summary>
	[SerializeField]
	private List<ProposalPopupType> proposalPopupResultPriority = null;

    [SerializeField]
    private List<ProposalType> proposalsWithTimer = null;

	/// <summary>
	/// Raised from Update at most once per second with the formatted countdown and the chosen menu
	/// proposal type. It is not raised while CurrentState is Open.
	/// </summary>
	public static event Action<string, ProposalType> ProposalTimeChange;

	/// <summary>
	/// Cooldown before the first timer chest. With the default 0, the first chest counts as ready
	/// as soon as the battle threshold is reached.
	/// </summary>
	[SerializeField]
	private int minutesFirstTimerChest = 0;
    /// <summary>
    /// One shared cooldown in hours for rate-us, both Instagram popups and the invite popup, each
    /// measured from its own last-shown date.
    /// </summary>
    [SerializeField]
    private int hoursNextPopup = 24;

	/// <summary>
	/// These view and match counts are used as divisors with %, so the three view-count settings
	/// must be greater than zero. With a value of 3, views 3, 6, 9 and so on qualify.
	/// </summary>
	[Header("Interstitial Settings")]
	[SerializeField]
	private int settingsPopupViewCountForInterstitial;
    [SerializeField]
    private int matchesForInterstitialAfterSettings;
    [SerializeField]
    private int arsenalScreenViewCountForInterstitial;
    [SerializeField]
    private int matchesForInterstitialAfterArsenal;
    [SerializeField]
    private int resultCountForInterstitial;
    [SerializeField]
    private int matchesForInterstialAfterResult;

    /// <summary>
    /// The first value is counted from OfferWallFirstDate and gates the offer wall as a whole. The
    /// second is counted from LastOfferWallProposalDate and spaces out the proposal popups.
    /// </summary>
    [Header("OfferWall Settings:")]
	[SerializeField]
	private int hoursToShowOfferWall = 48;
	[SerializeField]
	private int hoursToShowNextOfferWallProposal = 72;

    /// <summary>
    /// The gap between timer chests grows with LastTimerChestNumber: first, second and third chests
    /// use their own minute values, and every chest after that uses minutesNextTimerChest.
    /// </summary>
    [Header("TimerChest Settings:")]
    [SerializeField]
    private int minMatchesForTimerChest = 1;
    [SerializeField]
    private int minutesSecondTimerChest = 10;
    [SerializeField]
    private int minutesThirdTimerChest = 30;
    [SerializeField]
    private int minutesNextTimerChest = 240;

    /// <summary>
    /// The starter pack needs this many total battles, and popups are spaced by
    /// hoursNextPopupStarterPack from LastPopupStarterPackDate.
    /// </summary>
    [Header("StarterPack Settings:")]
    [SerializeField]
    private int minMatchesForStarterPack = 6;
    [SerializeField]
    private int hoursNextPopupStarterPack = 24;
    [SerializeField]
    private int starterPackGemsReward = 20;
    [SerializeField]
    private int starterPackCoinsReward = 3000;

    [Header("NoAds Settings:")]
	[SerializeField]
    private int minMatchesForNoAds = 3;
    [SerializeField]
    private int hoursNextPopupNoAds = 60;

	/// <summary>
	/// Battle thresholds for the two Instagram popups; the reward values are only exposed through
	/// getters here.
	/// </summary>
	[Header("Instagram Settings")]
	[SerializeField]
	private int battlesForFirstInstagram = 5;
	[SerializeField]
	private int battlesForSecondInstagram = 5;
	[SerializeField]
	private int instagramGemsReward = 20;
	[SerializeField]
	private int instagramCoinsReward = 3000;

	/// <summary>
	/// The invite popup is offered while fewer than invitesCountForReward invites exist.
	/// battlesForInvite is compared with matches in the current session only, and
	/// startSessionNumber is a minimum total session count.
	/// </summary>
	[Header("Invite Settings")]
	[SerializeField]
	private int battlesForInvite = 5;
	[SerializeField]
	private int invitesCountForReward = 3;
	[SerializeField]
	private int startSessionNumber = 2;
	[SerializeField]
	private int inviteGemsReward = 20;
	[SerializeField]
	private int inviteCoinsReward = 3000;

	[Header("Diamond Membership Settings")]
	[SerializeField]
	private int battlesForSubscription = 4;

    /// <summary>
    /// matchesWithFreeChestOnResult decides between the free-chest and video open buttons in
    /// GetResultOpenButtonType.
    /// </summary>
    [Header("Rate Us Settings:")]
    [SerializeField]
    private int minMatchesForRateUs = 3;
    [SerializeField]
    private int minutesInGameForRateUs = 10;
    [SerializeField]
    private int minutesFromLastForRateUs = 60;
    [SerializeField]
    private int matchesWithFreeChestOnResult = 3;

	[Header("Cross Promo Settings")]
	[SerializeField]
	private int battlesForCrossPromo = 5;

	[Header("Banner Settings")]
	[SerializeField]
	private int battlesForBanner = 3;

	[Header("Ads By Result Chest")]
	[SerializeField]
	private int battlesForAdsByResultChest = 5;

	/// <summary>
	/// All three settings must be met together: enough sessions, enough battles, and enough hours
	/// since UpgradeButtonDate.
	/// </summary>
	[Header("Upgrade Button Settings")]
	[SerializeField]
	private int sessionsForUpgradeButton = 5;
	[SerializeField]
	private int battlesForUpgradeButton = 5;
	[SerializeField]
	private int hoursToShowUpgradeButton = 5;

	[Header("Diamond Membership Button Settings")]
	[SerializeField]
	private int sessionsForDiamondMembershipButton = 5;
	[SerializeField]
	private int battlesForDiamondMembershipButton = 5;
	[SerializeField]
	private int hoursToShowDiamondMembershipButton = 5;

    /// <summary>
    /// The session threshold is a float and is compared directly with the integer
    /// TotalSessionsCount.
    /// </summary>
    [Header("Daily mission Button Settings")]
    [SerializeField]
    private int battleCountForDailyMissionShow = 3;
    [SerializeField]
    private float sessionCountForDailyMissionShow = 3f;

	[Header("Chest Shop Button Settings:")]
	[SerializeField]
	private int battlesForChestShopButton = 5;

	/// <summary>
	/// Length in minutes of a tank offer window, counted from LastTankOfferTime with the unshifted
	/// DateTime.Now.
	/// </summary>
	[Header("Tank Offer Time")]
	[SerializeField]
	private int minutesFotTankOffer = 30;

	/// <summary>
	/// Tank types never chosen as a new tank offer; they are removed from the played-tanks
	/// candidate list.
	/// </summary>
	[SerializeField]
	private List<TankType> noTankOfferTankTypes = new List<TankType>();

	/// <summary>
	/// While set to Open, Update stops raising ProposalTimeChange.
	/// </summary>
	private ProposalState currentState;

	/// <summary>
	/// Looks the singleton up on first use. Because Unity overloads the null comparison, it also
	/// looks it up again once the cached object has been destroyed.
	/// </summary>
	private LocalisationManager CachedLocalisationManager {
		get {
			if(cachedLocalisationManager == null) {
				cachedLocalisationManager = SingletonMonoBehaviour<LocalisationManager>.Instance;
			}
			return cachedLocalisationManager;
		}
	}

	private ProgressManager CachedProgressManager {
		get {
			if(cachedProgressManager == null) {
				cachedProgressManager = SingletonMonoBehaviour<ProgressManager>.Instance;
			}
			return cachedProgressManager;
		}
	}

	/// <summary>
	/// Non-null while a popup opened by this class is on screen, which blocks
	/// ShowProposalPopupWithType. GUIPopup_OnHide resets it.
	/// </summary>
	private GUIPopup currentPopup = null;
	/// <summary>
	/// Added to DateTime.Now in DateTimeNowWithOffSet. The debug buttons shift it by hours or days
	/// so that cooldowns can be tested without waiting.
	/// </summary>
	private TimeSpan timeSpanOffset = TimeSpan.Zero;
	private LocalisationManager cachedLocalisationManager = null;
	private ProgressManager cachedProgressManager = null;
	/// <summary>
	/// Collects unscaled frame time so Update can do its once-a-second work at real-time pace,
	/// whatever Time.timeScale is.
	/// </summary>
	private float deltaUnscalledTime = 0;

	private ContentManager CachedContentManager {
		get {
			if(cachedContentManager == null) {
				cachedContentManager = SingletonMonoBehaviour<ContentManager>.Instance;
			}
			return cachedContentManager;
		}
	}


	private ContentManager cachedContentManager = null;
	/// <summary>
	/// Kept in ProgressManager and set to 2 whenever a popup is picked. While it is positive, every
	/// popup type except NoAds, DailyMission and TankOffer is rejected.
	/// </summary>
	private int BattlesCountBetweenOffset {
		get {
			return CachedProgressManager.BattlesCountBetweenOffset;
		}
		set {
			CachedProgressManager.BattlesCountBetweenOffset = value;
		}
	}

	/// <summary>
	/// Written through SetResultType; rate-us can only be chosen while it is Win.
	/// </summary>
	private ResultScreenType resultScreenType;

	private GUITimer tankOfferTimer = new GUITimer();

	public bool IsChestShopButtonAvailable {
		get {
			return SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount >= battlesForChestShopButton;
		}
	}

	/// <summary>
	/// Requires the cooldown since UpgradeButtonDate to have run out and both the session and
	/// battle thresholds to be met.
	/// </summary>
	public bool IsUpgradeButtonAvailable {
		get {
			return  UpgradeButtonTimeNeed <= TimeSpan.Zero && SingletonMonoBehaviour<ProgressManager>.Instance.TotalSessionsCount >= sessionsForUpgradeButton && SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount >= battlesForUpgradeButton;
		}
	}

	public bool IsDiamondMemvershipButtonAvailable {
		get {
			return  DiamondMemvershipTimeNeed <= TimeSpan.Zero && SingletonMonoBehaviour<ProgressManager>.Instance.TotalSessionsCount >= sessionsForDiamondMembershipButton && SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount >= battlesForDiamondMembershipButton;
		}
	}

	/// <summary>
	/// Remaining wait equals the period minus the elapsed time, clamped at zero. Example: a 5-hour
	/// period with UpgradeButtonDate 2 hours ago gives 3 hours; 7 hours ago gives -2 hours, which
	/// returns zero.
	/// </summary>
	private TimeSpan UpgradeButtonTimeNeed {
		get {
			TimeSpan timeNeed = DateTimeNowWithOffSet - CachedProgressManager.UpgradeButtonDate;
			timeNeed = TimeSpan.FromHours(hoursToShowUpgradeButton) - timeNeed;
			return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
		}
	}

	private TimeSpan DiamondMemvershipTimeNeed {
		get {
			TimeSpan timeNeed = DateTimeNowWithOffSet - CachedProgressManager.DiamondMembershipDate;
			timeNeed = TimeSpan.FromHours(hoursToShowDiamondMembershipButton) - timeNeed;
			return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
		}
	}

	/// <summary>
	/// Available only once the first-date cooldown has fully elapsed and no purchase has ever been
	/// made.
	/// </summary>
	public bool IsOfferWallAvailable {
		get {
			return OfferWallTimeNeed == TimeSpan.Zero && !CachedProgressManager.IsAnyPurchaseAccomplish;
		}
	}

	/// <summary>
	/// The proposal popup additionally needs its own spacing cooldown, counted from the last
	/// proposal, to be zero.
	/// </summary>
	public bool IsOfferWallProposalAvailable {
		get {
			return IsOfferWallAvailable && OfferWallProposalTimeNeed == TimeSpan.Zero;
		}
	}

	private TimeSpan OfferWallTimeNeed {
		get {
			TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.OfferWallFirstDate);
			timeNeed = TimeSpan.FromHours(hoursToShowOfferWall) - timeNeed;
			return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
		}
	}

	private TimeSpan OfferWallProposalTimeNeed {
		get {
			TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.LastOfferWallProposalDate);
			timeNeed = TimeSpan.FromHours(hoursToShowNextOfferWallProposal) - timeNeed;
			return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
		}
	}

    /// <summary>
    /// All four checks must pass: rate-us never opened, enough battles, the hoursNextPopup cooldown
    /// from LastPopupRateUsDate elapsed, and the last result was a win.
    /// </summary>
    public bool IsRateUsAvailable {
        get {
            bool res = !CachedProgressManager.IsRateUsWasOpened ;
            res &= CachedProgressManager.BattleCount >= minMatchesForRateUs;
            res &= PopupRateUsTimeNeed == TimeSpan.Zero;
			res &= resultScreenType == ResultScreenType.Win;
            return res;
        }
    }

	public bool IsGiftAvailable {
		get {
			return SingletonMonoBehaviour<GiftManager>.Instance.IsGiftAvailable;
		}
	}

	private TimeSpan GiftTimeNeed {
		get {
			return (SingletonMonoBehaviour<GiftManager>.Instance.GiftTimeNeed);
		}
	}

    /// <summary>
    /// Ready when the battle threshold is met and the tiered cooldown since LastTimerChestDate has
    /// run out.
    /// </summary>
    public bool IsTimerChestAvailable {
        get {
            bool res = CachedProgressManager.BattleCount >= minMatchesForTimerChest;
            res &= TimerChestTimeNeed == TimeSpan.Zero;
            return res;
        }
    }

	/// <summary>
	/// Example: with LastTimerChestNumber 1 the gap is minutesSecondTimerChest (10). If the last
	/// chest was 4 minutes ago, 10 - 4 leaves 6 minutes, which Update shows as the countdown.
	/// </summary>
	public TimeSpan TimerChestTimeNeed {
		get {
			TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.LastTimerChestDate);
			timeNeed = TimeSpan.FromMinutes(MinutesBetweenTimerChest) - timeNeed;
			return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
		}
	}

    /// <summary>
    /// Tiers by chest number: 0 or less uses the first value (0), 1 the second (10), 2 the third
    /// (30), and 3 or more minutesNextTimerChest (240), using the default values.
    /// </summary>
    private int MinutesBetweenTimerChest {
        get {
            int minutesBetweenResult = minutesNextTimerChest;

            if(CachedProgressManager.LastTimerChestNumber < 1) {
                return minutesFirstTimerChest;
            } else if(CachedProgressManager.LastTimerChestNumber < 2) {
                return minutesSecondTimerChest;
            } else if(CachedProgressManager.LastTimerChestNumber < 3) {
                return minutesThirdTimerChest;
            } else {
                return minutesBetweenResult;
            }
        }
    }

    public bool IsVideoChestAvailable {
        get {
            bool res = CachedProgressManager.IsNeedShowVideoChest;
            return res;
        }
    }

    /// <summary>
    /// True if any owned chest has a positive CountAvailable, but a ready timer chest takes
    /// precedence and turns this off.
    /// </summary>
    public bool IsOwnedChestsAvailable {
        get {
            List<ChestInfo> items = CachedContentManager.AllChestsInfo;
            bool res = items.Find(o => o.CountAvailable > 0) == null ? false : true;
            return res && !IsTimerChestAvailable;
        }
    }

    /// <summary>
    /// Fallback proposal: offered only when none of timer chest, video chest, owned chests or the
    /// starter pack proposal applies.
    /// </summary>
    public bool IsChestShopProposalAvailable {
        get {
            return !(IsTimerChestAvailable || IsVideoChestAvailable || IsOwnedChestsAvailable || IsStarterPackProposalAvailable);
        }
    }

    public bool IsNoAdsOnMenuAvailable {
        get {
            bool res = !CachedProgressManager.NoAdsBought;
            return res;
        }
    }

    /// <summary>
    /// Needs no NoAds purchase, at least minMatchesForNoAds battles, and hoursNextPopupNoAds
    /// elapsed since LastPopupNoAdsDate.
    /// </summary>
    public bool IsNoAdsPopupAvailable {
        get {
            bool res = !CachedProgressManager.NoAdsBought;
            res &= CachedProgressManager.BattleCount >= minMatchesForNoAds;
            res &= PopupNoAdsTimeNeed == TimeSpan.Zero;
            return res;
        }
    }

    private TimeSpan PopupNoAdsTimeNeed {
        get {
            TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.LastPopupNoAdsDate);
            timeNeed = TimeSpan.FromHours(hoursNextPopupNoAds) - timeNeed;
            return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
        }
    }

    public bool IsStarterPackOnMenuAvailable {
		get {
			return false;
		}
	}

    /// <summary>
    /// Taken as a whole, this passes only after the starter pack cooldown has fully elapsed, in
    /// addition to the pack being unbought and the battle threshold being met.
    /// </summary>
    public bool IsStarterPackPopupAvailable {
        get {
			bool res = !CachedProgressManager.StarterPackBought;
			res &= CachedProgressManager.BattleCount >= minMatchesForStarterPack;
			res &= PopupStarterPackTimeNeed == TimeSpan.Zero || PopupStarterPackTimeNeed == TimeSpan.Zero && PopupStarterPackTimer > TimeSpan.Zero;
            return res;
		}
    }
    /// <summary>
    /// Unlike the popup check, this also passes while the cooldown is still running, as long as
    /// PopupStarterPackTimerEnd lies in the future. That keeps the menu proposal visible during the
    /// pack's countdown.
    /// </summary>
    public bool IsStarterPackProposalAvailable {
        get {
            bool res = !CachedProgressManager.StarterPackBought;
            res &= CachedProgressManager.BattleCount >= minMatchesForStarterPack;
            res &= PopupStarterPackTimeNeed == TimeSpan.Zero || (PopupStarterPackTimeNeed != TimeSpan.Zero && PopupStarterPackTimer > TimeSpan.Zero);
            return res;
        }
    }

    private TimeSpan PopupRateUsTimeNeed {
        get {
            TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.LastPopupRateUsDate);
            timeNeed = TimeSpan.FromHours(hoursNextPopup) - timeNeed;
            return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
        }
    }

    /// <summary>
    /// Example: a 24-hour period with the last starter pack popup 30 hours ago gives -6 hours,
    /// clamped to zero, so the cooldown is over.
    /// </summary>
    private TimeSpan PopupStarterPackTimeNeed {
        get {
            TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.LastPopupStarterPackDate);
            timeNeed = TimeSpan.FromHours(hoursNextPopupStarterPack) - timeNeed;
            return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
        }
    }

    private TimeSpan PopupTimeNeed {
        get {
            TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.LastPopupStarterPackDate);
            timeNeed = TimeSpan.FromHours(hoursNextPopup) - timeNeed;
            return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
        }
    }

    /// <summary>
    /// Time left until PopupStarterPackTimerEnd, never negative.
    /// </summary>
    public TimeSpan PopupStarterPackTimer {
        get {
            TimeSpan starterPackTimer = CachedProgressManager.PopupStarterPackTimerEnd - DateTimeNowWithOffSet;
            return (starterPackTimer <= TimeSpan.Zero) ? TimeSpan.Zero : starterPackTimer;
        }
    }

    /// <summary>
    /// Depends on IsNotificationPopupNeedShow being raised from outside. Showing the notification
    /// popup clears it, so each raise leads to at most one pick.
    /// </summary>
    public bool IsNotifyPopupAvailable {
        get {
			bool res = !CachedProgressManager.IsNotificationsPurchased;
			res &= IsNotificationPopupNeedShow;
			return res;
        }
    }

    public bool IsNotificationPopupNeedShow {
        get;
        set;
    }

    public int BattlesForCrossPromo {
		get {
			return battlesForCrossPromo;
		}
	}

	public int BattlesForBanner {
		get {
			return battlesForBanner;
		}
	}

	public int BattlestForAdsByResultChest {
		get {
			return battlesForAdsByResultChest;
		}
	}

    /// <summary>
    /// Counter % threshold == 0 makes only every Nth settings view qualify. A view count of 0 also
    /// passes the modulo test, but the battle threshold still applies.
    /// </summary>
    public bool IsAvailableInterstitialAfterSettings {
        get {
            bool res = !CachedProgressManager.NoAdsBought;
			res &= CachedProgressManager.SettinsViewCount % settingsPopupViewCountForInterstitial == 0;
            res &= CachedProgressManager.BattleCount >= matchesForInterstitialAfterSettings;
            return res;
        }
    }

	private bool IsAvailableInterstitialAfterArsenal {
		get {
			bool res = !CachedProgressManager.NoAdsBought;
			res &= CachedProgressManager.ArsenalViewCount % arsenalScreenViewCountForInterstitial == 0;
			res &= CachedProgressManager.BattleCount >= matchesForInterstitialAfterArsenal;
			return res;
		}	
	}

	/// <summary>
	/// Uses the total battle count as the counter. Example: with resultCountForInterstitial 4,
	/// battles 4, 8, 12 and so on qualify once the minimum battle count is reached.
	/// </summary>
	private bool IsAvailableInterstitialAfterResult {
		get {
			bool res = !CachedProgressManager.NoAdsBought;
			res &= CachedProgressManager.BattleCount % resultCountForInterstitial == 0;
			res &= CachedProgressManager.BattleCount >= matchesForInterstialAfterResult;
			return res;
		}
	}

	/// <summary>
	/// Requires network reachability, the popup never having been closed, a trial on offer and no
	/// active subscription.
	/// </summary>
	public bool IsSuperFoolishPopupAvailable {
		get {
			bool res = true;
			res &= (Application.internetReachability != NetworkReachability.NotReachable);
			res &= !SingletonMonoBehaviour<ProgressManager>.Instance.WasSuperFoolishPopupClosed;
			res &= SingletonMonoBehaviour<ShopManager>.Instance.TrialAvailable;
			res &= !SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive;
			return res;
		}
	}

	/// <summary>
	/// Same trial, subscription and network conditions, plus a battle minimum, and no
	/// DiamondMembership popup may currently be open.
	/// </summary>
	public bool IsFoolishPopupAvailable {
		get {
			bool res = true;
			res &= SingletonMonoBehaviour<ShopManager>.Instance.TrialAvailable;
			res &= !SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive;
			res &= (Application.internetReachability != NetworkReachability.NotReachable);
			res &= CachedProgressManager.BattleCount >= battlesForSubscription;
			res &= IsActivePopupNonSubscription;
			return res;
		}
	}

	/// <summary>
	/// True when no popup is active, or when the active popup is of any type other than
	/// DiamondMembership.
	/// </summary>
	private bool IsActivePopupNonSubscription {
		get {
			bool res = false;
			GUIPopup currentPopup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ActivePopup;
			res = currentPopup == null || (currentPopup != null && currentPopup.TypePopup != PopupType.DiamondMembership);
			return res;
		}
	}

	public ProposalState CurrentState {
		get {
			return currentState;
		}
		set {
			currentState = value;
		}
	}

	/// <summary>
	/// Reference clock for every cooldown here except the tank offer window, which reads
	/// DateTime.Now directly and so ignores the debug offset.
	/// </summary>
	public DateTime DateTimeNowWithOffSet {
		get {
			return DateTime.Now + TimeSpanOffset;
		}
	}

	public TimeSpan TimeSpanOffset {
		get {
			return timeSpanOffset;
		}
		set {
			timeSpanOffset = value;
		}
	}

	public int InstagramGemsReward {
		get {
			return this.instagramGemsReward;
		}
	}

    public int InviteGemsReward {
        get {
			return this.inviteGemsReward;
        }
    }

	public int StarterPackGemsReward {
		get {
			return this.starterPackGemsReward;
		}
	}

    public int InstagramCoinsReward {
		get {
			return this.instagramCoinsReward;
        }
    }

    public int InviteCoinsReward {
        get {
			return this.inviteCoinsReward;
        }
    }

	public int StarterPackCoinsReward {
		get {
			return this.starterPackCoinsReward;
		}
	}

	/// <summary>
	/// Needs no first-Instagram subscription yet, enough battles, and the shared hoursNextPopup
	/// cooldown since LastInstagramDate.
	/// </summary>
	public bool IsFirstInstagramAvailable {
        get {
            bool res = true;
            res &= !CachedProgressManager.IsSubscribedFirstInstagram;
            res &= CachedProgressManager.BattleCount >= this.battlesForFirstInstagram;
            res &= PopupInstagramTimeNeed <= TimeSpan.Zero;
            return res;
        }
    }

    public bool IsSecondInstagramAvailable {
        get {
            bool res = true;
            res &= !CachedProgressManager.IsSubscribedSecondInstagram;
            res &= CachedProgressManager.BattleCount >= this.battlesForSecondInstagram;
            res &= PopupSecondInstagramTimeNeed <= TimeSpan.Zero;
            return res;
        }
    }

    /// <summary>
    /// Combines the invite cap, matches in this session, total sessions and the hoursNextPopup
    /// cooldown since LastInviteDate.
    /// </summary>
    public bool IsInviteAvailable {
        get {
            bool res = true;
            res &= CachedProgressManager.InvitesCount < this.invitesCountForReward;
            res &= CachedProgressManager.CurrentSessionMatchesCount >= this.battlesForInvite;
            res &= CachedProgressManager.TotalSessionsCount >= this.startSessionNumber;
            res &= PopupInviteTimeNeed <= System.TimeSpan.Zero;
            return res;
        }
    }

    public TimeSpan PopupInstagramTimeNeed {
        get {
            TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.LastInstagramDate);
            timeNeed = TimeSpan.FromHours(hoursNextPopup) - timeNeed;
            return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
        }
    }

    public TimeSpan PopupSecondInstagramTimeNeed {
        get {
            TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.LastSecondInstagramDate);
            timeNeed = TimeSpan.FromHours(hoursNextPopup) - timeNeed;
            return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
        }
    }

    public TimeSpan PopupInviteTimeNeed {
        get {
            TimeSpan timeNeed = (DateTimeNowWithOffSet - CachedProgressManager.LastInviteDate);
            timeNeed = TimeSpan.FromHours(hoursNextPopup) - timeNeed;
            return timeNeed < TimeSpan.Zero ? TimeSpan.Zero : timeNeed;
        }
    }

	/// <summary>
	/// Both the battle and the session thresholds must be reached.
	/// </summary>
	public bool ShouldDailyMissionButtonShow {
		get {
            return this.battleCountForDailyMissionShow <= CachedProgressManager.BattleCount && this.sessionCountForDailyMissionShow <= CachedProgressManager.TotalSessionsCount;
		}
	}

	/// <summary>
	/// True while the offer is inside its window and its store item exists and is unbought, and the
	/// remote group number is 0 or the default key. Example: with a 30-minute window and the offer
	/// made 12 minutes ago, 12 &lt; 30 passes.
	/// </summary>
	public bool IsTankOfferProposalAvailable {
		get {
			return DateTime.Now.Subtract(CachedProgressManager.LastTankOfferTime).TotalMinutes < this.minutesFotTankOffer && CachedProgressManager.LastTankOfferStoreItem != null && !CachedProgressManager.LastTankOfferStoreItem.Bought &&
				 (SingletonMonoBehaviour<AdvertisingManager>.Instance.TankOfferGroupNumber == 0 || SingletonMonoBehaviour<AdvertisingManager>.Instance.TankOfferGroupNumber == AnalyticsKeys.RemoteSettingsKeys.REMOTE_UPGRADE_PACK_DEFAULT);
		}
	}

	/// <summary>
	/// Truncates the timer's float seconds toward zero.
	/// </summary>
	public int TankOfferTimerInSeconds {
		get {
			return (int)this.tankOfferTimer.TimerInSeconds;
		}
	}

	/// <summary>
	/// Held only in memory, so it starts out false for every new instance; it allows at most one
	/// newly started tank offer per instance lifetime.
	/// </summary>
	private bool IsTankOfferProposalShowedInSession { get; set; }

    /// <summary>
    /// Restores a countdown that was running before a restart. Example: offer at 10:00, 30-minute
    /// window, now 10:12, which leaves 18 minutes, or 1080 seconds.
    /// </summary>
    private void Start() {
		this.tankOfferTimer.IsTimerActive = this.IsTankOfferProposalAvailable;
		if(this.IsTankOfferProposalAvailable) {
			this.tankOfferTimer.TimerInSeconds = (float)CachedProgressManager.LastTankOfferTime.AddMinutes(this.minutesFotTankOffer).Subtract(System.DateTime.Now).TotalSeconds;
		}
    }

    /// <summary>
    /// Every handler added here is removed in OnDisable, so a disabled instance receives no
    /// game-state, debug or timer callbacks.
    /// </summary>
    private void OnEnable() {
        CustomGUI.OnDebugGUI += CustomGUI_OnDebugGUI;
        GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
		this.tankOfferTimer.OnTimerChanged += TankOfferTimer_OnTimerChanged;
    }

    private void OnDisable() {
        CustomGUI.OnDebugGUI -= CustomGUI_OnDebugGUI;
        GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
		this.tankOfferTimer.OnTimerChanged -= TankOfferTimer_OnTimerChanged;
	}

    /// <summary>
    /// Example: frames of 0.4, 0.4 and 0.3 seconds add up to 1.1, which triggers one tick, and
    /// Mathf.Repeat keeps 0.1 for the next second. The tank timer advances on every frame.
    /// </summary>
    private void Update() {
		deltaUnscalledTime += Time.unscaledDeltaTime;
		if(deltaUnscalledTime >= 1) {
			deltaUnscalledTime = Mathf.Repeat(deltaUnscalledTime, 1);

			// The static event is null when it has no subscribers, so it must be checked before it
			// is invoked.
			if(ProposalTimeChange != null && currentState != ProposalState.Open) {
				ProposalType proposalType = GetProposalType();

				TimeSpan timeNeed = ProposalTimeNeedWithType(proposalType);
				string proposalTimeDisplay = GetProposalTimeString(timeNeed);

				ProposalTimeChange(proposalTimeDisplay, proposalType);
			}	
		}

		this.tankOfferTimer.UpdateTimer(Time.unscaledDeltaTime);
    }

    /// <summary>
    /// The list depends on the game state: Menu and Result each have their own list, and any other
    /// state returns None.
    /// </summary>
    public ProposalPopupType GetProposalPopupType() {
        List<ProposalPopupType> proposalsPriority = null;

        if(SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState == GameState.Menu) {
            proposalsPriority = proposalPopupMenuPriority;
        } else if(SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState == GameState.Result) {
            proposalsPriority = proposalPopupResultPriority;
        }

        if(proposalsPriority != null) {
            foreach(var proposalType in proposalsPriority) {
                if(ProposalPopupConditionByType(proposalType)) {
                    return proposalType;
                }
            }
        }

        return ProposalPopupType.None;
    }

    /// <summary>
    /// Walks the menu priority list and returns the first proposal whose condition holds.
    /// </summary>
    public ProposalType GetProposalType() {
        foreach(var proposalType in proposalsPriority) {
            if(ProposalMenuConditionByType(proposalType)) {
                return proposalType;
            }
        }

        // Fallback once the battle threshold is met, even if the timer chest is not ready yet, so
        // the menu can show its countdown.
        if(CachedProgressManager.BattleCount >= minMatchesForTimerChest) {
            return ProposalType.TimerChest;
        }

        return ProposalType.None;
    }

    public ProposalBase GetProposalPrefabWithType(ProposalType type) {
        foreach(var proposalPrefab in proposalsPrefabs) {
            if(proposalPrefab.Type == type) {
                return proposalPrefab;
            }
        }

        return null;
    }

    /// <summary>
    /// Zero or negative time gives localized text: a prompt to play a battle when the timer chest
    /// is shown before any battle, otherwise the "available" text. Positive time is formatted from
    /// the Hours, Minutes and Seconds components, so 1h 5m 9s becomes "01 : 05 : 09" and whole days
    /// are not shown.
    /// </summary>
    public string GetProposalTimeString(TimeSpan time) {
        if(time <= TimeSpan.Zero) {
            if(GetProposalType() == ProposalType.TimerChest && CachedProgressManager.BattleCount == 0) {
                return CachedLocalisationManager.GetTextByKey("ui.proposals.free.chest.play.battle");
            } else {
                return CachedLocalisationManager.GetTextByKey("ui.proposals.available");
            }
        } else {
            return string.Format("{0} : {1} : {2}", time.Hours.ToString("00"), time.Minutes.ToString("00"), time.Seconds.ToString("00"));
        }
    }

	/// <summary>
	/// Calling it with no argument resets the value to None, which stops rate-us from being picked.
	/// </summary>
	public void SetResultType(ResultScreenType type = ResultScreenType.None) {
		resultScreenType = type;
	}

	/// <summary>
	/// Only the battle count decides the result. Example: with matchesWithFreeChestOnResult 3, a
	/// battle count of 2 gives FreeChest and a count of 3 gives Video.
	/// </summary>
	public OpenButtonType GetResultOpenButtonType(ResultScreenType type = ResultScreenType.None) {
		if(CachedProgressManager.BattleCount < matchesWithFreeChestOnResult) {
			return OpenButtonType.FreeChest;
		} else {
			return OpenButtonType.Video;
		}
	}

	/// <summary>
	/// Checks run for each candidate during priority selection, and the TankOffer case writes to
	/// ProgressManager and arms the timer. Evaluating the TankOffer condition therefore has lasting
	/// effects. Types the switch does not handle return false.
	/// </summary>
	private bool ProposalPopupConditionByType(ProposalPopupType popupType) {
		var state = SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState;
		var value = false;

		switch(popupType) {
            case ProposalPopupType.NoAds:
				value = IsNoAdsPopupAvailable;
                break;
			case ProposalPopupType.Invite:
				value = IsInviteAvailable && !(BattlesCountBetweenOffset > 0);
				break;
			case ProposalPopupType.InstagramFirst:
				value = IsFirstInstagramAvailable && !(BattlesCountBetweenOffset > 0);
				break;
			case ProposalPopupType.InstagramSecond:
				value = IsSecondInstagramAvailable && !(BattlesCountBetweenOffset > 0);
				break;
            case ProposalPopupType.Starter:
				value = IsStarterPackPopupAvailable && !(BattlesCountBetweenOffset > 0);
				break;
            case ProposalPopupType.Rate:
                value = IsRateUsAvailable && !(BattlesCountBetweenOffset > 0);
                break;
            case ProposalPopupType.Notifications:
                value = IsNotifyPopupAvailable && !(BattlesCountBetweenOffset > 0);
                break;
            case ProposalPopupType.Subscribe:
				value = IsFoolishPopupAvailable && !(BattlesCountBetweenOffset > 0);
                break;
			case ProposalPopupType.OfferWall:
				value = IsOfferWallProposalAvailable && !(BattlesCountBetweenOffset > 0);
				break;
			case ProposalPopupType.DailyMission:
				// BattleCount > 2 means at least three battles. The popup flag from
				// AchivementsManager and the daily mission button thresholds are required as well.
				value = SingletonMonoBehaviour<AchivementsManager>.Instance.DailyMissionPopupShouldView && SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount > 2 && this.ShouldDailyMissionButtonShow;
				break;
			case ProposalPopupType.TankOffer:
				value = SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount > 2;
				if(value) {
					// Candidates are the tanks already played, minus the configured exclusions and
					// minus tanks that have already been offered.
					List<TankType> showTanks = SingletonMonoBehaviour<ProgressManager>.Instance.PlayedTanks == null ? new List<TankType>() : SingletonMonoBehaviour<ProgressManager>.Instance.PlayedTanks;
					for (int i = 0; i < noTankOfferTankTypes.Count; i++) {
						if(showTanks.Contains(noTankOfferTankTypes[i] )) {
							showTanks.Remove(noTankOfferTankTypes[i]);
						}
					}

					for (int i = 0; i < CachedProgressManager.ShowedOfferTanks.Count; i++) {
						if(showTanks.Contains(CachedProgressManager.ShowedOfferTanks[i] )) {
							showTanks.Remove(CachedProgressManager.ShowedOfferTanks[i]);
						}
					}
					// With no offer window running and no offer started in this instance yet, the
					// first remaining candidate becomes the new offer, stamped with the current
					// time.
					if(!IsTankOfferProposalAvailable) {
						if(!this.IsTankOfferProposalShowedInSession) {
							if(showTanks.Count > 0) {
								SingletonMonoBehaviour<ProgressManager>.Instance.LastTankOfferType = showTanks[0];
								SingletonMonoBehaviour<ProgressManager>.Instance.LastTankOfferTime = System.DateTime.Now;
								// Availability is checked again after the new timestamp, and the
								// timer only runs, with its seconds set, if the offer now
								// qualifies.
								this.tankOfferTimer.IsTimerActive = this.IsTankOfferProposalAvailable;
								if(this.IsTankOfferProposalAvailable) {
									this.tankOfferTimer.TimerInSeconds = (float)CachedProgressManager.LastTankOfferTime.AddMinutes(this.minutesFotTankOffer).Subtract(System.DateTime.Now).TotalSeconds;
								}
								value = true;
							}
							else {
								value = false;
							}
						}
						else {
							value = false;
						}
					}
					else {
						// An offer window is already running. It stays eligible unless its tank is
						// already recorded as shown; in that case the popup is suppressed and the
						// session flag is set.
						if(CachedProgressManager.ShowedOfferTanks.Contains(SingletonMonoBehaviour<ProgressManager>.Instance.LastTankOfferType)) {
							value = false;
							IsTankOfferProposalShowedInSession = true;
						}
					}

					// Any positive outcome marks the session, so a later check will not start a
					// new offer.
					if(value) {
						IsTankOfferProposalShowedInSession = true;
					}
				}
				break;
			default:
				break;
		}

		return value;
	}

	/// <summary>
	/// Menu proposal checks. TimerChest also passes when VideoChestAvailabilityByAds equals 1.
	/// Types the switch does not handle return false.
	/// </summary>
	private bool ProposalMenuConditionByType(ProposalType proposalType) {
		bool resultCondition = false;

		switch(proposalType) {
		case ProposalType.DailyGift:
			resultCondition = IsGiftAvailable;
			break;
		case ProposalType.TimerChest:
			resultCondition = IsTimerChestAvailable  || CachedProgressManager.VideoChestAvailabilityByAds == 1 ;
			break;
		case ProposalType.VideoChest:
			resultCondition = IsVideoChestAvailable;
			break;
		case ProposalType.ChestShop:
			resultCondition = IsChestShopProposalAvailable;
			break;
		case ProposalType.AvailableChests:
			resultCondition = IsOwnedChestsAvailable;
			break;
		case ProposalType.StarterPack:
			resultCondition = IsStarterPackProposalAvailable;
			break;
		case ProposalType.Cards:
				ProposalManager proposal = SingletonMonoBehaviour<ProposalManager>.Instance;
			// Cards are offered only when no tank offer or chest proposal applies, no subscription
			// is active, and at least one upgrade card is in the ByVideo state.
			resultCondition = !proposal.IsTankOfferProposalAvailable && !proposal.IsOwnedChestsAvailable && !proposal.IsTimerChestAvailable && !proposal.IsVideoChestAvailable;
			if(resultCondition) {
				resultCondition = false;
				if(!SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive) {
					List<UpgradeCardInfo> cardInfos = SingletonMonoBehaviour<CardsManager>.Instance.UpgradeCardInfos;
					for (int i = 0; i < cardInfos.Count; i++) {
						if(cardInfos[i].cardState == CardState.ByVideo) {
							resultCondition = true;
							break;
						}
					}
				}
			}
			break;
		case ProposalType.TankOffer:
				resultCondition = IsTankOfferProposalAvailable;
			break;
		}

		return resultCondition;
	}

	/// <summary>
	/// Only DailyGift and TimerChest have countdowns. Every other type returns zero and is
	/// formatted as the "available" text.
	/// </summary>
	private TimeSpan ProposalTimeNeedWithType(ProposalType proposalType) {
		TimeSpan time = TimeSpan.Zero;
		switch(proposalType) {
		case ProposalType.DailyGift:
			time = GiftTimeNeed;
			break;
		case ProposalType.TimerChest:
			time = TimerChestTimeNeed;
			break;
		}

		return time;
	}

	/// <summary>
	/// Does nothing when a popup from this class is still open, when the type has no mapping, or
	/// when GUIPopupManager already has an active popup.
	/// </summary>
	private void ShowProposalPopupWithType(ProposalPopupType type) {
		if(currentPopup == null) {
			PopupType popupType = PopupType.None;
			SocialPopupType socialPopupType = SocialPopupType.None;

			switch(type) {
                case ProposalPopupType.Subscribe:
                    popupType = PopupType.DiamondMembership;
                    break;
                case ProposalPopupType.NoAds:
                    popupType = PopupType.RemoveAd;
                    break;
                case ProposalPopupType.Starter:
                    popupType = PopupType.StarterPack;
                    break;
				case ProposalPopupType.Rate:
					popupType = PopupType.RateUsPopup;
					break;
                case ProposalPopupType.Notifications:
                    popupType = PopupType.Notifications;
					// Cleared so that IsNotifyPopupAvailable stops selecting the notification
					// popup until the flag is raised again.
					IsNotificationPopupNeedShow = false;
                    break;
				case ProposalPopupType.InstagramFirst:
					popupType = PopupType.SocialPopup;
					socialPopupType = SocialPopupType.InstagramFirst;
					break;
				case ProposalPopupType.InstagramSecond:
					popupType = PopupType.SocialPopup;
					socialPopupType = SocialPopupType.InstagramSecond;
					break;
				case ProposalPopupType.Invite:
					popupType = PopupType.SocialPopup;
					socialPopupType = SocialPopupType.Invite;
					break;
				case ProposalPopupType.OfferWall:
					popupType = PopupType.OfferWallProposal;
					break;
				case ProposalPopupType.DailyMission:
					popupType = PopupType.DailyMission;
					break;
				case ProposalPopupType.TankOffer:
					popupType = PopupType.TankOfferProposal;
					break;
			}

			if(popupType != PopupType.None && SingletonMonoBehaviour<GUIPopupManager>.Instance.ActivePopup == null) {
				if(popupType == PopupType.DiamondMembership) {
					currentPopup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowPopup(popupType);
					DiamondMembershipPopup membershipPopup = currentPopup as DiamondMembershipPopup;
					// The variant depends on the trial: TryForFree when a trial is available,
					// otherwise ThreeButtons.
					DiamondMembershipPopupType membershipType = SingletonMonoBehaviour<ShopManager>.Instance.TrialAvailable ? DiamondMembershipPopupType.TryForFree : DiamondMembershipPopupType.ThreeButtons;
					membershipPopup.Initialize(membershipType);

					// Each branch subscribes to OnHide so that currentPopup is cleared and later
					// proposals can open.
					currentPopup.OnHide += GUIPopup_OnHide;
				} else if(popupType == PopupType.SocialPopup && socialPopupType != SocialPopupType.None) {
					var popup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowPopup(popupType);
					SocialPopup instagramPopup = (SocialPopup)popup;
					instagramPopup.InitPopup(socialPopupType, null);

					currentPopup = popup;
					currentPopup.OnHide += GUIPopup_OnHide;
				} else {
					currentPopup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowPopup(popupType);
					currentPopup.OnHide += GUIPopup_OnHide;
				}
			}
		}
	}

	/// <summary>
	/// Comparing with currentPopup ensures that hiding some other popup does not release the lock.
	/// </summary>
	private void GUIPopup_OnHide(GUIPopup popup) {
		if(currentPopup == popup) {
			currentPopup = null;
		}
	}

	/// <summary>
	/// The popup type is chosen right away, at the moment of the state change. Input is re-enabled
	/// after the 0.5-second delay even when nothing was chosen, and showing None then does nothing.
	/// </summary>
	private void GameManager_OnGameStateChanged(GameState prevGameState, GameState state) {
		switch(state) {
		case GameState.Result:
		case GameState.Menu:
			var popupType = GetProposalPopupType();

			if(popupType != ProposalPopupType.None) {
				// Blocks most popup types through the BattlesCountBetweenOffset check in
				// ProposalPopupConditionByType.
				BattlesCountBetweenOffset = 2;
				GUIManager.InputDisable(this);
			}

			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
				GUIManager.InputEnable(this);
				ShowProposalPopupWithType(popupType);
			}, 0.5f);
			break;
		}
	}

	/// <summary>
	/// Stops the tank offer timer once its countdown reaches zero.
	/// </summary>
	private void TankOfferTimer_OnTimerChanged(int time) {
		if(time == 0) {
			this.tankOfferTimer.IsTimerActive = false;
		}
	}

    /// <summary>
    /// Debug buttons that change gems and coins through ProgressManager, record a finished battle,
    /// and shift the cooldown clock.
    /// </summary>
    private void CustomGUI_OnDebugGUI() {
        if(GUI.Button(new Rect(Screen.width - Screen.width * 0.2f, Screen.height - 400, Screen.width * 0.2f, 100), "+ 1000 gem")) {
            CachedProgressManager.AddGems(1000, null, null);
        }
        if(GUI.Button(new Rect(Screen.width - Screen.width * 0.2f, Screen.height - 300, Screen.width * 0.2f, 100), "- 1000 gem")) {
            CachedProgressManager.AddGems(-1000, null, null);
        }

        if(GUI.Button(new Rect(Screen.width - Screen.width * 0.2f, Screen.height - 700, Screen.width * 0.2f, 100), "+ 1000 c")) {
            CachedProgressManager.AddCoins(1000, null, null);
        }
        if(GUI.Button(new Rect(Screen.width - Screen.width * 0.2f, Screen.height - 800, Screen.width * 0.2f, 100), "- 1000 c")) {
            CachedProgressManager.AddCoins(-1000, null, null);
        }

        if(GUI.Button(new Rect((Screen.width / 2) + 250, Screen.height - 250, 100, 50), "+ 10 gem")) {
            CachedProgressManager.AddGems(10, null, null);
        }

        if(GUI.Button(new Rect((Screen.width / 2) + 100, Screen.height - 250, 100, 50), "- 10 gem")) {
            CachedProgressManager.AddGems(-10, null, null);
        }

        if(GUI.Button(new Rect((Screen.width / 2) + 250, Screen.height - 200, 100, 50), "+ 1000 c")) {
            CachedProgressManager.AddCoins(1000, null, null);
        }

        if(GUI.Button(new Rect((Screen.width / 2) + 100, Screen.height - 200, 100, 50), "- 1000 c")) {
            CachedProgressManager.AddCoins(-1000, null, null);
        }

        if(GUI.Button(new Rect((Screen.width / 2) + 250, Screen.height - 150, 100, 50), "+ Battle")) {
            CachedProgressManager.BattleFinish(LevelType.VsAILevel, false);
            // Switching to Menu fires the game-state change, so proposal popups are evaluated
            // right after the simulated battle.
            SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Menu;
            Debug.Log(CachedProgressManager.BattleCount);
        }

        if(GUI.Button(new Rect((Screen.width / 2) + 100, Screen.height - 150, 100, 50), "- Battle")) {
        }

        // The hour and day buttons change TimeSpanOffset, which moves DateTimeNowWithOffSet and
        // therefore every cooldown that uses it, but not the tank offer window.
        if(GUI.Button(new Rect((Screen.width / 2) + 250, Screen.height - 100, 100, 50), "+ 1h")) {
            TimeSpan time = TimeSpan.FromHours(1);
            TimeSpanOffset += time;
        }

        if(GUI.Button(new Rect((Screen.width / 2) + 100, Screen.height - 100, 100, 50), "- 1h")) {
            TimeSpan time = TimeSpan.FromHours(-1);
            TimeSpanOffset += time;
        }

        if(GUI.Button(new Rect((Screen.width / 2) + 250, Screen.height - 50, 100, 50), "+ day")) {
            TimeSpan time = TimeSpan.FromDays(1);
            TimeSpanOffset += time;
        }

        if(GUI.Button(new Rect((Screen.width / 2) + 100, Screen.height - 50, 100, 50), "- day")) {
            TimeSpan time = TimeSpan.FromDays(-1);
            TimeSpanOffset += time;
        }
    }
}
