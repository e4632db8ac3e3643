/*
 * Handles one kind of weapon projectile. It turns off its physics on any collision and, on
 * terrain, tilts itself to match the surface below it. When it explodes, it reshapes the terrain
 * and marks itself for destruction.
 */
using UnityEngine;

using System;

public class MineFieldEmpty : WeaponGeneral
{
	public override void StartCollision(CollisionInfo collisionInfo)
	{
		base.StartCollision (collisionInfo);
		IsDisablePhysic = true;

		if (collisionInfo.Type == CollideObjectType.Terrain)
		{
			CollideObjectType collideType = CollideObjectType.All;
			// The probe starts 700 units above the weapon and reaches up to 20000. The 90 degrees
			// are subtracted from the normal angle before it becomes the z rotation.
			Vector3 pointAbove = this.CachedTransform.position + Vector3.up * 700.0f;
			float angle = this.GetCollideNormalAngle(collideType, 20000.0f, pointAbove);

			this.CachedTransform.rotation = Quaternion.Euler(Vector3.forward * (angle - 90.0f));
		}
	}

	protected override void ExplosionActions ()
	{
		base.ExplosionActions ();
		IncreaseDecreaseTerrain();
		IsNeedDestroy = true;
	}
}
