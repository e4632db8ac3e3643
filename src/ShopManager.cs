using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ShopManager : SingletonMonoBehaviour<ShopManager>
{
	public static event Action<StoreItem, bool> OnPurchaseSuccessful;
	public static event Action<StoreItem> OnPurchaseFailed;
	public static event Action OnItemsRecieved;

	[SerializeField]
	private SubscriptionStoreItem weeklySubscriptionStoreItem;

	[SerializeField]
	private SubscriptionStoreItem monthlySubscriptionStoreItem;

	[SerializeField]
	private SubscriptionStoreItem yearlySubscriptionStoreItem;

	private readonly List<ShopItem> shopItems = new List<ShopItem>();
	private readonly List<StoreItem> storeItems = new List<StoreItem>();

	private Action<bool> restoreCallback;

	public List<StoreItem> StoreItems
	{
		get
		{
			return storeItems;
		}
	}

	public SubscriptionStoreItem WeeklySubscriptionStoreItem
	{
		get
		{
			return weeklySubscriptionStoreItem;
		}
	}

	public SubscriptionStoreItem MonthlySubscriptionStoreItem
	{
		get
		{
			return monthlySubscriptionStoreItem;
		}
	}

	public SubscriptionStoreItem YearlySubscriptionStoreItem
	{
		get
		{
			return yearlySubscriptionStoreItem;
		}
	}

	public bool IsAllItemsReceived
	{
		get
		{
			return storeItems.Count > 0 && storeItems.TrueForAll(item => item.IsDataReceived);
		}
	}

	public bool TrialAvailable
	{
		get
		{
			return string.IsNullOrEmpty(LLStoreManager.LastSubscription().productID);
		}
	}

	public bool IsPurchasesInSandbox
	{
		get
		{
			return LLStoreManager.IsSandbox;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		foreach (ShopItem item in GetComponentsInChildren<ShopItem>(true))
		{
			RegisterShopItem(item);
		}
	}

	private void OnEnable()
	{
		LLStoreManager.OnProductReceived += LLStoreManager_OnProductReceived;
		LLStoreManager.OnProductsRequestFinished += LLStoreManager_OnProductsRequestFinished;
		LLStoreManager.OnPurchaseComplete += LLStoreManager_OnPurchaseComplete;
		LLStoreManager.OnRestoreFinished += LLStoreManager_OnRestoreFinished;
	}

	private void OnDisable()
	{
		LLStoreManager.OnProductReceived -= LLStoreManager_OnProductReceived;
		LLStoreManager.OnProductsRequestFinished -= LLStoreManager_OnProductsRequestFinished;
		LLStoreManager.OnPurchaseComplete -= LLStoreManager_OnPurchaseComplete;
		LLStoreManager.OnRestoreFinished -= LLStoreManager_OnRestoreFinished;
	}

	private void Start()
	{
		List<string> productIDs = new List<string>();
		List<string> subscriptionIDs = new List<string>();

		foreach (StoreItem item in storeItems)
		{
			(item is SubscriptionStoreItem ? subscriptionIDs : productIDs).Add(item.BundleShopItemID);
		}

		LLStoreManager.Initialize(productIDs.ToArray(), subscriptionIDs.ToArray());
		SubscriptionManager.PrepareNativeSubscriptionsAndroid();
	}

	public void RegisterShopItem(ShopItem item)
	{
		if (item == null || shopItems.Contains(item))
		{
			return;
		}

		shopItems.Add(item);

		StoreItem storeItem = item as StoreItem;
		if (storeItem != null)
		{
			storeItems.Add(storeItem);
		}
	}

	public ShopItem GetShopItem(string shopItemID)
	{
		return shopItems.Find(item => item.ShopItemID == shopItemID);
	}

	public StoreItem GetStoreItemByID(string shopItemID)
	{
		return storeItems.Find(item => item.ShopItemID == shopItemID);
	}

	public bool GetBoughtShopItem(string shopItemID)
	{
		ShopItem item = GetShopItem(shopItemID);
		return item != null && item.Bought;
	}

	public TankOfferStoreItem GetTankOfferStoreItem(TankType tankType, bool isSales = false)
	{
		foreach (StoreItem item in storeItems)
		{
			TankOfferStoreItem offerItem = item as TankOfferStoreItem;
			if (offerItem != null && offerItem.TankType == tankType && offerItem.IsSales == isSales)
			{
				return offerItem;
			}
		}

		return null;
	}

	public bool CanMakeStorePurchase()
	{
		return Application.internetReachability != NetworkReachability.NotReachable && LLStoreManager.CanMakePayments;
	}

	public void RestoreStorePurchases(Action<bool> callback)
	{
		restoreCallback = callback;
		LLStoreManager.RestorePurchases();
	}

	public void BuyStoreItem(StoreItem item)
	{
		LLStoreManager.BuyProduct(item.BundleShopItemID, item is SubscriptionStoreItem);
	}

	public void PurchaseFailed(StoreItem item)
	{
		if (OnPurchaseFailed != null)
		{
			OnPurchaseFailed(item);
		}
	}

	private void LLStoreManager_OnProductReceived(string productID, string localizedPrice, decimal priceValue, string currencyCode)
	{
		StoreItem item = storeItems.Find(storeItem => storeItem.BundleShopItemID == productID);

		if (item != null)
		{
			item.SetProductData(localizedPrice, priceValue, currencyCode);
		}
	}

	private void LLStoreManager_OnProductsRequestFinished()
	{
		if (OnItemsRecieved != null)
		{
			OnItemsRecieved();
		}
	}

	private void LLStoreManager_OnPurchaseComplete(PurchaseCallbackInfo info)
	{
		StoreItem item = storeItems.Find(storeItem => storeItem.BundleShopItemID == info.productID);

		if (item == null)
		{
			return;
		}

		bool isSuccess = info.transactionState != LLTransactionState.Failed && info.validationState != LLPurchaseValidationState.Invalid;

		if (isSuccess)
		{
			item.PurchaseComplete(info.transactionState, info.validationState);

			if (info.transactionState == LLTransactionState.Purchased)
			{
				SendPurchaseAnalytics(item, info);
			}

			if (OnPurchaseSuccessful != null)
			{
				OnPurchaseSuccessful(item, info.transactionState == LLTransactionState.Restored);
			}
		}
		else
		{
			PurchaseFailed(item);
		}

		item.FinishBuy(isSuccess);
	}

	private void LLStoreManager_OnRestoreFinished(bool success)
	{
		Action<bool> callback = restoreCallback;
		restoreCallback = null;

		if (success)
		{
			LLStoreManager.LoadOwnedSubsAndroid();
		}

		if (callback != null)
		{
			callback(success);
		}
	}

	private void SendPurchaseAnalytics(StoreItem item, PurchaseCallbackInfo info)
	{
		AnalyticsManager analyticsManager = SingletonMonoBehaviour<AnalyticsManager>.Instance;
		string revenue = item.PriceValue.ToString(CultureInfo.InvariantCulture);
		string validationState = info.validationState.ToString();

		if (item is SubscriptionStoreItem)
		{
			analyticsManager.SendSubscriptionEvent(info.productID, item.ShopItemID, revenue, item.CurrencyCode, item.PriceValue,
				info.transactionState.ToString(), info.transactionID, RegionInfo.CurrentRegion.TwoLetterISORegionName, validationState);
		}
		else
		{
			analyticsManager.SendPurchaseEvent(info.productID, item.ShopItemID, revenue, item.CurrencyCode, info.transactionID, item.PriceValue,
				validationState, info.dataAndroid.purchaseDataJson, info.dataAndroid.signature);
		}
	}
}
