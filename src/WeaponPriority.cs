public enum WeaponPriority
{
	None = 0,
	Rare = 1,
	Epic = 2
}
