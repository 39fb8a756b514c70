/// <summary>
/// Networked burn: the target takes fire damage once a second for the effect's duration, credited
/// to the controller that set it alight. Damage is dealt on the server only.
/// </summary>
public class Burn : StatusEffect
{
    private const int DamagePerTick = 5;
    private const float TickInterval = 1f;
    private const string SourceName = "Burn";

    private readonly HealthComponent target;
    private readonly Controller source;
    private float timeRemaining;
    private float tickTimer;

    public Burn(StatusHandler handler, float duration, Controller source) : base(handler)
    {
        target = handler ? handler.GetComponent<HealthComponent>() : null;
        this.source = source;
        timeRemaining = duration;
    }

    public override bool IsFinished => timeRemaining <= 0f || !target || target.IsDead.Value;

    public override void Tick(float deltaTime)
    {
        if (IsFinished) return;

        timeRemaining -= deltaTime;
        tickTimer += deltaTime;

        // The small margin keeps float drift from losing the last tick of the duration.
        while (tickTimer >= TickInterval - 0.0001f && target && !target.IsDead.Value)
        {
            tickTimer -= TickInterval;
            if (target.IsServer)
                target.ModifyHealth(HealthModificationType.Damage, DamagePerTick, source, SourceName);
        }
    }
}
