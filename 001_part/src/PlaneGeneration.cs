/// <summary>
/// Plane generation, first to third, with Undefined as the default.
/// </summary>
public enum PlaneGeneration
{
	Undefined,
	First,
	Second,
	Third
}
