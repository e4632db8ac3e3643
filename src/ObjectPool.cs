using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
	public bool autoExtend = true;

	private readonly GameObject prefab;
	private readonly Transform container;
	private readonly Stack<GameObject> freeObjects = new Stack<GameObject>();
	private readonly HashSet<GameObject> usedObjects = new HashSet<GameObject>();

	public ObjectPool(GameObject prefab, Transform container, int initialSize = 0)
	{
		this.prefab = prefab;
		this.container = container;
		for (int i = 0; i < initialSize; i++)
		{
			freeObjects.Push(CreateObject());
		}
	}

	public GameObject Prefab
	{
		get
		{
			return prefab;
		}
	}

	public GameObject Pop(Transform parent = null)
	{
		GameObject result = null;
		while (result == null && freeObjects.Count > 0)
		{
			result = freeObjects.Pop();
		}
		if (result == null)
		{
			if (!autoExtend && usedObjects.Count > 0)
			{
				return null;
			}
			result = CreateObject();
		}
		usedObjects.Add(result);
		result.transform.SetParent(parent, false);
		result.SetActive(true);
		Notify(result, callback => callback.OnPop());
		return result;
	}

	public bool Contains(GameObject gameObject)
	{
		return usedObjects.Contains(gameObject);
	}

	public void Push(GameObject gameObject)
	{
		if (gameObject == null || !usedObjects.Remove(gameObject))
		{
			return;
		}
		Notify(gameObject, callback => callback.OnPush());
		gameObject.SetActive(false);
		gameObject.transform.SetParent(container, false);
		gameObject.transform.localPosition = prefab.transform.localPosition;
		gameObject.transform.localRotation = prefab.transform.localRotation;
		gameObject.transform.localScale = prefab.transform.localScale;
		freeObjects.Push(gameObject);
	}

	private GameObject CreateObject()
	{
		GameObject created = UnityEngine.Object.Instantiate(prefab, container);
		created.name = prefab.name;
		created.SetActive(false);
		Notify(created, callback => callback.OnCreateFromPool());
		return created;
	}

	public static void Notify(GameObject gameObject, Action<IPoolCallback> action)
	{
		foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
		{
			IPoolCallback callback = behaviour as IPoolCallback;
			if (callback != null)
			{
				action(callback);
			}
		}
	}
}
