// Stands in for the privacy server of LLPrivacyManager on 127.0.0.1: keeps the users it is sent in a file and answers from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public sealed class PrivacyServer : LoopbackServer
{
	private readonly string file;
	private readonly Dictionary<string, JObject> users;

	public PrivacyServer(string file) : base("privacy server")
	{
		this.file = file;
		users = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, JObject>>(File.ReadAllText(file)) : new Dictionary<string, JObject>();
	}

	protected override int Handle(HttpListenerRequest request, string body, out string answer)
	{
		int status = Handle(request.HttpMethod, request.Url.AbsolutePath.TrimEnd('/'), body, out answer);
		File.WriteAllText(file, JsonConvert.SerializeObject(users, Formatting.Indented));
		return status;
	}

	private int Handle(string method, string path, string body, out string answer)
	{
		JObject message = method == "POST" && body.Length > 0 ? JObject.Parse(body) : new JObject();
		string[] parts = path.Trim('/').Split('/');
		JObject user = null;
		answer = "unknown user";
		if (method == "POST" && path == "/user")
		{
			foreach (JObject known in users.Values)
			{
				if ((string)known["appId"] == (string)message["appId"] && (string)known["idfv"] == (string)message["idfv"])
				{
					user = known;
				}
			}
			if (user == null)
			{
				user = new JObject { ["id"] = Guid.NewGuid().ToString("N"), ["status"] = "ACTIVE" };
				users[(string)user["id"]] = user;
			}
			foreach (string key in new[] { "targeting", "appId", "idfa", "idfv", "osType" })
			{
				user[key] = message[key];
			}
			answer = new JObject { ["targeting"] = user["targeting"], ["appId"] = user["appId"], ["id"] = user["id"], ["idfv"] = user["idfv"], ["status"] = user["status"] }.ToString(Formatting.None);
			return 200;
		}
		if (method == "POST" && (path == "/user/idfa" || path == "/user/firebase"))
		{
			string key = path == "/user/idfa" ? "idfa" : "firebaseId";
			if (!users.TryGetValue((string)message["userId"] ?? string.Empty, out user))
			{
				return 404;
			}
			user[key] = message[key];
			answer = "{}";
			return 200;
		}
		if (method == "GET" && parts.Length == 2 && parts[0] == "user" && users.TryGetValue(parts[1], out user))
		{
			answer = new JObject { ["targeting"] = user["targeting"], ["userStatus"] = user["status"] }.ToString(Formatting.None);
			return 200;
		}
		if (method == "GET" && parts.Length == 3 && parts[1] == "token" && users.TryGetValue(parts[2], out user))
		{
			user["token"] = user["token"] ?? Guid.NewGuid().ToString("N");
			answer = (string)user["token"];
			return 200;
		}
		return 404;
	}
}
