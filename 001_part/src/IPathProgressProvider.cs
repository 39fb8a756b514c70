/// <summary>
/// Exposes how far something has travelled along a path, both raw and normalized.
/// </summary>
public interface IPathProgressProvider
{
  float PathDistance { get; }
  float NormalizedPathProgress { get; }
}
