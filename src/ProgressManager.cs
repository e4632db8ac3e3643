/*
 * Keeps the player's persistent progress, counters and flags in CustomPlayerPrefs and exposes them
 * as properties, most of which read or write one stored key on every access with no in-memory
 * copy. Opened weapons, opened tanks and new unplayed weapons are stored as semicolon-separated
 * integer ids and parsed into lazily built lists. Each item's level and card count sits under its
 * own "level;cards" key and is mirrored in the WeaponsLevels and TankLevels dictionaries, so code
 * that writes one must keep the other in step. Upgrades and currency changes go through
 * UpgradeWeapon, UpgradeTank, AddCoins and AddGems, which update storage, raise the static events
 * and send analytics. GameManager lifecycle events drive the played-minutes counter, session
 * counting and retention events, and a server-time request on enable and on focus sets the
 * clock-cheat state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using BestHTTP.Extensions;
using Newtonsoft.Json;

public class ProgressManager : SingletonMonoBehaviour<ProgressManager>
{
    /// <summary>
    /// CheckServerTime appends "Tanks_" and the application version to this base; the response body
    /// is read as a JSON string holding a time in TIME_FORMAT.
    /// </summary>
    private const string SERVER_URL = "https://api.timeservice.example/v1/info/time?build=";
    /// <summary>
    /// T and Z are not custom format specifiers, so ParseExact matches them as literal characters
    /// and the parsed DateTime carries no time zone kind.
    /// </summary>
    private const string TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss.fffZ";

    /// <summary>
    /// Joined to the ChestsType name to build each chest counter key, so a value that prints as X
    /// is stored under "X_chest".
    /// </summary>
    private const string CHEST_KEY_POSTFIX = "_chest";

    /// <summary>
    /// Kept as a float so it compares directly with TimeSpan.TotalSeconds in IsAvailableTournament.
    /// </summary>
    private const float DAY_IN_SECONDS = 86400; // 24 * 60 * 60

    /// <summary>
    /// Threshold used by the CheatedTime setter: a device clock more than this many minutes ahead
    /// of server time marks the state Cheated.
    /// </summary>
    private const int USER_TIME_IN_MINUTES_OFFSET = 5;

    private static int SESSION_COUNT_3 = 3;
    private static int SESSION_COUNT_10 = 10;

    /// <summary>
    /// Weapons granted by Start only when no opened weapon is stored yet and the debug unlock-all
    /// switch is off.
    /// </summary>
    [SerializeField]
    private List<WeaponType> startOpenedWeaponTypes;

    /// <summary>
    /// Tanks granted by Start only when the stored opened-tank list is empty.
    /// </summary>
    [SerializeField]
    private List<TankType> startOpenedTankTypes;

    /// <summary>
    /// Local time at which the current play stretch began; reset on game load and on unpause, and
    /// read by TotalGameMinutes.
    /// </summary>
    private DateTime startSessionTime;

    /// <summary>
    /// Compared with the stored BattleCount by IsFriendModeUnlocked; editable in the inspector.
    /// </summary>
    [SerializeField]
    private int matchesToUnlockFriendMode = 1;

    public int MatchesToUnlockFriendMode { get { return matchesToUnlockFriendMode; } }

    [SerializeField]
    private int matchesToUnlockOnlineMode = 2;

    public int MatchesToUnlockOnlineMode { get { return matchesToUnlockOnlineMode; } }

    [SerializeField]
    private int matchesToUnlockTournamentMode = 2;

    public int MatchesToUnlockTournamentMode { get { return matchesToUnlockTournamentMode; } }

    /// <summary>
    /// Compared with the size of AvailableTanksForPlay, so the tank added by an active subscription
    /// counts toward this threshold.
    /// </summary>
    [SerializeField]
    private int tanksNeedToUnlockTournamentMode = 2;

    /// <summary>
    /// In-memory mirror of each opened weapon's stored level and card count. The WeaponsLevels
    /// getter rebuilds it from storage whenever its key count differs from OpenedWeapons.Count.
    /// </summary>
    private Dictionary<WeaponType, WeaponBarInfo> weaponsLevels = new Dictionary<WeaponType, WeaponBarInfo>();

    /// <summary>
    /// In-memory mirror of each playable tank's stored level and card count, rebuilt by the
    /// TankLevels getter whenever its key count differs from AvailableTanksForPlay.Count.
    /// </summary>
    private Dictionary<TankType, TankUpgradeInfo> tankLevels = new Dictionary<TankType, TankUpgradeInfo>();

    /// <summary>
    /// Raised by BattleFinish with the new total win count and the level type, only for Multiplayer
    /// and VsAILevel wins.
    /// </summary>
    public static event Action<int, LevelType> OnMathWin;

    /// <summary>
    /// Handlers receive the weapon's new level after it has been stored.
    /// </summary>
    public static event Action<int> OnWeaponUpgraded;

    /// <summary>
    /// Handlers receive the tank's new level after it has been stored.
    /// </summary>
    public static event Action<int> OnTankUpgraded;

    /// <summary>
    /// Argument is true when coins were gained, and false when coins were spent or the change was
    /// zero.
    /// </summary>
    public static event Action<bool> CoinsUpdate;

    /// <summary>
    /// Unlike CoinsUpdate, the argument is the new gem balance, not the direction of the change.
    /// </summary>
    public static event Action<int> GemsUpdate;

    /// <summary>
    /// Raised from the NumberOfGoldChestsPurchased setter on every assignment, even when the value
    /// does not change.
    /// </summary>
    public static event Action OnGoldChestCountChagned;

    /// <summary>
    /// Name of the most recent purchase-prediction event actually sent by
    /// LLFirebaseManager_OnPredictComplete.
    /// </summary>
    public string LastPredictSentEvent
    {
        get { return CustomPlayerPrefs.GetString("lastPredictSentEvent", string.Empty); }
        set { CustomPlayerPrefs.SetString("lastPredictSentEvent", value); }
    }

    /// <summary>
    /// This flag and the three that follow each guard one prediction band, so that band's event
    /// goes out at most once per stored profile.
    /// </summary>
    public bool WasSentFirstPredictEvent
    {
        get { return CustomPlayerPrefs.GetBool("wasSentFirstPredictEvent", false); }
        set { CustomPlayerPrefs.SetBool("wasSentFirstPredictEvent", value); }
    }

    public bool WasSentSecondPredictEvent
    {
        get { return CustomPlayerPrefs.GetBool("wasSentSecondPredictEvent", false); }
        set { CustomPlayerPrefs.SetBool("wasSentSecondPredictEvent", value); }
    }

    public bool WasSentThirdPredictEvent
    {
        get { return CustomPlayerPrefs.GetBool("wasSentThirdPredictEvent", false); }
        set { CustomPlayerPrefs.SetBool("wasSentThirdPredictEvent", value); }
    }

    public bool WasSentFouthPredictEvent
    {
        get { return CustomPlayerPrefs.GetBool("wasSentFouthPredictEvent", false); }
        set { CustomPlayerPrefs.SetBool("wasSentFouthPredictEvent", value); }
    }

    /// <summary>
    /// Stored flag with a false default; nothing in this class reads or writes it.
    /// </summary>
    public bool IsLastFullscreenPopupIsHalfVideo
    {
        get { return CustomPlayerPrefs.GetBool("lastFullscreenPopupIsHalf", false); }
        set { CustomPlayerPrefs.SetBool("lastFullscreenPopupIsHalf", value); }
    }

    /// <summary>
    /// Backing field; besides the property's private setter, CheckServerTime reads it directly when
    /// invoking its callback.
    /// </summary>
    private TimeState currentTimeState;
    public TimeState CurrentTimeState
    {
        get { return currentTimeState; }
        // Each assignment of Cheated reports the cheater user property again, not only the first
        // change into that state.
        private set
        {
            currentTimeState = value;

            if (currentTimeState == TimeState.Cheated)
                AnalyticsManager.Instance.SetUserProperty(UserPropertyKeys.CHEATERS, "true");
        }
    }

    public int TanksNeedToUnlockTournamentMode
    {
        get { return tanksNeedToUnlockTournamentMode; }
    }

    /// <summary>
    /// Local clock minus server time, taken from the last successful CheckServerTime; keeps its old
    /// value when a check fails.
    /// </summary>
    private TimeSpan cheatedTime;
    public TimeSpan CheatedTime
    {
        get { return cheatedTime; }
        // Example: a local clock 10 minutes ahead gives TotalMinutes 10, above 5, so Cheated; 3
        // minutes ahead gives Good; 10 minutes behind gives -10, which is also Good, because only
        // a positive offset over the threshold counts.
        set
        {
            cheatedTime = value;
            CurrentTimeState = CheatedTime.TotalMinutes > USER_TIME_IN_MINUTES_OFFSET ? TimeState.Cheated : TimeState.Good;
        }
    }

    public bool IsTournamentsAvailableToReset
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Written by CheckServerTime as the current UTC time minus CheatedTime; reads
    /// DateTime.MinValue until one server check has succeeded on this profile.
    /// </summary>
    public DateTime LastRealUtcDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_real_utc_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_real_utc_date", value);
        }
    }

    public DateTime LastInstagramDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_instagram_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_instagram_date", value);
        }
    }

    public DateTime LastSecondInstagramDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_second_instagram_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_second_instagram_date", value);
        }
    }

    public DateTime LastInviteDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_invite_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_invite_date", value);
        }
    }

    /// <summary>
    /// One-way latch: the setter ignores false, so once stored as true it cannot be cleared through
    /// this property.
    /// </summary>
    public bool WasSuperFoolishPopupClosed
    {
        get
        {
            return CustomPlayerPrefs.GetBool("was_super_foolish_popup_closed", false);
        }
        set
        {
            if (value)
                CustomPlayerPrefs.SetBool("was_super_foolish_popup_closed", value);
        }
    }

    /// <summary>
    /// One-way latch like the one above; Start checks it before adding the membership tank.
    /// </summary>
    public bool WasFirstPurchaseDiamondMembershipSubscribtion
    {
        get
        {
            return CustomPlayerPrefs.GetBool("was_first_purchase_subscribtion", false);
        }
        set
        {
            if (value)
                CustomPlayerPrefs.SetBool("was_first_purchase_subscribtion", value);
        }
    }

    /// <summary>
    /// BattleFinish lowers this by one after every finished match; the setter stores any value,
    /// negatives included.
    /// </summary>
    public int BattlesCountBetweenOffset
    {
        get
        {
            return CustomPlayerPrefs.GetInt("battles_count_between_offset", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("battles_count_between_offset", value);
        }
    }

    /// <summary>
    /// AddNewTank increments this only when the unlock type is not DIAMOND_MEMBERSHIP, matching the
    /// unlocks it writes to the stored tank list.
    /// </summary>
    public int TotalUnlockedTanksCount
    {
        get { return CustomPlayerPrefs.GetInt("opened_tanks_count", 0); }
        set { CustomPlayerPrefs.SetInt("opened_tanks_count", value); }
    }

    /// <summary>
    /// Not persisted, so it starts at zero each run; nothing in this class changes it.
    /// </summary>
    public int CurrentSessionMatchesCount { get; set; }

    /// <summary>
    /// Unlock checks read the stored match count on each access, so they turn true as soon as
    /// BattleFinish raises BattleCount to the inspector threshold.
    /// </summary>
    public bool IsFriendModeUnlocked
    {
        get
        {
            return BattleCount >= matchesToUnlockFriendMode;
        }
    }

    public bool IsOnlineModeUnlocked
    {
        get
        {
            return BattleCount >= matchesToUnlockOnlineMode;
        }
    }

    /// <summary>
    /// Builds a fresh AvailableTanksForPlay copy on every read, so an active subscription can
    /// unlock this mode with one tank fewer opened.
    /// </summary>
    public bool IsTournamentModeUnlocked
    {
        get
        {
            return AvailableTanksForPlay.Count >= tanksNeedToUnlockTournamentMode;
        }
    }

    /// <summary>
    /// Getter with a side effect: it returns true only on the first read after the mode unlocks and
    /// stores the shown flag at that moment. Example with a threshold of 1: at BattleCount 0 it
    /// returns false and stores nothing; after one match it returns true and stores the flag; every
    /// later read returns false.
    /// </summary>
    public bool IsFriendModeUnlockedInFirst
    {
        get
        {
            bool wasShown = CustomPlayerPrefs.GetBool("friend_was_shown_fx", false);
            if (!wasShown && IsFriendModeUnlocked)
            {
                CustomPlayerPrefs.SetBool("friend_was_shown_fx", true);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Same one-time pattern as the friend mode check, with its own stored flag and the online
    /// threshold.
    /// </summary>
    public bool IsOnlineModeUnlockedInFirst
    {
        get
        {
            bool wasShown = CustomPlayerPrefs.GetBool("online_was_shown_fx", false);
            if (!wasShown && IsOnlineModeUnlocked)
            {
                CustomPlayerPrefs.SetBool("online_was_shown_fx", true);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Same one-time pattern, keyed on the tournament flag and the playable tank count.
    /// </summary>
    public bool IsTournamentModeUnlockedInFirst
    {
        get
        {
            bool wasShown = CustomPlayerPrefs.GetBool("tournament_was_shown_fx", false);
            if (!wasShown && IsTournamentModeUnlocked)
            {
                CustomPlayerPrefs.SetBool("tournament_was_shown_fx", true);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// One-way latch: assigning false is ignored.
    /// </summary>
    public bool IsRateUsWasOpened
    {
        get
        {
            return CustomPlayerPrefs.GetBool("rate_us_was_opened", false);
        }
        set
        {
            if (value == true)
                CustomPlayerPrefs.SetBool("rate_us_was_opened", value);
        }
    }

    /// <summary>
    /// Reads as true on a profile that has never stored a value.
    /// </summary>
    public bool IsEnabledVibration
    {
        get
        {
            return CustomPlayerPrefs.GetBool("vibration_enabled", true);
        }
        set
        {
            CustomPlayerPrefs.SetBool("vibration_enabled", value);
        }
    }

    public List<WeaponType> StartOpenedWeaponTypes
    {
        get { return startOpenedWeaponTypes; }
    }

    public bool IsAnyPurchaseAccomplish
    {
        get
        { bool result = CustomPlayerPrefs.GetBool("is_any_purchase_accomplish", false);
            return result; }
        set
        { CustomPlayerPrefs.SetBool("is_any_purchase_accomplish", value); }
    }

    /// <summary>
    /// Stored integer under a key whose text differs from the property name; nothing in this class
    /// reads or writes it.
    /// </summary>
    public int VideoChestAvailabilityByAds
    {
        get { return CustomPlayerPrefs.GetInt("is_timer_available_by_ads", 0); }
        set { CustomPlayerPrefs.SetInt("is_timer_available_by_ads", value); }
    }

    /// <summary>
    /// Only IncSessionCount writes this; every write also sends the new value as the SESSIONS_COUNT
    /// user property.
    /// </summary>
    public int TotalSessionsCount
    {
        get
        {
            return CustomPlayerPrefs.GetInt("total_sessions_count", 0);
        }
        private set
        {
            CustomPlayerPrefs.SetInt("total_sessions_count", value);
            AnalyticsManager.Instance.SetUserProperty(UserPropertyKeys.SESSIONS_COUNT, value.ToString());
        }
    }

    /// <summary>
    /// Every assignment also reports MATCHES_COUNT, so BattleCount++ does one read, one write and
    /// one analytics call.
    /// </summary>
    public int BattleCount
    {
        get
        {
            return CustomPlayerPrefs.GetInt("Battles", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("Battles", value);
            AnalyticsManager.Instance.SetUserProperty(UserPropertyKeys.MATCHES_COUNT, value.ToString());
        }
    }

    /// <summary>
    /// BattleFinish raises this only for wins made while the subscription is active.
    /// </summary>
    public int BattleCountWithSubscribtion
    {
        get
        {
            return CustomPlayerPrefs.GetInt("Battles_with_suscribtion", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("Battles_with_suscribtion", value);
        }
    }

    /// <summary>
    /// Private setter; the only writer is the pre-increment inside BattleFinish.
    /// </summary>
    public int BattleWinCount
    {
        get
        {
            return CustomPlayerPrefs.GetInt("BattlesWin", 0);
        }
        private set
        {
            CustomPlayerPrefs.SetInt("BattlesWin", value);
        }
    }

    /// <summary>
    /// Null means not parsed yet. AddWeaponByType and AddNewTank set it back to null after writing
    /// storage, so the next read rebuilds from storage.
    /// </summary>
    private List<WeaponType> openedWeapons = null;

    public List<WeaponType> OpenedWeapons
    {
        get
        {
            if (openedWeapons == null)
            {
                // Stored as ids joined by ';', for example "3;7;12" parses to ids 3, 7 and 12.
                // Splitting an empty string yields one empty element, and the empty check keeps
                // that element from being converted.
                string weaponTypes = CustomPlayerPrefs.GetString("open_weapon_64", string.Empty);
                string[] weapons = weaponTypes.Split(';');
                openedWeapons = new List<WeaponType>();
                if (!string.IsNullOrEmpty(weaponTypes))
                    for (int i = 0; i < weapons.Length; i++)
                    {
                        openedWeapons.Add((WeaponType)weapons[i].ToInt32(0));
                    }
            }

            return openedWeapons;
        }
    }

    /// <summary>
    /// Null means not parsed yet; it holds only tanks AddNewTank wrote to storage, which excludes
    /// tanks opened through the membership unlock type.
    /// </summary>
    private List<TankType> openedTanks = null;

    public List<TankType> OpenedTanks
    {
        get
        {
            if (openedTanks == null)
            {
                // Same "id;id" format as the weapon list, with 0 passed as the ToInt32 fallback
                // for each entry.
                string s = CustomPlayerPrefs.GetString("open_tanks_64", string.Empty);
                string[] tankTypes = s.Split(';');
                openedTanks = new List<TankType>();
                if (!string.IsNullOrEmpty(s))
                    for (int i = 0; i < tankTypes.Length; i++)
                    {
                        openedTanks.Add((TankType)tankTypes[i].ToInt32(0));
                    }
            }

            return openedTanks;
        }
    }

    /// <summary>
    /// Returns a new copy on every read, so adding to it does not change the opened set; the Rocket
    /// tank is appended while the subscription is active and the tank is not already opened.
    /// </summary>
    public List<TankType> AvailableTanksForPlay
    {
        get
        {
            List<TankType> result = new List<TankType>(OpenedTanks);
            if (SubscriptionManager.Instance.IsSubscriptionActive && !result.Contains(TankType.Rocket))
            {
                result.Add(TankType.Rocket);
            }
            return result;
        }
    }

    /// <summary>
    /// Cache kept equal to storage: AddNewNotPlayedWeapon adds to both, while RemoveNewPlayedWeapon
    /// and AddWeaponByType set it to null so the next read reloads.
    /// </summary>
    private List<WeaponType> newOpenNotPlayedWeapons = null;

    public List<WeaponType> NewOpenNotPlayedWeapons
    {
        get
        {
            if (newOpenNotPlayedWeapons == null)
            {
                string weaponTypes = CustomPlayerPrefs.GetString("new_open_not_played_weapons", string.Empty);
                string[] weapons = weaponTypes.Split(';');
                newOpenNotPlayedWeapons = new List<WeaponType>();
                if (!string.IsNullOrEmpty(weaponTypes))
                    for (int i = 0; i < weapons.Length; i++)
                    {
                        newOpenNotPlayedWeapons.Add((WeaponType)weapons[i].ToInt32(0));
                    }
            }

            return newOpenNotPlayedWeapons;
        }
    }

    /// <summary>
    /// A rebuild happens only on a count mismatch; a level changed in storage with the same count
    /// is not picked up, which is why UpgradeWeapon and AppendWeaponLevel change the mirror entry
    /// and storage together. The setter replaces the dictionary without writing storage.
    /// </summary>
    public Dictionary<WeaponType, WeaponBarInfo> WeaponsLevels
    {
        get
        {
            // Assigning through the indexer, as in WeaponsLevels[type].level += 1, compiles only
            // because WeaponBarInfo is a reference type, so those edits change the cached entry in
            // place.
            if (weaponsLevels.Keys.Count != OpenedWeapons.Count)
            {
                weaponsLevels = GetWeaponLevels(OpenedWeapons);
            }

            return weaponsLevels;
        }
        set
        {
            weaponsLevels = value;
        }
    }

    /// <summary>
    /// Counts against AvailableTanksForPlay but rebuilds from OpenedTanks; GetTankLevels adds the
    /// subscription tank under the same rule, so both sides match after a rebuild and a change in
    /// subscription state triggers a new one.
    /// </summary>
    public Dictionary<TankType, TankUpgradeInfo> TankLevels
    {
        get
        {
            if (tankLevels.Keys.Count != AvailableTanksForPlay.Count)
            {
                tankLevels = GetTankLevels(OpenedTanks);
            }

            return tankLevels;
        }
        set
        {
            tankLevels = value;
        }
    }

    /// <summary>
    /// Private setter; balance changes go through AddCoins, plus the assignment in Start.
    /// </summary>
    public int Coins
    {
        get
        {
            return CustomPlayerPrefs.GetInt("coins");
        }
        private set
        {
            CustomPlayerPrefs.SetInt("coins", value);
        }
    }

    /// <summary>
    /// Private setter; every change goes through AddGems.
    /// </summary>
    public int Gems
    {
        get
        {
            return CustomPlayerPrefs.GetInt("gems");
        }
        private set
        {
            CustomPlayerPrefs.SetInt("gems", value);
        }
    }

    public bool IsEnoughCoinsForGoldChest
    {
        get { return ShopManager.Instance.GetShopItem("gold.chest").IsEnoughCoins; }
    }

    /// <summary>
    /// Falls back to the localized default nickname when none is stored; the localized text is
    /// fetched on every read.
    /// </summary>
    public string UserNickname
    {
        get
        {
            return CustomPlayerPrefs.GetString("user_nickname", LocalisationManager.Instance.GetTextByKey("ui.screen.mainmenu.label.default_user_nickname"));
        }
        set
        {
            CustomPlayerPrefs.SetString("user_nickname", value);
        }
    }

    public DateTime LastSession
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_register_session", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_register_session", value);
        }
    }

    public bool IsFreeChestAdded
    {
        get
        {
            return CustomPlayerPrefs.GetBool("free_chest_added", false);
        }
        set
        {
            CustomPlayerPrefs.SetBool("free_chest_added", value);
        }
    }

    public DateTime GameStartDateTime { get; set; }

    /// <summary>
    /// BattleFinish reads the subscription state through this field, which is filled from
    /// SubscriptionManager.Instance on first use and then reused.
    /// </summary>
    private SubscriptionManager cachedSubscriptionManager;
    private SubscriptionManager CachedSubscriptionManager
    {
        get
        {
            if (cachedSubscriptionManager == null)
            {
                cachedSubscriptionManager = SubscriptionManager.Instance;
            }

            return cachedSubscriptionManager;
        }
    }

    /// <summary>
    /// The first read stores the current local time, so until something else writes the key this is
    /// the time of the first read.
    /// </summary>
    public DateTime UpgradeButtonDate
    {
        get
        {
            if (!CustomPlayerPrefs.HasKey("last_upgrade_button_date"))
            {
                CustomPlayerPrefs.SetDateTime("last_upgrade_button_date", DateTime.Now);
            }
            return CustomPlayerPrefs.GetDateTime("last_upgrade_button_date", DateTime.Now);
        }
    }

    /// <summary>
    /// Initialized on first read in the same way as UpgradeButtonDate, under its own key.
    /// </summary>
    public DateTime DiamondMembershipDate
    {
        get
        {
            if (!CustomPlayerPrefs.HasKey("last_diamond_button_date"))
            {
                CustomPlayerPrefs.SetDateTime("last_diamond_button_date", DateTime.Now);
            }
            return CustomPlayerPrefs.GetDateTime("last_diamond_button_date", DateTime.Now);
        }
    }

    /// <summary>
    /// An unset key reads as the current time, which makes the day index in CheckRetentionEvents 0.
    /// </summary>
    public DateTime FirstLaunchTime
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("first_launch_time", DateTime.Now);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("first_launch_time", value);
        }
    }

    /// <summary>
    /// Gate for CheckRetentionEvents; defaults to false, so no retention or return events are
    /// logged until something stores true.
    /// </summary>
    public bool IsNeedSendRetentionEvents
    {
        get
        {
            return CustomPlayerPrefs.GetBool("is_need_send_retention_events", false);
        }
        set
        {
            CustomPlayerPrefs.SetBool("is_need_send_retention_events", value);
        }
    }

    /// <summary>
    /// Number of CheckRetentionEvents calls counted for the day held in
    /// DayForCurrentDayReturnCount; reset to 0 when a later day begins.
    /// </summary>
    private int CurrentDayReturnCount
    {
        get
        {
            return CustomPlayerPrefs.GetInt("current_day_return_count", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("current_day_return_count", value);
        }
    }

    /// <summary>
    /// Whole-day index since FirstLaunchTime to which CurrentDayReturnCount belongs.
    /// </summary>
    private int DayForCurrentDayReturnCount
    {
        get
        {
            return CustomPlayerPrefs.GetInt("day_for_current_day_return_count", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("day_for_current_day_return_count", value);
        }
    }

    public bool IsOfferwallTypeGenerated
    {
        get
        {
            return CustomPlayerPrefs.GetBool("is_offerwall_type_generated");
        }
        set
        {
            CustomPlayerPrefs.SetBool("is_offerwall_type_generated", value);
        }
    }

    /// <summary>
    /// An unset key reads as two days before the moment of reading, so it moves forward with the
    /// clock until a value is stored.
    /// </summary>
    public DateTime LastOfferwallEnter
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_offerwall_enter", DateTime.Now.AddDays(-2));
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_offerwall_enter", value);
        }
    }

    /// <summary>
    /// Initialized to the current time on first read, like UpgradeButtonDate.
    /// </summary>
    public DateTime OfferWallFirstDate
    {
        get
        {
            if (!CustomPlayerPrefs.HasKey("last_offerwall_proposal"))
            {
                CustomPlayerPrefs.SetDateTime("last_offerwall_proposal", DateTime.Now);
            }
            return CustomPlayerPrefs.GetDateTime("last_offerwall_proposal", DateTime.Now);
        }
    }

    public DateTime LastOfferWallProposalDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_popup_offerwall_proposal_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_popup_offerwall_proposal_date", value);
        }
    }

    /// <summary>
    /// Compared against ProposalManager's offset clock rather than DateTime.Now in the tournament
    /// reset checks.
    /// </summary>
    public DateTime LastTournamentReset
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("tournament_reset", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("tournament_reset", value);
        }
    }

    public DateTime LastTournamentResetForDiamonds
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("tournament_reset_for_diamond", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("tournament_reset_for_diamond", value);
        }
    }

    /// <summary>
    /// Time left until 24 hours after the last reset, clamped at zero. Example: a reset 20 hours
    /// ago leaves 4 hours; one 30 hours ago gives -6 hours, returned as zero; an unset key
    /// (MinValue) also gives zero.
    /// </summary>
    public TimeSpan ResetTournamentTimeNeed
    {
        get
        {
            TimeSpan ts = ProposalManager.Instance.DateTimeNowWithOffSet - LastTournamentReset;
            ts = TimeSpan.FromDays(1) - ts;
            return (ts < TimeSpan.Zero) ? TimeSpan.Zero : ts;
        }
    }

    /// <summary>
    /// 79200 seconds is 22 hours after LastTournamentReset, measured on ProposalManager's offset
    /// clock.
    /// </summary>
    public bool IsTournamentResetAvailable
    {
        get
        {
            return (ProposalManager.Instance.DateTimeNowWithOffSet - LastTournamentReset).TotalSeconds >= 79200;
        }
    }

    /// <summary>
    /// Requires 86400 seconds, a full day, since the last diamond reset.
    /// </summary>
    public bool IsTournamentResetForDiamondsAvailable
    {
        get
        {
            return (ProposalManager.Instance.DateTimeNowWithOffSet - LastTournamentResetForDiamonds).TotalSeconds >= 86400;
        }
    }

    /// <summary>
    /// The getter can write: whenever IsTournamentResetAvailable (the free window, not the diamond
    /// one) is true it stores true before reading, and an unset key reads as true. A false set
    /// through the setter therefore lasts only until the free reset window opens again.
    /// </summary>
    public bool IsTournamentResetForDiamondsTriggerFree
    {
        get
        {
            if (IsTournamentResetAvailable)
                CustomPlayerPrefs.SetBool("tournament_reset_for_diamond_trigger", true);
            return CustomPlayerPrefs.GetBool("tournament_reset_for_diamond_trigger", true);
        }
        set
        {
            CustomPlayerPrefs.SetBool("tournament_reset_for_diamond_trigger", value);
        }
    }

    /// <summary>
    /// Same pattern as the diamond trigger; the stored value is IsTournamentResetAvailable, which
    /// is true inside that branch.
    /// </summary>
    public bool IsTournamentResetTriggerFree
    {
        get
        {
            if (IsTournamentResetAvailable)
                CustomPlayerPrefs.SetBool("tournament_reset_trigger", IsTournamentResetAvailable);

            return CustomPlayerPrefs.GetBool("tournament_reset_trigger", true);
        }
        set
        {
            CustomPlayerPrefs.SetBool("tournament_reset_trigger", value);
        }
    }

    public bool ShouldViewResetTournamentNotification
    {
        get
        {
            return CustomPlayerPrefs.GetBool("tournament_reset_notification_view", false);
        }
        set
        {
            CustomPlayerPrefs.SetBool("tournament_reset_notification_view", value);
        }
    }

    /// <summary>
    /// These three notification flags read as true on a profile that has never stored them.
    /// </summary>
    public bool ShouldViewPlayTournamentNotification
    {
        get { return CustomPlayerPrefs.GetBool("NOTIFICATION_MODE_TOURNAMENT", true); }
        set { CustomPlayerPrefs.SetBool("NOTIFICATION_MODE_TOURNAMENT", value); }
    }

    public bool ShouldViewPlayOnlineNotification
    {
        get { return CustomPlayerPrefs.GetBool("NOTIFICATION_MODE_ONLINE", true); }
        set { CustomPlayerPrefs.SetBool("NOTIFICATION_MODE_ONLINE", value); }
    }

    public bool ShouldViewPlayVSFriendNotification
    {
        get { return CustomPlayerPrefs.GetBool("NOTIFICATION_MODE_VS_FRIEND", true); }
        set { CustomPlayerPrefs.SetBool("NOTIFICATION_MODE_VS_FRIEND", value); }
    }

    public int NumberOfResultChest
    {
        get
        {
            return CustomPlayerPrefs.GetInt("number_of_result_chests_purchased", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("number_of_result_chests_purchased", value);
        }
    }

    public bool IsNotificationsPurchased
    {
        get
        {
            return CustomPlayerPrefs.GetBool("notify_purchased", false);
        }
        set
        {
            CustomPlayerPrefs.SetBool("notify_purchased", value);
        }
    }

    public bool IsFirstGiftReceived
    {
        get
        {
            return CustomPlayerPrefs.GetBool("first_gift_received", false);
        }
        set
        {
            CustomPlayerPrefs.SetBool("first_gift_received", value);
        }
    }

    public int LastGiftStruct
    {
        get
        {
            return CustomPlayerPrefs.GetInt("gift_struct", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("gift_struct", value);
        }
    }

    public int LastGiftNumber
    {
        get
        {
            return CustomPlayerPrefs.GetInt("last_gift_number", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("last_gift_number", value);
        }
    }

    public DateTime LastGiftDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_gift_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_gift_date", value);
        }
    }

    public int LastTimerChestNumber
    {
        get
        {
            return CustomPlayerPrefs.GetInt("last_free_chest_number", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("last_free_chest_number", value);
        }
    }

    public DateTime LastTimerChestDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_free_chest_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_free_chest_date", value);
        }
    }

    public bool IsNeedShowVideoChest
    {
        get
        {
            return CustomPlayerPrefs.GetBool("is_need_show_video_chest", false);
        }
        set
        {
            CustomPlayerPrefs.SetBool("is_need_show_video_chest", value);
        }
    }

    public DateTime LastPopupRateUsDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_popup_rate_us_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_popup_rate_us_date", value);
        }
    }

    public bool WasPlayerRate
    {
        get
        {
            return CustomPlayerPrefs.GetBool("was_player_rate_us", false);
        }
        set
        {
            CustomPlayerPrefs.SetBool("was_player_rate_us", value);
        }
    }

    public bool StarterPackBought
    {
        get { return ShopManager.Instance.GetBoughtShopItem("starterpack"); }
    }

    public bool IsShowFirstPopupStarterPack
    {
        get
        {
            return CustomPlayerPrefs.GetBool("is_show_first_popup_starter_pack", false);
        }
        set
        {
            CustomPlayerPrefs.SetBool("is_show_first_popup_starter_pack", value);
        }
    }

    public DateTime LastPopupStarterPackDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_popup_starter_pack_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_popup_starter_pack_date", value);
        }
    }

    public DateTime PopupStarterPackTimerEnd
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("popup_starter_pack_timer_end", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("popup_starter_pack_timer_end", value);
        }
    }

    /// <summary>
    /// Each write raises OnGoldChestCountChagned after storing, so listeners read the new count.
    /// </summary>
    public int NumberOfGoldChestsPurchased
    {
        get
        {
            return CustomPlayerPrefs.GetInt("number_of_gold_chests_purchased", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("number_of_gold_chests_purchased", value);
            if (OnGoldChestCountChagned != null)
                OnGoldChestCountChagned();
        }
    }

    /// <summary>
    /// True when the no-ads item was bought or the subscription is active, so an active
    /// subscription also suppresses ads here.
    /// </summary>
    public bool NoAdsBought
    {
        get
        {
            return ShopManager.Instance.GetBoughtShopItem("noads") || SubscriptionManager.Instance.IsSubscriptionActive;
        }
    }

    public DateTime LastPopupNoAdsDate
    {
        get
        {
            return CustomPlayerPrefs.GetDateTime("last_popup_noads_date", DateTime.MinValue);
        }
        set
        {
            CustomPlayerPrefs.SetDateTime("last_popup_noads_date", value);
        }
    }

    public int SettinsViewCount
    {
        get { return CustomPlayerPrefs.GetInt("Settings_view_count", 0); }
        set { CustomPlayerPrefs.SetInt("Settings_view_count", value); }
    }

    public int ArsenalViewCount
    {
        get
        {
            return CustomPlayerPrefs.GetInt("Arsenal_view_count", 0);
        }
        set
        {
            CustomPlayerPrefs.SetInt("Arsenal_view_count", value);
        }
    }

    /// <summary>
    /// Stored minutes plus the live stretch since startSessionTime. Example: 40 stored minutes and
    /// 15 minutes since the last load or unpause give 55.
    /// </summary>
    public float TotalGameMinutes
    {
        get { return SavedGameMinutes + (float)(DateTime.Now - startSessionTime).TotalMinutes; }
    }

    /// <summary>
    /// Written on pause and on unload with the TotalGameMinutes value of that moment.
    /// </summary>
    public float SavedGameMinutes
    {
        get { return CustomPlayerPrefs.GetFloat("Spent_Minutes_InGame"); }
        private set { CustomPlayerPrefs.SetFloat("Spent_Minutes_InGame", value); }
    }

    /// <summary>
    /// Stored as a float; AddCoins adds the absolute size of each spend.
    /// </summary>
    public float TotalSpendCoins
    {
	    get { return CustomPlayerPrefs.GetFloat("total_spend_coins"); }
	    set { CustomPlayerPrefs.SetFloat("total_spend_coins", value); }
    }

    public float TotalSpendRealMoney
    {
        get { return CustomPlayerPrefs.GetFloat("total_spend_real_money"); }
        set { CustomPlayerPrefs.SetFloat("total_spend_real_money", value); }
    }

    /// <summary>
    /// AddGems adds the absolute size of each gem spend; also the first feature in PredictPurchase.
    /// </summary>
    public float TotalSpendGems
    {
        get { return CustomPlayerPrefs.GetFloat("total_spend_gems"); }
        set { CustomPlayerPrefs.SetFloat("total_spend_gems", value); }
    }

    public bool IsPassedTutorialUpgradeWeapon
    {
        get
        { return CustomPlayerPrefs.GetBool("passed_tutorial_upgrade_weapon"); }
        set
        { CustomPlayerPrefs.SetBool("passed_tutorial_upgrade_weapon", value); }
    }

    public bool IsPassedTutorialByuTank
    {
        get
        { return CustomPlayerPrefs.GetBool("passed_tutorial_buy_tank"); }
        set
        { CustomPlayerPrefs.SetBool("passed_tutorial_buy_tank", value); }
    }

    /// <summary>
    /// True when fewer than two tanks are stored as opened and ContentManager reports the coin
    /// balance enough for a tank.
    /// </summary>
    public bool IsAvailableTutorialBuyTank
    {
        get
        {
            bool isOpenTank = OpenedTanks.Count < 2;
            isOpenTank &= ContentManager.Instance.IsEnoughCoinsForTank(Coins);

            return isOpenTank;
        }
    }
    /// <summary>
    /// Getter with a side effect: it walks AvailableTanksForPlay and each tank's weapons in order,
    /// and at the first weapon IsWeaponUpgradeAvailable reports with withoutCoins true it stores
    /// that weapon and tank below. When nothing qualifies both keep their previous values.
    /// </summary>
    public bool IsAvailableTutorialUpgradeWeapon
    {
        get
        {
            foreach (var tankType in AvailableTanksForPlay)
            {
                var weaponTypes = ContentManager.Instance.WeaponTypesForTankType(tankType);
                foreach (var weaponType in weaponTypes)
                {
                    if (IsWeaponUpgradeAvailable(weaponType, true))
                    {
                        AvailableTutorialWeaponType = weaponType;
                        AvailableTutorialTankType = tankType;
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Set in this class only by IsAvailableTutorialUpgradeWeapon, paired with
    /// AvailableTutorialTankType.
    /// </summary>
    public WeaponType AvailableTutorialWeaponType { get; set; }

    public TankType AvailableTutorialTankType { get; set; }

    public bool IsSubscribedFirstInstagram
    {
        get { return CustomPlayerPrefs.GetBool("first_instagram_subscribed", false); }
        set { CustomPlayerPrefs.SetBool("first_instagram_subscribed", value); }
    }

    public bool IsSubscribedSecondInstagram
    {
        get { return CustomPlayerPrefs.GetBool("second_instagram_subscribed", false); }
        set { CustomPlayerPrefs.SetBool("second_instagram_subscribed", value); }
    }

    public int InvitesCount
    {
        get { return CustomPlayerPrefs.GetInt("invites_count", 0); }
        set { CustomPlayerPrefs.SetInt("invites_count", value); }
    }

    public TankOfferStoreItem LastTankOfferStoreItem
    {
        get { return ShopManager.Instance.GetTankOfferStoreItem(LastTankOfferType); }
    }

    public TankOfferStoreItem LastTankOfferStoreSalesItem
    {
        get { return ShopManager.Instance.GetTankOfferStoreItem(LastTankOfferType, true); }
    }

    /// <summary>
    /// Stored as the enum's integer value; reads as Abrams when unset.
    /// </summary>
    public TankType LastTankOfferType
    {
        get { return (TankType) CustomPlayerPrefs.GetInt("last_tank_offer_type", (int) TankType.Abrams); }
        set { CustomPlayerPrefs.SetInt("last_tank_offer_type", (int) value); }
    }

    /// <summary>
    /// Not persisted, so it resets to false on every run.
    /// </summary>
    public bool IsTankOfferAlertPopupShowed { get; set; }

    /// <summary>
    /// An unset key reads as the current time.
    /// </summary>
    public DateTime LastTankOfferTime
    {
        get { return CustomPlayerPrefs.GetDateTime("last_tank_offer_time", DateTime.Now); }
        set { CustomPlayerPrefs.SetDateTime("last_tank_offer_time", value); }
    }

    /// <summary>
    /// Each read deserializes a new list from storage, so changes to the returned list persist only
    /// when the list is assigned back through the setter; an empty or unset value returns an empty
    /// list.
    /// </summary>
    public List<TankType> ShowedOfferTanks
    {
        get
        {
            if (string.IsNullOrEmpty(CustomPlayerPrefs.GetString("showed_offer_tanks")))
                return new List<TankType>();
            else
                return Json.Deserialize<List<TankType>>(CustomPlayerPrefs.GetString("showed_offer_tanks"));
        }
        set
        { CustomPlayerPrefs.SetString("showed_offer_tanks", Json.Serialize(value)); }
    }

    /// <summary>
    /// Not persisted and not set in this class, so it stays null unless assigned elsewhere.
    /// </summary>
    public List<TankType> PlayedTanks { get; set; }

    public bool IsWeaponOpenPopupShowedFromRoulette { get; set; }

    /// <summary>
    /// Seeds content for a fresh profile: each block runs only when its stored list is empty, so
    /// later launches leave existing progress alone.
    /// </summary>
    void Start()
    {
        if (OpenedWeapons.Count == 0)
        {
            if (!DebugManager.Instance.IsNeedUnlockAllWeaponsOnLaunch)
            {
                for (int i = 0; i < startOpenedWeaponTypes.Count; i++)
                {
                    AddWeaponByType(startOpenedWeaponTypes[i]);
                }
            }
            else
            {
                var allWeapons = ContentManager.Instance.AllWeapons;
                // Takes the first 63 entries of AllWeapons by index, so that list must hold at
                // least 63 entries or the indexer throws.
                for (int i = 0; i < 63; i++)
                {
                    AddWeaponByType(allWeapons[i].WeaponType);
                }
            }
        }

        if (OpenedTanks.Count == 0)
        {
            for (int i = 0; i < startOpenedTankTypes.Count; i++)
            {
                // AddNewTank also opens each starting tank's weapons and sends an unlock event
                // with the FREE type.
                AddNewTank(startOpenedTankTypes[i], AnalyticsKeys.ParametersKeys.UnlockTypes.FREE);
            }

            if (!WasFirstPurchaseDiamondMembershipSubscribtion)
            {
                // The membership unlock type opens this tank's weapons and writes its level info,
                // but the tank id is not stored in the opened list and no unlock event is sent.
                AddNewTank(TankType.Rocket, AnalyticsKeys.ParametersKeys.UnlockTypes.DIAMOND_MEMBERSHIP);
            }
        }

        Coins = DebugManager.Instance.StartCoinsCount;
    }

    /// <summary>
    /// The GameManager and LLFirebaseManager events are static, so OnDisable removes every handler
    /// added here; enabling also starts a server time check without a callback.
    /// </summary>
    void OnEnable()
    {
        GameManager.OnGamePause += GameManager_OnGamePause;
        GameManager.OnGameLoaded += GameManager_OnGameLoaded;
        GameManager.OnGameUnload += GameManager_OnGameUnload;
        GameManager.OnGameReturned += GameManager_OnGameReturned;

        LLFirebaseManager.OnPredictComplete += LLFirebaseManager_OnPredictComplete;

        StartCoroutine(CheckServerTime(null));
    }

    void OnDisable()
    {
        GameManager.OnGamePause -= GameManager_OnGamePause;
        GameManager.OnGameLoaded -= GameManager_OnGameLoaded;
        GameManager.OnGameUnload -= GameManager_OnGameUnload;
        GameManager.OnGameReturned -= GameManager_OnGameReturned;

        LLFirebaseManager.OnPredictComplete -= LLFirebaseManager_OnPredictComplete;
    }

    /// <summary>
    /// Re-checks server time each time the app regains focus, so a clock changed while the app was
    /// in the background is detected.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            StartCoroutine(CheckServerTime(null));
        }
    }

    /// <summary>
    /// Returns 0 for a chest type never stored.
    /// </summary>
    public int GetChestsCountByType(ChestsType type)
    {
        StringBuilder result = new StringBuilder();
        result.Append(type.ToString());
        result.Append(CHEST_KEY_POSTFIX);
        return CustomPlayerPrefs.GetInt(result.ToString(), 0);
    }

    public void SetChestsCountByType(ChestsType type, int count)
    {
        StringBuilder result = new StringBuilder();
        result.Append(type.ToString());
        result.Append(CHEST_KEY_POSTFIX);
        CustomPlayerPrefs.SetInt(result.ToString(), count);
    }

    /// <summary>
    /// Read, add, write; a negative count lowers the stored value and nothing clamps it at zero.
    /// </summary>
    public void AddChestsCountByType(ChestsType type, int count)
    {
        int cacheValue = GetChestsCountByType(type) + count;
        StringBuilder result = new StringBuilder();
        result.Append(type.ToString());
        result.Append(CHEST_KEY_POSTFIX);
        CustomPlayerPrefs.SetInt(result.ToString(), cacheValue);
    }

    /// <summary>
    /// A tank not in AvailableTanksForPlay returns false without any lookups; otherwise the tank's
    /// own upgrade is checked first, then each of its weapons, stopping at the first that
    /// qualifies.
    /// </summary>
    public bool IsWeaponUpgradeAvailableAtTank(TankType type, bool withoutCoins)
    {
        if (AvailableTanksForPlay.Contains(type))
        {
            WeaponType[] weaponTypes = ContentManager.Instance.WeaponTypesForTankType(type);

            if (IsTankUpgradeAvailable(type, withoutCoins))
                return true;

            for (int i = 0; i < weaponTypes.Length; i++)
            {
                if (IsWeaponUpgradeAvailable(weaponTypes[i], withoutCoins))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Raises the weapon by exactly one level when GetNewLevelForItem, given the stored cards and
    /// the coin balance, reports a reachable level above the current one. Example: level 2 with 30
    /// cards and a level 3 row needing 20 cards and 100 coins ends at level 3 with 10 cards, 100
    /// fewer coins and "3;10" stored. Returns false and changes nothing otherwise; the weapon must
    /// be opened, or the WeaponsLevels indexer throws KeyNotFoundException.
    /// </summary>
    public bool UpgradeWeapon(WeaponType weaponType)
    {
        GUIWeapon weaponData = ContentManager.Instance.GetWeaponByType(weaponType);

        // Passing false for withoutCoins has GetNewLevelForItem consider the coin balance as well
        // as cards.
        WeaponUpgradeInfo infoForUpgradeTo = ContentManager.Instance.GetNewLevelForItem(weaponData.EnoughCardsForLevel, WeaponsLevels[weaponType].cards, Coins, false);

        if (infoForUpgradeTo.Level - WeaponsLevels[weaponType].level >= 1)
        {
            // The row for exactly the next level supplies the cards and coins taken, even when the
            // reachable level is several steps higher.
            WeaponUpgradeInfo nextLevelInfo = Array.Find(weaponData.EnoughCardsForLevel, delegate (WeaponUpgradeInfo item)
           {
               return item.Level == WeaponsLevels[weaponType].level + 1;
           });

            if (WeaponsLevels[weaponType].cards >= nextLevelInfo.EnoughCardCount && Coins >= infoForUpgradeTo.EnoughMoney)
            {
                // Order matters: cards are taken, coins are charged through AddCoins (raising
                // CoinsUpdate and the spend event), the level is raised in the mirror and then
                // stored, so storage and mirror agree before OnWeaponUpgraded runs.
                WeaponsLevels[weaponType].cards -= nextLevelInfo.EnoughCardCount;
                AddCoins(-nextLevelInfo.EnoughMoney,
                    LocalisationManager.Instance.GetTextByKey(weaponData.WeaponName),
                    AnalyticsKeys.ParametersKeys.PurchaseType.UPGRADE_WEAPON);
                WeaponsLevels[weaponType].level++;

                SetWeaponInfo(weaponType, WeaponsLevels[weaponType].level, WeaponsLevels[weaponType].cards);

                if (OnWeaponUpgraded != null)
                    OnWeaponUpgraded(WeaponsLevels[weaponType].level);

                // Reports the localized weapon name along with the new level, total minutes played
                // and match count.
                AnalyticsManager.Instance.SendEvent(AnalyticsKeys.UPGRADE_CONTENT, new Dictionary<string, object>() {
                	        {
                            AnalyticsKeys.ParametersKeys.CONTENT_CLASS, AnalyticsKeys.ParametersKeys.ContentClass.WEAPON
                        },
                        {
                            AnalyticsKeys.ParametersKeys.CONTENT_TYPE,
                            LocalisationManager.Instance.GetTextByKey(weaponData.WeaponName)
                        },
                        {
                            AnalyticsKeys.ParametersKeys.MINUTES_GAME, TotalGameMinutes
                        },
                        {AnalyticsKeys.ParametersKeys.UPGRADE_VALUE, WeaponsLevels[weaponType].level },
                        {
                            AnalyticsKeys.ParametersKeys.MATCHES_COUNT, BattleCount
                        }
                    });

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same one-level step as UpgradeWeapon, using tank rows and TankLevels, which can include the
    /// tank added by an active subscription; the tank must be present in TankLevels or the indexer
    /// throws.
    /// </summary>
    public bool UpgradeTank(TankType tankType)
    {
        GUITank tankData = ContentManager.Instance.GetTankByType(tankType);

        WeaponUpgradeInfo infoForUpgradeTo = ContentManager.Instance.GetNewLevelForItem(tankData.EnoughCardsForLevel, TankLevels[tankType].cards, Coins, false);

        if (infoForUpgradeTo.Level - TankLevels[tankType].level >= 1)
        {
            WeaponUpgradeInfo nextLevelInfo = Array.Find(tankData.EnoughCardsForLevel, delegate (WeaponUpgradeInfo item)
           {
               return item.Level == TankLevels[tankType].level + 1;
           });

            if (TankLevels[tankType].cards >= nextLevelInfo.EnoughCardCount && Coins >= infoForUpgradeTo.EnoughMoney)
            {
                // Same order as the weapon path: cards, coins through AddCoins, mirror level,
                // stored "level;cards", then OnTankUpgraded.
                TankLevels[tankType].cards -= nextLevelInfo.EnoughCardCount;
                AddCoins(-nextLevelInfo.EnoughMoney,
                    LocalisationManager.Instance.GetTextByKey(tankData.TankName),
                    AnalyticsKeys.ParametersKeys.PurchaseType.UPGRADE_TANK);
                TankLevels[tankType].level++;

                SetTankInfo(tankType, TankLevels[tankType].level, TankLevels[tankType].cards);

                if (OnTankUpgraded != null)
                    OnTankUpgraded(TankLevels[tankType].level);

                AnalyticsManager.Instance.SendEvent(AnalyticsKeys.UPGRADE_CONTENT, new Dictionary<string, object>() {
                	        {
                            AnalyticsKeys.ParametersKeys.CONTENT_CLASS, AnalyticsKeys.ParametersKeys.ContentClass.TANK
                        },
                        {
                            AnalyticsKeys.ParametersKeys.CONTENT_TYPE,
                            LocalisationManager.Instance.GetTextByKey(tankData.TankName)
                        },
                        {
                            AnalyticsKeys.ParametersKeys.MINUTES_GAME, TotalGameMinutes
                        },
                        {AnalyticsKeys.ParametersKeys.UPGRADE_VALUE, TankLevels[tankType].level },
                        {
                            AnalyticsKeys.ParametersKeys.MATCHES_COUNT, BattleCount
                        }
                    });

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only compares GetNewLevelForItem's reachable level with the mirror level and changes
    /// nothing; withoutCoins is passed straight through, and an unopened weapon throws at the
    /// WeaponsLevels indexer.
    /// </summary>
    public bool IsWeaponUpgradeAvailable(WeaponType weaponType, bool withoutCoins)
    {
        GUIWeapon weaponData = ContentManager.Instance.GetWeaponByType(weaponType);

        WeaponUpgradeInfo infoForUpgradeTo = ContentManager.Instance.GetNewLevelForItem(weaponData.EnoughCardsForLevel, WeaponsLevels[weaponType].cards, Coins, withoutCoins);

        return (infoForUpgradeTo.Level - WeaponsLevels[weaponType].level >= 1);
    }

    /// <summary>
    /// Tank counterpart of IsWeaponUpgradeAvailable; the tank must be in TankLevels.
    /// </summary>
    public bool IsTankUpgradeAvailable(TankType tankType, bool withoutCoins)
    {
        GUITank tankData = ContentManager.Instance.GetTankByType(tankType);

        WeaponUpgradeInfo infoForUpgradeTo = ContentManager.Instance.GetNewLevelForItem(tankData.EnoughCardsForLevel, TankLevels[tankType].cards, Coins, withoutCoins);

        return (infoForUpgradeTo.Level - TankLevels[tankType].level >= 1);
    }

    /// <summary>
    /// Granting an already opened weapon raises its level by one instead of adding it again. Both
    /// caches are cleared afterwards so the next reads reload from storage.
    /// </summary>
    public void AddWeaponByType(WeaponType weaponType, bool isNewNotPlayedWeapon = false)
    {
        if (!OpenedWeapons.Contains(weaponType))
            AddNewWeapon(weaponType);
        else
            AppendWeaponLevel(weaponType);

        if (isNewNotPlayedWeapon)
            AddNewNotPlayedWeapon(weaponType);
        // ContentManager is reloaded before the local caches are set to null.
        ContentManager.Instance.ReloadOpenedWeapons();
        openedWeapons = null;
        newOpenNotPlayedWeapons = null;
    }

    /// <summary>
    /// Opens a tank and any of its weapons not yet opened. Only unlock types other than
    /// DIAMOND_MEMBERSHIP write the tank id to storage, send the unlock event and raise
    /// TotalUnlockedTanksCount. Nothing checks for duplicates: an id already stored is appended
    /// again, and the tank's level info is reset to "0;0" in every case.
    /// </summary>
    public void AddNewTank(TankType tankType, string unlockTankType)
    {
        string weaponTypes = CustomPlayerPrefs.GetString("open_tanks_64", string.Empty);
        // The new list string is built from storage at the start but written only at the end,
        // inside the unlock type check.
        StringBuilder result = new StringBuilder(weaponTypes);

        if (!string.IsNullOrEmpty(weaponTypes))
            result.Append(";");

        result.Append(((int)tankType).ToString());

        WeaponType[] weaponTypesForTankType = ContentManager.Instance.WeaponTypesForTankType(tankType);

        // Each weapon of the tank not yet opened is added at level 1 with 0 cards; already opened
        // weapons keep their progress.
        for (int i = 0; i < weaponTypesForTankType.Length; i++)
        {
            if (!OpenedWeapons.Contains(weaponTypesForTankType[i]))
            {
                AddNewWeapon(weaponTypesForTankType[i]);
            }
        }
        ContentManager.Instance.ReloadOpenedWeapons();

        openedWeapons = null;
        openedTanks = null;
        newOpenNotPlayedWeapons = null;

        // Membership unlocks skip storage, the counter and analytics; such a tank is playable only
        // through AvailableTanksForPlay while the subscription is active.
        if (!unlockTankType.Equals(AnalyticsKeys.ParametersKeys.UnlockTypes.DIAMOND_MEMBERSHIP))
        {
            SendUnlockTankEvent(tankType, unlockTankType);
            TotalUnlockedTanksCount++;
            CustomPlayerPrefs.SetString("open_tanks_64", result.ToString());
        }

        SetTankInfo(tankType, 0, 0);
    }

    /// <summary>
    /// No lower bound is checked, so callers must confirm the balance first. Example:
    /// AddCoins(-150, name, type) lowers coins by 150, raises CoinsUpdate with false, adds 150 to
    /// TotalSpendCoins and sends a spend event with amount "150".
    /// </summary>
    public void AddCoins(int addedCoins, string contentType = null, string purchaseType = null)
    {
        Coins += addedCoins;

        if (CoinsUpdate != null)
            CoinsUpdate(addedCoins > 0);

        if (addedCoins < 0)
        {
            TotalSpendCoins += -addedCoins;
            AnalyticsManager.Instance.SetUserProperty(UserPropertyKeys.TOTAL_SPEND_COINS, TotalSpendCoins.ToString());
            // The spend event is sent only when a purchase type is given; the content type is
            // added only when supplied.
            if (purchaseType != null)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object> {
                    { AnalyticsKeys.ParametersKeys.CURRENCY_TYPE, AnalyticsKeys.ParametersKeys.CurrencyType.COINS },
                    { AnalyticsKeys.ParametersKeys.CURRENCY_AMOUNT, (-addedCoins).ToString() },
                    { AnalyticsKeys.ParametersKeys.CONTENT_CLASS, purchaseType }, };
                if (contentType != null)
                {
                    parameters.Add(AnalyticsKeys.ParametersKeys.CONTENT_TYPE, contentType);
                }
                parameters.Add(AnalyticsKeys.ParametersKeys.MINUTES_GAME, TotalGameMinutes);
                AnalyticsManager.Instance.SendEvent(AnalyticsKeys.SPEND_INGAME_CURRENCY, parameters);
            }
        }
    }

    /// <summary>
    /// Same flow as AddCoins for gems, except that GemsUpdate receives the new balance.
    /// </summary>
    public void AddGems(int addedGems, string contentType = null, string purchaseType = null)
    {
        Gems += addedGems;

        if (GemsUpdate != null)
            GemsUpdate(Gems);

        if (addedGems < 0)
        {
            TotalSpendGems += -addedGems;
            AnalyticsManager.Instance.SetUserProperty(UserPropertyKeys.TOTAL_SPEND_GEMS, TotalSpendGems.ToString());
            if (purchaseType != null)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object> {
                    { AnalyticsKeys.ParametersKeys.CURRENCY_TYPE, AnalyticsKeys.ParametersKeys.CurrencyType.GEMS },
                    { AnalyticsKeys.ParametersKeys.CURRENCY_AMOUNT, (-addedGems).ToString() },
                    { AnalyticsKeys.ParametersKeys.CONTENT_CLASS, purchaseType }, };
                if (contentType != null)
                {
                    parameters.Add(AnalyticsKeys.ParametersKeys.CONTENT_TYPE, contentType);
                }
                parameters.Add(AnalyticsKeys.ParametersKeys.MINUTES_GAME, TotalGameMinutes);
                AnalyticsManager.Instance.SendEvent(AnalyticsKeys.SPEND_INGAME_CURRENCY, parameters);
            }
        }
    }

    /// <summary>
    /// Runs after every match: counts it, logs milestone events, records wins and asks for a
    /// purchase prediction.
    /// </summary>
    public void BattleFinish(LevelType levelType, bool isWinner = false)
    {
        BattleCount++;
        BattlesCountBetweenOffset--;

        string eventByMatchCount = string.Empty;
        // The switch sees the incremented count, so the first finished match logs MATCHES_COUNT_1;
        // counts not listed log nothing.
        switch (BattleCount)
        {
            case 1:
                eventByMatchCount = AnalyticsKeys.MATCHES_COUNT_1;
                break;

            case 3:
                eventByMatchCount = AnalyticsKeys.MATCHES_COUNT_3;
                break;

            case 7:
                eventByMatchCount = AnalyticsKeys.MATCHES_COUNT_7;
                break;

            case 15:
                eventByMatchCount = AnalyticsKeys.MATCHES_COUNT_15;
                break;

            case 30:
                eventByMatchCount = AnalyticsKeys.MATCHES_COUNT_30;
                break;

            case 60:
                eventByMatchCount = AnalyticsKeys.MATCHES_COUNT_60;
                break;

            case 80:
                eventByMatchCount = AnalyticsKeys.MATCHES_COUNT_80;
                break;

            case 100:
                eventByMatchCount = AnalyticsKeys.MATCHES_COUNT_100;
                break;
        }

        if (!string.IsNullOrEmpty(eventByMatchCount))
        {
            LLTenjinManager.LogEvent(eventByMatchCount);
            LLAppsflyerManager.LogEvent(eventByMatchCount);
        }

        if (isWinner)
        {
            if (CachedSubscriptionManager.IsSubscriptionActive)
            {
                BattleCountWithSubscribtion++;
            }

            switch (levelType)
            {
                case LevelType.Multiplayer:
                case LevelType.VsAILevel:
                    // The pre-increment sits inside the subscriber check, so BattleWinCount is
                    // stored only when OnMathWin has a handler and only for Multiplayer or
                    // VsAILevel wins.
                    if (OnMathWin != null)
                        OnMathWin(++BattleWinCount, levelType);
                    break;
            }
        }

        // Sent after every match, won or lost.
        PredictPurchase();
    }

    public void PredictPurchase()
    {
        Int32 isRevive = 0;

        // Feature order is fixed: gems spent, coins spent, rewarded video count, interstitial
        // count, sessions, matches, then isRevive, which is always 0 here.
        float[] inputData = {TotalSpendGems, TotalSpendCoins, AdvertisingManager.Instance.VideoWatchCount, 
            AdvertisingManager.Instance.InterstitialWatchCount, TotalSessionsCount, BattleCount, isRevive};
        LLFirebaseManager.PredictPurchase(inputData);
    }

    /// <summary>
    /// Weapons default to level 1 when unset, while GetTankLevel defaults to 0; a stored value with
    /// fewer than two parts also returns these defaults.
    /// </summary>
    public int GetWeaponLevel(WeaponType weaponType)
    {
        string levelInfo = CustomPlayerPrefs.GetString(GetWeaponLevelPrefsString(weaponType), "1;0");
        string[] levelInfos = levelInfo.Split(';');
        if (levelInfos.Length >= 2)
        {
            return levelInfos[0].ToInt32(0);
        }

        return 1;
    }

    public int GetTankLevel(TankType tankType)
    {
        string levelInfo = CustomPlayerPrefs.GetString(GetTankLevelPrefsString(tankType), "0;0");
        string[] levelInfos = levelInfo.Split(';');
        if (levelInfos.Length >= 2)
        {
            return levelInfos[0].ToInt32(0);
        }

        return 0;
    }

    /// <summary>
    /// Second part of the stored "level;cards" string; 0 when unset or malformed.
    /// </summary>
    public int GetWeaponCardsCount(WeaponType weaponType)
    {
        string levelInfo = CustomPlayerPrefs.GetString(GetWeaponLevelPrefsString(weaponType), "1;0");
        string[] levelInfos = levelInfo.Split(';');
        if (levelInfos.Length >= 2)
        {
            return levelInfos[1].ToInt32(0);
        }

        return 0;
    }

    public int GetTankCardsCount(TankType tankType)
    {
        string levelInfo = CustomPlayerPrefs.GetString(GetTankLevelPrefsString(tankType), "0;0");
        string[] levelInfos = levelInfo.Split(';');
        if (levelInfos.Length >= 2)
        {
            return levelInfos[1].ToInt32(0);
        }

        return 0;
    }

    /// <summary>
    /// Storage is updated only when the stored string has exactly two parts, but the mirror is set
    /// regardless; the weapon must be in WeaponsLevels or the indexer throws.
    /// </summary>
    public void SetWeaponCardsCount(WeaponType weaponType, int newCardsCount)
    {
        string levelInfo = CustomPlayerPrefs.GetString(GetWeaponLevelPrefsString(weaponType), "1;0");
        string[] levelInfos = levelInfo.Split(';');
        if (levelInfos.Length == 2)
        {
            int lvl = levelInfos[0].ToInt32(0);
            SetWeaponInfo(weaponType, lvl, newCardsCount);
        }

        WeaponsLevels[weaponType].cards = newCardsCount;
    }

    /// <summary>
    /// Same as the weapon version except any string with at least two parts is accepted.
    /// </summary>
    public void SetTankCardsCount(TankType tankType, int newCardsCount)
    {
        string levelInfo = CustomPlayerPrefs.GetString(GetTankLevelPrefsString(tankType), "0;0");
        string[] levelInfos = levelInfo.Split(';');
        if (levelInfos.Length >= 2)
        {
            int lvl = levelInfos[0].ToInt32(0);
            SetTankInfo(tankType, lvl, newCardsCount);
        }

        TankLevels[tankType].cards = newCardsCount;
    }

    /// <summary>
    /// Writes storage only and keeps the stored card count; the WeaponsLevels entry keeps its
    /// previous level until the mirror is rebuilt.
    /// </summary>
    public void SetWeaponLevel(WeaponType weaponType, int newLevel)
    {
        string levelInfo = CustomPlayerPrefs.GetString(GetWeaponLevelPrefsString(weaponType), "1;0");
        string[] levelInfos = levelInfo.Split(';');
        if (levelInfos.Length >= 2)
        {
            int cards = levelInfos[1].ToInt32(0);
            SetWeaponInfo(weaponType, newLevel, cards);
        }
    }

    /// <summary>
    /// Changes the mirror first, then stores "level;cards" with the unchanged card count; the
    /// weapon must already be opened.
    /// </summary>
    public void AppendWeaponLevel(WeaponType weaponType, int appendLevelValue = 1)
    {
        WeaponsLevels[weaponType].level += appendLevelValue;
        SetWeaponInfo(weaponType, WeaponsLevels[weaponType].level, WeaponsLevels[weaponType].cards);
    }

    /// <summary>
    /// Rebuilds the stored list from NewOpenNotPlayedWeapons, keeping entries not in weapons.
    /// Example: stored "2;5;9" with weapons [5] becomes "2;9". A null argument changes nothing, and
    /// an empty one rewrites the list as it was.
    /// </summary>
    public void RemoveNewPlayedWeapon(List<WeaponType> weapons)
    {
        if (weapons != null)
        {
            bool exist = false;

            string result = string.Empty;
            StringBuilder res = new StringBuilder(result);

            foreach (WeaponType weapon in NewOpenNotPlayedWeapons)
            {
                exist = false;
                foreach (WeaponType excWeapon in weapons)
                {
                    if (weapon == excWeapon)
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    if (res.Length > 0)
                        res.Append(";");

                    res.Append(((int) weapon).ToString());
                }
            }

            // The cache is cleared before the new string is stored, so the next read parses the
            // rebuilt list.
            newOpenNotPlayedWeapons = null;
            CustomPlayerPrefs.SetString("new_open_not_played_weapons", res.ToString());
        }
    }

    public System.DateTime GetLastDateTournament(int tournamentNumber)
    {
        return CustomPlayerPrefs.GetDateTime(GetPrefsKey("tournament_", tournamentNumber), DateTime.MinValue);
    }

    /// <summary>
    /// Available once 86400 seconds have passed since the stored date for that tournament number;
    /// an unset key (MinValue) is always available.
    /// </summary>
    public bool IsAvailableTournament(int tournamentNumber)
    {
        DateTime lastDateTournament = CustomPlayerPrefs.GetDateTime(GetPrefsKey("tournament_", tournamentNumber), DateTime.MinValue);
        return (ProposalManager.Instance.DateTimeNowWithOffSet - lastDateTournament).TotalSeconds >= DAY_IN_SECONDS;
    }

    public void SetLastDateTournament(DateTime inValue, int tournamentNumber)
    {
        CustomPlayerPrefs.SetDateTime(GetPrefsKey("tournament_", tournamentNumber), inValue);
    }

    public bool GetClaimTournament(int tournamentNumber)
    {
        return CustomPlayerPrefs.GetBool(GetPrefsKey("claim_", tournamentNumber), false);
    }

    public void SetClaimTournament(bool inValue, int tournamentNumber)
    {
        CustomPlayerPrefs.SetBool(GetPrefsKey("claim_", tournamentNumber), inValue);
    }

    public bool GetWinTournament(int tournamentNumber)
    {
        return CustomPlayerPrefs.GetBool(GetPrefsKey("win_tournament_", tournamentNumber), false);
    }

    public void SetWinTournament(bool inValue, int tournamentNumber)
    {
        CustomPlayerPrefs.SetBool(GetPrefsKey("win_tournament_", tournamentNumber), inValue);
    }

    public bool GetTankUpgradeNotification(TankType tankType)
    {
        return CustomPlayerPrefs.GetBool(GetPrefsKey("upgrade_tank_notification_", (int)tankType), false);
    }

    public void SetTankUpgradeNotification(bool inValue, TankType tankType)
    {
        CustomPlayerPrefs.SetBool(GetPrefsKey("upgrade_tank_notification_", (int) tankType), inValue);
    }

    /// <summary>
    /// Requires at least two entries and stores only the first two, as "a;b"; the extra argument to
    /// SetString is passed through unchanged.
    /// </summary>
    public void SetUsedTank(TankType[] tankTypes, int tournamentNumber)
    {
        StringBuilder res = new StringBuilder(((int) tankTypes[0]).ToString());

        res.Append(";");
        res.Append(((int) tankTypes[1]).ToString());
        CustomPlayerPrefs.SetString(GetPrefsKey("used_tank_", tournamentNumber), res.ToString(), true);
    }

    /// <summary>
    /// Returns null, not an empty list, when nothing is stored or after ClearUsedTank, so callers
    /// must check for null.
    /// </summary>
    public List<TankType> GetUsedTank(int tournamentNumber)
    {
        string kff = CustomPlayerPrefs.GetString(GetPrefsKey("used_tank_", tournamentNumber), string.Empty);
        if (!kff.Equals(string.Empty))
        {
            List<TankType> usedTanks = new List<TankType>();
            string[] usedTankStrings = kff.Split(';');
            for (int i = 0; i < usedTankStrings.Length; i++)
            {
                usedTanks.Add((TankType)usedTankStrings[i].ToInt32(0));
            }
            return usedTanks;
        }
        return null;
    }

    public void ClearUsedTank(int tournamentNumber)
    {
        CustomPlayerPrefs.SetString(GetPrefsKey("used_tank_", tournamentNumber), string.Empty, true);
    }

    /// <summary>
    /// Example: ("claim_", 2) gives "claim_2"; tournament and tank notification keys are built the
    /// same way.
    /// </summary>
    private string GetPrefsKey(string key, int number)
    {
        StringBuilder res = new StringBuilder(key);
        res.Append(number.ToString());
        return res.ToString();
    }

    /// <summary>
    /// Updates the cached list and storage together; reading NewOpenNotPlayedWeapons first loads
    /// the cache from storage when it is null, so the duplicate check runs on current data.
    /// </summary>
    private void AddNewNotPlayedWeapon(WeaponType weaponType)
    {
        if (!NewOpenNotPlayedWeapons.Contains(weaponType))
        {
            NewOpenNotPlayedWeapons.Add(weaponType);
            string weaponTypes = CustomPlayerPrefs.GetString("new_open_not_played_weapons", string.Empty);
            StringBuilder result = new StringBuilder(weaponTypes);

            if (!string.IsNullOrEmpty(weaponTypes))
                result.Append(";");

            result.Append(((int)weaponType).ToString());

            CustomPlayerPrefs.SetString("new_open_not_played_weapons", result.ToString());
        }
    }

    /// <summary>
    /// Appends to storage without a duplicate check and sets the level info to "1;0"; callers check
    /// OpenedWeapons first and clear the caches themselves.
    /// </summary>
    private void AddNewWeapon(WeaponType weaponType)
    {
        string weaponTypes = CustomPlayerPrefs.GetString("open_weapon_64", string.Empty);
        StringBuilder result = new StringBuilder(weaponTypes);

        if (!string.IsNullOrEmpty(weaponTypes))
            result.Append(";");

        result.Append(((int)weaponType).ToString());
        CustomPlayerPrefs.SetString("open_weapon_64", result.ToString());

        SetWeaponInfo(weaponType, 1, 0);
    }

    /// <summary>
    /// A missing key reads as "1;0"; a stored value with fewer than two parts leaves the entry at
    /// the values of a new WeaponBarInfo.
    /// </summary>
    private Dictionary<WeaponType, WeaponBarInfo> GetWeaponLevels(List<WeaponType> weaponTypes)
    {
        Dictionary<WeaponType, WeaponBarInfo> result = new Dictionary<WeaponType, WeaponBarInfo>();

        for (int i = 0; i < weaponTypes.Count; i++)
        {
            string levelInfo = CustomPlayerPrefs.GetString(GetWeaponLevelPrefsString(weaponTypes[i]), "1;0");
            WeaponBarInfo info = new WeaponBarInfo();
            string[] levelInfos = levelInfo.Split(';');
            if (levelInfos.Length >= 2)
            {
                info.level = levelInfos[0].ToInt32(0);
                info.cards = levelInfos[1].ToInt32(0);
            }

            result.Add(weaponTypes[i], info);
        }

        return result;
    }

    /// <summary>
    /// Adds the subscription tank under the same rule as AvailableTanksForPlay, so the key count
    /// matches the TankLevels check; unlike the weapon version, only exactly two parts are parsed.
    /// </summary>
    private Dictionary<TankType, TankUpgradeInfo> GetTankLevels(List<TankType> tankTypes)
    {
        List<TankType> types = new List<TankType>(tankTypes);
        if (SubscriptionManager.Instance.IsSubscriptionActive && !types.Contains(TankType.Rocket))
        {
            types.Add(TankType.Rocket);
        }
        Dictionary<TankType, TankUpgradeInfo> result = new Dictionary<TankType, TankUpgradeInfo>();


        for (int i = 0; i < types.Count; i++)
        {
            string levelInfo = CustomPlayerPrefs.GetString(GetTankLevelPrefsString(types[i]), "0;0");
            TankUpgradeInfo info = new TankUpgradeInfo();
            string[] levelInfos = levelInfo.Split(';');
            if (levelInfos.Length == 2)
            {
                info.level = levelInfos[0].ToInt32(0);
                info.cards = levelInfos[1].ToInt32(0);
            }

            result.Add(types[i], info);
        }

        return result;
    }

    /// <summary>
    /// Format shared by every level reader, for example level 3 with 10 cards is stored as "3;10".
    /// </summary>
    private void SetWeaponInfo(WeaponType weaponType, int newLevel, int cardsCount)
    {
        StringBuilder newLevelInfo = new StringBuilder(newLevel.ToString());
        newLevelInfo.Append(";");
        newLevelInfo.Append(cardsCount.ToString());
        CustomPlayerPrefs.SetString(GetWeaponLevelPrefsString(weaponType), newLevelInfo.ToString());
    }

    private void SetTankInfo(TankType tankType, int newLevel, int cardsCount)
    {
        StringBuilder newLevelInfo = new StringBuilder(newLevel.ToString());
        newLevelInfo.Append(";");
        newLevelInfo.Append(cardsCount.ToString());
        CustomPlayerPrefs.SetString(GetTankLevelPrefsString(tankType), newLevelInfo.ToString());
    }

    /// <summary>
    /// Key is the prefix plus the enum's integer value, for example id 4 gives "weapon_level_4".
    /// </summary>
    private string GetWeaponLevelPrefsString(WeaponType type)
    {
        StringBuilder result = new StringBuilder("weapon_level_");
        return result.Append(((int)type).ToString()).ToString();
    }

    private string GetTankLevelPrefsString(TankType type)
    {
        StringBuilder result = new StringBuilder("tank_level_");
        return result.Append(((int)type).ToString()).ToString();
    }

    /// <summary>
    /// The increment stores and reports the new total; milestone events are logged only when it
    /// lands exactly on 3, 10, 15, 20 or 30.
    /// </summary>
    private void IncSessionCount()
    {
        TotalSessionsCount++;
        string result = string.Empty;
        switch (TotalSessionsCount)
        {
            case 3:
                result = AnalyticsKeys.SESSION_COUNT_3;
                break;
            case 10:
                result = AnalyticsKeys.SESSION_COUNT_10;
                break;
            case 15:
                result = AnalyticsKeys.SESSION_COUNT_15;
                break;
            case 20:
                result = AnalyticsKeys.SESSION_COUNT_20;
                break;
            case 30:
                result = AnalyticsKeys.SESSION_COUNT_30;
                break;
        }
        if (!string.IsNullOrEmpty(result))
        {
            LLAppsflyerManager.LogEvent(result);
        }
    }

    /// <summary>
    /// Counts returns per calendar day since first launch and logs day-based events. Example: first
    /// launch 3 days ago with day 2 stored: day 3 is later, so the count resets to 0 and then
    /// becomes 1, and "retention_3" is logged if 3 is in the retention list.
    /// </summary>
    private void CheckRetentionEvents()
    {
        if (IsNeedSendRetentionEvents)
        {
            // Whole days since first launch, clamped at 0 if the clock reads earlier than the
            // first launch.
            int dayForSession = Mathf.Clamp((DateTime.Now - FirstLaunchTime).Days, 0, int.MaxValue);
            if (dayForSession > DayForCurrentDayReturnCount)
            {
                DayForCurrentDayReturnCount = dayForSession;
                CurrentDayReturnCount = 0;
            }
            else
            {
                // For the same or an earlier day the stored day is kept, so a clock moved
                // backwards keeps counting toward the stored day.
                dayForSession = DayForCurrentDayReturnCount;
            }

            int currentDayReturnCount = ++CurrentDayReturnCount;
            
            // The retention event fires only on the first call of a day, so it is logged at most
            // once per day index.
            if (currentDayReturnCount == 1 && AnalyticsKeys.RETENTION_DAYS_EVENT_NUMBERS.Contains(dayForSession))
            {
                string retentionString = "retention_" + dayForSession;
                LLAppsflyerManager.LogEvent(retentionString);
            }

            if (AnalyticsKeys.RETURN_DAYS_EVENT_NUMBERS.Contains(dayForSession) &&
                AnalyticsKeys.RETURN_COUNT_EVENT_NUMBERS.Contains(currentDayReturnCount))
            {
                // Example: the third return on day 3 logs "return_3_3" when 3 is in both the day
                // list and the count list.
                string returnString = string.Format("{0}{1}_{2}", "return_", dayForSession, currentDayReturnCount);
                LLAppsflyerManager.LogEvent(returnString);
            }
        }
    }

    /// <summary>
    /// Coroutine that callers start with StartCoroutine. When the download finishes, the state is
    /// set and the callback, if any, receives the stored cheated time and state; on failure the
    /// cheated time keeps its previous value while the state becomes Undefined.
    /// </summary>
    public IEnumerator CheckServerTime(System.Action<TimeSpan, TimeState> callback)
    {
        WWW www = new WWW(SERVER_URL + "Tanks_" + Application.version);

        yield return www;

        if (www.error != null)
        {
            CurrentTimeState = TimeState.Undefined;
        }
        else
        {
            // The body is a JSON string literal, so JsonConvert removes the quotes; a JSON null
            // gives null and takes the Undefined branch.
            string serverTimeString = JsonConvert.DeserializeObject<string>(www.text);

            if (serverTimeString != null)
            {
                // The CheatedTime setter also sets CurrentTimeState, so the state is updated
                // before LastRealUtcDate is computed.
                CheatedTime = DateTime.Now - DateTime.ParseExact(serverTimeString, TIME_FORMAT, null);
                LastRealUtcDate = DateTime.UtcNow.Subtract(CheatedTime);
            }
            else
            {
                CurrentTimeState = TimeState.Undefined;
            }
        }

        if (callback != null)
            callback(cheatedTime, currentTimeState);
    }

    /// <summary>
    /// Falls back to a fixed tank name when ContentManager returns no tank for the type.
    /// </summary>
    void SendUnlockTankEvent(TankType currentTankType, string unlockType)
    {
        GUITank currentTank = ContentManager.Instance.GetTankByType(currentTankType);
        string currentTankName = currentTank == null ? "Abrams" : LocalisationManager.Instance.GetTextByKey(currentTank.TankName);
        AnalyticsManager.Instance.SendEvent(AnalyticsKeys.UNLOCK_CONTENT, new Dictionary<string, object>() {
            	        {
                AnalyticsKeys.ParametersKeys.CONTENT_CLASS, AnalyticsKeys.ParametersKeys.ContentClass.TANK
            },
            {
                AnalyticsKeys.ParametersKeys.CONTENT_TYPE,
                currentTankName
            },
            {
                AnalyticsKeys.ParametersKeys.MINUTES_GAME, TotalGameMinutes
            },
            {
                AnalyticsKeys.ParametersKeys.UNLOCK_TYPE, unlockType
            },
            {
                AnalyticsKeys.ParametersKeys.MATCHES_COUNT, BattleCount
            }
        });
    }

    /// <summary>
    /// Pausing stores the running total; resuming restarts the stretch, so paused time is not
    /// counted. Example: 40 stored and 10 live minutes store 50 at pause, and the count continues
    /// from 50 after resume.
    /// </summary>
    void GameManager_OnGamePause(bool isPaused)
    {
        if (isPaused)
        {
            SavedGameMinutes = TotalGameMinutes;
        }
        else
        {
            startSessionTime = DateTime.Now;
        }
    }

    void GameManager_OnGameLoaded()
    {
        startSessionTime = DateTime.Now;
        LLGoogleAnalyticsManager.Initialize();

        // The zero-delay call through Scheduler moves the session count and retention check out of
        // the load handler into a later Scheduler callback.
        Scheduler.Instance.CallMethodWithDelay(this, () =>
        {
            IncSessionCount();
            CheckRetentionEvents();
        }, 0.0f);
    }

    /// <summary>
    /// Stores the running total so played minutes survive the unload.
    /// </summary>
    void GameManager_OnGameUnload()
    {
        SavedGameMinutes = TotalGameMinutes;
    }

    /// <summary>
    /// A return to the game counts toward retention and return events but not toward the session
    /// count.
    /// </summary>
    void GameManager_OnGameReturned()
    {
        CheckRetentionEvents();
    }

    /// <summary>
    /// Maps the model output to a band. Example: 0.65 gives predict_purchase_0_6, 0.75 gives 0_7,
    /// 0.85 gives 0_8, 0.95 gives 0_9; below 0.6 no event is sent, but the raw value is still
    /// stored as a user property.
    /// </summary>
    void LLFirebaseManager_OnPredictComplete(string output)
    {
        float result = 0;
        if (float.TryParse(output, out result))
        {
            LLFirebaseManager.SetUserProperty(UserPropertyKeys.PURCHASE_PREDICT_VALUE, output);
            if (result >= 0.6f)
            {
                string predictEvent = "predict_purchase_0_6";
                if (result >= 0.7f && result < 0.8f)
                {
                    predictEvent = "predict_purchase_0_7";
                }
                else if (result >= 0.8f && result < 0.9f)
                {
                    predictEvent = "predict_purchase_0_8";
                }
                else if (result >= 0.9f)
                {
                    predictEvent = "predict_purchase_0_9";
                }

                // Each band's flag is set to true on every match, so its event is sent only the
                // first time the output lands in that band.
                bool isNeedSendEvent = false;
                switch (predictEvent)
                {
                    case "predict_purchase_0_6":
                        isNeedSendEvent = !WasSentFirstPredictEvent;
                        WasSentFirstPredictEvent = true;
                        break;
                    case "predict_purchase_0_7":
                        isNeedSendEvent = !WasSentSecondPredictEvent;
                        WasSentSecondPredictEvent = true;
                        break;
                    case "predict_purchase_0_8":
                        isNeedSendEvent = !WasSentThirdPredictEvent;
                        WasSentThirdPredictEvent = true;
                        break;
                    case "predict_purchase_0_9":
                        isNeedSendEvent = !WasSentFouthPredictEvent;
                        WasSentFouthPredictEvent = true;
                        break;
                }

                if (isNeedSendEvent)
                {
                    // Stores the band name and sends the event through AnalyticsManager,
                    // LLTenjinManager and LLAppsflyerManager.
                    LastPredictSentEvent = predictEvent;
                    AnalyticsManager.Instance.SendEvent(predictEvent);
                    LLTenjinManager.LogEvent(predictEvent);
                    LLAppsflyerManager.LogEvent(predictEvent);
                }
            }
        }
        else
        {
            // An output that does not parse as a float is only logged; no property or event is
            // sent.
            CustomDebug.Log("Can not parse predict output");
        }
    }
}
