/*
 * A mark that, on collision, fires its collision activations and plays a collision effect. It can
 * turn to the terrain normal and damages a tank it hits. It then swaps its sprite to newSpriteName
 * and removes itself after markDestroyDelay. On divide it reshapes the terrain, stops moving and
 * runs the base divide only after markActionDelay. After dividing, levels 3 to 6 also launch
 * thirdLevelAdditionalWeapon straight up.
 */
using UnityEngine;

public class Beacon : Mark
{
    [Header("Beacon")]
    [SerializeField]
    private string newSpriteName;

    [Header("beacon LevelUpgrade Settings")]
    [SerializeField]
    private WeaponGeneral thirdLevelAdditionalWeapon;

    [SerializeField]
    private float thirdLevelAdditionalWeaponVelocityRatioOnStart = 1f;

    public override void AfterDivideAction()
    {
        switch (WeaponLevel)
        {
            // Levels 1 and 2 add nothing after the divide.
            case 1:
            case 2:
                break;
            case 3:
            case 4:
            case 5:
            case 6:
                {
                    WeaponGeneral weaponGeneral = Object.Instantiate(thirdLevelAdditionalWeapon);
                    weaponGeneral.transform.parent = base.transform.parent;
                    // The extra weapon starts spawnOffsetY above the beacon with the beacon's
                    // scale. It is launched at 90 degrees using its own wind velocity and
                    // thirdLevelAdditionalWeaponVelocityRatioOnStart.
                    weaponGeneral.transform.position = CachedTransform.position + Vector3.up * spawnOffsetY;
                    weaponGeneral.transform.localScale = CachedTransform.localScale;
                    weaponGeneral.WeaponLevel = WeaponLevel;
                    weaponGeneral.TankOwner = TankOwner;
                    weaponGeneral.ParentWeapon = this;
                    weaponGeneral.SetStartMoveParametrs(90f, weaponGeneral.MovementsPhysics.WindVelocity, 0f, thirdLevelAdditionalWeaponVelocityRatioOnStart);
                    SingletonMonoBehaviour<LevelManager>.Instance.Level.WeaponsAddQueue.Add(weaponGeneral);
                    break;
                }
        }
    }

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        // The base collision handling is not called; the steps below replace it.
        Activate(WeaponActivationType.Collision, collisionInfo);
        WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnCollision, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position);
        if (isRotateToNormaleAfterCollide)
        {
            ChangeMoveParametrs(GetCollideNormalAngle(CollideObjectType.Terrain, 20000f), 0f, 0f, 0f);
        }
        if (collisionInfo.Type == CollideObjectType.Tank)
        {
            base.WeaponDamage.Hit(base.Level, collisionInfo.Tank);
        }
        // Searches inactive children too, so the sprite is swapped even if its object is hidden.
        tk2dSprite componentInChildren = GetComponentInChildren<tk2dSprite>(includeInactive: true);
        componentInChildren.SetSprite(newSpriteName);
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
        {
            IsNeedDestroy = true;
        }, markDestroyDelay);
    }

    protected override void DivideExplosionActivity()
    {
        IncreaseDecreaseTerrain();
        // Physics stays off during the markActionDelay wait, so the beacon does not move before
        // the base divide runs.
        IsDisablePhysic = true;
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
        {
            base.DivideExplosionActivity();
        }, markActionDelay);
    }
}
