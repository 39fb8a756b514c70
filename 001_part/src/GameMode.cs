/// <summary>
/// Selectable game modes, with Undefined as the zero default.
/// </summary>
public enum GameMode
{
	Undefined,
	TrialOfOne,
	Bloodfeud,
	RelicRun,
	Ascension,
	Dominion,
	Breachpoint,
	Lastlight,
	Cruxbound,
	Deadrun,
	Rustrally
}
