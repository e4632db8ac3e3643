/// <summary>
/// Holds only string constants, each the key under which one piece of saved game state is stored:
/// account ids and tokens, ad counters, currencies, weapon and tank progress, popups and timers,
/// tutorials, tournaments, daily missions, subscriptions, offers and analytics flags. The struct
/// has no instance fields, so callers use the constants through the type name. Being const, each
/// value is compiled into the code that uses it. The stored string, not the constant's name,
/// identifies the entry, so changing a value makes readers miss data saved under the old one; keep
/// values exactly as written, casing and spelling included.
/// </summary>
public struct GamePrefs
{
	/// <summary>
	/// Token keys; each value is the lowercase snake_case form of its constant name.
	/// </summary>
	public const string X_AUTH_TOKEN = "x_auth_token";
	public const string REFRESH_TOKEN = "refresh_token";
	public const string FACEBOOK_TOKEN = "facebook_token";
	/// <summary>
	/// Its value is "database_user_id", not a form of the constant's name, so search saved data by
	/// that string.
	/// </summary>
	public const string DATABASE_PLAYER_ID = "database_user_id";
	/// <summary>
	/// These three id keys use camelCase values, unlike the snake_case token keys above.
	/// </summary>
	public const string ANONYMOUS_ID = "anonymousId";
	public const string FACEBOOK_ID = "facebookId";
	public const string GAMECENTER_ID = "gamecenterId";

	/// <summary>
	/// Ad keys: the priority list and its weights are two separate entries, followed by view, load
	/// and show counters.
	/// </summary>
	public const string AD_PRIORITY_LIST = "ad_priority_list";
	public const string AD_PRIORITY_WEIGHTS = "ad_priority_weights";
	public const string VIDEO_WATCH_COUNT = "video_watch_count";
	public const string INTERSTITIAL_WATCH_COUNT = "interstitial_watch_count";
	public const string ADMOB_BANNER_LOAD_COUNT = "admob_banner_load_count";
	public const string APPLOVIN_SHOW_COUNT = "applovin_show_count";
	public const string IRONSOURCE_SHOW_COUNT = "ironsource_show_count";

	/// <summary>
	/// Currency and session keys; the values are plain lowercase words such as "coins" and "gems".
	/// </summary>
	public const string COINS_KEY = "coins";
	public const string GEMS_KEY = "gems";
	public const string DOUBLE_COINS_KEY = "double_coins";
	public const string TOTAL_SESSIONS_COUNT = "total_sessions_count";

	/// <summary>
	/// The value is "open_weapon_64", with "weapon" singular although the name says WEAPONS.
	/// </summary>
	public const string OPEN_WEAPONS_64 = "open_weapon_64";

	/// <summary>
	/// The value ends with an underscore, so appending an id gives one key per item:
	/// "weapon_level_" + "7" gives "weapon_level_7".
	/// </summary>
	public const string WEAPON_LEVEL = "weapon_level_";

	/// <summary>
	/// Same prefix form as WEAPON_LEVEL: "tank_level_" + "2" gives "tank_level_2".
	/// </summary>
	public const string TANK_LEVEL = "tank_level_";
	public const string NEW_OPEN_NOT_PLAYED_WEAPONS = "new_open_not_played_weapons";
	public const string OPEN_TANKS_64 = "open_tanks_64";

	public const string OPENED_TANKS_COUNT = "opened_tanks_count";
	/// <summary>
	/// A prefix value ending in an underscore, matching the trailing underscore in the constant's
	/// name.
	/// </summary>
	public const string UPGRADE_TANK_NOTIFICATION_ = "upgrade_tank_notification_";

	public const string USER_NICKNAME = "user_nickname";
	public const string PURCHASE_COUNT = "purchase_count";

	/// <summary>
	/// One flag key each for the friend, online and tournament modes.
	/// </summary>
	public const string FRIEND_WAS_SHOWN_FX = "friend_was_shown_fx";
	public const string ONLINE_WAS_SHOWN_FX = "online_was_shown_fx";
	public const string TOURNAMENT_WAS_SHOWN_FX = "tournament_was_shown_fx";

	public const string RATE_US_WAS_OPENED = "rate_us_was_opened";

	public const string VIBRATION_ENABLED = "vibration_enabled";
	/// <summary>
	/// These three NOTIFICATION_MODE values are uppercase and equal to their constant names, unlike
	/// the lowercase keys around them.
	/// </summary>
	public const string NOTIFICATION_MODE_ONLINE = "NOTIFICATION_MODE_ONLINE";
	public const string NOTIFICATION_MODE_TOURNAMENT = "NOTIFICATION_MODE_TOURNAMENT";
	public const string NOTIFICATION_MODE_VS_FRIEND = "NOTIFICATION_MODE_VS_FRIEND";

	//Gifts
	public const string FIRST_GIFT_RECEIVED = "first_gift_received";
	/// <summary>
	/// Stored under "gift_struct", without the "last_" that the constant's name carries.
	/// </summary>
	public const string LAST_GIFT_STRUCT = "gift_struct";
	public const string LAST_GIFT_DATE = "last_gift_date";
	public const string LAST_GIFT_NUMBER = "last_gift_number";
	/// <summary>
	/// Both timer chest keys store under "free_chest" values, not "timer_chest".
	/// </summary>
	public const string LAST_TIMER_CHEST_DATE = "last_free_chest_date";
	public const string LAST_TIMER_CHEST_NUMBER = "last_free_chest_number";
	public const string IS_TIMER_AVAILABLE_BY_ADS = "is_timer_available_by_ads";
	public const string IS_NEED_SHOW_VIDEO_CHEST = "is_need_show_video_chest";

	public const string NO_ADS_BOUGHT = "no_ads_bought";
	public const string IS_SHOW_FIRST_POPUP_NOADS = "is_show_first_popup_noads";
	public const string LAST_POPUP_NOADS_DATE = "last_popup_noads_date";

	public const string STARTER_PACK_BOUGHT = "starter_pack_bought";
	public const string IS_SHOW_FIRST_POPUP_STARTER_PACK = "is_show_first_popup_starter_pack";
	public const string LAST_POPUP_STARTER_PACK_DATE = "last_popup_starter_pack_date";
	/// <summary>
	/// Timer ends for the starter pack popup, its scroll slot and the free chest scroll slot are
	/// kept as three separate entries.
	/// </summary>
	public const string POPUP_STARTER_PACK_TIMER_END = "popup_starter_pack_timer_end";
	public const string STARTER_PACK_SCROLL_SLOT_TIMER_END = "starter_pack_scroll_slot_timer_end";
	public const string FREE_CHEST_SCROLL_SLOT_TIMER_END = "free_chest_scroll_slot_timer_end";

	public const string LAST_POPUP_RATE_US_DATE = "last_popup_rate_us_date";
	public const string WAS_PLAYER_RATE_US = "was_player_rate_us";

	/// <summary>
	/// These three values start with a capital letter ("Music", "Sounds", "Notification"), so they
	/// differ in case from the lowercase keys elsewhere.
	/// </summary>
	public const string MUSIC_KEY = "Music";
	public const string SOUNDS_KEY = "Sounds";
	public const string NOTIFICATIONS = "Notification";

	public const string NOTIFICATIONS_DAILY_TEXT_NUMBER = "notify_daily_text_number";
	public const string NOTIFICATIONS_DAILY_GIFT_TEXT_NUMBER = "notify_daily_gift_text_number";
	/// <summary>
	/// Its value is "notify_show_count" even though the name speaks of a last update time.
	/// </summary>
	public const string NOTIFICATION_LAST_UPDATE_TIME = "notify_show_count";

	public const string NOTIFICATION_PURCHASED = "notify_purchased";

	/// <summary>
	/// Battle counters use capitalized values; the subscription variant is stored as
	/// "Battles_with_suscribtion", spelled exactly as shown.
	/// </summary>
	public const string BATTLE_COUNT = "Battles";
	public const string BATTLE_COUNT_WITH_SUBSCRIBTION = "Battles_with_suscribtion";
	public const string BATTLE_WIN = "BattlesWin";
	/// <summary>
	/// Stored as "last_register_session", wording that differs from the constant's name.
	/// </summary>
	public const string LAST_SESSION = "last_register_session";
	/// <summary>
	/// Stored as "WeaponMaxLevel", words in the reverse order of the name.
	/// </summary>
	public const string MAX_WEAPON_LEVEL = "WeaponMaxLevel";
	public const string SETTINGS_VIEW_COUNT = "Settings_view_count";
	public const string ARSENAL_VIEW_COUNT = "Arsenal_view_count";

	public const string IS_FIRST_SHOP_PURCHASE_COMPLETED = "IsFirstShopPurchaseCompleted";	//гемы, монеты
	public const string IS_FIRST_OFFER_PURCHASE_COMPLETED = "IsFirstOfferPurchaseCompleted";    //деньги

	public const string SPENT_MINUTES_INGAME_KEY = "Spent_Minutes_InGame";
	public const string NUMBER_OF_GOLD_CHESTS_PURCHASED = "number_of_gold_chests_purchased";
	public const string NUMBER_OF_RESULT_CHEST_PURCHASED = "number_of_result_chests_purchased";

	public const string PASSED_TUTORIAL_UPGRADE_WEAPON = "passed_tutorial_upgrade_weapon";
	public const string PASSED_TUTORIAL_BUY_TANK = "passed_tutorial_buy_tank";

	/// <summary>
	/// Values ending in "_" act as prefixes; "tournament_" + "reset" gives "tournament_reset", the
	/// same string as TOURNAMENT_RESET, so a suffix of "reset" would share that entry.
	/// </summary>
	public const string TOURNAMENT_ = "tournament_";
	public const string CLAIM_ = "claim_";
	public const string WIN_TOURNAMENT_ = "win_tournament_";
	public const string USED_TANK_ = "used_tank_";
	public const string TOURNAMENT_RESET = "tournament_reset";
	public const string TOURNAMENT_RESET_FOR_DIAMOND = "tournament_reset_for_diamond";
	public const string TOURNAMENT_RESET_TRIGGER = "tournament_reset_trigger";
	public const string TOURNAMENT_RESET_NOTIFICATION_VIEW = "tournament_reset_notification_view";
	public const string TOURNAMENT_RESET_FOR_DIAMOND_TRIGGER = "tournament_reset_for_diamond_trigger";

	/// <summary>
	/// Appending "generate" to DAILY_MISSION_ gives "daily_mission_generate", the value of
	/// DAILY_MISSIONS_GENERATE; suffixes "chest_claim", "should_view", or ones starting "cell_" or
	/// "claim_", likewise match other keys here.
	/// </summary>
	public const string DAILY_MISSION_CELL_ = "daily_mission_cell_";
	public const string DAILY_MISSIONS_GENERATE = "daily_mission_generate";
	public const string DAILY_MISSIONS_CLAIM_ = "daily_mission_claim_";
	public const string DAILY_MISSION_ = "daily_mission_";
	public const string DAILY_MISSION_CHEST_CLAIM = "daily_mission_chest_claim";
	public const string DAILY_MISSION_SHOULD_VIEW = "daily_mission_should_view";

	public const string LAST_REAL_UTC_DATE = "last_real_utc_date";

	//Subscription
	public const string LAST_ACTIVE_SUBSCRIPTION = "last_active_subscription";
	public const string LAST_ACTIVE_SUBSCRIPTION_USER_PROPERTY = "last_active_subscription_user_property";
	public const string SUBSCRIPTION_WAS_ACTIVATED = "subscription_was_activated";
	public const string SUBSCRIPTION_REWARD_DATE = "subscription_reward_date";

	//Retention
	public const string FIRST_LAUNCH_TIME = "first_launch_time";
	public const string IS_NEED_SEND_RETENTION_EVENTS = "is_need_send_retention_events";
	public const string CURRENT_DAY_RETURN_COUNT = "current_day_return_count";
	public const string DAY_FOR_CURRENT_DAY_RETURN_COUNT = "day_for_current_day_return_count";

	/// <summary>
	/// GOLD_CHEST_KEY stores "OrdinaryGold_chest" while VIP_GOLD_CHEST_KEY stores "Gold_chest"; the
	/// value prefixes match ChestsType members OrdinaryGold, Crystal, Gold and Simple.
	/// </summary>
	public const string GOLD_CHEST_KEY = "OrdinaryGold_chest";
	public const string CRYSTAL_CHEST_KEY = "Crystal_chest";
	public const string VIP_GOLD_CHEST_KEY = "Gold_chest";
	public const string SIMPLE_CHEST_KEY = "Simple_chest";
	public const string WAS_SUPER_FOOLISH_POPUP_CLOSED = "was_super_foolish_popup_closed";
	/// <summary>
	/// The value is spelled "subscribtion" and must stay so for saved data to match.
	/// </summary>
	public const string WAS_FIRST_PURCHASE_SUBSCRIPTION = "was_first_purchase_subscribtion";

	public const string BATTLES_COUNT_BETWEEN_OFFSET = "battles_count_between_offset";

	// Social
	public const string LAST_INSTAGRAM_DATE = "last_instagram_date";
	public const string LAST_SECOND_INSTAGRAM_DATE = "last_second_instagram_date";
	public const string FIRST_INSTAGRAM_SHOWED = "first_instagram_showed";
	public const string FIRST_INSTAGRAM_SUBSCRIBED = "first_instagram_subscribed";
	public const string SECOND_INSTAGRAM_SUBSCRIBED = "second_instagram_subscribed";
	public const string LAST_INVITE_DATE = "last_invite_date";
	public const string INVITES_COUNT = "invites_count";
	public const string FREE_CHEST_ADDED = "free_chest_added";
	
	// Bundle popup
	public const string IS_ANY_PURCHASE_ACCOMPLISH = "is_any_purchase_accomplish";
	public const string TOTAL_SPEND_COINS = "total_spend_coins";
	public const string TOTAL_SPEND_GEMS = "total_spend_gems";
	public const string TOTAL_SPEND_REAL_MONEY = "total_spend_real_money";

	//Offerwall
	public const string IS_OFFERWALL_TYPE_GENERATED = "is_offerwall_type_generated";
	/// <summary>
	/// "first_lounch_date" is a separate entry from FIRST_LAUNCH_TIME's "first_launch_time".
	/// </summary>
	public const string FIRST_LOUNCH_DATE = "first_lounch_date";
	public const string CURRENT_OFFERWALL_TYPE = "current_offerwall_type";
	public const string LAST_POPUP_OFFERWALL_PROPOSAL_DATE = "last_popup_offerwall_proposal_date";
	public const string LAST_UPGRADE_BUTTON_DATE = "last_upgrade_button_date";
	public const string LAST_DIAMOND_BUTTON_DATE = "last_diamond_button_date";
	public const string LAST_OFFERWALL_PROPOSAL = "last_offerwall_proposal";
	public const string LAST_OFFERWALL_ENTER = "last_offerwall_enter";

	//Debug
	public const string IS_DEBUG_FEATURE_ACTIVATED = "is_debug_feature_activated";

	//Notification
	public const string LAST_CARDS_GENERATION_DATE = "last_cards_generation_date";
	public const string CARDS_GENERATION_LIST = "cards_generation_list";
	public const string IS_CARDS_NOTIFICATION_NEEDED = "is_cards_notification_needed";
	
	//Offer tanks
	public const string LAST_TANK_OFFER_TIME = "last_tank_offer_time";
	public const string LAST_TANK_OFFER_TYPE = "last_tank_offer_type";
	public const string SHOWED_OFFER_TANKS = "showed_offer_tanks";
	public const string TANKS_OFFER_GROUP_NUMBER = "tanks_offer_group_number";
	public const string IS_TANK_OFFER_ABTEST_GENERATED = "is_tank_offer_abtest_generated";

	//Tank survey
	public const string PLAYED_TANKS = "played_tanks";
	
	//Analytics Predict
	public const string LAST_PREDICT_SENT_EVENT = "lastPredictSentEvent";
	public const string WAS_SENT_FIRST_PREDICT_EVENT = "wasSentFirstPredictEvent";
	public const string WAS_SENT_SECOND_PREDICT_EVENT = "wasSentSecondPredictEvent";
	public const string WAS_SENT_THIRD_PREDICT_EVENT = "wasSentThirdPredictEvent";
	/// <summary>
	/// "wasSentFouthPredictEvent" is kept with this spelling, camelCase like the other predict
	/// keys.
	/// </summary>
	public const string WAS_SENT_FOUTH_PREDICT_EVENT = "wasSentFouthPredictEvent";

}
