/*
 * Turns a plane's raw stats into 0 to 100 display scores. Normalize maps each stat into its
 * designer range through MinMaxFloat.InverseLerp, optionally inverted so that a lower raw value
 * scores higher. WeightedAverage blends the normalized terms with fixed weights, and ToPercent
 * scales the blend to a percentage rounded to two decimals. The weights in each call add up to 1,
 * so every score is a weighted mean of its normalized terms.
 */
using UnityEngine;

public static class PlaneStatScoreUtility
{
    public static float CalculateTopSpeed(PlaneStatsHandler stats, MinMaxFloat maxSpeedRange)
    {
        float norm = Normalize(maxSpeedRange, stats.speed.max);
        return ToPercent(norm);
    }

    public static float CalculateAcceleration(
        PlaneStatsHandler stats,
        MinMaxFloat accelerationRange,
        MinMaxFloat decelerationRange,
        MinMaxFloat accelLimitRange)
    {
        float accelScore = WeightedAverage(
            (0.7f, Normalize(accelerationRange, stats.acceleration)),
            (0.2f, Normalize(decelerationRange, stats.deceleration)),
            (0.1f, Normalize(accelLimitRange, stats.accelerationLimit))
        );
        return ToPercent(accelScore);
    }

    public static float CalculateHandling(
        PlaneStatsHandler stats,
        MinMaxFloat axisAccelRange,
        MinMaxFloat inertiaRange,
        MinMaxFloat lateralForceRange,
        MinMaxFloat quickTurnRange,
        MinMaxFloat autoLevelRange,
        MinMaxFloat barrelRollRange)
    {
        // The yaw, pitch and roll weights add up to 1, so the blend stays on the per-axis scale
        // and one axisAccelRange fits it.
        float weightedAxisAccel =
            stats.rollAccel * 0.2f +
            stats.pitchAccel * 0.35f +
            stats.yawAccel * 0.45f;

        float weightedInertia =
            stats.rollInertia * 0.2f +
            stats.pitchInertia * 0.35f +
            stats.yawInertia * 0.45f;

        // With invert set, higher axis acceleration, lateral force, quick turn and barrel roll
        // values lower the handling score. Barrel roll counts positively in resonance instead.
        float turnScore = WeightedAverage(
            (0.55f, Normalize(inertiaRange, weightedInertia)),
            (0.05f, Normalize(autoLevelRange, stats.autoLevelSpeed)),
            (0.15f, Normalize(axisAccelRange, weightedAxisAccel, invert: true)),
            (0.15f, Normalize(lateralForceRange, stats.lateralForceMultiplier, invert: true)),
            (0.05f, Normalize(quickTurnRange, stats.quickTurnMultiplier, invert: true)),
            (0.05f, Normalize(barrelRollRange, stats.barrelRollSpeed, invert: true))
        );
        return ToPercent(turnScore);
    }

    public static float CalculateResonance(
        PlaneStatsHandler stats,
        MinMaxFloat rechargeRange,
        MinMaxFloat drainRange,
        MinMaxFloat rechargeDelayRange,
        MinMaxFloat transitionRange,
        MinMaxFloat boostMultRange,
        MinMaxFloat barrelRollRange)
    {
        float resonanceScore = WeightedAverage(
            (0.15f, Normalize(rechargeRange, stats.resonanceRecharge)),
            (0.15f, Normalize(drainRange, stats.resonanceDrain, invert: true)),
            (0.10f, Normalize(rechargeDelayRange, stats.resonanceRechargeDelay, invert: true)),
            (0.05f, Normalize(transitionRange, stats.resonanceTransitionDuration, invert: true)),
            (0.45f, Normalize(boostMultRange, stats.resonanceSpeedMultiplier)),
            (0.10f, Normalize(barrelRollRange, stats.barrelRollSpeed))
        );
        return ToPercent(resonanceScore);
    }

    private static float Normalize(MinMaxFloat range, float value, bool invert = false)
    {
        float clamped = range.InverseLerp(value);
        return invert ? 1f - clamped : clamped;
    }

    /// <summary>
    /// This returns a plain sum of weight times value with no division, so it is only an average
    /// when the caller's weights add up to 1.
    /// </summary>
    private static float WeightedAverage(params (float weight, float value)[] components)
    {
        float total = 0f;
        foreach (var (w, v) in components)
            total += w * v;
        return total;
    }

    /// <summary>
    /// For example, 0.87654 becomes 8765.4, rounds to 8765, and divides down to 87.65.
    /// </summary>
    private static float ToPercent(float normalized) =>
        Mathf.Round(normalized * 100f * 100f) / 100f; // Round to 2 decimals
}
