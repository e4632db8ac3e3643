/*
 * Unity component that exposes the inspector-assigned list of tank entries making up one conquest
 * round.
 */
using System.Collections.Generic;

using UnityEngine;

public class ConquestRound : MonoBehaviour
{
    [SerializeField]
    private List<ConquestTankInfo> conquestTankInfos;
    
    public List<ConquestTankInfo> ConquestTankInfos
    {
        get
        {
            return conquestTankInfos;
        }
    }
}
