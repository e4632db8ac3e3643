using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	[Fact]
	public void TankIsGrantedOnlyWhenTheStoreReportsItPaid()
	{
		ProgressManager progress = Engine.StartGame();
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		StoreItem tank = SingletonMonoBehaviour<ShopManager>.Instance.GetStoreItemByID(ShopItemID.TANK_KOALITSIA);
		List<string> events = new List<string>();
		Action<StoreItem, bool> onSuccess = (item, restored) => events.Add("paid " + item.ShopItemID + " " + restored);
		Action<StoreItem> onFailed = item => events.Add("failed " + item.ShopItemID);
		ShopManager.OnPurchaseSuccessful += onSuccess;
		ShopManager.OnPurchaseFailed += onFailed;
		try
		{
			LLStoreManager.ProductReceived(tank.BundleShopItemID, "$2.99", "2.99", "USD");
			tank.Buy(paid => events.Add("buy " + paid));
			PlayerLoop.Run(0.5f);
			Assert.DoesNotContain(TankType.Koalitsia, progress.OpenedTanks);
			Assert.False(tank.Bought);

			LLStoreManager.PurchaseCompleted(tank.BundleShopItemID, "t1", (int)LLTransactionState.Purchased, (int)LLPurchaseValidationState.Valid, "{}", "sig");
		}
		finally
		{
			ShopManager.OnPurchaseSuccessful -= onSuccess;
			ShopManager.OnPurchaseFailed -= onFailed;
		}

		Assert.Equal(new[] { "failed tank.koalitsia", "buy False", "paid tank.koalitsia False" }, events);
		Assert.Contains(TankType.Koalitsia, progress.OpenedTanks);
		Assert.Contains(WeaponType.Railgun, progress.OpenedWeapons);
		Assert.True(tank.Bought);
		Assert.Equal(2.99m, tank.PriceValue);
		Assert.Equal(2.99f, progress.TotalSpendRealMoney, 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FailedOrInvalidCoinPurchasesGrantNothingAndAValidOneGrantsCoinsAndBonus()
	{
		ProgressManager progress = Engine.StartGame();
		StoreItem coins = SingletonMonoBehaviour<ShopManager>.Instance.GetStoreItemByID(ShopItemID.COINS_M);
		List<bool> failed = new List<bool>();
		Action<StoreItem> onFailed = item => failed.Add(item == coins);
		ShopManager.OnPurchaseFailed += onFailed;
		try
		{
			LLStoreManager.PurchaseCompleted(coins.BundleShopItemID, "t1", (int)LLTransactionState.Failed, (int)LLPurchaseValidationState.Valid, "{}", "sig");
			LLStoreManager.PurchaseCompleted(coins.BundleShopItemID, "t2", (int)LLTransactionState.Purchased, (int)LLPurchaseValidationState.Invalid, "{}", "sig");
			LLStoreManager.PurchaseCompleted("com.other.app.coins.m", "t3", (int)LLTransactionState.Purchased, (int)LLPurchaseValidationState.Valid, "{}", "sig");
			Assert.Equal(0, progress.Coins);

			LLStoreManager.PurchaseCompleted(coins.BundleShopItemID, "t4", (int)LLTransactionState.Purchased, (int)LLPurchaseValidationState.Valid, "{}", "sig");
		}
		finally
		{
			ShopManager.OnPurchaseFailed -= onFailed;
		}

		Assert.Equal(new[] { true, true }, failed);
		Assert.Equal(1100, progress.Coins);
	}

	[Fact]
	public void SubscriptionIsActiveOnlyWithinAnOwnedPeriodAndUnlocksTheMembershipTank()
	{
		ProgressManager progress = Engine.StartGame();
		SubscriptionManager subscription = SingletonMonoBehaviour<SubscriptionManager>.Instance;
		ShopManager shop = SingletonMonoBehaviour<ShopManager>.Instance;
		string weekly = shop.WeeklySubscriptionStoreItem.BundleShopItemID;
		Func<double, double> msFromNow = days => (DateTime.UtcNow.AddDays(days) - new DateTime(1970, 1, 1)).TotalMilliseconds;
		Assert.False(subscription.IsSubscriptionActive);
		Assert.False(progress.NoAdsBought);
		Assert.True(shop.TrialAvailable);

		LLStoreManager.OwnedSubsLoaded("[{\"productID\":\"" + weekly + "\",\"orderID\":\"o1\",\"purchaseDate\":" + msFromNow(-9) + ",\"expirationDate\":" + msFromNow(-2) + "}]");
		Assert.False(subscription.IsSubscriptionActive);
		Assert.DoesNotContain(TankType.Rocket, progress.AvailableTanksForPlay);
		Assert.False(shop.TrialAvailable);

		LLStoreManager.OwnedSubsLoaded("[{\"productID\":\"" + weekly + "\",\"orderID\":\"o2\",\"purchaseDate\":" + msFromNow(-2.5) + ",\"expirationDate\":" + msFromNow(4.5) + "}]");
		Assert.True(subscription.IsSubscriptionActive);
		Assert.True(shop.WeeklySubscriptionStoreItem.Bought);
		Assert.False(shop.MonthlySubscriptionStoreItem.Bought);
		Assert.Equal("weekly", subscription.CurrentSubscriptionNameUserProperty);
		Assert.True(progress.NoAdsBought);
		Assert.Contains(TankType.Rocket, progress.AvailableTanksForPlay);
		Assert.Equal(3, subscription.SubscriptionRewardCount);
		subscription.ClaimReward();
		Assert.Equal(0, subscription.SubscriptionRewardCount);
	}

	[Fact]
	public void CoinShopPopupShowsTheStorePriceAndAPurchaseLeftUnpaidGrantsNothing()
	{
		ProgressManager progress = Engine.StartGame();
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		StoreItem coins = SingletonMonoBehaviour<ShopManager>.Instance.GetStoreItemByID(ShopItemID.COINS_M);
		List<string> asked = new List<string>();
		AndroidJavaObject.JavaSide = (className, member, isStatic, returnType, args) =>
		{
			if (member == "LLStoreBuyProduct")
			{
				asked.Add((string)args[0]);
				LLStoreManager.PurchaseCompleted((string)args[0], string.Empty, (int)LLTransactionState.Failed, (int)LLPurchaseValidationState.Undefined, string.Empty, string.Empty);
			}
			return member == "LLStoreCanMakePayments" ? (object)true : null;
		};
		GameObject popupObject = new GameObject("PopupShopCoinsPopup");
		popupObject.SetActive(false);
		tk2dUIItem buyButton = Engine.Child<tk2dUIItem>(popupObject);
		GUIStoreItemInfo cell = new GUIStoreItemInfo { animation = new GameObject("loading"), priceTitle = Engine.Child<tk2dTextMesh>(popupObject),
			button = Engine.Add<StoreBuyButton>(buyButton.gameObject, "button", buyButton, "shopItemID", ShopItemID.COINS_M) };
		tk2dTextMesh countLabel = Engine.Child<tk2dTextMesh>(popupObject);
		Engine.Add<GUIShopPopup>(popupObject, "storeItems", new[] { cell }, "contentCountLabels", new[] { countLabel });
		LLStoreManager.ProductReceived(coins.BundleShopItemID, "$4.99", "4.99", "USD");
		popupObject.SetActive(true);
		Assert.Equal("$4.99", cell.priceTitle.text);
		Assert.Equal("1100", countLabel.text);

		buyButton.SimulateClick();
		PlayerLoop.Run(0.2f);

		Assert.Equal(new[] { coins.BundleShopItemID }, asked);
		Assert.Equal(0, progress.Coins);
		Assert.True(GUIManager.IsInputEnabled);
		Assert.Empty(Engine.Errors);
	}
}
