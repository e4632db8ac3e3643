using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	private static T instance;
	private static bool isInstanceCreatedOnDemand;

	public static T Instance
	{
		get
		{
			if (InstanceIfExist == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
				isInstanceCreatedOnDemand = true;
			}
			return instance;
		}
	}

	public static T InstanceIfExist
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				isInstanceCreatedOnDemand = false;
			}
			return instance;
		}
	}

	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = (T)this;
			isInstanceCreatedOnDemand = false;
		}
		else if (instance != this)
		{
			if (isInstanceCreatedOnDemand)
			{
				Destroy(instance.gameObject);
				instance = (T)this;
				isInstanceCreatedOnDemand = false;
			}
			else
			{
				Destroy(this);
			}
		}
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
