/// <summary>
/// Bezier control point modes; Free is 0, the default value.
/// </summary>
public enum BezierControlPointMode
{
	Free = 0,
	Aligned = 1,
	Mirrored = 2
}
