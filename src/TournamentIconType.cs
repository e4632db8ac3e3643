public class TournamentIconType
{
	public const string NONE = "";
	public const string TOURNAMENT_1 = "icon_tournament_1";
	public const string TOURNAMENT_2 = "icon_tournament_2";
	public const string TOURNAMENT_3 = "icon_tournament_3";
	public const string TOURNAMENT_4 = "icon_tournament_4";
	public const string TOURNAMENT_5 = "icon_tournament_5";
	public const string TOURNAMENT_6 = "icon_tournament_6";
}
