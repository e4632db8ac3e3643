/*
 * Plays and tracks a weapon's pooled visual effects and spawns its lasting terrain effects. Awake
 * builds a lookup from effect type to asset link. PlayWeaponEffect takes an instance from the
 * pool, places it and parents it. It remembers trail and idle effects so that ClearEffects can
 * later move them onto the terrain's effects root and send them back to the pool. Shot effects run
 * as a coroutine, and terrain effects are popped from a prefab pool and given the firing weapon's
 * owner, level, type and icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



[DisallowMultipleComponent]
public class WeaponEffect : MonoBehaviour
{
    private static string TRAIL_ROOT_NAME = "TrailRoot";

    [Header("Effects")]
    [SerializeField]
    public WeaponEffectInfo[] weaponEffects;

    [Header("Weapon On Terrain")]
    [SerializeField]
    private GameObject weaponOnTerrainPrefab;

    private Transform trailParent;
    private GameObject trail;
    private GameObject idleEffect;

    private TerrainManager terrainManager;
    private EffectOnTerrain weaponOnTerrain;

    private Dictionary<int, AssetLink> weaponEffectsForType = new Dictionary<int, AssetLink>();

    public GameObject Trail
    {
        get
        {
            return trail;
        }
        set
        {
            if (trail != value)
            {
                trail = value;
            }
        }
    }

    public GameObject IdleEffect
    {
        get
        {
            return idleEffect;
        }
        set
        {
            idleEffect = value;
        }
    }

    public EffectOnTerrain WeaponOnTerrain
    {
        get
        {
            if (weaponOnTerrain == null && weaponOnTerrainPrefab != null)
            {
                // Reads the component from the prefab asset itself, not from a spawned copy. It
                // serves only as a template for settings.
                weaponOnTerrain = weaponOnTerrainPrefab.GetComponent<EffectOnTerrain>();
            }

            return weaponOnTerrain;
        }

        private set
        {
            weaponOnTerrain = value;
        }
    }

    public Transform TrailParent
    {
        get
        {
            if (trailParent == null)
            {
                // Includes inactive children. The first child named TrailRoot is cached. If none
                // exists the getter returns null and searches again on the next read.
                Transform[] transformChildren = GetComponentsInChildren<Transform>(true);

                for (int i = 0; i < transformChildren.Length; i++)
                {
                    if (transformChildren[i].name == TRAIL_ROOT_NAME)
                    {
                        trailParent = transformChildren[i];
                        break;
                    }
                }
            }

            return trailParent;
        }
    }

    private TerrainManager TerrainManager
    {
        get
        {
            if (terrainManager == null)
            {
                terrainManager = TerrainManager.Instance;
            }

            return terrainManager;
        }
    }


    private void Awake()
    {
        SetEffects();
    }
	
    public GameObject PlayWeaponEffect(WeaponEffectType weaponEffectType, Transform parent, Vector3 position)
    {
        AssetLink effectLink = null;
        GameObject effect = null;

        // Types with no configured link return null, so every caller checks the result.
        if (weaponEffectsForType.TryGetValue((int)weaponEffectType, out effectLink))
        {
            var pool = PoolManager.Instance.PoolForObject((GameObject)effectLink.GetAsset());

            effect = (GameObject)pool.Pop();

            effect.transform.position = position;
            effect.transform.parent = parent;

            switch (weaponEffectType)
            {
                case WeaponEffectType.Trail:
                    Trail = (GameObject)effect;
                    TrailRenderer[] trainRenderer = Trail.GetComponentsInChildren<TrailRenderer>();
                    if(trainRenderer != null)
                    {
                        for (int i = 0; i < trainRenderer.Length;i++ )
                        {
                            // A pooled trail can still hold points from its last use. Clearing
                            // them stops a streak being drawn from the old position.
                            trainRenderer[i].Clear();
                        }
                    }                    
                    break;
                case WeaponEffectType.IdleEffect:
                    IdleEffect = effect;
                    break;
            }
        }

        return effect;
    }

	public void PlayWeaponShotCoroutine (Transform parent, Vector3 position, float startAngle = 90) 
    {
        // StartCoroutine cannot run on an inactive object, so the shot effect is skipped in that
        // case.
        if (isActiveAndEnabled)
        {
            StartCoroutine(EmitOnShootCoroutine(parent, position, startAngle));
        }
	}

    public WeaponOnTerrainInfo GetWeaponOnTerrainDamageInfo(Tank ownerTank, string iconSpriteName)
    {
        int currentRoundNumber = LevelManager.Instance.Level.RoundNumber;
        WeaponOnTerrainInfo weaponOnTerrainInfo = new WeaponOnTerrainInfo();

        weaponOnTerrainInfo.weaponOnTerrainType = WeaponOnTerrain.WeaponOnTerrainType;
        weaponOnTerrainInfo.iconSpriteName = iconSpriteName;
        weaponOnTerrainInfo.weaponType = WeaponOnTerrain.WeaponType;
        weaponOnTerrainInfo.roundsCount = WeaponOnTerrain.RoundCount;
        weaponOnTerrainInfo.startRound = currentRoundNumber;
        weaponOnTerrainInfo.roundActivationType = WeaponOnTerrain.RoundActivationType;
        // The base damage comes from the prefab's damage settings. The on-tank copy then takes
        // PeriodicOnTankEffectDamage as its hitDamage.
        weaponOnTerrainInfo.damageInfo = WeaponOnTerrain.WeaponDamage.DamageInfo;
        weaponOnTerrainInfo.damageInfo.ownerTank = ownerTank;
        weaponOnTerrainInfo.effectOnTerrainRoundCount = WeaponOnTerrain.RoundsCountEffectOnTank;
        DamageInfo weaponOnTankDamageInfo = weaponOnTerrainInfo.damageInfo;

        weaponOnTankDamageInfo.hitDamage = WeaponOnTerrain.PeriodicOnTankEffectDamage;
        weaponOnTerrainInfo.weaponOnTankDamageInfo = weaponOnTankDamageInfo;

        return weaponOnTerrainInfo;
    }

    public void CreateWeaponOnTerrain(Transform parent, Vector3 position, WeaponGeneral weapon)
    {
        GameObject weaponOnTerrain = CreateWeaponOnTerrainFromPool(parent, position);

        if (weaponOnTerrain != null)
        {
            EffectOnTerrain effectOnTerrain = weaponOnTerrain.gameObject.GetComponent<EffectOnTerrain>();

            if (effectOnTerrain != null)
            {
                effectOnTerrain.IconSpriteName = weapon.IconSpriteName;
                effectOnTerrain.EffectOnTerrainLevel = weapon.WeaponLevel;

                // The owner passed here comes from this object's own WeaponGeneral, while the
                // level and icon come from the weapon argument.
                effectOnTerrain.AddWeaponsOnTerrain(gameObject.GetComponent<WeaponGeneral>().TankOwner);
            }

            Mine mine = weaponOnTerrain.gameObject.GetComponent<Mine>();

            if(mine != null)
            {
                mine.TankOwner = weapon.TankOwner;
                mine.WeaponType = weapon.WeaponType;
                mine.WeaponDamage.Weapon = weapon;
                mine.IconSpriteName = weapon.IconSpriteName;
            }
        }        
    }

    public void ClearEffects()
    {
        if (Trail != null)
        {       
            // The trail is hidden at once, then detached and returned. IdleEffect is detached
            // without being hidden.
            Trail.SetActive(false);
            MoveEffectAndDestroy(Trail);
            Trail = null;
        }
		
		if (IdleEffect != null)
        {
            MoveEffectAndDestroy(IdleEffect);

			IdleEffect = null;
		}
    }

    public void MoveEffectAndDestroy(GameObject effect)
    {
        if (effect != null)
        {
            // Reparenting to the terrain keeps the effect alive after the weapon object goes away,
            // so it can finish before returning to the pool.
            effect.transform.parent = TerrainManager.CurrentTerrain.EffectsRoot;

            var autoReturnToPool = effect.GetComponent<AutoReturnToPoolEffect>();
            if (autoReturnToPool != null)
            {
                autoReturnToPool.StartMoveToPool();
            }
        }
    }

    private void SetEffects()
    {
        for (int i = 0; i < weaponEffects.Length; i++)
        {
            weaponEffectsForType.Add((int) weaponEffects[i].weaponEffectType, weaponEffects[i].effectPrefabLink);
        }
    }

    private IEnumerator EmitOnShootCoroutine (Transform parent, Vector3 position, float startAngle = 90)
    {
        GameObject onShoot = PlayWeaponEffect(WeaponEffectType.OnShoot, parent, position);

        if (onShoot != null)
        {
            // The shot effect is rotated about Z by startAngle, which is 90 by default.
            onShoot.transform.localEulerAngles = Vector3.forward * startAngle;

            AutoReturnToPoolEffect autoReturnToPoolEffect = onShoot.GetComponent<AutoReturnToPoolEffect>();

            float delay = autoReturnToPoolEffect != null ? (autoReturnToPoolEffect.LifeTime + autoReturnToPoolEffect.BeforeMoveToPoolDelay) : 0;

            // AfterShoot starts once 40% of the OnShoot effect's lifetime plus its pre-return
            // delay has passed. If the effect has no auto-return component it starts at once, and
            // it also starts at once when no OnShoot effect is configured.
            yield return new WaitForSeconds(delay * 0.4f);
        }

        GameObject afterShoot = PlayWeaponEffect(WeaponEffectType.AfterShoot, parent, position);

        if (afterShoot != null)
        {
            Tank tank = GetComponent<WeaponGeneral>().TankOwner;

            // For a right-side tank, the effect is turned 180 degrees about Y and back 180 degrees
            // about Z so it faces the other way.
            afterShoot.transform.localEulerAngles = tank.IsRightTank ? afterShoot.transform.localEulerAngles + Vector3.up * 180f - Vector3.forward * 180f : afterShoot.transform.localEulerAngles;
        }
    }

    private GameObject CreateWeaponOnTerrainFromPool(Transform parent, Vector3 position)
    {
        GameObject weaponOnTerrainObject = null;

        if (weaponOnTerrainPrefab != null)
        {
            var pool = PoolManager.Instance.PoolForObject(weaponOnTerrainPrefab);

            // The pooled object is placed and then parented, as in PlayWeaponEffect.
            weaponOnTerrainObject = (GameObject)pool.Pop();
            weaponOnTerrainObject.transform.position = position;
            weaponOnTerrainObject.transform.parent = parent;
        }

        return weaponOnTerrainObject;
    }
}
