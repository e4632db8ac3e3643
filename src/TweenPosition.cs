using UnityEngine;

public class TweenPosition : TweenBase
{
	public Vector3 beginPosition;
	public Vector3 endPosition;
	public bool worldSpace;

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

	public Vector3 Value
	{
		get { return worldSpace ? CachedTransform.position : CachedTransform.localPosition; }
		set
		{
			if (worldSpace)
			{
				CachedTransform.position = value;
			}
			else
			{
				CachedTransform.localPosition = value;
			}
		}
	}

	protected override void OnUpdate(float value)
	{
		Value = Vector3.LerpUnclamped(beginPosition, endPosition, value);
	}

	public static TweenPosition SetPosition(GameObject go, Vector3 position, float duration)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.beginPosition = tween.Value;
		tween.endPosition = position;
		tween.Restart();
		return tween;
	}
}
