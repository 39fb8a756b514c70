/// <summary>
/// List of potential visual states for timer count down.
/// </summary>
public enum TimerVisualState
{
	/// <summary>
	/// Timer is idle and not counting down with no visual changes.
	/// </summary>
	Idle,

	/// <summary>
	/// Timer is counting down, flashing/blinking yellow.
	/// </summary>
	FlashingYellow,

	/// <summary>
	/// Timer is counting down, flashing/blinking red.
	/// </summary>
	FlashingRed,

	/// <summary>
	/// Timer has reached zero, solid red color.
	/// </summary>
	SolidRed
}
