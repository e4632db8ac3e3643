/*
 * A shop entry set up in the inspector. Its ID keys a persisted bought flag, and it can be paid
 * for with coins held by the progress manager when coin purchase is allowed.
 */
using UnityEngine;
using System;

public class ShopItem : MonoBehaviour {

    [Enum(typeof(ShopItemID))]
    [SerializeField]
    internal string shopItemID;

    [SerializeField]
    internal int priceCoins = 512;

    [SerializeField]
    internal bool canBuyForCoins;

    internal Action<bool> callbackBuy;

    private string cachedBundleShopItemID;

    public string ShopItemID {
        // A null ID reads as empty rather than null.
        get { return shopItemID ?? string.Empty; }
    }

    public string BundleShopItemID {
        get { return BundlePrefix.PrefixInAppPurchaseID() + ShopItemID; }
    }

    public virtual bool Bought {
        // Stored in CustomPlayerPrefs under the prefixed ID, and false when nothing is saved.
        get { return CustomPlayerPrefs.GetBool(BundleShopItemID, false); }
        set { CustomPlayerPrefs.SetBool(BundleShopItemID, value); }
    }

    public virtual bool CanBuyForCoins {
        get { return canBuyForCoins; }
    }

    public int PriceCoins {
        get { return priceCoins; }
    }

    public string PriceCoinsString {
        get { return priceCoins.ToString(); }
    }

    public bool IsDataReceived {
        get;
        set;
    }

    public bool IsEnoughCoins {
        get { return SingletonMonoBehaviour<ProgressManager>.Instance.Coins >= priceCoins; }
    }

    /// <summary>
    /// Deducts the price only when coin purchase is allowed and the balance covers it; for example,
    /// 600 coins and a price of 512 leave 88. The callback always receives the outcome and is then
    /// cleared.
    /// </summary>
    public void BuyForCoins(Action<bool> callback) {
        var isBought = false;
        callbackBuy = callback;

        if (CanBuyForCoins && IsEnoughCoins) {
            SingletonMonoBehaviour<ProgressManager>.Instance.AddCoins(-priceCoins, GetContentTypeForAnalytics(), GetPurchaseTypeForAnalytics());
            isBought = true;
            Bought = true;
        }

        if (callbackBuy != null) {
            callbackBuy(isBought);
            callbackBuy = null;
        }
    }

    /// <summary>
    /// Both analytics hooks return null here, and derived items may override them.
    /// </summary>
    protected virtual string GetContentTypeForAnalytics() {
        return null;
    }

    protected virtual string GetPurchaseTypeForAnalytics() {
        return null;
    }
}
