using UnityEngine;

public class TweenScale : TweenBase
{
	[SerializeField]
	private Vector3 beginScale = Vector3.one;

	[SerializeField]
	private Vector3 endScale = Vector3.one;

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

	public Vector3 BeginScale
	{
		get { return beginScale; }
		set { beginScale = value; }
	}

	public Vector3 EndScale
	{
		get { return endScale; }
		set { endScale = value; }
	}

	public Vector3 CurrentScale
	{
		get { return CachedTransform.localScale; }
	}

	protected override void OnUpdate(float value)
	{
		CachedTransform.localScale = Vector3.LerpUnclamped(beginScale, endScale, value);
	}

	public static TweenScale SetScale(GameObject go, Vector3 scale, float duration)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.beginScale = tween.CurrentScale;
		tween.endScale = scale;
		tween.Restart();
		return tween;
	}
}
