/*
 * Per-renderer color transition state: start and end colors, duration and time elapsed.
 */
using System;
using UnityEngine;

[Serializable]
public struct PerRendererColorState
{
  public Renderer renderer;
  public Color from;
  public Color to;
  public float duration;
  public float elapsedTime;
}
