// Stands in for the game's REST backend (HTTPRequestManager) on 127.0.0.1: anonymous and game-service logins, socket tokens and token refresh for the users it keeps in a file; everything else is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public sealed class RestServer : LoopbackServer
{
	private const string LOGIN_PATH = "/v1/login/TANKS/anonymous/";
	private const string GAME_CENTER_LOGIN_PATH = "/v1/login/TANKS/game-center/login";
	private const string NEW_TOKENS_PATH = "/v1/get-new-tokens/";
	private static readonly TimeSpan TOKEN_LIFETIME = TimeSpan.FromHours(1);

	private readonly string file;
	private readonly JObject state;

	public RestServer(string file) : base("REST server")
	{
		this.file = file;
		state = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject { ["users"] = new JObject(), ["accessTokens"] = new JObject(), ["refreshTokens"] = new JObject() };
	}

	private JObject Users { get { return (JObject)state["users"]; } }
	private JObject AccessTokens { get { return (JObject)state["accessTokens"]; } }
	private JObject RefreshTokens { get { return (JObject)state["refreshTokens"]; } }

	protected override int Handle(HttpListenerRequest request, string body, out string answer)
	{
		string path = request.Url.AbsolutePath;
		JObject user = null;
		bool isRegistration = false;
		if (request.HttpMethod == "POST" && path == LOGIN_PATH + "register")
		{
			string userId = Guid.NewGuid().ToString("N");
			user = new JObject { ["userId"] = userId, ["anonymousId"] = Guid.NewGuid().ToString("N") };
			Users[userId] = user;
			isRegistration = true;
		}
		else if (request.HttpMethod == "POST" && path == GAME_CENTER_LOGIN_PATH)
		{
			// The game service's player logs in to the account kept for it, made on its first login.
			string gameCenterId = Field(body, "gameCenterId");
			user = Users.Properties().Select(p => (JObject)p.Value).FirstOrDefault(u => (string)u["gameCenterId"] == gameCenterId);
			if (user == null)
			{
				string userId = Guid.NewGuid().ToString("N");
				user = new JObject { ["userId"] = userId, ["gameCenterId"] = gameCenterId };
				Users[userId] = user;
				isRegistration = true;
			}
		}
		else if (request.HttpMethod == "POST" && path == LOGIN_PATH + "login")
		{
			string anonymousId = Field(body, "anonymousId");
			user = Users.Properties().Select(p => (JObject)p.Value).FirstOrDefault(u => (string)u["anonymousId"] == anonymousId);
			if (user == null)
			{
				return Refuse(404, "USER_NOT_FOUND", "no user with this anonymousId", out answer);
			}
		}
		else if (request.HttpMethod == "GET" && path.StartsWith(NEW_TOKENS_PATH))
		{
			string refreshToken = path.Substring(NEW_TOKENS_PATH.Length).Split('/')[0];
			JToken userId = RefreshTokens[refreshToken];
			if (userId == null)
			{
				return Refuse(401, "INVALID_TOKEN", "unknown refresh token", out answer);
			}
			user = (JObject)Users[(string)userId];
		}
		else if (request.HttpMethod == "GET" && path == "/v1/ws-token")
		{
			JObject access = AccessTokens[request.Headers[HTTPRequestManager.X_AUTH_TOKEN_KEY] ?? string.Empty] as JObject;
			if (access == null)
			{
				return Refuse(401, "INVALID_TOKEN", "unknown access token", out answer);
			}
			if ((DateTime)access["expires"] < DateTime.UtcNow)
			{
				return Refuse(401, ErrorMessages.TOKEN_EXPRIED, "access token expired", out answer);
			}
			answer = new JObject { ["tokenAccess"] = Guid.NewGuid().ToString("N") }.ToString(Formatting.None);
			return 200;
		}
		else
		{
			return Refuse(404, "NOT_FOUND", "not served by this stand-in", out answer);
		}
		string tokenAccess = Guid.NewGuid().ToString("N");
		string tokenRefresh = Guid.NewGuid().ToString("N");
		AccessTokens[tokenAccess] = new JObject { ["userId"] = user["userId"], ["expires"] = DateTime.UtcNow + TOKEN_LIFETIME };
		RefreshTokens[tokenRefresh] = user["userId"];
		File.WriteAllText(file, state.ToString(Formatting.Indented));
		answer = new JObject { ["tokenAccess"] = tokenAccess, ["tokenRefresh"] = tokenRefresh, ["userId"] = user["userId"], ["anonymousId"] = user["anonymousId"], ["isRegistration"] = isRegistration }.ToString(Formatting.None);
		return 200;
	}

	private static string Field(string form, string name)
	{
		foreach (string pair in form.Split('&'))
		{
			string[] parts = pair.Split(new[] { '=' }, 2);
			if (parts.Length == 2 && WebUtility.UrlDecode(parts[0]) == name)
			{
				return WebUtility.UrlDecode(parts[1]);
			}
		}
		return string.Empty;
	}

	private static int Refuse(int status, string code, string message, out string answer)
	{
		answer = new JObject { ["name"] = "Error", ["code"] = code, ["message"] = message }.ToString(Formatting.None);
		return status;
	}
}
