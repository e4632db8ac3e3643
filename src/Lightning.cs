using System.Collections;
using UnityEngine;

/// <summary>
/// Mark that drops fallWeaponPrefab strikes at random terrain points around where it landed.
/// </summary>
public class Lightning : Mark
{
    [SerializeField]
    private Transform idleEffectRoot;
    private float offsetX;
    private float offsetY;

    [SerializeField]
    private int spawnPointcountForRandom = 20;
    [SerializeField]
    private float delayBetweenDivide = 0.8f;

    private Vector2[] TerrainPoints {
        get { return SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints; }
    }
    private float OffsetX {
        get {
            if (offsetX == 0)
            {
                offsetX = -SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.x;
            }
            return offsetX;
        }
    }
    private float OffsetY {
        get {
            if (offsetY == 0)
            {
                offsetY = -SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.y;
            }
            return offsetY;
        }
    }
    private int StartRoutIndex {
        get; set;
    }

    protected override void AirStrikeActivity()
    {
        // The route index is fixed at strike time and all spawn points are chosen around it.
        StartRoutIndex = GetRoutIndex();

        if (fallWeaponPrefab != null)
        {
            // The spawning coroutine starts only after markActionDelay.
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
            {
                StartCoroutine(CreateWeaponCoroutine());
            }, markActionDelay);
        }

        IsDisablePhysic = true;
        WeaponEffect.PlayWeaponEffect(WeaponEffectType.IdleEffect, idleEffectRoot, idleEffectRoot.position);
    }

    private int GetRoutIndex()
    {
        return SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.GetRoutIndex(CachedTransform.position);
    }

    private Vector3 GetPositionForTerrainIndex(int index)
    {
        Vector3 result = new Vector3(TerrainPoints[index - 1].x - OffsetX, TerrainPoints[index - 1].y - OffsetY, CachedTransform.position.z);
        return result;
    }

    private IEnumerator CreateWeaponCoroutine()
    {
        for (int i = 0; i < fallItemCount; i++)
        {
            // Random offset of up to spawnPointcountForRandom route indices either side of the
            // strike point.
            int currentIndex = StartRoutIndex + Level.Random.Next(-spawnPointcountForRandom, spawnPointcountForRandom);
            // Indices out of range are skipped, not clamped, so fewer than fallItemCount strikes
            // can appear. A lower bound of 2 keeps the index - 1 read at 1 or more.
            if (currentIndex >= 2 && currentIndex <= TerrainPoints.Length / 2 - 1)
            {
                WeaponGeneral weapon = Instantiate(fallWeaponPrefab, transform.parent);
                weapon.transform.position = GetPositionForTerrainIndex(currentIndex) + Vector3.up * spawnOffsetY;
                weapon.ChangeMoveParametrs(velocityAngleForEmitedObject, 0, velocityRatioForEmitedObject);
                weapon.TankOwner = TankOwner;
                weapon.WeaponType = WeaponType;
                // DivideNumber is 1-based here.
                weapon.DivideNumber = i + 1;
                weapon.CreateWeaponId(WeaponId);
                SingletonMonoBehaviour<LevelManager>.Instance.Level.WeaponsAddQueue.Add(weapon);
            }

            // The wait happens even after a skipped index. Example: 0.8 * 0.4 = 0.32 s per
            // attempt.
            yield return new WaitForSeconds(delayBetweenDivide * 0.4f);
        }

        // The mark is removed half of markDestroyDelay after the last attempt.
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            IsNeedDestroy = true;
        }, markDestroyDelay / 2);
    }
}
