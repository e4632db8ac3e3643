/*
 * Decides what a weapon does when it collides, based on its action type: damaging a hit tank,
 * reshaping terrain, running explosion actions and marking it for destruction. Physic weapons
 * react only to tanks, while every other type reacts to any collision, and all of those except
 * bouncing ones also lose physics and have their effects cleared. Simple and Divided types are
 * then checked again for destruction, and when a weapon effect exists it is placed on the current
 * terrain and its on-hit effect played.
 */
using UnityEngine;

public class WeaponGeneralCollision : WeaponGeneral
{
    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        // The base reaction runs first, before any damage or destruction decision made here.
        base.CollisionActivity(collisionInfo);
        if (ActionType == WeaponActionType.Physic)
        {
            if (collisionInfo.Type == CollideObjectType.Tank)
            {
                WeaponDamage.Hit(Level, collisionInfo.Tank);
                IncreaseDecreaseTerrain();
                ExplosionActions();
                IsNeedDestroy = true;
            }
        }
        else
        {
            // Bouncing weapons keep physics and effects so they can keep moving after a hit.
            if (ActionType != WeaponActionType.Bounces)
            {
                IsDisablePhysic = true;
                if (WeaponEffect != null)
                {
                    WeaponEffect.ClearEffects();
                }
            }

            if (collisionInfo.Type == CollideObjectType.Tank)
            {
                if (WeaponDamage != null)
                {
                    WeaponDamage.Hit(Level, collisionInfo.Tank);
                }
                else
                {
                    CustomDebug.LogWarning("WEAPON DAMAGE IS NULL");
                }
            }
            IncreaseDecreaseTerrain();
            ExplosionActions();

            // A Bounces weapon is never marked here, so it survives both tank and terrain hits.
            if (ActionType != WeaponActionType.Bounces)
            {
                IsNeedDestroy = true;
            }
        }

        // Simple types already pass through the branch above, which marks them, so this repeats
        // the mark for tank and terrain hits.
        if (ActionType == WeaponActionType.Simple)
        {
            if ((collisionInfo.Type == CollideObjectType.Tank) || (collisionInfo.Type == CollideObjectType.Terrain))
            {
                IsNeedDestroy = true;
            }
        }

        if (ActionType == WeaponActionType.Divided)
        {
            IsNeedDestroy = true;
        }

        // Runs for every action type, including Physic collisions with objects that are not tanks.
        if (WeaponEffect != null)
        {
            WeaponEffect.CreateWeaponOnTerrain(TerrainManager.Instance.CurrentTerrain.transform, CollidePosition, this);
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnHit, TerrainManager.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position);
        }
    }
}
