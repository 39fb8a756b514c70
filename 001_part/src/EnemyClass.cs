/// <summary>
/// Enemy ranks, from basic grunts through elites to bosses.
/// </summary>
public enum EnemyClass
{
  Grunt,
  Elite,
  Boss
}
