/// <summary>
/// Shake kinds; Default is 0, while None is the explicit value 4.
/// </summary>
public enum CameraShakeType
{
	Default = 0,
	MediumShake = 1,
	HardShake = 2,
	EasyShake = 3,
	None = 4,
	TankDeathShake = 5,
	StoneFall = 6
}
