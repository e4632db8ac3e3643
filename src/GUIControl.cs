using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIControl : MonoBehaviour
{
	[Serializable]
	public class ControlData
	{
		public GUIControl control;
		public float showDelay;
		public float hideDelay;
	}

	[Serializable]
	public class TweenData
	{
		public TweenBase tween;
		public float showDelay;
		public float hideDelay;
	}

	[SerializeField]
	private List<TweenData> tweensData = new List<TweenData>();

	[SerializeField]
	private List<ControlData> controlsData = new List<ControlData>();

	[SerializeField]
	private bool deactivateOnHide = true;

	private bool isShown = true;
	private bool isBusy;
	private Coroutine routine;
	private Transform cachedTransform;

	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}

	public List<TweenData> TweensData
	{
		get { return tweensData; }
	}

	public List<ControlData> ControlsData
	{
		get { return controlsData; }
	}

	public bool IsShown
	{
		get { return isShown && gameObject.activeSelf; }
	}

	public bool IsHidden
	{
		get { return !IsShown; }
	}

	public bool IsBusy
	{
		get { return isBusy; }
	}

	public float ShowDuration
	{
		get { return GetDuration(true); }
	}

	public float HideDuration
	{
		get { return GetDuration(false); }
	}

	private float GetDuration(bool show)
	{
		float result = 0f;
		foreach (TweenData data in tweensData)
		{
			if (data.tween != null)
			{
				result = Mathf.Max(result, (show ? data.showDelay : data.hideDelay) + data.tween.duration * data.tween.scaleDuration);
			}
		}
		foreach (ControlData data in controlsData)
		{
			if (data.control != null)
			{
				result = Mathf.Max(result, show ? data.showDelay + data.control.ShowDuration : data.hideDelay + data.control.HideDuration);
			}
		}
		return result;
	}

	public virtual void Show()
	{
		Show(null);
	}

	public virtual void Hide()
	{
		Hide(null);
	}

	public void Show(Action<GUIControl> onFinished)
	{
		Show(onFinished, false, 0f, true);
	}

	public void Hide(Action<GUIControl> onFinished)
	{
		Hide(onFinished, false, 0f, true);
	}

	public void ShowImmediately()
	{
		Show(null, true, 0f, true);
	}

	public void HideImmediately()
	{
		Hide(null, true, 0f, true);
	}

	public virtual void Show(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		SetState(true, onFinished, immediately, delay, callInvokes);
	}

	public virtual void Hide(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		SetState(false, onFinished, immediately, delay, callInvokes);
	}

	private void SetState(bool show, Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		if (routine != null)
		{
			StopCoroutine(routine);
			routine = null;
		}
		isShown = show;
		if (show)
		{
			gameObject.SetActive(true);
		}
		if (immediately || !gameObject.activeInHierarchy || delay <= 0f && tweensData.TrueForAll(d => d.tween == null) && controlsData.TrueForAll(d => d.control == null))
		{
			foreach (TweenData data in tweensData)
			{
				if (data.tween != null)
				{
					if (show)
					{
						data.tween.SetEndStateImmediately();
					}
					else
					{
						data.tween.SetBeginStateImmediately();
					}
				}
			}
			foreach (ControlData data in controlsData)
			{
				if (data.control != null)
				{
					data.control.SetState(show, null, true, 0f, callInvokes);
				}
			}
			Finish(show, onFinished);
		}
		else
		{
			isBusy = true;
			routine = StartCoroutine(PlayRoutine(show, onFinished, delay, callInvokes));
		}
	}

	private IEnumerator PlayRoutine(bool show, Action<GUIControl> onFinished, float delay, bool callInvokes)
	{
		if (delay > 0f)
		{
			yield return new WaitForSecondsRealtime(delay);
		}
		foreach (TweenData data in tweensData)
		{
			if (data.tween != null)
			{
				if (show)
				{
					data.tween.SetEndState(data.showDelay);
				}
				else
				{
					data.tween.SetBeginState(data.hideDelay);
				}
			}
		}
		foreach (ControlData data in controlsData)
		{
			if (data.control != null)
			{
				data.control.SetState(show, null, false, show ? data.showDelay : data.hideDelay, callInvokes);
			}
		}
		yield return null;
		while (IsPlaying())
		{
			yield return null;
		}
		routine = null;
		Finish(show, onFinished);
	}

	private bool IsPlaying()
	{
		foreach (TweenData data in tweensData)
		{
			if (data.tween != null && data.tween.style == Style.Once && data.tween.isActiveAndEnabled)
			{
				return true;
			}
		}
		foreach (ControlData data in controlsData)
		{
			if (data.control != null && data.control.isBusy && data.control.gameObject.activeInHierarchy)
			{
				return true;
			}
		}
		return false;
	}

	private void Finish(bool show, Action<GUIControl> onFinished)
	{
		isBusy = false;
		if (!show && deactivateOnHide)
		{
			gameObject.SetActive(false);
		}
		if (onFinished != null)
		{
			onFinished(this);
		}
	}
}
