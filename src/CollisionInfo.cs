using UnityEngine;

public class CollisionInfo
{
	public CollideObjectType Type { get; set; }

	public Tank Tank { get; set; }

	public Vector3 IntersectionPoint { get; set; }

	public CollisionInfo()
	{
	}

	public CollisionInfo(CollideObjectType type, Vector3 intersectionPoint, Tank tank = null)
	{
		Type = type;
		IntersectionPoint = intersectionPoint;
		Tank = tank;
	}
}
