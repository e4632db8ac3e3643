/// <summary>
/// Login reply holding the access and refresh tokens, user IDs and a registration flag.
/// </summary>
public class LoginResponseMessage
{
	public string tokenAccess;
	public string tokenRefresh;
	public string userId;
	public string anonymousId;
	public bool isRegistration;
}
