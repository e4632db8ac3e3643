/// <summary>
/// Network message with a driver's barrel angle, velocity and readiness to fire.
/// </summary>
public class BarrelTransformMessage : ActMessage {

    public string DriverID;
    public float Angle;
    public float Velocity;
    public bool IsReadyForShot;
}
