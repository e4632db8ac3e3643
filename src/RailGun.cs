using System;
using System.Collections.Generic;
using UnityEngine;

public class RailGun : WeaponGeneral
{
    private List<Vector3> collisionPositions = new List<Vector3>();
    private List<Tank> hitTanks = new List<Tank>();

    public static event Action<List<Vector3>, List<Tank>> OnRailgunCollision;

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);

        if (collisionInfo.Type == CollideObjectType.Tank)
        {
            if (!hitTanks.Contains(collisionInfo.Tank))
            {
                if (WeaponDamage != null)
                {
                    WeaponDamage.Hit(Level, collisionInfo.Tank);
                }

                hitTanks.Add(collisionInfo.Tank);
                collisionPositions.Add(collisionInfo.IntersectionPoint);
            }

            return;
        }

        IncreaseDecreaseTerrain();
        ExplosionActions();
        IsNeedDestroy = true;
    }

    protected override void BeforeDestroyActions()
    {
        base.BeforeDestroyActions();

        if (hitTanks.Count > 0 && OnRailgunCollision != null)
        {
            OnRailgunCollision(collisionPositions, hitTanks);
        }
    }
}
