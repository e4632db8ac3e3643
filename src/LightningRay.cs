using UnityEngine;

public class LightningRay : WeaponGeneral
{
    [SerializeField]
    private float duration = 1f;

    /// <summary>
    /// Explodes and leaves a decal at once, then stays for duration seconds before it is destroyed.
    /// </summary>
    protected override void PhysicActivity()
    {
        IsDisablePhysic = true;

        WeaponDamage.Explode(Level, decalType, true, true);

        SingletonMonoBehaviour<TerrainManager>.Instance.AddDecalWithType(CachedTransform.position, decalType, decalScale);

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            IsNeedDestroy = true;
        }, duration);
    }
}
