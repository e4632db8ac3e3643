/// <summary>
/// Which side is choosing a tank; None (0) is the default.
/// </summary>
internal enum ChooseTankVSFriendState
{
	None = 0,
	PlayerLeftChoose = 1,
	PlayerRightChoose = 2
}
