using UnityEngine;

[DisallowMultipleComponent]
public class EmissionTile : MonoBehaviour
{
    [SerializeField]
    private GameObject tilePrefab;

    [SerializeField]
    private float tileDistance = 100f;

    private Transform tilesParent;
    private Vector3 lastTilePosition;
    private float zOffset;
    private bool isEmitting;

    public GameObject Emit(Transform parent, Vector3 position, float zOffset, Vector3 eulerAngles)
    {
        tilesParent = parent;
        lastTilePosition = position;
        this.zOffset = zOffset;
        isEmitting = true;

        if (tilePrefab == null)
        {
            return null;
        }

        GameObject tile = SingletonMonoBehaviour<PoolManager>.Instance.PoolForObject(tilePrefab).Pop();
        tile.transform.parent = parent;
        tile.transform.position = position + Vector3.forward * zOffset;
        tile.transform.eulerAngles = eulerAngles;

        return tile;
    }

    public void CustomUpdate(WeaponGeneral weapon)
    {
        if (!isEmitting || tileDistance <= 0f)
        {
            return;
        }

        Vector3 position = weapon.CachedTransform.position;
        Vector3 delta = new Vector3(position.x - lastTilePosition.x, position.y - lastTilePosition.y, 0f);

        while (delta.magnitude >= tileDistance)
        {
            Vector3 tilePosition = lastTilePosition + delta.normalized * tileDistance;
            Emit(tilesParent, tilePosition, zOffset, Vector3.forward * (weapon.VelocityAngle - 180f));
            delta = new Vector3(position.x - lastTilePosition.x, position.y - lastTilePosition.y, 0f);
        }
    }
}
