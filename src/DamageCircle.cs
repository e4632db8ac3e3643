using UnityEngine;

public class DamageCircle : MonoBehaviour
{
	[SerializeField] private float spriteRadius = 1f;

	private float radius;

	public float Radius
	{
		get
		{
			return radius;
		}
		set
		{
			radius = value;
			float scale = spriteRadius > 0f ? radius / spriteRadius : radius;
			transform.localScale = new Vector3(scale, scale, 1f);
		}
	}
}
