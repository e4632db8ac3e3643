/*
 * Drives a subscription offer popup that appears as a full-screen first-launch variant with video,
 * a half-screen first-launch variant, or the standard popup. Awake picks a layout through
 * Initialize. OnEnable hooks up button, video and shop events and fills in prices through
 * SetPrice. Show starts the video, sends the show analytics event and blocks input until the video
 * or the half-screen tween ends. Purchases go through ShopManager store items, and success comes
 * back through the static OnPurchaseSuccessful event, which sends analytics and hides the popup.
 * The layout type stored by Initialize decides which analytics keys each event uses.
 */
using System.Collections;
using UnityEngine;

public class DiamondMembershipPopup : GUIPopup
{
	[SerializeField]
	private GameObject[] listOfLoadPriceAnimations;
	[SerializeField]
	private TweenScale popupScale;
	[SerializeField]
	private TweenPosition mainPanelTweenPosition;
	[SerializeField]
	private GameObject tankIdleGameObject;
	[Header("Three Buttons Region")]
	[SerializeField]
	private tk2dUIItem[] oneYearButtons;
	[SerializeField]
	private tk2dTextMesh[] oneYearButtonLabels;
	[SerializeField]
	private tk2dUIItem[] oneMonthButtons;
	[SerializeField]
	private tk2dTextMesh[] oneMonthButtonLabels;
	[SerializeField]
	private tk2dUIItem[] oneWeekButtons;
	[SerializeField]
	private tk2dTextMesh[] oneWeekButtonLabels;
	[SerializeField]
	private GameObject[] threeButtonsLayouter;
	[Header("Start Free Trial Region")]
	[SerializeField]
	private tk2dUIItem[] startFreeTrialButtons;
	[SerializeField]
	private GameObject[] startFreeTrialLayouter;
	[Header("Start For Free Region")]
	[SerializeField]
	private tk2dUIItem[] startForFreeButtons;
	[SerializeField]
	private GameObject[] startForFreeLayouter;
	[SerializeField]
	private tk2dTextMesh[] startForFreeButtonsLabels;
	[Header("Universal Elements Region")]
	[SerializeField]
	private tk2dTextMesh[] coinsCountLabels;
	[SerializeField]
	private tk2dTextMesh[] gemsCountLabels;
	[SerializeField]
	private tk2dSprite vipIconSprite;
	[SerializeField]
	private GameObject vipIconSpriteObject;
	[Header("Scroll Items Region")]
	[SerializeField]
	private tk2dUIScrollView[] scrollViews;
	[SerializeField]
	private tk2dTextMesh[] subscriptionPriceInScrollLabels;
	[SerializeField]
	private tk2dTextMesh[] subscriptionPriceInScrollLabelsWithText;
	[SerializeField]
	private GUILayoutCell[] subscriptionPriceInScrollCells;
	[SerializeField]
	private tk2dUIItem[] autoRenewableSubscriptionInScrollButtons;
	[SerializeField]
	private tk2dUIItem[] privacyPolityInScrollButtons;
	[SerializeField]
	private tk2dUIItem[] termOfUseInScrollButtons;
	[Header("Full Screen Popup Video")]
	[SerializeField]
	private VideoMesh videoMesh;
	[SerializeField]
	private GameObject videoMeshLayouter;
	[SerializeField]
	private TweenScale tweenScale;
	[SerializeField]
	private TweenPosition videoMeshTweenPosition;
	[Header("Restore")]
	[SerializeField]
	private tk2dUIItem restorePurchase;
	/// <summary>
	/// Seconds the half-screen variants wait after Show before sliding the video aside and bringing
	/// in the main panel.
	/// </summary>
	[SerializeField]
	private float videoToHalfDelay;
	private ShopManager cachedShopManager;
	/// <summary>
	/// Set by Initialize. Only Awake's first-launch cases set it here, so the standard popup keeps
	/// the default value unless a caller runs Initialize before Show. All analytics event keys are
	/// picked from this value.
	/// </summary>
	private DiamondMembershipPopupType diamondMembershipPopupType;
	/// <summary>
	/// Keeps the finish event to one send. It is reset only in Awake, so it covers this object's
	/// whole lifetime, not each Show.
	/// </summary>
	private bool isFinishEventSent;
	private static int COINS_EVERYDAY_COUNT = 2000;
	private static int GEMS_EVERYDAY_COUNT = 10;
	private static int ONE_CHAR_CELL_SIZE_42 = 10;
	private static int ONE_CHAR_CELL_SIZE_32 = 10;
	private static int MAX_CHAR_VALUE = 10;
	private static string SPACE = " ";
	private static string AUTO_RENEWABLE_SUBSCRIPTION_URL = "https://www.publisher.example/auto-renewable-subscription-tank-stars-android/";
	private static string PRIVACY_POLICY_URL = "http://www.publisher.example/privacy-policy-mobile/";
	private static string TERM_OF_USE_URL = "http://www.publisher.example/terms-of-use-mobile/";
	private static string AUTO_RENEWABLE_SUBSCRIPTION_TITLE_KEY = "subscription.autorenewablesubscription";
	private static string PRIVACY_POLICY_TITLE_KEY = "subscription.privacypolicy";
	private static string TERM_OF_USE_TITLE_KEY = "subscription.termsofuse";
	private static string ONE_YEAR_TEXT_KEY = "ui.popup.diamondmembership.oneyearlabel";
	private static string ONE_MONTH_TEXT_KEY = "ui.popup.diamondmembership.onemonthlabel";
	private static string ONE_WEEK_TEXT_KEY = "ui.popup.diamondmembership.oneweeklabel";
	private static string FIRST_LAUNCH_POPUP_BUTTON_LABEL_KEY = "ui.popup.diamondmembership.startforfree.label";
	/// <summary>
	/// True for every first-launch variant, full or half. These variants play the video and set the
	/// ProgressManager closed flag when the popup is dismissed, bought through or restored.
	/// </summary>
	private bool IsFirstLaunchPopup
	{
		get
		{
			return TypePopup == PopupType.FirstLaunchDiamondMembership || TypePopup == PopupType.HalfFirstLaunchDiamondMembership || TypePopup == PopupType.FirstLaunchDiamondMembership_B || TypePopup == PopupType.HalfFirstLaunchDiamondMembership_B || TypePopup == PopupType.FirstLaunchDiamondMembership_C;
		}
	}
	/// <summary>
	/// Fetches the ShopManager singleton on first use and reuses it after that. Unity's overloaded
	/// null check makes it fetch again if the cached object has been destroyed.
	/// </summary>
	private ShopManager CachedShopManager
	{
		get
		{
			if (cachedShopManager == null)
			{
				cachedShopManager = SingletonMonoBehaviour<ShopManager>.Instance;
			}
			return cachedShopManager;
		}
	}
	/// <summary>
	/// Reads the singleton on every access instead of using the cache.
	/// </summary>
	private SubscriptionStoreItem WeeklyMembershipStoreItem
	{
		get
		{
			return SingletonMonoBehaviour<ShopManager>.Instance.WeeklySubscriptionStoreItem;
		}
	}
	/// <summary>
	/// Gives every first-launch type the StartForFree layout and moves the icon on iPad. Variant B
	/// moves a different object, so it has its own case. The standard popup only lowers its end
	/// scale to 0.9 on iPad and leaves the layout to Initialize.
	/// </summary>
	private void Awake()
	{
		switch (TypePopup)
		{
		case PopupType.HalfFirstLaunchDiamondMembership:
		case PopupType.HalfFirstLaunchDiamondMembership_B:
		case PopupType.FirstLaunchDiamondMembership_C:
		case PopupType.FirstLaunchDiamondMembership:
			Initialize(DiamondMembershipPopupType.StartForFree);
			if (GUIManager.IsIpad && vipIconSprite != null)
			{
				vipIconSprite.CachedTransform.localPosition = new Vector3(-56f, 73f, -1f);
			}
			break;
		case PopupType.FirstLaunchDiamondMembership_B:
			Initialize(DiamondMembershipPopupType.StartForFree);
			if (GUIManager.IsIpad && vipIconSpriteObject != null)
			{
				vipIconSpriteObject.transform.localPosition = Vector3.right * 100f;
			}
			break;
		case PopupType.DiamondMembership:
			if (GUIManager.IsIpad)
			{
				popupScale.EndScale = Vector3.one * 0.9f;
			}
			break;
		}
		isFinishEventSent = false;
	}
	/// <summary>
	/// Start runs once per object, so each scroll view's content length is multiplied by the retina
	/// multiplier only once; doing it on every enable would keep stretching the scroll range.
	/// </summary>
	private void Start()
	{
		foreach (tk2dUIScrollView scrollView in scrollViews)
		{
			scrollView.contentLength *= GameManager.RetinaMultiplier;
		}
		foreach (tk2dTextMesh gemsLabel in gemsCountLabels)
		{
			gemsLabel.text = "50";
		}
	}
	/// <summary>
	/// Every subscription here needs a matching removal in OnDisable. The ShopManager and privacy
	/// events are static, so a missed removal would keep calling into a disabled popup. SetPrice
	/// runs at once so the labels are right even if the store items arrived before the popup was
	/// enabled.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		SubscribeOnButtonsEvents();
		if (videoMesh != null)
		{
			videoMesh.OnVideoFinish += VideoMesh_OnVideoFinish;
		}
		if (restorePurchase != null)
		{
			restorePurchase.OnClick += RestorePurchase_OnClick;
		}
		ShopManager.OnItemsRecieved += ShopManager_OnItemsRecieved;
		ShopManager.OnPurchaseFailed += ShopManager_OnPurchaseFailed;
		ShopManager.OnPurchaseSuccessful += ShopManager_OnPurchaseSuccessful;
		SetPrice();
		SetFirsLaunchPopopButtonLabel();
		LLPrivacyManager.OnPersonalDataDeletingDetect += LLPrivacyManager_OnPersonalDataDeletingDetect;
	}
	protected override void OnDisable()
	{
		base.OnDisable();
		UnSubscribeOnButtonsEvents();
		if (videoMesh != null)
		{
			videoMesh.OnVideoFinish -= VideoMesh_OnVideoFinish;
		}
		if (restorePurchase != null)
		{
			restorePurchase.OnClick -= RestorePurchase_OnClick;
		}
		ShopManager.OnItemsRecieved -= ShopManager_OnItemsRecieved;
		ShopManager.OnPurchaseFailed -= ShopManager_OnPurchaseFailed;
		ShopManager.OnPurchaseSuccessful -= ShopManager_OnPurchaseSuccessful;
		LLPrivacyManager.OnPersonalDataDeletingDetect -= LLPrivacyManager_OnPersonalDataDeletingDetect;
	}
	/// <summary>
	/// Activates exactly one of the three layout groups, since each group is on only when the type
	/// matches; any other value hides all three.
	/// </summary>
	public void Initialize(DiamondMembershipPopupType type)
	{
		diamondMembershipPopupType = type;
		foreach (GameObject layouter in threeButtonsLayouter)
		{
			layouter.SetActive(type == DiamondMembershipPopupType.ThreeButtons);
		}
		foreach (GameObject layouter in startFreeTrialLayouter)
		{
			layouter.SetActive(type == DiamondMembershipPopupType.TryForFree);
		}
		foreach (GameObject layouter in startForFreeLayouter)
		{
			layouter.SetActive(type == DiamondMembershipPopupType.StartForFree);
		}
	}
	/// <summary>
	/// Input is disabled when the video really started, and always for half variants.
	/// VideoMesh_OnVideoFinish turns it back on for full variants, and the main panel tween's
	/// finish in VideoToHalfCoroutine does so for half variants.
	/// </summary>
	public override void Show()
	{
		base.Show();
		bool videoStarted = false;
		if (IsFirstLaunchPopup)
		{
			bool fromHalf = TypePopup == PopupType.HalfFirstLaunchDiamondMembership || TypePopup == PopupType.HalfFirstLaunchDiamondMembership_B;
			// Skips the video once personal data has been deleted. This matches the handler that
			// deactivates the video object when that deletion is detected.
			if (!SingletonMonoBehaviour<GameManager>.Instance.IsPersonalDataDeleted && videoMesh.isActiveAndEnabled)
			{
				videoMesh.StartVideo(fromHalf);
				videoStarted = true;
			}
		}
		SendSubscriptionShowEvent();
		if (TypePopup == PopupType.HalfFirstLaunchDiamondMembership || TypePopup == PopupType.HalfFirstLaunchDiamondMembership_B)
		{
			StartCoroutine(VideoToHalfCoroutine());
		}
		if (TypePopup == PopupType.FirstLaunchDiamondMembership_C)
		{
			GameObject gameObject = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.DiamondMembershipTankIdle, tankIdleGameObject.transform, false);
			gameObject.transform.localScale = Vector3.one;
		}
		if (videoMesh != null && (videoStarted || TypePopup == PopupType.HalfFirstLaunchDiamondMembership || TypePopup == PopupType.HalfFirstLaunchDiamondMembership_B))
		{
			GUIManager.InputDisable(this);
		}
	}
	/// <summary>
	/// Resets both tweens so they replay from the start, then waits videoToHalfDelay seconds. It
	/// then moves the video left by a quarter of the screen width; for a width of 1024 the end
	/// position is x = -256. Input comes back when the main panel tween finishes.
	/// </summary>
	private IEnumerator VideoToHalfCoroutine()
	{
		videoMeshTweenPosition.ResetTween();
		mainPanelTweenPosition.ResetTween();
		yield return new WaitForSeconds(videoToHalfDelay);
		videoMeshTweenPosition.endPosition = Vector3.left * ScreenDimensions.Width / 4f;
		videoMeshTweenPosition.enabled = true;
		mainPanelTweenPosition.SetOnFinishedDelegate(delegate
		{
			GUIManager.InputEnable(this);
		});
		mainPanelTweenPosition.enabled = true;
	}
	/// <summary>
	/// Runs on enable and again each time ShopManager reports that items were received. Until all
	/// items have arrived, the loading animations show and the year, month and week labels are
	/// hidden. Once they have arrived, each label shows its localized text followed by the store
	/// price.
	/// </summary>
	private void SetPrice()
	{
		bool itemsReceived = CachedShopManager.IsAllItemsReceived;
		foreach (GameObject loadAnimation in listOfLoadPriceAnimations)
		{
			loadAnimation.SetActive(!itemsReceived);
		}
		foreach (tk2dTextMesh label in oneYearButtonLabels)
		{
			label.gameObject.SetActive(itemsReceived);
			if (itemsReceived)
			{
				label.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(ONE_YEAR_TEXT_KEY) + CachedShopManager.YearlySubscriptionStoreItem.LocalizePrice;
			}
		}
		foreach (tk2dTextMesh label in oneMonthButtonLabels)
		{
			label.gameObject.SetActive(itemsReceived);
			if (itemsReceived)
			{
				label.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(ONE_MONTH_TEXT_KEY) + CachedShopManager.MonthlySubscriptionStoreItem.LocalizePrice;
			}
		}
		foreach (tk2dUIItem button in oneWeekButtons)
		{
			// Trial availability swaps the one-week buttons for the free-trial buttons, whether or
			// not prices have loaded.
			button.gameObject.SetActive(!CachedShopManager.TrialAvailable);
		}
		foreach (tk2dUIItem button in startFreeTrialButtons)
		{
			button.gameObject.SetActive(CachedShopManager.TrialAvailable);
		}
		foreach (tk2dTextMesh label in oneWeekButtonLabels)
		{
			label.gameObject.SetActive(itemsReceived);
			if (itemsReceived)
			{
				label.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(ONE_WEEK_TEXT_KEY) + CachedShopManager.WeeklySubscriptionStoreItem.LocalizePrice;
			}
		}
		foreach (tk2dTextMesh label in subscriptionPriceInScrollLabels)
		{
			// An empty localized price falls back to a fixed string, so the label is never blank.
			label.text = (string.IsNullOrEmpty(WeeklyMembershipStoreItem.LocalizePrice) ? "7.99$" : WeeklyMembershipStoreItem.LocalizePrice);
		}
		foreach (tk2dTextMesh label in subscriptionPriceInScrollLabelsWithText)
		{
			label.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.diamondmembership.tryfree.button.label.before");
			label.text += SPACE;
			label.text += (string.IsNullOrEmpty(WeeklyMembershipStoreItem.LocalizePrice) ? "7.99$" : WeeklyMembershipStoreItem.LocalizePrice);
			label.text += SPACE;
			label.text += SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.diamondmembership.tryfree.button.label.after");
		}
		// The cell width is the first scroll label's length, clamped to 4..10, times the
		// per-character size. A 5-character price gives 5 * 10 = 50. A 2-character one is raised
		// to 4 * 10 = 40. Anything over 10 characters is capped at 100.
		int oneCharValue = ((TypePopup == PopupType.FirstLaunchDiamondMembership || TypePopup == PopupType.HalfFirstLaunchDiamondMembership) ? ONE_CHAR_CELL_SIZE_42 : ONE_CHAR_CELL_SIZE_32);
		foreach (GUILayoutCell cell in subscriptionPriceInScrollCells)
		{
			// Reads element 0, so subscriptionPriceInScrollLabels must not be empty while any cell
			// is assigned.
			cell.SizeValue = Mathf.Clamp(subscriptionPriceInScrollLabels[0].text.Length, 4, MAX_CHAR_VALUE) * oneCharValue;
		}
	}
	/// <summary>
	/// Only first-launch variants take the start button text from remote settings, and "Start" is
	/// used when the key has no value.
	/// </summary>
	private void SetFirsLaunchPopopButtonLabel()
	{
		if (IsFirstLaunchPopup)
		{
			foreach (tk2dTextMesh label in startForFreeButtonsLabels)
			{
				label.text = RemoteSettings.GetString(AnalyticsKeys.RemoteSettingsKeys.REMOTE_KEY_FULL_SCREEN_SUBSCRIPTION_POPUP_BUTTON_LABEL, "Start");
			}
		}
	}
	/// <summary>
	/// Shared by the one-week, free-trial and start-for-free buttons. The Buy callback is empty,
	/// and the outcome arrives through ShopManager's static purchase events.
	/// </summary>
	private void PurchaseDiamondWeekly()
	{
		SendSubscriptionTryEvent();
		if (WeeklyMembershipStoreItem != null)
		{
			WeeklyMembershipStoreItem.Buy(delegate
			{
			});
		}
	}
	/// <summary>
	/// Reached for a non-restored subscription purchase reported while the popup is enabled. For
	/// first-launch variants it sets the closed flag before hiding.
	/// </summary>
	private void SuccessfulPurchase()
	{
		SendSubscriptionFinishEvent();
		if (IsFirstLaunchPopup)
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.WasSuperFoolishPopupClosed = true;
		}
		Hide();
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
		{
		}, 0.05f);
	}
	/// <summary>
	/// Maps the layout type to a done key. An unmatched type sends nothing but still marks the
	/// event as sent.
	/// </summary>
	private void SendSubscriptionFinishEvent()
	{
		if (!isFinishEventSent)
		{
			string text = string.Empty;
			switch (diamondMembershipPopupType)
			{
			case DiamondMembershipPopupType.StartForFree:
				text = AnalyticsKeys.SUBSCRIPTION_START_DONE;
				break;
			case DiamondMembershipPopupType.TryForFree:
				text = AnalyticsKeys.SUBSCRIPTION_FOOLISH_DONE;
				break;
			case DiamondMembershipPopupType.ThreeButtons:
				text = AnalyticsKeys.SUBSCRIPTION_BUTTON_DONE;
				break;
			}
			if (!string.IsNullOrEmpty(text))
			{
				SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(text);
			}
			isFinishEventSent = true;
		}
	}
	/// <summary>
	/// Uses the same mapping as the finish event but with show keys and no one-time guard, so each
	/// Show sends one event.
	/// </summary>
	private void SendSubscriptionShowEvent()
	{
		string text = string.Empty;
		switch (diamondMembershipPopupType)
		{
		case DiamondMembershipPopupType.StartForFree:
			text = AnalyticsKeys.SUBSCRIPTION_START_SHOW;
			break;
		case DiamondMembershipPopupType.TryForFree:
			text = AnalyticsKeys.SUBSCRIPTION_FOOLISH_SHOW;
			break;
		case DiamondMembershipPopupType.ThreeButtons:
			text = AnalyticsKeys.SUBSCRIPTION_BUTTON_SHOW;
			break;
		}
		if (!string.IsNullOrEmpty(text))
		{
			SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(text);
		}
	}
	private void SendSubscriptionTryEvent()
	{
		string text = string.Empty;
		switch (diamondMembershipPopupType)
		{
		case DiamondMembershipPopupType.StartForFree:
			text = AnalyticsKeys.SUBSCRIPTION_START_TRY;
			break;
		case DiamondMembershipPopupType.TryForFree:
			text = AnalyticsKeys.SUBSCRIPTION_FOOLISH_TRY;
			break;
		case DiamondMembershipPopupType.ThreeButtons:
			text = AnalyticsKeys.SUBSCRIPTION_BUTTON_TRY;
			break;
		}
		if (!string.IsNullOrEmpty(text))
		{
			SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(text);
		}
	}
	/// <summary>
	/// There is no ThreeButtons case, so closing the three-button layout sends no skip event.
	/// </summary>
	private void SendSubscriptionSkipEvent()
	{
		string text = string.Empty;
		switch (diamondMembershipPopupType)
		{
		case DiamondMembershipPopupType.StartForFree:
			text = AnalyticsKeys.SUBSCRIPTION_START_SKIP;
			break;
		case DiamondMembershipPopupType.TryForFree:
			text = AnalyticsKeys.SUBSCRIPTION_FOOLISH_SKIP;
			break;
		}
		if (!string.IsNullOrEmpty(text))
		{
			SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(text);
		}
	}
	/// <summary>
	/// UnSubscribeOnButtonsEvents removes each handler added here from the same groups. Both run
	/// from the enable/disable pair, so each button holds at most one copy of each handler.
	/// </summary>
	private void SubscribeOnButtonsEvents()
	{
		foreach (tk2dUIItem button in oneYearButtons)
		{
			button.OnClick += OneYearButton_OnClick;
		}
		foreach (tk2dUIItem button in oneMonthButtons)
		{
			button.OnClick += OneMonthButton_OnClick;
		}
		foreach (tk2dUIItem button in oneWeekButtons)
		{
			button.OnClick += OneWeekButton_OnClick;
		}
		foreach (tk2dUIItem button in startFreeTrialButtons)
		{
			button.OnClick += StartFreeTrialButton_OnClick;
		}
		foreach (tk2dUIItem button in startForFreeButtons)
		{
			button.OnClick += StartForFreeButton_OnClick;
		}
		foreach (tk2dUIItem button in autoRenewableSubscriptionInScrollButtons)
		{
			button.OnClick += AutoRenewableSubscriptionInScrollButton_OnClick;
		}
		foreach (tk2dUIItem button in privacyPolityInScrollButtons)
		{
			button.OnClick += PrivacyPolicyInScrollButton_OnClick;
		}
		foreach (tk2dUIItem button in termOfUseInScrollButtons)
		{
			button.OnClick += TermOfUseInScrollButton_OnClick;
		}
	}
	private void UnSubscribeOnButtonsEvents()
	{
		foreach (tk2dUIItem button in oneYearButtons)
		{
			button.OnClick -= OneYearButton_OnClick;
		}
		foreach (tk2dUIItem button in oneMonthButtons)
		{
			button.OnClick -= OneMonthButton_OnClick;
		}
		foreach (tk2dUIItem button in oneWeekButtons)
		{
			button.OnClick -= OneWeekButton_OnClick;
		}
		foreach (tk2dUIItem button in startFreeTrialButtons)
		{
			button.OnClick -= StartFreeTrialButton_OnClick;
		}
		foreach (tk2dUIItem button in startForFreeButtons)
		{
			button.OnClick -= StartForFreeButton_OnClick;
		}
		foreach (tk2dUIItem button in autoRenewableSubscriptionInScrollButtons)
		{
			button.OnClick -= AutoRenewableSubscriptionInScrollButton_OnClick;
		}
		foreach (tk2dUIItem button in privacyPolityInScrollButtons)
		{
			button.OnClick -= PrivacyPolicyInScrollButton_OnClick;
		}
		foreach (tk2dUIItem button in termOfUseInScrollButtons)
		{
			button.OnClick -= TermOfUseInScrollButton_OnClick;
		}
	}
	/// <summary>
	/// Sends the try event before buying and ignores the Buy callback, the same as the weekly path.
	/// </summary>
	private void OneYearButton_OnClick()
	{
		SendSubscriptionTryEvent();
		SingletonMonoBehaviour<ShopManager>.Instance.YearlySubscriptionStoreItem.Buy(delegate
		{
		});
	}
	private void OneMonthButton_OnClick()
	{
		SendSubscriptionTryEvent();
		SingletonMonoBehaviour<ShopManager>.Instance.MonthlySubscriptionStoreItem.Buy(delegate
		{
		});
	}
	private void OneWeekButton_OnClick()
	{
		PurchaseDiamondWeekly();
	}
	private void StartFreeTrialButton_OnClick()
	{
		PurchaseDiamondWeekly();
	}
	private void StartForFreeButton_OnClick()
	{
		PurchaseDiamondWeekly();
	}
	/// <summary>
	/// Opens the page in an in-app web view with a localized title.
	/// </summary>
	private void AutoRenewableSubscriptionInScrollButton_OnClick()
	{
		LLApplicationWebViewController.ShowUrlInApplication(AUTO_RENEWABLE_SUBSCRIPTION_URL, LocalisationManager.LocalizedStringOrSource(AUTO_RENEWABLE_SUBSCRIPTION_TITLE_KEY));
	}
	private void PrivacyPolicyInScrollButton_OnClick()
	{
		LLApplicationWebViewController.ShowUrlInApplication(PRIVACY_POLICY_URL, LocalisationManager.LocalizedStringOrSource(PRIVACY_POLICY_TITLE_KEY));
	}
	private void TermOfUseInScrollButton_OnClick()
	{
		LLApplicationWebViewController.ShowUrlInApplication(TERM_OF_USE_URL, LocalisationManager.LocalizedStringOrSource(TERM_OF_USE_TITLE_KEY));
	}
	private void ShopManager_OnItemsRecieved()
	{
		SetPrice();
	}
	private void ShopManager_OnPurchaseFailed(StoreItem item)
	{
	}
	/// <summary>
	/// Restored purchases are left out here because RestorePurchase_OnClick handles restore results
	/// in its own callback. Any subscription item counts, not only one chosen in this popup.
	/// </summary>
	private void ShopManager_OnPurchaseSuccessful(StoreItem item, bool isRestored)
	{
		if (item is SubscriptionStoreItem && !isRestored)
		{
			SuccessfulPurchase();
		}
	}
	/// <summary>
	/// Only full first-launch variants react. The video shrinks away, its layouter is deactivated
	/// when the scale tween finishes, and input comes back at once. Half variants get input back
	/// from VideoToHalfCoroutine instead.
	/// </summary>
	private void VideoMesh_OnVideoFinish()
	{
		if (TypePopup == PopupType.FirstLaunchDiamondMembership || TypePopup == PopupType.FirstLaunchDiamondMembership_B || TypePopup == PopupType.FirstLaunchDiamondMembership_C)
		{
			tweenScale.enabled = true;
			tweenScale.SetOnFinishedDelegate(delegate
			{
				videoMeshLayouter.SetActive(false);
			});
			GUIManager.InputEnable(this);
		}
	}
	/// <summary>
	/// Sends the skip event after the base close handling and marks first-launch variants as closed
	/// in ProgressManager.
	/// </summary>
	protected override void CloseButton_OnClick()
	{
		base.CloseButton_OnClick();
		SendSubscriptionSkipEvent();
		if (IsFirstLaunchPopup)
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.WasSuperFoolishPopupClosed = true;
		}
	}
	/// <summary>
	/// Sends the restore try event first. If store purchases are possible, the popup closes only
	/// when the restore succeeded and the trial is no longer available; otherwise it stays open. If
	/// purchases are not possible, a no-network popup is shown instead.
	/// </summary>
	private void RestorePurchase_OnClick()
	{
		SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.SUBSCRIPTION_START_RESTORE_TRY);
		if (SingletonMonoBehaviour<ShopManager>.Instance.CanMakeStorePurchase())
		{
			SingletonMonoBehaviour<ShopManager>.Instance.RestoreStorePurchases(delegate(bool success)
			{
				if (success && !CachedShopManager.TrialAvailable)
				{
					SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.SUBSCRIPTION_START_RESTORE_DONE);
					if (IsFirstLaunchPopup)
					{
						SingletonMonoBehaviour<ProgressManager>.Instance.WasSuperFoolishPopupClosed = true;
					}
					Hide();
				}
			});
		}
		else
		{
			GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
		}
	}
	/// <summary>
	/// Deactivates the video object when personal data deletion is detected while the popup is
	/// enabled.
	/// </summary>
	private void LLPrivacyManager_OnPersonalDataDeletingDetect()
	{
		if (videoMesh != null)
		{
			videoMesh.gameObject.SetActive(false);
		}
	}
}
