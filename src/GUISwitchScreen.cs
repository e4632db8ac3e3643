/*
 * Plays the full-screen transition curtain: closing shows the control over the GUI and blocks
 * input, and opening hides it and restores input. The animated calls act only when the curtain is
 * not already in that state, otherwise they call back at once. The curtain starts hidden once the
 * game loads.
 */
using System;
using UnityEngine;

public class GUISwitchScreen : MonoBehaviour
{
    [SerializeField]
    private GUIControl swicthAnimation;

    /// <summary>
    /// True from the start of a close until an open finishes hiding the control.
    /// </summary>
    private bool isClosing;
    /// <summary>
    /// Lets the switch sound skip the very first close.
    /// </summary>
    private bool wasOpened;

    public bool IsClosing
    {
        get
        {
            return isClosing;
        }
        set
        {
            isClosing = value;
            if (isClosing) GUIManager.InputDisable(this);
            else GUIManager.InputEnable(this);
        }
    }

    private void Awake()
    {
        GameManager.OnGameLoaded += GameManager_OnGameLoaded;
    }

    private void OnDestroy()
    {
        GameManager.OnGameLoaded -= GameManager_OnGameLoaded;
    }

    public void Close(Action callback, bool immediately)
    {
        if (!immediately)
        {
            CloseAnimation(callback);
        }
        else
        {
            CloseAnimationImmediately(callback);
        }
    }

    public void CloseAnimationImmediately(Action callback)
    {
        IsClosing = true;
        swicthAnimation.ShowImmediately();
        if (callback != null) callback();
    }

    /// <summary>
    /// The callback runs when the cover finishes appearing; a close while already closed replays
    /// neither the animation nor the sound.
    /// </summary>
    public void CloseAnimation(Action callback)
    {
        if (!isClosing)
        {
            if (wasOpened)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("SWITCH_SCREEN");
            }
            wasOpened = true;
            IsClosing = true;
            swicthAnimation.Show((control) =>
            {
                if (callback != null) callback();
            });
        }
        else if (callback != null) callback();
    }

    public void Open(Action callback, bool immediately)
    {
        if (!immediately)
        {
            OpenAnimation(callback);
        }
        else
        {
            OpenAnimationImmediately(callback);
        }
    }

	/// <summary>
	/// Always enables input, even when the curtain was not closed.
	/// </summary>
	public void OpenAnimationImmediately(Action callback)
    {
        swicthAnimation.HideImmediately();
        IsClosing = false;
		if (callback != null) callback();
    }

    public void OpenAnimation(Action callback)
    {
        if (isClosing)
        {
            swicthAnimation.Hide((control) =>
            {
                IsClosing = false;
                if (callback != null) callback();
            });
        }
        else if (callback != null) callback();
    }

	/// <summary>
	/// The control is activated and snapped hidden when the game has loaded, not in Awake.
	/// </summary>
	private void GameManager_OnGameLoaded()
	{
		swicthAnimation.gameObject.SetActive(true);
		swicthAnimation.HideImmediately();
	}
}
