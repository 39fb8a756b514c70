using System;
using UnityEngine;

/// <summary>
/// Represents a directional bias in 3D space, used to weight inputs 
/// along the yaw (left-right), roll (side), and pitch (up-down) axes.
/// </summary>
[Serializable]
public struct DirectionBias {
  [Range(-1, 1)]
  public float yawBias;
  [Range(-1, 1)]
  public float rollBias;
  [Range(-1, 1)]
  public float pitchBias;

  public static readonly DirectionBias Zero = default;
  public static readonly DirectionBias Identity = new(1, 1, 1);
  public static readonly DirectionBias NegativeIdentity = new(-1, -1, -1);

  /// <summary>
  /// Each bias weights one input axis. A bias of -1 inverts that axis and a bias of 0 ignores it.
  /// </summary>
  public DirectionBias(float yaw, float roll, float pitch) {
    yawBias = yaw;
    rollBias = roll;
    pitchBias = pitch;
  }

  /// <summary>
  /// For example, with bias (1, -1, 0) and input (0.5, 0.5, 1): 0.5 - 0.5 + 0 = 0.
  /// </summary>
  public readonly float DotInput(float yaw, float roll, float pitch) => (yaw * yawBias) + (roll * rollBias) + (pitch * pitchBias);
}
