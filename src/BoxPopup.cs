/*
 * Shows a single garage box in a popup and moves it through its states: waiting to be started,
 * counting down, and ready to open. ShowBox must run first, because it clears what the previous
 * box left behind, spawns the box's own popup prefab and picks the button set for the box state.
 * While the popup is enabled, the GarageBoxManager timer feeds the countdown labels. The skip and
 * claim buttons call AccountManager or GarageBoxManager and then redraw the buttons.
 * InitializeCards lays out the reward cards, and CloseButton_OnClick either closes the popup,
 * plays an exit fade, or first flips every unopened card.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BoxPopup : GUIPopup {
	private const string SKIP_DIAMONDS_KEY = "ui.popup.box.skip.diamonds.label";
	private const string SKIP_LABEL_KEY = "ui.popup.box.skip.ads.label";
	private const float DEFAULT_FADE_ALPHA = 0.8f;

	/// <summary>
	/// Raised after this popup changes a box's state (start, gem skip, claim), so listeners can
	/// refresh.
	/// </summary>
	public static Action OnBoxAdded;

	[SerializeField]
	private float cardsInterval = 150f;

	[SerializeField]
	private float plusInterval = 40f;

	[SerializeField]
	private float cardsRowOffset = 120f;

	[SerializeField]
	private float cardsOffset = 100f;

	[SerializeField]
	private ChestWeaponCard cardPrefab;

	[SerializeField]
	private TweenColor plusPrefab;

	[SerializeField]
	private Transform popupBoxTransform;

	#region Labels
	[SerializeField]
	private GUILayouter openRoot;

	[SerializeField]
	private GUILayouter skipRoot;

	[SerializeField]
	private GUILayouter tapToOpenRoot;

	[SerializeField]
	private tk2dUIItem claimRewardButton;

	[SerializeField]
	private tk2dUIItem claimRewardForAdsButton;

	[SerializeField]
	private tk2dTextMesh[] timerLabels;

	[SerializeField]
	private tk2dSprite[] timerIcons;

	[SerializeField]
	private tk2dTextMesh cardsCountLabel;

	[SerializeField]
	private tk2dTextMesh cardsCountShadowLabel;

	[SerializeField]
	private tk2dUIItem openButton;

	[SerializeField]
	private tk2dUIItem skipDiamondsButton;

	[SerializeField]
	private tk2dUIItem skipAdsButton;

	[SerializeField]
	private tk2dTextMesh skipDiamondsLabel;

	[SerializeField]
	private tk2dTextMesh skipAdsLabel;
	#endregion

	[SerializeField]
	private TweenColor fadeTween;

	[SerializeField]
	private GUIControl openScaleControl;

	[SerializeField]
	private Transform fxTransform;

	[SerializeField]
	private int cardsInRow;

	[SerializeField]
	private int cardsInRowRetina;

	[SerializeField]
	private TweenScale scaleTween;

	[SerializeField]
	private TweenColor additionalFadeScale;

	/// <summary>
	/// Card instances from InitializeCards; ShowBox destroys them and clears the list before a new
	/// box is shown.
	/// </summary>
	private List<ChestWeaponCard> cards = new List<ChestWeaponCard>();
	/// <summary>
	/// One random weapon type per card; its length (7 or 9) drives the layout maths in
	/// InitializeCards.
	/// </summary>
	private WeaponType[] сardsInfo;
	private GarageBoxManager cachedGarageBoxManager;
	private int currentBoxNumber;
	private Box currentBox;
	private PopupBox popupBox;
	private GameObject fxBack;
	/// <summary>
	/// Cards per row, chosen once in Start from the retina or normal serialized count.
	/// </summary>
	private int currentCardsInRow;
	private GUITimer timer;
	private TweenColor cardPlus;

	/// <summary>
	/// Looks up the GarageBoxManager singleton on first use and reuses it afterwards.
	/// </summary>
	private GarageBoxManager CachedGarageBoxManager {
		get {
			if (cachedGarageBoxManager == null) {
				cachedGarageBoxManager = SingletonMonoBehaviour<GarageBoxManager>.Instance;
			}

			return cachedGarageBoxManager;
		}
	}

	/// <summary>
	/// Scales label positions and every layout spacing by GameManager.RetinaMultiplier. Start runs
	/// once per component, so the serialized values are multiplied only once. InitializeCards
	/// relies on them already being in screen units.
	/// </summary>
	private void Start() {
		for (int i = 0; i < timerLabels.Length; i++) {
			timerLabels[i].CachedTransform.localPosition *= GameManager.RetinaMultiplier;
		}

		for (int i = 0; i < timerIcons.Length; i++) {
			timerIcons[i].CachedTransform.localPosition *= GameManager.RetinaMultiplier;
		}

		cardsCountLabel.CachedTransform.localPosition *= GameManager.RetinaMultiplier;
		cardsCountShadowLabel.CachedTransform.localPosition *= GameManager.RetinaMultiplier;
		cardsInterval *= GameManager.RetinaMultiplier;
		plusInterval *= GameManager.RetinaMultiplier;
		currentCardsInRow = tk2dSystem.IsRetina ? cardsInRowRetina : cardsInRow;
		cardsRowOffset *= GameManager.RetinaMultiplier;
		cardsOffset *= GameManager.RetinaMultiplier;
	}

	protected override void OnEnable() {
		base.OnEnable();
		openButton.OnClick += OpenButton_OnClick;
		skipDiamondsButton.OnClick += SkipDiamondsButton_OnClick;
		skipAdsButton.OnClick += SkipAdsButton_OnClick;
		claimRewardButton.OnClick += ClaimRewardButton_OnClick;
		claimRewardForAdsButton.OnClick += ClaimRewardForAdsButton_OnClick;

		// The timer is kept so the claim handlers can stop it. The handler is called once straight
		// away so the labels show the current time without waiting for the first tick.
		timer = CachedGarageBoxManager.Timer;
		timer.OnTimerChanged += BoxManager_OnTimerChanged;
		BoxManager_OnTimerChanged((int)timer.TimerInSeconds);
	}

	protected override void OnDisable() {
		base.OnDisable();
		openButton.OnClick -= OpenButton_OnClick;
		skipDiamondsButton.OnClick -= SkipDiamondsButton_OnClick;
		skipAdsButton.OnClick -= SkipAdsButton_OnClick;
		claimRewardButton.OnClick -= ClaimRewardButton_OnClick;
		claimRewardForAdsButton.OnClick -= ClaimRewardForAdsButton_OnClick;
		CachedGarageBoxManager.Timer.OnTimerChanged -= BoxManager_OnTimerChanged;
	}

	/// <summary>
	/// Must run before any button can act, since every handler reads currentBox and
	/// currentBoxNumber. Everything spawned for a previous box (idle effect, cards, popup box, plus
	/// sign) is destroyed first, so repeated calls don't stack objects.
	/// </summary>
	public void ShowBox(Box garageBox, int number = 0) {
		currentBox = garageBox;
		currentBoxNumber = number;
		if (fxBack != null) {
			Destroy(fxBack);
		}

		for (int i = 0; i < cards.Count; i++) {
			Destroy(cards[i].gameObject);
		}

		cards.Clear();
		if (popupBox != null) {
			Destroy(popupBox.gameObject);
		}

		if (cardPlus != null) {
			Destroy(cardPlus.gameObject);
		}

		popupBox = Instantiate(garageBox.info.popupBoxPrefab, popupBoxTransform);
		popupBox.BoxPopup = this;
		openScaleControl.gameObject.SetActive(true);
		// The backdrop fades from transparent to DEFAULT_FADE_ALPHA; the claim handlers later
		// carry it on from that alpha to fully opaque.
		fadeTween.beginColor.a = 0f;
		fadeTween.endColor.a = DEFAULT_FADE_ALPHA;
		fadeTween.SetBeginStateDefault();
		fadeTween.IsReversed = false;
		fadeTween.enabled = true;
		scaleTween.SetBeginStateDefault();
		scaleTween.IsReversed = false;
		scaleTween.enabled = true;
		fxTransform.gameObject.SetActive(true);
		// The count comes from the box info and does not depend on how many cards InitializeCards
		// lays out.
		cardsCountLabel.text = currentBox.info.infoMessage.cards.Length.ToString();
		cardsCountShadowLabel.text = cardsCountLabel.text;
		SetButtons(garageBox.state);
	}

	/// <summary>
	/// Spawns 7 cards, or 9 when isNeedAdditionalCards is set, each with a random common weapon,
	/// and sends each one to an end position on one or two centred rows. Cards fill the first row
	/// up to currentCardsInRow and then wrap to a second row.
	/// </summary>
	public void InitializeCards(Transform defaultTransform, bool isNeedAdditionalCards = false) {
		var endPosition = Vector3.zero;
		var isHaveEndPosition = false;
		сardsInfo = new WeaponType[isNeedAdditionalCards ? 9 : 7];

		for (int i = 0; i < сardsInfo.Length; i++) {
			сardsInfo[i] = SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons.RandomObject().WeaponType;
			var card = Instantiate(cardPrefab, defaultTransform);
			// Each card is pushed down by cardsOffset. Its z starts at -50 and grows by 3 per
			// card, so no two cards share a depth.
			card.transform.localPosition += Vector3.forward * (i * 3 - 50) + Vector3.down * cardsOffset;
			cards.Add(card);

			// Width spanned by the card centres: a full first row, or, on the second row, the
			// leftover card count plus the plus-sign gap. Example with 4 per row and an interval
			// of 150: the first row is 450 wide, so cards 0 to 3 end at x -225, -75, 75 and 225.
			var fullWidth = i < currentCardsInRow ? (currentCardsInRow - 1) * cardsInterval : ((сardsInfo.Length % currentCardsInRow) - 1) * cardsInterval;
			if (i >= currentCardsInRow) {
				fullWidth += plusInterval;
			}

			// Ordinary cards are centred on their row. The final two of a 9-card deal move right
			// by plusInterval and are flagged through isHaveEndPosition.
			if (!isNeedAdditionalCards || (isNeedAdditionalCards && i < (сardsInfo.Length - 2))) {
				endPosition = Vector3.left * ((fullWidth / 2) - cardsInterval * (i % currentCardsInRow));
			} else if (isNeedAdditionalCards && i >= (сardsInfo.Length - 2)) {
				endPosition = Vector3.left * ((fullWidth / 2) - cardsInterval * (i % currentCardsInRow) - plusInterval);
				isHaveEndPosition = true;
			}

			// When there are more cards than fit in one row, the first row is raised and the
			// second lowered by cardsRowOffset.
			if (сardsInfo.Length > currentCardsInRow) {
				endPosition += i < currentCardsInRow ? Vector3.up * cardsRowOffset : Vector3.down * cardsRowOffset;
			}

			// The third argument rises by 0.1 per card, from 2.1 for the first card to 2.7 for the
			// seventh.
			card.InitAndShow(SingletonMonoBehaviour<ContentManager>.Instance.GetWeaponByType(сardsInfo[i]), endPosition, 0.1f * i + 2.1f, isHaveEndPosition);
		}
	}

	/// <summary>
	/// Hides the open-scale control at once and deactivates it; ShowBox activates it again for the
	/// next box.
	/// </summary>
	public void ResetScaleControl() {
		openScaleControl.HideImmediately();
		openScaleControl.gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves every spawned card under fxTransform, which CloseButton_OnClick later hides as a whole
	/// in its card branch.
	/// </summary>
	public void ChangeCardsParent() {
		for (int i = 0; i < cards.Count; i++) {
			cards[i].transform.parent = fxTransform;
		}
	}

	/// <summary>
	/// All three button roots are collapsed to zero scale first, so exactly one group is visible
	/// afterwards; any state outside the three cases leaves all of them hidden.
	/// </summary>
	private void SetButtons(GarageBoxState state) {
		openRoot.CachedTransform.localScale = Vector3.zero;
		skipRoot.CachedTransform.localScale = Vector3.zero;
		tapToOpenRoot.CachedTransform.localScale = Vector3.zero;
		switch (state) {
			case GarageBoxState.Waiting:
				openRoot.CachedTransform.localScale = Vector3.one;
				for (int i = 0; i < timerLabels.Length; i++) {
					// In Waiting, the labels show the box's full open time rather than the running
					// timer.
					UpdateTimerLabel(currentBox.info.infoMessage.OpenTimeInSeconds, timerLabels[i]);
				}
				break;
			case GarageBoxState.Timer:
				skipRoot.CachedTransform.localScale = Vector3.one;
				var diamondsLabelText = new StringBuilder(SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(SKIP_DIAMONDS_KEY));
				diamondsLabelText.Append(currentBox.info.infoMessage.costReduction);
				skipDiamondsLabel.text = diamondsLabelText.ToString();
				var adsLabelText = new StringBuilder(SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(SKIP_LABEL_KEY));
				// Minutes part of the ad reduction, as two digits: 1800 seconds gives "30M" and
				// 3600 gives "00M".
				adsLabelText.Append((currentBox.info.infoMessage.AdReductionTimeInSeconds / 60 % 60).ToString("00"));
				adsLabelText.Append("M");
				skipAdsLabel.text = adsLabelText.ToString();
				break;
			case GarageBoxState.Open:
				tapToOpenRoot.CachedTransform.localScale = Vector3.one;
				break;
		}
	}

	/// <summary>
	/// Formats seconds as hours:mm:ss, so 3725 becomes 1:02:05. Inactive labels are skipped
	/// entirely, and an active label reaching 0 switches the popup to the Open buttons.
	/// </summary>
	private void UpdateTimerLabel(int time, tk2dTextMesh timerLabel) {
		if (timerLabel.gameObject.activeInHierarchy) {
			timerLabel.text = string.Format("{0}:{1}:{2}", time / 3600, (time / 60 % 60).ToString("00"), (time % 60).ToString("00"));
			if (time == 0) {
				SetButtons(GarageBoxState.Open);
			}
		}
	}

	/// <summary>
	/// Starts this box's countdown in the manager and switches to the skip buttons.
	/// </summary>
	private void OpenButton_OnClick() {
		CachedGarageBoxManager.StartTimerWithBoxNumber(currentBoxNumber);
		SetButtons(GarageBoxState.Timer);
		if (OnBoxAdded != null) {
			OnBoxAdded();
		}
	}

	private void SkipDiamondsButton_OnClick() {
		// The button stays disabled until the callback re-enables it. Inside the callback, the box
		// opens only when the user's gem balance is at least the box's diamondsCount.
		skipDiamondsButton.enabled = false;
		SingletonMonoBehaviour<AccountManager>.Instance.ChestReductionByGems(currentBox.info.chestUserInfo._id, delegate {
			skipDiamondsButton.enabled = true;
			if (SingletonMonoBehaviour<AccountManager>.Instance.User.gems_TANKS >= currentBox.info.diamondsCount) {
				CachedGarageBoxManager.ChangeStateByBoxNumber(currentBoxNumber, GarageBoxState.Open);
				SetButtons(GarageBoxState.Open);
				if (OnBoxAdded != null) {
					OnBoxAdded();
				}
			}
		});
	}

	private void SkipAdsButton_OnClick() {
		// Uses the same disable-until-callback pattern; on return, the manager's timer is
		// shortened by adReductionTime divided by 1000.
		skipAdsButton.enabled = false;
		SingletonMonoBehaviour<AccountManager>.Instance.ChestReductionByAds(currentBox.info.chestUserInfo._id, delegate {
			skipAdsButton.enabled = true;
			CachedGarageBoxManager.SkipTime(currentBox.info.infoMessage.adReductionTime / 1000);
		});
	}

	/// <summary>
	/// Stops the timer and marks the box None both in the manager and locally; the local state
	/// decides which branch CloseButton_OnClick takes. The backdrop then continues from
	/// DEFAULT_FADE_ALPHA to opaque, the idle effect is spawned unless one already exists, and the
	/// box prefab is opened.
	/// </summary>
	private void ClaimRewardButton_OnClick() {
		timer.IsTimerActive = false;
		CachedGarageBoxManager.ChangeStateByBoxNumber(currentBoxNumber, GarageBoxState.None);
		currentBox.state = GarageBoxState.None;
		if (OnBoxAdded != null) {
			OnBoxAdded();
		}

		fadeTween.beginColor.a = DEFAULT_FADE_ALPHA;
		fadeTween.endColor.a = 1f;
		fadeTween.enabled = true;
		if (fxBack == null) {
			fxBack = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChestPopupIdle, fxTransform, false);
		}

		popupBox.Open(false);
		openScaleControl.Show();
	}

	private void ClaimRewardForAdsButton_OnClick() {
		// Same as ClaimRewardButton_OnClick, except that the popup box is opened with true.
		timer.IsTimerActive = false;
		CachedGarageBoxManager.ChangeStateByBoxNumber(currentBoxNumber, GarageBoxState.None);
		currentBox.state = GarageBoxState.None;
		if (OnBoxAdded != null) {
			OnBoxAdded();
		}

		fadeTween.beginColor.a = DEFAULT_FADE_ALPHA;
		fadeTween.endColor.a = 1f;
		fadeTween.enabled = true;
		if (fxBack == null) {
			fxBack = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChestPopupIdle, fxTransform, false);
		}

		popupBox.Open(true);
		openScaleControl.Show();
	}

	/// <summary>
	/// Timer tick handler; refreshes every countdown label with the new remaining seconds.
	/// </summary>
	private void BoxManager_OnTimerChanged(int time) {
		for (int i = 0; i < timerLabels.Length; i++) {
			UpdateTimerLabel(time, timerLabels[i]);
		}
	}

	/// <summary>
	/// Has three outcomes. While the box is unclaimed, the fade and scale tweens run in reverse and
	/// the popup closes when the fade ends. Once the box is claimed and every card is opened (or
	/// there are no cards), additionalFadeScale plays, reverses, hides fxTransform, plays back and
	/// then closes. Otherwise the tap closes nothing and only marks every card opened, so a later
	/// tap can take the closing path.
	/// </summary>
	protected override void CloseButton_OnClick() {
		var showCellHash = true;

		for (int i = 0; i < cards.Count; i++) {
			if (!cards[i].IsOpened) {
				showCellHash = false;
				break;
			}
		}

		if (currentBox.state != GarageBoxState.None) {
			fadeTween.SetOnFinishedDelegate((tw) => base.CloseButton_OnClick());
			fadeTween.IsReversed = true;
			fadeTween.enabled = true;
			scaleTween.IsReversed = true;
			scaleTween.enabled = true;
		} else if (showCellHash) {
			additionalFadeScale.SetOnFinishedDelegate((tw) => {
				// Reversing before the second run makes the same tween play back the other way.
				// The flag is reversed again when it finishes, so the next close starts in the
				// original direction.
				additionalFadeScale.IsReversed = !additionalFadeScale.IsReversed;
				fxTransform.gameObject.SetActive(false);
				additionalFadeScale.SetOnFinishedDelegate((dd) => {
					additionalFadeScale.IsReversed = !additionalFadeScale.IsReversed;
					base.CloseButton_OnClick();
				});
				additionalFadeScale.enabled = true;
			});
			additionalFadeScale.enabled = true;
		} else {
			for (int i = 0; i < cards.Count; i++) {
				cards[i].IsOpened = true;
			}
		}
	}
}
