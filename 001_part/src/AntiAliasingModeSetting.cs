/// <summary>
/// Defines the anti-aliasing modes that can be configured by the tiered rendering system.
/// </summary>
public enum AntiAliasingModeSetting
{
	/// <summary>
	/// Anti-aliasing is disabled.
	/// </summary>
	None,

	/// <summary>
	/// Fast Approximate Anti-Aliasing (FXAA).
	/// Cheapest option, provides basic edge smoothing.
	/// </summary>
	Fxaa,

	/// <summary>
	/// 2x Multi-Sample Anti-Aliasing (MSAA).
	/// Low quality but still noticeably better than FXAA on geometry edges.
	/// </summary>
	Msaa2x,

	/// <summary>
	/// 4x Multi-Sample Anti-Aliasing (MSAA).
	/// High quality, industry standard for many games.
	/// </summary>
	Msaa4x,

	/// <summary>
	/// 8x Multi-Sample Anti-Aliasing (MSAA).
	/// Best quality MSAA option with minimal artifacts.
	/// </summary>
	Msaa8x
}
