using UnityEngine;

public static class MeasurementPrecisionUtility
{
    //  Step sizes
    public const int FarStep = 100;
    public const int RegularStep = 10;
    public const int NearLimitStep = 5;
    public const int CriticalStep = 1;

    //  Thresholds
    public const int FarThreshold = 1000;
    public const int NearLimitThreshold = 100;
    public const int CriticalThreshold = 50;

    //  Pre-computed inverses (avoid division at runtime)
    private const float InverseFarStep = 1f / FarStep;         // 0.01f
    private const float InverseRegularStep = 1f / RegularStep; // 0.1f
    private const float InverseNearLimitStep = 1f / NearLimitStep; // 0.2f
    private const float InverseCriticalStep = 1f / CriticalStep;   // 1f

    //  No validation, no logging, no property access — raw math only
    public static int Quantize(int value)
    {
        var (step, multiplier) = DetermineStep(value);
        return Mathf.RoundToInt(value * multiplier) * step;
    }

    //  Avoids switch overhead; uses direct conditional branching instead
    private static (int step, float multiplier) DetermineStep(int value)
    {
        if (value <= CriticalThreshold)
            return (CriticalStep, InverseCriticalStep);

        if (value < NearLimitThreshold)
            return (NearLimitStep, InverseNearLimitStep);

        if (value <= FarThreshold)
            return (RegularStep, InverseRegularStep);

        return (FarStep, InverseFarStep);
    }
}
