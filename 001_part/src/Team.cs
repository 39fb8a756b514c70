/// <summary>
/// Teams by color, with Undefined as the default value.
/// </summary>
public enum Team
{
	Undefined,
	Red,
	Blue,
	Green,
	Yellow
}
