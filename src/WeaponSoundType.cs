public enum WeaponSoundType
{
	OnFly = 0,
	OnCollision = 1,
	OnCollissionForTank = 2,
	OnExplosion = 3,
	IdleSound = 4,
	AdditionalSound = 5
}
