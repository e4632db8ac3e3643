using UnityEngine;

public static class GameObjectExtension
{
	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		if (gameObject == null)
		{
			return;
		}
		gameObject.layer = layer;
		Transform transform = gameObject.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetLayerRecursively(layer);
		}
	}
}
