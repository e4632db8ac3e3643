/*
 * Runs the in-battle HUD for a tank game: it turns presses on background buttons into a touch mode
 * (tank stick, aim drag, camera swipe or zoom), drives the level's current tank from those
 * touches, and keeps a bar of weapon slots in step with a shared list of available weapons. Most
 * on-screen elements exist twice, one per orientation, and private properties pick the copy for
 * isVerticalOrientationNow, so all code reaches them through those properties. OnEnable subscribes
 * to buttons and game events, and OnDisable removes the same handlers. Start scales the touch
 * areas, builds the weapon list and creates the slots. CustomUpdate is not a Unity message, so
 * per-touch handling, the off-screen arrow and HUD visibility only advance when a caller invokes
 * it. HUD visibility follows a small state machine: CheckCurrentHudElementsState picks a
 * HudElementsState from the level state, and the CurrentHudElementsState setter applies it only
 * when it changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Spine.Unity;

public class GameScreenAlternativeControls : GUIScreen, IGameScreen
{
	/// <summary>
	/// Raised by MenuButton_OnClick after the game state has already been switched to Menu, so
	/// listeners see the new state.
	/// </summary>
	public static event Action OnMenuButtonPressed;
	public static event Action<EmojiAnimationType, string> OnEmojiButtonPressed;

	/// <summary>
	/// Returns only the current orientation's text mesh, so SetWeaponName writes to that copy and
	/// the other keeps its old text until it is written again.
	/// </summary>
	public tk2dTextMesh WeaponName
	{
		get 
		{
			return isVerticalOrientationNow ? weaponNameVertical : weaponNameHorizontal;
		}
	}

	public tk2dSprite WeaponIconSprite
	{
		get
		{
			return isVerticalOrientationNow ? weaponIconSpriteVertical : weaponIconSpriteHorizontal;
		}
	}

	public SharingDamageInfo SharingDamageInfo
	{
		get { return sharingDamageInfo; }
	}
		
	/// <summary>
	/// Looked up from GameManager on first read and cached, so the first access must come after
	/// GameManager holds its camera controller.
	/// </summary>
	public CameraController CameraController
	{
		get
		{
			if (cameraController == null)
			{
				cameraController = SingletonMonoBehaviour<GameManager>.Instance.GameCameraController;
			}
			return cameraController;
		}
	}

	public GameObject ParentForTankUI
	{
		get { return parentForTankUI; }
	}

	public GUILayoutCell ControlWeaponStickCell
	{
		get { return controlWeaponStickCell; }
	}

	public GUILayoutCell ControlTankStickCell
	{
		get { return controlTankStickCell; }
	}

	public GUILayoutCell WeaponChooseCell
	{
		get { return weaponChooseCell; }
	}

	/// <summary>
	/// Both slot lists are filled on the first InitializeWeaponSlots call, one slot per layout cell
	/// of that orientation.
	/// </summary>
	public List<WeaponSlot> WeaponSlots
	{
		get { return isVerticalOrientationNow ? weaponSlotsVertical : weaponSlotsHorizontal; }
	}

	public GUILayoutCell DamageLayoutCell
	{
		get; set;
	}

	/// <summary>
	/// This and the private properties after it each return the vertical or horizontal copy by
	/// isVerticalOrientationNow, so after an orientation change they point at the other object.
	/// </summary>
	private tk2dSprite ControlTankSprite
	{
		get { return isVerticalOrientationNow ? controlTankSpriteVertical : controlTankSpriteHorizontal; }
	}

	private tk2dSprite ControlWeaponSprite
	{
		get { return isVerticalOrientationNow ? controlWeaponSpriteVertical : controlWeaponSpriteHorizontal; }
	}

	private tk2dSprite TankLocationArrow
	{
		get {
			return isVerticalOrientationNow ? tankLocationArrowVertical : tankLocationArrowHorizontal;
		}
	}

	/// <summary>
	/// Filled from LevelManager on first read; CheckHudElementsState reads it from every
	/// CustomUpdate call, which also fills the level field used directly by
	/// WeaponSlot_OnWeaponSlotClick.
	/// </summary>
	private Level Level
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

	private TweenPosition WeaponsBarTween
	{
		get { return isVerticalOrientationNow ? weaponsBarTweenVertical : weaponsBarTweenHorizontal; }
	}

	private TweenColor WeaponsBarFadeTween
	{
		get { return isVerticalOrientationNow ? weaponsBarFadeTweenVertical : weaponsBarFadeTweenHorizontal; }
	}

	private List<GUILayoutCell> WeaponSlotCells
	{
		get { return isVerticalOrientationNow ? weaponSlotCellsVertical : weaponSlotCellsHorizontal; }
	}

	private float ShowingDelay
	{
		get { return isVerticalOrientationNow ? showingDelayVertical : showingDelayHorizontal; }
	}

	private int WeaponsInRowCount
	{
		get { return isVerticalOrientationNow ? weaponsInRowCountVertical : weaponsInRowCountHorizontal; }
	}

	private float RowAdditionalDelay
	{
		get { return isVerticalOrientationNow ? rowAdditionalDelayVertical : rowAdditionalDelayHorizontal; }
	}

	/// <summary>
	/// Indexed by row count minus one in InitializeWeaponSlots, so the array needs at least as many
	/// entries as the bar can have rows.
	/// </summary>
	private float[] EndPositionTweenByRowsCount
	{
		get { return isVerticalOrientationNow ? endPositionTweenByRowsCountVertical : endPositionTweenByRowsCountHorizontal; }
	}

	private GUILayoutCell[] MovingHideElements
	{
		get { return isVerticalOrientationNow ? movingHideElementsVertical : movingHideElementsHorizontal; }
	}

	private GUILayoutCell[] EnemyTargetingHideElements
	{
		get { return isVerticalOrientationNow ? enemyTargetingHideElementsVertical : enemyTargetingHideElementsHorizontal; }
	}

	private GUILayoutCell[] EnemyTargetingShowElements
	{
		get { return isVerticalOrientationNow ? enemyTargetingShowElementsVertical : enemyTargetingShowElementsHorizontal; }
	}

	private GUILayoutCell[] AllHudElements
	{
		get { return isVerticalOrientationNow ? allHudElementsVertical : allHudElementsHorizontal; }
	}

	private GUILayoutCell[] WeaponSelectCell
	{
		get { return isVerticalOrientationNow ? weaponSelectCellVertical : weaponSelectCellHorizontal; }
	}

	private GUILayouter TankLocationLayouters
	{
		get { return isVerticalOrientationNow ? tankLocationLayoutersVertical : tankLocationLayoutersHorizontal; }
	}

	/// <summary>
	/// Acts only on a real change: hiding sets both tweens to play in reverse, showing rebuilds the
	/// slots first so their appear delays are recomputed, and enabling the tweens starts playback.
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
				// The delegate captures value, so the back buttons turn on only after the show
				// tween ends and turn off after the hide tween ends; each change replaces the
				// previous delegate.
				WeaponsBarTween.SetOnFinishedDelegate(delegate(ITweener ame) { foreach (tk2dUIItem uiItem in weaponsBarBackButtons) { uiItem.gameObject.SetActive(value); } });
				if(value)
				InitializeWeaponSlots(availableWeapons);
				WeaponsBarTween.enabled = true;
				WeaponsBarFadeTween.enabled = true;
			}
		}
	}

	/// <summary>
	/// The setter skips equal values, so repeated calls from CheckCurrentHudElementsState cost
	/// nothing; SetVisibleElementsOnReorient calls SetCurrentHudElementsState directly to reapply
	/// the same state.
	/// </summary>
	private HudElementsState CurrentHudElementsState
	{
		get { return currentHudElementsState; }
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
	/// Rewritten on every CheckCurrentHudElementsState call from the camera's visibility test on
	/// the player tank.
	/// </summary>
	public bool IsPlayerTankVisible
	{
		get;
		set;
	}

	#region Layouters

	[Header("Menu button")]

	[SerializeField]
	private tk2dUIItem[] menuButtons;
	[SerializeField]
	private tk2dUIItem[] backgroundButtons;
	[SerializeField]
	private tk2dUIItem[] weaponSelectButtons;

	[SerializeField]
 	private GUILayouter[] controlElementsLayouters;

	public GUILayoutCell FireButtonCell
	{
		get; set;
	}

	[SerializeField]
	private GameObject parentForTankUI;

    #endregion

	#region Transforms

	public Transform ControlWeaponStickTransform
	{
		get; set;
	}

	public Transform ControlTankStickTransform
	{
		get; set;
	}

	public Transform FireButtonTransform
	{
		get; set;
	}

	public Transform WeaponChooseTransform
	{
		get; set;
	}

	public Transform FuelTransform
	{
		get; set;
	}

	public Transform SelectButtonTransform
	{
		get; set;
	}

	#endregion

	[Header("Firebutton")]
	[SerializeField]
	private tk2dUIItem[] fireButtons;

	[SerializeField]
	private tk2dSprite[] fireSprites;

	[SerializeField]
	private tk2dSprite[] fireBackdroundSprites;

	#region Control weapon button

	/// <summary>
	/// Size of the press box around the player tank that starts an aim drag; Start rescales it, and
	/// half of the scaled width becomes maxStretch.
	/// </summary>
	[SerializeField]
	private float heightTargetArea = 240;

	[SerializeField]
	private float widthTargetArea = 250;

	/// <summary>
	/// Size of the press box around the tank stick sprite that starts tank movement; half of the
	/// scaled width becomes maxStretchMove.
	/// </summary>
	[SerializeField]
	private float heightMovementArea = 120;

	[SerializeField]
	private float widthMovementArea = 125;

	[Header("Control weapon button")]
	[SerializeField]
	private float lagControlTime;

	[SerializeField]
	private tk2dSprite controlWeaponSpriteHorizontal;

	[SerializeField]
	private tk2dSprite controlWeaponSpriteVertical;

	[SerializeField]
	private GameObject[] controlWeaponScaleObjects;

	[SerializeField]
	private tk2dSprite[] controlWeaponSprites;

	[SerializeField]
	private tk2dSprite[] controlWeaponBackdroundSprites;

	[SerializeField]
	private GUILayoutCell controlWeaponStickCell;

	#endregion

	#region Control tank button

	[Header("Control tank button")]
	[SerializeField]
	private tk2dSprite controlTankSpriteHorizontal;

	[SerializeField]
	private tk2dSprite controlTankSpriteVertical;

	[SerializeField]
	private GameObject[] controlTankScaleObjects;

	[SerializeField]
	private tk2dSprite[] controlTankSprites;

	[SerializeField]
	private tk2dSprite[] controlTankBackgroundSprites;

	[SerializeField]
	private GUILayoutCell controlTankStickCell;
	
	#endregion

	#region Timer

	[SerializeField]
	private GUILayouter[] timerLayouters;

	[SerializeField]
	private tk2dProgressBar[] timerProgressBars;

	[SerializeField]
	private tk2dTextMesh[] timerCounters;

	#endregion

	#region Tank location

	[SerializeField]
	private tk2dSprite tankLocationArrowVertical;
	[SerializeField]
	private tk2dSprite tankLocationArrowHorizontal;

	[SerializeField]
	private tk2dProgressBar[] fuelProgressBars;

	[SerializeField]
	private GUILayouter tankLocationLayoutersVertical;
	[SerializeField]
	private GUILayouter tankLocationLayoutersHorizontal;

	[SerializeField]
	private tk2dUIItem[] tankLocationButtons;

	#endregion

	#region Weapons

	[Header("Weapons")]
	[SerializeField]
	private tk2dTextMesh weaponNameVertical;
	[SerializeField]
	private tk2dSprite weaponIconSpriteVertical;

	[SerializeField]
	private tk2dTextMesh weaponNameHorizontal;
	[SerializeField]
	private tk2dSprite weaponIconSpriteHorizontal;

	[SerializeField]
	private GUILayoutCell weaponChooseCell;

	#endregion

	#region Emoji

	[Header("Emoji")]

	[SerializeField]
	private tk2dUIItem emojiButton;

	[SerializeField]
	private tk2dUIItem[] emojiButtons;

	[SerializeField]
	private GUILayouter[] emojiLayouters;

	[SerializeField]
	private TweenPosition[] emojiScrollTweens;

	#region Emoji button

	[SerializeField]
	private tk2dUIItem[] angerEmojiButtons;
	[SerializeField]
	private tk2dSprite[] angerEmojiSprites;

	[SerializeField]
	private tk2dUIItem[] fearEmojiButtons;
	[SerializeField]
	private tk2dSprite[] fearEmojiSprites;

	[SerializeField]
	private tk2dUIItem[] jearEmojiButtons;
	[SerializeField]
	private tk2dSprite[] jearEmojiSprites;

	[SerializeField]
	private tk2dUIItem[] joyEmojiButtons;
	[SerializeField]
	private tk2dSprite[] joyEmojiSprites;

	#endregion

	#region Emoji Emitter

	[Header("Emoji showing")]
	[SerializeField]
	private EmojiPositionInfo[] emojiPositionInfoLeft;

	[SerializeField]
	private EmojiPositionInfo[] emojiPositionInfoRight;

	#endregion

	#endregion

	#region HidingHudElements

	[Header("HidingHudElements")]
	[SerializeField]
	private GUILayoutCell[] movingHideElementsVertical;

	[SerializeField]
	private GUILayoutCell[] movingHideElementsHorizontal;

	[SerializeField]
	private GUILayoutCell[] enemyTargetingHideElementsVertical;

	[SerializeField]
	private GUILayoutCell[] enemyTargetingHideElementsHorizontal;

	[SerializeField]
	private GUILayoutCell[] enemyTargetingShowElementsVertical;

	[SerializeField]
	private GUILayoutCell[] enemyTargetingShowElementsHorizontal;

	[SerializeField]
	private GUILayoutCell[] allHudElementsVertical;

	[SerializeField]
	private GUILayoutCell[] allHudElementsHorizontal;

	[SerializeField]
	private GUILayoutCell[] weaponSelectCellVertical;

	[SerializeField]
	private GUILayoutCell[] weaponSelectCellHorizontal;

	#endregion

	#region New weapons

	[Header("New weapons")]
	[SerializeField]
	private WeaponSlot weaponSlotPrefab;

	[SerializeField]
	private tk2dUIItem[] weaponsBarBackButtons;

	[SerializeField]
	private TweenPosition weaponsBarTweenVertical;

	[SerializeField]
	private TweenColor weaponsBarFadeTweenVertical;

	[SerializeField]
	private List<GUILayoutCell> weaponSlotCellsVertical;

	[SerializeField]
	private GUILayouter weaponSlotLayouterVertical;

	[SerializeField]
	private float showingDelayVertical = 0.1f;

	[SerializeField]
	private int weaponsInRowCountVertical = 4;

	[SerializeField]
	private float rowAdditionalDelayVertical = 0.2f;

	[SerializeField]
	private float[] endPositionTweenByRowsCountVertical;

	[SerializeField]
	private TweenPosition weaponsBarTweenHorizontal;

	[SerializeField]
	private TweenColor weaponsBarFadeTweenHorizontal;

	[SerializeField]
	private List<GUILayoutCell> weaponSlotCellsHorizontal;

	[SerializeField]
	private GUILayouter weaponSlotLayouterHorizontal;

	[SerializeField]
	private float showingDelayHorizontal = 0.1f;

	[SerializeField]
	private int weaponsInRowCountHorizontal = 4;

	[SerializeField]
	private float rowAdditionalDelayHorizontal = 0.2f;

	[SerializeField]
	private float[] endPositionTweenByRowsCountHorizontal;

	#endregion

	#region Player turn

	[Header("Player turn")]
	[SerializeField]
	private tk2dSprite yourTurnSprite;
	[SerializeField]
	private tk2dSprite enemyTurnSprite;

	#endregion

	[Header("Hud Effect")]

	[SerializeField]
	private HudEffect hudEffect;

	#region DamageInfo

	[Header("DamageInfo")]

	[SerializeField]
	private SharingDamageInfo sharingDamageInfo;

	#endregion

	private int leftEmojiCount;
	private int rightEmojiCount;

	/// <summary>
	/// maxStretch and maxStretchMove are replaced in Start by half the scaled area widths, so these
	/// initial values only hold before Start runs.
	/// </summary>
	private float minStretch = 20f;
	private float maxStretch = 80f;

	/// <summary>
	/// A tank stick offset shorter than this, measured in MoveControl, gives MovingState.None.
	/// </summary>
	private float minStretchMove = 20f;
	private float maxStretchMove = 80f;

	/// <summary>
	/// 2 on retina displays, otherwise 1; multiplies the touch area sizes in Start.
	/// </summary>
	private float multiplier;

	private float dragRatio;
	private float angle;

	private float currentStretch;

	private Vector3 lastStretchVector;
	private Vector3 stretchVector;

	/// <summary>
	/// Screen position of the press; OnTouch passes it by ref to the camera swipe, which can move
	/// it while the finger stays down.
	/// </summary>
	private Vector3 beginPosition;
	private Vector3 beginCameraPosition;
	/// <summary>
	/// World position of the tank stick sprite at press time; MoveControl measures the finger's
	/// offset from this point.
	/// </summary>
	private Vector3 startTankControlPosition;

	private bool isStretchedEnough;
	private bool isMultiplayer;

	private DateTime beginTime;

	private CameraController cameraController;

	/// <summary>
	/// Chosen on press in BackgroundButton_OnDown, changed by OnTouch to Swipe or Zoom, reset to
	/// None on release or by DeactiveHudOnFire; CustomUpdate branches on it.
	/// </summary>
	private TouchType touchType;

	private LevelManager levelManager;
	private Level level;

	private List<WeaponSlot> weaponSlotsVertical = new List<WeaponSlot>();
	private List<WeaponSlot> weaponSlotsHorizontal = new List<WeaponSlot>();
	/// <summary>
	/// Shared by Start, the fire handler, the bonus handler and the weapons bar;
	/// InitializeWeaponSlots trims this list in place to the horizontal cell count.
	/// </summary>
	private List<WeaponBarInfo> availableWeapons = new List<WeaponBarInfo>();

	/// <summary>
	/// Set by DeactiveHudOnFire and the Prepare state, cleared only when the level enters a
	/// targeting state.
	/// </summary>
	private bool isControlsDisable;
	private bool isVerticalOrientationNow;

	private HudElementsState currentHudElementsState;

	private bool isNeedShowWeaponsBar;

	/// <summary>
	/// Guards slot creation so slots are instantiated once and later calls only re-initialize them.
	/// </summary>
	private bool isInitialized;

	private bool inverseControl;

	private float controlMultiplier;

	public SkeletonAnimation ControlTankTutorialAnimation {
		get;
		set;
	}

	public SkeletonAnimation ControlWeaponTutorialAnimation {
		get;
		set;
	}

	public SkeletonAnimation WeaponChooseTutorialAnimation {
		get;
		set;
	}

	#region Unity lifecycle

	/// <summary>
	/// isMultiplayer is fixed here, before OnEnable and Start, which both branch on it; that keeps
	/// the emoji subscribe and unsubscribe in OnEnable and OnDisable matched.
	/// </summary>
	private void Awake()
	{
		levelManager = SingletonMonoBehaviour<LevelManager>.Instance;
		isMultiplayer = levelManager.CurrentLevelType == LevelType.Multiplayer;
	}

	// Use this for initialization
	private void Start ()
	{
		// With inverseControl true, controlMultiplier is -1, so OnDrag negates the finger's drag
		// vector before it reaches the aim.
		inverseControl = true;
		controlMultiplier = inverseControl ? -1 : 1;
		
		// Fire buttons start hidden; releasing an aim drag calls FireButton_OnUp instead.
		foreach (tk2dUIItem item in fireButtons)
		{
			item.gameObject.SetActive(false);
		}
			
		foreach (GameObject item in controlWeaponScaleObjects)
		{
			item.SetActive(false);
		}

		// Orientation is read once here; later changes arrive through
		// GUIOrientationManager_OnDeviceOrientationChanged.
		isVerticalOrientationNow = GUIOrientationManager.CurrentRotationType == GUILayouterRotationType.Portrait;
		multiplier = tk2dSystem.IsRetina ? 2 : 1f;

		// Example: a 240 height on a retina screen with GuiScale 2 becomes 240 * 2 / 2 = 240, and
		// on a non-retina screen with GuiScale 2 it becomes 120.
		heightTargetArea *= multiplier / GUIManager.GuiScale;
		widthTargetArea *= multiplier / GUIManager.GuiScale;

		heightMovementArea *= multiplier / GUIManager.GuiScale;
		widthMovementArea *= multiplier / GUIManager.GuiScale;

		// Example: a scaled target width of 250 gives maxStretch 125, the longest drag that still
		// raises dragRatio.
		maxStretch = widthTargetArea / 2;
		maxStretchMove = widthMovementArea / 2;

		// Puts the weapons bar in its begin position and colour without animating, before anything
		// can open it.
		WeaponsBarTween.SetBeginStateImmediately();
		WeaponsBarFadeTween.SetBeginStateImmediately();

		CurrentHudElementsState = HudElementsState.Prepare;

		foreach (tk2dUIItem uiItem in weaponsBarBackButtons)
		{
			uiItem.gameObject.SetActive(false);
		}

		// Debug weapon types replace the level's list when enabled; zero entries are skipped and
		// every other type gets one shot and is not rare.
		int[] weaponTypes = SingletonMonoBehaviour<DebugManager>.Instance.IsEnableDebugWeaponTypes ?
			SingletonMonoBehaviour<DebugManager>.Instance.DebugWeaponTypes : levelManager.WeaponTypes;

		foreach (int weaponType in weaponTypes)
		{
			if (weaponType != 0)
			{
				WeaponBarInfo weapon = new WeaponBarInfo();
				weapon.type = (WeaponType)weaponType;
				weapon.availableShootsCount = 1;
				weapon.isRare = false;
				availableWeapons.Add(weapon);
			}
		}

		// First call, so this creates and parents every slot for both orientations.
		InitializeWeaponSlots(availableWeapons);

		ResizeSticks();	

		foreach (GUILayouter layouter in controlElementsLayouters)
		{
			layouter.gameObject.SetActive(true);
		}

		// Fuel bar is filled after half a second, and only if the level manager, level and current
		// tank are all non-null at that time.
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					if (levelManager!=null && levelManager.Level!=null && levelManager.Level.CurrentTank != null)
					{
						Tank tank = levelManager.Level.CurrentTank;
						UpdateFuelProgresBarVolume(tank);
					}
				}, 0.5f);
		// Emoji button art is set, and scroll tweens start in their end state, only in
		// multiplayer.
		if (isMultiplayer)
		{
			SetEmojiButtonsSprites();

			foreach (TweenPosition tween in emojiScrollTweens)
			{
				tween.SetEndStateImmediately();
			}
		}
	}
	
	private void OnEnable()
	{
		GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;

		foreach (tk2dUIItem item in backgroundButtons)
		{
			item.OnDown += BackgroundButton_OnDown;
			item.OnUp += BackgroundButton_OnUp;
		}

		foreach (tk2dUIItem item in menuButtons)
		{
			item.OnClick += MenuButton_OnClick;
		}

		foreach (tk2dUIItem item in weaponSelectButtons)
		{
			item.OnClick += WeaponSelectButton_OnClick;
		}
		TankEngine.OnMovingStateChanged += TankEngine_OnMovingStateChanged;
		global::Level.OnLevelStateChanged += Level_OnLevelStateChanged;

		foreach (tk2dUIItem item in tankLocationButtons)
		{
			item.OnClick += TankLocationButton_OnClick;
		}

		if (isMultiplayer)
		{
			foreach (tk2dUIItem item in emojiButtons)
			{
				item.OnClick += EmojiButton_OnClick;
			}

			foreach (tk2dUIItem item in angerEmojiButtons)
			{
				item.OnClick += AngerEmojiButton_OnClick;
			}

			foreach (tk2dUIItem item in fearEmojiButtons)
			{
				item.OnClick += FearEmojiButton_OnClick;
			}

			foreach (tk2dUIItem item in jearEmojiButtons)
			{
				item.OnClick += JearEmojiButton_OnClick;
			}

			foreach (tk2dUIItem item in joyEmojiButtons)
			{
				item.OnClick += JoyEmojiButton_OnClick;
			}
		}

		// Hides the timer by scaling its layouters to zero while their GameObjects stay active.
		SetTimerActive(false);

        SetEmojiButtonActive(isMultiplayer);

		// Shows the stick backgrounds, hides the stick sprites and moves them back to the centre.
		OnDownActive(controlTankSprites, controlTankBackgroundSprites, false, true);

		GUIOrientationManager.OnDeviceOrientationChanged += GUIOrientationManager_OnDeviceOrientationChanged;

		foreach (tk2dUIItem uiItem in weaponsBarBackButtons)
		{
			uiItem.OnClick += WeaponsBarBackButton_OnClick;
		}

		// Static events: the handlers added here must be removed in OnDisable or they keep this
		// instance referenced.
		WeaponSlot.OnWeaponSlotClick += WeaponSlot_OnWeaponSlotClick;

		BonusBox.OnBonusReceived += BonusBox_OnBonusReceived;
	}

	private void OnDisable()
	{
		GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;

		foreach (tk2dUIItem item in backgroundButtons)
		{
			item.OnDown -= BackgroundButton_OnDown;
			item.OnUp -= BackgroundButton_OnUp;
		}

		foreach (tk2dUIItem item in menuButtons)
		{
			item.OnClick -= MenuButton_OnClick;
		}

		foreach (tk2dUIItem item in weaponSelectButtons)
		{
			item.OnClick -= WeaponSelectButton_OnClick;
		}
		TankEngine.OnMovingStateChanged -= TankEngine_OnMovingStateChanged;
		global::Level.OnLevelStateChanged -= Level_OnLevelStateChanged;

		foreach (tk2dUIItem item in tankLocationButtons)
		{
			item.OnClick -= TankLocationButton_OnClick;
		}

		if (isMultiplayer)
		{
			foreach (tk2dUIItem item in emojiButtons)
			{
				item.OnClick -= EmojiButton_OnClick;
			}

			foreach (tk2dUIItem item in angerEmojiButtons)
			{
				item.OnClick -= AngerEmojiButton_OnClick;
			}

			foreach (tk2dUIItem item in fearEmojiButtons)
			{
				item.OnClick -= FearEmojiButton_OnClick;
			}

			foreach (tk2dUIItem item in jearEmojiButtons)
			{
				item.OnClick -= JearEmojiButton_OnClick;
			}

			foreach (tk2dUIItem item in joyEmojiButtons)
			{
				item.OnClick -= JoyEmojiButton_OnClick;
			}
		}

		GUIOrientationManager.OnDeviceOrientationChanged -= GUIOrientationManager_OnDeviceOrientationChanged;

		foreach (tk2dUIItem uiItem in weaponsBarBackButtons)
		{
			uiItem.OnClick -= WeaponsBarBackButton_OnClick;
		}

		WeaponSlot.OnWeaponSlotClick -= WeaponSlot_OnWeaponSlotClick;

		BonusBox.OnBonusReceived -= BonusBox_OnBonusReceived;
	}

    #endregion
    /// <summary>
    /// A TankControl press on a frozen tank or with controls disabled falls to the last branch, so
    /// OnTouch turns it into a camera swipe with one finger.
    /// </summary>
    public void CustomUpdate()
    {
		if (touchType == TouchType.Target)
		{
			OnDrag();
		}
		else if (touchType == TouchType.TankControl && !levelManager.Level.PlayerTank.IsFrozenCantMove && !isControlsDisable)
		{
			MoveControl();
		}
		else if (touchType != TouchType.None)
		{
			OnTouch();
		}

		// Uses the visibility stored on the previous call, since CheckHudElementsState runs after
		// this line.
		if (!IsPlayerTankVisible)
		{
			TankLocationArrow.gameObject.transform.eulerAngles = Vector3.forward * CalculateAngleFromArrowToTank(); 
		}


		CheckHudElementsState();
	}

	#region Common methods

	public void EnableFireButtons(bool isEnable)
	{
		foreach (tk2dUIItem item in fireButtons)
		{
			item.gameObject.SetActive(isEnable);
		}
	}

	public void EnableDisabledFireButtons(bool isEnable)
	{
	}

	/// <summary>
	/// Scale is set together with active state, so a button shown again regains full size.
	/// </summary>
	public void EnableMenuButtons(bool isEnable)
	{
		foreach (tk2dUIItem item in menuButtons)
		{
			item.gameObject.SetActive(isEnable);
			item.gameObject.transform.localScale = isEnable ? Vector3.one : Vector3.zero;
		}
	}

	/// <summary>
	/// Looks up the weapon by type in CharacterManager and logs a warning instead of changing when
	/// none is found.
	/// </summary>
	public void ChangeWeaponOn(Tank tank, WeaponType weaponType, int weaponLevel = -1)
	{
		WeaponGeneral weapon = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(weaponType);
		if (weapon != null)
		{
			tank.ChangeWeapon(weapon);
		}
		else
		{
			CustomDebug.LogWarning("WEAPON IS NULL");
		}
	}

	public void SetWeaponIcon(string iconName)
	{
		WeaponIconSprite.SetSprite(iconName);
	}

	public void SetWeaponName(string name)
	{
		WeaponName.text = name;
	}

	private void SetEmojiButtonActive(bool isActive)
	{
		foreach (GUILayouter layouter in emojiLayouters)
		{
			layouter.gameObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// Returns the first free position on the requested side, or null when every position is taken.
	/// </summary>
	public EmojiPositionInfo GetPositionForEmoji(bool isFromLeft)
	{
		if (isFromLeft)
		{
			return FindEmojiPosition(emojiPositionInfoLeft);
		}
		else
		{
			return FindEmojiPosition(emojiPositionInfoRight);
		}
	}

	public void SetTimerActive(bool isActive)
	{
		foreach (GUILayouter layouter in timerLayouters)
		{
			layouter.gameObject.transform.localScale = isActive ? Vector3.one : Vector3.zero ;
		}
	}

	/// <summary>
	/// The same fill and number go to every timer copy, so both orientations stay in sync.
	/// </summary>
	public void SetTimerFillAmount(float fillAmount, int currentTime)
	{
		foreach (tk2dProgressBar tkProgressBar in timerProgressBars)
		{
			tkProgressBar.fillAmount = fillAmount;
		}

		foreach (tk2dTextMesh textMesh in timerCounters)
		{
			textMesh.text = currentTime.ToString();
		}
	}

	/// <summary>
	/// Clears the touch and stretch state and stops pending drag coroutines so no delayed aim
	/// update lands after the shot; controls stay disabled until the level next enters a targeting
	/// state.
	/// </summary>
	public void DeactiveHudOnFire()
	{
		isControlsDisable = true;

		SetVisibleElements(AllHudElements, false);

		isStretchedEnough = false;

		touchType = TouchType.None;

		levelManager.Level.CurrentTank.MovingState = MovingState.None;

		lastStretchVector = Vector3.zero;
		stretchVector = Vector3.zero;

		StopAllCoroutines();
	}

	/// <summary>
	/// Example: 30 of 100 fuel gives a fill of 0.3 on every fuel bar.
	/// </summary>
	public void UpdateFuelProgresBarVolume(Tank tank, bool isScaleBar = false)
	{
		foreach (tk2dProgressBar fuelBar in fuelProgressBars)
		{
			fuelBar.fillAmount =  tank.Engine.GasTankVolume / tank.Engine.MaxGasTankVolume;
		}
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
		hudEffect.SetActiveMoveControlEffectWithType(weaponOnTerrainType, isActive);
	}

	public void SetActiveHudUpperCornerEffect(UpperCornerEffectType upperCornerEffectType, bool isActive)
	{
		hudEffect.SetActiveUpperCornerEffectWithType(upperCornerEffectType, isActive);
	}

	/// <summary>
	/// Builds the weapons bar from the given list; the row count sets how far the bar tween
	/// travels, and later calls refresh slots with staggered appear delays.
	/// </summary>
	public void InitializeWeaponSlots(List<WeaponBarInfo> weaponTypes)
	{
		if (weaponTypes.Count > weaponSlotCellsHorizontal.Count)
		{
			// Trims the caller's list itself, so availableWeapons never keeps more entries than
			// there are horizontal cells.
			weaponTypes.RemoveRange(weaponSlotCellsHorizontal.Count, weaponTypes.Count - weaponSlotCellsHorizontal.Count);
		}

		int count = 1;

		// Finds the smallest row count that fits the weapons: with 4 per row, 6 weapons give 2
		// rows, and 0 weapons still give 1.
		while (count * WeaponsInRowCount < weaponTypes.Count)
		{
			count++;
		}

		// Only the current orientation's slot layouter gets full scale; the other is hidden by
		// scale zero.
		weaponSlotLayouterHorizontal.gameObject.transform.localScale = isVerticalOrientationNow ? Vector3.zero : Vector3.one;
		weaponSlotLayouterVertical.gameObject.transform.localScale = isVerticalOrientationNow ? Vector3.one : Vector3.zero;

		// Example: 2 rows read entry 1 of the end position array; the value is then doubled on
		// retina.
		WeaponsBarTween.endPosition = Vector3.up * EndPositionTweenByRowsCount[count - 1];

		WeaponsBarTween.endPosition *= tk2dSystem.IsRetina ? 2 : 1;

		if (!isInitialized)
		{

			for (int i = 0; i < weaponSlotCellsHorizontal.Count; i++)
			{
				WeaponSlot weaponSlot = Instantiate<WeaponSlot>(weaponSlotPrefab);
				// Cells beyond the weapon count get a slot initialized from the last weapon and
				// deactivated, so this first call needs at least one weapon whenever a cell is
				// left over.
				if (i < weaponTypes.Count)
				{
					weaponSlot.Init(weaponTypes[i].type, weaponTypes[i].availableShootsCount, 0, weaponTypes[i].level, weaponSlotCellsHorizontal[i]);
				}
				else
				{
					weaponSlot.Init(weaponTypes[weaponTypes.Count - 1].type, weaponTypes[weaponTypes.Count - 1].availableShootsCount,0, weaponTypes[weaponTypes.Count - 1].level, weaponSlotCellsHorizontal[i]);
					weaponSlot.gameObject.SetActive(false);
				}

				// Each slot is parented into its cell and reset to the cell's origin and unit
				// scale.
				weaponSlot.transform.parent = weaponSlotCellsHorizontal[i].transform;
				weaponSlot.transform.localPosition = Vector3.zero;
				weaponSlot.transform.localScale = Vector3.one;
				weaponSlotsHorizontal.Add(weaponSlot);
			}

			for (int i = 0; i < weaponSlotCellsVertical.Count; i++)
			{
				WeaponSlot weaponSlot = Instantiate<WeaponSlot>(weaponSlotPrefab);
				if (i < weaponTypes.Count)
				{
					
					weaponSlot.Init(weaponTypes[i].type, weaponTypes[i].availableShootsCount, 0, weaponTypes[i].level, weaponSlotCellsVertical[i]);
				}
				else
				{
					weaponSlot.Init(weaponTypes[weaponTypes.Count - 1].type, weaponTypes[weaponTypes.Count - 1].availableShootsCount, 0, weaponTypes[weaponTypes.Count - 1].level, weaponSlotCellsVertical[i]);
					weaponSlot.gameObject.SetActive(false);
				}

				weaponSlot.transform.parent = weaponSlotCellsVertical[i].transform;
				weaponSlot.transform.localPosition = Vector3.zero;
				weaponSlot.transform.localScale = Vector3.one;
				weaponSlotsVertical.Add(weaponSlot);
			}
			
			isInitialized = true;
		}

		else
		{
			// Turns slots on only for indexes that have a weapon, in the current orientation's
			// list.
			for (int i = 0; i < weaponSlotCellsHorizontal.Count; i++)
			{			
				WeaponSlots[i].gameObject.SetActive(i < weaponTypes.Count);
			}

			for (int i = 0; i < weaponTypes.Count; i++)
			{
				// Integer division gives the row: index 5 with 4 per row is column 1, row 1, so
				// its delay is duration + 1 * ShowingDelay + 1 * RowAdditionalDelay.
				float rowCount = (i - i % WeaponsInRowCount) / WeaponsInRowCount;

				// isActiveAndEnabled also needs active parents, so if the bar's hierarchy is
				// inactive no slot is refreshed here.
				if (WeaponSlots[i].isActiveAndEnabled)
				{
					WeaponSlots[i].Init(weaponTypes[i].type, weaponTypes[i].availableShootsCount, WeaponsBarTween.duration + ShowingDelay * (i % WeaponsInRowCount) + rowCount * RowAdditionalDelay, weaponTypes[i].level, null);
				}
			}
		}
	}
	public void InitHUDWithNicknames(string leftName, string rightName)
	{
		
	}

	#endregion

	#region Update logic

	/// <summary>
	/// Visibility is the camera's test on the player tank's position; everything else is decided
	/// from it in CheckCurrentHudElementsState.
	/// </summary>
	private void CheckHudElementsState()
	{
		bool isVisible = SingletonMonoBehaviour<CameraController>.Instance.IsVisibleObject(Level.PlayerTank.CachedTransform.position);
		CheckCurrentHudElementsState(isVisible);
	}

	/// <summary>
	/// Maps the level state to a HUD state; level states not listed in the switch leave the HUD
	/// state unchanged, and a missing or dead player tank forces None.
	/// </summary>
	private void CheckCurrentHudElementsState(bool isVisible)
	{
		IsPlayerTankVisible = isVisible;

		if (Level.PlayerTank != null && Level.PlayerTank.IsAlive)
		{
			hudEffect.SetActiveMoveControlEffect(isVisible && Level.PlayerTank.IsAlive && Level.PlayerTank.IsTargetingTank);

			switch (Level.CurrentLevelState)
			{
				case LevelState.FirstTeamTargeting:
				case LevelState.SecondTeamTargeting:
				if (Level.CurrentTeam.Contains(Level.PlayerTank))
					{
						// Moving and not yet committed gives the move layout; still and not
						// committed gives targeting, split by visibility; committed to a shot
						// gives the shoot layout.
						if (Level.PlayerTank.MovingState != MovingState.None && !Level.PlayerTank.IsReadyForShot)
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
					CurrentHudElementsState = Level.CurrentTeam.Contains(Level.PlayerTank) ? HudElementsState.PlayerTankShoot : HudElementsState.EnemyShoot;
					break;
				case LevelState.Prepare:
					CurrentHudElementsState = HudElementsState.Prepare;
					break;
			}
		}
		else
		{
			CurrentHudElementsState = HudElementsState.None;
			hudEffect.SetActiveMoveControlEffect(false);
		}
	}

	/// <summary>
	/// Each case first sets the whole HUD to shown or hidden, then adjusts a subset, so the result
	/// does not depend on the previous state.
	/// </summary>
	private void SetCurrentHudElementsState(HudElementsState newHudElementState)
	{
		switch (newHudElementState)
		{
			case HudElementsState.None:
			case HudElementsState.Prepare:
				SetVisibleElements(AllHudElements, false);
				TankLocationLayouters.gameObject.SetActive(false);
				break;
			case HudElementsState.PlayerTankMove:
				SetVisibleElements(AllHudElements, true);
				SetVisibleElements(MovingHideElements, false);
				TankLocationLayouters.gameObject.SetActive(false);
				break;
			case HudElementsState.PlayerTankTargetingVisible:
				SetVisibleElements(AllHudElements, true);
			TankLocationLayouters.gameObject.SetActive(false);
			enemyTurnSprite.gameObject.SetActive(!Level.CurrentTeam.Contains(Level.PlayerTank));
			yourTurnSprite.gameObject.SetActive(Level.CurrentTeam.Contains(Level.PlayerTank));
			break;
			case HudElementsState.PlayerTankTargetingInvisible:
				SetVisibleElements(AllHudElements, false);
			TankLocationLayouters.gameObject.SetActive(true);
			SetVisibleElements(WeaponSelectCell, true);
			enemyTurnSprite.gameObject.SetActive(!Level.CurrentTeam.Contains(Level.PlayerTank));
			yourTurnSprite.gameObject.SetActive(Level.CurrentTeam.Contains(Level.PlayerTank));
			break;
			case HudElementsState.PlayerTankShoot:
			case HudElementsState.EnemyShoot:
				SetVisibleElements(AllHudElements, false);
			TankLocationLayouters.gameObject.SetActive(false);
			enemyTurnSprite.gameObject.SetActive(false);
			yourTurnSprite.gameObject.SetActive(false);
			break;
			case HudElementsState.EnemyTargeting:
				SetVisibleElements(AllHudElements, false);
			TankLocationLayouters.gameObject.SetActive(false);
			enemyTurnSprite.gameObject.SetActive(!Level.CurrentTeam.Contains(Level.PlayerTank));
			yourTurnSprite.gameObject.SetActive(Level.CurrentTeam.Contains(Level.PlayerTank));
			break;
		}
	}

	/// <summary>
	/// Direct tank control is allowed only in single player and before the tank is committed to a
	/// shot.
	/// </summary>
	private bool CheckOnPossobilityTankController(Tank tank)
	{
		return !isMultiplayer && !tank.IsReadyForShot;
	}

	private void OnTouch()
	{
		// Once two fingers set Zoom, lifting one does not start a swipe; only release resets
		// touchType.
		if (Input.touchCount == 1 && touchType != TouchType.Zoom)
		{
			touchType = TouchType.Swipe;
			CameraController.UpdateCameraSwipe(beginPosition, beginCameraPosition, beginTime, ref beginPosition);
		}
		else if (Input.touchCount == 2)
		{
			touchType = TouchType.Zoom;
			CameraController.UpdateCameraZoom();
		}
	}

	/// <summary>
	/// Each frame with a non-zero drag adds the negated drag to the aim circle's stored stretch,
	/// clamps it, and queues a delayed coroutine that applies it.
	/// </summary>
	private void OnDrag()
	{
		Vector3 vector3 = controlMultiplier * (SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition) - SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(beginPosition));
		if (vector3 != Vector3.zero && !Level.PlayerTank.IsReadyForShot && !isControlsDisable && Level.CurrentTeam == Level.PlayerTeam)
		{
			lastStretchVector = levelManager.Level.CurrentTank.AimCircle.LastStretchVector;
			stretchVector = lastStretchVector + vector3;
			// Scales the vector down to maxStretch: with maxStretch 125 and a length of 250 it is
			// multiplied by 0.5 and keeps its direction.
			stretchVector *= stretchVector.magnitude > maxStretch ? maxStretch / stretchVector.magnitude : 1;
			StartCoroutine(SetDragCoroutine(stretchVector, vector3));
		}
	}

	private IEnumerator SetDragCoroutine(Vector3 inputStretchVector, Vector3 inputMoveStretchVector)
	{
		yield return new WaitForSeconds(lagControlTime);

		float moveStretchVectorAngle = Mathf.Atan2(inputMoveStretchVector.y, inputMoveStretchVector.x) * Mathf.Rad2Deg;

		// dragRatio stays within 0 to 1 because the stretch is capped at maxStretch; angle is in
		// degrees measured from the positive x axis.
		currentStretch = Mathf.Min(inputStretchVector.magnitude, maxStretch);
		dragRatio = currentStretch / maxStretch;
		dragRatio = Mathf.Min(dragRatio, 1);
		angle = Mathf.Atan2(inputStretchVector.y, inputStretchVector.x) * Mathf.Rad2Deg;

		// Multiplying by controlMultiplier again undoes the negation from OnDrag, so the stick
		// sprite follows the finger while the aim uses the reversed vector.
		ControlWeaponSprite.CachedTransform.localPosition = controlMultiplier * Vector3.ClampMagnitude(inputMoveStretchVector.x * Vector3.right + inputMoveStretchVector.y * Vector3.up, maxStretch);
		levelManager.Level.OnDragWeapon(dragRatio, angle);

	}

	/// <summary>
	/// Turns the finger's offset from the stick start into a left or right move for the current
	/// human tank, and only during that tank's team shoot state.
	/// </summary>
	private void MoveControl()
	{
		Vector3 vector3 = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition) - startTankControlPosition;

		// Only the horizontal part of the offset moves the stick sprite, clamped to
		// maxStretchMove.
		ControlTankSprite.CachedTransform.localPosition = Vector3.ClampMagnitude(vector3.x * Vector3.right, maxStretchMove);

		float angle = Mathf.Atan2(vector3.y, vector3.x);
		bool isStretchedEnough = Mathf.Min(vector3.magnitude, maxStretchMove) >= minStretchMove;
		// Example: offset (-30, 10) with minStretchMove 20 has length about 31.6, long enough, and
		// its cosine is negative, so the tank moves left.
		MovingState movingState = !isStretchedEnough ? MovingState.None : (Mathf.Cos(angle) >= 0 ? MovingState.MoveRight : MovingState.MoveLeft);

		Tank currentTank = levelManager.Level.CurrentTank;
		// The shoot state to compare with is picked by which team holds the current tank.
		LevelState firstPlayerShoot = levelManager.Level.FirstTeamTanks.Contains(currentTank) ? LevelState.FirstTeamShoot : LevelState.SecondTeamShoot;
		if (currentTank != null && !currentTank.IsAI)
		{
			if (movingState == MovingState.MoveLeft || movingState == MovingState.MoveRight)
			{
				if (levelManager.Level.CurrentLevelState == firstPlayerShoot)
				{
					// In multiplayer the tank's moving state is not set here; only the fuel bar is
					// refreshed.
					if (!isMultiplayer)
					{
						currentTank.MovingState = movingState;
					}
					UpdateFuelProgresBarVolume(currentTank);
				}
			}
		}
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Shows either the stick sprites or their backgrounds, never both; with resetSize, hiding also
	/// puts the sprites back at their centre.
	/// </summary>
	private void OnDownActive(tk2dSprite[] sprites, tk2dSprite[] backgroundSprites, bool active, bool resetSize = false)
	{
		foreach (tk2dSprite sprite in sprites)
		{
			sprite.gameObject.SetActive(active);
			if (resetSize && !active)
			{
				sprite.CachedTransform.localPosition = Vector3.zero;
			}
		}

		foreach (tk2dSprite sprite in backgroundSprites)
		{
			sprite.gameObject.SetActive(!active);
		}
	}

	private void ResizeSticks()
	{
		if (!tk2dSystem.IsRetina)
		{
			// Scale factor is the camera's short side over 640: portrait reads pixel width,
			// landscape pixel height, e.g. 480 / 640 = 0.75.
			float coefficient = (isVerticalOrientationNow ? SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.pixelWidth : 
				SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.pixelHeight) / 640f;
			foreach (GameObject gameObject in controlTankScaleObjects)
			{
				gameObject.transform.localScale = Vector3.one * coefficient;
				// With a factor below 1, (coefficient - 1) is negative, so the scaled stick shifts
				// down; at 0.75 and width 250 the offset is about -47.
				gameObject.transform.localPosition = widthTargetArea * coefficient * (coefficient - 1) * Vector3.up;
			}

			foreach (GameObject gameObject in controlWeaponScaleObjects)
			{
				gameObject.transform.localScale = Vector3.one * coefficient;
				gameObject.transform.localPosition = widthTargetArea * coefficient * (coefficient - 1) * (Vector3.up + Vector3.left);
			}
		}

		
	}

	private void SetEmojiButtonsSprites()
	{
		// Emoji art always comes from the Abrams character, whose sprite list needs at least four
		// entries for the four button groups.
		Character currentCharacter = SingletonMonoBehaviour<CharacterManager>.Instance.CharacterByTankType(TankType.Abrams);

		foreach (tk2dSprite sprite in angerEmojiSprites)
		{
			sprite.SetSprite(currentCharacter.EmojiButtonsSprites[0]);
		}

		foreach (tk2dSprite sprite in fearEmojiSprites)
		{
			sprite.SetSprite(currentCharacter.EmojiButtonsSprites[1]);
		}

		foreach (tk2dSprite sprite in jearEmojiSprites)
		{
			sprite.SetSprite(currentCharacter.EmojiButtonsSprites[2]);
		}

		foreach (tk2dSprite sprite in joyEmojiSprites)
		{
			sprite.SetSprite(currentCharacter.EmojiButtonsSprites[3]);
		}
	}

	/// <summary>
	/// Hides by zero scale rather than deactivating, so scripts keep running and
	/// SetVisibleElementsOnReorient can read each element's shown state from its scale.
	/// </summary>
	private void SetVisibleElements(GUILayoutCell[] elements, bool isVisible)
	{
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].transform.localScale = isVisible ? Vector3.one : Vector3.zero;
		}
	}

	/// <summary>
	/// Runs after isVerticalOrientationNow has flipped, so the arrays named changing belong to the
	/// old orientation and the properties return the new one.
	/// </summary>
	private void SetVisibleElementsOnReorient()
	{
		// Copies each old element's scale to the new element at the same index, so the new arrays
		// need at least as many entries as the old ones.
		GUILayoutCell[] changingHudElements = isVerticalOrientationNow ? allHudElementsHorizontal : allHudElementsVertical;
		for (int i = 0; i < changingHudElements.Length; i++)
		{
			AllHudElements[i].transform.localScale = changingHudElements[i].transform.localScale;
		}

		GUILayoutCell[] changingMovingElements = isVerticalOrientationNow ? movingHideElementsHorizontal : movingHideElementsVertical;
		for (int i = 0; i < changingMovingElements.Length; i++)
		{
			MovingHideElements[i].transform.localScale = changingMovingElements[i].transform.localScale;
		}

		GUILayoutCell[] changingEnemyHideElements = isVerticalOrientationNow ? enemyTargetingHideElementsHorizontal : enemyTargetingHideElementsVertical;
		for (int i = 0; i < changingEnemyHideElements.Length; i++)
		{
			EnemyTargetingHideElements[i].transform.localScale = changingEnemyHideElements[i].transform.localScale;
		}

		GUILayoutCell[] changingEnemyShowElements = isVerticalOrientationNow ? enemyTargetingShowElementsHorizontal : enemyTargetingShowElementsVertical;
		for (int i = 0; i < changingEnemyShowElements.Length; i++)
		{
			EnemyTargetingShowElements[i].transform.localScale = changingEnemyShowElements[i].transform.localScale;
		}

		// The off-screen tank layouter carries its visibility across the same way, then the old
		// copy is hidden.
		GUILayouter changingLayouter = (isVerticalOrientationNow ? tankLocationLayoutersHorizontal : tankLocationLayoutersVertical);
		TankLocationLayouters.transform.localScale = changingLayouter.transform.localScale;
		changingLayouter.transform.localScale = Vector3.zero;

		// All old-orientation elements are zeroed after their scales have been copied.
		for (int i = 0; i < changingHudElements.Length; i++)
		{
			changingHudElements[i].transform.localScale = Vector3.zero;
		}

		for (int i = 0; i < changingMovingElements.Length; i++)
		{
			changingMovingElements[i].transform.localScale = Vector3.zero;
		}

		for (int i = 0; i < changingEnemyHideElements.Length; i++)
		{
			changingEnemyHideElements[i].transform.localScale = Vector3.zero;
		}
			
		for (int i = 0; i < changingEnemyShowElements.Length; i++)
		{
			changingEnemyShowElements[i].transform.localScale = Vector3.zero;
		}

		// Reapplies the current state to the new orientation's elements, bypassing the setter
		// because the state itself has not changed.
		SetCurrentHudElementsState(CurrentHudElementsState);
	}

	/// <summary>
	/// Only Prepare disables and only targeting enables controls; other states keep the current
	/// flag, so a disable from DeactiveHudOnFire lasts until the next targeting state.
	/// </summary>
	private void CheckControlsState(LevelState currentLevelState)
	{
		List<Tank> currentTeam = Level.CurrentTeam;
		Tank playerTank = Level.PlayerTank;
		switch(currentLevelState)
		{
			case LevelState.Prepare:
				isControlsDisable = true;
				break;

			case LevelState.FirstTeamTargeting:
			case LevelState.SecondTeamTargeting:
				isControlsDisable = false;
				break;

			case LevelState.FirstTeamShoot:
			case LevelState.SecondTeamShoot:
			case LevelState.PreFinish:
			case LevelState.Finish:
				break;

			default:
				break;
		}
	}

	private float CalculateAngleFromArrowToTank()
	{
		// The tank's world position is turned into screen space by the game camera, then into GUI
		// world space so it compares with the arrow's position.
		Vector3 worldTankPos = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(CameraController.CachedCamera.WorldToScreenPoint(Level.PlayerTank.transform.position));
		float deltaVertical = worldTankPos.y - TankLocationArrow.transform.position.y;
		float deltaHorizontal = worldTankPos.x - TankLocationArrow.transform.position.x;

		float arctan = (Mathf.Atan(deltaVertical / deltaHorizontal)) * Mathf.Rad2Deg;
		// Atan gives -90 to 90 degrees, so 180 is added when the tank is left of the arrow: an
		// offset of (-10, 10) gives -45 + 180 = 135.
		return worldTankPos.x <= TankLocationArrow.transform.position.x ? arctan + 180 : arctan;
	}

	private EmojiPositionInfo FindEmojiPosition(EmojiPositionInfo[] emojiPositionInfo)
	{
		EmojiPositionInfo result = null;

		// Array order is the order of preference: the lowest index that is free wins.
		for (int i = 0; i < emojiPositionInfo.Length; i++)
		{
			if (emojiPositionInfo[i].isFree)
			{
				result = emojiPositionInfo[i];
				break;
			}
		}
		return result;
	}

	#region Action listeners

	/// <summary>
	/// Stops pending drag coroutines so an aim update queued in one state is not applied in the
	/// next.
	/// </summary>
	private void Level_OnLevelStateChanged(LevelState currentLevelState, LevelState prevLevelState)
	{
		StopAllCoroutines();
		CheckControlsState(currentLevelState);
	}

	private void MenuButton_OnClick()
	{
		SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Menu;

		if (OnMenuButtonPressed != null)
		{
			OnMenuButtonPressed();
		}
	}

	private void BackgroundButton_OnDown()
	{
		foreach (TweenPosition tween in emojiScrollTweens)
		{
			// In multiplayer a press on the background also closes an open emoji scroll.
			if (isMultiplayer && tween.IsBeginStateSet)
			{
				tween.SetEndStateDefault();
			}
		}

		// Press time, camera position and pointer position are the start data for a later camera
		// swipe.
		beginTime = DateTime.Now;
		beginCameraPosition = CameraController.transform.position;
		beginPosition = Input.mousePosition;

		levelManager.Level.OnDownTap();

		// A press is a plain Tap unless one of the hit tests below upgrades it.
		touchType = TouchType.Tap;

		Vector3 controlTankSpritePosition = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.WorldToScreenPoint(ControlTankSprite.CachedTransform.position);
		// The tank centre's screen point goes into GUI world space and back to screen, so the box
		// is measured in the GUI camera's screen coordinates.
		Vector3 worldTankPosInScreenPos = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.WorldToScreenPoint(SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(CameraController.CachedCamera.WorldToScreenPoint(Level.PlayerTank.CenterPoint.transform.position)));

		// Hit tests run only on the player's shoot turn or in a one-versus-one level, with a
		// controllable and visible tank.
		if (levelManager.Level.PlayerTankShoot || levelManager.Level.LevelType == LevelType.OneVsOneLevel)
		{
			if (CheckOnPossobilityTankController(levelManager.Level.CurrentTank) && IsPlayerTankVisible)
			{
				// Example: stick at (100, 80) with a 125 by 120 area accepts x from 37.5 to 162.5
				// and y from 20 to 140; the stick box is tested first, so an overlap goes to tank
				// control.
				if (beginPosition.x <= widthMovementArea/2 + controlTankSpritePosition.x &&
				    beginPosition.x >= controlTankSpritePosition.x - widthMovementArea/2 &&
				    beginPosition.y <= controlTankSpritePosition.y + heightMovementArea/2 &&
				    beginPosition.y >= controlTankSpritePosition.y - heightMovementArea/2)
				{
					touchType = TouchType.TankControl;
					OnDownActive(controlTankSprites, controlTankBackgroundSprites, true);
					// Stored so MoveControl measures later finger positions from where the stick
					// was at press time.
					startTankControlPosition = ControlTankSprite.CachedTransform.position;
				}
				else if (beginPosition.x <= worldTankPosInScreenPos.x + widthTargetArea/2 &&
				         beginPosition.x >= worldTankPosInScreenPos.x - widthTargetArea/2 &&
				         beginPosition.y <= worldTankPosInScreenPos.y + heightTargetArea/2 &&
				         beginPosition.y >= worldTankPosInScreenPos.y - heightTargetArea/2)
				{
					// A press inside the box around the tank starts an aim drag, handled by OnDrag
					// in CustomUpdate.
					touchType = TouchType.Target;
				}
			}
		}
	}

	private void BackgroundButton_OnUp()
	{
		// Releases during Prepare are ignored, so touch state set on press stays until a later
		// release.
		if (levelManager.Level.CurrentLevelState != LevelState.Prepare)
		{
			// Releasing an aim drag is what fires the shot.
			if (touchType == TouchType.Target)
			{
				FireButton_OnUp();
			}

			isStretchedEnough = false;

			touchType = TouchType.None;

			// A moving tank is force-stopped on release, since MoveControl never sets
			// MovingState.None itself.
			MovingState movingState = levelManager.Level.CurrentTank.MovingState;
			if (movingState != MovingState.None)
			{
				levelManager.Level.CurrentTank.ForceStop();
			}
			OnDownActive(controlTankSprites, controlTankBackgroundSprites, false, true);
			CameraController.DisableCameraFollowOnSwipe();
			StopAllCoroutines();
		}
	}

	/// <summary>
	/// The weapons bar opens only in single player, before the shot, and during a targeting state.
	/// </summary>
	private void WeaponSelectButton_OnClick()
	{
		if (CheckOnPossobilityTankController(levelManager.Level.CurrentTank))
		{
			if (levelManager.Level.CurrentLevelState == LevelState.FirstTeamTargeting || levelManager.Level.CurrentLevelState == LevelState.SecondTeamTargeting)
			{
				IsNeedShowWeaponsBar = true;
			}
		}
	}

	private void WeaponSlot_OnWeaponSlotClick(WeaponType selectedType)
	{
		// Changes the weapon of the current tank, then closes the bar with its reverse tween.
		ChangeWeaponOn(level.CurrentTank, selectedType);
		IsNeedShowWeaponsBar = false;
	}

	private void FireButton_OnDown()
	{
	}

	/// <summary>
	/// Fires for a controllable human tank, then always updates the rare weapon count for the last
	/// selected weapon and hides the HUD.
	/// </summary>
	private void FireButton_OnUp()
	{
		if (levelManager.Level.CurrentTank != null && CheckOnPossobilityTankController(levelManager.Level.CurrentTank) && !levelManager.Level.CurrentTank.IsAI)
		{
			if (isMultiplayer)
			{
				levelManager.Level.MultiplayerFire(levelManager.Level.CurrentTank);
			}

			// The stretch is saved on the aim circle so the next drag in OnDrag starts from this
			// aim.
			levelManager.Level.CurrentTank.AimCircle.LastStretchVector = stretchVector;
			lastStretchVector = Vector3.zero;
			stretchVector = Vector3.zero;

			// Marks the tank as committed before Fire, which blocks further drags and tank control
			// for this turn.
			levelManager.Level.CurrentTank.IsReadyForShot = true;
			levelManager.Level.Fire();		
		}

		// Without a recorded selection, the first available weapon and its level become the
		// selection, so availableWeapons must not be empty here.
		if (levelManager.Level.CurrentTank.LastSelectedWeaponInfo == null)
		{
			levelManager.Level.CurrentTank.LastSelectedWeaponInfo = new AccountInfoWeapon();
			levelManager.Level.CurrentTank.LastSelectedWeaponInfo.type = availableWeapons[0].type;
			levelManager.Level.CurrentTank.LastSelectedWeaponInfo.level = levelManager.GetLevelWeaponByType((int)availableWeapons[0].type);
		}

		for (int i  = 0; i < availableWeapons.Count; i++)
		{
			if (availableWeapons[i].type == levelManager.Level.CurrentTank.LastSelectedWeaponInfo.type && availableWeapons[i].isRare)
			{
				// A rare weapon with 3 shots drops to 2; one with a single shot is removed and the
				// selection moves to the first remaining weapon.
				if (availableWeapons[i].availableShootsCount > 1)
				{
					WeaponBarInfo newInfo = new WeaponBarInfo();
					newInfo.type = availableWeapons[i].type;
					newInfo.availableShootsCount = availableWeapons[i].availableShootsCount - 1;
					newInfo.isRare = true;
					availableWeapons[i] = newInfo;
				}
				else
				{
					availableWeapons.Remove(availableWeapons[i]);
					levelManager.Level.CurrentTank.LastSelectedWeaponInfo.type = availableWeapons[0].type;
				}
				break;
			}
		}

		// Hides the whole HUD right after firing; the state machine brings it back on the next HUD
		// state change.
		SetVisibleElements(AllHudElements, false);
	}

	private void GameManager_OnGameStateChanged(GameState prevGameState, GameState currentGameState)
	{
		// Leaving Game for Menu destroys every tank UI object placed under ParentForTankUI.
		if (prevGameState == GameState.Game && currentGameState == GameState.Menu && ParentForTankUI.gameObject != null)
		{
			foreach (Transform child in ParentForTankUI.transform)
			{
				Destroy(child.gameObject);
			}
		}
	}

	private void EmojiButton_OnClick()
	{
		// Each press toggles every emoji scroll tween between its begin and end state.
		foreach (TweenPosition tween in emojiScrollTweens)
		{
			if (!tween.IsBeginStateSet)
			{
				tween.SetBeginStateDefault();
			}
			else
			{
				tween.SetEndStateDefault();
			}

		}
	}

	private void AngerEmojiButton_OnClick()
	{
	}

	private void FearEmojiButton_OnClick()
	{
	}

	private void JearEmojiButton_OnClick()
	{
	}

	private void JoyEmojiButton_OnClick()
	{
	}

	private void EmojiButtonAction (EmojiAnimationType type)
	{
		foreach (TweenPosition tween in emojiScrollTweens)
		{
			tween.SetEndStateDefault();
		}
	}

	private void TankLocationButton_OnClick()
	{
		// Flies the camera to the player tank only when it is off-screen; a press while it is
		// visible does nothing.
		if (!IsPlayerTankVisible)
		{
			CameraController.SetPosition(CameraInfo.SetCamera(1, SingletonMonoBehaviour<LevelManager>.Instance.Level.PlayerTank.CachedTransform.position, float.MaxValue, 0, null,
				CameraTweenType.ToTankFly, CameraTweenType.Default, CameraState.TweenPosition, 0f, true), true);
		}
	}

	private void TankEngine_OnMovingStateChanged(Tank tank, MovingState movingState)
	{
		// Only the player's tank moving hides or shows the moving-hide elements; other tanks are
		// ignored.
		if (tank == levelManager.Level.PlayerTank)
		{
			switch(movingState)
			{
				case MovingState.MoveLeft:
				case MovingState.MoveRight:
					SetVisibleElements(MovingHideElements, false);
					break;
				case MovingState.None:
					SetVisibleElements(MovingHideElements, true);
					break;
			}
		}
	}

	private void WeaponsBarBackButton_OnClick()
	{
		IsNeedShowWeaponsBar = false;
	}

	private void GUIOrientationManager_OnDeviceOrientationChanged(GUILayouterRotationType guiLayouterRotationType)
	{
		// The flag is updated first because every call after it reads the orientation properties.
		if (guiLayouterRotationType == GUILayouterRotationType.Landscape)
		{
			isVerticalOrientationNow = false;
		}
		else if (guiLayouterRotationType == GUILayouterRotationType.Portrait)
		{
			isVerticalOrientationNow = true;
		}

		hudEffect.ChangeEffectParentForNewOrientation(isVerticalOrientationNow);

		// Closes the bar using the new orientation's tweens; the setter does nothing if the bar
		// was already closed.
		IsNeedShowWeaponsBar = false;

		// Both slot layouters are hidden by scale until InitializeWeaponSlots next shows the
		// current one.
		weaponSlotLayouterHorizontal.gameObject.transform.localScale = Vector3.zero;
		weaponSlotLayouterVertical.gameObject.transform.localScale = Vector3.zero;

		SetVisibleElementsOnReorient();
	}

	/// <summary>
	/// Merges bonus weapons into availableWeapons and rebuilds the bar from the merged list.
	/// </summary>
	private void BonusBox_OnBonusReceived(string driverID, List<WeaponBarInfo> types, BonusType bonusType)
	{
		for (int i = 0; i < types.Count; i++)
		{
			bool used = false;

			for (int j = 0; j < availableWeapons.Count; j++)
			{
				// A type already present gains one shot and keeps its rare flag and level: Rocket
				// with 2 shots becomes 3.
				if (availableWeapons[j].type == types[i].type)
				{
					WeaponBarInfo newInfo = new WeaponBarInfo();
					newInfo.type = availableWeapons[j].type;
					newInfo.availableShootsCount = availableWeapons[j].availableShootsCount + 1;
					newInfo.isRare = availableWeapons[j].isRare;
					newInfo.level = availableWeapons[j].level;
					availableWeapons[j] = newInfo;
					used = true;
					break;
				}
			}

			if (!used)
			{
				// A new type is appended as rare with one shot, so firing it later counts it down
				// in FireButton_OnUp.
				WeaponBarInfo newInfo = new WeaponBarInfo();
				newInfo.type = types[i].type;
				newInfo.availableShootsCount = 1;
				newInfo.isRare = true;
				availableWeapons.Add(newInfo);
			}
		}
		// The rebuild trims the list to the horizontal cell count, so extra bonus weapons past the
		// last cell are dropped.
		InitializeWeaponSlots(availableWeapons);
	}

	#endregion

	#endregion
}
