/*
 * Small act messages: a driver ID, and a user's online flag sent under key 1000.
 */
using UnityEngine;

public class DriverIDMessage : ActMessage {

    public string DriverID;
}

public class PlayerOnlineMessage : ActMessage {

    public string UserID;
    public bool IsOnline;
}
