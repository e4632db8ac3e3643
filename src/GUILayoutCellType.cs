/// <summary>
/// Layout cell sizing kinds; FixedSize is 0, the default.
/// </summary>
public enum GUILayoutCellType
{
	FixedSize = 0,
	Flexible = 1,
	RelativeFixedSize = 2
}
