public sealed class LLGoogleAnalyticsManager
{
	private const string METHOD_INIT = "LLGoogleAnalyticsInit";

	public static void Initialize()
	{
		LLAndroidJavaSingletone<LLGoogleAnalyticsManager>.CallStatic(METHOD_INIT);
	}
}
