// Stands in for 2D Toolkit's tk2dSystem (studio-modified: IsRetina picks the 2x sprite set).
using UnityEngine;

public static class tk2dSystem
{
	public const int RetinaMinScreenSide = 720;

	public static bool IsRetina
	{
		get { return Mathf.Min(Screen.width, Screen.height) >= RetinaMinScreenSide; }
	}
}
