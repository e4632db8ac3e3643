/// <summary>
/// Anchor sides plus Center; Top is 0, the default value.
/// </summary>
public enum AnchorType
{
	Top = 0,
	Bottom = 1,
	Left = 2,
	Right = 3,
	Center = 4
}
