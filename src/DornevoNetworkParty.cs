/*
 * Sends party requests over a BestHTTP Socket.IO socket and logs the party messages the server
 * pushes back. The socket comes from the constructor, and StartConnecting registers listeners for
 * the invite, revoke, joined and leave events, so it must run before those messages are handled.
 * Outgoing requests emit short event names with either a dictionary payload (create, confirm), the
 * raw ID array (invite, revoke) or null (leave), each with an acknowledgement callback. Only the
 * create acknowledgement raises a C# event, OnPartyCreated; every other callback just logs the
 * packet payload.
 */
using System;
using System.Collections.Generic;

using BestHTTP.SocketIO;

using UnityEngine;

public class DornevoNetworkParty: MonoBehaviour
{
    private const string INVITE_PARTY_EVENT_NAME = "inviteP";
    private const string REVOKE_PARTY_EVENT_NAME = "revokeP";

    private const string JOINED_PARTY_EVENT_NAME = "joinedP";
    private const string LEAVE_PARTY_EVENT_NAME = "leaveP";

    private const string CREATE_PARTY_EVENT_NAME = "createP";
    private const string CONFIRM_PARTY_EVENT_NAME = "confirmP";
    
    public static event Action OnPartyCreated;

    public static event Action<string> OnPlayerJoinedToMyParty;
    public static event Action<string> OnPlayerJoinedToParty;
    public static event Action<string[]> OnPlayerRevokedFormParty;
    public static event Action<int> OnPartyPlayersUpdate;
    
    Socket socket;
    
    string[] revokedPlayers = new string[0];

    /// <summary>
    /// Stores the socket that every later emit and listener registration uses.
    /// </summary>
    public DornevoNetworkParty(Socket inSocket)
    {
        this.socket = inSocket;
    }

    public void StartConnecting()
    {
        socket.On(INVITE_PARTY_EVENT_NAME, OnInviteToPartyCallback);
        socket.On(REVOKE_PARTY_EVENT_NAME, OnRevokeFromPartyCallback);
        
        socket.On(JOINED_PARTY_EVENT_NAME, OnJoinPlayerToPartyCallback);
        socket.On(LEAVE_PARTY_EVENT_NAME, OnLeavePlayerFromPartyCallback);
    }

    /// <summary>
    /// Sends the IDs wrapped as {"players": [...]}; only this request's acknowledgement raises
    /// OnPartyCreated.
    /// </summary>
    public void CreateParty(string[] playerIDs)
    {
        CustomDebug.Log("CreateParty. PlayerIDs: ");
        for (int i = 0; i < playerIDs.Length; i++)
        {
            CustomDebug.Log(i + " PlayerID: " + playerIDs[i]);
        }
        
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("players", playerIDs);
        socket.Emit(CREATE_PARTY_EVENT_NAME, OnCreatePartyCallback, dictionary);
    }
    
    /// <summary>
    /// Unlike CreateParty, the ID array goes to Emit directly rather than inside a dictionary.
    /// </summary>
    public void InviteToParty(string[] playerIDs)
    {
        CustomDebug.Log("Invite to party. PlayerIDs: ");
        for (int i = 0; i < playerIDs.Length; i++)
        {
            CustomDebug.Log(i + " PlayerID: " + playerIDs[i]);
        }
        
        socket.Emit(INVITE_PARTY_EVENT_NAME, SimpleCallBack, playerIDs);
    }
    
    public void RevokeFromParty(string[] playerIDs)
    {
        socket.Emit(REVOKE_PARTY_EVENT_NAME, SimpleCallBack, playerIDs);
        revokedPlayers = new string[playerIDs.Length];
        revokedPlayers = playerIDs;
    }

    /// <summary>
    /// Accepts an invitation by sending {"party": partyID} on the confirm event.
    /// </summary>
    public void ConfirmInviteToParty(string partyID)
    {
        CustomDebug.Log("PARTY ID: " + partyID);
        
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("party", partyID);
        socket.Emit(CONFIRM_PARTY_EVENT_NAME, OnConfirmInviteToPartyCallback, dictionary);
    }
    
    /// <summary>
    /// Emits the leave event with null as its argument; StartConnecting also listens on this same
    /// event name.
    /// </summary>
    public void LeaveParty()
    {
        socket.Emit(LEAVE_PARTY_EVENT_NAME, SimpleCallBack, null);
    }

    private void OnCreatePartyCallback(Socket socket, Packet packet, params object[] args)
    {
        CustomDebug.Log("CREATE PARTY CALLBACK: " + packet.Payload);

        // The null check skips the call when nothing has subscribed.
        if (OnPartyCreated != null)
        {
            OnPartyCreated();
        }
    }

    private void OnJoinPlayerToPartyCallback(Socket socket, Packet packet, params object[] args)
    {
        CustomDebug.Log("JOIN PLAYER TO PARTY: " + packet.Payload);
    }
    
    private void OnLeavePlayerFromPartyCallback(Socket socket, Packet packet, params object[] args)
    {
        CustomDebug.Log("LEAVE PLAYER FROM PARTY: " + packet.Payload);
    }
    
    private void OnInviteToPartyCallback(Socket socket, Packet packet, params object[] args)
    {
        CustomDebug.Log("INVITE TO PARTY: " + packet.Payload);
    }
    
    private void OnConfirmInviteToPartyCallback(Socket socket, Packet packet, params object[] args)
    {
        CustomDebug.Log("CONFIRM INVITE PARTY: " + packet.Payload);
    }
    
    private void OnRevokeFromPartyCallback(Socket socket, Packet packet, params object[] args)
    {
        CustomDebug.Log("REVOKE FROM PARTY: " + packet.Payload);
    }

    private void SimpleCallBack(Socket socket, Packet packet, params object[] args)
    {
        CustomDebug.Log("SIMPLE CALL BACK: " + packet.Payload);
    }
}
