/*
 * Runs the main menu: game-mode buttons, a horizontal tank carousel, the weapon-upgrade panel, the
 * tournament list and its result screen, proposal and starter-pack buttons, and the coin and gem
 * bars. ChangeState is the hub. It records the new MainMenuState, hides and shows the GUIControls
 * for that state, and turns tk2d input off until the incoming control's show callback turns it
 * back on. ChangeStateForward and ChangeStateBackward keep a stack so the arsenal button can go
 * back. The carousel feeds OnContentPositionChange, which sets CurrentIndex and refreshes the
 * bottom buttons, prices and tutorial effects. The select and battle buttons then route by level
 * type into PlayGame. OnEnable wires the buttons and static events, OnDisable unwires them, and
 * Start builds everything in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// Screen for main menu.
/// </summary>
public class MainMenuScreen : GUIScreen
{
	/// <summary>
	/// Raised from TankCollider_OnClick when the tank collider reports OnDown. It is static, so
	/// listeners subscribe without a reference to this screen.
	/// </summary>
	public static event Action TankColliderClick;
	/// <summary>
	/// A public static delegate field, not an event. PlayGame invokes it with the chosen level type
	/// before any game-state change is scheduled. Any class can assign to it or invoke it.
	/// </summary>
	public static Action<LevelType> OnPlayButtonClick;
	/// <summary>
	/// Invoked with true by CreateTournamentMenu when the tournament panel opens. ChangeState
	/// invokes it with false when entering the Tournament or UpgradeWeapons state.
	/// </summary>
	public static Action<bool> OnIsHideTanks;

	/// <summary>
	/// The instantiated chest-shop proposal, or null when InitializeProposalWithType found no
	/// prefab or the button is unavailable. The tournament claim animation flies the chest toward
	/// its position.
	/// </summary>
	public ProposalBase CurrentProposal { get { return currentProposal; } }
	/// <summary>
	/// Set by ChangeState to the same value as mainMenuState. ProgressManager_CoinsUpdate reads the
	/// backing field to decide whether tutorial effects apply.
	/// </summary>
	public MainMenuState CurrentMainState{ get { return currentMainState; } }

	/// <summary>
	/// 0 means no tournament is selected. Values 1 to 3 pick the result chest and, minus one, the
	/// TournamentInfo entry. ChangeState treats any value above 0 as the tournament flow and hides
	/// the normal tank-info panel.
	/// </summary>
	private int SelectedTournamentNumber { get; set; }

	// Music
	private string[] musicKeys = new string[] {

		"musicMenu_0",
	};

	private string[] musicRadioKeys = new string[] { "musicMenu_0_radio" };

	/// <summary>
	/// -1 means no menu track has started. StopMusicWithKey ignores negative indices, so the first
	/// PlayMusicWithKey(0) has nothing to stop.
	/// </summary>
	private int curentMusicIndex = -1;

	/// <summary>
	/// Seconds PlayGame waits before switching GameState to Versus for non-multiplayer levels.
	/// </summary>
	[SerializeField]
	private float playButtonDelay = 0.5f;

	/// <summary>
	/// Seconds InitializePlayButton waits before playing the opening effect on a mode that has just
	/// unlocked.
	/// </summary>
	[SerializeField]
	private float modeUnlockDelay = 0.7f;

	/// <summary>
	/// Seconds after the finger lifts from the carousel before it snaps to the item at
	/// CurrentIndex. ScrollUIItem_OnDown cancels the snap if the user touches again.
	/// </summary>
	[SerializeField]
	private float timeWaitForSetCurrentIremActive = 0.4f;

	/// <summary>
	/// Used by the select and battle buttons as the routing delay while a snap task is still
	/// pending. Otherwise they route after 0 seconds.
	/// </summary>
	[SerializeField]
	private float scrollDelay = 0.4f;

	/// <summary>
	/// Start multiplies the tank-info header's scale by this once, on iPad only.
	/// </summary>
	[SerializeField]
	private float ipadScaleCoefficent = 0.8f;

	private const string VICTORY_ANIMATION_APPEAR_NAME = "victory_appear";

	private const string VICTORY_ANIMATION_IDLE_NAME = "victory_idle";

	private const string DEFEAT_ANIMATION_APPEAR_NAME = "defeat_appear";

	private const string DEFEAT_ANIMATION_IDLE_NAME = "defeat_idle";

	/// <summary>
	/// Appended to a tank's sprite name to pick its locked sprite. A name such as "tankA" becomes
	/// "tankA" followed by this suffix.
	/// </summary>
	private const string LOCKED_TANK_ICON_NAME_PREFIX = "_locked";

	private const string MODE_LOCKED_SPRITE_NAME = "btn_mode_disable";

	private const string MODE_UNLOCKED_SPRITE_NAME = "btn_mode";

	private const int IPHONE_X_EDITOR_SIZE = 2690;

	/// <summary>
	/// Spacing between carousel items before the retina multiplier. ScrollItemSize scales it for
	/// placement, content length and the centre-index calculation.
	/// </summary>
	private const float SCROLL_ITEM_SIZE = 132.0f;

	[HeaderAttribute("Play Buttons:")]
	[SerializeField]
	private GameObject rightMenuBackgroundGameObject;

	[SerializeField]
	private MeshRenderer[] spritesForDisableOnIphoneX;

	[SerializeField]
	private GUILayouter playButtonsLayouter;

	[SerializeField]
	private tk2dUIItem playVsComputerButton;

	[SerializeField]
	private tk2dUIItem playVsFriendButton;

	[SerializeField]
	private tk2dBaseSprite playVsFriendSprite;
	
	[SerializeField]
	private UIButtonScaler playVsFriendScaler;

	[SerializeField]
	private tk2dTextMesh playVsFriendLabel;

	[SerializeField]
	private tk2dBaseSprite playVsFriendIcon;

	[SerializeField]
	private TweenPosition playVsFriendTweenPosition;

	[SerializeField]
	private GameObject playVsFriendLockLayout;

	[SerializeField]
	private GameObject playVsFriendNotification;

	[SerializeField]
	private tk2dUIItem playOnlinePvpButton;

	[SerializeField]
	private tk2dBaseSprite playOnlinePvpSprite;
	
	[SerializeField]
	private UIButtonScaler playOnlinePvpScaler;

	[SerializeField]
	private tk2dTextMesh playOnlinePvpLabel;

	[SerializeField]
	private tk2dBaseSprite playOnlinePvpIcon;

	[SerializeField]
	private TweenPosition playOnlinePvpTweenPosition;

	[SerializeField]
	private GameObject playOnlinePvpLockLayout;

	[SerializeField]
	private GameObject playOnlinePvpNotification;

	[SerializeField]
	private tk2dUIItem playTournamentsButton;

	[SerializeField]
	private tk2dBaseSprite playTournamentsSprite;
	
	[SerializeField]
	private UIButtonScaler playTournamentsScaler;

	[SerializeField]
	private tk2dTextMesh playTournamentsLabel;

	[SerializeField]
	private tk2dBaseSprite playTournamentsIcon;

	[SerializeField]
	private TweenPosition playTournamentsTweenPosition;

	[SerializeField]
	private GameObject playTournamentsLockLayout;

	[SerializeField]
	private GameObject playTournamentsNotification;

	[SerializeField]
	private GameObject logoLayouter;

	[SerializeField]
	private GUIControl logoLayouterControl;

	/// <summary>
	/// Tint for the label and icon of a locked play-mode button. buttonUnlockedColor replaces it
	/// once the mode opens.
	/// </summary>
	[SerializeField]
	private Color buttonLockedColor;

	[SerializeField]
	private Color buttonUnlockedColor;

	[HeaderAttribute("Proposal Buttons:")]
	[SerializeField]
	private GUILayouter proposalRootLayouter;

	[SerializeField]
	private tk2dUIItem proposalButton;

	[SerializeField]
	private GUIControl proposalShowControl;

	[SerializeField]
	private TweenScale proposalBounceTween;

	[SerializeField]
	private UIButtonScaler proposalButtonScaler;

    [HeaderAttribute("Chest Of Coins Buttons:")]
    [SerializeField]
    private GUILayouter chestOfCoinsRootLayouter;

    [SerializeField]
    private tk2dUIItem chestOfCoinsButton;

    [SerializeField]
    private GUILayoutCell counterCell;

    [SerializeField]
    private tk2dTextMesh counterText;

    [SerializeField]
    private GUILayouter rootGoldChestLayouter;

    [SerializeField]
    private GUILayoutCell rootGoldChestCell;

    [SerializeField]
    private GUILayoutCell chestOfCoinsButtonSpriteCell;

    [SerializeField]
    private tk2dTextMesh chestOfCoinsButtonText;

    [SerializeField]
    private GameObject goldchestIdleEffectsPrefabs;

    [SerializeField]
    private Transform goldchestIdleEffectsParent;

    [SerializeField]
	private GUILayouter goldchestRootLayouter;

	[HeaderAttribute("Starter Pack Buttons:")]
	[SerializeField]
	private GUILayouter starterPackRootLayouter;

    [SerializeField]
	private tk2dUIItem starterPackButton;

	[SerializeField]
	private GUIControl starterPackShowControl;

	[HeaderAttribute("Coins:")]
	[SerializeField]
	private tk2dUIItem coinsButton;
	[SerializeField]
	private tk2dTextMesh currentCoinsLabel;
	[SerializeField]
	private GUILayoutCell coinsCell;
	[SerializeField]
	private GUILayouter coinsLayouter;
	[SerializeField]
	private GUILayoutCell rootCoinsCell;

	[HeaderAttribute("Gems:")]
	[SerializeField]
	private tk2dUIItem gemsButton;
	[SerializeField]
	private tk2dTextMesh currentGemsLabel;
	[SerializeField]
	private GUILayoutCell gemsCell;
	[SerializeField]
	private GUILayouter gemsLayouter;
	[SerializeField]
	private GUILayoutCell rootGemsCell;

	[HeaderAttribute("Settings")]
	[SerializeField]
	private TweenScale dailyMissionBounce;

	[SerializeField]
	private GameObject dailyMussionButtonBackgroundEffectPrefab;

    [SerializeField]
	private tk2dUIItem dailyMissionButton;

	[SerializeField]
	private GameObject dailyMissionNotificationGameObject;

	[SerializeField]
	private tk2dUIItem arsenalButton;

	[SerializeField]
	private tk2dUIItem settingsButton;

	[SerializeField]
	private GUIControl settingsControl;

	[SerializeField]
	private GameObject arsenalButtonLayouterGameObject;

	[SerializeField]
	private GUILayouter rootChest;

	[HeaderAttribute("Tank")]
	[SerializeField]
	private tk2dUIItem tankCollider;

	[HeaderAttribute("LayoutsForMainMenuState")]
	[SerializeField]
	private GUIControl selectGameModeControl;

	[SerializeField]
	private GUIControl selectTankControl;

	[SerializeField]
	private GUIControl upgradeTankControl;

	[SerializeField]
	private GameObject tempSelectGameModeLayouter;

	[SerializeField]
	private GameObject tempSelectTankModeLayouter;

	[SerializeField]
	private GameObject tempUpdateTankLayouter;

	[HeaderAttribute("SelectTankPanel")]
	[SerializeField]
	private TankScrollItem scrollItemPrefab;

	[SerializeField]
	private Transform scrollContentRoot;

	[SerializeField]
	private tk2dTextMesh playerOneChooseLabel;

	[SerializeField]
	private tk2dUIScrollView selectTankScrollView;

	[SerializeField]
	private tk2dUIItem scrollUIItem;

	[SerializeField]
	private tk2dUIItem rightScrollUIItem;

	[SerializeField]
	private tk2dUIItem leftScrollUIItem;
	
	/// <summary>
	/// Every button in this array is wired to BuyTankByCoinsButton_OnClick. Whichever one is
	/// pressed, it buys the tank at CurrentIndex.
	/// </summary>
	[SerializeField]
	private tk2dUIItem[] buyTankByCoinsButtons;
	
	[SerializeField]
	private tk2dUIItem[] buyTankByIAPButtons;
	
	[SerializeField]
	private tk2dTextMesh[] buyTankByCoinsLabels;
	
	[SerializeField]
	private tk2dTextMesh[] buyTankByIAPLabels;

	/// <summary>
	/// Shown while the tank's localized IAP price is still empty, in place of the IAP price labels.
	/// CheckPriceLabels switches them.
	/// </summary>
	[SerializeField]
	private GameObject[] loadPriceAnimation;

	[SerializeField]
	private tk2dUIItem selectTankButton;
	
	[SerializeField]
	private GameObject buyLoadingGameObject;

	[SerializeField]
	private GameObject buySimpleTankLayouterGameObject;

	[SerializeField]
	private GameObject buyPremiumTankLayouterGameObject;

	[SerializeField]
	private GameObject chooseTankLayouterGameObject;

	[SerializeField]
	private GameObject tankUsedPadGameObject;

	[SerializeField]
	private GameObject availableForSubsciptionGameObject;

	[SerializeField]
	private GUIControl buySimpleTankButtonsControl;

	[SerializeField]
	private GUIControl buyPremiumTankButtonsControl;

	[SerializeField]
	private GUIControl chooseTankButtonsControl;

	[SerializeField]
	private GUIControl tankUsedPadControl;

	[SerializeField]
	private GUIControl diamondMembershipControl;

	[SerializeField]
	private GUIControl availableForSubscriptionControl;

	/// <summary>
	/// ChangeState(SelectTank) and SelectTankBottomButtonsChangeState both rewrite these labels and
	/// choose between the sprite and non-sprite battle-button variants.
	/// </summary>
	[SerializeField]
	private tk2dTextMesh[] battleButtonLabels;

	[SerializeField]
	private GameObject[] battleButtonObjectsSprite;

	[SerializeField]
	private GameObject[] battleButtonObjectsNonSprite;

	[SerializeField]
	private GUIControl switchTankControl;

	[SerializeField]
	private TweenScale idleChoosePlayerTween;

	[SerializeField]
	private TweenScale switchTankTweenScale;

	[HeaderAttribute("DiamondMembership")]
	[SerializeField]
	private tk2dUIItem diamondMembershipButton;

	[HeaderAttribute("UpgradeTankPanel")]
	[SerializeField]
	private tk2dUIItem upgradeTankButton;

	[SerializeField]
	private tk2dUIItem battleButton;

	[SerializeField]
	private tk2dUIItem returtFromUpgradePanelButton;

	[SerializeField]
	private GUIWeaponUpgradeInfo weaponUpgradeInfoPrefab;

	/// <summary>
	/// Each cell receives one GUIWeaponUpgradeInfo in InitializeUpgradeInfo.
	/// ChangeState(UpgradeWeapons) indexes this array and weaponUpgradeInfos with the same index.
	/// </summary>
	[SerializeField]
	private GameObject[] weaponUpgradeInfoCells;

	[SerializeField]
	private GameObject upgradeTankNotificationGameObject;

	[SerializeField]
	private GameObject upgradeTankLayouterGameObject;

	[SerializeField]
	private tk2dTextMesh upgradeTankBarLabel;

	[SerializeField]
	private tk2dTextMesh upgradePriceLabel;

	[SerializeField]
	private tk2dUIItem upgradeTankBarObject;

	[SerializeField]
	private tk2dUIItem upgradeTankMaxLvlObject;

	[SerializeField]
	private tk2dProgressBar upgradeTankBar;

	[SerializeField]
	private tk2dUIItem upgradeTankByMoneyButton;

	[SerializeField]
	private GameObject upgradeTankByMoneyButtonDisableObject;

	[SerializeField]
	private GameObject upgradeTankByMoneyButtonSpriteObject;

	[SerializeField]
	private GUIControl upgradeTankByMoneyControl;

	[SerializeField]
	private TweenPosition upgradeTankByMoneyButtonTween;

	[SerializeField]
	private TweenPosition upgradeTankMaxLvlTween;

	[SerializeField]
	private TweenPosition upgradeTankBarTween;

	[SerializeField]
	private TweenPosition upgradeTankBarShakeTween;

	[SerializeField]
	private TweenPosition upgradeTankMaxLvlShakeTween;

	[SerializeField]
	private Vector3 upgradeTankByMineyEffectScale = Vector3.one;

	[HeaderAttribute("TankInfoPanel")]
	[SerializeField]
	private tk2dTextMesh tankNameLabel;

	[SerializeField]
	private tk2dTextMesh tankHPLabel;

	[SerializeField]
	private tk2dSprite tankIconSprite;

	[SerializeField]
	private GameObject[] allTanksAnimations;

	[SerializeField]
	private GameObject tankInfoLayouter;

	[SerializeField]
	private GUIControl tankInfoLayouterControl;

	[SerializeField]
	private SkeletonAnimation victoryAnimation;

	[SerializeField]
	private GameObject tournamentSuccesLayouter;

	[SerializeField]
	private Transform fireEffectTransfom;

	[SerializeField]
	private GameObject tankInfoHeader;

	[HeaderAttribute("CommonItems")]
	[SerializeField]
	private tk2dUIItem backButton;

	[HeaderAttribute("Tournament")]
	[SerializeField]
	private GUILayoutCell resetTournamentButtonsContainer;
	[SerializeField]
	private GUIControl tournamentControl;
	[SerializeField]
	private GameObject tournamentLayouterGameObject;
	[SerializeField]
	private tk2dUIItem resetTournamentButton;
	[SerializeField]
	private tk2dUIItem resetTournamentByDiamondButton;
	[SerializeField]
	private tk2dTextMesh gemCountLabel;
	[SerializeField]
	private tk2dTextMesh gemCountDisableLabel;
	[SerializeField]
	private TournamentCell tournamentCellPrefab;
	[SerializeField]
	private GameObject[] tournamentCellParents;
	[SerializeField]
	private TournamentPanel tournamentPanel;
	[SerializeField]
	private GameObject tournamentPanelGameObject;
	/// <summary>
	/// Gem cost of a tournament reset. It is written into both gem labels and checked against the
	/// player's gems before charging.
	/// </summary>
	[SerializeField]
	private int resetByGemPrice;
	[SerializeField]
	private GameObject timerObject;
	[SerializeField]
	private GameObject lockedResetButtonDiamond;
	[SerializeField]
	private GameObject lockedResetButton;
	[SerializeField]
	private GameObject lockedResetButtonDiamondTimer;

	[SerializeField]
	private tk2dTextMesh diamondTimerLabel;

	[SerializeField]
	private GUILayouter timerObjectLayout;

	[SerializeField]
	private tk2dTextMesh timerLabel;

	[HeaderAttribute("Tournament Result")]
	[SerializeField]
	private GUILayouter tournamentResultLayouter;

	[SerializeField]
	private tk2dUIItem tournamentResultClaimButton;

	[SerializeField]
	private SkeletonAnimation animationChestSimple;

	[SerializeField]
	private SkeletonAnimation animationChestGold;

	[SerializeField]
	private SkeletonAnimation animationChestCrystal;

	[Header("Tutorial Effects:")]
	[SerializeField]
	private GameObject tutorialButtonEffectPrefab;
	[SerializeField]
	private GameObject tutorialSelectTankEffectPrefab;

	[SerializeField]
	private GameObject upgradeWeaponEffectPrefab;

	/// <summary>
	/// Handles to spawned tutorial highlight objects. A handle is null when no effect exists, and
	/// DestroyTutorialEffects nulls the ones it destroys.
	/// </summary>
	private GameObject upgradeTutorialButtonEffect;

	private GameObject tutorialButtonEffect;
	private GameObject tutorialUpgradeButtonEffect;

	private GameObject tutorialSelectTankEffect;
	/// <summary>
	/// Carousel index the tutorial scrolled to. OnContentPositionChange compares CurrentIndex
	/// against it to show, hide or remove the tutorial effects.
	/// </summary>
	private int tutorialSelectTankIndex;

	/// <summary>
	/// Width of the right menu in points. Awake adds 66 on iPhone X and doubles the result on
	/// retina before placing the background.
	/// </summary>
	private float rightMenuWidth = 490.0f;
	/// <summary>
	/// One carousel item per entry of ContentManager.Instance.AllTanks, in the same order. Code
	/// throughout indexes both lists with the same index.
	/// </summary>
	private List<TankScrollItem> scrollContentItems = new List<TankScrollItem>();
	private List<GUIWeaponUpgradeInfo> weaponUpgradeInfos = new List<GUIWeaponUpgradeInfo>();
	private List<TournamentCell> tournamentCells = new List<TournamentCell>();
	/// <summary>
	/// ChangeStateForward pushes the state being left and ChangeStateBackward pops it. A plain
	/// ChangeState leaves the stack untouched, so direct jumps add no back step.
	/// </summary>
	private Stack<MainMenuState> menuStateStack = new Stack<MainMenuState>();

	private GameObject dailyMussionButtonBackgroundEffect;

	/// <summary>
	/// The five cached manager fields are filled lazily by the matching Cached* properties on first
	/// access.
	/// </summary>
	private GameManager cachedGameManager;

	private LevelManager cachedLevelManager;

	private ProgressManager cachedProgressManager;

	private ProposalManager cachedProposalManager;

	private AchivementsManager cachedAchivementManager;

	private ProposalBase currentProposal;
	private ProposalBase currentChestOfCoins;
	private ProposalBase currentNoAds;
	private ProposalBase currentStarterPack;

	private bool isNeedToHideProposalButton;
	private bool isEnableSettingsBar;

	/// <summary>
	/// Backing field of CurrentIndex. The arrow and snap handlers read it directly, which skips the
	/// setter's side effects.
	/// </summary>
	private int currentIndex;

	private LevelType currentSelectedLevelType;

	/// <summary>
	/// Tracks which player is picking in the two-player and tournament flows. PlayerLeftChoose
	/// moves to PlayerRightChoose after the first pick, and the second pick starts the game.
	/// ChangeState(SelectGameMode) resets it to None.
	/// </summary>
	private ChooseTankVSFriendState chooseTankVSFriendState;

	private SelectTankBottomButtonsState currentSelectTankButtomButtonsState;
	/// <summary>
	/// Set together with currentMainState in ChangeState. This is the value pushed onto
	/// menuStateStack and checked by SetTournamentSuccess and the tank-selection handlers.
	/// </summary>
	private MainMenuState mainMenuState;

	/// <summary>
	/// Non-null while a delayed snap from ScrollUIItem_OnUp is pending. The select and battle
	/// buttons use that to wait scrollDelay before routing.
	/// </summary>
	private SchedulerTask scrollToCurrentItemScheduler;

	private MainMenuState currentMainState;

	/// <summary>
	/// The setter stores the flag and shows or hides settingsControl to match.
	/// </summary>
	private bool IsEnableSettingsBar
	{
		get
		{
			return this.isEnableSettingsBar;
		}

		set
		{
			this.isEnableSettingsBar = value;

			if (value)
			{
				this.settingsControl.Show();
			}
			else
			{
				this.settingsControl.Hide();
			}
		}
	}

	/// <summary>
	/// Scans tournament cells from index 1 upward, so the cell at index 0 is not considered. It
	/// returns true as soon as one can start, and false for an empty or single-cell list.
	/// </summary>
	private bool IsAnyResetableTournaments
	{
		get
		{
			for (int i = 1; i < this.tournamentCells.Count; i++)
			{
				if (this.tournamentCells[i].CanStart)
				{
					return true;
				}
			}

			return false;
		}
	}

	#region TankScrollView

	/// <summary>
	/// The setter clamps the value, then acts only when it differs from the stored index. For
	/// example, in a start where the garage tank is at index 0, setting 0 again changes nothing.
	/// </summary>
	private int CurrentIndex
	{
		get
		{
			return this.currentIndex;
		}

		set
		{
			value = Mathf.Clamp(value, 0, ContentManager.Instance.AllTanks.Count);

			if (this.currentIndex != value)
			{
				this.currentIndex = value;
				TankType tankType = ContentManager.Instance.AllTanks[this.currentIndex].TankType;
				// In a tournament, a tank already used there is shown with its locked icon even if
				// it is owned.
				bool isUsed = this.currentSelectedLevelType == LevelType.LevelTournament && ContentManager.Instance.IsUsedInTournamentTank(tankType);
				this.scrollContentItems[this.currentIndex].ShowIcon(ContentManager.Instance.IsAvailableTankForPlay(tankType) && !isUsed);
				// Only items within two places of the new index stay active. For index 5, items 3
				// through 7 are active and the rest are switched off.
				for (int i = 0; i < this.scrollContentItems.Count; i++)
				{
					this.scrollContentItems[i].gameObject.SetActive(i <= this.currentIndex + 2 && i >= this.currentIndex - 2);
				}
				AudioManager.Instance.PlayAudioWithKey("SCROLL_POSITION_CLICK");
				LevelManager.Instance.GarageBackground.ChangeSelectedTank(this.CurrentIndex);
				// The name comes from the garage's selected tank type, read right after
				// ChangeSelectedTank receives the new index.
				this.tankNameLabel.text = ContentManager.Instance.GetTankByType(LevelManager.Instance.GarageSelectedTankType).TankName;
			}
		}
	}

	private TankType CurrentScrollTankType
	{
		get
		{
			return ContentManager.Instance.AllTanks[this.CurrentIndex].TankType;
		}
	}

	private GUITank CurrentGUITank
	{
		get
		{
			return ContentManager.Instance.AllTanks[this.CurrentIndex];
		}
	}

	/// <summary>
	/// Item spacing in the current resolution. With a RetinaMultiplier of 2 it is 264.
	/// </summary>
	private float ScrollItemSize
	{
		get
		{
			return MainMenuScreen.SCROLL_ITEM_SIZE * GameManager.RetinaMultiplier;
		}
	}

	/// <summary>
	/// The getter has a side effect: each read activates only the chest matching
	/// SelectedTournamentNumber and deactivates the other two. It returns null for any number other
	/// than 1, 2 or 3.
	/// </summary>
	private SkeletonAnimation CurrentTournamentResultChest
	{
		get
		{
			this.animationChestSimple.gameObject.SetActive(this.SelectedTournamentNumber == 1);
			this.animationChestGold.gameObject.SetActive(this.SelectedTournamentNumber == 2);
			this.animationChestCrystal.gameObject.SetActive(this.SelectedTournamentNumber == 3);

			switch (this.SelectedTournamentNumber)
			{
				case 1:
					return this.animationChestSimple;
				case 2:
					return this.animationChestGold;
				case 3:
					return this.animationChestCrystal;
			}

			return null;
		}
	}
	#endregion
	#region Poperties
	/// <summary>
	/// Looks up the singleton on first use and reuses it afterwards. The check repeats the lookup
	/// if the cached reference becomes null.
	/// </summary>
	private GameManager CachedGameManager
	{
		get
		{
			if (this.cachedGameManager == null)
			{
				this.cachedGameManager = GameManager.Instance;
			}

			return this.cachedGameManager;
		}
	}

	private AchivementsManager CachedAchivementManager
	{
		get
		{
			if (this.cachedAchivementManager == null)
			{
				this.cachedAchivementManager = AchivementsManager.Instance;
			}

			return this.cachedAchivementManager;
		}
	}

	private ProposalManager CachedProposalManager
	{
		get
		{
			if (this.cachedProposalManager == null)
			{
				this.cachedProposalManager = ProposalManager.Instance;
			}

			return this.cachedProposalManager;
		}
	}

	private ProgressManager CachedProgressManager
	{
		get
		{
			if (this.cachedProgressManager == null)
			{
				this.cachedProgressManager = ProgressManager.Instance;
			}

			return this.cachedProgressManager;
		}
	}

	private LevelManager CachedLevelManager
	{
		get
		{
			if (this.cachedLevelManager == null)
			{
				this.cachedLevelManager = LevelManager.Instance;
			}

			return this.cachedLevelManager;
		}
	}
	#endregion
	#region UnityMethods
	/// <summary>
	/// Places the right menu background at the screen's right edge. For example, a 2048-wide retina
	/// screen with width 490 gives 2048 - 980 = 1068, and iPhone X widens 490 to 556 first.
	/// </summary>
	private void Awake()
	{
		float retinaModfier = tk2dSystem.IsRetina ? 2.0f : 1;

		if (GUIManager.IsIphoneX)
		{
			this.rightMenuWidth += 66;
		}

		this.rightMenuBackgroundGameObject.transform.localPosition = Vector3.right * (ScreenDimensions.Width - this.rightMenuWidth * retinaModfier);
	}

	/// <summary>
	/// Unity runs this after Awake and OnEnable. The delayed tournament check scheduled in OnEnable
	/// therefore fires after these initializers.
	/// </summary>
	private void Start()
	{
		// Need to run next method, for prevent GUIScreen input disabling on EnterAanimation handle.
		GUIManager.InputEnable(this);

		this.tournamentSuccesLayouter.gameObject.SetActive(false);

		// Restores the tournament chosen before the last battle, so returning from a tournament
		// match keeps its number and chest.
		this.SelectedTournamentNumber = LevelManager.Instance.CurrentChoosedTournament.number;

		if (GUIManager.IsIpad)
		{
			this.tankInfoHeader.transform.localScale *= this.ipadScaleCoefficent;
		}

		// ChangeState(SelectGameMode) runs before InitilizeTanksScrollView builds the carousel.
		// The scroll items do not exist yet when that first state change runs.
		this.InitializeProposalWithType(this.CachedProposalManager.GetProposalType());
		this.InitializeProposalStarterPack();
		this.InitializePlayModes();
		this.InitializeCoinsBar();
		this.InitializeGemsBar();
		this.ChangeState(MainMenuState.SelectGameMode);
		this.InitilizeTanksScrollView();
	}

	/// <summary>
	/// Subscribes the button handlers and the static manager and popup events. Music starts here
	/// when the custom music setting is on.
	/// </summary>
	private void OnEnable()
	{
		this.playVsComputerButton.OnClick += this.PlayVsComputerButton_OnClick;
		this.playVsFriendButton.OnClick += this.PlayVsFriendButton_OnClick;
		this.playOnlinePvpButton.OnClick += this.PlayOnlinePvpButton_OnClick;
		this.playTournamentsButton.OnClick += this.PlayTournamentsButton_OnClick;
		ShopManager.OnPurchaseSuccessful += this.ShopManager_OnPurchaseSuccessful;
		ShopManager.OnItemsRecieved += this.ShopManager_OnItemsRecieved;
		ShopManager.OnPurchaseFailed += this.ShopManager_OnPurchaseFailed;
		ProposalBase.OnProposalReload += this.OnProposalReload;
		ProposalManager.ProposalTimeChange += this.BonusButtonsManager_BonusLayoutsUpdate;
		ProgressManager.CoinsUpdate += this.ProgressManager_CoinsUpdate;
		ProgressManager.GemsUpdate += this.ProgressManager_GemsUpdate;
		StarterPackPopup.ShowFirstStarterPackPopup += this.StarterPackPopup_StarterPackUpdate;
		SettingsPopup.OnPurchasesRestored += this.SettingsPopup_OnPurchasesRestored;
		this.proposalButton.OnClick += this.ButtonProposal_OnClick;
		this.chestOfCoinsButton.OnClick += this.ChestOfCoinsButton_OnClick;
		this.starterPackButton.OnClick += this.StarterPackButton_OnClick;
		this.coinsButton.OnClick += this.CoinsButton_OnClick;
		this.gemsButton.OnClick += this.GemsButton_OnClick;
		this.arsenalButton.OnClick += this.ArsenalButton_OnClick;
		this.settingsButton.OnClick += this.SettingsButton_OnClick;
		this.dailyMissionButton.OnClick += this.DailyMissionButton_OnClick;
		StarterPackStoreItem.OnStarterPackPurchased += this.StarterPackStoreItem_DestroyProposalNoAdsStarterPack;
		CustomGUI.OnDebugGUI += this.CustomGUI_OnDebugGUI;
		ProgressManager.OnGoldChestCountChagned += this.ProgressManager_OnGoldChestCountChagned;
		AudioManager.OnMusicChanged += this.AudioManager_OnMusicChanged;
		this.tankCollider.OnDown += TankCollider_OnClick;

		if (AudioManager.Instance.IsMusicEnabledCustom)
		{
			this.PlayMusicWithKey(0);
		}

		this.selectTankScrollView.OnContentPositionChange += this.OnContentPositionChange;
		this.scrollUIItem.OnUp += this.ScrollUIItem_OnUp;
		this.scrollUIItem.OnDown += this.ScrollUIItem_OnDown;
		this.rightScrollUIItem.OnClick += this.RightScrollUIItem_OnClick;
		this.leftScrollUIItem.OnClick += this.LeftScrollUIItem_OnClick;
		this.diamondMembershipButton.OnClick += this.DiamondMembershipButton_OnClick;
		this.selectTankButton.OnClick += this.SelectTankButton_OnClick;

		foreach (tk2dUIItem uiItem in this.buyTankByCoinsButtons)
		{
			uiItem.OnClick += this.BuyTankByCoinsButton_OnClick;
		}

		foreach (tk2dUIItem uiItem in this.buyTankByIAPButtons)
		{
			uiItem.OnClick += this.BuyTankByIapButton_OnClick;
		}

		this.upgradeTankButton.OnClick += this.UpgradeTankButton_OnClick;
		this.upgradeTankByMoneyButton.OnClick += this.UpgradeTankByMoneyButton_OnClick;
		this.upgradeTankBarObject.OnClick += this.UpgradeTankBarObject_OnClick;
		this.upgradeTankMaxLvlObject.OnClick += this.UpgradeTankMaxLvlObject_OnClick;
		this.battleButton.OnClick += this.BattleButton_OnClick;
		GUIPopup.OnShow += this.GUIPopup_OnShow;
		GUIPopup.OnHideActivePopup += this.GUIPopup_OnHide;
		this.resetTournamentButton.OnClick += this.ResetTournamentButton_OnClick;
		this.resetTournamentByDiamondButton.OnClick += this.ResetTournamentByDiamondButton_OnClick;
		TournamentCell.Choose += this.TournamentCell_Choose;
		TournamentCell.OnChestArrive += this.TournamentCell_OnChestArrive;
		DailyMissionCell.OnClaim += this.DailyMissionCell_OnClaim;
		DailyMissionPopup.OnClaim += this.DailyMissionPopup_OnClaim;
		ChestShopScreen.OnChestShopShowing += ChestShopScreen_OnChestShopShowing;
		this.tournamentResultClaimButton.OnClick += this.TournamentResultClaimButton_OnClick;

		// InitializeUpgradeInfo returns early once its list is filled, and
		// InitializeTournamentCellInfo reuses cells it has already created. Re-enabling the screen
		// therefore does not duplicate those objects.
		this.InitializeUpgradeInfo();
		this.InitializeTournamentCellInfo();
		this.InitializeResetButtons();

		// Subscribed after InitializeUpgradeInfo so the info objects already exist.
		foreach (GUIWeaponUpgradeInfo upgradeInfo in this.weaponUpgradeInfos)
		{
			upgradeInfo.UpgradeWeaponCompleted += this.GUIWeaponUpgradeInfo_UpgradeWeaponCompleted;
		}

		// After 0.3 seconds, if the last level was a tournament, the screen reopens the tournament
		// flow. A win goes to the result screen; any other result goes to the tournament list.
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			if (this.CachedLevelManager.LastLevelType == LevelType.LevelTournament && this.CachedLevelManager.LastLevelResultType == ResultScreenType.Win)
			{
				this.TournamentStart(MainMenuState.TournamentResult);
			}
			else if (this.CachedLevelManager.LastLevelType == LevelType.LevelTournament && this.CachedLevelManager.LastLevelResultType != ResultScreenType.Win)
			{
				this.TournamentStart(MainMenuState.Tournament);
			}
		}, 0.3f);

		AdvertisingManager.OnOfferwallRewardReady += this.AdvertisingManager_OnOfferwallRewardReady;
		DebugManager.OnDebugFeatureActivated += this.DebugManager_OnDebugFeatureActivated;
		TankOfferAlertPopup.OnTankAlertPopupShowed += this.TankOfferAlertPopup_OnTankAlertPopupShowed;
	}

	/// <summary>
	/// Removes the handlers added in OnEnable, stops the current menu track and destroys any
	/// tutorial effects so none remain while the screen is inactive.
	/// </summary>
	private void OnDisable()
	{
		this.upgradeTankMaxLvlObject.OnClick -= this.UpgradeTankMaxLvlObject_OnClick;
		this.playVsComputerButton.OnClick -= this.PlayVsComputerButton_OnClick;
		this.playVsFriendButton.OnClick -= this.PlayVsFriendButton_OnClick;
		this.playOnlinePvpButton.OnClick -= this.PlayOnlinePvpButton_OnClick;
		this.playTournamentsButton.OnClick -= this.PlayTournamentsButton_OnClick;
		ShopManager.OnPurchaseSuccessful -= this.ShopManager_OnPurchaseSuccessful;
		ShopManager.OnItemsRecieved -= this.ShopManager_OnItemsRecieved;
		ShopManager.OnPurchaseFailed -= this.ShopManager_OnPurchaseFailed;
		ProposalBase.OnProposalReload -= this.OnProposalReload;
		ProposalManager.ProposalTimeChange -= this.BonusButtonsManager_BonusLayoutsUpdate;
		ProgressManager.CoinsUpdate -= this.ProgressManager_CoinsUpdate;
		ProgressManager.GemsUpdate -= this.ProgressManager_GemsUpdate;
		StarterPackPopup.ShowFirstStarterPackPopup -= this.StarterPackPopup_StarterPackUpdate;
		SettingsPopup.OnPurchasesRestored -= this.SettingsPopup_OnPurchasesRestored;
		this.proposalButton.OnClick -= this.ButtonProposal_OnClick;
		this.chestOfCoinsButton.OnClick -= this.ChestOfCoinsButton_OnClick;
		this.starterPackButton.OnClick -= this.StarterPackButton_OnClick;
		this.coinsButton.OnClick -= this.CoinsButton_OnClick;
		this.gemsButton.OnClick -= this.GemsButton_OnClick;
		this.arsenalButton.OnClick -= this.ArsenalButton_OnClick;
		this.settingsButton.OnClick -= this.SettingsButton_OnClick;
		this.dailyMissionButton.OnClick -= this.DailyMissionButton_OnClick;
		StarterPackStoreItem.OnStarterPackPurchased -= this.StarterPackStoreItem_DestroyProposalNoAdsStarterPack;
		CustomGUI.OnDebugGUI -= this.CustomGUI_OnDebugGUI;
		ProgressManager.OnGoldChestCountChagned -= this.ProgressManager_OnGoldChestCountChagned;
		AudioManager.OnMusicChanged -= this.AudioManager_OnMusicChanged;
		this.tankCollider.OnDown -= TankCollider_OnClick;
		this.StopMusicWithKey(this.curentMusicIndex);

		this.selectTankScrollView.OnContentPositionChange -= this.OnContentPositionChange;
		this.scrollUIItem.OnUp -= this.ScrollUIItem_OnUp;
		this.scrollUIItem.OnDown -= this.ScrollUIItem_OnDown;
		this.selectTankButton.OnClick -= this.SelectTankButton_OnClick;
		this.rightScrollUIItem.OnClick -= this.RightScrollUIItem_OnClick;
		this.leftScrollUIItem.OnClick -= this.LeftScrollUIItem_OnClick;

		foreach (tk2dUIItem uiItem in this.buyTankByCoinsButtons)
		{
			uiItem.OnClick -= this.BuyTankByCoinsButton_OnClick;
		}

		foreach (tk2dUIItem uiItem in this.buyTankByIAPButtons)
		{
			uiItem.OnClick -= this.BuyTankByIapButton_OnClick;
		}

		this.upgradeTankButton.OnClick -= this.UpgradeTankButton_OnClick;
		this.upgradeTankByMoneyButton.OnClick -= this.UpgradeTankByMoneyButton_OnClick;
		this.upgradeTankBarObject.OnClick -= this.UpgradeTankBarObject_OnClick;
		this.battleButton.OnClick -= this.BattleButton_OnClick;
		GUIPopup.OnShow -= this.GUIPopup_OnShow;
		GUIPopup.OnHideActivePopup -= this.GUIPopup_OnHide;
		this.resetTournamentButton.OnClick -= this.ResetTournamentButton_OnClick;
		this.resetTournamentByDiamondButton.OnClick -= this.ResetTournamentByDiamondButton_OnClick;
		TournamentCell.Choose -= this.TournamentCell_Choose;
		TournamentCell.OnChestArrive -= this.TournamentCell_OnChestArrive;
		DailyMissionCell.OnClaim -= this.DailyMissionCell_OnClaim;
		DailyMissionPopup.OnClaim -= this.DailyMissionPopup_OnClaim;
		ChestShopScreen.OnChestShopShowing -= this.ChestShopScreen_OnChestShopShowing;
		this.tournamentResultClaimButton.OnClick -= this.TournamentResultClaimButton_OnClick;

		foreach (GUIWeaponUpgradeInfo upgradeInfo in this.weaponUpgradeInfos)
		{
			upgradeInfo.UpgradeWeaponCompleted -= GUIWeaponUpgradeInfo_UpgradeWeaponCompleted;
		}

		AdvertisingManager.OnOfferwallRewardReady -= this.AdvertisingManager_OnOfferwallRewardReady;
		this.DestroyTutorialEffects();
		DebugManager.OnDebugFeatureActivated -= this.DebugManager_OnDebugFeatureActivated;
		TankOfferAlertPopup.OnTankAlertPopupShowed -= this.TankOfferAlertPopup_OnTankAlertPopupShowed;
	}

	/// <summary>
	/// Polled every frame. The daily-mission bounce and effect follow the achievements manager, and
	/// a reset runs on each frame the ProgressManager flag reads true.
	/// </summary>
	private void Update()
	{
		this.SwitchDailyMissionBounce();
		this.SwitchDailyMissionEffect();

		if (ProgressManager.Instance.IsTournamentResetAvailable)
		{
			this.ResetTournaments();
		}
	}
	#endregion
	#region Public methods
	#endregion
	#region Private methods
	#region UIMethods

	/// <summary>
	/// Public entry that jumps straight to a tank's upgrade panel. Input is off during the 0.2
	/// second delay. If the tank type is not found, index 0 is used and the content container is
	/// not moved.
	/// </summary>
	public void OpenTankArsenalMenu(TankType tankType)
	{
		GUIManager.InputDisable(this);
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			int neededIndex = 0;
			List<GUITank> tanks = ContentManager.Instance.AllTanks;
			for (int i = 0; i < tanks.Count; i++)
			{
				if (tankType == tanks[i].TankType)
				{
					// Offsets the container by the item's local position so that item sits at x =
					// 0, the carousel centre.
					this.selectTankScrollView.contentContainer.localPosition = -this.scrollContentItems[i].transform.localPosition;
					neededIndex = i;
					break;
				}
			}
			this.CurrentIndex = neededIndex;
			LevelManager.Instance.GarageBackground.ChangeSelectedTank(neededIndex);
			this.SetCurrentTankParameters();
			// Uses ChangeState rather than ChangeStateForward, so nothing is pushed onto the back
			// stack.
			this.ChangeState(MainMenuState.UpgradeWeapons);
			GUIManager.InputEnable(this);
		}, 0.2f);
	}

	/// <summary>
	/// Starts the bounce while the daily-mission popup should be viewed. When that stops, the tween
	/// is reset to its first frame before being disabled so the button is not left mid-scale.
	/// </summary>
	private void SwitchDailyMissionBounce()
	{
		if (this.CachedAchivementManager.DailyMissionPopupShouldView)
		{
			if (this.dailyMissionBounce.enabled == false)
			{
				this.dailyMissionBounce.enabled = true;
			}
		}
		else
		{
			if (this.dailyMissionBounce.enabled)
			{
				this.dailyMissionBounce.SetBeginState();
				this.dailyMissionBounce.SetBeginStateImmediately();
				this.dailyMissionBounce.enabled = false;
			}
		}
	}

	/// <summary>
	/// The background effect exists while the popup should be viewed or a mission notification is
	/// pending, and is destroyed otherwise. Creation happens once, because
	/// CreateDailyMissionButtonBackgroundEffect checks for an existing instance.
	/// </summary>
	private void SwitchDailyMissionEffect()
	{
		if (this.CachedAchivementManager.DailyMissionPopupShouldView || this.CachedAchivementManager.ShouldMissionNotification)
		{
			this.CreateDailyMissionButtonBackgroundEffect(this.dailyMissionBounce.transform);
		}
		else if (this.dailyMussionButtonBackgroundEffect != null)
		{
			Destroy(this.dailyMussionButtonBackgroundEffect);
		}
	}

	/// <summary>
	/// Instantiates the effect under the given parent only when none exists, at 0.35 scale unless
	/// told otherwise.
	/// </summary>
	private void CreateDailyMissionButtonBackgroundEffect(Transform parrent, float scale = 0.35f)
	{
		if (this.dailyMussionButtonBackgroundEffect == null)
		{
			this.dailyMussionButtonBackgroundEffect = Instantiate(this.dailyMussionButtonBackgroundEffectPrefab, parrent);
			this.dailyMussionButtonBackgroundEffect.transform.localScale = Vector3.one * scale;
		}
	}

	/// <summary>
	/// Builds the weapon-upgrade cards once. Each card joins upgradeTankControl with a staggered
	/// show delay of (i + 1) × 0.05 seconds, so three cards appear at 0.05, 0.10 and 0.15 seconds.
	/// </summary>
	private void InitializeUpgradeInfo()
	{
		if (this.weaponUpgradeInfos.Count > 0)
		{
			return;
		}

		for (int i = 0; i < this.weaponUpgradeInfoCells.Length; i++)
		{
			GUIWeaponUpgradeInfo upgradeInfo = Instantiate(this.weaponUpgradeInfoPrefab, this.weaponUpgradeInfoCells[i].transform);
			upgradeInfo.transform.localPosition = Vector3.zero;
			GUIControl.ControlData controlData = new GUIControl.ControlData();
			controlData.showDelay = (i + 1) * 0.05f;
			controlData.control = upgradeInfo.StartGuiControl;
			this.upgradeTankControl.ControlsData.Add(controlData);
			GUILayoutCell cell = this.weaponUpgradeInfoCells[i].GetComponent<GUILayoutCell>();
			GUILayouter layouter = cell.CachedTransform.parent.GetComponent<GUILayouter>();
			// A card is added to weaponUpgradeInfos and to the cell's layout only when the cell
			// has a GUILayoutCell and its parent has a GUILayouter.
			if (cell != null && layouter != null)
			{
				cell.LayoutHandlerObjects.Add(upgradeInfo.RootLayouter.gameObject);
				this.weaponUpgradeInfos.Add(upgradeInfo);
				layouter.UpdateLayout();
			}
		}
	}

	/// <summary>
	/// Creates one tournament cell per parent on the first call and reuses those cells later. Each
	/// call renumbers them from 1, refreshes them with SetCell and adds their controls to
	/// tournamentControl.
	/// </summary>
	private void InitializeTournamentCellInfo()
	{
		for (int i = 0; i < this.tournamentCellParents.Length; i++)
		{
			TournamentCell tournamentCell = null;

			if (this.tournamentCells.Count <= i)
			{
				tournamentCell = Instantiate(this.tournamentCellPrefab, this.tournamentCellParents[i].transform);
			}
            else
            {
				tournamentCell = this.tournamentCells[i];
            }

			tournamentCell.transform.localPosition = Vector3.zero;
			tournamentCell.TournamentNumber = i+1;
			tournamentCell.MainMenuScreen = this;
			tournamentCell.SetCell();
			GUIControl.ControlData controlData = new GUIControl.ControlData();
			controlData.control = tournamentCell.GUIControl;
			this.tournamentControl.ControlsData.Add(controlData);
			GUILayoutCell cell = this.tournamentCellParents[i].GetComponent<GUILayoutCell>();
			GUILayouter layouter = cell.CachedTransform.parent.GetComponent<GUILayouter>();
			if (cell != null && layouter != null && this.tournamentCells.Count <= i)
			{
				cell.LayoutHandlerObjects.Add(tournamentCell.RootLayouter.gameObject);
				this.tournamentCells.Add(tournamentCell);
				layouter.UpdateLayout();
			}
		}
		// Both the enabled and the disabled gem label show the same reset price.
		this.gemCountLabel.text = this.resetByGemPrice.ToString();
		this.gemCountDisableLabel.text = this.resetByGemPrice.ToString();
		this.SetResetTournamentButton();
	}

	/// <summary>
	/// Picks which reset widgets show. With a free reset and a startable tournament, the button
	/// shows. With no free reset but a startable tournament, the timer shows. With no startable
	/// tournament, the locked button shows. The diamond reset follows the same rules with its own
	/// flag.
	/// </summary>
	private void SetResetTournamentButton()
	{
		bool isResetTournamentAvaliable = this.CachedProgressManager.IsTournamentResetTriggerFree;
		this.resetTournamentButton.gameObject.SetActive(isResetTournamentAvaliable && this.IsAnyResetableTournaments);
		this.timerObject.gameObject.SetActive(!isResetTournamentAvaliable && this.IsAnyResetableTournaments);
		this.lockedResetButton.SetActive(!IsAnyResetableTournaments);

		bool isResetTournamentForDiamondAvaliable = this.CachedProgressManager.IsTournamentResetForDiamondsTriggerFree;
		this.resetTournamentByDiamondButton.gameObject.SetActive(isResetTournamentForDiamondAvaliable && this.IsAnyResetableTournaments);
		this.lockedResetButtonDiamondTimer.SetActive(!isResetTournamentForDiamondAvaliable && this.IsAnyResetableTournaments);
		this.lockedResetButtonDiamond.SetActive(!IsAnyResetableTournaments);

		// Relayouts the timer area after the visibility changes.
		this.timerObjectLayout.UpdateLayout();
	}
	#endregion
	#region MainMenu
	/// <summary>
	/// Creates the starter-pack button content only when the proposal manager allows it and returns
	/// a prefab, then relayouts the proposal column.
	/// </summary>
	private void InitializeProposalStarterPack()
	{
		if (this.CachedProposalManager.IsStarterPackOnMenuAvailable)
		{
			ProposalBase starterPackProposal = this.CachedProposalManager.GetProposalPrefabWithType(ProposalType.StarterPack);

			if (starterPackProposal != null)
			{
				this.currentStarterPack = Instantiate(starterPackProposal, starterPackRootLayouter.CachedTransform);
				starterPackRootLayouter.Initialize();
				rootChest.UpdateLayout();
			}
		}
	}

	/// <summary>
	/// Instantiates the chest-of-coins proposal under its layouter when a prefab exists, then
	/// relayouts the proposal column.
	/// </summary>
	private void InitializeProposalChestOfCoins()
	{
		ProposalBase chestOFCoinsProposal = this.CachedProposalManager.GetProposalPrefabWithType(ProposalType.ChestOfCoins);

		if (chestOFCoinsProposal != null)
		{
			this.currentChestOfCoins = Instantiate(chestOFCoinsProposal, this.goldchestRootLayouter.CachedTransform);
			goldchestRootLayouter.Initialize();
			rootChest.UpdateLayout();
		}
	}

	/// <summary>
	/// Acts only when there is no current proposal or its type differs from the requested one, so
	/// repeated timer ticks with the same type do nothing.
	/// </summary>
	private void InitializeProposalWithType(ProposalType type)
	{
		if (this.currentProposal == null || this.currentProposal.Type != type)
		{
			ProposalBase newProposal = this.CachedProposalManager.GetProposalPrefabWithType(type);
			if (newProposal != null && SingletonMonoBehaviour<ProposalManager>.Instance.IsChestShopButtonAvailable)
			{
				this.proposalButton.gameObject.SetActive(true);
				// The old root cell size is zeroed before Destroy so its slot collapses in the
				// relayout. A destroyed Unity object compares equal to null, so the next call sees
				// no current proposal.
				if (this.currentProposal != null)
				{
					this.currentProposal.ProposalRootCell.SizeValue = 0;
					Destroy(this.currentProposal.gameObject);
				}

				// The new proposal is reloaded, then its layouter is reset and initialized before
				// the proposal column is relaid out.
				this.currentProposal = Instantiate(newProposal, this.proposalRootLayouter.CachedTransform);
				this.currentProposal.ReloadProposal();
				this.proposalRootLayouter.ResetLayouter();
				this.proposalRootLayouter.Initialize();
				this.rootChest.UpdateLayout();
			}
			else
			{
				// No prefab, or the chest shop button is unavailable: the button is hidden and any
				// existing proposal is removed.
				this.proposalButton.gameObject.SetActive(false);
				if (this.currentProposal != null)
				{
					this.currentProposal.ProposalRootCell.SizeValue = 0;
					Destroy(this.currentProposal.gameObject);
				}

				this.rootChest.UpdateLayout();
			}
		}
	}

	#endregion
	#region PlayMethods
	/// <summary>
	/// Copies the chosen level type and the centred tank into LevelManager, then notifies
	/// OnPlayButtonClick.
	/// </summary>
	private void PlayGame()
	{
		this.CachedLevelManager.CurrentLevelType = this.currentSelectedLevelType;

		LevelManager.Instance.CurrentTankType = this.CurrentScrollTankType;
		LevelManager.Instance.GarageSelectedTankType = this.CurrentScrollTankType;
		if (OnPlayButtonClick != null)
		{
			OnPlayButtonClick(this.currentSelectedLevelType);
		}

		// Multiplayer leaves the game-state change to the network flow. Other modes block input,
		// switch to Versus after playButtonDelay, and unblock input 0.7 seconds after that.
		if (this.currentSelectedLevelType != LevelType.Multiplayer)
		{
			tk2dUIManager.Instance.InputEnabled = false;
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
			{
				this.CachedGameManager.CurrentGameState = GameState.Versus;
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					tk2dUIManager.Instance.InputEnabled = true;
				}, 0.7f);
			}, this.playButtonDelay);
		}
	}

	/// <summary>
	/// Ignores a request for the track already playing or an index past musicKeys. Otherwise it
	/// stops the old track, starts the main and radio variants, and starts with the radio variant
	/// disabled.
	/// </summary>
	private void PlayMusicWithKey(int index)
	{
		if (this.curentMusicIndex != index && this.musicKeys.Length > index)
		{
			this.StopMusicWithKey(this.curentMusicIndex);
			SingletonMonoBehaviour<AudioManager>.Instance.PlayMusicWithKey(this.musicKeys[index]);
			SingletonMonoBehaviour<AudioManager>.Instance.PlayRadioMusicWithKey(this.musicRadioKeys[index]);
			SingletonMonoBehaviour<AudioManager>.Instance.IsEnableRadioMusic = false;
			this.curentMusicIndex = index;
		}
	}

	/// <summary>
	/// Stops the track only for a valid index whose main key SoundsManager reports as playing. Both
	/// variants are stopped and the radio flag is re-enabled.
	/// </summary>
	private void StopMusicWithKey(int index)
	{
		if (index >= 0 && index < this.musicKeys.Length && SoundsManager.IsPlaying(this.musicKeys[index]))
		{

			SingletonMonoBehaviour<AudioManager>.Instance.StopMusicWithKey(this.musicKeys[index]);
			SingletonMonoBehaviour<AudioManager>.Instance.StopRadioMusicWithKey(this.musicRadioKeys[index]);
			SingletonMonoBehaviour<AudioManager>.Instance.IsEnableRadioMusic = true;
		}
	}

	#endregion
	#region MenuInitializeObjects
	/// <summary>
	/// Two independent checks. A mode unlocked for the first time is drawn locked, then after
	/// modeUnlockDelay it plays the opening effect and 0.22 seconds later switches to the unlocked
	/// look.
	/// </summary>
	private void InitializePlayButton(PlayButtonInitializeInfo playButtonInfo)
	{
		if (playButtonInfo.isModeUnlockedInFirst)
		{
			playButtonInfo.playSprite.SetSprite(MODE_LOCKED_SPRITE_NAME);
			playButtonInfo.playLabel.color = this.buttonLockedColor;
			playButtonInfo.playIcon.color = this.buttonLockedColor;
			this.playButtonsLayouter.UpdateLayout();

			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
			{
				GameObject playEffect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ModeOpening, playButtonInfo.playSprite.CachedTransform, 2.0f, true);
				playEffect.transform.localScale = playButtonInfo.playSprite.scale;
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					playButtonInfo.playSprite.SetSprite(MODE_UNLOCKED_SPRITE_NAME);
					playButtonInfo.playLabel.color = this.buttonUnlockedColor;
					playButtonInfo.playIcon.color = this.buttonUnlockedColor;
					this.playButtonsLayouter.UpdateLayout();
					playButtonInfo.buttonScaler.enabled = true;
					playButtonInfo.playButton.soundType = UISoundType.OkButton;
					playButtonInfo.notificationObject.SetActive(playButtonInfo.shouldNotificationView);
				}, 0.22f);
			}, this.modeUnlockDelay);
		}

		// The second check sets the current state. A locked mode gets the locked sprite and tint,
		// no press scaling, the cancel sound, the lock layout and the progress text. An unlocked
		// mode gets its notification, its label and the OK sound.
		if (!playButtonInfo.isModeUnlocked)
		{
			playButtonInfo.notificationObject.SetActive(false);
			playButtonInfo.playSprite.SetSprite(MODE_LOCKED_SPRITE_NAME);
			playButtonInfo.playLabel.color = this.buttonLockedColor;
			playButtonInfo.playIcon.color = this.buttonLockedColor;
			this.playButtonsLayouter.UpdateLayout();
			playButtonInfo.buttonScaler.enabled = false;
			playButtonInfo.playButton.soundType = UISoundType.CancelButton;
			playButtonInfo.buttonLockLayouter.SetActive(true);
			this.InitializeButtonText(playButtonInfo.currentCriteria, playButtonInfo.neededCriteria, playButtonInfo.disableKey, playButtonInfo.playLabel);
		}
		else
		{
			playButtonInfo.notificationObject.SetActive(playButtonInfo.shouldNotificationView);
			playButtonInfo.buttonLockLayouter.SetActive(false);
			playButtonInfo.playLabel.text = LocalisationManager.Instance.GetTextByKey(playButtonInfo.enableKey);
			playButtonInfo.playButton.soundType = UISoundType.OkButton;
		}
	}

	/// <summary>
	/// Builds a progress label such as "3/5 " followed by the localized text when the current count
	/// is 3 and the required count is 5.
	/// </summary>
	private void InitializeButtonText(int currentCriteria, int neededCriteria, string textLicalisationKey, tk2dTextMesh label)
	{
		string[] textParts = new string[] { currentCriteria.ToString(), "/", neededCriteria.ToString(), " ", LocalisationManager.Instance.GetTextByKey(textLicalisationKey) };
		label.text = this.GetTextWithStringBufferHelp(textParts);
	}

	/// <summary>
	/// One info object is reused for all three mode buttons. Every field is reassigned before each
	/// InitializePlayButton call.
	/// </summary>
	private void InitializePlayModes()
	{
		//Play vs Friend
		PlayButtonInitializeInfo playButtonInfo = new PlayButtonInitializeInfo();

		playButtonInfo.isModeUnlockedInFirst = this.CachedProgressManager.IsFriendModeUnlockedInFirst;
		playButtonInfo.isModeUnlocked = this.CachedProgressManager.IsFriendModeUnlocked;
		playButtonInfo.isModeUnlockedInFirst = this.CachedProgressManager.IsFriendModeUnlockedInFirst;
		playButtonInfo.isModeUnlocked = this.CachedProgressManager.IsFriendModeUnlocked;

		// Friend and online modes measure progress in battles played. Tournaments measure it in
		// opened tanks.
		playButtonInfo.neededCriteria = this.CachedProgressManager.MatchesToUnlockFriendMode;
		playButtonInfo.currentCriteria = CachedProgressManager.BattleCount;
		playButtonInfo.playSprite = this.playVsFriendSprite;
		playButtonInfo.playButton = this.playVsFriendButton;
		playButtonInfo.playLabel = this.playVsFriendLabel;
		playButtonInfo.playIcon = this.playVsFriendIcon;
		playButtonInfo.buttonScaler = this.playVsFriendScaler;
		playButtonInfo.buttonLockLayouter = this.playVsFriendLockLayout;
		playButtonInfo.disableKey = "ui.screen.mainmenu.label.battle.need";
		playButtonInfo.enableKey = "ui.screen.mainmenu.label.vsfriend";
		playButtonInfo.notificationObject = this.playVsFriendNotification;
		playButtonInfo.shouldNotificationView = this.CachedProgressManager.ShouldViewPlayVSFriendNotification;
		this.InitializePlayButton(playButtonInfo);

		//Play online
		playButtonInfo.isModeUnlockedInFirst = this.CachedProgressManager.IsOnlineModeUnlockedInFirst;
		playButtonInfo.isModeUnlocked = this.CachedProgressManager.IsOnlineModeUnlocked;
		playButtonInfo.neededCriteria = this.CachedProgressManager.MatchesToUnlockOnlineMode;
		playButtonInfo.currentCriteria = CachedProgressManager.BattleCount;
		playButtonInfo.playSprite = this.playOnlinePvpSprite;
		playButtonInfo.playButton = this.playOnlinePvpButton;
		playButtonInfo.playLabel = this.playOnlinePvpLabel;
		playButtonInfo.playIcon = this.playOnlinePvpIcon;
		playButtonInfo.buttonScaler = this.playOnlinePvpScaler;
		playButtonInfo.buttonLockLayouter = this.playOnlinePvpLockLayout;
		playButtonInfo.disableKey = "ui.screen.mainmenu.label.battle.need";
		playButtonInfo.enableKey = "ui.screen.mainmenu.label.onlinepvp";
		playButtonInfo.notificationObject = this.playOnlinePvpNotification;
		playButtonInfo.shouldNotificationView = this.CachedProgressManager.ShouldViewPlayOnlineNotification;
		this.InitializePlayButton(playButtonInfo);

		//Play tournaments
		playButtonInfo.isModeUnlockedInFirst = this.CachedProgressManager.IsTournamentModeUnlockedInFirst;
		playButtonInfo.isModeUnlocked = this.CachedProgressManager.IsTournamentModeUnlocked;
		playButtonInfo.neededCriteria = this.CachedProgressManager.TanksNeedToUnlockTournamentMode;
		playButtonInfo.currentCriteria = this.CachedProgressManager.OpenedTanks.Count;
		playButtonInfo.playSprite = this.playTournamentsSprite;
		playButtonInfo.playButton = this.playTournamentsButton;
		playButtonInfo.playLabel = this.playTournamentsLabel;
		playButtonInfo.playIcon = this.playTournamentsIcon;
		playButtonInfo.buttonScaler = this.playTournamentsScaler;
		playButtonInfo.buttonLockLayouter = this.playTournamentsLockLayout;
		playButtonInfo.disableKey = "ui.screen.mainmenu.label.tanks.need";
		playButtonInfo.enableKey = "ui.screen.mainmenu.label.tournaments";
		playButtonInfo.notificationObject = this.playTournamentsNotification;
		playButtonInfo.shouldNotificationView = this.CachedProgressManager.ShouldViewPlayTournamentNotification;
		this.InitializePlayButton(playButtonInfo);

		// If the tournament badge is still off, it is also shown for a pending tournament-reset
		// notice, but only once the mode is unlocked.
		if (!this.playTournamentsNotification.gameObject.activeSelf)
		{
			this.playTournamentsNotification.gameObject.SetActive(
				SingletonMonoBehaviour<ProgressManager>.Instance.ShouldViewResetTournamentNotification &&
				this.CachedProgressManager.IsTournamentModeUnlocked);
		}
	}

	/// <summary>
	/// Shows the gold-chest button when the player can afford a chest or owns purchased ones, and
	/// only while the roulette still has weapons to upgrade.
	/// </summary>
	private void InitializeGoldChest(bool isCreateEffect = false)
	{
		int newGoldHestsCount = this.CachedProgressManager.NumberOfGoldChestsPurchased;
		ShopItem goldChestItem = ShopManager.Instance.GetShopItem("gold.chest");
		if ((this.CachedProgressManager.IsEnoughCoinsForGoldChest || newGoldHestsCount > 0) &&
			!SingletonMonoBehaviour<RouletteManager>.Instance.IsNoWeaponsForUpgrade)
		{
			// With owned chests, the price sprite collapses to size 0 and the text reads as a free
			// chest, with a counter such as "x3". Otherwise the coin price shows with a 36-wide
			// sprite cell.
			if (newGoldHestsCount > 0)
			{
				this.chestOfCoinsButtonSpriteCell.SizeValue = 0;
				this.chestOfCoinsButtonSpriteCell.gameObject.SetActive(false);
				this.chestOfCoinsButtonText.text = LocalisationManager.Instance.GetTextByKey("ui.screen.result.open.button.text.freechest");
				this.counterText.text = "x" + newGoldHestsCount.ToString();
			}
			else if (goldChestItem != null)
			{
				this.chestOfCoinsButtonSpriteCell.SizeValue = 36;
				this.chestOfCoinsButtonSpriteCell.gameObject.SetActive(true);
				this.chestOfCoinsButtonText.text = goldChestItem.PriceCoinsString;
			}

			this.counterCell.gameObject.SetActive(newGoldHestsCount > 0);
			this.rootGoldChestCell.gameObject.SetActive(true);
			// The root cell is 160 wide while shown. In the hidden branch it is shrunk to 1 before
			// being switched off.
			this.rootGoldChestCell.SizeValue = 160;
			int getGoldChestCount = this.CachedProgressManager.NumberOfGoldChestsPurchased;
			this.rootGoldChestLayouter.UpdateLayout();
			if (isCreateEffect)
			{
				var obj = Instantiate(this.goldchestIdleEffectsPrefabs, this.goldchestIdleEffectsParent);
				obj.transform.localScale = Vector3.one * 0.6f;
				obj.transform.localPosition = Vector3.down * 20.0f * GameManager.RetinaMultiplier;
			}
		}
		else
		{
			this.rootGoldChestCell.SizeValue = 1;
			this.rootGoldChestLayouter.UpdateLayout();
			this.rootGoldChestCell.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Cell width is the digit count clamped to 3–5, times 15, plus 100, capped by the root cell
	/// width (halved on retina). For example, 1234 coins gives 4 × 15 + 100 = 160, and any count of
	/// 5 or more digits gives 175.
	/// </summary>
	private void InitializeCoinsBar()
	{
		string coinsStr = this.CachedProgressManager.Coins.ToString();
		this.currentCoinsLabel.text = coinsStr;
		int lengthOfFormatedString = Mathf.Clamp(coinsStr.Length, 3, 5);
		this.coinsCell.SizeValue = Mathf.Min(lengthOfFormatedString * 15 + 100, this.rootCoinsCell.ReceivedRect.width * (tk2dSystem.IsRetina ? 0.5f : 1f));
		this.coinsLayouter.UpdateLayout();
	}

	private void InitializeGemsBar()
	{
		string gemsStr = this.CachedProgressManager.Gems.ToString();
		this.currentGemsLabel.text = gemsStr;
		// Mathf.Max(3, 5) is always 5, so the gems cell is 175 wide whatever the gem count, unless
		// the root-width cap is smaller.
		this.gemsCell.SizeValue = Mathf.Min(Mathf.Max(3, 5) * 15 + 100, this.rootGemsCell.ReceivedRect.width * (tk2dSystem.IsRetina ? 0.5f : 1f));
		this.gemsLayouter.UpdateLayout();
	}

    /// <summary>
    /// Concatenates the parts in order with a StringBuilder.
    /// </summary>
    private string GetTextWithStringBufferHelp(string[] array)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (string s in array)
        {
            sb.Append(s);
        }

        return sb.ToString();
    }

    #endregion
    #region Choose tank whis setup
    /// <summary>
    /// Creates one carousel item per tank, spaced ScrollItemSize apart along x and starting at
    /// scale 0. Each item shows its locked or unlocked sprite according to availability.
    /// </summary>
    private void InitilizeTanksScrollView()
	{
		TankType tankType = LevelManager.Instance.GarageSelectedTankType;

		// Starts at minus one item and gains one item per tank, ending at (count - 1) × size. For
		// example, 10 tanks at 132 give 1188, the span from the first item to the last.
		this.selectTankScrollView.contentLength = -ScrollItemSize;

		for (int i = 0; i < ContentManager.Instance.AllTanks.Count; i++)
		{
			GUITank guiTank = ContentManager.Instance.AllTanks[i];

			this.scrollContentItems.Add(Instantiate(this.scrollItemPrefab, this.scrollContentRoot));
			this.scrollContentItems.LastObject().TankSpriteUnlocked.SetSprite(guiTank.TankSpriteName);
			this.scrollContentItems.LastObject().TankSpriteLocked.SetSprite(string.Format("{0}{1}", guiTank.TankSpriteName, LOCKED_TANK_ICON_NAME_PREFIX));
			this.scrollContentItems.LastObject().transform.localPosition += Vector3.right * i * ScrollItemSize;
			this.scrollContentItems.LastObject().ShowIcon(ContentManager.Instance.IsAvailableTankForPlay(guiTank.TankType));
			this.scrollContentItems.LastObject().SetScale(0.0f);
			this.selectTankScrollView.contentLength += ScrollItemSize;
		}

		// Selects the garage tank's index, then shifts the content root so that item sits at the
		// centre.
		this.CurrentIndex = ContentManager.Instance.AllTanks.IndexOf(ContentManager.Instance.GetTankByType(tankType));
		this.scrollContentRoot.localPosition = -this.scrollContentItems[this.CurrentIndex].transform.localPosition;
	}
	#endregion
	#region Tournaments

	/// <summary>
	/// Marks the tanks already used in tournaments, switches to tournament mode with the player
	/// picking first, and pushes the new state so back returns here.
	/// </summary>
	private void TournamentStart(MainMenuState newState)
	{
		ContentManager.Instance.FillUsedInTournamentTanks();
		this.currentSelectedLevelType = LevelType.LevelTournament;
		this.chooseTankVSFriendState = ChooseTankVSFriendState.PlayerLeftChoose;
		this.playerOneChooseLabel.text = LocalisationManager.Instance.GetTextByKey("ui.screen.garagemenu.tornament.tank.first.label");
		this.ChangeStateForward(newState);
		Debug.Log(this.SelectedTournamentNumber);
	}
	#endregion
	#region SelectTank
	/// <summary>
	/// Fills the buy-button prices for the garage's selected tank. An empty localized IAP price
	/// hides the IAP labels and shows the loading animation. The coin labels are updated either
	/// way.
	/// </summary>
	private void CheckPriceLabels()
	{
		GUITank guiTank = ContentManager.Instance.GetTankByType(LevelManager.Instance.GarageSelectedTankType);
		if (guiTank != null && guiTank.TankStoreItem != null)
		{
			if (string.IsNullOrEmpty(guiTank.TankStoreItem.LocalizePrice))
			{
				foreach (tk2dTextMesh label in this.buyTankByIAPLabels)
				{
					label.gameObject.SetActive(false);
				}

				foreach (GameObject animationObject in this.loadPriceAnimation)
				{
					animationObject.SetActive(true);
				}
			}
			else
			{
				foreach (tk2dTextMesh label in this.buyTankByIAPLabels)
				{
					label.gameObject.SetActive(true);
					label.text = guiTank.TankStoreItem.LocalizePrice;
				}

				foreach (GameObject animationObject in this.loadPriceAnimation)
				{
					animationObject.SetActive(false);
				}
			}

			foreach (tk2dTextMesh label in this.buyTankByCoinsLabels)
			{
				label.text = guiTank.TankStoreItem.PriceCoinsString;
			}
		}
	}

	/// <summary>
	/// Stores the player's tank first. An offline device or a server socket that is not connecting
	/// shows the no-network popup, switched to its server-connect labels in the second case, and
	/// nothing starts.
	/// </summary>
	private void SelectTankMultiplayer()
	{
		LevelManager.Instance.CurrentSessionTankTypeLeftPlayer = this.CurrentScrollTankType;
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
			return;
		}

		if (!WebsocketsManager.Instance.IsConnecting)
		{
			GUIPopup noNetworkPopup = GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
			if(noNetworkPopup as NoNetworkPopup != null)
			(noNetworkPopup as NoNetworkPopup).UpdateLabels(NoPopupType.NoServerConnect);
			return;
		}

		// PlayGame runs before the match event, so LevelManager already holds the level type and
		// tank when the event is sent.
		this.PlayGame();

		WebsocketsManager.Instance.SendMatchEvent();
	}

	/// <summary>
	/// Two-step pick for local versus play. The first press stores the left player's tank and marks
	/// it as player one (and as shared by both), with player two on all other items. The second
	/// press stores the right player's tank and starts. Both players may pick the same tank.
	/// </summary>
	private void SelectTankVsMultiplayerMode()
	{
		this.SelectedTournamentNumber = 0;

		if (this.chooseTankVSFriendState == ChooseTankVSFriendState.PlayerLeftChoose)
		{
			LevelManager.Instance.CurrentSessionTankTypeLeftPlayer = this.CurrentScrollTankType;
			this.StartCoroutine(this.ChooseLabelCourotine(true));
			// A pick made from the upgrade panel first returns to the tank list, pushing the
			// upgrade state so back leads there.
			if (this.mainMenuState == MainMenuState.UpgradeWeapons) this.ChangeStateForward(MainMenuState.SelectTank);
			this.chooseTankVSFriendState = ChooseTankVSFriendState.PlayerRightChoose;
			for (int i = 0; i < this.scrollContentItems.Count; i++)
			{
				this.scrollContentItems[i].IsFirstPlayerChoosed = true;
				this.scrollContentItems[i].FirstPlayer.SetActive(i == this.CurrentIndex);
				this.scrollContentItems[i].SetFirstPlayerDefaultScale();
				this.scrollContentItems[i].SecondPlayer.SetActive(i != this.CurrentIndex);
				this.scrollContentItems[i].BothPlayers.SetActive(i == this.CurrentIndex);
				this.scrollContentItems[i].HideUpgradeControlImmediately();
				this.scrollContentItems[i].Control.ShowImmediately();
				this.scrollContentItems[i].Circle.SetActive(false);
				this.scrollContentItems[i].SetCircleScale(0.0f);
			}
		}
		else if (this.chooseTankVSFriendState == ChooseTankVSFriendState.PlayerRightChoose)
		{
			LevelManager.Instance.CurrentSessionTankTypeRightPlayer = this.CurrentScrollTankType;
			this.PlayGame();
		}
	}

	/// <summary>
	/// Tournament pick. The first press stores the player's tank and shows it on the tournament
	/// panel. Pressing again on that same tank cancels the pick and clears the panel. Any other
	/// tank becomes the opponent and the match starts.
	/// </summary>
	private void SelectTankTournamentMode()
	{
		if (this.chooseTankVSFriendState == ChooseTankVSFriendState.PlayerLeftChoose)
		{
			LevelManager.Instance.CurrentSessionTankTypeLeftPlayer = this.CurrentScrollTankType;
			this.StartCoroutine(this.ChooseLabelCourotine(true, true));
			if (this.mainMenuState == MainMenuState.UpgradeWeapons) this.ChangeStateForward(MainMenuState.SelectTank);
			this.chooseTankVSFriendState = ChooseTankVSFriendState.PlayerRightChoose;
			for (int i = 0; i < this.scrollContentItems.Count; i++)
			{
				this.scrollContentItems[i].IsFirstPlayerChoosed = true;
				this.scrollContentItems[i].IsChoosedTournament = true;
				this.scrollContentItems[i].FirstPlayerTournament.SetActive(i == this.CurrentIndex);
				this.scrollContentItems[i].SecondPlayerTournament.SetActive(i != this.CurrentIndex);
				this.scrollContentItems[i].Circle.SetActive(true);
			}

			this.tournamentPanel.SetTank(LevelManager.Instance.CurrentSessionTankTypeLeftPlayer, true);
		}
		else if (this.chooseTankVSFriendState == ChooseTankVSFriendState.PlayerRightChoose)
		{
			if (this.CurrentScrollTankType == LevelManager.Instance.CurrentSessionTankTypeLeftPlayer)
			{
				this.StartCoroutine(this.ChooseLabelCourotine(false, true));
				this.chooseTankVSFriendState = ChooseTankVSFriendState.PlayerLeftChoose;
				for (int i = 0; i < this.scrollContentItems.Count; i++)
				{
					this.scrollContentItems[i].IsFirstPlayerChoosed = false;
					this.scrollContentItems[i].IsChoosedTournament = true;
					this.scrollContentItems[i].FirstPlayerTournament.SetActive(true);
					this.scrollContentItems[i].SecondPlayerTournament.SetActive(false);
					this.scrollContentItems[i].Circle.SetActive(true);
				}
				this.tournamentPanel.ClearTanks();
			}
			else
			{
				LevelManager.Instance.CurrentSessionTankTypeRightPlayer = this.CurrentScrollTankType;
				this.tournamentPanel.SetTank(LevelManager.Instance.CurrentSessionTankTypeRightPlayer, false);
				this.PlayGame();
			}
		}
	}

	/// <summary>
	/// Swaps the choose label at the midpoint of the switch tween. With a 0.4 second duration, the
	/// text changes at 0.2 seconds and the idle pulse resumes at 0.4. The begin scale is copied
	/// from the idle tween so the switch starts without a jump.
	/// </summary>
	private IEnumerator ChooseLabelCourotine(bool chooseOnTwo, bool isTournament = false)
	{
		this.switchTankTweenScale.BeginScale = this.idleChoosePlayerTween.CurrentScale;
		this.switchTankControl.Show();
		this.idleChoosePlayerTween.enabled = false;
		yield return new WaitForSeconds(this.switchTankTweenScale.duration / 2);
		if (isTournament)
		{
			this.playerOneChooseLabel.text = LocalisationManager.Instance.GetTextByKey(chooseOnTwo ? "ui.screen.garagemenu.tornament.tank.second.label" : "ui.screen.garagemenu.tornament.tank.first.label");
		}
		else
		{
			this.playerOneChooseLabel.text = LocalisationManager.Instance.GetTextByKey(chooseOnTwo ? "ui.screen.garagemenu.playertwochoose.label" : "ui.screen.garagemenu.playeronechoose.label");
		}
		yield return new WaitForSeconds(this.switchTankTweenScale.duration / 2);
		this.idleChoosePlayerTween.enabled = true;
	}

	/// <summary>
	/// Owned tanks, or membership tanks with an active subscription, count as bought. In
	/// tournaments a bought but already-used tank gets the used pad. Unowned tanks map by buy type,
	/// and an unmatched buy type leaves the state as it was.
	/// </summary>
	private void CheckSelectTankBottomButtonsState(GUITank currentTank)
	{
		bool isBuy = currentTank.Bought;

		if (isBuy || (currentTank.BuyType == TankShopType.DiamondMembership && SubscriptionManager.Instance.IsSubscriptionActive))
		{
			if (this.currentSelectedLevelType == LevelType.LevelTournament && ContentManager.Instance.IsUsedInTournamentTank(currentTank.TankType))
			{
				this.CurrentSelectTankButtomButtonsState = SelectTankBottomButtonsState.IsBouthAndUsed;
			}
			else
			{
				this.CurrentSelectTankButtomButtonsState = SelectTankBottomButtonsState.IsBouth;
			}
		}
		else
		{
			switch (currentTank.BuyType)
			{
				case TankShopType.Usual:
					this.CurrentSelectTankButtomButtonsState = SelectTankBottomButtonsState.BuySimpleTank;
					break;
				case TankShopType.Premium:
					this.CurrentSelectTankButtomButtonsState = SelectTankBottomButtonsState.BuyPremiumTank;
					break;
				case TankShopType.DiamondMembership:
					this.CurrentSelectTankButtomButtonsState = SelectTankBottomButtonsState.AvailableForSubscription;
					break;
			}
		}
	}

	/// <summary>
	/// Setting the state immediately applies the matching layout visibility through
	/// SelectTankBottomButtonsChangeState.
	/// </summary>
	private SelectTankBottomButtonsState CurrentSelectTankButtomButtonsState
	{
		get
		{
			return this.currentSelectTankButtomButtonsState;
		}

		set
		{
			this.currentSelectTankButtomButtonsState = value;
			this.SelectTankBottomButtonsChangeState(value);
		}
	}

	private void SelectTankBottomButtonsChangeState(SelectTankBottomButtonsState state)
	{
		this.chooseTankLayouterGameObject.SetActive(state == SelectTankBottomButtonsState.IsBouth);
		this.tankUsedPadGameObject.SetActive(state == SelectTankBottomButtonsState.IsBouthAndUsed);
		// True only while the second tournament pick is centred on the first player's tank. The
		// battle label then offers to cancel the choice.
		bool isButtle = this.chooseTankVSFriendState == ChooseTankVSFriendState.PlayerRightChoose &&
			this.CurrentScrollTankType == LevelManager.Instance.CurrentSessionTankTypeLeftPlayer &&
			this.currentSelectedLevelType == LevelType.LevelTournament;
		// Local versus and tournament modes show "choose tank" on the non-sprite button. Other
		// modes show "play" on the sprite variant, unless the cancel case applies.
		bool isOneContreOne = this.currentSelectedLevelType == LevelType.OneVsOneLevel || this.currentSelectedLevelType == LevelType.LevelTournament;
		foreach (tk2dTextMesh label in this.battleButtonLabels)
		{
			label.text = LocalisationManager.Instance.GetTextByKey(isButtle ?
				"ui.screen.mainmenu.label.cancelchoose.tank" : (isOneContreOne ? "ui.screen.mainmenu.label.choose.tank" : "ui.screen.mainmenu.label.play"));
		}
		foreach (GameObject spriteButton in this.battleButtonObjectsSprite)
		{
			spriteButton.SetActive(!isButtle && !isOneContreOne);
		}
		foreach (GameObject nonSpriteButton in this.battleButtonObjectsNonSprite)
		{
			nonSpriteButton.SetActive(isButtle || isOneContreOne);
		}
		this.buySimpleTankLayouterGameObject.SetActive(state == SelectTankBottomButtonsState.BuySimpleTank);
		this.buyPremiumTankLayouterGameObject.SetActive(state == SelectTankBottomButtonsState.BuyPremiumTank);
		this.availableForSubsciptionGameObject.SetActive(state == SelectTankBottomButtonsState.AvailableForSubscription);
	}

	/// <summary>
	/// Animates in the control for the current bottom-button state. States without a case show
	/// nothing.
	/// </summary>
	private void ShowBottomButtonsControl()
	{
		switch (this.CurrentSelectTankButtomButtonsState)
		{
			case SelectTankBottomButtonsState.BuySimpleTank:
				this.buySimpleTankButtonsControl.Show();
				break;
			case SelectTankBottomButtonsState.IsBouth:
				this.chooseTankButtonsControl.Show();
				break;
			case SelectTankBottomButtonsState.BuyPremiumTank:
				this.buyPremiumTankButtonsControl.Show();
				break;
			case SelectTankBottomButtonsState.IsBouthAndUsed:
				this.tankUsedPadControl.Show();
				break;
			case SelectTankBottomButtonsState.AvailableForSubscription:
				this.availableForSubscriptionControl.Show();
				break;
		}
	}

	/// <summary>
	/// The button is active only with no subscription, the manager's permission and isShow. Its
	/// control animates only while active in the hierarchy, and Show is skipped if the control is
	/// already shown.
	/// </summary>
	private void ShowDiamondMembershipButtonControl(bool isShow)
	{
		this.diamondMembershipButton.gameObject.SetActive(!SubscriptionManager.Instance.IsSubscriptionActive && CachedProposalManager.IsDiamondMemvershipButtonAvailable && isShow);

		if (this.diamondMembershipControl.gameObject.activeInHierarchy)
		{
			if (isShow)
			{
				if (!this.diamondMembershipControl.IsShown)
				{
					this.diamondMembershipControl.Show();
				}
			}
			else
			{
				this.diamondMembershipControl.Hide();
			}
		}
	}

	/// <summary>
	/// Mirror of ShowBottomButtonsControl for the current state.
	/// </summary>
	private void HideBottomButtonsControl()
	{
		switch (this.CurrentSelectTankButtomButtonsState)
		{
			case SelectTankBottomButtonsState.BuySimpleTank:
				this.buySimpleTankButtonsControl.Hide();
				break;
			case SelectTankBottomButtonsState.IsBouth:
				this.chooseTankButtonsControl.Hide();
				break;
			case SelectTankBottomButtonsState.BuyPremiumTank:
				this.buyPremiumTankButtonsControl.Hide();
				break;
			case SelectTankBottomButtonsState.IsBouthAndUsed:
				this.tankUsedPadControl.Hide();
				break;
			case SelectTankBottomButtonsState.AvailableForSubscription:
				this.availableForSubscriptionControl.Hide();
				break;
		}
	}

	/// <summary>
	/// The upgrade tutorial takes priority and uses its preset tank. Otherwise the buy tutorial
	/// picks the most expensive tank the player's coins allow. The carousel scrolls to that tank
	/// and a highlight is created once.
	/// </summary>
	private void SelectTutorialBuyTank()
	{
		TankType tankType = TankType.None;
		bool showBuyOrWeapon = false;
		if (!this.CachedProgressManager.IsPassedTutorialUpgradeWeapon && this.CachedProgressManager.IsAvailableTutorialUpgradeWeapon)
		{
			tankType = this.CachedProgressManager.AvailableTutorialTankType;
		}

		else if (!this.CachedProgressManager.IsPassedTutorialByuTank && this.CachedProgressManager.IsAvailableTutorialBuyTank)
		{
			tankType = ContentManager.Instance.GetExpensiveTank(this.CachedProgressManager.Coins);
		}

		if (tankType != TankType.None)
		{
			//Select tank
			this.CurrentIndex = ContentManager.Instance.AllTanks.IndexOf(ContentManager.Instance.GetTankByType(tankType));
			this.tutorialSelectTankIndex = this.CurrentIndex;
			this.selectTankScrollView.ScrollTo(this.scrollContentItems[this.CurrentIndex].transform, 20.0f);
			showBuyOrWeapon = true;
		}

		if (showBuyOrWeapon && this.tutorialSelectTankEffect == null)
		{
			this.tutorialSelectTankEffect = Instantiate(this.tutorialSelectTankEffectPrefab, this.scrollContentItems[this.CurrentIndex].transform);
			this.tutorialSelectTankEffect.transform.localPosition = Vector3.zero;
			// Halves the prefab scale and divides depth by GuiScale, so the effect's depth is not
			// enlarged by the GUI scale.
			Vector3 oldScale = this.tutorialSelectTankEffect.transform.localScale * 0.5f;
			this.tutorialSelectTankEffect.transform.localScale = new Vector3(oldScale.x, oldScale.y, oldScale.z / GUIManager.GuiScale);
		}
	}

	/// <summary>
	/// Marks the buy tutorial as passed the first time a tank is bought and clears its effects.
	/// </summary>
	private void LockedTutorialByuTank()
	{
		if (!CachedProgressManager.IsPassedTutorialByuTank)
		{
			CachedProgressManager.IsPassedTutorialByuTank = true;
			this.DestroyTutorialEffects();
		}
	}

	/// <summary>
	/// Nulls each field after Destroy so later null checks allow a fresh effect.
	/// </summary>
	private void DestroyTutorialEffects()
	{
		if (this.tutorialSelectTankEffect != null)
		{
			Destroy(this.tutorialSelectTankEffect);
			this.tutorialSelectTankEffect = null;
		}

		if (this.tutorialButtonEffect != null)
		{
			Destroy(this.tutorialButtonEffect);
			this.tutorialButtonEffect = null;
		}
	}
	#endregion
	#region TournamentPanel
	/// <summary>
	/// Tournament numbers are 1-based. Choosing 2 reads TournamentInfo[1] for the panel and stores
	/// it as the current tournament. The arsenal button moves onto the settings button's spot until
	/// ChangeState resets it.
	/// </summary>
	private void CreateTournamentMenu(int choosedNumber)
	{
		this.tournamentPanelGameObject.SetActive(true);
		this.tournamentPanel.Show();
		this.tournamentPanel.SetPanel(this.CachedLevelManager.TournamentInfo[choosedNumber - 1], choosedNumber);
		this.ShowTournamentPanel();
		this.CachedLevelManager.CurrentChoosedTournament = this.CachedLevelManager.TournamentInfo[choosedNumber - 1];
		this.arsenalButton.transform.position = this.settingsButton.transform.position;
		if (OnIsHideTanks != null) OnIsHideTanks(true);
	}

	/// <summary>
	/// Shows the left player's tank on the panel immediately when one has been chosen.
	/// </summary>
	private void ShowTournamentPanel()
	{
		this.SetTanksForTournamentPanel(this.CachedLevelManager.CurrentSessionTankTypeLeftPlayer, true);
	}

	private void SetTanksForTournamentPanel(TankType tankType, bool isFirst)
	{
		if (tankType != TankType.None)
		{
			this.tournamentPanel.SetTankImmediately(tankType, isFirst);
		}
	}

	/// <summary>
	/// Clears both session tank picks. ChangeState calls it when returning to mode selection.
	/// </summary>
	private void ResetChoosedTanks()
	{
		this.CachedLevelManager.CurrentSessionTankTypeLeftPlayer = TankType.None;
		this.CachedLevelManager.CurrentSessionTankTypeRightPlayer = TankType.None;
	}

	#endregion
	#region CoinsAndGemsButtons
	private void CoinsButton_OnClick()
	{
		GUIManager.ShowPopup(PopupType.ShopCoinsPopup);
	}

	private void GemsButton_OnClick()
	{
		GUIManager.ShowPopup(PopupType.ShopGemsPopup);
	}

	/// <summary>
	/// Acts as the back button. With an empty stack it returns to mode selection, otherwise it pops
	/// the previous state, then refreshes the tournament result view.
	/// </summary>
	private void ArsenalButton_OnClick()
	{
		if (this.menuStateStack.Count == 0)
		{
			this.ChangeState(MainMenuState.SelectGameMode);
		}
		else
		{
			this.ChangeStateBackward();
		}
		this.SetTournamentSuccess();
	}

	private void DailyMissionButton_OnClick()
	{
		GUIManager.ShowPopup(PopupType.DailyMission);
	}
	#endregion
	#region Settings
	private void TankCollider_OnClick()
	{
		if (TankColliderClick != null)
		{
			TankColliderClick();
		}
	}

	/// <summary>
	/// Opens the settings popup variant with privacy options when the privacy manager allows it.
	/// </summary>
	private void SettingsButton_OnClick()
	{
		PopupType popupType = SingletonMonoBehaviour<LLPrivacyManager>.Instance.IsPrivacyButtonAvailable
			? PopupType.SettingsWithPrivacy : PopupType.Settings;
		GUIManager.ShowPopup(popupType);
	}

	/// <summary>
	/// After restored purchases, each carousel item's icon is refreshed from tank availability,
	/// index by index against AllTanks.
	/// </summary>
	private void SettingsPopup_OnPurchasesRestored()
	{
		for (int i = 0; i < ContentManager.Instance.AllTanks.Count; i++)
		{
			this.scrollContentItems[i].ShowIcon(ContentManager.Instance.IsAvailableTankForPlay(ContentManager.Instance.AllTanks[i].TankType));
		}
	}

	#endregion
	#region PlayModeButtons
	/// <summary>
	/// Versus-AI mode clears any tournament selection and goes straight to tank selection.
	/// </summary>
	private void PlayVsComputerButton_OnClick()
	{
		this.currentSelectedLevelType = LevelType.VsAILevel;
		this.SelectedTournamentNumber = 0;
		this.ChangeStateForward(MainMenuState.SelectTank);
		this.playerOneChooseLabel.text = LocalisationManager.Instance.GetTextByKey("ui.screen.garagemenu.playerchoose.label");
	}

	/// <summary>
	/// An unlocked friend mode clears its badge and starts the two-step pick with the left player.
	/// A locked mode replays its position tween from the start as feedback.
	/// </summary>
	private void PlayVsFriendButton_OnClick()
	{
		this.SelectedTournamentNumber = 0;

		if (this.CachedProgressManager.IsFriendModeUnlocked)
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.ShouldViewPlayVSFriendNotification = false;
			this.InitializeModeNotification();
			this.currentSelectedLevelType = LevelType.OneVsOneLevel;
			this.chooseTankVSFriendState = ChooseTankVSFriendState.PlayerLeftChoose;
			this.playerOneChooseLabel.text = LocalisationManager.Instance.GetTextByKey("ui.screen.garagemenu.playeronechoose.label");
			this.ChangeStateForward(MainMenuState.SelectTank);
		}
		else
		{
			this.playVsFriendTweenPosition.SetBeginStateImmediately();
			this.playVsFriendTweenPosition.SetEndState(0.0f, null);
		}
	}

	/// <summary>
	/// Online play also requires the latest game version. An outdated version gets the update popup
	/// instead of tank selection.
	/// </summary>
	private void PlayOnlinePvpButton_OnClick()
	{
		this.SelectedTournamentNumber = 0;

		if (this.CachedProgressManager.IsOnlineModeUnlocked)
		{
			if (!LLApplicationVersionCamparator.IsCurrentGameVersionNotTheLatest)
			{
				SingletonMonoBehaviour<ProgressManager>.Instance.ShouldViewPlayOnlineNotification = false;
				this.InitializeModeNotification();
				this.currentSelectedLevelType = LevelType.Multiplayer;
				this.playerOneChooseLabel.text = LocalisationManager.Instance.GetTextByKey("ui.screen.garagemenu.playerchoose.label");
				this.ChangeStateForward(MainMenuState.SelectTank);
			}
			else
			{
				SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowPopup(PopupType.MultiplayerUpdate);
			}
		}
		else
		{
			this.playOnlinePvpTweenPosition.SetBeginStateImmediately();
			this.playOnlinePvpTweenPosition.SetEndState(0.0f, null);
		}
	}

	/// <summary>
	/// Unlocked: the badge is cleared and the tournament list opens. Locked: the button's position
	/// tween replays.
	/// </summary>
	private void PlayTournamentsButton_OnClick()
	{
		if (this.CachedProgressManager.IsTournamentModeUnlocked)
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.ShouldViewPlayTournamentNotification = false;
			this.InitializeModeNotification();
			this.TournamentStart(MainMenuState.Tournament);
		}
		else
		{
			this.playTournamentsTweenPosition.SetBeginStateImmediately();
			this.playTournamentsTweenPosition.SetEndState(0.0f, null);
		}
	}
	#endregion

	#region StarterPack
	/// <summary>
	/// Builds the starter-pack button when its popup is first shown and none exists yet.
	/// </summary>
	private void StarterPackPopup_StarterPackUpdate()
	{
		if (this.currentStarterPack == null)
		{
			InitializeProposalStarterPack();
		}
	}

	private void StarterPackButton_OnClick()
	{
		if (this.currentStarterPack != null)
		{
			this.currentStarterPack.OpenProposal();
		}
	}
	#endregion
	#region ChestOfCoins
	private void ChestOfCoinsButton_OnClick()
	{
		if (this.currentChestOfCoins != null)
		{
			this.currentChestOfCoins.OpenProposal();
		}
	}

	#endregion
	#region Proposal
	private void ButtonProposal_OnClick()
	{
		if (this.currentProposal)
		{
			this.currentProposal.OpenProposal();
		}
	}

	private void OnProposalReload(bool isAvailable)
	{
		this.proposalButtonScaler.enabled = isAvailable;
	}

	/// <summary>
	/// Called on each proposal timer tick. The proposal is replaced only if the type changed, then
	/// the time text is pushed to whichever proposal is current.
	/// </summary>
	private void BonusButtonsManager_BonusLayoutsUpdate(string timeLeft, ProposalType proposal)
	{
		this.InitializeProposalWithType(proposal);

		if (this.currentProposal)
		{
			ProposalBase curentProposal = this.currentProposal;
			curentProposal.UpdateTimer(timeLeft);
		}
	}

	/// <summary>
	/// After the starter pack is bought, its layouter is reset and the button content destroyed.
	/// </summary>
	private void StarterPackStoreItem_DestroyProposalNoAdsStarterPack()
	{
		if (this.currentStarterPack)
		{
			this.starterPackRootLayouter.ResetLayouter();
			Destroy(this.currentStarterPack.gameObject);
		}
	}
	#endregion

	#region AudioManagerHandlers
	/// <summary>
	/// Redraws the coin bar. During tank selection, a coin gain re-runs the tutorial pick, since a
	/// tank may now be affordable, and a loss removes the tutorial effects.
	/// </summary>
	private void ProgressManager_CoinsUpdate(bool isIncrease)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("coinCounter");
		this.InitializeCoinsBar();
		if (currentMainState == MainMenuState.SelectTank)
		{
			if (isIncrease)
			{
				this.SelectTutorialBuyTank();
			}
			else
			{
				this.DestroyTutorialEffects();
			}
		}
	}

	/// <summary>
	/// Redraws the gem bar with the counter sound. The passed count is not needed because the bar
	/// reads ProgressManager.
	/// </summary>
	private void ProgressManager_GemsUpdate(int gemsCount)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("coinCounter");
		this.InitializeGemsBar();
	}

	private void ProgressManager_OnGoldChestCountChagned()
	{
	}

	/// <summary>
	/// Restarts the menu track when music is re-enabled, except while that one diamond-membership
	/// popup is active.
	/// </summary>
	private void AudioManager_OnMusicChanged(bool isEnable)
	{
		if (isEnable && GUIManager.AcivePopupType != PopupType.HalfFirstLaunchDiamondMembership)
		{
			this.PlayMusicWithKey(0);
		}
	}
	#endregion
	#region SelectTankScrollView
	/// <summary>
	/// Skipped when no garage tank is set. HP comes from the garage tank type, and the level icon
	/// from the centred tank's level looked up in AllTankLevelsDictionary.
	/// </summary>
	private void SetCurrentTankParameters()
	{
		if (LevelManager.Instance.GarageSelectedTankType != TankType.None)
		{
			this.tankHPLabel.text = CharacterManager.Instance.TankByType(LevelManager.Instance.GarageSelectedTankType).MaxHealthPoints.ToString();
			this.tankIconSprite.SetSprite(ContentManager.Instance.AllTankLevelsDictionary[this.CachedProgressManager.GetTankLevel(this.CurrentScrollTankType)]);
		}
	}

	/// <summary>
	/// The centre index is (-rootX + size/2) / size, truncated and clamped. With size 132, x = -200
	/// gives 266/132 = 2.01, so index 2, while x = -190 gives 1.94, so index 1. This rounds to the
	/// nearest item.
	/// </summary>
	private void OnContentPositionChange()
	{
		this.CurrentIndex = Mathf.Clamp((int)((this.scrollContentRoot.transform.localPosition.x * -1 + ScrollItemSize / 2) / ScrollItemSize), 0, this.scrollContentItems.Count - 1);
		for (int i = 0; i < this.scrollContentItems.Count; i++)
		{
			// Distance of the item from the carousel centre. Within one item, scale runs from 1.35
			// at the centre to 0.9 and the circle from 1 to 0. For example, at 66 of 132 the scale
			// is 1.125 and the circle 0.5.
			float distance = Mathf.Abs(this.scrollContentItems[i].transform.localPosition.x + this.scrollContentRoot.transform.localPosition.x);
			if (distance <= ScrollItemSize)
			{
				this.scrollContentItems[i].SetAlfa(1);
				this.scrollContentItems[i].SetScale((ScrollItemSize - distance) / ScrollItemSize * 0.45f + 0.9f);
				this.scrollContentItems[i].SetCircleScale((ScrollItemSize - distance) / ScrollItemSize);
			}
			else if (distance > ScrollItemSize && distance < ScrollItemSize * 1.5f)
			{
				this.scrollContentItems[i].SetScale(distance >= ScrollItemSize * 1.25f ? (ScrollItemSize * 1.5f - distance) / (ScrollItemSize * 0.25f) : 0.9f);
				this.scrollContentItems[i].SetAlfa((ScrollItemSize * 1.5f - distance) / (ScrollItemSize * 0.5f));
			}
			else
			{
				this.scrollContentItems[i].SetScale(0);
				this.scrollContentItems[i].SetCircleScale(0.0f);
			}
		}

		// After the visuals, the bottom buttons, prices, tank stats and upgrade-button look are
		// refreshed for the centred tank.
		GUITank currentTank = ContentManager.Instance.AllTanks[this.CurrentIndex];

		this.CheckSelectTankBottomButtonsState(currentTank);
		this.CheckPriceLabels();
		this.SetCurrentTankParameters();

		// The upgrade-by-money button looks active only for a playable tank with a weapon upgrade
		// available and the upgrade button allowed. Otherwise its disabled look shows.
		if (ContentManager.Instance.IsAvailableTankForPlay(currentTank.TankType) &&
			this.CachedProgressManager.IsWeaponUpgradeAvailableAtTank(currentTank.TankType, true) &&
			CachedProposalManager.IsUpgradeButtonAvailable)
		{
			this.upgradeTankByMoneyButtonDisableObject.gameObject.SetActive(false);
			this.upgradeTankByMoneyButtonSpriteObject.gameObject.SetActive(true);
		}
		else
		{
			this.upgradeTankByMoneyButtonDisableObject.gameObject.SetActive(true);
			this.upgradeTankByMoneyButtonSpriteObject.gameObject.SetActive(false);
		}

		this.upgradeTankNotificationGameObject.gameObject.SetActive(this.CachedProgressManager.GetTankUpgradeNotification(currentTank.TankType));

		// During the upgrade tutorial, the button effect is removed when the carousel leaves the
		// tutorial tank.
		if (!this.CachedProgressManager.IsPassedTutorialUpgradeWeapon && this.CachedProgressManager.IsAvailableTutorialUpgradeWeapon)
		{
			if (this.tutorialButtonEffect == null && this.CurrentIndex == this.tutorialSelectTankIndex)
			{
			}
			else if (this.tutorialButtonEffect != null && this.CurrentIndex != this.tutorialSelectTankIndex)
			{
				this.DeleteButtonEffect(this.tutorialButtonEffect);
			}
		}
		else if (!this.CachedProgressManager.IsPassedTutorialByuTank && this.CachedProgressManager.IsAvailableTutorialBuyTank)
		{
			if (this.tutorialButtonEffect == null && this.CurrentIndex == this.tutorialSelectTankIndex)
			{
				foreach (tk2dUIItem uiItem in this.buyTankByCoinsButtons)
				{
					this.tutorialButtonEffect = this.AddButtonEffect(this.tutorialButtonEffectPrefab, uiItem.gameObject.transform, Vector3.one * 0.5f);
				}
			}
			else if (this.tutorialButtonEffect != null && this.CurrentIndex != this.tutorialSelectTankIndex)
			{
				this.DeleteButtonEffect(this.tutorialButtonEffect);
			}
		}

		// The button effect is also removed once the centred tank has no weapon upgrade available.
		if (this.tutorialButtonEffect == null && this.CachedProgressManager.IsWeaponUpgradeAvailableAtTank(currentTank.TankType, true))
		{
		}
		else if (this.tutorialButtonEffect != null && !this.CachedProgressManager.IsWeaponUpgradeAvailableAtTank(currentTank.TankType, true))
		{
			this.DeleteButtonEffect(this.tutorialButtonEffect);
		}

		// The tank highlight hides while its tank is centred and reappears when the carousel moves
		// away.
		if (this.tutorialSelectTankEffect != null)
		{
			this.tutorialSelectTankEffect.gameObject.SetActive(!(this.tutorialSelectTankIndex == this.CurrentIndex));
		}
	}

	/// <summary>
	/// Spawns an effect at the parent's origin, scaled by the given vector times RetinaMultiplier.
	/// </summary>
	private GameObject AddButtonEffect(GameObject prefab, Transform parent, Vector3 scale)
	{
		GameObject effect = Instantiate(prefab, parent);
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localScale = scale * GameManager.RetinaMultiplier;
		return effect;
	}

	private void DeleteButtonEffect(GameObject objectForDestroy)
	{
		if (objectForDestroy != null)
		{
			Destroy(objectForDestroy);
		}
	}

	/// <summary>
	/// Scrolls one item right unless already on the last item. The left arrow stops at index 0 the
	/// same way.
	/// </summary>
	private void RightScrollUIItem_OnClick()
	{
		if (this.currentIndex < this.scrollContentItems.Count - 1)
		{
			this.selectTankScrollView.ScrollTo(this.scrollContentItems[this.currentIndex + 1].transform, 20.0f);
		}

	}

	private void LeftScrollUIItem_OnClick()
	{
		if (this.currentIndex > 0)
		{
			this.selectTankScrollView.ScrollTo(this.scrollContentItems[this.currentIndex - 1].transform, 20.0f);
		}
	}

	/// <summary>
	/// On release, schedules a snap to the current item after timeWaitForSetCurrentIremActive, and
	/// keeps the task so a new touch can cancel it.
	/// </summary>
	private void ScrollUIItem_OnUp()
	{
		this.scrollToCurrentItemScheduler = SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			this.selectTankScrollView.ScrollTo(this.scrollContentItems[this.currentIndex].transform, 20f);
			this.scrollToCurrentItemScheduler = null;
		}, this.timeWaitForSetCurrentIremActive);
	}

	/// <summary>
	/// On touch, cancels any pending snap and halts the scroll view's motion and coroutines so the
	/// drag takes over.
	/// </summary>
	private void ScrollUIItem_OnDown()
	{
		if (this.scrollToCurrentItemScheduler != null)
		{
			SingletonMonoBehaviour<Scheduler>.Instance.UnscheduleTask(this.scrollToCurrentItemScheduler);
			this.scrollToCurrentItemScheduler = null;
		}

		this.selectTankScrollView.Stop();
		this.selectTankScrollView.StopAllCoroutines();
	}
	#endregion
	#region MainMenu

	/// <summary>
	/// Remembers the state being left so ChangeStateBackward can return to it.
	/// </summary>
	private void ChangeStateForward(MainMenuState newState)
	{
		this.menuStateStack.Push(this.mainMenuState);
		this.ChangeState(newState);
	}

	/// <summary>
	/// Does nothing when the stack is empty.
	/// </summary>
	private void ChangeStateBackward()
	{
		if (this.menuStateStack.Count != 0)
		{
			this.ChangeState(this.menuStateStack.Pop());
		}
	}

	private void ChangeState(MainMenuState newState)
	{
		this.mainMenuState = newState;

		// The tournament panel is turned off first. CreateTournamentMenu below switches it back on
		// only for tank selection inside a tournament.
		this.tournamentPanelGameObject.SetActive(false);
		if (newState != MainMenuState.SelectGameMode)
		{
			this.tankInfoLayouter.SetActive(true);

			if (newState == MainMenuState.Tournament || newState == MainMenuState.UpgradeWeapons)
			{
				if (OnIsHideTanks != null) OnIsHideTanks(false);
			}

			// Outside tournaments, the tank-info panel shows. Inside one, it is hidden, and
			// SelectTank builds the tournament panel instead.
			if (this.SelectedTournamentNumber <= 0)
			{
				this.tankInfoLayouterControl.Show();
			}
			else
			{
				this.tankInfoLayouterControl.Hide();
				this.tournamentSuccesLayouter.gameObject.SetActive(false);
				if (newState == MainMenuState.SelectTank)
				{
					this.CreateTournamentMenu(this.SelectedTournamentNumber);
				}
			}
			this.logoLayouterControl.Hide((GUIControl control) =>
			{
				this.logoLayouter.gameObject.SetActive(false);
			});
		}
		else
		{
			// Returning to mode selection clears both tank picks and hides the tank-info panel,
			// deactivating it when its hide finishes.
			this.ResetChoosedTanks();
			this.tournamentSuccesLayouter.gameObject.SetActive(false);
			this.tankInfoLayouterControl.Hide((GUIControl control) => { this.tankInfoLayouter.gameObject.SetActive(false); });
			if (newState == MainMenuState.TournamentResult)
			{
				this.logoLayouter.gameObject.SetActive(false);
			}
			else
			{
				this.logoLayouter.gameObject.SetActive(true);
				this.logoLayouterControl.Show();
			}
		}
		this.upgradeTankButton.gameObject.SetActive(this.CachedProposalManager.IsUpgradeButtonAvailable);
		this.settingsButton.gameObject.SetActive(newState == MainMenuState.SelectGameMode);
		this.arsenalButton.gameObject.SetActive(newState != MainMenuState.SelectGameMode);
		// Reads the panel's active state after it may have been switched on above, so the
		// daily-mission button hides whenever the tournament panel is open.
		this.dailyMissionButton.gameObject.SetActive(newState != MainMenuState.TournamentResult && !this.tournamentPanelGameObject.gameObject.activeSelf && this.CachedProposalManager.ShouldDailyMissionButtonShow);
		this.dailyMissionNotificationGameObject.gameObject.SetActive(
			SingletonMonoBehaviour<AchivementsManager>.Instance.ShouldMissionNotification ||
			SingletonMonoBehaviour<AchivementsManager>.Instance.DailyMissionPopupShouldView);
		this.tournamentLayouterGameObject.SetActive(newState == MainMenuState.Tournament);
		this.upgradeTankLayouterGameObject.SetActive(newState == MainMenuState.UpgradeWeapons);
		this.tournamentResultLayouter.gameObject.SetActive(newState == MainMenuState.TournamentResult);


		// During upgrades or tournament tank selection, the proposal and membership buttons are
		// hidden. In other states they are shown again unless already shown.
		if (newState == MainMenuState.UpgradeWeapons || (newState == MainMenuState.SelectTank && this.SelectedTournamentNumber > 0))
		{
			this.proposalButton.enabled = false;
			this.proposalShowControl.Hide();
			this.ShowDiamondMembershipButtonControl(false);
		}
		else
		{
			if (this.proposalShowControl.IsShown == false)
			{
				this.proposalButton.enabled = true;
				this.proposalShowControl.Show();
				this.ShowDiamondMembershipButtonControl(true);
			}
		}
		this.arsenalButton.transform.localPosition = Vector3.zero;
		float waitAnimationTime = 0.1f;
		// Input stays off until the incoming state re-enables it. That happens in the show
		// callbacks below, in PrepareTournamentsMenu's hide callback, or directly for
		// TournamentResult.
		tk2dUIManager.Instance.InputEnabled = false;


		this.currentMainState = newState;
		foreach (GUIWeaponUpgradeInfo upgradeInfo in this.weaponUpgradeInfos)
		{
			upgradeInfo.DestroyTutorialEffects();
		}

		switch (newState)
		{
			// The mode buttons appear 0.1 seconds after the other panels start hiding, and the
			// carousel items hide at once.
			case MainMenuState.SelectGameMode:
				this.chooseTankVSFriendState = ChooseTankVSFriendState.None;
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					this.tempSelectGameModeLayouter.SetActive(true);
					this.selectGameModeControl.Show((GUIControl control) => { tk2dUIManager.Instance.InputEnabled = true; });
				}, waitAnimationTime);

				this.selectTankControl.Hide((GUIControl control) => { this.tempSelectTankModeLayouter.SetActive(false); });
				this.upgradeTankControl.Hide((GUIControl control) => { this.tempUpdateTankLayouter.SetActive(false); });

				this.PlayTankScrollItemsTweens(true, 0.0f);
				this.HideBottomButtonsControl();
				break;
			// The tank panel and bottom buttons appear after 0.1 seconds, the carousel items
			// animate in, and the battle labels are reset for the current mode.
			case MainMenuState.SelectTank:
				this.selectGameModeControl.Hide((GUIControl control) => { this.tempSelectGameModeLayouter.SetActive(false); });

				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					this.tempSelectTankModeLayouter.SetActive(true);
					this.selectTankControl.Show((GUIControl control) => { tk2dUIManager.Instance.InputEnabled = true; });
					this.ShowBottomButtonsControl();
				}, waitAnimationTime);

				this.upgradeTankControl.Hide((GUIControl control) => { this.tempUpdateTankLayouter.SetActive(false); });

				this.HideTankScrollItemsUpgradeControlImmediately();
				this.PlayTankScrollItemsTweens();
				this.idleChoosePlayerTween.enabled = true;
				bool isOneContrOne = this.currentSelectedLevelType == LevelType.OneVsOneLevel || this.currentSelectedLevelType == LevelType.LevelTournament;
				foreach (tk2dTextMesh label in this.battleButtonLabels)
				{
					label.text = LocalisationManager.Instance.GetTextByKey(isOneContrOne ? "ui.screen.mainmenu.label.choose.tank" : "ui.screen.mainmenu.label.battle");
				}
				foreach (GameObject spriteButton in this.battleButtonObjectsSprite)
				{
					spriteButton.SetActive(!isOneContrOne);
				}
				foreach (GameObject nonSpriteButton in this.battleButtonObjectsNonSprite)
				{
					nonSpriteButton.SetActive(isOneContrOne);
				}

				// Items are reset to their per-mode badges unless the second pick is in progress,
				// which keeps the first player's marker. The closing OnContentPositionChange
				// applies the centred tank's state.
				if (this.chooseTankVSFriendState != ChooseTankVSFriendState.PlayerRightChoose)
				{
					this.InitScrollItems();
				}
				this.SelectTutorialBuyTank();

				this.OnContentPositionChange();
				break;
			// The upgrade panel shows after 0.1 seconds and the centred item shows its upgrade
			// control.
			case MainMenuState.UpgradeWeapons:
				this.selectGameModeControl.Hide((GUIControl control) => { this.tempSelectGameModeLayouter.SetActive(false); });
				this.selectTankControl.Hide((GUIControl control) => { this.tempSelectTankModeLayouter.SetActive(false); });

				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					this.upgradeTankControl.Show((GUIControl control) =>
					{
						this.tempUpdateTankLayouter.SetActive(true);
						SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("FLY_CARD_IN_UPGRADE");
						tk2dUIManager.Instance.InputEnabled = true;
					});
				}, waitAnimationTime);
				this.scrollContentItems[this.CurrentIndex].ShowUpgradeCotrlol();
				this.PlayTankScrollItemsTweens(true, 0.0f);
				this.HideBottomButtonsControl();

				WeaponType[] weaponTypesForTank = ContentManager.Instance.WeaponTypesForTankType(LevelManager.Instance.GarageSelectedTankType);
				// One weapon card per weapon of the garage tank. For example, with three cells and
				// a two-weapon tank, the third cell is hidden.
				for (int i = 0; i < this.weaponUpgradeInfos.Count; i++)
				{
					this.weaponUpgradeInfoCells[i].SetActive(i < weaponTypesForTank.Length);
					if (i < weaponTypesForTank.Length)
					{
						this.weaponUpgradeInfos[i].WeaponType = weaponTypesForTank[i];
					}
				}

				this.InitUpgradeTankPlace();
				break;
			// Opening the list clears the reset notification flag before the menu is prepared.
			case MainMenuState.Tournament:

				SingletonMonoBehaviour<ProgressManager>.Instance.ShouldViewResetTournamentNotification = false;
				this.PrepareTournamentsMenu(waitAnimationTime);
				this.ShowBottomButtonsControl();
				break;

			// Hides the list and selection panels instantly, re-enables input and shows the win or
			// defeat result.
			case MainMenuState.TournamentResult:
				this.tournamentControl.HideImmediately();

				this.selectGameModeControl.HideImmediately();
				this.tempSelectGameModeLayouter.SetActive(false);

				this.selectTankControl.HideImmediately();
				this.tempSelectTankModeLayouter.SetActive(false);
				tk2dUIManager.Instance.InputEnabled = true;
				this.SetTournamentSuccess();
				break;
		}
	}

	/// <summary>
	/// Refreshes the tournament cells and reset buttons, hides the selection panels (re-enabling
	/// input when mode selection finishes hiding) and shows the list after the given delay.
	/// </summary>
	private void PrepareTournamentsMenu(float delayForStartShowControl)
	{
		this.InitializeTournamentCellInfo();
		this.SetResetTournamentButton();
		this.tournamentControl.HideImmediately();
		this.SetCurrentTankParameters();
		this.selectGameModeControl.Hide((GUIControl control) => { this.tempSelectGameModeLayouter.SetActive(false); tk2dUIManager.Instance.InputEnabled = true; });
		this.selectTankControl.Hide((GUIControl control) => { this.tempSelectTankModeLayouter.SetActive(false); });
		this.PlayTankScrollItemsTweens(true, 0.0f);
		this.HideBottomButtonsControl();
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			this.tournamentControl.Show();
		}, delayForStartShowControl);
		this.tankInfoLayouterControl.Show();
		this.SetTournamentSuccess();
	}

	/// <summary>
	/// Acts only right after a tournament win or defeat, while in the Tournament or
	/// TournamentResult state. It then shows the result animation instead of the tank info.
	/// </summary>
	private void SetTournamentSuccess()
	{
		if (this.CachedLevelManager.LastLevelResultType == ResultScreenType.Win ||
			this.CachedLevelManager.LastLevelResultType == ResultScreenType.Defeat)
		{
			if (this.CachedLevelManager.LastLevelType == LevelType.LevelTournament)
			{
				if (this.mainMenuState == MainMenuState.TournamentResult || this.mainMenuState == MainMenuState.Tournament)
				{
					this.tankInfoLayouterControl.gameObject.SetActive(false);
					this.tournamentSuccesLayouter.gameObject.SetActive(true);
					// A win hides the arsenal button, plays the appear animation and then loops
					// the idle one, and shows the chest for the selected tournament.
					if (this.CachedLevelManager.LastLevelResultType == ResultScreenType.Win)
					{
						this.arsenalButton.gameObject.SetActive(false);
						this.victoryAnimation.State.SetAnimation(0, VICTORY_ANIMATION_APPEAR_NAME, false);
						this.victoryAnimation.State.AddAnimation(0, VICTORY_ANIMATION_IDLE_NAME, true, 0.0f);
						this.tournamentResultLayouter.gameObject.SetActive(true);
						this.CurrentTournamentResultChest.gameObject.SetActive(true);
					}
					else if (this.CachedLevelManager.LastLevelResultType == ResultScreenType.Defeat)
					{
						this.victoryAnimation.State.SetAnimation(0, DEFEAT_ANIMATION_APPEAR_NAME, false);
						this.victoryAnimation.State.AddAnimation(0, DEFEAT_ANIMATION_IDLE_NAME, true, 0.0f);
					}
					// Clearing the result type means later calls fall through to the normal
					// tank-info view, so the animation plays once per battle.
					this.CachedLevelManager.LastLevelResultType = ResultScreenType.None;
				}
				else
				{
					this.tankInfoLayouterControl.gameObject.SetActive(true);
					this.tournamentSuccesLayouter.gameObject.SetActive(false);
				}
			}
			else
			{
				this.tankInfoLayouterControl.gameObject.SetActive(true);
				this.tournamentSuccesLayouter.gameObject.SetActive(false);
			}
		}
		else
		{
			this.tankInfoLayouterControl.gameObject.SetActive(true);
			this.tournamentSuccesLayouter.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Plays one entrance tween: max level, upgrade-by-money, or card progress bar. The matching
	/// object is then the only one of the three left active.
	/// </summary>
	private void InitUpgradeTankPlace()
	{
		bool couldUpgradeByMoney = this.CachedProgressManager.IsTankUpgradeAvailable(this.CurrentScrollTankType, true);

		if (this.CurrentGUITank.IsMaxLevel)
		{
			this.upgradeTankMaxLvlTween.SetBeginStateImmediately();
			this.upgradeTankMaxLvlTween.SetEndState(0.0f, null);
		}
		else if (couldUpgradeByMoney)
		{
			this.upgradeTankByMoneyButtonTween.SetBeginStateImmediately();
			this.upgradeTankByMoneyButtonTween.SetEndState(0.0f, null);
		}
		else
		{
			this.upgradeTankBarTween.SetBeginStateImmediately();
			this.upgradeTankBarTween.SetEndState(0.0f, null);
		}

		if (this.tutorialUpgradeButtonEffect == null && couldUpgradeByMoney)
		{
		}
		else if (this.tutorialUpgradeButtonEffect != null && !couldUpgradeByMoney)
		{
			this.DeleteButtonEffect(this.tutorialUpgradeButtonEffect);
		}

		// Shows progress toward the next level. For example, 3 cards owned of 10 needed reads
		// "3/10" and fills the bar to 0.3.
		WeaponUpgradeInfo upgradeInfo = ContentManager.Instance.AllTanks[this.CurrentIndex].UpgradeInfoByLevel(this.CachedProgressManager.TankLevels[this.CurrentScrollTankType].level + 1);
		var needCards = upgradeInfo.EnoughCardCount;
		var existedCards = this.CachedProgressManager.TankLevels[this.CurrentScrollTankType].cards;
		this.upgradeTankBarObject.gameObject.SetActive(!couldUpgradeByMoney && !this.CurrentGUITank.IsMaxLevel);
		this.upgradeTankByMoneyButton.gameObject.SetActive(couldUpgradeByMoney && !this.CurrentGUITank.IsMaxLevel);
		this.upgradeTankMaxLvlObject.gameObject.SetActive(this.CurrentGUITank.IsMaxLevel);
		this.upgradeTankBarLabel.text = existedCards.ToString() + "/" + needCards.ToString();
		this.upgradeTankBar.fillAmount = existedCards / (float)needCards;
		this.upgradePriceLabel.text = upgradeInfo.EnoughMoney.ToString();
	}

	/// <summary>
	/// After the delay, shows every carousel item, or hides them all when inverse is true.
	/// </summary>
	private void PlayTankScrollItemsTweens(bool inverse = false, float delayForStart = 0.2f)
	{
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			foreach (TankScrollItem scrollItem in this.scrollContentItems)
			{
				if (inverse)
				{
					scrollItem.Hide();
				}
				else
				{
					scrollItem.Show();
				}
			}
		}, delayForStart);
	}
	#endregion
	#region Tournament
	/// <summary>
	/// Resets tournament data, refreshes used-tank markers and carousel badges, records the reset
	/// time while resets are available, uses up the free reset, then redraws the cells and buttons.
	/// </summary>
	private void ResetTournaments()
	{
		this.CachedLevelManager.ResetTournaments();
		ContentManager.Instance.FillUsedInTournamentTanks();
		this.InitScrollItems();
		if (this.CachedProgressManager.IsTournamentResetAvailable)
		{
			this.CachedProgressManager.LastTournamentReset = this.CachedProposalManager.DateTimeNowWithOffSet;
		}

		this.CachedProgressManager.IsTournamentResetTriggerFree = false;

		foreach (TournamentCell tour in this.tournamentCells)
		{
			tour.SetCell();
		}

		this.SetResetTournamentButton();
		this.InitializeResetButtons();
	}

	/// <summary>
	/// Forwards to the parameterless reset.
	/// </summary>
	private void ResetTournaments(string resetAnalyticKey)
	{
		this.ResetTournaments();
	}

	/// <summary>
	/// Resets every carousel item's player badges, circle and lock icon for the current mode. In
	/// tournaments, used tanks are marked and shown locked. id walks AllTanks in step with the
	/// items.
	/// </summary>
	private void InitScrollItems()
	{
		var id = 0;
		foreach (var item in this.scrollContentItems)
		{

			item.IsChoosedTournament = this.currentSelectedLevelType == LevelType.LevelTournament;
			item.IsFirstPlayerChoosed = false;
			item.FirstPlayer.SetActive(this.currentSelectedLevelType == LevelType.OneVsOneLevel);
			item.FirstPlayerTournament.SetActive(this.currentSelectedLevelType == LevelType.LevelTournament);
			item.SecondPlayer.SetActive(false);
			item.SecondPlayerTournament.SetActive(false);
			item.BothPlayers.SetActive(false);
			item.Circle.SetActive(!(this.currentSelectedLevelType == LevelType.OneVsOneLevel));
			item.SetCircleScale(0.0f);
			var tank = ContentManager.Instance.AllTanks[id].TankType;
			if (this.currentSelectedLevelType == LevelType.LevelTournament)
			{
				var isUsed = ContentManager.Instance.IsUsedInTournamentTank(tank);
				item.Used.SetActive(isUsed);
				item.ShowIcon(!isUsed && ContentManager.Instance.IsAvailableTankForPlay(tank));
			}
			else
			{
				item.Used.SetActive(false);
				item.ShowIcon(ContentManager.Instance.IsAvailableTankForPlay(tank));
			}
			item.Control.HideImmediately();
			id++;
		}
	}

	private void HideTankScrollItemsUpgradeControlImmediately()
	{
		foreach (TankScrollItem scrollItem in this.scrollContentItems)
		{
			scrollItem.HideUpgradeControlImmediately();
		}
	}
	#endregion
	#region BuyMethods
	/// <summary>
	/// Input stays off until the coin purchase answers. The callback refreshes the carousel,
	/// finishes a successful buy or opens the coin shop on failure, and re-enables input 0.3
	/// seconds later.
	/// </summary>
	private void BuyTankByCoinsButton_OnClick()
	{
		tk2dUIManager.Instance.InputEnabled = false;
		ContentManager.Instance.AllTanks[this.CurrentIndex].TankStoreItem.BuyForCoins(isPurchased =>
		{
			this.OnContentPositionChange();
			if (isPurchased)
			{
				this.TankButtonProcessing(ContentManager.Instance.AllTanks[this.CurrentIndex].TankStoreItem);
			}
			else
			{
				GUIManager.ShowPopup(PopupType.ShopCoinsPopup);
			}

			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
			{
				tk2dUIManager.Instance.InputEnabled = true;
			}, 0.3f);
		});
	}

	/// <summary>
	/// After any tank purchase: the garage tank is deselected, the centred item's icon unlocks and
	/// the buy tutorial ends. Mode buttons and tournament cells are also refreshed, since owned
	/// tank counts gate tournaments.
	/// </summary>
	private void TankButtonProcessing(StoreItem storeItem)
	{
		LevelManager.Instance.GarageBackground.GetCurrentGarageTank().Choose(false);
		this.scrollContentItems[this.CurrentIndex].ShowIcon(true);
		this.LockedTutorialByuTank();
		AudioManager.Instance.PlayAudioWithKey("BUY_TANK_SOUND_1");
		AudioManager.Instance.PlayAudioWithKey("BUY_TANK_SOUND_2");
		AudioManager.Instance.PlayAudioWithKey("BUY_TANK_SOUND_3");
		this.InitializePlayModes();
		this.InitializeTournamentCellInfo();
		this.InitializeResetButtons();
	}

	/// <summary>
	/// Each mode badge shows only when its flag is set and the mode is unlocked. Tournaments also
	/// count a pending reset notice.
	/// </summary>
	private void InitializeModeNotification()
	{
		this.playVsFriendNotification.gameObject.SetActive(CachedProgressManager.ShouldViewPlayVSFriendNotification && CachedProgressManager.IsFriendModeUnlocked);
		this.playTournamentsNotification.gameObject.SetActive((CachedProgressManager.ShouldViewPlayTournamentNotification ||
			CachedProgressManager.ShouldViewResetTournamentNotification) && CachedProgressManager.IsTournamentModeUnlocked);
		this.playOnlinePvpNotification.gameObject.SetActive(CachedProgressManager.ShouldViewPlayOnlineNotification && CachedProgressManager.IsOnlineModeUnlocked);
	}

	private void InitializeResetButtons()
	{
	}

	/// <summary>
	/// Shows the loading overlay and blocks input. ShopManager_OnPurchaseSuccessful and
	/// ShopManager_OnPurchaseFailed hide the overlay and restore input.
	/// </summary>
	private void BuyTankByIapButton_OnClick()
	{
		this.buyLoadingGameObject.SetActive(true);
		tk2dUIManager.Instance.InputEnabled = false;
		ContentManager.Instance.AllTanks[this.CurrentIndex].TankStoreItem.Buy(isPurchased =>
		{

		});
	}
	#endregion
	#region SelectTankBottomButtons

	/// <summary>
	/// Snaps to the centred item and plays the battle sound only when this press starts a match: AI
	/// mode, or the second pick. It then routes by level type, waiting scrollDelay if a snap was
	/// pending.
	/// </summary>
	private void SelectTankButton_OnClick()
	{
		GUIManager.InputDisable(this);
		this.selectTankScrollView.ScrollTo(this.scrollContentItems[this.currentIndex].transform, 20.0f);
		if (((this.currentSelectedLevelType == LevelType.OneVsOneLevel || this.currentSelectedLevelType == LevelType.LevelTournament) && this.chooseTankVSFriendState == ChooseTankVSFriendState.PlayerRightChoose) || this.currentSelectedLevelType == LevelType.VsAILevel)
		{
			AudioManager.Instance.PlayAudioWithKey("BUTTON_BATTLE");
		}
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			GUIManager.InputEnable(this);
			if (this.currentSelectedLevelType == LevelType.VsAILevel)
			{
				LevelManager.Instance.CurrentSessionTankTypeLeftPlayer = this.CurrentScrollTankType;
				this.PlayGame();
			}
			else if (this.currentSelectedLevelType == LevelType.Multiplayer)
			{
				this.SelectTankMultiplayer();
			}
			else if (this.currentSelectedLevelType == LevelType.OneVsOneLevel)
			{
				this.SelectTankVsMultiplayerMode();
			}
			else if (this.currentSelectedLevelType == LevelType.LevelTournament)
			{
				this.SelectTankTournamentMode();
			}
		}, this.scrollToCurrentItemScheduler == null ? 0.0f : this.scrollDelay);
		this.scrollToCurrentItemScheduler = null;
	}

	/// <summary>
	/// Opens the upgrade panel with a back step and clears that tank's upgrade badge.
	/// </summary>
	private void UpgradeTankButton_OnClick()
	{
		this.ChangeStateForward(MainMenuState.UpgradeWeapons);
		this.CachedProgressManager.SetTankUpgradeNotification(false, this.CurrentScrollTankType);
		this.DestroyTutorialEffects();
	}

	/// <summary>
	/// Requires coins for the next level's price, otherwise opens the coin shop. If UpgradeTank
	/// refuses, the not-enough-cards sound plays and the chest shop opens.
	/// </summary>
	private void UpgradeTankByMoneyButton_OnClick()
	{
		var upgradeInfo = ContentManager.Instance.AllTanks[this.CurrentIndex].UpgradeInfoByLevel(this.CachedProgressManager.TankLevels[this.CurrentScrollTankType].level + 1);
		if (SingletonMonoBehaviour<ProgressManager>.Instance.Coins >= upgradeInfo.EnoughMoney)
		{
			if (SingletonMonoBehaviour<ProgressManager>.Instance.UpgradeTank(this.CurrentScrollTankType))
			{
				LevelManager.Instance.GarageBackground.GetCurrentGarageTank().StopAnimation();
				UpgradeWeaponPopup popup = GUIManager.ShowPopup(PopupType.UpdateWeaponLevel) as UpgradeWeaponPopup;
				if (popup != null)
				{
					// Reads the tank level after UpgradeTank has run.
					popup.UpgradeLevel = this.CachedProgressManager.TankLevels[this.CurrentScrollTankType].level + 1;
					popup.TankType = this.CurrentScrollTankType;
					popup.UpgradeLevelType = UpgradeLevelType.UpgradeTank;
				}
				else
				{
					CustomDebug.LogError("invalid popup type");
				}
				this.InitUpgradeTankPlace();

				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					this.SetCurrentTankParameters();
					LevelManager.Instance.GarageBackground.GetCurrentGarageTank().ShowTank();
				}, 0.1f);
			}
			else
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("NOT_ENOUGH_CARD_FOR_UPGRADE");
				GUIScreenManager.Instance.ShowOverlayerScreen(ScreenType.ChestShop);
			}
		}
		else
		{
			GUIManager.ShowPopup(PopupType.ShopCoinsPopup);
		}
	}

	/// <summary>
	/// Pressing the max-level plate restarts its shake tween.
	/// </summary>
	private void UpgradeTankMaxLvlObject_OnClick()
	{
		this.upgradeTankMaxLvlShakeTween.ResetTween();
		this.upgradeTankMaxLvlShakeTween.enabled = true;
	}
	/// <summary>
	/// Pressing the card bar plays the not-enough-cards animation when ProgressManager reports the
	/// upgrade available without the coin check. It then shakes the bar and opens the chest shop.
	/// </summary>
	private void UpgradeTankBarObject_OnClick()
	{
		if (SingletonMonoBehaviour<ProgressManager>.Instance.IsTankUpgradeAvailable(this.CurrentScrollTankType, false))
		{
			GUIManager.PlayNotEnoughCardsAnimation();
		}

		this.upgradeTankBarShakeTween.ResetTween();
		this.upgradeTankBarShakeTween.enabled = true;
		GUIScreenManager.Instance.ShowOverlayerScreen(ScreenType.ChestShop);
	}

	/// <summary>
	/// Same routing as SelectTankButton_OnClick, for the battle button.
	/// </summary>
	private void BattleButton_OnClick()
	{
		GUIManager.InputDisable(this);
		this.selectTankScrollView.ScrollTo(this.scrollContentItems[this.currentIndex].transform, 20.0f);
		if (((this.currentSelectedLevelType == LevelType.OneVsOneLevel || this.currentSelectedLevelType == LevelType.LevelTournament) && this.chooseTankVSFriendState == ChooseTankVSFriendState.PlayerRightChoose) || this.currentSelectedLevelType == LevelType.VsAILevel)
		{
			AudioManager.Instance.PlayAudioWithKey("BUTTON_BATTLE");
		}
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
		{
			GUIManager.InputEnable(this);
			if (this.currentSelectedLevelType == LevelType.VsAILevel)
			{
				LevelManager.Instance.CurrentSessionTankTypeLeftPlayer = this.CurrentScrollTankType;
				this.PlayGame();
			}
			else if (this.currentSelectedLevelType == LevelType.Multiplayer)
			{
				this.SelectTankMultiplayer();
			}
			else if (this.currentSelectedLevelType == LevelType.OneVsOneLevel)
			{
				this.SelectTankVsMultiplayerMode();
			}
			else if (this.currentSelectedLevelType == LevelType.LevelTournament)
			{
				this.SelectTankTournamentMode();
			}
		}, this.scrollToCurrentItemScheduler == null ? 0.0f : this.scrollDelay);
		this.scrollToCurrentItemScheduler = null;
	}
	#endregion

	#region ShopEvents
	/// <summary>
	/// Tank and subscription purchases refresh the carousel, run the post-purchase steps, hide the
	/// loading overlay and re-enable input after 0.3 seconds.
	/// </summary>
	private void ShopManager_OnPurchaseSuccessful(StoreItem storeItem, bool isRestored)
	{
		bool isTankItemPurchased = storeItem as TankStoreItem;
		bool isSubscriptionItemPurchased = storeItem as SubscriptionStoreItem;

		if (isTankItemPurchased || isSubscriptionItemPurchased)
		{
			this.OnContentPositionChange();
			this.TankButtonProcessing(storeItem);
			this.buyLoadingGameObject.SetActive(false);
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
			{
				tk2dUIManager.Instance.InputEnabled = true;
			}, 0.3f);
		}
		// The membership button is hidden 0.1 seconds later when a subscription was bought or the
		// manager no longer offers it.
		if (isSubscriptionItemPurchased || !CachedProposalManager.IsDiamondMemvershipButtonAvailable)
		{
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
			{
				this.diamondMembershipButton.gameObject.SetActive(false);
			}, 0.1f);
		}
	}

	/// <summary>
	/// A failed tank purchase restores input and hides the loading overlay.
	/// </summary>
	private void ShopManager_OnPurchaseFailed(StoreItem storeItem)
	{
		if (storeItem as TankStoreItem)
		{
			tk2dUIManager.Instance.InputEnabled = true;
			this.buyLoadingGameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills in the prices once the shop reports its items.
	/// </summary>
	private void ShopManager_OnItemsRecieved()
	{
		this.CheckPriceLabels();
	}
	#endregion
	#region GUIEvents
	/// <summary>
	/// While the shown popup is the active one, or no popup is active, the radio variant of the
	/// music is enabled. Hiding it disables the variant again.
	/// </summary>
	private void GUIPopup_OnShow(GUIPopup guiPopup)
	{
		if (GUIManager.ActivePopup == null || GUIManager.ActivePopup.TypePopup == guiPopup.TypePopup)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.IsEnableRadioMusic = true;
		}
	}

	private void GUIPopup_OnHide(GUIPopup guiPopup)
	{
		if (GUIManager.ActivePopup == null || GUIManager.ActivePopup.TypePopup == guiPopup.TypePopup)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.IsEnableRadioMusic = false;
		}

		// Closing the daily-mission popup re-syncs its badge with pending missions.
		if (guiPopup.TypePopup == PopupType.DailyMission)
		{
			this.dailyMissionNotificationGameObject.SetActive(SingletonMonoBehaviour<AchivementsManager>.Instance.ShouldMissionNotification);
		}
	}

	#endregion

	#region ClickTournament
	/// <summary>
	/// A tournament cell pick stores its 1-based number and opens tank selection with a back step.
	/// </summary>
	private void TournamentCell_Choose(int choosedNumber)
	{
		this.SelectedTournamentNumber = choosedNumber;
		this.ChangeStateForward(MainMenuState.SelectTank);
	}

	/// <summary>
	/// Bounces the proposal button and plays the claim effect on its root cell.
	/// </summary>
	private void TournamentCell_OnChestArrive()
	{
		this.proposalBounceTween.SetBeginStateImmediately();
		this.proposalBounceTween.SetEndState(0.0f, null);
		SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ClaimTournamentChest, this.CurrentProposal.ProposalRootCell.CachedTransform,
				Vector3.up * 20.0f);
	}

	private void DailyMissionCell_OnClaim()
	{
		this.dailyMissionNotificationGameObject.SetActive(SingletonMonoBehaviour<AchivementsManager>.Instance.ShouldMissionNotification);
	}

	private void DailyMissionPopup_OnClaim()
	{
		this.dailyMissionNotificationGameObject.SetActive(SingletonMonoBehaviour<AchivementsManager>.Instance.ShouldMissionNotification);
	}

	/// <summary>
	/// Charges the gem price only if the player has enough gems and LevelManager allows a reset.
	/// The diamond reset is then marked as used.
	/// </summary>
	private void ResetTournamentByDiamondButton_OnClick()
	{
		if (SingletonMonoBehaviour<ProgressManager>.Instance.Gems >= this.resetByGemPrice &&
			SingletonMonoBehaviour<LevelManager>.Instance.CanResetTournaments())
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.AddGems(-this.resetByGemPrice, null, AnalyticsKeys.ParametersKeys.PurchaseType.TOURNAMENT_RESET);
			this.ResetTournaments(AnalyticsKeys.ParametersKeys.CurrencyType.GEMS);
			this.CachedProgressManager.IsTournamentResetForDiamondsTriggerFree = false;
		}
	}

	/// <summary>
	/// Without a subscription, and while the menu shows no-ads offers, the reset costs a rewarded
	/// video, and input stays blocked until the video answers. Offline players see the no-network
	/// popup.
	/// </summary>
	private void ResetTournamentButton_OnClick()
	{
		if (SingletonMonoBehaviour<LevelManager>.Instance.CanResetTournaments())
		{

			if (!SubscriptionManager.Instance.IsSubscriptionActive && CachedProposalManager.IsNoAdsOnMenuAvailable)
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					GUIManager.InputDisable(this);
					AdvertisingManager.Instance.VideoType = AnalyticsKeys.ParametersKeys.VideoType.RESET_TOURNAMENT;
					AdvertisingManager.Instance.ShowVideo((bool isViewed) =>
					{
						if (isViewed)
						{
							this.ResetTournaments(AnalyticsKeys.ParametersKeys.VIDEO);
							this.CachedProgressManager.IsTournamentResetTriggerFree = false;
						}

						GUIManager.InputEnable(this);
					});
				}
				else
				{
					GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
				}
			}
			else
			{
				this.ResetTournaments(AnalyticsKeys.ParametersKeys.UnlockTypes.FREE);
				this.CachedProgressManager.IsTournamentResetTriggerFree = false;
			}
		}
	}

	/// <summary>
	/// When a weapon upgrade finishes, tutorial effects are cleared, every weapon card plays its
	/// effects and the garage tank is shown again.
	/// </summary>
	public void GUIWeaponUpgradeInfo_UpgradeWeaponCompleted()
	{
		this.DestroyTutorialEffects();
		foreach (GUIWeaponUpgradeInfo upgradeInfo in this.weaponUpgradeInfos)
		{
			upgradeInfo.DestroyTutorialEffects();
			upgradeInfo.PlayEffects();
		}

		LevelManager.Instance.GarageBackground.GetCurrentGarageTank().ShowTank();
	}

	#endregion
	#region DiamondMembership
	/// <summary>
	/// Opens the membership popup and sets it to the three-button layout when the popup has that
	/// type.
	/// </summary>
	private void DiamondMembershipButton_OnClick()
	{
		DiamondMembershipPopup diamondMembershipPopup = GUIManager.ShowPopup(PopupType.DiamondMembership) as DiamondMembershipPopup;

		if (diamondMembershipPopup != null)
		{
			diamondMembershipPopup.Initialize(DiamondMembershipPopupType.ThreeButtons);
		}
	}
	#endregion
	#region OfferwallAdvertising
	/// <summary>
	/// The offerwall reward popup opens only when no layered screen is over the menu.
	/// </summary>
	private void AdvertisingManager_OnOfferwallRewardReady(int rewardAmount)
	{
		if (GUIScreenManager.Instance.LayeredScreen == null)
		{
			OfferWallRewardPopup offerwallPopup = GUIManager.ShowPopup(PopupType.OfferWallReward) as OfferWallRewardPopup;

			if (offerwallPopup != null)
			{
				offerwallPopup.Init(rewardAmount);
			}
			else
			{
				CustomDebug.LogError("Cannot convert offerwall reward popup type");
			}
		}
	}
	#endregion
	#region ShopEvents
	/// <summary>
	/// Refreshes the centred tank after the chest shop closes, since cards or coins may have
	/// changed.
	/// </summary>
	private void ChestShopScreen_OnChestShopShowing(bool isShowing)
	{
		if (!isShowing)
		{
			this.OnContentPositionChange();
		}
	}
	#endregion
	#region TournamentResult
	/// <summary>
	/// Records the claim and blocks the claim button. With a proposal button, the chest grows to
	/// 1.2 over 0.2 seconds, then shrinks to 0.3 while flying to the button. The chest count is
	/// added during the flight.
	/// </summary>
	private void TournamentResultClaimButton_OnClick()
	{
		SingletonMonoBehaviour<ProgressManager>.Instance.SetClaimTournament(true, this.SelectedTournamentNumber);
		GUIManager.InputDisable(this.tournamentResultClaimButton);

		GameObject chestOpenObject = EffectManager.Instance.PlayEffectWith(EffectType.ClaimTournamentChest, this.CurrentTournamentResultChest.transform, true);
		chestOpenObject.transform.localScale = Vector3.one;

		if (this.CurrentProposal != null)
		{
			TweenScale tween = TweenScale.SetScale(this.CurrentTournamentResultChest.gameObject, Vector3.one * 1.2f, 0.2f);
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
			{
				tween = TweenScale.SetScale(this.CurrentTournamentResultChest.gameObject, Vector3.one * 0.3f, 0.4f);
				TweenPosition positionTween = TweenPosition.SetPosition(this.CurrentTournamentResultChest.gameObject, Vector3.back, 0.4f);
				// The target is converted into the chest's local space, because the position tween
				// moves in local coordinates.
				positionTween.endPosition = positionTween.transform.InverseTransformPoint(this.CurrentProposal.transform.position);
				SingletonMonoBehaviour<ProgressManager>.Instance.AddChestsCountByType(TournamentCell.GetChestTypeByTournamentNumber(this.SelectedTournamentNumber), 1);
				positionTween.SetOnFinishedDelegate((tw) =>
				{
					this.proposalBounceTween.SetBeginStateImmediately();
					this.proposalBounceTween.SetEndState(0.0f, null);
					SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ClaimTournamentChest, this.CurrentProposal.ProposalRootCell.CachedTransform,
						Vector3.up * 20.0f);
					this.CurrentTournamentResultChest.gameObject.SetActive(false);
					// After the flight, input returns 0.4 seconds later and the screen goes back
					// to the tournament list.
					SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
					{
						GUIManager.InputEnable(this.tournamentResultClaimButton);
						this.ChangeState(MainMenuState.Tournament);
					}, 0.4f);
				});
			}, tween.duration);
		}
		else
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.AddChestsCountByType(TournamentCell.GetChestTypeByTournamentNumber(this.SelectedTournamentNumber), 1);
			this.CurrentTournamentResultChest.gameObject.SetActive(false);
			GUIManager.InputEnable(this.tournamentResultClaimButton);
			this.ChangeState(MainMenuState.Tournament);
		}
	}
	#endregion

	#region DebugManager
	/// <summary>
	/// Debug unlock: refreshes the mode buttons, buys every unbought tank with coins and then
	/// forces Bought to true. Each weapon still upgradeable gets 100 cards until the roulette list
	/// is empty. Finally it returns to mode selection.
	/// </summary>
	private void DebugManager_OnDebugFeatureActivated(bool isActivated)
	{
		this.InitializePlayModes();

		this.InitializeModeNotification();

		for (int i = 0; i < ContentManager.Instance.AllTanks.Count; i++)
		{
			if (ContentManager.Instance.AllTanks[i].TankStoreItem != null && !ContentManager.Instance.AllTanks[i].TankStoreItem.Bought)
			{
                ContentManager.Instance.AllTanks[i].TankStoreItem.BuyForCoins(isPurchased =>
				{
					if (isPurchased)
					{
						this.TankButtonProcessing(ContentManager.Instance.AllTanks[this.CurrentIndex].TankStoreItem);
					}
				});
				if (!ContentManager.Instance.AllTanks[i].TankStoreItem.Bought)
				{
					ContentManager.Instance.AllTanks[i].TankStoreItem.Bought = true;
				}
			}
		}
        
		while (SingletonMonoBehaviour<RouletteManager>.Instance.WeaponsWithAvailableUpgrade.Count != 0)
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.SetWeaponCardsCount(SingletonMonoBehaviour<RouletteManager>.Instance.WeaponsWithAvailableUpgrade[0].WeaponType, 100);
			SingletonMonoBehaviour<RouletteManager>.Instance.WeaponsWithAvailableUpgrade.RemoveAt(0);
		}

		this.ChangeState(MainMenuState.SelectGameMode);
	}

	/// <summary>
	/// Opens the tank offer proposal when the alert reports it was resumed.
	/// </summary>
	private void TankOfferAlertPopup_OnTankAlertPopupShowed(bool isResumed)
	{
		if (isResumed)
		{
			SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowPopup(PopupType.TankOfferProposal);
		}
	}
	#endregion
	/// <summary>
	/// Debug overlay drawn by CustomGUI. The track buttons wrap around: previous from 0 goes to the
	/// last key, next past the end goes to 0. With a single key both land on the playing track,
	/// which PlayMusicWithKey ignores.
	/// </summary>
	private void CustomGUI_OnDebugGUI()
	{
		if (GUI.Button(new Rect(210, Screen.height - 50, 100, 50), "<< Treck"))
		{
			int musicIndex = this.curentMusicIndex - 1;

			if (musicIndex < 0)
			{
				musicIndex = this.musicKeys.Length - 1;
			}

			this.PlayMusicWithKey(musicIndex);
			// Besides changing the track, this button adds 10 cards to the MiniV weapon.
			SingletonMonoBehaviour<ProgressManager>.Instance.SetWeaponCardsCount(WeaponType.MiniV, SingletonMonoBehaviour<ProgressManager>.Instance.WeaponsLevels[WeaponType.MiniV].cards + 10);
			SingletonMonoBehaviour<ProgressManager>.Instance.WeaponsLevels[WeaponType.MiniV].cards += 10;
		}

		if (GUI.Button(new Rect(320, Screen.height - 50, 100, 50), "Treck >>"))
		{
			int musicIndex = this.curentMusicIndex + 1;

			if (musicIndex >= this.musicKeys.Length)
			{
				musicIndex = 0;
			}

			this.PlayMusicWithKey(musicIndex);
		}

		if (GUI.Button(new Rect(400, Screen.height - 50, 100, 50), "dailymission1"))
		{
			SingletonMonoBehaviour<AchivementsManager>.Instance.SetClaimedMission(true, 1);
			SingletonMonoBehaviour<AchivementsManager>.Instance.SetClaimedMission(true, 2);
			SingletonMonoBehaviour<AchivementsManager>.Instance.SetClaimedMission(true, 0);
		}

		// Each roulette button closes an open roulette popup, or opens a chest of its type when
		// none is open. The multiple button opens ten gold chests.
		if (GUI.Button(new Rect(0, 170, 200, 70), "Roulette Ad"))
		{
			RoulettePopup roulettePopup = GUIManager.ActivePopup as RoulettePopup;

			if (roulettePopup)
			{
				GUIManager.ClearPopups();
			}
			else
			{
				SingletonMonoBehaviour<RouletteManager>.Instance.OpenChest(RouletteChestType.Ad);
			}
		}

		if (GUI.Button(new Rect(200, 170, 200, 70), "Roulette Free"))
		{
			RoulettePopup roulettePopup = GUIManager.ActivePopup as RoulettePopup;

			if (roulettePopup)
			{
				GUIManager.ClearPopups();
			}
			else
			{
				SingletonMonoBehaviour<RouletteManager>.Instance.OpenChest(RouletteChestType.Free);
			}
		}

		if (GUI.Button(new Rect(400, 170, 200, 70), "Multiple roulette"))
		{
			RoulettePopup roulettePopup = GUIManager.ActivePopup as RoulettePopup;

			if (roulettePopup)
			{
				GUIManager.ClearPopups();
			}
			else
			{
				SingletonMonoBehaviour<RouletteManager>.Instance.OpenChest(RouletteChestType.Gold, 10);
			}
		}

		if (GUI.Button(new Rect(0, 310, 200, 70), "ShowOfferwall"))
		{
			SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowOfferwall();
		}

        if (GUI.Button(new Rect(0, 500, 200, 70), "Show Video"))
		{
			SingletonMonoBehaviour<AdvertisingManager>.Instance.VideoType = AnalyticsKeys.ParametersKeys.VideoType.TEST;
            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowVideo(null);
		}

        if (GUI.Button(new Rect(0, 600, 200, 70), "Show Interstitial"))
        {
            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowInterstitial();
        }

        if (GUI.Button(new Rect(200, 240, 200, 70), "Show HalfFirstLaunchDiamondMembership"))
		{
			GUIManager.ShowPopup(PopupType.HalfFirstLaunchDiamondMembership);
		}

		if (GUI.Button(new Rect(0, 240, 200, 70), "Show FirstLaunchDiamondMembership"))
		{
			GUIManager.ShowPopup(PopupType.FirstLaunchDiamondMembership);
		}

		if (GUI.Button(new Rect(200, 310, 200, 70), "ShowCrossPromo"))
		{
			SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowCrossPromo();
		}

		if (GUI.Button(new Rect(400, 310, 200, 70), "RESUL"))
		{
			SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Result;
		}

		if (GUI.Button(new Rect(600, 310, 100, 70), "Invite Popup"))
		{
			SocialPopup socialPopup = (SocialPopup)GUIManager.ShowPopup(PopupType.SocialPopup);
			socialPopup.InitPopup(SocialPopupType.Invite);
		}

		if (GUI.Button(new Rect(700, 310, 100, 70), "Like Popup"))
		{
			SocialPopup socialPopup = (SocialPopup)GUIManager.ShowPopup(PopupType.SocialPopup);
			socialPopup.InitPopup(SocialPopupType.InstagramFirst);
		}
	}
}
#endregion
