/*
 * Network message for a shot: weapon drag ratio, angle, type and level, shooter transform, route
 * index, barrel angle and round.
 */
using UnityEngine;

public class FireMessage : ActMessage {

    public float WeaponDragRatio;
    public float WeaponAngle;
    public int WeaponType;
    public int WeaponLevel;
    public string DriverID;
    public Vector3 Position;
    public Quaternion Rotation;
    public int CurrentRoutIndex;
    public float BarrelAngle;
    public int RoundNumber;
}
