/// <summary>
/// Offline stealth: while on a plane, hostile radars do not show it. It has no duration and stays
/// until the ability that set it removes it.
/// </summary>
public class TestStealth : StatusEffect
{
    public TestStealth(StatusHandler handler) : base(handler) { }

    public override bool IsFinished => false;

    public override void Tick(float deltaTime) { }
}
