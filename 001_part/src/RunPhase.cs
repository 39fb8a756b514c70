/// <summary>
/// Phases of a run: countdown, tube run, boss fight and completed.
/// </summary>
public enum RunPhase
{
	Countdown,
	TubeRun,
	BossFight,
	Completed
}
