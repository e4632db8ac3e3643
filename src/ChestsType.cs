/// <summary>
/// Chest kinds 0 to 6; None is the default zero value.
/// </summary>
public enum ChestsType
{
	None = 0,
	Free = 1,
	Simple = 2,
	Gold = 3,
	OrdinaryGold = 4,
	Crystal = 5,
	Silver = 6
}
