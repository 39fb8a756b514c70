/*
 * Immutable serializable pair of a float time and an integer damage.
 */
using System;

[Serializable]
public readonly struct DamageRampTick
{
    public readonly float Time;
    public readonly int Damage;

    public DamageRampTick(float time, int damage)
    {
        Time = time;
        Damage = damage;
    }
}
