using System;

public class SchedulerTask
{
	public object Owner { get; private set; }
	public Action Action { get; private set; }
	public float Delay { get; private set; }
	public float ElapsedTime { get; set; }
	public bool IsCancelled { get; private set; }

	public SchedulerTask(object owner, Action action, float delay)
	{
		Owner = owner;
		Action = action;
		Delay = delay;
	}

	public bool IsOwnerDestroyed
	{
		get
		{
			UnityEngine.Object unityOwner = Owner as UnityEngine.Object;
			return !ReferenceEquals(unityOwner, null) && unityOwner == null;
		}
	}

	public void Cancel()
	{
		IsCancelled = true;
	}
}
