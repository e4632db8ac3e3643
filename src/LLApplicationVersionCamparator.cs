using UnityEngine;

public sealed class LLApplicationVersionCamparator
{
	private const string METHOD_IS_NOT_LATEST = "LLApplicationVersionIsNotTheLatest";

	public static bool IsCurrentGameVersionNotTheLatest
	{
		get
		{
			return LLAndroidJavaSingletone<LLApplicationVersionCamparator>.CallStatic<bool>(METHOD_IS_NOT_LATEST, Application.version);
		}
	}
}
