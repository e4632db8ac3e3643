/*
 * Unity component that exposes, read-only, the inspector-assigned list of conquest rounds for one
 * difficulty level.
 */
using System.Collections.Generic;

using UnityEngine;

public class ConquestDifficultyLevel : MonoBehaviour
{
    [SerializeField]
    private List<ConquestRound> conquestRounds;
    
    public List<ConquestRound> ConquestRounds
    {
        get
        {
            return conquestRounds;
        }
    }
}
