/// <summary>
/// The possible bloom configurations used by the tiered rendering system.
/// </summary>
public enum BloomTier
{
	/// <summary>
	/// Bloom is disabled.
	/// </summary>
	None,

	/// <summary>
	/// A subtle bloom effect with a medium scatter.
	/// </summary>
	Low,

	/// <summary>
	/// A moderate bloom effect.
	/// </summary>
	Medium,

	/// <summary>
	/// A intense bloom effect with a high scatter.
	/// </summary>
	High
}
