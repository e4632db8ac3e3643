/// <summary>
/// Layouter direction, Horizontal (0) or Vertical (1).
/// </summary>
public enum GUILayouterType
{
	Horizontal = 0,
	Vertical = 1
}
