/*
 * Makes a weapon that stops where it is activated, plays a level-dependent explosion effect, hides
 * itself and runs one or more explosion passes from a coroutine. On the last pass it cuts a crater
 * and marks itself for removal, at once or after a delayed sound and heavy camera shake. Levels
 * choose the effect and the crater radius, and collisions add a medium camera shake.
 */
using System.Collections;
using UnityEngine;

public class Hyperblast : WeaponGeneral
{

    [SerializeField]
    private WeaponEffectType firstLevelExplosionEffect;
    [SerializeField]
    private WeaponEffectType secondLevelExplosionEffect;
    [SerializeField]
    private WeaponEffectType fourthLevelExplosionEffect;

    private WeaponEffectType onExplosionEffect;


    [Header("Explosion Sound settings")]
    [SerializeField]
    private float explosionSoundDelay = 0.4f;



    [Header("Weapon level settings")]
    [SerializeField]
    private float explosionDelay = 0.4f;
    [SerializeField]
    private int damageApplyCounter = 1;

    [SerializeField]
    private float firstLevelTerrainDestroyRadius = 2.5f;

    [SerializeField]
    private float secondLevelTerrainDestroyRadius = 3;

    [SerializeField]
    private float fourthLevelTerrainDestroyRadius = 3.5f;


    protected override void StartMovingAction()
    {
        base.StartMovingAction();
        // Level settings are applied after the base start, so the effect and radius chosen here
        // are what the coroutine later uses.
        WeaponLevelActivity();

    }

    protected override void PhysicActivity()
    {
        // Physics is turned off so the weapon stays at the point where the coroutine plays its
        // effect.
        IsDisablePhysic = true;

        StartCoroutine(CreateBlackHole());
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();
        // Level 1, levels 2 and 3, and levels 4 to 6 each choose their own effect and radius; any
        // other level keeps the previous values.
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

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);

        Level.CameraController.ApplyShakeWithDuration(0.5f, 5, true, CameraShakeType.MediumShake, true);
    }

    private IEnumerator CreateBlackHole()
    {
        WeaponEffect.PlayWeaponEffect(onExplosionEffect, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot,  CachedTransform.position);

        // Zero scale hides the projectile while the effect and explosions play.
        CachedTransform.localScale = Vector3.zero;

        // Each pass runs ExplosionActions; with damageApplyCounter at zero the loop never runs, so
        // no explosion or removal flag comes from here.
        for (int i = 0; i < damageApplyCounter; i++)
        {
            ExplosionActions();

            if (i == damageApplyCounter - 1)
            {
                string audioKey = WeaponSound.SoundKeyForWeaponSoundType(WeaponSoundType.AdditionalSound);
                // With a sound key, the sound, the hard shake and the removal flag all wait
                // explosionSoundDelay; without one, the weapon is flagged at once.
                if (audioKey != null)
                {
                    SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(SingletonMonoBehaviour<TerrainManager>.Instance, () =>
                    {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(audioKey);

                        Level.CameraController.ApplyShakeWithDuration(0.5f, 5, true, CameraShakeType.HardShake, true);

                        IsNeedDestroy = true;
                    }, explosionSoundDelay);
                }
                else
                {
                    IsNeedDestroy = true;
                }

                // This only runs on the last pass, where damageApplyCounter - i is 1, so the
                // crater uses the full level radius.
                IncreaseDecreaseTerrain(CollidePosition, terrainDestroyRadius * (1f / (damageApplyCounter - i)), bezierCraterType);
                
            }

            // Passes are spaced explosionDelay times 0.4 apart, 0.16 seconds with the default
            // delay of 0.4.
            yield return new WaitForSeconds(explosionDelay*0.4f);
        }
    }
}
