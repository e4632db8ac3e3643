/*
 * Animates one weapon icon cell of a grid through its intro, wave, selection and exit. Initialize
 * places the cell at an offset from the central cell with a random tilt and snaps every main tween
 * to its begin state, so the cell waits there until Show plays them forward. Show starts the
 * additive flash after a delay that grows with distance from the centre, so the flashes spread
 * outward from it. Wave, Move, FinalFade and TransformToTank then reuse the same tween components
 * with new targets and durations, so each call depends on the values earlier calls left on them. A
 * later Move starts where the previous one ended.
 */
using System;
using UnityEngine;

public class MatrixWeaponCell : MonoBehaviour
{
	/// <summary>
	/// Bound in degrees for the random starting z tilt: Initialize picks a value between -30 and
	/// 30.
	/// </summary>
	private const float INITIAL_ROTATION = 30.0f;

	/// <summary>
	/// Offsets per index step from the central cell, before Awake doubles them on retina; see the
	/// worked example in Initialize.
	/// </summary>
	private const float INITIAL_POSITION_FIRST_COEFFICIENT = 20.0f;
	private const float INITIAL_POSITION_SECOND_COEFFICIENT = 10.0f;

	/// <summary>
	/// Base delay of the additive flash in Show, also used by Move as the tweenFrame duration.
	/// </summary>
	private const float ADDITIVE_INITIAL_COEFFICIENT = 0.1f;
	/// <summary>
	/// Extra flash delay per index step of distance from the centre (|dx| + |dy|).
	/// </summary>
	private const float ADDITIVE_DELAY_COEFFICIENT = 0.05f;
	
	/// <summary>
	/// Cells whose shift vector is longer than 4 are left out of the wave; the scale and position
	/// effects below are multiplied by 1 - length / 4, so they fade to nothing at that edge.
	/// </summary>
	private const int WAVE_MAX_INDEX = 4;
	private const float WAVE_SCALE_COEFFICIENT = 0.5f;
	private const float WAVE_ROTATION_COEFFICIENT = 45.0f;
	private const float WAVE_POSITION_COEFFICIENT = 60.0f;

	[SerializeField]
	private tk2dBaseSprite iconSprite;
	[SerializeField]
	private tk2dBaseSprite normalSprite;
	[SerializeField]
	private tk2dBaseSprite additiveSprite;
	[SerializeField]
	private tk2dBaseSprite frameSprite;
	[SerializeField]
	private tk2dBaseSprite fadingSprite;
	[SerializeField]
	private Material disableMaterial;
	[SerializeField]
	private Material normalMaterial;
	[SerializeField]
	private Material additiveMaterial;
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
	private TweenScale tweenFlyScale;
	[SerializeField]
	private TweenColor tweenNormal;
	[SerializeField]
	private TweenColor tweenAdditive;
	[SerializeField]
	private TweenPosition tweenWavePosition;
	[SerializeField]
	private TweenScale tweenWaveScale;
	[SerializeField]
	private TweenRotation tweenWaveRotation;
	[SerializeField]
	private TweenTransform tweenSelectTransform;
	[SerializeField]
	private TweenScale tweenSelectScale;
	[SerializeField]
	private TweenColor tweenFrame;
	[SerializeField]
	private TweenColor tweenFading;
	[SerializeField]
	private AnimationCurve randomChooseScaleCurve;
	[SerializeField]
	private AnimationCurve randomChooseFrameCurve;
	[SerializeField]
	private Color disableColor;
	[SerializeField]
	private tk2dTextMesh weaponNameLabel;

	[Header("Scale curves")]
	[SerializeField]
	private AnimationCurve showScaleCurve;
	[SerializeField]
	private AnimationCurve fadeScaleCurve;

	[Header("Transforms curves")]
	[SerializeField]
	private float tweenTransformDurationIn;
	[SerializeField]
	private float tweenTransformDurationOut;
	[SerializeField]
	private AnimationCurve showTransformCurve;
	[SerializeField]
	private AnimationCurve fadeTransformCurve;

	[Header("Final bounce")]
	[SerializeField]
	private TweenScale tweenFinalBounce;

	[Header("Aplha fade curve")]
	[SerializeField]
	private AnimationCurve tweenColorFadeCurve;
	[SerializeField]
	private AnimationCurve tweenPositionFadeCurve;
	[SerializeField]
	private float tweenColorDuration = 0.3f;
	[SerializeField]
	private TweenPosition tweenFinalPosition;
	[SerializeField]
	private float tweenPositionDuration = 0.3f;
	[SerializeField]
	private float finalYPosition = 100.0f;
	[SerializeField]
	private float inTime = 1.0f;
	[SerializeField]
	private float outTime = 1.0f;
	
	private tk2dSprite cachedSprite; 
	private Transform cachedTransform;
	
	private WeaponType currentWeaponType;

	private int currentIndexX;
	private int currentIndexY;
	
	private string currentSpriteName;
	
	/// <summary>
	/// Retina-adjusted copies of the position constants, set in Awake and read by Initialize and
	/// Wave.
	/// </summary>
	private float positionFirstCoefficient;
	private float positionSecondCoefficient;
	
	private Vector3 initialPosition;
	private Vector3 initialRotation;

	/// <summary>
	/// Duration of tweenAdditive captured by Initialize, so Show can restore it after other calls
	/// have changed it.
	/// </summary>
	private float initialAdditive;
	/// <summary>
	/// Per-cell value that Show passes to the additive tween, derived from the distance to the
	/// centre.
	/// </summary>
	private float showDelayAdditive;
	private float wavePositionCoefficient;

	/// <summary>
	/// Stays empty unless Initialize gets a non-empty name; FinalFade treats empty as "look the
	/// name up from CharacterManager".
	/// </summary>
	private string weaponName = string.Empty;

	/// <summary>
	/// The icon's own material, read from its sprite in Initialize and put back when the cell is
	/// available or becomes the wave centre.
	/// </summary>
	private Material defaultMaterial;

	/// <summary>
	/// Written only through the IsAvailable setter; Initialize's parameter of the same name does
	/// not change it.
	/// </summary>
	private bool isAvailable;

	/// <summary>
	/// Resolves the transform on first access and reuses it afterwards.
	/// </summary>
	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}

	public Transform CachedTweenScaleTransform
	{
		get
		{
			return this.tweenWaveScale.transform;
		}
	}
	
	public WeaponType CurrentWeaponType
	{
		get
		{
			return this.currentWeaponType;
		}
	}

	public int CurrentIndexX
	{
		get
		{
			return this.currentIndexX;
		}
	}
	
	public int CurrentIndexY
	{
		get
		{
			return this.currentIndexY;
		}
	}
	
	public string CurrentSpriteName
	{
		get
		{
			return this.currentSpriteName;
		}
	}
	
	public bool IsAvailable
	{
		get
		{
			return this.isAvailable;
		}
		set
		{
			this.isAvailable = value;
		}
	}

	public string WeaponCellName
	{
		get
		{
			return this.weaponName;
		}
	}

	public float TweenSelectTransformDuration
	{
		get
		{
			return this.tweenSelectTransform.duration;
		}
	}

	public TweenTransform TweenSelectTransform
	{
		get
		{
			return this.tweenSelectTransform;
		}
	}

	public TweenColor TweenFading
	{
		get
		{
			return this.tweenFading;
		}
	}

	public TweenColor TweenAdditive
	{
		get
		{
			return this.tweenAdditive;
		}
	}

	/// <summary>
	/// Doubles the layout distances on retina displays. Initialize and Wave read these
	/// coefficients, so Awake has to run before either of them.
	/// </summary>
	private void Awake()
	{
		this.positionFirstCoefficient = (tk2dSystem.IsRetina ? 2.0f : 1.0f) * INITIAL_POSITION_FIRST_COEFFICIENT;
		this.positionSecondCoefficient = (tk2dSystem.IsRetina ? 2.0f : 1.0f) * INITIAL_POSITION_SECOND_COEFFICIENT;
		this.wavePositionCoefficient = (tk2dSystem.IsRetina ? 2.0f : 1.0f) * WAVE_POSITION_COEFFICIENT; 
		// Multiplies the label's current local position, so the doubling happens once because
		// Awake runs once per object.
		this.weaponNameLabel.transform.localPosition *= tk2dSystem.IsRetina ? 2.0f : 1.0f;
	}

	/// <summary>
	/// Records the grid indices and the sprite, picks materials by availability, and computes the
	/// start offset and flash delay from the central indices. It ends with every main tween snapped
	/// to its begin state.
	/// </summary>
	public virtual void Initialize(string spriteName, bool isAvailable, WeaponType weaponType, int indexX, int indexY, int indexCentralX, int indexCentralY, string weaponNameValue = null)
	{
		if (!string.IsNullOrEmpty(weaponNameValue))
		{
			this.weaponName = weaponNameValue;
		}

		this.currentIndexX = indexX;
		this.currentIndexY = indexY;
		this.currentSpriteName = spriteName;

		this.iconSprite.SetSprite(this.currentSpriteName);

		// A None type only logs and keeps the previous currentWeaponType, which on a first call is
		// the enum's default value.
		if (weaponType == WeaponType.None)
		{
			CustomDebug.Log("NONE weapon type", this);
		}
		else
		{
			this.currentWeaponType = weaponType;
		}

		// Copies each sprite's texture into the serialized materials, so the overlay, additive and
		// disabled materials draw the same atlas as their sprites.
		this.defaultMaterial = iconSprite.CurrentSprite.materialInst;
		this.normalMaterial.mainTexture = normalSprite.CurrentSprite.materialInst.mainTexture;
		this.additiveMaterial.mainTexture = additiveSprite.CurrentSprite.materialInst.mainTexture;
		this.disableMaterial.mainTexture = iconSprite.CurrentSprite.materialInst.mainTexture;

		SetSpriteMaterial(normalSprite, this.normalMaterial);
		SetSpriteMaterial(additiveSprite, this.additiveMaterial);

		// An unavailable cell gets the disabled material and a disableColor frame. An available
		// cell keeps its default material and has the normal and frame overlays hidden.
		// SetSpriteColor keeps the frame's alpha in both cases.
		if (!isAvailable)
		{
			SetSpriteMaterial(iconSprite, this.disableMaterial);
			SetSpriteColor(this.frameSprite, this.disableColor);
		}
		else
		{
			SetSpriteMaterial(iconSprite, this.defaultMaterial);
			this.normalSprite.gameObject.SetActive(false);
			this.frameSprite.gameObject.SetActive(false);
			SetSpriteColor(this.frameSprite, Color.white);
		}

		// Example without retina, central (2,2) and cell (0,1): dx = 2, dy = 1, so x = 2 * (1 + 20
		// + 10) = 62 and y = 1 * (1 + 20 + 20) = 41. Each axis spreads further as the other axis's
		// distance grows, and the central cell gets (0, 0).
		int indexDifferenceX = indexCentralX - currentIndexX;
		int indexDifferenceY = indexCentralY - currentIndexY;

		this.initialPosition.x = indexDifferenceX * (1.0f + positionFirstCoefficient + Mathf.Abs(indexDifferenceY * positionSecondCoefficient));
		this.initialPosition.y = indexDifferenceY * (1.0f + positionFirstCoefficient + Mathf.Abs(indexDifferenceX * positionSecondCoefficient));

		this.initialRotation.z = UnityEngine.Random.Range(-INITIAL_ROTATION, INITIAL_ROTATION);

		// For the same cell: 0.1 + 0.05 * (2 + 1) = 0.25; for the central cell: 0.1.
		this.showDelayAdditive = ADDITIVE_INITIAL_COEFFICIENT + ADDITIVE_DELAY_COEFFICIENT * (Mathf.Abs(indexDifferenceX) + Mathf.Abs(indexDifferenceY));

		this.initialAdditive = this.tweenAdditive.duration;

		this.tweenMainPosition.beginPosition = this.initialPosition;
		this.tweenMainRotation.BeginRotation = this.initialRotation;

		// Snapping to the begin state makes the cell appear at its offset and tilt, without
		// animation, before Show plays toward the end state.
		this.tweenMainPosition.SetBeginStateImmediately();
		this.tweenMainRotation.SetBeginStateImmediately();
		this.tweenMainScale.SetBeginStateImmediately();
		this.tweenMainColor.SetBeginStateImmediately();

		this.tweenNormal.SetBeginStateImmediately();
		this.tweenAdditive.SetBeginStateImmediately();

		this.tweenFrame.SetBeginStateImmediately();
	}

	/// <summary>
	/// Plays the main, normal and frame tweens toward their end state with argument 0. The additive
	/// tween gets the per-cell showDelayAdditive instead.
	/// </summary>
	public void Show()
	{
		// Hide shortens this duration to 0.5, so Show sets it back to 1.
		this.tweenMainColor.duration = 1f;

		this.tweenMainPosition.SetEndState(0.0f);
		this.tweenMainRotation.SetEndState(0.0f);
		this.tweenMainScale.SetEndState(0.0f);
		this.tweenMainColor.SetEndState(0.0f);

		this.tweenNormal.SetEndState(0.0f);
		this.tweenFrame.SetEndState(0.0f);

		// Restores the duration captured in Initialize before the flash plays again.
		this.tweenAdditive.duration = this.initialAdditive;
		this.tweenAdditive.SetEndState(this.showDelayAdditive);
	}

	/// <summary>
	/// Plays the overlay and main colour back toward their begin state over 0.5 s and fades the
	/// frame to clear over 0.3 s.
	/// </summary>
	public void Hide()
	{
		this.tweenNormal.duration = .5f;
		this.tweenNormal.SetBeginState();
		this.tweenMainColor.duration = .5f;

		// The fade starts from the frame's current tint, which is disableColor or white.
		this.tweenFrame.beginColor = this.frameSprite.color;
		this.tweenFrame.SetBeginStateImmediately();
		// The clear end colour stays on tweenFrame, so any later call that plays tweenFrame to its
		// end state also fades it out.
		this.tweenFrame.endColor = Color.clear;
		this.tweenFrame.duration = .3f;
		this.tweenFrame.SetEndState();

		this.tweenMainColor.SetBeginState();
	}

	/// <summary>
	/// Does the same as Hide, but without animation and without changing any durations.
	/// </summary>
	public void HideImmediately()
	{
		this.tweenNormal.SetBeginStateImmediately();

		this.tweenFrame.beginColor = this.frameSprite.color;
		this.tweenFrame.endColor = Color.clear;
		this.tweenFrame.SetEndStateImmediately();

		this.tweenMainColor.SetBeginStateImmediately();
	}

	/// <summary>
	/// Jumps every main tween to its end state. The central cell keeps its current main scale.
	/// </summary>
	public void ShowCell(bool isCentral = false)
	{
		this.tweenMainPosition.SetEndStateImmediately();
		this.tweenMainRotation.SetEndStateImmediately();
		if (!isCentral)
		{
			this.tweenMainScale.SetEndStateImmediately();
		}
		this.tweenMainColor.SetEndStateImmediately();

		this.tweenNormal.SetEndStateImmediately();
		this.tweenFrame.SetEndStateImmediately();
	}
	
	/// <summary>
	/// The wave uses the shift from the central cell. Example without retina, shift (3,0): length
	/// 3, factor 1 - 3/4 = 0.25, start scale 1 + 0.5 * 0.25 = 1.125, target offset (1,0) * 60 *
	/// 0.25 = (15,0). A shift longer than 4 only snaps the cell to its shown state.
	/// </summary>
	public void Wave(MatrixWeaponCell centralCell, int shiftIndexX, int shiftIndexY)
	{
		bool isCentralCell = centralCell == this;

		this.ShowCell(isCentralCell);

		this.tweenAdditive.SetBeginStateImmediately();
		this.tweenWaveRotation.SetBeginStateImmediately();

		// The Vector2 converts to a Vector3 with z = 0. Its magnitude is the distance from the
		// centre in index steps.
		Vector3 normalizedWaveVector = new Vector2(shiftIndexX, shiftIndexY);
		if(normalizedWaveVector.magnitude <= WAVE_MAX_INDEX)
		{
			Vector3 waveScale = Vector3.one;
			float waveRotation = 0.0f;
			Vector3 wavePosition = Vector3.zero;

			float waveAdditive = this.tweenAdditive.duration;

			// The centre returns to its normal look and exits before any wave tween is touched, so
			// it neither scales nor moves.
			if (isCentralCell)
			{
				this.SetSpriteMaterial(iconSprite, defaultMaterial);
				this.SetSpriteColor(this.frameSprite, Color.white);
				this.normalSprite.gameObject.SetActive(false);
				this.frameSprite.gameObject.SetActive(false);
				return;
			}
			else
			{
				waveScale *= 1.0f + WAVE_SCALE_COEFFICIENT * (1.0f - normalizedWaveVector.magnitude / WAVE_MAX_INDEX);
				waveRotation = UnityEngine.Random.Range(-WAVE_ROTATION_COEFFICIENT, WAVE_ROTATION_COEFFICIENT) * (1.0f - normalizedWaveVector.magnitude / WAVE_MAX_INDEX);
				wavePosition = normalizedWaveVector.normalized * wavePositionCoefficient * (1.0f - normalizedWaveVector.magnitude / WAVE_MAX_INDEX);
			}

			// Scale starts enlarged and settles back to one; position tweens out to the computed
			// offset.
			this.tweenWaveScale.BeginScale = waveScale;
			this.tweenWaveScale.SetBeginStateImmediately();
			this.tweenWaveScale.EndScale = Vector3.one;
			this.tweenWaveScale.SetEndState();
			
			this.tweenWavePosition.SetBeginStateImmediately();
			this.tweenWavePosition.endPosition = wavePosition;
			this.tweenWavePosition.SetEndState();

			this.tweenAdditive.duration = waveAdditive;
		}
	}

	/// <summary>
	/// Flies the cell to target while its scale grows from zero to the given scale. isShow chooses
	/// between the show and fade curves and durations. The scale tween always gets the same
	/// duration as the transform tween.
	/// </summary>
	public void Move(Transform target, float scale, bool isCurve = false, bool isShow = false)
	{
		this.tweenSelectTransform.useCurve = true;
		if (isShow)
		{
			this.tweenSelectScale.animationCurve = showScaleCurve;
			this.tweenSelectTransform.duration = tweenTransformDurationIn;
			this.tweenSelectTransform.animationCurve = showTransformCurve;
		}
		else
		{
			this.tweenSelectScale.animationCurve = fadeScaleCurve;
			this.tweenSelectTransform.duration = tweenTransformDurationOut;
			this.tweenSelectTransform.animationCurve = fadeTransformCurve;
		}
		
		this.tweenSelectScale.style = Style.Once;
		this.tweenSelectScale.duration = this.tweenSelectTransform.duration;
		this.tweenSelectScale.useCurve = isCurve;
		this.tweenSelectScale.method = Method.Linear;

		this.tweenFrame.SetBeginStateImmediately();
		this.frameSprite.gameObject.SetActive(false);

		// The previous target becomes the new start, so successive Move calls chain from target to
		// target. The first call starts from whatever endTransform was assigned beforehand.
		this.tweenSelectTransform.beginTransform = this.tweenSelectTransform.endTransform;
		this.tweenSelectTransform.endTransform = target;

		this.tweenSelectScale.BeginScale = Vector3.zero;
		this.tweenSelectScale.EndScale = Vector3.one * scale;

		this.tweenSelectTransform.SetBeginStateImmediately();
		this.tweenSelectScale.SetBeginStateImmediately();
		
		this.tweenSelectTransform.SetEndState();
		this.tweenSelectScale.SetEndState();

		this.tweenFrame.duration = ADDITIVE_INITIAL_COEFFICIENT;
		this.tweenFrame.SetBeginState();
	}
	
	/// <summary>
	/// Plays the fly scale. Meanwhile the wave position rises from zero by one screen height over
	/// tweenPositionDuration. When that finishes, the name label is filled in and the fly scale is
	/// reset.
	/// </summary>
	public void FinalFade()
	{
		this.tweenFlyScale.SetBeginStateImmediately();
		this.tweenFlyScale.SetEndState();

		this.tweenWavePosition.beginPosition = Vector3.zero;
		this.tweenWavePosition.SetBeginStateImmediately();
		this.tweenWavePosition.useCurve = true;
		this.tweenWavePosition.animationCurve = this.tweenPositionFadeCurve;
		this.tweenWavePosition.endPosition = this.tweenWavePosition.beginPosition + Vector3.up * ScreenDimensions.Height;
		this.tweenWavePosition.duration = this.tweenPositionDuration;
		this.tweenWavePosition.SetEndState();
		this.tweenWavePosition.SetOnFinishedDelegate((tp) => 
		{
			if (this.weaponName == string.Empty)
			{
				// Looked up only on first use and then cached in weaponName for later calls.
				this.weaponName = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(this.currentWeaponType).WeaponName;
			}
			this.weaponNameLabel.text = this.weaponName;

			this.tweenFlyScale.ResetTween();
		});
	}

	/// <summary>
	/// Plays tweenFading from its begin to its end state over a fixed 0.3 s.
	/// </summary>
	public void PlayFading()
	{
		this.tweenFading.duration = 0.3f;

		this.tweenFading.SetBeginStateImmediately();
		this.tweenFading.SetEndState();
	}

	public void PlayFinalBounce()
	{
		this.tweenFinalBounce.SetBeginStateImmediately();
		this.tweenFinalBounce.SetEndState();
	}

	/// <summary>
	/// Runs in two phases. First the cell moves from startTransform to the tank's weapon stop point
	/// in 0.3 s, while its scale plays back from its end state to 1.2 in 0.25 s. When that scale
	/// finishes, the cell moves to the aim circle and shrinks to zero in 0.2 s.
	/// </summary>
	public void TransformToTank(Tank tank, Transform startTransform)
	{
		// Pushes the cell 100 units forward along z; the offset adds up on each call.
		this.transform.localPosition += Vector3.forward * 100.0f;

		this.tweenSelectTransform.useCurve = false;
		this.tweenSelectScale.useCurve = false;

		this.tweenSelectTransform.duration = 0.3f;
		this.tweenSelectTransform.beginTransform = startTransform;
		this.tweenSelectTransform.endTransform = tank.AimCircle.WeaponStopTransform;

		this.tweenSelectTransform.SetBeginStateImmediately();
		this.tweenSelectTransform.SetEndState();

		this.tweenSelectScale.duration = 0.25f;
		this.tweenSelectScale.BeginScale = Vector3.one * 1.2f;
		this.tweenSelectScale.SetEndStateImmediately();
		this.tweenSelectScale.SetBeginState();
		this.tweenSelectScale.SetOnFinishedDelegate((ts) =>
		{
			this.tweenSelectTransform.duration = 0.2f;
			// Phase two starts from wherever the tween's own transform is at this moment, not from
			// the weapon stop point.
			this.tweenSelectTransform.beginTransform = tweenSelectTransform.transform;
			this.tweenSelectTransform.endTransform = tank.AimCircle.transform;

			this.tweenSelectScale.duration = 0.2f;
			this.tweenSelectScale.BeginScale = Vector3.zero;
			// Snapping the scale to its end, the current scale, and then playing back to its begin
			// state shrinks the cell from its current size to zero.
			this.tweenSelectScale.EndScale = tweenSelectScale.transform.localScale;

			this.tweenSelectTransform.SetBeginStateImmediately();
			this.tweenSelectTransform.SetEndState();

			this.tweenSelectScale.SetEndStateImmediately();
			this.tweenSelectScale.SetBeginState();

			// Half of the 0.2 s shrink (0.1 s) passes before the tank bounces, the sound plays and
			// the device vibrates.
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
			{
				tank.BounceTank();
				SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("WEAPON_FLY_IN_TANK");
				SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactMedium);
			}, this.tweenSelectScale.duration / 2);
		});
	}

	private void SetSpriteMaterial(tk2dBaseSprite sprite, Material newMaterial)
	{
		sprite.CachedRenderer.material = newMaterial;
	}

	/// <summary>
	/// Keeps the sprite's current alpha, so a colour change does not undo a running fade.
	/// </summary>
	private void SetSpriteColor(tk2dBaseSprite sprite, Color newColor)
	{
		newColor.a = sprite.color.a;
		sprite.color = newColor;
	}
}
