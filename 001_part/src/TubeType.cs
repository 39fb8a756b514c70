/// <summary>
/// Tube piece shapes: straight, or turning left, right, up or down.
/// </summary>
public enum TubeType
{
	Straight,
	TurnLeft,
	TurnRight,
	TurnUp,
	TurnDown
}
