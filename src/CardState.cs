/// <summary>
/// Card states; None is 0, and the others run from ByCoins to ByVideo.
/// </summary>
public enum CardState
{
	None = 0,
	ByCoins = 1,
	ByGems = 2,
	Claimed = 3,
	ByVideo = 4
}
