using System.Collections.Generic;
using UnityEngine;

public class GUIPopupManager : SingletonMonoBehaviour<GUIPopupManager>
{
	private const float POPUP_Z_STEP = -50f;

	[SerializeField]
	private List<GUIPopup> popups = new List<GUIPopup>();

	private readonly Dictionary<PopupType, GUIPopup> popupByType = new Dictionary<PopupType, GUIPopup>();
	private readonly List<GUIPopup> popupStack = new List<GUIPopup>();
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

	public GUIPopup ActivePopup
	{
		get
		{
			popupStack.RemoveAll(item => item == null);
			return popupStack.Count > 0 ? popupStack[popupStack.Count - 1] : null;
		}
	}

	public GUIPopup ReturnPopupWithId(PopupType type)
	{
		GUIPopup popup;
		if (popupByType.TryGetValue(type, out popup) && popup != null)
		{
			return popup;
		}
		GUIPopup source = popups.Find(item => item != null && item.TypePopup == type);
		if (source == null)
		{
			CustomDebug.LogError("GUIPopupManager: no popup " + type);
			return null;
		}
		if (IsChild(source.transform))
		{
			popup = source;
		}
		else
		{
			popup = Instantiate(source, CachedTransform);
			popup.name = source.name;
		}
		popup.gameObject.SetActive(false);
		popupByType[type] = popup;
		return popup;
	}

	private bool IsChild(Transform child)
	{
		for (Transform parent = child.parent; parent != null; parent = parent.parent)
		{
			if (parent == CachedTransform)
			{
				return true;
			}
		}
		return false;
	}

	public GUIPopup ShowPopup(PopupType type)
	{
		GUIPopup popup = ReturnPopupWithId(type);
		if (popup == null)
		{
			return null;
		}
		for (int i = popupStack.Count - 1; i >= 0; i--)
		{
			if (popupStack[i] != null && popupStack[i] != popup)
			{
				popupStack[i].Hide();
			}
		}
		popup.Show();
		return popup;
	}

	public GUIPopup ShowAdditionalPopup(PopupType type)
	{
		GUIPopup popup = ReturnPopupWithId(type);
		if (popup != null)
		{
			popup.Show();
		}
		return popup;
	}

	public void ClearPopups()
	{
		for (int i = popupStack.Count - 1; i >= 0; i--)
		{
			if (i < popupStack.Count && popupStack[i] != null)
			{
				popupStack[i].Hide();
			}
		}
		popupStack.Clear();
	}

	public void AddToStack(GUIPopup popup)
	{
		popupStack.Remove(popup);
		popupStack.Add(popup);
		if (popup.transform.parent == CachedTransform)
		{
			Vector3 position = popup.transform.localPosition;
			popup.transform.localPosition = new Vector3(position.x, position.y, POPUP_Z_STEP * popupStack.Count);
		}
	}

	public void RemoveFromStack(GUIPopup popup)
	{
		popupStack.Remove(popup);
	}
}
