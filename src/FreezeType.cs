/// <summary>
/// Freeze effects; None (0) is the default, then CantMove and DecreaseSpeed.
/// </summary>
public enum FreezeType
{
	None = 0,
	CantMove = 1,
	DecreaseSpeed = 2
}
