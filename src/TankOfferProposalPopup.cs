/*
 * Presents the current tank offer and handles its purchase. Show reads the offer and sale store
 * items from ProgressManager, records the tank as shown, and fills the top and bottom rows with
 * offer items separated by spacer cells. It also spawns the tank animations and sets the labels.
 * SetPrice switches the buy buttons between loading spinners and priced labels, and runs again
 * whenever shop items arrive. A buy disables input until the shop reports failure or success. On
 * success the popup navigates to the tank arsenal and hides. OnDisable unsubscribes and destroys
 * everything Show created, and Update refreshes the countdown each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using System;

public class TankOfferProposalPopup : GUIPopup 
{	
	/// <summary>
	/// Size value given to every spacer cell that CreateFixedCell inserts after an offer item.
	/// </summary>
	private const int FIXED_CELLS_SIZE = 20;
	private const string FIXED_CELLS_NAME = "__FixedSpace";

	[SerializeField]
	private GUILayouter rootLayouter;
	[SerializeField]
	private GUILayouter timerLayouter;
	[SerializeField]
	private GUILayouter noTimerLayouter;
	[SerializeField]
	private SkeletonAnimation loadingAnimation;
	[SerializeField]
	private List<tk2dUIItem> buyButtons;
	[SerializeField]
	private List<tk2dTextMesh> buyLabels;
	[SerializeField]
	private List<tk2dTextMesh> buySalesLabels;
	[SerializeField]
	private List<SkeletonAnimation> buyLoadings;
	[SerializeField]
	private List<GameObject> buyActiveGOs;

	[SerializeField]
	private List<Transform> tankAnimationParentTransforms;
	[SerializeField]
	private Vector3 tankAnimationScale;
	[SerializeField]
	private tk2dTextMesh tankNameLabel;
	[SerializeField]
	private tk2dTextMesh tankOfferTimerLabel;

	[SerializeField]
	private TankOfferItem tankOfferItemPrefab;
	[SerializeField]
	private GUILayouter offerItemsTopLayouter;
	[SerializeField]
	private GUILayouter offerItemsBottomLayouter;

	/// <summary>
	/// Holds both the instantiated offer item cells and the spacer cells, so OnDisable can destroy
	/// every object Show placed in the two rows.
	/// </summary>
	private List<GUILayoutCell> tankOfferItemsCells = new List<GUILayoutCell>();
	/// <summary>
	/// Animations spawned by Show, one per parent transform. OnDisable destroys their objects.
	/// </summary>
	private List<SkeletonAnimation> tankAnimations = new List<SkeletonAnimation>();
	/// <summary>
	/// Both items are read from ProgressManager on each Show. The first drives the offer content
	/// and the purchase, while the second only supplies the sale price label.
	/// </summary>
	private TankOfferStoreItem tankOfferStoreItem;
	private TankOfferStoreItem tankOfferStoreSalesItem;
	private ContentManager cachedContentManager;

	/// <summary>
	/// Looks up ContentManager on first use, and again whenever the cached reference compares equal
	/// to null.
	/// </summary>
	private ContentManager CachedContentManager
	{
		get {
			if (cachedContentManager == null) {
				cachedContentManager = SingletonMonoBehaviour<ContentManager>.Instance;
			}
			return cachedContentManager;
		}
	}


	#region GUIControl implementation

	protected override void OnEnable()
	{
		base.OnEnable();
		// Subscribed here and removed in OnDisable, so a disabled popup never reacts to clicks or
		// shop events.
		for (int i = 0; i < buyButtons.Count; i++) {
			buyButtons[i].OnClick += BuyButton_OnClick;
		}
		ShopManager.OnPurchaseSuccessful += ShopManager_OnPurchaseSuccessful;
		ShopManager.OnPurchaseFailed += ShopManager_OnPurchaseFailed;		
		ShopManager.OnItemsRecieved += ShopManager_OnItemsRecieved;
	}

	protected override void OnDisable()
	{
		for (int i = 0; i < buyButtons.Count; i++) {
			buyButtons[i].OnClick -= BuyButton_OnClick;
		}
		ShopManager.OnPurchaseSuccessful -= ShopManager_OnPurchaseSuccessful;
		ShopManager.OnPurchaseFailed -= ShopManager_OnPurchaseFailed;
		ShopManager.OnItemsRecieved -= ShopManager_OnItemsRecieved;
		// Destroyed immediately so the next Show starts from empty rows instead of adding to the
		// old cells.
		for (int i = 0; i < tankOfferItemsCells.Count; i++) {
			if (tankOfferItemsCells[i].gameObject != null) {
				DestroyImmediate(tankOfferItemsCells[i].gameObject);
				tankOfferItemsCells[i] = null;
			}
		}
		tankOfferItemsCells.Clear();
		for (int i = 0; i < tankAnimations.Count; i++) {
			if (tankAnimations[i] != null) {
				DestroyImmediate(tankAnimations[i].gameObject);
			}
		}		
		base.OnDisable();
	}

	/// <summary>
	/// Rebuilds the countdown every frame from ProposalManager. For 3725 seconds it prints hours 1,
	/// minutes 02 and seconds 05, because only minutes and seconds are padded to two digits.
	/// </summary>
	private void Update()
	{
		int seconds = SingletonMonoBehaviour<ProposalManager>.Instance.TankOfferTimerInSeconds;
		tankOfferTimerLabel.text = string.Format(
			"{0} {1}:{2}:{3}", 			
			SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.tankofferproposal.time.header.bottom.label"),
			(int)(seconds / 3600),//hh 
			((seconds/60) % 60).ToString("00"),//mm 
			(seconds % 60).ToString("00"));//ss 
	}

	public override void Show (Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		base.Show (onFinished, immediately, delay, callInvokes);
		tankOfferStoreItem = SingletonMonoBehaviour<ProgressManager>.Instance.LastTankOfferStoreItem;
		tankOfferStoreSalesItem = SingletonMonoBehaviour<ProgressManager>.Instance.LastTankOfferStoreSalesItem;
		// Runs before the content is built, so the buttons show spinners until both prices are
		// known.
		SetPrice();
		loadingAnimation.gameObject.SetActive(false);
		if (tankOfferStoreItem != null) {
			List<TankType> showedOfferTanks = SingletonMonoBehaviour<ProgressManager>.Instance.ShowedOfferTanks;
			// The tank type is added only when new, so repeated shows add no duplicates. The list
			// is then assigned back through the ProgressManager setter.
			if (!showedOfferTanks.Contains(tankOfferStoreItem.TankType)) {
				showedOfferTanks.Add(tankOfferStoreItem.TankType);
				SingletonMonoBehaviour<ProgressManager>.Instance.ShowedOfferTanks = showedOfferTanks;
			}
			// Counts the tank, each weapon and each chest, plus one slot each for coins and gems.
			int totalItems = 1 + tankOfferStoreItem.WeaponOfferInfos.Count + tankOfferStoreItem.ChestOfferInfos.Count + 1 + 1;
			int index = 0;
			var tankData = CachedContentManager.GetTankByType(tankOfferStoreItem.TankType);
			// An item goes to the top row while its index is below totalItems/2 with integer
			// division. With two weapons and one chest, totalItems is 6, so the tank and both
			// weapons go on top and later items go below.
			var tankLayouter = (index < Mathf.CeilToInt(totalItems/2)) ? offerItemsTopLayouter : offerItemsBottomLayouter;
			var tankOfferItem = Instantiate(tankOfferItemPrefab, tankLayouter.CachedTransform);
			tankOfferItem.Init(TankOfferItemType.Tank);
			tankOfferItem.InitTankLayouter(tankData, tankOfferStoreItem.TankCardsCount);			
			index++;
			// Each item is followed by a spacer in the same row. The spacer's cell enters the list
			// before the item's own cell.
			CreateFixedCell(tankLayouter, FIXED_CELLS_NAME);
			tankOfferItemsCells.Add(tankOfferItem.GetComponent<GUILayoutCell>());
			var weaponOfferInfos = tankOfferStoreItem.WeaponOfferInfos;
			for (int i = 0; i < weaponOfferInfos.Count; i++) {
				tankLayouter = (index < Mathf.CeilToInt(totalItems/2)) ? offerItemsTopLayouter : offerItemsBottomLayouter;
				tankOfferItem = Instantiate(tankOfferItemPrefab, tankLayouter.CachedTransform);
				tankOfferItem.Init(TankOfferItemType.Weapon);
				tankOfferItem.InitWeaponLayouter(CachedContentManager.GetWeaponByType(weaponOfferInfos[i].weaponType), weaponOfferInfos[i].weaponCardsCount);
				index++;
				CreateFixedCell(tankLayouter, FIXED_CELLS_NAME);
				tankOfferItemsCells.Add(tankOfferItem.GetComponent<GUILayoutCell>());
			}
			var chestOfferInfos = tankOfferStoreItem.ChestOfferInfos;
			for (int i = 0; i < chestOfferInfos.Count; i++) {
				tankLayouter = (index < Mathf.CeilToInt(totalItems/2)) ? offerItemsTopLayouter : offerItemsBottomLayouter;
				tankOfferItem = Instantiate(tankOfferItemPrefab, tankLayouter.CachedTransform);
				tankOfferItem.Init(TankOfferItemType.Chest);
				tankOfferItem.InitChestLayouter(CachedContentManager.GetChestByType(chestOfferInfos[i].chestType), chestOfferInfos[i].chestCount);				
				index++;
				CreateFixedCell(tankLayouter, FIXED_CELLS_NAME);
				tankOfferItemsCells.Add(tankOfferItem.GetComponent<GUILayoutCell>());
			}
			// Coins and gems get an item only when their count is positive.
			if (tankOfferStoreItem.CoinsCount > 0) {
				tankLayouter = (index < Mathf.CeilToInt(totalItems/2)) ? offerItemsTopLayouter : offerItemsBottomLayouter;
				tankOfferItem = Instantiate(tankOfferItemPrefab, tankLayouter.CachedTransform);
				tankOfferItem.Init(TankOfferItemType.Coins);
				tankOfferItem.InitCoinsLayouter(tankOfferStoreItem.CoinsCount);
				index++;
				CreateFixedCell(tankLayouter, FIXED_CELLS_NAME);
				tankOfferItemsCells.Add(tankOfferItem.GetComponent<GUILayoutCell>());
			}
			if (tankOfferStoreItem.GemsCount > 0) {
				tankLayouter = (index < Mathf.CeilToInt(totalItems/2)) ? offerItemsTopLayouter : offerItemsBottomLayouter;
				tankOfferItem = Instantiate(tankOfferItemPrefab, tankLayouter.CachedTransform);
				tankOfferItem.Init(TankOfferItemType.Gems);
				tankOfferItem.InitGemsLayouter(tankOfferStoreItem.GemsCount);
				index++;
				CreateFixedCell(tankLayouter, FIXED_CELLS_NAME);
				tankOfferItemsCells.Add(tankOfferItem.GetComponent<GUILayoutCell>());
			}
			// Both item rows are reset and laid out first. Only then is the root layouter reset,
			// initialized and laid out, so the root runs after the rows hold their new cells.
			offerItemsTopLayouter.ResetLayouter();
			offerItemsBottomLayouter.ResetLayouter();
			offerItemsTopLayouter.UpdateLayout();
			offerItemsBottomLayouter.UpdateLayout();
			rootLayouter.ResetLayouter();
			rootLayouter.Initialize();
			rootLayouter.UpdateLayout();
			// Places one copy of the tank's offer animation under each parent at localPosition z =
			// -5 (Vector3.back * 5) and applies the configured scale. Tracks are cleared before
			// the idle animation loops on track 0.
			for (int i = 0; i < tankAnimationParentTransforms.Count; i++) {
				var animation = Instantiate(tankData.TankOfferAnimation, tankAnimationParentTransforms[i]);
				animation.transform.localPosition = Vector3.back * 5;
				animation.transform.localScale = tankAnimationScale;
				animation.State.ClearTracks();
				animation.State.SetAnimation(0, tankData.TankOfferIdleAnimationName, true);
				tankAnimations.Add(animation);
			}
			tankNameLabel.text = string.Format("{0} {1}", SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.tankofferproposal.name.label"), SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(tankData.TankName));
		}
		// The timer row is active for group 0 or the remote default value, and the no-timer row
		// only for group 1.
		timerLayouter.gameObject.SetActive(SingletonMonoBehaviour<AdvertisingManager>.Instance.TankOfferGroupNumber == 0 || SingletonMonoBehaviour<AdvertisingManager>.Instance.TankOfferGroupNumber == AnalyticsKeys.RemoteSettingsKeys.REMOTE_UPGRADE_PACK_DEFAULT);
		noTimerLayouter.gameObject.SetActive(SingletonMonoBehaviour<AdvertisingManager>.Instance.TankOfferGroupNumber == 1);
		SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.POPUP_UPGRADE_PACK_SHOW);
	}

	/// <summary>
	/// Prices appear only when both store items exist and both localized prices are non-empty. In
	/// every other case the active button parts are hidden and the loading spinners shown. Regular
	/// labels get the offer price, and sales labels get the sale item's price.
	/// </summary>
	private void SetPrice()
	{	
		if (tankOfferStoreItem != null && tankOfferStoreSalesItem != null) {
			var localizePrice = tankOfferStoreItem.LocalizePrice;
			var salesLocalizePrice = tankOfferStoreSalesItem.LocalizePrice;
			if (string.IsNullOrEmpty(localizePrice) || string.IsNullOrEmpty(salesLocalizePrice)) {
				for (int i = 0; i < buyActiveGOs.Count; i++) {
					buyActiveGOs[i].SetActive(false);
				}
				for (int i = 0; i < buyLoadings.Count; i++) {
					buyLoadings[i].gameObject.SetActive(true);
				}
			} else {
				for (int i = 0; i < buyActiveGOs.Count; i++) {
					buyActiveGOs[i].SetActive(true);
				}
				for (int i = 0; i < buyLoadings.Count; i++) {
					buyLoadings[i].gameObject.SetActive(false);
				}
				for (int i = 0; i < buyLabels.Count; i++) {
					buyLabels[i].text = string.Format("{0} {1}", SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.tankofferproposal.button.label"), localizePrice);
				}
				for (int i = 0; i < buySalesLabels.Count; i++) {
					buySalesLabels[i].text = string.Format("{0} {1}", SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.tankofferproposal.button.label"), salesLocalizePrice);
				}
			}
		} else {
			for (int i = 0; i < buyActiveGOs.Count; i++) {
				buyActiveGOs[i].SetActive(false);
			}
			for (int i = 0; i < buyLoadings.Count; i++) {
				buyLoadings[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Creates an empty object with a fixed-size GUILayoutCell under the given layouter, on that
	/// layouter's layer, and records it so OnDisable destroys it.
	/// </summary>
	private void CreateFixedCell(GUILayouter parentLayouter, string cellName)
	{
		var fixedCell = new GameObject(cellName);
		var layoutCell = fixedCell.AddComponent<GUILayoutCell>();		
		layoutCell.Type = GUILayoutCellType.FixedSize;		
		layoutCell.SizeValue = FIXED_CELLS_SIZE;
		fixedCell.transform.parent = parentLayouter.CachedTransform;
		fixedCell.transform.localPosition = Vector3.zero;
		fixedCell.layer = parentLayouter.gameObject.layer;
		tankOfferItemsCells.Add(layoutCell);
	}
	#endregion


	#region implemented abstract members of GUIPopup

	protected override void CloseButton_OnClick ()
	{
		// After the hide, the alert popup is shown only for group 1, and only while the alert has
		// not yet set its shown flag.
		Hide(delegate(GUIControl control) {
			if (!SingletonMonoBehaviour<ProgressManager>.Instance.IsTankOfferAlertPopupShowed && SingletonMonoBehaviour<AdvertisingManager>.Instance.TankOfferGroupNumber == 1)
			{
				SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowPopup(PopupType.TankOfferAlert);
			}
		});
	}

	/// <summary>
	/// Requires network access and received store data. Without a network it shows the no-network
	/// popup, and without data it does nothing. Input stays disabled globally during the buy until
	/// the failure callback, OnPurchaseFailed or the hide after success re-enables it.
	/// </summary>
	void BuyButton_OnClick ()
	{
		if (tankOfferStoreItem != null) {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
				return;
			}
			if (tankOfferStoreItem.IsDataReceived) {
				tk2dUIManager.Instance.InputEnabled = false;
				loadingAnimation.gameObject.SetActive(true);
				tankOfferStoreItem.Buy(delegate(bool success) {
					if (!success) {
						loadingAnimation.gameObject.SetActive(false);
						tk2dUIManager.Instance.InputEnabled = true;
					}
				});
			}
		}
	}

	void ShopManager_OnPurchaseFailed (StoreItem storeItem)
	{
		// Shop events arrive for every store item, so only the exact TankOfferStoreItem type and
		// the same item this popup is selling are handled.
		if (storeItem.GetType() == typeof(TankOfferStoreItem)) {
			if ((storeItem as TankOfferStoreItem) == tankOfferStoreItem) {
				tk2dUIManager.Instance.InputEnabled = true;
				loadingAnimation.gameObject.SetActive(false);
			}
		}
	}

	void ShopManager_OnPurchaseSuccessful (StoreItem storeItem, bool arg2)
	{
		if (storeItem.GetType() == typeof(TankOfferStoreItem)) {
			if ((storeItem as TankOfferStoreItem) == tankOfferStoreItem) {	
				// After 0.3 seconds this closes a layered chest shop and opens the arsenal for the
				// bought tank if the main menu is active. It then hides the popup and restores
				// input, while the splash effect below starts at once.
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate() {
					GUIScreenManager screenManager = SingletonMonoBehaviour<GUIScreenManager>.Instance;
					GUIScreen layeredScreen = screenManager.LayeredScreen;
					if (layeredScreen != null && layeredScreen.Type == ScreenType.ChestShop)
					{
						SingletonMonoBehaviour<GUIScreenManager>.Instance.HideLayeredScreen(ScreenType.ChestShop, false);
					}
					GUIScreen activeScreen = screenManager.ActiveScreen;
					if (activeScreen != null && activeScreen.Type == ScreenType.MainMenu)
					{
						(activeScreen as MainMenuScreen).OpenTankArsenalMenu(tankOfferStoreItem.TankType);
					}
					Hide(delegate(GUIControl control) {	
						tk2dUIManager.Instance.InputEnabled = true;
						loadingAnimation.gameObject.SetActive(false);
					});
				}, 0.3f);
				SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.FullSplash, GUIManager.ChestTransform, 2f, true);
			}
		}
	}

	/// <summary>
	/// Store data that arrives later refreshes the prices and can swap the spinners for live
	/// buttons.
	/// </summary>
	void ShopManager_OnItemsRecieved ()
	{
		SetPrice();
	}

	#endregion
}
