/*
 * Runs the in-battle HUD. Touches on the full-screen background buttons become camera swipes or
 * zooms, movement-stick drags or aiming-stick drags. Fire, weapon, menu and emoji presses are
 * forwarded to the level. Level events such as health, timer, state changes, tank creation and
 * death, and bonuses are mirrored onto bars, arrows and panels. BackgroundButton_OnDown sets
 * touchType, and the externally called CustomUpdate dispatches on it each frame. Most visual
 * members exist as vertical and horizontal twins selected by isVerticalOrientationNow, so that
 * flag must be current before an orientation-dependent property is read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;

public partial class GameScreen : GUIScreen, IGameScreen
{
    #region Const

    /// <summary>
    /// Sprite names that ShowTurnElement puts on the turn banner, chosen by whether the new
    /// targeting state belongs to the player's team.
    /// </summary>
    private const string PLAYER_TURN_SPRITE = "pad_your_turn";
    private const string ENEMY_TURN_SPRITE = "pad_enemy_turn";
    /// <summary>
    /// Gap between weapon slots in the scroll list, in unscaled units. InitializeWeaponSlots
    /// multiplies it by multiplier and GUIManager.GuiScale, so on a retina device with GuiScale 1
    /// the gap is 30.
    /// </summary>
    private const float SCROLL_VIEW_CELLS_INTERVAL = 15.0f;
    /// <summary>
    /// Per-slot stagger handed to WeaponSlot.Init, so slot i gets i * 0.07 s. The fifth slot (i =
    /// 4) starts 0.28 s after the first.
    /// </summary>
    private const float NEXT_CELL_SHOWING_DELAY = 0.07f;
    /// <summary>
    /// Fade length written into each fadeTweenColors entry in Awake, before the same loop iteration
    /// assigns the final 0.33 s duration.
    /// </summary>
    private const float HUD_FADING_DURATION = 0.66f;
    private const int IPHONE_X_EDITOR_SIZE = 2690;

    #endregion

    #region Static events

    /// <summary>
    /// Raised by MenuButton_OnClick just before the pause popup opens, and only while the level is
    /// neither in PreFinish nor in Finish.
    /// </summary>
    public static event Action OnMenuButtonPressed;
    /// <summary>
    /// Raised at the end of every SetDrag call, so listeners hear each aiming update, including the
    /// one replayed from the lagged input when the finger lifts.
    /// </summary>
    public static event Action OnTankControl;
    /// <summary>
    /// Raised by EmojiButtonAction with the chosen emoji and the player tank's driver ID. With no
    /// subscriber, the network message is not sent either.
    /// </summary>
    public static event Action<EmojiAnimationType, string> OnEmojiButtonPressed;

    #endregion

    #region Fields

    [SerializeField] private GameObject[] spritesForDisableOnIphoneX;

    #region Menu button

    [Header("Menu button")]
    [SerializeField] private Transform menuRoot;
    /// <summary>
    /// MenuButtonCollider reads its collider from element 0 only, so this array needs at least one
    /// entry before the first background touch.
    /// </summary>
    [SerializeField] private tk2dUIItem[] menuButtons;
    /// <summary>
    /// Full-screen touch catchers. Their down and up events begin and end every swipe, zoom, aim
    /// and move gesture handled by this screen.
    /// </summary>
    [SerializeField] private tk2dUIItem[] backgroundButtons;
    [SerializeField] private tk2dUIItem weaponSelectButton;
    [SerializeField] private Transform weaponSelectTransform;
    [SerializeField] private GUILayouter[] controlElementsLayouters;
    [SerializeField] private GameObject parentForTankUI;

    #endregion

    #region Firebutton

    [Header("Firebutton")]
    [SerializeField] private tk2dUIItem fireButton;
    /// <summary>
    /// Element 0 is the sprite that EnableFireButtons and EnableDisabledFireButtons toggle.
    /// EnableDisabledFireButtons also pops it in through a TweenScale fetched from it, so that
    /// component must be present.
    /// </summary>
    [SerializeField] private tk2dSprite[] fireSprites;
    [SerializeField] private tk2dSprite[] fireDisabledSprites;
    [SerializeField] private tk2dSprite[] fireBackdroundSprites;
    [SerializeField] private GUILayoutCell fireButtonCell;
    [SerializeField] private Transform fireButtonHorizontalTransform;
    [SerializeField] private tk2dSprite fireSpriteDisabled;

    #endregion

    #region Control weapon button

    [Header("Control weapon button")]
    [SerializeField] private float lagControlTime;
    [SerializeField] private tk2dSprite controlWeaponSpriteHorizontal;
    [SerializeField] private tk2dSprite controlWeaponSpriteHorizontalBackground;
    [SerializeField] private tk2dSprite controlWeaponSpriteVertical;
    [SerializeField] private GameObject[] controlWeaponScaleObjects;
    [SerializeField] private tk2dSprite[] controlWeaponSprites;
    [SerializeField] private tk2dSprite[] controlWeaponBackdroundSprites;
    [SerializeField] private GUILayoutCell controlWeaponStickCell;
    [SerializeField] private SkeletonAnimation controlWeaponTutorialAnimation;

    #endregion

    #region Control tank button

    [Header("Control tank button")]
    [SerializeField] private tk2dSprite controlTankSpriteHorizontal;
    [SerializeField] private tk2dSprite controlTankSpriteVertical;
    /// <summary>
    /// Scaled and offset by ResizeSticks on non-retina devices so the movement stick tracks the
    /// screen's short side.
    /// </summary>
    [SerializeField] private GameObject[] controlTankScaleObjects;
    [SerializeField] private tk2dSprite[] controlTankSprites;
    [SerializeField] private tk2dSprite[] controlTankBackgroundSprites;
    [SerializeField] private GUILayoutCell controlTankStickCell;
    [SerializeField] private SkeletonAnimation controlTankTutorialAnimation;

    #endregion

    #region Timer

    [Header("Timer")]
    [SerializeField] private GUILayouter[] timerLayouters;
    /// <summary>
    /// SetTimerFillAmount writes the same fill and number to every element, one per layout variant.
    /// </summary>
    [SerializeField] private tk2dProgressBar[] timerProgressBars;
    [SerializeField] private tk2dTextMesh[] timerCounters;
    /// <summary>
    /// UpdateFuelProgresBarVolume fills each bar with the current tank's gas volume divided by its
    /// maximum.
    /// </summary>
    [SerializeField] private tk2dProgressBar[] fuelProgressBars;
    [SerializeField] private GUIControl fuelControl;
    [SerializeField] private Transform fuelTransform;

    /// <summary>
    /// Holds the tank-location buttons. They are shown only in the PlayerTankTargetingInvisible
    /// state, where a press moves the camera back to the player's tank.
    /// </summary>
    [SerializeField] private GUILayouter tankLocationLayoutersVertical;
    [SerializeField] private GUILayouter tankLocationLayoutersHorizontal;
    [SerializeField] private tk2dUIItem[] tankLocationButtons;

    #endregion

    #region Weapons

    [Header("Weapons")]
    [SerializeField] private tk2dTextMesh weaponNameVertical;
    [SerializeField] private tk2dSprite weaponIconSpriteVertical;

    [SerializeField] private tk2dTextMesh weaponNameHorizontal;
    [SerializeField] private tk2dSprite weaponIconSpriteHorizontal;
    [SerializeField] private GUILayoutCell weaponChooseCell;
    [SerializeField] private Transform weaponChooseHorizontalTransform;
    [SerializeField] private SkeletonAnimation weaponChooseTutorialAnimation;

    /// <summary>
    /// Badge on the weapon button that mirrors the current tank's ShouldViewWeaponNotification.
    /// Opening the weapons bar clears that flag and hides the badge.
    /// </summary>
    [SerializeField] private GameObject weaponSelectNotification;

    #endregion

    #region Emoji

    [Header("Emoji")]
    [SerializeField] private tk2dUIItem emojiButton;
    [SerializeField] private GUILayoutCell emojiCell;
    [SerializeField] private GUILayouter emojiLayouter;
    [SerializeField] private tk2dSlicedSprite emojiBackgroundSprite;

    [SerializeField] private tk2dUIItem evilEmojiButton;
    [SerializeField] private tk2dUIItem gloatEmojiButton;
    [SerializeField] private tk2dUIItem smileEmojiButton;
    [SerializeField] private tk2dUIItem lolEmojiButton;

    /// <summary>
    /// Start multiplies each collider size by multiplier so the emoji hit areas double on retina
    /// devices.
    /// </summary>
    [SerializeField] private BoxCollider[] emojiColliders;

    [SerializeField] private GUIControl emojiShowControl;

    #endregion

    #region Emoji showing

    [Header("Emoji showing")]
    [SerializeField] private EmojiPositionInfo[] emojiPositionInfoLeft;
    [SerializeField] private EmojiPositionInfo[] emojiPositionInfoRight;

    #endregion

    #region HidingHudElements

    [Header("HidingHudElements")]
    [SerializeField] private GUILayoutCell hudRootCell;
    [SerializeField] private GUILayoutCell[] movingHideElementsVertical;
    [SerializeField] private GUILayoutCell[] movingHideElementsHorizontal;
    [SerializeField] private GUILayoutCell[] enemyTargetingHideElementsVertical;
    [SerializeField] private GUILayoutCell[] enemyTargetingHideElementsHorizontal;
    [SerializeField] private GUILayoutCell[] enemyTargetingShowElementsVertical;
    [SerializeField] private GUILayoutCell[] enemyTargetingShowElementsHorizontal;
    /// <summary>
    /// The cell group that most HUD states show or hide together by scaling every cell to one or
    /// zero. SetVisibleElementsOnReorient copies scales between the two arrays by index, so both
    /// must line up entry for entry.
    /// </summary>
    [SerializeField] private GUILayoutCell[] allHudElementsVertical;
    [SerializeField] private GUILayoutCell[] allHudElementsHorizontal;
    [SerializeField] private GUILayoutCell[] weaponSelectCellVertical;
    [SerializeField] private GUILayoutCell[] weaponSelectCellHorizontal;

    /// <summary>
    /// Awake makes each tween fade from fully transparent white to the colour its sprite or text
    /// mesh has in the scene.
    /// </summary>
    [SerializeField] private TweenColor[] fadeTweenColors;
    [SerializeField] private GUIControl fadeControl;

    #endregion

    #region New weapons

    [Header("New weapons")]
    [SerializeField] private WeaponSlot weaponSlotPrefab;
    /// <summary>
    /// These buttons become active only when the weapons bar's opening tween finishes, and inactive
    /// when its closing tween finishes.
    /// </summary>
    [SerializeField] private tk2dUIItem[] weaponsBarBackButtons;

    [SerializeField] private TweenPosition weaponsBarTweenVertical;
    [SerializeField] private TweenColor weaponsBarFadeTweenVertical;
    [SerializeField] private List<GUILayoutCell> weaponSlotCellsVertical;
    [SerializeField] private GUILayouter weaponSlotLayouterVertical;
    [SerializeField] private float[] endPositionTweenByRowsCountVertical;

    [SerializeField] private TweenPosition weaponsBarTweenHorizontal;
    [SerializeField] private TweenColor weaponsBarFadeTweenHorizontal;
    [SerializeField] private List<GUILayoutCell> weaponSlotCellsHorizontal;
    [SerializeField] private GUILayouter weaponSlotLayouterHorizontal;
    [SerializeField] private float[] endPositionTweenByRowsCountHorizontal;

    #endregion

    #region Hud Effect

    [Header("Hud Effect")]
    [SerializeField] private HudEffect hudEffect;

    #endregion

    #region DamageInfo

    [Header("DamageInfo")]
    [SerializeField] private SharingDamageInfo sharingDamageInfo;
    [SerializeField] private GUILayoutCell damageLayoutCell;

    #endregion

    #region HUD-elements

    [Header("HUD-elements")]
    [SerializeField] private tk2dProgressBar leftTankProgressBar;
    [SerializeField] private tk2dProgressBar rightTankProgressBar;
    /// <summary>
    /// White bars that lag behind the coloured health bars. After a hit they keep the old fill, and
    /// UpdateWhiteHealthBars eases them down once StartScoringHealth has waited
    /// whiteHealthBarDecreasePause.
    /// </summary>
    [SerializeField] private tk2dProgressBar leftTankProgressBarWhite;
    [SerializeField] private tk2dProgressBar rightTankProgressBarWhite;
    [SerializeField] private float startDecreaseActionsDelay;
    [SerializeField] private TweenPosition leftTankProgressBarTweenPosition;
    [SerializeField] private TweenPosition rightTankProgressBarTweenPosition;
    /// <summary>
    /// Bar glow used by ShakeHealthBar. It jumps to its end state when a shake starts and returns
    /// to its begin state after shakDuration.
    /// </summary>
    [SerializeField] private TweenColor leftBarLuminescenceTweenColor;
    [SerializeField] private TweenColor rightBarLuminescenceTweenColor;
    [SerializeField] private tk2dTextMesh timerText;
    [SerializeField] private tk2dTextMesh leftPlayerNick;
    [SerializeField] private tk2dTextMesh rightPlayerNick;
    [SerializeField] private Transform debugBanner;
    [SerializeField] private tk2dUIScrollView weaponScrollView;
    /// <summary>
    /// Its received rect height is the slot height used for spacing slots and sizing the scroll
    /// content in InitializeWeaponSlots.
    /// </summary>
    [SerializeField] private GUILayoutCell parentCell;
    [SerializeField] private GUIControl fadingHudElements;
    [SerializeField] private tk2dSprite leftIconSprite;
    [SerializeField] private tk2dSprite rightIconSprite;

    #endregion

    #region Turns

    [Header("Turns")]
    [SerializeField] private tk2dTextMesh turnLabel;
    [SerializeField] private tk2dSprite turnSprite;
    [SerializeField] private GUIControl turnColorControl;
    [SerializeField] private TweenPosition turnShowTween;
    [SerializeField] private TweenPosition turnHideTween;

    #endregion

    #region Tank navigation arrow

    [Header("Tank navigation arrow")]
    [SerializeField] private TankNavigationArrow tankNavigationArrowPrefab;

    #endregion

    #region Waves bar setings

    [Header("Waves bar setings")]
    [SerializeField] private GUILayouter wavesBarParrentCell;
    [SerializeField] private WavesBar wavesBar;

    #endregion

    private int leftEmojiCount;
    private int rightEmojiCount;
    /// <summary>
    /// 2 on retina devices and 1 otherwise, set once in Start. It scales touch areas, emoji sizes,
    /// debug banner, turn tween offsets and slot spacing.
    /// </summary>
    private float multiplier;
    /// <summary>
    /// Aim strength in the range 0 to 1, equal to the current stretch divided by maxStretch.
    /// SetDrag computes it, and ChangeWeaponOn and CheckControlsState reuse it.
    /// </summary>
    private float dragRatio;
    private float currentStretch;
    /// <summary>
    /// Stretch at the start of an aim gesture. OnDrag adds the finger movement to it, so a new
    /// gesture continues from the tank's last stored aim instead of from zero.
    /// </summary>
    private Vector3 lastStretchVector;
    private Vector3 stretchVector;
    /// <summary>
    /// Screen position in pixels where the current gesture began. The touch-area tests and OnDrag's
    /// delta are measured from it.
    /// </summary>
    private Vector3 beginPosition;
    private Vector3 previousSwipePosition;
    private Vector3 beginCameraPosition;
    /// <summary>
    /// World position of the movement stick sprite at gesture start. MoveControl measures the
    /// finger offset from this point.
    /// </summary>
    private Vector3 startTankControlPosition;
    private bool isStretchedEnough;
    private bool isMultiplayer;
    private DateTime beginTime;
    private CameraController cameraController;
    /// <summary>
    /// Gesture mode set on touch down: Tap, Swipe, Zoom, TankControl, Target or None. CustomUpdate
    /// dispatches on it every frame, and several methods reset it to None to cancel a gesture.
    /// </summary>
    private TouchType touchType;
    private LevelManager levelManager;
    private MultiplayerManager multiplayerManager;
    private Level level;
    /// <summary>
    /// Set in the Prepare state and by DeactiveHudOnFire, and cleared when a targeting state
    /// begins. While set, OnDrag and MoveControl ignore input.
    /// </summary>
    private bool isControlsDisable;
    /// <summary>
    /// Selects between the vertical and horizontal twin of most orientation-dependent fields. It is
    /// read from GUIOrientationManager in Start and updated by the orientation handler.
    /// </summary>
    private bool isVerticalOrientationNow;

    /// <summary>
    /// Touch-area sizes around the aim pin and movement stick. Start converts them to screen pixels
    /// with multiplier / GuiScale; for example, a non-retina device with GuiScale 0.5 turns 240
    /// into 480.
    /// </summary>
    [SerializeField] private float heightTargetArea = 240;
    [SerializeField] private float widthTargetArea = 250;
    [SerializeField] private float heightMovementArea = 120;
    [SerializeField] private float widthMovementArea = 125;
    private float minStretch = 20;
    /// <summary>
    /// Start overwrites this with half of the converted widthTargetArea, which makes the aim
    /// stick's reach equal to half the touch area.
    /// </summary>
    private float maxStretch = 80;
    /// <summary>
    /// MoveControl reports no movement while the finger is closer than this to the stick's start
    /// position.
    /// </summary>
    private float minStretchMove = 20;
    private float maxStretchMove = 80;
    /// <summary>
    /// Seed direction for the aim when a level prepares. CheckControlsState mirrors x for flipped
    /// tanks and clamps the length to half of maxStretch. Only its 45-degree direction survives;
    /// with maxStretch 125 the seed is about (44.2, 44.2).
    /// </summary>
    private Vector3 startTankControlVector = new Vector3(3500, 3500, 0);
    [SerializeField] private float showingDelayVertical = 0.1f;
    [SerializeField] private int weaponsInRowCountVertical = 4;
    [SerializeField] private float rowAdditionalDelayVertical = 0.2f;
    [SerializeField] private float showingDelayHorizontal = 0.1f;
    [SerializeField] private int weaponsInRowCountHorizontal = 4;
    [SerializeField] private float rowAdditionalDelayHorizontal = 0.2f;

    /// <summary>
    /// Rate per second at which healthBarAnimationFactor grows. At 1, the catch-up finishes in a
    /// little over one second.
    /// </summary>
    [SerializeField] private float whiteHealthBarDecreaseSpeed = 1f;
    [SerializeField] private float whiteHealthBarDecreasePause = 1f;

    [SerializeField] private float healthBarShakeDuration = 0.3f;
    [SerializeField] private float healthBarMaxShakeAmplitude = 10f;
    private float leftPlayerHealthPointsPreviousValue;
    private float rightPlayerHealthPointsPreviousValue;
    private bool isNeedDecreaseWhiteProgressBars;
    /// <summary>
    /// Lerp factor for the white-bar catch-up. It grows from 0 and, once above 1, ends the
    /// animation and resets to 0.
    /// </summary>
    private float healthBarAnimationFactor;

    /// <summary>
    /// Pool of instantiated weapon slots shared by both orientations. It grows when more weapons
    /// arrive, and surplus slots are deactivated rather than destroyed.
    /// </summary>
    private List<WeaponSlot> weaponSlotsVertical = new List<WeaponSlot>();
    private List<WeaponSlot> weaponSlotsHorizontal = new List<WeaponSlot>();
    private HudElementsState currentHudElementsState;

    private DateTime startAutoFireTime;
    private DateTime startReleaseTime;
    /// <summary>
    /// Backing value for the write-only IsNeedShowWeaponsBar, letting the setter act only on a real
    /// change.
    /// </summary>
    private bool isNeedShowWeaponsBar;

    /// <summary>
    /// Parallel to musicRadioKeys: the same index selects a track and its radio version.
    /// </summary>
    private string[] musicKeys = new string[] { "musicInGame_0" };
    private string[] musicRadioKeys = new string[] { "musicInGame_0_radio" };
    /// <summary>
    /// Index of the track now playing, with -1 meaning none. StopMusicWithKey ignores indices
    /// outside musicKeys, so -1 is a no-op.
    /// </summary>
    private int curentMusicIndex = -1;
    /// <summary>
    /// Built in Start from the opened or debug weapons. In debug-weapon mode, InitializeWeaponSlots
    /// always shows this list instead of the tank's.
    /// </summary>
    private List<WeaponBarInfo> startAvailableWeapon;

    /// <summary>
    /// One arrow per created tank, kept in creation order. Each arrow receives the whole list
    /// whenever it changes.
    /// </summary>
    private List<TankNavigationArrow> tankNavigationArrows = new List<TankNavigationArrow>();

    private bool isInitialized;
    /// <summary>
    /// Records whether the HUD cells were last made visible. SetVisibleHudElements uses it to avoid
    /// restarting the fade on repeated show requests.
    /// </summary>
    private bool isHUDWasVisible;
    /// <summary>
    /// True while the fire button is ready to fire. FireButton_OnUp only marks the tank ready and
    /// hides the HUD when this is set.
    /// </summary>
    private bool isFireButtonActive;

    private static int achievementIndex;
    private static int popupIndex = 0;

    [Header("Debuge Health Bar")]
    [SerializeField] private Vector3 shakAmpl = new Vector3(10, 0, 0);
    [SerializeField] private float shakDuration = 0.3f;
    #endregion

    #region Properties

    public UnityEngine.Transform SelectButtonTransform { get { return weaponSelectTransform; } }

    /// <summary>
    /// Orientation-dependent views that return the weapon label and icon of the layout now shown.
    /// </summary>
    public tk2dTextMesh WeaponName { get { return isVerticalOrientationNow ? weaponNameVertical : weaponNameHorizontal; } }
    public tk2dSprite WeaponIconSprite { get { return isVerticalOrientationNow ? weaponIconSpriteVertical : weaponIconSpriteHorizontal; } }

    public SharingDamageInfo SharingDamageInfo { get { return sharingDamageInfo; } }
    /// <summary>
    /// Fetched lazily from GameManager on first read and cached afterwards. CheckHudElementsState
    /// uses the CameraController singleton directly instead.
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

    public GameObject ParentForTankUI { get { return parentForTankUI; } }
    public GUILayoutCell ControlWeaponStickCell { get { return controlWeaponStickCell; } }
    public GUILayoutCell ControlTankStickCell { get { return controlTankStickCell; } }
    public GUILayoutCell WeaponChooseCell { get { return weaponChooseCell; } }
    public GUILayoutCell FireButtonCell { get { return fireButtonCell; } }

    /// <summary>
    /// Tutorial anchors that always return horizontal-layout objects, except
    /// ControlTankStickTransform, which follows ControlTankSprite and so the current orientation.
    /// </summary>
    public Transform ControlWeaponStickTransform { get { return controlWeaponSpriteHorizontalBackground.CachedTransform; } }
    public Transform ControlTankStickTransform { get { return ControlTankSprite.CachedTransform; } }
    public Transform FireButtonTransform { get { return fireButtonHorizontalTransform; } }
    public Transform WeaponChooseTransform { get { return weaponChooseHorizontalTransform; } }
    public Transform FuelTransform { get { return fuelTransform; } }
    /// <summary>
    /// Exposes the single slot pool, which InitializeWeaponSlots fills for whichever orientation is
    /// active.
    /// </summary>
    public List<WeaponSlot> WeaponSlots { get { return weaponSlotsHorizontal; } }
    public GUILayoutCell DamageLayoutCell { get { return damageLayoutCell; } }
    public List<TankNavigationArrow> TankNavigationArrows { get { return tankNavigationArrows; } }
    public SkeletonAnimation ControlTankTutorialAnimation { get { return controlTankTutorialAnimation; } }
    public SkeletonAnimation ControlWeaponTutorialAnimation { get { return controlWeaponTutorialAnimation; } }
    public SkeletonAnimation WeaponChooseTutorialAnimation { get { return weaponChooseTutorialAnimation; } }

    private LevelManager CachedLevelManager
    {
        get
        {
            if (cachedLevelManager == null)
            {
                cachedLevelManager = SingletonMonoBehaviour<LevelManager>.Instance;
            }

            return cachedLevelManager;
        }
    }

    private tk2dSprite ControlTankSprite { get { return isVerticalOrientationNow ? controlTankSpriteVertical : controlTankSpriteHorizontal; } }
    private tk2dSprite ControlWeaponSprite { get { return isVerticalOrientationNow ? controlWeaponSpriteVertical : controlWeaponSpriteHorizontal; } }

    /// <summary>
    /// Caches the LevelManager's level on first read and returns that same instance afterwards.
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

    /// <summary>
    /// The position tween is always the horizontal one, while the fade tween, slot cells and timing
    /// values follow the current orientation.
    /// </summary>
    private TweenPosition WeaponsBarTween { get { return weaponsBarTweenHorizontal; } }
    private TweenColor WeaponsBarFadeTween { get { return isVerticalOrientationNow ? weaponsBarFadeTweenVertical : weaponsBarFadeTweenHorizontal; } }
    private List<GUILayoutCell> WeaponSlotCells { get { return isVerticalOrientationNow ? weaponSlotCellsVertical : weaponSlotCellsHorizontal; } }
    private float ShowingDelay { get { return isVerticalOrientationNow ? showingDelayVertical : showingDelayHorizontal; } }
    private int WeaponsInRowCount { get { return isVerticalOrientationNow ? weaponsInRowCountVertical : weaponsInRowCountHorizontal; } }
    private float RowAdditionalDelay { get { return isVerticalOrientationNow ? rowAdditionalDelayVertical : rowAdditionalDelayHorizontal; } }
    private float[] EndPositionTweenByRowsCount { get { return endPositionTweenByRowsCountVertical; } }

    /// <summary>
    /// Opens or closes the weapons bar, acting only on a change. Opening activates the bar,
    /// refreshes its slots from the current tank and clears the weapon badge. Closing plays the
    /// tweens backwards and deactivates the bar when they finish. Each call replaces the finish
    /// delegate, so only the handler for the latest direction runs.
    /// </summary>
    public bool IsNeedShowWeaponsBar
    {
        set
        {
            if (isNeedShowWeaponsBar != value)
            {
                isNeedShowWeaponsBar = value;

                // A tween that is not reversed plays towards its open state, and a reversed one
                // plays back towards closed.
                WeaponsBarTween.IsReversed = !value;
                WeaponsBarFadeTween.IsReversed = !value;

                // The bar is activated before the tween plays so the opening is visible. On close,
                // deactivation waits for the finish delegate.
                if (value)
                {
                    WeaponsBarTween.gameObject.SetActive(value);
                }
                // The lambda captures value, so the back buttons follow the direction this call
                // requested.
                WeaponsBarTween.SetOnFinishedDelegate((a) =>
                {
                    foreach (var weaponsBarBackButton in weaponsBarBackButtons)
                    {
                        weaponsBarBackButton.gameObject.SetActive(value);
                    }

                    if (!value)
                    {
                        WeaponsBarTween.gameObject.SetActive(value);
                    }
                });

                if (value)
                {
                    InitializeWeaponSlots(Level.CurrentTank.AvailableWeapons);
                    Level.CurrentTank.ShouldViewWeaponNotification = false;
                    weaponSelectNotification.gameObject.SetActive(Level.CurrentTank.ShouldViewWeaponNotification);
                }

                // Enabling both tweens starts them in the direction set above.
                WeaponsBarTween.enabled = true;
                WeaponsBarFadeTween.enabled = true;
            }
        }
    }

    private GUILayouter TankLocationLayouters { get { return isVerticalOrientationNow ? tankLocationLayoutersVertical : tankLocationLayoutersHorizontal; } }

    private GUILayoutCell[] MovingHideElements { get { return isVerticalOrientationNow ? movingHideElementsVertical : movingHideElementsHorizontal; } }
    private GUILayoutCell[] EnemyTargetingHideElements { get { return isVerticalOrientationNow ? enemyTargetingHideElementsVertical : enemyTargetingHideElementsHorizontal; } }
    private GUILayoutCell[] EnemyTargetingShowElements { get { return isVerticalOrientationNow ? enemyTargetingShowElementsVertical : enemyTargetingShowElementsHorizontal; } }
    private GUILayoutCell[] AllHudElements { get { return isVerticalOrientationNow ? allHudElementsVertical : allHudElementsHorizontal; } }
    private GUILayoutCell[] WeaponSelectCell { get { return isVerticalOrientationNow ? weaponSelectCellVertical : weaponSelectCellHorizontal; } }

    /// <summary>
    /// The setter applies the new state only when it differs. SetVisibleElementsOnReorient calls
    /// SetCurrentHudElementsState directly to reapply an unchanged state.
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

    private BoxCollider weaponSelectButtonCollider;
    /// <summary>
    /// Colliders fetched on first use and cached. BackgroundButton_OnDown disables them for the
    /// length of a gesture, and BackgroundButton_OnUp re-enables them.
    /// </summary>
    private BoxCollider WeaponSelectButtonCollider { get { if (weaponSelectButtonCollider == null) { weaponSelectButtonCollider = weaponSelectButton.GetComponent<BoxCollider>(); } return weaponSelectButtonCollider; } }
    private BoxCollider fireButtonCollider;
    private BoxCollider FireButtonCollider { get { if (fireButtonCollider == null) { fireButtonCollider = fireButton.GetComponent<BoxCollider>(); } return fireButtonCollider; } }
    private BoxCollider emojiButtonCollider;
    private BoxCollider EmojiButtonCollider { get { if (emojiButtonCollider == null) { emojiButtonCollider = emojiButton.GetComponent<BoxCollider>(); } return emojiButtonCollider; } }
    private BoxCollider menuButtonCollider;
    private BoxCollider MenuButtonCollider { get { if (menuButtonCollider == null) { menuButtonCollider = menuButtons[0].GetComponent<BoxCollider>(); } return menuButtonCollider; } }
    private LevelManager cachedLevelManager;
    private ProgressManager cachedProgressManager;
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

    /// <summary>
    /// Updated each CustomUpdate outside tutorials. TankLocationButton_OnClick moves the camera
    /// only while it is false.
    /// </summary>
    public bool IsPlayerTankVisible { get; set; }

    #endregion

    #region Unity lifecycle

    private void Awake()
    {
        multiplayerManager = SingletonMonoBehaviour<MultiplayerManager>.Instance;
        levelManager = SingletonMonoBehaviour<LevelManager>.Instance;

        // Fixed once here, so the multiplayer checks in the controller test and in MoveControl
        // follow the level type at Awake.
        isMultiplayer = levelManager.CurrentLevelType == LevelType.Multiplayer;

        // Prepares each HUD fade tween to go from transparent to the element's authored colour.
        for (int i = 0, n = fadeTweenColors.Length; i < n; i++)
        {
            var fadeTweenColor = fadeTweenColors[i];
            fadeTweenColor.duration = HUD_FADING_DURATION;

            var tk2dSprite = fadeTweenColor.gameObject.GetComponent<tk2dBaseSprite>();

            if (tk2dSprite != null)
            {
                // The sprite colour is tried first, then the text-mesh colour. If the object has
                // neither, the tween's end colour is left as configured.
                fadeTweenColor.endColor = tk2dSprite.color;
            }
            else
            {
                var tk2dTextMesh = fadeTweenColor.gameObject.GetComponent<tk2dTextMesh>();

                if (tk2dTextMesh != null)
                {
                    fadeTweenColor.endColor = tk2dTextMesh.color;
                }
            }

            // The fade starts from fully transparent white, so showing the HUD fades elements in
            // from invisible.
            fadeTweenColor.beginColor = new Color32(255, 255, 255, 0);

            fadeTweenColor.duration = 0.33f;
        }

        // The menu stays hidden at zero scale until Level_OnLevelStateChanged sees the level leave
        // Prepare, which does not happen in tutorials.
        menuRoot.localScale = Vector3.zero;
    }

    private void Start()
    {
        // Tournament levels hide the HUD root cell and give it zero layout size, so it takes no
        // space.
        if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.LevelTournament)
        {
            hudRootCell.gameObject.SetActive(false);
            hudRootCell.SizeValue = 0;
        }

        isVerticalOrientationNow = GUIOrientationManager.CurrentRotationType == GUILayouterRotationType.Portrait;
        // Touch areas are converted into screen pixels before maxStretch is derived from them.
        // ResizeSticks below depends on this order.
        multiplier = tk2dSystem.IsRetina ? 2 : 1;
        heightTargetArea *= multiplier / GUIManager.GuiScale;
        widthTargetArea *= multiplier / GUIManager.GuiScale;
        heightMovementArea *= multiplier / GUIManager.GuiScale;
        widthMovementArea *= multiplier / GUIManager.GuiScale;
        emojiBackgroundSprite.dimensions *= multiplier;
        debugBanner.gameObject.SetActive(false);
        debugBanner.transform.localScale *= multiplier;

        // With the default width of 250 and a factor of 1, maxStretch becomes 125, which caps both
        // the aim vector and the pin offset.
        maxStretch = widthTargetArea / 2.0f;
        maxStretchMove = widthMovementArea / 2.0f;

        // Snaps the weapons bar to its closed pose without animating.
        WeaponsBarTween.SetBeginStateImmediately();
        WeaponsBarFadeTween.SetBeginStateImmediately();

        // Prepare hides all HUD cells and the tank-location buttons until play starts.
        CurrentHudElementsState = HudElementsState.Prepare;

        foreach (var weaponsBarBackButton in weaponsBarBackButtons)
        {
            weaponsBarBackButton.gameObject.SetActive(false);
        }

        ResizeSticks();

        foreach (var controlElementLayouter in controlElementsLayouters)
        {
            controlElementLayouter.gameObject.SetActive(true);
        }

        // Debug weapon types are stored as integers and cast to WeaponType.
        var debugWeapons = new List<WeaponType>();

        for (int i = 0; i < SingletonMonoBehaviour<DebugManager>.Instance.DebugWeaponTypes.Length; i++)
        {
            debugWeapons.Add((WeaponType)SingletonMonoBehaviour<DebugManager>.Instance.DebugWeaponTypes[i]);
        }

        foreach (var collider in emojiColliders)
        {
            collider.size *= multiplier;
        }

        // Builds the starting slot list: debug weapons or the player's opened weapons. Swords are
        // excluded, and each entry is given one shot.
        var availableWeaponTypes = SingletonMonoBehaviour<DebugManager>.Instance.IsEnableDebugWeaponTypes
                                          ? debugWeapons
                                          : new List<WeaponType>(CachedProgressManager.OpenedWeapons);
        startAvailableWeapon = new List<WeaponBarInfo>();

        foreach (var type in availableWeaponTypes)
        {
            if (type != WeaponType.Sword)
            {
                var info = new WeaponBarInfo();
                info.type = type;
                info.availableShootsCount = 1;
                startAvailableWeapon.Add(info);
            }
        }

        InitializeWeaponSlots(startAvailableWeapon);

        WeaponsBarTween.gameObject.SetActive(false);

        // The half-second delay gives the level time to provide a current tank. The callback
        // null-checks the manager, level and tank, and does nothing if any of them is missing.
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            if (levelManager != null && levelManager.Level != null && levelManager.Level.CurrentTank != null)
            {
                var tank = levelManager.Level.CurrentTank;
                UpdateFuelProgresBarVolume(tank);
                emojiLayouter.gameObject.SetActive(Level.LevelType == LevelType.Multiplayer);
            }
        }, 0.5f);

        // Starts with the emoji picker hidden.
        EmojiesControl(true);

        // Picks a random index in the range 0 to musicKeys.Length - 1; with the single key here it
        // is always 0.
        PlayMusicWithKey(UnityEngine.Random.Range(0, musicKeys.Length));

        // Turn-banner travel distances are doubled on retina devices.
        turnHideTween.endPosition *= multiplier;
        turnShowTween.endPosition *= multiplier;

        leftBarLuminescenceTweenColor.SetBeginStateImmediately();
        rightBarLuminescenceTweenColor.SetBeginStateImmediately();
        fuelControl.ShowImmediately();

        damageLayoutCell.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every handler added here is removed in OnDisable. Many sources are static events that would
    /// otherwise keep calling this screen after it is disabled.
    /// </summary>
    private void OnEnable()
    {
        foreach (var backgroundButton in backgroundButtons)
        {
            backgroundButton.OnDown += BackgroundButton_OnDown;
            backgroundButton.OnUp += BackgroundButton_OnUp;
        }

        foreach (var menuButton in menuButtons)
        {
            menuButton.OnClick += MenuButton_OnClick;
        }

        fireButton.OnUp += FireButton_OnUp;
        fireButton.OnDown += FireButton_OnDown;

        weaponSelectButton.OnClick += WeaponSelectButton_OnClick;

        TankEngine.OnMovingStateChanged += TankEngine_OnMovingStateChanged;

        foreach (var button in tankLocationButtons)
        {
            button.OnClick += TankLocationButton_OnClick;
        }

        emojiButton.OnClick += EmojiButton_OnClick;

        evilEmojiButton.OnClick += EvilEmojiButton_OnClick;
        gloatEmojiButton.OnClick += GloatEmojiButton_OnClick;
        smileEmojiButton.OnClick += SmileEmojiButton_OnClick;
        lolEmojiButton.OnClick += LolEmojiButton_OnClick;

        // Resets the control visuals: the timer is hidden, both sticks go idle with their pins
        // recentred, and the fire button shows its idle look.
        SetTimerActive(false);
        OnDownActive(controlTankSprites, controlTankBackgroundSprites, false, true);
        OnDownActive(controlWeaponSprites, controlWeaponBackdroundSprites, false, true);
        OnDownActive(fireSprites, fireBackdroundSprites, false);

        foreach (var weaponsBarBackButton in weaponsBarBackButtons)
        {
            weaponsBarBackButton.OnClick += WeaponsBarBackButton_OnClick;
        }

        TankNavigationArrow.OnTankNavigationArrowPressed += TankNavigationArrow_OnTankNavigationArrowPressed;
        WeaponSlot.OnWeaponSlotClick += WeaponSlot_OnWeaponSlotClick;
        Tank.OnHealthChanged += Tank_OnHealthChanged;
        Level.OnTimerChanged += Level_OnTimerChanged;
        Level.OnLevelStateChanged += Level_OnLevelStateChanged;
        Level.OnApplyHitBeforeTargeting += Level_OnApplyHitBeforeTargeting;
        LevelManager.OnRestartLevel += LevelManager_OnRestartLevel;

        GUIPopup.OnShow += GUIPopup_OnShow;
        GUIPopup.OnHideActivePopup += GUIPopup_OnHide;
        CustomGUI.OnDebugGUI += CustomGUI_OnDebugGUI;

        Level.OnTankCreate += Level_OnTankCreate;
        Level.OnTankDeathEvent += Level_OnTankDeathEvent;
        LevelTournamentWave.OnGeneralTankHealthChange += LevelTournamentWave_OnGeneralTankHealthChange;
        LevelTournamentWave.OnPlayerTankCreate += LevelTournamentWave_OnPlayerTankCreate;
        BonusBox.OnBonusReceived += BonusBox_OnBonusReceived;
        weaponSelectNotification.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        foreach (var backgroundButton in backgroundButtons)
        {
            backgroundButton.OnDown -= BackgroundButton_OnDown;
            backgroundButton.OnUp -= BackgroundButton_OnUp;
        }

        foreach (var menuButton in menuButtons)
        {
            menuButton.OnClick -= MenuButton_OnClick;
        }

        fireButton.OnUp -= FireButton_OnUp;
        fireButton.OnDown -= FireButton_OnDown;

        weaponSelectButton.OnClick -= WeaponSelectButton_OnClick;

        TankEngine.OnMovingStateChanged -= TankEngine_OnMovingStateChanged;

        foreach (var button in tankLocationButtons)
        {
            button.OnClick -= TankLocationButton_OnClick;
        }

        emojiButton.OnClick -= EmojiButton_OnClick;

        evilEmojiButton.OnClick -= EvilEmojiButton_OnClick;
        gloatEmojiButton.OnClick -= GloatEmojiButton_OnClick;
        smileEmojiButton.OnClick -= SmileEmojiButton_OnClick;
        lolEmojiButton.OnClick -= LolEmojiButton_OnClick;

        foreach (var weaponsBarBackButton in weaponsBarBackButtons)
        {
            weaponsBarBackButton.OnClick -= WeaponsBarBackButton_OnClick;
        }

        TankNavigationArrow.OnTankNavigationArrowPressed -= TankNavigationArrow_OnTankNavigationArrowPressed;
        WeaponSlot.OnWeaponSlotClick -= WeaponSlot_OnWeaponSlotClick;
        Tank.OnHealthChanged -= Tank_OnHealthChanged;
        Level.OnTimerChanged -= Level_OnTimerChanged;
        Level.OnLevelStateChanged -= Level_OnLevelStateChanged;
        Level.OnApplyHitBeforeTargeting -= Level_OnApplyHitBeforeTargeting;
        LevelManager.OnRestartLevel -= LevelManager_OnRestartLevel;

        GUIPopup.OnShow -= GUIPopup_OnShow;
        GUIPopup.OnHideActivePopup -= GUIPopup_OnHide;

        CustomGUI.OnDebugGUI -= CustomGUI_OnDebugGUI;

        Level.OnTankCreate -= Level_OnTankCreate;
        Level.OnTankDeathEvent -= Level_OnTankDeathEvent;
        LevelTournamentWave.OnGeneralTankHealthChange -= LevelTournamentWave_OnGeneralTankHealthChange;
        LevelTournamentWave.OnPlayerTankCreate -= LevelTournamentWave_OnPlayerTankCreate;
        BonusBox.OnBonusReceived -= BonusBox_OnBonusReceived;
        // Stops the track started in Start so battle music does not outlive the screen.
        StopMusicWithKey(curentMusicIndex);
    }

    /// <summary>
    /// Per-frame entry point called from outside rather than by Unity's Update. A TankControl
    /// gesture on a frozen or disabled tank falls through to OnTouch, which turns it into a Swipe
    /// and pans the camera.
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

        // Tutorials manage the HUD state themselves, so the automatic state check is skipped
        // there.
        if (Level.LevelType != LevelType.LevelTutorial) CheckHudElementsState();

        if (isNeedDecreaseWhiteProgressBars)
        {
            UpdateWhiteHealthBars();
        }
    }

    /// <summary>
    /// Eases each white bar towards its coloured bar with a lerp factor that grows every frame. The
    /// gap therefore closes faster as it shrinks. At speed 1 and 60 fps the factor starts at about
    /// 0.017 and passes 1 after about 60 frames, which snaps the bars together and stops the
    /// animation.
    /// </summary>
    private void UpdateWhiteHealthBars()
    {
        if (healthBarAnimationFactor > 1)
        {
            isNeedDecreaseWhiteProgressBars = false;
            healthBarAnimationFactor = 0;

            // Records the settled fills once the catch-up is over.
            leftPlayerHealthPointsPreviousValue = leftTankProgressBar.fillAmount;
            rightPlayerHealthPointsPreviousValue = rightTankProgressBar.fillAmount;

            return;
        }

        healthBarAnimationFactor += Time.deltaTime * whiteHealthBarDecreaseSpeed;

        rightTankProgressBarWhite.fillAmount = Mathf.Lerp(rightTankProgressBarWhite.fillAmount, rightTankProgressBar.fillAmount, healthBarAnimationFactor);
        leftTankProgressBarWhite.fillAmount = Mathf.Lerp(leftTankProgressBarWhite.fillAmount, leftTankProgressBar.fillAmount, healthBarAnimationFactor);
    }

    #endregion

    #region Control state

    /// <summary>
    /// Shows or hides the fire button and its cell by both activation and scale, and shows the
    /// disabled sprite in the opposite case. The UI item itself is always left enabled.
    /// </summary>
    public void EnableFireButtons(bool isEnable)
    {
        fireButton.gameObject.SetActive(isEnable);
        fireButton.gameObject.transform.localScale = isEnable ? Vector3.one : Vector3.zero;
        fireButton.enabled = true;

        if (isEnable)
        {
            fireSprites[0].gameObject.SetActive(isEnable);
        }

        FireButtonCell.gameObject.SetActive(isEnable);
        FireButtonCell.gameObject.transform.localScale = isEnable ? Vector3.one : Vector3.zero;
        fireSpriteDisabled.gameObject.SetActive(!isEnable);
        fireSpriteDisabled.gameObject.transform.localScale = !isEnable ? Vector3.one : Vector3.zero;
    }

    /// <summary>
    /// The parameter works the other way round: true shows the disabled sprite and hides the live
    /// one. Only when isFireButtonActive actually flips does it cancel the current gesture and
    /// either pop the live sprite in with its scale tween or zero its scale.
    /// </summary>
    public void EnableDisabledFireButtons(bool isEnable)
    {
        fireSprites[0].gameObject.SetActive(!isEnable);
        if (isFireButtonActive != !isEnable)
        {
            touchType = TouchType.None;
            if (!isEnable)
            {
                TweenScale inScale = fireSprites[0].GetComponent<TweenScale>();
                inScale.ResetTween();
                inScale.enabled = true;
            }
            else
            {
                fireSprites[0].gameObject.transform.localScale = Vector3.zero;
            }
            isFireButtonActive = !isEnable;
        }

        fireSpriteDisabled.gameObject.SetActive(isEnable);
        fireSpriteDisabled.gameObject.transform.localScale = isEnable ? Vector3.one : Vector3.zero;
        // A sorting order of 10 draws the disabled sprite above the live one while it is shown.
        fireSpriteDisabled.SortingOrder = (isEnable) ? 10 : 0;
    }

    public void EnableMenuButtons(bool isEnable)
    {
        menuRoot.gameObject.SetActive(isEnable);
        foreach (var menuButton in menuButtons)
        {
            menuButton.gameObject.SetActive(isEnable);
            menuButton.gameObject.transform.localScale = isEnable ? Vector3.one : Vector3.zero;
        }
    }

    /// <summary>
    /// Looks up the weapon by type. On success it swaps it onto the tank and re-sends the stored
    /// dragRatio and the player's angle so the trajectory is redrawn. The default level of -1 is
    /// passed through to Tank.ChangeWeapon. In tutorials, the choice is reported even when the
    /// lookup fails.
    /// </summary>
    public void ChangeWeaponOn(Tank tank, WeaponType weaponType, int weaponLevel = -1)
    {
        var weapon = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(weaponType);
        if (weapon != null)
        {
            tank.ChangeWeapon(weapon, weaponLevel);
            levelManager.Level.OnDragWeapon(dragRatio, Level.PlayerTank.Angle);
        }
        else
        {
            CustomDebug.LogWarning("WEAPON IS NULL");
        }

        if (levelManager.CurrentLevelType == LevelType.LevelTutorial)
        {
            ((LevelTutorial)Level).WeaponChoosen(weaponType);
        }
    }

    public void SetWeaponIcon(string iconName)
    {
        WeaponIconSprite.SetSprite(iconName);
    }

    public void SetWeaponName(string name)
    {

    }

    /// <summary>
    /// Returns the first free emoji position on the requested side, or that side's first position
    /// when none is free.
    /// </summary>
    public EmojiPositionInfo GetPositionForEmoji(bool isFromLeft)
    {
        if (isFromLeft)
        {
            return FindEmojiPosition(emojiPositionInfoLeft);
        }

        return FindEmojiPosition(emojiPositionInfoRight);
    }

    /// <summary>
    /// Shows or hides every timer layout by scale, so the objects stay active.
    /// </summary>
    public void SetTimerActive(bool isActive)
    {
        foreach (var timerLayouter in timerLayouters)
        {
            timerLayouter.gameObject.transform.localScale = isActive ? Vector3.one : Vector3.zero;
        }
    }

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

    /// <summary>
    /// Cancels everything when a shot starts: it disables controls, hides all cells, ends the
    /// gesture, stops the tank and zeroes both stretch vectors. StopAllCoroutines also stops
    /// pending SetDragCoroutine and StartScoringHealth runs, so no lagged aim arrives after the
    /// shot.
    /// </summary>
    public void DeactiveHudOnFire()
    {
        isControlsDisable = true;
        SetVisibleElements(AllHudElements, false);
        isStretchedEnough = false;
        touchType = TouchType.None;
        levelManager.Level.CurrentTank.MovingState = MovingState.None;
        stretchVector = Vector3.zero;
        Level.PlayerTank.StretchVector = Vector3.zero;
        StopAllCoroutines();
    }

    /// <summary>
    /// Fills every fuel bar with the gas ratio; for example, 30 units left of 120 gives 0.25.
    /// Passing isScaleBar also plays the fuel control's show animation.
    /// </summary>
    public void UpdateFuelProgresBarVolume(Tank tank, bool isScaleBar = false)
    {
        foreach (var fuelProgressBar in fuelProgressBars)
        {
            fuelProgressBar.fillAmount = tank.Engine.GasTankVolume / tank.Engine.MaxGasTankVolume;
        }

        if (isScaleBar)
        {
            fuelControl.Show();
        }
    }

    /// <summary>
    /// These four methods forward effect toggles to hudEffect without changing any state of their
    /// own.
    /// </summary>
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
    /// Shows one slot per weapon in a vertical scroll list, reusing pooled slots and instantiating
    /// only the extra ones. In debug-weapon mode the argument is ignored in favour of
    /// startAvailableWeapon. The list is copied, so later changes to the caller's list do not
    /// affect the loop.
    /// </summary>
    public void InitializeWeaponSlots(List<WeaponBarInfo> inWeaponTypes)
    {
        var weaponTypes = new List<WeaponBarInfo>(SingletonMonoBehaviour<DebugManager>.Instance.IsEnableDebugWeaponTypes ? startAvailableWeapon : inWeaponTypes);
        // Only the current orientation's slot layouter is shown; the other is collapsed to zero
        // scale.
        weaponSlotLayouterHorizontal.gameObject.transform.localScale = isVerticalOrientationNow ? Vector3.zero : Vector3.one;
        weaponSlotLayouterVertical.gameObject.transform.localScale = isVerticalOrientationNow ? Vector3.one : Vector3.zero;

        // Hides pooled slots beyond the new count; for example, with 6 pooled slots and 4 weapons,
        // slots 4 and 5 are deactivated.
        for (int i = weaponTypes.Count, n = weaponSlotsHorizontal.Count; i < n; i++)
        {
            weaponSlotsHorizontal[i].gameObject.SetActive(false);
        }

        for (int i = 0, n = weaponTypes.Count; i < n; i++)
        {
            WeaponSlot weaponSlot;

            if (i < weaponSlotsHorizontal.Count)
            {
                weaponSlot = weaponSlotsHorizontal[i];
            }
            else
            {
                weaponSlot = (WeaponSlot)Instantiate(weaponSlotPrefab);
                weaponSlotsHorizontal.Add(weaponSlot);
            }

            weaponSlot.transform.parent = weaponScrollView.contentContainer;
            // Slots stack downward with a step of the cell height plus the scaled interval. With a
            // height of 100, interval 15, multiplier 2 and GuiScale 1, the step is 130 and slot 3
            // sits at y = -390.
            weaponSlot.transform.localPosition = Vector3.zero + Vector3.down * (parentCell.ReceivedRect.height / GUIManager.GuiScale + SCROLL_VIEW_CELLS_INTERVAL * multiplier) * i * GUIManager.GuiScale;
            weaponSlot.transform.localScale = Vector3.one;
            weaponSlot.gameObject.SetActive(true);
            // The stagger grows with the index, and the info's level is passed minus one.
            weaponSlot.Init(weaponTypes[i].type, weaponTypes[i].availableShootsCount, i * NEXT_CELL_SHOWING_DELAY, weaponTypes[i].level - 1, parentCell);
        }

        var cellsInterval = SCROLL_VIEW_CELLS_INTERVAL * multiplier * GUIManager.GuiScale;
        // Sizes the scroll content to one extra step beyond the slots, minus the screen height,
        // with a minimum of 4. For example, 8 weapons with a step of 130 on a 750-pixel screen
        // gives 9 * 130 - 750 = 420.
        weaponScrollView.contentLength = Mathf.Max((weaponTypes.Count + 1) * (parentCell.ReceivedRect.height + cellsInterval) - Screen.height, 4);
    }

    /// <summary>
    /// Sets both nicknames, then prepares the waves bar and the tank portraits for the level type.
    /// </summary>
    public void InitHUDWithNicknames(string leftName, string rightName)
    {
        leftPlayerNick.text = leftName;
        rightPlayerNick.text = rightName;
        InitializeWavesBar();
        InitializeTankIcons();
    }

    /// <summary>
    /// The left icon comes from the first tank of the first team. The right icon comes from the
    /// tournament icon list in tournaments, and otherwise from the first tank of the second team.
    /// </summary>
    private void InitializeTankIcons()
    {
        var tankLevels = SingletonMonoBehaviour<ContentManager>.Instance.AllTankLevelsDictionary;
        var tournamentIcons = SingletonMonoBehaviour<ContentManager>.Instance.AllTournmaentIcons;
        List<Tank> leftTanks = CachedLevelManager.Level.FirstTeamTanks;
        List<Tank> rightTanks = CachedLevelManager.Level.SecondTeamTanks;
        SetLeftTankIcon(leftTanks, tankLevels);

        if (Level.LevelType == LevelType.LevelTournament)
        {
            SetRightTournamentTankIcon(tournamentIcons);
        }
        else
        {
            SetRightTankIcon(rightTanks, tankLevels);
        }
    }

    /// <summary>
    /// Looks up the icon by the tank's current level, so the team needs at least one tank and its
    /// level must be a key in the dictionary. The icon is pushed 10 units towards the camera and
    /// 23.5 units left, scaled by RetinaMultiplier.
    /// </summary>
    private void SetLeftTankIcon(List<Tank> leftTanks, Dictionary<int, string> tankLevels)
    {
        leftIconSprite.SetSprite(tankLevels[leftTanks[0].CurrentTankLevel]);
        leftIconSprite.CachedTransform.localPosition = Vector3.back * 10 - Vector3.right * 23.5f * GameManager.RetinaMultiplier;
    }

    private void SetRightTankIcon(List<Tank> rightTanks, Dictionary<int, string> tankLevels)
    {
        rightIconSprite.SetSprite(tankLevels[rightTanks[0].CurrentTankLevel]);
        rightIconSprite.CachedTransform.localPosition = Vector3.back * 10 + Vector3.right * 23.5f * GameManager.RetinaMultiplier;
    }

    /// <summary>
    /// The tournament number is used minus one as the icon index, so tournament 1 uses icons[0].
    /// </summary>
    private void SetRightTournamentTankIcon(string[] tournamentIcons)
    {
        var currentWaveId = CachedLevelManager.CurrentChoosedTournament.number - 1;
        rightIconSprite.SetSprite(tournamentIcons[currentWaveId]);
        rightIconSprite.CachedTransform.localPosition = Vector3.down * 7 * GameManager.RetinaMultiplier + Vector3.back * 10;
    }

    /// <summary>
    /// The waves bar is built only once, while it has no indicators, so calling this again in later
    /// waves does not duplicate them. Outside tournaments it is hidden.
    /// </summary>
    private void InitializeWavesBar()
    {
        if (Level.LevelType == LevelType.LevelTournament)
        {
            wavesBarParrentCell.gameObject.SetActive(true);
            if (wavesBar.IndicatorsCount == 0)
            {
                wavesBar.InitializeWaveBar(CachedLevelManager.GeneralWaveCountInTournament());
            }
        }
        else
        {
            wavesBarParrentCell.gameObject.SetActive(false);
        }
    }

    #endregion

    #region GUI callbacks

    /// <summary>
    /// Publishes whether the player tank is on camera through IsPlayerTankVisible, then
    /// re-evaluates the HUD state.
    /// </summary>
    private void CheckHudElementsState()
    {
        bool isPlayerTankVisible = SingletonMonoBehaviour<CameraController>.Instance.IsVisibleObject(Level.PlayerTank.CachedTransform.position);
        IsPlayerTankVisible = isPlayerTankVisible;
        CheckCurrentHudElementsState(true);
    }

    /// <summary>
    /// Maps the level state to a HUD state. On the player's targeting turn, or on any turn in
    /// one-versus-one levels: a moving tank not yet ready gives Move, a still tank not ready gives
    /// Targeting, and a ready tank gives Shoot. Level states not listed leave the HUD state
    /// unchanged.
    /// </summary>
    private void CheckCurrentHudElementsState(bool isVisible)
    {
        if (Level.PlayerTank != null && Level.PlayerTank.IsAlive)
        {
            // The move-control effect is lit only while the player's tank is alive and targeting.
            hudEffect.SetActiveMoveControlEffect(isVisible && Level.PlayerTank.IsAlive && Level.PlayerTank.IsTargetingTank);

            switch (Level.CurrentLevelState)
            {
                case LevelState.FirstTeamTargeting:
                case LevelState.SecondTeamTargeting:

                    if (Level.CurrentTeam.Contains(Level.PlayerTank) || Level.LevelType == LevelType.OneVsOneLevel)
                    {
                        if (Level.PlayerTank.Engine.State != MovingState.None && !Level.PlayerTank.IsReadyForShot)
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

                // Prepare also hides all three tutorial hint animations.
                case LevelState.Prepare:

                    CurrentHudElementsState = HudElementsState.Prepare;
                    ControlTankTutorialAnimation.gameObject.SetActive(false);
                    ControlWeaponTutorialAnimation.gameObject.SetActive(false);
                    WeaponChooseTutorialAnimation.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            // A missing or dead player tank collapses the HUD and turns off the move-control
            // effect.
            CurrentHudElementsState = HudElementsState.None;
            hudEffect.SetActiveMoveControlEffect(false);
        }
    }

    /// <summary>
    /// Applies a HUD state to the cell groups. States without a case here, such as EnemyShoot, are
    /// recorded but leave the cells as they are.
    /// </summary>
    private void SetCurrentHudElementsState(HudElementsState newHudElementState)
    {
        switch (newHudElementState)
        {
            // None has no body and falls through to Prepare, so both hide everything.
            case HudElementsState.None:

            case HudElementsState.Prepare:
                SetVisibleElements(AllHudElements, false);
                TankLocationLayouters.gameObject.SetActive(false);
                break;

            case HudElementsState.PlayerTankMove:
                SetVisibleElements(AllHudElements, true);
                TankLocationLayouters.gameObject.SetActive(false);
                break;

            // Visible targeting fades the HUD in. Invisible targeting fades it out and offers the
            // tank-location buttons instead.
            case HudElementsState.PlayerTankTargetingVisible:
                SetVisibleHudElements(true);
                TankLocationLayouters.gameObject.SetActive(false);
                break;

            case HudElementsState.PlayerTankTargetingInvisible:
                SetVisibleHudElements(false);
                TankLocationLayouters.gameObject.SetActive(true);
                break;

            case HudElementsState.PlayerTankShoot:
                SetVisibleElements(AllHudElements, false);
                TankLocationLayouters.gameObject.SetActive(false);
                break;

            case HudElementsState.EnemyTargeting:
                SetVisibleElements(AllHudElements, false);
                TankLocationLayouters.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this is true in every single-player level. In
    /// multiplayer it is true only when the local player drives the tank and the tank is not yet
    /// ready to shoot.
    /// </summary>
    private bool CheckOnPossobilityTankController(Tank tank)
    {
        var isMultiCondition = !isMultiplayer || tank.DriverID == multiplayerManager.Player.id && !tank.IsReadyForShot;

        if (isMultiCondition)
            return true;

        return false;
    }

    /// <summary>
    /// One finger pans the camera and two fingers zoom. Once a gesture has become Zoom it stays
    /// Zoom until touch up, even if one finger is lifted.
    /// </summary>
    private void OnTouch()
    {
        if (Input.touchCount == 1 && touchType != TouchType.Zoom)
        {
            touchType = TouchType.Swipe;
            // previousSwipePosition is passed by ref so the camera controller can carry its last
            // swipe point between frames.
            CameraController.UpdateCameraSwipe(beginPosition, beginCameraPosition, beginTime, ref previousSwipePosition);
        }
        else
        {
            if (Input.touchCount == 2)
            {
                touchType = TouchType.Zoom;
                CameraController.UpdateCameraZoom();
            }
        }

        if (touchType == TouchType.Swipe && touchType == TouchType.Zoom)
        {
            CameraController.IsSwipe = true;
        }
    }

    /// <summary>
    /// Measures the finger's movement from the gesture start in GUI-camera world space and adds it
    /// to lastStretchVector. An over-long result is scaled back; for example, with maxStretch 125,
    /// (150, 200) has length 250 and becomes (75, 100). Aiming only applies with exactly one touch,
    /// since Input.touchCount counts touches only.
    /// </summary>
    private void OnDrag()
    {
        Vector3 dragDelta = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition) - SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(beginPosition);
        bool isMultiTouch = Input.touchCount == 1;

        if (dragDelta != Vector3.zero && !Level.CurrentTank.IsReadyForShot && !isControlsDisable && Level.CurrentTeam.Contains(Level.CurrentTank) && isMultiTouch)
        {
            stretchVector = lastStretchVector + dragDelta;

            if (stretchVector.magnitude > maxStretch)
            {
                stretchVector *= maxStretch / stretchVector.magnitude;
            }

            Level.CurrentTank.StretchVector = stretchVector;
            // A coroutine is started on each frame that changes the drag. Each one applies the
            // drag immediately and stores its vectors lagControlTime later.
            StartCoroutine(SetDragCoroutine(stretchVector, dragDelta));
        }
    }

    /// <summary>
    /// Applies the aim now and, after the lag, records the vectors on the tank.
    /// BackgroundButton_OnUp reads those vectors back.
    /// </summary>
    private IEnumerator SetDragCoroutine(Vector3 inputStretchVector, Vector3 inputMoveStretchVector)
    {
        SetDrag(inputStretchVector, inputMoveStretchVector);

        yield return new WaitForSeconds(lagControlTime);

        Level.CurrentTank.LastInputMoveStretchVector = inputMoveStretchVector;
        Level.CurrentTank.LastInputStretchVector = inputStretchVector;
    }

    /// <summary>
    /// Converts a stretch into a power ratio and an angle in degrees. For example, (75, 100) with
    /// maxStretch 125 gives a ratio of 1 and about 53.13 degrees. The pin sprites follow the raw
    /// finger delta, clamped to maxStretch, rather than the accumulated stretch.
    /// </summary>
    private void SetDrag(Vector3 inputStretchVector, Vector3 inputMoveStretchVector)
    {
        currentStretch = Mathf.Min(inputStretchVector.magnitude, maxStretch);
        dragRatio = currentStretch / maxStretch;
        dragRatio = Mathf.Min(dragRatio, 1.0f);

        var angle = Mathf.Atan2(inputStretchVector.y, inputStretchVector.x) * Mathf.Rad2Deg;

        foreach (var controlWeaponSprite in controlWeaponSprites)
        {
            controlWeaponSprite.CachedTransform.localPosition = Vector3.ClampMagnitude(inputMoveStretchVector.x * Vector3.right + inputMoveStretchVector.y * Vector3.up, maxStretch);
        }

        levelManager.Level.OnDragWeapon(dragRatio, angle);
        Level.CurrentTank.Angle = angle;

        if (OnTankControl != null)
        {
            OnTankControl();
        }
    }

    /// <summary>
    /// The stick knob follows only the horizontal finger offset, clamped to maxStretchMove. The
    /// direction is taken from the sign of the cosine. With minStretchMove 20, an offset of (-30,
    /// 5) has length about 30.4 and gives MoveLeft. An offset of (10, 10) has length about 14.1 and
    /// gives None, which is never written here; stopping is left to BackgroundButton_OnUp.
    /// </summary>
    private void MoveControl()
    {
        Vector3 dragDelta = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition) - startTankControlPosition;
        ControlTankSprite.CachedTransform.localPosition = Vector3.ClampMagnitude(dragDelta.x * Vector3.right, maxStretchMove);
        float angle = Mathf.Atan2(dragDelta.y, dragDelta.x);
        bool isReadyToMove = Mathf.Min(dragDelta.magnitude, maxStretchMove) >= minStretchMove;
        var moveState = !isReadyToMove ? MovingState.None : (Mathf.Cos(angle) >= 0 ? MovingState.MoveRight : MovingState.MoveLeft);
        var tank = levelManager.Level.CurrentTank;
        // Holds the targeting state of the current tank's team; movement applies only while the
        // level is in that state.
        var isPlayerTank = levelManager.Level.FirstTeamTanks.Contains(tank) ? LevelState.FirstTeamTargeting : LevelState.SecondTeamTargeting;

        if (tank != null && !tank.IsAI)
        {
            if (moveState == MovingState.MoveLeft || moveState == MovingState.MoveRight)
            {
                if (levelManager.Level.CurrentLevelState == isPlayerTank)
                {
                    if (!isMultiplayer)
                    {
                        if (Level.LevelType != LevelType.LevelTutorial)
                        {
                            tank.MovingState = moveState;
                        }
                        else
                        {
                            // Tutorials ignore leftward movement and allow only MoveRight.
                            if (moveState != MovingState.MoveLeft)
                            {
                                tank.MovingState = moveState;
                            }
                        }
                    }
                    else
                    {
                        // In multiplayer, only the local driver's tank is moved.
                        if (tank.DriverID == multiplayerManager.Player.id)
                        {
                            tank.MovingState = moveState;
                        }
                    }

                    UpdateFuelProgresBarVolume(tank);
                }
            }
        }
    }

    /// <summary>
    /// Turns the stick or button sprites on and their background counterparts the opposite way.
    /// With resetSize set, it also recentres the sprites.
    /// </summary>
    private void OnDownActive(tk2dSprite[] sprites, tk2dSprite[] backgroundSprites, bool active, bool resetSize = false)
    {
        foreach (var sprite in sprites)
        {
            sprite.gameObject.SetActive(active);

            if (resetSize)
            {
                sprite.CachedTransform.localPosition = Vector3.zero;
            }
        }

        foreach (var backgroundSprite in backgroundSprites)
        {
            backgroundSprite.gameObject.SetActive(!active);
        }
    }

    /// <summary>
    /// On non-retina devices, scales the movement stick by the short screen side divided by 640.
    /// For example, 480 pixels gives 0.75 and, with widthTargetArea 250, a y offset of 250 * 0.75 *
    /// -0.25 = -46.875.
    /// </summary>
    private void ResizeSticks()
    {
        if (!tk2dSystem.IsRetina)
        {
            float scale = (isVerticalOrientationNow ? SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.pixelWidth : SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.pixelHeight) / 640f;

            foreach (var scalingObject in controlTankScaleObjects)
            {
                scalingObject.transform.localScale = Vector3.one * scale;
                scalingObject.transform.localPosition = widthTargetArea * scale * (scale - 1) * Vector3.up;
            }
        }
    }

    /// <summary>
    /// Skips repeated show requests so the fade is not restarted while the HUD is already visible.
    /// Hide requests always run.
    /// </summary>
    private void SetVisibleHudElements(bool isVisible)
    {
        if (isHUDWasVisible && isVisible)
        {
            return;
        }

        isHUDWasVisible = isVisible;

        if (isVisible)
        {
            fadeControl.Show();
        }
        else
        {
            fadeControl.Hide();
        }

        SetVisibleElements(AllHudElements, isVisible);
    }

    /// <summary>
    /// Disables the fire button's input and swaps its live sprites for the disabled ones, or the
    /// reverse.
    /// </summary>
    private void SetVisibleFireButton(bool isVisible)
    {
        fireButton.enabled = isVisible;

        for (int i = 0, n = fireSprites.Length; i < n; i++)
        {
            fireSprites[i].gameObject.SetActive(isVisible);
        }

        for (int i = 0, n = fireDisabledSprites.Length; i < n; i++)
        {
            fireDisabledSprites[i].gameObject.SetActive(!isVisible);
        }
    }

    /// <summary>
    /// Every call records the visibility in isHUDWasVisible, so a scale change made here also
    /// resets the fade guard in SetVisibleHudElements.
    /// </summary>
    private void SetVisibleElements(GUILayoutCell[] elements, bool isVisible)
    {
        isHUDWasVisible = isVisible;

        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].transform.localScale = isVisible ? Vector3.one : Vector3.zero;
        }
    }

    /// <summary>
    /// Runs after isVerticalOrientationNow has flipped. The arrays named New therefore belong to
    /// the orientation just left. Each old cell's scale is copied to the same-index cell of the
    /// current layout, which requires equal lengths, and then the old cells are zeroed. Finally the
    /// current HUD state is reapplied.
    /// </summary>
    private void SetVisibleElementsOnReorient()
    {
        var allHudElementsNew = isVerticalOrientationNow ? allHudElementsHorizontal : allHudElementsVertical;
        for (int i = 0; i < allHudElementsNew.Length; i++)
        {
            AllHudElements[i].transform.localScale = allHudElementsNew[i].transform.localScale;
        }

        var movingHideElementsNew = isVerticalOrientationNow ? movingHideElementsHorizontal : movingHideElementsVertical;
        for (int i = 0; i < movingHideElementsNew.Length; i++)
        {
            MovingHideElements[i].transform.localScale = movingHideElementsNew[i].transform.localScale;
        }

        var enemyTargetingHideElementsNew = isVerticalOrientationNow ? enemyTargetingHideElementsHorizontal : enemyTargetingHideElementsVertical;
        for (int i = 0; i < enemyTargetingHideElementsNew.Length; i++)
        {
            EnemyTargetingHideElements[i].transform.localScale = enemyTargetingHideElementsNew[i].transform.localScale;
        }

        var enemyTargetingShowElementsNew = isVerticalOrientationNow ? enemyTargetingShowElementsHorizontal : enemyTargetingShowElementsVertical;
        for (int i = 0; i < enemyTargetingShowElementsNew.Length; i++)
        {
            EnemyTargetingShowElements[i].transform.localScale = enemyTargetingShowElementsNew[i].transform.localScale;
        }

        // The location buttons take over the old layout's scale in the same way, and the old ones
        // are collapsed.
        var tankLocationLayouters = isVerticalOrientationNow ? tankLocationLayoutersHorizontal : tankLocationLayoutersVertical;
        TankLocationLayouters.transform.localScale = tankLocationLayouters.transform.localScale;
        tankLocationLayouters.transform.localScale = Vector3.zero;

        for (int i = 0; i < allHudElementsNew.Length; i++)
        {
            allHudElementsNew[i].transform.localScale = Vector3.zero;
        }

        for (int i = 0; i < movingHideElementsNew.Length; i++)
        {
            movingHideElementsNew[i].transform.localScale = Vector3.zero;
        }

        for (int i = 0; i < enemyTargetingHideElementsNew.Length; i++)
        {
            enemyTargetingHideElementsNew[i].transform.localScale = Vector3.zero;
        }

        for (int i = 0; i < enemyTargetingShowElementsNew.Length; i++)
        {
            enemyTargetingShowElementsNew[i].transform.localScale = Vector3.zero;
        }

        SetCurrentHudElementsState(CurrentHudElementsState);
    }

    /// <summary>
    /// Prepares controls for a level state. In Prepare, controls are locked and the aim is seeded:
    /// every tank is seeded in one-versus-one levels, otherwise only this screen's start vector and
    /// drag ratio. Shooting and finishing states change nothing here.
    /// </summary>
    private void CheckControlsState(LevelState currentLevelState)
    {
        var currentTeam = Level.CurrentTeam;
        var playerTank = Level.PlayerTank;

        switch (currentLevelState)
        {
            case LevelState.Prepare:

                isControlsDisable = true;

                if (Level.LevelType == LevelType.OneVsOneLevel)
                {
                    foreach (var tank in Level.Tanks)
                    {
                        var startStretchVector = tank.IsFlipped ? new Vector3(-startTankControlVector.x, startTankControlVector.y, startTankControlVector.z) : startTankControlVector;
                        startStretchVector = Vector3.ClampMagnitude(startStretchVector, maxStretch * 0.5f);
                        tank.TrajectoryDrawer.LastStretchVector = startStretchVector;
                    }
                }
                else
                {
                    var startStretchVector = playerTank.IsFlipped ? new Vector3(-startTankControlVector.x, startTankControlVector.y, startTankControlVector.z) : startTankControlVector;
                    lastStretchVector = Vector3.ClampMagnitude(startStretchVector, maxStretch * 0.5f);

                    if (Level.PlayerTank != null)
                    {
                        dragRatio = Level.PlayerTank.WeaponDragRatio;
                    }
                }
                break;

            // A new targeting turn re-enables controls, refreshes the badge and slots, and snaps
            // every barrel to its target angle. The aim is redrawn with the first weapon's maximum
            // velocity, or 20 when the tank has no weapon.
            case LevelState.FirstTeamTargeting:
            case LevelState.SecondTeamTargeting:

                weaponSelectNotification.gameObject.SetActive(Level.CurrentTank.ShouldViewWeaponNotification);

                Level.PlayerTank.Angle = Level.PlayerTank.BarrelAngle;
                isFireButtonActive = true;
                InitializeWeaponSlots(Level.CurrentTank.AvailableWeapons);
                isControlsDisable = false;

                foreach (var tank in Level.Tanks)
                {
                    tank.BarrelAngle = tank.TargetBarrelAngle;
                    float velocity = 20;

                    if (tank.Weapons.Count > 0 && tank.Weapons[0] != null)
                    {
                        velocity = tank.Weapons[0].MovementsPhysics.MaxVelocity;
                    }

                    tank.TrajectoryDrawer.SetAim(tank.TargetBarrelAngle, tank.TrajectoryDrawer.CurrentDragRatio, velocity);
                    tank.AngleOnChange(tank.WeaponDragRatio, tank.TargetBarrelAngle);
                }
                break;

            case LevelState.FirstTeamShoot:
            case LevelState.SecondTeamShoot:
            case LevelState.PreFinish:
            case LevelState.Finish:
                break;
        }
    }

    /// <summary>
    /// Shows "your turn" when the state is the targeting state of the player's team, otherwise
    /// "enemy turn". That is decided by comparing PlayerTeam with FirstTeamTanks by reference. The
    /// banner slides in, waits one second, slides out, and then both tweens are reset.
    /// </summary>
    private void ShowTurnElement(LevelState state)
    {
        bool isPlayer = state == (Level.PlayerTeam == Level.FirstTeamTanks ? LevelState.FirstTeamTargeting : LevelState.SecondTeamTargeting);

        turnSprite.SetSprite(isPlayer ? PLAYER_TURN_SPRITE : ENEMY_TURN_SPRITE);
        turnLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(isPlayer ? "ui.screen.game.turn.your" : "ui.screen.game.turn.enemy");
        turnColorControl.Show();
        turnShowTween.Play(true);

        turnShowTween.SetOnFinishedDelegate((tw) =>
        {
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
            {
                turnHideTween.Play(true);
                turnColorControl.Hide();
                turnHideTween.SetOnFinishedDelegate((tw1) =>
                {
                    turnShowTween.ResetTween();
                    turnHideTween.ResetTween();
                });
            }, 1.0f);
        });
    }

    private EmojiPositionInfo FindEmojiPosition(EmojiPositionInfo[] emojiPositionInfo)
    {
        EmojiPositionInfo result = emojiPositionInfo[0];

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

    /// <summary>
    /// Only switches when the index changes. It stops the previous pair, then starts the track and
    /// its radio version with radio playback disabled; the popup callbacks toggle radio playback
    /// later.
    /// </summary>
    private void PlayMusicWithKey(int index)
    {
        if (curentMusicIndex != index)
        {
            StopMusicWithKey(curentMusicIndex);
            SingletonMonoBehaviour<AudioManager>.Instance.PlayMusicWithKey(musicKeys[index]);
            SingletonMonoBehaviour<AudioManager>.Instance.PlayRadioMusicWithKey(musicRadioKeys[index]);
            SingletonMonoBehaviour<AudioManager>.Instance.IsEnableRadioMusic = false;
            curentMusicIndex = index;
        }
    }

    /// <summary>
    /// The range check makes the initial index of -1 a no-op. Tracks are stopped only when
    /// SoundsManager reports them playing and the AudioManager exists.
    /// </summary>
    private void StopMusicWithKey(int index)
    {
        if (index >= 0 && index < musicKeys.Length)
        {
            if (SoundsManager.IsPlaying(musicKeys[index]) && SingletonMonoBehaviour<AudioManager>.Instance != null)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.StopMusicWithKey(musicKeys[index]);
                SingletonMonoBehaviour<AudioManager>.Instance.StopRadioMusicWithKey(musicRadioKeys[index]);
            }
        }
    }

    /// <summary>
    /// Hiding collapses the panel and gives the emoji cell a size of 55. Showing expands the panel
    /// and sets the cell size to 0. The layouter is rebuilt so neighbours shift, and the cell stays
    /// active only while the panel is hidden.
    /// </summary>
    private void EmojiesControl(bool isHide)
    {
        if (isHide)
        {
            emojiShowControl.Hide();
            emojiCell.SizeValue = 55;
        }
        else
        {
            emojiShowControl.Show();
            emojiCell.SizeValue = 0;
        }

        emojiLayouter.UpdateLayout();
        emojiCell.gameObject.SetActive(isHide);
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Waits whiteHealthBarDecreasePause seconds, then lets CustomUpdate start easing the white
    /// bars down.
    /// </summary>
    private IEnumerator StartScoringHealth()
    {
        yield return new WaitForSeconds(whiteHealthBarDecreasePause);
        isNeedDecreaseWhiteProgressBars = true;
    }

    /// <summary>
    /// Ignored while the bar's shake tween is still running. The bar tweens towards shakAmpl,
    /// mirrored for the left bar, over shakDuration, and its glow snaps on and fades back after the
    /// same time.
    /// </summary>
    private void ShakeHealthBar(TweenPosition tween, float amplitude, TweenColor border)
    {
        if (!tween.enabled)
        {
            Vector3 shakEndPosition = shakAmpl;
            shakEndPosition.x *= tween == leftTankProgressBarTweenPosition ? -1 : 1;
            tween.endPosition = shakEndPosition * GameManager.RetinaMultiplier;
            tween.duration = shakDuration;
            tween.ResetTween();
            tween.enabled = true;

            border.SetEndStateImmediately();
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
            {
                border.SetBeginState();
            }, shakDuration);
        }
    }

    private void Level_OnApplyHitBeforeTargeting()
    {

    }

    /// <summary>
    /// Leaving Prepare reveals the menu outside tutorials. The player's aim is then re-synced
    /// before the controls are set up for the new state.
    /// </summary>
    private void Level_OnLevelStateChanged(LevelState currentLevelState, LevelState prevLevelState)
    {
        if (prevLevelState == LevelState.Prepare && Level.LevelType != LevelType.LevelTutorial)
        {
            menuRoot.localScale = Vector3.one;
        }

        StopCoroutine("SetDragCoroutine");

        Level.PlayerTank.AngleOnChange(Level.PlayerTank.WeaponDragRatio, Level.PlayerTank.TargetBarrelAngle);

        CheckControlsState(currentLevelState);
    }

    /// <summary>
    /// Pausing is refused once the level reaches PreFinish or Finish. Otherwise the pause event is
    /// raised, the banner ad is hidden and the pause popup opens.
    /// </summary>
    private void MenuButton_OnClick()
    {
        if (SingletonMonoBehaviour<LevelManager>.Instance.Level.CurrentLevelState != LevelState.PreFinish && SingletonMonoBehaviour<LevelManager>.Instance.Level.CurrentLevelState != LevelState.Finish)
        {
            if (OnMenuButtonPressed != null)
            {
                OnMenuButtonPressed();
            }

            SingletonMonoBehaviour<AdvertisingManager>.Instance.HideBanner();
            GUIManager.ShowPopup(PopupType.PausePopup);
        }
    }

    /// <summary>
    /// Sends the camera to the arrow's tank with a fly-to-tank tween, then reports a background
    /// press to the camera controller.
    /// </summary>
    private void TankNavigationArrow_OnTankNavigationArrowPressed(Tank tank)
    {
        CameraController.IsSwipe = true;
        CameraController.SetPosition(CameraInfo.SetCamera(0.2f, tank.CachedTransform.position, float.MaxValue, 0, null, CameraTweenType.ToTankFly, CameraTweenType.Default, CameraState.TweenPosition, 0, true), true);
        CameraController.BackgroundButtonDown();
    }

    /// <summary>
    /// Starts a gesture. It records the start time, camera position and touch position, defaults to
    /// Tap, and disables the other buttons' colliders until touch up. When the tank is
    /// controllable, a touch inside the movement area around the movement stick starts TankControl.
    /// Otherwise, a touch inside the target area around the aim pin starts Target, provided the
    /// stick cell is visible.
    /// </summary>
    private void BackgroundButton_OnDown()
    {
        EmojiesControl(true);

        beginTime = DateTime.Now;
        beginCameraPosition = (Vector3)CameraController.Position;
        beginPosition = Input.mousePosition;
        previousSwipePosition = Input.mousePosition;

        levelManager.Level.OnDownTap();
        touchType = TouchType.Tap;
        CameraController.BackgroundButtonDown();

        // Despite its name, controlWeaponStickPosition holds the screen position of
        // ControlTankSprite, the movement stick.
        var controlWeaponStickPosition = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.WorldToScreenPoint(ControlTankSprite.CachedTransform.position);
        var controlWeaponPinPosition = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.WorldToScreenPoint(ControlWeaponSprite.CachedTransform.position);

        FireButtonCollider.enabled = false;
        WeaponSelectButtonCollider.enabled = false;
        MenuButtonCollider.enabled = false;
        EmojiButtonCollider.enabled = false;

        foreach (var tankNavigationArrow in tankNavigationArrows)
        {
            tankNavigationArrow.Collider.enabled = false;
        }

        // Outside tutorials both controls are allowed; in tutorials each can be switched off
        // separately.
        var isNeedControlWeapon = (Level.LevelType == LevelType.LevelTutorial && !((LevelTutorial)Level).IsDisableWeaponControl) || Level.LevelType != LevelType.LevelTutorial;
        var isNeedControlTanks = (Level.LevelType == LevelType.LevelTutorial && !((LevelTutorial)Level).IsDisableTankControl) || Level.LevelType != LevelType.LevelTutorial;

        if (levelManager.Level.PlayerTankShoot || levelManager.Level.LevelType == LevelType.OneVsOneLevel)
        {
            if (CheckOnPossobilityTankController(levelManager.Level.CurrentTank))
            {
                // Checks an axis-aligned box centred on the stick; with a movement area 125 pixels
                // wide, the touch must lie within 62.5 pixels horizontally.
                if (
                    beginPosition.x <= (widthMovementArea / 2) + controlWeaponStickPosition.x && beginPosition.x >= controlWeaponStickPosition.x - widthMovementArea / 2 &&
                    beginPosition.y <= controlWeaponStickPosition.y + heightMovementArea / 2 && beginPosition.y >= controlWeaponStickPosition.y - heightMovementArea / 2 &&
                    isNeedControlTanks
                    )
                {
                    touchType = TouchType.TankControl;
                    OnDownActive(controlTankSprites, controlTankBackgroundSprites, !levelManager.Level.PlayerTank.IsFrozenCantMove);
                    startTankControlPosition = ControlTankSprite.CachedTransform.position;
                }
                else if (
                    beginPosition.x <= (widthTargetArea / 2) + controlWeaponPinPosition.x && beginPosition.x >= controlWeaponPinPosition.x - widthTargetArea / 2 &&
                    beginPosition.y <= controlWeaponPinPosition.y + heightTargetArea / 2 && beginPosition.y >= controlWeaponPinPosition.y - heightTargetArea / 2 &&
                    ControlWeaponStickCell.CachedTransform.localScale != Vector3.zero &&
                    isNeedControlWeapon
                    )
                {
                    touchType = TouchType.Target;
                    OnDownActive(controlWeaponSprites, controlWeaponBackdroundSprites, true, true);
                    // Aiming resumes from the tank's stored stretch, so a new drag adds to the
                    // previous aim.
                    lastStretchVector = levelManager.Level.CurrentTank.TrajectoryDrawer.LastStretchVector;
                }
            }
        }
    }

    /// <summary>
    /// Ends a gesture outside Prepare. It keeps the aim as the tank's last stretch, restores the
    /// colliders, idles the sticks and switches a moving tank to Braking. The lagged input is
    /// replayed through SetDrag so the final aim matches what the tank stored.
    /// </summary>
    private void BackgroundButton_OnUp()
    {
        if (levelManager.Level.CurrentLevelState != LevelState.Prepare)
        {
            if (touchType == TouchType.Target)
            {
                Level.CurrentTank.TrajectoryDrawer.LastStretchVector = Level.CurrentTank.StretchVector;
            }

            isStretchedEnough = false;

            FireButtonCollider.enabled = true;
            WeaponSelectButtonCollider.enabled = true;
            MenuButtonCollider.enabled = true;
            EmojiButtonCollider.enabled = true;

            foreach (var tankNavigationArrow in tankNavigationArrows)
            {
                tankNavigationArrow.Collider.enabled = true;
            }

            OnDownActive(controlWeaponSprites, controlWeaponBackdroundSprites, false, true);

            var movingState = levelManager.Level.CurrentTank.MovingState;

            if (movingState != MovingState.None)
            {
                levelManager.Level.CurrentTank.MovingState = MovingState.Braking;
            }

            OnDownActive(controlTankSprites, controlTankBackgroundSprites, false, true);

            CameraController.DisableCameraFollowOnSwipe();
            StopCoroutine("SetDragCoroutine");

            if (touchType == TouchType.Target)
            {
                SetDrag(Level.CurrentTank.LastInputStretchVector, Level.CurrentTank.LastInputMoveStretchVector);
            }

            touchType = TouchType.None;

            foreach (var controlWeaponSprite in controlWeaponSprites)
            {
                controlWeaponSprite.CachedTransform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Opens the weapons bar only for a controllable tank during a targeting state, with a light
    /// vibration, and tells tutorials that the bar opened.
    /// </summary>
    private void WeaponSelectButton_OnClick()
    {
        if (CheckOnPossobilityTankController(levelManager.Level.CurrentTank))
        {
            if (levelManager.Level.CurrentLevelState == LevelState.FirstTeamTargeting ||
                levelManager.Level.CurrentLevelState == LevelState.SecondTeamTargeting)
            {
                IsNeedShowWeaponsBar = true;
                SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactLight);

                if (levelManager.CurrentLevelType == LevelType.LevelTutorial)
                {
                    ((LevelTutorial)Level).WeaponSelectOpen();
                }
            }
        }
    }

    /// <summary>
    /// Applies the chosen weapon and moves it from the tank's new-weapon set to its played set. The
    /// bar then closes, except in tutorials.
    /// </summary>
    private void WeaponSlot_OnWeaponSlotClick(WeaponType selectedType)
    {
        ChangeWeaponOn(level.CurrentTank, selectedType);

        if (level.CurrentTank.NewWeaponTypes.Contains(selectedType))
        {
            level.CurrentTank.PlayedWeapons.Add(selectedType);
            level.CurrentTank.NewWeaponTypes.Remove(selectedType);
        }

        if (Level.LevelType != LevelType.LevelTutorial)
        {
            IsNeedShowWeaponsBar = false;
        }
    }

    /// <summary>
    /// Swaps the live fire sprites for their pressed counterparts while the finger is down.
    /// </summary>
    private void FireButton_OnDown()
    {
        OnDownActive(fireSprites, fireDisabledSprites, false);
    }

    /// <summary>
    /// Re-syncs the aim and records the tank type among played tanks, writing the list back only
    /// when it grows. For a controllable human tank, the fire request is sent whether or not
    /// isFireButtonActive is set. That flag decides only whether the tank is marked ready and
    /// whether the HUD is restored and hidden afterwards.
    /// </summary>
    private void FireButton_OnUp()
    {
        var currentTank = Level.CurrentTank;
        currentTank.AngleOnChange(currentTank.WeaponDragRatio, currentTank.TargetBarrelAngle);

        var playedTanks = CachedProgressManager.PlayedTanks == null ? new List<TankType>() : CachedProgressManager.PlayedTanks;

        if (!playedTanks.Contains(currentTank.TankType))
        {
            playedTanks.Add(currentTank.TankType);
            CachedProgressManager.PlayedTanks = playedTanks;
        }

        if (levelManager.Level.CurrentTank != null && CheckOnPossobilityTankController(levelManager.Level.CurrentTank))
        {
            if (!levelManager.Level.CurrentTank.IsAI)
            {
                if (isFireButtonActive)
                {
                    levelManager.Level.CurrentTank.TrajectoryDrawer.LastStretchVector = Level.CurrentTank.StretchVector;
                    levelManager.Level.CurrentTank.IsReadyForShot = true;
                }

                if (isMultiplayer)
                {
                    levelManager.Level.MultiplayerFire(levelManager.Level.CurrentTank);
                }
                else
                {
                    levelManager.Level.Fire();
                }
            }
        }

        if (isFireButtonActive)
        {
            OnDownActive(fireSprites, fireDisabledSprites, true);
            SetVisibleElements(AllHudElements, false);
        }
    }

    /// <summary>
    /// Toggles the emoji picker between shown and hidden.
    /// </summary>
    private void EmojiButton_OnClick()
    {
        EmojiesControl(!emojiShowControl.IsHidden);
    }

    private void EvilEmojiButton_OnClick()
    {
        EmojiButtonAction(EmojiAnimationType.Evil);
    }

    private void GloatEmojiButton_OnClick()
    {
        EmojiButtonAction(EmojiAnimationType.Gloat);
    }

    private void SmileEmojiButton_OnClick()
    {
        EmojiButtonAction(EmojiAnimationType.Smile);
    }

    private void LolEmojiButton_OnClick()
    {
        EmojiButtonAction(EmojiAnimationType.Lol);
    }

    /// <summary>
    /// Closes or opens the picker, then, only if someone listens, sends an EmojiMessage with the
    /// player's driver ID and the emoji as an integer over the websocket and raises the event
    /// locally.
    /// </summary>
    private void EmojiButtonAction(EmojiAnimationType type)
    {
        EmojiesControl(!emojiShowControl.IsHidden);

        if (OnEmojiButtonPressed != null)
        {
            var id = Level.PlayerTank.DriverID;
            var message = new EmojiMessage();
            message.key = 8;
            message.DriverID = id;
            message.EmojiType = (int)type;
            SingletonMonoBehaviour<WebsocketsManager>.Instance.SendAct(message);
            OnEmojiButtonPressed(type, id);
        }
    }

    /// <summary>
    /// Moves the camera to the player's tank only when the tank is off screen.
    /// </summary>
    private void TankLocationButton_OnClick()
    {
        if (!IsPlayerTankVisible)
        {
            CameraController.SetPosition(CameraInfo.SetCamera(1, SingletonMonoBehaviour<LevelManager>.Instance.Level.PlayerTank.CachedTransform.position), true);
        }
    }

    /// <summary>
    /// While the player's tank drives left or right the fire button is disabled. It is re-enabled
    /// only when the state returns to None, so other states such as Braking leave it unchanged.
    /// </summary>
    private void TankEngine_OnMovingStateChanged(Tank tank, MovingState movingState)
    {
        if (tank == levelManager.Level.PlayerTank)
        {
            switch (movingState)
            {
                case MovingState.MoveLeft:
                case MovingState.MoveRight:
                    SetVisibleFireButton(false);
                    break;

                case MovingState.None:
                    SetVisibleFireButton(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Closes the weapons bar, except in tutorials.
    /// </summary>
    private void WeaponsBarBackButton_OnClick()
    {
        if (Level.LevelType != LevelType.LevelTutorial)
        {
            IsNeedShowWeaponsBar = false;
        }
    }

    /// <summary>
    /// Only Landscape and Portrait change the flag. The weapons bar is closed and both slot
    /// layouters are collapsed before the cells are moved to the new layout.
    /// </summary>
    private void GUIOrientationManager_OnDeviceOrientationChanged(GUILayouterRotationType guiLayouterRotationType)
    {
        if (guiLayouterRotationType == GUILayouterRotationType.Landscape)
        {
            isVerticalOrientationNow = false;
        }
        else if (guiLayouterRotationType == GUILayouterRotationType.Portrait)
        {
            isVerticalOrientationNow = true;
        }

        hudEffect.ChangeEffectParentForNewOrientation(isVerticalOrientationNow);
        IsNeedShowWeaponsBar = false;
        weaponSlotLayouterHorizontal.gameObject.transform.localScale = Vector3.zero;
        weaponSlotLayouterVertical.gameObject.transform.localScale = Vector3.zero;

        SetVisibleElementsOnReorient();
    }

    /// <summary>
    /// Drives the right bar from the combined health of a tournament wave. A rise lifts the white
    /// bar to match at once, and a fall shakes the bar. The white-bar countdown is then restarted.
    /// </summary>
    private void LevelTournamentWave_OnGeneralTankHealthChange(float generalHpRatio)
    {
        float progressBarPrevValue = rightTankProgressBar.fillAmount;

        if (rightTankProgressBar.fillAmount < generalHpRatio)
        {
            rightTankProgressBarWhite.fillAmount = generalHpRatio;
        }

        rightTankProgressBar.fillAmount = generalHpRatio;

        if (progressBarPrevValue > generalHpRatio)
        {
            float shakAmplitude = progressBarPrevValue - (generalHpRatio * healthBarMaxShakeAmplitude * GameManager.RetinaMultiplier);

            ShakeHealthBar(rightTankProgressBarTweenPosition, shakAmplitude, rightBarLuminescenceTweenColor);
        }

        StopCoroutine("StartScoringHealth");
        StartCoroutine(StartScoringHealth());
    }

    /// <summary>
    /// A new player tank in a tournament wave starts with a full left bar.
    /// </summary>
    private void LevelTournamentWave_OnPlayerTankCreate()
    {
        leftTankProgressBar.fillAmount = 1;
    }

    /// <summary>
    /// A weapon bonus collected by the current tank's driver raises the weapon badge. The badge is
    /// then synced with the tank's flag either way.
    /// </summary>
    private void BonusBox_OnBonusReceived(string driverId, List<WeaponBarInfo> weaponBarInfos, BonusType bonusType)
    {
        if (bonusType == BonusType.WeaponBarInfo && driverId.Equals(Level.CurrentTank.DriverID))
        {
            Level.CurrentTank.ShouldViewWeaponNotification = true;
        }
        weaponSelectNotification.gameObject.SetActive(Level.CurrentTank.ShouldViewWeaponNotification);
    }

    /// <summary>
    /// Any positive health below 0.03 is raised to 0.03 so a nearly dead tank still shows a sliver;
    /// for example, 0.01 becomes 0.03 and 0 stays 0. In tournaments, the right bar is left to the
    /// wave health event.
    /// </summary>
    private void Tank_OnHealthChanged(bool isRight, float health)
    {
        if (health > 0)
        {
            health = Mathf.Max(0.03f, health);
        }

        if (!isRight)
        {
            float progressBarPrevValue = leftTankProgressBar.fillAmount;

            // A rise lifts the white bar immediately, so it never sits below the coloured bar.
            if (leftTankProgressBar.fillAmount < health)
            {
                leftTankProgressBarWhite.fillAmount = health;
            }

            leftTankProgressBar.fillAmount = health;

            if (progressBarPrevValue > health)
            {
                float shakAmplitude = progressBarPrevValue - (health * healthBarMaxShakeAmplitude * GameManager.RetinaMultiplier);

                ShakeHealthBar(leftTankProgressBarTweenPosition, shakAmplitude, leftBarLuminescenceTweenColor);
            }
        }
        else if (Level.LevelType != LevelType.LevelTournament)
        {
            float progressBarPrevValue = rightTankProgressBar.fillAmount;

            if (rightTankProgressBar.fillAmount < health)
            {
                rightTankProgressBarWhite.fillAmount = health;
            }

            rightTankProgressBar.fillAmount = health;

            if (progressBarPrevValue > health)
            {
                float shakAmplitude = progressBarPrevValue - (health * healthBarMaxShakeAmplitude * GameManager.RetinaMultiplier);
                ShakeHealthBar(rightTankProgressBarTweenPosition, shakAmplitude, rightBarLuminescenceTweenColor);
            }
        }

        StopCoroutine("StartScoringHealth");
        StartCoroutine(StartScoringHealth());
    }

    /// <summary>
    /// Shows the remaining whole seconds, clamped to 0 through 30. For example, a duration of 30
    /// and an elapsed time of 12.4 gives 17.6, which rounds to 18.
    /// </summary>
    private void Level_OnTimerChanged(float time)
    {
        timerText.text = Mathf.Clamp(Mathf.RoundToInt(Level.TimerDuration - time), 0, 30).ToString();
    }

    /// <summary>
    /// Radio music is enabled when no popup is active or the active popup is of the same type as
    /// the one shown.
    /// </summary>
    private void GUIPopup_OnShow(GUIPopup guiPopup)
    {
        if (GUIManager.ActivePopup == null || GUIManager.ActivePopup.TypePopup == guiPopup.TypePopup)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.IsEnableRadioMusic = true;
        }
    }

    /// <summary>
    /// Radio music is disabled under the same condition when a popup hides.
    /// </summary>
    private void GUIPopup_OnHide(GUIPopup guiPopup)
    {
        if (GUIManager.ActivePopup == null || GUIManager.ActivePopup.TypePopup == guiPopup.TypePopup)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.IsEnableRadioMusic = false;
        }
    }

    /// <summary>
    /// Creates a navigation arrow for the new tank under this screen's transform. Every arrow is
    /// then given the updated list so they can arrange themselves.
    /// </summary>
    private void Level_OnTankCreate(Tank tank)
    {
        var navigationArrow = Instantiate(tankNavigationArrowPrefab, CachedTransform);
        navigationArrow.ParentTank = tank;
        tankNavigationArrows.Add(navigationArrow);

        foreach (var item in tankNavigationArrows)
        {
            item.SetArrows(tankNavigationArrows);
        }
    }

    /// <summary>
    /// Removes and destroys the dead tank's arrow if it has one, and refreshes the list on the
    /// remaining arrows.
    /// </summary>
    private void Level_OnTankDeathEvent(Tank tank)
    {
        var foundArrow = tankNavigationArrows.Find(item => item.ParentTank == tank);

        if (foundArrow != null)
        {
            tankNavigationArrows.Remove(foundArrow);
            Destroy(foundArrow.gameObject);
        }

        foreach (var item in tankNavigationArrows)
        {
            item.SetArrows(tankNavigationArrows);
        }
    }

    /// <summary>
    /// Clears the radiation HUD effect when the level restarts.
    /// </summary>
    private void LevelManager_OnRestartLevel()
    {
        SetActiveHudEffectWithType(WeaponOnTerrainType.Radiation, false);
    }

    /// <summary>
    /// Debug buttons along the bottom edge. They change every tank's health on a team by 100, shake
    /// a health bar, or show a rewarded video.
    /// </summary>
    private void CustomGUI_OnDebugGUI()
    {
        if (GUI.Button(new Rect(0, Screen.height - 50, 100, 50), "- Left HP"))
        {
            foreach (var tank in SingletonMonoBehaviour<LevelManager>.Instance.Level.FirstTeamTanks)
            {
                tank.HealthPoints -= 100;
            }
        }

        if (GUI.Button(new Rect(110, Screen.height - 50, 100, 50), "- Right HP"))
        {
            foreach (var tank in SingletonMonoBehaviour<LevelManager>.Instance.Level.SecondTeamTanks)
            {
                tank.HealthPoints -= 100;
            }
        }

        if (GUI.Button(new Rect(220, Screen.height - 50, 100, 50), "+ Left HP"))
        {
            foreach (var tank in SingletonMonoBehaviour<LevelManager>.Instance.Level.FirstTeamTanks)
            {
                tank.HealthPoints += 100;
            }
        }

        if (GUI.Button(new Rect(330, Screen.height - 50, 100, 50), "+ Right HP"))
        {
            foreach (var tank in SingletonMonoBehaviour<LevelManager>.Instance.Level.SecondTeamTanks)
            {
                tank.HealthPoints += 100;
            }
        }

        if (GUI.Button(new Rect(0, Screen.height - 100, 100, 50), "Shak L"))
        {
            ShakeHealthBar(leftTankProgressBarTweenPosition, 0, leftBarLuminescenceTweenColor);
        }

        if (GUI.Button(new Rect(110, Screen.height - 100, 100, 50), "- Right HP"))
        {
            ShakeHealthBar(rightTankProgressBarTweenPosition, 0, rightBarLuminescenceTweenColor);
        }

        if (GUI.Button(new Rect(Screen.width - 500, Screen.height - 300, 100, 50), "Video"))
        {
            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowVideo();
        }
    }

    #endregion
}
