/// <summary>
/// Offline ionization: marks the plane as ionized for the effect's duration. Readers check
/// StatusHandler.HasStatusEffect&lt;TestIonization&gt;().
/// </summary>
public class TestIonization : StatusEffect
{
    private float timeRemaining;

    public TestIonization(StatusHandler handler, float duration) : base(handler)
    {
        timeRemaining = duration;
    }

    public override bool IsFinished => timeRemaining <= 0f;

    public override void Tick(float deltaTime) => timeRemaining -= deltaTime;
}
