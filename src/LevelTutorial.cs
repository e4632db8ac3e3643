/*
 * Runs a scripted tutorial battle by layering a TutorialState machine over the base LevelState
 * flow. Popup closes, fire presses, explosions, crate pickups, weapon picks and level-state
 * changes move it forward, and each real change of CurrentTutorialState runs ChangeTutorialState,
 * which toggles GUI controls, spawns highlight effects and draws guide trajectories. The player's
 * first battle teaches aiming and firing against an AI that fires back. Later battles teach
 * driving to a crate, choosing the Nuke and firing it. Hits on the enemy deal fixed shares of its
 * health, and FixedUpdate compares the player's aim with the guide on every physics step. Static
 * events subscribed in OnEnable are removed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelTutorial : Level
{
	/// <summary>
	/// The angles are barrel angles in degrees; the matching drag ratio comes from GetDragRatio, so
	/// the guide shot reaches the enemy tank's centre.
	/// </summary>
	[Header("Targeting Tutorial Parametrs")]
	[SerializeField] private float targetingTutorialShootAngle;
	[SerializeField] private float targetingTutorialShootRatio;
	/// <summary>
	/// Used for the guide when the first tutorial returns to player aiming after the enemy has
	/// already been damaged.
	/// </summary>
	[SerializeField] private float targetingTutorialSecondShootAngle;
	[SerializeField] private float targetingTutorialSecondShootRatio;
	/// <summary>
	/// Direction the enemy tank drives in FirstAIShootCoroutine before it fires.
	/// </summary>
	[SerializeField] private MovingState firstAITargetingMovingState;

	/// <summary>
	/// The angle drives the guide in both Nuke aiming steps of the second tutorial, while the
	/// prefab becomes the arrow that hovers over a dropped crate.
	/// </summary>
	[Header("Second Tutorial Parametrs")]
	[SerializeField] private float secondTargetingShootAngle;
	[SerializeField] private float secondTargetingShootRatio;
	[SerializeField] private GameObject boxArrowPrefab;

	/// <summary>
	/// Highlight effects instantiated over GUI elements at the position of the element they point
	/// out.
	/// </summary>
	[Header("Effects")]
	[ResourceLink] public AssetLink fuelLightLink;
	[ResourceLink] public AssetLink fireLightLink;
	[ResourceLink] public AssetLink moveStickLightLink;
	[ResourceLink] public AssetLink targetStickLightLink;
	[ResourceLink] public AssetLink weaponNukeLightLink;
	[ResourceLink] public AssetLink weaponChooseLightLink;

	/// <summary>
	/// Localisation keys for the feedback texts shown by FixedUpdate and ChangeTutorialState.
	/// </summary>
	private const string ADJUST_YOUR_AIM_KEY = "ui.tutorial.feedback.adjustaim";
	private const string FIRE_KEY = "ui.tutorial.feedback.fire";
	private const string PICK_UP_CRATE_KEY = "ui.tutorial.feedback.pickupcrate";
	private const string CHANGE_WEAPON_KEY = "ui.tutorial.feedback.changeweapon";

	/// <summary>
	/// Remembers which feedback FixedUpdate started last, so each text is started once per change
	/// of aim match. Starting at true makes the first step with a mismatched aim show the
	/// adjust-aim text.
	/// </summary>
	private bool isFireActive = true;
	/// <summary>
	/// Gate for Fire(): set to false in the movement, popup and weapon-choice steps of the second
	/// tutorial, so fire presses do nothing there.
	/// </summary>
	private bool isFireActiveSecond = true;
	/// <summary>
	/// Own flags behind IsDisableWeaponControl and IsDisableTankControl; the properties can still
	/// report true while these are false.
	/// </summary>
	private bool isDisableWeaponControl;
	private bool isDisableTankControl;
	private TutorialState currentTutorialState;
	private GameObject fireLightEffect;
	private GameObject fuelLightEffect;
	private GameObject moveStickLightEffect;
	private GameObject targetStickLightEffect;
	private GameObject weaponNukeLightEffect;
	private GameObject weaponChooseLightEffect;
	/// <summary>
	/// Set once the target stick highlight has been created, so it is not recreated after Fire
	/// destroys it.
	/// </summary>
	private bool wasTargetStickEffect;
	/// <summary>
	/// Counts how often the AI has driven before firing; from the third AI turn on it fires without
	/// moving.
	/// </summary>
	private int moveTankCount;

	/// <summary>
	/// Arrow pointing at the dropped crate and the crate itself; UpdateGUIObjects tracks the pair
	/// while both exist.
	/// </summary>
	private GameObject boxArrow;
	private GameObject nukeBoxGameObject;

	// first shoot tutorial settings
	[SerializeField] private int firstHitDamagePercent = 53;

	// second shoot tutorial settings
	[SerializeField] private float secondHitDamagePercent = 62;

	#region First AI targeting step
	/// <summary>
	/// Delays in seconds used in order by FirstAIShootCoroutine: wait, drive, wait again, then
	/// fire.
	/// </summary>
	[Header("First AI targeting step")]
	[SerializeField] private float firstAITargetingBeforMovingDelay = 1;
	[SerializeField] private float firstAITargetingMovingDuration = 1;
	[SerializeField] private float firstAITargetingDelay = 1;
	#endregion

	#region First AI shoot step
	/// <summary>
	/// Fixed shot the AI takes each turn; secondHitDamage is the percent of enemy max health a Nuke
	/// hit removes.
	/// </summary>
	[Header("First AI shoot step")]
	[SerializeField] private float firstAIShootAngle = 150;
	[SerializeField] private float firstAIShootRatio = 0.3f;
	[SerializeField] private int secondHitDamage = 62;
	#endregion

	#region Tank start settings
	/// <summary>
	/// Aim the barrel is reset to at the start of each player aiming step, so the player has to
	/// move it onto the guide.
	/// </summary>
	[Header("Tank Start Settings")]
	[SerializeField] private float startTankBarrelAngle = 45;
	[SerializeField] private float startDragRatio = 0.5f;

	#endregion

	#region Properties

	/// <summary>
	/// In the second tutorial the player keeps the turn after firing: an EffectDelay request is
	/// swapped for FirstTeamTargeting. Trace: during SecondTutorialPlayerShoot the tutorial moves
	/// to SecondTutorialTargetingAgainWait and the level gets FirstTeamTargeting, which
	/// ChangeLevelStateOldNew turns into SecondTutorialTargetingAgain.
	/// </summary>
	public override LevelState CurrentLevelState
	{
		get
		{
			return base.CurrentLevelState;
		}
		set
		{
			var newState = value;
			if (newState == LevelState.EffectDelay)
			{
				if (CurrentTutorialState == TutorialState.SecondTutorialTargetingAgainWait ||
					CurrentTutorialState == TutorialState.SecondTutorialPlayerShoot)
                {
					// The tutorial state is changed before base.CurrentLevelState is set, so code
					// reacting to the new level state already sees the Wait state.
					if (CurrentTutorialState == TutorialState.SecondTutorialPlayerShoot)
						CurrentTutorialState = TutorialState.SecondTutorialTargetingAgainWait;
					newState = LevelState.FirstTeamTargeting;
                }
			}
			base.CurrentLevelState = newState;
		}
	}

	/// <summary>
	/// Same-value assignments are ignored, so the setup in ChangeTutorialState runs only on a real
	/// transition. The field is written first so code run by that setup reads the new state.
	/// </summary>
	public TutorialState CurrentTutorialState
	{
		get
		{
			return (currentTutorialState);
		}
		set
		{
			if (currentTutorialState != value)
			{
				currentTutorialState = value;
				ChangeTutorialState(value);
			}
		}
	}

	/// <summary>
	/// Weapon control stays disabled in SecondTutorialTargeting and SecondTutorialPopup whatever
	/// the flag holds; the setter only changes the flag.
	/// </summary>
	public bool IsDisableWeaponControl
	{
		get
		{
			return isDisableWeaponControl || CurrentTutorialState == TutorialState.SecondTutorialTargeting || CurrentTutorialState == TutorialState.SecondTutorialPopup;
		}
		set
		{
			isDisableWeaponControl = value;
		}
	}

	/// <summary>
	/// Tank control is always disabled while the second tutorial's popup is open, whatever the flag
	/// holds.
	/// </summary>
	public bool IsDisableTankControl
	{
		get
		{
			return isDisableTankControl || CurrentTutorialState == TutorialState.SecondTutorialPopup;
		}
		set
		{
			isDisableTankControl = value;
		}
	}

	/// <summary>
	/// True only when ProgressManager counts no finished battles; it selects the first or second
	/// script and the analytics keys.
	/// </summary>
	private bool IsFirstTutorialMatch
	{
		get
		{
			return SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount == 0;
		}
	}

	/// <summary>
	/// The enemy is always the first tank of the second team; the tutorial expects exactly one
	/// opponent.
	/// </summary>
	private Tank EnemyTank
	{
		get
		{
			return (SecondTeamTanks[0]);
		}
	}

	/// <summary>
	/// These GUI accessors look the element up through GUIScreenManager on every call, so they
	/// follow the current GameScreen.
	/// </summary>
	private GameObject ControlTankStick
	{
		get
		{
			return SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlTankStickCell.gameObject;
		}
	}
	private GameObject ControlWeaponStick
	{
		get
		{
			return SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlWeaponStickCell.gameObject;
		}
	}
	private GameObject WeaponChooseCell
	{
		get
		{
			return SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.WeaponChooseCell.gameObject;
		}
	}
	private Transform ControlTankStickTransform
	{
		get
		{
			return SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlTankStickTransform;
		}
	}
	private Transform FuelTransform
	{
		get
		{
			return SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.FuelTransform;
		}
	}
	private Transform ControlWeaponStickTransform
	{
		get
		{
			return SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlWeaponStickTransform;
		}
	}
	private Transform WeaponChooseTransform
	{
		get
		{
			return SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.WeaponChooseTransform;
		}
	}
	private Transform FireButtonTransform
	{
		get
		{
			return SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.FireButtonTransform;
		}
	}

	#endregion

	/// <summary>
	/// The handlers are static events, so the matching removals in OnDisable keep a disabled level
	/// from reacting to later boxes, popups or tank moves.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		BonusBox.OnBonusReceived += BonusBox_OnBonusReceived;
		BonusManager.OnBoxWasDropped += BonusManager_OnBoxWasDropped;
		TutorialPopup.OnTutorialClose += TutorialPopup_OnTutorialClose;
		TankEngine.OnMovingStateChanged += TankEngine_OnMovingStateChanged;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		BonusBox.OnBonusReceived -= BonusBox_OnBonusReceived;
		BonusManager.OnBoxWasDropped -= BonusManager_OnBoxWasDropped;
		TutorialPopup.OnTutorialClose -= TutorialPopup_OnTutorialClose;
		TankEngine.OnMovingStateChanged -= TankEngine_OnMovingStateChanged;
	}

	#region Protected methods

	/// <summary>
	/// In the four player aiming states the aim is checked against the guide on every physics step.
	/// </summary>
	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if (CurrentTutorialState == TutorialState.FirstTutorialFirstTargeting ||
			CurrentTutorialState == TutorialState.FirstTutorialSecondTargeting ||
			CurrentTutorialState == TutorialState.SecondTutorialWeaponBeforeFire ||
			CurrentTutorialState == TutorialState.SecondTutorialTargetingAgain)
		{
			if (PlayerTank != null)
			{
				// When the aim matches, the fire highlight is made lazily on first use, the stick
				// highlight is hidden, and the fire text is started once. On a mismatch weapon
				// control is given back and the adjust-aim text is started once.
				if (PlayerTank.TrajectoryDrawer.AimEqualTutorial)
				{
					if (fireLightEffect == null)
					{
						fireLightEffect = Instantiate((GameObject)fireLightLink.GetAsset(), FireButtonTransform.position, Quaternion.identity, SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.CachedTransform);
						fireLightEffect.SetActive(false);
					}
					if (targetStickLightEffect != null)
						targetStickLightEffect.SetActive(false);

					if (!isFireActive)
					{
						CurrentPositiveFeedback.StartCustomFeedback(PositiveFeedbackType.Custom, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(FIRE_KEY));
						isFireActive = true;
					}
					fireLightEffect.SetActive(true);
				}
				else
				{
					IsDisableWeaponControl = false;
					if (isFireActive)
					{
						CurrentPositiveFeedback.StartCustomFeedback(PositiveFeedbackType.Custom, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(ADJUST_YOUR_AIM_KEY));
						isFireActive = false;
					}
					if (targetStickLightEffect != null)
						targetStickLightEffect.SetActive(true);
					if (fireLightEffect != null)
						fireLightEffect.SetActive(false);
				}
			}
		}
		// During the movement step, driving left is cancelled every step; the player may only
		// drive right toward the crate.
		if (PlayerTank != null && CurrentTutorialState == TutorialState.SecondTutorialTargeting && PlayerTank.MovingState == MovingState.MoveLeft)
			PlayerTank.MovingState = MovingState.None;
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Only picking the Nuke during the weapon-choice step advances; any other weapon, or any pick
	/// in another state, is ignored.
	/// </summary>
	public void WeaponChoosen(WeaponType weaponType)
	{
		if (CurrentTutorialState == TutorialState.SecondTutorialChooseWeapon)
		{
			if (weaponType == WeaponType.Nuke)
			{
				CurrentTutorialState = TutorialState.SecondTutorialWeaponBeforeFire;
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.IsNeedShowWeaponsBar = false;
				Destroy(weaponNukeLightEffect);
				// Slot index 1 is the slot that WeaponSelectOpen highlighted.
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.WeaponSlots[1].TutorialSkeltonAnimation.gameObject.SetActive(false);
			}
		}
	}

    /// <summary>
    /// The choice-cell highlight is removed at once, while the Nuke slot highlight and animation
    /// appear after a 0.4 second Scheduler delay.
    /// </summary>
    public void WeaponSelectOpen()
    {
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
            weaponNukeLightEffect = Instantiate((GameObject)weaponNukeLightLink.GetAsset(), SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.WeaponSlots[1].transform.position, Quaternion.identity, SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.WeaponSlots[1].transform);
            SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.WeaponSlots[1].TutorialSkeltonAnimation.gameObject.SetActive(true);
        }, 0.4f);

        Destroy(weaponChooseLightEffect);
        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.WeaponChooseTutorialAnimation.gameObject.SetActive(false);
    }
    #endregion

    #region Callbacks

    /// <summary>
    /// Used both for the player's fire press and for the AI's shot from FirstAIShootCoroutine. In
    /// FirstTutorialAIShoot no switch case matches, so only the level-state change below runs.
    /// </summary>
    public override void Fire()
	{
		if (isFireActiveSecond)
		{
			PlayerTank.IsReadyForShot = true;
			switch (CurrentTutorialState)
			{
				case TutorialState.FirstTutorialFirstTargeting:
					CurrentTutorialState = TutorialState.FirstTutorialPlayerShoot;
					if (targetStickLightEffect != null)
						Destroy(targetStickLightEffect);
					break;

				case TutorialState.FirstTutorialSecondTargeting:
					CurrentTutorialState = TutorialState.FirstTutorialPlayerShoot;
					break;

				case TutorialState.SecondTutorialWeaponBeforeFire:
					CurrentTutorialState = TutorialState.SecondTutorialPlayerShoot;
					if (targetStickLightEffect != null)
						Destroy(targetStickLightEffect);
					break;

				case TutorialState.SecondTutorialTargetingAgain:
					CurrentTutorialState = TutorialState.SecondTutorialPlayerShoot;
					EnableGameObject(ControlWeaponStick, false);
					break;

			}

			// The shot starts only if no shot or preparation is running and the current team is
			// ready, so repeated presses during a shot do nothing.
			if (CurrentLevelState != LevelState.FirstTeamShoot &&
				CurrentLevelState != LevelState.SecondTeamShoot &&
				CurrentLevelState != LevelState.Prepare &&
				IsTeamReady(CurrentTeam))
			{
				// The shoot state follows whose turn it is: first team gives FirstTeamShoot,
				// otherwise SecondTeamShoot.
				CurrentLevelState = ((CurrentTeam == FirstTeamTanks) ? LevelState.FirstTeamShoot : LevelState.SecondTeamShoot);
			}

			CurrentPositiveFeedback.StopFeedback();
		}
	}

	/// <summary>
	/// Hits on the enemy during the player's shot steps deal a fixed share of max health instead of
	/// the base damage. For enemy-team explosions in any other tutorial state nothing is applied,
	/// because the switch has no default.
	/// </summary>
	public override void ExplodeOnTeam(List<Tank> team, DamageInfo damageInfo,
		WeaponGeneral weapon, WeaponOnTerrainInfo terrainWeaponInfo, Mine mine)
	{
		if (team == SecondTeamTanks)
		{
			switch (CurrentTutorialState)
			{
				case TutorialState.FirstTutorialPlayerShoot:
					// A hit counts when the enemy tank's position lies within the blast radius and
					// it is alive. Example: with 1000 max health, 1000 * 53 / 100 = 530 damage;
					// anything else goes to the base rules.
					if (Vector3.Distance(SecondTeamTanks[0].CachedTransform.position, damageInfo.position) < damageInfo.radius && SecondTeamTanks[0].IsAlive)
					{
						SecondTeamTanks[0].ApplyHit(SecondTeamTanks[0].MaxHealthPoints * firstHitDamagePercent / 100, damageInfo);
					}
					else
					{
						base.ExplodeOnTeam(team, damageInfo, weapon, terrainWeaponInfo, mine);
					}
					break;
				case TutorialState.SecondTutorialPlayerShoot:
					if (Vector3.Distance(SecondTeamTanks[0].CachedTransform.position, damageInfo.position) < damageInfo.radius && SecondTeamTanks[0].IsAlive)
					{
						SecondTeamTanks[0].ApplyHit(SecondTeamTanks[0].MaxHealthPoints * secondHitDamage / 100, damageInfo);
					}
					else
					{
						base.ExplodeOnTeam(team, damageInfo, weapon, terrainWeaponInfo, mine);
					}

					// After a Nuke shot a dead enemy is handed to OnTankDeath; otherwise the
					// tutorial waits to give the player another shot.
					if (!SecondTeamTanks[0].IsAlive && SecondTeamTanks[0].LastHealthPoints != 0)
					{
						OnTankDeath(SecondTeamTanks[0]);
					}
					else
					{
						CurrentTutorialState = TutorialState.SecondTutorialTargetingAgainWait;
					}
					break;
			}
		}
		else
		{
			// Explosions on the player's team use the base damage rules unchanged.
			base.ExplodeOnTeam(team, damageInfo, weapon, terrainWeaponInfo, mine);
		}
	}

	/// <summary>
	/// Intro camera: zoom out for 1.6 seconds, slide to the enemy, then to the player, and only
	/// then enable input and enter BonusTime.
	/// </summary>
	protected override IEnumerator ReviewTanks()
	{
		CameraController.ChangeCameraStateIgnorePriority(CameraState.TweenPosition);
		CameraController.SetPositionScale(CameraInfo.SetCamera(1.6f, Vector3.up * 4000, 10, 0, null, CameraTweenType.Linear));
		yield return new WaitForSeconds(1.6f);
		CameraController.SetPositionTank(CameraInfo.SetCamera(startTankReviewSlideDuration, Vector3.zero, CameraController.StartCameraScale, tanks: SecondTeamTanks));
		yield return new WaitForSeconds(startTankReviewSlideDuration);
		CameraController.SetPositionTank(CameraInfo.SetCamera(startTankReviewSlideDuration, Vector3.zero, CameraController.StartCameraScale, tanks: FirstTeamTanks));
		yield return new WaitForSeconds(startTankReviewSlideDuration);
		GUIManager.InputEnable(this);

		CurrentLevelState = LevelState.BonusTime;

		// Only the second tutorial places a crate, offset 1500 right and 2000 up from the player
		// tank.
		if (!IsFirstTutorialMatch)
		{
			SingletonMonoBehaviour<BonusManager>.Instance.CreateTutorialBonusBox(PlayerTank.CachedTransform.position + Vector3.right * 1500 + Vector3.up * 2000);
		}
	}

	/// <summary>
	/// The finish event is sent before BattleFinish, so IsFirstTutorialMatch is read before the
	/// battle is recorded. Only a win is recorded.
	/// </summary>
	protected override void FinishActions()
	{
		SendFinishTutorialEvent();

		if (resultType == ResultScreenType.Win)
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.BattleFinish(LevelType.LevelTutorial, true);
		}

		// With no player tank alive the tutorial restarts after 0.2 seconds instead of showing the
		// result screen.
		if (AliveInTeamCount(FirstTeamTanks) == 0)
		{
			SingletonMonoBehaviour<LevelManager>.Instance.StartTutorial(0.2f, true);
		}
		else
		{
			SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Result;
		}

		if (SingletonMonoBehaviour<AudioManager>.Instance.IsSoundsEnabled)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey(resultType == ResultScreenType.Win ? "victory" : "defeat");
		}
	}

	/// <summary>
	/// The base handling runs first; then the tutorial reacts to the level state just entered.
	/// </summary>
	protected override void ChangeLevelStateOldNew(LevelState previousState, LevelState newState)
	{
		base.ChangeLevelStateOldNew(previousState, newState);

		switch (newState)
		{
			// In Prepare the movement stick, weapon cell and menu buttons are hidden and tank
			// control is locked until a tutorial step opens them.
			case LevelState.Prepare:
				IsDisableTankControl = true;
				EnableGameObject(ControlTankStick, false);
				EnableGameObject(WeaponChooseCell, false);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableMenuButtons(false);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.IsPlayerTankVisible = true;
				SendStartTutorialEvent();
				break;
			case LevelState.FirstTeamTargeting:
				// The first FirstTeamTargeting starts the script; IsFirstTutorialMatch chooses
				// which popup opens.
				if (CurrentTutorialState == TutorialState.NoTutorial)
				{
					CurrentTutorialState = IsFirstTutorialMatch ? TutorialState.FirstTutorialPopup : TutorialState.SecondTutorialPopup;
				}
				else if (CurrentTutorialState == TutorialState.FirstTutorialAIShoot)
				{
					// After the AI's shot, an enemy below max health means the player's first shot
					// hit, so the second guide is used. If it is still at full health, the first
					// aiming step repeats.
					CurrentTutorialState = SecondTeamTanks[0].HealthPoints != SecondTeamTanks[0].MaxHealthPoints ? TutorialState.FirstTutorialSecondTargeting : TutorialState.FirstTutorialFirstTargeting;
				}
				else if (CurrentTutorialState == TutorialState.SecondTutorialTargetingAgainWait)
				{
					CurrentTutorialState = TutorialState.SecondTutorialTargetingAgain;
				}
				break;

			// Once the player's shot has resolved into the enemy's turn, the AI shot step starts.
			case LevelState.SecondTeamTargeting:
				if (CurrentTutorialState == TutorialState.FirstTutorialPlayerShoot)
				{
					CurrentTutorialState = TutorialState.FirstTutorialAIShoot;
				}
				break;

			case LevelState.FirstTeamShoot:
			case LevelState.SecondTeamShoot:
				if (fireLightEffect != null)
					fireLightEffect.gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Keeps the crate arrow placed over the crate with offsets 70 and 0 while both exist.
	/// </summary>
	protected override void UpdateGUIObjects()
	{
		base.UpdateGUIObjects();
		if (boxArrow != null && nukeBoxGameObject != null)
		{
			CalculatePositionFromGameToGUI(boxArrow.transform, nukeBoxGameObject.transform, 70, 0);
		}
	}

	/// <summary>
	/// Turn passing in the first tutorial depends on the tutorial state: after the AI shot the
	/// player aims, after the player shot the AI aims. In all other states this method changes
	/// nothing.
	/// </summary>
	protected override void EnableTargeting()
	{
		if (CurrentTutorialState == TutorialState.FirstTutorialAIShoot)
		{
			CurrentLevelState = LevelState.FirstTeamTargeting;
		}
		else if (CurrentTutorialState == TutorialState.FirstTutorialPlayerShoot)
		{
			CurrentLevelState = LevelState.SecondTeamTargeting;
		}
	}

	/// <summary>
	/// The tank types are fixed before the base fills its list, so both tutorials always pit the
	/// same two tanks.
	/// </summary>
	protected override void FillListTankTypes()
	{
		var levelManager = SingletonMonoBehaviour<LevelManager>.Instance;
		levelManager.CurrentSessionTankTypeLeftPlayer = TankType.Abrams;
		levelManager.CurrentSessionTankTypeRightPlayer = TankType.Koalitsia;
		base.FillListTankTypes();
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Turns a barrel angle into the drag ratio that sends a shot from the weapon spawn point to
	/// the enemy's centre point. It divides the speed from GetSpeed by the weapon's max power
	/// (MaxVelocity * 470, the scale SetTutorial uses) and clamps the result to 0..1. A needed
	/// speed above max power gives 1.
	/// </summary>
	private float GetDragRatio(float angle)
	{
		var ratio = 0f;

		var startPosition = PlayerTank.WeaponSpawnPoint;
		var targetPosition = EnemyTank.CenterPoint.transform.position;

		var startPower = GetSpeed(startPosition, targetPosition, angle);

		var weapon = PlayerTank.Weapons.FirstObject<WeaponGeneral>();

		var maxPower = weapon.MovementsPhysics.MaxVelocity * 470;

		ratio = Mathf.Clamp01(startPower / maxPower);
		return (ratio);
	}

	/// <summary>
	/// Solves projectile motion for launch speed with gravity 9.81 scaled by 470. With n =
	/// cot(angle), ourSq is the flight time sqrt(2(dX - n*dY)/(n*g)), and the speed is dX/(time*cos
	/// angle). Example: 45 degrees, dX 1000, dY 0 gives time sqrt(2000/4610.7) = 0.659 and speed
	/// 1000/(0.659*0.707) = about 2147.
	/// </summary>
	private float GetSpeed(Vector3 startPosition, Vector3 targetPosition, float angle)
	{
		var dX = targetPosition.x - startPosition.x;
		var dY = targetPosition.y - startPosition.y;

		var n = 1 / Mathf.Tan(angle * Mathf.Deg2Rad);

		var ourSq = Mathf.Sqrt(Mathf.Abs(((dX - (n * dY)) * 2) / (n * 9.81f * 470f)));
		var vA = dX / (ourSq * Mathf.Cos(angle * Mathf.Deg2Rad));
		return (vA);
	}

	/// <summary>
	/// One case per tutorial state sets up its GUI, effects, weapons and aim; reached only through
	/// the CurrentTutorialState setter.
	/// </summary>
	private void ChangeTutorialState(TutorialState newState)
	{
		switch (newState)
		{
			// Hides all controls and opens the shooting popup; closing it moves to
			// FirstTutorialFirstTargeting in TutorialPopup_OnTutorialClose.
			case TutorialState.FirstTutorialPopup:
				PlayerTank.TrajectoryDrawer.SetTutorialTrajectoryActive(false);
				EnableGameObject(ControlTankStick, false);
				EnableGameObject(ControlWeaponStick, false);
				EnableGameObject(WeaponChooseCell, false);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableFireButtons(true);
				var tutorialPopup = (TutorialPopup)GUIManager.ShowPopup(PopupType.TutorialPopup);
				tutorialPopup.EnableShootTutorial();
				break;
			case TutorialState.FirstTutorialFirstTargeting:
				PlayerTank.TrajectoryDrawer.SetTutorialTrajectoryActive(false);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableFireButtons(true);
				EnableGameObject(ControlWeaponStick, true);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlWeaponTutorialAnimation.gameObject.SetActive(true);
				// The aim and guide setup in TutorialTargeting is queued through the Scheduler
				// with zero delay rather than run inline.
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => { TutorialTargeting(); }, 0);
				break;
			case TutorialState.FirstTutorialSecondTargeting:
				PlayerTank.TrajectoryDrawer.SetTutorialTrajectoryActive(false);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableFireButtons(true);
				PlayerTank.TrajectoryDrawer.ResetDotColors();
				EnableGameObject(ControlWeaponStick, true);
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					SetTutorial(targetingTutorialSecondShootAngle, GetDragRatio(targetingTutorialSecondShootAngle));
					EnableGameObject(ControlWeaponStick, true);
					IsDisableWeaponControl = false;
				}, 0);
				break;
			// The enemy fires Frostblast, and the player's fire buttons and stick are hidden while
			// the AI turn plays out.
			case TutorialState.FirstTutorialAIShoot:
				PlayerTank.TrajectoryDrawer.SetTutorialTrajectoryActive(false);
				if (targetStickLightEffect != null)
					targetStickLightEffect.SetActive(false);
				var targetParalich = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(WeaponType.Frostblast);
				EnemyTank.ChangeWeapon(targetParalich, -1);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableFireButtons(false);
				EnableGameObject(ControlWeaponStick, false);
				StartCoroutine(FirstAIShootCoroutine());
				break;
			case TutorialState.FirstTutorialPlayerShoot:
				PlayerTank.TrajectoryDrawer.SetTutorialTrajectoryActive(false);
				EnableGameObject(ControlWeaponStick, false);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlWeaponTutorialAnimation.gameObject.SetActive(false);
				if (fireLightEffect != null)
					fireLightEffect.gameObject.SetActive(false);
				break;
			// Movement step: weapon aiming and fire are blocked, the movement stick and its
			// highlight appear, and the fuel highlight is made hidden until the tank drives right.
			// The crate feedback text starts and the player gets BigShot with the aim reset.
			case TutorialState.SecondTutorialTargeting:
				PlayerTank.TrajectoryDrawer.SetTutorialTrajectoryActive(false);
				IsDisableWeaponControl = true;
				isFireActiveSecond = false;
				EnableGameObject(ControlTankStick, true);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableDisabledFireButtons(true);
				IsDisableTankControl = false;
				fuelLightEffect = Instantiate((GameObject)fuelLightLink.GetAsset(), FuelTransform.position, Quaternion.identity, SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.CachedTransform);
				moveStickLightEffect = Instantiate((GameObject)moveStickLightLink.GetAsset(), ControlTankStickTransform.position, Quaternion.identity, SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.CachedTransform);
				fuelLightEffect.gameObject.SetActive(false);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlTankTutorialAnimation.gameObject.SetActive(true);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlWeaponTutorialAnimation.gameObject.SetActive(false);
				CurrentPositiveFeedback.StartCustomFeedback(PositiveFeedbackType.Custom, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(PICK_UP_CRATE_KEY));
				var targetBigShot = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(WeaponType.BigShot);
				PlayerTank.ChangeWeapon(targetBigShot, -1);
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					SetAim(startTankBarrelAngle, startDragRatio);
					PlayerTank.BarrelAngle = startTankBarrelAngle;
					PlayerTank.WeaponDragRatio = startDragRatio;
					PlayerTank.TargetInfo.SetTargetInfo(PlayerTank.BarrelAngle, PlayerTank.WeaponDragRatio);
					PlayerTank.TrajectoryDrawer.LastStretchVector = Vector3.right * 100;
				}, 0);
				break;
			// Restoring isFireActive makes FixedUpdate start with the adjust-aim text in the later
			// aiming steps.
			case TutorialState.SecondTutorialPopup:
				isFireActiveSecond = false;
				EnableGameObject(WeaponChooseCell, false);
				EnableGameObject(ControlWeaponStick, true);
				EnableGameObject(ControlTankStick, true);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableFireButtons(true);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableDisabledFireButtons(true);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlWeaponTutorialAnimation.gameObject.SetActive(false);
				var tutorialPopup2 = (TutorialPopup)GUIManager.ShowPopup(PopupType.TutorialPopup);
				tutorialPopup2.EnableMoveTutorial();
				isFireActive = true;
				break;
			// Crate collected: the tank is stopped and locked, the movement highlights and crate
			// arrow are removed, and the weapon cell is highlighted.
			case TutorialState.SecondTutorialChooseWeapon:
				isFireActiveSecond = false;
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlTankTutorialAnimation.gameObject.SetActive(false);
				IsDisableTankControl = true;
				PlayerTank.MovingState = MovingState.None;
				PlayerTank.IsMoveDisable = true;
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableFireButtons(true);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableDisabledFireButtons(true);
				CurrentPositiveFeedback.StartCustomFeedback(PositiveFeedbackType.Custom, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(CHANGE_WEAPON_KEY));
				Destroy(boxArrow);
				Destroy(fuelLightEffect);
				Destroy(moveStickLightEffect);
				EnableGameObject(WeaponChooseCell, true);
				weaponChooseLightEffect = Instantiate((GameObject)weaponChooseLightLink.GetAsset(), WeaponChooseTransform.position, Quaternion.identity, SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.CachedTransform);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.WeaponChooseTutorialAnimation.gameObject.SetActive(true);
				// The tank's weapon lists are rebuilt to BigShot level 1 and Nuke level 3. The
				// same list goes to SetAvailableWeapons and InitializeWeaponSlots, and Nuke is
				// marked new.
				PlayerTank.AvailableWeapons.Clear();
				PlayerTank.WeaponTypes.Clear();
				var newAvailableWeapons = new List<WeaponBarInfo>();
				WeaponBarInfo firstWeaponBar = new WeaponBarInfo();
				firstWeaponBar.type = WeaponType.BigShot;
				firstWeaponBar.level = 1;
				newAvailableWeapons.Add(firstWeaponBar);
				PlayerTank.AvailableWeapons.Add(firstWeaponBar);
				PlayerTank.WeaponTypes.Add(WeaponType.BigShot);
				WeaponBarInfo secondWeaponBar = new WeaponBarInfo();
				secondWeaponBar.type = WeaponType.Nuke;
				secondWeaponBar.level = 3;
				newAvailableWeapons.Add(secondWeaponBar);
				PlayerTank.AvailableWeapons.Add(secondWeaponBar);
				PlayerTank.WeaponTypes.Add(WeaponType.Nuke);
				PlayerTank.NewWeaponTypes.Add(WeaponType.Nuke);
				PlayerTank.SetAvailableWeapons(newAvailableWeapons, -1);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.InitializeWeaponSlots(newAvailableWeapons);
				isFireActive = true;
				break;
			// After the Nuke is picked, the guide is drawn for the second angle and firing is
			// allowed again. The stick highlight is made only if it has never existed.
			case TutorialState.SecondTutorialWeaponBeforeFire:
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlWeaponTutorialAnimation.gameObject.SetActive(true);
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableDisabledFireButtons(false);
				SetTutorial(secondTargetingShootAngle, GetDragRatio(secondTargetingShootAngle));
				EnableGameObject(ControlWeaponStick, true);
				IsDisableWeaponControl = false;
				isFireActiveSecond = true;
				EnableGameObject(WeaponChooseCell, false);
				if (targetStickLightEffect == null && !wasTargetStickEffect)
				{
					PlayTargetingEffect();
				}
				break;
			// Another Nuke shot after a survived hit. Weapon control starts disabled, and
			// FixedUpdate clears it on the first step where the aim does not match the guide;
			// since the barrel is reset to the start aim, the player must re-aim.
			case TutorialState.SecondTutorialTargetingAgain:
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableDisabledFireButtons(false);
				SetTutorial(secondTargetingShootAngle, GetDragRatio(secondTargetingShootAngle));
				EnableGameObject(ControlWeaponStick, true);
				IsDisableWeaponControl = true;
				SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableFireButtons(true);
				isFireActive = true;
				isFireActiveSecond = true;
				var target = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(WeaponType.Nuke);
				PlayerTank.ChangeWeapon(target, -1);
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
				{
					SetAim(startTankBarrelAngle, startDragRatio);
					PlayerTank.BarrelAngle = startTankBarrelAngle;
					PlayerTank.WeaponDragRatio = startDragRatio;
					PlayerTank.TargetInfo.SetTargetInfo(PlayerTank.BarrelAngle, PlayerTank.WeaponDragRatio);
					PlayerTank.TrajectoryDrawer.LastStretchVector = Vector3.right * 100;
				}, 0);
				break;
		}
	}

	/// <summary>
	/// The highlight sits under GameScreen at the weapon stick. Its z scale is divided by GuiScale
	/// while x and y are kept, and the flag stops it being created twice.
	/// </summary>
	private void PlayTargetingEffect()
	{
		targetStickLightEffect = Instantiate((GameObject)targetStickLightLink.GetAsset(), SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ControlWeaponStickTransform.position, Quaternion.identity, SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.CachedTransform);
		var localScale = targetStickLightEffect.transform.localScale;
		var scale = GUIManager.GuiScale;
		targetStickLightEffect.transform.localScale = new Vector3(localScale.x, localScale.y, localScale.z / scale);
		wasTargetStickEffect = true;
	}

	/// <summary>
	/// Draws the current aim at the start angle, draws the guide, then writes the same start angle
	/// and ratio into the tank and its TargetInfo so the shown aim and the tank agree. The player
	/// then gets BigShot.
	/// </summary>
	private void TutorialTargeting()
	{
		SetAim(startTankBarrelAngle, startDragRatio);
		SetTutorial(targetingTutorialShootAngle, GetDragRatio(targetingTutorialShootAngle));
		PlayerTank.BarrelAngle = startTankBarrelAngle;
		PlayerTank.WeaponDragRatio = startDragRatio;
		PlayerTank.TargetInfo.SetTargetInfo(PlayerTank.BarrelAngle, PlayerTank.WeaponDragRatio);
		PlayerTank.TrajectoryDrawer.LastStretchVector = Vector3.right * 100;
		if (targetStickLightEffect == null && !wasTargetStickEffect)
		{
			PlayTargetingEffect();
		}
		var targetBigShot = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(WeaponType.BigShot);
		PlayerTank.ChangeWeapon(targetBigShot, -1);
	}

	/// <summary>
	/// With the default values the AI waits 1 second, drives for 1 second if it has driven fewer
	/// than two times, waits 1 more, then fires its fixed shot. That gives 3 seconds, or 2 once
	/// moving stops.
	/// </summary>
	private IEnumerator FirstAIShootCoroutine()
	{
		yield return new WaitForSeconds(firstAITargetingBeforMovingDelay);
		if (moveTankCount < 2)
		{
			EnemyTank.MovingState = firstAITargetingMovingState;
			yield return new WaitForSeconds(firstAITargetingMovingDuration);
			EnemyTank.MovingState = MovingState.None;
			moveTankCount++;
		}
		yield return new WaitForSeconds(firstAITargetingDelay);
		EnemyTank.WeaponDragRatio = firstAIShootRatio;
		EnemyTank.BarrelAngle = firstAIShootAngle;
		EnemyTank.IsReadyForShot = true;
		Fire();
	}

	/// <summary>
	/// Hiding sets scale to zero and deactivates; showing always restores scale to one, so any
	/// other scale the object had is lost.
	/// </summary>
	private void EnableGameObject(GameObject inGameObject, bool isEnable)
	{
		inGameObject.transform.localScale = isEnable ? Vector3.one : Vector3.zero;
		inGameObject.SetActive(isEnable);
	}

	/// <summary>
	/// Guide trajectory: the angle is turned into radians and the speed is max power times the
	/// ratio, the ratio being passed as well.
	/// </summary>
	private void SetTutorial(float inputAngle, float inputDragRatio)
	{
		PlayerTank.TrajectoryDrawer.ParentTankWeaponFlyType = WeaponFlyType.PhysicalArc;
		var weapon = PlayerTank.Weapons.FirstObject<WeaponGeneral>();
		var maxPower = weapon.MovementsPhysics.MaxVelocity * 470;
		PlayerTank.TrajectoryDrawer.SetTutorialTrajectory(inputAngle * Mathf.Deg2Rad, maxPower * inputDragRatio, inputDragRatio);
	}

	/// <summary>
	/// Unlike SetTutorial, this passes full max power and the ratio separately to UpdateTrajectory,
	/// which draws the tank's own aim.
	/// </summary>
	private void SetAim(float inputAngle, float inputDragRatio)
	{
		PlayerTank.TrajectoryDrawer.ParentTankWeaponFlyType = WeaponFlyType.PhysicalArc;
		var weapon = PlayerTank.Weapons.FirstObject<WeaponGeneral>();
		var maxPower = weapon.MovementsPhysics.MaxVelocity * 470;
		PlayerTank.TrajectoryDrawer.UpdateTrajectory(inputAngle * Mathf.Deg2Rad, maxPower, inputDragRatio);
	}

	/// <summary>
	/// The key depends on which tutorial runs; the event carries the player's total game minutes.
	/// </summary>
	private void SendStartTutorialEvent()
	{
		var callKey = IsFirstTutorialMatch ? AnalyticsKeys.TUTORIAL_1_START : AnalyticsKeys.TUTORIAL_2_START;
		SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(callKey,
	new Dictionary<string, object> { { AnalyticsKeys.ParametersKeys.MINUTES_GAME, SingletonMonoBehaviour<ProgressManager>.Instance.TotalGameMinutes } });
	}

	private void SendFinishTutorialEvent()
	{
		var callKey = IsFirstTutorialMatch ? AnalyticsKeys.TUTORIAL_1_FINISH : AnalyticsKeys.TUTORIAL_2_FINISH;
		SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(callKey,
	new Dictionary<string, object> { { AnalyticsKeys.ParametersKeys.MINUTES_GAME, SingletonMonoBehaviour<ProgressManager>.Instance.TotalGameMinutes } });
	}

	#endregion

	#region Event handlers
	/// <summary>
	/// Only the player's own crate pickup during the movement step moves on to the weapon choice.
	/// </summary>
	private void BonusBox_OnBonusReceived(string driverId, List<WeaponBarInfo> weaponTypes, BonusType bonusType)
	{
		if (driverId == PlayerTank.DriverID && CurrentTutorialState == TutorialState.SecondTutorialTargeting)
		{
			CurrentTutorialState = TutorialState.SecondTutorialChooseWeapon;
		}
	}
	/// <summary>
	/// Each dropped box replaces the stored box and gets a new arrow under the tank UI parent. The
	/// arrow tweens from y 400 to y 100 and runs its colour tween.
	/// </summary>
	private void BonusManager_OnBoxWasDropped(GameObject boxGameObject)
	{
		nukeBoxGameObject = boxGameObject;
		boxArrow = Instantiate(boxArrowPrefab);
		boxArrow.transform.parent = SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.ParentForTankUI.transform;
		var tweaners = boxArrow.GetComponentInChildren<TweenPosition>(true);
		tweaners.beginPosition = new Vector3(0f, 400f, 0f);
		tweaners.endPosition = new Vector3(0f, 100f, 0f);
		tweaners.enabled = true;
		boxArrow.GetComponentInChildren<TweenColor>(true).enabled = true;
	}

	/// <summary>
	/// Closing a popup moves on only from the two popup states; closes in any other state are
	/// ignored.
	/// </summary>
	private void TutorialPopup_OnTutorialClose()
	{
		switch (CurrentTutorialState)
		{
			case TutorialState.FirstTutorialPopup:
				CurrentTutorialState = TutorialState.FirstTutorialFirstTargeting;
				break;
			case TutorialState.SecondTutorialPopup:
				CurrentTutorialState = TutorialState.SecondTutorialTargeting;
				break;
		}
	}

	/// <summary>
	/// Only in the movement step: driving left stops the tank at once, and driving right swaps the
	/// stick highlight for the fuel highlight. Stopping swaps them back and re-enables the fire
	/// buttons.
	/// </summary>
	private void TankEngine_OnMovingStateChanged(Tank tank, MovingState movingState)
	{
		if (CurrentTutorialState == TutorialState.SecondTutorialTargeting)
		{
			switch (movingState)
			{
				case MovingState.MoveLeft:
					tank.ForceStop();
					break;
				case MovingState.MoveRight:
					fuelLightEffect.gameObject.SetActive(true);
					moveStickLightEffect.gameObject.SetActive(false);
					break;
				case MovingState.None:
					fuelLightEffect.gameObject.SetActive(false);
					moveStickLightEffect.gameObject.SetActive(true);
					SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableFireButtons(true);
					SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.EnableDisabledFireButtons(true);
					break;
			}
		}
	}

	#endregion


}
