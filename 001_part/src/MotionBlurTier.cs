/// <summary>
/// The possible motion blur configurations used by the tiered rendering system.
/// </summary>
public enum MotionBlurTier
{
	/// <summary>
	/// Motion blur is disabled.
	/// </summary>
	Off,

	/// <summary>
	/// A subtle motion blur effect with a medium interval.
	/// </summary>
	Low,

	/// <summary>
	/// A moderate motion blur effect.
	/// </summary>
	Medium,

	/// <summary>
	/// A intense motion blur effect with a fast interval.
	/// </summary>
	High
}
