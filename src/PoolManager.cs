using System.Collections.Generic;
using UnityEngine;

public class PoolManager : SingletonMonoBehaviour<PoolManager>
{
	private readonly Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();

	public ObjectPool PoolForObject(GameObject prefab)
	{
		ObjectPool pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new ObjectPool(prefab, transform);
			pools.Add(prefab, pool);
		}
		return pool;
	}

	public ObjectPool PoolContaining(GameObject gameObject)
	{
		foreach (ObjectPool pool in pools.Values)
		{
			if (pool.Contains(gameObject))
			{
				return pool;
			}
		}
		return null;
	}
}
