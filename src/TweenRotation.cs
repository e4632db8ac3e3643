using UnityEngine;

public class TweenRotation : TweenBase
{
	[SerializeField]
	private Vector3 beginRotation;

	[SerializeField]
	private Vector3 endRotation;

	public Vector3 BeginRotation
	{
		get { return beginRotation; }
		set { beginRotation = value; }
	}

	public Vector3 EndRotation
	{
		get { return endRotation; }
		set { endRotation = value; }
	}

	protected override void OnUpdate(float value)
	{
		transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(beginRotation, endRotation, value));
	}

	public static TweenRotation SetRatation(GameObject go, Vector3 eulerAngles, float duration)
	{
		TweenRotation tween = Begin<TweenRotation>(go, duration);
		Vector3 begin = go.transform.localEulerAngles;
		tween.beginRotation = new Vector3(eulerAngles.x - Mathf.DeltaAngle(begin.x, eulerAngles.x), eulerAngles.y - Mathf.DeltaAngle(begin.y, eulerAngles.y), eulerAngles.z - Mathf.DeltaAngle(begin.z, eulerAngles.z));
		tween.endRotation = eulerAngles;
		tween.Restart();
		return tween;
	}
}
