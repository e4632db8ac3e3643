public enum TimeState
{
	Undefined,
	Good,
	Cheated
}
