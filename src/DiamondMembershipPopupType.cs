/// <summary>
/// Three membership popup layouts; ThreeButtons is 0, the default.
/// </summary>
public enum DiamondMembershipPopupType
{
	ThreeButtons = 0,
	StartForFree = 1,
	TryForFree = 2
}
