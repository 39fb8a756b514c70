/// <summary>
/// Categories of ammunition, with Undefined as the default zero value.
/// </summary>
public enum AmmoClass
{
	Undefined,
	LowCaliber,
	MediumCaliber,
	HighCaliber,
	Shotgun,
	PureEnergy,
	Rocket
}
