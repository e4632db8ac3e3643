using System.Collections.Generic;
using UnityEngine;

public class GUILayouter : MonoBehaviour, ILayoutCellHandler
{
	[SerializeField]
	private GUILayouterType type = GUILayouterType.Horizontal;

	[SerializeField]
	private bool isRoot;

	private List<GUILayoutCell> cells;
	private Rect layoutRect;
	private bool hasRect;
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

	public bool IsRoot
	{
		get { return isRoot; }
		set { isRoot = value; }
	}

	public GUILayouterType Type
	{
		get { return type; }
		set { type = value; }
	}

	private void Start()
	{
		Initialize();
		if (isRoot)
		{
			UpdateLayout();
		}
	}

	private void OnEnable()
	{
		GUIOrientationManager.OnDeviceOrientationChanged += GUIOrientationManager_OnDeviceOrientationChanged;
	}

	private void OnDisable()
	{
		GUIOrientationManager.OnDeviceOrientationChanged -= GUIOrientationManager_OnDeviceOrientationChanged;
	}

	public void Initialize()
	{
		if (cells == null)
		{
			cells = new List<GUILayoutCell>();
			foreach (Transform child in CachedTransform)
			{
				GUILayoutCell cell = child.GetComponent<GUILayoutCell>();
				if (cell != null && child.gameObject.activeSelf)
				{
					cells.Add(cell);
				}
			}
		}
	}

	public void ResetLayouter()
	{
		cells = null;
	}

	public void UpdateLayout()
	{
		if (isRoot)
		{
			Vector3 center = CachedTransform.position;
			float offset = GUIManager.Offset.x;
			float width = ScreenDimensions.Width - 2f * offset;
			layoutRect = new Rect(center.x - width / 2f, center.y - ScreenDimensions.Height / 2f, width, ScreenDimensions.Height);
			hasRect = true;
		}
		if (hasRect)
		{
			Layout(layoutRect);
		}
	}

	public void RepositionForCell(LayoutCellInfo info)
	{
		layoutRect = info.rect;
		hasRect = true;
		Layout(layoutRect);
	}

	private void Layout(Rect rect)
	{
		Initialize();
		cells.RemoveAll(item => item == null);
		bool horizontal = type == GUILayouterType.Horizontal;
		float total = horizontal ? rect.width : rect.height;
		float fixedLength = 0f;
		float weights = 0f;
		foreach (GUILayoutCell cell in cells)
		{
			fixedLength += cell.GetLength(total);
			weights += cell.Type == GUILayoutCellType.Flexible ? Mathf.Max(0f, cell.SizeValue) : 0f;
		}
		float free = Mathf.Max(0f, total - fixedLength);
		float position = weights > 0f ? 0f : free / 2f;
		foreach (GUILayoutCell cell in cells)
		{
			float length = cell.Type == GUILayoutCellType.Flexible
				? (weights > 0f ? free * Mathf.Max(0f, cell.SizeValue) / weights : 0f)
				: cell.GetLength(total);
			Rect cellRect = horizontal
				? new Rect(rect.xMin + position, rect.yMin, length, rect.height)
				: new Rect(rect.xMin, rect.yMax - position - length, rect.width, length);
			position += length;
			cell.ApplyRect(cellRect, type);
		}
	}

	private void GUIOrientationManager_OnDeviceOrientationChanged(GUILayouterRotationType rotationType)
	{
		if (isRoot)
		{
			UpdateLayout();
		}
	}
}
