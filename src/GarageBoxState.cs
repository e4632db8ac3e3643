/// <summary>
/// None is zero, so a new Box starts in no state.
/// </summary>
public enum GarageBoxState
{
	None = 0,
	Waiting = 1,    //The green box display the 3 bucks you would pay to open the chest
	Timer = 2,  //Show the timer
	Open = 3    //Green chest can be pressed to open
}
