/// <summary>
/// Three readiness levels for a weapon, from fully ready to not ready.
/// </summary>
public enum WeaponReadiness
{
    FullyReady,
    UsableButCautious,
    NotReady
}
