/*
 * Unity component that holds one inspector-set tank type and a cleverness value, exposed through
 * read-only properties for setting up conquest rounds.
 */
using UnityEngine;

public class ConquestTankInfo : MonoBehaviour
{
    [SerializeField]
    private TankType tankType;
    
    [SerializeField]
    private float cleverness;
    
    public TankType TankType
    {
        get
        {
            return tankType;
        }
    }
    
    public float Cleverness
    {
        get
        {
            return cleverness;
        }
    }
}
