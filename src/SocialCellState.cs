public enum SocialCellState
{
	None,
	Friend,
	FriendOffline,
	FriendInGame,
	InBattle,
	Invite,
	AddToBattle,
	NowInParty,
	NowInMyParty,
	SearchResult
}
