using UnityEngine;

[CreateAssetMenu(fileName = "LLAppsflyerSettings")]
public class LLAppsflyerSettings : ScriptableSingleton<LLAppsflyerSettings>
{
	[Header("App ID")]
	public string appID = string.Empty;

	[Header("Dev key")]
	public string devKey = string.Empty;

	public static string AppID()
	{
		return Instance.appID;
	}

	public static string DevKey()
	{
		return Instance.devKey;
	}
}
