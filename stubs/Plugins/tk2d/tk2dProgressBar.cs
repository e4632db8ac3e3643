// Stands in for the studio's tk2dProgressBar: a sprite drawn filled up to fillAmount.
using UnityEngine;

public class tk2dProgressBar : tk2dSprite
{
	[SerializeField] private float _fillAmount = 1f;

	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = Mathf.Clamp01(value); }
	}

	protected override Bounds ScaleBounds(Bounds bounds)
	{
		Bounds full = base.ScaleBounds(bounds);
		Vector3 size = full.size;
		size.x *= _fillAmount;
		return new Bounds(new Vector3(full.min.x + size.x * 0.5f, full.center.y, full.center.z), size);
	}
}
