/// <summary>
/// Offline burn: the target takes <c>damagePerTick</c> fire damage once a second for the effect's
/// duration, credited to the controller and weapon that set it alight. Ends early when the target
/// dies.
/// </summary>
public class TestBurn : StatusEffect
{
    private const float TickInterval = 1f;

    private readonly TestHealthComponent target;
    private readonly TestController source;
    private readonly int damagePerTick;
    private readonly string weaponKey;
    private float timeRemaining;
    private float tickTimer;

    public TestBurn(StatusHandler handler, float duration, TestController source, int damagePerTick, string weaponKey) : base(handler)
    {
        target = handler ? handler.GetComponent<TestHealthComponent>() : null;
        this.source = source;
        this.damagePerTick = damagePerTick;
        this.weaponKey = weaponKey;
        timeRemaining = duration;
    }

    public override bool IsFinished => timeRemaining <= 0f || !target || target.IsDead;

    public override void Tick(float deltaTime)
    {
        if (IsFinished) return;

        timeRemaining -= deltaTime;
        tickTimer += deltaTime;

        // The small margin keeps float drift from losing the last tick of the duration.
        while (tickTimer >= TickInterval - 0.0001f && target && !target.IsDead)
        {
            tickTimer -= TickInterval;
            target.ModifyHealth(new TestHealthModificationRequest(
                HealthModificationType.Damage,
                damagePerTick,
                source,
                weaponKey));
        }
    }
}
