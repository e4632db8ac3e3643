using System.Collections;
using UnityEngine;

/// <summary>
/// Piece that curves away and then turns back to dive at its parent's spawn position.
/// </summary>
public class LoveStoryEmpty : WeaponGeneral
{
    [HeaderAttribute("Love Story")]
    [SerializeField]
    private float stepAngleChange = 9.0f;
    [SerializeField]
    private float stepAngleSubtraction = 2f;
    [SerializeField]
    private float aimingParentVelocity = 0.6f;
    [SerializeField]
    private float velocityDecreasingCoeff = 0.95f;
    [SerializeField]
    private float terrainDestroyRadiusFirstDivide;
    [SerializeField]
    private float terrainDestroyRadiusSecondDivide;
    [SerializeField]
    private float terrainDestroyRadiusThirdDivide;
    [SerializeField]
    private float doNotDestroyTankDelay = 0.01f;
    [SerializeField]
    private WeaponEffectType firstExplosionEffect;
    [SerializeField]
    private WeaponEffectType secondExplosionEffect;
    [SerializeField]
    private WeaponEffectType thirdExplosionEffect;

    private bool isDrawingCurve;
    private bool isDamagingTank;
    private bool isLast;
    private float directionSign;
    protected WeaponEffectType onExplosionEffect;

    public bool IsLast {
        get { return isLast; }
        set { isLast = value;  }
    }
    public System.Action<LoveStoryEmpty> Remove { get; set; }
    /// <summary>
    /// Cached from the launch angle: -1 when heading left, 1 otherwise. Since the result is never
    /// 0, it is computed once.
    /// </summary>
    public float DirectionSign {
        get {
            if (directionSign == 0)
            {
                directionSign = Mathf.Cos(VelocityAngle * Mathf.Deg2Rad) < 0 ? -1 : 1;
            }
            return directionSign;
        }
    }

    public override void UpdateWeapon(float deltaTime)
    {
        base.UpdateWeapon(deltaTime);

        if (isDrawingCurve)
        {
            // The turn is scaled to 60 fps, and later pieces turn less. Example: 9 - 2 * 2 = 5
            // degrees per 60-fps frame for piece 2. Speed is multiplied by velocityDecreasingCoeff
            // on every update.
            ChangeMoveParametrs(VelocityAngle + DirectionSign * 60f * deltaTime * (stepAngleChange - DivideNumber * stepAngleSubtraction), Velocity * velocityDecreasingCoeff);
            // This reads the field directly, which is valid because DirectionSign was evaluated
            // just above. The curve ends once the piece crosses back past the parent's x.
            if (directionSign == 1 && CachedTransform.position.x < ParentWeaponCachedPosition.x || directionSign == -1 && CachedTransform.position.x >= ParentWeaponCachedPosition.x)
            {
                isDrawingCurve = false;
                AimToParent();
            }
        }

        // A piece that falls 800 below the parent without hitting anything still reports back, so
        // the parent can finish.
        if (CachedTransform.position.y < ParentWeaponCachedPosition.y - 800)
        {
            if (Remove != null) Remove(this);
            IsNeedDestroy = true;
        }
    }

    public override void StartCollision(CollisionInfo collisionInfo)
    {
        // Terrain counts only at or below the parent's height, and tanks only after
        // doNotDestroyTankDelay, so a piece does not go off right after spawning.
        if (collisionInfo.Type == CollideObjectType.Terrain && CachedTransform.position.y <= ParentWeaponCachedPosition.y || collisionInfo.Type == CollideObjectType.Tank && isDamagingTank)
        {
            base.StartCollision(collisionInfo);
        }
    }

    protected override void StartMovingAction()
    {
        base.StartMovingAction();
        StartCoroutine(WaitWhileCanDamageTank());

        // Other divide numbers keep the current TerrainDestroyRadius.
        switch (DivideNumber)
        {
            case 0:
                TerrainDestroyRadius = terrainDestroyRadiusFirstDivide;
                break;
            case 1:
                TerrainDestroyRadius = terrainDestroyRadiusSecondDivide;
                break;
            case 2:
                TerrainDestroyRadius = terrainDestroyRadiusThirdDivide;
                break;
        }

        WeaponLevelActivity();
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();

        switch (WeaponLevel)
        {
            case 1:
            case 2:
                onExplosionEffect = firstExplosionEffect;
                break;

            case 3:
            case 4:
                onExplosionEffect = secondExplosionEffect;
                break;

            case 5:
            case 6:
                onExplosionEffect = thirdExplosionEffect;
                break;
        }
    }

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        // A tank hit deals damage and plays the level effect. A terrain hit plays the extra effect
        // unless the piece is in the last pair.
        if (collisionInfo.Type == CollideObjectType.Tank)
        {
            WeaponDamage.Hit(Level, collisionInfo.Tank);

            if (WeaponEffect != null)
            {
                WeaponEffect.PlayWeaponEffect(onExplosionEffect, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CollidePosition);
            }
        }
        else if(!isLast && WeaponEffect != null)
        {
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.FourthAdditionalEffect, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CollidePosition);
        }

        if (collisionInfo.Tank != null)
        {
            PlayAudio(WeaponSoundType.OnCollissionForTank);
        }

        Activate(WeaponActivationType.Collision, collisionInfo);

        isNeedCheckCollideForMovementPhysicEnable = false;

        PlayAudio(WeaponSoundType.OnCollision);

        IncreaseDecreaseTerrain();

        if (WeaponEffect != null) WeaponEffect.ClearEffects();
        ExplosionActions();

        // The parent is told before this piece is flagged for destruction, so the last report
        // triggers the final effect.
        if (Remove != null)
        {
            Remove(this);
        }

        IsNeedDestroy = true;
    }

    protected override void PhysicActivity()
    {
        // Replaces the base physics step: the piece starts curving instead.
        isDrawingCurve = true;
    }

    private void AimToParent()
    {
        // Same angle method as KamikazeEmpty: atan, then turned by 180 when the target lies to the
        // left.
        float startAngle = Mathf.Atan((ParentWeaponCachedPosition.y - CachedTransform.position.y) / (ParentWeaponCachedPosition.x - CachedTransform.position.x)) * Mathf.Rad2Deg;
        startAngle = (ParentWeaponCachedPosition - CachedTransform.position).normalized.x < 0 ? startAngle - 180 : startAngle;

        ChangeMoveParametrs(startAngle, 0, aimingParentVelocity);
    }

    private IEnumerator WaitWhileCanDamageTank()
    {
        yield return new WaitForSeconds(doNotDestroyTankDelay);
        isDamagingTank = true;
    }
}
