/// <summary>
/// Columns a player score list can be sorted by.
/// </summary>
public enum PlayerScoreSortKey
{
	Kills,
	Assists,
	Deaths,
	DamageDone,
	DamageReceived,
	HealingDone,
	HealingReceived,
	LifelinesDestroyed
}
