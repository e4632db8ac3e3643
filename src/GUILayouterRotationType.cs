/// <summary>
/// Orientations a layouter applies to; Both is 0, the default.
/// </summary>
public enum GUILayouterRotationType
{
	Both = 0,
	Portrait = 1,
	Landscape = 2
}
