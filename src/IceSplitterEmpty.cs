/// <summary>
/// Runs the inherited collision handling, then reshapes terrain there.
/// </summary>
public class IceSplitterEmpty : BlizzardEmpty
{
    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);
        IncreaseDecreaseTerrain();
    }
}
