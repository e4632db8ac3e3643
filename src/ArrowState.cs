public enum ArrowState
{
	Left,
	Right
}
