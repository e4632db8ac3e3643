/*
 * Builds and lays out a scrolling social panel of user cells: an optional search result, pending
 * friend invites, party members, and friends split into online and offline. After a successful
 * login, UpdateSocialInfo rebuilds the panel and schedules itself again every 60 seconds. Each
 * rebuild requests invites and friends, creates cells only for user ids not yet in
 * currentCellsDictionary, then fetches online status for the friend cells and repositions
 * everything. The layout stacks groups downward from the top of the screen, and each group is
 * pushed down by the rows above it plus a gap for every non-empty group above. Party and invite
 * events move existing cells between the lists and rerun the layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;

public class UniversalScreenSocialMenuCell : MonoBehaviour
{
    /// <summary>
    /// Prefix for every key in currentStatusDictionary. Inserts and lookups must both add it to the
    /// user id, or a friend lands in neither the online nor the offline group.
    /// </summary>
    private const string STATUS_PREFIX = "status_";

    public static Action OnSocialMenuUpdate;
    /// <summary>
    /// Raised after invites load, with true when at least one invite exists.
    /// </summary>
    public static Action<bool> OnInviteRefresh;

    [SerializeField]
    private tk2dUIItem searchBar;
    [SerializeField]
    private tk2dUIItem startSearchButton;
    [SerializeField]
    private tk2dTextMesh searchTextLabel;
    [SerializeField]
    private tk2dUIScrollView socialScrollView;
    [SerializeField]
    private GUILayoutCell rootScrollCell;
    [SerializeField]
    private SocialCell socialCellPrefab;
    [SerializeField]
    private GameObject socialFriendsLabelCellPrefab;
    [SerializeField]
    private GameObject socialRequestsLabelCellPrefab;
    [SerializeField]
    private float cellsInterval;
    [SerializeField]
    private float cellGroupsOffset = 30f;
    [SerializeField]
    private float cellsOffset;

    private HTTPRequestManager cachedRequestManager;
    private TouchScreenKeyboard keyboard;
    private MultiplayerUser foundUser;
    /// <summary>
    /// Replaced wholesale by every invites response.
    /// </summary>
    private List<InviteToFriends> invites = new List<InviteToFriends>();
    /// <summary>
    /// inviteCells, nowInPartyCells and friendCells each hold cells of one group; the event
    /// handlers move a cell from one list to another rather than creating a new cell.
    /// </summary>
    private List<SocialCell> inviteCells = new List<SocialCell>();
    private List<SocialCell> nowInPartyCells = new List<SocialCell>();
    private List<SocialCell> friendCells = new List<SocialCell>();
    /// <summary>
    /// User id to cell, for invite, friend and party cells. Entries stay when a cell changes group,
    /// which stops later refreshes from creating a second cell for the same user. The search result
    /// cell is not stored here.
    /// </summary>
    private Dictionary<string, SocialCell> currentCellsDictionary = new Dictionary<string, SocialCell>();
    /// <summary>
    /// Prefixed user id to the last reported state. A present key with a null state counts as
    /// offline.
    /// </summary>
    private Dictionary<string, StatusMessage> currentStatusDictionary = new Dictionary<string, StatusMessage>();
    /// <summary>
    /// Resolves the singleton on first use and reuses it afterwards.
    /// </summary>
    private HTTPRequestManager CachedRequestManager
    {
        get
        {
            if (cachedRequestManager == null)
            {
                cachedRequestManager = HTTPRequestManager.Instance;
            }

            return cachedRequestManager;
        }
    }
    private float scrollOffset;
    /// <summary>
    /// When set, the friend group is laid out by UpdateWithAddToBattleCell instead of the
    /// online/offline split. Joining a party clears it.
    /// </summary>
    private SocialCell addToBattleFriendCell;
    /// <summary>
    /// Null means there is no search row, which also removes that row and its group gap from the
    /// offsets of every group below.
    /// </summary>
    private SocialCell foundUserCell;
    private bool isPartyCreated;

    private void Start()
    {
        cellsInterval *= GameManager.RetinaMultiplier;
        cellsOffset *= GameManager.RetinaMultiplier;
        cellGroupsOffset *= GameManager.RetinaMultiplier;
    }

    private void UpdateSocialInfo()
    {
        InitializeSocialPanel();

        // Each run schedules the next one, so the rebuild repeats every 60 seconds.
        Scheduler.Instance.CallMethodWithDelay(this, () => { UpdateSocialInfo(); }, 60f);
    }

    private void CheckStatus()
    {
        // The callback is empty, so this refreshes currentStatusDictionary without repositioning
        // any cell.
        CheckUsersStatus((statusRequest, statusResponse) =>
        {
        });
    }

    private void InitializeSocialPanel()
    {
        // In offline debug play no requests are sent and the cells stay as they are.
        if (!DebugManager.Instance.PlayWithoutNetwork)
        {
            // The search result is built at once. Invite and friend cells are built in request
            // callbacks, so they appear later, in whichever order the responses arrive.
            InitializeSearchResults();
            InitializeInvites();
            InitializeFriends();
        }
    }

    private void UpdateAllPositions()
    {
        // UpdateSearchResultsPositions dereferences foundUserCell without a check.
        if (foundUserCell != null)
        {
            UpdateSearchResultsPositions();
        }

        UpdateInvitesPositions();
        UpdateFriendsPositions();
    }

    private void InitializeSearchResults()
    {
        // A new search result is only created when none is shown. StartSearchButton_OnClick
        // destroys the old one first, so each search replaces it.
        if (foundUser != null && foundUserCell == null)
        {
            foundUserCell = Instantiate(socialCellPrefab);

            bool alreadyFriend = false;

            // The result is marked as a friend when its id matches an entry in AccountManager's
            // Friends array.
            for (int i = 0; i < AccountManager.Instance.Friends.Length; i++)
            {
                if (AccountManager.Instance.Friends[i]._id == foundUser._id)
                {
                    alreadyFriend = true;
                    break;
                }
            }

            foundUserCell.Init(foundUser, alreadyFriend ? SocialCellState.Friend : SocialCellState.SearchResult);

            foundUserCell.transform.parent = socialScrollView.contentContainer;
            foundUserCell.transform.localScale = Vector3.one;
        }
    }

    private void InitializeInvites()
    {
        AccountManager.Instance.GetInvitesToFriends((request, response) =>
        {
            // Existing cells are kept. Only invites from ids without any cell get a new cell.
            invites = JsonConvert.DeserializeObject<List<InviteToFriends>>(response.DataAsText);

            if (OnInviteRefresh != null)
            {
                OnInviteRefresh(invites.Count > 0);
            }

            for (int i = 0; i < invites.Count; i++)
            {
                // A user who already has a cell in any group gets no invite cell.
                if (!currentCellsDictionary.ContainsKey((invites[i].friend._id)))
                {
                    SocialCell inviteCell = Instantiate(socialCellPrefab);

                    // The invite's own id is passed along with the sender.
                    inviteCell.Init(invites[i].friend, SocialCellState.Invite, invites[i]._id);

                    inviteCell.transform.parent = socialScrollView.contentContainer;
                    inviteCell.transform.localScale = Vector3.one;

                    inviteCells.Add(inviteCell);
                    currentCellsDictionary.Add(invites[i].friend._id, inviteCell);
                }
            }
        });
    }

    private void InitializeFriends()
    {
        AccountManager.Instance.GetFriendsList((request, response) =>
        {
            // Builds cells from AccountManager.Instance.Friends, read inside the callback.
            for (int i = 0; i < AccountManager.Instance.Friends.Length; i++)
            {
                if (!currentCellsDictionary.ContainsKey((AccountManager.Instance.Friends[i]._id)))
                {
                    SocialCell friendCell = Instantiate(socialCellPrefab);

                    friendCell.Init(AccountManager.Instance.Friends[i], SocialCellState.Friend);

                    friendCell.transform.parent = socialScrollView.contentContainer;
                    friendCell.transform.localScale = Vector3.one;

                    friendCells.Add(friendCell);
                    currentCellsDictionary.Add(AccountManager.Instance.Friends[i]._id, friendCell);
                }
            }

            // Must come after the cells are added, because CheckUsersStatus sends the ids in
            // friendCells. Layout waits for the status reply so the online/offline split has data.
            CheckUsersStatus((statusRequest, statusResponse) =>
            {
                UpdateAllPositions();
            });
        });
    }

    private void UpdateSearchResultsPositions()
    {
        // Starts at the top edge of the screen in GUI units, then moves down by the top margin.
        // Example: a height of 1000, GuiScale 1 and cellsOffset 40 give y = 460.
        Vector3 offset = (Vector3.up * ((Screen.height / 2f) * GUIManager.GuiScale));
        offset += (Vector3.down * cellsOffset);

        foundUserCell.transform.localPosition = offset;

        foundUserCell.EnableTitleByState(true, SocialCellState.SearchResult);
    }

    private void UpdateInvitesPositions()
    {
        for (int i = 0; i < inviteCells.Count; i++)
        {
            // Invite i sits below the margin, below one search row and its gap when a search
            // result exists, and i rows down. Example: height 1000, cellsOffset 40, cellsInterval
            // 100, cellGroupsOffset 30, with a search result: invite 0 sits at 500 - 40 - 100 - 30
            // = 330 and invite 1 at 230.
            Vector3 offset = (Vector3.up * ((Screen.height / 2f) * GUIManager.GuiScale));
            offset += (Vector3.down * cellsOffset);
            offset += foundUserCell != null ? 
                Vector3.down * cellsInterval : Vector3.zero;
            offset += (Vector3.down * cellsInterval * i);
            offset += foundUserCell != null ? 
                Vector3.down * cellGroupsOffset : Vector3.zero;

            inviteCells[i].transform.localPosition = offset;

            // Only the first cell of a group shows the group header.
            inviteCells[i].EnableTitleByState(i == 0, SocialCellState.Invite);
        }
    }

    private void UpdateFriendsPositions()
    {
        List<SocialCell> onlineCells = new List<SocialCell>();
        List<SocialCell> offlineCells = new List<SocialCell>();

        for (int i = 0; i < friendCells.Count; i++)
        {
            // A friend with no status entry goes in neither list, so the normal layout below does
            // not move it.
            if (currentStatusDictionary.ContainsKey(STATUS_PREFIX + friendCells[i].Id))
            {
                if (currentStatusDictionary[STATUS_PREFIX + friendCells[i].Id] != null)
                {
                    onlineCells.Add(friendCells[i]);
                }
                else
                {
                    offlineCells.Add(friendCells[i]);
                }
            }
        }

        // Party cells sit below the search and invite rows, with a gap for each of those groups
        // that is non-empty.
        for (int i = 0; i < nowInPartyCells.Count; i++)
        {
            Vector3 offset = (Vector3.up * ((Screen.height / 2f) * GUIManager.GuiScale));
            offset += (Vector3.down * cellsOffset);
            offset += foundUserCell != null ?
                Vector3.down * cellsInterval : Vector3.zero;
            offset += (Vector3.down * cellsInterval * i);
            offset += (Vector3.down * inviteCells.Count * cellsInterval);
            offset += foundUserCell != null ? 
                Vector3.down * cellGroupsOffset : Vector3.zero;
            offset += inviteCells.Count > 0 ? 
                Vector3.down * cellGroupsOffset : Vector3.zero;

            nowInPartyCells[i].transform.localPosition = offset;

            nowInPartyCells[i].EnableTitleByState(i == 0, SocialCellState.NowInParty);
        }

        // Normal mode: online friends first, then offline friends.
        if (addToBattleFriendCell == null)
        {
            for (int i = 0; i < onlineCells.Count; i++)
            {
                Vector3 offset = (Vector3.up * ((Screen.height / 2f) * GUIManager.GuiScale));
                offset += (Vector3.down * cellsOffset);
                offset += foundUserCell != null ?
                    Vector3.down * cellsInterval : Vector3.zero;
                offset += (Vector3.down * cellsInterval * i);
                offset += (Vector3.down * inviteCells.Count * cellsInterval);
                offset += (Vector3.down * nowInPartyCells.Count * cellsInterval);
                offset += foundUserCell != null ? 
                    Vector3.down * cellGroupsOffset : Vector3.zero;
                offset += inviteCells.Count > 0 ? 
                    Vector3.down * cellGroupsOffset : Vector3.zero;
                offset += nowInPartyCells.Count > 0 ? 
                    Vector3.down * cellGroupsOffset : Vector3.zero;

                onlineCells[i].transform.localPosition = offset;

                onlineCells[i].EnableTitleByState(i == 0, SocialCellState.Friend);
                // Re-inits with a null user, choosing FriendInGame when the status has a lobby,
                // match or party, and Friend otherwise.
                onlineCells[i].Init(null, 
                    currentStatusDictionary[STATUS_PREFIX + onlineCells[i].Id].lobby != null
                        || currentStatusDictionary[STATUS_PREFIX + onlineCells[i].Id].match != null
                        || currentStatusDictionary[STATUS_PREFIX + onlineCells[i].Id].party != null
                        ? 
                        SocialCellState.FriendInGame : SocialCellState.Friend);
            }

            // Offline rows also skip past all online rows and the online group's gap.
            for (int i = 0; i < offlineCells.Count; i++)
            {
                Vector3 offset = (Vector3.up * ((Screen.height / 2f) * GUIManager.GuiScale));
                offset += (Vector3.down * cellsOffset);
                offset += foundUserCell != null ? 
                    Vector3.down * cellsInterval : Vector3.zero;
                offset += (Vector3.down * cellsInterval * i);
                offset += (Vector3.down * inviteCells.Count * cellsInterval);
                offset += (Vector3.down * nowInPartyCells.Count * cellsInterval);
                offset += (Vector3.down * onlineCells.Count * cellsInterval);
                offset += foundUserCell != null ? 
                    Vector3.down * cellGroupsOffset : Vector3.zero;
                offset += inviteCells.Count > 0 ? 
                    Vector3.down * cellGroupsOffset : Vector3.zero;
                offset += nowInPartyCells.Count > 0 ? 
                    Vector3.down * cellGroupsOffset : Vector3.zero;
                offset += onlineCells.Count > 0 ? 
                    Vector3.down * cellGroupsOffset : Vector3.zero;

                offlineCells[i].transform.localPosition = offset;

                offlineCells[i].EnableTitleByState(i == 0, SocialCellState.FriendOffline);
                offlineCells[i].Init(null, SocialCellState.FriendOffline);
            }
        }

        else
        {
            UpdateWithAddToBattleCell(addToBattleFriendCell);
        }

        // Content length is twice the top margin minus the screen height, plus all rows and group
        // gaps. Example: height 1000, cellsOffset 40, five friends at interval 100 and nothing
        // else gives 80 - 1000 + 500 = -420, which is negative while the rows fit on screen.
        float endPosition = (2 * cellsOffset) - (Screen.height * GUIManager.GuiScale);
        endPosition += foundUserCell != null ? cellsInterval : 0;
        endPosition += friendCells.Count * cellsInterval;
        endPosition += inviteCells.Count * cellsInterval;
        endPosition += nowInPartyCells.Count * cellsInterval;
        endPosition += foundUserCell != null ? 
            cellGroupsOffset : 0;
        endPosition += inviteCells.Count > 0 ? 
            cellGroupsOffset : 0;
        endPosition += nowInPartyCells.Count > 0 ? 
            cellGroupsOffset : 0;

        socialScrollView.contentLength = endPosition;
    }

    private void UpdateWithAddToBattleCell(SocialCell targetCell)
    {
        // Stays 0 when the target is not among friendCells.
        int cellIndex = 0;

        for (int i = 0; i < friendCells.Count; i++)
        {
            if (friendCells[i] == addToBattleFriendCell)
            {
                cellIndex = i;
                break;
            }
        }

        // In this mode friends are laid out in list order, with no online/offline split, below the
        // party group.
        for (int i = 0; i < friendCells.Count; i++)
        {
            Vector3 offset = (Vector3.up * ((Screen.height / 2f) * GUIManager.GuiScale));
            offset += (Vector3.down * cellsOffset);
            offset += foundUserCell != null ? 
                Vector3.down * cellsInterval : Vector3.zero;
            offset += (Vector3.down * cellsInterval * i);
            offset += (Vector3.down * inviteCells.Count * cellsInterval);
            offset += (Vector3.down * nowInPartyCells.Count * cellsInterval);
            offset += foundUserCell != null ? 
                Vector3.down * cellGroupsOffset : Vector3.zero;
            offset += inviteCells.Count > 0 ? 
                Vector3.down * cellGroupsOffset : Vector3.zero;
            offset += nowInPartyCells.Count > 0 ? 
                Vector3.down * cellGroupsOffset : Vector3.zero;

            // Cells after the selected one move down by one group gap, opening a space under it.
            if (i > cellIndex)
            {
                offset += (Vector3.down * cellGroupsOffset);
            }

            friendCells[i].transform.localPosition = offset;

            friendCells[i].EnableTitleByState(i == 0, SocialCellState.Friend);

            // Every other friend is reset to Friend; the selected cell keeps its current state.
            if (i != cellIndex)
            {
                friendCells[i].Init(null, SocialCellState.Friend);
            }
        }
    }

    private void SearchBar_OnClick()
    {
        // Reopens with the previous text, so the search query is kept between taps.
        keyboard = TouchScreenKeyboard.Open(keyboard != null ? keyboard.text : string.Empty);
    }

    private void StartSearchButton_OnClick()
    {
        // Removes the old result and closes up the layout while the new request is pending.
        if (foundUserCell != null)
        {
            Destroy(foundUserCell.gameObject);
            foundUserCell = null;
        }

        UpdateAllPositions();

        // An empty name is sent when the keyboard was never opened.
        string username = keyboard != null ? keyboard.text : string.Empty;

        SendFindUserRequest(username, (request, response) =>
        {
            // The rebuild creates the new result cell from the foundUser that the request just
            // set.
            InitializeSocialPanel();
            UpdateAllPositions();
        });
    }

    private void SocialCell_OnInviteApprove(SocialCell inviteCell)
    {
        // Only cells tracked by id move to the friend group, and they keep their dictionary entry.
        if (currentCellsDictionary.ContainsValue(inviteCell))
        {
            inviteCells.Remove(inviteCell);
            inviteCell.Init(null, SocialCellState.Friend);
            friendCells.Add(inviteCell);
        }

        // The following friend fetch skips this user, because the id is already in the dictionary.
        InitializeSocialPanel();
    }

    private void SocialCell_OnAddToBattleModeActive(SocialCell targetCell)
    {
        // Switches the friend layout to add-to-battle mode until a player joins a party.
        addToBattleFriendCell = targetCell;
        UpdateWithAddToBattleCell(addToBattleFriendCell);
    }

    private void HTTPRequestManager_OnSuccessfulLogin()
    {
        UpdateSocialInfo();
        // Runs an extra status request with whatever friendCells holds at this moment, which may
        // be empty.
        CheckStatus();
    }

    private void GUIOrientationManager_OnDeviceOrientationChanged
        (GUILayouterRotationType rotationType)
    {
        UpdateAllPositions();
        // Scrolls back to the top after the layout changes.
        socialScrollView.contentContainer.transform.localPosition = Vector3.zero;
    }

    private void SocialCell_OnPartyEvent(string id)
    {
    }

    private void DornevoNetwork_OnPartyCreated()
    {
        isPartyCreated = true;
    }

    private void DornevoNetwork_OnPlayerJoinedToMyParty(string playerId)
    {
        // Only players who already have a cell move to the party group. Any join leaves
        // add-to-battle mode.
        if (currentCellsDictionary.ContainsKey(playerId))
        {
            addToBattleFriendCell = null;

            friendCells.Remove(currentCellsDictionary[playerId]);
            currentCellsDictionary[playerId].Init(null, SocialCellState.NowInMyParty);
            nowInPartyCells.Add(currentCellsDictionary[playerId]);
        }

        UpdateAllPositions();
    }

    private void DornevoNetwork_OnPlayerJoinedToParty(string playerId)
    {
        if (currentCellsDictionary.ContainsKey(playerId))
        {
            addToBattleFriendCell = null;

            friendCells.Remove(currentCellsDictionary[playerId]);
            // Same as joining my party, but with the NowInParty state.
            currentCellsDictionary[playerId].Init(null, SocialCellState.NowInParty);
            nowInPartyCells.Add(currentCellsDictionary[playerId]);
        }

        UpdateAllPositions();
    }

    private void DornevoNetwork_OnPlayerRevokedFormParty(string[] playerIds)
    {
        // Revoked players go back to the end of the friend list.
        for (int i = 0; i < playerIds.Length; i++)
        {
            if (currentCellsDictionary.ContainsKey(playerIds[i]))
            {
                nowInPartyCells.Remove(currentCellsDictionary[playerIds[i]]);
                currentCellsDictionary[playerIds[i]].Init(null, SocialCellState.Friend);
                friendCells.Add(currentCellsDictionary[playerIds[i]]);
            }
        }

        UpdateAllPositions();
    }

    #region Server communication

    private void SendFindUserRequest(string username, Action<HTTPRequest, HTTPResponse> callback = null)
    {
        StringBuilder builder = new StringBuilder(CachedRequestManager.Server_URL);
        // The nickname is appended exactly as given.
        builder.Append("v1/users?nickname=");
        builder.Append(username);

        HTTPRequest searchUserRequest = new HTTPRequest(
            new Uri(builder.ToString()), HTTPMethods.Get, (request, response) => 
            {
                if (HTTPRequestManager.Instance.CheckStates(request, response, true))
                {
                    // Only a 200 response sets foundUser and runs the callback. Any other status
                    // is just logged.
                    if (response.StatusCode == 200)
                    {
                        GetMultiplayerUserMessage searchResult = 
                            JsonConvert.DeserializeObject<GetMultiplayerUserMessage>(response.DataAsText);

                        foundUser = searchResult.user;

                        if (callback != null)
                        {
                            callback(request, response);
                        }
                    }
                    else
                    {
                        CustomDebug.LogWarning("User not found on server");
                    }
                }
            });

        searchUserRequest.AddHeader(HTTPRequestManager.X_AUTH_TOKEN_KEY, 
            CachedRequestManager.XAuthToken);

        searchUserRequest.Send();
    }

    private void CheckUsersStatus(Action<HTTPRequest, HTTPResponse> callback = null)
    {
        StringBuilder builder = new StringBuilder(CachedRequestManager.Server_URL);
        builder.Append("v1/users/active");

        // POSTs a JSON array of friend ids and expects back an array of id/state pairs.
        HTTPRequest getStatusRequest = new HTTPRequest(
            new Uri(builder.ToString()), HTTPMethods.Post, (request, response) => 
            {
                if (CachedRequestManager.CheckStates(request, response, true))
                {
                    StatusUserMessage[] status =
                        JsonConvert.DeserializeObject<StatusUserMessage[]>(response.DataAsText);

                    // Upserts each state under its prefixed id. Ids missing from the reply keep
                    // their old entry.
                    for (int i = 0; i < status.Length; i++)
                    {
                        if (currentStatusDictionary.ContainsKey(STATUS_PREFIX + status[i]._id))
                        {
                            currentStatusDictionary[STATUS_PREFIX + status[i]._id] = status[i].state;
                        }

                        else
                        {
                            currentStatusDictionary.Add(STATUS_PREFIX + status[i]._id, status[i].state);
                        }
                    }

                    // The callback runs only when CheckStates passes, so a failed status request
                    // leaves the layout untouched.
                    if (callback != null)
                    {
                        callback(request, response);
                    }
                }
            });

        // The id list is taken when the request is built, so friends added later are not included
        // in this request.
        string[] userIds = new string[friendCells.Count];

        for (int i = 0; i < friendCells.Count; i++)
        {
            userIds[i] = friendCells[i].Id;
        }

        getStatusRequest.AddHeader(HTTPRequestManager.X_AUTH_TOKEN_KEY, 
            CachedRequestManager.XAuthToken);
        getStatusRequest.AddHeader("Content-Type", "application/json");
        getStatusRequest.RawData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(userIds));

        getStatusRequest.Send();
    }

    #endregion
}
