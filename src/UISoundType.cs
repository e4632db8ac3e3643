public enum UISoundType
{
	Button,
	OkButton,
	CancelButton
}
