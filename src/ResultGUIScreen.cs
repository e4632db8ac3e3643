/*
 * Runs the post-battle result screen. On enable it reads the level outcome and plays either the
 * single-player win/defeat logo or the one-versus-one winner logo. In Start it picks the ordinary
 * or the subscription layout and starts parallel timed coroutines that reveal the coin reward,
 * credit the coins, pop in a chest and fade in the skip button. Opening a chest goes through
 * OpenChest. Spine events on the chest skeleton then drive sparks, vibration and, on the Open
 * event, the roulette and the return to menu or tutorial. Handlers are attached in OnEnable and
 * detached in OnDisable.
 */
using System;
using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;
using Event = Spine.Event;


/// <summary>
/// Result screen gui screen. Result screen.
/// </summary>
public class ResultScreen : GUIScreen
{
    // Constants;
    private const string PLAYER_1_KEY = "ui.screen.result.player1.text";
    private const string PLAYER_2_KEY = "ui.screen.result.player2.text";
    /// <summary>
    /// Spine event on the open-button skeleton that makes FreechestButtonAnimation_State_Event play
    /// the configured button effects.
    /// </summary>
    private const string BUTTON_EFFECT_EVENT_NAME = "effect";
    private const string VICTORY_ANIMATION_APPEAR_NAME = "victory_appear";
    private const string VICTORY_ANIMATION_IDLE_NAME = "victory_idle";
    private const string DEFEAT_ANIMATION_APPEAR_NAME = "defeat_appear";
    private const string DEFEAT_ANIMATION_IDLE_NAME = "defeat_idle";
    private const string CHEST_ANIMATION_IDLE_NAME = "idle";
    private const string CHEST_ANIMATION_OPEN_NAME = "opening";
    private const string CHEST_ANIMATION_APPEAR_NAME = "appear";
    private const string CHEST_ANIMATION_JUMP_NAME = "idle_jump";
    /// <summary>
    /// Chest skeleton event names; each is looked up once and kept in the cachedEventData fields
    /// below.
    /// </summary>
    private const string CHEST_EVENT_OPEN_NAME = "Open";
    private const string CHEST_EVENT_LEFT_SPARK_NAME = "Locker_left";
    private const string CHEST_EVENT_RIGHT_SPARK_NAME = "Locker_right";
    private const string GOLDCHEST_LOCKED_SPRITE_NAME = "chest_gold_lock";
    private const string GOLDCHEST_UNLOCKED_SPRITE_NAME = "chest_gold";

    /// <summary>
    /// Appended after the "count/max" text in the subscription progress label, giving for example
    /// "2/3 WINS".
    /// </summary>
    private const string BATTLES_COUNT_LABEL_TEXT = " WINS";

    private const int IPHONE_X_EDITOR_SIZE = 2690;

    // Serialize Fields:

    [Header("Reward Settings:")]
    [SerializeField]
    private GUILayoutCell rewardCell = null;
    [SerializeField]
    private TweenScale rewardCellTweenScale = null;

    [Header("Logo Settings:")]
    [SerializeField]
    private GUIControl showControlLogo = null;
    [SerializeField]
    private GUIControl showControlRight = null;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation logoAnimation = null;
    [SerializeField]
    private Transform logoFxTransform = null;
    [SerializeField]
    private tk2dTextMesh playerWinLabel = null;

    [Header("Freechest Settings:")]
    [SerializeField]
    private tk2dUIItem freechestButton = null;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation freechestButtonAnimation = null;
    [SerializeField]
    private EffectForEvent[] effects = null;
    [SerializeField]
    private tk2dTextMesh freechestButtonText = null;
    [SerializeField]
    private GUILayoutCell freechestButtonIconCell = null;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation freechestAnimation = null;
    /// <summary>
    /// Used as the duration of the position and scale tweens that move an opening chest to its
    /// anchor, not as a wait before them.
    /// </summary>
    [SerializeField]
    private float chestAnimationMovingDelay = 0.35f;
    [SerializeField]
    private Transform freechestFxTransform = null;
    [SerializeField]
    private Transform freechestLeftSparksFxTransform = null;
    [SerializeField]
    private Transform freechestRightSparksFxTransform = null;
    [SerializeField]
    private tk2dSprite freechestSprite = null;
    [SerializeField]
    private GUILayoutCell freechestCell = null;
    [SerializeField]
    private TweenScale freechestCellTweenScale = null;
    [SerializeField]
    private TweenScale freechestButtonTweenScale = null;
    [SerializeField]
    private GameObject openButtonTutorEffect = null;
    [SerializeField]
    private GameObject freechestIdleEffectsPrefab = null;

    [Header("Goldchest Settings:")]
    [SerializeField]
    private tk2dUIItem goldchestButton = null;
    [SerializeField]
    private GUILayoutCell goldchestButtonCell = null;
    [SerializeField]
    private GUILayoutCell goldchestButtonSpriteCell = null;
    [SerializeField]
    private tk2dTextMesh goldchestButtonText = null;
    [SerializeField]
    private tk2dTextMesh goldchestHeaderText = null;
    [SerializeField]
    private Color goldchestLockedHeaderColor = new Color();
    [SerializeField]
    private Color goldchestUnlockedHeaderColor = new Color();
    [SerializeField]
    private tk2dSprite goldchestSprite = null;
    [SerializeField]
    private GUILayoutCell goldchestProgressBarCell = null;
    [SerializeField]
    private tk2dProgressBar goldchestProgressBar = null;
    [SerializeField]
    private GUILayouter goldchestProposalRootLayouter = null;
    /// <summary>
    /// Rate per second at which UpdateGoldchestBar advances its interpolation factor; at 1.0 the
    /// bar reaches its target in about one second.
    /// </summary>
    [SerializeField]
    private float goldchestBarDecreaseSpeed = 1.0f;
    [SerializeField]
    private GUILayoutCell goldchestCounterCell = null;
    [SerializeField]
    private tk2dTextMesh goldchestCounterText = null;
    [SerializeField]
    private TweenScale goldchestTweenScale = null;
    [SerializeField]
    private GUILayoutCell goldchestCell = null;
    [SerializeField]
    private TweenScale goldchestCellTweenScale = null;
    [SerializeField]
    private GameObject goldchestIdleEffectsPrefabs = null;
    [SerializeField]
    private ProposalBase proposalPrefab = null;

    [Header("SkipButton Settings:")]
    [SerializeField]
    private tk2dUIItem skipButton = null;
    [SerializeField]
    private TweenColor skipButtonTweenColor = null;
    [SerializeField]
    private TweenColor skipTextTweenColor = null;
    [SerializeField]
    private GUILayoutCell skipButtonCell = null;

    // Dynamics Settings:
    [Header("Dynamics Settings")]
    [SerializeField]
    private int minMatchesForInterstishialShow = 5;
    [SerializeField]
    private float showRewardDelay = 2.0f;
    [SerializeField]
    private float rewardTweenScaleDuration = 0.5f;
    [SerializeField]
    private float pauseBetweenChargeCoins = 1.0f;
    [SerializeField]
    private float pauseBetweenRewardAndGoldChest = 1.0f;
    [SerializeField]
    private float goldChestTweenScaleDuration = 0.5f;
    [SerializeField]
    private float pauseBetweenGoldCHestAndFreeChest = 1.0f;
    [SerializeField]
    private float freeChestTweenScaleDuration = 0.5f;
    [SerializeField]
    private float pauseBeforeSkipButton = 3.0f;
    [SerializeField]
    private float skipButtonTweenColorDuratio = 5.0f;
    [SerializeField]
    private float goldchestActivedTweenScaleDuration = 0.5f;
    /// <summary>
    /// Pause before the chest jump animation is replayed, scheduled in ChestAnimationEnd after each
    /// jump completes.
    /// </summary>
    [SerializeField]
    private float freeChestJumpDelay = 10.0f;
    [SerializeField]
    private float freeChestOpenButtonDelay = 0.03f;
    /// <summary>
    /// Subscription wins needed before the subscription chest can be opened; also the denominator
    /// of the subscription progress bar and label.
    /// </summary>
    [SerializeField]
    private int maxBattlesCountToOpenChest = 3;

    /// <summary>
    /// Coins shown and credited by StartScoring; only a Win gets rewardForWin, every other result
    /// type gets rewardForDefeat.
    /// </summary>
    [SerializeField]
    private int rewardForWin = 0;
    [SerializeField]
    private int rewardForDefeat = 0;
    [SerializeField]
    private float rewardCoinsCoroutineDelay = 0.0f;
    [SerializeField]
    private float totalCoinsCoroutineDelay = 0.0f;
    [SerializeField]
    private float goldchestBarCoroutineDelay = 0.0f;

    [Header("Gems:")]
    [SerializeField]
    private tk2dTextMesh currentGemsLabel = null;
    [SerializeField]
    private GUILayoutCell gemsCell = null;
    [SerializeField]
    private GUILayouter gemsLayouter = null;
    [SerializeField]
    private GUILayoutCell rootGemsCell = null;

    [Header("Tank")]
    [SerializeField]
    private tk2dUIItem tankCollider = null;
    // Hud effect object
    [Header("Fire Settings:")]
    [SerializeField]
    private Transform fireEffect = null;
    [SerializeField]
    private Vector3 fireHudEffectPosition = new Vector3(0.0f, 36, 30);
    [Header("Coins Settings:")]
    [SerializeField]
    private tk2dTextMesh labelCoinsReward = null;
    [SerializeField]
    private tk2dTextMesh labelCoinsTotal = null;
    [SerializeField]
    private Transform effectPointCoinsRewarde = null;
    [SerializeField]
    private Transform effectPointCoinsTotal = null;
    [SerializeField]
    private GUILayoutCell coinsTotalCell = null;
    [SerializeField]
    private GUILayouter coinsTotalLayouter = null;
    [SerializeField]
    private GUILayoutCell coinsTotalRootCell = null;

    [SerializeField]
    private GameObject rightMenuBackgroundGameObject = null;

    [SerializeField]
    private GameObject signCell = null;

    [Header("Screen layouters Settings")]
    [SerializeField]
    private GameObject ordinaryResultLayout = null;
    [SerializeField]
    private GameObject subscribeResultLayouter = null;

    [Header("If Subscribed Settings")]
    [SerializeField]
    private GUILayouter subscribeChestReachedLyout = null;
    [SerializeField]
    private GUILayouter subscribeChestNotReachedLyout = null;
    [SerializeField]
    private Transform subscribeChestEffectTransform = null;
    [SerializeField]
    private tk2dProgressBar resultProgressbar = null;
    [SerializeField]
    private tk2dUIItem subscribeOpenChestButton = null;
    [SerializeField]
    private tk2dUIItem subscribeNextButton = null;
    [SerializeField]
    private tk2dTextMesh battlesCountLabel = null;

    [SerializeField]
    private SkeletonAnimation subscribeChestAnimation = null;
    [SerializeField]
    private Transform subscribeChestLeftSparksFxTransform = null;
    [SerializeField]
    private Transform subscribeChestRightSparksFxTransform = null;
    [SerializeField]
    private TweenScale subscribeChestCellTweenScale = null;
    [SerializeField]
    private GUILayoutCell subscribeChestCell = null;

    /// <summary>
    /// Filled lazily from whichever chest skeleton is queried first. The named properties and the
    /// CachedEventData methods write these same three fields, so after the first lookup the other
    /// chest's skeleton is no longer consulted.
    /// </summary>
    private EventData cachedEventDataOpen = null;
    private EventData cachedEventDataLockedLeft = null;
    private EventData cachedEventDataLockedRight = null;

    private ResultScreenType resultType = ResultScreenType.None;
    /// <summary>
    /// Set by InitializeFreechest and read by OpenButton_OnClick to choose between opening directly
    /// and showing a rewarded video first.
    /// </summary>
    private OpenButtonType currentOpenButtonType = OpenButtonType.FreeChest;

    /// <summary>
    /// Stays null until InitializeGoldchest runs; GoldchestBarCoroutine and GoldchestButton_OnClick
    /// divide by its PriceCoins.
    /// </summary>
    private ShopItem cachedGoldhestShopItem = null;

    /// <summary>
    /// Created by InitializeProposalChestOfCoins; GoldchestButton_OnClick does nothing while it is
    /// null.
    /// </summary>
    private ProposalBase currentChestOfCoins = null;

    /// <summary>
    /// fxChest is the idle effect on the unlocked gold chest, created once and destroyed when the
    /// chest shows as locked; fxChestEffect is the idle effect on the free or subscription chest,
    /// destroyed by OpenChest.
    /// </summary>
    private GameObject fxChest = null;
    private GameObject fxChestEffect = null;

    /// <summary>
    /// State for UpdateGoldchestBar: GoldchestBarCoroutine raises the flag and sets the target
    /// progress, the factor climbs from 0 to 1, and all three reset once the factor reaches 1.
    /// </summary>
    private bool isNeedIncreaseProgressBar = false;
    private float goldchestBarAnimationFactor = 0.0f;
    private float goldchestBarCurrentProgress = 0.0f;

    /// <summary>
    /// Width in non-retina units that Awake subtracts from the screen width; it is doubled on
    /// retina.
    /// </summary>
    private float rightMenuWidth = 490;

    /// <summary>
    /// Radio track keys indexed by PlayMusicWithKey; Show always asks for index 0.
    /// </summary>
    private string[] musicRadioKeys = new string[] { "musicMenu_0_radio"};

    /// <summary>
    /// -1 means this screen has not started a track, so StopMusicWithKey ignores it.
    /// </summary>
    private int curentMusicIndex = -1;

    private LevelManager cachedLevelManager = null;
    private SubscriptionManager cachedSubscribtionManager = null;
    private ProgressManager cachedProgressManager = null;
    
    private EventData cachedEventDataBtnOpen = null;

    // Events
    public static event System.Action TankColliderClick;
    /// <summary>
    /// Raised with true when a chest starts opening, and with false 1.5 s after the chest's Open
    /// event, once the back screen is hidden.
    /// </summary>
    public static event System.Action<bool> OnOpenChest;

    // Properties 
    public ResultScreenType ResultScreenType
    {
        // A None result is turned into Win on first read and stored, so this property never
        // returns None; OnEnable normally sets the field from the level first.
        get
        {
            if (resultType == ResultScreenType.None)
            {
                resultType = ResultScreenType.Win;
            }
            return resultType;
        }
    }

    /// <summary>
    /// Looked up once from the open-button skeleton; incoming Spine events are compared against it
    /// by reference.
    /// </summary>
    EventData CachedEventDataBtnEffect
    {
        get
        {
            if (cachedEventDataBtnOpen == null)
            {
                cachedEventDataBtnOpen = freechestButtonAnimation.Skeleton.Data.FindEvent(BUTTON_EFFECT_EVENT_NAME);
            }
            return cachedEventDataBtnOpen;
        }
    }

    SubscriptionManager CachedSubscriptionManager
    {
        get
        {
            if (cachedSubscribtionManager == null)
            {
                cachedSubscribtionManager = SubscriptionManager.Instance;
            }
            return cachedSubscribtionManager;
        }
    }

    /// <summary>
    /// True when the player can afford a gold chest or already owns at least one;
    /// InitializeGoldchest uses it to choose the unlocked or the locked look.
    /// </summary>
    bool IsAvailableGoldChest
    {
        get
        {
            return ProgressManager.Instance.IsEnoughCoinsForGoldChest || CurrentChestCount > 0;
        }
    }

    int CurrentChestCount
    {
        get
        {
            return ProgressManager.Instance.NumberOfGoldChestsPurchased;
        }
    }

    /// <summary>
    /// Shares its backing field with CachedEventDataOpen(chestAnimation), so either accessor may
    /// return data found on the other skeleton.
    /// </summary>
    EventData CachedEventDataOpenSubscribeChest
    {
        get
        {
            if (cachedEventDataOpen == null)
            {
                cachedEventDataOpen = subscribeChestAnimation.Skeleton.Data.FindEvent(CHEST_EVENT_OPEN_NAME);
            }
            return cachedEventDataOpen;
        }
    }

    EventData CachedEventDataLockedLeftSubscribeChest
    {
        get
        {
            if (cachedEventDataLockedLeft == null)
            {
                cachedEventDataLockedLeft = subscribeChestAnimation.Skeleton.Data.FindEvent(CHEST_EVENT_LEFT_SPARK_NAME);
            }
            return cachedEventDataLockedLeft;
        }
    }

    EventData CachedEventDataLockedRightSubscribeChest
    {
        get
        {
            if (cachedEventDataLockedRight == null)
            {
                cachedEventDataLockedRight = subscribeChestAnimation.Skeleton.Data.FindEvent(CHEST_EVENT_RIGHT_SPARK_NAME);
            }
            return cachedEventDataLockedRight;
        }
    }

    LevelManager CachedLevelManager
    {
        get
        {
            if (cachedLevelManager == null)
            {
                cachedLevelManager = LevelManager.Instance;
            }
            return cachedLevelManager;
        }
    }

    ProgressManager CachedProgressManager
    {
        get
        {
            if (cachedProgressManager == null)
            {
                cachedProgressManager = ProgressManager.Instance;
            }
            return cachedProgressManager;
        }
    }


    void Awake()
    {
        // th is 2 on retina and 1 otherwise, and the background's left edge is placed
        // rightMenuWidth*th from the right screen edge. For example, a width of 1136 without
        // retina gives 1136 − 490 = 646.
        float th = tk2dSystem.IsRetina ? 2 : 1;
        rightMenuBackgroundGameObject.transform.localPosition = Vector3.right * (ScreenDimensions.Width - rightMenuWidth * th);
    }

    void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable; adding one without the other
        // would leave a static or Spine event pointing at this screen after it is disabled.
        freechestButtonAnimation.State.Event += FreechestButtonAnimation_State_Event;
        freechestButton.OnClick += OpenButton_OnClick;
        skipButton.OnClick += SkipButton_OnClick;
        goldchestButton.OnClick += GoldchestButton_OnClick;
        subscribeOpenChestButton.OnClick += SubscribeOpenChestButton_OnClick;
        freechestAnimation.State.Event += FreechestAnimation_State_Event;
        freechestAnimation.State.Complete += FreechestAnimation_State_End;
        subscribeChestAnimation.State.Complete += SubscribeChestAnimation_State_End;
        subscribeNextButton.OnClick += SubscribeNextButton_OnClick;
        ProgressManager.CoinsUpdate += ProgressManager_CoinsUpdate;
        subscribeChestAnimation.State.Event += SubscribeChestAnimation_State_Event;
        CustomGUI.OnDebugGUI += CustomGUI_OnDebugGUI;
        tankCollider.OnDown += TankCollider_OnClick;

        // A missing level counts as a win and, in the check below, as a one-versus-one match.
        if (LevelManager.Instance.Level == null)
        {
            resultType = ResultScreenType.Win;           
        }
        else
        {            
            resultType = LevelManager.Instance.Level.ResultType;
        }
        if (LevelManager.Instance.Level == null || LevelManager.Instance.Level.LevelType == LevelType.OneVsOneLevel)
        {
            playerWinLabel.gameObject.SetActive(true);
            ShowLogoAnimationForOneVSOneLevel();
        }
        else
        {
            playerWinLabel.gameObject.SetActive(false);
            ShowLogoAnimation();
        }
    }

    void Start()
    {
        // Start runs after OnEnable, so resultType already holds the level outcome when it is
        // passed to ProposalManager and when StartScoring picks the reward.
        InitializeCoinsBar(ProgressManager.Instance.Coins.ToString());
        InitializeGemsBar();

        labelCoinsReward.text = "0";

        // The subscription layout needs an active subscription and at least two battles; otherwise
        // the ordinary free-chest layout is used.
        bool isSubscribed = CachedSubscriptionManager.IsSubscriptionActive && CachedProgressManager.BattleCount >= 2f;
        SetResultScreenState(isSubscribed);
        // The reward cell starts hidden at its tween's begin state so that ShowRewardCoroutine can
        // scale it in.
        rewardCell.gameObject.SetActive(false);
        rewardCellTweenScale.SetBeginStateImmediately();
        ProposalManager.Instance.SetResultType(ResultScreenType);
        if (isSubscribed)
        {
            InitializeResultWithSubscribe();
            
        }
        else
        {
            InitiaizeOrdinaryResult();
        }

        StartScoring(isSubscribed);
    }

    void Update()
    {
    }

    void OnDisable()
    {
        freechestButtonAnimation.State.Event -= FreechestButtonAnimation_State_Event;
        freechestButton.OnClick -= OpenButton_OnClick;
        skipButton.OnClick -= SkipButton_OnClick;
        goldchestButton.OnClick -= GoldchestButton_OnClick;
        subscribeOpenChestButton.OnClick -= SubscribeOpenChestButton_OnClick;
        subscribeNextButton.OnClick -= SubscribeNextButton_OnClick;
        freechestAnimation.State.Event -= FreechestAnimation_State_Event;
        freechestAnimation.State.Complete -= FreechestAnimation_State_End;
        subscribeChestAnimation.State.Complete -= SubscribeChestAnimation_State_End;
        subscribeChestAnimation.State.Event -= SubscribeChestAnimation_State_Event;
        ProgressManager.CoinsUpdate -= ProgressManager_CoinsUpdate;
        CustomGUI.OnDebugGUI -= CustomGUI_OnDebugGUI;
        tankCollider.OnDown -= TankCollider_OnClick;
        // Stops the radio track started in Show, if there is one.
        StopMusicWithKey(curentMusicIndex);
    }

    public override void Show(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
    {
        showControlLogo.Show();
        showControlRight.Show();        

        // With the default threshold of 5, the skip button stays hidden for the first four
        // battles.
        skipButton.gameObject.SetActive(ProgressManager.Instance.BattleCount >= minMatchesForInterstishialShow);

        signCell.gameObject.SetActive(ResultScreenType == ResultScreenType.Win);

        PlayMusicWithKey(0); AudioManager.Instance.PlayAudioWithKey(ResultScreenType == ResultScreenType.Win ? "RESULT_WIN" : "RESULT_LOSE");
        // An interstitial is requested only when no-ads has not been bought and the same battle
        // threshold as the skip button is met.
        if (!ProgressManager.Instance.NoAdsBought && ProgressManager.Instance.BattleCount >= minMatchesForInterstishialShow)
        {
            AdvertisingManager.Instance.ShowInterstitial();
        }
        base.Show(onFinished, immediately, delay, callInvokes);
    }

    /// <summary>
    /// Looks up the Open event on the given chest skeleton the first time only; later calls return
    /// the cached value even for a different skeleton.
    /// </summary>
    EventData CachedEventDataOpen(SkeletonAnimation chestAnimation)
    {
        if (cachedEventDataOpen == null)
        {
            cachedEventDataOpen = chestAnimation.Skeleton.Data.FindEvent(CHEST_EVENT_OPEN_NAME);
        }
        return cachedEventDataOpen;
    }

    EventData CachedEventDataLockedLeft(SkeletonAnimation chestAnimation)
    {
        if (cachedEventDataLockedLeft == null)
        {
            cachedEventDataLockedLeft = chestAnimation.Skeleton.Data.FindEvent(CHEST_EVENT_LEFT_SPARK_NAME);
        }
        return cachedEventDataLockedLeft;
    }

    EventData CachedEventDataLockedRight(SkeletonAnimation chestAnimation)
    {
        if (cachedEventDataLockedRight == null)
        {
            cachedEventDataLockedRight = chestAnimation.Skeleton.Data.FindEvent(CHEST_EVENT_RIGHT_SPARK_NAME);
        }
        return cachedEventDataLockedRight;
    }

    #region CommonLogic
    /// <summary>
    /// Prepares the non-subscription layout. It sets the open button text, hides both chest cells
    /// at their tween begin states, and keeps the skip button disabled and faded out until
    /// ShowSkipButtonCoroutine runs.
    /// </summary>
    private void InitiaizeOrdinaryResult()
    {
        InitializeFreechest();

        goldchestCell.gameObject.SetActive(false);
        goldchestCellTweenScale.SetBeginStateImmediately();

        freechestCell.gameObject.SetActive(false);
        freechestCellTweenScale.SetBeginStateImmediately();
        freechestButtonTweenScale.SetBeginStateImmediately();
        skipButton.enabled = false;
        skipButtonTweenColor.SetBeginStateImmediately();
        skipTextTweenColor.SetBeginStateImmediately();      

    }

    private void InitializeResultWithSubscribe()
    {
        int battlesCountWithSubscription = CachedProgressManager.BattleCountWithSubscribtion;
        // The chest counts as reached when subscription wins meet the threshold, for example 3 of
        // 3 with the default; exactly one of the reached and not-reached layouts is then active.
        bool isChestReaching = battlesCountWithSubscription >= maxBattlesCountToOpenChest ? true : false;

        subscribeChestCell.gameObject.SetActive(false);
        subscribeChestCellTweenScale.SetBeginStateImmediately();
        InitializeResultWithSubscribeProgressBar(battlesCountWithSubscription);

        subscribeChestNotReachedLyout.gameObject.SetActive(!isChestReaching);
        subscribeChestReachedLyout.gameObject.SetActive(isChestReaching);

    }

    private void InitializeResultWithSubscribeProgressBar(int battlesCountWithSubscription)
    {
        // For example, 2 subscription wins with a threshold of 3 give a fill of 0.667 and the
        // label "2/3 WINS".
        resultProgressbar.fillAmount = (float)battlesCountWithSubscription / (float)maxBattlesCountToOpenChest;
        battlesCountLabel.text = battlesCountWithSubscription.ToString() + "/" + maxBattlesCountToOpenChest.ToString() + BATTLES_COUNT_LABEL_TEXT;
    }

    private void SetResultScreenState (bool isSubscribed)
    {
        ordinaryResultLayout.SetActive(!isSubscribed);
        subscribeResultLayouter.SetActive(isSubscribed);
    }

    private void InitializeProposalChestOfCoins()
    {
        // Clones the proposal prefab under the proposal layouter. An animated proposal gets Result
        // as its ReturnGameState; other proposal types are left as they are.
        currentChestOfCoins = Instantiate(proposalPrefab, goldchestProposalRootLayouter.CachedTransform);
        AnimationProposalBase animatedProposal = currentChestOfCoins as AnimationProposalBase;
        if (animatedProposal != null)
        {
            animatedProposal.ReturnGameState = GameState.Result;
        }
        goldchestProposalRootLayouter.Initialize();
        // Re-lays out the parent of the gold chest cell so the new proposal gets its space;
        // GetComponent is used directly, so that parent needs a GUILayouter.
        goldchestCell.gameObject.transform.parent.GetComponent<GUILayouter>().UpdateLayout();
    }

    private void InitializeFreechest()
    {
        // ProposalManager decides, per result type, whether the button opens the chest directly or
        // only after a video.
        currentOpenButtonType = ProposalManager.Instance.GetResultOpenButtonType(ResultScreenType);

        switch (currentOpenButtonType)
        {
            case OpenButtonType.FreeChest:
                freechestButtonText.text = LocalisationManager.Instance.GetTextByKey("ui.screen.result.open.button.text.freechest");
                freechestButtonIconCell.gameObject.SetActive(false);
                // Size 0 collapses the hidden video icon so the text takes its room; the Video
                // case reserves 40 for the icon.
                freechestButtonIconCell.SizeValue = 0;
                break;
            case OpenButtonType.Video:
                freechestButtonText.text = LocalisationManager.Instance.GetTextByKey("ui.screen.result.open.button.text.video");
                freechestButtonIconCell.gameObject.SetActive(true);
                freechestButtonIconCell.SizeValue = 40;
                break;
            default:
                break;
        }
        if (ProgressManager.Instance.BattleCount < minMatchesForInterstishialShow)
        {
            skipButtonCell.SizeValue = 0;
        }
    }

    private void InitializeGoldchest()
    {

        // If the lookup yields null, the price branch below is skipped and the locked header is
        // not rewritten.
        cachedGoldhestShopItem = ShopManager.Instance.GetShopItem("gold.chest");

        if (IsAvailableGoldChest)
        {
            int currentChestCount = CurrentChestCount;
            bool isChestCountPositive = currentChestCount > 0;
            // Owned chests take priority over buying. The button uses the free-chest wording, the
            // coin icon collapses to 0, and the counter shows the count, for example "x2" for two
            // purchased chests.
            if (isChestCountPositive)
            {
                goldchestButtonSpriteCell.SizeValue = 0;
                goldchestButtonSpriteCell.gameObject.SetActive(false);
                goldchestButtonText.text = LocalisationManager.Instance.GetTextByKey("ui.screen.result.open.button.text.freechest");
                goldchestCounterCell.gameObject.SetActive(true);
                goldchestCounterText.text = "x" + currentChestCount.ToString();
            }
            else if (cachedGoldhestShopItem != null)
            {
                goldchestButtonSpriteCell.SizeValue = 36;
                goldchestButtonSpriteCell.gameObject.SetActive(true);
                goldchestButtonText.text = cachedGoldhestShopItem.PriceCoinsString;
                goldchestCounterCell.gameObject.SetActive(false);
            }

            goldchestSprite.SetSprite(GOLDCHEST_UNLOCKED_SPRITE_NAME);
            // The effect is created only once, so repeated calls while the chest is unlocked do
            // not stack effects; it is scaled to 0.6 and moved 20 units down, times the retina
            // multiplier.
            if (fxChest == null)
            {
                fxChest = Instantiate(goldchestIdleEffectsPrefabs, goldchestSprite.CachedTransform);
                fxChest.transform.localScale = Vector3.one * 0.6f;
                fxChest.transform.localPosition = Vector3.down * 20.0f * GameManager.RetinaMultiplier;
            }

            goldchestHeaderText.color = goldchestUnlockedHeaderColor;
            goldchestHeaderText.text = string.Format("{0}\n{1}",
                                                      LocalisationManager.Instance.GetTextByKey("ui.screen.result.goldchest.header.text.ammo"),
                                                      LocalisationManager.Instance.GetTextByKey("ui.screen.result.goldchest.header.text.ready"));
            goldchestProgressBarCell.gameObject.SetActive(false);
            goldchestButtonCell.gameObject.SetActive(true);
            // The button and the progress bar swap sizes (64 and 0) so only one of them occupies
            // the row.
            goldchestButtonCell.SizeValue = 64;
            goldchestProgressBarCell.SizeValue = 0;
        }
        else
        {
            // Locked case: the idle effect is removed, the bar is reset to empty, and the header
            // shows current coins against the price.
            if (fxChest != null)
            {
                Destroy(fxChest);
                fxChest = null;
            }

            goldchestCounterCell.gameObject.SetActive(false);
            goldchestSprite.SetSprite(GOLDCHEST_LOCKED_SPRITE_NAME);
            goldchestHeaderText.color = goldchestLockedHeaderColor;
            goldchestButtonCell.gameObject.SetActive(false);
            goldchestProgressBarCell.gameObject.SetActive(true);
            goldchestProgressBarCell.SizeValue = 64;
            goldchestButtonCell.SizeValue = 0;
            goldchestProgressBar.fillAmount = 0;

            UpdateLockedHeaderGoldchest(ProgressManager.Instance.Coins.ToString());
        }

        // Re-lays out the row that holds the button so the size changes above take effect; this is
        // skipped when the parent has no layouter.
        GUILayouter goldchestParentLayouter = goldchestButtonCell.CachedTransform.parent.gameObject.GetComponent<GUILayouter>();
        if (goldchestParentLayouter != null)
        {
            goldchestParentLayouter.UpdateLayout();
        }
    }

    private void StartScoring(bool isSubscribed)
    {
        // Win gets rewardForWin; Defeat, Draw and None get rewardForDefeat.
        int coins = ResultScreenType == global::ResultScreenType.Win ? rewardForWin : rewardForDefeat;

        // With the field defaults, the reward cell appears at 2.0 s and the reward label fills at
        // 2.0 + 0.5 = 2.5 s. Coins are credited at 2.5 + 1.0 = 3.5 s, the chest appears at 2.5 +
        // 1.0 = 3.5 s, and the skip button starts fading in at 3.5 + 0.5 + 3.0 = 7.0 s. All
        // coroutines start now, each waiting its own absolute delay.
        float startRewardCoinsTimer = showRewardDelay + rewardTweenScaleDuration;
        float startChargeTotalCoinsTimer = startRewardCoinsTimer + pauseBetweenChargeCoins;
        float ShowGoldChestDelay = startRewardCoinsTimer + pauseBetweenRewardAndGoldChest;
        // Both chest variants use the free chest scale duration in the skip button timing.
        float ShowSkipButtonDuration = ShowGoldChestDelay + freeChestTweenScaleDuration + pauseBeforeSkipButton;
        StartCoroutine(ShowRewardCoroutine(showRewardDelay));
        StartCoroutine(ChargeRewardCoinsCoroutine(startRewardCoinsTimer, coins));
        StartCoroutine(ChargeTotalCoinsCoroutine(startChargeTotalCoinsTimer, coins));

        if (isSubscribed)
        {
            StartCoroutine(ShowSubscribeChestCoroutine(ShowGoldChestDelay));
        }
        else
        {
            StartCoroutine(ShowFreeChestCoroutine(ShowGoldChestDelay));           
        }
        StartCoroutine(ShowSkipButtonCoroutine(ShowSkipButtonDuration));

        
    }

    IEnumerator ShowRewardCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        rewardCell.gameObject.SetActive(true);
        rewardCellTweenScale.duration = rewardTweenScaleDuration;
        rewardCellTweenScale.SetEndState();        
    }

    IEnumerator ChargeRewardCoinsCoroutine(float delay, int coins)
    {
        yield return new WaitForSeconds(delay);
        VibrationManager.Instance.PlayVibration(VibrationType.ImpactLight);
        EffectManager.Instance.PlayEffectWith(EffectType.DailyChooseCoins, effectPointCoinsRewarde, 2.0f, true);
        // Only the reward label changes here; the coins themselves are added later by
        // ChargeTotalCoinsCoroutine.
        labelCoinsReward.text = coins.ToString();
    }

    IEnumerator ChargeTotalCoinsCoroutine(float delay, int coins)
    {
        yield return new WaitForSeconds(delay);
        VibrationManager.Instance.PlayVibration(VibrationType.ImpactLight);
        EffectManager.Instance.PlayEffectWith(EffectType.DailyChooseCoins, effectPointCoinsTotal, 2.0f, true);
        // The displayed total is not set here; ProgressManager_CoinsUpdate, subscribed in
        // OnEnable, redraws it when ProgressManager reports a coin change.
        ProgressManager.Instance.AddCoins(coins);
    }

    IEnumerator ShowGoldChestCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        goldchestCell.gameObject.SetActive(true);
        goldchestCellTweenScale.duration = goldChestTweenScaleDuration;
        goldchestCellTweenScale.SetEndState();
    }

    IEnumerator GoldchestBarCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The target fill is coins over chest price, clamped to 0..1; for example, 300 coins
        // against a price of 1200 gives 0.25. cachedGoldhestShopItem must already be set by
        // InitializeGoldchest.
        goldchestBarCurrentProgress = Mathf.Clamp01((float)ProgressManager.Instance.Coins / (float)cachedGoldhestShopItem.PriceCoins);
        isNeedIncreaseProgressBar = true;
    }

    IEnumerator UnlockedGoldchestCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        EffectManager.Instance.PlayEffectWith(EffectType.UnlockedGoldChest, goldchestSprite.CachedTransform.parent, 4.0f, true);
    }

    IEnumerator BounceGoldchestCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        VibrationManager.Instance.PlayVibration(VibrationType.ImpactHeavy);
        // Re-runs InitializeGoldchest so the chest takes its current locked or unlocked look, then
        // restarts the bounce tween from its beginning.
        InitializeGoldchest();
        goldchestTweenScale.duration = goldchestActivedTweenScaleDuration;
        goldchestTweenScale.ResetTween();
        goldchestTweenScale.enabled = true;
    }

    IEnumerator ShowFreeChestCoroutine(float delay)
    {       
        yield return new WaitForSeconds(delay);
        freechestCell.gameObject.SetActive(true);
        freechestCellTweenScale.duration = freeChestTweenScaleDuration;
        // The button tween runs at half the cell's duration and starts freeChestOpenButtonDelay
        // after the cell tween.
        freechestButtonTweenScale.duration = freeChestTweenScaleDuration / 2;
        freechestCellTweenScale.SetEndState();
        fxChestEffect = Instantiate(freechestIdleEffectsPrefab, freechestFxTransform);
        // The jump plays once, not looping, so that ChestAnimationEnd can re-trigger it after
        // freeChestJumpDelay.
        freechestAnimation.State.SetAnimation(0, CHEST_ANIMATION_JUMP_NAME, false);
        yield return new WaitForSeconds(freeChestOpenButtonDelay);
        freechestButtonTweenScale.SetEndState();
    }

    IEnumerator ShowSubscribeChestCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        subscribeChestCell.gameObject.SetActive(true);
        subscribeChestCellTweenScale.duration = freeChestTweenScaleDuration;
        subscribeChestCellTweenScale.SetEndState();
        // The idle effect goes into the same fxChestEffect field as the free chest's, so OpenChest
        // can destroy it.
        fxChestEffect = Instantiate(freechestIdleEffectsPrefab, subscribeChestEffectTransform);
        subscribeChestAnimation.State.SetAnimation(0, CHEST_ANIMATION_JUMP_NAME, false);
    }

    IEnumerator ShowSkipButtonCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        skipButtonTweenColor.duration = skipButtonTweenColorDuratio;
        skipTextTweenColor.duration = skipButtonTweenColorDuratio;
        skipButtonTweenColor.SetEndState();
        skipTextTweenColor.SetEndState();
        // The skip button becomes clickable only here, when its fade-in starts.
        skipButton.enabled = true;
    }

    void UpdateLockedHeaderGoldchest(string coins)
    {
        // The header is rewritten only while the progress bar is visible, that is, while the chest
        // is locked, and only when a price is known. It shows the localized first line, then
        // "coins / price".
        if (goldchestProgressBarCell.gameObject.activeInHierarchy && cachedGoldhestShopItem != null)
        {
            goldchestHeaderText.text = string.Format("{0}\n{1} / {2}",
                                                      LocalisationManager.Instance.GetTextByKey("ui.screen.result.goldchest.header.text.ammo"),
                                                      coins,
                                                      cachedGoldhestShopItem.PriceCoinsString);
        }
    }

    void UpdateGoldchestBar()
    {
        if (cachedGoldhestShopItem != null)
        {
            // Once the factor reaches 1, the animation state resets and the bar keeps its last
            // value.
            if (goldchestBarAnimationFactor >= 1.0f)
            {
                isNeedIncreaseProgressBar = false;
                goldchestBarAnimationFactor = 0.0f;
                goldchestBarCurrentProgress = 0.0f;
                return;
            }

            goldchestBarAnimationFactor += Time.deltaTime * goldchestBarDecreaseSpeed;
            // The lerp starts from the bar's current fill, not a fixed start, so each frame closes
            // a growing share of the remaining gap and the bar eases in.
            float currentValue = Mathf.Lerp(goldchestProgressBar.fillAmount, goldchestBarCurrentProgress, goldchestBarAnimationFactor);

            goldchestProgressBar.fillAmount = currentValue;
            // The header number is the fill multiplied by 2000 and rounded; for example, a fill of
            // 0.25 shows 500.
            UpdateLockedHeaderGoldchest(Math.Round(2000 * currentValue).ToString());
        }
    }


    void ShowLogoAnimation()
    {
        EffectManager effectManager = EffectManager.Instance;
        // Only Win and Defeat play a logo animation and splash; the session tank types below are
        // cleared for every result.
        switch (ResultScreenType)
        {
            case global::ResultScreenType.Win:
                effectManager.PlayEffectWith(EffectType.ResultVictorySplash,
                                           logoFxTransform,
                                            5.0f,
                                           true);
                logoAnimation.State.SetAnimation(0, VICTORY_ANIMATION_APPEAR_NAME, false);
                // AddAnimation with delay 0 queues the looping idle right after the one-shot
                // appear on the same track.
                logoAnimation.State.AddAnimation(0, VICTORY_ANIMATION_IDLE_NAME, true, 0);
              
                break;
            case global::ResultScreenType.Defeat:
                // The fire effect is placed at the retina-scaled offset, and the returned object
                // is also scaled by the retina multiplier.
                effectManager.PlayEffectWith(EffectType.TankHudFire, fireEffect, fireHudEffectPosition * GameManager.RetinaMultiplier).transform.localScale
                    *= GameManager.RetinaMultiplier;
                effectManager.PlayEffectWith(EffectType.ResultDefeatSplash,
                                            logoFxTransform,
                                             5.0f,
                                            true);
                logoAnimation.State.SetAnimation(0, DEFEAT_ANIMATION_APPEAR_NAME, false);
                logoAnimation.State.AddAnimation(0, DEFEAT_ANIMATION_IDLE_NAME, true, 0);
                
                break;
                
        }
        LevelManager.Instance.CurrentSessionTankTypeLeftPlayer = TankType.None;
        LevelManager.Instance.CurrentSessionTankTypeRightPlayer = TankType.None;
    }

    void ShowLogoAnimationForOneVSOneLevel()
    {
        switch (ResultScreenType)
        {
            case global::ResultScreenType.Win:
                playerWinLabel.text = LocalisationManager.Instance.GetTextByKey(PLAYER_1_KEY);
                // The winner's tank is copied into CurrentTankType before the session types are
                // cleared below; clearing them first would copy None.
                LevelManager.Instance.CurrentTankType = LevelManager.Instance.CurrentSessionTankTypeLeftPlayer;
                break;
            case global::ResultScreenType.Defeat:
                playerWinLabel.text = LocalisationManager.Instance.GetTextByKey(PLAYER_2_KEY);
                LevelManager.Instance.CurrentTankType = LevelManager.Instance.CurrentSessionTankTypeRightPlayer;
                break;
            case ResultScreenType.None:
            case ResultScreenType.Draw:
                // For None and Draw the label is hidden, CurrentTankType is left unchanged, and
                // the victory logo below still plays.
                playerWinLabel.gameObject.SetActive(false);
                break;
        }
        LevelManager.Instance.CurrentSessionTankTypeLeftPlayer = TankType.None;
        LevelManager.Instance.CurrentSessionTankTypeRightPlayer = TankType.None;
        // Unlike ShowLogoAnimation, the victory splash and animation play here for every outcome,
        // including Defeat.
        EffectManager.Instance.PlayEffectWith(EffectType.ResultVictorySplash,
                                                   logoFxTransform,
                                                    5.0f,
                                                   true);
        logoAnimation.State.SetAnimation(0, VICTORY_ANIMATION_APPEAR_NAME, false);
        logoAnimation.State.AddAnimation(0, VICTORY_ANIMATION_IDLE_NAME, true, 0);
    }


    void OpenChest(SkeletonAnimation chestAnomation)
    {

        // Removes the idle effect of whichever chest was shown last, since both chest coroutines
        // store it in the same field.
        if (fxChestEffect)
        {
            Destroy(fxChestEffect);
        }

        // The guard checks freechestSprite for both chests, so the subscription chest also needs
        // that reference set to open.
        if (chestAnomation != null && freechestSprite != null)
        {
            // The chest is moved under the shared chest anchor and tweened to its origin at unit
            // scale while appear and then opening play. The Open event in the opening animation
            // continues the flow in ChestAnimationStateEvent.
            chestAnomation.transform.parent = GUIManager.ChestTransform;
            chestAnomation.State.SetAnimation(0, CHEST_ANIMATION_APPEAR_NAME, false);
            chestAnomation.State.AddAnimation(0, CHEST_ANIMATION_OPEN_NAME, false, 0);
            AudioManager.Instance.PlaySingleAudioWithKey("GOLD_CHEST");
            GUIManager.ShowBackScreen();

            TweenPosition.SetPosition(chestAnomation.gameObject, Vector3.zero, chestAnimationMovingDelay);
            TweenScale.SetScale(chestAnomation.gameObject, Vector3.one, chestAnimationMovingDelay);

            if (OnOpenChest != null)
            {
                OnOpenChest(true);
            }

        }
    }

    void OpenFreechest()
    {
        OpenChest(freechestAnimation);
    }

    void OpenSubscribeChest()
    {
        OpenChest(subscribeChestAnimation);
    }

    private void InitializeCoinsBar(string coins)
    {
        labelCoinsTotal.text = coins;

        // The width adds 15 per character over a four-character minimum, plus 100, capped by the
        // root cell width (halved on retina). For example, "80" gives 4*15 + 100 = 160 and "12345"
        // gives 175.
        coinsTotalCell.SizeValue = Mathf.Min((Mathf.Max(4, coins.Length)) * 15.0f + 100.0f,
                                                 coinsTotalRootCell.ReceivedRect.width * (tk2dSystem.IsRetina ? 0.5f : 1.0f));
        coinsTotalLayouter.UpdateLayout();
    }

    private void InitializeGemsBar()
    {
        string gems = ProgressManager.Instance.Gems.ToString();
        currentGemsLabel.text = gems;

        // Max(3, 5) is always 5, so the cell is 175 wide unless the root cell is narrower; the
        // length of the gem count has no effect.
        gemsCell.SizeValue = Mathf.Min((Mathf.Max(3, 5)) * 15.0f + 100.0f,
                                                 rootGemsCell.ReceivedRect.width * (tk2dSystem.IsRetina ? 0.5f : 1.0f));
        gemsLayouter.UpdateLayout();
    }

    private void PlayMusicWithKey(int index)
    {
        // Asking for the current index, or an index past the key list, changes nothing; otherwise
        // the previous track is stopped before the new one starts.
        if (curentMusicIndex != index)
        {
            if (musicRadioKeys.Length > index)
            {
                StopMusicWithKey(curentMusicIndex);

                AudioManager.Instance.PlayRadioMusicWithKey(musicRadioKeys[index]);
                AudioManager.Instance.IsEnableRadioMusic = true;

                curentMusicIndex = index;
            }
        }
    }

    private void StopMusicWithKey(int index)
    {
        // Index -1, meaning nothing was started, is ignored, and so is a track that is no longer
        // playing.
        if (index >= 0 && index < musicRadioKeys.Length && SoundsManager.IsPlaying(musicRadioKeys[index]))
        {
            AudioManager.Instance.StopRadioMusicWithKey(musicRadioKeys[index]);
        }
    }

    private void ChestAnimationEnd(SkeletonAnimation chestAnimation, TrackEntry trackEntry)
    {
        // Only the jump animation reschedules itself. After freeChestJumpDelay it replays only if
        // the chest is still on the jump, so switching to appear/opening in OpenChest ends the
        // loop.
        if (trackEntry.Animation.Name == CHEST_ANIMATION_JUMP_NAME)
        {
            Scheduler.Instance.CallMethodWithDelay(this, () =>
            {
                if (chestAnimation.AnimationName == CHEST_ANIMATION_JUMP_NAME)
                {
                    chestAnimation.State.SetAnimation(0, CHEST_ANIMATION_JUMP_NAME, false);
                }
            }, freeChestJumpDelay);
        }
    }

    private void ChestAnimationStateEvent(TrackEntry trackEntry, Event e, SkeletonAnimation chestAnimation)
    {
        if (trackEntry != null)
        {
            // Each helper caches the event data on first use; events are matched by reference
            // against those cached entries.
            if (e.Data == CachedEventDataLockedRight(chestAnimation))
            {
                EffectManager.Instance.PlayEffectWith(EffectType.ChestSparksRight,
                                                      freechestRightSparksFxTransform,
                                                      2.0f,
                                                      true);
                VibrationManager.Instance.PlayVibration(VibrationType.ImpactLight);
            }
            if (e.Data == CachedEventDataLockedLeft(chestAnimation))
            {
                EffectManager.Instance.PlayEffectWith(EffectType.ChestSparksLeft,
                                                      freechestLeftSparksFxTransform,
                                                      2.0f,
                                                      true);
                VibrationManager.Instance.PlayVibration(VibrationType.ImpactLight);
            }

            if (e.Data == CachedEventDataOpen(chestAnimation))
            {
                VibrationManager.Instance.PlayVibration(VibrationType.ImpactHeavy);
                EffectManager.Instance.PlayEffectWith(EffectType.ChestOpenSilver,
                                                      GUIManager.ChestTransform,
                                                      2.0f,
                                                      true);
                // At 0.46 s input is re-enabled, the roulette opens and the chest is hidden. When
                // the roulette callback runs, the game goes to the tutorial after the first battle
                // and to the menu otherwise.
                Scheduler.Instance.CallMethodWithDelay(this, () =>
                {
                    tk2dUIManager.Instance.InputEnabled = true;
                    RouletteManager.Instance.OpenChest(RouletteChestType.Ad, () =>
                    {
                        GameManager.Instance.CurrentGameState = ProgressManager.Instance.BattleCount == 1 ? GameState.Tutorial : GameState.Menu; ;
                    });

                    chestAnimation.gameObject.SetActive(false);
                }, 0.46f);

                // At 1.5 s the back screen shown by OpenChest is hidden and OnOpenChest(false) is
                // raised.
                Scheduler.Instance.CallMethodWithDelay(this, () =>
                {
                    GUIManager.HideBackScreen();
                    if (OnOpenChest != null)
                    {
                        OnOpenChest(false);
                    }
                }, 1.5f);
            }

        }
    }
    #endregion


    #region EventsActions
    void FreechestButtonAnimation_State_Event(TrackEntry trackEntry, Event e)
    {
        // Effects play only in the tutorial level. For a matching event, every entry in effects
        // plays at its own root, at half scale times the retina multiplier; the test inside the
        // loop is the same for each entry.
        if (LevelManager.Instance.CurrentLevelType == LevelType.LevelTutorial)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                if (CachedEventDataBtnEffect == e.Data)
                {
                    GameObject effect = EffectManager.Instance.PlayEffectWith(effects[i].effectType, effects[i].fxRoot, 0.95f, true);
                    effect.transform.localScale = Vector3.one * 0.5f * GameManager.RetinaMultiplier;
                }
            }
        }
    }

    private void SubscribeNextButton_OnClick()
    {
        // Leaves the subscription result straight for the menu, without waiting for the chest.
        GameManager.Instance.CurrentGameState = GameState.Menu;
    }

    void SubscribeChestAnimation_State_End(TrackEntry trackEntry)
    {
        ChestAnimationEnd(subscribeChestAnimation, trackEntry);
    }

    void FreechestAnimation_State_End(TrackEntry trackEntry)
    {
        ChestAnimationEnd(freechestAnimation, trackEntry);
    }

    void TankCollider_OnClick()
    {
        if (TankColliderClick != null)
        {
            TankColliderClick();
        }
    }

    void ProgressManager_CoinsUpdate(bool isIncrease)
    {
        string coins = ProgressManager.Instance.Coins.ToString();
        // Redraws and resizes the total coins bar and plays the counter sound on any coin change,
        // whether coins went up or down.
        InitializeCoinsBar(coins);
        AudioManager.Instance.PlayAudioWithKey("coinCounter");
    }

    void SkipButton_OnClick()
    {
        GameManager.Instance.CurrentGameState = GameState.Menu;
    }

    void OpenButton_OnClick()
    {
        // Input is blocked for 1.5 s in every case, including when the video is not watched and
        // the chest stays closed.
        GUIManager.InputDisable(this);

        // Flags the notification popup when the result chest count is exactly 1.
        if (ProgressManager.Instance.NumberOfResultChest == 1)
        {
            ProposalManager.Instance.IsNotificationPopupNeedShow = true;
        }

        switch (currentOpenButtonType)
        {
            case OpenButtonType.FreeChest:
                OpenFreechest();
                break;
            case OpenButtonType.Video:
                AdvertisingManager.Instance.VideoType = AnalyticsKeys.ParametersKeys.VideoType.RESULT_CHEST;
                // The chest opens only if the video callback reports that the video was viewed.
                AdvertisingManager.Instance.ShowVideo((bool isViewed) =>
                {
                    if (isViewed)
                    {
                        OpenFreechest();
                    }
                });
                break;
        }
        Scheduler.Instance.CallMethodWithDelay(this, () =>
        {
            GUIManager.InputEnable (this);
        }, 1.5f);
    }

    private void SubscribeOpenChestButton_OnClick()
    {
        // Input stays off until the Open event handler turns it back on 0.46 s after that event
        // fires.
        tk2dUIManager.Instance.InputEnabled = false;

        if (ProgressManager.Instance.NumberOfResultChest == 1)
        {
            ProposalManager.Instance.IsNotificationPopupNeedShow = true;
        }
        // The subscription win counter is reset when the chest opens, so the next progress bar
        // starts from 0.
        CachedProgressManager.BattleCountWithSubscribtion = 0;
        OpenSubscribeChest();
    }

    void SubscribeChestAnimation_State_Event(TrackEntry trackEntry, Event e)
    {

        ChestAnimationStateEvent(trackEntry, e, subscribeChestAnimation);
    }

    void FreechestAnimation_State_Event(TrackEntry trackEntry, Event e)
    {
        ChestAnimationStateEvent(trackEntry, e, freechestAnimation);
    }

    void GoldchestButton_OnClick()
    {
        // Does nothing until InitializeProposalChestOfCoins has created the proposal.
        if (currentChestOfCoins != null)
        {
            currentChestOfCoins.gameObject.SetActive(true);
            currentChestOfCoins.OpenProposal();

            InitializeGoldchest();
            // Refreshes the coins bar right away instead of waiting for the next CoinsUpdate
            // event.
            ProgressManager_CoinsUpdate(true);

            if (goldchestProgressBar.gameObject.activeInHierarchy)
            {
                // If the chest shows as locked after the refresh, the bar jumps straight to the
                // new coins/price ratio instead of animating.
                goldchestProgressBar.fillAmount = Mathf.Clamp01((float)ProgressManager.Instance.Coins / (float)cachedGoldhestShopItem.PriceCoins);
            }
        }
    }

    void ProgressManager_OnGoldChestCountChagned()
    {
        // Plays the unlock effect on the chest sprite's parent, then refreshes the chest's locked
        // or unlocked look.
        EffectManager.Instance.PlayEffectWith(EffectType.UnlockedGoldChest, goldchestSprite.CachedTransform.parent, 4.0f, true);
        InitializeGoldchest();
    }

    void CustomGUI_OnDebugGUI()
    {
    }
    #endregion

}
