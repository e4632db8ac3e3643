public enum WeaponFlyType
{
	PhysicalArc = 0,
	Direct = 1
}
