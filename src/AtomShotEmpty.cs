/// <summary>
/// A particle emitted by the atom shot. After the base collision handling it applies its damage
/// only when the thing it hit is a tank.
/// </summary>
public class AtomShotEmpty : WeaponGeneral
{
    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);
        if (collisionInfo.Type == CollideObjectType.Tank)
        {
            base.WeaponDamage.Hit(base.Level, collisionInfo.Tank);
        }
    }
}
