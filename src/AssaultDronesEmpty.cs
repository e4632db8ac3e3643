/*
 * A fragment that leaves a terrain decal at the intersection point after the base collision
 * handling, if the terrain manager allows one there. On launch it takes its parent weapon's z
 * rotation as its move angle.
 */
using UnityEngine;

public class AssaultDronesEmpty : WeaponGeneralCollision
{
	protected override void CollisionActivity(CollisionInfo collisionInfo)
	{
		base.CollisionActivity(collisionInfo);
		if (SingletonMonoBehaviour<TerrainManager>.Instance.IsMustCreateDecal(decalType, collisionInfo.IntersectionPoint))
		{
			SingletonMonoBehaviour<TerrainManager>.Instance.AddDecalWithType(collisionInfo.IntersectionPoint, decalType, decalScale);
		}
	}

	protected override void StartMovingAction()
	{
		base.StartMovingAction();
		ChangeMoveParametrs(ParentWeapon.CachedTransform.eulerAngles.z);
	}
}
