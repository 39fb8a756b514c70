/*
 * Bundles a target's transform, collider, health component and body-response flag into an
 * immutable, comparable value. Equality and hashing both use all four fields, so two infos match
 * only when every reference and the flag agree.
 */
using System;
using UnityEngine;

[Serializable]
public readonly struct BossAssistTargetInfo : IEquatable<BossAssistTargetInfo>
{
    public BossAssistTargetInfo(Transform targetTransform, Collider targetCollider, TestHealthComponent health, bool usesBossBodyResponse)
    {
        TargetTransform = targetTransform;
        TargetCollider = targetCollider;
        Health = health;
        UsesBossBodyResponse = usesBossBodyResponse;
    }

    public Transform TargetTransform { get; }
    public Collider TargetCollider { get; }
    public TestHealthComponent Health { get; }
    /// <summary>
    /// Unity's bool conversion is false for null or destroyed objects, so a target becomes invalid
    /// once any of its three parts is destroyed.
    /// </summary>
    public bool IsValid => TargetTransform && TargetCollider && Health;
    public bool UsesBossBodyResponse { get; }

    public bool Equals(BossAssistTargetInfo other) =>
        TargetTransform == other.TargetTransform &&
        TargetCollider == other.TargetCollider &&
        Health == other.Health &&
        UsesBossBodyResponse == other.UsesBossBodyResponse;

    public override bool Equals(object obj) => obj is BossAssistTargetInfo other && Equals(other);

    public override int GetHashCode()
    {
        // Null or destroyed references contribute 0, and each step multiplies by 397 before the
        // XOR so that field order affects the result.
        int hash = TargetTransform ? TargetTransform.GetHashCode() : 0;
        hash = (hash * 397) ^ (TargetCollider ? TargetCollider.GetHashCode() : 0);
        hash = (hash * 397) ^ (Health ? Health.GetHashCode() : 0);
        hash = (hash * 397) ^ UsesBossBodyResponse.GetHashCode();
        return hash;
    }
}
