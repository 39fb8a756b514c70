/// <summary>
/// The different graphics presets used by the tiered rendering system.
/// </summary>
public enum GraphicsPreset
{
	/// <summary>
	/// A minimal set of graphics features used for performance.
	/// </summary>
	NoPostProcessing,

	/// <summary>
	/// A relatively unintense set of graphics features while still looking decent.
	/// </summary>
	Low,

	/// <summary>
	/// A moderate set of graphics features.
	/// </summary>
	Medium,

	/// <summary>
	/// A significant set of graphics features for higher quality rendering.
	/// </summary>
	High,

	/// <summary>
	/// Maximum graphics quality with all features enabled.
	/// </summary>
	VeryHigh,

	/// <summary>
	/// A custom graphics preset.
	/// </summary>
	Custom
}
