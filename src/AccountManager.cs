using System;
using BestHTTP;
using Newtonsoft.Json;

public class AccountManager : SingletonMonoBehaviour<AccountManager>
{
	private const string USER_PATH = "v1/user/";
	private const string CHESTS_PATH = "v1/user/chests/";
	private const string FRIENDS_PATH = "v1/friends";
	private const string INVITES_PATH = "v1/friends/invites";

	public static event Action OnMultiplayerUserInitialized;

	private MultiplayerUser user = new MultiplayerUser();
	private MultiplayerUser[] friends = new MultiplayerUser[0];

	public MultiplayerUser User
	{
		get
		{
			return user;
		}
	}

	public MultiplayerUser[] Friends
	{
		get
		{
			return friends;
		}
	}

	public bool IsNeedDefaultInitialize
	{
		get;
		set;
	}

	private HTTPRequestManager RequestManager
	{
		get
		{
			return SingletonMonoBehaviour<HTTPRequestManager>.Instance;
		}
	}

	private void OnEnable()
	{
		HTTPRequestManager.OnSuccessfulLogin += HTTPRequestManager_OnSuccessfulLogin;
	}

	private void OnDisable()
	{
		HTTPRequestManager.OnSuccessfulLogin -= HTTPRequestManager_OnSuccessfulLogin;
	}

	public void LoadUser(Action callback = null)
	{
		SendRequest(USER_PATH + HTTPRequestManager.APP_NAME, HTTPMethods.Get, (request, response) =>
		{
			if (response != null && response.StatusCode >= 200 && response.StatusCode < 300)
			{
				user = JsonConvert.DeserializeObject<MultiplayerUser>(response.DataAsText) ?? user;

				if (IsNeedDefaultInitialize)
				{
					IsNeedDefaultInitialize = false;
					SendDefaultProgress();
				}

				if (OnMultiplayerUserInitialized != null)
				{
					OnMultiplayerUserInitialized();
				}
			}

			if (callback != null)
			{
				callback();
			}
		}, true);
	}

	public void LogOutCurrentUser()
	{
		RequestManager.XAuthToken = string.Empty;
		RequestManager.RefreshToken = string.Empty;
		RequestManager.OwnerPlayerAccountID = string.Empty;
		user = new MultiplayerUser();
		friends = new MultiplayerUser[0];
		RequestManager.Initialize();
	}

	public void GetTanksList(Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest("v1/tanks/" + HTTPRequestManager.APP_NAME, HTTPMethods.Get, callback, false);
	}

	public void GetChestList(Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest("v1/chests/" + HTTPRequestManager.APP_NAME, HTTPMethods.Get, callback, false);
	}

	public void GetWeaponsList(Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest("v1/weapons/" + HTTPRequestManager.APP_NAME, HTTPMethods.Get, callback, false);
	}

	public void StartChestTimer(string chestId, Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest(CHESTS_PATH + chestId + "/start", HTTPMethods.Post, callback, true);
	}

	public void ChestReductionByGems(string chestId, Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest(CHESTS_PATH + chestId + "/reduction/gems", HTTPMethods.Post, (request, response) => LoadUser(() => callback(request, response)), true);
	}

	public void ChestReductionByAds(string chestId, Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest(CHESTS_PATH + chestId + "/reduction/ads", HTTPMethods.Post, (request, response) => LoadUser(() => callback(request, response)), true);
	}

	public void GetFriendsList(Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest(FRIENDS_PATH, HTTPMethods.Get, (request, response) =>
		{
			friends = JsonConvert.DeserializeObject<MultiplayerUser[]>(response.DataAsText) ?? new MultiplayerUser[0];
			callback(request, response);
		}, false);
	}

	public void GetInvitesToFriends(Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest(INVITES_PATH, HTTPMethods.Get, callback, false);
	}

	public void SendInviteToFriends(string userId, Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest(INVITES_PATH, HTTPMethods.Post, callback, false, "friendId", userId);
	}

	public void ApproveInviteByUser(string inviteId, Action<HTTPRequest, HTTPResponse> callback)
	{
		SendRequest(INVITES_PATH + "/" + inviteId + "/approve", HTTPMethods.Post, callback, false);
	}

	private void SendDefaultProgress()
	{
		ProgressManager progressManager = SingletonMonoBehaviour<ProgressManager>.Instance;
		SendRequest(USER_PATH + HTTPRequestManager.APP_NAME + "/initialize", HTTPMethods.Post, null, false,
			"tanks", JsonConvert.SerializeObject(progressManager.OpenedTanks),
			"weapons", JsonConvert.SerializeObject(progressManager.OpenedWeapons));
	}

	private void SendRequest(string path, HTTPMethods method, Action<HTTPRequest, HTTPResponse> callback, bool isCallOnFailure, params string[] fields)
	{
		HTTPRequest request = new HTTPRequest(new Uri(RequestManager.Server_URL + path), method, (sentRequest, response) =>
		{
			bool isSuccess = RequestManager.CheckStates(sentRequest, response);

			if (callback != null && (isSuccess || isCallOnFailure))
			{
				callback(sentRequest, response);
			}
		});

		for (int i = 0; i + 1 < fields.Length; i += 2)
		{
			request.AddField(fields[i], fields[i + 1]);
		}

		request.SetHeader(HTTPRequestManager.X_AUTH_TOKEN_KEY, RequestManager.XAuthToken);
		request.Send();
	}

	private void HTTPRequestManager_OnSuccessfulLogin()
	{
		LoadUser();
	}
}
