/// <summary>
/// A bounce weapon that sets bounceCount to 0 at launch. After the base collision handling, it
/// reshapes the terrain and explodes on every collision.
/// </summary>
public class BounceExplosion : Bounce
{
    protected override void StartMovingAction()
    {
        base.StartMovingAction();
        bounceCount = 0;
    }

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);
        IncreaseDecreaseTerrain();
        ExplosionActions();
    }
}
