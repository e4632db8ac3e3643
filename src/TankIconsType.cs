public class TankIconsType
{
	public const string NONE = "";
	public const string LEVEL_0 = "icon_tank_level_0";
	public const string LEVEL_1 = "icon_tank_level_1";
	public const string LEVEL_2 = "icon_tank_level_2";
	public const string LEVEL_3 = "icon_tank_level_3";
	public const string LEVEL_4 = "icon_tank_level_4";
	public const string LEVEL_5 = "icon_tank_level_5";
	public const string LEVEL_6 = "icon_tank_level_6";
}
