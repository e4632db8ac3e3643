/*
 * Sends lobby requests over a Socket.IO socket and logs what the server sends back.
 * StartConnecting registers the event listeners; until it runs, server "enter" and "invite" events
 * are not handled here. InviteToLobby, ConfirmInviteToLobby and EnterToLobbyMatch each emit one
 * message and pass the acknowledgement to SimpleCallBack, which only logs the payload. An "enter"
 * event from the server makes OnJoinPlayerToLobbyCallback emit "create" with no data.
 */
using System.Collections.Generic;
using BestHTTP.SocketIO;
using UnityEngine;

public class DornevoNetworkLobby : MonoBehaviour
{
    private const string LOBBY_MESSAGE_NAME = "lobby";
    private const string INVITE_EVENT_NAME = "invite";
    private const string ENTER_EVENT_NAME = "enter";
    private const string CREATE_LOBBY_MESSAGE_NAME = "create";

    private Socket socket;

    public DornevoNetworkLobby(Socket inSocket)
    {
        socket = inSocket;
    }

    public void StartConnecting()
    {  
        // Two handlers are registered for the same "enter" event name: one only logs, and the
        // other emits "create".
        socket.On(DornevoNetworkLobby.ENTER_EVENT_NAME, OnConfirmInviteToLobbyCallback);

        socket.On(DornevoNetworkLobby.INVITE_EVENT_NAME, OnInviteToLobbyCallback);

        socket.On(DornevoNetworkLobby.ENTER_EVENT_NAME, OnJoinPlayerToLobbyCallback);
    }

    public void InviteToLobby(string[] playerIDs)
    {
        string[] array = new string[1];

        // Only the first ID is forwarded. An empty playerIDs array throws IndexOutOfRangeException
        // before anything is sent.
        array[0] = playerIDs[0];

        Dictionary<string, object> inviteData = new Dictionary<string, object>();
        inviteData.Add("mode", "1vs1");
        inviteData.Add("players", array);

        CustomDebug.Log("playerIDs " + array[0]);
        socket.Emit(LOBBY_MESSAGE_NAME, SimpleCallBack, inviteData);
    }

    public void ConfirmInviteToLobby(string lobbyID)
    {
        CustomDebug.Log("LOBBY ID: " + lobbyID);

        Dictionary<string, object> enterToLobbyData = new Dictionary<string, object>();
        enterToLobbyData.Add("id", lobbyID);
        socket.Emit(ENTER_EVENT_NAME, SimpleCallBack, enterToLobbyData);
    }

    public void EnterToLobbyMatch()
    {
        socket.Emit(CREATE_LOBBY_MESSAGE_NAME, SimpleCallBack, null);
    }

    private void OnJoinPlayerToLobbyCallback(Socket socket, Packet packet, object[] args)
    {
        CustomDebug.Log("JOIN PLAYER TO LOBBY: " + packet.Payload);
        EnterToLobbyMatch();
    }

    private void OnInviteToLobbyCallback(Socket socket, Packet packet, object[] args)
    {
        CustomDebug.Log("INVITE TO LOBBY: " + packet.Payload);
    }

    private void OnConfirmInviteToLobbyCallback(Socket socket, Packet packet, object[] args)
    {
        CustomDebug.Log("CONFIRM INVITE TO LOBBY: " + packet.Payload);
    }

    private void SimpleCallBack(Socket socket, Packet packet, object[] args)
    {
        CustomDebug.Log("SIMPLE CALL BACK: " + packet.Payload);
    }
}
