/// <summary>
/// Easing curves for interpolation: linear, ease-in, ease-out or both.
/// </summary>
public enum Method
{
    Linear,
    EaseIn,
    EaseOut,
    EaseInOut
}
