using System;

public static class AndroidSettingUtils
{
	public static string[] SplitString(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return new string[0];
		}

		return value.Split(new[] { AndroidUtilsConstants.GRADLE_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
	}

	public static bool IsArraysEquals(string[] first, string[] second)
	{
		int firstLength = first == null ? 0 : first.Length;
		int secondLength = second == null ? 0 : second.Length;

		if (firstLength != secondLength)
		{
			return false;
		}

		for (int i = 0; i < firstLength; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}

		return true;
	}
}
