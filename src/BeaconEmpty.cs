/*
 * A beacon fragment that flies while mirroring its heading on each physics activation. On
 * collision it explodes, plays a hit effect, reshapes the terrain and removes itself. Start sets
 * up the level values and the spawn velocity ratio. It then places the position activations around
 * the spawn point using clampDistance.
 */
using UnityEngine;

public class BeaconEmpty : WeaponGeneral
{
    [Header("beaconEmpty Settings")]
    [SerializeField]
    private float clampDistance = 1000f;

    [SerializeField]
    private float spawnVelocityRatio = 0.9f;

    [Header("Second Level Upgrade Settings")]
    [SerializeField]
    private float secondLevelClampDistance = 2000f;

    private int posActivationCounter;

    private void Start()
    {
        // Applying the level first matters: levels 2 to 6 widen clampDistance to
        // secondLevelClampDistance before the activation points below are computed from it.
        WeaponLevelActivity();
        VelocityRatio = spawnVelocityRatio;
        for (int i = 0; i < Activations.Count; i++)
        {
            if (Activations[i].ActivationType == WeaponActivationType.Position)
            {
                // The first position activation goes half of clampDistance to the left and every
                // later one half to the right. From x 0 with 1000 these are -500 and 500.
                Activations[i].ActivatePosition = (posActivationCounter == 0) ? (base.transform.position - Vector3.right * (clampDistance / 2f)) : (base.transform.position + Vector3.right * clampDistance / 2f);
                posActivationCounter++;
            }
        }
    }

    protected override void PhysicActivity()
    {
        ChangeAngle();
    }

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);
        OnCollide(collisionInfo);
        IsNeedDestroy = true;
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();
        switch (WeaponLevel)
        {
            case 1:
                break;
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                clampDistance = secondLevelClampDistance;
                break;
        }
    }

    private void ChangeAngle()
    {
        // Mirrors the heading horizontally, so 30 becomes 150. FlyTime is reset so flight timing
        // restarts from the turn.
        ChangeMoveParametrs(180f - VelocityAngle);
        MovementsPhysics.FlyTime = 0f;
    }

    protected virtual void OnCollide(CollisionInfo collisionInfo)
    {
        ExplosionActions();
        WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnHit, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, base.transform.position);
        IncreaseDecreaseTerrain();
    }
}
