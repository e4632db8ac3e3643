/*
 * Dims the GUI with an animated shade control and blocks input while the shade is up. Show and
 * Hide skip the animation when the shade is already in the requested state and call back at once;
 * the immediate variants always apply the change.
 */
using System;
using UnityEngine;

public class GUIShadeScreen : MonoBehaviour
{
    [SerializeField]
    private GUIControl shadeControl;

    [SerializeField]
    private Transform chestTransform;

    /// <summary>
    /// Tracks the requested state, not the animation: it becomes true as the show starts and false
    /// only after the hide animation ends.
    /// </summary>
    private bool isShading;

    public bool IsShading
    {
        get
        {
            return isShading;
        }
        // Every assignment calls GUIManager, even when the value does not change.
        set
        {
            isShading = value;
            if (isShading) GUIManager.InputDisable(this);
            else GUIManager.InputEnable(this);
        }
    }
    public Transform ChestTransform
    {
        get
        {
            return this.chestTransform;
        }
    }
    /// <summary>
    /// Starts hidden: the control is activated and then snapped to its hidden state.
    /// </summary>
    private void Awake()
    {
        shadeControl.gameObject.SetActive(true);
        shadeControl.HideImmediately();
    }

    public void Show(Action callback, bool immediately)
    {
        if (!immediately)
        {
            Show(callback);
        }
        else
        {
            ShowImmediately(callback);
        }
    }

    public void ShowImmediately(Action callback)
    {
        IsShading = true;
        shadeControl.ShowImmediately();
        if (callback != null) callback();
    }

    public void Show(Action callback)
    {
        if (!isShading)
        {
            IsShading = true;
            shadeControl.Show((control) =>
            {
                if (callback != null) callback();
            });
        }
        else if (callback != null) callback();
    }

    public void Hide(Action callback, bool immediately)
    {
        if (!immediately)
        {
            Hide(callback);
        }
        else
        {
            HideImmediately(callback);
        }
    }

    public void HideImmediately(Action callback)
    {
        shadeControl.HideImmediately();
        IsShading = false;
        if (callback != null) callback();
    }

    public void Hide(Action callback)
    {
        // Input is re-enabled only once the fade-out finishes.
        if (isShading)
        {
            shadeControl.Hide((control) =>
            {
                IsShading = false;
                if (callback != null) callback();
            });
        }
        else if (callback != null) callback();
    }
}
