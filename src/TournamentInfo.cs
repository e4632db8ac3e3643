using System;
using System.Collections.Generic;

[Serializable]
public class TournamentInfo
{
    public int number;
    public List<TournamentWaveInfo> tournamentWaveInfo = new List<TournamentWaveInfo>();
}
