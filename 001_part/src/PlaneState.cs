/// <summary>
/// Flight states a plane can be in, including boost and barrel roll.
/// </summary>
public enum PlaneState
{
	Flight,
	Boost,
	ADS,
	BarrelRoll,
	AutoLevel
}
