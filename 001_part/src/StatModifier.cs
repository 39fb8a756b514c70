/// <summary>
/// Represents a modifier that can alter specific statistics of an entity for a defined duration or permanently.
/// </summary>
/// <remarks>A <see cref="StatModifier"/> can be used to apply temporary or permanent changes to an entity's stats.
/// It is also designed to indicate whether the modifier is a buff or a debuff, and optionally provide a name for
/// identification through the source.</remarks>
public class StatModifier
{
    public StatType statType;
    public float flatBonus;
    public float percentBonus;
    public float duration; // Set to 0 for permanent upgrades
    public float timeRemaining;
    public bool isBuff; // Useful for UI (e.g., green or red text)
    public string buffName; // For UI icons
    public IStatModSource source;

    public StatModifier(StatType statType, float flatBonus, float percentBonus, float duration, bool isBuff, string buffName, IStatModSource source)
    {
        this.statType = statType;
        this.flatBonus = flatBonus;
        this.percentBonus = percentBonus;
        this.duration = duration;
        this.timeRemaining = duration;
        this.isBuff = isBuff;
        this.buffName = buffName;
        this.source = source;
    }

    // Named form used by the abilities' buffs: isInfinite (or a duration of 0) makes it permanent.
    public StatModifier(StatType statType, float baseValue, float percentValue, string sourceName, IStatModSource source, float duration = 0f, bool isInfinite = false, bool isBuff = true)
        : this(statType, baseValue, percentValue, isInfinite ? 0f : duration, isBuff, sourceName, source) { }
}
