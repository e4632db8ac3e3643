using System;
using UnityEngine;

public class EnterNicknamePopup : GUIPopup
{
	[SerializeField]
	private tk2dTextMesh nicknameLabel;

	[SerializeField]
	private tk2dUIItem inputButton;

	[SerializeField]
	private tk2dUIItem okButton;

	private TouchScreenKeyboard keyboard;
	private string nickname = string.Empty;

	public static event Action OnNeedToEnterNickname;

	public string Nickname
	{
		get { return nickname; }
		set
		{
			nickname = value ?? string.Empty;
			if (nicknameLabel != null)
			{
				nicknameLabel.text = nickname;
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (inputButton != null)
		{
			inputButton.OnClick += InputButton_OnClick;
		}
		if (okButton != null)
		{
			okButton.OnClick += OkButton_OnClick;
		}
	}

	public override void Show(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		base.Show(onFinished, immediately, delay, callInvokes);
		if (OnNeedToEnterNickname != null)
		{
			OnNeedToEnterNickname();
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (inputButton != null)
		{
			inputButton.OnClick -= InputButton_OnClick;
		}
		if (okButton != null)
		{
			okButton.OnClick -= OkButton_OnClick;
		}
	}

	private void Update()
	{
		if (keyboard != null)
		{
			Nickname = keyboard.text;
			if (keyboard.done)
			{
				keyboard = null;
			}
		}
	}

	private void InputButton_OnClick()
	{
		keyboard = TouchScreenKeyboard.Open(nickname);
	}

	private void OkButton_OnClick()
	{
		string value = nickname.Trim();
		if (value.Length == 0)
		{
			return;
		}
		GUIManager.InputDisable(this);
		SingletonMonoBehaviour<HTTPRequestManager>.Instance.AnonymousRegisterRequest(value, null, (success) =>
		{
			GUIManager.InputEnable(this);
			if (success)
			{
				Hide();
			}
		});
	}
}
