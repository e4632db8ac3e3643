using System;
using UnityEngine;

public class GUIPopup : GUIControl
{
	[SerializeField]
	private PopupType typePopup;

	[SerializeField]
	private tk2dUIItem closeButton;

	public static event Action<GUIPopup> OnShow;

	public static event Action<GUIPopup> OnHideActivePopup;

	public event Action<GUIPopup> OnHide;

	public PopupType TypePopup
	{
		get { return typePopup; }
		set { typePopup = value; }
	}

	protected virtual void OnEnable()
	{
		if (closeButton != null)
		{
			closeButton.OnClick += CloseButton_OnClick;
		}
	}

	protected virtual void OnDisable()
	{
		if (closeButton != null)
		{
			closeButton.OnClick -= CloseButton_OnClick;
		}
	}

	protected virtual void CloseButton_OnClick()
	{
		Hide();
	}

	public override void Show(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		SingletonMonoBehaviour<GUIPopupManager>.Instance.AddToStack(this);
		base.Show(onFinished, immediately, delay, callInvokes);
		if (callInvokes && OnShow != null)
		{
			OnShow(this);
		}
	}

	public override void Hide(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		GUIPopupManager manager = SingletonMonoBehaviour<GUIPopupManager>.InstanceIfExist;
		bool wasActive = manager != null && manager.ActivePopup == this;
		if (manager != null)
		{
			manager.RemoveFromStack(this);
		}
		base.Hide((control) =>
		{
			if (callInvokes)
			{
				if (OnHide != null)
				{
					OnHide(this);
				}
				if (wasActive && OnHideActivePopup != null)
				{
					OnHideActivePopup(this);
				}
			}
			if (onFinished != null)
			{
				onFinished(control);
			}
		}, immediately, delay, callInvokes);
	}
}
