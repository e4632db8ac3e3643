/// <summary>
/// Collision target kinds; None is 0, and All is its own value 3.
/// </summary>
public enum CollideObjectType
{
	None = 0,
	Tank = 1,
	Terrain = 2,
	All = 3
}
