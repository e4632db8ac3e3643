public enum UpperCornerEffectType
{
	None,
	ShieldBarrier
}
