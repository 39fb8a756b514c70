/// <summary>
/// The states that clouds can take.
/// </summary>
public enum CloudTier
{
	/// <summary>
	/// Clouds are disabled.
	/// </summary>
	Off,

	/// <summary>
	/// Low quality general cloud rendering.
	/// </summary>
	Low,

	/// <summary>
	/// Medium quality general cloud rendering.
	/// </summary>
	Medium,

	/// <summary>
	/// High quality general cloud rendering.
	/// </summary>
	High,

	/// <summary>
	/// Very high quality general cloud rendering.
	/// </summary>
	VeryHigh
}
