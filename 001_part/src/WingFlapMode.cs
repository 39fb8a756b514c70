/// <summary>
/// Wing flap modes for flight situations such as hover, climb, dive, turns and rolls.
/// </summary>
public enum WingFlapMode
{
	None,
	IdleHover,
	Accelerating,
	Decelerating,
	Supersonic,
	Climb,
	Dive,
	HardTurnLeft,
	HardTurnRight,
	RollLeft,
	RollRight,
	BarrelRoll
}
