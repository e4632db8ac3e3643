/*
 * Animates a newly won weapon or tank card. Initialize places the cell at a start position and
 * scale, snaps the rotation, color, counter and name tweens to rest, and attaches a highlight
 * effect. MoveCell then tweens it to the local origin while scaling along a curve. BounceCell
 * picks up from mainMoveScale, so it must follow MoveCell. InitializeCard sets up a separate
 * hidden copy at the origin with bounce scale. MoveCard later shows that copy, flies it to a
 * target position, and disables it when the flight ends.
 */
using UnityEngine;

public class GUITankNewWeaponCell : MonoBehaviour
{
	private const float TANK_ICON_COEFFICENT = 0.7f;

	[SerializeField]
	private tk2dBaseSprite weaponIcon;

	[SerializeField]
	private tk2dBaseSprite backgroundIcon;

	[SerializeField]
	private tk2dTextMesh weaponNameText;

	[SerializeField]
	private tk2dTextMesh weaponCountText;

	[SerializeField]
	private GUIControl weaponControl;

    [SerializeField]
    private TweenPosition tweenMainPosition;

	[SerializeField]
	private TweenRotation tweenMainRotation;

    [SerializeField]
    private TweenScale tweenMainScale;

    [SerializeField]
    private TweenColor tweenMainColor;

    [SerializeField]
    private GUIControl mainColorControl;

	[Header("Counter:")]
	[SerializeField]
	private TweenPosition tweenCounterPosition;

	[SerializeField]
	private TweenScale tweenCounterScale;

	[Header("Name:")]
	[SerializeField]
	private TweenPosition tweenNamePosition;

	[SerializeField]
	private TweenScale tweenNameScale;

	[Header("Card Back:")]
	[SerializeField]
	private GameObject cardBack;

	[SerializeField]
	private tk2dSlicedSprite cardBackSprite;

	[Header("Positions:")]
	[SerializeField]
	private Vector3 counterDefaultPosition;

	[SerializeField]
	private Vector3 nameDefaultPosition;

	[SerializeField]
	private Vector3 mainMoveScale;

	[SerializeField]
	private Vector3 mainBounceScale;

	[SerializeField]
	private Vector3 mainStartScale;

	[SerializeField]
	private Vector3 mainStartPosition;

	[SerializeField]
	private Vector3 cardEndScale;

    [SerializeField]
    private Vector3 cardEndScaleTank;

	[SerializeField]
	private Vector2 cardBackSpriteSize;

    [Header("Curves:")]
    [SerializeField]
    private AnimationCurve mainMoveScaleCurve;

    [Header("Colors:")]
    [SerializeField]
    private Color cardColorWeapon;

    [SerializeField]
    private Color cardColorTank;

	private GameObject effect;

	private Vector3 initialPosition = Vector3.zero;

	private int currentCardsCount;

	public void Initialize(string iconName, string localizationName, tk2dSpriteCollectionData spriteCollectionData, int cardsCount, Vector3 position, bool isTank, string backgroundSpriteName)
	{
		// Both branches turn the backdrop on. Only tanks assign its sprite and the tank card
		// color. Weapons keep the backdrop's existing sprite and get the weapon color.
		if (isTank)
		{
			backgroundIcon.gameObject.SetActive(true);
			backgroundIcon.SetSprite(backgroundSpriteName);
			cardBackSprite.color = cardColorTank;
		}
		else
		{
			backgroundIcon.gameObject.SetActive(true);
            cardBackSprite.color = cardColorWeapon;
		}

		// The card back size is serialized in base units and scaled by RetinaMultiplier on every
		// Initialize.
		cardBackSprite.dimensions = cardBackSpriteSize * GameManager.RetinaMultiplier;

		weaponIcon.SetSprite(spriteCollectionData, iconName);

		if (isTank)
		{
			weaponIcon.scale = Vector3.one * TANK_ICON_COEFFICENT;
		}

		weaponNameText.text = localizationName;
		currentCardsCount = cardsCount;
		weaponCountText.text = string.Format("x {0}", currentCardsCount.ToString());

		// The effect is played on the icon's transform, offset 4 units forward, and scaled to 0.4
		// × RetinaMultiplier.
		effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChooseWeaponRoulette, weaponIcon.CachedTransform, Vector3.forward * 4f);
		effect.transform.localScale = Vector3.one * GameManager.RetinaMultiplier * 0.4f;

		// The start position is stored so MoveCell can tween from it later.
		mainStartPosition = position;
		tweenMainPosition.beginPosition = mainStartPosition;
		tweenMainScale.BeginScale = mainStartScale;

		// Position and scale snap to their begin values, while rotation and color snap to their
		// end values. This is the resting pose before MoveCell.
		tweenMainPosition.SetBeginStateImmediately();
		tweenMainScale.SetBeginStateImmediately();
		tweenMainRotation.SetEndStateImmediately();
		tweenMainColor.SetEndStateImmediately();

		// Counter and name rest positions are retina-scaled and applied immediately.
		tweenCounterPosition.endPosition = counterDefaultPosition * GameManager.RetinaMultiplier;
		tweenCounterPosition.SetEndStateImmediately();
		tweenCounterScale.SetEndStateImmediately();

		tweenNamePosition.endPosition = nameDefaultPosition * GameManager.RetinaMultiplier;
		tweenNamePosition.SetEndStateImmediately();

		tweenNameScale.SetEndStateImmediately();

        mainColorControl.ShowImmediately();
	}

	public void InitializeCard(string iconName, tk2dSpriteCollectionData spriteCollectionData, bool isTank, string backgroundSpriteName)
	{
		if (isTank)
		{
            backgroundIcon.gameObject.SetActive(true);
            backgroundIcon.SetSprite(backgroundSpriteName);
		}
		else
		{
            backgroundIcon.gameObject.SetActive(true);
		}

        // The flying copy shows only the icon. The card back, the name and the counter's parent
        // object are hidden.
        cardBack.SetActive(false);

        weaponIcon.SetSprite(spriteCollectionData, iconName);

        weaponNameText.gameObject.SetActive(false);
        weaponCountText.gameObject.transform.parent.gameObject.SetActive(false);

        // It starts at the origin with mainBounceScale, which matches where the main cell ends
        // after BounceCell, so the copy can take over in place.
        tweenMainPosition.beginPosition = Vector3.zero;
        tweenMainPosition.SetBeginStateImmediately();
        tweenMainScale.BeginScale = mainBounceScale;
        weaponIcon.scale = Vector3.one;
        if (isTank)
        {
            weaponIcon.scale *= TANK_ICON_COEFFICENT;
        }
        tweenMainScale.SetBeginStateImmediately();
        tweenMainRotation.SetEndStateImmediately();
        tweenMainColor.SetEndStateImmediately();

        // The copy stays inactive until MoveCard switches it on.
        this.gameObject.SetActive(false);
	}

	public void MoveCell(float duration)
	{
		tweenMainPosition.duration = duration;
		tweenMainPosition.beginPosition = mainStartPosition;
		tweenMainPosition.endPosition = Vector3.zero;
		// Unlike the Immediately variants, SetEndState animates over the duration.
		tweenMainPosition.SetEndState();

		tweenMainScale.duration = duration;
		tweenMainScale.useCurve = true;
		tweenMainScale.animationCurve = mainMoveScaleCurve;
		tweenMainScale.BeginScale = mainStartScale;
		tweenMainScale.EndScale = mainMoveScale;
		tweenMainScale.SetEndState();
	}

	public void BounceCell(float duration)
	{
		// Snaps to mainMoveScale before bouncing, so the bounce starts from MoveCell's end scale
		// even if that tween has not finished.
		tweenMainScale.BeginScale = mainMoveScale;
		tweenMainScale.EndScale = mainBounceScale;
		tweenMainScale.SetBeginStateImmediately();
		tweenMainScale.duration = duration;
		// MoveCell switched the curve on; this bounce uses the tween's normal easing instead.
		tweenMainScale.useCurve = false;
		tweenMainScale.SetEndState();
	}

	public void UpdateCounter()
	{
		// Pre-decrement, so a count of 3 displays "x 2" after one call.
		weaponCountText.text = string.Format("x {0}", (--currentCardsCount).ToString());
	}

	public void HidenCounter(float duration)
	{
        tweenCounterScale.duration = duration;
        // Animates the counter scale back to its begin state, the reverse of the end state
        // Initialize snapped it to.
        tweenCounterScale.SetBeginState();
	}

	public void MoveCard(float duration, Vector3 position, bool isTank)
	{
        mainColorControl.ShowImmediately();

        this.gameObject.SetActive(true);

		tweenMainPosition.duration = duration;
		tweenMainPosition.beginPosition = Vector3.zero;
		tweenMainPosition.endPosition = position;
		tweenMainPosition.SetEndState();

		tweenMainScale.duration = duration;
		tweenMainScale.useCurve = false;
        tweenMainScale.method = Method.EaseInOut;
		tweenMainScale.BeginScale = mainBounceScale;
        tweenMainScale.EndScale = cardEndScale;
		tweenMainScale.SetEndState();

        // Tank cards additionally fade out via mainColorControl while they fly.
        if (isTank)
        {
            mainColorControl.Hide();
        }

		// The copy is deactivated after the same duration as its tweens, so it disappears when it
		// reaches the target.
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
           {
			    this.gameObject.SetActive(false);
			}, duration);
	}
}
