using System;
using UnityEngine;

public sealed class LLInternetReachabilityManager
{
	private static event Action<NetworkReachability> onInternetReachabilityChanged;

	private static ReachabilityWatcher watcher;

	public static event Action<NetworkReachability> OnInternetReachabilityChanged
	{
		add
		{
			onInternetReachabilityChanged += value;

			if (watcher == null)
			{
				GameObject watcherObject = new GameObject("LLInternetReachabilityWatcher");
				UnityEngine.Object.DontDestroyOnLoad(watcherObject);
				watcher = watcherObject.AddComponent<ReachabilityWatcher>();
			}
		}
		remove
		{
			onInternetReachabilityChanged -= value;
		}
	}

	private class ReachabilityWatcher : MonoBehaviour
	{
		private NetworkReachability lastReachability;

		private void Awake()
		{
			lastReachability = Application.internetReachability;
		}

		private void Update()
		{
			NetworkReachability reachability = Application.internetReachability;

			if (reachability != lastReachability)
			{
				lastReachability = reachability;

				if (onInternetReachabilityChanged != null)
				{
					onInternetReachabilityChanged(reachability);
				}
			}
		}
	}
}
