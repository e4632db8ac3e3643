using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using BestHTTP.SocketIO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void MatchMessagesSurviveTheSocketEncoderAndPayloadUnwrapping()
	{
		VeltanoEncoder encoder = new VeltanoEncoder();
		PlayerOnlineMessage sent = new PlayerOnlineMessage { key = 17, playerId = "p-1", UserID = "u \"2\"", IsOnline = true };

		string payload = encoder.Encode(new List<object> { "act", sent });
		string json = WebsocketsManager.PayloadToJson(payload, "act");
		ActMessage act = JsonConvert.DeserializeObject<ActMessage>(json);
		PlayerOnlineMessage received = JsonConvert.DeserializeObject<PlayerOnlineMessage>(json);

		Assert.Equal(2, encoder.Decode(payload).Count);
		Assert.Equal("act", encoder.Decode(payload)[0]);
		Assert.Equal(17, act.key);
		Assert.Equal("p-1", act.playerId);
		Assert.Equal("u \"2\"", received.UserID);
		Assert.True(received.IsOnline);
		Assert.Equal("{\"UserID\":\"x\"}", WebsocketsManager.PayloadToJson("[{\"UserID\":\"x\"}]"));
	}

	[Fact]
	public void FirstLaunchRegistersAnonymouslyALaterStartUsesTheStoredTokenAndAServerErrorStoresNothing()
	{
		Engine.StartGame();
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		List<string> requests = new List<string>();
		int registerStatus = 500;
		int port;
		HttpListener server = Serve(requests, (path, token) => path.EndsWith("/register")
			? (registerStatus, registerStatus == 200 ? "{\"tokenAccess\":\"a1\",\"tokenRefresh\":\"r1\",\"userId\":\"u1\",\"anonymousId\":\"anon\"}" : "{\"message\":\"down\"}")
			: (200, "{\"tokenAccess\":\"ws1\"}"), out port);
		int logins = 0;
		Action onLogin = () => logins++;
		HTTPRequestManager.OnSuccessfulLogin += onLogin;
		try
		{
			HTTPRequestManager http = Engine.Make<HTTPRequestManager>("server_URL", "http://127.0.0.1:" + port + "/");
			http.Initialize();
			RunUntil(() => requests.Count == 1);
			PlayerLoop.Run(0.2f);
			Assert.Equal(string.Empty, http.XAuthToken);
			Assert.Equal(0, logins);

			registerStatus = 200;
			http.Initialize();
			RunUntil(() => logins == 1);
			Assert.Equal("a1", http.XAuthToken);
			Assert.Equal("r1", http.RefreshToken);
			Assert.Equal("u1", http.OwnerPlayerAccountID);
			Assert.Equal("anon", http.AnonymousID);
			Assert.Equal("ws1", http.WebSocketToken);
			http.Initialize();
			RunUntil(() => logins == 2);
		}
		finally
		{
			HTTPRequestManager.OnSuccessfulLogin -= onLogin;
			server.Close();
		}

		Assert.Equal(new[] { "POST /v1/login/TANKS/anonymous/register ", "POST /v1/login/TANKS/anonymous/register ", "GET /v1/ws-token a1", "GET /v1/ws-token a1" }, requests);
	}

	// An expired access token is refreshed; the request is answered once, with the new token: a socket token logs in once, a list comes to its caller.
	[Fact]
	public void ARequestWithAnExpiredTokenIsAnsweredOnceAfterTheRefresh()
	{
		Engine.StartGame();
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		List<string> requests = new List<string>();
		int port;
		HttpListener server = Serve(requests, (path, token) => token == "a0" ? (401, "{\"code\":\"TOKEN_EXPIRED\"}")
			: (200, path.StartsWith("/v1/get-new-tokens/") ? "{\"tokenAccess\":\"a1\",\"tokenRefresh\":\"r1\",\"userId\":\"u1\"}"
				: path == "/v1/ws-token" ? "{\"tokenAccess\":\"ws1\"}" : path.StartsWith("/v1/tanks/") ? "[]" : "{}"), out port);
		int logins = 0;
		Action onLogin = () => logins++;
		HTTPRequestManager.OnSuccessfulLogin += onLogin;
		try
		{
			HTTPRequestManager http = Engine.Make<HTTPRequestManager>("server_URL", "http://127.0.0.1:" + port + "/");
			http.XAuthToken = "a0";
			http.RefreshToken = "r0";
			http.Initialize();
			RunUntil(() => logins > 0);
			Stopwatch settle = Stopwatch.StartNew();
			RunUntil(() => settle.ElapsedMilliseconds > 500);
			Assert.Equal(1, logins);
			Assert.Equal("ws1", http.WebSocketToken);

			int answers = 0;
			http.XAuthToken = "a0";
			AccountManager.Instance.GetTanksList((request, response) => answers++);
			RunUntil(() => answers == 1);
			Assert.Single(requests, r => r == "GET /v1/tanks/TANKS a1");
		}
		finally
		{
			HTTPRequestManager.OnSuccessfulLogin -= onLogin;
			server.Close();
		}
	}

	[Fact]
	public void TheRestClientsCertificateCheckRefusesAnotherHostAndAnUntrustedRoot()
	{
		Engine.StartGame();
		Engine.Make<HTTPRequestManager>("server_URL", "https://rest.game.example/");
		Org.BouncyCastle.Crypto.Tls.ICertificateVerifyer verifyer = BestHTTP.HTTPManager.DefaultCertificateVerifyer;
		using (ECDsa rootKey = ECDsa.Create())
		using (ECDsa leafKey = ECDsa.Create())
		{
			CertificateRequest rootRequest = new CertificateRequest("CN=Test Root", rootKey, HashAlgorithmName.SHA256);
			rootRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
			X509Certificate2 root = rootRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
			CertificateRequest leafRequest = new CertificateRequest("CN=rest.game.example", leafKey, HashAlgorithmName.SHA256);
			SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
			names.AddDnsName("rest.game.example");
			leafRequest.CertificateExtensions.Add(names.Build());
			X509Certificate2 leaf = leafRequest.Create(root, DateTimeOffset.UtcNow.AddHours(-1), DateTimeOffset.UtcNow.AddHours(12), new byte[] { 1, 2, 3, 4 });
			Org.BouncyCastle.Asn1.X509.X509CertificateStructure[] chain = new[] { leaf, root }
				.Select(c => Org.BouncyCastle.Asn1.X509.X509CertificateStructure.GetInstance(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(c.RawData))).ToArray();

			Assert.False(verifyer.IsValid(new Uri("https://rest.game.example/"), chain));
			using (X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
			{
				store.Open(OpenFlags.ReadWrite);
				store.Add(root);
				try
				{
					Assert.True(verifyer.IsValid(new Uri("https://rest.game.example/"), chain));
					Assert.False(verifyer.IsValid(new Uri("https://other.example/"), chain));
				}
				finally
				{
					store.Remove(root);
				}
			}
		}
	}

	[Fact]
	public void AFireActOfTheOtherPlayerIsReplayedFromItsPositionRotationAndAim()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		BigShot prefab = Battle.Prefab<BigShot>("BigShotPrefab");
		prefab.WeaponFlyType = WeaponFlyType.PhysicalArc;
		Level level = Battle.Level(prefab, typeof(LevelMultiplayer));
		level.enabled = true;
		Battle.Tank(level, true, 5000f, terrain);
		Tank other = Battle.Tank(level, false, 11000f, terrain);
		other.DriverID = "other";
		Engine.Set(level, "currentTeam", level.SecondTeamTanks, "currentTank", other, "currentState", LevelState.SecondTeamTargeting);
		FireMessage fire = new FireMessage { key = 5, DriverID = "other", WeaponType = (int)WeaponType.BigShot, WeaponAngle = 130f, BarrelAngle = 130f,
			WeaponDragRatio = 0.8f, Position = new Vector3(10500f, Battle.SurfaceAt(terrain, 10500f) + 50f, 0f), Rotation = Quaternion.Euler(0f, 0f, 5f) };

		SendAct(fire);

		Assert.Equal(fire.Position, other.CachedTransform.position);
		Assert.Equal(5f, other.CachedTransform.eulerAngles.z, 3);
		Assert.Equal(130f, other.WeaponAngle);
		Assert.Equal(LevelState.SecondTeamShoot, level.CurrentLevelState);
		Assert.Equal(other, Assert.Single(level.Weapons).TankOwner);
	}

	// A finished match's level is destroyed on the way to the menu, where its OnDisable meets the session tank that the result screen cleared.
	[Fact]
	public void AnOnlineLevelThatIsGoneTakesNoMoreActsFromTheMatchServer()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"), typeof(LevelMultiplayer));
		level.enabled = true;
		Battle.Tank(level, true, 5000f, terrain);
		Tank other = Battle.Tank(level, false, 11000f, terrain);
		other.DriverID = "other";
		Engine.Set(level, "currentTeam", level.SecondTeamTanks, "currentTank", other, "currentState", LevelState.SecondTeamTargeting);
		UnityEngine.Object.Destroy(level.gameObject);
		PlayerLoop.Step(0.02f);

		SendAct(new FireMessage { key = 5, DriverID = "other", WeaponType = (int)WeaponType.BigShot, WeaponAngle = 130f, BarrelAngle = 130f, WeaponDragRatio = 0.8f });
		Assert.Equal(LevelState.SecondTeamTargeting, level.CurrentLevelState);
		Assert.Empty(level.Weapons);
	}

	private static void SendAct(object act)
	{
		string payload = new VeltanoEncoder().Encode(new List<object> { "act", act });
		typeof(WebsocketsManager).GetMethod("OnAct", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(Battle.Asleep<WebsocketsManager>(), new object[] { null, new Packet("/", payload), new object[0] });
	}

	[Fact]
	public void AfterBothPlayersTurnsRunOutInARowThePlayerFiresAgain()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"), typeof(LevelMultiplayer));
		Tank player = Battle.Tank(level, true, 5000f, terrain);
		Battle.Tank(level, false, 11000f, terrain).DriverID = "other";
		Battle.Asleep<WebsocketsManager>();
		Engine.Set(level, "currentTeam", level.FirstTeamTanks, "currentState", LevelState.FirstTeamTargeting);
		MethodInfo updateTimer = typeof(Level).GetMethod("UpdateTimer", BindingFlags.Instance | BindingFlags.NonPublic);

		updateTimer.Invoke(level, new object[] { 31f });
		Assert.Equal(LevelState.SecondTeamTargeting, level.CurrentLevelState);
		updateTimer.Invoke(level, new object[] { 31f });
		Assert.Equal(LevelState.FirstTeamTargeting, level.CurrentLevelState);
		Assert.True(level.IsTimerActive);

		Assert.True(level.PlayerTankShoot);
		level.MultiplayerFire(player);
		Assert.Equal(LevelState.FirstTeamShoot, level.CurrentLevelState);
		Assert.Equal(player, Assert.Single(level.Weapons).TankOwner);
	}

	// A REST server on a free loopback port: it notes each request as "METHOD path token" and sends what answer gives for the path and token.
	private static HttpListener Serve(List<string> requests, Func<string, string, (int status, string body)> answer, out int port)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		Thread thread = new Thread(() =>
		{
			try
			{
				while (true)
				{
					HttpListenerContext context = server.GetContext();
					string path = context.Request.Url.AbsolutePath;
					string token = context.Request.Headers["x-auth-token"];
					lock (requests)
					{
						requests.Add(context.Request.HttpMethod + " " + path + " " + token);
					}
					(int status, string body) = answer(path, token);
					context.Response.StatusCode = status;
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			}
			catch (Exception)
			{
			}
		});
		thread.IsBackground = true;
		thread.Start();
		return server;
	}

	private static void RunUntil(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.Elapsed < TimeSpan.FromSeconds(10))
		{
			PlayerLoop.Step(1f / 60f);
			Thread.Sleep(2);
		}
		Assert.True(done());
	}

	[Fact]
	public void TheFacebookLoginStateIsTheOneTheFacebookPluginReports()
	{
		Engine.Begin();
		AndroidJavaObject.JavaSide = (className, member, isStatic, returnType, args) =>
			className == "com.llplugins.LLFacebookManager" && member == "LLFacebookIsLogin" ? (object)true : null;

		Assert.True(LLFacebookManager.IsLogin());
		Assert.True(LLFacebookManager._isLogin);
	}
}
