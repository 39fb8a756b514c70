/// <summary>
/// Orientation of a hologram ad: landscape or portrait.
/// </summary>
public enum HologramAdLayout
{
	Landscape,
	Portrait,
}
