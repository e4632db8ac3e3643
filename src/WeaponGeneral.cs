using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class WeaponGeneral : MonoBehaviour, ICustomMovementPhysics
{
    public const float SCALE = 470f;

    #region Serializable Fields

    [Header("Weapon")]
    [SerializeField]
    private WeaponType weaponType;

    [SerializeField]
    private string weaponName;

    [SerializeField]
    private string iconSpriteName;

    [SerializeField]
    private WeaponFlyType weaponFlyType;

    [SerializeField]
    private WeaponActionType actionType;

    [SerializeField]
    private float velocityRatio = 1f;

    [SerializeField]
    private bool isDisablePhysic;

    [SerializeField]
    private bool mustNotCameraFollow;

    [SerializeField]
    private bool musntPlayShotTankAnimation;

    [SerializeField]
    private bool isSpeedDecrease;

    [SerializeField]
    private bool isTapActivation;

    [Header("Terrain")]
    [SerializeField]
    protected float terrainDestroyRadius;

    [SerializeField]
    protected DecalType decalType;

    [SerializeField]
    protected float decalScale = 1f;

    [SerializeField]
    protected BezierPlatformType bezierCraterType = BezierPlatformType.MediumExplodeCrater;

    [SerializeField]
    protected Transform trail;

    #endregion

    protected Vector3 startPosition;
    protected float deltaTimeMultiple = 1f;
    protected bool isNeedDestroy;
    protected bool isNeedCheckCollideForMovementPhysicEnable = true;

    private Transform cachedTransform;
    private WeaponDamage weaponDamage;
    private WeaponEffect weaponEffect;
    private WeaponSound weaponSound;
    private WeaponLevelUpgradeSettings weaponLevelUpgradeSettings;
    private MovementsPhysics movementsPhysics;
    private Emission emission;
    private EmissionTile emissionTile;
    private List<WeaponActivation> activations;
    private List<WeaponActivation> removedActivations = new List<WeaponActivation>();
    private List<AutoActivation> autoActivations;
    private List<WeaponGeneral> emittedWeapons = new List<WeaponGeneral>();

    private int weaponLevel = 1;
    private Vector3 collidePosition;
    private bool hasCollidePosition;
    private bool isMovingStarted;
    private bool wasBeforeDestroyActions;
    private bool wasTapActivated;
    private bool canDivide = true;
    private bool isDivided;
    private bool isEmitting;
    private bool isAutoActivationChecking;
    private Tank autoActivationTarget;

    #region Properties

    public WeaponType WeaponType
    {
        get { return weaponType; }
        set { weaponType = value; }
    }

    public virtual string WeaponName
    {
        get { return weaponName; }
        set { weaponName = value; }
    }

    public string IconSpriteName
    {
        get { return iconSpriteName; }
        set { iconSpriteName = value; }
    }

    public WeaponFlyType WeaponFlyType
    {
        get { return weaponFlyType; }
        set { weaponFlyType = value; }
    }

    public WeaponActionType ActionType
    {
        get { return actionType; }
        set { actionType = value; }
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

    public Level Level
    {
        get { return SingletonMonoBehaviour<LevelManager>.Instance.Level; }
    }

    public WeaponDamage WeaponDamage
    {
        get
        {
            if (weaponDamage == null)
            {
                weaponDamage = GetComponent<WeaponDamage>();
            }

            return weaponDamage;
        }
    }

    public WeaponEffect WeaponEffect
    {
        get
        {
            if (weaponEffect == null)
            {
                weaponEffect = GetComponent<WeaponEffect>();
            }

            return weaponEffect;
        }
    }

    public WeaponSound WeaponSound
    {
        get
        {
            if (weaponSound == null)
            {
                weaponSound = GetComponent<WeaponSound>();
            }

            return weaponSound;
        }
    }

    public WeaponLevelUpgradeSettings WeaponLevelUpgradeSettings
    {
        get
        {
            if (weaponLevelUpgradeSettings == null)
            {
                weaponLevelUpgradeSettings = GetComponent<WeaponLevelUpgradeSettings>();
            }

            return weaponLevelUpgradeSettings;
        }
    }

    public MovementsPhysics MovementsPhysics
    {
        get
        {
            if (movementsPhysics == null)
            {
                movementsPhysics = GetComponent<MovementsPhysics>();
                if (movementsPhysics == null)
                {
                    movementsPhysics = gameObject.AddComponent<MovementsPhysics>();
                }
            }

            return movementsPhysics;
        }
    }

    public Emission Emission
    {
        get
        {
            if (emission == null)
            {
                emission = GetComponent<Emission>();
            }

            return emission;
        }
    }

    public EmissionTile EmissionTile
    {
        get
        {
            if (emissionTile == null)
            {
                emissionTile = GetComponent<EmissionTile>();
            }

            return emissionTile;
        }
    }

    public List<WeaponActivation> Activations
    {
        get
        {
            if (activations == null)
            {
                activations = new List<WeaponActivation>(GetComponents<WeaponActivation>());
            }

            return activations;
        }
    }

    public List<AutoActivation> AutoActivations
    {
        get
        {
            if (autoActivations == null)
            {
                autoActivations = new List<AutoActivation>(GetComponents<AutoActivation>());
            }

            return autoActivations;
        }
    }

    public Tank TankOwner { get; set; }

    public WeaponGeneral ParentWeapon { get; set; }

    public Vector3 ParentWeaponCachedPosition { get; set; }

    public int DivideNumber { get; set; }

    public string WeaponId { get; private set; }

    public bool IsWeaponFromTank { get; set; }

    public bool IsWasActive { get; private set; }

    public int WeaponLevel
    {
        get { return weaponLevel; }
        set
        {
            weaponLevel = Mathf.Max(1, value);
            ApplyLevelSettings();
        }
    }

    public float Velocity
    {
        get { return MovementsPhysics.Velocity; }
        set { MovementsPhysics.Velocity = value; }
    }

    public float VelocityAngle
    {
        get { return MovementsPhysics.VelocityAngle; }
    }

    public float VelocityRatio
    {
        get { return velocityRatio; }
        set
        {
            velocityRatio = value;
            Velocity = value * MovementsPhysics.MaxVelocity * SCALE;
        }
    }

    public float StartVelocityAngle { get; private set; }

    public float TerrainDestroyRadius
    {
        get { return terrainDestroyRadius; }
        set { terrainDestroyRadius = value; }
    }

    public Vector3 CollidePosition
    {
        get { return hasCollidePosition ? collidePosition : CachedTransform.position; }
        set
        {
            collidePosition = value;
            hasCollidePosition = true;
        }
    }

    public bool IsNeedDestroy
    {
        get { return isNeedDestroy; }
        set
        {
            if (value && !wasBeforeDestroyActions)
            {
                wasBeforeDestroyActions = true;
                isNeedDestroy = true;
                BeforeDestroyActions();
            }

            isNeedDestroy = value;
        }
    }

    public bool IsDisablePhysic
    {
        get { return isDisablePhysic; }
        set { isDisablePhysic = value; }
    }

    public bool MustNotCameraFollow
    {
        get { return mustNotCameraFollow; }
        set { mustNotCameraFollow = value; }
    }

    public bool MusntPlayShotTankAnimation
    {
        get { return musntPlayShotTankAnimation; }
    }

    public bool IsSpeedDecrease
    {
        get { return isSpeedDecrease; }
    }

    #endregion

    #region Shooting

    public void Reset()
    {
        isNeedDestroy = false;
        wasBeforeDestroyActions = false;
        isMovingStarted = false;
        wasTapActivated = false;
        hasCollidePosition = false;
        canDivide = true;
        isDivided = false;
        isEmitting = false;
        isDisablePhysic = false;
        IsWasActive = false;
        deltaTimeMultiple = 1f;
        removedActivations.Clear();
        emittedWeapons.Clear();
    }

    public void CreateWeaponId(string ownerId)
    {
        WeaponId = string.Format("{0}_{1}_{2}", ownerId, WeaponType, DivideNumber);
    }

    public void SetStartMoveParametrs(float angle, float windVelocity, float velocity = 0f, float velocityRatio = 0f)
    {
        StartVelocityAngle = angle;
        MovementsPhysics.WindVelocity = windVelocity;
        float maxVelocity = MovementsPhysics.MaxVelocity * SCALE;

        if (velocity > 0f)
        {
            this.velocityRatio = maxVelocity > 0f ? velocity / maxVelocity : 0f;
        }
        else
        {
            this.velocityRatio = velocityRatio > 0f ? velocityRatio : this.velocityRatio;
            velocity = this.velocityRatio * maxVelocity;
        }

        MovementsPhysics.SetMovement(angle, velocity, 0f);
    }

    public void ChangeMoveParametrs(float angle, float velocity = 0f, float velocityRatio = 0f, float acceleration = 0f)
    {
        if (velocity <= 0f)
        {
            velocity = velocityRatio > 0f ? velocityRatio * MovementsPhysics.MaxVelocity * SCALE : Velocity;
        }

        MovementsPhysics.SetMovement(angle, velocity, acceleration);
    }

    public void PrepareBeforeShoot()
    {
        Vector3 position = TankOwner != null ? TankOwner.WeaponSpawnPoint : CachedTransform.position;
        CachedTransform.parent = Level.transform;
        CachedTransform.position = position;
        gameObject.SetActive(true);

        TerrainBase terrain = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain;
        if (WeaponEffect != null && terrain != null)
        {
            WeaponEffect.PlayWeaponShotCoroutine(terrain.EffectsRoot, position, StartVelocityAngle);
        }
    }

    public bool HaveTapActivation()
    {
        return (isTapActivation || AutoActivations.Count > 0) && !wasTapActivated && !IsNeedDestroy;
    }

    public void TapActivity()
    {
        if (HaveTapActivation())
        {
            wasTapActivated = true;
            ActivationActivity();
        }
    }

    #endregion

    #region Flight

    public virtual void UpdateWeapon(float deltaTime)
    {
        if (IsNeedDestroy)
        {
            return;
        }

        if (!isMovingStarted)
        {
            isMovingStarted = true;
            activations = new List<WeaponActivation>(GetComponents<WeaponActivation>());
            StartMovingAction();
        }

        hasCollidePosition = false;
        float weaponDeltaTime = deltaTime * deltaTimeMultiple;

        if (!IsDisablePhysic)
        {
            MovementsPhysics.CustomUpdate(weaponDeltaTime, isNeedCheckCollideForMovementPhysicEnable);
        }

        UpdateActivations(weaponDeltaTime);

        if (isDivided && IsDisablePhysic && !isEmitting && !IsNeedDestroy && emittedWeapons.TrueForAll(item => item == null || item.IsNeedDestroy))
        {
            IsNeedDestroy = true;
        }
    }

    public virtual void StartCollision(CollisionInfo collisionInfo)
    {
        CollidePosition = collisionInfo.IntersectionPoint;
        CachedTransform.position = collisionInfo.IntersectionPoint;
        CollisionActivity(collisionInfo);
    }

    public virtual void HandleCollision(CollisionInfo collisionInfo)
    {
        CollidePosition = collisionInfo.IntersectionPoint;
    }

    public virtual void EndCollision(CollisionInfo collisionInfo)
    {
    }

    public void ActivationActivity()
    {
        IsWasActive = true;

        switch (ActionType)
        {
            case WeaponActionType.Physic:
                PhysicActivity();
                break;
            case WeaponActionType.Bounces:
                BounceActivity();
                break;
            case WeaponActionType.Divided:
                canDivide = true;
                if (Emission != null && Emission.EmissionType == EmissionType.Burst)
                {
                    BurstFireActivity();
                }
                else
                {
                    DivideExplosionActivity();
                }
                break;
            case WeaponActionType.DestroyTerrain:
                DestroyTerrainActivity();
                break;
            default:
                IncreaseDecreaseTerrain();
                ExplosionActions();
                IsNeedDestroy = true;
                break;
        }
    }

    public void RemoveActivation(WeaponActivation activation)
    {
        if (!removedActivations.Contains(activation))
        {
            removedActivations.Add(activation);
        }
    }

    public bool GetCollidePosition(CollideObjectType collideObjectType, ref Vector3 collidePosition, float rayLength, float angle)
    {
        if (angle == float.MaxValue)
        {
            angle = VelocityAngle;
        }

        Vector2 direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        Vector3 point;
        Tank tank;
        bool isCollide = MovementsPhysics.Raycast(collideObjectType, CachedTransform.position, direction, rayLength, out point, out tank);

        if (isCollide)
        {
            collidePosition = point;
        }

        return isCollide;
    }

    public bool GetCollidePosition(CollideObjectType collideObjectType, float rayLength, float angle)
    {
        Vector3 position = Vector3.zero;
        return GetCollidePosition(collideObjectType, ref position, rayLength, angle);
    }

    public float GetCollideNormalAngle(CollideObjectType collideObjectType, float rayLength)
    {
        return GetCollideNormalAngle(collideObjectType, rayLength, CachedTransform.position + Vector3.up * 700f);
    }

    public float GetCollideNormalAngle(CollideObjectType collideObjectType, float rayLength, Vector3 rayOrigin)
    {
        return MovementsPhysics.GetNormalAngle(collideObjectType, rayLength, rayOrigin);
    }

    protected void Activate(WeaponActivationType activationType, CollisionInfo collisionInfo)
    {
        foreach (WeaponActivation activation in Activations.ToArray())
        {
            if (!removedActivations.Contains(activation) && !IsNeedDestroy)
            {
                activation.Activate(this, activationType, collisionInfo);
            }
        }
    }

    private void UpdateActivations(float deltaTime)
    {
        Activations.RemoveAll(activation => activation == null || removedActivations.Contains(activation));
        removedActivations.Clear();

        foreach (WeaponActivation activation in Activations.ToArray())
        {
            if (!IsNeedDestroy && !removedActivations.Contains(activation))
            {
                activation.UpdateActivation(deltaTime, this);
            }
        }

        if (isAutoActivationChecking && autoActivationTarget != null && !IsNeedDestroy)
        {
            foreach (AutoActivation autoActivation in AutoActivations)
            {
                if (autoActivation.IsNeedActivate(CachedTransform.position, autoActivationTarget.CachedTransform.position, deltaTime))
                {
                    isAutoActivationChecking = false;
                    TapActivity();
                    break;
                }
            }
        }
    }

    private void StartAutoActivations()
    {
        if (TankOwner == null || !TankOwner.IsAI || AutoActivations.Count == 0)
        {
            return;
        }

        float minDistance = float.MaxValue;
        foreach (Tank tank in Level.Tanks)
        {
            float distance = Vector3.Distance(tank.CachedTransform.position, CachedTransform.position);
            if (tank.IsAlive && Level.EnemyTeam.Contains(tank) && distance < minDistance)
            {
                minDistance = distance;
                autoActivationTarget = tank;
            }
        }

        if (autoActivationTarget != null)
        {
            foreach (AutoActivation autoActivation in AutoActivations)
            {
                if (autoActivation.AutoActivationEnabled())
                {
                    autoActivation.CalculateActivationTime(this, Level, startPosition, autoActivationTarget.CachedTransform.position);
                    isAutoActivationChecking = true;
                }
            }
        }
    }

    private void ApplyLevelSettings()
    {
        WeaponLevelUpgradeSettings settings = WeaponLevelUpgradeSettings;
        if (settings != null && settings.WeaponLevelSettings != null && weaponLevel <= settings.WeaponLevelSettings.Length)
        {
            SingletonMonoBehaviour<WeaponLevelUpgradeManager>.Instance.SetWeaponForLevel(this, weaponLevel);
        }
    }

    private IEnumerator BurstFireCoroutine()
    {
        isEmitting = true;
        int count = Emission.EmittedObjects.Count;
        for (int i = 0; i < count && !IsNeedDestroy; i++)
        {
            emittedWeapons.Add(Emission.EmitObject(this, i));
            if (i < count - 1)
            {
                yield return new WaitForSeconds(Emission.BurstDelay);
            }
        }

        isEmitting = false;
        isDivided = true;
        AfterDivideAction();
    }

    #endregion

    #region Terrain, Damage, Audio

    public void IncreaseDecreaseTerrain()
    {
        IncreaseDecreaseTerrain(CollidePosition, TerrainDestroyRadius, bezierCraterType);
    }

    public void IncreaseDecreaseTerrain(Vector3 position, float radius, BezierPlatformType craterType)
    {
        if (radius > 0f)
        {
            SingletonMonoBehaviour<TerrainManager>.Instance.DecreaseTerrain(position, radius, decalType, decalScale, craterType);
        }
    }

    public void PlayAudio(WeaponSoundType weaponSoundType, Transform parent = null)
    {
        string key = WeaponSound != null ? WeaponSound.SoundKeyForWeaponSoundType(weaponSoundType) : null;
        if (key != null)
        {
            if (parent != null)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(key, parent);
            }
            else
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(key, CachedTransform.position);
            }
        }
    }

    public void StopAudio(WeaponSoundType weaponSoundType, Transform parent = null)
    {
        string key = WeaponSound != null ? WeaponSound.SoundKeyForWeaponSoundType(weaponSoundType) : null;
        if (key != null)
        {
            if (parent != null)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(key, parent);
            }
            else
            {
                SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(key);
            }
        }
    }

    protected Transform EffectsRoot
    {
        get { return SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot; }
    }

    #endregion

    #region Virtual Actions

    protected virtual void StartMovingAction()
    {
        startPosition = CachedTransform.position;
        MovementsPhysics.StartMoving();

        if (WeaponEffect != null && WeaponEffect.Trail == null)
        {
            Transform trailParent = WeaponEffect.TrailParent != null ? WeaponEffect.TrailParent : CachedTransform;
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.Trail, trailParent, trailParent.position);
        }

        PlayAudio(WeaponSoundType.OnFly, CachedTransform);
        StartAutoActivations();
    }

    protected virtual void CollisionActivity(CollisionInfo collisionInfo)
    {
        if (WeaponEffect != null)
        {
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnCollision, EffectsRoot, CollidePosition);
        }

        if (collisionInfo.Tank != null)
        {
            PlayAudio(WeaponSoundType.OnCollissionForTank);
        }

        PlayAudio(WeaponSoundType.OnCollision);
        Activate(WeaponActivationType.Collision, collisionInfo);
    }

    protected virtual void ExplosionActions()
    {
        if (WeaponDamage != null)
        {
            WeaponDamage.Explode(Level, decalType);
        }

        if (WeaponEffect != null)
        {
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnExplosion, EffectsRoot, CachedTransform.position);
        }
    }

    protected virtual void PhysicActivity()
    {
        if (WeaponEffect != null)
        {
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnActivate, EffectsRoot, CachedTransform.position);
        }
    }

    protected virtual void BounceActivity()
    {
        float velocity = Velocity * 0.5f;
        if (velocity < MovementsPhysics.MaxVelocity * SCALE * 0.05f)
        {
            IsNeedDestroy = true;
            return;
        }

        ChangeMoveParametrs(2f * GetCollideNormalAngle(CollideObjectType.All, 20000f) - 180f - VelocityAngle, velocity);
    }

    protected virtual void DivideExplosionActivity()
    {
        if (!canDivide || IsNeedDestroy || Emission == null)
        {
            return;
        }

        canDivide = false;
        IsDisablePhysic = true;

        if (WeaponEffect != null)
        {
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnDivide, EffectsRoot, CachedTransform.position);
        }

        for (int i = 0; i < Emission.EmittedObjects.Count; i++)
        {
            emittedWeapons.Add(Emission.EmitObject(this, i));
        }

        isDivided = true;
        AfterDivideAction();
    }

    protected virtual void BurstFireActivity()
    {
        if (canDivide && !IsNeedDestroy && Emission != null && isActiveAndEnabled)
        {
            canDivide = false;
            IsDisablePhysic = true;
            StartCoroutine(BurstFireCoroutine());
        }
    }

    protected virtual void DestroyTerrainActivity()
    {
        if (WeaponEffect != null)
        {
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnActivate, EffectsRoot, CachedTransform.position);
        }
    }

    protected virtual void WeaponLevelActivity()
    {
        ApplyLevelSettings();
    }

    protected virtual void BeforeDestroyActions()
    {
        StopAudio(WeaponSoundType.OnFly, CachedTransform);

        if (WeaponEffect != null)
        {
            WeaponEffect.ClearEffects();
        }
    }

    public virtual void AfterDivideAction()
    {
    }

    public virtual void AfterInstantiateAction()
    {
    }

    public virtual void ChildEmitAction(WeaponGeneral emittedWeapon)
    {
    }

    #endregion
}
