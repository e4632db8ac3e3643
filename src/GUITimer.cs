using System;
using UnityEngine;

public class GUITimer
{
	private float timerInSeconds;
	private bool isTimerActive;
	private int lastSeconds = -1;

	public event Action<int> OnTimerChanged;

	public float TimerInSeconds
	{
		get { return timerInSeconds; }
		set
		{
			timerInSeconds = Mathf.Max(0f, value);
			RaiseIfChanged();
		}
	}

	public bool IsTimerActive
	{
		get { return isTimerActive; }
		set { isTimerActive = value; }
	}

	public void InitializeTimer(float seconds, bool isActive = true)
	{
		isTimerActive = isActive;
		TimerInSeconds = seconds;
	}

	public void UpdateTimer(float deltaTime)
	{
		if (isTimerActive && timerInSeconds > 0f)
		{
			TimerInSeconds = timerInSeconds - deltaTime;
		}
	}

	private void RaiseIfChanged()
	{
		int seconds = Mathf.CeilToInt(timerInSeconds);
		if (seconds != lastSeconds)
		{
			lastSeconds = seconds;
			if (OnTimerChanged != null)
			{
				OnTimerChanged(seconds);
			}
		}
	}
}
