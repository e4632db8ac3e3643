using UnityEngine;

[CreateAssetMenu(fileName = "LLStoreSettings")]
public class LLStoreSettings : ScriptableSingleton<LLStoreSettings>
{
	[Header("Google Play license key")]
	public string googlePlayAppPublicKey = string.Empty;

	public static string GooglePlayAppPublicKey()
	{
		return Instance.googlePlayAppPublicKey;
	}
}
