/// <summary>
/// Identifies a source of stat modifiers by a string id.
/// </summary>
public interface IStatModSource
{
  string SourceId { get; }
}
