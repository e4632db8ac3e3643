/*
 * Fills two shop layouts, one landscape and one portrait, each with a master pack, a starter pack,
 * diamond cards and coin cards from ShopOldManager. Awake scales every inspector spacing once by
 * the retina multiplier, and all positions are built from those scaled values. Show chooses which
 * control animates and which appears at once from the current orientation, computes scroll
 * parameters, fills both scroll views and then calls the base Show. Hide animates both controls
 * out and delays the base Hide until the landscape animation ends. The landscape layout scrolls
 * horizontally with cards in two rows, and the portrait layout scrolls vertically in three
 * columns.
 */
using UnityEngine;
using System;

public class ShopScreen : GUIScreen
{
	[SerializeField] private GameObject backObject;
	[SerializeField] private ShopPack packPrefab;
	[SerializeField] private ShopCard shopCardPrefab;

    [Header("Landscape")]
	[SerializeField] private GUIControl showControlLandscape;
	[SerializeField] private tk2dUIScrollView shopScrollViewLandscape;
	[SerializeField] private float scrollContentOffsetLandscape;
	[SerializeField] private float packHorizontalInterval;
	[SerializeField] private float cardsHorizontalInterval;

    [Header("Portrait")]
	[SerializeField] private GUIControl showControlPortrait;
	[SerializeField] private tk2dUIScrollView shopScrollViewPortrait;
	[SerializeField] private float scrollContentOffsetPortrait;
	[SerializeField] private float packVerticalInterval;
	[SerializeField] private float verticalInterval;

	private ShopScrollParameters scrollParametersLandscape;
	private ShopScrollParameters scrollParametersPortrait;

	private void Awake()
	{
		// These fields are scaled in place once per instance, so all later code reads them already
		// multiplied; scaling them again would compound the factor.
		backObject.transform.localScale *= GameManager.RetinaMultiplier;
		scrollContentOffsetLandscape *= GameManager.RetinaMultiplier;
		scrollContentOffsetPortrait *= GameManager.RetinaMultiplier;
		packHorizontalInterval *= GameManager.RetinaMultiplier;
		cardsHorizontalInterval *= GameManager.RetinaMultiplier;
		packVerticalInterval *= GameManager.RetinaMultiplier;
		verticalInterval *= GameManager.RetinaMultiplier;
	}

	public override void Show(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		// The control matching the orientation plays its show animation while the other appears
		// instantly; any other rotation type matches neither case.
		switch (GUIOrientationManager.CurrentRotationType)
		{
		case GUILayouterRotationType.Landscape:
			showControlLandscape.Show();
			showControlPortrait.ShowImmediately();
			break;

		case GUILayouterRotationType.Portrait:
			showControlLandscape.ShowImmediately();
			showControlPortrait.Show();
			break;
		}

		GenerateScrollParameters();

		// Both views are filled on every Show, whichever orientation is current.
		InitializeScrollViewUniversal(scrollParametersLandscape);
		InitializeScrollViewUniversal(scrollParametersPortrait);

		base.Show(onFinished, immediately, delay, callInvokes);
	}

	public override void Hide(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		showControlLandscape.Hide();
		showControlPortrait.Hide();

		// Both controls are hidden together, but the base Hide waits only for the landscape
		// control's HideDuration.
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(
			this,
			() => {base.Hide(onFinished, immediately, delay, callInvokes);},
			showControlLandscape.HideDuration);
	}

	private void GenerateScrollParameters()
	{
		// Both parameter sets take the screen axis from the current orientation (width in
		// landscape, height otherwise) and differ only in the subtracted offset, e.g. 1334 wide
		// with GuiScale 1 and offset 200 gives 1134.
		scrollParametersLandscape = new ShopScrollParameters()
		{          
			isLandscape = true,
			scrollView = shopScrollViewLandscape,
			scrollContentOffset = GUIOrientationManager.CurrentRotationType == GUILayouterRotationType.Landscape
			? Screen.width * GUIManager.GuiScale - scrollContentOffsetLandscape
			: Screen.height * GUIManager.GuiScale - scrollContentOffsetLandscape,
			cardsInRow = 2
		};

		scrollParametersPortrait = new ShopScrollParameters()
		{
			isLandscape = false,
			scrollView = shopScrollViewPortrait,
			scrollContentOffset = GUIOrientationManager.CurrentRotationType == GUILayouterRotationType.Landscape
			? Screen.width * GUIManager.GuiScale - scrollContentOffsetPortrait
			: Screen.height * GUIManager.GuiScale - scrollContentOffsetPortrait,
			cardsInRow = 3
		};
	}

	private void InitializeScrollViewUniversal(ShopScrollParameters parameters)
	{
		var masterPackHolder = (ShopPack)Instantiate(packPrefab);
		masterPackHolder.InitWithPackInfo(SingletonMonoBehaviour<ShopOldManager>.Instance.MasterPackInfo);
		masterPackHolder.transform.parent = parameters.scrollView.contentContainer;
		masterPackHolder.transform.localScale = Vector3.one;

		var starterPackHolder = (ShopPack)Instantiate(packPrefab);
		starterPackHolder.InitWithPackInfo(SingletonMonoBehaviour<ShopOldManager>.Instance.StarterPackInfo);
		starterPackHolder.transform.parent = parameters.scrollView.contentContainer;
		starterPackHolder.transform.localScale = Vector3.one;

		if (parameters.isLandscape)
		{
			// Both packs share one x of (interval − offset)/2, e.g. (300 − 1134)/2 = −417, and sit
			// one verticalInterval above and below centre.
			masterPackHolder.transform.localPosition = Vector3.right * (packHorizontalInterval - parameters.scrollContentOffset) / 2f;
			masterPackHolder.transform.localPosition += Vector3.up * verticalInterval;
			starterPackHolder.transform.localPosition = Vector3.right * (packHorizontalInterval - parameters.scrollContentOffset) / 2f;
			starterPackHolder.transform.localPosition += Vector3.down * verticalInterval;
		}
		else
		{
			// In portrait the starter pack sits one packVerticalInterval below the master pack.
			masterPackHolder.transform.localPosition = Vector3.down * (packVerticalInterval - parameters.scrollContentOffset) / 2f;
			starterPackHolder.transform.localPosition = Vector3.down * ((packVerticalInterval - parameters.scrollContentOffset) / 2f + packVerticalInterval);
		}

		#region Diamonds
		// ceil(count / cardsInRow) is the number of columns in landscape and the number of rows in
		// portrait, e.g. 5 diamonds in 2 rows give 3.
		var diamondInRow = (float)Math.Ceiling((float)SingletonMonoBehaviour<ShopOldManager>.Instance.DiamondsInfo.Length / parameters.cardsInRow);

		for (int i = 0; i < SingletonMonoBehaviour<ShopOldManager>.Instance.DiamondsInfo.Length; i++)
		{
			var diaCardHolder = (ShopCard)Instantiate(shopCardPrefab);
			diaCardHolder.InitWithDiamondsInfo(SingletonMonoBehaviour<ShopOldManager>.Instance.DiamondsInfo[i]);
			diaCardHolder.transform.parent = parameters.scrollView.contentContainer;
			diaCardHolder.transform.localScale = Vector3.one;

			if (parameters.isLandscape)
			{
				// With 3 columns, cards 0–2 fill the top row at columns 0–2 and cards 3–4 the
				// bottom row, using i % diamondInRow as the column and an 80 gap after the packs.
				diaCardHolder.transform.localPosition = Vector3.right * (packHorizontalInterval + cardsHorizontalInterval * (i % diamondInRow) + 80 * GameManager.RetinaMultiplier - parameters.scrollContentOffset / 2f);
				diaCardHolder.transform.localPosition += i < diamondInRow ? Vector3.up * verticalInterval : Vector3.down * verticalInterval;
			}
			else
			{
				// Column i % 3 puts cards at −150, 0 and +150 (times retina); the integer division
				// i / 3 drops each row by 2×verticalInterval below the packs.
				diaCardHolder.transform.localPosition = Vector3.right * (-150 * GameManager.RetinaMultiplier + i % parameters.cardsInRow * 150 * GameManager.RetinaMultiplier);
				diaCardHolder.transform.localPosition += Vector3.down * (2.5f * packVerticalInterval + 2 * verticalInterval * (i / parameters.cardsInRow) - parameters.scrollContentOffset / 2f);
			}
		}
		#endregion
		#region Coins

		var coinInRow = (float)Math.Ceiling((float)SingletonMonoBehaviour<ShopOldManager>.Instance.CoinsInfo.Length / parameters.cardsInRow);

		for (int i = 0; i < SingletonMonoBehaviour<ShopOldManager>.Instance.CoinsInfo.Length; i++)
		{
			var coinCardHolder = (ShopCard)Instantiate(shopCardPrefab);
			coinCardHolder.InitWithCoinsInfo(SingletonMonoBehaviour<ShopOldManager>.Instance.CoinsInfo[i]);
			coinCardHolder.transform.parent = parameters.scrollView.contentContainer;
			coinCardHolder.transform.localScale = Vector3.one;

			if (parameters.isLandscape)
			{
				// Coin columns start after all diamond columns, with a 110 gap instead of 80.
				coinCardHolder.transform.localPosition = Vector3.right * (packHorizontalInterval + cardsHorizontalInterval * (i % coinInRow) + 110 * GameManager.RetinaMultiplier + diamondInRow * cardsHorizontalInterval - parameters.scrollContentOffset / 2f);
				coinCardHolder.transform.localPosition += i < coinInRow ? Vector3.up * verticalInterval : Vector3.down * verticalInterval;
			}
			else 
			{
				coinCardHolder.transform.localPosition = Vector3.right * (-150 * GameManager.RetinaMultiplier + i % parameters.cardsInRow * 150 * GameManager.RetinaMultiplier);
				// Coin rows start below every diamond row, because here diamondInRow is the count
				// of diamond rows, plus a 20 gap.
				coinCardHolder.transform.localPosition += Vector3.down * (2.5f * packVerticalInterval + 2 * verticalInterval * (i / parameters.cardsInRow) + 20 * GameManager.RetinaMultiplier + 2 * verticalInterval * diamondInRow - parameters.scrollContentOffset / 2f);
			}
		}
		#endregion
		if (parameters.isLandscape)
		{
			// Length adds the packs, every diamond and coin column and the 110 gap, then removes
			// the computed offset and the scaled inspector offset.
			parameters.scrollView.contentLength = packHorizontalInterval + cardsHorizontalInterval * coinInRow + diamondInRow * cardsHorizontalInterval + 110 * GameManager.RetinaMultiplier - parameters.scrollContentOffset;
			parameters.scrollView.contentLength -= scrollContentOffsetLandscape;
		}
		else
		{
			// The portrait length mirrors the coin row formula with the row count in place of the
			// row index, then removes both offsets.
			parameters.scrollView.contentLength = 2.5f * packVerticalInterval + 2 * verticalInterval * coinInRow + 2 * verticalInterval * diamondInRow + 20 * GameManager.RetinaMultiplier - parameters.scrollContentOffset;
			parameters.scrollView.contentLength -= scrollContentOffsetPortrait;
		}
	}
}
