// Stands in for BestHTTP's Credentials: the user name and password a request authenticates with.
namespace BestHTTP.Authentication
{
	public sealed class Credentials
	{
		public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password)
		{
		}

		public Credentials(AuthenticationTypes type, string userName, string password)
		{
			Type = type;
			UserName = userName;
			Password = password;
		}

		public AuthenticationTypes Type { get; private set; }
		public string UserName { get; private set; }
		public string Password { get; private set; }
	}
}
