public sealed class LLAppsflyerManager
{
	private const string METHOD_INIT = "LLAppsFlyerInit";
	private const string METHOD_LOG_EVENT = "LLAppsFlyerLogEvent";
	private const string METHOD_LOG_PURCHASE = "LLAppsFlyerLogPurchase";
	private const string METHOD_GET_UID = "LLAppsFlyerGetAppsFlyerUID";

	public static void Initialize()
	{
		LLAndroidJavaSingletone<LLAppsflyerManager>.CallStatic(METHOD_INIT, LLAppsflyerSettings.DevKey(), LLAppsflyerSettings.AppID());
	}

	public static void LogEvent(string eventName)
	{
		LLAndroidJavaSingletone<LLAppsflyerManager>.CallStatic(METHOD_LOG_EVENT, eventName);
	}

	public static void LogPurchase(string productID, string currency, string revenue, string transactionID, string purchaseDataJson, string signature, string publicKey)
	{
		LLAndroidJavaSingletone<LLAppsflyerManager>.CallStatic(METHOD_LOG_PURCHASE, productID, currency, revenue, transactionID, purchaseDataJson, signature, publicKey);
	}

	public static string LLAppsFlyerGetAppsFlyerUID()
	{
		return LLAndroidJavaSingletone<LLAppsflyerManager>.CallStatic<string>(METHOD_GET_UID) ?? string.Empty;
	}
}
