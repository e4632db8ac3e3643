/// <summary>
/// Background kinds; None is 0, so an unset value means no background.
/// </summary>
public enum BackgroundType
{
	None = 0,
	Canyon = 1,
	Chinatown = 2,
	Port = 3,
	CanyonTest = 4
}
