/// <summary>
/// Shield hit outcome: whether it was blocked, plus the health component, shield and lifeline
/// involved.
/// </summary>
public struct TestShieldHitResult
{
  public bool Blocked;
  public TestHealthComponent TestHealthComponent;
  public Shield Shield;
  public TestLifeline TestLifeline;
}
