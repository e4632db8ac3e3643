/// <summary>
/// Two cross-promotion kinds, Veltano (0) and TapDaq (1).
/// </summary>
public enum CrossPromoType
{
	Veltano = 0,
	TapDaq = 1
}
