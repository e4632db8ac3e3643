using UnityEngine;

[CreateAssetMenu(fileName = "LLTapdaqSettings")]
public class LLTapdaqSettings : ScriptableSingleton<LLTapdaqSettings>
{
	[Header("App ID")]
	public string appID = string.Empty;

	[Header("Client key")]
	public string clientKey = string.Empty;

	[Header("Placement tag")]
	public string placementTag = "default";

	public static string AppID()
	{
		return Instance.appID;
	}

	public static string ClientKey()
	{
		return Instance.clientKey;
	}

	public static string PlacementTag()
	{
		return Instance.placementTag;
	}
}
