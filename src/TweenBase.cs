using System;
using UnityEngine;

public abstract class TweenBase : Tweener
{
	public bool shouldSetBeginStateAtStart;

	private Action<TweenBase> onStateReached;

	public bool IsBeginStateSet
	{
		get { return enabled ? IsReversed : factor <= 0f; }
	}

	public void SetBeginState()
	{
		SetBeginState(0f, null);
	}

	public void SetBeginState(float delay, Action<TweenBase> onFinished = null)
	{
		MoveToState(true, delay, onFinished);
	}

	public void SetEndState()
	{
		SetEndState(0f, null);
	}

	public void SetEndState(float delay, Action<TweenBase> onFinished = null)
	{
		MoveToState(false, delay, onFinished);
	}

	public void SetBeginStateDefault()
	{
		SetBeginState(0f, null);
	}

	public void SetEndStateDefault()
	{
		SetEndState(0f, null);
	}

	public void SetBeginStateImmediately()
	{
		SetStateImmediately(0f);
	}

	public void SetEndStateImmediately()
	{
		SetStateImmediately(1f);
	}

	private void SetStateImmediately(float state)
	{
		onStateReached = null;
		IsReversed = false;
		factor = state;
		Sample(factor);
		enabled = false;
	}

	private void MoveToState(bool toBegin, float delay, Action<TweenBase> onFinished)
	{
		IsReversed = toBegin;
		onStateReached = onFinished;
		Restart(delay);
	}

	protected override void OnStart()
	{
		base.OnStart();
		if (shouldSetBeginStateAtStart)
		{
			factor = IsReversed ? 1f : 0f;
			Sample(factor);
		}
	}

	protected override void Finish()
	{
		Action<TweenBase> callback = onStateReached;
		onStateReached = null;
		base.Finish();
		if (callback != null)
		{
			callback(this);
		}
	}
}
