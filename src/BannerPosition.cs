/// <summary>
/// Six banner positions, from Top (0) through BottomRight (5).
/// </summary>
public enum BannerPosition
{
	Top = 0,
	Bottom = 1,
	TopLeft = 2,
	TopRight = 3,
	BottomLeft = 4,
	BottomRight = 5
}
