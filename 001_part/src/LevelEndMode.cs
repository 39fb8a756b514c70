/// <summary>
/// How a level ends: at a tube cap trigger or in a boss arena.
/// </summary>
public enum LevelEndMode
{
	TubeCapTrigger,
	BossArena
}
