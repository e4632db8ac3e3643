public enum BonusType
{
	Weapon = 0,
	Health = 1,
	WeaponRegular = 2
}
