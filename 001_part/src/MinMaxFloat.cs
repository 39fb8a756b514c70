using System;
using UnityEngine;

/// <summary>Represents a minimum and maximum float value?</summary>
[Serializable]
public struct MinMaxFloat {
  public float min;
  public float max;

  public MinMaxFloat(float min, float max) {
    this.min = min;
    this.max = max;
  }
  public MinMaxFloat(float value) : this(value, value) { }

  /// <summary>
  /// Mathf.Lerp clamps t, so values outside 0..1 return min or max.
  /// </summary>
  public readonly float Lerp01(float t) => Mathf.Lerp(min, max, t);
  public readonly float LerpNeg1Pos1(float t) => Mathf.Lerp(min, max, (t + 1) * 0.5f);
  public readonly float LerpUnclamped(float t) => Mathf.LerpUnclamped(min, max, t);
  /// <summary>
  /// Mathf.InverseLerp returns 0 when min equals max.
  /// </summary>
  public readonly float InverseLerp(float value) => Mathf.InverseLerp(min, max, value);
  public readonly float Clamp(float value) => Mathf.Clamp(value, min, max);

  public readonly float RandomValue() => UnityEngine.Random.Range(min, max);

  public readonly float RandomValue(System.Random prng) {
    float a = min;
    float b = max;
    // The bounds are swapped so that a reversed range still works. For min 5 and max 2 this
    // samples from [2, 5).
    if (b < a) {
      float tmp = a;
      a = b;
      b = tmp;
    }

    // NextDouble returns a value in [0, 1), so b itself is only returned when the two bounds are
    // nearly equal.
    return Mathf.Approximately(a, b) ? a : Mathf.Lerp(a, b, (float)prng.NextDouble());
  }

  /// <summary>Returns maximum value minus minimum value</summary>
  public readonly float Range => max - min;
  /// <summary>Returns the average of the maximum and minimum value</summary>
  public readonly float Midpoint => (min + max) * 0.5f;

  /// <summary>Lerps but t is clamped to [0, 1]</summary>
  public readonly float LerpClamped(float t) => Mathf.Lerp(min, max, Mathf.Clamp01(t));
  /// <summary>Lerps descending but t is clamped to [0, 1]</summary>
  public readonly float LerpClampedDescending(float t) => Mathf.Lerp(max, min, Mathf.Clamp01(t));
  /// <summary>
  /// For example, with this range [0, 10], a value of 15 in source range [10, 20] gives 5. Source
  /// values outside their range are clamped.
  /// </summary>
  public readonly float Remap(float value, float srcMin, float srcMax) => Mathf.Lerp(min, max, Mathf.InverseLerp(srcMin, srcMax, value));

  public override readonly string ToString() => $"[{min}, {max}]";
}
