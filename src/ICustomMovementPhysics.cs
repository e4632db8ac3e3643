/// <summary>
/// Интерфейс внутренняя физика передвижения объектов
/// </summary>
public interface ICustomMovementPhysics
{
    /// <summary>
    /// All three collision callbacks take the same CollisionInfo type and return nothing, so any
    /// result must be applied inside the implementer.
    /// </summary>
    void HandleCollision(CollisionInfo collisionInfo);

    void StartCollision(CollisionInfo collisionInfo);

    void EndCollision(CollisionInfo collisionInfo);
}
