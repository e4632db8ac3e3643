/*
 * An atom shot that reflects off surfaces for bounceCount bounces. After the last bounce it
 * freezes in place and rings itself with emitted particles. It then waits explosionDelay, explodes
 * and reshapes the terrain. After childDestoryDelay more, it flags every particle it created and
 * itself for removal. A collision on the final bounce that hits a tank also starts repeated damage
 * to that tank. The particles list is shared between CreateWeapon, which fills it, and
 * WaitTillExplosion, which clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AtomShot : Bounce
{
    [SerializeField]
    private float explosionDelay;

    [SerializeField]
    private float childDestoryDelay = 0.1f;

    [SerializeField]
    private float spawnDistance;

    [SerializeField]
    private float damageDelay = 0.05f;

    private float spawnAngleDelta;

    private Tank hittedTank;

    private List<WeaponGeneral> particles = new List<WeaponGeneral>();

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);
        // Only the collision with currentBounce equal to bounceCount records a tank. The damage
        // coroutine then hits that same tank every damageDelay seconds and has no exit condition
        // of its own.
        if (currentBounce == bounceCount)
        {
            hittedTank = collisionInfo.Tank;
            if (hittedTank != null)
            {
                StartCoroutine(PeriodicDamage());
            }
        }
    }

    protected override void BounceActivity()
    {
        if (currentBounce < bounceCount)
        {
            // The normal is sampled from a point 700 units above the weapon, looking for any
            // collidable object.
            float collideNormalAngle = GetCollideNormalAngle(CollideObjectType.All, 20000f, CachedTransform.position + Vector3.up * 700f);
            // Reflection about the normal. On flat ground the normal is 90, so a shot falling at
            // -45 leaves at 45 + 180 - 180 = 45. Speed is scaled by bounceDamping.
            float angle = (0f - VelocityAngle) + (2f * collideNormalAngle - 180f);
            ChangeMoveParametrs(angle, Velocity * bounceDamping, 0f, 0f);
            currentBounce++;
        }
        else
        {
            WeaponActivity();
        }
    }

    protected WeaponGeneral CreateWeapon(WeaponGeneral emitedWeaponPrefab, float newAngle, Vector3 position, int divideNumber)
    {
        // Each created particle is recorded in particles so WaitTillExplosion can remove it. It
        // shares the shot's parent, type, level and owner, and is added to the level through
        // WeaponsAddQueue.
        WeaponGeneral weaponGeneral = Object.Instantiate(emitedWeaponPrefab);
        particles.Add(weaponGeneral);
        weaponGeneral.transform.parent = base.transform.parent;
        weaponGeneral.transform.position = position;
        weaponGeneral.WeaponType = WeaponType;
        weaponGeneral.WeaponLevel = WeaponLevel;
        weaponGeneral.TankOwner = TankOwner;
        weaponGeneral.ParentWeapon = this;
        weaponGeneral.ParentWeaponCachedPosition = CachedTransform.position;
        weaponGeneral.SetStartMoveParametrs(newAngle, weaponGeneral.MovementsPhysics.WindVelocity);
        base.Level.WeaponsAddQueue.Add(weaponGeneral);
        return weaponGeneral;
    }

    private void WeaponActivity()
    {
        IsDisablePhysic = true;
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("WeaponAdditionalSound_ATOM_CHARGE", CachedTransform.position);
        // Angle spacing used by EmittParticles. With 2 emitted objects it is 90.
        spawnAngleDelta = 180f / (float)Emission.EmittedObjects.Count;
        EmittParticles();
        WeaponEffect.PlayWeaponEffect(WeaponEffectType.IdleEffect, CachedTransform, CachedTransform.position);
        StartCoroutine(WaitTillExplosion());
    }

    private void EmittParticles()
    {
        for (int i = 0; i < Emission.EmittedObjects.Count; i++)
        {
            // Spawn angle for particle i. With 2 particles the step is 270, giving 0 and 270
            // degrees. Each particle is placed spawnDistance from the centre and launched at 90
            // degrees to its spawn angle. Only the first prefab is used.
            float num = (float)i * (180f + spawnAngleDelta);
            Vector3 vector = new Vector3(CachedTransform.position.x + Mathf.Cos(num * Mathf.Deg2Rad) * spawnDistance, CachedTransform.position.y + Mathf.Sin(num * Mathf.Deg2Rad) * spawnDistance, CachedTransform.position.z);
            CustomDebug.Log(vector);
            CreateWeapon(Emission.EmittedObjectsPrefabs[0], num + 90f, vector, i + 1);
        }
    }

    private IEnumerator PeriodicDamage()
    {
        while (true)
        {
            yield return new WaitForSeconds(damageDelay);
            base.WeaponDamage.Hit(base.Level, hittedTank);
        }
    }

    private IEnumerator WaitTillExplosion()
    {
        yield return new WaitForSeconds(explosionDelay);
        ExplosionActions();
        IncreaseDecreaseTerrain();
        // The particles stay for childDestoryDelay after the explosion, then they and this shot
        // are flagged together.
        yield return new WaitForSeconds(childDestoryDelay);
        foreach (WeaponGeneral particle in particles)
        {
            particle.IsNeedDestroy = true;
        }
        particles.Clear();
        IsNeedDestroy = true;
    }
}
