using UnityEngine;

// The half of the partial class Grave that places the grave on what lies under it.
public partial class Grave
{
	private bool GetCollidePosition(CollideObjectType collideObjectType, ref Vector3 collidePosition, float rayLength)
	{
		Vector3 point;
		Tank tank;
		Vector3 origin = transform.position + Vector3.up * rayLength * 0.5f;
		bool isCollide = MovementsPhysics.Raycast(collideObjectType, origin, Vector2.down, rayLength, out point, out tank);
		if (isCollide)
		{
			collidePosition = new Vector3(point.x, point.y, collidePosition.z);
		}
		return isCollide;
	}
}
