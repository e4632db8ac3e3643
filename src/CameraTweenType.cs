/// <summary>
/// Camera tween kinds 0 to 11; StartWeaponFly, not Default, is the zero value.
/// </summary>
public enum CameraTweenType
{
	StartWeaponFly = 0,
	StartTankReview = 1,
	Linear = 2,
	RailgunFly = 3,
	Default = 4,
	FastSwipe = 5,
	WeaponFly = 6,
	ToTankFly = 7,
	ScaleBounce = 8,
	TankSwitcherCurve = 9,
	ScaleBounceOnPosition = 10,
	ExtremeWeaponCurve = 11
}
