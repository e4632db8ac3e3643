/*
 * Shows a weapon icon on the tank screen, optionally with an upgrade progress bar. Initialize
 * places the cell and, for reward weapons, loads the level and card count from
 * ProgressManager.WeaponsLevels into needCardsCount and currentCardsCount. ShowCell rotates and
 * scales the cell in and slides the bar to its default offset. UpdateProgressBar adds cards to
 * those stored counts and reports when the bar is full. The caller can then run ShowGreenBar to
 * swap the blue bar for the green one with an effect, sound and vibration.
 */
using System;
using UnityEngine;

public class GUITankWeaponCell : MonoBehaviour
{
	[SerializeField]
	private tk2dBaseSprite weaponIcon;

	[SerializeField]
	private GameObject weaponProgressBarRoot;

	[SerializeField]
	private tk2dProgressBar[] weaponProgressBars;

	[SerializeField]
	private tk2dTextMesh[] weaponProgressTexts;

	[SerializeField]
	private tk2dSlicedSprite[] weaponProgressBarBackSprites;

	[SerializeField]
	private GameObject weaponProgressBarGreen;

	[SerializeField]
	private GameObject weaponProgressBarBlue;

	[SerializeField]
	private GUIControl weaponControl;

	[SerializeField]
	private GameObject openWeaponEffect;

	[SerializeField]
	private GameObject idleWeaponEffect;

    [SerializeField]
    private TweenPosition tweenMainPosition;

	[SerializeField]
	private TweenRotation tweenMainRotation;

    [SerializeField]
    private TweenScale tweenMainScale;

    [SerializeField]
    private TweenColor tweenMainColor;

	[SerializeField]
	private TweenScale tweenIconScale;
	
	[Header("Progress Bar:")]
	[SerializeField]
	private TweenPosition tweenProgressBarPosition;
	
	[SerializeField]
	private TweenScale tweenProgressBarScale;

	[SerializeField]
	private TweenPosition[] tweensProgressBarArrowPosition;

	[SerializeField]
	private TweenScale tweenProgressBarBlueScale;

	[SerializeField]
	private TweenScale tweenProgressBarGreenScale;

	[SerializeField]
	private TweenPosition tweenBarGreenArrowScale;

	[Header("Positions:")]
	[SerializeField]
	private Vector3 progressBarDefaultPosition;

	[SerializeField]
	private Vector3 progressBarArrowPosition;

	[SerializeField]
	private Vector2 progressBarBackSpriteSize;

	private Vector3 initialPosition = Vector3.zero;

	private int needCardsCount;

	private int currentCardsCount;
	
	public void Initialize(GUIWeapon weapon, Vector3 position, bool isRewardWeapon = false)
	{
		weaponIcon.SetSprite(weapon.WeaponIconName);

		// The progress bar exists only for reward weapons. Other cells show just the icon.
		weaponProgressBarRoot.SetActive(isRewardWeapon);

		initialPosition = position;
		tweenMainPosition.beginPosition = initialPosition;
		tweenMainPosition.SetBeginStateImmediately();
		tweenMainRotation.SetBeginStateImmediately();
		tweenMainScale.SetBeginStateImmediately();
		tweenMainColor.SetEndStateImmediately();

		if (isRewardWeapon)
		{
			WeaponBarInfo barInfo = SingletonMonoBehaviour<ProgressManager>.Instance.WeaponsLevels[weapon.WeaponType];

			WeaponUpgradeInfo[] cardsLevelInfo = weapon.EnoughCardsForLevel;

			// Filled only while the level is at most the entry count. Entry level − 1 gives the
			// cards needed. Example: entries 5, 10, 20 at level 2 need 10.
			if (barInfo.level < cardsLevelInfo.Length + 1)
			{
				needCardsCount = cardsLevelInfo[barInfo.level - 1].EnoughCardCount;
				currentCardsCount = barInfo.cards;
				
				for (int i = 0; i < weaponProgressBarBackSprites.Length; i++)
				{
					weaponProgressBarBackSprites[i].dimensions = progressBarBackSpriteSize * GameManager.RetinaMultiplier;
				}
				
				// Example: 7 cards of 10 gives 0.7. The clamp caps an overfull count at a full
				// bar.
				float progressBarValue = (float)barInfo.cards / (float)needCardsCount;
				for (int i = 0; i < weaponProgressBars.Length; i++)
				{
					weaponProgressBars[i].fillAmount = Mathf.Clamp01(progressBarValue);
				}
				
				UpdateProgressBarText(currentCardsCount, needCardsCount);
			}
			
			// The bar starts at zero offset so ShowCell can slide it out to
			// progressBarDefaultPosition.
			tweenProgressBarPosition.beginPosition = Vector3.zero;
			tweenProgressBarPosition.SetBeginStateImmediately();
			tweenProgressBarScale.SetEndStateImmediately();
			
			for (int i = 0; i < tweensProgressBarArrowPosition.Length; i++)
			{
				tweensProgressBarArrowPosition[i].endPosition = progressBarArrowPosition * GameManager.RetinaMultiplier;
				tweensProgressBarArrowPosition[i].SetEndStateImmediately();
			}

			tweenProgressBarBlueScale.SetBeginStateImmediately();
			tweenProgressBarGreenScale.SetBeginStateImmediately();

			// The green bar stays hidden until ShowGreenBar.
			weaponProgressBarGreen.SetActive(false);
		}
	}

	public void ShowCell(float duration)
	{
		tweenMainRotation.duration = duration;
		tweenMainRotation.SetEndState();

		tweenMainScale.duration = duration;
        tweenMainScale.SetEndState();

		tweenProgressBarPosition.duration = duration;
        tweenProgressBarPosition.endPosition = progressBarDefaultPosition * GameManager.RetinaMultiplier;
		tweenProgressBarPosition.SetEndState();
	}

	public bool UpdateProgressBar(int addCards)
	{
		currentCardsCount += addCards;

		// Example: 8 held plus 3 added of 10 gives 1.1, clamped to 1. The text still shows the
		// unclamped "11 / 10".
		float progressBarValue = Mathf.Clamp01((float)currentCardsCount / (float)needCardsCount);
		for (int i = 0; i < weaponProgressBars.Length; i++)
		{
			weaponProgressBars[i].fillAmount = progressBarValue;
		}

        UpdateProgressBarText(currentCardsCount, needCardsCount);

		// An exact float comparison works here because Clamp01 returns exactly 1 for any ratio of
		// 1 or more.
		return (progressBarValue == 1f);
	}

    public void ShowGreenBar(float duration)
	{
		// Each call instantiates a new effect parented to the icon at its local origin.
		GameObject effect = Instantiate(openWeaponEffect, weaponIcon.gameObject.transform) as GameObject;
		effect.transform.localPosition = Vector3.zero;
		SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);

		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("ROULETTE_CARD_READY_TO_UP");
		tweenIconScale.enabled = true;

        weaponProgressBarGreen.SetActive(true);

        tweenProgressBarBlueScale.duration = duration;
        tweenProgressBarGreenScale.duration = duration;

		tweenProgressBarBlueScale.SetEndState();
		tweenProgressBarGreenScale.SetEndState();

        // Once the blue and green scale tweens have run for the duration, the blue bar is hidden
        // and the green arrow tween starts.
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
           {
			    weaponProgressBarBlue.SetActive(false);
			    tweenBarGreenArrowScale.enabled = true;
		    }, duration);
	}

	public void PlayIdleEffect()
	{
		GameObject effect = Instantiate(idleWeaponEffect, weaponIcon.gameObject.transform) as GameObject;
		effect.transform.localPosition = Vector3.zero;
		SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
	}

	private void UpdateProgressBarText(int currentCarda, int needCards)
	{
		for (int i = 0; i < weaponProgressTexts.Length; i++)
		{
			weaponProgressTexts[i].text = string.Format("{0} / {1}", currentCarda.ToString(), needCards.ToString());
		}
	}
}
