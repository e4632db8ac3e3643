/*
 * A base weapon that bounces up to bounceCount times and flags itself for removal when the count
 * is reached. HandleCollision snaps the weapon to the intersection point. When tank bouncing is
 * disabled and a tank is hit, it ends the bouncing before running CollisionActivity.
 */
using UnityEngine;

public class Bounce : WeaponGeneral
{
    [Header("Bounce Settings")]
    [SerializeField]
    protected int bounceCount = 3;

    [SerializeField]
    [Range(0f, 1f)]
    protected float bounceDamping;

    [SerializeField]
    private bool isTankBouncingAvailable = true;

    protected int currentBounce;

    public override void StartCollision(CollisionInfo collisionInfo)
    {
    }

    public override void HandleCollision(CollisionInfo collisionInfo)
    {
        CollidePosition = collisionInfo.IntersectionPoint;
        CachedTransform.position = CollidePosition;
        if (!isTankBouncingAvailable && collisionInfo.Type == CollideObjectType.Tank)
        {
            // Lowering bounceCount to currentBounce makes the next bounce step treat the bouncing
            // as finished.
            bounceCount = currentBounce;
        }
        CollisionActivity(collisionInfo);
    }

    protected override void StartMovingAction()
    {
        base.StartMovingAction();
    }

    protected override void BounceActivity()
    {
        if (currentBounce < bounceCount)
        {
            // The damping is applied twice. With damping 0.5 and Velocity 10, the field becomes 5
            // and the move speed passed on is 2.5.
            Velocity *= bounceDamping;
            // Subtracting 180 reverses the direction of travel.
            ChangeMoveParametrs(VelocityAngle - 180f, Velocity * bounceDamping);
            currentBounce++;
        }
        // Checked after the increment, so with bounceCount 3 the third bounce also flags removal
        // in the same call.
        if (currentBounce == bounceCount)
        {
            IsNeedDestroy = true;
        }
    }
}
