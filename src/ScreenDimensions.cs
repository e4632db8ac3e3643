using UnityEngine;

public static class ScreenDimensions
{
	public static float Width
	{
		get { return Screen.width * GUIManager.GuiScale; }
	}

	public static float Height
	{
		get { return Screen.height * GUIManager.GuiScale; }
	}
}
