/*
 * Lists the current daily missions, tracks how many of the three are claimed, and lets the player
 * claim a gold chest once all of them are. Show builds or refreshes one cell per slot, and the
 * progress bar updates whenever a cell raises DailyMissionCell.OnClaim while the popup is enabled.
 * Claiming the chest records it in AchivementsManager, adds one gold chest and raises OnClaim. It
 * then plays a chest animation that flies to chestFinalTransform and resets.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class DailyMissionPopup : GUIPopup {
	/// <summary>
	/// Raised after the daily chest is claimed, before the fly-away animation starts.
	/// </summary>
	public static event System.Action OnClaim;
	 
	private const string CHEST_ANIMATION_JUMP_NAME = "appear";
	private const string CHEST_ANIMATION_IDLE_NAME = "idle";

	private const float BEGIN_CHEST_SCALE = 0.45f;
	private const float TOP_CHEST_SCALE = 0.6f;
	private const float END_CHEST_SCALE = 0.01f;
	private const float CHEST_MOVING_DURATION = 0.4f;
	private const float CHEST_EFFECT_SCALE = 1.5f;

	[SerializeField]
	private DailyMissionCell dailyMissionCellPrefab;

	[SerializeField]
	private GameObject[] cellObjects;

	[SerializeField]
	private tk2dSprite chestSprite;

	[SerializeField]
	private tk2dProgressBar progressBar;

	[SerializeField]
	private tk2dTextMesh progressBarLabel;

	[SerializeField]
	private tk2dUIItem claimButton;

	[SerializeField]
	private GameObject progressBarObject;

	[SerializeField]
	private SkeletonAnimation chestAnimation;

	[SerializeField]
	private GameObject chestPosition;

	[SerializeField]
	private TweenColor chestColor;

	[SerializeField]
	private Transform chestFinalTransform;

	[SerializeField]
	private Transform chestEffect;

	private List<DailyMissionCell> dailyMissionCellList = new List<DailyMissionCell>();
	private GameObject idleEffect;


	protected override void OnEnable() {
		base.OnEnable();

		SetBar();
		DailyMissionCell.OnClaim += DailyMissionCell_OnClaim;
		claimButton.OnClick += ClaimButton_OnClick;
	}

	protected override void OnDisable() {
		base.OnDisable();

		DailyMissionCell.OnClaim -= DailyMissionCell_OnClaim;
		claimButton.OnClick -= ClaimButton_OnClick;
	}

	public override void Show(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes) {
		base.Show(onFinished, immediately, delay, callInvokes);
		InitializeDailyMissionCells();
		SingletonMonoBehaviour<AchivementsManager>.Instance.DailyMissionPopupShouldView = false;

		// The idle chest effect is created once and kept across shows.
		if (idleEffect == null) { 
			idleEffect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.DailyMissionChestIdle, chestSprite.CachedTransform.parent, false);
			idleEffect.transform.localScale = Vector3.one * 0.5f;
		}

		idleEffect.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Fills each slot in cellObjects with mission i from AchivementsManager, reusing cells already
	/// in the list and instantiating only the missing ones. Whenever both layout components are
	/// found, the cell is added to the slot's layout handlers and to the list, and the parent
	/// layout is recomputed.
	/// </summary>
	private void InitializeDailyMissionCells() {
		for (int i = 0; i < cellObjects.Length; i++) {
			DailyMissionCell cell;
			if (i >= dailyMissionCellList.Count) {
				cell = Instantiate(dailyMissionCellPrefab, cellObjects[i].transform);
			} else {
				cell = dailyMissionCellList[i];
			}
			cell.transform.localPosition = Vector3.zero;
			cell.CurrentNumber = i;
			cell.DailyMissionBase = SingletonMonoBehaviour<AchivementsManager>.Instance.CurrentMission[i];
			cell.SetCell();
			var layoutCell = cellObjects[i].GetComponent<GUILayoutCell>();
			var layouter = layoutCell.CachedTransform.parent.GetComponent<GUILayouter>();
			if (layoutCell != null && layouter != null) {
				layoutCell.LayoutHandlerObjects.Add(cell.RootLayouter.gameObject);
				dailyMissionCellList.Add(cell);
				layouter.UpdateLayout();
			}
		}
	}

	/// <summary>
	/// Counts claimed missions out of a fixed 3. The bar is hidden and the claim button shown only
	/// when all 3 are claimed and the chest is not; after the chest is claimed, the bar shows again
	/// at 0. Example: 2 claimed gives a fill of about 0.667 and a label from ProgressRatio(2, 3).
	/// </summary>
	private void SetBar() {
		int maxMissions = 3;
		int claimedMissions = 0;

		for (int i = 0; i < maxMissions; i++) {
			if (SingletonMonoBehaviour<AchivementsManager>.Instance.IsClaimedMission(i)) {
				claimedMissions++;
			}
		}

		progressBarObject.SetActive(claimedMissions != maxMissions || SingletonMonoBehaviour<AchivementsManager>.Instance.IsClaimedChest);
		claimButton.gameObject.SetActive(claimedMissions == maxMissions && !SingletonMonoBehaviour<AchivementsManager>.Instance.IsClaimedChest);
		if (SingletonMonoBehaviour<AchivementsManager>.Instance.IsClaimedChest) {
			progressBar.fillAmount = 0;
			progressBarLabel.text = DailyMissionCell.ProgressRatio(0, maxMissions);
		} else {
			var ratioStep = (float)claimedMissions / maxMissions;
			progressBar.fillAmount = ratioStep;
			progressBarLabel.text = DailyMissionCell.ProgressRatio(claimedMissions, maxMissions);
		}
	}

	private void DailyMissionCell_OnClaim() {
		SetBar();
	}

	/// <summary>
	/// State changes come first, so the bar and cells redraw as claimed before the animation plays.
	/// </summary>
	private void ClaimButton_OnClick() {
		SingletonMonoBehaviour<AchivementsManager>.Instance.IsClaimedChest = true;
		SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.DAILY_CHEST_CLAIMED);
		SetBar();
		InitializeDailyMissionCells();
		SingletonMonoBehaviour<ProgressManager>.Instance.AddChestsCountByType(ChestsType.Gold, 1);

		// The chest scales up over 0.2 s; the scheduled step below waits for that tween's duration
		// before moving on.
		var scaleTween = TweenScale.SetScale(chestAnimation.gameObject, TOP_CHEST_SCALE * Vector3.one, 0.2f);
		var timeFX = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ClaimTournamentChest, chestEffect, true);
		timeFX.transform.localScale = Vector3.one * CHEST_EFFECT_SCALE * 2f;

		if (OnClaim != null) {
			OnClaim();
		}

		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
			var tw = TweenPosition.SetPosition(chestPosition, Vector3.back, CHEST_MOVING_DURATION);
			scaleTween = TweenScale.SetScale(chestAnimation.gameObject, END_CHEST_SCALE * Vector3.one, CHEST_MOVING_DURATION);
			chestColor.SetEndState(0f, null);
			// The target is converted into the local space of the chest position, so the tween
			// ends at chestFinalTransform's world position.
			tw.endPosition = tw.transform.InverseTransformPoint(chestFinalTransform.position);
			// When the flight ends, colour, position and scale are reset, and the appear animation
			// is queued ahead of a looping idle.
			tw.SetOnFinishedDelegate((tween) => {
				chestColor.SetBeginStateImmediately();
				chestColor.SetBeginState();
				chestPosition.transform.localPosition = Vector3.zero;
				scaleTween = TweenScale.SetScale(chestAnimation.gameObject, BEGIN_CHEST_SCALE * Vector3.one, 0f);
				chestAnimation.State.SetAnimation(0, CHEST_ANIMATION_JUMP_NAME, false);
				chestAnimation.State.AddAnimation(0, CHEST_ANIMATION_IDLE_NAME, true, 0f);
			});
		}, scaleTween.duration);
	}
}
