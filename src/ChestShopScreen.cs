
/*
 * Builds and runs a two-tab shop screen: one horizontal scroll view of chest and offer slots, one
 * of upgrade card slots, plus coin and gem counters whose widths follow the balances. Start sets
 * the retina multiplier first, builds every slot, sizes both bars and then picks the opening tab.
 * Each slot's position is its index times one cell-plus-gap step, so the index counters, the slot
 * lists and the scroll content length must stay in step. Offer slots are removed by type with a
 * short delayed destroy and a reflow, and OnEnable and OnDisable pair every event subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class ChestShopScreen : GUIScreen
{
	private const float MAX_MONEY_CELL_WIDTH = 100f;
	/// <summary>
	/// Lower bound on the digit count used to size the coins and gems bars, not a width in units.
	/// </summary>
	private const int MIN_CELL_WIDTH = 3;
	private const float SCROLL_VIEW_CELLS_INTERVAL = 40f;
	private const float Z_OFFSET = -10f;

	private const int IPHONE_X_EDITOR_SIZE = 2690;
	private const float SCROLL_CELL_WIDTH = 270f;
	private const float IPHONE_X_OFFSET = 66f;
	private const float LETTER_WIDTH = 15f;
	private const int MAX_CELL_LENGTH = 5;
	private const float SLOT_HIDE_DELAY = 0.15f;

	/// <summary>
	/// Raised with true at the end of the OnEnable subscriptions and with false in OnDisable.
	/// </summary>
	public static event Action<bool> OnChestShopShowing;

	[SerializeField] private GUILayouter rootLayouter;
	[SerializeField] private GUILayouter chestsScrollLayouter;
	[SerializeField] private tk2dUIItem chestsButton;
	[SerializeField] private tk2dSlicedSprite chestsSprite;
	[SerializeField] private tk2dTextMesh chestsLabel;

	[SerializeField] private GUILayouter cardsScrollLayouter;
	[SerializeField] private tk2dUIItem cardsButton;
	[SerializeField] private tk2dSlicedSprite cardsSprite;
	[SerializeField] private tk2dTextMesh cardsLabel;

	[SerializeField] private Color activeSpriteColor;
	[SerializeField] private Color inactiveSpriteColor;
	[SerializeField] private Color activeLabelColor;
	[SerializeField] private Color inactiveLabelColor;

	[SerializeField] private OfferWallScrollItem offerWallScrollItem;
	[SerializeField] private ChestScrollItem chestCellPrefab;
	[SerializeField] private StarterPackChestScrollItem starterPackSlotPrefab;
	[SerializeField] private FreeChestScrollItem freeChestCellPrefab;
	[SerializeField] private NoAdsScrollItem noAdsScrollPrefab;
	[SerializeField] private CardShopScrollItem cardScrollItemPrefab;
	[SerializeField] private TankOfferScrollItem tankOfferScrollItemPrefab;

	[SerializeField] private tk2dUIScrollView chestScrollView;
	[SerializeField] private tk2dUIScrollView cardScrollView;
	[SerializeField] private GUILayoutCell chestsRootLayoutCell;
	[SerializeField] private GUILayoutCell cardsRootLayoutCell;
	[SerializeField] private tk2dUIItem backButton;

	[Header("Coins:")]
	[SerializeField] private tk2dUIItem coinsButton;
	[SerializeField] private tk2dTextMesh currentCoinsLabel;
	[SerializeField] private GUILayoutCell coinsCell;
	[SerializeField] private GUILayouter coinsLayouter;
	[SerializeField] private GUILayoutCell rootCoinsCell;

	[Header("Gems:")]
	[SerializeField] private GUILayoutCell gemsPictureCell;
	[SerializeField] private tk2dUIItem gemsButton;
	[SerializeField] private tk2dTextMesh currentGemsLabel;
	[SerializeField] private GUILayoutCell gemsCell;
	[SerializeField] private GUILayouter gemsLayouter;
	[SerializeField] private GUILayoutCell rootGemsCell;

	[Header("Timer:")]
	[SerializeField] private tk2dTextMesh cardsTimerLabel;

	[Header("Notification:")]
	[SerializeField] private GameObject notificationGO;

	/// <summary>
	/// Copied from GameManager.RetinaMultiplier in Start and zero until then, so slot offsets and
	/// content length computed before Start would collapse to zero.
	/// </summary>
	private float multiplier;
	private ProgressManager cachedProgressManager;
	/// <summary>
	/// Reads ProgressManager.Instance on first use and reuses it, fetching again only while the
	/// cached value is null.
	/// </summary>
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

	private bool isStarterPackExists;

	/// <summary>
	/// Index the next chest-tab slot will take; after a build or a reflow it equals the number of
	/// chest-tab slots.
	/// </summary>
	private int chestCurrentPosition;
	private int cardCurrentPosition;

	private List<ChestInfo> chestsArray;
	private List<UpgradeCardInfo> cardsArray;

	/// <summary>
	/// Regular chest cells only; the coin refresh and RefreshSlots walk this list.
	/// </summary>
	private List<ChestScrollItem> chestScrollItemList = new List<ChestScrollItem>();
	/// <summary>
	/// Every chest-tab slot in display order, offers included; regular chest cells sit in both
	/// lists, and RemoveSlot and RecalculatePositions use only this one.
	/// </summary>
	private List<ChestShopScrollItem> chestScrollList = new List<ChestShopScrollItem>();
	private List<CardShopScrollItem> cardScrollItemList = new List<CardShopScrollItem>();

	void Start()
	{
		chestCurrentPosition = 0;
		cardCurrentPosition = 0;

		// Must be set before the slot builders below, because every offset and content length
		// scales by it.
		multiplier = GameManager.RetinaMultiplier;
		
		InitializeChestSlots();
		InitializeCardSlots();
		InitializeCoinsBar();
		InitializeGemsBar();

		// Opens on cards when the main menu is in its weapon-upgrade state; otherwise only when no
		// tank offer, owned, timer or video chest is available and, without an active
		// subscription, at least one card is in the ByVideo state.
		bool isCardScreen = false;
        
        MainMenuScreen mainMenuScreen = GUIScreenManager.Instance.MainMenuScreen;
        
        if (mainMenuScreen != null && mainMenuScreen.CurrentMainState == MainMenuState.UpgradeWeapons)
        {
            isCardScreen = true;
        }
        else
        {        
    		ProposalManager proposalManager = ProposalManager.Instance;
    		isCardScreen = !proposalManager.IsTankOfferProposalAvailable && !proposalManager.IsOwnedChestsAvailable && !proposalManager.IsTimerChestAvailable && !proposalManager.IsVideoChestAvailable;

            if (isCardScreen)
            {
                // Reset so the availability check alone does not pick the card tab; a ByVideo card
                // must still be found below.
                isCardScreen = false;
                cardsArray = CardsManager.Instance.UpgradeCardInfos;
                if (!SubscriptionManager.Instance.IsSubscriptionActive)
                {
                    for (int i = 0; i < cardsArray.Count; i++)
                    {
                        if (cardsArray[i].cardState == CardState.ByVideo)
                        {
                            isCardScreen = true;
                            break;
                        }
                    }
                }
            }
        }

		// The flag means cards, and the method takes chest visibility, hence the negation.
		ChangeLayoutersVisibility(!isCardScreen);
		// Clearing the flag first means the badge then stays lit only when
		// ChangeNotificationLayouterVisibility still finds a ByVideo card.
		CardsManager.Instance.IsCardsNotificationNeeded = false;
        ChangeNotificationLayouterVisibility();
	}

	private void OnEnable()
	{
		// Each subscription here has a matching removal in OnDisable; the static events would
		// otherwise keep calling this screen after it is gone.
		chestsButton.OnClick += ChestsActivityButton_OnClick;
		cardsButton.OnClick += CardsActivityButton_OnClick;
		coinsButton.OnClick += CoinsButton_OnClick;
		gemsButton.OnClick += GemsButton_OnClick;
		ProgressManager.CoinsUpdate += ProgressManager_CoinsUpdate;
		ProgressManager.GemsUpdate += ProgressManager_GemsUpdate;
		backButton.OnClick += BackButton_OnClick;
		StarterPackChestScrollItem.OnPurchaseSuccess += StarterPackChestScrollItem_OnPurchaseSuccess;
		GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
		StarterPackChestScrollItem.OnCountdownFinished += StarterPackChestScrollItem_OnCountdownFinished;
		ChestAnimation.OnChestOpening += ChestAnimation_OnChestOpening;
		AdvertisingManager.OnOfferwallRewardReady += AdvertisingManager_OnOfferwallRewardReady;
		ShopManager.OnPurchaseSuccessful += ShopManager_OnPurchaseSuccessful;
		ChestScrollItem.OnPlayGemEffect += ChestScrollItem_OnPlayGemEffect;

		if (OnChestShopShowing != null)
        {
			OnChestShopShowing(true);
        }
		OpenWeaponPopup.OnMultipleChestsOpened += GetWeaponPopup_OnMultipleChestsOpened;
		RoulettePopup.OnMultipleChestsOpened += RoulettePopup_OnMultipleChestsOpened;
		CardsManager.OnNewCardsGenerated += CardsManager_OnNewCardsGenerated;
        CardsManager.OnCardsStatesChanged += CardsManager_OnCardsStatesChanged;
        CardShopScrollItem.OnCardClaimed += CardShopScrollItem_OnCardClaimed;

        TankOfferScrollItem.OnCountdownFinished += TankOfferScrollItem_OnCountdownFinished;
    }

	private void OnDisable()
	{
		chestsButton.OnClick -= ChestsActivityButton_OnClick;
		cardsButton.OnClick -= CardsActivityButton_OnClick;
		coinsButton.OnClick -= CoinsButton_OnClick;
		gemsButton.OnClick -= GemsButton_OnClick;
		ProgressManager.CoinsUpdate -= ProgressManager_CoinsUpdate;
		ProgressManager.GemsUpdate -= ProgressManager_GemsUpdate;
		backButton.OnClick -= BackButton_OnClick;
		StarterPackChestScrollItem.OnPurchaseSuccess -= StarterPackChestScrollItem_OnPurchaseSuccess;
		GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
		StarterPackChestScrollItem.OnCountdownFinished -= StarterPackChestScrollItem_OnCountdownFinished;
		ChestAnimation.OnChestOpening -= ChestAnimation_OnChestOpening;
		AdvertisingManager.OnOfferwallRewardReady -= AdvertisingManager_OnOfferwallRewardReady;

        // Music is re-enabled only when an AudioManager instance already exists.
        if (AudioManager.InstanceIfExist != null)
        {
            AudioManager.Instance.IsMusicEnabledCustom = true;
        }

        ShopManager.OnPurchaseSuccessful -= ShopManager_OnPurchaseSuccessful;
		ChestScrollItem.OnPlayGemEffect -= ChestScrollItem_OnPlayGemEffect;

		if (OnChestShopShowing != null)
        {
			OnChestShopShowing(false);
        }
		OpenWeaponPopup.OnMultipleChestsOpened -= GetWeaponPopup_OnMultipleChestsOpened;
		RoulettePopup.OnMultipleChestsOpened -= RoulettePopup_OnMultipleChestsOpened;
		CardsManager.OnNewCardsGenerated -= CardsManager_OnNewCardsGenerated;
        CardsManager.OnCardsStatesChanged -= CardsManager_OnCardsStatesChanged;
        CardShopScrollItem.OnCardClaimed -= CardShopScrollItem_OnCardClaimed;

        TankOfferScrollItem.OnCountdownFinished -= TankOfferScrollItem_OnCountdownFinished;
    }

    private void Update()
    {
        // The countdown text is refreshed every frame, but only while the card tab is active.
        if (cardsScrollLayouter.gameObject.activeInHierarchy)
        {
            int s = CardsManager.Instance.CurrentCardsTimerInSeconds;
            // Seconds split into h:mm:ss with only minutes and seconds padded, e.g. 3725 gives 1,
            // 02 and 05; hours can pass 23 unchanged.
            cardsTimerLabel.text = string.Format("{0} {1}:{2}:{3}", LocalisationManager.Instance.GetTextByKey("ui.screen.chestshop.timer.cards"), s / 3600, (s / 60 % 60).ToString("00"), (s % 60).ToString("00"));
        }
    }

    public void RefreshSlots()
	{
		// Puts regular chest cells and card cells back under their scroll content containers;
		// offer slots in chestScrollList are not touched here.
		for (int i = 0; i < chestScrollItemList.Count; i++)
		{
			chestScrollItemList[i].gameObject.transform.parent = chestScrollView.contentContainer;
		}

		for (int i = 0; i < cardScrollItemList.Count; i++)
		{
			cardScrollItemList[i].gameObject.transform.parent = cardScrollView.contentContainer;
		}
	}

	/// <summary>
	/// Fills the chest tab in a fixed order: tank offer, starter pack, offer wall, free chest,
	/// every regular chest, then no-ads last, each available slot taking the next index.
	/// </summary>
	public void InitializeChestSlots()
	{
        InitializeChestSlot(tankOfferScrollItemPrefab, ProposalManager.Instance.IsTankOfferProposalAvailable);
        InitializeChestSlot(starterPackSlotPrefab, ProposalManager.Instance.IsStarterPackProposalAvailable);
		InitializeChestSlot(offerWallScrollItem, ProposalManager.Instance.IsOfferWallAvailable);
		InitializeChestSlot(freeChestCellPrefab, true);

		chestsArray = ContentManager.Instance.AllChestsInfo;

		foreach (ChestInfo chestInfo in chestsArray)
		{
			ChestScrollItem chestCell = Instantiate(chestCellPrefab, chestScrollView.contentContainer);
			Vector3 offset = CalculateOffsetBetweenSlots(chestCurrentPosition) + Vector3.forward * Z_OFFSET;
			chestCell.Init(chestInfo, offset, chestsRootLayoutCell);
			chestScrollItemList.Add(chestCell);
			chestScrollList.Add(chestCell);
			// Gives the chest's animation the same type as its info entry.
			chestInfo.ChestAnimation.ChestType = chestInfo.Type;
			chestCurrentPosition++;
		}

		InitializeChestSlot(noAdsScrollPrefab, ProposalManager.Instance.IsNoAdsOnMenuAvailable);

		// Length is set once, after all slots are counted, so the scroll range covers the whole
		// row.
		chestScrollView.contentLength = CalculateNewScrollViewLength(chestCurrentPosition);
		chestsRootLayoutCell.ResetLayoutHandlers();
	}

    public void InitializeCardSlots()
    {
		// Assumes cardCurrentPosition is 0, as Start and CardsManager_OnNewCardsGenerated ensure,
		// so cards start at the left edge.
		cardsArray = CardsManager.Instance.UpgradeCardInfos;

		foreach (UpgradeCardInfo cardInfo in cardsArray)
		{
			CardShopScrollItem cardCell = Instantiate(cardScrollItemPrefab, cardScrollView.contentContainer);
			Vector3 offset = CalculateOffsetBetweenSlots(cardCurrentPosition) + Vector3.forward * Z_OFFSET;
			cardCell.Init(cardInfo, offset, cardsRootLayoutCell);
			cardScrollItemList.Add(cardCell);
			cardCurrentPosition++;
		}

		cardScrollView.contentLength = CalculateNewScrollViewLength(cardCurrentPosition);
		cardsRootLayoutCell.ResetLayoutHandlers();

		// The card layouter and then the root layouter are reset and re-laid so the new cells are
		// picked up.
		cardsScrollLayouter.ResetLayouter();
        cardsScrollLayouter.UpdateLayout();

        rootLayouter.ResetLayouter();
		rootLayouter.Initialize();
		rootLayouter.UpdateLayout();
    }

	/// <summary>
	/// Removes every chest-tab slot of type T, and does nothing if none is present.
	/// </summary>
	public void RemoveSlot<T>()
	{
		// Where and All are used only to iterate; the lambda returns the item, which Unity's
		// object-to-bool conversion turns true while the item is alive, so All goes on over each
		// live match.
		chestScrollList.Where(o => o is T)
			.All(item =>
				{
					if (item != null)
					{
						item.Hide();

						// Scrolls back toward the start of the row while the slot is hiding.
						chestScrollView.ScrollTo(chestScrollList.FirstObject().transform, 20f);

						// Destruction waits SLOT_HIDE_DELAY seconds so the hide can show; because
						// removal from chestScrollList happens here and not inside the lazy
						// enumeration, the list is not changed while being walked.
						SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
							{
								// Handles duplicate removals: if two calls queue the same slot,
								// the second callback finds it already destroyed and skips.
								if (item != null)
								{
									chestScrollList.Remove(item);
									item.RemoveFromLayout(chestsRootLayoutCell);

									Destroy(item.gameObject);

									chestCurrentPosition--;
									// Resets the counter from the surviving slots, so the content
									// length below matches the new count.
									RecalculatePositions();

									chestScrollView.contentLength = CalculateNewScrollViewLength(chestCurrentPosition);
									chestsRootLayoutCell.ResetLayoutHandlers();

									chestsScrollLayouter.ResetLayouter();
									chestsScrollLayouter.UpdateLayout();

									rootLayouter.ResetLayouter();
									rootLayouter.Initialize();
									rootLayouter.UpdateLayout();
								}
							}, SLOT_HIDE_DELAY);
					}

					return item;
				});
	}

	/// <summary>
	/// Moves every remaining slot to its index position; removing slot 1 of 5 moves the slots at 2,
	/// 3 and 4 to 1, 2 and 3.
	/// </summary>
	private void RecalculatePositions()
	{
		chestCurrentPosition = 0;

		foreach (ChestShopScrollItem scrollItem in chestScrollList)
		{
			Vector3 nextPosition = CalculateOffsetBetweenSlots(chestCurrentPosition) + Vector3.forward * Z_OFFSET;
			scrollItem.MoveTo(nextPosition);
			chestCurrentPosition++;
		}
	}

	/// <summary>
	/// An unavailable prefab takes no index, so there is no gap where it would have been.
	/// </summary>
	private void InitializeChestSlot(ChestShopScrollItem prefab, bool isAvailable = true)
	{
		if (isAvailable)
		{
			ChestShopScrollItem scrollItem = Instantiate(prefab, chestScrollView.contentContainer);
			Vector3 currentPosition = CalculateOffsetBetweenSlots(chestCurrentPosition) + Vector3.forward * Z_OFFSET;
			scrollItem.Init(currentPosition, chestsRootLayoutCell);
			chestScrollList.Add(scrollItem);
			chestCurrentPosition++;
		}
	}

	/// <summary>
	/// Content length is the part of the row that extends past the screen plus one trailing gap,
	/// e.g. multiplier 1, 6 slots and a 1334-wide scaled screen give 6 × 310 − 1334 = 526, plus 40
	/// = 566.
	/// </summary>
	private float CalculateNewScrollViewLength(int itemsCount)
	{
		float interval = SCROLL_VIEW_CELLS_INTERVAL;
		// When every slot fits on screen the difference is negative and the floor of 4 applies,
		// giving 44 at multiplier 1.
		float offsetFromScreenSize = Mathf.Max((itemsCount * (SCROLL_CELL_WIDTH + interval) * multiplier) - Screen.width * GUIManager.GuiScale, 4);
		offsetFromScreenSize += interval * multiplier;

		if (GUIManager.IsIphoneX)
		{
			// iPhone X adds a margin for each side, 132 × the retina multiplier.
			offsetFromScreenSize += IPHONE_X_OFFSET * 2 * GameManager.RetinaMultiplier;
		}

		return offsetFromScreenSize;
	}

	/// <summary>
	/// One step is 310 × multiplier, so slot 3 at multiplier 2 sits 1860 units to the right of slot
	/// 0.
	/// </summary>
	private Vector3 CalculateOffsetBetweenSlots(int position)
	{
		float offset = (SCROLL_CELL_WIDTH + SCROLL_VIEW_CELLS_INTERVAL) * multiplier;

		return Vector3.right * offset * position;
	}

	private void InitializeCoinsBar()
	{		
		string currentCoins = CachedProgressManager.Coins.ToString();
		currentCoinsLabel.text = currentCoins;

		// Digit count is clamped to 3..5: 12 coins count as 3 digits for a width of 145, and
		// 1234567 counts as 5 for 175, capped by the root cell width times the retina multiplier.
		int currentSymbolCount = Mathf.Clamp(currentCoins.Length, MIN_CELL_WIDTH, MAX_CELL_LENGTH);
		coinsCell.SizeValue = Mathf.Min((currentSymbolCount * LETTER_WIDTH + MAX_MONEY_CELL_WIDTH), rootCoinsCell.ReceivedRect.width * GameManager.RetinaMultiplier);

		coinsLayouter.UpdateLayout();    
	}

	private void InitializeGemsBar()
	{	
		string currentGems = CachedProgressManager.Gems.ToString();
		currentGemsLabel.text = currentGems;

		// This always resolves to 5, so the gems bar is 175 wide, within the same cap, whatever
		// the balance.
		int currentSymbolCount = Mathf.Max(MIN_CELL_WIDTH, MAX_CELL_LENGTH);
		gemsCell.SizeValue = Mathf.Min((currentSymbolCount * LETTER_WIDTH + MAX_MONEY_CELL_WIDTH), rootGemsCell.ReceivedRect.width * GameManager.RetinaMultiplier);

		gemsLayouter.UpdateLayout();
	}

	/// <summary>
	/// Swaps tab colors and keeps exactly one scroll layouter active; the root layouter is rebuilt
	/// because its active children changed.
	/// </summary>
	private void ChangeLayoutersVisibility(bool areChestsVisible)
	{
		chestsSprite.color = areChestsVisible ? activeSpriteColor : inactiveSpriteColor;
		cardsSprite.color = areChestsVisible ? inactiveSpriteColor : activeSpriteColor;

		chestsLabel.color = areChestsVisible ? activeLabelColor : inactiveLabelColor;
		cardsLabel.color = areChestsVisible ? inactiveLabelColor : activeLabelColor;

		chestsScrollLayouter.gameObject.SetActive(areChestsVisible);
		cardsScrollLayouter.gameObject.SetActive(!areChestsVisible);

        rootLayouter.ResetLayouter();
        rootLayouter.Initialize();

        rootLayouter.UpdateLayout();
	}

    /// <summary>
    /// The badge shows when CardsManager asks for it, or, without an active subscription, when any
    /// card can be taken by video.
    /// </summary>
    private void ChangeNotificationLayouterVisibility()
    {
        bool notificationNeeded = false;
        if (CardsManager.Instance.IsCardsNotificationNeeded)
        {
            notificationNeeded = true;
        }
        else
        {
            notificationNeeded = false;
            cardsArray = CardsManager.Instance.UpgradeCardInfos;
            if (!SubscriptionManager.Instance.IsSubscriptionActive)
            {
                for (int i = 0; i < cardsArray.Count; i++)
                {
                    if (cardsArray[i].cardState == CardState.ByVideo)
                    {
                        notificationNeeded = true;
                        break;
                    }
                }
            }
        }

        notificationGO.SetActive(notificationNeeded);
    }

	/// <summary>
	/// Passes this screen to both calls, so the disable and the enable during a chest animation are
	/// matched to it.
	/// </summary>
	private void ChestAnimation_OnChestOpening(bool isOpening)
	{
		if (isOpening)
		{
			GUIManager.InputDisable(this);
		}
		else
		{
			GUIManager.InputEnable(this);
		}
	}

	/// <summary>
	/// Closes the screen when the game leaves the chest shop state, whatever state follows.
	/// </summary>
	private void GameManager_OnGameStateChanged(GameState previousState, GameState currentState)
	{
		if (previousState == GameState.ChestShop)
		{
			Hide();
		}
	}

	private void StarterPackChestScrollItem_OnPurchaseSuccess(int obj)
	{
		GameManager.Instance.CurrentGameState = GameState.Menu;
	}

	private void ChestScrollItem_OnPlayGemEffect(int paramenter)
	{
		EffectManager.Instance.PlayEffectWith(EffectType.RouletteWinGems, gemsPictureCell.transform, 2, true);
	}

	/// <summary>
	/// A starter pack purchase also refreshes the chest counts; any successful purchase removes the
	/// offer wall slot, which is harmless when that slot is already gone.
	/// </summary>
	private void ShopManager_OnPurchaseSuccessful(StoreItem item, bool isRestored)
	{
        switch (item.ShopItemID)
        {
            case "starterpack":
                RemoveSlot<StarterPackChestScrollItem>();
                foreach (ChestScrollItem itemSlot in chestScrollItemList)
                {
                    itemSlot.RefreshCountOfAvailableChests();
                }
            break;

            case "noads":
                RemoveSlot<NoAdsScrollItem>();
            break;
        }

        RemoveSlot<OfferWallScrollItem>();
	}

	private void CoinsButton_OnClick()
	{
		GUIManager.ShowPopup(PopupType.ShopCoinsPopup);
	}

	private void GemsButton_OnClick()
	{
		GUIManager.ShowPopup(PopupType.ShopGemsPopup);
	}

	/// <summary>
	/// Plays the sound whether the balance rose or fell, then resizes the bar to the new digit
	/// count.
	/// </summary>
	private void ProgressManager_CoinsUpdate(bool isIncrease)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("buyChestByGemsFirst");

		InitializeCoinsBar();
	}

	private void ProgressManager_GemsUpdate(int obj)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("buyChestByGemsSecond");

		InitializeGemsBar();
	}

	private void BackButton_OnClick()
	{
		GUIScreenManager.Instance.HideLayeredScreen(ScreenType.ChestShop, true);
	}

	private void StarterPackChestScrollItem_OnCountdownFinished(int obj)
	{
		RemoveSlot<StarterPackChestScrollItem>();
	}

	private void TankOfferScrollItem_OnCountdownFinished(int obj)
	{
		RemoveSlot<TankOfferScrollItem>();
	}

	private void AdvertisingManager_OnOfferwallRewardReady(int rewardAmount)
	{
		GUIPopup popup = GUIManager.ShowPopup(PopupType.OfferWallReward);
		OfferWallRewardPopup offerWallRewardPopup = popup as OfferWallRewardPopup;

		// Logs instead of initializing when the popup shown is not an OfferWallRewardPopup.
		if (offerWallRewardPopup != null)
		{
			offerWallRewardPopup.Init(rewardAmount);
		}
		else
		{
			CustomDebug.LogError("Cannot convert offerwall reward popup type");
		}
	}

	/// <summary>
	/// Opening the card tab clears the notification request and records an analytics event.
	/// </summary>
	private void CardsActivityButton_OnClick()
	{
		ChangeLayoutersVisibility(false);
		CardsManager.Instance.IsCardsNotificationNeeded = false;
		ChangeNotificationLayouterVisibility();
		SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.CARDS_MENU);
	}

	private void ChestsActivityButton_OnClick()
	{
		ChangeLayoutersVisibility(true);
	}

	/// <summary>
	/// Only regular chest cells get the refresh; offer slots are not in chestScrollItemList.
	/// </summary>
	private void GetWeaponPopup_OnMultipleChestsOpened()
	{
		foreach (ChestScrollItem itemSlot in chestScrollItemList)
		{
			itemSlot.RefreshCountOfAvailableChests();
		}
	}

	private void RoulettePopup_OnMultipleChestsOpened()
	{
		foreach (ChestScrollItem itemSlot in chestScrollItemList)
		{
			itemSlot.RefreshCountOfAvailableChests();
		}
	}

	private void CardsManager_OnNewCardsGenerated()
    {
		// Walks backward so RemoveAt does not shift the entries still to be visited.
		for (int i = cardScrollItemList.Count - 1; i >= 0; i--)
        {
			cardScrollItemList[i].RemoveFromLayout(cardsRootLayoutCell);
            Destroy(cardScrollItemList[i].gameObject);
			cardScrollItemList.RemoveAt(i);
        }
        cardScrollItemList.Clear();
        cardsRootLayoutCell.ResetLayoutHandlers();
        // Card indices restart at 0 so the new cards are placed from the left edge.
        cardCurrentPosition = 0;
        InitializeCardSlots();
    }
    
    /// <summary>
    /// Updates the existing cells in place without rebuilding them.
    /// </summary>
    private void CardsManager_OnCardsStatesChanged()
    {
        for (int i = 0; i < cardScrollItemList.Count; i++)
        {
            cardScrollItemList[i].ChangeCardState();
        }
    }

    private void CardShopScrollItem_OnCardClaimed()
    {
        // An empty card list leaves this true, which also switches to the chest tab.
        bool areAllCardsClaimed = true;
        cardsArray = CardsManager.Instance.UpgradeCardInfos;
        for (int i = 0; i < cardsArray.Count; i++)
        {
            if (cardsArray[i].cardState != CardState.Claimed)
            {
                areAllCardsClaimed = false;
                break;
            }
        }

        if (areAllCardsClaimed)
        {
            ChangeLayoutersVisibility(true);
        }

        ChangeNotificationLayouterVisibility();
    }
}
