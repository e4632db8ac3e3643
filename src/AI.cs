/*
 * Runs a computer-controlled tank through its turn with a state machine built in Awake. The
 * machine goes Waiting, Prepare, then Moving and Braking or straight to Targeting, then Shooting
 * and back to Waiting, and FixedUpdate advances it while the tank is alive. When the level enters
 * this bot's team targeting phase, Activate is scheduled two seconds later; it picks a default
 * direction, and FindBonus with CalculateMovingParametres decide whether to drive and for how
 * long. FixedUpdate counts moveTimer down and raises the brake flags. After the stop,
 * OnTargetingState schedules Targeting, which computes an angle and speed with round-based error
 * and calls Level.AIShoot, and a later callback sets IsReadyForShot so the shot fires. Flags such
 * as isMoveStateAvailable, isBrakeAI, isStopImmediate and isMoveStateEnd carry decisions between
 * the frame loop, event handlers and transitions.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI : MonoBehaviour
{
    /// <summary>
    /// Fraction of the terrain width kept as a margin at each side; with borders at -2000 and 2000
    /// the margin is 4000 * 0.35 = 1400, so a leftward drive is stopped once x falls below -600.
    /// </summary>
    private const float BORDERS_OFFSET_KOEF = 0.35f;
    /// <summary>
    /// A mine counts as near when the tank is closer than this many mine radii, e.g. radius 50
    /// gives 300 units.
    /// </summary>
    private const int MINE_RADIUSES_COUNT = 6;
    /// <summary>
    /// Height added above the chosen apex in GetMaxHeight, and above the enemy in
    /// CheckMaxPositionOnError.
    /// </summary>
    private const float OFFSET_TARGET_POINT = 1500f;
    private const float INCREASE_CLEVERNESS = 15f;

    /// <summary>
    /// Количество текущего раунда для данного бота
    /// </summary>
    private int currentRound = 0;
    /// <summary>
    /// Смещение мира по границе
    /// </summary>
    private float offsetX = 0;
    private float offsetY = 0;
    /// <summary>
    /// Текущие ХП бота
    /// </summary>
    private int currentHealthPoints = int.MinValue;
    /// <summary>
    /// float.MinValue marks "not yet computed" for the lazy BordersOffset getter, as int.MinValue
    /// does for currentHealthPoints.
    /// </summary>
    private float bordersOffset = float.MinValue;
    /// <summary>
    /// Количество времени,отведённое на перемещение
    /// </summary>
    private float moveTimer;
    /// <summary>
    /// Ограничение, нужное для того, чтобы бот не улетел за боковые стены мира при выполнении алгоритма подравнивания по оси x после перемещения
    /// </summary>
    private float adjustMoveTimer;
    /// <summary>
    /// Сдвиг по координате y, чтобы выстрел не попал в землю
    /// </summary>
    private float raycastOffsetY = 300f;//underground graphics gags length /2

    private bool isEmojiActite = false;//emoji already playing in current player turn
    private bool isWasDamaged = false;//was damaged before player turn or in current player turn
    private bool isFirstMovingEntry = false;//need for moving state easy bot
    /// <summary>
    /// Set when a border margin is reached, fuel runs out or a mine is near; it makes the Braking
    /// transition skip the new bonus search and the wobble and stop outright.
    /// </summary>
    private bool isStopImmediate = false;
    private bool isMoveStateAvailable;//certain indicator that the tank must move
    /// <summary>
    /// Set by the FakeUser corrective move; while set, the regular move branch of
    /// CalculateMovingParametres cannot fire, so the next call either repeats the correction or
    /// clears the flag.
    /// </summary>
    private bool isAdjustment = false;
    /// <summary>
    /// True from Activate until the shot is fired, Deactivate runs, or FixedUpdate sees that the
    /// level has left this team's targeting phase.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// Raised by TankEngine_OnMovingStateChanged when the tank has really stopped with no further
    /// leg planned; together with !isMoveStateAvailable it lets Braking move on to Targeting.
    /// </summary>
    private bool isMoveStateEnd = false;
    /// <summary>
    /// Raised by FixedUpdate, GetNearestMine, AdjustPositionOnBrake or the public IsBrakeAI setter;
    /// the Moving to Braking transition takes it and resets it.
    /// </summary>
    private bool isBrakeAI = false;
    /// <summary>
    /// Holds the current state; its transitions are checked through agent.Update once per
    /// FixedUpdate.
    /// </summary>
    private AIAgent<AI, AIState> agent;
    /// <summary>
    /// Read by FindBonus, CalculateMovingParametres, targeting and AdjustPositionOnBrake, so
    /// SetAISettings has to be called before the bot's first turn.
    /// </summary>
    private AISettings currentAISettings;
    private EffectsOnTerrainManager cachedEffectsOnTerrainManager;
    private BonusManager cachedBonusManager;
    private CharacterManager cachedCharacterManager;
    private TerrainBase cachedTerrain;
    private Tank tank;
    private Level currentLevel;

    /// <summary>
    /// Текущее состояние бота
    /// </summary>
    public AIState state
    {
        get
        {
            return agent.CurrentState;
        }
    }

    /// <summary>
    /// Активен бот или нет
    /// </summary>
    public bool IsActive
    {
        get
        {
            return isActive;
        }
    }

    /// <summary>
    /// Признак необходимости принудительного аварийного торможения бота
    /// </summary>
    public bool IsBrakeAI
    {
        set
        {
            isBrakeAI = value;
        }
    }

    /// <summary>
    /// Remaining drive time in seconds; FixedUpdate subtracts fixedDeltaTime from it, and a value
    /// below zero ends the current leg.
    /// </summary>
    public float MoveTimer
    {
        get
        {
            return moveTimer;
        }

        set
        {
            moveTimer = value;
        }
    }

    /// <summary>
    /// Cached on first access, so later reads keep this terrain even if
    /// TerrainManager.CurrentTerrain changes; TerrainPoints, OffsetX and OffsetY read
    /// CurrentTerrain directly instead.
    /// </summary>
    private TerrainBase CachedTerrain
    {
        get
        {
            if (cachedTerrain == null)
            {
                cachedTerrain = TerrainManager.Instance.CurrentTerrain;
            }

            return cachedTerrain;
        }
    }

    private EffectsOnTerrainManager CachedEffectsOnTerrainManager
    {
        get
        {
            if(cachedEffectsOnTerrainManager == null)
            {
                cachedEffectsOnTerrainManager = EffectsOnTerrainManager.Instance;
            }

            return cachedEffectsOnTerrainManager;
        }
    }

    private BonusManager CachedBonusManager
    {
        get
        {
            if (cachedBonusManager == null)
            {
                cachedBonusManager = BonusManager.Instance;
            }

            return cachedBonusManager;
        }
    }

    private CharacterManager CachedCharacterManager
    {
        get
        {
            if (cachedCharacterManager == null)
            {
                cachedCharacterManager = CharacterManager.Instance;
            }

            return cachedCharacterManager;
        }
    }

    private Tank Tank
    {
        get
        {
            if(tank == null)
            {
                tank = GetComponent<Tank>();
            }

            return tank;
        }
    }

    /// <summary>
    /// Ссылка на текущий уровень
    /// </summary>
    private Level Level
    {
        get
        {
            if (currentLevel == null)
            {
                currentLevel = LevelManager.Instance.Level;
            }
            return currentLevel;
        }
    }

    /// <summary>
    /// Текущие ХП бота
    /// </summary>
    private int CurrentHealthPoints
    {
        get
        {
            // The first read, before any assignment, loads MaxHealthPoints, so the first Activate
            // compares the current health with full health.
            if (currentHealthPoints == int.MinValue)
            {
                currentHealthPoints = Tank.MaxHealthPoints;
            }

            return currentHealthPoints;
        }

        set
        {
            currentHealthPoints = value;
        }
    }

    private float BordersOffset
    {
        get
        {
            if(bordersOffset == float.MinValue)
            {
                // Example: LeftBorder -2000 and RightBorder 2000 give (4000) * 0.35 = 1400.
                bordersOffset = (CachedTerrain.RightBorder - CachedTerrain.LeftBorder) * BORDERS_OFFSET_KOEF;
            }

            return bordersOffset;
        }
    }

    /// <summary>
    /// Ссылка на танка, который находится в живых, ищет как среди ботов, так и среди вражеской команды
    /// </summary>
    private Tank EnemyTank
    {
        get
        {
            // Resolved on every access, so each aim uses whichever enemy the level currently
            // reports as alive.
            return Level.GetAliveEnemy();
        }
    }

    private Vector3 ShootPosition
    {
        get
        {
            return Tank.WeaponSpawnPoint;
        }
    }

    private Vector3 EnemyPosition
    {
        get
        {
            return EnemyTank.CenterPoint.transform.position;
        }
    }

    private WeaponGeneral CurrentWeapon
    {
        get
        {
            // The first entry of Tank.Weapons is taken as the weapon about to be fired; Targeting
            // does nothing when it is null.
            return Tank.Weapons.FirstObject();
        }
    }

    private Vector2[] TerrainPoints
    {
        get
        {
            // Raw terrain points in the terrain's local space; GetPositionsForRange shifts them by
            // OffsetX and OffsetY into the space of the tank positions.
            return TerrainManager.Instance.CurrentTerrain.StartTerrainPoints;
        }
    }

    /// <summary>
    /// Смещение мира по оси X
    /// </summary>
    private float OffsetX
    {
        get
        {
            // Zero doubles as "not computed", so a terrain at local x 0 is simply re-read each
            // time; because the value is negated, subtracting it from a point adds the terrain's
            // local x.
            if (offsetX == 0)
            {
                offsetX = -TerrainManager.Instance.CurrentTerrain.transform.localPosition.x;
            }
            return offsetX;
        }
    }

    /// <summary>
    /// Смещение мира по оси Y
    /// </summary>
    private float OffsetY
    {
        get
        {
            if (offsetY == 0)
            {
                offsetY = -TerrainManager.Instance.CurrentTerrain.transform.localPosition.y;
            }
            return offsetY;
        }
    }
    
    /// <summary>
    /// Признак принадлежности танка к текущей команде: первая или вторая
    /// </summary>
    private LevelState CheckingState
    {
        get
        {
            // The level state in which this bot's team aims; code compares it with
            // Level.CurrentLevelState to tell whether the turn belongs to this bot.
            return Level.FirstTeamTanks.Contains(Tank) ? LevelState.FirstTeamTargeting : LevelState.SecondTeamTargeting;
        }
    }

    private Vector3 WeaponPosition
    {
        get
        {
            // Barrel point matching the tank's facing; ShootingAngle uses it as the origin of the
            // arc.
            return Tank.IsFlipped ? Tank.FlippBarrelPoint : Tank.DefaultBarrelPoint;
        }
    }

    /// <summary>
    /// Признак, что бот не должен попасть в цель
    /// </summary>
    public bool IsMustMiss { get; set; }

    /// <summary>
    /// Текущее состояние перемещения
    /// </summary>
    private MovingState MovingState { get; set; }

    /// <summary>
    /// Only GetNearestMine assigns it; while it is null, SetMovingState ignores mines.
    /// </summary>
    private Mine NearestMine { get; set; }

    /// <summary>
    /// Признак, что враг слева от бота
    /// </summary>
    private bool IsEnemyLeft { get; set; }

    private void Awake()
    {
        // Each entry pairs a source and target state with a condition on this bot and an action
        // run when the switch is taken.
        List<AIStateTransition<AI, AIState>> transitionList = new List<AIStateTransition<AI, AIState>>();

        //Ожидание
        transitionList.Add(new AIStateTransition<AI, AIState>(AIState.Waiting, AIState.Prepare,
            (x) => isActive && Tank.IsAlive, () =>
            {
                // Waiting to Prepare needs an active, living tank; FindBonus runs here so that the
                // two Prepare exits can read the isMoveStateAvailable it sets.
                FindBonus();
            }));

        //Подготовка
        transitionList.Add(new AIStateTransition<AI, AIState>(AIState.Prepare, AIState.Moving,
            (x) => isActive && isMoveStateAvailable, () => { }));

        //Подготовка
        transitionList.Add(new AIStateTransition<AI, AIState>(AIState.Prepare, AIState.Targeting,
            (x) => isActive && !isMoveStateAvailable, () =>
            {
                // Prepare goes to Moving with no action when a drive was planned, since
                // Tank.MovingState was already set; otherwise it goes here to Targeting without
                // the two-second settle delay.
                OnTargetingState();
            }));

        //Передвижение
        transitionList.Add(new AIStateTransition<AI, AIState>(AIState.Moving, AIState.Braking,
            (x) => isBrakeAI, () =>
            {
                // Reset first so that the same brake request is not taken twice.
                isBrakeAI = false;
                // On a normal stop the bot looks for a bonus again and may plan a new leg; if none
                // is planned, AdjustPositionOnBrake may add a damped wobble.
                if (!isStopImmediate)
                {
                    FindBonus();

                    if (!isMoveStateAvailable)
                    {
                        AdjustPositionOnBrake();
                    }

                    // Keeps any direction just set by the bonus search or the wobble, and brakes
                    // only when no further leg is planned.
                    Tank.MovingState = isMoveStateAvailable ? Tank.MovingState : global::MovingState.Braking;
                }
                else
                {
                    // An immediate stop clears all pending movement, so Braking can only leave
                    // toward Targeting.
                    isStopImmediate = false;
                    isMoveStateAvailable = false;
                    Tank.MovingState = global::MovingState.Braking;
                }
            }));

        //Торможение
        transitionList.Add(new AIStateTransition<AI, AIState>(AIState.Braking, AIState.Moving,
            (x) => isMoveStateAvailable, () => { }));

        //Торможение
        transitionList.Add(new AIStateTransition<AI, AIState>(AIState.Braking, AIState.Targeting,
            (x) => (!isMoveStateAvailable && isMoveStateEnd) || Tank.Engine.IsOilFinished, () =>
            {
                // Braking returns to Moving with no action when a wobble or new leg is pending;
                // here the stop has been reported or fuel is gone, and OnTargetingState waits two
                // seconds before aiming.
                isMoveStateEnd = false;
                OnTargetingState(true,false);
            }));

        //Прицеливание
        transitionList.Add(new AIStateTransition<AI, AIState>(AIState.Targeting, AIState.Shooting,
            (x) => Tank.IsReadyForShot, () =>
            {
                // Reached once IsReadyForShot has been set by the scheduled callback from
                // OnTargetingState.
                Level.MultiplayerFire(Tank);
                Level.Fire();
                // Clearing isActive completes the Shooting to Waiting transition on the next
                // update.
                isActive = false;
            }));

        //Выстрел
        transitionList.Add(new AIStateTransition<AI, AIState>(AIState.Shooting, AIState.Waiting,
            (x) => !isActive, () => { }));

        // Starts in Waiting, so nothing happens until Activate sets isActive.
        agent = new AIAgent<AI, AIState>(this, AIState.Waiting, transitionList);
    }

    private void OnEnable()
    {
        // These are static events; OnDisable removes the same handlers, so a disabled bot gets no
        // level or engine callbacks.
        TankEngine.OnMovingStateChanged += TankEngine_OnMovingStateChanged;
        Level.OnLevelStateChanged += Level_OnLevelStateChanged;
        Level.OnApplyHit += Level_OnApplyHit;
        GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
    }

    private void OnDisable()
    {
        TankEngine.OnMovingStateChanged -= TankEngine_OnMovingStateChanged;
        Level.OnLevelStateChanged -= Level_OnLevelStateChanged;
        Level.OnApplyHit -= Level_OnApplyHit;
        GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
    }

    private void FixedUpdate()
    {
        // Once Dying is set, FixedUpdate does nothing more for this bot.
        if (agent.CurrentState != AIState.Dying)
        {
            // A bot still active after the level has moved to another phase is switched off here.
            if (CheckingState != Level.CurrentLevelState)
            {
                isActive = false;
            }

            if (isMoveStateAvailable)
            {
                // Stops at once when driving into the border margin on the side of travel, or when
                // fuel is exhausted while the engine is using it.
                if (MovingState == global::MovingState.MoveLeft && Tank.CachedTransform.localPosition.x < CachedTerrain.LeftBorder + BordersOffset ||
                   MovingState == global::MovingState.MoveRight && Tank.CachedTransform.localPosition.x > CachedTerrain.RightBorder - BordersOffset ||
                   Tank.Engine.IsOilFinished && Tank.Engine.IsNeedReduceFuel)
                {
                    isStopImmediate = true;
                    isBrakeAI = true;
                }

                // moveTimer keeps counting down only while a leg is planned.
                moveTimer -= Time.fixedDeltaTime;
                if (moveTimer < 0)
                {
                    // On damaging terrain the leg is extended in 0.1 s steps instead of braking,
                    // and the drive is restarted if the tank has stopped, so the bot keeps trying
                    // to leave.
                    if (!Tank.IsOnDamagedTerrainEffect)
                    {
                        isBrakeAI = true;
                    }
                    else
                    {              
                        moveTimer = 0.1f;

                        if (Tank.MovingState == global::MovingState.None)
                        {
                            Tank.MovingState = MovingState;
                        }
                    }
                }
            }

            if (Tank.IsAlive)
            {
                // The agent is only updated for a living tank; a dead one is forced into Dying.
                agent.Update();
            }
            else
            {
                agent.CurrentState = AIState.Dying;
            }
        }
    }

    public void SetAISettings(AISettings settings)
    {
        currentAISettings = settings;
    }

    public void Activate()
    {
        if (!isActive)
        {
            isActive = true;
            isFirstMovingEntry = true;
            // Drives GetError, which matches this count against each AiParameters round.
            currentRound++;
            // For example, health 100 at the last turn and 80 now sets isWasDamaged and stores 80
            // for the next comparison.
            isWasDamaged = CurrentHealthPoints == tank.HealthPoints ? false : true;
            CurrentHealthPoints = tank.HealthPoints;
            
            // Only a default direction is chosen here; FindBonus may replace it when a bonus is
            // chased.
            SetMovingState();
        }
    }

    public void Deactivate()
    {
        isActive = false;
        // Keeps a later CalculateMovingParametres call from using the first-entry branch.
        isFirstMovingEntry = false;
    }

    private void PlayEmoji(EmojiAnimationType type, float delay = 0f)
    {
        return;
    }

    private void SetMovingState()
    {
        // Near means closer than MINE_RADIUSES_COUNT mine radii.
        bool isMineOnSide = NearestMine != null && Vector3.Distance(NearestMine.CachedTransform.position, Tank.CachedTransform.position) < NearestMine.Radius * MINE_RADIUSES_COUNT;

        // Priority: escape a right margin, then a left margin, then move away from a near mine,
        // then pick a random side.
        if (Tank.CachedTransform.localPosition.x > CachedTerrain.RightBorder - BordersOffset)
        {
            MovingState = global::MovingState.MoveLeft;
        }
        else if (Tank.CachedTransform.localPosition.x < CachedTerrain.LeftBorder + BordersOffset)
        {
            MovingState = global::MovingState.MoveRight;
        }
        else if(isMineOnSide)
        {
            // Moves away from the mine: a mine to the right sends the tank left.
            MovingState = NearestMine.CachedTransform.position.x > Tank.CachedTransform.position.x ? global::MovingState.MoveLeft :
                                                                                                                  global::MovingState.MoveRight;
        }
        else
        {
            // Next(0, 2) yields 0 or 1, so each side has an even chance.
            MovingState = (global::MovingState)(Level.Random.Next(0, 2) == 0 ? global::MovingState.MoveLeft : global::MovingState.MoveRight);
        }
    }

    private void FindBonus()
    {
        // Only plans movement during this bot's own team targeting phase.
        if (CheckingState != Level.CurrentLevelState)
        {
            return;
        }

        BonusBox closestBox = GetNearestBox();

        // Longest possible drive in seconds; e.g. gas volume 50 and speed 100 give 50 * 10 / 100 =
        // 5 s.
        float maxMovingTime = Tank.Engine.GasTankVolume * 10 / Tank.Engine.DefaultSpeed;

       
        float timeToBonus = float.MaxValue;

        if (closestBox != null)
        {
            // Horizontal distance doubled over speed; a box 300 units away at speed 100 needs 6 s,
            // which is more than 5 s, so that box is not chased.
            timeToBonus = Mathf.Abs(closestBox.CachedTransform.position.x - Tank.CachedTransform.position.x) * 2 / Tank.Engine.DefaultSpeed;
        }

        // Chases the box only if the engine is not frozen, the trip fits within maxMovingTime and
        // a 0 to 99 roll falls below the configured percentage.
        if (closestBox != null && !Tank.Engine.IsEngineFrozen && maxMovingTime > timeToBonus && Level.Random.Next(0, 100) < currentAISettings.MovingProbabilityPercentIfBonus)
        {
            MovingState = closestBox.CachedTransform.position.x < Tank.CachedTransform.position.x ? global::MovingState.MoveLeft : global::MovingState.MoveRight;
            // MinMoveTimeIfBonus is a percent of maxMovingTime; 40 with a 5 s maximum gives 2 s.
            moveTimer = maxMovingTime * currentAISettings.MinMoveTimeIfBonus / 100;
            isMoveStateAvailable = true;
            Tank.MovingState = MovingState;
        }
        else
        {
            CalculateMovingParametres(maxMovingTime);
        }

        
    }

    ///// <summary>
    ///// Вычисляет необходимость,направление и количество времени движения
    ///// </summary>
    private void CalculateMovingParametres(float maxMovingTime)
    {
        // Picks a probability and a time range, both in percent, by situation: frozen or dead
        // means no move; damaging terrain; an enemy in the line of fire for non-Easy bots; the
        // first entry of the turn or any Easy bot; otherwise no move.
        float movingProbabilityPercent = 0;
        float minMoveTime = 0;
        float maxMoveTime = 0;
        bool isCanMove = true;

        if (Tank.Engine.IsEngineFrozen || !Tank.IsAlive)
        {
            isCanMove = false;
        }
        else if(Tank.IsOnDamagedTerrainEffect)
        {
            movingProbabilityPercent = currentAISettings.MovingProbabilityPercentIfBadEnv;
            minMoveTime = currentAISettings.MinMoveTimeIfBadEnv;
            maxMoveTime = currentAISettings.MaxMoveTimeIfBadEnv;
        }
        else if(IsEnemyTankOnFireLine() && currentAISettings.Type != AIType.Easy)
        {
            if (HasDirectWeapon())
            {
                // In the line-of-fire case with a direct weapon, a damaged bot uses the
                // HasDirectWeapon values and an undamaged one uses the NotDamaged values.
                movingProbabilityPercent = isWasDamaged ? currentAISettings.MovingProbabilityPercentIfHasDirectWeapon : currentAISettings.MovingProbabilityPercentIfNotDamaged;
                minMoveTime = isWasDamaged ? currentAISettings.MinMoveTimeIfHasDirectWeapon : currentAISettings.MinMoveTimeIfNotDamaged;
                maxMoveTime = isWasDamaged ? currentAISettings.MaxMoveTimeIfHasDirectWeapon : currentAISettings.MaxMoveTimeIfNotDamaged;
            }
            else
            {
                    movingProbabilityPercent = currentAISettings.MovingProbabilityPercentIfNoDirectWeapon;
                    minMoveTime = currentAISettings.MinMoveTimeIfNoDirectWeapon;
                    maxMoveTime = currentAISettings.MaxMoveTimeIfNoDirectWeapon;
            }
        }
        else if(isFirstMovingEntry || currentAISettings.Type == AIType.Easy)
        {
            // Only the first planning call of a turn, or any Easy bot, reaches this branch; later
            // calls from Braking fall through to no move.
            movingProbabilityPercent = isWasDamaged ? currentAISettings.MovingProbabilityPercentIfWasDamaged : currentAISettings.MovingProbabilityPercentIfNotDamaged;
            minMoveTime = isWasDamaged ? currentAISettings.MinMoveTimeIfWasDamaged : currentAISettings.MinMoveTimeIfNotDamaged;
            maxMoveTime = isWasDamaged ? currentAISettings.MaxMoveTimeIfWasDamaged : currentAISettings.MaxMoveTimeIfNotDamaged;
        }
        else
        {
            isCanMove = false;
        }

        // Cleared after the first planning call of a turn.
        isFirstMovingEntry = false;

        // An integer from 0 to 99, so chance < p succeeds in p percent of rolls.
        float chance = Level.Random.Next(0, 100);

        if (isCanMove && chance < movingProbabilityPercent && Tank.IsAlive && !isAdjustment)
        {
            isMoveStateAvailable = true;
            // Time is a percentage of maxMovingTime; a roll of 30 with a 5 s maximum gives 30 /
            // 100 * 5 = 1.5 s.
            moveTimer = Level.RandomFloat(minMoveTime, maxMoveTime) / 100 * maxMovingTime;
            Tank.MovingState = MovingState;
        }
        else if(currentAISettings.Type == AIType.FakeUser && chance < 50)
        {
            // A FakeUser that did not move regularly makes a short corrective drive of 5 to 10
            // percent of maxMovingTime, opposite to the tank's current direction, or leftward when
            // that direction is not MoveLeft.
            isAdjustment = true;
            isMoveStateAvailable = true;
            moveTimer = Level.RandomFloat(5f, 10f) / 100 * maxMovingTime;
            Tank.MovingState = Tank.MovingState == global::MovingState.MoveLeft ? global::MovingState.MoveRight : global::MovingState.MoveLeft;
        }
        else
        {
            
            // Clearing both flags ends movement for this turn.
            isAdjustment = false;
            isMoveStateAvailable = false;
        }

    }

    ///// <summary>
    ///// Хаотическое покачивание с затуханием после бокового перемещения
    ///// </summary>
    private void AdjustPositionOnBrake()
    {
        // Roll from 0 to 89: up to 20 stops (21 values), 21 to 75 reverses (55 values), above 75
        // keeps direction (14 values); an exhausted adjustMoveTimer always stops.
        float chance = Level.Random.Next(0, 90);

        // The stop branch sets isBrakeAI again so that no stale leg survives, and
        // isMoveStateAvailable false lets Braking move on to Targeting.
        if (chance <= 20f || adjustMoveTimer <= 0)
        {
            Tank.MovingState = global::MovingState.None;
            isMoveStateAvailable = false;
            isBrakeAI = true;
        }
        else if (chance > 20f && chance <= 75f)
        {
            // Each wobble drives for the current adjustMoveTimer, then shortens it. With
            // MaxAdjustTime 1 and DecreaseAdjustTime 0.3 the legs are 1, 0.7, 0.4 and 0.1, then
            // -0.2 forces a stop.
            Tank.MovingState = Tank.MovingState == global::MovingState.MoveLeft ? global::MovingState.MoveRight : global::MovingState.MoveLeft;
            isMoveStateAvailable = true;
            moveTimer = adjustMoveTimer;
            adjustMoveTimer -= currentAISettings.DecreaseAdjustTime;
        }
        else if(chance > 75f)
        {
            // Keeps the current direction for another shortened leg.
            Tank.MovingState = Tank.MovingState;
            isMoveStateAvailable = true;
            moveTimer = adjustMoveTimer;
            adjustMoveTimer -= currentAISettings.DecreaseAdjustTime;
        }
    }

    ///// <summary>
    ///// Вычисление ближайшей мины на земле
    ///// </summary>
    private void GetNearestMine()
    {
        // Skips null entries while finding the closest mine; if it lies within MINE_RADIUSES_COUNT
        // radii, it requests an immediate brake.
        float distance = float.MaxValue;
        if (CachedEffectsOnTerrainManager.MinesOnTerrain.Count != 0)
        {
            foreach (var mine in CachedEffectsOnTerrainManager.MinesOnTerrain)
            {
                if (mine != null)
                {
                    float currentDistance = Vector3.Distance(mine.CachedTransform.position, Tank.CachedTransform.position);

                    if (currentDistance < distance)
                    {
                        distance = currentDistance;
                        NearestMine = mine;
                    }
                }
            }

            if (distance < NearestMine.Radius * MINE_RADIUSES_COUNT)
            {
                isStopImmediate = true;
                isBrakeAI = true;
            }
        }
    }

    private BonusBox GetNearestBox()
    {
        BonusBox closestBonusBox = null;

        if(CachedBonusManager.BonusBoxes.Count != 0)
        {
            float distance = float.MaxValue;

            foreach (var bonus in CachedBonusManager.BonusBoxes)
            {
                float currentDistance = Vector3.Distance(bonus.CachedTransform.position, Tank.CachedTransform.position);

                // Because of <=, a tie goes to the later box in the list; an empty list returns
                // null.
                if (currentDistance <= distance)
                {
                    distance = currentDistance;
                    closestBonusBox = bonus;
                }
            }
        }
        
        return closestBonusBox;
    }

    private bool HasDirectWeapon()
    {
        foreach (var weapon in Tank.AvailableWeapons)
        {
            // True as soon as any available weapon's definition flies in a straight line.
            if (CachedCharacterManager.WeaponByType(weapon.type).WeaponFlyType == WeaponFlyType.Direct)
            {
                return true;
            }
        }
        return false;
    }

    ///// <summary>
    ///// Метод обработки состояния Targeting
    ///// </summary>
    private void OnTargetingState(bool isMoving = false, bool isManualTargeting = false)
    {
        // Two seconds after a drive, none otherwise; then a random targeting time is drawn and
        // aiming starts at once, while IsReadyForShot, and so the Shooting transition, comes only
        // after that time.
        float awaitingTime = isMoving ? 2f : 0f;

        Scheduler.Instance.CallMethodWithDelay(this, () =>
        {
                float timeForTargeting = Level.RandomFloat(currentAISettings.MinTimeForTargeting, currentAISettings.MaxTimeForTargeting);
                Scheduler.Instance.CallMethodWithDelay(this, () =>
                {
                    Tank.IsReadyForShot = true;
                }, timeForTargeting);
                Targeting(isManualTargeting);
        }
        , awaitingTime);
    }

    private float GetSpeed(Vector3 startPosition, Vector3 targetPosition, float angle)
    {
        // Solves the launch speed for a fixed angle from x = v cos(a) t and y = v sin(a) t - g t^2
        // / 2 with g = 9.81 * 470. Eliminating v gives t = sqrt(2 (dx - cot(a) dy) / (cot(a) g))
        // and then v = dx / (t cos(a)).
        var DeltaX = targetPosition.x - startPosition.x;
        var DeltaY = targetPosition.y - startPosition.y;
        float TempAngle = 1 / Mathf.Tan(angle * Mathf.Deg2Rad);
        // Example: a = 45, dx = 1000, dy = 0 gives t = sqrt(2000 / 4610.7) ≈ 0.659 and v ≈ 1000 /
        // (0.659 * 0.707) ≈ 2147. Abs keeps the square root defined when the terms have mixed
        // signs.
        float TimeParam = Mathf.Sqrt(Mathf.Abs((DeltaX - TempAngle * DeltaY) * 2 / (TempAngle * 9.81f * 470)));
        return (DeltaX / (TimeParam * Mathf.Cos(angle * Mathf.Deg2Rad)));
    }

    /// <summary>
    /// Шаблонный вычислитель угла для пуль с параболической траекторией
    /// </summary>
    private float ShootingAngle(Vector3 enemyPosition)
    {
        // Builds the points the arc must clear (terrain between the barrel and the enemy,
        // enemy-team tank tops and the enemy itself), takes a raised apex from them, corrects it
        // for terrain hits and low results, and aims straight at that apex.
        Vector3 shootingPosition = WeaponPosition;
        List<Vector2> positions = new List<Vector2>();
        int enemyRoutPoint = GetRoutIndex(enemyPosition);
        int weaponRoutPoint = GetRoutIndex(shootingPosition);
        IsEnemyLeft = enemyRoutPoint < weaponRoutPoint;
        // Cuts the terrain right at the barrel out of the range: 4 segments on the left side, 2 on
        // the right.
        weaponRoutPoint = IsEnemyLeft ? weaponRoutPoint - 4 : weaponRoutPoint + 2;
        positions = IsEnemyLeft ? GetPositionsForRange(enemyRoutPoint, weaponRoutPoint) : GetPositionsForRange(weaponRoutPoint, enemyRoutPoint);
        positions = AddTeamTanksPoints(positions);
        positions.Add(enemyPosition);
        Vector2 result = GetMaxHeight(positions);
        result = GetMaxPositionByTerrainCollide(result, shootingPosition, weaponRoutPoint);
        result = CheckMaxPositionOnError(result, enemyPosition);
        var angle = Mathf.Atan2(result.y - shootingPosition.y, result.x - shootingPosition.x) * Mathf.Rad2Deg;

        if (currentAISettings.Type == AIType.Easy)
        {
            if (angle < 45f || (angle < 180f && angle > 145f))
            {
                // Easy bots get a steeper shot: angles under 45 are raised by 20 to 29, and angles
                // from 145 to 180 are lowered by 21 to 30, since Next excludes its upper bound.
                angle += angle < 45f ? Level.Random.Next(20, 30) : Level.Random.Next(-30, -20);
            }
        }

        return angle;
    }

    private List<Vector2> GetPositionsForRange(int startPosition, int endPosition)
    {
        List<Vector2> points = new List<Vector2>();
        // Indices are clamped to the point array and the end index is excluded; if start is not
        // below end, the list is empty.
        startPosition = startPosition < 0 ? 0 : startPosition;
        endPosition = endPosition > TerrainPoints.Length - 1 ? TerrainPoints.Length - 1 : endPosition;
        for (int i = startPosition; i < endPosition; i++)
        {
            points.Add(new Vector2(TerrainPoints[i].x - OffsetX, TerrainPoints[i].y - OffsetY));
        }

        return points;
    }

    private Vector2 GetMaxHeight(List<Vector2> positions)
    {
        // A point at least as high always replaces the current one. A lower point is skipped while
        // the current one is above the tank or the enemy is not below the tank, so only with a low
        // current point and a lower enemy does the result follow the terrain down.
        Vector2 result = positions[0];
        Vector3 tankPosition = Tank.CachedTransform.position;

        foreach (var position in positions)
        {
            if (position.y < result.y)
            {
                if (result.y > tankPosition.y)
                {
                    continue;
                }
                else if (EnemyPosition.y >= tankPosition.y)
                {
                    continue;
                }
            }
            result = position;
        }

        // Example: an apex at y 200 becomes 1700; if even that is below the tank, the point is set
        // 300 above the tank.
        result.y += OFFSET_TARGET_POINT;

        if (result.y < tankPosition.y)
        {
            result.y = tankPosition.y + 300;
        }

        return result;
    }

    private Vector2 GetMaxPositionByTerrainCollide(Vector2 maxPosition, Vector3 weaponPosition, int weaponRoutPoint)
    {
        // Physics2D.RaycastAll takes the 3D ray's x and y and returns hits sorted by distance, so
        // only the first terrain collider found starts the correction.
        Vector3 direction = maxPosition.ToVector3() - weaponPosition;
        Ray ray = new Ray(weaponPosition, direction);

        RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction);

        if (hits.Length != 0)
        {
            foreach (var hit in hits)
            {
                LevelObject levelObject = hit.collider.GetComponent<LevelObject>();

                if (levelObject != null && levelObject.CollideObjectType == CollideObjectType.Terrain)
                {
                    int iteration = 0;
                    // Widens the terrain window next to the barrel in steps of 5 points, up to 50
                    // (ten tries), recomputing the apex each time, and keeps the previous apex
                    // once the new one jumps by more than 300.
                    while (iteration < 50)
                    {
                        iteration += 5;
                        List<Vector2> positions = IsEnemyLeft ? GetPositionsForRange(weaponRoutPoint - iteration, weaponRoutPoint) : GetPositionsForRange(weaponRoutPoint, weaponRoutPoint + iteration);
                        Vector2 temp = maxPosition;
                        maxPosition = GetMaxHeight(positions);

                        if (Mathf.Abs(temp.y - maxPosition.y) > 300f)
                        {
                            maxPosition = temp;
                            break;
                        }
                    }
                    return maxPosition;
                }
            }
        }

        return maxPosition;
    }

    private Vector2 CheckMaxPositionOnError(Vector2 maxPosition, Vector3 enemyPosition)
    {
        // If the apex is still below the point just above this tank, it falls back to
        // OFFSET_TARGET_POINT above the enemy.
        if (maxPosition.y < GetTankPoint(Tank).y)
        {
            maxPosition = enemyPosition.ToVector2() + Vector2.up * OFFSET_TARGET_POINT;
        }

        return maxPosition;
    }

    /// <summary>
    /// Вычисление номера отрезка, на котором находится указанная позиция
    /// </summary>
    private int GetRoutIndex(Vector3 position)
    {
        // The terrain's segment index shifted by one; ShootingAngle compares these indices to tell
        // which side the enemy is on.
        return TerrainManager.Instance.CurrentTerrain.GetRoutIndex(position) + 1;
    }

    private float ShootingDirectAngle(Vector3 enemyPosition)
    {
        Vector3 position = Tank.CachedTransform.position;
        // Aims at a point half of raycastOffsetY, 150 units, below the enemy's centre; Atan2
        // returns degrees in -180 to 180, which Targeting later maps to 0 to 360.
        enemyPosition = enemyPosition + Vector3.down * (raycastOffsetY / 2f);
        return Mathf.Atan2(enemyPosition.y - position.y, enemyPosition.x - position.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Вычисление значения погрешности в зависимости от раунда
    /// </summary>
    private float GetError()
    {
        // Uses the first entry whose round matches currentRound, or the last entry, or the first
        // entry at all when IsMustMiss is set; an empty array yields 0.
        for (int i = 0; i < Level.AiParameters.Length; i++)
        {
            if (Level.AiParameters[i].round == currentRound || i == Level.AiParameters.Length - 1 || IsMustMiss)
            {
                // For a must-miss shot the multiplier is raised to at least
                // MinAICurrencyWhenMustMiss, and otherwise increased by 0.2: with a floor of 0.5,
                // 0.3 becomes 0.5 and 0.7 becomes 0.9.
                float kof = Level.RandomFloat(Level.AiParameters[i].minMultiplyer, Level.AiParameters[i].maxMultiplyer);
                if (IsMustMiss)
                {
                    if (kof < Level.MinAICurrencyWhenMustMiss)
                    {
                        kof = Level.MinAICurrencyWhenMustMiss;
                    }
                    else
                    {
                        kof += 0.2f;
                    }
                }
                return kof;
            }
        }

        return 0f;
    }

    /// <summary>
    /// Метод вычисления позиции выстрела
    /// </summary>
    private void Targeting(bool isManualTargeting = false)
    {
        if (CurrentWeapon != null)
        {
            Vector3 enemyPosition = EnemyPosition;
            Vector3 shootingPosition = enemyPosition;
            float currentError = GetError();
            float offsetError = 0f;

            // The error gets a random sign. Arcing weapons move the aim x, and since ShootingAngle
            // still takes the unshifted enemy position, that error reaches the shot only through
            // GetSpeed. Direct weapons get an angle offset instead.
            if (CurrentWeapon.WeaponFlyType != WeaponFlyType.Direct)
            {
                shootingPosition.x += (Level.Random.Next(0, 2) == 0 ? -currentError : currentError) * Level.AiPositionError;
            }
            else
            {
                offsetError += (Level.Random.Next(0, 2) == 0 ? -currentError : currentError) * Level.AiAngleError;
            }

            // Manual targeting picks a random angle in the configured range, mirrored when the
            // target lies to the left: a range of 30 to 60 becomes 120 to 150.
            float angle = isManualTargeting? ShootPosition.x < shootingPosition.x ? Level.RandomFloat(currentAISettings.MinManualTargetingAngle, currentAISettings.MaxManualTargetingAngle) : 
                                              Level.RandomFloat(180 - currentAISettings.MaxManualTargetingAngle, 180 - currentAISettings.MinManualTargetingAngle) : CurrentWeapon.WeaponFlyType == WeaponFlyType.Direct ? ShootingDirectAngle(enemyPosition) :
                                                                                                    ShootingAngle(enemyPosition);

            // Maps negative angles onto 0 to 360; -30 becomes 330.
            angle += angle < 0 ? 360 : 0f;

            angle = CheckAngleOnAvailable(angle);

            // The angle error is added after the range check in CheckAngleOnAvailable, so it can
            // take the final angle outside that range.
            angle += offsetError;
            // Direct weapons get a random speed from 200 to 300; arcing ones get the speed that
            // carries the shot to the shifted aim point.
            float speed = CurrentWeapon.WeaponFlyType == WeaponFlyType.Direct ? Level.RandomFloat(200f, 300f) : GetSpeed(ShootPosition, shootingPosition, angle);

            if (CurrentWeapon.AutoActivations.Count > 0)
            {
                SetWeaponActivationPossibility();
            }

            // A must-miss request applies to a single shot.
            IsMustMiss = false;
            Level.AIShoot(Tank, speed, angle);
            return;
        }
    }

    private float CheckAngleOnAvailable(float angle)
    {
        // The allowed arc runs from 10 degrees below the hull tilt to 190 above it. At tilt 20
        // that is 10 to 210: 5 becomes 10, and 220 becomes 210. A tilt with negative cosine
        // reverses the offsets, and the swap restores min below max.
        float side = Mathf.Cos(Tank.RealTankZAngle * Mathf.Deg2Rad) > 0 ? 1 : -1;

        float minAngle = Tank.RealTankZAngle - 10f * side;
        float maxAngle = Tank.RealTankZAngle + 190f * side;

        if (side == -1)
        {
            float temp = minAngle;
            minAngle = maxAngle;
            maxAngle = temp;
        }

        // Only angles up to 90 degrees below the minimum are raised to it; anything above the
        // maximum is cut to it.
        if (angle <= minAngle && angle >= minAngle - 90)
        {
            angle = minAngle;
        }
        else if (angle > maxAngle)
        {
            angle = maxAngle;
        }

        return angle;
    }

    private bool IsBarrelInsideTerrain()
    {
        // True when the weapon spawn point lies inside the current terrain collider.
        return TerrainManager.Instance.CurrentTerrain.TerrainCollider
            .OverlapPoint(Tank.WeaponSpawnPoint.ToVector2());
    }

    private void SetWeaponActivationPossibility()
    {
        for (int i = 0; i < CurrentWeapon.AutoActivations.Count; i++)
        {
            // Every auto activation of the current weapon gets the settings' DefaultCleverness as
            // its possibility.
            CurrentWeapon.AutoActivations[i].ActivatePossibility = currentAISettings.DefaultCleverness;
        }
    }

    private List<Vector2> AddTeamTanksPoints(List<Vector2> points)
    {
        // Adds the top point of each tank on the other team, so the arc also clears them; the
        // passed list is changed and returned.
        List<Tank> source = Level.FirstTeamTanks.Contains(Tank) ? Level.SecondTeamTanks : Level.FirstTeamTanks;

        foreach (var tank in source)
        {
            points.Add(GetTankPoint(tank));
        }
        return points;
    }

    private Vector2 GetTankPoint(Tank t)
    {
        // Returns a point 20 units above the collider's top, shifted half its width toward this
        // bot. A 100 x 60 collider at (500, 0) left of the bot gives (550, 80).
        int side = t.CachedTransform.position.x <= Tank.CachedTransform.position.x ? 1 : -1;
        return t.transform.position.ToVector2() + Vector2.up * (t.CachedCollider.size.y + 20) + Vector2.right * (t.CachedCollider.size.x * side / 2);
    }

    private bool IsEnemyTankOnFireLine()
    {
        List<Tank> source = Level.SecondTeamTanks.Contains(Tank) ? Level.FirstTeamTanks : Level.SecondTeamTanks;

        foreach (var tank in source)
        {
            // For each enemy, casts from 1 unit right of and raycastOffsetY above this tank toward
            // the enemy barrel, over a quarter of the terrain width (1000 for a 4000-wide
            // terrain). Hits come sorted by distance, so a tank counts only if no terrain lies
            // before it.
            Vector3 m_ShootingPosition = new Vector3(Tank.CachedTransform.position.x + 1, Tank.CachedTransform.position.y + raycastOffsetY, 0);
            Vector3 direction = tank.Barrel.transform.position - m_ShootingPosition;
            Ray ray = new Ray(m_ShootingPosition, direction);
            RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction, Mathf.Abs(CachedTerrain.RightBorder - CachedTerrain.LeftBorder) / 4);

            if (hits.Length != 0)
            {
                foreach (var hit in hits)
                {
                    LevelObject target = hit.collider.GetComponent<LevelObject>();
                    if (target != null)
                    {
                      

                        if (target.CollideObjectType == CollideObjectType.Tank)
                        {
                            return true;
                        }
                        else if (target.CollideObjectType == CollideObjectType.Terrain)
                        {
                            break;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Получить перечень доступных ботам оружий,исходя из ситуации
    /// </summary>
    public List<WeaponBarInfo> AvailableWeapons()
    {
        // Works on a copy and removes from the end so the remaining indices stay valid; the result
        // can be empty.
        List<WeaponBarInfo> list = new List<WeaponBarInfo>(Tank.AvailableWeapons);

        bool isNeedDirectWeapon = HasDirectWeapon() && IsEnemyTankOnFireLine();
        WeaponGeneral weapon;

        for(int i = list.Count - 1; i >= 0; i--)
        {
            weapon = CachedCharacterManager.WeaponByType(list[i].type);

            // Removes weapons the level disables for AI on a must-miss shot; when a direct shot is
            // called for and no miss is wanted, removes non-direct weapons; when no direct shot is
            // called for, removes direct ones.
            if ((IsMustMiss && Level.DisabledForAIWeapons.Contains(list[i].type)) ||
                (!IsMustMiss && isNeedDirectWeapon && weapon.WeaponFlyType != WeaponFlyType.Direct) ||
                (!isNeedDirectWeapon && weapon.WeaponFlyType == WeaponFlyType.Direct))
            {
                list.RemoveAt(i);
            }
        }

        return list;
    }

    private void Level_OnLevelStateChanged(LevelState newState, LevelState oldState)
    {
        if (newState == CheckingState)
        {
            // Only in non-multiplayer levels, or for the master player, does the bot take its
            // team's turn; activation follows two seconds later, while the wobble budget is reset
            // at once.
            if (LevelManager.Instance.CurrentLevelType != LevelType.Multiplayer || (LevelManager.Instance.CurrentLevelType == LevelType.Multiplayer && MultiplayerManager.Instance.AmIMasterPlayer))
            {
                if (Tank.IsAlive)
                {
                    Scheduler.Instance.CallMethodWithDelay(this, () =>
                    {
                        Activate();
                    }, 2.0f);

                    adjustMoveTimer = currentAISettings.MaxAdjustTime;
                }
            }
        }

        if (newState == LevelState.EffectDelay)
        {
            // Entering EffectDelay after this team's animation rolls 50 percent for the evil
            // emoji; after the other team's animation, 25 percent each for lol and gloat.
            if (oldState == (CheckingState == LevelState.FirstTeamTargeting ? LevelState.FirstTeamAnimation : LevelState.SecondTeamAnimation) && !isEmojiActite)
            {
                if (Level.Random.Next(0, 100) < 50)
                {
                    PlayEmoji(EmojiAnimationType.Evil);
                }
            }
            else if (oldState == (CheckingState == LevelState.FirstTeamTargeting ? LevelState.SecondTeamAnimation : LevelState.FirstTeamAnimation) && !isEmojiActite)
            {
                int probability = Level.Random.Next(0, 100);
                if (probability < 25)
                {
                    PlayEmoji(EmojiAnimationType.Lol);
                }
                else if(probability < 50)
                {
                    PlayEmoji(EmojiAnimationType.Gloat);
                }
            }
        }

        // Leaving EffectDelay allows an emoji again in the next turn.
        if (oldState == LevelState.EffectDelay)
        {
            isEmojiActite = false;
            return;
        }
    }

    private void TankEngine_OnMovingStateChanged(Tank currentTank, MovingState state)
    {
        // Only a stop of this bot's own active, living tank with no further leg planned counts as
        // the end of movement.
        if (currentTank == Tank && IsActive && Tank.IsAlive && state == global::MovingState.None && !isMoveStateAvailable)
        {
            isMoveStateEnd = true;
        }
    }

    private void Level_OnApplyHit(AchivementInfo info)
    {
        // A non-terrain hit on the player's tank rolls 25 percent for lol and 25 for gloat, and
        // marks the emoji as used so that only one reaction happens per turn.
        if (info.damagedTank == Level.PlayerTank && info.terrainWeaponInfo == null && !isEmojiActite)
        {
            int probability = Level.Random.Next(0, 100);
            if (probability < 25)
            {
                PlayEmoji(EmojiAnimationType.Lol, 0.5f);
            }
            else if(probability < 50)
            {
                PlayEmoji(EmojiAnimationType.Gloat, 0.5f);
            }
            isEmojiActite = true;
        }
        else if (info.damagedTank == Tank && info.terrainWeaponInfo == null && info.damageHealthPoints >= 10 && !isEmojiActite)
        {
            // A non-terrain hit of at least 10 damage on this bot rolls 50 percent for the evil
            // emoji, and marks the emoji as used either way.
            if (Level.Random.Next(0, 100) < 50)
            {
                PlayEmoji(EmojiAnimationType.Evil, 0.5f);
            }
            isEmojiActite = true;
        }
    }

    private void GameManager_OnGameStateChanged(GameState oldState, GameState newState)
    {
        // Entering GameState.Game allows emojis again.
        if (newState == GameState.Game)
        {
            PlayEmoji(EmojiAnimationType.Smile);
            isEmojiActite = false;
            return;
        }
    }
}
