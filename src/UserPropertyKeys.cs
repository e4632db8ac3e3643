public static class UserPropertyKeys
{
	public const string TOTAL_SPEND_BUCKS = "total_spend_bucks";
	public const string TOTAL_PURCHASES_COUNT = "total_purchases_count";
	public const string TOTAL_MINUTES_IN_GAME = "total_minutes_in_game";
	public const string CHEATERS = "cheaters";
	public const string SESSIONS_COUNT = "sessions_count";
	public const string MATCHES_COUNT = "matches_count";
	public const string TOTAL_SPEND_COINS = "total_spend_coins";
	public const string TOTAL_SPEND_GEMS = "total_spend_gems";
	public const string PURCHASE_PREDICT_VALUE = "purchase_predict_value";
	public const string DIAMOND_MEMBERSHIP_TYPE = "diamond_membership_type";
}
