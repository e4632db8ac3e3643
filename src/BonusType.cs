/// <summary>
/// Bonus kinds with explicit values 0, 1, 2, 5, 6; none uses 3 or 4.
/// </summary>
public enum BonusType
{
	Weapon = 0,
	Health = 1,
	WeaponRegular = 2,
	Supply = 5,
	WeaponBarInfo = 6
}
