/// <summary>
/// Adds a hard camera shake to the inherited collision handling whenever the collision includes a
/// tank.
/// </summary>
public class JackhammerEmpty : WeaponGeneral
{

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);

        if (collisionInfo.Tank != null)
        {
            Level.CameraController.ApplyShakeWithDuration(0.5f, 5, true, CameraShakeType.HardShake, true);
        }
    }

}
