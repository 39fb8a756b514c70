/*
 * An inclusive integer range with helpers that pick, map, clamp and randomize values between min
 * and max through Unity's Mathf.
 */
using System;
using UnityEngine;

[Serializable]
public struct MinMaxInt
{
    public int min;
    public int max;

    public MinMaxInt(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

    public MinMaxInt(int value) : this(value, value) { }

    public readonly int Lerp01(float t)
        => Mathf.RoundToInt(Mathf.Lerp(min, max, t));

    /// <summary>
    /// Maps t from -1..1 onto 0..1 first, so t = 0 lands halfway along the range.
    /// </summary>
    public readonly int LerpNeg1Pos1(float t)
        => Mathf.RoundToInt(Mathf.Lerp(min, max, (t + 1) * 0.5f));

    public readonly float InverseLerp(int value)
        => Mathf.InverseLerp(min, max, value);

    public readonly int Clamp(int value)
        => Mathf.Clamp(value, min, max);

    /// <summary>
    /// Unity's int Random.Range excludes its upper bound, hence max + 1: [1, 3] yields 1, 2 or 3.
    /// </summary>
    public readonly int RandomValue()
        => UnityEngine.Random.Range(min, max + 1);

    public readonly int Range => max - min;

    public readonly int Midpoint => (min + max) / 2;

    public readonly int LerpClamped(float t)
        => Mathf.RoundToInt(Mathf.Lerp(min, max, Mathf.Clamp01(t)));

    public readonly int Remap(float value, float srcMin, float srcMax)
        => Mathf.RoundToInt(Mathf.Lerp(min, max, Mathf.InverseLerp(srcMin, srcMax, value)));

    public override readonly string ToString() => $"[{min}, {max}]";
}
