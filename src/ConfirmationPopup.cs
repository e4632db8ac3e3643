/*
 * Confirms leaving the current level. Cancelling returns to the pause popup. Exiting records the
 * level as the last one with no result, reconnects the websocket in multiplayer and switches the
 * game to the menu.
 */
using UnityEngine;

public class ConfirmationPopup : GUIPopup {

    [Header("Buttons")]
    [SerializeField]
    private tk2dUIItem cancelButton;

    [SerializeField]
    private tk2dUIItem exitButton;

    protected override void OnEnable() {
        base.OnEnable();
        cancelButton.OnClick += CloseButton_OnClick;
        exitButton.OnClick += ExitButton_OnClick;
    }

    protected override void OnDisable() {
        base.OnDisable();
        cancelButton.OnClick -= CloseButton_OnClick;
        exitButton.OnClick -= ExitButton_OnClick;
    }

    /// <summary>
    /// Cancelling shows the pause popup instead of only hiding this one.
    /// </summary>
    protected override void CloseButton_OnClick() {
        GUIManager.ShowPopup(PopupType.PausePopup);
    }

    protected virtual void ExitButton_OnClick() {
        var level = SingletonMonoBehaviour<LevelManager>.Instance;
        // LastLevelResultType None marks the level as left without a result.
        level.LastLevelType = level.CurrentLevelType;
        level.LastLevelResultType = ResultScreenType.None;

        if (level.CurrentLevelType == LevelType.Multiplayer) {
            SingletonMonoBehaviour<WebsocketsManager>.Instance.Disconnect();
            SingletonMonoBehaviour<WebsocketsManager>.Instance.Connect();
        }

        SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Menu;
        Hide();
    }
}
