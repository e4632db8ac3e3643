// Stands in for the studio's tk2dUIItem: a pressable UI button raising Down/Up/Click/Release and a static click sound event.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public UISoundType soundType = UISoundType.Button;

	private bool isPressed;

	public static event Action<UISoundType> OnStaticClick;

	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnUpUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;
	public event Action<tk2dUIItem> OnReleaseUIItem;

	public bool IsPressed
	{
		get { return isPressed; }
	}

	public bool CanBePressed
	{
		get { return enabled && gameObject.activeInHierarchy && tk2dUIManager.Instance.InputEnabled; }
	}

	public bool SimulateDown()
	{
		if (isPressed || !CanBePressed)
		{
			return false;
		}
		isPressed = true;
		OnDown?.Invoke();
		OnDownUIItem?.Invoke(this);
		return true;
	}

	public void SimulateUpClick()
	{
		SimulateRelease(true);
	}

	public void SimulateRelease(bool isClick)
	{
		if (!isPressed)
		{
			return;
		}
		isPressed = false;
		OnUp?.Invoke();
		OnUpUIItem?.Invoke(this);
		if (isClick && CanBePressed)
		{
			OnClick?.Invoke();
			OnClickUIItem?.Invoke(this);
			OnStaticClick?.Invoke(soundType);
		}
		OnRelease?.Invoke();
		OnReleaseUIItem?.Invoke(this);
	}

	public bool SimulateClick()
	{
		if (!SimulateDown())
		{
			return false;
		}
		SimulateUpClick();
		return true;
	}

	private void OnDisable()
	{
		SimulateRelease(false);
	}
}
