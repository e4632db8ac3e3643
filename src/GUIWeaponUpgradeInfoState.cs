/// <summary>
/// Upgrade info states, from not available (0) up to MaxLevel (3).
/// </summary>
internal enum GUIWeaponUpgradeInfoState
{
	UpgradeIsNotAvailable = 0,
	UpgradeIsAvailable = 1,
	UpgradeButtonEnable = 2,
	MaxLevel = 3
}
