/// <summary>
/// Gift kinds; Coins is 0, then Chest and Gems.
/// </summary>
public enum GiftType
{
	Coins = 0,
	Chest = 1,
	Gems = 2
}
