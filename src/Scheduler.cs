using System;
using System.Collections.Generic;
using UnityEngine;

public class Scheduler : SingletonMonoBehaviour<Scheduler>
{
	private readonly List<SchedulerTask> tasks = new List<SchedulerTask>();
	private readonly List<SchedulerTask> runningTasks = new List<SchedulerTask>();

	public SchedulerTask CallMethodWithDelay(object triggerOwner, Action action, float delay)
	{
		SchedulerTask task = new SchedulerTask(triggerOwner, action, delay);
		tasks.Add(task);
		return task;
	}

	public void UnscheduleTask(SchedulerTask task)
	{
		if (task != null)
		{
			task.Cancel();
			tasks.Remove(task);
		}
	}

	private void Update()
	{
		runningTasks.Clear();
		runningTasks.AddRange(tasks);
		float deltaTime = Time.deltaTime;
		for (int i = 0; i < runningTasks.Count; i++)
		{
			SchedulerTask task = runningTasks[i];
			if (task.IsCancelled)
			{
				continue;
			}
			if (task.IsOwnerDestroyed)
			{
				UnscheduleTask(task);
				continue;
			}
			task.ElapsedTime += deltaTime;
			if (task.ElapsedTime >= task.Delay)
			{
				UnscheduleTask(task);
				if (task.Action != null)
				{
					try
					{
						task.Action();
					}
					catch (Exception exception)
					{
						Debug.LogException(exception);
					}
				}
			}
		}
	}
}
