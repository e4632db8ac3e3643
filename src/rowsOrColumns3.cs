public enum rowsOrColumns3
{
	One = 1,
	Two = 2,
	Three = 3
}
