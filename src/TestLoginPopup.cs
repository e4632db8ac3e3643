/*
 * Offers a login choice and hides the popup on either button. OK tries a Game Center login or join
 * and falls back to an anonymous login on failure. Cancel goes straight to an anonymous login.
 */
using UnityEngine;
using System;

public class TestLoginPopup : GUIPopup 
{
	[Header("Login")]
	[SerializeField]
	private tk2dUIItem okButton;
	[SerializeField]
	private tk2dUIItem cancelButton;

	

	#region GUIControl implementation

	protected override void OnEnable()
	{
		base.OnEnable();
		okButton.OnClick += OkButton_OnClick;
		cancelButton.OnClick += CancelButton_OnClick;
	}

	protected override void OnDisable()
	{
		okButton.OnClick -= OkButton_OnClick;
		cancelButton.OnClick -= CancelButton_OnClick;
		base.OnDisable();
	}

	public override void Show (Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		GUIManager.InputEnable(this);
		base.Show (onFinished, immediately, delay, callInvokes);
	}

	public override void Hide (Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		base.Hide (onFinished, immediately, delay, callInvokes);
	}
	
	private void CancelButton_OnClick()
	{
		// Hide runs right after the request is sent, not after it answers. InputEnableAfterDelay
		// runs only once the response arrives.
		SingletonMonoBehaviour<HTTPRequestManager>.Instance.AnonymousLoginRequest(result => {
			GUIManager.InputEnableAfterDelay(1, this);
		});		
		Hide();
	}

	private void OkButton_OnClick()
	{
		Hide();
		SingletonMonoBehaviour<HTTPRequestManager>.Instance.LoginOrJoinWithGamecenterRequest(result => {
			GUIManager.InputEnableAfterDelay(1, this);
			// A failed Game Center login falls back to an anonymous login, which calls
			// InputEnableAfterDelay again when it answers.
			if (!result) {
				SingletonMonoBehaviour<HTTPRequestManager>.Instance.AnonymousLoginRequest(result2 => {
					GUIManager.InputEnableAfterDelay(1, this);
				});
			}
		}, true);
	}
	#endregion
}
