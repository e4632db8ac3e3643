/*
 * Asks the player to cancel or resume after the tank offer is closed. Either button hides the
 * popup, sets IsTankOfferAlertPopupShowed in ProgressManager, and then raises
 * OnTankAlertPopupShowed.
 */
using UnityEngine;
using System;

public class TankOfferAlertPopup : GUIPopup
{
	/// <summary>
	/// Raised only after the hide finishes. It carries false from the cancel button and true from
	/// the resume button.
	/// </summary>
	public static event Action<bool> OnTankAlertPopupShowed;

	[SerializeField]
	private tk2dUIItem cancelButton;
	[SerializeField]
	private tk2dUIItem resumeButton;	


	protected override void OnEnable()
	{
		base.OnEnable();
		cancelButton.OnClick += CancelButton_OnClick;
		resumeButton.OnClick += ResumeButton_OnClick;
	}

	protected override void OnDisable()
	{
		cancelButton.OnClick -= CancelButton_OnClick;
		resumeButton.OnClick -= ResumeButton_OnClick;
		base.OnDisable();
	}

	void CancelButton_OnClick()
	{
		Hide(delegate(GUIControl control) {
			SingletonMonoBehaviour<ProgressManager>.Instance.IsTankOfferAlertPopupShowed = true;
			if (OnTankAlertPopupShowed != null) {
				OnTankAlertPopupShowed(false);
			}
		});
	}

	void ResumeButton_OnClick()
	{
		Hide(delegate(GUIControl control) {
			SingletonMonoBehaviour<ProgressManager>.Instance.IsTankOfferAlertPopupShowed = true;
			if (OnTankAlertPopupShowed != null) {
				OnTankAlertPopupShowed(true);
			}
		});		
	}
}
