/// <summary>
/// Three knockback intensities: light, medium and heavy.
/// </summary>
public enum KnockbackStrength
{
    Light,
    Medium,
    Heavy
}
