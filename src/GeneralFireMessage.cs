/*
 * Wraps a fire message together with the master's position and rotation.
 */
using UnityEngine;

public class GeneralFireMessage : ActMessage {

    public Vector3 MasterPosition;
    public Quaternion MasterRotation;
    public FireMessage FireMessage;
}
