/// <summary>
/// Data shapes for a match payload: a match holds teams and players, and each player carries a
/// masterId and an isInGame flag. MultiplayerManager treats the player with the lowest masterId as
/// master and sets isInGame when the match starts.
/// </summary>
public class MultiplayerEventMatch {

    public string id;
    public string state;
    public bool rating;
    public string mode;
    public MultiplayerEventTeam[] teams;
    public MultiplayerEventPlayer[] players;
}

public class MultiplayerEventPlayer {

    public string id;
    public string socket;
    public object block;
    public object match;
    public string team;
    public bool fake;
    public PregameInfoMessage info;
    public int masterId;
    public bool isInGame;
}

public class MultiplayerEventTeam {

    public MultiplayerEventPlayer[] players;
    public string id;
    public int number;
}

public class ConnectInfo {

    public string id;
    public string socket;
    public string block;
    public MultiplayerEventMatch match;
}
