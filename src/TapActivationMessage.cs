/*
 * Network message carrying a driver's weapon position, angle and velocity.
 */
using UnityEngine;

public class TapActivationMessage : ActMessage {

    public string DriverID;
    public Vector3 WeaponPosition;
    public float WeaponAngle;
    public float WeaponVelocity;
}
