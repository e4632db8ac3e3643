public enum WeaponActivationType
{
	Collision = 0,
	Distance = 1,
	Position = 2,
	Rotation = 3,
	Timer = 4,
	Velocity = 5
}
