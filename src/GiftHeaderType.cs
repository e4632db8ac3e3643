/// <summary>
/// Gift header colors, Blue (0) or Orange (1).
/// </summary>
public enum GiftHeaderType
{
	Blue = 0,
	Orange = 1
}
