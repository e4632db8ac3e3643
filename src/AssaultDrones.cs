/*
 * Runs a mark weapon's collision. It fires the collision activations and can turn the weapon to
 * the terrain normal. It then plays the collision effect at the hit point and the mark's weapon
 * sound.
 */
using UnityEngine;

public class AssaultDrones : Mark
{
    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        Activate(WeaponActivationType.Collision, collisionInfo);
        if (isRotateToNormaleAfterCollide)
        {
            ChangeMoveParametrs(GetCollideNormalAngle(CollideObjectType.Terrain, 20000f), 0f, 0f, 0f);
        }
        if (WeaponEffect != null)
        {
            GameObject gameObject = WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnCollision, CachedTransform, CollidePosition);
            if (gameObject != null)
            {
                // When an effect is spawned, the weapon's local rotation and the effect's world
                // rotation are both reset to zero, so the effect does not keep the flight angle.
                CachedTransform.localEulerAngles = Vector3.zero;
                gameObject.transform.eulerAngles = Vector3.zero;
            }
        }
        PlayMarkWeaponSound();
    }
}
