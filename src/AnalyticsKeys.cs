/*
 * Holds fixed strings for analytics event names, event parameter names and values, marketing event
 * names and remote setting keys, plus three number lists and one currency code. No method runs
 * logic; every field is static and grouped by use into nested types, so callers read qualified
 * names such as AnalyticsKeys.ParametersKeys.UnlockTypes.INAPP. Most fields are static but neither
 * const nor readonly, so any code can reassign them at run time and every later reader sees the
 * new value.
 */
using System.Collections.Generic;

/// <summary>
/// A struct with no instance fields, so an instance carries no data and the type serves only as an
/// outer name. Its static field initializers run in textual order before the first static field is
/// read.
/// </summary>
public struct AnalyticsKeys
{
	/// <summary>
	/// These are const, so the compiler copies each string into every caller at build time, and a
	/// changed value reaches other assemblies only after they are rebuilt. The values follow
	/// predict_purchase_0_N for N from 6 to 9.
	/// </summary>
	public class MachineLearningKeys{
		public const string PREDICT_PURCHASE_0_6 = "predict_purchase_0_6";
		public const string PREDICT_PURCHASE_0_7 = "predict_purchase_0_7";
		public const string PREDICT_PURCHASE_0_8 = "predict_purchase_0_8";
		public const string PREDICT_PURCHASE_0_9 = "predict_purchase_0_9";
	}

	/// <summary>
	/// Both prefixes end with an underscore. This type keeps them apart from the number lists below
	/// and never joins the two.
	/// </summary>
	public const string RETENTION_PREFIX = "retention_";
	public const string RETURN_PREFIX = "return_";

	/// <summary>
	/// readonly fixes only which list each field points to. Callers can still Add, Remove or Clear
	/// items, and since every reader shares the one list, such a change is seen everywhere. This
	/// list starts with 2 and 3; the next two start with one item each.
	/// </summary>
	public static readonly List<int> RETENTION_DAYS_EVENT_NUMBERS = new List<int> { 2, 3 };
	public static readonly List<int> RETURN_DAYS_EVENT_NUMBERS = new List<int> { 1 };
	public static readonly List<int> RETURN_COUNT_EVENT_NUMBERS = new List<int> { 5 };

	/// <summary>
	/// From here on the event names are mutable static strings rather than const, so each use reads
	/// the current value at run time.
	/// </summary>
	public static string VIDEO_TIME = "video_time";
	public static string VIDEO_REQUEST = "video_request";
	public static string VIDEO_SHOW = "video_show";
	public static string VIDEO_CLICK = "video_click";

	public static string INTERSTITIAL_REQUEST = "interstitial_request";
	public static string INTERSTITIAL_TIME = "interstitial_time";
	public static string INTERSTITIAL_SHOW = "interstitial_show";
	public static string INTERSTITIAL_CLICK = "interstitial_click";

	public static string BANNER_CLICK = "banner_click";

	public static string PURCHASE_FIRST = "purchase_first";
	public static string PURCHASE_SECOND = "purchase_second";
	public static string PURCHASE_THIRD = "purchase_third";

	/// <summary>
	/// Each subscription flow has its own step names. The start and foolish flows have show, try,
	/// done and skip, the button flow has no skip name, and the restore flow has only try and done.
	/// </summary>
	public static string SUBSCRIPTION_START_SHOW = "subscription_start_show";
	public static string SUBSCRIPTION_START_TRY = "subscription_start_try";
	public static string SUBSCRIPTION_START_DONE = "subscription_start_done";
	public static string SUBSCRIPTION_START_SKIP = "subscription_start_skip";

	public static string SUBSCRIPTION_FOOLISH_TRY = "subscription_foolish_try";
	public static string SUBSCRIPTION_FOOLISH_SHOW = "subscription_foolish_show";
	public static string SUBSCRIPTION_FOOLISH_DONE = "subscription_foolish_done";
	public static string SUBSCRIPTION_FOOLISH_SKIP = "subscription_foolish_skip";

	public static string SUBSCRIPTION_BUTTON_TRY = "subscription_button_try";
	public static string SUBSCRIPTION_BUTTON_SHOW = "subscription_button_show";
	public static string SUBSCRIPTION_BUTTON_DONE = "subscription_button_done";

	public static string SUBSCRIPTION_START_RESTORE_TRY  = "subscription_start_restore_try";
	public static string SUBSCRIPTION_START_RESTORE_DONE = "subscription_start_restore_done";

	public static string OFFERWALL_POPUP_SHOW  = "offerwall_popup_show";
	public static string OFFERWALL_POPUP_SKIP  = "offerwall_popup_skip";
	public static string OFFERWALL_POPUP_CLICK  = "offerwall_popup_click";
	public static string OFFERWALL_BUTTON_CLICK = "offerwall_button_click";
	public static string OFFERWALL_GET_REWARD = "offerwall_get_reward";
	public static string OFFERWALL_ENTER = "offerwall_enter";

	public static string TUTORIAL_1_START  = "tutorial_1_start";
	public static string TUTORIAL_1_FINISH = "tutorial_1_finish";
	public static string TUTORIAL_2_START  = "tutorial_2_start";
	public static string TUTORIAL_2_FINISH = "tutorial_2_finish";

	public static string MATCH_START  = "match_start";
	public static string MATCH_FINISH = "match_finish";

	public static string UNLOCK_CONTENT = "unlock_content";
	public static string UPGRADE_CONTENT = "upgrade_content";

	public static string UNLOCK_WITH_COINS = "unlock_with_coins";
	public static string UNLOCK_WITH_GEMS  = "unlock_with_gems";
	public static string UNLOCK_WITH_AD   = "unlock_with_ad";
	public static string UNLOCK_WITH_INVITES  = "unlock_with_invites";
	public static string UNLOCK_WITH_INSTAGRAM  = "unlock_with_instagram";
	public static string SPEND_INGAME_CURRENCY = "spend_ingame_currency";

	public static string INVITE_TRY  = "invite_try";
	public static string INVITE_SHOW = "invite_show";
	public static string INVITE_SKIP = "invite_skip";
	public static string INVITE_COMPLETED = "invite_completed";

	public static string INSTAGRAM_TRY = "instagram_try";
	public static string INSTAGRAM_SHOW = "instagram_show";
	public static string INSTAGRAM_SKIP = "instagram_skip";
	public static string INSTAGRAM_COMPLETED = "instagram_completed";

	/// <summary>
	/// These per-network names share no single word order: the first two put the network before the
	/// ad kind and the next two put it after. The two load names also differ in shape, so no single
	/// template builds them all.
	/// </summary>
	public static string VIDEO_IRONSOURCE_SHOW = "ironsource_video_show";
	public static string INTERSTITIAL_IRONSOURCE_SHOW = "ironsource_interstitial_show";
	public static string VIDEO_APPLOVIN_SHOW = "video_applovin_show";
	public static string INTERSTITIAL_APPLOVIN_SHOW = "interstitial_applovin_show";
	public static string AF_ADMOB_LOAD_AD = "af_admob_load";
	public static string TJ_ADMOB_LOAD_AD = "admob_load_ad";
	public static string BANNER_LOAD = "banner_load";

	/// <summary>
	/// An ISO 4217 currency code rather than an event name, kept here with the event strings.
	/// </summary>
	public static string TRANSACTION_CURRENCY  = "USD";

	public static string UNLOCK_MODE = "unlock_mode";


	/// <summary>
	/// Session milestones use the stem "sessions_count_" with an s, while Marketing.SESSION_COUNT
	/// is "session_count_". Appending 3 to the latter gives "session_count_3", which does not equal
	/// SESSION_COUNT_3.
	/// </summary>
	public static string SESSION_COUNT_3 = "sessions_count_3";
	public static string SESSION_COUNT_10 = "sessions_count_10";
	public static string SESSION_COUNT_15 = "sessions_count_15";
	public static string SESSION_COUNT_20 = "sessions_count_20";
	public static string SESSION_COUNT_30 = "sessions_count_30";


	/// <summary>
	/// The match milestones are 1, 3, 7, 15, 30, 60, 80 and 100. Marketing.MATCHES_COUNT plus 15
	/// gives "matches_count_15", the same string as MATCHES_COUNT_15, whereas
	/// ParametersKeys.MATCHES_COUNT has no trailing underscore.
	/// </summary>
	public static string MATCHES_COUNT_1 = "matches_count_1";
	public static string MATCHES_COUNT_3 = "matches_count_3";
	public static string MATCHES_COUNT_7 = "matches_count_7";
	public static string MATCHES_COUNT_15 = "matches_count_15";
	public static string MATCHES_COUNT_30 = "matches_count_30";
	public static string MATCHES_COUNT_60 = "matches_count_60";
	public static string MATCHES_COUNT_80 = "matches_count_80";
	public static string MATCHES_COUNT_100 = "matches_count_100";
	

	public static string REVIVE_USED = "revive_used";
	public static string REVIVE_DECLINE = "revive_decline";

	public static string PURCHASE_STARTER_PACK = "purchase_starter_pack";
	public static string PURCHASE_UPGRADE_PACK = "purchase_upgrade_pack";
	public static string PURCHASE_NO_ADS = "purchase_no_ads";
	public static string PURCHASE_COINS = "purchase_coins";
	public static string PURCHASE_GEMS = "purchase_gems";

	public static string TOURNAMENT_START = "tournament_start";
	public static string TOURNAMENT_WIN = "tournament_win";
	public static string TOURNAMENT_LOSE = "tournament_lose";

	public static string TOURNAMENT_REVIVE_ACCEPT = "tournament_revive_accept";
	public static string TOURNAMENT_REVIVE_DECLINE = "tournament_revive_decline";


	/// <summary>
	/// The values are difficulty words, not wave numbers: WAVE_1_CLEAR holds "easy", WAVE_2_CLEAR
	/// "normal" and WAVE_3_CLEAR "legendary". Go by the value when matching reported data.
	/// </summary>
	public static string WAVE_1_CLEAR = "easy";
	public static string WAVE_2_CLEAR = "normal";
	public static string WAVE_3_CLEAR = "legendary";

	public static string DAILY_GIFT_CLAIMED = "daily_gift_claimed";
	/// <summary>
	/// The field names say QEST while the strings say mission, so search by value when tracing
	/// these events.
	/// </summary>
	public static string DAILY_QEST_COMPLITED = "daily_mission_complited";
	public static string DAILY_QEST_CLAIMED = "daily_mission_claimed";
	public static string DAILY_CHEST_COMPLITED = "daily_chest_complited";
	public static string DAILY_CHEST_CLAIMED = "daily_chest_claimed";

	public static string POPUP_UPGRADE_PACK_SHOW = "popup_upgrade_pack_show";

	/// <summary>
	/// Unlike the lower-case event names around it, this value mixes case ("AB_group").
	/// </summary>
	public static string AB_GROUP = "AB_group";
	public static string CARDS_MENU = "cards_menu";

	public static string SESSION_START_INTERNET =  "session_start_internet";
	public static string SESSION_START_NOINTERNET =  "session_start_nointernet";

	/// <summary>
	/// Parameter names and the values sent with them share this class and its nested classes, so
	/// some strings repeat. FREE here and UnlockTypes.FREE are both "free", and whoever receives
	/// the string cannot tell which constant produced it.
	/// </summary>
	public class ParametersKeys
	{
		public static string PRODUCT_ID = "product_id";
		public static string CURRENCY_TYPE = "currency_type";
		public static string CURRENCY_AMOUNT = "currency_amount";
		public static string CONTENT_TYPE = "content_type";
		public static string CONTENT_CLASS = "content_class";
		public static string UNLOCK_TYPE = "unlock_type";
		public static string UPGRADE_VALUE = "upgrade_value";
		public static string MINUTES_GAME = "minutes_in_game";
		public static string PLACEMENT = "placement";
		public static string SIZE = "size";
		public static string MODE_TYPE = "mode_type";
		public static string VALIDATION_STATE = "validation_state";
		public static string MATCHES_COUNT = "matches_count";
		public static string MATCH_TYPE = "match_type";
		public static string RESULT_TYPE = "result_type";
		/// <summary>
		/// WIN holds upper-case "WIN" while DEFEAT holds lower-case "lose", so the two result
		/// values differ in case as well as wording, and a case-sensitive comparison must use them
		/// exactly.
		/// </summary>
		public static string WIN = "WIN";
		public static string DEFEAT = "lose";
		public static string REVIVE_TYPE = "revive_type";
		public static string FREE = "free";
		public static string NAME = "name";
		public static string REVENUE = "revenue";

		/// <summary>
		/// This is the same string, "video", as Marketing.VIDEO_AD_TYPE.
		/// </summary>
		public static string VIDEO = "video";

		public static string VALUE = "value";

		public static string TOURNAMENT = "tournament";

		public static string TOURNAMENT_LEVEL = "tournament_lvl";
		public static string WAVE_LEVEL = "wave_lvl";

		/// <summary>
		/// ONE and MANY follow this key with the values "one" and "many".
		/// </summary>
		public static string TOURNAMENT_RESET_TYPE = "tournament_reset_type";
		public static string ONE = "one";
		public static string MANY = "many";

		public static string REWARD_COUNT = "revard_count";
		public static string IVITES_COUNT = "invites_count";

		public static string INSTAGRAM_TYPE = "instagram_type";
		public static string PRICE = "price";

		/// <summary>
		/// This set mixes payment routes with currency names. COINS and GEMS repeat CurrencyType's
		/// values, and BUCKS has no CurrencyType counterpart.
		/// </summary>
		public class UnlockTypes
		{
			public static string INGAME_PURCHASE = "ingame_purchase";
			public static string INAPP = "inapp";
			public static string FREE = "free";
			public static string DIAMOND_MEMBERSHIP = "diamond_membership";

			public static string COINS = "coins";
			public static string GEMS = "gems";
			public static string BUCKS = "bucks";
		}

		public class CurrencyType
		{
			public static string COINS = "coins";
			public static string GEMS = "gems";
		}

		public class ContentClass
		{
			public static string TANK = "tank";
			public static string WEAPON = "weapon";
		}

		/// <summary>
		/// TANK and WEAPON equal ContentClass.TANK and WEAPON. REVIVE and TOURNAMENT_RESET equal
		/// VideoType.REVIVE and RESET_TOURNAMENT, so each of those strings can arrive under either
		/// nesting.
		/// </summary>
		public class PurchaseType
		{
			public static string TANK = "tank";
			public static string WEAPON = "weapon";
			public static string UPGRADE_TANK = "upgrade_tank";
			public static string UPGRADE_WEAPON = "upgrade_weapon";
			public static string CHEST = "chest";
			public static string REVIVE = "revive";
			public static string TOURNAMENT_RESET = "reset_tournament";
			public static string TANK_CARD = "tank_card";
			public static string WEAPON_CARD = "weapon_card";
		}

		/// <summary>
		/// Field names and values do not always match: CARD is "cards", RESULT_CHEST is
		/// "chest_result" and FREE_CHEST is plain "chest".
		/// </summary>
		public class VideoType
		{
			public static string REVIVE = "revive";
			public static string REVIVE_TOURNAMENT = "revive_tournament";
			public static string CARD = "cards";
			public static string RESULT_CHEST = "chest_result";
			public static string RESET_TOURNAMENT = "reset_tournament";
			public static string PROPOSAL = "proposal";
			public static string FREE_CHEST = "chest";
			public static string TEST = "test";
		}

		/// <summary>
		/// Each of tanks 1 and 2 has a name key and a _level key. The content type keys follow the
		/// same 1 and 2 split, with CONTENT_TYPE_LEVEL as an unnumbered form spelled "lvl".
		/// </summary>
		public static string TANK_1 = "tank1";
		public static string TANK_1_LEVEL = "tank1_level";

		public static string TANK_2 = "tank2";
		public static string TANK_2_LEVEL = "tank2_level";

		public static string CONTENT_TYPE_1 = "content_type_1";
		public static string CONTENT_TYPE_2 = "content_type_2";

		public static string CONTENT_TYPE_LEVEL = "content_type_lvl";

		public static string CONTENT_TYPE_LEVEL_1 = "content_type_lvl1";
		public static string CONTENT_TYPE_LEVEL_2 = "content_type_lvl2";

		public static string VS_FRIENDS_MODE = "vs_friend_mode";
		public static string MULTIPLAYER_MODE = "mulitplayer_mode";

		public static string TOURNAMENT_MODE = "tournament_mode";

		public static string DAY = "day";

		/// <summary>
		/// An ad-kind key followed by four values. FB_INTERSTITIAL equals
		/// Marketing.INTERSTITIAL_AD_TYPE, but FB_VIDEO is "rewarded_video" while
		/// Marketing.VIDEO_AD_TYPE is "video".
		/// </summary>
		public static string FB_AD_TYPE = "ad_type";
		public static string FB_BANNER = "banner";
		public static string FB_INTERSTITIAL = "interstitial";
		public static string FB_VIDEO = "rewarded_video";
		public static string FB_NATIVE = "native";

	}

	/// <summary>
	/// A plain class, not a static one, so it can be instantiated, though an instance holds nothing
	/// because every field is static.
	/// </summary>
	public class Marketing
	{
		public static string APPSFLYER_SUPERSONIC_AD_EVENT  = "af_ironsource_show";
		public static string APPSFLYER_APPLOVIN_AD_EVENT  = "af_applovin_show";

		public static string TENJIN_SUPERSONIC_AD_EVENT = "tj_ironsource_show";
		public static string TENJIN_APPLOVIN_AD_EVENT = "tj_applovin_show";

		public static string VIDEO_AD_TYPE = "video";
		public static string INTERSTITIAL_AD_TYPE  = "interstitial";

		public static string APPLOVIN_SHOW_MONETIZED = "applovin_show_monetized";
		public static string SUPERSONIC_SHOW_MONETIZED = "supersonic_show_monetized";

		public static string AF_PURCHASE = "purchase";

		/// <summary>
		/// Only the threshold names live here, stepping 20, 35 and 50 for loads and 10, 20 and 30
		/// for each network's shows. The counters that reach those thresholds are kept elsewhere.
		/// </summary>
		public static string ADMOB_BANNER_LOAD_20_TIMES = "admob_load_20_times";
		public static string ADMOB_BANNER_LOAD_35_TIMES = "admob_load_35_times";
		public static string ADMOB_BANNER_LOAD_50_TIMES = "admob_load_50_times";

		public static string APPLOVIN_SHOW_10_TIMES = "applovin_show_10_times";
		public static string APPLOVIN_SHOW_20_TIMES = "applovin_show_20_times";
		public static string APPLOVIN_SHOW_30_TIMES = "applovin_show_30_times";

		public static string IRONSOURCE_SHOW_10_TIMES = "ironsource_show_10_times";
		public static string IRONSOURCE_SHOW_20_TIMES = "ironsource_show_20_times";
		public static string IRONSOURCE_SHOW_30_TIMES = "ironsource_show_30_times";

		public static string SUBSCRIPTION_FREE = "subscription_free";
		public static string SUBSCRIPTION_DIAMONDWEEKLY = "subscription_diamondweekly";

		/// <summary>
		/// These three stems end with an underscore, unlike the full names around them. For
		/// example, 2 appended to PURCHASE_COUNT gives "purchase_count_2".
		/// </summary>
		public static string SESSION_COUNT = "session_count_";
		public static string PURCHASE_COUNT = "purchase_count_";
		public static string MATCHES_COUNT = "matches_count_";

		public static string TAPJOY_OFFERWALL_REWARD = "af_tapjoy_offerwall_reward";
		public static string IRONSOURCE_OFFERWALL_REWARD = "af_ironsource_offerwall_reward";

		/// <summary>
		/// Unlike the snake_case names in this class, these two are PascalCase ("AdClick",
		/// "AdImpression").
		/// </summary>
		public static string FB_AD_CLICK = "AdClick";
		public static string FB_AD_IMPRESSION = "AdImpression";
	}

	/// <summary>
	/// The only static class among the nested types, so it cannot be instantiated. Its key strings
	/// are PascalCase, unlike the snake_case event names.
	/// </summary>
	public static class RemoteSettingsKeys
	{

		public static string REMOTE_KEY_IS_FORCE_OFFERWALL = "ForceOfferwall";

		public static string REMOTE_KEY_OFFERWALL_TYPE = "OfferwallType";

		public static string REMOTE_KEY_FULL_SCREEN_SUBSCRIPTION_POPUP_BUTTON_LABEL = "FullScreenSubscriptionPopupButtonLabel";
		public static string REMOTE_KEY_FULL_SCREEN_POPUP_TYPE = "FirstLaunchPopupType";

		public static string FLY_WEAPON_RS_KEY = "IsEnableFlyWeaponCardsOnStartMatch";

		public static string IS_ENABLE_BADGE_ICON_REMOTE_KEY = "IsEnableBadgeIcon";

		public static string REMOTE_KEY_OFFERWALL_COEF = "OfferwallCoef";

		public static string CROSS_PROMO_WITH_FOOLISH_INTERSTISIAL = "CrossPromoWithFoolishisInterstitial";

		public static string REMOTE_UPGRADE_PACK = "UpgradePack";
		/// <summary>
		/// The only int in this class. It sits beside REMOTE_UPGRADE_PACK and, like the strings, is
		/// static and not readonly, so it can be reassigned.
		/// </summary>
		public static int REMOTE_UPGRADE_PACK_DEFAULT = -1;

		public static string TAPJOY_OFFERWALL_NOMINAL_VALUE = "TapJoyOfferWallNominalValue";
		public static string TAPJOY_OFFERWALL_COEFFICIENT = "TapJoyOfferWallCoefficient";
	}
}
