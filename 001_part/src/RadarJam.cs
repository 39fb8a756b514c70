/// <summary>
/// Networked radar scramble: marks the target as jammed for the effect's duration. Radar readers
/// check StatusHandler.HasStatusEffect&lt;RadarJam&gt;().
/// </summary>
public class RadarJam : StatusEffect
{
    private float timeRemaining;

    /// <summary>
    /// The controller that jammed the target.
    /// </summary>
    public Controller Source { get; }

    public RadarJam(StatusHandler handler, float duration, Controller source) : base(handler)
    {
        timeRemaining = duration;
        Source = source;
    }

    public override bool IsFinished => timeRemaining <= 0f;

    public override void Tick(float deltaTime) => timeRemaining -= deltaTime;
}
