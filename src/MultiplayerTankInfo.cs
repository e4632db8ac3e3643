/*
 * Per-tank sync entry; Sync reads its transform, HP and fuel.
 */
using UnityEngine;

public class MultiplayerTankInfo {

    public string DriverID;
    public TankTransformMessage TankTransform;
    public BarrelTransformMessage BarrelTransform;
    public int HP;
    public float Fuel;
}
