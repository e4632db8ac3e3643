public sealed class LLApplicationWebViewController
{
	private const string METHOD_SHOW_URL = "LLApplicationWebViewShowUrl";

	public static void ShowUrlInApplication(string url, string title = "")
	{
		LLAndroidJavaSingletone<LLApplicationWebViewController>.CallStatic(METHOD_SHOW_URL, url, title ?? string.Empty);
	}
}
