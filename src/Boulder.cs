/*
 * A rolling boulder that bounces back and forth bounceCount times. Each collision plays effects
 * and sounds, fires collision activations and damages a tank it hit. Each bounce resets the speed
 * from MaxVelocity, reverses the horizontal direction and shakes the camera. Once the bounces are
 * used up it plays the divide effect, reshapes the terrain, explodes and removes itself with a
 * stronger shake. At levels 5 and 6, the final bounce uses fourthLevelTerrainDestroyRadius.
 */
using UnityEngine;

public class Boulder : BounceExplosion
{
    [Header("WeaponLevel Settings")]
    [SerializeField]
    private int firstLevelBounceCount = 3;

    [SerializeField]
    private int secondLevelBounceCount;

    [SerializeField]
    private float fourthLevelTerrainDestroyRadius = 2.5f;

    private bool wasActive;

    /// <summary>
    /// Left empty, so collisions are handled only through HandleCollision.
    /// </summary>
    public override void StartCollision(CollisionInfo collisionInfo)
    {
    }

    /// <summary>
    /// Snaps to the intersection point before handling the collision. Bounce's tank rule is not
    /// applied here.
    /// </summary>
    public override void HandleCollision(CollisionInfo collisionInfo)
    {
        CollidePosition = collisionInfo.IntersectionPoint;
        CachedTransform.position = CollidePosition;
        CollisionActivity(collisionInfo);
    }

    protected override void BounceActivity()
    {
        UniqueWeaponLevelActivity();
        if (currentBounce < bounceCount)
        {
            // The speed does not compound across bounces. Each bounce starts from SCALE times
            // MaxVelocity times bounceDamping.
            Velocity = SCALE * base.MovementsPhysics.MaxVelocity * bounceDamping;
            // 180 minus the angle mirrors the heading horizontally, so 30 becomes 150.
            ChangeMoveParametrs(180f - VelocityAngle, Velocity);
            currentBounce++;
            base.Level.CameraController.ApplyShakeWithDuration(0.5f, 5f, true, CameraShakeType.EasyShake);
        }
        else if (currentBounce == bounceCount)
        {
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnDivide, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position);
            IncreaseDecreaseTerrain();
            ExplosionActions();
            IsNeedDestroy = true;
            base.Level.CameraController.ApplyShakeWithDuration(0.5f, 5f, true, CameraShakeType.MediumShake);
        }
    }

    protected override void StartMovingAction()
    {
        base.StartMovingAction();
        // The base launch step sets bounceCount to 0. Applying the level afterwards restores it
        // for levels 1 to 6.
        WeaponLevelActivity();
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();
        switch (WeaponLevel)
        {
            case 1:
                bounceCount = firstLevelBounceCount;
                break;
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                bounceCount = secondLevelBounceCount;
                break;
        }
    }

    /// <summary>
    /// The base is not called, so BounceExplosion's terrain change and explosion do not happen on
    /// every hit.
    /// </summary>
    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        if (WeaponEffect != null)
        {
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnCollision, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CollidePosition);
        }
        // Only the first collision doubles deltaTimeMultiple; the flag prevents doubling it again.
        if (!wasActive)
        {
            deltaTimeMultiple = 2f;
            wasActive = true;
        }
        PlayAudio(WeaponSoundType.OnCollision);
        if (collisionInfo.Tank != null)
        {
            PlayAudio(WeaponSoundType.OnCollissionForTank);
        }
        Activate(WeaponActivationType.Collision, collisionInfo);
        if (collisionInfo.Type == CollideObjectType.Tank)
        {
            base.WeaponDamage.Hit(base.Level, collisionInfo.Tank);
        }
    }

    private void UniqueWeaponLevelActivity()
    {
        // This runs before the bounce count increases. With bounceCount 3 it fires when
        // currentBounce is 2. The last bounce then moves currentBounce to 3, and the explosion on
        // the next call uses the larger radius. Only levels above 4 get it.
        if (currentBounce + 1 == bounceCount && WeaponLevel > 4)
        {
            TerrainDestroyRadius = fourthLevelTerrainDestroyRadius;
        }
    }
}
