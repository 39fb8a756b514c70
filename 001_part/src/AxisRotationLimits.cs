using System;
using UnityEngine;

/// <summary>
/// Represents a set of rotation limits for each of the 3 axes.
/// </summary>
[Serializable]
public struct AxisRotationLimits {
  /// <summary>True if the rotation limits apply to X axis rotation.</summary>
  public bool useX;
  /// <summary>The allowed X-axis rotation range, in degrees.</summary>
  [MinMaxFloatOptions(-180, 180)]
  public MinMaxFloat x;

  /// <summary>True if the rotation limits apply to Y axis rotation.</summary>
  public bool useY;
  /// <summary>The allowed Y-axis rotation range, in degrees.</summary>
  [MinMaxFloatOptions(-180, 180)]
  public MinMaxFloat y;

  /// <summary>True if the rotation limits apply to Z axis rotation.</summary>
  public bool useZ;
  /// <summary>The allowed Z-axis rotation range, in degrees.</summary>
  [MinMaxFloatOptions(-180, 180)]
  public MinMaxFloat z;

  public readonly bool HasAnyAxis => useX || useY || useZ;

  /// <summary>Clamps the components of a rotation offset (in degrees) to these limits.</summary>
  public readonly Vector3 ClampEulerOffset(Vector3 offset) {
    // A disabled axis is zeroed rather than passed through. With x = [-30, 30] and only X enabled,
    // (45, 10, 5) becomes (30, 0, 0).
    offset.x = useX ? x.Clamp(offset.x) : 0;
    offset.y = useY ? y.Clamp(offset.y) : 0;
    offset.z = useZ ? z.Clamp(offset.z) : 0;
    return offset;
  }

  /// <summary>
  /// This zeroes the disabled axes like ClampEulerOffset does, but leaves the enabled axes
  /// unclamped.
  /// </summary>
  public readonly Vector3 FilterVector(Vector3 value) {
    if (!useX)
      value.x = 0;
    if (!useY)
      value.y = 0;
    if (!useZ)
      value.z = 0;
    return value;
  }

  public override readonly string ToString() {
    if (!HasAnyAxis)
      return "[Unrestricted]";
    string lockedX = useX ? x.ToString() : "Locked";
    string lockedY = useY ? y.ToString() : "Locked";
    string lockedZ = useZ ? z.ToString() : "Locked";
    return $"[X: {lockedX}, Y: {lockedY}, Z: {lockedZ}]";
  }
}
