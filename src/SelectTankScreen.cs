/*
 * Builds a horizontal tank carousel in Awake, with one item per tank from ContentManager, each
 * spaced SCROLL_ITEM_SIZE apart. As the scroll view moves, it tracks the centred item, keeps only
 * its close neighbours active and fades items by their distance from centre. A coins bar is sized
 * to the digit count of the coin total and rebuilt on every ProgressManager.CoinsUpdate. The
 * coins, settings and back buttons open popups or switch to the menu state, and OnDisable removes
 * the handlers that OnEnable adds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTankScreen : GUIScreen
{
	private const int IPHONE_X_EDITOR_SIZE = 2690;
	/// <summary>
	/// Distance between neighbouring item centres, and also the amount contentLength grows per
	/// item.
	/// </summary>
	private const float SCROLL_ITEM_SIZE = 120;

	[SerializeField] private GameObject rightMenuBackgroundGameObject;

	[Header("SelectTankPanel")]
	[SerializeField] private TankScrollItem scrollItemPrefab;
	[SerializeField] private Transform scrollContentRoot;
	[SerializeField] private tk2dTextMesh playerOneChooseLabel;
	[SerializeField] private tk2dUIScrollView selectTankScrollView;
	[SerializeField] private tk2dUIItem buyTankByCoinsButton;
	[SerializeField] private tk2dUIItem buyTankByIAPButton;
	[SerializeField] private tk2dTextMesh buyTankByCoinsLabel;
	[SerializeField] private tk2dTextMesh buyTankByIAPLabel;

	[Header("UpgradeTankPanel")]
	[Header("TankInfoPanel")]
	[SerializeField] private tk2dTextMesh tankNameLabel;
	[SerializeField] private GameObject[] allTanksAnimations;

	[SerializeField] private tk2dUIItem upgradeTankButton;

	[Header("CommonItems")]
	[SerializeField] private tk2dUIItem settingsButton; 
	[SerializeField] private tk2dUIItem backButton; 

	[Header("Coins:")]
	[SerializeField] private tk2dUIItem coinsButton;
	[SerializeField] private tk2dTextMesh coinsLabel;
	[SerializeField] private GUILayoutCell coinsCell;
	[SerializeField] private GUILayouter coinsLayouter;
	[SerializeField] private GUILayoutCell rootCoinsCell;

	private int currentIndex;

	private ProgressManager cachedProgressManager;

	private List<TankScrollItem> scrollContentItems = new List<TankScrollItem>();
	/// <summary>
	/// Right menu width before retina doubling; Awake widens it by 66 on iPhone X.
	/// </summary>
	private float rightMenuWidth = 490;

	/// <summary>
	/// The setter does work only when the index changes: it lights the circle on the new item and
	/// activates items within two of it, e.g. index 5 of 10 leaves items 3 to 7 active.
	/// </summary>
	private int CurrentIndex
	{
		get
		{
			return currentIndex;
		}
		set
		{
			if (currentIndex != value)
			{
				currentIndex = value;

				for (int i = 0; i < scrollContentItems.Count; i++)
				{
					scrollContentItems[i].Circle.SetActive(i == currentIndex);
					scrollContentItems[i].gameObject.SetActive(i <= currentIndex + 2 && i >= currentIndex - 2);
				}
			}
		}
	}

	private ProgressManager CachedProgressManager
	{
		get
		{
			if (cachedProgressManager == null)
			{
				cachedProgressManager = SingletonMonoBehaviour<ProgressManager>.Instance;
			}

			return cachedProgressManager;
		}
	}

	private void Awake()
	{
		// A factor of 2 on retina, otherwise 1, used only to offset the right menu background.
		var resolutionX = tk2dSystem.IsRetina ? 2 : 1;

        if (GUIManager.IsIphoneX)
        {
            rightMenuWidth += 66;
        }

		// Starting at minus one item means N tanks end with contentLength (N-1)×120, the distance
		// from the first centre to the last, e.g. 5 tanks give 480.
		selectTankScrollView.contentLength = -SCROLL_ITEM_SIZE;
		for (int i = 0; i < SingletonMonoBehaviour<ContentManager>.Instance.AllTanks.Count; i++)
		{
			scrollContentItems.Add((TankScrollItem)Instantiate(scrollItemPrefab, scrollContentRoot));
			scrollContentItems.LastObject().TankSpriteUnlocked.SetSprite(SingletonMonoBehaviour<ContentManager>.Instance.AllTanks[i].TankSpriteName);
			scrollContentItems.LastObject().transform.localPosition += Vector3.right * i * SCROLL_ITEM_SIZE;
			scrollContentItems.LastObject().Circle.SetActive(false);
			selectTankScrollView.contentLength += SCROLL_ITEM_SIZE;

			// At start only items 0 and 1 stay active; the CurrentIndex setter takes over
			// visibility once the index changes.
			if (i >= 2)
			{
				scrollContentItems.LastObject().gameObject.SetActive(false);
			}
		}

		// At least one tank is required, because with an empty list this index throws.
		scrollContentItems[0].Circle.SetActive(true);

		// Places the right menu at screen width minus its scaled width, e.g. 2048 − 490×2 = 1068
		// on retina.
		rightMenuBackgroundGameObject.transform.localPosition = Vector3.right * 
			(ScreenDimensions.Width - rightMenuWidth * resolutionX); 
	}



	private void OnEnable()
	{
		coinsButton.OnClick += CoinsButton_OnClick;
		settingsButton.OnClick += SettingsButton_OnClick; 
		backButton.OnClick += BackButton_OnClick;

		selectTankScrollView.OnContentPositionChange += OnContentPositionChange;


		// The bool carried by the event is ignored; the handler always rereads the coin total.
		ProgressManager.CoinsUpdate += InitializeCoinsBar;
	}


	private void OnDisable()
	{
		settingsButton.OnClick -= SettingsButton_OnClick; 
		coinsButton.OnClick -= CoinsButton_OnClick;
		backButton.OnClick -= BackButton_OnClick;

		selectTankScrollView.OnContentPositionChange -= OnContentPositionChange;

		ProgressManager.CoinsUpdate -= InitializeCoinsBar;

	}
		
	#region Buttons events
	private void Start()
	{
		InitializeCoinsBar(true);
	}

	private void InitializeCoinsBar(bool isIncrease)
	{
		string coinsGetText = SingletonMonoBehaviour<ProgressManager>.Instance.Coins.ToString();
		coinsLabel.text = coinsGetText;
		// Width is 15 per digit with a minimum of four digits, plus 100, capped at the root cell
		// width, e.g. 123456 gives 6×15+100 = 190 and 12 gives 160.
		coinsCell.SizeValue = Mathf.Min(Mathf.Max(4, coinsGetText.Length) * 15 + 100, rootCoinsCell.ReceivedRect.width);
		coinsLayouter.UpdateLayout();
	}


	private void CoinsButton_OnClick()
	{
		GUIManager.ShowPopup(PopupType.ShopCoinsPopup);
	}

	
	private void SettingsButton_OnClick()
	{
		// The pause popup includes the privacy option only when LLPrivacyManager reports it as
		// available.
		var popupToShow = SingletonMonoBehaviour<LLPrivacyManager>.Instance.IsPrivacyButtonAvailable ? PopupType.GamePausedPopup : PopupType.GamePausedPopupWithoutPrivacy;
		GUIManager.ShowPopup(popupToShow);
	}

	
	private void BackButton_OnClick()
	{
		GameManager.Instance.CurrentGameState = GameState.Menu;
	}
	#endregion


	private void OnContentPositionChange()
	{
		// Adding half an item (60) before the truncating division rounds to the nearest item, e.g.
		// x −170 gives 230/120 → 1 and x −190 gives 250/120 → 2, clamped to the valid range.
		CurrentIndex = Mathf.Clamp((int)((Mathf.Abs(scrollContentRoot.transform.localPosition.x) + 60) / SCROLL_ITEM_SIZE), 0, scrollContentItems.Count - 1);

		for (int i = 0; i < scrollContentItems.Count; i++)
		{
			// Distance of this item's centre from the current scroll position.
			var scale = Mathf.Abs(scrollContentItems[i].transform.localPosition.x + scrollContentRoot.transform.localPosition.x);

			// Items closer than one spacing are fully opaque; from 120 to 180 alpha falls linearly
			// from 1 to 0, e.g. 150 gives 0.5.
			if (scale >= SCROLL_ITEM_SIZE)
			{
				scrollContentItems[i].SetAlfa((180 - scale) / 60f);
			}
			else
			{
				scrollContentItems[i].SetAlfa(1);
			}
		}
	}
}
