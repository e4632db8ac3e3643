/*
 * Turns screen touches during a tank battle into aiming, tank movement and camera swipe or zoom,
 * and drives the HUD around them: the weapon bar and its slots, the timer, turn sprites, fire and
 * move buttons and, in multiplayer, emoji panels. BackgroundButton_OnDown sorts each press into a
 * touchType. CustomUpdate, called from outside every frame, then routes to OnDrag, MoveControl,
 * OnTouch or CheckTouchWhenTankMove, and BackgroundButton_OnUp ends the gesture and stops pending
 * coroutines. Level state changes set isControlsDisable and schedule move button hints, while
 * CustomUpdate maps level and tank state to a HudElementsState whose setter reapplies visibility
 * only on change. isVerticalOrientationNow picks between paired portrait and landscape fields
 * through private properties, so it must be updated before those properties are read, and every
 * event handler added in OnEnable is removed in OnDisable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

/// <summary>
/// Screen component for the battle HUD; most serialized fields come in portrait and landscape pairs
/// that the private properties below choose between.
/// </summary>
public class GameScreenNewControls : GUIScreen, IGameScreen
{
	[Header("Menu button")]
	[SerializeField]
	tk2dUIItem[] menuButtons;
	
	/// <summary>
	/// Raised by MenuButton_OnClick after the game state has been switched to Menu, and only when
	/// it has subscribers.
	/// </summary>
	public static event Action OnMenuButtonPressed;

	/// <summary>
	/// Full-screen press areas whose OnDown and OnUp open and close every gesture that CustomUpdate
	/// processes.
	/// </summary>
	[SerializeField]
	tk2dUIItem[] backgroundButtons;

	/// <summary>
	/// Open the weapons bar through WeaponSelectButton_OnClick; Start multiplies their scale by the
	/// retina multiplier.
	/// </summary>
	[SerializeField]
	tk2dUIItem[] weaponSelectButtons;

	/// <summary>
	/// Children of this object are destroyed when the game goes from Game to Menu.
	/// </summary>
	[SerializeField]
	GameObject parentForTankUI;

	[Header("Firebutton")]
	[SerializeField]
	tk2dUIItem[] fireButtons;

	/// <summary>
	/// Size of the screen rectangle centred on the player tank where a press starts aiming instead
	/// of tank control; Start scales it by multiplier / GuiScale, e.g. 350 on a retina device with
	/// GuiScale 1 becomes 700.
	/// </summary>
	[Header("Control Weapon Settings")]
	[SerializeField]
	float heightTargetArea = 350f;

	[SerializeField]
	float widthTargetArea = 350f;

	/// <summary>
	/// Seconds SetDragCoroutine waits before applying a drag sample to the aim.
	/// </summary>
	[SerializeField]
	float lagControlTime;

	/// <summary>
	/// Seconds SetMoveControlCourutine waits before measuring how far a TankControl touch has
	/// travelled.
	/// </summary>
	[Header("Control Tank Movement Settings")]
	[SerializeField]
	float lagSwipeTime = 0.1f;

	/// <summary>
	/// Drag distance that separates tank movement (shorter) from camera swipe (this or longer);
	/// scaled in Start like the target area.
	/// </summary>
	[SerializeField]
	float distanceForSwipe = 200f;

	/// <summary>
	/// Left and right move button tweens per orientation; EnableTankMoveButtons runs them with zero
	/// duration so they switch instantly.
	/// </summary>
	[SerializeField]
	TweenColor tankMoveLeftButtonTween;

	[SerializeField]
	TweenColor tankMoveLeftButtonTweenPortrait;

	[SerializeField]
	TweenColor tankMoveRightButtonTween;

	[SerializeField]
	TweenColor tankMoveRightButtonTweenPortrait;

	/// <summary>
	/// Move button tweens that EnableTankMoveButtonsTween plays over a duration, again split by
	/// orientation.
	/// </summary>
	[SerializeField]
	TweenColor[] tankMoveBottonsTweens;

	[SerializeField]
	TweenColor[] tankMoveButtonsTweenPortrait;

	[SerializeField]
	GUILayoutCell controlWeaponStickCell;

	public GUILayoutCell ControlWeaponStickCell
	{
		get { return controlWeaponStickCell; }
	}

	[SerializeField]
	GUILayoutCell controlTankStickCell;

	public GUILayoutCell ControlTankStickCell
	{
		get { return controlTankStickCell; }
	}

	/// <summary>
	/// SetTimerActive and SetTimerFillAmount update every timer entry in these arrays the same way.
	/// </summary>
	[Header("Timer")]
	[SerializeField]
	GUILayouter[] timerLayouters;

	[SerializeField]
	tk2dProgressBar[] timerProgressBars;

	[SerializeField]
	tk2dTextMesh[] timerCounters;

	/// <summary>
	/// Slides the landscape timer aside together with the weapons bar; its positions are set in
	/// InitializeWeaponSlots.
	/// </summary>
	[SerializeField]
	TweenPosition timerTweenPositionHorizontal;

	[Header("Weapons")]
	[SerializeField]
	tk2dSprite weaponiconSpriteHorizontal;

	[SerializeField]
	tk2dSprite weaponiconSpriteVertical;

	[SerializeField]
	GUILayoutCell weaponChooseCell;

	public GUILayoutCell WeaponChooseCell
	{
		get { return weaponChooseCell; }
	}

	[Header("Emoji")]
	[SerializeField]
	tk2dUIItem emojiButton;

	[SerializeField]
	tk2dUIItem[] emojiButtons;

	[SerializeField]
	GUILayouter[] emojiLayouters;

	[SerializeField]
	TweenPosition[] emojiScrollTweens;

	[SerializeField]
	tk2dUIItem[] angerEmojiButtons;

	/// <summary>
	/// The four emoji sprite groups get entries 0 to 3 of one character's EmojiButtonsSprites, in
	/// this field order.
	/// </summary>
	[SerializeField]
	tk2dSprite[] angerEmojiSprites;

	[SerializeField]
	tk2dUIItem[] fearEmojiButtons;

	[SerializeField]
	tk2dSprite[] fearEmojiSprites;

	[SerializeField]
	tk2dUIItem[] jearEmojiButtons;

	[SerializeField]
	tk2dSprite[] jearEmojiSprites;

	[SerializeField]
	tk2dUIItem[] joyEmojiButtons;

	[SerializeField]
	tk2dSprite[] joyEmojiSprites;

	public static event Action<EmojiAnimationType, string> OnEmojiButtonPressed;

	[Header("Emoji showing")]
	[SerializeField]
	EmojiPositionInfo[] emojiPositionInfoLeft;

	[SerializeField]
	EmojiPositionInfo[] emojiPositionInfoRight;

	int leftEmojiCount;

	int rightEmojiCount;

	/// <summary>
	/// 2 on retina screens and 1 otherwise, set in Start and used to scale input areas and buttons.
	/// </summary>
	float multiplier;

	[Header("HidingHudElements")]
	[SerializeField]
	GUILayoutCell[] weaponSelectCellVertical;

	/// <summary>
	/// The landscape and portrait arrays are paired index by index in SetVisibleElementsOnReorient.
	/// </summary>
	GUILayoutCell[] WeaponSelectCell
	{
		get { return isVerticalOrientationNow ? weaponSelectCellVertical : weaponSelectCellHorizontal; }
	}

	[SerializeField]
	GUILayoutCell[] weaponSelectCellHorizontal;

	[Header("New weapons")]
	[SerializeField]
	WeaponSlot weaponSlotPrefab;

	/// <summary>
	/// Shown once the weapons bar finishes opening and hidden once it finishes closing; a click
	/// closes the bar.
	/// </summary>
	[SerializeField]
	tk2dUIItem[] weaponsBarBackButtons;

	[SerializeField]
	TweenPosition weaponsBarTweenVertical;

	[SerializeField]
	TweenPosition weaponBarTweenFromRight;

	[SerializeField]
	TweenColor weaponsBarFadeTweenVertical;

	/// <summary>
	/// One WeaponSlot is instantiated per cell on the first InitializeWeaponSlots call.
	/// </summary>
	[SerializeField]
	List<GUILayoutCell> weaponSlotCellsVertical;

	[SerializeField]
	GUILayouter weaponSlotLayouterVertical;

	TweenPosition WeaponsBarTween
	{
		get { return isVerticalOrientationNow ? weaponsBarTweenVertical : weaponBarTweenFromRight; }
	}

	TweenColor WeaponsBarFadeTween
	{
		get { return isVerticalOrientationNow ? weaponsBarFadeTweenVertical : weaponsBarFadeTweenHorizontal; }
	}

	int WeaponsInRowCount
	{
		get { return isVerticalOrientationNow ? weaponsInRowCountVertical : weaponsInRowCountHorizontal; }
	}

	float RowAdditionalDelay
	{
		get { return isVerticalOrientationNow ? rowAdditionalDelayVertical : rowAdditionalDelayHorizontal; }
	}

	/// <summary>
	/// Indexed with numberOfRows - 1 in InitializeWeaponSlots, so the table needs an entry for
	/// every row count that can occur.
	/// </summary>
	float[] EndPositionTweenByRowsCount
	{
		get { return isVerticalOrientationNow ? endPositionTweenByRowsCountVertical : endPositionTweenByRowsCountHorizontal; }
	}

	[SerializeField]
	float[] endPositionTweenByRowsCountVertical;

	[SerializeField]
	int weaponsInRowCountVertical = 4;

	[SerializeField]
	float rowAdditionalDelayVertical = 0.2f;

	[SerializeField]
	TweenColor weaponsBarFadeTweenHorizontal;

	/// <summary>
	/// Its count caps how many weapons InitializeWeaponSlots keeps and how many slots it toggles on
	/// later calls, in both orientations.
	/// </summary>
	[SerializeField]
	List<GUILayoutCell> weaponSlotCellsHorizontal;

	[SerializeField]
	GUILayouter weaponSlotLayouterHorizontal;

	[SerializeField]
	float[] endPositionTweenByRowsCountHorizontal;

	[SerializeField]
	int weaponsInRowCountHorizontal = 4;

	[SerializeField]
	float rowAdditionalDelayHorizontal = 0.2f;

	[Header("WeaponSlot from right")]
	[SerializeField]
	List<GUILayoutCell> weaponSlotCellsFromRight;

	/// <summary>
	/// Its SizeValue is how far the landscape bar and timer slide left.
	/// </summary>
	[SerializeField]
	GUILayoutCell weaponContainerCell;

	/// <summary>
	/// Filled once in InitializeWeaponSlots with one slot per portrait cell and reused afterwards.
	/// </summary>
	List<WeaponSlot> weaponSlotsVertical = new List<WeaponSlot>();

	/// <summary>
	/// Holds the slots built for weaponSlotCellsFromRight; despite the name, WeaponSlots returns
	/// this list in landscape.
	/// </summary>
	List<WeaponSlot> weaponSlotsFromRightVertical = new List<WeaponSlot>();


	[Header("Player turn")]
	[SerializeField]
	tk2dSprite yourTurnSprite;

	[SerializeField]
	tk2dSprite enemyTurnSprite;

	[Header("Hud Effect")]
	[SerializeField]
	HudEffect hudEffect;

	[Header("DamageInfo")]
	[SerializeField]
	SharingDamageInfo sharingDamageInfo;

	public SharingDamageInfo SharingDamageInfo
	{
		get { return sharingDamageInfo; }
	}

	/// <summary>
	/// Largest aim vector length; replaced in Start by half the scaled target width, e.g. 700 gives
	/// 350.
	/// </summary>
	float maxStretch = 80f;

	TweenColor[] TankMoveButtonsTweenColor
	{
		get { return isVerticalOrientationNow ? tankMoveButtonsTweenPortrait : tankMoveBottonsTweens; }
	}

	TweenColor TankMoveLeftButtonTween
	{
		get { return isVerticalOrientationNow ? tankMoveLeftButtonTweenPortrait : tankMoveLeftButtonTween; }
	}

	TweenColor TankMoveRightButtonTween
	{
		get { return isVerticalOrientationNow ? tankMoveRightButtonTweenPortrait : tankMoveRightButtonTween; }
	}


	[Header("Tank navigation arrow")]
	[SerializeField]
	TankNavigationArrow tankNavigationArrowPrefab;
	/// <summary>
	/// Every Prepare state adds one arrow per tank to this list.
	/// </summary>
	List<TankNavigationArrow> tankNavigationArrows = new List<TankNavigationArrow>();


	CameraController cameraController;

	/// <summary>
	/// Looked up lazily from GameManager on first use; CustomUpdate reads visibility through the
	/// CameraController singleton instead.
	/// </summary>
	public CameraController CameraController
	{
		get
		{
			if (cameraController == null)
			{
				//Запись ссылки не происходит в старте
				cameraController = SingletonMonoBehaviour<GameManager>.Instance.GameCameraController;
			}
			return cameraController;
		}
	}

	public GameObject ParentForTankUI
	{
		get { return parentForTankUI; }
	}

	public GUILayoutCell DamageLayoutCell { get; set; }

	/// <summary>
	/// Aim results last sent to Level.OnDragWeapon: a ratio from 0 to 1 and an angle in degrees.
	/// </summary>
	float dragRatio;

	float angle;

	float currentStretch;

	/// <summary>
	/// Aim circle vector read at the start of each drag frame.
	/// </summary>
	Vector3 lastStretchVector;

	/// <summary>
	/// Current aim offset, capped at maxStretch; Fire stores it into the aim circle and then zeroes
	/// it.
	/// </summary>
	Vector3 stretchVector;

	/// <summary>
	/// Screen position where the gesture began; UpdateCameraSwipe may change it through ref, and
	/// CheckTouchWhenTankMove overwrites it with the first touch.
	/// </summary>
	Vector3 beginPosition;

	Vector3 beginCameraPosition;

	bool isMultiplayer;

	/// <summary>
	/// Press time, stored together with the camera position at the press and passed to
	/// UpdateCameraSwipe.
	/// </summary>
	DateTime beginTime;

	/// <summary>
	/// Gesture class set by BackgroundButton_OnDown, promoted to Swipe or Zoom by OnTouch and
	/// MoveControl, and reset to None on release and by DeactiveHudOnFire.
	/// </summary>
	TouchType touchType;
	LevelManager levelManager;
	Level level;

	/// <summary>
	/// Set in Prepare and by DeactiveHudOnFire, cleared only when a targeting state begins; while
	/// set it blocks aiming and move control.
	/// </summary>
	bool isControlsDisable;

	bool isVerticalOrientationNow;

	/// <summary>
	/// While true, CustomUpdate skips gesture handling and runs CheckTouchWhenTankMove until every
	/// touch has ended.
	/// </summary>
	private bool IsPlayerTankMove { get; set; }

	HudElementsState currentHudElementsState;
	/// <summary>
	/// The setter only calls SetCurrentHudElementsState when the value differs, so calling it every
	/// frame is cheap; the orientation handler calls SetCurrentHudElementsState directly to reapply
	/// an unchanged state.
	/// </summary>
	private HudElementsState CurrentHudElementsState
	{
		get
		{
			return currentHudElementsState;
		}
		set
		{
			if (currentHudElementsState != value)
			{
				SetCurrentHudElementsState(value);
				currentHudElementsState = value;
			}
		}
	}

	/// <summary>
	/// Write-only switch for the weapons bar; nothing happens unless the value changes, and the
	/// tweens it picks follow the current orientation.
	/// </summary>
	public bool IsNeedShowWeaponsBar
	{
		set
		{
			if (isNeedShowWeaponsBar != value)
			{
				isNeedShowWeaponsBar = value;

				WeaponsBarTween.IsReversed = !value;
				WeaponsBarFadeTween.IsReversed = !value;
				if(isVerticalOrientationNow == false)
					timerTweenPositionHorizontal.IsReversed = !value;

				// The finished callback is replaced on each change and captures value, so back
				// buttons appear only after the bar has opened and vanish after it closes.
				WeaponsBarTween.SetOnFinishedDelegate((tween) =>
				{
					foreach (var weaponBarBackButton in weaponsBarBackButtons)
						weaponBarBackButton.gameObject.SetActive(value);
				});
				// Opening rebuilds the slots from the current tank's weapons;
				// InitializeWeaponSlots trims that list in place to the slot count.
				if(value)
					InitializeWeaponSlots(Level.CurrentTank.AvailableWeapons);

				WeaponsBarTween.enabled = true;
				if(isVerticalOrientationNow == false)
					timerTweenPositionHorizontal.enabled = true;
				WeaponsBarFadeTween.enabled = true;
			}
		}
	}

	bool isNeedShowWeaponsBar;

	public bool IsPlayerTankVisible { get; set; }

	public GUILayoutCell FireButtonCell { get; set; }

	public Transform ControlWeaponStickTransform { get; set; }

	public Transform ControlTankStickTransform { get; set; }

	public Transform FireButtonTransform { get; set; }

	public Transform SelectButtonTransform { get; set; }

	public Transform WeaponChooseTransform { get; set; }

	public Transform FuelTransform { get; set; }

	public SkeletonAnimation ControlTankTutorialAnimation { get; set; }

	public SkeletonAnimation ControlWeaponTutorialAnimation { get; set; }

	public SkeletonAnimation WeaponChooseTutorialAnimation { get; set; }

	/// <summary>
	/// isMultiplayer is fixed here, so OnEnable and OnDisable subscribe and unsubscribe the same
	/// emoji handlers.
	/// </summary>
	void Awake()
	{
		levelManager = SingletonMonoBehaviour<LevelManager>.Instance;
		isMultiplayer = levelManager.CurrentLevelType == LevelType.Multiplayer;
	}

	/// <summary>
	/// Cached on first access; later changes to LevelManager.Level are not picked up through this
	/// property.
	/// </summary>
	Level Level
	{
		get
		{
			if (level == null)
			{
				level = SingletonMonoBehaviour<LevelManager>.Instance.Level;
			}
			return level;
		}
	}

	bool isInitialized;
	/// <summary>
	/// inverseControl is forced true in Start, making controlMultiplier -1 so the aim vector points
	/// opposite to the finger's movement.
	/// </summary>
	bool inverseControl;
	float controlMultiplier;

	void Start()
	{
		inverseControl = true;
		controlMultiplier = inverseControl ? -1f : 1;

		EnableTankMoveButtons(false, false);

		isVerticalOrientationNow = GUIOrientationManager.CurrentRotationType == GUILayouterRotationType.Portrait;

		// These scalings run once; heightTargetArea, widthTargetArea and distanceForSwipe keep the
		// scaled values for the rest of the object's life.
		multiplier = tk2dSystem.IsRetina ? 2 : 1;
		heightTargetArea *= multiplier / GUIManager.GuiScale;
		widthTargetArea *= multiplier / GUIManager.GuiScale;
		distanceForSwipe *= multiplier / GUIManager.GuiScale;
		maxStretch = widthTargetArea / 2f;

		//to prev state
		WeaponsBarTween.SetBeginStateImmediately();
		WeaponsBarFadeTween.SetBeginStateImmediately();

		// Hides the weapon select cells and enlarges both turn sprites, provided the state
		// actually changes.
		CurrentHudElementsState = HudElementsState.Prepare;

		foreach (var weaponsBarBackButton in weaponsBarBackButtons)
			weaponsBarBackButton.gameObject.SetActive(false);

		// Zero entries are skipped and each remaining type gets one shot and is not rare; e.g. {3,
		// 0, 5} yields two entries, types 3 and 5.
		int[] weaponTypes = SingletonMonoBehaviour<DebugManager>.Instance.IsEnableDebugWeaponTypes ? SingletonMonoBehaviour<DebugManager>.Instance.DebugWeaponTypes : levelManager.WeaponTypes;
		List<WeaponBarInfo> weaponTypeTempList = new List<WeaponBarInfo>();
		for (int i = 0; i < weaponTypes.Length; i++)
		{
			if (weaponTypes[i] != 0)
			{
				WeaponBarInfo tempInfo = new WeaponBarInfo();
				tempInfo.type = (WeaponType)weaponTypes[i];
				tempInfo.availableShootsCount = 1;
				tempInfo.isRare = false;
				weaponTypeTempList.Add(tempInfo);
			}
		}
		// This is the first call, so slot objects are created here; the list needs at least one
		// entry because spare slots copy the last one.
		InitializeWeaponSlots(weaponTypeTempList);


		// some dirty hack
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			// Half a second later the slots are rebuilt from the tank's real weapons and the bar
			// is opened and at once closed; both setter bodies run, so the tweens end up enabled
			// toward the hidden state and the back buttons' callback hides them.
			if (levelManager != null && levelManager.Level != null && levelManager.Level.CurrentTank != null)
			{
				InitializeWeaponSlots(Level.CurrentTank.AvailableWeapons);
				IsNeedShowWeaponsBar = true;
				IsNeedShowWeaponsBar = false;
			}
		}, 0.5f);

		// Emoji panels exist only in multiplayer; their scroll tweens start snapped to the end
		// state, the same state a background press returns them to.
		if (isMultiplayer)
		{
			SetEmojiButtonsSprites();

			foreach (TweenPosition emojiScrollTween in emojiScrollTweens)
			{
				emojiScrollTween.SetEndStateImmediately();
			}
		}

		// Doubles the button scale on retina; this runs once per Start.
		foreach (var button in weaponSelectButtons)
		{
			button.gameObject.transform.localScale *= multiplier;
		}
	}

	/// <summary>
	/// Every subscription here is undone in OnDisable; the timer starts hidden and emoji layouters
	/// are active only in multiplayer.
	/// </summary>
	void OnEnable()
	{
		GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;

		foreach (var backgroundButton in backgroundButtons)
		{
			backgroundButton.OnDown += BackgroundButton_OnDown;
			backgroundButton.OnUp += BackgroundButton_OnUp;
		}

		foreach (var menuButton in menuButtons)
		{
			menuButton.OnClick += MenuButton_OnClick;
		}

		foreach (var fireButton in fireButtons)
		{
			fireButton.OnUp += FireButton_OnUp;
		}

		foreach (var button in weaponSelectButtons)
		{
			button.OnClick += WeaponSelectButton_OnClick;
		}

		Level.OnLevelStateChanged += Level_OnLevelStateChanged;
		TankNavigationArrow.OnTankNavigationArrowPressed += TankNavigationArrow_OnTankNavigationArrowPressed;

		if (isMultiplayer)
		{
			foreach (var emojiButton in emojiButtons)
			{
				emojiButton.OnClick += EmojiButton_OnClick;
			}

			foreach (var emojiButton in angerEmojiButtons)
			{
				emojiButton.OnClick += AngerEmojiButton_OnClick;
			}

			foreach (var emojiButton in fearEmojiButtons)
			{
				emojiButton.OnClick += FearEmojiButton_OnClick;
			}

			foreach (var emojiButton in jearEmojiButtons)
			{
				emojiButton.OnClick += JearEmojiButton_OnClick;
			}

			foreach (var emojiButton in joyEmojiButtons)
			{
				emojiButton.OnClick += JoyEmojiButton_OnClick;
			}
		}

		SetTimerActive(false);
		SetEmojiButtonActive(isMultiplayer);
		GUIOrientationManager.OnDeviceOrientationChanged += GUIOrientationManager_OnDeviceOrientationChanged;

		foreach (var weaponsbackButton in weaponsBarBackButtons)
			weaponsbackButton.OnClick += WeaponsBarBackButton_OnClick;

		WeaponSlot.OnWeaponSlotClick += WeaponSlot_OnWeaponSlotClick;

	}

	void OnDisable()
	{
		GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;

		foreach (var backgroundButton in backgroundButtons)
		{
			backgroundButton.OnDown -= BackgroundButton_OnDown;
			backgroundButton.OnUp -= BackgroundButton_OnUp;
		}

		foreach (var menuButton in menuButtons)
		{
			menuButton.OnClick -= MenuButton_OnClick;
		}

		foreach (var fireButton in fireButtons)
		{
			fireButton.OnUp -= FireButton_OnUp;
		}

		foreach (var button in weaponSelectButtons)
		{
			button.OnClick -= WeaponSelectButton_OnClick;
		}

		Level.OnLevelStateChanged -= Level_OnLevelStateChanged;

		if (isMultiplayer)
		{
			foreach (var emojiButton in emojiButtons)
			{
				emojiButton.OnClick -= EmojiButton_OnClick;
			}

			foreach (var emojiButton in angerEmojiButtons)
			{
				emojiButton.OnClick -= AngerEmojiButton_OnClick;
			}

			foreach (var emojiButton in fearEmojiButtons)
			{
				emojiButton.OnClick -= FearEmojiButton_OnClick;
			}

			foreach (var emojiButton in jearEmojiButtons)
			{
				emojiButton.OnClick -= JearEmojiButton_OnClick;
			}

			foreach (var emojiButton in joyEmojiButtons)
			{
				emojiButton.OnClick -= JoyEmojiButton_OnClick;
			}
		}

		GUIOrientationManager.OnDeviceOrientationChanged -= GUIOrientationManager_OnDeviceOrientationChanged;
		TankNavigationArrow.OnTankNavigationArrowPressed -= TankNavigationArrow_OnTankNavigationArrowPressed;

		foreach (var weaponsbackButton in weaponsBarBackButtons)
			weaponsbackButton.OnClick -= WeaponsBarBackButton_OnClick;
		WeaponSlot.OnWeaponSlotClick -= WeaponSlot_OnWeaponSlotClick;

	}

	/// <summary>
	/// Per-frame entry point called from outside; because of the branch order, a TankControl touch
	/// whose tank is frozen or whose controls are disabled falls through to OnTouch and can become
	/// a swipe.
	/// </summary>
	public void CustomUpdate()
	{
		if (IsPlayerTankMove == false)
		{
			if (touchType == TouchType.Target)
			{
				OnDrag();
			}
			else if (touchType == TouchType.TankControl && !levelManager.Level.PlayerTank.IsFrozenCantMove
				&& !isControlsDisable && !IsPlayerTankMove)
			{
				MoveControl();
			}
			else if (touchType != TouchType.None)
			{
				OnTouch();
			}

		}
		else
		{
			CheckTouchWhenTankMove();
		}

		// Player tank visibility decides between the visible and invisible targeting states and
		// gates the move button hints.
		IsPlayerTankVisible = SingletonMonoBehaviour<CameraController>.Instance.IsVisibleObject(Level.PlayerTank.CachedTransform.position);
		CheckCurrentHudElementsState(IsPlayerTankVisible);
	}

	#region TOUCH

	/// <summary>
	/// Runs each frame in tank move mode: it highlights move buttons on the halves that hold
	/// touches, steers by the side of the first touch, and ends the mode when all touches are done.
	/// </summary>
	private void CheckTouchWhenTankMove()
	{
		//подготовка к кнопкам TankMove
		if (Input.touches.Length >= 1)
		{

			beginPosition = Input.touches[0].position;
			bool isAnyTouchFoundLeft = IsAnyTouchesFind(true);
			bool isAnyTouchFoundRight = IsAnyTouchesFind(false);
			EnableTankMoveButtons(isAnyTouchFoundLeft, isAnyTouchFoundRight);
		}



		// Two fingers on opposite halves stop the tank, matching the zoom gesture.
		if (Input.touches.Length == 2)//zoom case
		{
			bool isZoomCondition = (Input.touches[0].position.x < ScreenDimensions.Width / 2f &&
								   Input.touches[1].position.x > ScreenDimensions.Width / 2f) ||
								   (Input.touches[0].position.x > ScreenDimensions.Width / 2f &&
									Input.touches[1].position.x < ScreenDimensions.Width / 2f);
			if (isZoomCondition)
			{
				Level.CurrentTank.MovingState = MovingState.None;
			}

		}
		else
		{
			// Example: a first touch at x = 100 on a 1080-wide screen is below 540, so the tank
			// moves left; with no touches the last beginPosition is reused.
			MovingState moveState = beginPosition.x < ScreenDimensions.Width / 2f ? MovingState.MoveLeft : MovingState.MoveRight;
			Tank currentTank = levelManager.Level.CurrentTank;

			bool isCurrentTankFirstTeamTarget = levelManager.Level.FirstTeamTanks.Contains(currentTank);
			LevelState tankTargetState = isCurrentTankFirstTeamTarget ? LevelState.FirstTeamTargeting : LevelState.SecondTeamTargeting;

			if (currentTank != null && !currentTank.IsAI)
			{
				if (moveState == MovingState.MoveLeft || moveState == MovingState.MoveRight)
				{

					// Steering only applies in single player, for a human current tank, during its
					// own team's targeting state.
					if (levelManager.Level.CurrentLevelState == tankTargetState && isMultiplayer == false)
					{
						currentTank.MovingState = moveState;
					}
				}
			}
		}

		// With zero touches this is also true, so lifting the last finger stops the tank and
		// clears move mode.
		if (IsAllTouchesFinished())
		{
			levelManager.Level.CurrentTank.ForceStop();
			IsPlayerTankMove = false;
			EnableTankMoveButtons(false, false);
		}

	}

	/// <summary>
	/// Called after isVerticalOrientationNow changes: WeaponSelectCell already points to the new
	/// set, which inherits each old cell's scale by index before the old cells are hidden.
	/// </summary>
	void SetVisibleElementsOnReorient()
	{
		GUILayoutCell[] oldCells = isVerticalOrientationNow ? weaponSelectCellHorizontal : weaponSelectCellVertical;
		for (int i = 0; i < oldCells.Length; i++)
		{
			WeaponSelectCell[i].transform.localScale = oldCells[i].transform.localScale;
		}
		for (int i = 0; i < oldCells.Length; i++)
		{
			oldCells[i].transform.localScale = Vector3.zero;
		}
	}

	/// <summary>
	/// Left means x below half the width and right means above it, so a touch exactly at the centre
	/// counts for neither side.
	/// </summary>
	bool IsAnyTouchesFind(bool isFromLeft)
	{
		bool isFound = false;
		if (isFromLeft)
		{
			for (int i = 0; i < Input.touches.Length; i++)
			{
				if (Input.touches[i].position.x < ScreenDimensions.Width / 2f)
				{
					isFound = true;
					break;
				}
			}

		}
		else
		{
			for (int i = 0; i < Input.touches.Length; i++)
			{
				if (Input.touches[i].position.x > ScreenDimensions.Width / 2f)
				{
					isFound = true;
					break;
				}
			}
		}
		return isFound;
	}

	/// <summary>
	/// Returns true when no touch is active, including when there are no touches at all.
	/// </summary>
	bool IsAllTouchesFinished()
	{
		bool isAllTouchesFinished = true;
		foreach (var touch in Input.touches)
		{
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
			{
				isAllTouchesFinished = false;
				break;
			}
		}

		return isAllTouchesFinished;
	}

	/// <summary>
	/// Creates one arrow per tank in the level, parented to this screen and bound to its tank.
	/// </summary>
	void CreateTankNavigationButtons()
	{
		foreach (var tank in Level.Tanks)
		{
			var createdTankNavigotionArrow = Instantiate(tankNavigationArrowPrefab, CachedTransform);
			createdTankNavigotionArrow.ParentTank = tank;
			tankNavigationArrows.Add(createdTankNavigotionArrow);
		}
	}

	/// <summary>
	/// First snaps the single left and right tweens to shown, then plays the orientation's button
	/// tween array forward to show or reversed to hide over duration seconds.
	/// </summary>
	void EnableTankMoveButtonsTween(bool isActive, float duration = 0.3f)
	{
		EnableTankMoveButtons(true, true);
		foreach (TweenColor tankColor in TankMoveButtonsTweenColor)
		{
			tankColor.duration = duration;
			tankColor.IsReversed = !isActive;
			tankColor.enabled = true;
		}
	}

	/// <summary>
	/// Maps level state and player tank state to a HudElementsState; states without a case, such as
	/// PreFinish and Finish, keep the previous value, and a missing or dead player tank gives None.
	/// </summary>
	void CheckCurrentHudElementsState(bool isVisible)
	{
		IsPlayerTankVisible = isVisible;

		if (Level.PlayerTank != null && Level.PlayerTank.IsAlive)
		{
			switch (Level.CurrentLevelState)
			{
				case LevelState.FirstTeamTargeting:
				case LevelState.SecondTeamTargeting:

					if (Level.CurrentTeam.Contains(Level.PlayerTank))
					{
						// Move mode wins while the tank moves and has not fired; an unfired tank
						// shows targeting according to camera visibility, and a fired one shows
						// PlayerTankShoot.
						if (Level.PlayerTank.MovingState != MovingState.None && IsPlayerTankMove && !Level.PlayerTank.IsReadyForShot)
						{
							CurrentHudElementsState = HudElementsState.PlayerTankMove;
						}
						else if (!Level.PlayerTank.IsReadyForShot)
						{
							CurrentHudElementsState = isVisible ? HudElementsState.PlayerTankTargetingVisible : HudElementsState.PlayerTankTargetingInvisible;
						}
						else
						{
							CurrentHudElementsState = HudElementsState.PlayerTankShoot;
						}

					}
					else
					{
						CurrentHudElementsState = HudElementsState.EnemyTargeting;
					}
					break;
				case LevelState.FirstTeamShoot:
				case LevelState.SecondTeamShoot:
					CurrentHudElementsState = Level.CurrentTeam.Contains(Level.PlayerTank) ? HudElementsState.EnemyShoot : HudElementsState.PlayerTankShoot;
					break;
				case LevelState.Prepare:
					CurrentHudElementsState = HudElementsState.Prepare;
					break;
			}
		}
		else
		{
			CurrentHudElementsState = HudElementsState.None;
		}
	}


	/// <summary>
	/// Applies one HUD state by scaling the weapon select cells in or out and toggling the turn
	/// sprites; EnemyTargeting leaves the weapon cells as they were.
	/// </summary>
	void SetCurrentHudElementsState(HudElementsState newHudElementState)
	{
		switch (newHudElementState)
		{
			case HudElementsState.None:
			case HudElementsState.Prepare:
				SetVisibleElements(WeaponSelectCell, false);
				#region YourTurnCase
				// Both turn sprites get a 1.5 scale here; the other states only toggle them
				// active.
				yourTurnSprite.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
				enemyTurnSprite.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
				#endregion
				break;
			case HudElementsState.PlayerTankMove:
				SetVisibleElements(WeaponSelectCell, false);
				break;
			case HudElementsState.PlayerTankTargetingVisible:
				SetVisibleElements(WeaponSelectCell, true);

				enemyTurnSprite.gameObject.SetActive(!Level.CurrentTeam.Contains(Level.PlayerTank));
				yourTurnSprite.gameObject.SetActive(false);
				break;
			case HudElementsState.PlayerTankTargetingInvisible:
				SetVisibleElements(WeaponSelectCell, true);

				enemyTurnSprite.gameObject.SetActive(!Level.CurrentTeam.Contains(Level.PlayerTank));
				yourTurnSprite.gameObject.SetActive(false);
				break;
			case HudElementsState.EnemyShoot:
				#region YourTurnCase
				enemyTurnSprite.gameObject.SetActive(true);
				yourTurnSprite.gameObject.SetActive(false);
				#endregion
				SetVisibleElements(WeaponSelectCell, false);

				break;
			case HudElementsState.PlayerTankShoot:
				#region YourTurnCase
				enemyTurnSprite.gameObject.SetActive(false);
				yourTurnSprite.gameObject.SetActive(false);
				#endregion
				SetVisibleElements(WeaponSelectCell, false);
				break;
			case HudElementsState.EnemyTargeting:
				#region YourTurnCase
				enemyTurnSprite.gameObject.SetActive(!Level.CurrentTeam.Contains(Level.PlayerTank));
				yourTurnSprite.gameObject.SetActive(Level.CurrentTeam.Contains(Level.PlayerTank));
				#endregion
				break;
		}


		// Checked for every state, so fire buttons show only while the player tank is targeting on
		// screen.
		foreach (var fireButtons in fireButtons)
		{
			fireButtons.gameObject.SetActive(newHudElementState == HudElementsState.PlayerTankTargetingVisible);
		}
	}

	/// <summary>
	/// True only in single player before the tank has fired this turn; in multiplayer it is false
	/// for every tank, which blocks aiming, the weapons bar and the Fire branch.
	/// </summary>
	private bool CheckOnPossobilityTankController(Tank tank)
	{

		if (!isMultiplayer && !tank.IsReadyForShot)
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// Once a gesture is Zoom it does not revert to Swipe when one finger lifts, and a TankControl
	/// touch never becomes Zoom here.
	/// </summary>
	void OnTouch()
	{
		// Если пока курсор не перемещается, значит на телефоне нет жеста движения, то начнлось перемещение карты
		if (Input.touchCount == 1 && touchType != TouchType.Zoom)
		{
			touchType = TouchType.Swipe;
			CameraController.UpdateCameraSwipe(beginPosition, beginCameraPosition, beginTime, ref beginPosition);
		}
		// Если двумя пальцами, то это масштабирование
		else if (Input.touchCount == 2 && touchType != TouchType.TankControl)
		{
			touchType = TouchType.Zoom;
			CameraController.UpdateCameraZoom();
		}

		if (touchType == TouchType.Swipe)
		{
			//курсор в движении, изменяется позиция камеры
			CameraController.IsSwipe = true;
		}

	}

	/// <summary>
	/// The aim offset is the GUI-space movement since the press, flipped by controlMultiplier,
	/// added to the aim circle's stored vector and capped at maxStretch.
	/// </summary>
	void OnDrag()
	{
		Vector3 moveStretchVector = (SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition) -
									 SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(beginPosition)) * controlMultiplier;
		Level.CurrentTank.IsTargetingNow = true;
		if (moveStretchVector != Vector3.zero && !Level.PlayerTank.IsReadyForShot
			&& !isControlsDisable
			&& Level.CurrentTeam == Level.PlayerTeam)
		{
			lastStretchVector = levelManager.Level.CurrentTank.AimCircle.LastStretchVector;
			stretchVector = lastStretchVector + moveStretchVector;
			// Example: with maxStretch 350, a summed vector (300, 400) of length 500 is scaled by
			// 0.7 to (210, 280).
			stretchVector *= stretchVector.magnitude > maxStretch ? (maxStretch / stretchVector.magnitude) : 1;

			// A new coroutine starts every frame; pending ones are cancelled by StopAllCoroutines
			// on release, on level state change and in DeactiveHudOnFire.
			StartCoroutine(SetDragCoroutine(stretchVector, moveStretchVector));
		}
	}

	/// <summary>
	/// Example: (210, 280) has length 350, so with maxStretch 350 dragRatio is 1 and the angle is
	/// about 53.13 degrees.
	/// </summary>
	IEnumerator SetDragCoroutine(Vector3 inputStretchVector, Vector3 inputMoveStretchVector)
	{
		yield return new WaitForSeconds(lagControlTime);
		currentStretch = Mathf.Min(inputStretchVector.magnitude, maxStretch);
		dragRatio = currentStretch / maxStretch;
		dragRatio = Mathf.Min(dragRatio, 1);
		angle = Mathf.Atan2(inputStretchVector.y, inputStretchVector.x) * Mathf.Rad2Deg;
		levelManager.Level.OnDragWeapon(dragRatio, angle);
	}


	/// <summary>
	/// Called every frame of a TankControl touch, so several delayed checks can be pending at once.
	/// </summary>
	void MoveControl()
	{
		StartCoroutine(SetMoveControlCourutine());
	}

	/// <summary>
	/// Example: with distanceForSwipe 400, a finger that moved 50 units enters move mode and one
	/// that moved 450 turns the gesture into a camera swipe.
	/// </summary>
	IEnumerator SetMoveControlCourutine()
	{
		yield return new WaitForSeconds(lagSwipeTime);
		float stretchdistance = (SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition) -
				SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(beginPosition)).magnitude;
		if (stretchdistance < distanceForSwipe)
		{
			IsPlayerTankMove = true;
		}
		else
		{
			IsPlayerTankMove = false;
			touchType = TouchType.Swipe;
		}
	}

	/// <summary>
	/// Zero duration makes the change immediate; the null checks cover an orientation without its
	/// own button tweens.
	/// </summary>
	void EnableTankMoveButtons(bool isEnableLeftButton, bool isEnableRightButton)
	{
		if (TankMoveLeftButtonTween != null)
		{
			TankMoveLeftButtonTween.duration = 0;
			TankMoveLeftButtonTween.IsReversed = !isEnableLeftButton;
			TankMoveLeftButtonTween.enabled = true;
		}
		if (TankMoveRightButtonTween != null)
		{
			TankMoveRightButtonTween.duration = 0;
			TankMoveRightButtonTween.IsReversed = !isEnableRightButton;
			TankMoveRightButtonTween.enabled = true;
		}
	}

	#endregion

	public void EnableFireButtons(bool isEnable)
	{
		foreach (var fireButton in fireButtons)
		{
			fireButton.gameObject.SetActive(isEnable);
		}
	}

	public void EnableDisabledFireButtons(bool isEnable)
	{
	}

	/// <summary>
	/// Sets both active state and scale, so a button shown again also regains full size.
	/// </summary>
	public void EnableMenuButtons(bool isEnable)
	{
		foreach (var menuButton in menuButtons)
		{
			menuButton.gameObject.SetActive(isEnable);
			menuButton.gameObject.transform.localScale = isEnable == true ? Vector3.one : Vector3.zero;
		}
	}

	
	/// <summary>
	/// Looks up the weapon by type; if none is found it logs a warning and the tank keeps its
	/// current weapon.
	/// </summary>
	public void ChangeWeaponOn(Tank tank, WeaponType weaponType, int weaponLevel = -1)
	{
			  
		WeaponGeneral weaponGeneral = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(weaponType);

		if (weaponGeneral != null)
		{
			tank.ChangeWeapon(weaponGeneral, -1);
		}
		else
		{
			CustomDebug.LogWarning("WEAPON IS NULL");
		}
	}

	/// <summary>
	/// Uses the emoji sprite list of a fixed character, which needs at least four entries.
	/// </summary>
	private void SetEmojiButtonsSprites()
	{
		Character tempCharacter = SingletonMonoBehaviour<CharacterManager>.Instance.CharacterByTankType(TankType.Abrams);

		foreach (var sprite in angerEmojiSprites)
		{
			sprite.SetSprite(tempCharacter.EmojiButtonsSprites[0]);
		}

		foreach (var sprite in fearEmojiSprites)
		{
			sprite.SetSprite(tempCharacter.EmojiButtonsSprites[1]);
		}

		foreach (var sprite in jearEmojiSprites)
		{
			sprite.SetSprite(tempCharacter.EmojiButtonsSprites[2]);
		}

		foreach (var sprite in joyEmojiSprites)
		{
			sprite.SetSprite(tempCharacter.EmojiButtonsSprites[3]);
		}
	}

	public void SetWeaponIcon(string iconName)
	{
		weaponiconSpriteHorizontal.SetSprite(iconName);
		weaponiconSpriteVertical.SetSprite(iconName);
	}

	public void SetWeaponName(string name)
	{
	}

	void SetEmojiButtonActive(bool isActive)
	{
		foreach (var emojiLayouter in emojiLayouters)
		{
			emojiLayouter.gameObject.SetActive(isActive);
		}
	}

	public EmojiPositionInfo GetPositionForEmoji(bool isFromLeft)
	{

		if (isFromLeft)
		{
			return FindEmojiPosition(emojiPositionInfoLeft);
		}
		return FindEmojiPosition(emojiPositionInfoRight);
	}

	/// <summary>
	/// Returns the first free slot, or null when all are taken; it does not mark the slot as used.
	/// </summary>
	EmojiPositionInfo FindEmojiPosition(EmojiPositionInfo[] emojiPositionInfo)
	{
		EmojiPositionInfo resultInfo = null;

		for (int i = 0; i < emojiPositionInfo.Length; i++)
		{
			if (emojiPositionInfo[i].isFree)
			{
				resultInfo = emojiPositionInfo[i];
				break;
			}
		}

		return resultInfo;
	}

	/// <summary>
	/// Hides by zero scale instead of deactivating, so hidden elements stay active.
	/// </summary>
	private void SetVisibleElements(GUILayoutCell[] elements, bool isVisible)
	{
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].transform.localScale = isVisible ? Vector3.one : Vector3.zero;
		}
	}

	#region TIMER
	public void SetTimerActive(bool isActive)
	{
		foreach (var timerLayouter in timerLayouters)
		{
			timerLayouter.gameObject.transform.localScale = isActive ? Vector3.one : Vector3.zero;
		}
	}

	/// <summary>
	/// Every bar and counter gets the same values, so both orientations stay in sync.
	/// </summary>
	public void SetTimerFillAmount(float fillAmount, int currentTime)
	{
		foreach (var timerProgressBar in timerProgressBars)
		{
			timerProgressBar.fillAmount = fillAmount;
		}

		foreach (var timerCounter in timerCounters)
		{
			timerCounter.text = currentTime.ToString();
		}
	}
	#endregion

	/// <summary>
	/// Stops the tank, blocks input until the next targeting state and cancels pending aim and move
	/// coroutines, so no delayed OnDragWeapon arrives after the shot.
	/// </summary>
	public void DeactiveHudOnFire()
	{
		isControlsDisable = true;
		touchType = TouchType.None;
		levelManager.Level.CurrentTank.MovingState = MovingState.None;
		lastStretchVector = Vector3.zero;
		stretchVector = Vector3.zero;

		StopAllCoroutines();
	}


	public void UpdateFuelProgresBarVolume(Tank tank, bool isScaleBar = false)
	{
	}

	public void SetActiveHudEffectWithType(WeaponOnTerrainType weaponOnTerrainType, bool isActive)
	{
		hudEffect.SetEffectForWeaponOnTerrainType(weaponOnTerrainType, isActive);
	}

	public void SetActiveHudHillEffectWithType(WeaponOnTerrainType WeaponOnTerrainType, bool isActive)
	{
		hudEffect.SetEffectForHillOnTerrainType(WeaponOnTerrainType, isActive);
	}

	public void SetActiveHudMoveControlEffectWithType(WeaponOnTerrainType weaponOnTerrainType, bool isActive)
	{
	}

	public void SetActiveHudUpperCornerEffect(UpperCornerEffectType upperCornerEffectType, bool isActive)
	{
		hudEffect.SetActiveUpperCornerEffectWithType(upperCornerEffectType, isActive);
	}

	#region Weapon Slot

	public List<WeaponSlot> WeaponSlots
	{
		get { return isVerticalOrientationNow ? weaponSlotsVertical : weaponSlotsFromRightVertical; }
	}

	/// <summary>
	/// Caps the list at the horizontal cell count, sizes and positions the bar tweens, then either
	/// creates the slots on the first call or reuses them.
	/// </summary>
	public void InitializeWeaponSlots(List<WeaponBarInfo> weaponTypes)
	{
		if (weaponTypes.Count > weaponSlotCellsHorizontal.Count)
		{
			// Entries past the cap are removed from the caller's list itself; e.g. 10 entries and
			// 8 cells remove indexes 9 and 8.
			for (int removedAmount = weaponTypes.Count - 1; removedAmount >= weaponSlotCellsHorizontal.Count; removedAmount--)
			{
				weaponTypes.RemoveAt(removedAmount);
			}
		}

		int numberOfRows = 1;
		// numberOfRows is the ceiling of count / WeaponsInRowCount with a minimum of 1; e.g. 6
		// weapons and 4 per row give 2 rows.
		while (numberOfRows * WeaponsInRowCount < weaponTypes.Count)
			numberOfRows++;

		// Only the current orientation's slot layouter is shown at full scale.
		weaponSlotLayouterHorizontal.gameObject.transform.localScale = (isVerticalOrientationNow ? Vector3.zero : Vector3.one);
		weaponSlotLayouterVertical.gameObject.transform.localScale = (isVerticalOrientationNow ? Vector3.one : Vector3.zero);
		weaponBarTweenFromRight.beginPosition = new Vector3(ScreenDimensions.Width, 0, 0);
		// In landscape WeaponsBarTween is the from-right tween, so the bar ends the container's
		// width left of the screen edge; in portrait the vertical tween's begin position is used
		// instead.
		weaponBarTweenFromRight.endPosition = WeaponsBarTween.beginPosition - Vector3.right * weaponContainerCell.SizeValue;
		// The portrait bar height comes from the row table and is doubled on retina.
		weaponsBarTweenVertical.endPosition = Vector3.up * EndPositionTweenByRowsCount[numberOfRows - 1];
		weaponsBarTweenVertical.endPosition *= tk2dSystem.IsRetina ? 2 : 1;
		timerTweenPositionHorizontal.beginPosition = Vector3.zero;
		timerTweenPositionHorizontal.endPosition = timerTweenPositionHorizontal.beginPosition - Vector3.right * weaponContainerCell.SizeValue;


		// The first call creates one slot per portrait cell and one per landscape cell; cells past
		// the weapon count get the last weapon's data and are deactivated.
		if (!isInitialized)
		{
			for (int i = 0; i < weaponSlotCellsVertical.Count; i++)
			{
				WeaponSlot slotPref = (WeaponSlot)Instantiate(weaponSlotPrefab);
				if (i < weaponTypes.Count)
				{
					slotPref.Init(weaponTypes[i].type, weaponTypes[i].availableShootsCount, 0,weaponTypes[i].level, weaponSlotCellsVertical[i]);
				}
				else 
				{
					slotPref.Init(weaponTypes[weaponTypes.Count - 1].type, weaponTypes[weaponTypes.Count - 1].availableShootsCount, 0, weaponTypes[weaponTypes.Count - 1].level, weaponSlotCellsVertical[i]);
					slotPref.gameObject.SetActive(false);
				}
				slotPref.transform.parent = weaponSlotCellsVertical[i].transform;
				slotPref.transform.localPosition = Vector3.zero;
				slotPref.transform.localScale = Vector3.one;
				weaponSlotsVertical.Add(slotPref);
			}

			for (int i = 0; i < weaponSlotCellsFromRight.Count; i++)
			{
				WeaponSlot slotPref = (WeaponSlot)Instantiate(weaponSlotPrefab);
				if (i < weaponTypes.Count)
				{
					slotPref.Init(weaponTypes[i].type, weaponTypes[i].availableShootsCount, 0,weaponTypes[i].level, weaponSlotCellsFromRight[i]);
				}
				else 
				{
					slotPref.Init(weaponTypes[weaponTypes.Count-1].type, weaponTypes[weaponTypes.Count-1].availableShootsCount, 0, weaponTypes[weaponTypes.Count-1].level, weaponSlotCellsFromRight[i]);
					slotPref.gameObject.SetActive(false);
				}
				slotPref.transform.parent = weaponSlotCellsFromRight[i].transform;
				slotPref.transform.localPosition = Vector3.zero;
				slotPref.transform.localScale = Vector3.one;
				weaponSlotsFromRightVertical.Add(slotPref);
			}

			isInitialized = true;
		}
		else
		{
			// Later calls reuse the slots and activate the first weaponTypes.Count slots of the
			// current orientation, so WeaponSlots needs at least as many slots as there are
			// horizontal cells.
			for (int i = 0; i < weaponSlotCellsHorizontal.Count; i++)
			{
				WeaponSlots[i].gameObject.SetActive((i < weaponTypes.Count));

			}

			for (int i = 0; i < weaponTypes.Count; i++)
			{
				// Slots that are inactive in the hierarchy report false and are skipped.
				if (WeaponSlots[i].isActiveAndEnabled == true)
					WeaponSlots[i].Init(weaponTypes[i].type, weaponTypes[i].availableShootsCount, 0, weaponTypes[i].level, null);
			}
		}

	}

	#endregion

	#region ButtonsFunctions

	/// <summary>
	/// Pans the camera to the pressed arrow's tank over 0.2 seconds, bypassing the camera's usual
	/// rules.
	/// </summary>
	void TankNavigationArrow_OnTankNavigationArrowPressed(Tank tank)
	{
		CameraController.IsSwipe = true;
		CameraController.ChangeCameraTweenPositionIgnoreRules(CameraInfo.SetCamera(0.2f, tank.CachedTransform.position, float.MaxValue, 0));
	}

	void Level_OnLevelStateChanged(LevelState currentLevelState, LevelState prevLevelState)
	{
		// Pending aim and move coroutines are dropped before the new state is handled.
		StopAllCoroutines();
		CheckControlsState(currentLevelState);
	}

	void CheckControlsState(LevelState currentLevelState)
	{
		var tankTeam = Level.CurrentTeam;
		var playerTank = Level.PlayerTank;

		switch (currentLevelState)
		{
			// Prepare disables controls, adds navigation arrows and schedules a move button hint
			// shown at 5 s and hidden at 7.3 s; targeting enables controls with a hint from 1 s to
			// 3.3 s.
			case LevelState.Prepare:
				isControlsDisable = true;
				CreateTankNavigationButtons();
				TankMoveButtonsSetActiveOnLevelTargetingState(5, 7.3f);
				break;
			case LevelState.FirstTeamTargeting:
			case LevelState.SecondTeamTargeting:
				isControlsDisable = false;
				TankMoveButtonsSetActiveOnLevelTargetingState(1f, 3.3f);
				break;
			case LevelState.FirstTeamShoot:
			case LevelState.SecondTeamShoot:
			case LevelState.PreFinish:
			case LevelState.Finish:

				break;
		}
	}

	/// <summary>
	/// The show call checks its conditions when it fires, but the hide call always runs, so the
	/// hint disappears even if it never appeared.
	/// </summary>
	void TankMoveButtonsSetActiveOnLevelTargetingState(float appearDelay, float dissaperDelay)
	{
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			if (!IsPlayerTankMove && IsPlayerTankVisible && Level.PlayerTank == Level.CurrentTank)
			{
				EnableTankMoveButtonsTween(true);
			}
		}, appearDelay);
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			EnableTankMoveButtonsTween(false);
		}, dissaperDelay);
	}

	public void InitHUDWithNicknames(string leftName, string rightName)
	{
	}

	void GameManager_OnGameStateChanged(GameState prevGameState, GameState currentGameState)
	{
		// Leaving a game for the menu destroys the per-tank UI objects under ParentForTankUI.
		if (prevGameState == GameState.Game && currentGameState == GameState.Menu && ParentForTankUI.gameObject != null)
		{
			foreach (Transform child in ParentForTankUI.transform)
			{
				Destroy(child.gameObject);
			}
		}
	}


	void MenuButton_OnClick()
	{
		// Sets the game state before raising OnMenuButtonPressed.
		SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Menu;
		if (OnMenuButtonPressed != null)
			OnMenuButtonPressed();
	}

	/// <summary>
	/// BACKGROUND BUTTONS FUNCTIONS
	/// </summary>
	#region BackgroundButtons


	void BackgroundButton_OnDown()
	{
		// In multiplayer, a press returns open emoji scroll panels to the end state.
		foreach (TweenPosition tweenPosition in emojiScrollTweens)
		{
			if (isMultiplayer && tweenPosition.IsBeginStateSet)
			{
				tweenPosition.SetEndStateDefault();
			}
		}

		// Start time, camera position and press position feed UpdateCameraSwipe if the gesture
		// becomes a swipe.
		beginTime = DateTime.Now;
		beginCameraPosition = CameraController.transform.position;
		beginPosition = Input.mousePosition;
		levelManager.Level.OnDownTap();
		touchType = TouchType.Tap; // почему-то если сделать NONE, то баг с невозможностью перетягивания камеры, вызванный изменением цвета кнопки TankMove
		// Player tank centre in screen space, scaled by GuiScale; e.g. a centre at (500, 300) with
		// 700 by 700 areas makes x 150 to 850 and y -50 to 650 the aiming box.
		Vector3 _beginPosition = CameraController.CachedCamera.WorldToScreenPoint(Level.PlayerTank.CenterPoint.transform.position) * GUIManager.GuiScale;
		// Outside these conditions the touch stays Tap and only drives the camera through OnTouch.
		if (levelManager.Level.PlayerTankShoot || levelManager.Level.LevelType == LevelType.OneVsOneLevel)
		{
			if (CheckOnPossobilityTankController(levelManager.Level.CurrentTank) && IsPlayerTankVisible)
			{
				if (beginPosition.x <= _beginPosition.x + widthTargetArea / 2f
					&& beginPosition.x >= _beginPosition.x - widthTargetArea / 2f
					&& beginPosition.y <= _beginPosition.y + heightTargetArea / 2f
					&& beginPosition.y >= _beginPosition.y - heightTargetArea / 2f)
				{
					touchType = TouchType.Target;
					EnableTankMoveButtons(false, false);
					// The aim is resent from the stored vector at once, so the display matches
					// before the finger moves.
					stretchVector = levelManager.Level.CurrentTank.AimCircle.LastStretchVector;
					currentStretch = Mathf.Min(stretchVector.magnitude, maxStretch);
					dragRatio = currentStretch / maxStretch;
					dragRatio = Mathf.Min(dragRatio, 1);
					angle = Mathf.Atan2(stretchVector.y, stretchVector.x) * Mathf.Rad2Deg;
					levelManager.Level.OnDragWeapon(dragRatio, angle);
				}
				else if (beginPosition.x <= ScreenDimensions.Width && beginPosition.x >= 0 && beginPosition.y <= ScreenDimensions.Height && beginPosition.y >= 0)
				{
					touchType = TouchType.TankControl;
				}
			}
		}
	}

	void BackgroundButton_OnUp()
	{

		// Releases during Prepare are ignored. IsPlayerTankMove is not cleared here;
		// CheckTouchWhenTankMove does that once all touches end.
		if (levelManager.Level.CurrentLevelState != LevelState.Prepare)
		{
			if (touchType == TouchType.Zoom || touchType == TouchType.Swipe)
			{
				CameraController.IsSwipe = true;
			}

			touchType = TouchType.None;
			MovingState moveState = levelManager.Level.CurrentTank.MovingState;
			if (moveState != MovingState.None)
			{
				levelManager.Level.CurrentTank.ForceStop();
			}
			CameraController.DisableCameraFollowOnSwipe();

			StopAllCoroutines();
		}
	}

	#endregion

	void WeaponSelectButton_OnClick()
	{
		// The weapons bar opens only in single player, before firing, during a targeting state.
		if (CheckOnPossobilityTankController(levelManager.Level.CurrentTank))
		{
			if (levelManager.Level.CurrentLevelState == LevelState.FirstTeamTargeting || levelManager.Level.CurrentLevelState == LevelState.SecondTeamTargeting)
			{
				IsNeedShowWeaponsBar = true;
			}
		}
	}

	void WeaponSlot_OnWeaponSlotClick(WeaponType selectedType)
	{
		// Records the chosen type on the tank, switches its weapon and closes the bar; the level
		// field used below is already filled by the Level property.
		if (Level.CurrentTank.LastSelectedWeaponInfo == null)
		{
			Level.CurrentTank.LastSelectedWeaponInfo = new AccountInfoWeapon();
		}

		Level.CurrentTank.LastSelectedWeaponInfo.type = selectedType;
		ChangeWeaponOn(level.CurrentTank, selectedType);

		IsNeedShowWeaponsBar = false;
	}

	/// <summary>
	/// Fires in single player for a human tank that has not fired, saving the aim into the aim
	/// circle; afterwards the selected weapon defaults to the first available one, and a rare
	/// weapon's shot count is used up.
	/// </summary>
	void Fire()
	{
		if (Level.CurrentTank != null && CheckOnPossobilityTankController(levelManager.Level.CurrentTank) && levelManager.Level.CurrentTank.IsAI == false)
		{
			#region Multiplayer
			if (isMultiplayer)
			{
				Level.MultiplayerFire(levelManager.Level.CurrentTank);
			}
			#endregion
			levelManager.Level.CurrentTank.AimCircle.LastStretchVector = stretchVector;

			lastStretchVector = Vector3.zero;
			stretchVector = Vector3.zero;
			Level.CurrentTank.IsReadyForShot = true;
			Level.Fire();
			CameraController.TweenScale.enabled = false;
		}

		if (levelManager.Level.CurrentTank.LastSelectedWeaponInfo == null)
		{
			Level.CurrentTank.LastSelectedWeaponInfo = new AccountInfoWeapon();
			Level.CurrentTank.LastSelectedWeaponInfo.type = levelManager.Level.CurrentTank.AvailableWeapons[0].type;
			Level.CurrentTank.LastSelectedWeaponInfo.level = levelManager.GetLevelWeaponByType((int)Level.CurrentTank.AvailableWeapons[0].type);
		}

		for (int i = 0; i < Level.CurrentTank.AvailableWeapons.Count; i++)
		{
			// Example: a rare entry with 3 shots is replaced at the same index by one with 2; an
			// entry with 1 shot is removed and the first remaining weapon becomes selected.
			if (Level.CurrentTank.AvailableWeapons[i].type == levelManager.Level.CurrentTank.LastSelectedWeaponInfo.type && Level.CurrentTank.AvailableWeapons[i].isRare)
			{
				if (Level.CurrentTank.AvailableWeapons[i].availableShootsCount > 1)
				{
					WeaponBarInfo newinfo = new WeaponBarInfo();
					newinfo.type = Level.CurrentTank.AvailableWeapons[i].type;
					newinfo.availableShootsCount = (Level.CurrentTank.AvailableWeapons[i].availableShootsCount - 1);
					newinfo.isRare = true;
					Level.CurrentTank.AvailableWeapons[i] = newinfo;
				}
				else
				{
					Level.CurrentTank.AvailableWeapons.Remove(Level.CurrentTank.AvailableWeapons[i]);
					levelManager.Level.CurrentTank.LastSelectedWeaponInfo.type = Level.CurrentTank.AvailableWeapons[0].type;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Toggles each emoji scroll tween between its begin and end state.
	/// </summary>
	void EmojiButton_OnClick()
	{
		foreach (TweenPosition tweenPosition in emojiScrollTweens)
		{
			if (tweenPosition.IsBeginStateSet == false)
			{
				tweenPosition.SetBeginStateDefault();
			}
			else
			{
				tweenPosition.SetEndStateDefault();
			}
		}
	}


	/// <summary>
	/// The shot is fired when the fire button is released.
	/// </summary>
	void FireButton_OnUp()
	{
			Fire();
	}

	void AngerEmojiButton_OnClick()
	{
	}

	void FearEmojiButton_OnClick()
	{
	}

	void JearEmojiButton_OnClick()
	{
	}

	void JoyEmojiButton_OnClick()
	{
	}

	/// <summary>
	/// Returns every emoji scroll tween to its end state.
	/// </summary>
	void EmojiButtonAction(EmojiAnimationType type)
	{
		foreach (TweenPosition tweenPosition in emojiScrollTweens)
		{
			tweenPosition.SetEndStateDefault();
		}
	}

	void WeaponsBarBackButton_OnClick()
	{
		IsNeedShowWeaponsBar = false;
	}

	#endregion

	/// <summary>
	/// Order matters: the flag is updated first so the bar close, WeaponSelectCell and the HUD
	/// state all use the new orientation's objects; other rotation types leave the flag unchanged.
	/// </summary>
	void GUIOrientationManager_OnDeviceOrientationChanged(GUILayouterRotationType guiLayouterRotationType)
	{
		EnableTankMoveButtons(false, false);

		if (guiLayouterRotationType == GUILayouterRotationType.Landscape)
		{
			isVerticalOrientationNow = false;
		}
		else if (guiLayouterRotationType == GUILayouterRotationType.Portrait)
		{
			isVerticalOrientationNow = true;
		}

		IsNeedShowWeaponsBar = false;

		// Both slot layouters are hidden; the next InitializeWeaponSlots call scales the current
		// one back in.
		weaponSlotLayouterHorizontal.gameObject.transform.localScale = Vector3.zero;
		weaponSlotLayouterVertical.gameObject.transform.localScale = Vector3.zero;
		SetVisibleElementsOnReorient();

		EnableTankMoveButtons(false, false);

		// Called directly because the CurrentHudElementsState setter would skip an unchanged
		// value.
		SetCurrentHudElementsState(CurrentHudElementsState);
	}
}
