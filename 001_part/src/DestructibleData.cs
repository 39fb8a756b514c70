using UnityEngine;

/// <summary>
/// Authored base durability of anything with a HealthComponent (a plane, a lifeline or an
/// emplacement). Planes add their mod bonuses on top of maxHP through PlaneStatsHandler.
/// </summary>
[CreateAssetMenu(fileName = "New Destructible Data", menuName = "Scriptable/Destructible Data")]
public class DestructibleData : ScriptableObject
{
    public DestructibleType destructibleType;

    [Min(1)] public int maxHP = 100;
    [Min(0)] public int maxShield;
}
