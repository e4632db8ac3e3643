using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits into mirrored pairs of LoveStoryEmpty and plays its own effect once every piece has
/// reported back.
/// </summary>
public class LoveStory : WeaponGeneral
{
    [HeaderAttribute("LoveStory")]
    [SerializeField]
    private float delayDivide;
    [SerializeField]
    private float newVelocity;
    [SerializeField]
    private float velocityDelta;
    [SerializeField]
    private float spawnAngle;
    [SerializeField]
    private float spawnAngleDelta;
    [SerializeField]
    private WeaponEffectType firstExplosionEffect;
    [SerializeField]
    private WeaponEffectType secondExplosionEffect;
    [SerializeField]
    private WeaponEffectType thirdExplosionEffect;
    protected WeaponEffectType onExplosionEffect;

    private List<LoveStoryEmpty> emittedWeapons = new List<LoveStoryEmpty>();

    public override void UpdateWeapon(float deltaTime)
    {
        base.UpdateWeapon(deltaTime);
    }

    /// <summary>
    /// Each piece calls this through its Remove hook. The final effect plays at this weapon's
    /// position when the list runs empty.
    /// </summary>
    public void RemoveEmittedWeapon(LoveStoryEmpty weapon)
    {
        emittedWeapons.Remove(weapon);

        if (emittedWeapons.Count == 0)
        {
            WeaponEffect.PlayWeaponEffect(onExplosionEffect, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform, CachedTransform.position);

            isNeedDestroy = true;
        }
    }

    protected override void StartMovingAction()
    {
        base.StartMovingAction();

        WeaponLevelActivity();
    }

    protected override void PhysicActivity()
    {
        base.PhysicActivity();

        StartCoroutine(Divide());
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();

        // A level outside 1..6 leaves onExplosionEffect at its default.
        switch (WeaponLevel)
        {
            case 1:
            case 2:
                onExplosionEffect = firstExplosionEffect;
                break;

            case 3:
            case 4:
                onExplosionEffect = secondExplosionEffect;
                break;

            case 5:
            case 6:
                onExplosionEffect = thirdExplosionEffect;
                break;
        }
    }

    protected LoveStoryEmpty CreateWeapon(WeaponGeneral emitedWeaponPrefab, float newAngle, Vector3 position, float velocity, bool isLast = false)
    {
        // The prefab must carry LoveStoryEmpty, or the cast gives null and the next line throws.
        var emitedWeapon = Instantiate(emitedWeaponPrefab) as LoveStoryEmpty;
        emitedWeapon.transform.parent = transform.parent;
        emitedWeapon.transform.position = position;
        emitedWeapon.WeaponType = WeaponType;
        emitedWeapon.WeaponLevel = WeaponLevel;
        emitedWeapon.TankOwner = TankOwner;
        emitedWeapon.ParentWeapon = this;
        emitedWeapon.ParentWeaponCachedPosition = transform.position;
        // The child reports back here when it hits something or falls too far.
        emitedWeapon.Remove = RemoveEmittedWeapon;

        if (isLast)
        {
            emitedWeapon.IsLast = true;
        }

        emitedWeapon.SetStartMoveParametrs(newAngle, emitedWeapon.MovementsPhysics.WindVelocity, 0, velocity);

        Level.WeaponsAddQueue.Add(emitedWeapon);

        emittedWeapons.Add(emitedWeapon);

        return emitedWeapon;
    }

    private IEnumerator Divide()
    {
        // With an empty list nothing is spawned and AfterDivideAction is not called.
        if (Emission.EmittedObjects.Count > 0)
        {
            // Only the first half of the list is used, and each entry spawns a pair at 90 ±
            // (spawnAngle + i * spawnAngleDelta). Example: spawnAngle 20, delta 10 and i = 1 give
            // 120 and 60. With a count of 1 the loop does not run.
            for (int i = 0; i < Emission.EmittedObjects.Count / 2; i++)
            {
                WeaponGeneral tempWeapon;
                // Only the last pair is flagged IsLast, which suppresses its terrain-hit effect.
                if (i == Emission.EmittedObjects.Count / 2 - 1)
                {
                    tempWeapon = CreateWeapon(Emission.EmittedObjects[i], 90 + spawnAngle + i * spawnAngleDelta, CachedTransform.position, newVelocity + i * velocityDelta, true);
                    // DivideNumber is 0-based here. LoveStoryEmpty maps 0..2 to its destroy
                    // radius.
                    tempWeapon.DivideNumber = i;
                    tempWeapon = CreateWeapon(Emission.EmittedObjects[i], 90 - spawnAngle - i * spawnAngleDelta, CachedTransform.position, newVelocity + i * velocityDelta, true);
                    tempWeapon.DivideNumber = i;
                }
                else
                {
                    tempWeapon = CreateWeapon(Emission.EmittedObjects[i], 90 + spawnAngle + i * spawnAngleDelta, CachedTransform.position, newVelocity + i * velocityDelta);
                    tempWeapon.DivideNumber = i;
                    tempWeapon = CreateWeapon(Emission.EmittedObjects[i], 90 - spawnAngle - i * spawnAngleDelta, CachedTransform.position, newVelocity + i * velocityDelta);
                    tempWeapon.DivideNumber = i;
                }

                yield return new WaitForSeconds(delayDivide);
            }

            AfterDivideAction();
        }
    }
}
