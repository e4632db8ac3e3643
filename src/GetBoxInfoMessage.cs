/*
 * Request message naming a bonus box by ID, driver and type.
 */
using UnityEngine;

public class GetBoxInfoMessage : ActMessage {

    public int ID;
    public string driverID;
    public int Type;
}
