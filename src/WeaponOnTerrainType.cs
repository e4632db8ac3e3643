public enum WeaponOnTerrainType
{
	None = 0,
	Flame = 1,
	Ice = 2,
	Acid = 3,
	Radiation = 4,
	Smoke = 5,
	RepairZone = 6,
	IceAndFlame = 7
}
