/*
 * Makes a bouncing weapon that, after its bounces are used up, stops, records living tanks within
 * a radius for periodic damage, explodes, hides itself and emits pairs of beam emitters. A
 * coroutine hits every recorded tank again every tankHitDelay seconds. Each emitter gets a
 * reference to the same tank list, so the emitters and this weapon share one set of tanks under
 * periodic damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IrradiationDevide : Bounce
{

    [SerializeField]
    private float emittDelay;

    [SerializeField]
    private float startEmissionDelay;
    [SerializeField]
    private float tankDetectRadius;
    [SerializeField]
    private float tankHitDelay;

    [Header("Irradiation Devide")]
    [SerializeField]
    private float distanceBetweenEmittedWeapons = 50;


    /// <summary>
    /// Shared by reference with every emitter created below; tanks are only added, never removed,
    /// here.
    /// </summary>
    private List<Tank> tanksWithPeriodicDamage = new List<Tank>();

    protected override void BounceActivity()
    {
        if (currentBounce < bounceCount)
        {
            float normalDirection;

            CollideObjectType collideType = CollideObjectType.All;

            // Passed as the ray argument to GetCollideNormalAngle to find the surface normal at
            // the bounce.
            Vector3 rayDirection = CachedTransform.position + Vector3.up*700;

            normalDirection = GetCollideNormalAngle(collideType, 20000, rayDirection);

            // Mirrors the travel angle about the normal: falling at -90 onto a flat normal of 90
            // gives 90 + 180 - 180 = 90, straight up.
            float reflectionAngle = (-VelocityAngle + 2*normalDirection - 180);
            // Each bounce scales the speed by bounceDamping.
            ChangeMoveParametrs(reflectionAngle, Velocity * bounceDamping, 0);
            currentBounce++;
        }
        else
        {
            WeaponActivity();
        }
    }

    protected IrradiationEmpty CreateWeapon(WeaponGeneral emitedWeaponPrefab, float newAngle, Vector3 position, int divideNumber)
    {
        IrradiationEmpty irradiationEmpty = Instantiate(emitedWeaponPrefab) as IrradiationEmpty;
        irradiationEmpty.transform.parent = transform.parent;
        irradiationEmpty.transform.position = position;
        // The emitter inherits type, level and owner, and links back so it can flag this weapon
        // for removal.
        irradiationEmpty.WeaponType = WeaponType;
        irradiationEmpty.WeaponLevel = WeaponLevel;
        irradiationEmpty.TankOwner = TankOwner;
        irradiationEmpty.ParentWeapon = this;
        irradiationEmpty.IsDisablePhysic = true;
        irradiationEmpty.DivideNumber = divideNumber;

        irradiationEmpty.TanksWithPeriodicDamage = tanksWithPeriodicDamage;

        // Emitters start without physics, at the given angle and with the wind velocity from their
        // own movement physics.
        irradiationEmpty.SetStartMoveParametrs(newAngle, irradiationEmpty.MovementsPhysics.WindVelocity, 0);
        // Emitters go into the level's add queue rather than running directly from here.
        Level.WeaponsAddQueue.Add(irradiationEmpty);
        return irradiationEmpty;
    }



    private void WeaponActivity()
    {
        IsDisablePhysic = true;

        CastCircleRaycast();

        ExplosionActions();

        // Zero scale hides the spent projectile while its periodic damage and emitters keep
        // running.
        CachedTransform.localScale = Vector3.zero;

        WeaponLevelActivity();

        StartCoroutine(EmittWeapon());
    }

    private void CastCircleRaycast()
    {
        Collider2D[] tanks = Physics2D.OverlapCircleAll(CachedTransform.position, tankDetectRadius);

        foreach (var t in tanks)
        {
            // The tank may be on the collider itself or on a parent object.
            Tank tank = t.gameObject.GetComponent<Tank>();

            if (tank == null)
            {
                tank = t.GetComponentInParent<Tank>();
            }

            // Dead tanks and tanks already listed are skipped, so each tank is listed at most
            // once.
            if (tank != null && tank.IsAlive && !tanksWithPeriodicDamage.Contains(tank))
            {
                tanksWithPeriodicDamage.Add(tank);
            }
        }

        StartCoroutine(ApplyDamage());
    }

    private IEnumerator EmittWeapon()
    {
        yield return new WaitForSeconds(startEmissionDelay);


        // Runs EmittedObjects.Count / 2 times, each creating a pair
        // 'distanceBetweenEmittedWeapons' apart, centred on the weapon; with 4 objects that is 2
        // pairs and one wait between them.
        for (int i = 0; i < Emission.EmittedObjects.Count/2; i++)
        {

            // The right emitter gets DivideNumber 1 and the left gets 2; the emitter uses the
            // parity of that number to pick its rotation direction.
            CreateWeapon(Emission.EmittedObjectsPrefabs[0], 90, CachedTransform.position + Vector3.right * distanceBetweenEmittedWeapons / 2, 1);

            CreateWeapon(Emission.EmittedObjectsPrefabs[0], 90, CachedTransform.position - Vector3.right * distanceBetweenEmittedWeapons / 2, 2);

            // No wait follows the last pair.
            if(i < Emission.EmittedObjects.Count / 2 - 1)
            yield return new WaitForSeconds(emittDelay);
        }
    }


    private IEnumerator ApplyDamage()
    {
        // Repeats until the coroutine is stopped, which Unity does when this object is destroyed
        // or deactivated.
        while (true)
        {

            yield return new WaitForSeconds(tankHitDelay);

            for (int i = 0; i < tanksWithPeriodicDamage.Count; i++) { 
              WeaponDamage.Hit(Level, tanksWithPeriodicDamage[i]);
            }
        }
    }
}
