// Stands in for the studio's tk2dSlicedSprite: a nine-sliced sprite stretched to its dimensions (in pixels), and to its layout cell.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite, ILayoutCellHandler
{
	[SerializeField] private Vector2 _dimensions = new Vector2(50f, 50f);
	[SerializeField] private Anchor _anchor = Anchor.LowerLeft;
	[SerializeField] private float pixelsPerMeter = 100f;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}

	public Anchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	public void RepositionForCell(LayoutCellInfo info)
	{
		Vector3 lossyScale = CachedTransform.lossyScale;
		if (lossyScale.x == 0f || lossyScale.y == 0f || scale.x == 0f || scale.y == 0f)
		{
			return;
		}
		dimensions = new Vector2(info.rect.width * pixelsPerMeter / Mathf.Abs(lossyScale.x * scale.x), info.rect.height * pixelsPerMeter / Mathf.Abs(lossyScale.y * scale.y));
		Vector3 offset = Vector3.Scale(GetBounds().center, lossyScale);
		CachedTransform.position = new Vector3(info.rect.center.x - offset.x, info.rect.center.y - offset.y, CachedTransform.position.z);
	}

	protected override Bounds ScaleBounds(Bounds bounds)
	{
		Vector3 size = new Vector3(_dimensions.x * scale.x / pixelsPerMeter, _dimensions.y * scale.y / pixelsPerMeter, 0f);
		int column = (int)_anchor % 3;
		int row = (int)_anchor / 3;
		Vector3 center = new Vector3((0.5f - column * 0.5f) * size.x, (0.5f - row * 0.5f) * size.y, 0f);
		return new Bounds(center, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f));
	}
}
