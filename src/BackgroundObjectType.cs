/// <summary>
/// Background object kinds; None is 0, the default for new fields.
/// </summary>
public enum BackgroundObjectType
{
	None = 0,
	Falling = 1,
	Destroying = 2
}
