using System.Collections.Generic;
using UnityEngine;

public class GUILayoutCell : MonoBehaviour
{
	[SerializeField]
	private GUILayoutCellType cellType = GUILayoutCellType.Flexible;

	[SerializeField]
	private AnchorType anchorType = AnchorType.Center;

	[SerializeField]
	private float sizeValue = 1f;

	[SerializeField]
	private List<GameObject> layoutHandlerObjects = new List<GameObject>();

	private float fixedSizeValue = -1f;
	private Rect receivedRect;
	private GUILayouterType receivedLayouterType;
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

	public GUILayoutCellType Type
	{
		get { return cellType; }
		set { cellType = value; }
	}

	public float SizeValue
	{
		get { return sizeValue; }
		set { sizeValue = value; }
	}

	public float FixedSizeValue
	{
		get { return fixedSizeValue >= 0f ? fixedSizeValue : sizeValue; }
		set { fixedSizeValue = value; }
	}

	public Rect ReceivedRect
	{
		get { return receivedRect; }
	}

	public List<GameObject> LayoutHandlerObjects
	{
		get { return layoutHandlerObjects; }
	}

	public float GetLength(float totalLength)
	{
		switch (cellType)
		{
			case GUILayoutCellType.FixedSize:
				return FixedSizeValue * GameManager.RetinaMultiplier;
			case GUILayoutCellType.RelativeFixedSize:
				return sizeValue * totalLength;
			default:
				return 0f;
		}
	}

	public void ApplyRect(Rect rect, GUILayouterType layouterType)
	{
		receivedRect = rect;
		receivedLayouterType = layouterType;
		Vector3 position = CachedTransform.position;
		CachedTransform.position = new Vector3(rect.center.x, rect.center.y, position.z);
		RepositionHandlers();
	}

	public void ResetLayoutHandlers()
	{
		layoutHandlerObjects.RemoveAll(item => item == null);
		RepositionHandlers();
	}

	private void RepositionHandlers()
	{
		LayoutCellInfo info = new LayoutCellInfo(receivedLayouterType, anchorType, receivedRect);
		for (int i = 0; i < layoutHandlerObjects.Count; i++)
		{
			if (layoutHandlerObjects[i] == null || !layoutHandlerObjects[i].activeSelf)
			{
				continue;
			}
			foreach (MonoBehaviour behaviour in layoutHandlerObjects[i].GetComponents<MonoBehaviour>())
			{
				ILayoutCellHandler handler = behaviour as ILayoutCellHandler;
				if (handler != null && behaviour != this)
				{
					handler.RepositionForCell(info);
				}
			}
		}
	}
}
