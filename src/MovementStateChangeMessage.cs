/*
 * Network message with a tank's movement state, speed, position, rotation, route index and flip
 * flag.
 */
using UnityEngine;

public class MovementStateChangeMessage : ActMessage {

    public string DriverID;
    public int MovingStateType;
    public float Speed;
    public Vector3 Position;
    public Vector3 Rotation;
    public float eulerAngleZ;
    public int CurrentRoutIndex;
    public bool IsFliped;

    /// <summary>
    /// The value printed under the Rotation label is eulerAngleZ, and Speed and CurrentRoutIndex
    /// are left out.
    /// </summary>
    public override string ToString() {
        return string.Format("DriverID: {0}, MovingStateType: {1}, Position: {2}, Rotation: {3}, IsFliped: {4}", DriverID, MovingStateType, Position, eulerAngleZ, IsFliped);
    }
}
