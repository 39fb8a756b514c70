/*
 * Small data types shared with bot logic: a serializable damage record, a shield hit result and
 * the kinds of movement directive.
 */
using System;
using UnityEngine;

[Serializable]
public struct DamageRecord
{
  public ulong sourceId;      // controller who dealt damage
  public string weaponModel;  // weapon used
}

public struct ShieldHitResult
{
  public bool Blocked;
  public HealthComponent Target;
  public Shield Shield;
  public Lifeline Owner;
}

public enum MovementDirectiveType
{
  Hold,
  Advance,
  Orbit,
  StrafeRun,
  Flee
}
