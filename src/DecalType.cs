/// <summary>
/// Decal kinds numbered 0 to 15; None is 0, the value of an unset field.
/// </summary>
public enum DecalType
{
	None = 0,
	Explosion_1 = 1,
	Explosion_2 = 2,
	Explosion_3 = 3,
	Fire_1 = 4,
	RailGun = 5,
	Frostbite = 6,
	Frostblast = 7,
	Nuke = 8,
	Auger = 9,
	Acid_1 = 10,
	Acid_2 = 11,
	AssaultDrones = 12,
	Lightning = 13,
	Hyperblast = 14,
	Flash = 15
}
