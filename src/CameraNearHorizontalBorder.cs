/// <summary>
/// Horizontal border the camera is near; None (0) is the default.
/// </summary>
public enum CameraNearHorizontalBorder
{
	None = 0,
	LeftBorder = 1,
	RightBorder = 2
}
