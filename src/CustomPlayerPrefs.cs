using System;
using System.Globalization;
using UnityEngine;

public static class CustomPlayerPrefs
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value, bool saveNow = false)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		SaveIfNeeded(saveNow);
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value, bool saveNow = false)
	{
		PlayerPrefs.SetInt(key, value);
		SaveIfNeeded(saveNow);
	}

	public static float GetFloat(string key, float defaultValue = 0f)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat(string key, float value, bool saveNow = false)
	{
		PlayerPrefs.SetFloat(key, value);
		SaveIfNeeded(saveNow);
	}

	public static string GetString(string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value, bool saveNow = false)
	{
		PlayerPrefs.SetString(key, value);
		SaveIfNeeded(saveNow);
	}

	public static DateTime GetDateTime(string key, DateTime defaultValue = default(DateTime))
	{
		long binary;
		if (PlayerPrefs.HasKey(key) && long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out binary))
		{
			return DateTime.FromBinary(binary);
		}
		return defaultValue;
	}

	public static void SetDateTime(string key, DateTime value, bool saveNow = false)
	{
		SetString(key, value.ToBinary().ToString(CultureInfo.InvariantCulture), saveNow);
	}

	public static T GetEnumValue<T>(string key, T defaultValue) where T : struct, Enum
	{
		T result;
		if (PlayerPrefs.HasKey(key) && Enum.TryParse(PlayerPrefs.GetString(key), out result))
		{
			return result;
		}
		return defaultValue;
	}

	public static void SetEnumValue<T>(string key, T value, bool saveNow = false) where T : struct, Enum
	{
		SetString(key, value.ToString(), saveNow);
	}

	private static void SaveIfNeeded(bool saveNow)
	{
		if (saveNow)
		{
			PlayerPrefs.Save();
		}
	}
}
