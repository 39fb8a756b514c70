/// <summary>
/// Exposes an entity's team and its owning Controller.
/// </summary>
public interface ITeamEntity
{
  Team EntityTeam { get; }
  Controller Owner { get; }
}
