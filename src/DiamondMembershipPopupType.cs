public enum DiamondMembershipPopupType
{
	ThreeButtons = 0,
	StartForFree = 1,
	TryForFree = 2,
	TrialAvailable = 3,
	TrialNonAvailable = 4
}
