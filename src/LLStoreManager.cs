using System;
using System.Collections.Generic;
using AOT;
using Newtonsoft.Json;

public sealed class LLStoreManager
{
	private const string METHOD_INIT = "LLStoreInit";
	private const string METHOD_REQUEST_PRODUCTS = "LLStoreRequestProducts";
	private const string METHOD_BUY_PRODUCT = "LLStoreBuyProduct";
	private const string METHOD_RESTORE_PURCHASES = "LLStoreRestorePurchases";
	private const string METHOD_CAN_MAKE_PAYMENTS = "LLStoreCanMakePayments";
	private const string METHOD_IS_SANDBOX = "LLStoreIsSandbox";
	private const string METHOD_LOAD_OWNED_SUBS = "LLStoreLoadOwnedSubs";

	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private delegate void LLStoreNativeDelegateProduct(string productID, string localizedPrice, string priceValue, string currencyCode);
	private delegate void LLStoreNativeDelegate();
	private delegate void LLStoreNativeDelegatePurchase(string productID, string transactionID, int transactionState, int validationState, string purchaseDataJson, string signature);
	private delegate void LLStoreNativeDelegateStatus(bool result);
	private delegate void LLStoreNativeDelegateString(string json);

	private static readonly List<LLSubscriptionResultAndroid> ownedSubscriptions = new List<LLSubscriptionResultAndroid>();

	public static event Action<string, string, decimal, string> OnProductReceived;
	public static event Action OnProductsRequestFinished;
	public static event Action<PurchaseCallbackInfo> OnPurchaseComplete;
	public static event Action<bool> OnRestoreFinished;

	public static bool CanMakePayments
	{
		get { return LLAndroidJavaSingletone<LLStoreManager>.CallStatic<bool>(METHOD_CAN_MAKE_PAYMENTS); }
	}

	public static bool IsSandbox
	{
		get { return LLAndroidJavaSingletone<LLStoreManager>.CallStatic<bool>(METHOD_IS_SANDBOX); }
	}

	public static void Initialize(string[] productIDs, string[] subscriptionIDs)
	{
		LLAndroidJavaSingletone<LLStoreManager>.CallStatic(METHOD_INIT,
			LLStoreSettings.GooglePlayAppPublicKey(),
			LLAndroidJavaCallback.ProxyCallback(new Action<string, string, string, string>(ProductReceived), -1f),
			LLAndroidJavaCallback.ProxyCallback(new Action(ProductsRequestFinished), -1f),
			LLAndroidJavaCallback.ProxyCallback(new Action<string, string, int, int, string, string>(PurchaseCompleted), -1f),
			LLAndroidJavaCallback.ProxyCallback(new Action<bool>(RestoreFinished), -1f),
			LLAndroidJavaCallback.ProxyCallback(new Action<string>(OwnedSubsLoaded), -1f));

		LLAndroidJavaSingletone<LLStoreManager>.CallStatic(METHOD_REQUEST_PRODUCTS, productIDs, subscriptionIDs);
	}

	public static void BuyProduct(string productID, bool isSubscription)
	{
		LLAndroidJavaSingletone<LLStoreManager>.CallStatic(METHOD_BUY_PRODUCT, productID, isSubscription);
	}

	public static void RestorePurchases()
	{
		LLAndroidJavaSingletone<LLStoreManager>.CallStatic(METHOD_RESTORE_PURCHASES);
	}

	public static void LoadOwnedSubsAndroid()
	{
		LLAndroidJavaSingletone<LLStoreManager>.CallStatic(METHOD_LOAD_OWNED_SUBS);
	}

	public static SubscriptionResult SubscriptionForDate(DateTime date)
	{
		return ToResult(ownedSubscriptions.Find(item => FromMilliseconds(item.purchaseDate) <= date && date < FromMilliseconds(item.expirationDate)));
	}

	public static SubscriptionResult SubscriptionForID(string subscriptionID)
	{
		return ToResult(ownedSubscriptions.Find(item => item.orderID == subscriptionID));
	}

	public static SubscriptionResult LastSubscription()
	{
		LLSubscriptionResultAndroid last = new LLSubscriptionResultAndroid();

		for (int i = 0; i < ownedSubscriptions.Count; i++)
		{
			if (ownedSubscriptions[i].purchaseDate > last.purchaseDate)
			{
				last = ownedSubscriptions[i];
			}
		}

		return ToResult(last);
	}

	[MonoPInvokeCallback(typeof(LLStoreNativeDelegateProduct))]
	public static void ProductReceived(string productID, string localizedPrice, string priceValue, string currencyCode)
	{
		decimal price;
		decimal.TryParse(priceValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out price);

		if (OnProductReceived != null)
		{
			OnProductReceived(productID, localizedPrice, price, currencyCode);
		}
	}

	[MonoPInvokeCallback(typeof(LLStoreNativeDelegate))]
	public static void ProductsRequestFinished()
	{
		if (OnProductsRequestFinished != null)
		{
			OnProductsRequestFinished();
		}
	}

	[MonoPInvokeCallback(typeof(LLStoreNativeDelegatePurchase))]
	public static void PurchaseCompleted(string productID, string transactionID, int transactionState, int validationState, string purchaseDataJson, string signature)
	{
		LLPurchaseDataAndroid dataAndroid = new LLPurchaseDataAndroid { purchaseDataJson = purchaseDataJson, signature = signature };
		PurchaseCallbackInfo info = new PurchaseCallbackInfo(productID, productID, transactionID,
			(LLTransactionState)transactionState, (LLPurchaseValidationState)validationState, dataAndroid);

		if (OnPurchaseComplete != null)
		{
			OnPurchaseComplete(info);
		}
	}

	[MonoPInvokeCallback(typeof(LLStoreNativeDelegateStatus))]
	public static void RestoreFinished(bool success)
	{
		if (OnRestoreFinished != null)
		{
			OnRestoreFinished(success);
		}
	}

	[MonoPInvokeCallback(typeof(LLStoreNativeDelegateString))]
	public static void OwnedSubsLoaded(string subscriptionsJson)
	{
		ownedSubscriptions.Clear();

		if (!string.IsNullOrEmpty(subscriptionsJson))
		{
			ownedSubscriptions.AddRange(JsonConvert.DeserializeObject<List<LLSubscriptionResultAndroid>>(subscriptionsJson));
		}
	}

	private static DateTime FromMilliseconds(double milliseconds)
	{
		return UnixEpoch.AddMilliseconds(milliseconds);
	}

	private static SubscriptionResult ToResult(LLSubscriptionResultAndroid subscription)
	{
		SubscriptionResult result = new SubscriptionResult();

		if (!string.IsNullOrEmpty(subscription.productID))
		{
			result.productID = subscription.productID;
			result.subscriptionID = subscription.orderID;
			result.purchaseDate = FromMilliseconds(subscription.purchaseDate);
			result.expirationDate = FromMilliseconds(subscription.expirationDate);
		}

		return result;
	}
}
