/// <summary>
/// Links a userId to a friend MultiplayerUser record under its own _id.
/// </summary>
public class InviteToFriends
{
	public string _id;
	public string userId;
	public MultiplayerUser friend;
}
