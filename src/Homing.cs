/*
 * Makes a weapon that, on activation, turns to fly straight toward a living enemy tank, and on any
 * collision damages a tank it hits, clears its effects, reshapes terrain, explodes and marks
 * itself for removal. Its levels change its scale and crater radius.
 */
using UnityEngine;

public class Homing : WeaponGeneralCollision
{

    [Header("Weapon level settings")]
    [SerializeField]
    private float secondLevellocalScale = 1.1f;
    [SerializeField]
    private float secondLevelterrainDestroyRadius = 2f;
    [SerializeField]
    private float fourthLevellocalScale = 1.2f;
    [SerializeField]
    private float fourthLevelterrainDestroyRadius = 2.5f;

    protected override void PhysicActivity()
    {
        Vector3 target = Level.GetAliveEnemy().CachedTransform.position;
        WeaponFlyType = WeaponFlyType.Direct;

        // Converts the slope to the target into degrees (57.29578 degrees per radian). Atan only
        // returns -90 to 90, so a target on the left gets 180 subtracted: dx = -10, dy = 10 gives
        // -45, then -225, which points up and left.
        float angle = (Mathf.Atan((target.y - CachedTransform.position.y) / (target.x - CachedTransform.position.x))) * 57.29578f;

        angle = (target - CachedTransform.position).normalized.x < 0 ? angle - 180 : angle;
        ChangeMoveParametrs(angle, 0, 1);
    }

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        if (collisionInfo.Type == CollideObjectType.Tank)
        {
            WeaponDamage.Hit(Level, collisionInfo.Tank);
        }

        if (WeaponEffect != null)
        {
            WeaponEffect.ClearEffects();
        }

        IncreaseDecreaseTerrain();
        ExplosionActions();

        IsNeedDestroy = true;
    }

    protected override void StartMovingAction()
    {
        base.StartMovingAction();

        // Level settings are applied after the base start, so they replace any scale or radius the
        // base sets there.
        WeaponLevelActivity();
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();
        // Levels 2 and 3 share one size and crater radius, 4 to 6 share another, and level 1 keeps
        // its defaults.
        switch (WeaponLevel)
        {
            case 2:
            case 3:
                CachedTransform.localScale = Vector3.one * secondLevellocalScale;
                TerrainDestroyRadius = secondLevelterrainDestroyRadius;
                break;
            case 4:
            case 5:
            case 6:
                CachedTransform.localScale = Vector3.one * fourthLevellocalScale;
                TerrainDestroyRadius = fourthLevelterrainDestroyRadius;
                break;
        }
    }
}
