using System;
using UnityEngine;

public class NoNetworkPopup : GUIPopup
{
	[SerializeField]
	private tk2dTextMesh headerLabel;

	[SerializeField]
	private tk2dTextMesh textLabel;

	[SerializeField]
	private tk2dUIItem okButton;

	private Action callback;

	public Action Callback
	{
		get { return callback; }
		set { callback = value; }
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (okButton != null)
		{
			okButton.OnClick += CloseButton_OnClick;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (okButton != null)
		{
			okButton.OnClick -= CloseButton_OnClick;
		}
		UpdateLabels(NoPopupType.NoNetwork);
	}

	public void UpdateLabels(NoPopupType type)
	{
		string header = LocalizationKeys.POPUP_NONETWORK_HEADER;
		string text = LocalizationKeys.POPUP_NONETWORK_TEXT;
		switch (type)
		{
			case NoPopupType.NoServerConnect:
				header = LocalizationKeys.POPUP_NOSERVERCONNECT_HEADER;
				text = LocalizationKeys.POPUP_NOSERVERCONNECT_TEXT;
				break;
			case NoPopupType.NoVideo:
				header = LocalizationKeys.POPUP_NOVIDEO_HEADER;
				text = LocalizationKeys.POPUP_NOVIDEO_TEXT;
				break;
			case NoPopupType.NoResponce:
				header = LocalizationKeys.POPUP_NORESPONCE_HEADER;
				text = LocalizationKeys.POPUP_NORESPONCE_TEXT;
				break;
		}
		LocalisationManager localisation = SingletonMonoBehaviour<LocalisationManager>.Instance;
		if (headerLabel != null)
		{
			headerLabel.text = localisation.GetTextByKey(header);
		}
		if (textLabel != null)
		{
			textLabel.text = localisation.GetTextByKey(text);
		}
	}

	protected override void CloseButton_OnClick()
	{
		Action action = callback;
		callback = null;
		base.CloseButton_OnClick();
		if (action != null)
		{
			action();
		}
	}
}
