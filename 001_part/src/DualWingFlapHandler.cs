/*
 * Animates two blend shapes on each of four wing groups as sine waves, using the config in
 * modeConfigs whose mode matches currentMode. Each frame, Update advances a shared clock and
 * checks whether the mode has changed; for a short time after a change it lerps every wing from
 * the old mode's waveform to the new one's. WingPairFlapSettings turns the clock into a sine wave
 * and maps it into a 0–100 range. WingFlapModeConfig groups four of these settings for one mode.
 * Export and Import copy configs in and out, and the preset helpers fill a config with fixed
 * ranges and frequencies for a mode.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class DualWingFlapHandler : MonoBehaviour
{
    [Header("Wing Meshes")]
    public SkinnedMeshRenderer[] frontLeftWing;
    public SkinnedMeshRenderer[] frontRightWing;
    public SkinnedMeshRenderer[] backLeftWing;
    public SkinnedMeshRenderer[] backRightWing;

    [Header("Flap Configurations")]
    public WingFlapModeConfig[] modeConfigs;

    /// <summary>
    /// One clock feeds every wing's wave and is never reset, so a new mode joins its wave mid-cycle
    /// rather than starting at zero.
    /// </summary>
    private float timeAccum = 0f;

    [Header("Debug / Live Mode Switching")]
    public WingFlapMode currentMode = WingFlapMode.None;

    [Header("Transition Settings")]
    [SerializeField] private float transitionDuration = 0.35f;
    /// <summary>
    /// The mode from the previous frame; comparing it with currentMode is how Update notices a
    /// change made in the inspector or by other code.
    /// </summary>
    WingFlapMode lastMode = WingFlapMode.None;
    /// <summary>
    /// Seconds since the last mode change, counted up to transitionDuration.
    /// </summary>
    float transitionTime = 0f;
    /// <summary>
    /// Looked up once per mode change; either config is null when no entry in modeConfigs has that
    /// mode.
    /// </summary>
    WingFlapModeConfig fromConfig;
    WingFlapModeConfig toConfig;

    [Header("Frequency Multipliers (Editor Only)")]
    public float globalFreqMultiplier = 1f;
    public float frontLeftFreqMultiplier = 1f;
    public float frontRightFreqMultiplier = 1f;
    public float backLeftFreqMultiplier = 1f;
    public float backRightFreqMultiplier = 1f;

    void Update()
    {
        timeAccum += Time.deltaTime;

        if (currentMode != lastMode)
        {
            // fromConfig is read from lastMode before lastMode is updated, so a switch during a
            // transition starts from the old mode's own waveform, not from the partly blended
            // pose.
            fromConfig = GetConfig(lastMode);
            toConfig = GetConfig(currentMode);
            transitionTime = 0f;
            lastMode = currentMode;
        }

        WingFlapModeConfig activeConfig = toConfig;
        // With no config for the current mode, the wings keep the weights they last received.
        if (activeConfig == null)
            return;

        // blend climbs from near 0 to 1 over transitionDuration and then stays at 1. At 60 fps
        // (about 0.0167 s a frame) with 0.35 s, it reaches 1 after about 21 frames. A duration of
        // zero or less skips blending.
        float blend = 1f;

        if (transitionTime < transitionDuration)
        {
            transitionTime += Time.deltaTime;
            blend = transitionTime / transitionDuration;
            if (blend > 1f) blend = 1f;
        }

        // Front Left
        ApplyWingSet(
            frontLeftWing,
            activeConfig.frontLeft,
            fromConfig != null ? fromConfig.frontLeft : null,
            blend
        );

        // Front Right
        ApplyWingSet(
            frontRightWing,
            activeConfig.frontRight,
            fromConfig != null ? fromConfig.frontRight : null,
            blend
        );

        // Back Left
        ApplyWingSet(
            backLeftWing,
            activeConfig.backLeft,
            fromConfig != null ? fromConfig.backLeft : null,
            blend
        );

        // Back Right
        ApplyWingSet(
            backRightWing,
            activeConfig.backRight,
            fromConfig != null ? fromConfig.backRight : null,
            blend
        );
    }

    /// <summary>
    /// Returns the first config whose mode matches, so a later duplicate for the same mode is never
    /// used. Returns null when the array is missing or has no match.
    /// </summary>
    WingFlapModeConfig GetConfig(WingFlapMode mode)
    {
        if (modeConfigs == null)
            return null;

        for (int i = 0; i < modeConfigs.Length; i++)
        {
            var cfg = modeConfigs[i];
            if (cfg != null && cfg.mode == mode)
                return cfg;
        }

        return null;
    }

    /// <summary>
    /// Writes blend shapes 0 and 1 on every renderer in one wing group. All renderers in the group
    /// get the same weights, because each is evaluated with the same settings at the same time.
    /// target is read whenever the group has a renderer; source may be null, and then the target
    /// wave is used alone.
    /// </summary>
    void ApplyWingSet(
    SkinnedMeshRenderer[] wings,
    WingPairFlapSettings target,
    WingPairFlapSettings source,
    float blend)
    {
        if (wings == null) return;

        for (int wingIndex = 0; wingIndex < wings.Length; wingIndex++)
        {
            var wing = wings[wingIndex];
            if (wing == null) continue;

            // Target
            float t0 = target.EvaluateIndex0(timeAccum);
            float t1 = target.EvaluateIndex1(timeAccum);

            // Blend with previous if exists
            if (source != null && blend < 1f)
            {
                float s0 = source.EvaluateIndex0(timeAccum);
                t0 = Mathf.Lerp(s0, t0, blend);

                float s1 = source.EvaluateIndex1(timeAccum);
                t1 = Mathf.Lerp(s1, t1, blend);
            }

            wing.SetBlendShapeWeight(0, t0);
            wing.SetBlendShapeWeight(1, t1);
        }
    }

    /// <summary>
    /// Hands back newly built config and wing-settings objects from CloneConfigs, so the caller's
    /// array is separate from modeConfigs.
    /// </summary>
    public WingFlapModeConfig[] ExportModeConfigs()
    {
        return CloneConfigs(modeConfigs);
    }

    /// <summary>
    /// Stores copies, not the caller's array. fromConfig and toConfig keep pointing at the objects
    /// they already hold until currentMode next changes.
    /// </summary>
    public void ImportModeConfigs(WingFlapModeConfig[] configs)
    {
        modeConfigs = CloneConfigs(configs);
    }

    /// <summary>
    /// A null input gives null, and null entries stay null in the copy.
    /// </summary>
    WingFlapModeConfig[] CloneConfigs(WingFlapModeConfig[] source)
    {
        if (source == null)
            return null;

        var clone = new WingFlapModeConfig[source.Length];

        for (int i = 0; i < source.Length; i++)
        {
            clone[i] = source[i]?.Clone();
        }

        return clone;
    }

    /// <summary>
    /// Fills cfg's four wing settings with the fixed preset for mode. Those settings must already
    /// exist, because Set writes into them. Supersonic uses the Boost preset, and a mode with no
    /// case leaves cfg unchanged.
    /// </summary>
    void ApplyPreset(WingFlapMode mode, WingFlapModeConfig cfg)
    {
        switch (mode)
        {
            case WingFlapMode.None:
                Zero(cfg);
                break;

            case WingFlapMode.IdleHover:
                IdleHover(cfg);
                break;

            case WingFlapMode.Accelerating:
                Accelerating(cfg);
                break;

            case WingFlapMode.Decelerating:
                Decelerating(cfg);
                break;

            case WingFlapMode.Supersonic:
                Boost(cfg);
                break;

            case WingFlapMode.Climb:
                Climb(cfg);
                break;

            case WingFlapMode.Dive:
                Dive(cfg);
                break;

            case WingFlapMode.HardTurnLeft:
                HardTurnLeft(cfg);
                break;

            case WingFlapMode.HardTurnRight:
                HardTurnRight(cfg);
                break;

            case WingFlapMode.RollLeft:
                RollLeft(cfg);
                break;

            case WingFlapMode.RollRight:
                RollRight(cfg);
                break;

            case WingFlapMode.BarrelRoll:
                BarrelRoll(cfg);
                break;
        }
    }

    /// <summary>
    /// Both ranges are 50 to 50 with zero frequency, so the wings hold one fixed pose.
    /// </summary>
    void Zero(WingFlapModeConfig c)
    {
        SetAll(c, 50, 50, 0, 50, 50, 0, 0);
    }

    /// <summary>
    /// Each right wing is 180 degrees of phase from its left partner, so the pair moves half a
    /// cycle apart. The back wings use their own frequencies and a 45-degree offset.
    /// </summary>
    void IdleHover(WingFlapModeConfig c)
    {
        Set(c.frontLeft, 25, 65, 4.0f, 47, 63, 3.0f, 0);
        Set(c.frontRight, 25, 65, 4.0f, 47, 63, 3.0f, 180);

        Set(c.backLeft, 35, 65, 3.0f, 44, 56, 2.0f, 45);
        Set(c.backRight, 35, 65, 3.0f, 44, 56, 2.0f, 225);
    }

    void Accelerating(WingFlapModeConfig c)
    {
        SetAll(c, 30, 90, 7, 10, 30, 5, 0);
    }

    void Decelerating(WingFlapModeConfig c)
    {
        SetAll(c, 30, 50, 3.0f, 75, 85, 2.0f, 0);
    }

    void Boost(WingFlapModeConfig c)
    {
        SetAll(c, 15, 95, 14.0f, 3, 27, 10, 180);
    }

    void Climb(WingFlapModeConfig c)
    {
        SetAll(c, 57f, 93f, 6.0f, 34, 46, 4.0f, 0);
    }

    void Dive(WingFlapModeConfig c)
    {
        SetAll(c, 10, 30, 5.0f, 85, 95, 3.0f, 0);
    }

    /// <summary>
    /// Left wings get the ranges 25–55 and 67–83, right wings 45–75 and 12–28. HardTurnRight
    /// mirrors this by swapping the sides.
    /// </summary>
    void HardTurnLeft(WingFlapModeConfig c)
    {
        Set(c.frontLeft, 25, 55, 5.0f, 67, 83, 3, 0);
        Set(c.backLeft, 25, 55, 5.0f, 67, 83, 3, 0);
        Set(c.frontRight, 45, 75, 5.0f, 12, 28, 3, 0);
        Set(c.backRight, 45, 75, 5.0f, 12, 28, 3, 0);
    }

    void HardTurnRight(WingFlapModeConfig c)
    {
        Set(c.frontRight, 25, 55, 5.0f, 67, 83, 3, 0);
        Set(c.backRight, 25, 55, 5.0f, 67, 83, 3, 0);
        Set(c.frontLeft, 45, 75, 5.0f, 12, 28, 3, 0);
        Set(c.backLeft, 45, 75, 5.0f, 12, 28, 3, 0);
    }

    /// <summary>
    /// Both sides flap at 16 and 12 rad/s (about 2.5 and 1.9 cycles per second) but over different
    /// ranges; RollRight swaps the sides.
    /// </summary>
    void RollLeft(WingFlapModeConfig c)
    {
        Set(c.frontLeft, 25, 65, 16.0f, 30, 50, 12.0f, 0);
        Set(c.backLeft, 25, 65, 16.0f, 30, 50, 12.0f, 0);

        Set(c.frontRight, 40, 70, 16.0f, 50, 70, 12.0f, 0);
        Set(c.backRight, 40, 70, 16.0f, 50, 70, 12.0f, 0);
    }

    void RollRight(WingFlapModeConfig c)
    {
        Set(c.frontRight, 25, 65, 16.0f, 30, 50, 12.0f, 0);
        Set(c.backRight, 25, 65, 16.0f, 30, 50, 12.0f, 0);

        Set(c.frontLeft, 40, 70, 16.0f, 50, 70, 12.0f, 0);
        Set(c.backLeft, 40, 70, 16.0f, 50, 70, 12.0f, 0);
    }

    void BarrelRoll(WingFlapModeConfig c)
    {
        SetAll(c, 30, 10, 4, 80, 5, 2, 0);
    }

    /// <summary>
    /// Gives all four groups identical settings and phase, so every wing flaps in step.
    /// </summary>
    void SetAll(WingFlapModeConfig c, float min0, float max0, float f0, float min1, float max1, float f1, float phase)
    {
        Set(c.frontLeft, min0, max0, f0, min1, max1, f1, phase);
        Set(c.frontRight, min0, max0, f0, min1, max1, f1, phase);
        Set(c.backLeft, min0, max0, f0, min1, max1, f1, phase);
        Set(c.backRight, min0, max0, f0, min1, max1, f1, phase);
    }

    /// <summary>
    /// Overwrites every field of w, so w must be an existing settings object.
    /// </summary>
    void Set(WingPairFlapSettings w,
     float min0, float max0, float f0,
     float min1, float max1, float f1,
     float phase)
    {
        w.index0Range = new MinMaxFloat(min0, max0);
        w.freq0 = f0;

        w.index1Range = new MinMaxFloat(min1, max1);
        w.freq1 = f1;

        w.phaseOffsetDegrees = phase;
    }

}


/// <summary>
/// One mode's settings for each of the four wing groups; Update uses the one whose mode matches
/// currentMode.
/// </summary>
[System.Serializable]
public class WingFlapModeConfig
{
    public WingFlapMode mode;

    public WingPairFlapSettings frontLeft;
    public WingPairFlapSettings frontRight;
    public WingPairFlapSettings backLeft;
    public WingPairFlapSettings backRight;

    /// <summary>
    /// Builds a new config with copied wing settings; a wing that is missing stays null.
    /// </summary>
    public WingFlapModeConfig Clone()
    {
        return new WingFlapModeConfig
        {
            mode = this.mode,
            frontLeft = frontLeft?.Clone(),
            frontRight = frontRight?.Clone(),
            backLeft = backLeft?.Clone(),
            backRight = backRight?.Clone()
        };
    }
}

/// <summary>
/// Settings for one wing group's two blend shapes. Each shape moves through its own range at its
/// own frequency, and both share one phase offset.
/// </summary>
[System.Serializable]
public class WingPairFlapSettings
{
    [Header("Index 0 (0 = Up, 100 = Down)")]
    public MinMaxFloat index0Range = new MinMaxFloat(40, 60);
    public float freq0 = 4f;

    [Header("Index 1 (0 = Out, 100 = In)")]
    public MinMaxFloat index1Range = new MinMaxFloat(40, 60);
    public float freq1 = 2f;

    [Header("Phase Offset")]
    public float phaseOffsetDegrees = 0f;

    public float EvaluateIndex0(float time)
    {
        return Evaluate(time, freq0, index0Range);
    }

    public float EvaluateIndex1(float time)
    {
        return Evaluate(time, freq1, index1Range);
    }

    /// <summary>
    /// Computes sin(time × freq + phase), with freq in radians per second and the phase converted
    /// from degrees, maps the -1..1 wave into range, and clamps the result to the 0–100 blend-shape
    /// scale. For example, freq 4 at time 0 with phase 180 gives sin(π) = 0, the middle of the
    /// wave.
    /// </summary>
    float Evaluate(float time, float freq, MinMaxFloat range)
    {
        float wave = Mathf.Sin(time * freq + phaseOffsetDegrees * Mathf.Deg2Rad);
        float value = range.LerpNeg1Pos1(wave);
        return Mathf.Clamp(value, 0f, 100f);
    }

    /// <summary>
    /// Copies field by field; the two ranges are assigned as they are.
    /// </summary>
    public WingPairFlapSettings Clone()
    {
        return new WingPairFlapSettings
        {
            index0Range = index0Range,
            freq0 = freq0,
            index1Range = index1Range,
            freq1 = freq1,
            phaseOffsetDegrees = phaseOffsetDegrees
        };
    }
}
