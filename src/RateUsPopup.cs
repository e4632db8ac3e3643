/*
 * Shows a rate prompt. Show records the display time from ProposalManager in ProgressManager. The
 * rate button opens the store page, marks the prompt as opened and hides the popup.
 */
using UnityEngine;

public class RateUsPopup : GUIPopup {

    public const string IOS_APP_URL = "https://itunes.apple.com/app/idYOUR_APP_ID";
    public const string ANDROID_APP_URL = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";

    #region Inspector variables

    [Header("Specified options")]
    [SerializeField]
    private tk2dUIItem rateButton;
    #endregion

    #region Mono
    protected override void OnEnable() {
        // Attached before base.OnEnable runs and detached in OnDisable.
        rateButton.OnClick += RateButton_OnClick;
        base.OnEnable();
    }

    protected override void OnDisable() {
        rateButton.OnClick -= RateButton_OnClick;
        base.OnDisable();
    }
    #endregion

    public override void Show() {
        base.Show();
        SingletonMonoBehaviour<ProgressManager>.Instance.LastPopupRateUsDate = SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet;
    }

    #region Main methods
    private void RateButton_OnClick() {
        Application.OpenURL(ANDROID_APP_URL);
        SingletonMonoBehaviour<ProgressManager>.Instance.IsRateUsWasOpened = true;
        Hide();
    }

    private void SkipButton_OnClick() {
        Hide();
    }
    #endregion
}
