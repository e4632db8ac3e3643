public enum WeaponActionType
{
	Simple = 0,
	Physic = 1,
	Bounces = 2,
	Divided = 3,
	DestroyTerrain = 4
}
