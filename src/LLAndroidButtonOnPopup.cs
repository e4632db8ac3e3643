/*
 * One Android popup button: its label, its click callback and its Positive, Negative or Neutral
 * slot.
 */
using System;

public struct LLAndroidButtonOnPopup
{
    public string label;
    public Action clickCallback;
    public ButtonIndex index;

    public enum ButtonIndex
    {
        Positive,
        Negative,
        Neutral
    }
}
