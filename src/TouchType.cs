public enum TouchType
{
	None,
	Tap,
	Swipe,
	Zoom,
	Target,
	TankControl
}
