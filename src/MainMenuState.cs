/// <summary>
/// Main menu phases: mode selection, tank selection, weapon upgrades and tournament views.
/// </summary>
public enum MainMenuState
{
	SelectGameMode,
	SelectTank,
	UpgradeWeapons,
	Tournament,
	TournamentResult,
}
