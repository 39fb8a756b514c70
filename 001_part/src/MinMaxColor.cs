/*
 * Describes a range between two colors and maps numbers onto it and colors back out of it. Forward
 * mapping (Lerp01, LerpNeg1Pos1, LerpUnclamped, RandomValue, Midpoint) interpolates all four RGBA
 * channels with one shared t. Reverse mapping either projects a color onto the min-to-max line
 * (InverseLerp) or averages per-channel positions (RemapPerChannel). Clamp works channel by
 * channel instead.
 */
using System;
using UnityEngine;

/// <summary>Represents a minimum and maximum color?</summary>
[Serializable]
public struct MinMaxColor {
  public Color min;
  public Color max;

  public MinMaxColor(Color min, Color max) {
    this.min = min;
    this.max = max;
  }
  public MinMaxColor(Color value) : this(value, value) { }

  public readonly Color Lerp01(float t) => Color.Lerp(min, max, Mathf.Clamp01(t));
  /// <summary>
  /// Maps t from [-1, 1] to [0, 1] before clamping, so -1 gives min, 0 the midpoint and 1 max.
  /// </summary>
  public readonly Color LerpNeg1Pos1(float t) => Color.Lerp(min, max, Mathf.Clamp01((t + 1) * 0.5f));
  public readonly Color LerpUnclamped(float t) => Color.LerpUnclamped(min, max, t);

  /// <summary>Returns LerpUnclamped(0.5)</summary>
  public readonly Color Midpoint => LerpUnclamped(0.5f);
  // each value is (max component value) minus (min component value)
  public readonly Color Delta => new(
    max.r - min.r,
    max.g - min.g,
    max.b - min.b,
    max.a - min.a);

  /// <summary>
  /// A single random t is used for every channel, so the result always lies on the straight line
  /// between min and max rather than anywhere in the RGBA box.
  /// </summary>
  public readonly Color RandomValue() => Color.Lerp(min, max, UnityEngine.Random.value);

  /// <summary>
  /// Projects the color onto the min-to-max line in RGBA space and clamps the result. Example: min
  /// (0,0,0,1), max (1,1,1,1), value (0.5,0.2,0.2,1) gives line (1,1,1,0), lenSq 3, dot 0.9, so t =
  /// 0.3.
  /// </summary>
  public readonly float InverseLerp(Color value) {
    Vector4 vMin = min;
    Vector4 vMax = max;
    Vector4 vValue = value;

    Vector4 line = vMax - vMin;
    float lenSq = Vector4.Dot(line, line);

    // When min and max are equal the line has no length and the division would be by zero, so 0 is
    // returned.
    if (lenSq <= Mathf.Epsilon) return 0f;

    float t = Vector4.Dot(vValue - vMin, line) / lenSq;
    return Mathf.Clamp01(t);
  }
  
  /// <summary>
  /// Each channel's bounds are sorted first, so the clamp still works when a min channel is larger
  /// than the matching max channel.
  /// </summary>
  public readonly Color Clamp(Color value) {
    float rMin = Mathf.Min(min.r, max.r);
    float rMax = Mathf.Max(min.r, max.r);
    float gMin = Mathf.Min(min.g, max.g);
    float gMax = Mathf.Max(min.g, max.g);
    float bMin = Mathf.Min(min.b, max.b);
    float bMax = Mathf.Max(min.b, max.b);
    float aMin = Mathf.Min(min.a, max.a);
    float aMax = Mathf.Max(min.a, max.a);

    return new Color(
      Mathf.Clamp(value.r, rMin, rMax),
      Mathf.Clamp(value.g, gMin, gMax),
      Mathf.Clamp(value.b, bMin, bMax),
      Mathf.Clamp(value.a, aMin, aMax)
    );
  }

  /// <summary>
  /// Each channel gets its own position within the source range, and the four positions are
  /// averaged into one t. Example: tR 1, tG 0.5, tB 0, tA 0.5 averages to 0.5, which yields the
  /// midpoint color. Unity's InverseLerp returns 0 for a channel whose source min equals its max.
  /// </summary>
  public readonly Color RemapPerChannel(Color value, Color srcMin, Color srcMax) {
    float tR = Mathf.InverseLerp(srcMin.r, srcMax.r, value.r);
    float tG = Mathf.InverseLerp(srcMin.g, srcMax.g, value.g);
    float tB = Mathf.InverseLerp(srcMin.b, srcMax.b, value.b);
    float tA = Mathf.InverseLerp(srcMin.a, srcMax.a, value.a);

    float avgT = (tR + tG + tB + tA) * 0.25f;
    return Lerp01(avgT);
  }

  public override readonly string ToString() => $"[{min} ? {max}]";

  /// <summary>
  /// Min becomes the color key at 0 and max the key at 1. The alpha keys come from the two
  /// parameters, not from the colors' own alpha values.
  /// </summary>
  public readonly Gradient ToTwoKeyGradient(float alphaAtStart = 1f, float alphaAtEnd = 1f) {
    var g = new Gradient();

    g.SetKeys(
        new GradientColorKey[] {
                new GradientColorKey(min, 0f),
                new GradientColorKey(max, 1f)
        },
        new GradientAlphaKey[] {
                new GradientAlphaKey(alphaAtStart, 0f),
                new GradientAlphaKey(alphaAtEnd,   1f)
        }
    );
    return g;
  }
}
