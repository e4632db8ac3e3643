public sealed class LLTenjinManager
{
	private const string METHOD_INIT = "LLTenjinInit";
	private const string METHOD_LOG_EVENT = "LLTenjinLogEvent";
	private const string METHOD_LOG_PURCHASE = "LLTenjinLogPurchase";

	public static void Initialize()
	{
		LLAndroidJavaSingletone<LLTenjinManager>.CallStatic(METHOD_INIT, LLTenjinSettings.ApiKey());
	}

	public static void LogEvent(string eventName)
	{
		LLAndroidJavaSingletone<LLTenjinManager>.CallStatic(METHOD_LOG_EVENT, eventName);
	}

	public static void LogPurchase(string productID, string currency, int quantity, string unitPrice, string transactionID, string purchaseDataJson, string signature)
	{
		LLAndroidJavaSingletone<LLTenjinManager>.CallStatic(METHOD_LOG_PURCHASE, productID, currency, quantity, unitPrice, transactionID, purchaseDataJson, signature);
	}
}
