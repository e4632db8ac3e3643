public sealed class LLPromoFetchManager
{
	private const string METHOD_INIT = "LLPromoFetchInit";

	private static bool isInitialized;

	public static void Initialize()
	{
		if (!isInitialized)
		{
			isInitialized = true;
			LLAndroidJavaSingletone<LLPromoFetchManager>.CallStatic(METHOD_INIT);
		}
	}
}
