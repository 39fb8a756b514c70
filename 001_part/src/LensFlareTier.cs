/// <summary>
/// The possible lens flare configurations used by the tiered rendering system.
/// </summary>
public enum LensFlareTier
{
	/// <summary>
	/// Lens flare is disabled.
	/// </summary>
	Off,

	/// <summary>
	/// A subtle lens flare effect.
	/// </summary>
	Low,

	/// <summary>
	/// A moderate lens flare effect.
	/// </summary>
	Medium,

	/// <summary>
	/// A intense lens flare effect.
	/// </summary>
	High
}
