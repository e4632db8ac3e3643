public enum VibrationType
{
	None,
	Standard,
	Alert,
	Peek,
	Pop,
	Cancel,
	TryAgain,
	Failed,
	NotificationSuccess,
	NotificationWarning,
	NotificationError,
	ImpactLight,
	ImpactMedium,
	ImpactHeavy,
	Selection
}
