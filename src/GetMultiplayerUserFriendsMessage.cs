/// <summary>
/// Holds a friends array of MultiplayerUser records from a response.
/// </summary>
public class GetMultiplayerUserFriendsMessage
{
	public MultiplayerUser[] friends;
}
