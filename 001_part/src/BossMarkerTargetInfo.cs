/*
 * Holds a boss marker's health component, display name and rigidbody as an immutable value.
 */
using System;
using UnityEngine;

[Serializable]
public readonly struct BossMarkerTargetInfo : IEquatable<BossMarkerTargetInfo>
{
    public BossMarkerTargetInfo(TestHealthComponent health, string displayName, Rigidbody body)
    {
        Health = health;
        DisplayName = displayName;
        Body = body;
    }

    public TestHealthComponent Health { get; }
    public string DisplayName { get; }
    public Rigidbody Body { get; }
    public bool IsValid => Health;

    /// <summary>
    /// Only Health decides equality, so infos that differ only in name or body are equal; the hash
    /// below follows the same rule.
    /// </summary>
    public bool Equals(BossMarkerTargetInfo other) => Health == other.Health;

    public override bool Equals(object obj) => obj is BossMarkerTargetInfo other && Equals(other);

    public override int GetHashCode() => Health ? Health.GetHashCode() : 0;
}
