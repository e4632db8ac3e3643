using System.Collections.Generic;
using UnityEngine;

public static class StuffUtility
{
	public static void DestroyAllChildren(Transform parent)
	{
		if (parent == null)
		{
			return;
		}
		List<GameObject> children = new List<GameObject>();
		for (int i = 0; i < parent.childCount; i++)
		{
			children.Add(parent.GetChild(i).gameObject);
		}
		DestroyObjects(children);
	}

	public static void DestroyAllChildren<T>(Transform parent) where T : Component
	{
		if (parent == null)
		{
			return;
		}
		List<GameObject> children = new List<GameObject>();
		foreach (T component in parent.GetComponentsInChildren<T>(true))
		{
			if (component.transform != parent)
			{
				children.Add(component.gameObject);
			}
		}
		DestroyObjects(children);
	}

	private static void DestroyObjects(List<GameObject> objects)
	{
		for (int i = 0; i < objects.Count; i++)
		{
			objects[i].transform.SetParent(null, false);
			Object.Destroy(objects[i]);
		}
	}
}
