public enum WeaponEffectType
{
	IdleEffect = 0,
	SecondIdleEffect = 1,
	Trail = 2,
	OnShoot = 3,
	AfterShoot = 4,
	OnActivate = 5,
	OnCollision = 6,
	OnHit = 7,
	OnDivide = 8,
	OnExplosion = 9,
	AdditionalEffect = 10,
	SecondAdditionalEffect = 11,
	ThirdAdditionalEffect = 12,
	FourthAdditionalEffect = 13
}
