using System;

public static class CustomGUI
{
	public static event Action OnDebugGUI;

	public static void DrawDebugGUI()
	{
		if (CustomDebug.Enable && OnDebugGUI != null)
		{
			OnDebugGUI();
		}
	}
}
