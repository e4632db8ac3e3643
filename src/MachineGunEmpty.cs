using UnityEngine;

public class MachineGunEmpty : WeaponGeneralCollision
{
    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);

        // The shake plays only when a tank is hit.
        if (collisionInfo.Tank != null)
        {
            Level.CameraController.ApplyShakeWithDuration(0.5f, 5f, true, CameraShakeType.EasyShake, true);
        }
    }
}
