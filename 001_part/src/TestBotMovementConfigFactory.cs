/*
 * Supplies movement tuning per bot combat state: CreateDefaultConfigs returns a fresh dictionary
 * mapping ten BotCombatState values to StateMovementConfig entries, each holding a directive plus
 * throttle, timing, distance band and sway values. Only the DefendAllyShield entry depends on the
 * caller, taking its upper range from shieldCloseRangePreference. InitializeCooldowns is then run
 * over that dictionary so a timer exists, at zero, for exactly the states that have a config.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Value type, so a config read from the dictionary is a copy; editing it does not change the
/// stored entry unless it is written back.
/// </summary>
public struct StateMovementConfig
{
    public MovementDirectiveType directiveType;
    public float throttle;
    public float minDuration;
    public float exitCooldown;
    /// <summary>
    /// MinRange and MaxRange bound a distance band whose validity is reported by HasPreferredRange.
    /// </summary>
    public float MinRange;
    public float MaxRange;
    public float lateralStrength;
    public float swayAmplitude;
    public float swayFrequency;

    /// <summary>
    /// True only when the band has positive width: 115 to 185 gives true, while equal bounds or a
    /// MaxRange below MinRange give false.
    /// </summary>
    public readonly bool HasPreferredRange => MaxRange > MinRange;
}

public static class TestBotMovementConfigFactory
{
    /// <summary>
    /// Builds a new dictionary on each call, so each caller owns and may edit its copy.
    /// DefendAllyShield's band runs from 50 to shieldCloseRangePreference: a preference of 90 gives
    /// 50 to 90, while 50 or less makes HasPreferredRange false for that state.
    /// </summary>
    public static Dictionary<BotCombatState, StateMovementConfig> CreateDefaultConfigs(float shieldCloseRangePreference)
    {
        // Throttle ranges from 0 for the PlaneDogfight and DefendAllyShield Orbit entries to 1.0
        // for Flee, which also has the farthest fixed band, 190 to 310, and the longest exit
        // cooldown, 4.0.
        return new Dictionary<BotCombatState, StateMovementConfig>
        {
            [BotCombatState.Idle] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.Hold,
                throttle = 0.1f,
                minDuration = 1.0f,
                exitCooldown = 0.5f,
                MinRange = 25f,
                MaxRange = 50f,
                lateralStrength = 0.0f,
                swayAmplitude = 0.0f,
                swayFrequency = 1.0f,
            },
            [BotCombatState.EnemyHunt] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.Advance,
                throttle = 0.2f,
                minDuration = 1.5f,
                exitCooldown = 0.5f,
                MinRange = 115f,
                MaxRange = 185f,
                lateralStrength = 0.25f,
                swayAmplitude = 0.2f,
                swayFrequency = 0.5f,
            },
            [BotCombatState.PlanePursuit] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.Advance,
                throttle = 0.2f,
                minDuration = 2.0f,
                exitCooldown = 1.0f,
                MinRange = 95f,
                MaxRange = 145f,
                lateralStrength = 0.35f,
                swayAmplitude = 0.35f,
                swayFrequency = 0.75f,
            },
            [BotCombatState.PlaneDogfight] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.Orbit,
                throttle = 0f,
                minDuration = 3.0f,
                exitCooldown = 1.5f,
                MinRange = 70f,
                MaxRange = 110f,
                lateralStrength = 0.9f,
                swayAmplitude = 0.5f,
                swayFrequency = 1.2f,
            },
            [BotCombatState.LifelineApproach] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.Advance,
                throttle = 0.4f,
                minDuration = 2.0f,
                exitCooldown = 0.75f,
                MinRange = 80f,
                MaxRange = 140f,
                lateralStrength = 0.4f,
                swayAmplitude = 0.25f,
                swayFrequency = 0.8f,
            },
            [BotCombatState.StrafeRun] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.StrafeRun,
                throttle = 0.05f,
                minDuration = 1.5f,
                exitCooldown = 2.0f,
                MinRange = 65f,
                MaxRange = 95f,
                lateralStrength = 1.25f,
                swayAmplitude = 0.6f,
                swayFrequency = 1.4f,
            },
            [BotCombatState.Evade] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.Orbit,
                throttle = 0.15f,
                minDuration = 2.5f,
                exitCooldown = 3.0f,
                MinRange = 120f,
                MaxRange = 200f,
                lateralStrength = 1.35f,
                swayAmplitude = 0.75f,
                swayFrequency = 1.6f,
            },
            [BotCombatState.Flee] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.Flee,
                throttle = 1.0f,
                minDuration = 3.0f,
                exitCooldown = 4.0f,
                MinRange = 190f,
                MaxRange = 310f,
                lateralStrength = 0.6f,
                swayAmplitude = 0.35f,
                swayFrequency = 0.9f,
            },
            [BotCombatState.Reposition] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.Advance,
                throttle = 0.1f,
                minDuration = 2.0f,
                exitCooldown = 1.25f,
                MinRange = 105f,
                MaxRange = 175f,
                lateralStrength = 0.3f,
                swayAmplitude = 0.25f,
                swayFrequency = 0.8f,
            },
            [BotCombatState.DefendAllyShield] = new StateMovementConfig
            {
                directiveType = MovementDirectiveType.Orbit,
                throttle = 0f,
                minDuration = 2.0f,
                exitCooldown = 1.0f,
                MinRange = 50f,
                MaxRange = shieldCloseRangePreference,
                lateralStrength = 0.8f,
                swayAmplitude = 0.2f,
                swayFrequency = 1.5f,
            },
        };
    }

    /// <summary>
    /// Resets cooldownTimers in place so its keys match movementConfigs exactly; a null argument
    /// for either parameter throws.
    /// </summary>
    public static void InitializeCooldowns(
        Dictionary<BotCombatState, float> cooldownTimers,
        Dictionary<BotCombatState, StateMovementConfig> movementConfigs)
    {
        // Clearing first removes timers for states that are no longer in movementConfigs.
        cooldownTimers.Clear();
        // A state absent from movementConfigs gets no entry, so indexing cooldownTimers with it
        // throws KeyNotFoundException.
        foreach (BotCombatState state in movementConfigs.Keys)
        {
            // Every timer starts at 0.0 whatever that state's exitCooldown is.
            cooldownTimers[state] = 0.0f;
        }
    }
}
