
/*
 * Plain data holder for a networked player's IDs, team, game flags, info object and tank type,
 * with no logic of its own.
 */
using UnityEngine;

public class DornevoNetworkPlayer
{
    public int ID { get; set; }

    public string UserID { get; set; }

    public bool InGame { get; set; }

    public bool IsFakeUser { get; set; }

    public bool CanBeMasterPlayer { get; set; }

    public string TeamID { get; set; }

    public int TeamNumber { get; set; }

    public object Info { get; set; }

    public int TankType { get; set; }
}
