using UnityEngine;

public struct LayoutCellInfo
{
	public GUILayouterType layouterType;
	public AnchorType anchorType;
	public Rect rect;

	public LayoutCellInfo(GUILayouterType layouterType, AnchorType anchorType, Rect rect)
	{
		this.layouterType = layouterType;
		this.anchorType = anchorType;
		this.rect = rect;
	}
}
