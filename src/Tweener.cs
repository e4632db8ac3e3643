using System;
using UnityEngine;

public abstract class Tweener : MonoBehaviour, ITweener
{
	public float duration = 1f;
	public float scaleDuration = 1f;
	public Style style = Style.Once;
	public Method method = Method.Linear;
	public bool useCurve;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale;

	[SerializeField]
	private float delay;

	[SerializeField]
	private bool isReversed;

	protected float factor;
	private float delayLeft;
	private float playDelay = -1f;
	private bool isStarted;
	private Action<ITweener> onFinished;

	public float Delay
	{
		get { return delay; }
		set { delay = value; }
	}

	public bool IsReversed
	{
		get { return isReversed; }
		set { isReversed = value; }
	}

	public float Factor
	{
		get { return factor; }
	}

	public void SetOnFinishedDelegate(Action<ITweener> onFinished)
	{
		this.onFinished = onFinished;
	}

	public void Play()
	{
		Play(true);
	}

	public void Play(bool forward)
	{
		isReversed = !forward;
		if (forward ? factor >= 1f : factor <= 0f)
		{
			factor = forward ? 0f : 1f;
		}
		Restart();
	}

	public virtual void ResetTween()
	{
		isStarted = false;
		factor = isReversed ? 1f : 0f;
		Sample(factor);
	}

	public void Sample(float value)
	{
		float eased = Ease(method, Mathf.Clamp01(value));
		if (useCurve && animationCurve != null)
		{
			eased = animationCurve.Evaluate(eased);
		}
		OnUpdate(eased);
	}

	public static float Ease(Method method, float value)
	{
		switch (method)
		{
			case Method.EaseIn:
				return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - value));
			case Method.EaseOut:
				return Mathf.Sin(0.5f * Mathf.PI * value);
			case Method.EaseInOut:
				return value - Mathf.Sin(value * 2f * Mathf.PI) / (2f * Mathf.PI);
			default:
				return value;
		}
	}

	protected static T Begin<T>(GameObject go, float duration) where T : Tweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
		{
			tween = go.AddComponent<T>();
		}
		tween.duration = duration;
		tween.scaleDuration = 1f;
		tween.delay = 0f;
		tween.style = Style.Once;
		tween.isReversed = false;
		tween.factor = 0f;
		tween.onFinished = null;
		return tween;
	}

	protected void Restart(float delay = -1f)
	{
		playDelay = delay;
		isStarted = false;
		if (enabled)
		{
			OnStart();
		}
		enabled = true;
	}

	protected virtual void OnEnable()
	{
		isStarted = false;
	}

	protected virtual void OnStart()
	{
		isStarted = true;
		delayLeft = playDelay >= 0f ? playDelay : delay;
		playDelay = -1f;
	}

	protected virtual void Update()
	{
		float deltaTime = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!isStarted)
		{
			OnStart();
		}
		if (delayLeft > 0f)
		{
			delayLeft -= deltaTime;
			if (delayLeft > 0f)
			{
				return;
			}
			deltaTime = -delayLeft;
		}
		float fullDuration = duration * scaleDuration;
		float step = fullDuration > 0f ? deltaTime / fullDuration : 1f;
		factor += isReversed ? -step : step;
		if (style == Style.Once)
		{
			if (isReversed ? factor <= 0f : factor >= 1f)
			{
				factor = Mathf.Clamp01(factor);
				Sample(factor);
				Finish();
				return;
			}
		}
		else if (style == Style.Loop)
		{
			factor = Mathf.Repeat(factor, 1f);
		}
		else if (factor > 1f || factor < 0f)
		{
			factor = factor > 1f ? 2f - factor : -factor;
			isReversed = !isReversed;
		}
		Sample(factor);
	}

	protected virtual void Finish()
	{
		isStarted = false;
		enabled = false;
		if (onFinished != null)
		{
			onFinished(this);
		}
	}

	protected abstract void OnUpdate(float value);
}
