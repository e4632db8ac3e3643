using System;

public class StoreItem : ShopItem
{
	internal LLPurchaseValidationState currentValidationState;

	private Action<bool> storeBuyCallback;

	public string LocalizePrice
	{
		get;
		private set;
	}

	public decimal PriceValue
	{
		get;
		private set;
	}

	public string CurrencyCode
	{
		get;
		private set;
	}

	protected virtual void Awake()
	{
		SingletonMonoBehaviour<ShopManager>.Instance.RegisterShopItem(this);
	}

	public void SetProductData(string localizePrice, decimal priceValue, string currencyCode)
	{
		LocalizePrice = localizePrice;
		PriceValue = priceValue;
		CurrencyCode = currencyCode;
		IsDataReceived = !string.IsNullOrEmpty(localizePrice);
	}

	public void Buy(Action<bool> callback)
	{
		ShopManager shopManager = SingletonMonoBehaviour<ShopManager>.Instance;

		if (!IsDataReceived || !shopManager.CanMakeStorePurchase())
		{
			shopManager.PurchaseFailed(this);

			if (callback != null)
			{
				callback(false);
			}

			return;
		}

		storeBuyCallback = callback;
		shopManager.BuyStoreItem(this);
	}

	public void FinishBuy(bool isSuccess)
	{
		Action<bool> callback = storeBuyCallback;
		storeBuyCallback = null;

		if (callback != null)
		{
			callback(isSuccess);
		}
	}

	public virtual void PurchaseComplete(LLTransactionState transactionState, LLPurchaseValidationState validationState)
	{
		currentValidationState = validationState;
		Bought = true;
	}
}
