using UnityEngine;

public class TweenTransform : TweenBase
{
	public Transform beginTransform;
	public Transform endTransform;

	private Vector3 startPosition;
	private Quaternion startRotation;
	private Vector3 startScale;

	protected override void OnStart()
	{
		if (factor <= 0f)
		{
			CacheBegin();
		}
		base.OnStart();
	}

	private void CacheBegin()
	{
		if (beginTransform != null)
		{
			startPosition = beginTransform.position;
			startRotation = beginTransform.rotation;
			startScale = beginTransform.localScale;
		}
	}

	protected override void OnUpdate(float value)
	{
		if (endTransform == null)
		{
			return;
		}
		if (beginTransform == null)
		{
			return;
		}
		if (beginTransform != transform || factor <= 0f)
		{
			CacheBegin();
		}
		transform.position = Vector3.LerpUnclamped(startPosition, endTransform.position, value);
		transform.rotation = Quaternion.Slerp(startRotation, endTransform.rotation, Mathf.Clamp01(value));
		transform.localScale = Vector3.LerpUnclamped(startScale, endTransform.localScale, value);
	}
}
