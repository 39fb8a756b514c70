/// <summary>
/// An effect that lives on a <see cref="StatusHandler"/>. The handler ticks every effect once per
/// FixedUpdate and drops it (raising OnStatusEffectRemoved) as soon as it reports finished.
/// </summary>
public abstract class StatusEffect
{
    /// <summary>
    /// The handler the effect was created for.
    /// </summary>
    protected StatusHandler Handler { get; }

    protected StatusEffect(StatusHandler handler)
    {
        Handler = handler;
    }

    public abstract bool IsFinished { get; }

    public abstract void Tick(float deltaTime);
}
