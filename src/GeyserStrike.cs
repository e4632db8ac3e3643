using UnityEngine;

public class GeyserStrike : Mark
{
    [Header("Geyser")]
    [SerializeField]
    protected int indexMultiplier = 5;

    protected Vector2[] TerrainPoints
    {
        get { return SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints; }
    }

    protected Vector3 GetPositionForTerrainIndex(int index)
    {
        Vector3 position = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.TransformPoint(TerrainPoints[index - 1]);
        position.z = CachedTransform.position.z;
        return position;
    }

    protected override void AirStrikeActivity()
    {
        PlayMarkWeaponSound();
        IsDisablePhysic = true;

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            int startRoutIndex = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.GetRoutIndex(CachedTransform.position);
            for (int i = 0; i < fallItemCount; i++)
            {
                int index = startRoutIndex + (i - fallItemCount / 2) * indexMultiplier;
                if (index >= 2 && index <= TerrainPoints.Length / 2 - 1)
                {
                    WeaponGeneral weapon = SpawnFallWeapon(GetPositionForTerrainIndex(index), i);
                    if (weapon != null)
                    {
                        weapon.WeaponFlyType = WeaponFlyType.Direct;
                    }
                }
            }
        }, markActionDelay);

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            IsNeedDestroy = true;
        }, markDestroyDelay);
    }
}
