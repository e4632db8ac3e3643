public class MachineGun : WeaponGeneral
{
    protected override void StartMovingAction()
    {
        UnityEngine.Vector3 collidePosition = UnityEngine.Vector3.zero;
        // Only for the player's tank, and only when terrain is found within 20000. The camera
        // jumps to the impact point and stops following the projectile.
        if (GetCollidePosition(CollideObjectType.Terrain, ref collidePosition, 20000f, float.MaxValue) && TankOwner == Level.PlayerTank)
        {
            CameraInfo newCamera = CameraInfo.SetCamera(0.6f, collidePosition, float.MaxValue, 0f, null, CameraTweenType.Default, CameraTweenType.Default, CameraState.ViewTankDamageFromMe, 0f, true);
            Level.CameraController.SetPosition(newCamera, true);
            Level.CameraFollow = false;
        }

        base.StartMovingAction();
    }
}
