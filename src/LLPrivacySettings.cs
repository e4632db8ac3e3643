using UnityEngine;

[CreateAssetMenu(fileName = "LLPrivacySettings")]
public class LLPrivacySettings : ScriptableSingleton<LLPrivacySettings>
{
	[Header("Server")]
	public string serverUri = "https://privacy.example";
	public string termsOfUseUri = "https://privacy.example/terms";

	[Header("Credentials")]
	public string appId = string.Empty;
	public string secretKey = string.Empty;
	public string publisherId = string.Empty;

	[Header("Timings")]
	public float secondsForSendDataOnServer = 30f;
	public float additionalDelayBeforeFirstGDPRPopup = 0f;
	public int maxSecondsBeforeEeaLocationResponse = 5;

	public static string ServerUri
	{
		get { return Instance.serverUri; }
	}

	public static string TermsOfUseUri
	{
		get { return Instance.termsOfUseUri; }
	}

	public static string AppId
	{
		get { return Instance.appId; }
	}

	public static string SecretKey
	{
		get { return Instance.secretKey; }
	}

	public static string PublisherId
	{
		get { return Instance.publisherId; }
	}

	public static bool IsDebugBuild
	{
		get { return Debug.isDebugBuild; }
	}

	public static float SecondsForSendDataOnServer
	{
		get { return Instance.secondsForSendDataOnServer; }
	}

	public static float AdditionalDelayBeforeFirstGDPRPopup
	{
		get { return Instance.additionalDelayBeforeFirstGDPRPopup; }
	}

	public static int MaxSecondsBeforeEeaLocationResponse
	{
		get { return Instance.maxSecondsBeforeEeaLocationResponse; }
	}
}
