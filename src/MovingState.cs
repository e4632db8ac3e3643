/// <summary>
/// Movement state: none, moving left or right, or braking.
/// </summary>
public enum MovingState
{
    None,
    MoveLeft,
    MoveRight,
    Braking,
}
