/// <summary>
/// Numbering starts at 1, so a default-initialized value, 0, matches no named mission.
/// </summary>
public enum DailyMissionType
{
	DamageTanks = 1,
	KillTanks = 2,
	DriveMiles = 3,
	PickUpBoxes = 4,
	KillTankType = 5,
	WinMultiplayerGame = 6,
	UpgradeSomething = 7,
	Fires = 8
}
