using System;

public static class ActionExtension
{
	public static void SafeInvoke(this Action action)
	{
		if (action != null)
		{
			action();
		}
	}

	public static void SafeInvoke<T>(this Action<T> action, T value)
	{
		if (action != null)
		{
			action(value);
		}
	}
}
