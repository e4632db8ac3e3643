using UnityEngine;

public class ErrorMessagePopup : GUIPopup
{
	[SerializeField]
	private tk2dTextMesh errorCodeLabel;

	[SerializeField]
	private tk2dTextMesh errorMessageLabel;

	[SerializeField]
	private tk2dUIItem okButton;

	private string errorCode;
	private string errorMassage;

	public string ErrorCode
	{
		get { return errorCode; }
		set
		{
			errorCode = value;
			if (errorCodeLabel != null)
			{
				errorCodeLabel.text = value;
			}
		}
	}

	public string ErrorMassage
	{
		get { return errorMassage; }
		set
		{
			errorMassage = value;
			if (errorMessageLabel != null)
			{
				errorMessageLabel.text = value;
			}
		}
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
	}
}
