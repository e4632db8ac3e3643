/*
 * Bonus box message; CreateBonusBox matches its Type against a prefab's bonus type.
 */
using UnityEngine;

public class BoxInfoMessage : ActMessage {

    public int ID;
    public string driverID;
    public Vector3 Position;
    public int Type;
    public bool isRegular;
}
