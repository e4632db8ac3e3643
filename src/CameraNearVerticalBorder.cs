/// <summary>
/// Vertical border the camera is near; None (0) is the default.
/// </summary>
public enum CameraNearVerticalBorder
{
	None = 0,
	DownBorder = 1,
	UpBorder = 2
}
