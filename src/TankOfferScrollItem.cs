/*
 * Shop scroll entry for a timed tank offer. OnEnable reads the current offer from ProgressManager,
 * subscribes to the buy button and ShopManager events, and shows the price or a loading animation.
 * Start fills counts and icons from that same offer; Unity runs it after the first OnEnable, so
 * the offer is already set. Update shows the offer countdown. A buy click locks tk2d input and
 * shows a spinner. The purchase callback and ShopManager events release them, and a success later
 * closes the chest shop and opens the tank arsenal.
 */
using System;
using System.Text;
using UnityEngine;

public class TankOfferScrollItem : ChestShopScrollItem
{
    #region Constants

    private const string CARDS_COUNT_PREFIX = "x";

    #endregion

    #region Events

    public static event Action<int> OnPurchaseSuccess;
    public static event Action<int> OnCountdownFinished;

    #endregion

    #region Serizlized fields

    [SerializeField]
    private tk2dTextMesh timerTextMesh;

    [SerializeField]
    private tk2dTextMesh coinsCountLabel;

    [SerializeField]
    private tk2dTextMesh cardsCountLabel;

    [SerializeField]
    private GameObject loadingAnimation;

    [SerializeField]
    private TweenScale saleRootObjectTweenScale;

    [SerializeField]
    private GUIStoreItemInfo item;

    [SerializeField]
    private tk2dSprite tankIconSprite;

    [SerializeField]
    private Vector3 tankIconPosition;

    [SerializeField]
    private tk2dSprite coinsIconSprite;

    [SerializeField]
    private Vector3 coinsIconPosition;

    #endregion

    #region Private fields

    private ProposalManager cachedProposalManager;
    private ProgressManager cachedProgressManager;

    private TankOfferStoreItem tankOfferStoreItem;

    #endregion

    #region Properties

    private ProposalManager CachedProposalManager
    {
        get
        {
            if (cachedProposalManager == null)
            {
                cachedProposalManager = ProposalManager.Instance;
            }

            return cachedProposalManager;
        }
    }

    private ProgressManager CachedProgressManager
    {
        get
        {
            if (cachedProgressManager == null)
            {
                cachedProgressManager = ProgressManager.Instance;
            }

            return cachedProgressManager;
        }
    }

    #endregion

    #region Unity methods

    protected override void Start()
    {
        // Puts the inherited tweenScale into its state 0 at once, with no tween.
        tweenScale.SetEndState(0);
        tweenScale.SetEndStateImmediately();

        coinsCountLabel.text = tankOfferStoreItem.CoinsCount.ToString();

        // The total adds the tank cards to every weapon's cards. A tank with 10 cards and weapons
        // with 5 and 3 gives "x18 " followed by the localised many-cards text.
        int cardsCount = tankOfferStoreItem.TankCardsCount;
        for (int i = 0; i < tankOfferStoreItem.WeaponOfferInfos.Count; i++)
        {
            cardsCount += tankOfferStoreItem.WeaponOfferInfos[i].weaponCardsCount;
        }

        StringBuilder cardsCountLabelText = new StringBuilder();
        cardsCountLabelText.Append(CARDS_COUNT_PREFIX);
        cardsCountLabelText.Append(cardsCount.ToString());
        cardsCountLabelText.Append(" ");
        cardsCountLabelText.Append(LocalisationManager.Instance.GetTextByKey("ui.screen.chestshop.item.cards.many"));
        cardsCountLabel.text = cardsCountLabelText.ToString();

        if (saleRootObjectTweenScale != null)
        {
            saleRootObjectTweenScale.enabled = true;
        }

        tankIconSprite.SetSprite(ContentManager.Instance.GetTankByType(tankOfferStoreItem.TankType).TankBigIconSpriteName);
        // The serialized icon positions are base values, scaled here by the retina multiplier.
        tankIconSprite.CachedTransform.localPosition = tankIconPosition * GameManager.RetinaMultiplier;
        coinsIconSprite.CachedTransform.localPosition = coinsIconPosition * GameManager.RetinaMultiplier;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // This has to run before Start and CheckPrices, which both read this offer.
        tankOfferStoreItem = CachedProgressManager.LastTankOfferStoreItem;

        item.button.OnBuyButtonClick += BuyButton_OnBuyButtonClick;
        ShopManager.OnPurchaseSuccessful += ShopManager_OnPurchaseSuccessful;
        ShopManager.OnPurchaseFailed += ShopManager_OnPurchaseFailed;
        ShopManager.OnItemsRecieved += ShopManager_OnItemsRecieved;

        CheckPrices();

        // When the starter pack popup timer is zero or negative, its end is reset to the
        // offset-adjusted now plus 1.5 hours, which is 90 minutes.
        if (CachedProposalManager.PopupStarterPackTimer <= TimeSpan.Zero)
        {
            CachedProgressManager.PopupStarterPackTimerEnd = CachedProposalManager.DateTimeNowWithOffSet + TimeSpan.FromHours(1.5f);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        item.button.OnBuyButtonClick -= BuyButton_OnBuyButtonClick;
        ShopManager.OnPurchaseSuccessful -= ShopManager_OnPurchaseSuccessful;
        ShopManager.OnPurchaseFailed -= ShopManager_OnPurchaseFailed;
        ShopManager.OnItemsRecieved -= ShopManager_OnItemsRecieved;
    }

    private void Update()
    {
        int totalSeconds = CachedProposalManager.TankOfferTimerInSeconds;
        // 3725 seconds shows as "1:02:05". Hours are not zero-padded, and minutes and seconds
        // always have two digits.
        timerTextMesh.text = string.Format("{0}:{1}:{2}", totalSeconds / 3600, (totalSeconds / 60 % 60).ToString("00"), (totalSeconds % 60).ToString("00"));
        // This fires on every frame while the timer is at or below zero, not once, and always
        // passes 0.
        if (totalSeconds <= 0 && OnCountdownFinished != null)
        {
            OnCountdownFinished.Invoke(0);
        }
    }

    #endregion

    public override void Init(Vector3 position, GUILayoutCell parentCell = null)
    {
        // The root layouter is registered with the parent cell only when one is given; the
        // position is set either way.
        if (parentCell != null)
        {
            parentCell.LayoutHandlerObjects.Add(rootLayouter.gameObject);
        }

        transform.localPosition = position;
    }

    private void ReloadTimer()
    {
        SingletonMonoBehaviour<ProgressManager>.Instance.LastPopupStarterPackDate = SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet;
    }

    private void CheckPrices()
    {
        string localizePrice = tankOfferStoreItem.LocalizePrice;

        item.priceTitle.text = localizePrice;
        // While the localized price is null or empty, the animation is shown in place of the price
        // label. ShopManager_OnItemsRecieved calls this method again to refresh it.
        item.animation.SetActive(string.IsNullOrEmpty(localizePrice));
        item.priceTitle.gameObject.SetActive(!string.IsNullOrEmpty(localizePrice));
    }

    private void BuyItem(string storeItemID)
    {
        // On success the callback only hides the spinner, and ShopManager_OnPurchaseSuccessful
        // re-enables input. On failure it only re-enables input, and ShopManager_OnPurchaseFailed
        // hides the spinner.
        tankOfferStoreItem.Buy((bool success) =>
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

    protected void BuyButton_OnBuyButtonClick(string storeItemID)
    {
        // When offline, the click shows the no-network popup and returns before input is locked.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
            return;
        }

        // If the store data has not arrived, the click is ignored with no feedback.
        if (tankOfferStoreItem.IsDataReceived)
        {
            tk2dUIManager.Instance.InputEnabled = false;
            loadingAnimation.SetActive(true);
            BuyItem(storeItemID);
        }
    }

    protected virtual void ShopManager_OnPurchaseFailed(StoreItem item)
    {
        // Compares references, so failures of other store items are ignored.
        if (item == tankOfferStoreItem)
        {
            tk2dUIManager.Instance.InputEnabled = true;
            loadingAnimation.SetActive(false);
        }
    }

    protected virtual void ShopManager_OnPurchaseSuccessful(StoreItem item, bool isRestored)
    {
        if (item == tankOfferStoreItem)
        {
            loadingAnimation.SetActive(false);
            tk2dUIManager.Instance.InputEnabled = true;

            if (OnPurchaseSuccess != null)
            {
                OnPurchaseSuccess.Invoke(0);
            }

            // The screen change waits 0.3 seconds through a Scheduler call tied to this object.
            Scheduler.Instance.CallMethodWithDelay(this, () =>
            {
                GUIScreenManager guiScreenManager = GUIScreenManager.Instance;
                GUIScreen layoutedScreen = guiScreenManager.LayeredScreen;
                if (layoutedScreen != null && layoutedScreen.Type == ScreenType.ChestShop)
                {
                    // Closes the chest shop only when it is the layered screen on top.
                    GUIScreenManager.Instance.HideLayeredScreen(ScreenType.ChestShop, isOpenAnimationNeeded: true);
                }

                GUIScreen activeScreen = guiScreenManager.ActiveScreen;
                // The arsenal opens on the offered tank only when the active screen is the main
                // menu.
                if (activeScreen != null && activeScreen.Type == ScreenType.MainMenu)
                {
                    (activeScreen as MainMenuScreen).OpenTankArsenalMenu(tankOfferStoreItem.TankType);
                }
            }, 0.3f);

            EffectManager.Instance.PlayEffectWith(EffectType.FullSplash, GUIManager.ChestTransform, 2f);
        }
    }

    private void ShopManager_OnItemsRecieved()
    {
        CheckPrices();
    }
}
