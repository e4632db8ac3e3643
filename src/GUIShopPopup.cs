using System;
using UnityEngine;

public class GUIShopPopup : GUIPopup
{
	[SerializeField]
	private tk2dTextMesh coinsLabel;

	[SerializeField]
	private tk2dTextMesh gemsLabel;

	[SerializeField]
	private GUIStoreItemInfo[] storeItems = new GUIStoreItemInfo[0];

	[SerializeField]
	private tk2dTextMesh[] contentCountLabels = new tk2dTextMesh[0];

	protected override void OnEnable()
	{
		base.OnEnable();
		ProgressManager.CoinsUpdate += ProgressManager_CoinsUpdate;
		ProgressManager.GemsUpdate += ProgressManager_GemsUpdate;
		ShopManager.OnItemsRecieved += ShopManager_OnItemsRecieved;
		foreach (GUIStoreItemInfo item in storeItems)
		{
			item.button.OnBuyButtonClick += BuyButton_OnBuyButtonClick;
		}
		CheckPrices();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		ProgressManager.CoinsUpdate -= ProgressManager_CoinsUpdate;
		ProgressManager.GemsUpdate -= ProgressManager_GemsUpdate;
		ShopManager.OnItemsRecieved -= ShopManager_OnItemsRecieved;
		foreach (GUIStoreItemInfo item in storeItems)
		{
			item.button.OnBuyButtonClick -= BuyButton_OnBuyButtonClick;
		}
	}

	public override void Show(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		UpdateBalance();
		base.Show(onFinished, immediately, delay, callInvokes);
	}

	private void UpdateBalance()
	{
		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		if (coinsLabel != null)
		{
			coinsLabel.text = progress.Coins.ToString();
		}
		if (gemsLabel != null)
		{
			gemsLabel.text = progress.Gems.ToString();
		}
	}

	private void CheckPrices()
	{
		ShopManager shopManager = SingletonMonoBehaviour<ShopManager>.Instance;
		for (int i = 0; i < storeItems.Length; i++)
		{
			StoreItem storeItem = shopManager.GetStoreItemByID(storeItems[i].button.CurrentShopItemID);
			string price = storeItem != null ? storeItem.LocalizePrice : null;
			storeItems[i].priceTitle.text = price;
			storeItems[i].priceTitle.gameObject.SetActive(!string.IsNullOrEmpty(price));
			storeItems[i].animation.SetActive(string.IsNullOrEmpty(price));
			if (i < contentCountLabels.Length)
			{
				contentCountLabels[i].text = ContentCount(storeItem).ToString();
			}
		}
	}

	private static int ContentCount(StoreItem storeItem)
	{
		CoinStoreItem coinStoreItem = storeItem as CoinStoreItem;
		if (coinStoreItem != null)
		{
			return coinStoreItem.StoreItemContentCount + coinStoreItem.StoreItemBonusContentCount;
		}
		GemStoreItem gemStoreItem = storeItem as GemStoreItem;
		return gemStoreItem != null ? gemStoreItem.StoreItemContentCount + gemStoreItem.StoreItemBonusContentCount : 0;
	}

	private void BuyButton_OnBuyButtonClick(string storeItemID)
	{
		StoreItem currentItem = SingletonMonoBehaviour<ShopManager>.Instance.GetStoreItemByID(storeItemID);
		if (currentItem == null)
		{
			CustomDebug.Log(storeItemID + " not found in Shop manager^^^^");
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
			return;
		}
		if (currentItem.IsDataReceived)
		{
			GUIManager.InputDisable(this);
			currentItem.Buy(success =>
			{
				CustomDebug.Log(storeItemID + (success ? " shop popup item call succes^^^^" : " shop popup item call failed^^^^"));
				GUIManager.InputEnable(this);
			});
		}
	}

	private void ShopManager_OnItemsRecieved()
	{
		CheckPrices();
	}

	private void ProgressManager_CoinsUpdate(bool isAnimated)
	{
		UpdateBalance();
	}

	private void ProgressManager_GemsUpdate(int gems)
	{
		UpdateBalance();
	}
}
