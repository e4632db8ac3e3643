/// <summary>
/// Fit modes; DontFit is 0, so an unset value does not fit.
/// </summary>
public enum Fit
{
	DontFit = 0,
	Height = 1,
	Width = 2,
	Full = 3
}
