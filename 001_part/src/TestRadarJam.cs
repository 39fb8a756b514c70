/// <summary>
/// Offline radar scramble: the jammed plane's radar shows nothing for the effect's duration.
/// Radar readers check StatusHandler.HasStatusEffect&lt;TestRadarJam&gt;().
/// </summary>
public class TestRadarJam : StatusEffect
{
    private float timeRemaining;

    public TestRadarJam(StatusHandler handler, float duration) : base(handler)
    {
        timeRemaining = duration;
    }

    public override bool IsFinished => timeRemaining <= 0f;

    public override void Tick(float deltaTime) => timeRemaining -= deltaTime;
}
