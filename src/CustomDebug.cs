using UnityEngine;

public static class CustomDebug
{
	public static readonly bool Enable = false;

	public static void Log(object message)
	{
		if (Enable)
		{
			Debug.Log(message);
		}
	}

	public static void Log(object message, Object context)
	{
		if (Enable)
		{
			Debug.Log(message, context);
		}
	}

	public static void LogWarning(object message)
	{
		if (Enable)
		{
			Debug.LogWarning(message);
		}
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
