/*
 * Scroll view for the garage tank list. Its drag input comes from a button passed in through
 * ForceOnEnable, and every press sets IsNeedChooseSnappedSlot. OnEnable and OnDisable only attach
 * the per-frame input hook and reset drag state.
 */
using UnityEngine;

public class GarageTanksScrollView : tk2dUIScrollView
{
    #region properties

    /// <summary>
    /// Set true on every press in Down; nothing in this class clears it.
    /// </summary>
    public bool IsNeedChooseSnappedSlot { get; set; }

    #endregion

    #region Unity Callbacks

    /// <summary>
    /// Replaces the base OnEnable without calling it, and adds the input hook only while a
    /// tk2dUIManager exists.
    /// </summary>
    protected override void OnEnable()
    {
        if (tk2dUIManager.Instance != null)
        {
            tk2dUIManager.Instance.OnInputUpdate += OverUpdate;
        }
    }
   
    protected override void OnDisable()
    {
        if (tk2dUIManager.Instance != null)
        {
            tk2dUIManager.Instance.OnInputUpdate -= OverUpdate;
        }
        // Clears press, progress and both velocities so a re-enabled view does not resume an old
        // drag or snap.
        this.isDown = false;
        this.isInProgress = false;
        this.swipeVelocity = 0.0f;
        this.snapToLimitsVelocity = 0.0f;
    }

    #endregion

    #region Forcing On/Off enable button

    /// <summary>
    /// Handlers attached to an earlier button are not removed here, so call ForceOnDisable before
    /// switching buttons.
    /// </summary>
    public void ForceOnEnable(tk2dUIItem scrollButton)
    {
        backgroundBtn = scrollButton;
        if (backgroundBtn != null)
        {
            backgroundBtn.OnDownUIItem += Down;
            backgroundBtn.OnUpUIItem += Up;
        }
    }

    public void ForceOnDisable()
    {
        if (backgroundBtn != null)
        {
            backgroundBtn.OnDownUIItem -= Down;
            backgroundBtn.OnUpUIItem -= Up;
        }
        backgroundBtn = null;
    }

    #endregion

    protected override void Down(tk2dUIItem btn)
    {
        // Set before the base handling so it already holds while the press is processed.
        IsNeedChooseSnappedSlot = true;
        base.Down(btn);
    }
}
