/*
 * Shows a no-ads product in a scroll list. It displays the localized price, or a loading animation
 * while the price is still empty. A buy click starts the purchase, and purchase callbacks from
 * ShopManager remove the loading indicator and turn input back on. A successful purchase also
 * raises the static OnPurchaseSuccess with 0. Every subscription made in OnEnable is removed again
 * in OnDisable.
 */
using System;
using UnityEngine;

public class NoAdsScrollItem : ChestShopScrollItem
{
    public static event Action<int> OnPurchaseSuccess;

    [SerializeField] private GameObject loadingAnimation;
    [SerializeField] private GUIStoreItemInfo item;
    [SerializeField] private NoAdsStoreItem noAdsStoreItem;

    private StoreItem currentItem;

    /// <summary>
    /// Snaps tweenScale to its end state, so the item appears at full scale without animating.
    /// </summary>
    private void Awake()
    {
        tweenScale.SetEndState(0.0f);
        tweenScale.SetEndStateImmediately();
    }

    /// <summary>
    /// Replaces the base Start without calling it and only sets the localized header.
    /// </summary>
    protected override void Start()
    {
        headerTextMesh.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.proposal.chestshop.scroll.item.noads.header");
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        item.button.OnBuyButtonClick += BuyButton_OnBuyButtonClick;
        ShopManager.OnPurchaseSuccessful += ShopManager_OnPurchaseSuccessful;
        ShopManager.OnPurchaseFailed += ShopManager_OnPurchaseFailed;
        ShopManager.OnItemsRecieved += ShopManager_OnItemsRecieved;
        // Prices may have arrived while the item was disabled, so they are refreshed here;
        // OnItemsRecieved refreshes them again later.
        CheckPrices();

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        item.button.OnBuyButtonClick -= BuyButton_OnBuyButtonClick;
        ShopManager.OnPurchaseSuccessful -= ShopManager_OnPurchaseSuccessful;
        ShopManager.OnPurchaseFailed -= ShopManager_OnPurchaseFailed;
        ShopManager.OnItemsRecieved -= ShopManager_OnItemsRecieved;
    }

    private void CheckPrices()
    {
        var itemStore = SingletonMonoBehaviour<ShopManager>.Instance.GetStoreItemByID(item.button.CurrentShopItemID);
        var price = itemStore.LocalizePrice;

        // An empty localized price means the store has not delivered it yet: the animation is
        // shown instead of the price text.
        if (string.IsNullOrEmpty(price))
        {
            item.animation.SetActive(true);
            item.priceTitle.gameObject.SetActive(false);
        }
        else
        {
            item.priceTitle.text = price;
            item.animation.SetActive(false);
            item.priceTitle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Buys currentItem, which the click handler sets. On success only the loading indicator is
    /// hidden; input stays disabled until ShopManager_OnPurchaseSuccessful. On failure input is
    /// re-enabled, and the loading indicator stays until ShopManager_OnPurchaseFailed.
    /// </summary>
    private void BuyItem(string storeItemID)
    {
        currentItem.Buy(success =>
        {
            if (success)
            {
                CustomDebug.Log(storeItemID + " chests shop item call succes^^^^ ");
                loadingAnimation.SetActive(false);
            }
            else
            {
                CustomDebug.Log(storeItemID + " chests shop item call failed^^^^ ");
                tk2dUIManager.Instance.InputEnabled = true;
            }
        });
    }

    /// <summary>
    /// Checks in order: is the item known, is the network reachable, has the item's data been
    /// received. If the data is missing, the click silently does nothing.
    /// </summary>
    protected void BuyButton_OnBuyButtonClick(string storeItemID)
    {
        currentItem =
            SingletonMonoBehaviour<ShopManager>.Instance.StoreItems.Find((item) => { return item.ShopItemID == storeItemID; });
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
            // Input is locked and the loading indicator shown before the purchase starts; the
            // purchase callbacks undo both.
            tk2dUIManager.Instance.InputEnabled = false;
            loadingAnimation.SetActive(true);
            BuyItem(storeItemID);
        }
    }

    protected virtual void ShopManager_OnPurchaseFailed(StoreItem item)
    {
        // Reacts only to failures of the item this entry is buying.
        if (item == currentItem)
        {
            tk2dUIManager.Instance.InputEnabled = true;
            loadingAnimation.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike the failure handler, this one does not compare the item, so any successful purchase
    /// clears the loading state and raises OnPurchaseSuccess(0).
    /// </summary>
    protected virtual void ShopManager_OnPurchaseSuccessful(StoreItem item, bool isRestored)
    {
        loadingAnimation.SetActive(false);
        tk2dUIManager.Instance.InputEnabled = true;

        if(OnPurchaseSuccess != null)
        {
            OnPurchaseSuccess(0);
        }
    }

    private void ShopManager_OnItemsRecieved()
    {
        CheckPrices();
    }
}
