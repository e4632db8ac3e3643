using UnityEngine;

public static class VectorExtension
{
	public static Vector2 ToVector2(this Vector3 vector)
	{
		return new Vector2(vector.x, vector.y);
	}

	public static Vector3 ToVector3(this Vector2 vector)
	{
		return new Vector3(vector.x, vector.y, 0f);
	}

	public static Vector3 Rotate(this Vector3 point, Vector3 offset, float angle)
	{
		return point + Quaternion.Euler(0f, 0f, angle) * offset;
	}
}
