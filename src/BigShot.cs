/*
 * A single shell that picks its explosion effect and terrain destroy radius by level at launch. On
 * collision it first reshapes the terrain with that radius, then damages a tank it hit. It then
 * explodes with the chosen effect and flags itself for removal.
 */
using UnityEngine;

public class BigShot : WeaponGeneral
{
    [Header("Weapon level settings")]
    [SerializeField]
    private WeaponEffectType firstLevelExplosionEffect;

    [SerializeField]
    private WeaponEffectType secondLevelExplosionEffect;

    [SerializeField]
    private WeaponEffectType fourthLevelExplosionEffect;

    [SerializeField]
    private float firstLevelTerrainDestroyRadius = 2.5f;

    [SerializeField]
    private float secondLevelTerrainDestroyRadius = 3f;

    [SerializeField]
    private float fourthLevelTerrainDestroyRadius = 3.5f;

    protected WeaponEffectType onExplosionEffect;

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);
        IncreaseDecreaseTerrain();
        if (collisionInfo.Type == CollideObjectType.Tank && base.WeaponDamage != null)
        {
            base.WeaponDamage.Hit(base.Level, collisionInfo.Tank);
        }
        ExplosionActions();
        IsNeedDestroy = true;
    }

    protected override void StartMovingAction()
    {
        base.StartMovingAction();
        // Level values are applied after the base launch step, so they are already set when the
        // first collision uses terrainDestroyRadius.
        WeaponLevelActivity();
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();
        // Level 1 uses the first settings, levels 2 and 3 the second, and levels 4 to 6 the
        // fourth. Any other level keeps whatever values were already set.
        switch (WeaponLevel)
        {
            case 1:
                onExplosionEffect = firstLevelExplosionEffect;
                terrainDestroyRadius = firstLevelTerrainDestroyRadius;
                break;
            case 2:
            case 3:
                onExplosionEffect = secondLevelExplosionEffect;
                terrainDestroyRadius = secondLevelTerrainDestroyRadius;
                break;
            case 4:
            case 5:
            case 6:
                onExplosionEffect = fourthLevelExplosionEffect;
                terrainDestroyRadius = fourthLevelTerrainDestroyRadius;
                break;
        }
    }

    protected override void ExplosionActions()
    {
        // Requires both damage and effect; if either is missing, neither the explosion nor the
        // effect runs.
        if (base.WeaponDamage != null && base.WeaponEffect != null)
        {
            base.WeaponDamage.Explode(base.Level, decalType);
            base.WeaponEffect.PlayWeaponEffect(onExplosionEffect, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position);
        }
    }
}
