using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;
using BestHTTP;
using System.Text;

public class HTTPRequestManager : SingletonMonoBehaviour<HTTPRequestManager> 
{
	public static string X_AUTH_TOKEN_KEY = "x-auth-token";

	public static string APP_NAME = "TANKS";

	[SerializeField]
	private string server_URL;

	[SerializeField]
	private byte maxConnectionPerServer = 4;

	[SerializeField]
	private bool keepAliveDefaultValue = true;

	[SerializeField]
	private bool isCachingDisabled = true;

	[SerializeField]
	private int maxConnectionIdleTime = 120;

	[SerializeField]
	private bool isCookiesEnabled = true;

	[SerializeField]
	private uint cookieJarSize = 10 * 1024 * 1024;

	[SerializeField]
	private bool enablePrivateBrowsing;

	[SerializeField]
	private int connectTimeout = 20;

	[SerializeField]
	private int requestTimeout = 60;

	[SerializeField]
	private bool isEnableProxy;

	[SerializeField]
	private string proxyUri;

	[SerializeField]
	private bool useDefaultCertificateVerifyer = true;

	private StringBuilder stringBuilderForURL;

	private bool wasLogin;

	public static event Action OnSuccessfulLogin;

	public static event Action<ErrorResponseMessage> OnResponseError;

	//----------------------- MAIN INFORMATION ------------------------//
	public string Server_URL
	{
		get
		{
			return server_URL;
		}
	}

	public StringBuilder StringBuilderForURL
	{
		get 
		{
			return stringBuilderForURL;
		}
	}

	public string XAuthToken
	{
		get
		{
			return CustomPlayerPrefs.GetString("x_auth_token", string.Empty);
		}
		set
		{
			CustomPlayerPrefs.SetString("x_auth_token", value, true);
		}
	}

	public string RefreshToken
	{
		get
		{
			return CustomPlayerPrefs.GetString("refresh_token", string.Empty);
		}
		set
		{
			CustomPlayerPrefs.SetString("refresh_token", value, true);
		}
	}

	public string FacebookToken
	{
		get
		{
			return CustomPlayerPrefs.GetString("facebook_token", string.Empty);
		}
		set
		{
			CustomPlayerPrefs.SetString("facebook_token", value, true);
		}
	}

	public string OwnerPlayerAccountID
	{
		get
		{
			return CustomPlayerPrefs.GetString("database_user_id", string.Empty);
		}
		set
		{
			CustomPlayerPrefs.SetString("database_user_id", value, true);
		}
	}

	public string AnonymousID
	{
		get
		{
			return CustomPlayerPrefs.GetString("anonymousId", string.Empty);
		}
		set
		{
			CustomPlayerPrefs.SetString("anonymousId", value, true);
		}
	}

	public string WebSocketToken
	{
		get;
		set;
	}

	protected override void Awake()
	{
		base.Awake();

		HTTPManager.Setup();

		HTTPManager.MaxConnectionPerServer = maxConnectionPerServer;
		HTTPManager.KeepAliveDefaultValue = keepAliveDefaultValue;
		HTTPManager.IsCachingDisabled = isCachingDisabled;
		HTTPManager.MaxConnectionIdleTime = TimeSpan.FromSeconds(maxConnectionIdleTime);
		HTTPManager.IsCookiesEnabled = isCookiesEnabled;
		HTTPManager.CookieJarSize = cookieJarSize;
		HTTPManager.EnablePrivateBrowsing = enablePrivateBrowsing;
		HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(connectTimeout);
		HTTPManager.RequestTimeout = TimeSpan.FromSeconds(requestTimeout);

		if (isEnableProxy)
		{
			HTTPManager.Proxy = new HTTPProxy(new Uri(proxyUri));
		}

		if (useDefaultCertificateVerifyer)
		{
			HTTPManager.DefaultCertificateVerifyer = new HTTPCustomSertificateVerifier();
			HTTPManager.UseAlternateSSLDefaultValue = true;
		}
	}

	private void OnEnable()
	{
		GameManager.OnGameLoaded += GameManager_OnGameLoaded;
		GameCenterManager.OnAuthentication += SocialManager_OnAuthentication;
	}

	private void OnDisable()
	{
		GameManager.OnGameLoaded -= GameManager_OnGameLoaded;
		GameCenterManager.OnAuthentication -= SocialManager_OnAuthentication;
	}
		
	public void AnonymousRegisterRequest(string nickname, Action<HTTPRequest, HTTPResponse> callback = null, Action<bool> resultCallback = null)
	{
		stringBuilderForURL = new StringBuilder(server_URL);
		stringBuilderForURL.Append("v1/login/");
		stringBuilderForURL.Append(APP_NAME);
		stringBuilderForURL.Append("/anonymous/register");

		CustomDebug.Log("Request URI: " + stringBuilderForURL.ToString());

		HTTPRequest requset = new HTTPRequest(new Uri(stringBuilderForURL.ToString()), HTTPMethods.Post, (request, response) => 
		{
			if (response != null)
			{
				if (CheckStates(request, response))
				{
					CustomDebug.Log("=======Login: " + response.StatusCode);
					LoginResponseMessage loginResponse = JsonConvert.DeserializeObject<LoginResponseMessage>(response.DataAsText);
						
					XAuthToken = loginResponse.tokenAccess;
					RefreshToken = loginResponse.tokenRefresh;
					OwnerPlayerAccountID = loginResponse.userId;
					AnonymousID = loginResponse.anonymousId;

					GetWebsocketToken();
						
					if (resultCallback != null)
					{
						resultCallback(true);
					}
				}
				else
				{
					if (resultCallback != null)
					{
						resultCallback(false);
					}
				}

				if (callback != null)
				{
					callback(request, response);
				}
			}
			else
			{
				if (resultCallback != null)
				{
					resultCallback(false);
				}
			}
		});

		requset.Send();
	}

	public void AnonymousLoginRequest(Action<bool> resultCallback = null)
	{
		stringBuilderForURL = new StringBuilder(server_URL);
		stringBuilderForURL.Append("v1/login/");
		stringBuilderForURL.Append(APP_NAME);
		stringBuilderForURL.Append("/anonymous/login");

		CustomDebug.Log("Request anonimous login URI: " + stringBuilderForURL.ToString());

		HTTPRequest requset = new HTTPRequest(new Uri(stringBuilderForURL.ToString()), HTTPMethods.Post, (request, response) => 
		{
			CustomDebug.Log("LOGIN ANONYMOUS: " + (response != null ? response.StatusCode.ToString() : "NO RESPONSE"));

			if (CheckStates(request, response))
			{
				LoginResponseMessage loginResponse = JsonConvert.DeserializeObject<LoginResponseMessage>(response.DataAsText);

				XAuthToken = loginResponse.tokenAccess;
				RefreshToken = loginResponse.tokenRefresh;
				OwnerPlayerAccountID = loginResponse.userId;

				GetWebsocketToken();

				if (resultCallback != null)
				{
					resultCallback(true);
				}
			}
			else
			{
				if (resultCallback != null)
				{
					resultCallback(false);
				}
			}
		});

		requset.AddField("anonymousId", AnonymousID);

		requset.Send();
	}

	private void UpdateTokens(Action<bool> resultCallback)
	{
		stringBuilderForURL = new StringBuilder(server_URL);
		stringBuilderForURL.Append("v1/get-new-tokens/");
		stringBuilderForURL.Append(RefreshToken);
		stringBuilderForURL.Append("/");
		stringBuilderForURL.Append(APP_NAME);

		CustomDebug.Log("Request URI: " + server_URL + "v1/get-new-tokens");

		HTTPRequest requset = new HTTPRequest(new Uri(stringBuilderForURL.ToString()), HTTPMethods.Get, (request, response) => 
		{
			if (CheckStates(request, response, false))
			{
				CustomDebug.Log("=======Update tokens: " + response.StatusCode);
				LoginResponseMessage loginResponse = JsonConvert.DeserializeObject<LoginResponseMessage>(response.DataAsText);

				XAuthToken = loginResponse.tokenAccess;
				RefreshToken = loginResponse.tokenRefresh;
				OwnerPlayerAccountID = loginResponse.userId;

				GetWebsocketToken();

				SingletonMonoBehaviour<AccountManager>.Instance.IsNeedDefaultInitialize = loginResponse.isRegistration;

				if (resultCallback != null)
				{
					resultCallback(true);
				}
			}
			else
			{
				if (response != null)
				{
					CustomDebug.LogError(response.DataAsText);

					ErrorResponseMessage errorResponse = JsonConvert.DeserializeObject<ErrorResponseMessage>(response.DataAsText);

					if (OnResponseError != null)
					{
						OnResponseError(errorResponse);
					}
				}

				if (resultCallback != null)
				{
					resultCallback(false);
				}
			}
		});

		requset.Send();
	}

	public void LoginOrJoinWithGamecenterRequest(Action<bool> resultCallback = null, bool isJoin = false)
	{
		stringBuilderForURL = new StringBuilder(server_URL);

		string secondPartOfURL = isJoin ? "v1/login/TANKS/game-center/join" : "v1/login/TANKS/game-center/login";

		stringBuilderForURL.Append(secondPartOfURL);

		CustomDebug.Log("Gamecenter URI: " + stringBuilderForURL.ToString());

		if (SingletonMonoBehaviour<SocialManager>.Instance.IsAuthenticated)
		{
			List<string> friendIds = new List<string>();

			foreach (var friend in Social.localUser.friends)
			{
				friendIds.Add(friend.id);
			}

			var friends = friendIds.ToArray();
			string gameCenterId = string.Empty;

			#if UNITY_IOS
			gameCenterId = Social.localUser.id;
			#endif

			HTTPRequest requset = new HTTPRequest(new Uri(stringBuilderForURL.ToString()), HTTPMethods.Post, (request, response) => 
			{
				if (CheckStates(request, response))
				{
					if (isJoin)
					{
						AnonymousID = string.Empty;
					}
						
					CustomDebug.Log("Gamecenter login response: " + response.StatusCode);
					LoginResponseMessage loginResponse = JsonConvert.DeserializeObject<LoginResponseMessage>(response.DataAsText);

					XAuthToken = loginResponse.tokenAccess;
					RefreshToken = loginResponse.tokenRefresh;
					OwnerPlayerAccountID = loginResponse.userId;

					GetWebsocketToken();

					if (resultCallback != null)
					{
						resultCallback(true);
					}
				}
				else
				{
					if (response != null)
					{
						CustomDebug.LogError(response.DataAsText);

						ErrorResponseMessage errorResponse = JsonConvert.DeserializeObject<ErrorResponseMessage>(response.DataAsText);

						if (OnResponseError != null)
						{
							OnResponseError(errorResponse);
						}
					}

					if (resultCallback != null)
					{
						resultCallback(false);
					}	
				}
			});

			requset.AddField("friends", JsonConvert.SerializeObject(friends));
			requset.AddField("gameCenterId", gameCenterId);
			requset.SetHeader(X_AUTH_TOKEN_KEY, XAuthToken);

			requset.Send();
		}
		else
		{
			if (resultCallback != null)
			{
				resultCallback(false);
			}
		}
	}

	public void TryRegisterNewUser(Action<bool> resultCallback)
	{
		CustomDebug.Log("MyTag register 1");
		LoginOrJoinWithGamecenterRequest((result) =>
		{
			if (result)
			{
				CustomDebug.Log("MyTag register 2.1");
				CustomDebug.Log("MyTag Autologin with gamecenter successfull!!!");

				if (resultCallback != null)
				{
					resultCallback(true);
				}
			}
			else
			{
				CustomDebug.Log("MyTag register 2.2");
				AnonymousRegisterRequest(string.Empty, null, (success) => 
				{
					if (success)
					{
						CustomDebug.Log("MyTag register 2.3");
						CustomDebug.Log("MyTag Autologin with anonymos successfull!!!");

						if (resultCallback != null)
						{
							resultCallback(true);
						}
					}
					else
					{
						CustomDebug.Log("MyTag register 2.4");

						if (resultCallback != null)
						{
							resultCallback(false);
						}
					}
				});
			}
		}, false);
	}

	public void LoginWithFacebookRequest(Action<HTTPRequest, HTTPResponse> callback = null, Action<bool> resultCallback = null)
	{
		stringBuilderForURL = new StringBuilder(server_URL); 				
		stringBuilderForURL.Append("v1/login/TANKS/facebook/login?fbToken=");
		stringBuilderForURL.Append(FacebookToken);

		CustomDebug.Log("Facebook URI: " + stringBuilderForURL.ToString().Split('?')[0]);

		HTTPRequest requset = new HTTPRequest(new Uri(stringBuilderForURL.ToString()), HTTPMethods.Get, (request, response) => 
		{
			CustomDebug.Log("Facebook login response: " + (response != null ? response.StatusCode.ToString() : "NO RESPONSE"));

			if (CheckStates(request, response))
			{
				if (callback != null)
				{
					callback(request, response);
				}

				LoginResponseMessage loginResponse = JsonConvert.DeserializeObject<LoginResponseMessage>(response.DataAsText);

				XAuthToken = loginResponse.tokenAccess;
				RefreshToken = loginResponse.tokenRefresh;
				OwnerPlayerAccountID = loginResponse.userId;

				if (loginResponse.tokenAccess != null)
				{
					if (resultCallback != null)
					{
						resultCallback(true);
					}

					CustomDebug.Log("------------Login with Facebook");
					GetWebsocketToken();
				}
				else
				{
					if (resultCallback != null)
					{
						resultCallback(false);
					}
				}
			}
			else
			{
				if (resultCallback != null)
				{
					resultCallback(false);
				}
			}
		});

		requset.Send();
	}

	public void JoinFacebookAccountRequest(Action<HTTPRequest, HTTPResponse> callback = null)
	{
		stringBuilderForURL = new StringBuilder(server_URL); 	
		stringBuilderForURL.Append("v1/login/TANKS/facebook/join?fbToken=");
		stringBuilderForURL.Append(FacebookToken);

		CustomDebug.Log("JOIN FACEBOOK URI: " + stringBuilderForURL.ToString().Split('?')[0]);

		HTTPRequest requset = new HTTPRequest(new Uri(stringBuilderForURL.ToString()), HTTPMethods.Get, (request, response) => 
		{
			CustomDebug.Log("Facebook join response: " + (response != null ? response.StatusCode.ToString() : "NO RESPONSE"));
			if (CheckStates(request, response, false))
			{
				if (callback != null)
				{
					callback(request, response);
				}

				LoginResponseMessage loginResponse = JsonConvert.DeserializeObject<LoginResponseMessage>(response.DataAsText);

				XAuthToken = loginResponse.tokenAccess;
				RefreshToken = loginResponse.tokenRefresh;
				OwnerPlayerAccountID = loginResponse.userId;

				GetWebsocketToken();
			}
			else if (response != null)
			{
				CustomDebug.LogError(response.DataAsText);

				ErrorResponseMessage errorResponse = JsonConvert.DeserializeObject<ErrorResponseMessage>(response.DataAsText);

				if (OnResponseError != null)
				{
					OnResponseError(errorResponse);
				}
			}
		});

		requset.SetHeader(X_AUTH_TOKEN_KEY, XAuthToken);

		requset.Send();
	}

	private void GetWebsocketToken()
	{
		CustomDebug.Log("Request URI: " + server_URL + "v1/ws-token");

		HTTPRequest requset = new HTTPRequest(new Uri(server_URL + "v1/ws-token"), HTTPMethods.Get, (request, response) => 
		{
			if (CheckStates(request, response))
			{
				CustomDebug.Log("WEBSOCKET TOKEN REQUEST: " + response.StatusCode);
				Dictionary<string, string> wsTokenMessage = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.DataAsText);

				WebSocketToken = wsTokenMessage["tokenAccess"];

				if (OnSuccessfulLogin != null)
				{
					OnSuccessfulLogin();
				}
			}
		});

		requset.SetHeader(X_AUTH_TOKEN_KEY, XAuthToken);
		requset.Send();
	}

	public bool CheckStates(HTTPRequest request, HTTPResponse response, bool isNeedShowPopup = true)
	{
		bool result = false;

		switch (request.State)
		{
			// The request finished without any problem.
		case HTTPRequestStates.Finished:
			result = CheckStatusCode(request, response);
			if (result)
			{
				CustomDebug.Log("Request Finished Successfully! Status: " + response.StatusCode);
			}
			break;

			// The request finished with an unexpected error. The request's Exception property may contain more info about the error.
		case HTTPRequestStates.Error:
			CustomDebug.LogError("Request Finished with Error! "
				+ (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception"));
			break;

			// The request aborted, initiated by the user.
		case HTTPRequestStates.Aborted:
			CustomDebug.LogWarning("Request Aborted!");
			break;

			// Connecting to the server is timed out.
		case HTTPRequestStates.ConnectionTimedOut:
			CustomDebug.LogError("Connection Timed Out!");
			break;

			// The request didn't finished in the given time.
		case HTTPRequestStates.TimedOut:
			CustomDebug.LogError("Processing the request Timed Out!");
			break;
		}

		if (response != null && response.StatusCode == 401)
		{			
			ErrorResponseMessage errorResponse = JsonConvert.DeserializeObject<ErrorResponseMessage>(response.DataAsText);

			if (errorResponse.code == ErrorMessages.TOKEN_EXPRIED)
			{
				UpdateTokens((resultCallback) => 
				{	
					if (resultCallback)
					{
						request.SetHeader(X_AUTH_TOKEN_KEY, XAuthToken);
						if (request.Uri != new Uri(server_URL + "v1/ws-token"))
						{
							request.Send();
						}
					}	
					else
					{
						SingletonMonoBehaviour<AccountManager>.Instance.LogOutCurrentUser();
					}
				});		

				isNeedShowPopup = false;
			}
		}

		if (!result && isNeedShowPopup)
		{
			ShowErrorMessagePopup(request, response);
		}

		return result;
	}

	public void Initialize()
	{
		if (SingletonMonoBehaviour<DebugManager>.Instance.PlayWithoutNetwork)
		{
			GUIManager.InputEnableAfterDelay(1f, this);
		}

		if (!SingletonMonoBehaviour<DebugManager>.Instance.PlayWithoutNetwork)
		{
			if (XAuthToken.Equals(string.Empty))
			{
				TryRegisterNewUser((success) =>
				{
					if (success)
					{
						CustomDebug.Log("MyTag User register sucessfull!!!");
					}
					else
					{
						CustomDebug.Log("MyTag User register failed!!!");
					}
					GUIManager.InputEnableAfterDelay(1f, this);
				});
				CustomDebug.Log("FIRST LOGIN X_AUTH_TOKEN: " + XAuthToken);
			}
			else
			{
				CustomDebug.Log("X_AUTH_TOKEN: stored");
				GetWebsocketToken();
			}
		}
	}
		
	//----------------------- ADDITIONAL ------------------------//
	private bool CheckStatusCode(HTTPRequest request, HTTPResponse response)
	{
		bool result = false;

		if (response != null)
		{
			if (response.StatusCode >= 200 && response.StatusCode < 300)
			{
				result = true;
			}
		}
		else
		{
			CustomDebug.LogWarning("RESPONSE IS NULL");
		}

		return result;
	}

	//----------------------- ERRORS ------------------------//
	private void ShowErrorMessagePopup(HTTPRequest request, HTTPResponse response)
	{
		ErrorMessagePopup popup = GUIManager.ShowPopup(PopupType.ServerError) as ErrorMessagePopup;

		if (popup != null && response != null)
		{					
			if ((SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState == GameState.Game 
			     && SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.Multiplayer) 
				|| SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState != GameState.Game)
			{
				RestResponseErrorMessage restReponseMessage = JsonConvert.DeserializeObject<RestResponseErrorMessage>(response.DataAsText);

				popup.ErrorCode = "REST CODE: " + response.StatusCode;

				if (restReponseMessage != null)
				{
					popup.ErrorMassage = string.Format("{0}\n MESSAGE: {1}",
					                                    string.IsNullOrEmpty(restReponseMessage.message) ? "EMPTY MESSAGE IN DATA AS TEXT" : restReponseMessage.message,
					                                    string.IsNullOrEmpty(response.Message) ? "EMPTY MESSAGE IN RESPONSE" : response.Message);
				}
				else
				{
					CustomDebug.LogError("ERROR MESSAGE: " + response.DataAsText);
					popup.ErrorMassage = response.DataAsText;
				}

				popup.Show();
			}
		}
	}

	//----------------------- CALLBACK ------------------------//

	private void SocialManager_OnAuthentication(bool obj)
	{
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => Initialize(), 1f);
	}

	private void GameManager_OnGameLoaded()
	{
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => Initialize(), 1f);
	}

	//----------------------- MODIFY REDIRECT ------------------------//

	private bool OnBeforeRedirect(HTTPRequest req, HTTPResponse resp, Uri redirectUri)
	{
		if (req.MethodType == HTTPMethods.Post && resp.StatusCode == 302)
		{
			req.MethodType = HTTPMethods.Get;
			req.Clear();
		}

		return true;
	}
}
