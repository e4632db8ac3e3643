/// <summary>
/// Gift sequences; Start is 0, so it is the default.
/// </summary>
public enum GiftSequence
{
	Start = 0,
	Default = 1
}
