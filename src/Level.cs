/*
 * Runs one turn-based artillery match: it builds the terrain and two teams of tanks, then drives a
 * state machine whose CurrentLevelState setter calls ChangeLevelStateOldNew to do the entry work
 * of each state. A normal round goes from a team's targeting state (timer, wind, weapon selection)
 * to its shoot state (projectiles advanced in FixedUpdate through UpdateWeapon), then EffectDelay,
 * then BonusTime; the BonusManager all-boxes-dropped callback starts the next targeting state.
 * Blasts and direct hits pass through Explode/ExplodeOnTeam and ApplyHit, which apply damage,
 * raise static events for achievements and UI, and reach OnTankDeath. OnTankDeath may first open a
 * revive popup; TankDeathFinish and CheckOnLevelEnd then move the match to PreFinish and Finish.
 * Per-shot counters such as wasHitDamageInRound, wasHitDamagePlayerTankInRound and
 * wasDamageApplied are reset on state entry and read by the sound and feedback logic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using System.Linq;
using Random = System.Random;

public class Level : MonoBehaviour
{
    /// <summary>
    /// Selects the mode-specific branches used throughout the class; with None, both analytics
    /// senders log an error instead of sending.
    /// </summary>
    [Header("Level")]
    [SerializeField]
    private LevelType levelType = LevelType.None;

    [Header("Wind settings")]
    [SerializeField]
    private float windLeftBorder;
    [SerializeField]
    private float windRightBorder;

    /// <summary>
    /// Gates timer ticking in Update and the timer start on targeting entry; when false, turns have
    /// no time limit.
    /// </summary>
    [SerializeField]
    private bool isTimerEnable = true;
    [SerializeField]
    private float timerDuration = 30f;

    [Header("TeamTanks")]
    [SerializeField]
    private TankType[] firstTeamTanksTypePrefab;
    [SerializeField]
    private TankType[] secondTeamTanksTypePrefab;
    [SerializeField]
    protected List<string> placeholderTankNicknames;
    [SerializeField]
    private List<WeaponType> disabledForAIWeapons;

    [Header("Terrain")]
    [SerializeField]
    private Vector3 terrainLocalPosition = new Vector3(-47f, -19f, 250f);

    [Header("Other")]
    [SerializeField]
    private GUIDamageInfoOverTankController damageInfoOverTankControllerPrefab;
    [SerializeField]
    private PositiveFeedback positiveFeedbackPrefab;

    [Header("Camera settings")]
    [SerializeField]
    protected float startTankReviewSlideDuration = 1f;
    [SerializeField]
    private float startTankReviewDuration = 0.5f;
    [SerializeField]
    protected float showFinishDelay = 7f;
    [SerializeField]
    private float finishLoserTankReviewDelay = 4f;
    /// <summary>
    /// Time spent in EffectDelay before the scheduled switch to BonusTime.
    /// </summary>
    [SerializeField]
    private float effectViewDelay = 0.5f;
    /// <summary>
    /// Wait after the player's death in VsAILevel before the revive popup appears. isPlayerDieByAI
    /// stays true during this wait.
    /// </summary>
    [SerializeField]
    protected float saveMeViewDelay = 1f;
    /// <summary>
    /// Delay between the start of a death (health bar drain and shake) and the death effect
    /// coroutine in TankDeathFinish.
    /// </summary>
    [SerializeField]
    protected float tankDeathViewDelay = 1f;

    [Header("Tanks Settings")]
    [SerializeField]
    private float gasTankVolumeIncreasePercent = 30f;

    [Header("ArrowUnderTanks")]
    [SerializeField]
    private Color enemyArrowColor = new Color(241f / 255f, 76f / 255f, 28f / 255f);
    [SerializeField]
    private Color friendArrowColor = new Color(51f / 255f, 228f / 255f, 1f);
    [SerializeField]
    private Color playeTankArrowColor = new Color(51f / 255f, 228f / 255f, 1f);

    [Header("Game Time Scale")]
    [SerializeField]
    bool isNeedChangeTimeScale = false;
    [SerializeField]
    float weaponTimeScale = 1.3f;
    [SerializeField]
    float defaultTimeScale = 1f;
    [SerializeField]
    float accelerationTimeScale = 2f;

    [Header("AI settings")]
    [SerializeField]
    float aiPositionError = 2500f;
    [SerializeField]
    float aiATLPositionError = 1500f;
    [SerializeField]
    float aiAngleError = 5f;
    [SerializeField]
    float aiATLAngleError = 5f;
    [SerializeField]
    float minPlayerHPBeforeAINotMiss = 0.3f;
    [SerializeField]
    float minAICurrencyWhenMustMiss = 0.4f;
	[SerializeField] 
	float aiHealthDecrease = 0.35f;
	[SerializeField] 
	int startBattlesCountWithAIHealthDecrease = 8;

    [SerializeField]
    protected int tankReanimateGemsCount = 10;

    [Header("Fuel increase")]
    [SerializeField]
    int numberOfFuelUpdate = 30;
    [SerializeField]
    float fuelInreaseTime = 0.5f;

    [SerializeField]
    private AIRoundParameters[] aiParameters;

    /// <summary>
    /// All events are static, so listeners subscribe without holding a Level reference; each one is
    /// invoked only after a null check.
    /// </summary>
    public static event Action<Tank> OnTankIsFlyAfterExplode;
    public static event Action<Tank> OnTankCreate;
    /// <summary>
    /// Invoked as (new state, previous state), because it fires before currentState is overwritten.
    /// </summary>
    public static event Action<LevelState, LevelState> OnLevelStateChanged;
    /// <summary>
    /// Raised once for each damaged tank that is not under a shield barrier. It carries whether
    /// that hit reduced the tank to 0 HP.
    /// </summary>
    public static event Action<AchivementInfo> OnApplyHit;
    public static event Action LevelOnLoad;
    public static event Action<int> OnRoundChanged;
    public static event Action<Tank> OnTankDeathEvent;
    public static event Action<DamageInfo> OnExplode;
    public static event Action<float> OnTimerChanged;
    /// <summary>
    /// Raised after a delayed ApplyHit from ApplyHitBeforeTargeting and at the start of every
    /// TankDeathFinish.
    /// </summary>
    public static event Action OnApplyHitBeforeTargeting;
    public static event Action OnRightTeamShow;
    public static event Action OnLeftTeamShow;
    public static event Action OnMathWon;
    public static event Action OnPlayerFire;

    /// <summary>
    /// Only read as the current tank in OneVsOneLevel. In other modes the CurrentTank setter stores
    /// PlayerTank here, and the getter returns PlayerTank.
    /// </summary>
    Tank currentTank;
    protected Tank playerTank;

    /// <summary>
    /// Team membership is tested by list reference and Contains. All created tanks are also kept in
    /// tanks.
    /// </summary>
    List<Tank> firstTeamTanks = new List<Tank>();
    List<Tank> secondTeamTanks = new List<Tank>();
    /// <summary>
    /// Holds the list of the team whose turn it is. The code compares it by reference with
    /// firstTeamTanks to decide which side acts.
    /// </summary>
    List<Tank> currentTeam;
    List<Tank> tanks = new List<Tank>();

    protected List<Tank> firstTeamTanksPrefab = new List<Tank>();
    protected List<Tank> secondTeamTanksPrefab = new List<Tank>();
    List<Grave> graves = new List<Grave>();
    /// <summary>
    /// Projectiles currently in flight. Projectiles spawned during an update go into
    /// weaponsAddQueue, and RebuildWeapons merges them, so this list is not changed while
    /// UpdateWeapon walks it.
    /// </summary>
    List<WeaponGeneral> weapons = new List<WeaponGeneral>();
    List<WeaponGeneral> weaponsAddQueue = new List<WeaponGeneral>();
    List<EffectOnTerrain> weaponsOnTerrain = new List<EffectOnTerrain>();
    List<ExplosionInfo> explosionInfos = new List<ExplosionInfo>();

    /// <summary>
    /// Audio keys played by PlayBell and indexed by currentBellIndex, which is reset to 0 on every
    /// shoot entry.
    /// </summary>
    string[] bellsArray = new string[] { "DAMAGE_BELL1", "DAMAGE_BELL2", "DAMAGE_BELL3", "DAMAGE_BELL4", "DAMAGE_BELL5", "DAMAGE_BELL6", "DAMAGE_BELL7", "DAMAGE_BELL8" };

    /// <summary>
    /// Spacing and fixed Y/Z coordinates that CreateTank uses to place each new tank relative to
    /// its spawn border.
    /// </summary>
    protected float tankXInterval = 1500f;
    protected float tankYPositon = 5000f;
    protected float tankZPositon = 210f;
    /// <summary>
    /// Base impulse for throwing a tank after a nearby blast, multiplied by
    /// DamageInfo.tankFlyForce.
    /// </summary>
    float explotionForce = 2000000f;

    /// <summary>
    /// Starting shot-strength ratio given to every tank by CreateTank.
    /// </summary>
    public const float DEFAULT_VELOCITY_RATIO = 0.5f;
    /// <summary>
    /// Starting barrel angles: the left team aims at 45 degrees and the mirrored right team at 135.
    /// </summary>
    const float DEFAULT_ANGLE_LEFT_TEAM = 45;
    const float DEFAULT_ANGLE_RIGHT_TEAM = 135;
    /// <summary>
    /// Share of maximum health restored by ReanimateTank; 1000 max HP gives 300.
    /// </summary>
    const float TANK_REANIMATE_PERCENT = 0.3f;

    protected float currentTimerTime = default(float);
    protected bool isTimerActive;
    LevelState currentState;
    /// <summary>
    /// True from the player's death in VsAILevel until the revive popup opens. While set,
    /// CheckOnLevelEnd does nothing and ApplyHit does not start death handling.
    /// </summary>
    protected bool isPlayerDieByAI;
    /// <summary>
    /// 2 on retina displays, otherwise 1.
    /// </summary>
    protected float multiplier;
    bool isWeaponChooseEnable = default(bool);

    protected ResultScreenType resultType;
    protected float windVelocity;

    protected CameraController cameraController;
    protected ProgressManager cachedProgressManager;

    GUIScreenManager screenManager;
    protected TerrainManager terrainManager;
    LevelManager levelManager;
    protected GameManager gameManager;
    EffectsOnTerrainManager effectsOnTerrainManager;
    CharacterManager characterManager;

    Random random;

    int roundNumber;
    /// <summary>
    /// Random index into the first team, chosen in FillListTankTypes; the PlayerTank getter picks
    /// the tank at this index on first access.
    /// </summary>
    int tankNumbrer;
    SharingDamageInfo multiplayerDamageInfo;
    GUIDamageInfoOverTankController damageInfoOverTankController;
    PositiveFeedback currentPositiveFeedback;
    GameObject newTerrain;
    protected int weaponTypeNumber;
    /// <summary>
    /// Counts blast and hit applications during the current shot. It is reset on shoot entry; the
    /// first damaging hit plays the hit sound, and a value of zero at EffectDelay plays the miss
    /// sound.
    /// </summary>
    int wasHitDamageInRound;
    /// <summary>
    /// Counts hits by the player's tank on other tanks during the current shot. A value of 1 leads
    /// to the perfect-shot feedback, and more than 1 to a combo showing this count.
    /// </summary>
    int wasHitDamagePlayerTankInRound;
    WeaponType lastFireWeaponType;
    bool isFirstMatchBySession;
    int currentBellIndex;
    /// <summary>
    /// Makes the ToughNut feedback appear at most once per level.
    /// </summary>
    bool wasToughNutShowed;
    /// <summary>
    /// Set when the player's tank loses health to a shot that is not the player's own, in
    /// Tournament or VsAI mode. EnableTargeting reads it and then clears it.
    /// </summary>
    bool wasDamageApplied;

    #region - Public methods

    /// <summary>
    /// Works only while a team is shooting and the acting tank is the player's (or in hot-seat
    /// OneVsOne mode). It forwards the tap to in-flight weapons owned by the player's tank. In
    /// OneVsOne it also forwards to weapons of the current tank that support tap activation.
    /// </summary>
    public void OnDownTap()
    {
        if (CurrentLevelState == LevelState.FirstTeamShoot || CurrentLevelState == LevelState.SecondTeamShoot)
        {
            if (PlayerTank.DriverID == CurrentTank.DriverID || LevelType == LevelType.OneVsOneLevel)
            {
                foreach (WeaponGeneral weapon in Weapons)
                {
                    if (weapon.TankOwner.IsPlayerTank ||
                        (LevelType == LevelType.OneVsOneLevel && weapon.TankOwner == CurrentTank && weapon.HaveTapActivation()))
                    {
                        // The multiplayer hook runs before the weapon reacts, so a subclass can
                        // relay the tap first.
                        MultiplayerDownTap(weapon);
                        weapon.TapActivity();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies one blast to both teams, then the graves, then the terrain's stones, destructible
    /// objects and bonus boxes, and finally raises OnExplode.
    /// </summary>
    public virtual void Explode(DamageInfo explosionInfo, WeaponGeneral weapon, WeaponOnTerrainInfo terrainWeaponInfo = null, Mine mine = null)
    {
        DebugManager.Instance.DrawDamageCircle(explosionInfo);

        ExplodeOnTeam(firstTeamTanks, explosionInfo, weapon, terrainWeaponInfo, mine);
        ExplodeOnTeam(secondTeamTanks, explosionInfo, weapon, terrainWeaponInfo, mine);
        ExplodeOnGraves(graves, explosionInfo);

        terrainManager.CurrentTerrain.ExplodeStones(explosionInfo);
        terrainManager.CurrentTerrain.ExplodeDestructableObjects(explosionInfo);
        terrainManager.CurrentTerrain.ExplodeBonusBoxes(explosionInfo);

        if (OnExplode != null)
        {
            OnExplode.Invoke(explosionInfo);
        }
    }

    /// <summary>
    /// Freezing also releases the speed-decrease freeze on every tank outside the radius or already
    /// dead (see FreezeTeam).
    /// </summary>
    public virtual void Freeze(DamageInfo explosionInfo, FreezeType freezeType)
    {
        FreezeTeam(firstTeamTanks, explosionInfo, freezeType);
        FreezeTeam(secondTeamTanks, explosionInfo, freezeType);
    }

    public virtual void UnFreeze(DamageInfo explosionInfo, FreezeType freezeType)
    {
        UnFreezeTeam(firstTeamTanks, explosionInfo, freezeType);
        UnFreezeTeam(secondTeamTanks, explosionInfo, freezeType);
    }

    public void ExplodeOnGraves(List<Grave> inGraves, DamageInfo damageInfo)
    {
        // Iterates backwards so RemoveAt does not skip the next grave. The strict < test means a
        // grave exactly at the radius survives.
        for (int i = inGraves.Count - 1; i >= 0; --i)
        {
            Grave currentGrave = inGraves[i];

            if (Vector3.Distance(currentGrave.transform.position, damageInfo.position) < damageInfo.radius)
            {
                Destroy(currentGrave.gameObject);
                inGraves.RemoveAt(i);

                GameObject effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.DestroyGrave, terrainManager.CurrentTerrain.EffectsRoot, true);
                // The grave's transform is still readable after Destroy because Unity only
                // destroys the object at the end of the current frame.
                effect.transform.position = currentGrave.transform.position;
            }
        }
    }

    public virtual void ExplodeOnTeam(List<Tank> team, DamageInfo damageInfo, WeaponGeneral weapon, WeaponOnTerrainInfo terrainWeaponInfo, Mine mine)
    {
        // Iterates backwards over the team. A dead tank inside the radius is skipped entirely,
        // with no damage, events or knockback.
        for (int i = team.Count - 1; i >= 0; --i)
        {
            Tank tank = team[i];

            if (Vector3.Distance(tank.CachedTransform.position, damageInfo.position) < damageInfo.radius)
            {
                if (tank.IsAlive)
                {
                    // The returned impact factor scales the damage and later decides between
                    // critical and normal hit feedback. Example: explosionDamage 200, impact 0.5
                    // and owner multiplier 1.2 give 120.
                    float explodeImpact = WeaponDamage.AddExplodeForce(tank.CachedTransform.position, damageInfo);
                    float damage = damageInfo.explosionDamage * explodeImpact * damageInfo.ownerTank.DamageMultiplier;

                    TankShieldBarrier shieldBarrier = null;
                    bool isTankUnderShieldBarrier = EffectOnTerrainManager.IsTankUnderShieldBarier(tank, ref shieldBarrier);
                    if (isTankUnderShieldBarrier)
                    {
                        // A shield barrier takes the whole damage, truncated to int, and the tank
                        // gets no damage, counters, events or knockback.
                        shieldBarrier.ApplyDamage((int)damage);
                    }
                    else
                    {
                        // The defensive protocol cuts damage by its percent before rounding: 120
                        // with a 25 percent decrease becomes 90.
                        int resultDamage = Mathf.RoundToInt(tank.TankDefensiveProtocol == null ? damage : damage * (100f - team[i].TankDefensiveProtocol.DamageDecreasePercent) / 100f);
                        // Returns the health actually removed; only a positive value counts as
                        // real damage for the sound and the ToughNut flag.
                        int damageHealthPoints = tank.ApplyHit(resultDamage, damageInfo);

                        // The hit sound plays once per shot, for the first damaging application,
                        // only on the player's own shot, never on the player's own tank and never
                        // for a Nuke.
                        if (damageHealthPoints > 0 && wasHitDamageInRound == 0)
                        {
                            if (SingletonMonoBehaviour<AudioManager>.Instance.IsSoundsEnabled && IsMyShoot)
                            {
                                if (tank != PlayerTank && damageInfo.weaponType != WeaponType.Nuke)
                                {
                                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey("hit");
                                }
                            }
                        }

                        if (this.LevelType == LevelType.LevelTournament || LevelType == LevelType.VsAILevel)
                        {
                            if (damageHealthPoints > 0 && tank.IsPlayerTank)
                            {
                                if (!IsMyShoot)
                                {
                                    wasDamageApplied = true;
                                }
                            }
                        }
                            
                        // Counted even when no health was removed, so a zero-damage hit still
                        // suppresses the miss sound.
                        ++wasHitDamageInRound;
                        if (damageInfo.ownerTank == PlayerTank && tank != PlayerTank)
                        {
                            ++wasHitDamagePlayerTankInRound;
                        }

                        // A combo needs a direct weapon blast (no terrain effect) and more than
                        // one player hit on other tanks during this shot.
                        if (terrainWeaponInfo == null && weapon != null && wasHitDamagePlayerTankInRound > 1)
                        {
                            if (damageInfo.ownerTank == PlayerTank)
                            {
                                CurrentPositiveFeedback.StartFeedback(PositiveFeedbackType.Combo, wasHitDamagePlayerTankInRound);
                            }
                        }

                        // Hit feedback is limited to weapons with DivideNumber 0 or 1; an impact
                        // above 0.70 counts as critical.
                        if (weapon != null && (weapon.DivideNumber == 0 || weapon.DivideNumber == 1))
                        {
                            if (damageInfo.ownerTank == PlayerTank)
                            {
                                if (tank != PlayerTank)
                                {
                                    if (explodeImpact > 0.70f)
                                    {
                                        CurrentPositiveFeedback.StartAnimationFeedback(PositiveFeedbackType.CriticalHit);
                                    }
                                    else
                                    {
                                        CurrentPositiveFeedback.StartAnimationFeedback(PositiveFeedbackType.Hit);
                                    }
                                }
                            }
                        }

                        AchivementInfo achievementInfo = new AchivementInfo();
                        // TankDeath when this hit left the tank at 0 HP, otherwise TankWasted.
                        achievementInfo.type = tank.HealthPoints == 0 ? AchivementType.TankDeath : AchivementType.TankWasted;
                        achievementInfo.damagedTank = tank;
                        achievementInfo.damageInfo = damageInfo;
                        achievementInfo.damageHealthPoints = damageHealthPoints;
                        achievementInfo.weapon = weapon;
                        achievementInfo.terrainWeaponInfo = terrainWeaponInfo;
                        achievementInfo.mine = mine;

                        if (OnApplyHit != null)
                        {
                            OnApplyHit.Invoke(achievementInfo);
                        }

                        Vector2 direction = tank.CachedRigidbody.position - damageInfo.position.ToVector2();
                        float distanstance = direction.magnitude;

                        // A tank is thrown only if it is within 1000 units of the blast centre,
                        // not frozen in place, able to take force, and the damage info does not
                        // disable flying.
                        if (!damageInfo.disableFlyingForTank && Vector3.Distance(tank.CachedTransform.position, damageInfo.position) < 1000f && !tank.IsFrozenCantMove && tank.IsCanAddForce)
                        {
                            if (OnTankIsFlyAfterExplode != null)
                            {
                                OnTankIsFlyAfterExplode.Invoke(tank);
                            }

                            // Restores the normal time scale so the tank's flight plays at regular
                            // speed.
                            CurrentTimeScale = defaultTimeScale;

                            // A tankFlyForce of zero means the default factor of 1.
                            float customForce = damageInfo.tankFlyForce == 0f ? 1f : damageInfo.tankFlyForce;

                            TerrainBase.AddExplosionForce(
                                tank.CachedRigidbody,
                                explotionForce * customForce,
                                damageInfo.position,
                                2000f,
                                ForceMode2D.Impulse,
                                true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fires only from a non-shoot, non-Prepare state, and only when every living tank of the
    /// current team is ready. Entering the shoot state launches the weapons through
    /// SetActiveWeapons; rare-weapon charges are then consumed and the weapon type is stored for
    /// the miss sound.
    /// </summary>
    public virtual void Fire()
    {
        if (CurrentLevelState != LevelState.FirstTeamShoot && CurrentLevelState != LevelState.SecondTeamShoot
                && CurrentLevelState != LevelState.Prepare && IsTeamReady(CurrentTeam))
        {
            CurrentLevelState = (CurrentTeam == firstTeamTanks ? LevelState.FirstTeamShoot : LevelState.SecondTeamShoot);

            if (CurrentTeam == PlayerTeam)
            {
                if (OnPlayerFire != null)
                {
                    OnPlayerFire.Invoke();
                }
            }
            // RemoveUsedWeapon runs after the shoot-state entry work has already launched the
            // weapons.
            foreach (Tank tank in CurrentTeam)
            {
                if (tank != null)
                {
                    RemoveUsedWeapon(tank);
                }
            }

            if (IsMyShoot)
            {
                lastFireWeaponType = CurrentTank.LastSelectedWeaponInfo.type;
            }
        }
    }


    /// <summary>
    /// Aims an AI tank: barrel, weapon and target angles all get the requested angle.
    /// </summary>
    public void AIShoot(Tank tank, float speed, float angle)
    {
        float rotationEuler = angle;

        WeaponGeneral weapon = tank.Weapons.FirstObject();

        float playerBarrelAngle = tank.CachedTransform.localEulerAngles.z;
        float direction = tank.IsRightTank ? -1 : 1;
        angle += playerBarrelAngle > 270 ? (360 - playerBarrelAngle) * direction : -playerBarrelAngle * direction;

        tank.TargetBarrelAngle = rotationEuler;
        tank.WeaponAngle = rotationEuler;
        tank.BarrelAngle = rotationEuler;

        float ddd = 470f;
        // Converts launch speed to a 0–1 drag ratio: with MaxVelocity 10, full strength is 4700,
        // so a speed of 2350 gives 0.5.
        tank.WeaponDragRatio = Mathf.Clamp01(speed / (weapon.MovementsPhysics.MaxVelocity * ddd));
        tank.WaitAnimation.gameObject.SetActive(false);
        tank.CreateShootingInfo(weapon.WeaponName, false, true);

        if (weapon != null && LevelType != LevelType.Multiplayer)
        {
            // Outside Multiplayer the weapon gets its launch parameters here. SetActiveWeapons
            // skips AI tanks there, except in Multiplayer.
            weapon.SetStartMoveParametrs(rotationEuler, windVelocity, speed, 0);
        }
    }

    /// <summary>
    /// Acts only when the damaged tank belongs to the current team. It delays ApplyHit by the
    /// camera's fly-to-targeting tween duration, so the damage is shown after the camera arrives.
    /// </summary>
    public void ApplyHitBeforeTargeting(Tank damagedTank, DamageInfo hitDamageInfo, WeaponGeneral weapon, WeaponOnTerrainInfo terrainWeaponInfo = null)
    {
        foreach (Tank currentTank in CurrentTeam)
        {
            if (damagedTank == currentTank)
            {
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                    {
                        ApplyHit(damagedTank, hitDamageInfo, weapon, terrainWeaponInfo);

                        if (OnApplyHitBeforeTargeting != null)
                        {
                            OnApplyHitBeforeTargeting.Invoke();
                        }
                    }, CameraController.TweenOnFlyToCurrentTeamTargeting);
            }
        }
    }

    /// <summary>
    /// Applies a direct hit. The damage is hitDamage times the owner's multiplier, rounded with
    /// Mathf.RoundToInt (halves round to even): 55 × 1.5 = 82.5 gives 82.
    /// </summary>
    public void ApplyHit(Tank damagedTank, DamageInfo hitDamageInfo, WeaponGeneral weapon, WeaponOnTerrainInfo terrainWeaponInfo = null)
    {
        int hitDamage = Mathf.RoundToInt(hitDamageInfo.hitDamage * hitDamageInfo.ownerTank.DamageMultiplier);

        // Hits on dead tanks are ignored.
        if (!damagedTank.IsAlive) return;

        TankShieldBarrier shieldBarrier = null;
        bool isTankUnderShieldBarrier = EffectOnTerrainManager.IsTankUnderShieldBarier(damagedTank, ref shieldBarrier);
        if (isTankUnderShieldBarrier)
        {
            // A shield barrier absorbs the hit, and none of the counters, feedback or events below
            // run.
            shieldBarrier.ApplyDamage(hitDamage);
        }
        else
        {
            CurrentTimeScale = defaultTimeScale;

            // Example: 82 damage with a 25 percent defensive decrease gives 61.5, which rounds to
            // 62.
            hitDamage = damagedTank.TankDefensiveProtocol == null ? hitDamage : Mathf.RoundToInt((hitDamage * ((100f - damagedTank.TankDefensiveProtocol.DamageDecreasePercent) / 100f)));
            int damageHealthPoints = damagedTank.ApplyHit(hitDamage, hitDamageInfo);

            if (damageHealthPoints > 0 && wasHitDamageInRound == 0 && damagedTank != PlayerTank)
            {
                if (SingletonMonoBehaviour<AudioManager>.Instance.IsSoundsEnabled && IsMyShoot && hitDamageInfo.weaponType != WeaponType.Nuke)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey("hit");
                }
            }

            if (LevelType == LevelType.LevelTournament || LevelType == LevelType.VsAILevel)
            {
                if (damageHealthPoints > 0 && damagedTank.IsPlayerTank)
                {
                    if (!IsMyShoot)
                    {
                        wasDamageApplied = true;
                    }
                }
            }

            ++wasHitDamageInRound;
            if (hitDamageInfo.ownerTank == PlayerTank && damagedTank != PlayerTank)
            {
                ++wasHitDamagePlayerTankInRound;
            }

            // Feedback only for direct weapon hits. The player's first hit of the shot shows
            // PerfectShot when the damage info asks for it or the weapon is undivided; each later
            // player hit shows a combo with the running count.
            if (terrainWeaponInfo == null && weapon != null)
            {
                if (wasHitDamagePlayerTankInRound == 1)
                {
                    if (hitDamageInfo.positiveFeedbackType == PositiveFeedbackType.Both ||
                        hitDamageInfo.positiveFeedbackType == PositiveFeedbackType.HitDamage ||
                        weapon.DivideNumber == 1)
                    {
                        if (hitDamageInfo.ownerTank == PlayerTank)
                        {
                            CurrentPositiveFeedback.StartAnimationFeedback(PositiveFeedbackType.PerfectShot);
                        }
                    }
                }
                else if (wasHitDamagePlayerTankInRound > 1)
                {
                    if (hitDamageInfo.ownerTank == PlayerTank)
                    {
                        CurrentPositiveFeedback.StartFeedback(PositiveFeedbackType.Combo, wasHitDamagePlayerTankInRound);
                    }
                }
            }

            AchivementInfo achievementInfo = new AchivementInfo();
            achievementInfo.type = damagedTank.HealthPoints == 0 ? AchivementType.TankDeath : AchivementType.TankWasted;
            achievementInfo.damagedTank = damagedTank;
            achievementInfo.damageInfo = hitDamageInfo;
            achievementInfo.damageHealthPoints = damageHealthPoints;
            achievementInfo.weapon = weapon;
            achievementInfo.terrainWeaponInfo = terrainWeaponInfo;

            if (OnApplyHit != null)
            {
                OnApplyHit.Invoke(achievementInfo);
            }

            // Starts death handling here only during targeting states, not while a revive is
            // pending. The health snapshot taken on targeting entry must be nonzero, so a tank
            // already dead at that snapshot is not processed twice. During shoot states,
            // FixedUpdate handles deaths after the projectiles finish.
            if (IsTargeting && !isPlayerDieByAI && !damagedTank.IsAlive && damagedTank.LastHealthPoints != 0)
            {
                if (terrainWeaponInfo != null)
                {
                    // Marks a death caused by a terrain effect, so ReanimateTank does not hand the
                    // turn over by itself.
                    damagedTank.IsDeadByTerrainEffect = true;
                }

                OnTankDeath(damagedTank);
            }
        }
    }

    public void RepairHealth(Tank tankForRepairHealth, DamageInfo damageInfo, WeaponGeneral weapon, WeaponOnTerrainInfo terrainWeaponInfo = null)
    {
        // The healing amount is hitDamage truncated to int.
        tankForRepairHealth.RepairHealth((int)damageInfo.hitDamage, damageInfo);
    }

    /// <summary>
    /// Dead tanks (0 HP or less) are ignored, so an empty or fully dead team counts as ready.
    /// </summary>
    public bool IsTeamReady(List<Tank> team)
    {
        bool isTeamReady = true;
        for (int i = 0; i < team.Count; i++)
        {
            if (team[i].HealthPoints > 0 && !team[i].IsReadyForShot)
            {
                isTeamReady = false;
                break;
            }
        }
        return isTeamReady;
    }

    /// <summary>
    /// Passes aiming input to the current tank only during a targeting state, and only when that
    /// tank is the player's or the mode is hot-seat.
    /// </summary>
    public void OnDragWeapon(float inputDragRatio, float inputAngle)
    {
        if (CurrentTank != null)
        {
            if (CurrentTank == PlayerTank || LevelType == LevelType.OneVsOneLevel)
            {
                if (CurrentLevelState == LevelState.FirstTeamTargeting
                             || CurrentLevelState == LevelState.SecondTeamTargeting)
                {
                    CurrentTank.AngleOnChange(inputDragRatio, inputAngle);
                }
            }
        }
    }

    /// <summary>
    /// Linear search by DriverID; returns the first match, or null when none matches.
    /// </summary>
    public Tank GetTankByID(string ID)
    {
        foreach (Tank tank in Tanks)
        {
            if (tank.DriverID == ID)
            {
                return tank;
            }
        }
        return null;
    }

    public virtual void MultiplayerFire(Tank tank)
    {
    }

    /// <summary>
    /// Runs only when tanks are queued: it first removes flagged projectiles, then moves the queue
    /// into the in-flight list from the back, which reverses the queue order.
    /// </summary>
    public void RebuildWeapons()
    {
        if (WeaponsAddQueue.Count > 0)
        {
            for (int i = Weapons.Count - 1; i >= 0; i--)
            {
                if (Weapons[i].IsNeedDestroy)
                {
                    Destroy(Weapons[i].gameObject);
                    Weapons.RemoveAt(i);
                }
            }

            for (int i = WeaponsAddQueue.Count - 1; i >= 0; i--)
            {
                Weapons.Add(WeaponsAddQueue[i]);
                WeaponsAddQueue.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns minValue plus a random fraction of the absolute span: min 5, max 15 and a draw of
    /// 0.25 give 7.5.
    /// </summary>
    public float RandomFloat(float minValue, float maxValue)
    {
        return minValue + (float)Random.NextDouble() * Mathf.Abs(maxValue - minValue);
    }

    public virtual void SentExplosionInfos()
    {
    }

    public virtual void AddExplosionInfos(string weaponId, string tankId, Vector3 position)
    {
    }

    /// <summary>
    /// Aliveness is judged by the LastHealthPoints snapshot, not by current health. A random
    /// survivor is picked, and an exception is thrown if there is none.
    /// </summary>
    public Tank GetAliveEnemy()
    {
        List<Tank> aliveEnemies = EnemyTeam.FindAll(tank => tank.LastHealthPoints != 0);
        if (aliveEnemies.Count > 0)
        {
            int index = Random.Next(0, aliveEnemies.Count);
            return aliveEnemies[index];
        }
        throw new Exception("No alive enemy find");
    }

    public void ForceTankDeath(Tank tank)
    {
        tank.ChangeForciblyHealthPoints(0);
    }

    /// <summary>
    /// Outside Prepare, drains the health bar, shakes the tank, schedules the death effect and
    /// raises OnTankDeathEvent. The end-of-level check runs for any first-team death, and for a
    /// second-team death only while the first team still has a living tank.
    /// </summary>
    public virtual void TankDeathFinish(Tank tank)
    {
        if (OnApplyHitBeforeTargeting != null)
        {
            OnApplyHitBeforeTargeting.Invoke();
        }

        if (currentState != LevelState.Prepare)
        {
            StartCoroutine(tank.TankInfo.BackHealthBarApplyDamage());
            tank.StartShake();

            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                {
                    StartCoroutine(tank.PlayDeathEffect());
                }, tankDeathViewDelay);

            OnTankDeathEventCall(tank);
        }

        if ((AliveInTeamCount(FirstTeamTanks) != 0 && SecondTeamTanks.Contains(tank)) || FirstTeamTanks.Contains(tank))
        {
            CheckOnLevelEnd(showFinishDelay);
        }
    }

    public void PlayBell()
    {
        if (bellsArray.Length - 1 < currentBellIndex)
        {
            currentBellIndex++;
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(bellsArray[currentBellIndex]);
    }

    /// <summary>
    /// Any tank not in the first team is judged by the second team's survival.
    /// </summary>
    public bool IsAliveSomeAlly(Tank tank)
    {
        if (FirstTeamTanks.Contains(tank))
        {
            return IsFirstTeamAlive;
        }
        return IsSecondTeamAlive;
    }

    /// <summary>
    /// Outside OneVsOneLevel this always resolves to the player's tank.
    /// </summary>
    public virtual Tank CurrentTank
    {
        get 
        {
           return LevelType == LevelType.OneVsOneLevel ? currentTank: PlayerTank;
        }
        set 
        { 
            if (LevelType == LevelType.OneVsOneLevel)
            {
                currentTank = value;
            } 
            else 
            {
                currentTank = PlayerTank;
            }
        }
    }

    /// <summary>
    /// Lazily picks the first-team tank at the random index chosen during setup; it stays null
    /// until the first team has tanks.
    /// </summary>
    public virtual Tank PlayerTank
    {
        get
        {
            if (playerTank == null && FirstTeamTanks.Count > 0)
            {
                playerTank = FirstTeamTanks[tankNumbrer];
            }

            return playerTank; 
        }
        set { playerTank = value; }
    }

    /// <summary>
    /// A player tank not found in the first team is assumed to be on the second.
    /// </summary>
    public List<Tank> PlayerTeam
    {
        get { return FirstTeamTanks.Contains(PlayerTank) ? FirstTeamTanks : SecondTeamTanks; }
    }

    public List<Tank> CurrentTeam
    {
        get { return currentTeam; }
        set { if(currentTeam != value) currentTeam = value; }
    }

    public List<Tank> FirstTeamTanks
    {
        get { return firstTeamTanks; }
    }

    public List<Tank> SecondTeamTanks
    {
        get { return secondTeamTanks; }
    }

    public List<Tank> Tanks
    {
        get { return tanks; }
    }

    public List<ExplosionInfo> ExplosionInfos
    {
        get { return explosionInfos; }
    }

    public List<WeaponGeneral> Weapons
    {
        get { return weapons; }
        set { weapons = value; }
    }

    public List<WeaponType> DisabledForAIWeapons
    {
        get { return disabledForAIWeapons; }
    }

    public List<EffectOnTerrain> WeaponsOnTerrain
    {
        get { return weaponsOnTerrain; }
        set { weaponsOnTerrain = value; }
    }

    public float StartTankReviewSlideDuration
    {
        get { return startTankReviewSlideDuration; }
    }

    public float AiPositionError
    {
        get 
        {
            return currentTank.IsAITankRageMode ? aiATLPositionError : aiPositionError;
        }
    }

    public float AiAngleError
    {
        get 
        { 
            return currentTank.IsAITankRageMode ? aiATLAngleError : aiAngleError;
        }
    }

    public AIRoundParameters[] AiParameters
    {
        get { return aiParameters; }
    }

    public float MinAICurrencyWhenMustMiss
    {
        get { return minAICurrencyWhenMustMiss; }
    }

    /// <summary>
    /// Setting the same state again does nothing. Leaving a shoot state flushes the round's damage
    /// display. Entry work and OnLevelStateChanged run only while both teams are alive, or when the
    /// target is Prepare or Finish; otherwise the state changes silently.
    /// </summary>
    public virtual LevelState CurrentLevelState
    {
        get
        {
            return currentState;
        }
        set
        {
            if (currentState != value)
            {
                if ((value == LevelState.FirstTeamTargeting &&
                     value == LevelState.SecondTeamTargeting) &&
                    (AliveInTeamCount(FirstTeamTanks) == 0 ||
                     AliveInTeamCount(SecondTeamTanks) == 0))
                {
                    return;
                }

                if (currentState == LevelState.FirstTeamShoot || currentState == LevelState.SecondTeamShoot)
                {
                    MultiplayerDamageInfo.HandleRoundDamageInfo();
                }

                if (IsFirstTeamAlive && IsSecondTeamAlive ||
                    (IsFirstTeamAlive && (LevelType == LevelType.LevelTournament) && IsSecondTeamAlive) ||
                    value == LevelState.Prepare ||
                    value == LevelState.Finish)
                {
                    // The round counter advances on each BonusTime entry except the one right
                    // after Prepare: the review's first BonusTime keeps round 1, and the first
                    // EffectDelay-to-BonusTime step makes it 2.
                    if (currentState != LevelState.Prepare && value == LevelState.BonusTime)
                    {
                        RoundNumber++;
                    }

                    ChangeLevelStateOldNew(currentState, value);

                    if (OnLevelStateChanged != null)
                    {
                        OnLevelStateChanged.Invoke(value, currentState);
                    }
                }

                // Assigned last, so entry work and event handlers still see the previous state
                // through CurrentLevelState.
                currentState = value;
            }
        }
    }

    public virtual bool IsTimerActive
    {
        get { return isTimerActive; }
        // Turning the timer off zeroes the remaining time. Either way, the GUI timer visibility
        // and fill are refreshed.
        set
        {
            if (!value)
            {
                CurrentTimerTime = 0;
            }

            isTimerActive = value;
            SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetTimerActive(value);
            SetTimerAmount();
        }
    }

    public float CurrentTimerTime
    {
        get { return currentTimerTime; }
        // OnTimerChanged fires only when the value actually changes.
        set
        {
            if (currentTimerTime != value)
            {
                currentTimerTime = value;
                if (OnTimerChanged != null)
                {
                    OnTimerChanged.Invoke(currentTimerTime);
                }
            }
        }
    }

    public float TimerDuration
    {
        get { return timerDuration; }
        set { timerDuration = value; }
    }

    /// <summary>
    /// Fetched lazily from GameManager on first access and cached after that.
    /// </summary>
    public CameraController CameraController
    {
        get
        {
            if (cameraController == null)
            {
                cameraController = gameManager.GameCameraController;
            }
            return cameraController; 
        }
    }

    public LevelType LevelType
    {
        get { return levelType; }
    }

    /// <summary>
    /// The team opposite to CurrentTeam.
    /// </summary>
    public List<Tank> EnemyTeam
    {
        get
        {
            return CurrentTeam == firstTeamTanks ? secondTeamTanks : firstTeamTanks;
        }
    }

    protected bool IsFirstTeamAlive
    {
        get
        {
            return IsTeamAlive (firstTeamTanks);
        }
    }

    protected bool IsSecondTeamAlive
    {
        get
        {
            return IsTeamAlive (secondTeamTanks);
        }
    }

    /// <summary>
    /// True while the player's team is acting and the player's tank has not yet reported ready for
    /// a shot.
    /// </summary>
    public bool PlayerTankShoot
    {
        get
        {
            return PlayerTeam == CurrentTeam && !PlayerTank.IsReadyForShot;
        }
    }

    public Random Random
    {
        // Created lazily without a seed; replacing it changes the sequence used by RandomFloat,
        // GetAliveEnemy and nickname picks.
        get { return random = random ?? new Random(); }
        set { random = value; }
    }

    public List<WeaponGeneral> WeaponsAddQueue
    {
        get { return weaponsAddQueue; }
        set { weaponsAddQueue = value; }
    }

    public virtual int RoundNumber
    {
        get { return roundNumber; }
        // OnRoundChanged fires before the value is stored. Animals spawn on every round divisible
        // by 3 (3, 6, 9 ...).
        set
        {
            if (OnRoundChanged != null)
            {
                OnRoundChanged.Invoke(value);
            }

            if (value % 3 == 0)
            {
                SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.SpawnAnimals();
            }

            roundNumber = value;
        }
    }

    public List<Grave> Graves
    {
        get { return graves; }
    }

    EffectsOnTerrainManager EffectOnTerrainManager
    {
        get
        {
            if (effectsOnTerrainManager == null)
            {
                effectsOnTerrainManager = SingletonMonoBehaviour<EffectsOnTerrainManager>.Instance;
            }
            return effectsOnTerrainManager;
        }
    }

    protected CharacterManager CharacterManager
    {
        get
        {
            if (characterManager == null)
            {
                characterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
            }
            return characterManager;
        }
    }

    public PositiveFeedback CurrentPositiveFeedback
    {
        // Created on first access at the game screen's damage layout cell and kept until OnDisable
        // destroys it.
        get
        {
            if (currentPositiveFeedback == null)
            {
                IGameScreen gameScreen = SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen;
                currentPositiveFeedback = Instantiate(positiveFeedbackPrefab, gameScreen.DamageLayoutCell.CachedTransform.position, Quaternion.identity, gameScreen.CachedTransform);
                currentPositiveFeedback.transform.position = gameScreen.DamageLayoutCell.CachedTransform.position;
            }
            return currentPositiveFeedback;
        }
    }

    public SharingDamageInfo MultiplayerDamageInfo
    {
        get
        {
            if (multiplayerDamageInfo == null)
            {
                multiplayerDamageInfo = SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SharingDamageInfo;
            }
            return multiplayerDamageInfo;
        }
    }

    public ResultScreenType ResultType
    {
        get { return resultType; }
    }

    public LevelState PlayerTargetingState
    {
        get { return FirstTeamTanks.Contains(PlayerTank) ? LevelState.FirstTeamTargeting : LevelState.SecondTeamTargeting; }
    }

    public LevelState EnemyTargetingState
    {
        get { return FirstTeamTanks.Contains(PlayerTank) ? LevelState.SecondTeamTargeting : LevelState.FirstTeamTargeting; }
    }

    public bool IsMyTargeting
    {
        get
        {
            return (FirstTeamTanks.Contains(PlayerTank) && CurrentLevelState == LevelState.FirstTeamTargeting) ||
                   (SecondTeamTanks.Contains(PlayerTank) && CurrentLevelState == LevelState.SecondTeamTargeting);
        }
    }

    /// <summary>
    /// True only during the shoot state of the team that contains the player's tank.
    /// </summary>
    public bool IsMyShoot
    {
        get
        {
            return (FirstTeamTanks.Contains(PlayerTank) && CurrentLevelState == LevelState.FirstTeamShoot) ||
                   (SecondTeamTanks.Contains(PlayerTank) && CurrentLevelState == LevelState.SecondTeamShoot);
        }
    }

    bool IsTargeting
    {
        get { return CurrentLevelState == LevelState.FirstTeamTargeting || CurrentLevelState == LevelState.SecondTeamTargeting; }
    }

    /// <summary>
    /// Writes Time.timeScale only when isNeedChangeTimeScale is enabled and the value differs.
    /// </summary>
    float CurrentTimeScale
    {
        get { return Time.timeScale; }
        set
        {
            if (isNeedChangeTimeScale && Time.timeScale != value)
            {
                Time.timeScale = value;
            }
        }
    }

    /// <summary>
    /// True when at least one hour has passed since the stored last session: 1.5 hours gives true,
    /// 0.5 gives false.
    /// </summary>
    bool IsFirstMatchBySession
    {
        get
        {
            return (SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet - cachedProgressManager.LastSession).TotalHours >= 1;
        }
    }

    public bool CameraFollow { get; set; }

    public int CounterID { get; set; }

    public int LastRandomSeed { get; set; }

    public int[] RandomSeeds { get; set; }

    bool IsCalledPostDeathPopup { get; set; }

    public MuliplayerEventMessageResult ResultMessage { get; set; }

    #endregion

    #region - Monobheavior methods

    /// <summary>
    /// Caches the singleton managers before Start, whose Prepare entry needs the terrain, level and
    /// progress managers.
    /// </summary>
    protected virtual void Awake()
    {
        damageInfoOverTankController = Instantiate(damageInfoOverTankControllerPrefab);
        damageInfoOverTankController.transform.parent = gameObject.transform;

        CurrentTimerTime = default(float);
        multiplier = tk2dSystem.IsRetina ? 2 : 1;  
        terrainManager = SingletonMonoBehaviour<TerrainManager>.Instance;
        gameManager = SingletonMonoBehaviour<GameManager>.Instance;
        levelManager = SingletonMonoBehaviour<LevelManager>.Instance;
        screenManager = SingletonMonoBehaviour<GUIScreenManager>.Instance;
        cachedProgressManager = SingletonMonoBehaviour<ProgressManager>.Instance;
    }

    /// <summary>
    /// Entering Prepare builds terrain and tanks and starts the review. RoundNumber starts at 1,
    /// which is not a multiple of 3, so no animals spawn. The HUD nickname setup runs later through
    /// the Scheduler, after Start returns.
    /// </summary>
    protected virtual void Start()
    {
        CounterID = 0;

        CurrentLevelState = LevelState.Prepare;
        CameraFollow = true;
        RoundNumber = 1;

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            InitHUDWithNicknames();
        }, 0);

        IsCalledPostDeathPopup = false;
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable. Every enable also counts one
    /// more match in the current session.
    /// </summary>
    protected virtual void OnEnable()
    {
        GameScreen.OnEmojiButtonPressed += GameScreen_OnEmojiButtonPressed;
        TerrainManager.OnTerrainChanged += TerrainManager_OnTerrainChanged;
        BonusManager.OnAllBoxDropped += BonusManager_OnAllBoxDropped;
        CustomGUI.OnDebugGUI += CustomGUI_OnDebugGUI;
        LLTapdaqManager.OnTapdaqInterstitialFinish += LLTapdaqManager_OnTapdaqInterstitialFinish;
        LLTapdaqManager.OnTapdaqInterstitialShow += LLTapdaqManager_OnTapdaqInterstitialShow;

        SingletonMonoBehaviour<ProgressManager>.Instance.CurrentSessionMatchesCount++;
    }

    /// <summary>
    /// Sends the finish analytics with the stored result, which is reported as "leaving" when no
    /// win, defeat or draw was recorded.
    /// </summary>
    protected virtual void OnDisable()
    {
        GameScreen.OnEmojiButtonPressed -= GameScreen_OnEmojiButtonPressed;
        TerrainManager.OnTerrainChanged -= TerrainManager_OnTerrainChanged;
        BonusManager.OnAllBoxDropped -= BonusManager_OnAllBoxDropped;
        CustomGUI.OnDebugGUI -= CustomGUI_OnDebugGUI;
        LLTapdaqManager.OnTapdaqInterstitialFinish -= LLTapdaqManager_OnTapdaqInterstitialFinish;
        LLTapdaqManager.OnTapdaqInterstitialShow -= LLTapdaqManager_OnTapdaqInterstitialShow;

        SingletonMonoBehaviour<AdvertisingManager>.Instance.HideBanner();
        SendMatchFinishEvent(levelType);

        if (currentPositiveFeedback != null)
        {
            Destroy(currentPositiveFeedback.gameObject);
            currentPositiveFeedback = null;
        }
    }

    protected virtual void Update()
    {
        // The timer runs on scaled frame time, so speeding up Time.timeScale also shortens turns.
        if (IsTimerActive && isTimerEnable)
        {
            UpdateTimer(Time.deltaTime);
        }
    }

    /// <summary>
    /// During shoot states, projectiles advance only once every living tank of the acting team is
    /// ready. When no live projectile remains, deaths from the shot are resolved before the switch
    /// to EffectDelay.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        switch (CurrentLevelState)
        {
            case LevelState.FirstTeamShoot:
            case LevelState.SecondTeamShoot:
                {
                    if (IsTeamReady(CurrentTeam))
                    {
                        UpdateWeapon(Time.fixedDeltaTime * weaponTimeScale);

                        if (IsWeaponCanceled())
                        {
                            for (int i = Tanks.Count - 1; i >= 0; --i)
                            {
                                // Resolves each tank that is dead now but had nonzero health at
                                // the start of the turn, so no death is handled twice.
                                if (!Tanks[i].IsAlive && Tanks[i].LastHealthPoints != 0)
                                {
                                    OnTankDeath(Tanks[i]);
                                }
                            }

                            CurrentLevelState = LevelState.EffectDelay;
                        }
                        else if (CameraFollow)
                        {
                            CameraController.UpdateCamera(CurrentTeam, PlayerTank, weapons, CurrentTeam[0]);
                        }
                    }
                    break;
                }
            case LevelState.FirstTeamTargeting:
            case LevelState.SecondTeamTargeting:
                {
                    // The camera follows the current tank only on the player's turn while the
                    // player's tank lives; otherwise it focuses on the acting team's first tank.
                    if (CurrentTeam == PlayerTeam && PlayerTank.IsAlive)
                    {
                        CameraController.UpdateCamera(CurrentTeam, PlayerTank, weapons, CurrentTank);                         
                    }
                    else
                    {
                        CameraController.UpdateCamera(CurrentTeam, PlayerTank, weapons, CurrentTeam[0]);
                    }

                    EffectOnTerrainManager.CustomUpdate(RoundActivationType.DuringRound);
                    
                    break;
                }
            // Projectiles still in flight keep moving after the match is decided.
            case LevelState.PreFinish:
                UpdateWeapon(Time.fixedDeltaTime * weaponTimeScale);
                break;
        }

        if (SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen != null && CameraController != null 
            && SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen != null && CurrentLevelState != LevelState.None)
        {
            SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.CustomUpdate();
        }

        if (PlayerTank.TrajectoryDrawer.isActiveAndEnabled)
        {
            PlayerTank.TrajectoryDrawer.CustomUpdate(Time.fixedDeltaTime);
        }

        CameraController.CustomUpdate(Time.fixedDeltaTime);
    }

    void LateUpdate()
    {
        // Runs after the camera has moved this frame, so the background parallax uses the final
        // camera position and scale.
        if (terrainManager.CurrentTerrain != null)
        {
            terrainManager.CurrentTerrain.UpdateBackground(CameraController.Position, CameraController.RelativeScale);
        }

        UpdateGUIObjects();
    }

    #endregion

    #region - Private methods

    public void ShowBanner()
    {
        if (LevelType != LevelType.LevelTutorial && !SingletonMonoBehaviour<ProgressManager>.Instance.NoAdsBought)
        {
            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowBanner();
        }
    }

    private void UpdateTanksPositions(bool isOnStart = false)
    {
        // Does work only when called with true; the terrain-change handler passes false and so
        // repositions nothing.
        if (isOnStart == true)
        {
            foreach (Tank tank in Tanks)
            {
                tank.Engine.UpdatePosition(isOnStart, false);
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame in which the tanks were instantiated before placing them on
    /// the terrain.
    /// </summary>
    protected IEnumerator UpdateTanksPositionAfterFrame()
    {
        yield return new WaitForEndOfFrame();
        UpdateTanksPositions(true);
    }

    /// <summary>
    /// Launches the shot: each living tank of the acting team hands its first loaded weapon to the
    /// in-flight list. Human tanks, and every tank in Multiplayer, get launch parameters here; AI
    /// tanks got theirs in AIShoot.
    /// </summary>
    private void SetActiveWeapons()
    {
        foreach (Tank tank in CurrentTeam)
        {
            if (tank == CurrentTank)
            {
                tank.AimCircle.SetPrevious();
            }
            
            WeaponGeneral weapon = tank.Weapons.FirstObject();

            if (weapon != null && tank.IsAlive)
            {
                // The mode check reads LevelManager's current type, not this level's levelType.
                if (!tank.IsAI || SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.Multiplayer)
                {
                    weapon.SetStartMoveParametrs(tank.WeaponAngle, windVelocity, 0, tank.WeaponDragRatio);
                }

                tank.BarrelAngle = tank.WeaponAngle;

                if (!weapon.MusntPlayShotTankAnimation)
                {
                    tank.Fire();
                }

                weapons.Add(weapon);
                tank.Weapons.Remove(weapon);
            }
        }

        foreach (WeaponGeneral weapon in weapons)
        {
            weapon.PrepareBeforeShoot();
        }
    }

    /// <summary>
    /// True when no projectile is still live, including when the list is empty. In that case every
    /// living tank loses its ready flag, so the next Fire waits until the tanks are ready again.
    /// </summary>
    protected virtual bool IsWeaponCanceled()
    {
        bool isWeaponCanceled = true;

        for (int i = 0; i < weapons.Count; i++)
        {
            WeaponGeneral weapon = weapons[i];
            if (!weapon.IsNeedDestroy)
            {
                isWeaponCanceled = false;
                break;
            }
        }

        if (isWeaponCanceled)
        {
            for (int i = 0; i < Tanks.Count; i++)
            {
                if (Tanks[i].IsAlive)
                {
                    Tanks[i].IsReadyForShot = false;
                }
            }
        }

        return isWeaponCanceled;
    }

    bool IsTeamAlive(List<Tank> team)
    {
        bool isTeamAlive = false;
        foreach (Tank tank in team)
        {
            if (tank.IsAlive)
            {
                isTeamAlive = true;
                break;
            }
        }
        return isTeamAlive;
    }

    protected int AliveInTeamCount(List<Tank> team)
    {
        int aliveInTeamCount = 0;
        foreach (Tank tank in team)
        {
            if (tank.IsAlive)
            {
                aliveInTeamCount++;
            }
        }
        return aliveInTeamCount;
    }

    void CreateTerrain()
    {
        newTerrain = terrainManager.CreateTerrain(terrainManager.CurrentBackgroundType, 0);
        newTerrain.transform.parent = transform;
        newTerrain.transform.localScale = Vector3.one;
        newTerrain.transform.localPosition = terrainLocalPosition;
    }

    /// <summary>
    /// The initial camera target is a random second-team tank.
    /// </summary>
    void CreateCamera(GameObject terrain)
    {
        TerrainBase terrainBase = terrain.GetComponent<TerrainBase>();
        LevelCameraSettings verticalSettings = terrainBase.VerticalLevelCameraSettings;
        LevelCameraSettings horizontalSettings = terrainBase.HorizontalLevelCameraSettings;
        CameraController.SetStartCameraSettings(verticalSettings, horizontalSettings, SecondTeamTanks.RandomObject());
    }

    /// <summary>
    /// Walks backwards so RemoveAt is safe. A projectile is destroyed when it is flagged, when it
    /// is more than 300 units beyond a horizontal weapon border, or when it is at or beyond the
    /// bottom or top border.
    /// </summary>
    void UpdateWeapon(float deltaTime)
    {
        for (int i = weapons.Count - 1; i >= 0; i--)
        {
            WeaponGeneral weapon = weapons[i];
            if (weapon != null)
            {
                weapon.UpdateWeapon(deltaTime);
                Vector3 position = weapon.CachedTransform.position;
    
                if (position.x <= terrainManager.CurrentTerrain.LeftWeaponBorder - 300 ||
                    position.x >= terrainManager.CurrentTerrain.RightWeaponBorder + 300 ||
                    position.y <= terrainManager.CurrentTerrain.DownBorder ||
                    position.y >= terrainManager.CurrentTerrain.UpBorder ||
                    weapon.IsNeedDestroy)
                {
                    weapon.IsNeedDestroy = true;
                    Destroy(weapon.gameObject);
                    weapons.RemoveAt(i);
                }
            }
        }
        RebuildWeapons();
    }

    /// <summary>
    /// Loads one weapon into each tank. An empty or null list falls back to BigShot. An AI that
    /// must miss takes its first non-rare weapon, or a random one if all are rare. Every other tank
    /// takes the first weapon in its list.
    /// </summary>
    protected virtual void TakeWeapon(List<Tank> tanks)
    {
        for (int i = 0; i < tanks.Count; i++)
        {
            WeaponGeneral weapon = null;
            List<WeaponBarInfo> currentSessionWeapon = tanks[i].IsAI ? tanks[i].AI.AvailableWeapons() : tanks[i].AvailableWeapons;
                
            if (ObjectExtension.IsNull(currentSessionWeapon) || currentSessionWeapon.Count == 0)
            {
                CustomDebug.LogWarning("Weapon list is NULL or empty");
                weapon = CharacterManager.WeaponByType(WeaponType.BigShot);
            }
            else
            if (tanks[i].IsAI && tanks[i].AI.IsMustMiss)
            {
                foreach (WeaponBarInfo info in currentSessionWeapon)
                {
                    if (!info.isRare)
                    {
                        weapon = CharacterManager.WeaponByType(info.type);
                        break;
                    }
                }

                if (weapon == null)
                {
                    weapon = CharacterManager.WeaponByType(currentSessionWeapon.RandomObject().type);
                }
            }
            else
            {
                weapon = CharacterManager.WeaponByType(currentSessionWeapon.FirstObject().type);
            }
            
            if (weapon == null)
            {
                CustomDebug.LogWarning("WEAPON IS NULL");
            }
            tanks[i].ChangeWeapon(weapon, -1);
        }
    }

    protected void SetActiveGUIObjects(LevelState levelState)
    {
        bool isTargetState = levelState == LevelState.FirstTeamTargeting || levelState == LevelState.SecondTeamTargeting;
        SetActiveGUIObjectsForTanksTeam(firstTeamTanks, isTargetState, levelState);
        SetActiveGUIObjectsForTanksTeam(secondTeamTanks, isTargetState, levelState);
    }

    /// <summary>
    /// The player's status panel is drawn at 2.1 scale and the others at 1.7.
    /// </summary>
    void SetActiveGUIObjectsForTanksTeam(List<Tank> tanksTeam, bool isTargetState, LevelState levelState)
    {
        for (int i = 0; i < tanksTeam.Count; i++)
        {
            if (tanksTeam[i].IsPlayerTank)
            {
                tanksTeam[i].TankInfo.transform.localScale = new Vector3(2.1f, 2.1f, 1f);
                tanksTeam[i].TargetInfo.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            }
            else
            {
                tanksTeam[i].TankInfo.transform.localScale = new Vector3(1.7f, 1.7f, 1f);
            }

            // True when the current tank belongs to the team whose targeting state is given.
            var currentTargetingTeamEmpty = ((levelState == LevelState.FirstTeamTargeting) && firstTeamTanks.Contains(CurrentTank)) ||
                                            ((levelState == LevelState.SecondTeamTargeting) && secondTeamTanks.Contains(CurrentTank));
            if (tanksTeam[i].TrajectoryDrawer != null && tanksTeam[i].TargetInfo != null && tanksTeam[i].TankInfo != null)
            {
                bool isTankAtRest = tanksTeam[i].MovingState == MovingState.None;
                // The trajectory is shown only for a living player tank at rest during its own
                // team's targeting. The aim info is shown only for the current player tank in that
                // state. Status panels are shown only in Tournament mode.
                tanksTeam[i].TrajectoryDrawer.gameObject.SetActive(tanksTeam[i].IsPlayerTank && currentTargetingTeamEmpty && tanksTeam[i].IsAlive && isTankAtRest);
                tanksTeam[i].TargetInfo.gameObject.SetActive(tanksTeam[i] == CurrentTank && tanksTeam[i].IsPlayerTank && isTargetState && tanksTeam[i].IsAlive && currentTargetingTeamEmpty);

                tanksTeam[i].TankInfo.gameObject.SetActive(tanksTeam[i].IsAlive && LevelType == LevelType.LevelTournament);
            }

            if (!tanksTeam[i].IsAlive)
            {
                tanksTeam[i].TankInfo.SetActiveHealthBar(false);
            }
        }
    }

    /// <summary>
    /// Plays the opening camera sequence: an overview shot, a slide to the right team, then one to
    /// the left team. It ends by enabling input and entering BonusTime, after which dropping bonus
    /// boxes leads into the first targeting state.
    /// </summary>
    protected virtual IEnumerator ReviewTanks()
    {
        CameraController.ChangeCameraStateIgnorePriority(CameraState.TweenPosition);

        CameraController.SetPositionScale(CameraInfo.SetCamera(1.6f, Vector3.up * 4000, 10, 0, null, CameraTweenType.Linear, CameraTweenType.Default, CameraState.TweenPosition, 0f, true));
        if (LevelOnLoad != null)
        {
            LevelOnLoad.Invoke();
        }

        if (SingletonMonoBehaviour<LevelManager>.Instance.ShouldViewWeaponIconSequence)
        {
            // Leaves time for the weapon icon sequence, 3.7 s in hot-seat mode and 3 s otherwise.
            yield return new WaitForSeconds(LevelType == LevelType.OneVsOneLevel ? 3.7f : 3f);
        }

        CameraController.SetPositionTank(CameraInfo.SetCamera(startTankReviewSlideDuration, Vector3.zero, CameraController.StartCameraScale, 0f, SecondTeamTanks, CameraTweenType.Default, CameraTweenType.Default, CameraState.TweenPosition, 0f, true));
        if (OnRightTeamShow != null)
        {
            OnRightTeamShow.Invoke();
        }

        // One extra second is added when weapon icons fly to the right-hand tank: in hot-seat
        // mode, or in Multiplayer when the player is on the second team.
        bool isWeaponsFlyToRightTank = (LevelType == LevelType.OneVsOneLevel) || ((LevelType == LevelType.Multiplayer) && (PlayerTeam == SecondTeamTanks));
        yield return new WaitForSeconds(startTankReviewSlideDuration + (isWeaponsFlyToRightTank ? 1f : 0f));

        CameraController.SetPositionTank(CameraInfo.SetCamera(startTankReviewSlideDuration, Vector3.zero, CameraController.StartCameraScale, 0f, FirstTeamTanks, CameraTweenType.Default, CameraTweenType.Default, CameraState.TweenPosition, 0f, true));
        if (OnLeftTeamShow != null)
        {
            OnLeftTeamShow.Invoke();
        }
        yield return new WaitForSeconds(startTankReviewSlideDuration);

        GUIManager.InputEnable(this);
        CurrentLevelState = LevelState.BonusTime;
    }

    /// <summary>
    /// Moves both the base collider and the tank itself to the given layer. Targeting entry puts
    /// the acting team on "CurrentTank" and the other on "Tank".
    /// </summary>
    void SetTankLayer(List<Tank> team, int layer)
    {
        foreach (Tank tank in team)
        {
            tank.TankBaseCollider.layer = layer;
            tank.ChangeTankLayer(layer);
        }
    }

    /// <summary>
    /// Tanks that are alive and inside the radius get the given freeze. Every other tank has its
    /// speed-decrease freeze released.
    /// </summary>
    void FreezeTeam(List<Tank> team, DamageInfo explosionInfo, FreezeType freezeType)
    {
        for (int i = team.Count - 1; i >= 0; i--)
        {
            if (Vector3.Distance(team[i].CachedTransform.position, explosionInfo.position) < explosionInfo.radius && team[i].IsAlive)
            {
                team[i].Freeze(freezeType);
            }
            else
            {
                team[i].UnFreeze(FreezeType.DecreaseSpeed);
            }
        }
    }

    void UnFreezeTeam(List<Tank> team, DamageInfo explosionInfo, FreezeType freezeType)
    {
        for (int i = team.Count - 1; i >= 0; i--)
        {
            if (Vector3.Distance(team[i].CachedTransform.position, explosionInfo.position) < explosionInfo.radius && team[i].IsAlive)
            {
                team[i].UnFreeze(freezeType);
            }
        }
    }

    void TankHealthBarsApplyDamage()
    {
        for (int i = 0; i < Tanks.Count; i++)
        {
            StartCoroutine(Tanks[i].TankInfo.BackHealthBarApplyDamage());
        }
    }

    /// <summary>
    /// The player's tank refills in animated steps, each step being the missing fuel divided by the
    /// step count: max 100 and current 40 give 60 / 30 = 2 per step. Other tanks get an instant
    /// percent refill.
    /// </summary>
    void IncreaseTanksFuelVoulume(List<Tank> tanks)
    {
        for (int i = 0; i < tanks.Count; i++)
        {
            if (tanks[i].IsPlayerTank)
            {
                if (tanks[i].Engine.GasTankVolume != tanks[i].Engine.MaxGasTankVolume)
                {
                    StartCoroutine(IncreaseFuel(tanks[i], (tanks[i].Engine.MaxGasTankVolume - tanks[i].Engine.GasTankVolume) / numberOfFuelUpdate));
                }
                else
                {
                    SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.UpdateFuelProgresBarVolume(tanks[i], false);
                }
            }
            else
            {
                tanks[i].Engine.InscreaseGasTankVoulumeForPercent(gasTankVolumeIncreasePercent, true);
            }
        }
    }

    /// <summary>
    /// After half a second, applies one step per wait. If the tank starts moving, one last step is
    /// applied with the flag set to true and the loop stops. The bar always gets a final update.
    /// </summary>
    IEnumerator IncreaseFuel(Tank tank, float stepIncrease)
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < numberOfFuelUpdate; i++)
        {
            if (tank.MovingState == MovingState.None)
            {
                tank.Engine.InscreaseGasTankVoulumeForPercent(stepIncrease, false);
                SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.UpdateFuelProgresBarVolume(tank, false);
                yield return new WaitForSeconds(fuelInreaseTime / numberOfFuelUpdate);
            }
            else
            {
                tank.Engine.InscreaseGasTankVoulumeForPercent(stepIncrease, true);
                break;
            }
        }
        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.UpdateFuelProgresBarVolume(tank, true);
    }

    string GetCurrentResultTypeForEventString()
    {
        var resultTypeString = "leaving";
        switch (resultType)
        {
            case ResultScreenType.Defeat:
                resultTypeString = "lose";
                break;
            case ResultScreenType.Win:
                resultTypeString = "win";
                break;
            case ResultScreenType.Draw:
                resultTypeString = "draw";
                break;
        }

        return resultTypeString;
    }

    string GetCurrentMatchTypeForEventString()
    {
        var matchTypeString = string.Empty;

        switch (LevelType)
        {
            case LevelType.LevelTournament:
                matchTypeString = "Tournament";
                break;
            case LevelType.LevelTutorial:
                matchTypeString = "Tutorial";
                break;
            case LevelType.Multiplayer:
                matchTypeString = "vsPlayer";
                break;
            case LevelType.OneVsOneLevel:
                matchTypeString = "vsFriend";
                break;
            case LevelType.VsAILevel:
                matchTypeString = "vsBot";
                break;
        }

        return matchTypeString;
    }

    /// <summary>
    /// Both teams dead counts as a win only if the first team was shooting. Deaths from a shot are
    /// resolved while that shoot state is still current.
    /// </summary>
    ResultScreenType GetResultTypeForOneVSOneLevel()
    {
        ResultScreenType result = ResultScreenType.Defeat;

        if (IsFirstTeamAlive && !IsSecondTeamAlive)
        {
            return ResultScreenType.Win;
        }

        if (!IsFirstTeamAlive && IsSecondTeamAlive)
        {
            return ResultScreenType.Defeat;
        }

        if (!IsFirstTeamAlive && !IsSecondTeamAlive)
        {
            return CurrentLevelState == LevelState.FirstTeamShoot ? ResultScreenType.Win : ResultScreenType.Defeat;
        }

        return result;
    }

    #endregion

    #region - Protected methods

    /// <summary>
    /// Nicknames come from the tanks in Multiplayer, fixed labels in hot-seat mode, and tank plus
    /// tournament names in Tournament; other modes show empty labels.
    /// </summary>
    protected void InitHUDWithNicknames()
    {
        string leftNickname = null;
        string rightNickname = null;

        if (LevelType == LevelType.Multiplayer)
        {
            leftNickname = firstTeamTanks.FirstObject().Nickname;
            rightNickname = secondTeamTanks.FirstObject().Nickname;
        }
        else if (LevelType == LevelType.OneVsOneLevel)
        {
            leftNickname = "PLAYER 1";
            rightNickname = "PLAYER 2";
        }
        else if (LevelType == LevelType.LevelTournament)
        {
            GUITank guiTank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(PlayerTank.TankType);
            leftNickname = guiTank.TankName;
            rightNickname = TournamentCell.GetTournamentName(levelManager.CurrentChoosedTournament.number);
        }
        else
        {
            leftNickname = string.Empty;
            rightNickname = string.Empty;
        }

        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.InitHUDWithNicknames(leftNickname, rightNickname);
    }

    protected void OnTankDeathEventCall(Tank tank)
    {
        if (OnTankDeathEvent != null)
        {
            OnTankDeathEvent.Invoke(tank);
        }
    }

    /// <summary>
    /// Does nothing while a revive is pending. Once either team has no living tank, it stores the
    /// result, enters PreFinish and schedules Finish after the given delay.
    /// </summary>
    protected virtual void CheckOnLevelEnd(float delay)
    {
        if (!isPlayerDieByAI)
        {
            if (AliveInTeamCount(FirstTeamTanks) == 0 || AliveInTeamCount(SecondTeamTanks) == 0)
            {
                if (LevelType == LevelType.OneVsOneLevel)
                {
                    resultType = GetResultTypeForOneVSOneLevel();
                }
                else
                {
                    resultType = GetResultType();
                }

                SingletonMonoBehaviour<LevelManager>.Instance.LastLevelResultType = resultType;
                CurrentLevelState = LevelState.PreFinish;

                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                    {
                        CurrentLevelState = LevelState.Finish;
                    }, delay);
            }
        }
    }

    /// <summary>
    /// A win when the player's team still has a living tank; otherwise a defeat.
    /// </summary>
    protected ResultScreenType GetResultType()
    {
        return (PlayerTeam == FirstTeamTanks && IsFirstTeamAlive) || (PlayerTeam == SecondTeamTanks && IsSecondTeamAlive)
            ? ResultScreenType.Win
            : ResultScreenType.Defeat;
    }

    /// <summary>
    /// Hands the turn to the other team's targeting state. The ToughNut feedback is shown once per
    /// level, when the first team's turn follows a shot that damaged the player's tank. The damage
    /// flag is cleared on every call.
    /// </summary>
    protected virtual void EnableTargeting()
    {
        CurrentLevelState = (CurrentTeam == firstTeamTanks ? LevelState.SecondTeamTargeting : LevelState.FirstTeamTargeting);
        if (CurrentLevelState == LevelState.FirstTeamTargeting && PlayerTank.IsPlayerTankToughNut && wasDamageApplied && !wasToughNutShowed)
        {
            wasToughNutShowed = true;
            CurrentPositiveFeedback.StartAnimationFeedback(PositiveFeedbackType.ToughNut);
        }
        wasDamageApplied = false;
    }

    /// <summary>
    /// Right-side tanks get the average weapon level for the first team's first tank type;
    /// left-side tanks pass -1.
    /// </summary>
    protected virtual void SetAvailableWeapons(Tank tank, bool isRight, List<WeaponBarInfo> currentSessionWeapon)
    {
        if (isRight)
        {
            tank.SetAvailableWeapons(currentSessionWeapon, SingletonMonoBehaviour<ContentManager>.Instance.AverageWeaponLevelForTank(FirstTeamTanks[0].TankType));
        }
        else
        {
            tank.SetAvailableWeapons(currentSessionWeapon, -1);
        }
    }

    /// <summary>
    /// Builds both teams and picks the random player index first. Driver IDs combine a team prefix
    /// with the loop index, e.g. "driverId10" for the first left tank. The match-start analytics
    /// are sent once both teams exist.
    /// </summary>
    protected virtual void FillListTankTypes()
    {
        tankNumbrer = UnityEngine.Random.Range(0, firstTeamTanksTypePrefab.Length);

        List<string> availableTankNicknames = new List<string>(placeholderTankNicknames);
        for (int i = 0; i < firstTeamTanksTypePrefab.Length; i++)
        {
            TankType tankType = levelManager.CurrentSessionTankTypeLeftPlayer;
            Tank tankPrefab = this.CharacterManager.TankByType(tankType);
            string tankNickname = null;
            if (availableTankNicknames.Count > 0)
            {
                int i_name = Random.Next(availableTankNicknames.Count - 1);
                tankNickname = availableTankNicknames[i_name];
                availableTankNicknames.RemoveAt(i_name);
            }
            string driverId = "driverId1" + i.ToString();
            // The spawn border comes from the current terrain and, in early battles, is scaled
            // (see GetTankPosition).
            float xPosition = GetTankPosition(true);
            Tank currentTank = CreateTank(tankPrefab, driverId, false, firstTeamTanks, xPosition);
            currentTank.Nickname = (tankNickname == null) ? "player" : tankNickname;
            
            SetAvailableWeapons(currentTank, false, SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionWeaponLeftPlayer);
            currentTank.NewWeaponTypes = cachedProgressManager.NewOpenNotPlayedWeapons;
        }
        
        for (int i = 0; i < secondTeamTanksTypePrefab.Length; i++)
        {
            Tank tankPrefab = this.CharacterManager.TankByType(levelManager.CurrentSessionTankTypeRightPlayer);
           
            string tankNickname = null;
            if (availableTankNicknames.Count > 0)
            {
                int i_name = Random.Next(availableTankNicknames.Count - 1);
                tankNickname = availableTankNicknames[i_name];
                availableTankNicknames.RemoveAt(i_name);
            }
            
            string driverId = "driverId2" + i.ToString();
            float xPosition = GetTankPosition(false);
            Tank currentTank = CreateTank(tankPrefab, driverId, true, secondTeamTanks, xPosition, LevelType == LevelType.VsAILevel);
            currentTank.Nickname = (tankNickname == null) ? "player" : tankNickname;

            SetAvailableWeapons(currentTank, true, SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionWeaponRightPlayer);
            currentTank.NewWeaponTypes = cachedProgressManager.NewOpenNotPlayedWeapons;
        }

        SendMatchStartEvent(LevelType);
    }

    /// <summary>
    /// If no weapon is selected yet, the first available weapon is selected by default. A rare
    /// weapon with more than one shot is replaced by a copy with one shot fewer (3 becomes 2). At
    /// one shot it is removed from the tank's lists, and a random remaining weapon becomes the
    /// selection.
    /// </summary>
    protected void RemoveUsedWeapon(Tank tank)
    {
        List<WeaponBarInfo> availableWeapons = tank.AvailableWeapons;
     
        if (tank.LastSelectedWeaponInfo == null)
        {
            tank.LastSelectedWeaponInfo = new AccountInfoWeapon();
            tank.LastSelectedWeaponInfo.type = availableWeapons[0].type;
            tank.LastSelectedWeaponInfo.level = levelManager.GetLevelWeaponByType((int)availableWeapons[0].type);
        }

        for (var i = 0; i < availableWeapons.Count; i++)
        {
            if (availableWeapons[i].type == tank.LastSelectedWeaponInfo.type && availableWeapons[i].isRare)
            {
                if (availableWeapons[i].availableShootsCount > 1)
                {
                    var newInfo = new WeaponBarInfo();
                    newInfo.type = availableWeapons[i].type;
                    newInfo.availableShootsCount = availableWeapons[i].availableShootsCount - 1;
                    newInfo.isRare = true;
                    newInfo.level = availableWeapons[i].level;
                    availableWeapons[i] = newInfo;
                }
                else
                {
                    if (tank.WeaponTypes.Contains(availableWeapons[i].type))
                    {
                        tank.WeaponTypes.Remove(availableWeapons[i].type);
                    }
                    availableWeapons.Remove(availableWeapons[i]);
                    if (availableWeapons.Count > 0)
                    {
                        tank.LastSelectedWeaponInfo.type = availableWeapons.RandomObject().type;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Runs after the tanks exist, because CreateCamera picks one of the second-team tanks.
    /// </summary>
    protected virtual void LastPrepare()
    {
        CreateCamera(newTerrain);
        StartCoroutine(ReviewTanks());
    }

    /// <summary>
    /// Entry work for each state, run from the CurrentLevelState setter before the new state is
    /// stored. Input disabled during Prepare is turned back on by whatever state follows it.
    /// </summary>
    protected virtual void ChangeLevelStateOldNew(LevelState previousState, LevelState modeState)
    {
        if (previousState == LevelState.Prepare)
        {
            GUIManager.InputEnable(this);
        }

        switch (modeState)
        {
            case LevelState.Prepare:
                {
                    // Records the first match of a session (one hour or more since the last one)
                    // and restarts the session clock; UpdateCurrentTank reads this flag to make AI
                    // miss.
                    isFirstMatchBySession = IsFirstMatchBySession;
                    if (isFirstMatchBySession)
                    {
                        cachedProgressManager.LastSession = SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet;
                    }
                    GUIManager.InputDisable(this);

                    CreateTerrain();
                    FillListTankTypes();
                    // Clears weapon selections so RemoveUsedWeapon falls back to each tank's first
                    // available weapon.
                    foreach (Tank tank in Tanks)
                        tank.LastSelectedWeaponInfo = null;
                    StartCoroutine(UpdateTanksPositionAfterFrame());

                    // The first team always takes the first turn, starting from its first tank.
                    CurrentTank = firstTeamTanks.FirstObject();
                    CurrentTeam = firstTeamTanks;
                    SetTankLayer(firstTeamTanks, LayerMask.NameToLayer("CurrentTank"));
                    SetTankLayer(secondTeamTanks, LayerMask.NameToLayer("Tank"));
                    LastPrepare();
                    break;
                }

            case LevelState.ShowingDamage:
                damageInfoOverTankController.ShowRoundDamageInfoOnTank(Tanks);
                break;

            case LevelState.BonusTime:
                break;

            case LevelState.FirstTeamTargeting:
                if ((isTimerEnable) && (LevelType != LevelType.Multiplayer))
                {
                    // Restarts the turn timer at the full duration, except in Multiplayer.
                    IsTimerActive = true;
                    CurrentTimerTime = TimerDuration;
                }
                SetTankLayer(firstTeamTanks, LayerMask.NameToLayer("CurrentTank"));
                SetTankLayer(secondTeamTanks, LayerMask.NameToLayer("Tank"));
                // Picks the current tank, loads weapons, rolls the wind and snapshots every tank's
                // health for this turn.
                ChangeOnTargetState(firstTeamTanks, modeState);
                IncreaseTanksFuelVoulume(firstTeamTanks);
                ResetTargetingOnTanks();
                CurrentTimeScale = defaultTimeScale;
                break;

            case LevelState.SecondTeamTargeting:
                if ((isTimerEnable) && (LevelType != LevelType.Multiplayer))
                {
                    IsTimerActive = true;
                    CurrentTimerTime = TimerDuration;
                }
                SetTankLayer(firstTeamTanks, LayerMask.NameToLayer("Tank"));
                SetTankLayer(secondTeamTanks, LayerMask.NameToLayer("CurrentTank"));
                ChangeOnTargetState(secondTeamTanks, modeState);
                IncreaseTanksFuelVoulume(secondTeamTanks);
                ResetTargetingOnTanks();
                wasHitDamageInRound = 0;
                CurrentTimeScale = defaultTimeScale;
                break;

            // Starts a shot: resets the hit counters and bell index, speeds up time, stops the
            // turn timer and launches the weapons.
            case LevelState.FirstTeamShoot:
            case LevelState.SecondTeamShoot:
                wasHitDamageInRound = 0;
                wasHitDamagePlayerTankInRound = 0;
                currentBellIndex = 0;
                CurrentTimeScale = accelerationTimeScale;
                if (isTimerEnable)
                {
                    IsTimerActive = false;
                }
                SetActiveWeapons();
                break;

            case LevelState.Finish:
                SingletonMonoBehaviour<LevelManager>.Instance.LastLevelType = LevelType;
                // Clears the new-weapon flags for weapons the player used this match.
                cachedProgressManager.RemoveNewPlayedWeapon(PlayerTank.PlayedWeapons);
                GUIManager.InputEnable(this);
                FinishActions();
                break;

            case LevelState.PreFinish:
                MultiplayerDamageInfo.HandleRoundDamageInfo();
                GUIManager.InputDisable(this);
                break;

            // Plays the miss sound when the shot just finished by the player's team counted no
            // hits, unless the weapon was a Nuke. Input is re-enabled and BonusTime follows after
            // effectViewDelay.
            case LevelState.EffectDelay:
                if (wasHitDamageInRound == 0)
                {
                    if (SingletonMonoBehaviour<AudioManager>.Instance.IsSoundsEnabled)
                    {
                        if (((previousState == LevelState.FirstTeamShoot) && (PlayerTeam == firstTeamTanks)) ||
                            ((previousState == LevelState.SecondTeamShoot) && (PlayerTeam == secondTeamTanks)))
                        {
                            if (lastFireWeaponType != WeaponType.Nuke)
                            {
                                SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey("miss");
                            }
                        }
                    }
                }

                GUIManager.InputEnable(this);
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                    {
                        CurrentLevelState = LevelState.BonusTime;
                    }, effectViewDelay);

                break;
        }

        // Refreshes tank HUD visibility for whichever state was entered.
        SetActiveGUIObjects(modeState);
    }


    /// <summary>
    /// On expiry during targeting, the HUD is hidden and every tank is marked ready. ForcedShoot
    /// then switches to the other team's targeting state, so the turn passes without a shot.
    /// </summary>
    protected virtual void UpdateTimer(float deltaTime)
    {
        CurrentTimerTime -= deltaTime;

        if (CurrentLevelState == LevelState.FirstTeamTargeting ||
                    CurrentLevelState == LevelState.SecondTeamTargeting)
        {
            SetTimerAmount();
            if (CurrentTimerTime <= 0)
            {
                SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.DeactiveHudOnFire();
                ForcedTargeting();
                ForcedShoot();
                IsTimerActive = false;
            }
        }
    }

    protected virtual void ForcedTargeting()
    {
        foreach (Tank tank in CurrentTeam)
        {
            tank.IsReadyForShot = true;
        }
    }

    protected virtual void ResetTargetingOnTanks()
    {
        foreach (Tank tank in CurrentTeam)
        {
            tank.IsTargetingNow = false;
        }
    }

    protected virtual void ForcedShoot()
    {
        if (CurrentLevelState != LevelState.FirstTeamShoot && CurrentLevelState != LevelState.SecondTeamShoot
                && CurrentLevelState != LevelState.Prepare && IsTeamReady(CurrentTeam))
        {
            CurrentLevelState = (CurrentTeam == firstTeamTanks ? LevelState.SecondTeamTargeting : LevelState.FirstTeamTargeting);
        }
    }

    protected virtual void SetTimerAmount()
    {
        // Example: 12.7 s left of 30 gives a fill of about 0.423 and a displayed 12.
        float amount = CurrentTimerTime / TimerDuration;
        var time = (int)CurrentTimerTime;
        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetTimerFillAmount(amount, time);
    }

    /// <summary>
    /// An AI tank must miss during the player's first or second battle when the player is at or
    /// below the health threshold or has less health than the AI. It must also miss in the first
    /// match of a session; the &amp;&amp; binds before ||, so the session case applies in any
    /// battle.
    /// </summary>
    protected virtual void UpdateCurrentTank(List<Tank> team)
    {
        CurrentTank = team.FirstObject();
        foreach (Tank tank in team)
        {
            if (tank.IsAI)
            {
				if ((cachedProgressManager.BattleCount == 1 || cachedProgressManager.BattleCount == 2) &&
                    (PlayerTank.HealthPoints <= minPlayerHPBeforeAINotMiss * PlayerTank.MaxHealthPoints || 
                     PlayerTank.HealthPoints < tank.HealthPoints) ||
                    isFirstMatchBySession)
                {
                    tank.AI.IsMustMiss = true;
                }
            }
        }
    }

    /// <summary>
    /// The order matters: the current tank is chosen before CurrentTeam changes, and the health
    /// snapshot taken last is the baseline the death checks compare against.
    /// </summary>
    protected virtual void ChangeOnTargetState(List<Tank> team, LevelState modeState)
    {
        UpdateCurrentTank(team);
        CurrentTeam = team;
        TakeWeapon(team);
        CameraFollow = true;
        GUIManager.InputEnable(this);
        windVelocity = RandomFloat(windLeftBorder, windRightBorder);
        foreach (Tank tank in tanks)
        {
            tank.LastHealthPoints = tank.HealthPoints;
        }
    }

    /// <summary>
    /// With no popup open, the game state moves on straight away (to the map after a tournament,
    /// otherwise to the result screen). With a popup open, the popups are cleared and the result
    /// screen waits for Popup_OnHide.
    /// </summary>
    protected virtual void FinishActions()
    {
        SingletonMonoBehaviour<ProgressManager>.Instance.BattleFinish(levelType, resultType == ResultScreenType.Win);

        if (GUIManager.ActivePopup == null)
        {
            SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = LevelType == LevelType.LevelTournament ? GameState.Map : GameState.Result;
        }
        else
        {
            GUIManager.ClearPopups();
            GUIPopup.OnHideActivePopup += Popup_OnHide;
        }        

        if (SingletonMonoBehaviour<AudioManager>.Instance.IsSoundsEnabled)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey(resultType == ResultScreenType.Win ? "victory" : "defeat");
        }
    }

    /// <summary>
    /// Spawns a tank beside its border, offset by one interval per living teammate plus one. With a
    /// left border at -5000 and an interval of 1500, the first tank lands at -3500 and the second
    /// at -2000; right tanks step inward the same way.
    /// </summary>
    protected Tank CreateTank(Tank tankPrefab, string driverId, bool isSecondTeam, List<Tank> team, float xSpawnPos, bool shouldAddAi = false)
    {
        var tank = Instantiate(tankPrefab);

        tank.DriverID = driverId;

        if (isSecondTeam)
        {
            tank.FlipTank(isSecondTeam);
        }
        

        tank.CachedTransform.parent = transform;
        tank.transform.localPosition = new Vector3(xSpawnPos + ((isSecondTeam) ? -1f : 1f) * tankXInterval * (team.FindAll(item => { return item.IsAlive; }).Count + 1), tankYPositon, tankZPositon);
        
        // The AI component is added before InitializeTank, so initialization already sees it.
        if (shouldAddAi)
        {
            AddAi(tank);
        }

        tank.InitializeTank();

        // Right-team tanks are flipped and aim at 135 degrees; left-team tanks aim at 45 degrees.
        // Both start at half strength, and their aim widgets are synced to these values.
        if (isSecondTeam)
        {
            tank.IsRightTank = true;
            tank.WeaponAngle = DEFAULT_ANGLE_RIGHT_TEAM;
            tank.WeaponDragRatio = DEFAULT_VELOCITY_RATIO;
            tank.BarrelAngle = DEFAULT_ANGLE_RIGHT_TEAM;
            tank.TargetBarrelAngle = DEFAULT_ANGLE_RIGHT_TEAM;
            tank.TargetInfo.SetTargetInfo(tank.BarrelAngle, tank.WeaponDragRatio);
            tank.AimCircle.SetAim(tank.BarrelAngle, tank.WeaponDragRatio);
            tank.TrajectoryDrawer.SetAim(tank.BarrelAngle, tank.WeaponDragRatio, 20f);
        }
        else
        {
            tank.IsRightTank = false;
            tank.WeaponAngle = DEFAULT_ANGLE_LEFT_TEAM;
            tank.WeaponDragRatio = DEFAULT_VELOCITY_RATIO;
            tank.BarrelAngle = DEFAULT_ANGLE_LEFT_TEAM;
            tank.TargetBarrelAngle = DEFAULT_ANGLE_LEFT_TEAM;
            tank.TargetInfo.SetTargetInfo(tank.BarrelAngle, tank.WeaponDragRatio);
            tank.AimCircle.SetAim(tank.BarrelAngle, tank.WeaponDragRatio);
            tank.TrajectoryDrawer.SetAim(tank.BarrelAngle, tank.WeaponDragRatio, 20f);
        }
        tank.Nickname = tankPrefab.Nickname;
        team.Add(tank);
        Tanks.Add(tank);

        tank.TankInfo.SetHealthBarColor(false);
        if (OnTankCreate != null)
        {
            OnTankCreate.Invoke(tank);
        }

        return tank;
    }

    /// <summary>
    /// Keeps each tank's aim circle, target info, status panel and trajectory pinned to the tank on
    /// screen, but only while the game screen is active.
    /// </summary>
    protected virtual void UpdateGUIObjects()
    {
        if (SingletonMonoBehaviour<GUIScreenManager>.Instance.ActiveScreen.Type == ScreenType.Game)
        {
            foreach (Tank tank in Tanks)
            {
                CalculatePositionFromGameToGUI(tank.AimCircle.transform, tank.Barrel.transform);
                CalculatePositionFromGameToGUI(tank.TargetInfo.transform, tank.CachedTransform.position, tank.TargetInfo.OffSetY, 0f, tank.BarrelAngle, tank.TargetInfo.SlideX);
                CalculatePositionFromGameToGUI(tank.TankInfo.transform, tank.transform, tank.TankInfo.OffSetY);
                CalculatePositionFromGameToGUI(tank.TrajectoryDrawer.transform, tank.transform);
            }
        }
    }

    protected void CalculatePositionFromGameToGUI(Transform objectTransform, Transform needFollowTransform, float offsetY = 0f, float offsetX = 0f)
    {
        CalculatePositionFromGameToGUI(objectTransform, needFollowTransform.position, offsetY, offsetX);
    }

    /// <summary>
    /// Projects a world point to the screen with the game camera, then back into GUI space with the
    /// GUI camera. It applies the pixel offsets and flattens z to 0.
    /// </summary>
    protected void CalculatePositionFromGameToGUI(Transform objectTransform, Vector3 needFollowPosition, float offsetY = 0f, float offsetX = 0f, float rotation = 0f, float slideValue = 0f)
    {
        var slide = Vector3.zero;
        var position = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint (CameraController.CachedCamera.WorldToScreenPoint (needFollowPosition) + Vector3.up * offsetY + Vector3.right * offsetX);

        // The slide is clamped to 0–180 degrees: 135 moves the point half the slide to the right,
        // 45 half to the left, and 90 the full slide to the left. A rotation of 0 skips the slide.
        if (rotation != 0 && slideValue != 0)
        {
            rotation = Mathf.Clamp(rotation, 0f, 180f);
            if (rotation > 90f)
            {
                slide = Vector3.right * slideValue * (1f - (rotation - 90f) / 90f);
            }
            else
            {
                slide = Vector3.left * slideValue * (1f - (90f - rotation) / 90f);
            }
            position += slide;
        }

        position.z = 0;
        objectTransform.position = position;
    }

    protected virtual void MultiplayerDownTap(WeaponGeneral weapon)
    {
    }

    /// <summary>
    /// Marks the tank as waiting for AI, resets its level, and adds an AI component with the
    /// default settings.
    /// </summary>
    protected AI AddAi(Tank tank)
    {
        tank.IsWaitAI = true;
        tank.ResetTankLevel();
        AI ai = tank.gameObject.AddComponent<AI>();
        AISettings aiSettings = AISettings.SetDefaultSettings(AIType.Default);
        ai.SetAISettings(aiSettings);
        return ai;
    }

    /// <summary>
    /// For the first six battles (BattleCount below 6), the spawn border is scaled by the terrain's
    /// offset factor; after that the raw border is used.
    /// </summary>
    protected virtual float GetTankPosition(bool isLeftTank)
    {
        int battleCount = SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount;
        TerrainBase currentTerrain = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain;
        if (battleCount < 6)
        {
            return isLeftTank ? currentTerrain.LeftTankSpawnBorder * currentTerrain.TankOffestByBorders : currentTerrain.RightTankSpawnBorder * currentTerrain.TankOffestByBorders;
        }
        return isLeftTank ? currentTerrain.LeftTankSpawnBorder : currentTerrain.RightTankSpawnBorder;

    }

    #endregion

    #region - Unity Events Listeners  & Callbacks 

    private void GameScreen_OnEmojiButtonPressed(EmojiAnimationType animationType, string driverID)
    {
        GetTankByID(driverID).TankEmoji.EmojiButtonPressed(animationType, driverID);
    }

    /// <summary>
    /// In round 1 the first team starts targeting directly; in later rounds EnableTargeting hands
    /// the turn to the other team. The switch waits 0.8 s if positive feedback is still showing.
    /// </summary>
    private void BonusManager_OnAllBoxDropped()
    {
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
            {
                if (RoundNumber == 1)
                {
                    CurrentLevelState = LevelState.FirstTeamTargeting;

                }
                else
                {
                    EnableTargeting();

                }
            }, CurrentPositiveFeedback.IsFeedbackActive ? 0.8f : 0f);
    }

    private void TerrainManager_OnTerrainChanged(Vector3 position, float radius)
    {
        UpdateTanksPositions(false);
    }

    /// <summary>
    /// The first player death in VsAILevel disables input and opens the revive popup after
    /// saveMeViewDelay; isPlayerDieByAI blocks the end-of-level check until then. Every other death
    /// goes straight to TankDeathFinish.
    /// </summary>
    protected virtual void OnTankDeath(Tank tank)
    {
        if (tank.IsPlayerTank &&
            LevelType == LevelType.VsAILevel &&
            !IsCalledPostDeathPopup)
        {
            IsCalledPostDeathPopup = true;
            isPlayerDieByAI = true;

            GUIManager.InputDisable(this);

            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                {
                    isPlayerDieByAI = false;

                    ShowPostDeathPopup();
                }, saveMeViewDelay);
        }
        else 
        {
            TankDeathFinish(tank);
        }
    }

    /// <summary>
    /// Opens the revive popup with a 10-second timer and enables its buttons; the gem button is
    /// active only when the player can pay.
    /// </summary>
    protected virtual void ShowPostDeathPopup()
    {
        GUIManager.ShowPopup(PopupType.YouDied);
        GUIManager.InputEnable(this);

        var popup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ReturnPopupWithId(PopupType.YouDied) as YouDiedPopup;
        popup.SetCoinsCount(tankReanimateGemsCount);
        popup.Timer.InitializeTimer(10, true);
        bool isActiveCoinsButton = cachedProgressManager.Gems >= tankReanimateGemsCount;
        popup.SetButtonsEnabled(true, isActiveCoinsButton, true,
            SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive);

        // Gem revive: restores the player's tank, clears the popups, deducts the gem cost and
        // checks for a level end after half the usual delay.
        popup.SetCoinsCallback(() =>
            {
                ReanimateTank(PlayerTank);
                GUIManager.ClearPopups();
                cachedProgressManager.AddGems(-tankReanimateGemsCount, null, AnalyticsKeys.ParametersKeys.PurchaseType.REVIVE);

                if (!isActiveCoinsButton)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("noMoneyClick");
                }

                CheckOnLevelEnd(showFinishDelay / 2);

                SendUseReviveEvent(true);
            });

        // Video revive: pauses the popup timer while the video plays. If the video fails, the
        // no-network popup's callback reopens the revive popup with its timer running and the
        // first button disabled.
        popup.SetAdCallback(() =>
            {
                popup.Timer.IsTimerActive = false;
                SingletonMonoBehaviour<AdvertisingManager>.Instance.HideBanner();
                SingletonMonoBehaviour<AdvertisingManager>.Instance.VideoType = AnalyticsKeys.ParametersKeys.VideoType.REVIVE;
                SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowVideo((noProblems) =>
                    {
                        if (noProblems)
                        {
                            GUIManager.ClearPopups();
                            ReanimateTank(PlayerTank);
                            CheckOnLevelEnd(showFinishDelay / 2);
                        }
                        else
                        {
                            var noNetworkPopup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ReturnPopupWithId(PopupType.NoNetwork) as NoNetworkPopup;
                            noNetworkPopup.Callback = () =>
                            {
                                GUIManager.ShowPopup(PopupType.YouDied);
                                popup.Timer.IsTimerActive = true;
                                popup.SetButtonsEnabled(false, isActiveCoinsButton, true, SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive);
                            };
                        }
                        ShowBanner();

                    });

                SendUseReviveEvent(false);
            });

        // Declining the revive finishes the player's death normally.
        popup.SetCloseCallback(() =>
            {
                TankDeathFinish(PlayerTank);
                SendCloseReviveEvent();
            });
    }

    /// <summary>
    /// Restores 30 percent of maximum health, truncated: 999 max gives 299. Play resumes through
    /// EnableTargeting unless the death came from a terrain effect or the second team has no living
    /// tank. Every AI tank on the opposing team is then set to miss.
    /// </summary>
    protected void ReanimateTank(Tank tank)
    {
        tank.HealthPoints = (int)(tank.MaxHealthPoints * TANK_REANIMATE_PERCENT);
        tank.IsReadyForShot = false;
        if (!tank.IsDeadByTerrainEffect && AliveInTeamCount(SecondTeamTanks) != 0)
        {
            EnableTargeting();
        }
        var targetTeam = (FirstTeamTanks == PlayerTeam) ? SecondTeamTanks : FirstTeamTanks;
        foreach (Tank curTank in targetTeam)
        {
            if (curTank.IsAI)
            {
                curTank.AI.IsMustMiss = true;
            }
        }
    }

    protected void SendMatchStartEvent(LevelType currentLevelType)
    {
        if (currentLevelType != LevelType.None)
        {
            // Falls back to the level manager's tank type when no player tank exists yet. The
            // reported level is the stored tank level plus one.
            var tank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(PlayerTank == null ? levelManager.CurrentTankType : PlayerTank.TankType);
            SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.MATCH_START,
                new Dictionary<string, object>
                {
                {AnalyticsKeys.ParametersKeys.MATCH_TYPE, GetCurrentMatchTypeForEventString()}, 
                {AnalyticsKeys.ParametersKeys.MINUTES_GAME, cachedProgressManager.TotalGameMinutes},
                {AnalyticsKeys.ParametersKeys.CONTENT_TYPE, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(tank.TankName)},
                {AnalyticsKeys.ParametersKeys.CONTENT_TYPE_LEVEL, (SingletonMonoBehaviour<ProgressManager>.Instance.GetTankLevel(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer) + 1).ToString()}
                });
        }
        else
        {
            CustomDebug.LogError("LevelType is None");
        }
    }

    private void SendMatchFinishEvent(LevelType currentLevelType)
    {
        if (currentLevelType != LevelType.None)
        {
            var resultTypeString = GetCurrentResultTypeForEventString();

            if (!string.IsNullOrEmpty(resultTypeString))
            {
                var tank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(levelManager.CurrentSessionTankTypeLeftPlayer);
                SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.MATCH_FINISH,
                    new Dictionary<string, object>
                    {
                    {AnalyticsKeys.ParametersKeys.MATCH_TYPE, GetCurrentMatchTypeForEventString()}, 
                    {AnalyticsKeys.ParametersKeys.MINUTES_GAME, cachedProgressManager.TotalGameMinutes},
                    {AnalyticsKeys.ParametersKeys.CONTENT_TYPE, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(tank.TankName)},
                    {AnalyticsKeys.ParametersKeys.CONTENT_TYPE_LEVEL, (SingletonMonoBehaviour<ProgressManager>.Instance.GetTankLevel(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer) + 1).ToString()},
                    {AnalyticsKeys.ParametersKeys.RESULT_TYPE, resultTypeString}
                    });
            }
        }
        else
        {
            CustomDebug.LogError("LevelType is None");
        }
    }

    protected virtual void SendUseReviveEvent(bool withGems)
    {
        var reviveType = withGems ? AnalyticsKeys.ParametersKeys.CurrencyType.GEMS : AnalyticsKeys.ParametersKeys.VIDEO;
        SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.REVIVE_USED, new Dictionary<string, object>
            {
                {AnalyticsKeys.ParametersKeys.REVIVE_TYPE, reviveType}
            });
    }

    protected virtual void SendCloseReviveEvent()
    {
        SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.REVIVE_DECLINE);
    }

    /// <summary>
    /// A one-shot handler: it unsubscribes itself and then opens the result screen.
    /// </summary>
    private void Popup_OnHide(GUIPopup popup)
    {
        GUIPopup.OnHideActivePopup -= Popup_OnHide;
        SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Result;
    }

    private void LLTapdaqManager_OnTapdaqInterstitialShow(bool result)
    {
        if (result)
        {
            SingletonMonoBehaviour<AdvertisingManager>.Instance.HideBanner();
        }
    }

    /// <summary>
    /// Shows the banner again after an interstitial ad, unless the pause popup is open or a video
    /// or interstitial is still showing.
    /// </summary>
    private void LLTapdaqManager_OnTapdaqInterstitialFinish()
    {
        if (GUIManager.ActivePopup == null || 
            (GUIManager.ActivePopup != null && GUIManager.ActivePopup.TypePopup !=  PopupType.PausePopup))
        {
            if (!SingletonMonoBehaviour<AdvertisingManager>.Instance.IsVideoShowing && !SingletonMonoBehaviour<AdvertisingManager>.Instance.IsInterstitialShowing)
            {
                ShowBanner();
            }
        }
    }

    #endregion

    #region Debug

    /// <summary>
    /// Debug overlay: it shows the wind and the selected weapon, and has buttons for zoom, cycling
    /// common weapons with wrap-around, and changing the levels of weapons and tanks.
    /// </summary>
    public virtual void CustomGUI_OnDebugGUI()
    {
        if (gameManager.IsVisibleOnGUI)
        {
            GUIStyle debugStyle = new GUIStyle();
            debugStyle.fontSize = 30;
            debugStyle.fontStyle = FontStyle.Bold;
            debugStyle.normal.textColor = Color.red;
            debugStyle.alignment = TextAnchor.UpperLeft;

            GUI.Label(new Rect(210, 40, 200, 30), string.Format("{0:0.} wind", windVelocity), debugStyle);

            GUI.Label(new Rect(410, 40, 200, 30), ((WeaponType)weaponTypeNumber).ToString());
            if (GUI.Button(new Rect(0, 1 * 100, 1 * 100, 100), "Zoom -"))
            {
                // Zooming out steps the scale by 0.5 and may overshoot the user limit by the
                // bounce range; a tween then brings it back to the limit.
                CameraController.SetScaleImmediately(Mathf.Clamp(CameraController.Scale + 0.5f, CameraController.LevelSettings.maxUserZoomScale, CameraController.LevelSettings.minUserZoomScale + CameraController.LevelSettings.scaleRangeOnBounce));

                if (CameraController.Scale > CameraController.LevelSettings.minUserZoomScale)
                {
                    CameraController.SetScale(CameraInfo.SetCamera(0.23f,
                            Vector3.zero,
                            CameraController.LevelSettings.minUserZoomScale,
                            0.0f,
                            null,
                            CameraTweenType.Default,
                            CameraTweenType.ScaleBounce,
                            CameraState.TweenPosition,
                            0f,
                            true), false);
                }
            }

            if (GUI.Button(new Rect(0, 2 * 100, 1 * 100, 100), "Zoom +"))
            {
                CameraController.SetScaleImmediately(Mathf.Clamp(CameraController.Scale - 0.5f, CameraController.LevelSettings.maxUserZoomScale - CameraController.LevelSettings.scaleRangeOnBounce, CameraController.LevelSettings.minUserZoomScale));

                if (CameraController.Scale < CameraController.LevelSettings.maxUserZoomScale)
                {
                    CameraController.SetScale(CameraInfo.SetCamera(0.23f,
                            Vector3.zero,
                            CameraController.LevelSettings.maxUserZoomScale,
                            0.0f,
                            null,
                            CameraTweenType.Default,
                            CameraTweenType.ScaleBounce,
                            CameraState.TweenPosition,
                            0f,
                            true), false);
                }
            }

            if (GUI.Button(new Rect(210, 40, 1 * 100, 100), "Wep -"))
            {
                weaponTypeNumber--;
                if (weaponTypeNumber < 0)
                {
                    weaponTypeNumber = SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons.Count - 1;
                }
                WeaponGeneral random = CharacterManager.WeaponByType(SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons[weaponTypeNumber].WeaponType);
                PlayerTank.ChangeWeapon(random, -1);
            }

            if (GUI.Button(new Rect(210, 140, 1 * 100, 100), "Wep +"))
            {
                weaponTypeNumber++;
                if (weaponTypeNumber >= SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons.Count)
                {
                    weaponTypeNumber = 0;
                }
                WeaponGeneral random = CharacterManager.WeaponByType(SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons[weaponTypeNumber].WeaponType);
                PlayerTank.ChangeWeapon(random, -1);
            }

            if (CurrentTank.Weapons.Count > 0)
            {
                debugStyle.fontSize = 20;

                if (GUI.Button(new Rect(0, 3 * 100, 1 * 100, 100), "Up Level"))
                {
                    int value = CurrentTank.Weapons[0].WeaponLevel + 1;
                    CurrentTank.Weapons[0].WeaponLevel = value;
                }

                if (GUI.Button(new Rect(1 * 100, 3 * 100, 1 * 100, 100), "DownLevel"))
                {
                    int value = CurrentTank.Weapons[0].WeaponLevel - 1;
                    CurrentTank.Weapons[0].WeaponLevel = value;
                }

                GUI.Label(new Rect(0, 510, 200, 30), string.Format("{0:0.} level", CurrentTank.Weapons[0].WeaponLevel.ToString()), debugStyle);

                if (GUI.Button(new Rect(2 * 100, 3 * 100, 1 * 100, 100), "Up Tank lvl"))
                {
                    CurrentTank.CurrentTankLevel++;
                }

                if (GUI.Button(new Rect(3 * 100, 3 * 100, 1 * 100, 100), "Down Tank lvl"))
                {
                    CurrentTank.CurrentTankLevel--;
                }

                GUI.Label(new Rect(200, 510, 200, 30), string.Format("{0:0.} tank level", CurrentTank.CurrentTankLevel.ToString()), debugStyle);
            }

            if (GUI.Button(new Rect(Screen.width - 2 * 100, 2 * 100, 1 * 100, 100), "play effect"))
            {
                CustomDebug.Log("Play death effect");

                CurrentTeam[1].HealthPoints = 0;
                CurrentTeam[0].HealthPoints = 0;
                CurrentTeam[2].HealthPoints = 0;
            }
        }
    }

    #endregion
}
