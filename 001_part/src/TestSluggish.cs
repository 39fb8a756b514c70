/// <summary>
/// Offline slow: for the effect's duration the plane's speed is scaled by <c>speedMultiplier</c>
/// (0.75 flies at 75%), through a Speed modifier on the handler. The modifier goes away when the
/// effect ends or is removed early.
/// </summary>
public class TestSluggish : StatusEffect
{
    private const string BuffName = "Sluggish";

    private readonly StatModifier speedModifier;
    private float timeRemaining;
    private bool isCleared;

    public TestSluggish(StatusHandler handler, float duration, float speedMultiplier) : base(handler)
    {
        timeRemaining = duration;
        speedModifier = new StatModifier(StatType.Speed, 0f, speedMultiplier - 1f, 0f, false, BuffName, null);

        if (!handler)
        {
            isCleared = true;
            return;
        }

        handler.ApplyModifier(speedModifier);
        handler.OnStatusEffectRemoved += HandleStatusEffectRemoved;
    }

    public override bool IsFinished => timeRemaining <= 0f;

    public override void Tick(float deltaTime) => timeRemaining -= deltaTime;

    private void HandleStatusEffectRemoved(StatusEffect effect)
    {
        if (effect != this || isCleared)
            return;

        isCleared = true;
        Handler.OnStatusEffectRemoved -= HandleStatusEffectRemoved;
        Handler.RemoveModifier(speedModifier);
    }
}
