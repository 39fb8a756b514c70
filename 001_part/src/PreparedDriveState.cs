/*
 * Immutable bundle of drive visual settings: material strengths, distortion tiling, visible
 * length, heat, light intensity, range and color, and exhaust emission rate and start speed. Every
 * field is readonly and set only by the constructor, so changing a value means building a new
 * instance.
 */
using UnityEngine;

public readonly struct PreparedDriveState
{
    public readonly float MainColorStrength;
    public readonly float FresnelStrength;
    public readonly float DistortionTiling;
    public readonly float VisibleLength;
    public readonly float HeatStrength;
    public readonly float HeatOpacity;
    public readonly float LightIntensity;
    public readonly float LightRange;
    public readonly Color LightColor;
    public readonly float ExhaustRateOverTime;
    public readonly float ExhaustStartSpeed;

    /// <summary>
    /// Ten floats and one Color are taken by position; swapping two float arguments still compiles,
    /// so keep the order matching the field list.
    /// </summary>
    public PreparedDriveState(
        float mainColorStrength,
        float fresnelStrength,
        float distortionTiling,
        float visibleLength,
        float heatStrength,
        float heatOpacity,
        float lightIntensity,
        float lightRange,
        Color lightColor,
        float exhaustRateOverTime,
        float exhaustStartSpeed)
    {
        MainColorStrength = mainColorStrength;
        FresnelStrength = fresnelStrength;
        DistortionTiling = distortionTiling;
        VisibleLength = visibleLength;
        HeatStrength = heatStrength;
        HeatOpacity = heatOpacity;
        LightIntensity = lightIntensity;
        LightRange = lightRange;
        LightColor = lightColor;
        ExhaustRateOverTime = exhaustRateOverTime;
        ExhaustStartSpeed = exhaustStartSpeed;
    }
}
