public enum UpgradeLevelType
{
	UpgradeTank,
	UpgradeWeapon
}
