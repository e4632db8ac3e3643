/// <summary>
/// Header color variants for info popups: blue, green or orange.
/// </summary>
public enum InfoPopupHeaderType
{
	Blue,
	Green,
	Orange
}
