using UnityEngine;

public static class ObjectPoolHelper
{
	public static void ReturnToPool(GameObject gameObject)
	{
		if (gameObject == null)
		{
			return;
		}
		ObjectPool pool = PoolManager.InstanceIfExist != null ? PoolManager.Instance.PoolContaining(gameObject) : null;
		if (pool == null)
		{
			Object.Destroy(gameObject);
			return;
		}
		ObjectPool.Notify(gameObject, callback => callback.OnReturnToPool());
		pool.Push(gameObject);
	}
}
