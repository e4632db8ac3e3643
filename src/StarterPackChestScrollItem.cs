/*
 * Shows the starter pack offer in the chest shop: reward counts from a StarterPackStoreItem, a
 * localized price from ShopManager and a countdown from ProposalManager. A buy click looks up the
 * store item, blocks all UI input and shows a loading animation, then starts the purchase.
 * ShopManager purchase events later restore input and raise static events for listeners.
 * Subscriptions are added in OnEnable and removed in OnDisable, and OnEnable also refreshes the
 * price and restarts an expired timer.
 */
using System;
using System.Text;
using UnityEngine;

public class StarterPackChestScrollItem : ChestShopScrollItem
{
  [SerializeField]
  private tk2dTextMesh timerTextMesh;
  [SerializeField]
  private tk2dTextMesh gemsCountLabel;
  [SerializeField]
  private tk2dTextMesh coinsCountLabel;
  [SerializeField]
  private tk2dTextMesh chestsCountLabel;
  [SerializeField]
  private GameObject loadingAnimation;
  [SerializeField]
  private TweenScale saleRootObjectTweenScale;
  [SerializeField]
  private GUIStoreItemInfo item;
  [SerializeField]
  private StarterPackStoreItem starterPackStoreItem;
  private const string CHEST_LABEL_TEXT = " epic chests";
  private ProposalManager cachedProposalManager;
  private ProgressManager cachedProgressManager;
  private StoreItem currentItem;

  /// <summary>
  /// Raised with 0 after any successful purchase reported by ShopManager while this item is
  /// enabled.
  /// </summary>
  public static event Action<int> OnPurchaseSuccess;

  public static event Action<int> OnCountdownFinished;

  private ProposalManager CachedProposalManager
  {
    get
    {
      if ((UnityEngine.Object) this.cachedProposalManager == (UnityEngine.Object) null)
        this.cachedProposalManager = SingletonMonoBehaviour<ProposalManager>.Instance;
      return this.cachedProposalManager;
    }
  }

  private ProgressManager CachedProgressManager
  {
    get
    {
      if ((UnityEngine.Object) this.cachedProgressManager == (UnityEngine.Object) null)
        this.cachedProgressManager = SingletonMonoBehaviour<ProgressManager>.Instance;
      return this.cachedProgressManager;
    }
  }

  /// <summary>
  /// Collapses the inherited scale tween to its end state of scale 0 immediately. It then fills the
  /// labels, where the chest label reads as the count, a space and the localized description.
  /// </summary>
  protected override void Start()
  {
    this.tweenScale.SetEndState(0.0f, (Action<TweenBase>) null);
    this.tweenScale.SetEndStateImmediately();
    this.coinsCountLabel.text = this.starterPackStoreItem.CoinsCountReward.ToString();
    this.gemsCountLabel.text = this.starterPackStoreItem.GemCountReward.ToString();
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.Append(this.starterPackStoreItem.CountOfChestReward.ToString());
    stringBuilder.Append(" ");
    stringBuilder.Append(SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.screen.shop.scroll.starterpack.description"));
    this.chestsCountLabel.text = stringBuilder.ToString();
    // The sale tween is optional and only started when one is assigned.
    if (!((UnityEngine.Object) this.saleRootObjectTweenScale != (UnityEngine.Object) null))
      return;
    this.saleRootObjectTweenScale.enabled = true;
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    this.item.button.OnBuyButtonClick += new Action<string>(this.BuyButton_OnBuyButtonClick);
    ShopManager.OnPurchaseSuccessful += new Action<StoreItem, bool>(this.ShopManager_OnPurchaseSuccessful);
    ShopManager.OnPurchaseFailed += new Action<StoreItem>(this.ShopManager_OnPurchaseFailed);
    ShopManager.OnItemsRecieved += new Action(this.ShopManager_OnItemsRecieved);
    this.CheckPrices();
    // When the timer has run out, a new end time is set 1.5 hours, which is 90 minutes, after the
    // offset-adjusted current time.
    if (!(this.CachedProposalManager.PopupStarterPackTimer <= TimeSpan.Zero))
      return;
    this.CachedProgressManager.PopupStarterPackTimerEnd = this.CachedProposalManager.DateTimeNowWithOffSet + TimeSpan.FromHours(1.5);
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    this.item.button.OnBuyButtonClick -= new Action<string>(this.BuyButton_OnBuyButtonClick);
    ShopManager.OnPurchaseSuccessful -= new Action<StoreItem, bool>(this.ShopManager_OnPurchaseSuccessful);
    ShopManager.OnPurchaseFailed -= new Action<StoreItem>(this.ShopManager_OnPurchaseFailed);
    ShopManager.OnItemsRecieved -= new Action(this.ShopManager_OnItemsRecieved);
  }

  private void LateUpdate()
  {
    // Checked every frame: while the timer reads zero or less, the last popup date is restamped
    // with the current offset time and listeners get OnCountdownFinished(0).
    if (this.CachedProposalManager.PopupStarterPackTimer <= TimeSpan.Zero)
    {
      this.ReloadTimer();
      if (StarterPackChestScrollItem.OnCountdownFinished != null)
        StarterPackChestScrollItem.OnCountdownFinished(0);
    }
    this.timerTextMesh.text = this.CachedProposalManager.GetProposalTimeString(this.CachedProposalManager.PopupStarterPackTimer);
  }

  /// <summary>
  /// Only positions the item; registering the root layouter with a parent cell is optional.
  /// </summary>
  public override void Init(Vector3 position, GUILayoutCell parentCell = null)
  {
    if ((UnityEngine.Object) parentCell != (UnityEngine.Object) null)
      parentCell.LayoutHandlerObjects.Add(this.rootLayouter.gameObject);
    this.transform.localPosition = position;
  }

  private void ReloadTimer()
  {
    SingletonMonoBehaviour<ProgressManager>.Instance.LastPopupStarterPackDate = SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet;
  }

  /// <summary>
  /// An empty or null price means prices are not loaded yet, so the animation shows in place of the
  /// label. ShopManager_OnItemsRecieved re-runs this once items arrive. GetStoreItemByID must
  /// return an item for the current shop id.
  /// </summary>
  private void CheckPrices()
  {
    StoreItem storeItemById = SingletonMonoBehaviour<ShopManager>.Instance.GetStoreItemByID(this.item.button.CurrentShopItemID);
    string localizePrice = storeItemById.LocalizePrice;
    this.item.priceTitle.text = localizePrice;
    this.item.animation.SetActive(string.IsNullOrEmpty(localizePrice));
    this.item.priceTitle.gameObject.SetActive(!string.IsNullOrEmpty(localizePrice));
  }

  private void BuyItem(string storeItemID)
  {
    // On success only the loading animation is hidden, and input stays blocked until a ShopManager
    // purchase event restores it. On failure only input is restored here, and
    // ShopManager_OnPurchaseFailed hides the animation when it reports this item.
    this.currentItem.Buy((Action<bool>) (success =>
    {
      if (success)
      {
        CustomDebug.Log((object) (storeItemID + " chests shop item call succes^^^^ "));
        this.loadingAnimation.SetActive(false);
      }
      else
      {
        CustomDebug.Log((object) (storeItemID + " chests shop item call failed^^^^ "));
        tk2dUIManager.Instance.InputEnabled = true;
      }
    }));
  }

  /// <summary>
  /// The click is dropped in three cases: the id is missing from ShopManager, the device is
  /// offline, which shows a popup, or the item's data has not arrived, which is ignored silently.
  /// Input is blocked only when the purchase actually starts.
  /// </summary>
  protected void BuyButton_OnBuyButtonClick(string storeItemID)
  {
    this.currentItem = SingletonMonoBehaviour<ShopManager>.Instance.StoreItems.Find((Predicate<StoreItem>) (item => item.ShopItemID == storeItemID));
    if ((UnityEngine.Object) this.currentItem == (UnityEngine.Object) null)
      CustomDebug.Log((object) (storeItemID + " not found in Shop manager^^^^"));
    else if (Application.internetReachability == NetworkReachability.NotReachable)
    {
      GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
    }
    else
    {
      if (!this.currentItem.IsDataReceived)
        return;
      tk2dUIManager.Instance.InputEnabled = false;
      this.loadingAnimation.SetActive(true);
      this.BuyItem(storeItemID);
    }
  }

  protected virtual void ShopManager_OnPurchaseFailed(StoreItem item)
  {
    // Ignores failures for other items, so only a purchase started from this entry unblocks input.
    if (!((UnityEngine.Object) item == (UnityEngine.Object) this.currentItem))
      return;
    tk2dUIManager.Instance.InputEnabled = true;
    this.loadingAnimation.SetActive(false);
  }

  protected virtual void ShopManager_OnPurchaseSuccessful(StoreItem item, bool isRestored)
  {
    // Runs for every successful purchase ShopManager reports, without comparing the item with
    // currentItem.
    this.loadingAnimation.SetActive(false);
    tk2dUIManager.Instance.InputEnabled = true;
    if (StarterPackChestScrollItem.OnPurchaseSuccess == null)
      return;
    StarterPackChestScrollItem.OnPurchaseSuccess(0);
  }

  private void ShopManager_OnItemsRecieved()
  {
    this.CheckPrices();
  }
}
