public enum InvitePopupType
{
	/// <summary>
	/// None is 0, the value an unassigned field holds.
	/// </summary>
	None,
	Party, // Приглашение в группу
	Lobby // Приглашение в лобби
}
