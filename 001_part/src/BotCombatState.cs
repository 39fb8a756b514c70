/// <summary>
/// States a bot's combat behaviour can be in, from idle through fleeing.
/// </summary>
public enum BotCombatState
{
  Idle,
  AmmoHunt,
  EnemyHunt,
  PlanePursuit,
  PlaneDogfight,
  LifelineApproach,
  StrafeRun,
  Evade,
  DefendAllyShield,
  Flee,
  Reposition
}
