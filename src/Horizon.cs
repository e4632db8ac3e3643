/*
 * Makes a weapon that measures the terrain straight below its launch point and, while flying,
 * keeps casting downward. Once the terrain under it lies more than 20 units lower than at the
 * start, it switches to a physical arc flight. GetCollidePosition is the shared ray cast that
 * collects hit points on objects of a given collide type.
 */
using System.Collections.Generic;
using UnityEngine;



public class Horizon : WeaponGeneralCollision
{
    /// <summary>
    /// Terrain point found below the weapon at launch; it keeps its default of zero if nothing was
    /// found.
    /// </summary>
    private Vector3 startTerrainPosition;

    public override void UpdateWeapon(float deltaTime)
    {
        base.UpdateWeapon(deltaTime);

        List<Vector3> predictCollidePosition = new List<Vector3>();

        GetCollidePosition(CollideObjectType.Terrain, ref predictCollidePosition, true, -90, 20000);

        if (predictCollidePosition.Count > 0)
        {
            Vector3 p = predictCollidePosition[0];
            // Switches when the first collected hit is over 20 units below the launch terrain, for
            // example launch at y = 100 and ground now at y = 70.
            if (startTerrainPosition.y - p.y > 20)
            {
                WeaponFlyType = WeaponFlyType.PhysicalArc;

            }
        }
    }

    protected override void StartMovingAction()
    {

        List<Vector3> predictCollidePosition = new List<Vector3>();

        // Recorded before the base start, so it measures from where the weapon stands before any
        // movement.
        if (GetCollidePosition(CollideObjectType.Terrain, ref predictCollidePosition, true, -90, 20000))
        {
            startTerrainPosition = predictCollidePosition[0];
        }

        base.StartMovingAction();
    }

    protected bool GetCollidePosition(CollideObjectType collideObjectType, ref List<Vector3> predictCollidePosition, bool customAngle = false, float angle = 0f, float rayLength = 20000)
    {
        // Without a custom angle, the ray follows the weapon's current z rotation.
        if (!customAngle)
        {
            angle = CachedTransform.eulerAngles.z;
        }

        Vector3 direction = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);

        Ray ray = new Ray(CachedTransform.position, direction);
        var hits = Physics2D.RaycastAll(ray.origin, ray.direction, rayLength);

        foreach (var h in hits)
        {
            if (h.collider != null)
            {
                LevelObject lObj = h.collider.GetComponent<LevelObject>();

                if (lObj != null)
                {
                    // Only colliders with a LevelObject whose type matches count; passing All
                    // accepts every LevelObject.
                    if (lObj.CollideObjectType == collideObjectType || collideObjectType == CollideObjectType.All)
                    {
                        // Each hit point keeps the weapon's own z so later comparisons stay on the
                        // same plane.
                        predictCollidePosition.Add(Vector3.right * h.point.x + Vector3.up * h.point.y + Vector3.forward * CachedTransform.position.z);
                    }

                }
            }
        }

        // The count includes any entries the caller's list already held.
        return predictCollidePosition.Count > 0 ? true : false;
    }
}
