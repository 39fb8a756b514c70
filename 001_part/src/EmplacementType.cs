/// <summary>
/// Categories of emplacement, from turrets and barriers to traps and utility.
/// </summary>
public enum EmplacementType
{
	Turret,
	Barrier,
	Trap,
	Utility,
	Other
}
