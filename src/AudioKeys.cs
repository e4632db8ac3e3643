public static class AudioKeys
{
	public const string BUTTON_CLICK = "BUTTON_CLICK";
	public const string BUTTON_CLICK_BACK = "BUTTON_CLICK_BACK";
	public const string BUTTON_BATTLE = "BUTTON_BATTLE";
	public const string SWITCH_SCREEN = "SWITCH_SCREEN";
	public const string COIN_COUNTER = "coinCounter";
	public const string NO_MONEY_CLICK = "noMoneyClick";

	public static class Announcer
	{
		public const string HIT = "hit";
		public const string MISS = "miss";
		public const string VICTORY = "victory";
		public const string DEFEAT = "defeat";
		public const string FUEL_RAN_OUT = "fuel_ran_out";
		public const string TANK_CANT_MOVE = "tank_cant_move";
		public const string ENEMY_TANK_CANT_MOVE = "enemy_tank_cant_move";
		public const string PICKED_UP_BOX = "picked_up_box";
		public const string PICKED_UP_REGULAR_BOX = "picked_up_regular_box";
	}
}
