/*
 * Retargets a homing shot at a random living enemy tank whose horizontal distance from the shot's
 * start is within radius, switching it to direct flight toward that tank. With no such tank,
 * nothing is changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wildfire : Homing
{
    [Header("Wildfire")]
    [SerializeField] private float radius;

    protected override void PhysicActivity()
    {
        List<Tank> targets = new List<Tank>();
        foreach (Tank enemy in Level.EnemyTeam)
        {
            // Only the x distance counts, so a tank 3 units away in x but far above is still
            // inside a radius of 3.
            if ((Mathf.Abs(enemy.transform.position.x - startPosition.x) <= radius) && enemy.IsAlive)
            {
                targets.Add(enemy);
            }
        }

        if (targets.Count > 0)
        {
            int rand = Level.Random.Next(0, targets.Count - 1);
            Tank t = targets[rand];
            Vector3 aimPos = t.CachedTransform.position;

            WeaponFlyType = WeaponFlyType.Direct;
            float flyingAngle = Mathf.Atan((aimPos.y - CachedTransform.position.y) / (aimPos.x - CachedTransform.position.x)) * Mathf.Rad2Deg;
            // Atan of the slope only gives -90 to 90 degrees, so leftward aims are shifted by 180,
            // e.g. dx = -1, dy = 1 gives -45, then -225, which points up-left.
            flyingAngle = (aimPos - CachedTransform.position).normalized.x < 0 ? flyingAngle - 180 : flyingAngle;
            ChangeMoveParametrs(flyingAngle, Velocity, 0, 0);
            return;
        }
    }
}
