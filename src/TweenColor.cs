using Spine.Unity;
using UnityEngine;

public class TweenColor : TweenBase
{
	public Color beginColor = Color.white;
	public Color endColor = Color.white;

	[SerializeField]
	private GameObject target;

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

	public GameObject Target
	{
		get { return target != null ? target : gameObject; }
		set { target = value; }
	}

	public Color Value
	{
		get
		{
			foreach (MonoBehaviour behaviour in Target.GetComponents<MonoBehaviour>())
			{
				if (behaviour is ITweenColor)
				{
					return ((ITweenColor)behaviour).Color;
				}
				if (behaviour is tk2dBaseMesh)
				{
					return ((tk2dBaseMesh)behaviour).color;
				}
			}
			return endColor;
		}
		set
		{
			if (!ApplyColor(Target.GetComponents<MonoBehaviour>(), value))
			{
				ApplyColor(Target.GetComponentsInChildren<MonoBehaviour>(true), value);
			}
		}
	}

	private static bool ApplyColor(MonoBehaviour[] behaviours, Color value)
	{
		bool isApplied = false;
		foreach (MonoBehaviour behaviour in behaviours)
		{
			ITweenColor tweenColor = behaviour as ITweenColor;
			tk2dBaseMesh mesh = behaviour as tk2dBaseMesh;
			SkeletonAnimation skeleton = behaviour as SkeletonAnimation;
			if (tweenColor != null)
			{
				tweenColor.Color = value;
			}
			else if (mesh != null)
			{
				mesh.color = value;
			}
			else if (skeleton != null && skeleton.Skeleton != null)
			{
				skeleton.Skeleton.SetColor(value);
			}
			else
			{
				continue;
			}
			isApplied = true;
		}
		return isApplied;
	}

	protected override void OnUpdate(float value)
	{
		Value = Color.LerpUnclamped(beginColor, endColor, value);
	}

	public static TweenColor SetColor(GameObject go, Color color, float duration)
	{
		TweenColor tween = Begin<TweenColor>(go, duration);
		tween.beginColor = tween.Value;
		tween.endColor = color;
		tween.Restart();
		return tween;
	}
}
