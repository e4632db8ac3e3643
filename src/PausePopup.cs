/*
 * Shows the pause menu, with toggles for sound, music and vibration plus resume and menu buttons.
 * OnEnable attaches the click handlers, copies the current settings from AudioManager and
 * VibrationManager into local flags, and paints each toggle's sprite, color and label; OnDisable
 * detaches the handlers. Each toggle handler flips its flag, repaints, rebuilds its label and
 * pushes the new value to its manager. Close and resume hide the popup and, only when the popup
 * type is PausePopup, show the level banner. Subclasses can override the virtual handlers and the
 * menu title.
 */
using UnityEngine;

public class PausePopup : GUIPopup {

    /// <summary>
    /// Sprite names set by SwitchButton for the on and off states.
    /// </summary>
    public const string ON_SPRITE_NAME = "btn_yellow";
    public const string OFF_SPRITE_NAME = "btn_yellow_off";

    #region Inspector variables
    [Header("Buttons")]
    [SerializeField]
    private tk2dUIItem resumeButton;
    [SerializeField]
    private tk2dUIItem soundButton;
    [SerializeField]
    private tk2dUIItem musicButton;
    [SerializeField]
    private tk2dUIItem menuButton;
    [SerializeField]
    private tk2dUIItem vibrationButton;

    [Header("Buttons Sprites")]
    [SerializeField]
    private tk2dSprite resumeButtonSprite;
    [SerializeField]
    private tk2dSprite soundButtonSprite;
    [SerializeField]
    private tk2dSprite musicButtonSprite;
    [SerializeField]
    private tk2dSprite menuButtonSprite;
    [SerializeField]
    private tk2dSprite vibrationButtonSprite;

    [Header("Text fields")]
    [SerializeField]
    private tk2dTextMesh soundText;
    [SerializeField]
    private tk2dTextMesh musicText;
    [SerializeField]
    protected tk2dTextMesh menuText;
    [SerializeField]
    private tk2dTextMesh vibrationText;

    [Header("Colors")]
    [SerializeField]
    private Color onColor;
    [SerializeField]
    private Color offColor;
    #endregion
    #region Private variables
    /// <summary>
    /// Local copies of the settings, refreshed in every OnEnable. A change made elsewhere while the
    /// popup is open is not seen until it is enabled again.
    /// </summary>
    private bool isSoundOn;
    private bool isMusicOn;
    private bool isVibrationOn;
    #endregion
    #region Properties
    public tk2dSprite MenuButtonSprite {
        get {
            return menuButtonSprite;
        }
    }
    #endregion
    #region Mono
    protected override void OnEnable() {
        base.OnEnable();

        // Attached on every enable and detached in OnDisable, so the handlers never stack.
        resumeButton.OnClick += ResumeButton_OnClick;
        soundButton.OnClick += SoundButton_OnClick;
        musicButton.OnClick += MusicButton_OnClick;
        menuButton.OnClick += MenuButton_OnClick;
        vibrationButton.OnClick += VibrationButton_OnClick;

        isSoundOn = SingletonMonoBehaviour<AudioManager>.Instance.IsSoundsEnabled;
        isMusicOn = SingletonMonoBehaviour<AudioManager>.Instance.IsMusicEnabled;
        isVibrationOn = SingletonMonoBehaviour<VibrationManager>.Instance.IsEnabledVibration;

        // Painted from the settings just read, so the toggles match the managers whenever the
        // popup opens.
        SwitchButton(isSoundOn, soundButtonSprite, soundText);
        SwitchButton(isMusicOn, musicButtonSprite, musicText);
        SwitchButton(isVibrationOn, vibrationButtonSprite, vibrationText);
        Localize(isSoundOn, isMusicOn, isVibrationOn);
        LocalizeSpecifiedTitles();
    }

    protected override void OnDisable() {
        base.OnDisable();

        resumeButton.OnClick -= ResumeButton_OnClick;
        soundButton.OnClick -= SoundButton_OnClick;
        musicButton.OnClick -= MusicButton_OnClick;
        menuButton.OnClick -= MenuButton_OnClick;
        vibrationButton.OnClick -= VibrationButton_OnClick;
    }
    #endregion
    #region Main methods
    /// <summary>
    /// Each label is the localized name followed directly by the localized on or off text, with no
    /// separator added.
    /// </summary>
    private void Localize(bool isSound, bool isMusic, bool isVibration) {
        soundText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.pause.sound.button") + SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(isSound ? "ui.popup.button.state.on" : "ui.popup.button.state.off");
        musicText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.pause.music.button") + SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(isMusic ? "ui.popup.button.state.on" : "ui.popup.button.state.off");
        vibrationText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.pause.vibration.button") + SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(isVibration ? "ui.popup.button.state.on" : "ui.popup.button.state.off");
    }

    /// <summary>
    /// Virtual, so a subclass can give the menu button a different title.
    /// </summary>
    protected virtual void LocalizeSpecifiedTitles() {
        menuText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.pause.menu.button");
    }

    /// <summary>
    /// Only the sprite and the text color change here; the label text is set separately.
    /// </summary>
    protected void SwitchButton(bool isON, tk2dSprite button, tk2dTextMesh text) {
        button.SetSprite(isON ? ON_SPRITE_NAME : OFF_SPRITE_NAME);
        text.color = isON ? onColor : offColor;
    }

    /// <summary>
    /// The banner is shown only for the PausePopup type. A subclass with another type only hides.
    /// </summary>
    protected override void CloseButton_OnClick() {
        Hide();
        if(TypePopup == PopupType.PausePopup) {
            SingletonMonoBehaviour<LevelManager>.Instance.Level.ShowBanner();
        }
    }

    protected virtual void ResumeButton_OnClick() {
        Hide();
        if(TypePopup == PopupType.PausePopup) {
            SingletonMonoBehaviour<LevelManager>.Instance.Level.ShowBanner();
        }
    }

    /// <summary>
    /// Opens the confirmation popup without hiding this one.
    /// </summary>
    protected virtual void MenuButton_OnClick() {
        GUIManager.ShowPopup(PopupType.Confirmation);
    }

    protected virtual void VibrationButton_OnClick() {
        isVibrationOn = !isVibrationOn;
        // The new value goes to VibrationManager before the button is repainted.
        SingletonMonoBehaviour<VibrationManager>.Instance.IsEnabledVibration = isVibrationOn;
        SwitchButton(isVibrationOn, vibrationButtonSprite, vibrationText);
        vibrationText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.pause.vibration.button") + SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(isVibrationOn ? "ui.popup.button.state.on" : "ui.popup.button.state.off");
    }

    private void MusicButton_OnClick() {
        isMusicOn = !isMusicOn;
        SwitchButton(isMusicOn, musicButtonSprite, musicText);
        musicText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.pause.music.button") + SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(isMusicOn ? "ui.popup.button.state.on" : "ui.popup.button.state.off");
        if(isMusicOn) {
            // Music uses explicit enable and disable calls instead of a setter.
            SingletonMonoBehaviour<AudioManager>.Instance.EnableMusic();
        } else {
            SingletonMonoBehaviour<AudioManager>.Instance.DisableMusic();
        }
    }

    private void SoundButton_OnClick() {
        isSoundOn = !isSoundOn;
        SwitchButton(isSoundOn, soundButtonSprite, soundText);
        soundText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.pause.sound.button") + SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(isSoundOn ? "ui.popup.button.state.on" : "ui.popup.button.state.off");
        if(isSoundOn) {
            SingletonMonoBehaviour<AudioManager>.Instance.EnableSounds();
        } else {
            SingletonMonoBehaviour<AudioManager>.Instance.DisableSounds();
        }
    }

    #endregion
}
