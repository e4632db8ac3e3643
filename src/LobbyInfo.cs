/*
 * Plain data for party and lobby payloads; LeavePartyInfo wraps its party under the _doc field.
 */
using System;

public class PartyInfo {

    public string host;
    public string id;
    public string state;
    public int limit;
    public string[] players;
}

public class LeavePartyInfo {
    public PartyInfo _doc;
}

public class LobbyInfo {

    public String host;
    public String _id;
    public String state;
    public String mode;
    public int playerCount;
    public String[] players;
}
