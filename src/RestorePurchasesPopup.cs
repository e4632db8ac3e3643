/*
 * Shows a message whose OK button closes the popup through the base close handler. The handler is
 * attached while the popup is enabled and detached when it is disabled.
 */
using UnityEngine;

public class RestorePurchasesPopup : GUIPopup {

    #region Inspector variables
    [SerializeField]
    private tk2dUIItem okButton;
    #endregion
    #region Mono
    protected override void OnEnable() {
        okButton.OnClick += OkButton_OnClick;

        base.OnEnable();
    }

    protected override void OnDisable() {
        okButton.OnClick -= OkButton_OnClick;

        base.OnDisable();
    }
    #endregion
    #region Main methods
    private void OkButton_OnClick() {
        CloseButton_OnClick();
    }
    #endregion
}
