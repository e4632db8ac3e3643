/*
 * Runs one battle tank as a Unity component: health from a per-level table, one weapon instance on
 * the barrel, lazily built on-screen widgets, movement passed to TankEngine, and damage, freeze,
 * acid and death effects. Aim input goes through AngleOnChange, which clamps it, into
 * TargetBarrelAngle and BarrelAngle, which turn the barrel and bone and flip the tank. Damage goes
 * through ApplyHit, the HealthPoints setter and ChangeHealthPoints, which update effects, the
 * health bar and OnHealthChanged. In multiplayer the master client writes and broadcasts health,
 * the local driver broadcasts movement and barrel angle, and incoming socket events are filtered
 * by DriverID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Класс Tank является родительским классом для представления
/// игрового танка.
/// </summary>
[RequireComponent(typeof(TankEngine))]
public class Tank : MonoBehaviour
{    
    /// <summary>
    /// Also used as a layer name: PlayDeathEffect passes it to LayerMask.NameToLayer and moves the
    /// tank onto that layer when it dies.
    /// </summary>
    public const string TANK_TAG = "Tank";
    /// <summary>
    /// Тип танка.
    /// </summary>
    [SerializeField]
    private TankType tankType;
    /// <summary>
    /// Максимальный уровень здоровья(стартовый уровень).
    /// </summary>
    [SerializeField]
    private int maxHealthPoints;
    /// <summary>
    /// Здоровье танка на каждом уровне с 0
    /// </summary>
    [SerializeField]
    private int[] healthPointsByLevel;
    /// <summary>
    /// Ствол танка
    /// </summary>
    [SerializeField]
    private GameObject barrel;

    /// <summary>
    /// Префаб информации о танке.
    /// </summary>
    [SerializeField]
    private TankInfo tankInfoPrefab;

    /// <summary>
    /// Префаб информация об уроне.
    /// </summary>
    [SerializeField]
    private GUIDamageInfo damageInfoPrefab;

    /// <summary>
    /// Префаб информации для выстрела.
    /// </summary>
    [SerializeField]
    private GUIWeaponShootInfo weaponShootInfo;

    /// <summary>
    /// Префаб окружности прицела.
    /// </summary>
    [SerializeField]
    private AimCircle aimCirclePrefab;
        
    /// <summary>
    /// Префаб отрисовки траектории.
    /// </summary>
    [SerializeField]
    private TrajectoryDrawer trajectoryDrawerPrefab;
    
    /// <summary>
    /// Префаб информации о цели.
    /// </summary>
    [SerializeField]
    private TargetInfo targetInfoPrefab;
    
    /// <summary>
    /// Префаб указателя.
    /// </summary>
    [SerializeField]
    private TankPointer tankPointerPrefab;
    
    /// <summary>
    /// Префаб ожидания.
    /// </summary>
    [SerializeField]
    private WaitAnimation waitAnimationPrefab;
    
    /// <summary>
    /// Точка запуска пули.
    /// </summary>
    [SerializeField]
    private GameObject weaponSpawnPoint;
    
    /// <summary>
    /// Центральная точка танка.
    /// </summary>
    [SerializeField]
    private GameObject centerPoint;
    
    /// <summary>
    /// Задняя точка точка.
    /// </summary>
    [SerializeField]
    private GameObject backPoint;
    
    /// <summary>
    /// Передняя точка танка.
    /// </summary>
    [SerializeField]
    private GameObject frontPoint;
    
    /// <summary>
    /// Префаб эффекта пыли.
    /// </summary>
    [SerializeField]
    private GameObject tankDustEffectprefab;

    /// <summary>
    /// Коллайдер танка
    /// </summary>
    [SerializeField]
    private GameObject tankBaseCollider;
    
    /// <summary>
    /// Shared bounce tween. A landing after a blast gives it flyTankBounceCurve, and BounceTank
    /// swaps in weaponFlyInTankBounceCurve for one run before restoring the landing curve and the
    /// old duration.
    /// </summary>
    [SerializeField]
    private TweenScale bounceAnimationTweenScale;

    /// <summary>
    /// Фон танка.
    /// </summary>
    [SerializeField]
    private GameObject backgroundSprite;

    /// <summary>
    /// Позиция ствола танка в обычном положении.
    /// </summary>
    [Header("Flipp")]
    [SerializeField]
    private GameObject defaultBarrelPoint;

    /// <summary>
    /// Позиция ствола танка в развороте.
    /// </summary>
    [SerializeField]
    private GameObject flippBarrelPoint;

    /// <summary>
    /// tankEmojiPrefab below is not created at load. The TankEmoji property makes it on first
    /// access under the game screen's tank UI parent, scaled by the retina multiplier and hidden.
    /// </summary>
    [Header("Emoji")]

    /// <summary>
    /// Префаб эмоции.
    /// </summary>
    [SerializeField]
    private EmojiSkeletonAnimation tankEmojiPrefab;

    /// <summary>
    /// Wreck parts. Start hides tankBody and tankTower through SetDeathObjectsActive(false). On
    /// death ForceTankTower throws the tower with random force and torque, the grave prefab is
    /// placed at the tank, and the polygon collider object is also dropped and tweened back
    /// whenever IsFly turns on.
    /// </summary>
    [Header("Death Parts")]
    /// <summary>
    /// Префаб могилы.
    /// </summary>
    [SerializeField]
    private Grave gravePrefab;

    /// <summary>
    /// Объект представлющий основную форму танка.
    /// </summary>
    [SerializeField]
    private GameObject tankBody;

    /// <summary>
    /// Оnбъект представлющий башню танка.
    /// </summary>
    [SerializeField]
    private GameObject tankTower;

    /// <summary>
    /// Объект полигонализирующий коллайдер танка.
    /// </summary>
    [SerializeField]
    private GameObject polygonColliderGameObject;

    /// <summary>
    /// Петностка, в которой расположены точки крайних позиций танка.
    /// </summary>
    [Header ("Tank Border points")]
    [SerializeField]
    private Transform rootForTankBordersPoint;

    /// <summary>
    /// Пустышка для эффектов.
    /// </summary>
    [Header("Tank Effects")]
    [SerializeField]
    private Transform effectsRoot;

    /// <summary>
    /// The length of this array sets the size of the fire, smoke and acid arrays in
    /// AddEffectsOnTank. Each point's local position is negated and used as the spawn position of
    /// one effect of each kind under EffectsRoot.
    /// </summary>
    [SerializeField]
    private GameObject[] effectsPoints;

    /// <summary>
    /// The offset points below belong to the left/right offset system. FlipTank swaps and mirrors
    /// the two limit points, UpdateMovingPosition drives offsetTweenPosition, and
    /// isNeedUpdateTankPoint is only exposed to other code as a read-only flag.
    /// </summary>
    [Header("Tank Offset Position")]
    /// <summary>
    /// Флаг состояния коррекции позиции ствола
    /// </summary>
    [SerializeField]
    private bool isNeedUpdateTankPoint;
    /// <summary>
    /// Левая точка на максимальном смещении
    /// </summary>
    [SerializeField]
    private Transform maxLeftOffsetPoint;

    /// <summary>
    /// Правая точка на максимальном смещении
    /// </summary>
    [SerializeField]
    private Transform maxRightOffsetPoint;

    /// <summary>
    /// Точка смещения
    /// </summary>
    [SerializeField]
    private Transform tankOffsetPoint;

    /// <summary>
    /// Твин смещения
    /// </summary>
    [SerializeField]
    private TweenPosition offsetTweenPosition;

    /// <summary>
    /// flyTankBounceCurve is the landing curve that OnCollisionEnter2D sets on the bounce tween.
    /// BounceTank also restores it when its own short bounce finishes.
    /// </summary>
    [Header("Curves")]
    /// <summary>
    /// Кривая отскакивания танка после приземления
    /// </summary>
    [SerializeField]
    private AnimationCurve flyTankBounceCurve;
    /// <summary>
    /// Set only for the duration of one BounceTank run. The tween's finish callback puts
    /// flyTankBounceCurve back.
    /// </summary>
    [SerializeField]
    private AnimationCurve weaponFlyInTankBounceCurve;

    /// <summary>
    /// Кривая тряски танка перед смертью
    /// </summary>
    [SerializeField]
    private AnimationCurve beforeDeathTankShakeCurve;

    /// <summary>
    /// Scripted near-death settings, read in ApplyHit only on VsAI and tournament levels. Each
    /// chance is compared against UnityEngine.Random.value, and each percentage is applied to
    /// MaxHealthPoints as percent * max * 0.01 and floored. With max 400 and 20, the threshold is
    /// 80 points. The rage and tough-nut percentages feed IsAITankRageMode and
    /// IsPlayerTankToughNut.
    /// </summary>
    [Header("About To Lose")]
    /// <summary>
    /// Шанс сценарного события для обоих типов танков
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    private float chanceATLPlayerTank;

    /// <summary>
    /// Процент от максимального здоровья для запуска игрока сценарного события
    /// </summary>
    [SerializeField]
    [Range(0, 100)]
    private float percentATLPlayerTankHealth;
     
    /// <summary>
    /// Процент от максимального здоровья игрока для определения планируемого уровня жизней ИИ.
    /// </summary>
    [SerializeField]
    [Range(0, 100)]
    private float percentATLPlayerTankDamage;
    
    /// <summary>
    /// Шанс сценарного события для ИИ
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    private float chanceATLAITank;
     
    /// <summary>
    /// Процент от максимального здоровья для запуска сценарного события у ИИ
    /// </summary>
    [SerializeField]
    [Range(0, 100)]
    private float percentATLAITankHealth;

    /// <summary>
    /// Процент перехода ИИ в ярость
    /// </summary>
    [SerializeField]
    [Range(0, 100)]
    private float percentATLAITankHealthRage;

    /// <summary>
    /// Процент перехода Игрока в непробиваемого.
    /// </summary>
    [SerializeField]
    [Range(0, 100)]
    private float percentATLPlayerTankHealthToughNut;

    /// <summary>
    /// Коллекция оружия танка.
    /// </summary>
    private List<WeaponGeneral> weapons = new List<WeaponGeneral>();

    /// <summary>
    /// Типы всего оружия.
    /// </summary>
    private List<WeaponType> weaponTypes = new List<WeaponType>();
    /// <summary>
    /// Типы новго оружия.
    /// </summary>
    private List<WeaponType> newWeaponTypes = new List<WeaponType>();
    /// <summary>
    /// Типы старого оружия.
    /// </summary>
    private List<WeaponType> playedWeapons = new List<WeaponType>();

    /// <summary>
    /// Эффект на танке
    /// </summary>
    private GameObject tankIdleSmokeEffect;
    private GameObject tankIdleSparksEffect;
    private GameObject tankIdleBurningEffect;

    /// <summary>
    /// Эффект взрыва при смерти
    /// </summary>
    private GameObject tankDieExplosionEffect;
    
    /// <summary>
    /// Эффект дыма при смерти
    /// </summary>
    private GameObject tankDieSmokeEffect;

    /// <summary>
    /// Таймер проверки столкновения танка для фиксации, перезагружающийся при столкновении с землей
    /// </summary>
    [SerializeField]
    private float timeForCheckCollision = 0.5f;

    /// <summary>
    /// Лимит скорости физического тела танка для прапятствия добавления веса
    /// </summary>
    [SerializeField]
    private float tankRigidbodyVelocityLimit = 4000;

    /// <summary>
    /// Интервал между появлениями эффектов повреждения
    /// </summary>
    [SerializeField]
    private float decayTimeFireEffect = 5f;
    /// <summary>
    /// Интервал между появлениями эффектов повреждения
    /// </summary>
    [SerializeField]
    private float decayTimeSmokeEffect = 5f;

    /// <summary>
    /// минимальная сила, прилагаемая к "башне" при смерти
    /// </summary>
    private float forceRandomMin = 50000f;
    /// <summary>
    /// максимальная сила, прилагаемая к "башне" при смерти
    /// </summary>
    private float forceRandomMax = 70000f;
    /// <summary>
    /// минимальное вращение, прилагаемое к "башне" при смерти
    /// </summary>
    private float torqueRandomMin = 1000000f;
    /// <summary>
    /// максимальное вращение, прилагаемое к "башне" при смерти
    /// </summary>
    private float torqueRandomMax = 2000000f;
    /// <summary>
    /// Минимальная высота произвольного полёта
    /// </summary>
    private float sleepAfterFly = 50f;

    /// <summary>
    /// Интервал синхронизации угла ствола.
    /// </summary>
    private float frequencySync = 0.5f;

    /// <summary>
    /// Вектор напряжения заполнена при завершении отклонении управляющего
    /// Вектор напряжения от текущего рулевого управления.
    /// </summary>
    private Vector3 lastInputStretchVector;
    /// <summary>
    /// Угол прицела танка.
    /// </summary>
    private float angle;
    /// <summary>
    /// Вектор напряжения заполняется при каждом колебании управления (дистанция отклика + текущее рулевое управление).
    /// </summary>
    private Vector3 stretchVector;

    /// <summary>
    /// Последний вектor напряжения перемещения.
    /// </summary>
    private Vector3 lastInputMoveStretchVector;

    /// <summary>
    /// Информация о танке.
    /// </summary>
    private TankInfo tankInfo;
    /// <summary>
    /// Информация о цели.
    /// </summary>
    private TargetInfo targetInfo;
    /// <summary>
    /// Окружность прицела.
    /// </summary>
    private AimCircle aimCircle;
    /// <summary>
    /// Указатель.
    /// </summary>
    private TankPointer tankPointer;
    /// <summary>
    /// Аниматор ожидания.
    /// </summary>
    private WaitAnimation waitAnimation;
    /// <summary>
    /// Отрисовщик траектории.
    /// </summary>
    private TrajectoryDrawer trajectoryDrawer;

    private TankNavigationArrow tankArrow;
    /// <summary>
    /// Replacing this through the property with null destroys the current component. IsInSmoke
    /// hides its visual effect on non-player tanks while they are in smoke.
    /// </summary>
    private TankDefensiveProtocol tankDefensiveProtocol;
    /// <summary>
    /// Setting the property to null removes the barrier from EffectsOnTerrainManager before
    /// destroying it, so the manager does not keep a reference to a destroyed component.
    /// </summary>
    private TankShieldBarrier tankShieldBarrier;
    
    /// <summary>
    /// Персонаж танка.
    /// </summary>
    private Character character;
    /// <summary>
    /// Движок танка.
    /// </summary>
    private TankEngine engine;
    /// <summary>
    /// Filled lazily from GetComponent&lt;AI&gt;. Whether a component was found is all that IsAI
    /// checks, so an AI tank is any tank with that component.
    /// </summary>
    private AI ai;
    /// <summary>
    /// Поворачивается ли башня танка на данный момент.
    /// </summary>
    private bool isTargetingNow;
    /// <summary>
    /// Был ли выполнен выстрел.
    /// </summary>
    private bool isReadyForShot;
    /// <summary>
    /// В дыму
    /// </summary>
    private bool isInSmoke;
    /// <summary>
    /// Летит ли танк.
    /// </summary>
    private bool isFly;
    /// <summary>
    /// Летит ли танк после взрыва.
    /// </summary>
    private bool isFlyAfterExplode;
    /// <summary>
    /// Находится ли танк на земле.
    /// </summary>
    private bool isOnTerrain;
    /// <summary>
    /// Нужно ли проверять коллизию.
    /// </summary>
    private bool isNeedCheckCollision;
    /// <summary>
    /// Под эффектом погодных условий
    /// </summary>
    bool isUnderEffect;

    /// <summary>
    /// Множитель масштаба для ретина-дисплея.
    /// </summary>
    private float multiplier;

    /// <summary>
    /// Эффекты огня, дыма изскящихся на танке при получении урона
    /// </summary>
    private GameObject[] fireEffects = new GameObject[3];
    /// <summary>
    /// Starts with three slots, but AddEffectsOnTank replaces the array with one slot per effects
    /// point as soon as effectsPoints is assigned.
    /// </summary>
    private GameObject[] smokeEffects = new GameObject[3];
    /// <summary>
    /// Acid effects are played by EnableEffectOnTank and stopped by the round handler or on death.
    /// ApplyDamageFromEffect uses this array's length as the number of acid hits per round.
    /// </summary>
    private GameObject[] acidEffects = new GameObject[3];

    /// <summary>
    /// Кэшированный Skeletalanimation
    /// </summary>
    private TankSkeletonAnimation tankSkeletonAnimation;
    /// <summary>
    /// Компонент твинера мувинга
    /// </summary>
    private TweenPosition animationTweenPosition;

    /// <summary>
    /// Кэшированная "могила"
    /// </summary>
    private Grave grave;
    /// <summary>
    /// Позиция для синхранизации
    /// </summary>
    private Vector3 syncPos;
    /// <summary>
    /// Параметр угла поворота в синхронизированной сессии
    /// </summary>
    private float syncEulerAngleZ;
    /// <summary>
    /// Параметр позиции в синхронизированной сессии
    /// </summary>
    private int syncCurrentRoutIndex;
    /// <summary>
    /// Параметр угла ствола для синхронизации
    /// </summary>
    private float syncBarrelAngle;

    /// <summary>
    /// Отношение тяги орудия во время полета.
    /// </summary>
    private float weaponDragRatio;

    /// <summary>
    /// Пора синхронизировать координаты.
    /// </summary>
    private bool isNeedSyncTransform;

    /// <summary>
    /// Текущий уровень танка.
    /// </summary>
    private int currentTankLevel = -1;

    /// <summary>
    /// Модификатор урона от оружия.
    /// </summary>
    private float damageMultiplier = 1;
    /// <summary>
    /// Модификатор максимального здоровья.
    /// </summary>
    private float hpMultiplier = 1;

    /// <summary>
    /// Текущее здоровье танка.
    /// </summary>
    private int healthPoints;

    /// <summary>
    /// Кэшируемый трансформ
    /// </summary>
    private Transform cachedTransform;

    /// <summary>
    /// строка эффекта пыли танка
    /// </summary>
    private GameObject tankDustEffect;

    /// <summary>
    /// Коллекция эффектов облака пыли танка
    /// </summary>
    private ParticleSystem[] particles;

    /// <summary>
    /// Эмоция танка, которая выводится при её активации
    /// </summary>
    private EmojiSkeletonAnimation tankEmoji;

    /// <summary>
    /// коллайдер танка
    /// </summary>
    private BoxCollider2D cachedCollider;
    /// <summary>
    /// Физическое тело танка.
    /// </summary>
    private Rigidbody2D cachedRigidbody;

    /// <summary>
    /// Current barrel angle in degrees, kept in 0..360 by the BarrelAngle setter, which maps a
    /// negative input by adding 360.
    /// </summary>
    private float barrelAngle;

    /// <summary>
    /// Goal angle for the barrel. Update compares BarrelAngle against it while IsBarrelRotate is
    /// set.
    /// </summary>
    private float targetBarrelAngle;

    /// <summary>
    /// Кэшированый сервис вебсокетов.
    /// </summary>
    private WebsocketsManager cachedWebsocketsManager;
    
    /// <summary>
    /// Последняя информация об оружии, выбранном игроком.
    /// </summary>
    private AccountInfoWeapon lastSelectedWeaponInfo;

    /// <summary>
    /// Обобщённый ник имя.
    /// </summary>
    private string nickname;

    /// <summary>
    /// Нужно ли синхронизировать угол ствола.
    /// </summary>
    private bool isNeedSyncBarrelAngle;

    /// <summary>
    /// Resolved from LevelManager.Instance on first use by the LevelManager property.
    /// </summary>
    private LevelManager levelManager;
    /// <summary>
    /// Cached from LevelManager.Level on first use of CurrentLevel and not refreshed afterwards, so
    /// it keeps pointing at the level that was current at that moment.
    /// </summary>
    private Level currentLevel;

    /// <summary>
    /// Точки рамки танка, которые определяют общие границы.
    /// </summary>
    private GameObject[] tankBorderPositions = new GameObject[4];

    /// <summary>
    /// Collider offset captured in Awake before any flip or flight changes the collider.
    /// </summary>
    private Vector2 startColliderOffset;

    /// <summary>
    /// Текущие состояние управления танка.
    /// </summary>
    private MovingState movingState;
    /// <summary>
    /// Последнее отправленный статус подвижности
    /// </summary>
    MovingState lastSetMovingState;

    /// <summary>
    /// Предыдущая позиция камеры по углу ствола.
    /// </summary>
    private Vector2 previousCameraPositionByBarrelAngle;
    /// <summary>
    /// Коллекция доступных оружий танка.
    /// </summary>
    private List<WeaponBarInfo> availableWeapons = new List<WeaponBarInfo>();

    /// <summary>
    /// Оружие, по которому нанесено повреждение
    /// </summary>
     WeaponOnTerrainInfo onTankEffectWeaponInfo;
    
    /// <summary>
    /// Static, so every tank raises the same event. Arguments are IsRightTank and the health ratio
    /// in 0..1. It is raised with 1 in Start and after every accepted health change.
    /// </summary>
    public static event Action<bool, float> OnHealthChanged;

    /// <summary>
    /// Raised from ApplyHit when a non-player tank loses health. The float is the damage after
    /// scripted adjustment, and the bool is true only in round 1 when the tank was at full health
    /// before the hit.
    /// </summary>
    public static event Action<float, bool> OnEnemyDamaged;

    #region Properties

    public Vector3 LastInputStretchVector
    {
        get
        {
                return lastInputStretchVector;
        }

        set
        {
            lastInputStretchVector = value;
        }
    }

    public Vector3 LastInputMoveStretchVector
    {
        get
        {
            return lastInputMoveStretchVector;
        }

        set
        {
            lastInputMoveStretchVector = value;
        }
    }

    public WeaponOnTerrainInfo OnTankEffectWeaponInfo
    {
        get
        {
            return onTankEffectWeaponInfo;
        }

        set
        {
            onTankEffectWeaponInfo = value;
        }
    }

    public float Angle
    {
        get
        {
            return angle;
        }

        set
        {
            angle = value;
        }
    }

    public Vector3 StretchVector
    {
        get
        {
            return stretchVector;
        }

        set
        {
            stretchVector = value;
        }
    }

    public Transform TankOffsetPoint
    {
        get
        {
            return tankOffsetPoint;
        }
    }

    public GameObject TankBaseCollider
    {
        get
        {
            return tankBaseCollider;
        }
    }
    /// <summary>
    /// Searches inactive children too (the true argument), so the skeleton is still found after the
    /// death sequence deactivates it. A failed lookup is retried on every access because the null
    /// check repeats.
    /// </summary>
    public TankSkeletonAnimation TankSkeletonAnimation
    {
        get
        {
            if (tankSkeletonAnimation == null)
            {
                tankSkeletonAnimation = GetComponentInChildren<TankSkeletonAnimation>(true);
            }
            return tankSkeletonAnimation;
        }
    }
    public bool IsUnderEffect
    {
        get
        {
            return isUnderEffect;
        }
    }

    /// <summary>
    /// Ствол танка.
    /// </summary>
    public GameObject Barrel
    {
        get
        {
            
            return barrel;
        }
    }

    /// <summary>
    /// On the player tank this accumulates damage dealt: ApplyHit on any other tank adds its damage
    /// to the player's DamageCount.
    /// </summary>
    public float DamageCount
    {
        get;
        set;
    }

    /// <summary>
    /// Модификатор урона.
    /// </summary>
    public float DamageMultiplier
    {
        get
        {
            return damageMultiplier;
        }
        set
        {
            damageMultiplier = value;
        }
    }

    /// <summary>
    /// Модификатор максимального здоровья.
    /// </summary>
    public float HPMultiplier
    {
        get
        {
            return hpMultiplier;
        }
        set
        {
            hpMultiplier = value;
        }
    }

    /// <summary>
    /// Setting a new target jumps BarrelAngle to it at once and raises IsBarrelRotate. Update then
    /// lerps between two equal angles, sees a difference of 0 and clears the flag on the next
    /// frame.
    /// </summary>
    public float TargetBarrelAngle
    {
        get
        {
            return targetBarrelAngle;
        }
        set
        {
            targetBarrelAngle = value;
            if (value != BarrelAngle)
            {
                BarrelAngle = value;
                IsBarrelRotate = true;
            }
        }
    }

    public float BarrelAngle
    {
        get
        {
            return barrelAngle;
        }
        set
        {
            // Negative angles are moved into 0..360, so -30 is stored as 330.
            // WasBarrelAngleChanged tells the SyncTank loop that a new angle must be sent.
            value = value < 0 ? 360 + value : value;
            barrelAngle = value;
            WasBarrelAngleChanged = true;
            // Converts to an angle relative to the tank body turned by 180. With the tank at z 0
            // and a value of 225, the relative angle is 45 and the barrel's local z becomes 45 -
            // 270 = -225.
            value = value - (CachedTransform.localEulerAngles.z + 180);
            Barrel.transform.localEulerAngles = Vector3.forward * (value - 270);
            // The cosine sign picks the side. With a relative angle of -135 (value 45, tank at z
            // 0) the cosine is about -0.71, so the bone gets 180 - (-135) = 315 and an unflipped
            // tank is flipped.
            float temp = Mathf.Cos(value * Mathf.Deg2Rad);
            if (temp < 0)
            {
                value = 180 - value;
            }
            if (TankSkeletonAnimation != null)
            {
                TankSkeletonAnimation.RotateBarrelBone = value;
            }
            // Flips only when the side changes. When the cosine is exactly 0, FlipTank is called
            // with the current state, which leaves the side unchanged but re-applies the barrel,
            // border point and aim widget layout.
            if (temp < 0 && !IsFlipped)
            {
                FlipTank(true);
            }
            else if (temp > 0 && IsFlipped)
            {
                FlipTank(false);
            }
            if (temp == 0 && !IsFlipped)
            {
                FlipTank(false);
            }
            if (temp == 0 && IsFlipped)
            {
                FlipTank(true);
            }
        }
    }
    /// <summary>
    /// Folds the tank's z rotation into 0..180: a tank at 200 degrees reports 20, and one at 170
    /// reports 170.
    /// </summary>
    public float RealTankZAngle
    {
        get
        {
            return CachedTransform.eulerAngles.z - (CachedTransform.eulerAngles.z >= 180 ? 180 : 0);
        }
    }

    /// <summary>
    /// Коллайдер танка.
    /// </summary>
    public BoxCollider2D CachedCollider
    {
        // Takes the first active BoxCollider2D on this object or its children. If none is found
        // the lookup repeats on every access.
        get
        {
            if (cachedCollider == null)
            {
                cachedCollider = GetComponentInChildren<BoxCollider2D>();
            }
            return cachedCollider;
        }
    }

    /// <summary>
    /// Физическое тело танка.
    /// </summary>
    public Rigidbody2D CachedRigidbody
    {
        get
        {
            if (cachedRigidbody == null)
            {
                cachedRigidbody = GetComponent<Rigidbody2D>();
            }
            return cachedRigidbody;
        }
    }
    
    /// <summary>
    /// Типы оружия.
    /// </summary>
    public List<WeaponType> WeaponTypes
    {
        get
        {
            return weaponTypes;
        }

        set
        {
            weaponTypes = value;
        }
    }

    /// <summary>
    /// Типы нового оружия.
    /// </summary>
    public List<WeaponType> NewWeaponTypes
    {
        get
        {
            return newWeaponTypes;
        }

        set
        {
            newWeaponTypes = value;
        }
    }

    /// <summary>
    /// Типы сйгравшего оружия.
    /// </summary>
    public List<WeaponType> PlayedWeapons
    {
        get
        {
            return playedWeapons;
        }

        set
        {
            playedWeapons = value;
        }
    }

    public List<WeaponGeneral> Weapons
    {
        get
        {
            return weapons;
        }
    }
    
    /// <summary>
    /// Типы имеющегося в наличии оружия.
    /// </summary>
    public List<WeaponBarInfo> AvailableWeapons
    {
        get
        {
            return availableWeapons;
        }

        set
        {
            availableWeapons = value;
        }
    }
    
    /// <summary>
    /// уровень танка.
    /// </summary>
    public int CurrentTankLevel
    {
        // Tank level, with -1 meaning not yet resolved. With no level loaded (shop) it is read
        // from progress on every call and never cached. In a tournament, AI tanks use level 0. In
        // VsAI, AI tanks copy the first first-team tank's level, or return 0 uncached while that
        // team is empty. All other tanks cache their progress level. ResetTankLevel forces a
        // recompute.
        get
        {
            if (LevelManager.Level == null)
            {
                //в меню магазина
                return ProgressManager.Instance.GetTankLevel(TankType);
            }
            if (currentTankLevel == -1)
            {
                if (gameObject != null && LevelManager.CurrentLevelType == LevelType.LevelTournament)
                {
                    if (IsAI || IsWaitAI)
                    {
                        currentTankLevel = 0;
                        return currentTankLevel;
                    }
                }

                if (gameObject != null && LevelManager.CurrentLevelType == LevelType.VsAILevel)
                {
                    if (IsAI || IsWaitAI)
                    {
                        if (LevelManager.Level.FirstTeamTanks.Count > 0)
                        {
                            currentTankLevel = LevelManager.Level.FirstTeamTanks[0].CurrentTankLevel;
                        }
                        else
                        {
                            return 0;
                        }

                        return currentTankLevel;
                    }
                }

                currentTankLevel = ProgressManager.Instance.GetTankLevel(TankType);
            }

            return currentTankLevel;
        }

        set
        {
            // Clamped to a valid index of healthPointsByLevel: with 5 entries, 7 becomes 4 and -2
            // becomes 0.
            currentTankLevel = Mathf.Clamp(value, 0, healthPointsByLevel.Length - 1);
        }
    }
    /// <summary>
    /// Максимальный уровень здоровья.
    /// </summary>
    public int MaxHealthPoints
    {
        get
        {
            // Table value for the current level times HPMultiplier, truncated by the int cast. An
            // entry of 300 with a multiplier of 1.5 gives 450.
            return (int)(healthPointsByLevel[CurrentTankLevel] * HPMultiplier);
        }
    }
    /// <summary>
    /// Здоровье танка на каждом уровне с 0.
    /// </summary>
    public int[] HealthPointsByLevel
    {
        get
        {
            return healthPointsByLevel;
        }
    }
    
    /// <summary>
    /// Текущее здоровье.
    /// </summary>
    public int HealthPoints
    {
        get
        {
            // The stored value is re-clamped on every read, so lowering the level or HPMultiplier
            // also lowers current health the next time it is read.
            healthPoints = Mathf.Clamp(healthPoints, 0, MaxHealthPoints);
            return healthPoints;
        }
        set
        {
            // The setter clamps to 0..MaxHealthPoints before ChangeHealthPoints, so a hit of 500
            // on 120 health stores 0 and a heal past the maximum stops at the maximum.
            value = Mathf.Clamp(value, 0, MaxHealthPoints);
            ChangeHealthPoints(value);
        }
    }

    /// <summary>
    /// Изменить количество здоровья.
    /// </summary>
    /// <param name="value">Новый уровень здоровья.</param>
    /// <param name="isForced">Признак принудительного изменения здоровья.</param>
    private void ChangeHealthPoints(int value, bool isForced = false)
    {
        // Nothing happens when the value equals the stored one. On multiplayer levels only the
        // master client, or a forced call, may write health. Only the master broadcasts it, so
        // other clients change health only through forced updates from those messages.
        if (healthPoints != value)
        {
            bool canSetHealth = false;
            if (LevelManager.CurrentLevelType == LevelType.Multiplayer)
            {
                if (MultiplayerManager.Instance.AmIMasterPlayer || isForced)
                {
                    canSetHealth = true;
                    healthPoints = value;
                    if (MultiplayerManager.Instance.AmIMasterPlayer)
                    {
                        TankHealthPointsMessage message = new TankHealthPointsMessage();
                        message.playerId = MultiplayerManager.Instance.Player.id;
                        message.key = (int)MultiplayerEventCodes.HealthPoints;
                        message.healthPoints = healthPoints;
                        message.DriverID = DriverID;
                        CachedWebsocketsManager.SendAct(message);
                    }
                }

            }
            else
            {
                canSetHealth = true;
                healthPoints = value;
            }
            // Runs even when a multiplayer write was refused, and then it works from the unchanged
            // stored health.
            PlayEffectsOnTank();
            if (canSetHealth)
            {
                // Ratio of current to maximum health. 100 of 400 gives 1/400 * 100 = 0.25.
                TankInfo.HealthRatio = 1f / MaxHealthPoints * healthPoints;
                if (OnHealthChanged != null)
                {
                    OnHealthChanged.Invoke(IsRightTank, TankInfo.HealthRatio);
                }
            }
            // Reaching zero health hands the explosion reaction to the engine. This check also
            // runs when the write was refused and reads the old stored health.
            if (!IsAlive)
            {
                Engine.OnExplosion();
            }
        }
    }

    public LevelManager LevelManager
    {
        get
        {
            if (levelManager == null) { levelManager = LevelManager.Instance; }
            return levelManager;
        }
    }
    public int LastHealthPoints
    {
        get;
        set;
    }

    /// <summary>
    /// Goes through the clamping HealthPoints getter, so the tank counts as alive only with at
    /// least one point left.
    /// </summary>
    public bool IsAlive
    {
        get
        {
            return HealthPoints > 0 ? true : false;
        }
    }

    /// <summary>
    /// The getter reports the engine's state, not the movingState field the setter keeps. With no
    /// engine it reports None.
    /// </summary>
    public MovingState MovingState
    {
        get
        {
            return Engine != null ? Engine.State : MovingState.None;
        }
        set
        {
            // Requests are ignored while movement is disabled or the engine is frozen. None always
            // passes, even when the tank is already stopped. Other states pass only when they
            // differ from the current one and either oil remains or fuel is not being consumed.
            if (Engine != null && !IsMoveDisable)
            {
                if (!Engine.IsEngineFrozen)
                {
                    if (value == MovingState.None || (!Engine.IsOilFinished || !Engine.IsNeedReduceFuel) && movingState != value)
                    {
                        switch (value)
                        {
                            case MovingState.MoveLeft:
                            case MovingState.MoveRight:
                                // Moving moves the dust to the trailing point, starts the dust
                                // particles and the move animation, hides a non-player tank's wait
                                // indicator and loops the drive sound on this tank's transform.
                                FlipTankEffect(value);
                                foreach (ParticleSystem current in Particles)
                                {
                                    current.Play();
                                }
                                if (TankSkeletonAnimation != null)
                                {
                                    TankSkeletonAnimation.EnableAnimation(true, AnimationType.TankMove);
                                }
                                if (this != CurrentLevel.PlayerTank)
                                {
                                    WaitAnimation.gameObject.SetActive(false);
                                }
                                AudioManager.Instance.PlaySingleAudioWithKey("TankMove_VARG_DRIVE", CachedTransform);
                                break;
                            case MovingState.Braking:
                                // Moving left while unflipped, or right while flipped, counts as
                                // driving backwards, so the backward stop animation is used. Both
                                // branches stop the drive sound.
                                if (movingState == MovingState.MoveLeft && !IsFlipped
                                    || movingState == MovingState.MoveRight && IsFlipped)
                                {
                                    if (TankSkeletonAnimation != null)
                                    {
                                        TankSkeletonAnimation.EnableAnimation(false, AnimationType.TankStopBack);
                                    }
                                }
                                else if (TankSkeletonAnimation != null)
                                {
                                    TankSkeletonAnimation.EnableAnimation(false, AnimationType.TankStop);
                                }
                                AudioManager.Instance.StopAudioWithKey("TankMove_VARG_DRIVE", CachedTransform);
                                break;
                            case MovingState.None:
                                foreach (ParticleSystem current2 in Particles)
                                {
                                    current2.Stop();
                                }
                                // If the tank was braking, the stop animation already played, so
                                // it is only chosen here when the tank goes straight from moving
                                // to None.
                                if (movingState != MovingState.Braking && TankSkeletonAnimation != null)
                                {
                                    if (movingState == MovingState.MoveLeft && !IsFlipped
                                        || movingState == MovingState.MoveRight && IsFlipped)
                                    {
                                        TankSkeletonAnimation.EnableAnimation(false, AnimationType.TankStopBack);
                                    }
                                    else
                                    {
                                        TankSkeletonAnimation.EnableAnimation(false, AnimationType.TankStop);
                                    }
                                }
                                if (this != CurrentLevel.PlayerTank)
                                {
                                    WaitAnimation.gameObject.SetActive(true);
                                }
                                AudioManager.Instance.StopAudioWithKey("TankMove_VARG_DRIVE", CachedTransform);
                                break;
                        }
                        // In multiplayer only the tank driven by this client sends the change. The
                        // message carries position, rotation, route index, speed and flip so that
                        // other clients can snap their copy when it stops.
                        if (LevelManager.CurrentLevelType == LevelType.Multiplayer && DriverID == MultiplayerManager.Instance.Player.id)
                        {
                            MovementStateChangeMessage message = new MovementStateChangeMessage();
                            message.key = (int)MultiplayerEventCodes.MovementStateChange;
                            message.MovingStateType = (int)value;
                            message.DriverID = DriverID;
                            message.Position = CachedTransform.position;
                            message.Rotation = CachedTransform.eulerAngles;
                            message.CurrentRoutIndex = Engine.CurrentRoutIndex;
                            message.Speed = Engine.Speed;
                            message.eulerAngleZ = CachedTransform.eulerAngles.z;
                            message.IsFliped = IsFlipped;
                            CachedWebsocketsManager.SendAct(message);
                        }
                        // The previous state was needed above to pick animations, so the field is
                        // updated only after the switch. The engine then switches its own state.
                        movingState = value;
                        Engine.UpdateMovingState(value);
                    }
                }
                // The selection vibration fires for any left or right request that passed the
                // disable check, even if the engine was frozen or the state did not change.
                if (value == MovingState.MoveLeft || value == MovingState.MoveRight)
                {
                    VibrationManager.Instance.PlayVibration(VibrationType.Selection);
                }
            }

            // Out-of-fuel notice for the player's tank. lastSetMovingState stops the sound and
            // feedback repeating while the same state keeps being requested.
            if (Engine.IsOilFinished && this == CurrentLevel.PlayerTank &&  lastSetMovingState != value && Engine.IsNeedReduceFuel)
            {
                AudioManager.Instance.PlaySingleAudioWithKey("fuel_ran_out");
                CurrentLevel.CurrentPositiveFeedback.StartFeedback(PositiveFeedbackType.NoFuel, 0);
                lastSetMovingState = value;
            }
        }
    }

    public Vector2 CameraPositionByBarrelAngle
    {
        get
        {
            // Horizontal side taken from the barrel's cosine. A cosine of exactly 0 counts as
            // left. At 120 degrees the cosine is -0.5, so with an offset of (200, 100) and the
            // tank at the origin the camera target is (-200, 100).
            int xDirection = Math.Cos(BarrelAngle * Mathf.Deg2Rad) > 0 ? 1 : -1;
            CameraController cameraController = CurrentLevel.CameraController;

            Vector2 cameraPosition = CachedTransform.position;
            cameraPosition += Vector2.right * (cameraController.CameraOffsetFromTankPosition.x * xDirection);
            cameraPosition += Vector2.up * cameraController.CameraOffsetFromTankPosition.y;
            return cameraPosition;
        }
    }

    public TankEngine Engine
    {
        get
        {
            if (engine == null)
            {
                engine = GetComponent<TankEngine>();
            }
            return engine;
        }
    }

    public GameObject TankDustEffect
    {
        get
        {
            if (tankDustEffect == null)
            {
                // Created once under the tank root with zeroed rotation and position.
                // FlipTankEffect later reparents it to the front or back point.
                tankDustEffect = Instantiate(tankDustEffectprefab) as GameObject;
                tankDustEffect.transform.parent = transform;
                tankDustEffect.transform.localEulerAngles = Vector3.zero;
                tankDustEffect.transform.localPosition = Vector3.zero;
            }
            return tankDustEffect;
        }
    }

    public ParticleSystem[] Particles
    {
        get
        {
            if (particles == null)
            {
                // Read once from the dust effect's children, so particle systems added to that
                // effect later are not included.
                particles = TankDustEffect.GetComponentsInChildren<ParticleSystem>();
            }
            return particles;
        }
    }

    public TankInfo TankInfo
    {
        get
        {
            if (tankInfo == null)
            {
                // Placed under the game screen's tank UI parent, 15 units up times the retina
                // multiplier (30 on retina). The nickname label is filled when it is created.
                tankInfo = Instantiate(tankInfoPrefab, GUIScreenManager.Instance.GameScreen.ParentForTankUI.transform) as TankInfo;
                tankInfo.transform.localScale = Vector3.one;
                tankInfo.transform.localPosition = Vector3.up * 15 * multiplier;
                tankInfo.NickNameLabel.text = Nickname;
            }
            return tankInfo;
        }
        set
        {
            tankInfo = value;
        }
    }

    public TargetInfo TargetInfo
    {
        get
        {
            // Created only when the UI parent exists, otherwise null is returned. Creating it also
            // creates the aim circle, whose two target info points are toggled to match the
            // current flip.
            if (targetInfo == null && GUIScreenManager.Instance.GameScreen.ParentForTankUI != null)
            {
                targetInfo = Instantiate(targetInfoPrefab, GUIScreenManager.Instance.GameScreen.ParentForTankUI.transform) as TargetInfo;
                targetInfo.transform.localPosition = Vector3.zero;
                targetInfo.transform.localScale = Vector3.one;
                AimCircle.TargetInfoFlipPoint.gameObject.SetActive(IsFlipped);
                AimCircle.TargetInfoPoint.gameObject.SetActive(!IsFlipped);
            }
            return targetInfo;
        }
        set
        {
            targetInfo = value;
        }
    }


    public string Nickname
    {
        get
        {
            // A null nickname reads as "Player". The setter also stores "Player" for null and
            // writes the label, which creates the tank info widget if it does not exist yet.
            return nickname == null ? "Player" : nickname;
        }
        set
        {
            nickname = value == null ? "Player" : value;
            TankInfo.NickNameLabel.text = nickname;
        }
    }

    public AimCircle AimCircle
    {
        get
        {
            // Created hidden at the tank's world position under the UI parent. Callers get null
            // while there is no UI parent, and creation is retried on later reads.
            if (aimCircle == null)
            {
                GameObject parentForUi = GUIScreenManager.Instance.GameScreen.ParentForTankUI;
                if (parentForUi != null)
                {
                    Transform parent = GUIScreenManager.Instance.GameScreen.ParentForTankUI.transform;
                    aimCircle = Instantiate(aimCirclePrefab, transform.position, Quaternion.identity, parent) as AimCircle;
                    aimCircle.transform.localScale = Vector3.one;
                    aimCircle.gameObject.SetActive(false);
                }
            }
            return aimCircle;
        }
    }

    public TrajectoryDrawer TrajectoryDrawer
    {
        get
        {
            if (trajectoryDrawer == null)
            {
                // Unlike the UI widgets, the drawer is parented to the tank itself. ParentTank is
                // set before Init, and the drawer is hidden until aiming shows it.
                Transform parent = CachedTransform;
                trajectoryDrawer = Instantiate(trajectoryDrawerPrefab, transform.position, Quaternion.identity, parent) as TrajectoryDrawer;
                trajectoryDrawer.transform.localScale = Vector3.one;
                trajectoryDrawer.ParentTank = this;
                trajectoryDrawer.Init();
                trajectoryDrawer.gameObject.SetActive(false);
            }
            return trajectoryDrawer;
        }
    }

    public EmojiSkeletonAnimation TankEmoji
    {
        get
        {
            // Only GameScreen is checked for null here, not its tank UI parent. The emoji is
            // scaled to 0.37 and raised 1 unit, both times the retina multiplier.
            if (tankEmoji == null
                && GUIScreenManager.Instance.GameScreen != null)
            {
                tankEmoji = Instantiate(tankEmojiPrefab, GUIScreenManager.Instance.GameScreen.ParentForTankUI.transform) as EmojiSkeletonAnimation;
                tankEmoji.Tank = this;
                tankEmoji.transform.localScale = new Vector3(0.37f, 0.37f, 0.37f) * multiplier;
                tankEmoji.transform.localPosition = Vector3.up * 1 * multiplier;
                tankEmoji.gameObject.SetActive(false);
            }
            return tankEmoji;
        }
    }

    public TankPointer TankPointer
    {
        get
        {
            if (tankPointer == null && GUIScreenManager.Instance.GameScreen != null)
            {
                GameObject parentForUi = GUIScreenManager.Instance.GameScreen.ParentForTankUI;
                if (parentForUi != null)
                {
                    // Positioned at the aim circle's world position, so reading this property also
                    // creates the aim circle.
                    tankPointer = Instantiate(tankPointerPrefab, GUIScreenManager.Instance.GameScreen.ParentForTankUI.transform) as TankPointer;
                    tankPointer.transform.localScale = Vector3.one;
                    tankPointer.Tank = this;
                    tankPointer.transform.position = AimCircle.transform.position;
                    tankPointer.gameObject.SetActive(false);
                }
            }
            return tankPointer;
        }
    }

    public WaitAnimation WaitAnimation
    {
        get
        {
            if (waitAnimation == null && GUIScreenManager.Instance.GameScreen != null)
            {
                GameObject parentForUi = GUIScreenManager.Instance.GameScreen.ParentForTankUI;
                if (parentForUi != null)
                {
                    // Copies the aim circle's local position, which is valid because both objects
                    // share the same UI parent.
                    waitAnimation = Instantiate(waitAnimationPrefab, GUIScreenManager.Instance.GameScreen.ParentForTankUI.transform) as WaitAnimation;
                    waitAnimation.transform.localScale = Vector3.one;
                    waitAnimation.Tank = this;
                    waitAnimation.transform.localPosition = AimCircle.transform.localPosition;
                    waitAnimation.gameObject.SetActive(false);
                }
            }
            return waitAnimation;
        }
    }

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

    public bool IsReadyForShot
    {
        get
        {
            return isReadyForShot;
        }

        set
        {
            // Switching the flag first snaps the barrel to its target, so a shot starts from the
            // final angle instead of a partly interpolated one.
            if (isReadyForShot != value)
            {
                BarrelAngle = TargetBarrelAngle;
                isReadyForShot = value;                
            }
        }
    }

    public bool IsAI
    {
        get
        {
            return AI == null ? false : true;
        }
    }

    public bool IsPlayerTank
    {
        get
        {
            return CurrentLevel.PlayerTank == this;
        }
    }

    public bool IsTargetingTank
    {
        get
        {
            // True while this tank's team is in its targeting state. It reads
            // LevelManager.Instance.Level directly, not the cached CurrentLevel.
            return (LevelManager.Instance.Level.CurrentLevelState == LevelState.FirstTeamTargeting &&
                LevelManager.Instance.Level.FirstTeamTanks.Contains(this)) || (LevelManager.Instance.Level.CurrentLevelState == LevelState.SecondTeamTargeting &&
                LevelManager.Instance.Level.SecondTeamTanks.Contains(this));
        }
    }

    public GameObject CenterPoint
    {
        get
        {
            return centerPoint;
        }
    }

    public GameObject BackPoint
    {
        get
        {
            return backPoint;
        }
    }

    public GameObject FrontPoint
    {
        get
        {
            return frontPoint;
        }
    }

    /// <summary>
    /// позиция точки запуска пули.
    /// </summary>

    public Vector3 WeaponSpawnPoint
    {
        get
        {
            return weaponSpawnPoint.transform.position;
        }
    }

    public Vector3 WeaponSpawnRotation
    {
        get
        {
            return weaponSpawnPoint.transform.eulerAngles;
        }
    }

    /// <summary>
    /// Пора синхронизировать координаты.
    /// </summary>
    public bool IsNeedSyncTransform
    {
        get
        {
            return isNeedSyncTransform;
        }
        set
        {
            isNeedSyncTransform = value;
        }
    }

    public float WeaponDragRatio
    {
        get
        {
            return weaponDragRatio;
        }
        set
        {
            // Clamped to 0..1: 1.4 becomes 1 and -0.2 becomes 0.
            weaponDragRatio = Mathf.Clamp01(value);
        }
    }

    public Vector3 DefaultBarrelPoint
    {
        get
        {
            return defaultBarrelPoint.transform.position;
        }
    }

    public Vector3 FlippBarrelPoint
    {
        get
        {
            return flippBarrelPoint.transform.position;
        }
    }

    public WebsocketsManager CachedWebsocketsManager
    {
        get
        {
            if (cachedWebsocketsManager == null)
            {
                cachedWebsocketsManager = WebsocketsManager.Instance;
            }
            return cachedWebsocketsManager;
        }
    }

    public GameObject[] TankBorderPositions
    {
        get
        {
            return tankBorderPositions;
        }

        set
        {
            tankBorderPositions = value;
        }
    }

    public bool IsInSmoke
    {
        get
        {
            return isInSmoke;
        }
        set
        {
            if (isInSmoke != value)
            {
                // Only non-player tanks hide their health and name bar and defensive effect in
                // smoke. The player's own tank keeps its UI, but the flag is stored for both.
                if (!IsPlayerTank)
                {
                    TankInfo.gameObject.SetActive(!value);
                    if (TankDefensiveProtocol != null)
                    {
                        TankDefensiveProtocol.SetVisibleEffect(!value);
                    }
                }
                isInSmoke = value;
            }
        }
    }
    public AccountInfoWeapon LastSelectedWeaponInfo
    {
        get
        {
            return lastSelectedWeaponInfo;
        }
        set
        {
            lastSelectedWeaponInfo = value;
        }
    }
    public bool IsNeedSyncBarrelAngle
    {
        get
        {
            return isNeedSyncBarrelAngle;
        }
        set
        {
            isNeedSyncBarrelAngle = value;
        }
    }

    public float WeaponAngle
    {
        get;
        set;
    }

    public string DriverID
    {
        get;
        set;
    }

    public bool IsRightTank
    {
        get;
        set;
    }

    public bool IsFlipped
    {
        get;
        set;
    }

    public bool WasBarrelAngleChanged
    {
        get;
        set;
    }

    public bool IsFrozenDecreaseSpeed
    {
        get;
        set;
    }

    public bool IsFrozenCantMove
    {
        get;
        set;
    }


    public bool IsOnDamagedTerrainEffect
    {
        get;
        set;
    }

    public bool IsBarrelRotate
    {
        get;
        set;
    }

    public bool ShouldViewWeaponNotification
    {
        get;
        set;
    }

    public bool IsTargetingNow
    {
        get
        {
            return isTargetingNow;
        }
        set
        {
            if (isTargetingNow != value)
            {
                isTargetingNow = value;
            }
        }
    }

    public bool IsFly
    {
        get
        {
            return isFly;
        }
        set
        {
            if (isFly != value)
            {
                isFly = value;
                if (value)
                {
                    // On takeoff the polygon collider object is moved 300 units down, shrunk to
                    // 0.4 while keeping the sign of its x scale (its mirroring), and tweened back
                    // to the origin and full scale over 0.4 seconds.
                    polygonColliderGameObject.transform.localPosition = Vector3.down * 300;
                    Vector3 newScale = Vector3.one;
                    newScale.x *= polygonColliderGameObject.transform.localScale.x < 0 ? -1 : 1;
                    polygonColliderGameObject.transform.localScale = newScale * 0.4f;
                    TweenScale.SetScale(polygonColliderGameObject, newScale, 0.4f);
                    TweenPosition.SetPosition(polygonColliderGameObject, Vector3.zero, 0.4f);
                }
                else
                {
                    AudioManager.Instance.PlayAudioWithKey("FALL_TANK");
                    AudioManager.Instance.PlayAudioWithKey("FALL_TANK_2");
                }
                // Both takeoff and landing freeze position and rotation, and the box collider is
                // off while flying, so it is not pushed by physics or collisions during that time.
                CachedRigidbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
                CachedCollider.enabled = !isFly;
            }
        }
    }

    public bool IsFlyAfterExplode
    {
        get
        {
            return isFlyAfterExplode;
        }
        set
        {
            if (isFlyAfterExplode != value)
            {
                isFlyAfterExplode = value;
                // While flying after a blast only rotation is frozen, so physics moves the body.
                // Landing detection is enabled after timeForCheckCollision (0.5 by default), so
                // the first contact after launch does not end the flight. The this != null test
                // skips the callback if the tank was destroyed meanwhile.
                CachedRigidbody.constraints = isFlyAfterExplode ? RigidbodyConstraints2D.FreezeRotation : RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
                if (value)
                {
                    Scheduler.Instance.CallMethodWithDelay(this, () =>
                    {
                        if (this != null)
                        {
                            isNeedCheckCollision = true;
                        }
                    }, timeForCheckCollision);
                }
                else
                {
                    isNeedCheckCollision = false;
                }
            }
        }
    }

    public Level CurrentLevel
    {
        get
        {
            if (currentLevel == null)
            {
                currentLevel = LevelManager.Level;
            }
            return currentLevel;
        }
    }

    public bool IsCanAddForce
    {
        get
        {
            // Compares squared speed with 4000 * 1000 = 4,000,000, so force may be added only
            // while the speed is below 2000.
            return CachedRigidbody.velocity.sqrMagnitude < tankRigidbodyVelocityLimit * 1000;
        }
    }

    public bool IsMoveDisable
    {
        get;
        set;
    }

    /// <summary>
    /// Артифифииальный интеллект.
    /// </summary>
    public AI AI
    {
        get
        {
            if (ai == null && gameObject != null)
            {
                ai = gameObject.GetComponent<AI>();
            }
            return ai;
        }
        set
        {
            ai = value;
        }
    }
    /// <summary>
    /// Персонаж танка.
    /// </summary>
    private Character Character
    {
        get
        {
            if (character == null)
            {
                character = CharacterManager.Instance.CharacterByTankType(TankType);
            }
            return character;
        }
    }

    public TankType TankType
    {
        get
        {
            return tankType;
        }
    }

    public TankDefensiveProtocol TankDefensiveProtocol
    {
        get { return tankDefensiveProtocol; }
        set
        {
            if (value == null)
            {
                Destroy(tankDefensiveProtocol);
            }
            tankDefensiveProtocol = value;
        }
    }

    public TankShieldBarrier TankShieldBarrier
    {
        get { return tankShieldBarrier; }
        set
        {
            if (value == null)
            {
                EffectsOnTerrainManager.Instance.RemoveShieldBarrier(tankShieldBarrier);
                Destroy(tankShieldBarrier);
            }
            tankShieldBarrier = value;
        }
    }

    public Transform EffectsRoot
    {
        get
        {
            return effectsRoot;
        }
    }

    public Vector3 SyncPos
    {
        get
        {
            return syncPos;
        }
    }

    public Transform MaxLeftOffsetPoint
    {
        get
        {
            return maxLeftOffsetPoint;
        }
    }

    public Transform MaxRightOffsetPoint
    {
        get
        {
            return maxRightOffsetPoint;
        }
    }

    public bool IsNeedUpdateTankPoint
    {
        get
        {
            return isNeedUpdateTankPoint;
        }
    }

    public bool IsDeadByTerrainEffect
    {
        get;
        set;
    }

    public bool IsWaitAI
    {
        get;
        set;
    }

    /// <summary>
    /// Признак, что ИИ перешел в вид ярости.
    /// </summary>
    public bool IsAITankRageMode
    {
        get
        {
            // Rage threshold is the floored percentage of maximum health. At 25 percent of 400,
            // rage starts at 100 or less. A dead tank also counts as in rage.
            return HealthPoints <= Mathf.FloorToInt(percentATLAITankHealthRage * MaxHealthPoints * 0.01f);
        }
    }

    /// <summary>
    /// Признак, что игрок перешел в вид несокрушимого.
    /// </summary>
    public bool IsPlayerTankToughNut
    {
        get
        {
            // Same rule with the player's tough-nut percentage: at 10 percent of 500, the player
            // qualifies at 50 health or less.
            return HealthPoints <= Mathf.FloorToInt(percentATLPlayerTankHealthToughNut * MaxHealthPoints * 0.01f);
        }
    }

    #endregion

    #region Runtime

    private void Awake()
    {
        // Retina doubles the UI offsets and scales used by the lazy widgets. Damage effects and a
        // default BigShot weapon are created here so a weapon exists before any level code asks
        // for one. A fresh OnTankEffectWeaponInfo lets the round handler read its round count
        // before any acid hit.
        multiplier = tk2dSystem.IsRetina ? 2 : 1;
        startColliderOffset = CachedCollider.offset;
        AddEffectsOnTank();
        ChangeWeapon(CharacterManager.Instance.WeaponByType(WeaponType.BigShot));
        OnTankEffectWeaponInfo = new WeaponOnTerrainInfo();
    }

    private void Start()
    {
        // Hides the wreck parts, fills the health bar and places the barrel for the current flip.
        // In multiplayer the tank driven by this client starts SyncTank after a one-second delay.
        // The border points are created last, and until then FlipTank skips moving them.
        SetDeathObjectsActive(false);
        TankInfo.HealthRatio = 1f;
        if (OnHealthChanged != null)
        {
            OnHealthChanged.Invoke(IsRightTank, TankInfo.HealthRatio);
        }
        Barrel.transform.localPosition = IsFlipped ? flippBarrelPoint.transform.localPosition : defaultBarrelPoint.transform.localPosition;

        if (LevelManager.CurrentLevelType == LevelType.Multiplayer && MultiplayerManager.Instance.Player.id == DriverID)
        {
            Scheduler.Instance.CallMethodWithDelay(this, () =>
            {
                StartCoroutine(SyncTank());
            }, 1);
            
        }
        IsOnDamagedTerrainEffect = false;
        FillTankBorderPoints();
    }
    private void OnEnable()
    {
        // The subscriptions are to static events, so each one is removed again in OnDisable.
        // Without that, disabled or destroyed tanks would keep receiving callbacks.
        WebsocketsManager.OnEventCall += WebsocketsManager_OnEventCall;
        Level.OnLevelStateChanged += Level_OnLevelStateChanged;
        BonusBox.OnBonusReceived += BonusBox_OnBonusReceived;
        TerrainManager.OnTerrainChanged += TerrainManager_OnTerrainChanged;
        Level.OnRoundChanged += Level_OnRoundChanged;
    }

    private void OnDisable()
    {
        WebsocketsManager.OnEventCall -= WebsocketsManager_OnEventCall;
        Level.OnLevelStateChanged -= Level_OnLevelStateChanged;
        BonusBox.OnBonusReceived -= BonusBox_OnBonusReceived;
        TerrainManager.OnTerrainChanged -= TerrainManager_OnTerrainChanged;
        Level.OnRoundChanged -= Level_OnRoundChanged;
        // Stops SyncTank and other coroutines, and destroys the emoji, wait indicator and pointer
        // widgets that were created under the shared UI parent.
        StopAllCoroutines();
        if (tankEmoji != null)
        {
            Destroy(tankEmoji.gameObject);
        }
        if (waitAnimation != null)
        {
            Destroy(waitAnimation.gameObject);
        }
        if (tankPointer != null)
        {
            Destroy(tankPointer.gameObject);
        }
    }

    private void Update()
    {
        if (IsBarrelRotate)
        {
            // Lerp factor is deltaTime times 2. At 60 frames per second each frame closes about
            // 3.3 percent of the remaining gap. The snap accepts differences within 1 degree or
            // near 360, because angles wrap: 359.5 against 0.2 differs by 359.3 and counts as
            // arrived.
            BarrelAngle = Mathf.LerpAngle(BarrelAngle, TargetBarrelAngle, Time.deltaTime * 2.0f);
            float diff = Mathf.Abs(BarrelAngle - TargetBarrelAngle);
            if (diff <= 1 || (diff >= 359 && diff <= 361))
            {
                BarrelAngle = TargetBarrelAngle;
                IsBarrelRotate = false;
            }
        }

        // Acid damage is armed by the round handler but applied only once this tank's team is
        // targeting, then disarmed until the next round arms it again.
        if (isCheckingOnTankEffectDamage && IsTargetingTank)
        {
            ApplyDamageFromEffect();
            isCheckingOnTankEffectDamage = false;
        }
    }

    public void ResetTankLevel()
    {
        currentTankLevel = -1;
    }

    /// <summary>
    /// Новые точки позиций смещения танка.
    /// </summary>
    /// <param name="beginPosition">начальная точка.</param>
    /// <param name="endPosition">Конечная точка.</param>
    /// <param name="duration">продолжительность</param>
    public void UpdateMovingPosition(Vector3 beginPosition,Vector3 endPosition,float duration)
    {
        // Duration scales with distance: moving 50 units with a duration argument of 2 gives 50 *
        // 2 * 0.1 = 10 seconds. Nothing happens without an offset tween.
        if (offsetTweenPosition != null)
        {
            offsetTweenPosition.ResetTween();
            offsetTweenPosition.beginPosition = beginPosition;
            offsetTweenPosition.endPosition = endPosition;
            offsetTweenPosition.duration = Mathf.Abs(Vector3.Distance(beginPosition, endPosition)) * duration * 0.1f;
            offsetTweenPosition.enabled = true;
        }
    }
    
    public void GetWeapon(Tank tank)
    {
        // Equips the first entry of AvailableWeapons, looked up by type through CharacterManager.
        WeaponType value = AvailableWeapons.FirstObject().type;
        WeaponGeneral result = CharacterManager.Instance.WeaponByType(value);
        ChangeWeapon(result);
    }

    /// <summary>
    /// Изменение оружия.
    /// </summary>
    public void ChangeWeapon(WeaponGeneral weaponPrefab, int weaponLevel = -1)
    {
        // Exactly one weapon is kept. The old one is destroyed, and the new one is created under
        // the barrel at the spawn point, falling back to BigShot for a null prefab. It starts
        // hidden, with an id built from DriverID and the progress level.
        DestroyWeapons();
        WeaponGeneral weapon = Instantiate(weaponPrefab == null ? CharacterManager.Instance.WeaponByType(WeaponType.BigShot) : weaponPrefab, Barrel.transform) as WeaponGeneral;
        weapon.WeaponLevel = ProgressManager.Instance.GetWeaponLevel(weapon.WeaponType);
        weapon.TankOwner = this;
        weapon.transform.localPosition = weaponSpawnPoint.transform.localPosition;
        weapon.Reset();
        weapon.gameObject.SetActive(false);
        weapon.CreateWeaponId(DriverID);
        weapon.IsWeaponFromTank = true;
        // With no explicit level, a matching available-weapon entry overrides the progress level
        // and records its type as the last selection. An explicit weaponLevel always wins.
        if (weaponLevel == -1)
        {
            WeaponBarInfo info = AvailableWeapons.Find((WeaponBarInfo item) => { return item.type == weapon.WeaponType; });

            if (info != null)
            {
                if (LastSelectedWeaponInfo == null)
                {
                    LastSelectedWeaponInfo = new AccountInfoWeapon();
                }
                weapon.WeaponLevel = info.level;

                LastSelectedWeaponInfo.type = info.type;
            }
        }
        else
        {
            weapon.WeaponLevel = weaponLevel;
        }

        // The weapon name and icon go to the HUD only for the player's tank or on one-versus-one
        // levels.
        if (IsPlayerTank || CurrentLevel.LevelType == LevelType.OneVsOneLevel)
        {
            GUIScreenManager.Instance.GameScreen.SetWeaponName(weapon.WeaponName);
            GUIScreenManager.Instance.GameScreen.SetWeaponIcon(weapon.IconSpriteName);
        }
        weapon.AfterInstantiateAction();
        weapons.Clear();
        weapons.Add(weapon);
    }

    /// <summary>
    /// Сделать выстрел.
    /// </summary>
    public void Fire()
    {
        // Only plays the shot animation and a 0.5 second camera shake. No projectile is launched
        // here, and without a skeleton nothing happens.
        if (TankSkeletonAnimation != null)
        {
            TankSkeletonAnimation.EnableAnimation(false, AnimationType.TankShot);
            CurrentLevel.CameraController.ApplyShakeWithDuration(0.5f, 5, true, CameraShakeType.EasyShake);
        }
    }

    /// <summary>
    /// Инициализации танка.
    /// </summary>
    public void InitializeTank()
    {
        // Writes the field directly, so no event, multiplayer broadcast or damage effect is
        // triggered.
        healthPoints = MaxHealthPoints;
    }

    /// <summary>
    /// Включить эффект на танк
    /// </summary>
    public void EnableEffectOnTank(WeaponOnTerrainInfo weaponInfo)
    {
        // Starts acid visuals and marks the tank as under an effect. The weapon info and start
        // round are taken only from the first call in a round, so a second hit in the same round
        // does not extend the effect.
        if (weaponInfo.weaponOnTerrainType == WeaponOnTerrainType.Acid)
        {
            foreach (GameObject effect in acidEffects)
            {
                PlayEffectOnTank(effect);
            }
        }

        isUnderEffect = true;

        if (effectStartRound != CurrentLevel.RoundNumber)
        {
            effectStartRound = CurrentLevel.RoundNumber;
            OnTankEffectWeaponInfo = weaponInfo;
        }
    }

    /// <summary>
    /// Удаляет все оружие.
    /// </summary>
    public void DestroyWeapons()
    {
        // Walks backwards so RemoveAt does not shift entries still to be visited. Null entries are
        // left in the list, and ChangeWeapon clears the list afterwards.
        for (int i = Weapons.Count - 1; i >= 0; i--)
        {
            if (Weapons[i] != null)
            {
                Destroy(Weapons[i].gameObject);
                Weapons.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Нанесение урона танка.
    /// </summary>
    /// <param name="damage">Количество урона.</param>
    /// <returns>Количество полученного урона.</returns>
    public int ApplyHit(int damage, DamageInfo damageInfo)
    {
        // On VsAI and tournament levels a positive hit may be altered. Example AI: max 400 at 20
        // percent gives 80. With 150 health and 100 damage the result is 50, and if the chance
        // roll passes the AI is killed instead.
        bool inFullHp = HealthPoints == MaxHealthPoints;
        int nextHealtPoints = HealthPoints;
        int oldHealtPoints = nextHealtPoints;
        nextHealtPoints -= damage;
        if (CurrentLevel.LevelType == LevelType.VsAILevel || CurrentLevel.LevelType == LevelType.LevelTournament)
        {
            if (damage > 0)
            {
                if (IsAI)
                {
                    if (UnityEngine.Random.value < chanceATLAITank && nextHealtPoints > 0 && nextHealtPoints < Mathf.FloorToInt(percentATLAITankHealth * MaxHealthPoints * 0.01f))
                    {
                        damage = HealthPoints;
                        nextHealtPoints = 0;
                    }
                }
                else
                {
                    // Player example: 30 percent of 400 is 120. With 130 health and 200 damage the
                    // result is -70, which lies between -120 and 120, so at a damage percent of 50
                    // the hit becomes 100 and 30 health remains.
                    if (UnityEngine.Random.value < chanceATLPlayerTank)
                    {
                        int nextHealthPercent = Mathf.FloorToInt(percentATLPlayerTankHealth * MaxHealthPoints * 0.01f);
                        if (nextHealtPoints < nextHealthPercent && nextHealtPoints > -nextHealthPercent)
                        {
                            damage = Mathf.FloorToInt(percentATLPlayerTankDamage * damage * 0.01f);
                            nextHealtPoints = oldHealtPoints - damage;
                        }
                    }
                }
            }
        }
        // The difference is taken before the setter clamps. An 80-point hit on 50 health sets 0
        // but returns 80, and the popup and statistics also use that value.
        int healthSub = oldHealtPoints - nextHealtPoints;
        HealthPoints = nextHealtPoints;
        if (healthSub > 0)
        {
            if (!IsPlayerTank)
            {
                CurrentLevel.PlayerTank.DamageCount += damage;
                if (OnEnemyDamaged != null)
                {
                    OnEnemyDamaged.Invoke(damage, CurrentLevel.RoundNumber == 1 && inFullHp);
                }
            }
            StartCoroutine(DamageCoroutine(damageInfo, damage));
        }
        // Called for every hit, including zero damage, so the engine can react to the blast.
        Engine.OnExplosion();
        return healthSub;
    }

    /// <summary>
    /// ремонт танка.
    /// </summary>
    /// <param name="health">Количество здоровья.</param>
    /// <param name="damageInfo">Информация об ущербе.</param>
    /// <returns>Количество восстановленного здоровья.</returns>
    public int RepairHealth(int health, DamageInfo damageInfo)
    {
        // The clamping setter limits the gain. With 380 of 400 health, repairing 50 adds and
        // returns 20. A green popup is shown only when something was restored.
        int oldHealthpoints = HealthPoints;
        HealthPoints += health;
        int newHealthPoints = HealthPoints - oldHealthpoints;
        if (newHealthPoints > 0)
        {
            StartCoroutine(DamageCoroutine(damageInfo, newHealthPoints, false));
        }

        return newHealthPoints;
    }

    public void Freeze(FreezeType freezeType)
    {
        // Each freeze type applies once until it is lifted. The player gets an ice HUD, and
        // CantMove also marks the move controls and plays a different sound for the player's tank
        // and for enemies.
        switch (freezeType)
        {
            case FreezeType.DecreaseSpeed:
                if (!IsFrozenDecreaseSpeed)
                {
                    if (IsPlayerTank)
                    {
                        GUIScreenManager.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Ice, true);
                    }
                    Engine.Freeze(freezeType);
                    IsFrozenDecreaseSpeed = true;
                }
                break;
            case FreezeType.CantMove:
                if (!IsFrozenCantMove)
                {
                    if (IsPlayerTank)
                    {
                        GUIScreenManager.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Ice, true);
                        GUIScreenManager.Instance.GameScreen.SetActiveHudMoveControlEffectWithType(WeaponOnTerrainType.Ice, true);
                    }
                    AudioManager.Instance.PlaySingleAudioWithKey(this == CurrentLevel.PlayerTank ? "tank_cant_move" : "enemy_tank_cant_move");
                    Engine.Freeze(freezeType);
                    IsFrozenCantMove = true;
                }
                break;
            default:
                break;
        }
    }

    public void UnFreeze(FreezeType freezeType)
    {
        switch (freezeType)
        {
            case FreezeType.DecreaseSpeed:
                // Clearing ice on the player's HUD shows the acid indicator again if the tank is
                // still under an acid effect.
                if (IsFrozenDecreaseSpeed)
                {
                    if (IsPlayerTank)
                    {
                        GUIScreenManager.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Ice, false);
                        if (IsUnderEffect)
                        {
                            GUIScreenManager.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Acid, true);
                        }
                    }
                    Engine.UnFreeze(FreezeType.DecreaseSpeed);
                    IsFrozenDecreaseSpeed = false;
                }
                break;
            case FreezeType.CantMove:
                if (IsFrozenCantMove)
                {
                    if (IsPlayerTank)
                    {
                        GUIScreenManager.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Ice, false);
                        GUIScreenManager.Instance.GameScreen.SetActiveHudMoveControlEffectWithType(WeaponOnTerrainType.Ice, false);
                        if (IsUnderEffect)
                        {
                            GUIScreenManager.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Acid, true);
                        }
                    }
                    Engine.UnFreeze(FreezeType.CantMove);
                    IsFrozenCantMove = false;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    ///  Принудительно управлять преобразованием тела танка.
    /// </summary>
    /// <param name="position">Позиция</param>
    /// <param name="rotation">Угол поворота.</param>
    public void ForceHandleTankTransform(Vector3 position, int currentRoutIndex, Quaternion rotation)
    {
        // Places the transform directly with no physics or interpolation. Used when a remote stop
        // message arrives.
        CachedTransform.position = position;
        CachedTransform.rotation = rotation;
    }

    public void ForceHandleTankTransform(Vector3 position, int currentRoutIndex, Vector3 rotation)
    {
        CachedTransform.position = position;
        CachedTransform.eulerAngles = rotation;
    }

    /// <summary>
    /// Принудительно управлять преобразованием ствола танка.
    /// </summary>
    /// <param name="barrelTransformAngle"> сдвинуто угол.</param>
    public void ForseHandleBarrelTransform(float barrelTransformAngle, float velocity = 0, bool isReadyShot = false, string tankId = null)
    {
        // Snaps the barrel without lerping. A ready-shot request for another driver's tank also
        // makes sure a weapon exists, loads its launch angle and velocity and marks the tank ready
        // to shoot.
        TargetBarrelAngle = barrelTransformAngle;
        IsBarrelRotate = false;
        BarrelAngle = barrelTransformAngle;
        if (isReadyShot && !DriverID.Equals(tankId))
        {
            if (Weapons.Count == 0)
            {
                GetWeapon(this);
            }
            WeaponGeneral weapon = Weapons.FirstObject();
            weapon.SetStartMoveParametrs(barrelTransformAngle, 0, velocity, 0);
            IsReadyForShot = isReadyShot;
        }
    }

    public void FlipTankEffect(MovingState movingState)
    {
        // Dust trails behind the direction of travel. A left tank moving left, or a right tank
        // moving right, gets it on the back point turned 180 degrees about Y, and the opposite
        // moves put it on the front point. Other states keep the current parent.
        if (movingState == MovingState.MoveLeft && !IsRightTank || movingState == MovingState.MoveRight && IsRightTank)
        {
            TankDustEffect.transform.parent = BackPoint.transform;
            TankDustEffect.transform.localEulerAngles = Vector3.up * 180;

        }
        else if (movingState == MovingState.MoveRight && !IsRightTank || movingState == MovingState.MoveLeft && IsRightTank)
        {
            TankDustEffect.transform.parent = FrontPoint.transform;
            TankDustEffect.transform.localEulerAngles = Vector3.up * 0;
        }
        TankDustEffect.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// Переворачивает танк.
    /// </summary>
    /// <param name="isNeedFlip">Тру, если нужно перевернуть.</param>
    public void FlipTank(bool isNeedFlip)
    {
        // Mirrors the skeleton, polygon collider and effects root by the sign of the x scale, and
        // moves the barrel to the matching mount point.
        int xScale = isNeedFlip ? -1 : 1;
        TankSkeletonAnimation.transform.localScale = new Vector3(xScale, CachedTransform.localScale.y, CachedTransform.localScale.z);
        IsFlipped = isNeedFlip;
        Barrel.transform.localPosition = IsFlipped ? flippBarrelPoint.transform.localPosition : defaultBarrelPoint.transform.localPosition;
        Vector2 colliderSize = CachedCollider.size;
        Vector3 colliderCenter = transform.TransformPoint(CachedCollider.offset);

        // Rebuilds the four border points from the collider's world centre and its unscaled size,
        // ignoring rotation, in the same btmLeft, topLeft, topRight, btmRight order as
        // FillTankBorderPoints.
        if (TankBorderPositions[0] != null)
        {
            float yMax = colliderCenter.y + colliderSize.y / 2;
            float yMin = colliderCenter.y - colliderSize.y / 2;
            float xMin = colliderCenter.x - colliderSize.x / 2;
            float xMax = colliderCenter.x + colliderSize.x / 2;

            Vector3 topLeftPoint = new Vector3(xMin, yMax, colliderCenter.z);
            Vector3 topRightPoint = new Vector3(xMax, yMax, colliderCenter.z);
            Vector3 btmLeftPoint = new Vector3(xMin, yMin, colliderCenter.z);
            Vector3 btnRightPoint = new Vector3(xMax, yMin, colliderCenter.z);

            TankBorderPositions[0].transform.position = btmLeftPoint;
            TankBorderPositions[1].transform.position = topLeftPoint;
            TankBorderPositions[2].transform.position = topRightPoint;
            TankBorderPositions[3].transform.position = btnRightPoint;
        }

        if (polygonColliderGameObject != null)
        {
            Vector3 scale = polygonColliderGameObject.transform.localScale;
            polygonColliderGameObject.transform.localScale = new Vector3(xScale, scale.y, scale.z);
        }

        if (effectsRoot != null)
        {
            Vector3 scale = effectsRoot.transform.localScale;
            effectsRoot.transform.localScale = new Vector3(xScale, scale.y, scale.z);
        }

        // Swaps and mirrors the offset limits: left (-30,5) and right (40,5) become left (-40,5)
        // and right (30,5).
        if (MaxRightOffsetPoint != null && MaxLeftOffsetPoint != null)
        {
            Vector3 buffLeft = MaxLeftOffsetPoint.localPosition;
            Vector3 buffRight = MaxRightOffsetPoint.localPosition;
            MaxLeftOffsetPoint.localPosition = new Vector3(buffRight.x * -1, buffRight.y,
                buffRight.z);

            MaxRightOffsetPoint.localPosition = new Vector3(buffLeft.x * -1, buffLeft.y,
                buffLeft.z);
        }
        AimCircle.TargetInfoFlipPoint.gameObject.SetActive(IsFlipped);
        AimCircle.TargetInfoPoint.gameObject.SetActive(!IsFlipped);
        TargetInfo.transform.localPosition = Vector3.zero;
        TargetInfo.transform.localScale = Vector3.one;
        TargetInfo.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Срабатывает при изменении угла прицела.
    /// </summary>
    /// <param name="inputAngle"> получения угла ввода.</param>
    public void AngleOnChange(float inputDragRatio, float inputAngle)
    {
        // Input angles are clamped to a window around the tank's z rotation. At z 0, border1 is
        // -190 and border2 is 10. Input 45 becomes 10, and 95 jumps to -190. -200 becomes -190,
        // -300 becomes min(60, 10) = 10, and -100 is kept. An input of zero drag and zero angle
        // changes nothing.
        float tankZAngle = CachedTransform.localEulerAngles.z;
        float border1 = tankZAngle - 180 - 10;
        float border2 = tankZAngle + 10;
            if (inputDragRatio == 0 && inputAngle == 0)
            {
                return;
            }
            if (inputAngle <= border1 && inputAngle > (border1 - 80))
            {
                inputAngle = border1;
            }
            else if (inputAngle <= (border1 - 80) && inputAngle >= (-180 + border1 + 10))
            {
                inputAngle = Math.Min(inputAngle + 360, border2);
            }
            else if (inputAngle > border2 && inputAngle <= (border2 + 80))
            {
                inputAngle = border2;
            }
            else if (inputAngle > (border2 + 80))
            {
                inputAngle = border1;
            }


        // The clamped angle goes to the weapon, aim circle, barrel target and target info. Only
        // the player's tank draws a trajectory, with a launch speed of the weapon's maximum
        // velocity times 470.
        WeaponDragRatio = inputDragRatio;
        WeaponAngle = inputAngle;
        AimCircle.SetAim(inputAngle, inputDragRatio);
        TargetBarrelAngle = inputAngle;
        TargetInfo.SetTargetInfo(inputAngle, inputDragRatio);

        if (Weapons.Count > 0 && IsPlayerTank)
        {
            float speed = Weapons[0].MovementsPhysics.MaxVelocity * 470;
            TrajectoryDrawer.ParentTankWeaponFlyType = Weapons[0].WeaponFlyType;
            TrajectoryDrawer.UpdateTrajectory(inputAngle * Mathf.Deg2Rad, speed, inputDragRatio);
        }
    }

    /// <summary>
    /// Used for tanks that are already dead when the level starts: shows the wreck, throws the
    /// tower, hides the skeleton and zeroes health without events or broadcasts.
    /// </summary>
    public void SetDeathOnStart()
    {
        SetDeathObjectsActive(true);
        ForceTankTower();
        TankSkeletonAnimation.gameObject.SetActive(false);
        healthPoints = 0;
    }

    public IEnumerator PlayDeathEffect()
    {
        // Hides the UI, destroys the defensive protocol through its setter and disables the
        // collider before the 0.3 second pre-death animation, so the tank takes no more hits while
        // dying.
        ChangeTankLayer(LayerMask.NameToLayer(TANK_TAG));

        AimCircle.gameObject.SetActive(false);
        TargetInfo.gameObject.SetActive(false);
        TankInfo.gameObject.SetActive(false);
        TrajectoryDrawer.gameObject.SetActive(false);
        TankDefensiveProtocol = null;
        CachedCollider.enabled = false;
        TankSkeletonAnimation.EnableAnimation(true, AnimationType.PreDeath);

        yield return new WaitForSeconds(0.3f);

        tankDieExplosionEffect = EffectManager.Instance.PlayEffectWith(EffectType.TankDieExplosion, CachedTransform.parent, CachedTransform.localPosition);
        TankSkeletonAnimation.gameObject.SetActive(false);
        backgroundSprite.SetActive(false);
        grave = Instantiate(gravePrefab, CachedTransform.position, Quaternion.identity, TerrainManager.Instance.CurrentTerrain.TerrainTransform) as Grave;
        // Outside tournaments the camera always frames the death. In a tournament it does so only
        // for the last enemy or last player tank, zooming to the midpoint of maximum and start
        // scale.
        bool isNeedCameraAction = !(LevelManager.Instance.Level.LevelType == LevelType.LevelTournament);
        if (CurrentLevel.LevelType == LevelType.LevelTournament)
        {
            LevelTournamentWave wave = (LevelTournamentWave)LevelManager.Instance.Level;
            isNeedCameraAction |= wave.IsLastEnemyTank(this) || wave.IsLastPlayerTank(this);
        }

        if (isNeedCameraAction)
        {
            CurrentLevel.CameraController.SetPositionScale(CameraInfo.SetCamera(0.9f, CachedTransform.position, (CurrentLevel.CameraController.LevelSettings.maxScale + CurrentLevel.CameraController.StartCameraScale) / 2, 0, null, CameraTweenType.Default, CameraTweenType.Default, CameraState.ViewTankDeath));
        }
        CachedCollider.size = Vector3.zero;
        tankDieSmokeEffect = EffectManager.Instance.PlayEffectWith(EffectType.TankDieSmoke, CachedTransform.parent, true);
        tankDieSmokeEffect.transform.localPosition += Vector3.up * 10;
        // The tower is reparented to the terrain so it lands and stays there while the body breaks
        // apart.
        tankTower.transform.parent = TerrainManager.Instance.CurrentTerrain.transform;
        EffectManager.Instance.PlayEffectWith(EffectType.TankDieBurning, CachedTransform.parent, CachedTransform.localPosition);
        if (isNeedCameraAction)
        {
            CurrentLevel.CameraController.ApplyShakeWithDuration(0.5f, 5, false, CameraShakeType.TankDeathShake);
        }
        VibrationManager.Instance.PlayVibration(VibrationType.NotificationError);

        AudioManager.Instance.PlayAudioWithKey("EXPLOSION_TANK");
        ForceTankTower();
        StopEffectsOnTank(fireEffects);
        StopEffectsOnTank(smokeEffects);
        StopEffectsOnTank(acidEffects);
        // Blasts a crater of radius 2.5, lifts all rigidbody constraints with a drag of 1 so the
        // wreck can settle, and starts the grave 0.7 seconds later.
        TerrainManager.Instance.DecreaseTerrain(transform.position, 2.5f, DecalType.Explosion_1, 6, BezierPlatformType.MediumExplodeCrater);
        CachedRigidbody.constraints = RigidbodyConstraints2D.None;
        CachedRigidbody.drag = 1.0f;
        yield return new WaitForSeconds(0.7f);
        grave.StartGrave(this == CurrentLevel.PlayerTank, this);
    }

    /// <summary>
    /// Трясет танк после смерти.
    /// </summary>
    public void StartShake()
    {
        // Needs a TweenPosition on this object. A tween that is still running is allowed to finish
        // and the shake follows it. Otherwise the shake starts now.
        TweenPosition tweenPosition = GetComponent<TweenPosition>();
        if (tweenPosition.enabled)
        {
            tweenPosition.SetOnFinishedDelegate((ITweener tp) =>
            {
                Shake(tweenPosition);
            });
        }
        else
        {
            Shake(tweenPosition);
        }
    }

    private void Shake(TweenPosition tween)
    {
        tween.animationCurve = beforeDeathTankShakeCurve;
        tween.duration = 0.1f;
        tween.useCurve = true;

        // Loops every 0.1 seconds between the current position and 66 units to the right, shaped
        // by the shake curve, until something disables the tween.
        tween.style = Style.Loop;
        tween.beginPosition = CachedTransform.position;
        tween.endPosition = CachedTransform.position + Vector3.right * 66;
        tween.SetBeginStateImmediately();
        tween.enabled = true;
    }
    /// <summary>
    /// Меняет слой у танка.
    /// </summary>
    /// <param name="layer">Новый слой.</param>
    public void ChangeTankLayer(int layer)
    {
        // The collider's object always goes onto the weapon collision layer. If the box collider
        // is on the root itself, this second assignment replaces the layer just set.
        gameObject.layer = layer;
        int tankForWeaponLayer = LayerMask.NameToLayer("TankForWeaponCollisionChecking");
        CachedCollider.gameObject.layer = tankForWeaponLayer;
    }

    /// <summary>
    /// Стоп
    /// </summary>
    public void ForceStop()
    {
        // Goes through the MovingState setter, so effects, messages and the engine update happen
        // as for any stop, but only if movement is not disabled and the engine is not frozen.
        MovingState = MovingState.None;
    }

    /// <summary>.
    /// Сопоставить полезное оружие.
    /// </summary>
    /// <param name="inWeaponTypes">Типы в наличии оружия.</param>
    public void SetAvailableWeapons(List<WeaponBarInfo> inWeaponTypes, int levelForWeapon = -1)
    {
        // None entries are skipped. A type already in WeaponTypes adds one shot to its entry, if
        // that entry exists. A new type is added to both lists, with its level overwritten on the
        // incoming object when levelForWeapon is 0 or more. Two equal new entries give one entry
        // with one extra shot.
        foreach (WeaponBarInfo i in inWeaponTypes)
        {
            if (i.type == WeaponType.None)
            {
                continue;
            }
            if (WeaponTypes.Contains(i.type))
            {
                WeaponBarInfo info = AvailableWeapons.Find((WeaponBarInfo item) => { return item.type == i.type; });
                if (info != null)
                {
                    info.availableShootsCount++;
                }
            }
            else
            {
                if (levelForWeapon >= 0)
                {
                    i.level = levelForWeapon;
                }
                AvailableWeapons.Add(i);
                WeaponTypes.Add(i.type);
            }
        }
    }

    public void ChangeForciblyHealthPoints(int healthPoints)
    {
        // Forced, so it bypasses the master-client rule. The raw value is passed without clamping,
        // and only exactly 0 tells the level that this tank's death is finished.
        ChangeHealthPoints(healthPoints, true);
        if (healthPoints == 0)
        {
            CurrentLevel.TankDeathFinish(this);
        }
    }

    public void CreateShootingInfo(string weaponNameKey, bool isNeedSend = false, bool isNeedShow = true)
    {
        if (isNeedShow)
        {
            // Localised popup placed 30 units above the aim circle, times the retina multiplier,
            // under the tank info widget.
            string text = LocalisationManager.Instance.GetTextByKey(weaponNameKey);
            GUIWeaponShootInfo wswitn = Instantiate(weaponShootInfo, TankInfo.transform) as GUIWeaponShootInfo;
            wswitn.transform.position = AimCircle.transform.position + Vector3.up * 30.0f * GameManager.RetinaMultiplier;
            wswitn.transform.eulerAngles = Vector3.zero;
            wswitn.Show(text);
        }

        // Sent only when asked. Receivers call this method with its defaults, so they show the
        // popup without sending it back.
        if (LevelManager.CurrentLevelType == LevelType.Multiplayer && isNeedSend)
        {
            ShootingInfoMessage message = new ShootingInfoMessage();
            message.key = (int)MultiplayerEventCodes.ShootingInfo;
            message.DriverID = DriverID;
            message.WeaponNameKey = weaponNameKey;

            WebsocketsManager.Instance.SendAct(message);
        }
    }

    public void BounceTank()
    {
        // The original duration is captured before the tween is reconfigured, so the finish
        // callback can restore it along with the landing curve.
        float tempDuration = bounceAnimationTweenScale.duration;

        bounceAnimationTweenScale.duration = 0.3f;
        bounceAnimationTweenScale.animationCurve = weaponFlyInTankBounceCurve;
        bounceAnimationTweenScale.useCurve = true;
        bounceAnimationTweenScale.scaleDuration = 0.5f;
        bounceAnimationTweenScale.SetBeginStateImmediately();
        bounceAnimationTweenScale.SetEndState(0, null );
        bounceAnimationTweenScale.SetOnFinishedDelegate((ITweener ts) =>
        {
            bounceAnimationTweenScale.duration = tempDuration;
            bounceAnimationTweenScale.animationCurve = flyTankBounceCurve;
            
        });
    }

    /// <summary>
    /// Метод добавляет эффекты на танк
    /// </summary>
    private void AddEffectsOnTank()
    {
        if (effectsPoints != null)
        {
            // When effectsPoints is missing, the default three-slot arrays stay empty and every
            // effect call later skips the null slots.
            int arraySize = effectsPoints.Length;
            fireEffects = new GameObject[arraySize];
            smokeEffects = new GameObject[arraySize];
            acidEffects = new GameObject[arraySize];

            CreateEffects(fireEffects, EffectType.TankCollisionFireSmall);
            CreateEffects(smokeEffects, EffectType.TankCollisionSmokeSmall);
            CreateEffects(acidEffects, EffectType.TankAcid);
        }
    }

    private void CreateEffects(GameObject[] effects, EffectType type, bool isBehindTank = false)
    {
        for (int i = 0; i < effects.Length; i++)
        {
            Vector3 effectPosition = effectsPoints[i].transform.localPosition;

            // Each effect is created at its mirrored point and stopped at once, so all slots exist
            // but stay idle until damage or acid starts them.
            effects[i] = EffectManager.Instance.PlayEffectWith(type, EffectsRoot, -1 * effectPosition);
            StopEffectOnTank(effects[i]);
        }
    }
    /// <summary>
    /// Метод проигрывает эффекты на танке при получении урона
    /// </summary>
    private void PlayEffectsOnTank()
    {
        // Below 30 percent fire replaces smoke, and between 30 and 60 percent smoke replaces fire.
        // At 100 of 400 (0.25) fire plays, and at 200 (0.5) smoke plays. At 60 percent or more
        // nothing is started or stopped.
        float percentOfHealth = (float)healthPoints / (float)MaxHealthPoints;
        if (percentOfHealth < 0.3f)
        {
            StopEffectsOnTank(smokeEffects);
            PlayEffectsOnTank(fireEffects, decayTimeFireEffect);
        }
        else if (percentOfHealth < 0.6f)
        {
            StopEffectsOnTank(fireEffects);
            PlayEffectsOnTank(smokeEffects, decayTimeSmokeEffect);

        }
    }

    private void PlayEffectsOnTank(GameObject[] effects, float decayTime)
    {
        if (effects != null)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                if (effects[i] != null)
                {
                    PlayEffectOnTank(effects[i]);

                    // The first effect keeps playing, and later ones stop after decayTime * index.
                    // With 5 seconds and three slots, slot 1 stops at 5 s and slot 2 at 10 s. The
                    // local copy gives each callback its own effect, since the loop variable is
                    // shared.
                    if (i > 0)
                    {

                        GameObject effect = effects[i];
                        Scheduler.Instance.CallMethodWithDelay(this, () =>
                        {
                            StopEffectOnTank(effect);

                        }, decayTime * i);
                    }
                }
            }
        }
    }

    private void PlayEffectOnTank(GameObject effect)
    {
        if (effect != null)
        {
            ParticleSystem[] particleSystems = effect.GetComponentsInChildren<ParticleSystem>();
            if (particleSystems != null)
            {
                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    // Running systems are left alone, so a repeated hit does not restart particles
                    // that are already playing.
                    if (particleSystem.isStopped)
                    {
                        particleSystem.Play();
                    }
                }
            }
        }
    }

    private void StopEffectsOnTank(GameObject[] effects)
    {
        if (effects != null)
        {
            foreach (GameObject effect in effects)
            {
                StopEffectOnTank(effect);
            }
        }
    }

    private void StopEffectOnTank(GameObject effect)
    {
        if (effect != null)
        {
            ParticleSystem[] particleSystems = effect.GetComponentsInChildren<ParticleSystem>();
            if (particleSystems != null)
            {
                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    // Only running systems are stopped, so calling this on idle effects is
                    // harmless.
                    if (!particleSystem.isStopped)
                    {
                        particleSystem.Stop();
                    }
                }
            }
        }
    }

    private void SetDeathObjectsActive(bool isActive)
    {
        tankBody.SetActive(isActive);
        tankTower.SetActive(isActive);
    }

    /// <summary>
    /// Сила к башне танка.
    /// </summary>
    private void ForceTankTower()
    {
        Rigidbody2D rbTower = tankTower.GetComponent<Rigidbody2D>();
        // Range(0, 2) on ints returns 0 or 1, so each side has equal odds. With direction left the
        // push is (1, 10) times a force of 50000 to 70000, plus a torque of 1,000,000 to
        // 2,000,000.
        Vector2 direction = UnityEngine.Random.Range(0, 2) == 1 ? Vector2.left : -Vector2.left;
        float force = UnityEngine.Random.Range(forceRandomMin, forceRandomMax);
        float torque = UnityEngine.Random.Range(torqueRandomMin, torqueRandomMax);
        rbTower.AddForce(((Vector2.up * 10f) - direction) * force);
        rbTower.AddTorque(torque);
    }

    private void HandleBarrelTransrorm(string sendingDriverID, float barrelAngle)
    {
        // Updates only the tank that matches the sender. Setting the target snaps the barrel, and
        // the flag records that a remote angle arrived.
        if (DriverID == sendingDriverID)
        {
            TargetBarrelAngle = barrelAngle;
            IsNeedSyncBarrelAngle = true;
        }
    }

    private void HandleMovingState(MovementStateChangeMessage message)
    {
        if (DriverID == message.DriverID)
        {

            // Remote state goes through the local setter. A stop also snaps the transform to the
            // sender's position and rotation, and a move turns off transform syncing while the
            // remote tank drives.
            MovingState movingState = (MovingState)message.MovingStateType;
            switch (movingState)
            {
                case MovingState.None:
                    MovingState = movingState;
                    FlipTank(message.IsFliped);
                    ForceHandleTankTransform(message.Position, message.CurrentRoutIndex, message.Rotation);
                    break;
                case MovingState.Braking:
                    MovingState = movingState;
                    FlipTank(message.IsFliped);
                    break;
                case MovingState.MoveLeft:
                case MovingState.MoveRight:
                    IsNeedSyncTransform = false;
                    MovingState = movingState;
                    FlipTank(message.IsFliped);
                    break;
            }
        }
    }
    #endregion

    #region Coroutines
    private IEnumerator DamageCoroutine(DamageInfo damageInfo, float damage, bool isDecreaseHealth = true)
    {
        Tank playerTank = CurrentLevel.PlayerTank;
        // Waiting zero seconds pushes the popup to the next frame. The player tank is read before
        // the wait, and the popup is large when the player dealt or received the damage.
        yield return new WaitForSeconds(0);
        CreateDamageInfo(damage, damageInfo.ownerTank == CurrentLevel.PlayerTank || this == playerTank, damageInfo, isDecreaseHealth);
    }

    private void CreateDamageInfo(float damage, bool isPlayerDamage, DamageInfo inDamageInfo, bool isDecreaseHealth = true)
    {
        // Random scatter of up to 100 units vertically and 200 horizontally around the tank, so
        // several popups do not stack on one spot.
        Vector3 position = CachedTransform.position + Vector3.up * UnityEngine.Random.Range(-2f, 2f) * 50 + Vector3.right * UnityEngine.Random.Range(-2f, 2f) * 100; ;
        GUIDamageInfo newDamageInfo = Instantiate(damageInfoPrefab, CachedTransform.parent) as GUIDamageInfo;
        newDamageInfo.transform.position = position;
        // Scale 7.5 for hits involving the player and 2.5 otherwise, doubled on non-retina
        // screens. The bell plays only when the player hits another tank.
        newDamageInfo.transform.localScale = (isPlayerDamage ? Vector3.one * 7.5f : Vector3.one * 2.5f) * (tk2dSystem.IsRetina ? 1 : 2);
        newDamageInfo.transform.eulerAngles = Vector3.zero;
        newDamageInfo.ShowDamage(damage, isDecreaseHealth);
        if (inDamageInfo.ownerTank == CurrentLevel.PlayerTank && this != CurrentLevel.PlayerTank)
        {
            CurrentLevel.PlayBell();
        }
    }

    /// <summary>
    /// Синхронизировать угол ствола с другими игроками
    /// </summary>
    /// <returns></returns>
    private IEnumerator SyncTank()
    {
        // The enabled check runs once. After that the loop sends the barrel angle every
        // frequencySync seconds (0.5), but only when it changed, until OnDisable stops all
        // coroutines.
        if (isActiveAndEnabled)
        {
            while (true)
            {
                if (WasBarrelAngleChanged)
                {
                    WasBarrelAngleChanged = false;
                    BarrelTransformMessage message = new BarrelTransformMessage();
                    message.key = (int)MultiplayerEventCodes.BarrelTransform;
                    message.DriverID = DriverID;
                    message.Angle = BarrelAngle;
                    CachedWebsocketsManager.SendAct(message);

                }
                yield return new WaitForSeconds(frequencySync);
            }
        }
    }

    /// <summary>
    /// Равные точки коллайдера танка.
    /// </summary>
    private void FillTankBorderPoints()
    {
        // Creates four new objects in the order btmLeft, topLeft, topRight, btmRight, which
        // FlipTank relies on. Reparenting after placing them keeps their world positions.
        Vector2 colliderSize = CachedCollider.size;
        Vector3 colliderCenter = transform.TransformPoint(CachedCollider.offset);

        float yMax = colliderCenter.y + colliderSize.y / 2;
        float yMin = colliderCenter.y - colliderSize.y / 2;
        float xMin = colliderCenter.x - colliderSize.x / 2;
        float xMax = colliderCenter.x + colliderSize.x / 2;

        Vector3 topLeftPoint = new Vector3(xMin, yMax, colliderCenter.z);
        Vector3 topRightPoint = new Vector3(xMax, yMax, colliderCenter.z);
        Vector3 btmLeftPoint = new Vector3(xMin, yMin, colliderCenter.z);
        Vector3 btnRightPoint = new Vector3(xMax, yMin, colliderCenter.z);

        TankBorderPositions[0] = new GameObject("btmLeft");
        TankBorderPositions[0].transform.position = btmLeftPoint;
        TankBorderPositions[1] = new GameObject("topLeft");
        TankBorderPositions[1].transform.position = topLeftPoint;
        TankBorderPositions[2] = new GameObject("topRight");
        TankBorderPositions[2].transform.position = topRightPoint;
        TankBorderPositions[3] = new GameObject("btmRight");
        TankBorderPositions[3].transform.position = btnRightPoint;

        for (int i = 0; i < TankBorderPositions.Length; i++)
        {
            TankBorderPositions[i].transform.parent = rootForTankBordersPoint;
        }
    }

    private void Level_OnRoundChanged(int roundNumber)
    {
        if (roundNumber > 1)
        {
            // An effect started in round 3 that lasts 2 rounds arms damage in round 4 (1 < 2) and
            // ends in round 5. On ending, the acid visuals stop for every tank, but the flag, HUD
            // and acid sound are cleared only for non-AI tanks.
            if (roundNumber - effectStartRound < OnTankEffectWeaponInfo.effectOnTerrainRoundCount)
            {
                if (IsUnderEffect)
                {
                    isCheckingOnTankEffectDamage = true;
                    if (!IsAI)
                    {
                        GUIScreenManager.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Acid, true);
                    }
                }
            }
            else if (IsUnderEffect)
            {
                foreach (GameObject effect in acidEffects)
                {
                    StopEffectOnTank(effect);
                }
                if (!IsAI)
                {
                    isUnderEffect = false;
                    GUIScreenManager.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Acid, false);
                    AudioManager.Instance.StopAudioWithKey("TankMove_ACID_GROUND");
                }
            }
        }
    }

    /// <summary>
    /// Set by the round handler and consumed by Update. effectStartRound holds the round of the
    /// effect's first hit and starts at 0.
    /// </summary>
    bool isCheckingOnTankEffectDamage;
    int effectStartRound;

    private void ApplyDamageFromEffect()
    {
        // Waits for the camera's fly-in tween so the damage lands in view, then applies one hit
        // per acid slot with the stored damage info.
        Scheduler.Instance.CallMethodWithDelay(this, () =>
        {
            for (int i = 0; i < acidEffects.Length; i++)
            {
                CurrentLevel.ApplyHit(this, OnTankEffectWeaponInfo.weaponOnTankDamageInfo, null, OnTankEffectWeaponInfo);
            }
        }, CurrentLevel.CameraController.TweenOnFlyToCurrentTeamTargeting);
    }
    #endregion

    #region EventHandlers

    /// <summary>
    /// Обработчик события получения сообщения через вебсокет.
    /// </summary>
    /// <param name="eventcode">Код события.</param>
    /// <param name="content">Итак, контент.</param>
    /// <param name="packet">Пакет.</param>
    private void WebsocketsManager_OnEventCall(int eventcode, object content, object packet)
    {
        // Every tank receives every socket event and filters by DriverID. The payload is extracted
        // to JSON once and deserialised according to the event code.
        BestHTTP.SocketIO.Packet p = packet as BestHTTP.SocketIO.Packet;
        string jsonString = WebsocketsManager.PayloadToJson(p.Payload, "act");
        switch (eventcode)
        {
            case (int)MultiplayerEventCodes.MovementStateChange:
                MovementStateChangeMessage message = JsonConvert.DeserializeObject<MovementStateChangeMessage>(jsonString);
                HandleMovingState(message);
                break;
            case (int)MultiplayerEventCodes.BarrelTransform:
                BarrelTransformMessage barrelTransforMessage = JsonConvert.DeserializeObject<BarrelTransformMessage>(jsonString);
                HandleBarrelTransrorm(barrelTransforMessage.DriverID, barrelTransforMessage.Angle);
                break;
            case (int)MultiplayerEventCodes.HealthPoints:
                // The master client is the source of health and ignores health echoes. Other
                // clients apply the value as a forced change.
                if (!MultiplayerManager.Instance.AmIMasterPlayer)
                {
                    TankHealthPointsMessage healthPointsMessage = JsonConvert.DeserializeObject<TankHealthPointsMessage>(jsonString);
                    if (healthPointsMessage.DriverID == DriverID)
                    {
                        ChangeForciblyHealthPoints(healthPointsMessage.healthPoints);
                    }
                }
                break;
            case (int)MultiplayerEventCodes.ShootingInfo:
                ShootingInfoMessage sttingInfoMessage = JsonConvert.DeserializeObject<ShootingInfoMessage>(jsonString);
                if (sttingInfoMessage.DriverID == DriverID)
                {
                    CreateShootingInfo(sttingInfoMessage.WeaponNameKey);
                }
                break;
        }
    }

    /// <summary>
    /// Обработчик события изменения состояния уровня.
    /// </summary>
    /// <param name="newState">Новое состояние.</param>
    /// <param name="oldState">Старое состояние.</param>
    private void Level_OnLevelStateChanged(LevelState newState, LevelState oldState)
    {
        // Both indicators are hidden first. A non-player tank then shows the pointer while the
        // player aims, or the wait animation after the camera's fly-in while enemies aim.
        TankPointer.gameObject.SetActive(false);
        WaitAnimation.gameObject.SetActive(false);
        if (newState == CurrentLevel.PlayerTargetingState && this != CurrentLevel.PlayerTank)
        {
            TankPointer.gameObject.SetActive(true);
        }
        else if (newState == CurrentLevel.EnemyTargetingState && this != CurrentLevel.PlayerTank)
        {
            WaitAnimation.ShowWithDelay(CurrentLevel.CameraController.TweenOnFlyToCurrentTeamTargeting);
        }
        switch (newState)
        {
            case LevelState.FirstTeamTargeting:
            case LevelState.SecondTeamTargeting:
                // Each targeting turn resets the engine's moving time and refreshes the ice HUD on
                // the player's tank from its freeze flags.
                Engine.CurrentTankMovingTime = 0;
                if (this == CurrentLevel.PlayerTank)
                {
                    GUIScreenManager.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Ice, IsFrozenDecreaseSpeed || IsFrozenCantMove);
                    GUIScreenManager.Instance.GameScreen.SetActiveHudMoveControlEffectWithType(WeaponOnTerrainType.Ice, IsFrozenCantMove);
                }
                break;
        }
    }

    /// <summary>.
    /// Колизированный обработчик события на входе.
    /// </summary>
    /// <param name="collision">Коллизия.</param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Terrain")) //Terrain
        {
            // Only terrain contacts count. Impacts faster than 40 after a blast produce dust, a
            // shake and a bounce. The flight ends only once the delayed collision check is armed,
            // so slower or early contacts leave the tank flying.
            if (Engine.IsFlight)
            {
                Engine.CollisionActivity();
            }
            if (IsFlyAfterExplode)
            {
                if (CachedRigidbody.velocity.magnitude > 40f)
                {
                    GameObject dust = EffectManager.Instance.PlayEffectWith(EffectType.TankDustTwo, CurrentLevel.transform, 1.5f, true);
                    dust.transform.position = CachedTransform.position;
                    dust.transform.localEulerAngles = new Vector3(0.0f, 0.0f, CachedTransform.localEulerAngles.z - 180.0f);
                    CurrentLevel.CameraController.ApplyShakeWithDuration(0.5f, 1.5f, true, CameraShakeType.EasyShake, false);
                    bounceAnimationTweenScale.animationCurve = flyTankBounceCurve;
                    bounceAnimationTweenScale.useCurve = true;
                    bounceAnimationTweenScale.scaleDuration = 1f;
                    bounceAnimationTweenScale.ResetTween();
                    bounceAnimationTweenScale.enabled = true;
                    if (isNeedCheckCollision)
                    {
                        IsFlyAfterExplode = false;
                        Engine.CollisionActivity();
                    }
                }
            }
            isOnTerrain = true;
        }
    }

    /// <summary>.
    /// Колизированный обработчик события, событие касается.
    /// </summary>
    private void OnCollisionExit2d(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Terrain"))
        {
            isOnTerrain = false;
        }
    }

    /// <summary>
    /// Обработчик события получения бонуса из коробки ..
    /// </summary>
    /// <param name="driverID">ID идентификатор.</param>
    /// <param name="weaponTypes">Тип оружия.</param>
    /// <param name="bonusType">Тип бонуса.</param>
    private void BonusBox_OnBonusReceived(string driverID, List<WeaponBarInfo> weaponTypes, BonusType bonusType)
    {
        // Only this driver's bonuses count, and none in the tutorial. An AI tank on VsAI levels
        // gets its weapons at the player's average weapon level.
        if (DriverID == driverID && weaponTypes.Count > 0 && LevelManager.CurrentLevelType != LevelType.LevelTutorial)
        {
            SetAvailableWeapons(weaponTypes, IsAI && LevelManager.CurrentLevelType == LevelType.VsAILevel ? ContentManager.Instance.AverageWeaponLevelForTank(CurrentLevel.PlayerTank.TankType) : -1);
            // A supply with a real first type shows and sends the popup (in multiplayer only on
            // the player's own tank) and records the type as new once.
            if (bonusType == BonusType.Supply && weaponTypes[0].type != WeaponType.None)
            {
                WeaponType type = weaponTypes[0].type;
                if (LevelManager.CurrentLevelType != LevelType.Multiplayer
                    || (LevelManager.CurrentLevelType == LevelType.Multiplayer && IsPlayerTank))
                {
                    string name = ContentManager.Instance.GetWeaponByType(type).WeaponName;
                    CreateShootingInfo(name, true);
                }

                if (!NewWeaponTypes.Contains(type))
                {
                    NewWeaponTypes.Add(type);
                }
            }
            if (IsAI && bonusType == BonusType.Supply)
            {
                // An AI tank equips the last type in WeaponTypes, and a moving AI has its move
                // timer reset.
                ChangeWeapon(CharacterManager.Instance.WeaponByType(WeaponTypes[WeaponTypes.Count - 1]));
                if (MovingState != MovingState.None)
                {
                    AI.MoveTimer = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// Обработчик события изменения ландшафта.
    /// </summary>
    /// <param name="position">Экранный символ.</param>
    /// <param name="radius">Радиус.</param>
    private void TerrainManager_OnTerrainChanged(Vector3 position, float radius)
    {
        // When the engine says the ground under the tank is gone, the tank switches to free
        // physics flight, which unfreezes its position.
        if (Engine.IsNeedFall(position, radius))
        {
            IsFlyAfterExplode = true;
        }
    }

    #endregion
}
