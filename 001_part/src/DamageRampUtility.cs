/*
 * Turns a total damage amount and a duration into timed damage ticks that follow a rise-and-fade
 * curve. BuildRamp cuts the duration into frames at up to MaxTickRate per second and weights each
 * frame by the squared normalized curve. It then picks as many frames as ResolveTickCount allows
 * by walking their cumulative weight. Each picked frame gets one damage, and the rest is spread by
 * the curve to the fourth power, so the peak takes most of it. The curve's peak is measured once,
 * when the class is first used, and scales every weight to about 0..1.
 */
using UnityEngine;

public static class DamageRampUtility
{
    /// <summary>
    /// Caps frames per second; picked frames are distinct slots of duration / frameCount, so ticks
    /// are never closer than 1/30 s.
    /// </summary>
    public const float MaxTickRate = 30f;

    /// <summary>
    /// The raw curve is t^0.75 * (1 - t^4)^1.25, which is zero at both ends and peaks near t ≈ 0.6.
    /// </summary>
    private const float RampRisePower = 0.75f;
    private const float RampTailTimePower = 4f;
    private const float RampFadePower = 1.25f;
    /// <summary>
    /// Frames are chosen by ramp^2 and extra damage is shared by ramp^4, so damage bunches at the
    /// peak more tightly than tick timing does.
    /// </summary>
    private const float FrequencyDistributionPower = 2f;
    private const float ExtraDamageDistributionPower = 4f;
    private const float BaselineFrequencyDamageRatio = 0.45f;
    private const float MinimumDurationTickDensity = 3f;
    private const int RampNormalizationSamples = 1024;
    /// <summary>
    /// Highest raw curve value over 1025 samples; dividing by it makes EvaluateRampWeight top out
    /// at about 1.
    /// </summary>
    private static readonly float RampNormalization = ResolveRampNormalization();

    /// <summary>
    /// Returns ticks in time order whose damage sums to totalDamage. Zero or negative damage gives
    /// no ticks, and zero or negative duration gives one tick at time 0 holding all the damage.
    /// Example: 20 damage over 1 s gives 30 frames and 9 ticks; each tick gets 1, and the other 11
    /// go mostly to ticks near the peak.
    /// </summary>
    public static DamageRampTick[] BuildRamp(int totalDamage, float totalDuration)
    {
        if (totalDamage <= 0)
            return System.Array.Empty<DamageRampTick>();

        if (totalDuration <= 0f)
            return new[] { new DamageRampTick(0f, totalDamage) };

        int tickCount = ResolveTickCount(totalDamage, totalDuration);
        if (tickCount <= 0)
            return System.Array.Empty<DamageRampTick>();

        int frameCount = ResolveFrameCount(totalDuration);
        float[] frameWeights = new float[frameCount];
        for (int frameIndex = 0; frameIndex < frameCount; frameIndex++)
        {
            float normalizedTime = GetCenteredSampleTime01(frameIndex, frameCount);
            frameWeights[frameIndex] = EvaluateFrequencyWeight(normalizedTime);
        }

        var activeFrames = SelectActiveFrames(frameWeights, tickCount);
        var frameDamages = new int[frameCount];
        foreach (int activeFrame in activeFrames)
            frameDamages[activeFrame] = 1;

        // Never negative, because ResolveTickCount caps the tick count at totalDamage.
        int extraDamage = totalDamage - activeFrames.Length;
        DistributeExtraDamage(extraDamage, activeFrames, frameWeights, frameDamages);

        var ticks = new DamageRampTick[activeFrames.Length];
        for (int tickIndex = 0; tickIndex < activeFrames.Length; tickIndex++)
        {
            int frameIndex = activeFrames[tickIndex];
            // Ticks sit at frame centers, so over 1 s with 30 frames the first fires at about
            // 0.0167 s, never at exactly 0 or at the end.
            float tickTime = totalDuration * GetCenteredSampleTime01(frameIndex, frameCount);
            ticks[tickIndex] = new DamageRampTick(tickTime, frameDamages[frameIndex]);
        }

        return ticks;
    }

    /// <summary>
    /// Example: 1 s gives 30 frames; 0.02 s gives floor(0.6) = 0, which is raised to 1.
    /// </summary>
    public static int ResolveFrameCount(float totalDuration)
    {
        if (totalDuration <= 0f)
            return 1;

        return Mathf.Max(1, Mathf.FloorToInt(totalDuration * MaxTickRate));
    }

    /// <summary>
    /// Example: 10 damage over 5 s wants max(ceil(4.5), ceil(15)) = 15, which is clamped to 10 by
    /// damage; the 150 frames allow all 10.
    /// </summary>
    public static int ResolveTickCount(int totalDamage, float totalDuration)
    {
        if (totalDamage <= 0)
            return 0;

        if (totalDuration <= 0f)
            return 1;

        int desiredTickCount = ResolveDamageDrivenTickCount(totalDamage, totalDuration);
        return Mathf.Min(desiredTickCount, ResolveFrameCount(totalDuration));
    }

    public static float EvaluateRampWeight(float normalizedTime)
    {
        float t = Mathf.Clamp01(normalizedTime);
        float rawWeight = EvaluateRawRampWeight(t);
        return RampNormalization > 0f ? rawWeight / RampNormalization : 0f;
    }

    /// <summary>
    /// Center of slot sampleIndex when 0..1 is cut into sampleCount slots, e.g. index 2 of 4 gives
    /// 0.625; a count of zero or less gives 0.5.
    /// </summary>
    public static float GetCenteredSampleTime01(int sampleIndex, int sampleCount)
    {
        if (sampleCount <= 0)
            return 0.5f;

        return (sampleIndex + 0.5f) / sampleCount;
    }

    public static float EvaluateFrequencyWeight(float normalizedTime)
    {
        float rampWeight = EvaluateRampWeight(normalizedTime);
        return Mathf.Pow(rampWeight, FrequencyDistributionPower);
    }

    public static float EvaluateExtraDamageWeight(float normalizedTime)
    {
        float rampWeight = EvaluateRampWeight(normalizedTime);
        return Mathf.Pow(rampWeight, ExtraDamageDistributionPower);
    }

    /// <summary>
    /// Uses the larger of ceil(damage * 0.45) and ceil(duration * 3), kept within 1..totalDamage so
    /// that every tick can carry at least 1 damage.
    /// </summary>
    private static int ResolveDamageDrivenTickCount(int totalDamage, float totalDuration)
    {
        if (totalDamage <= 1)
            return Mathf.Max(0, totalDamage);

        int damageDrivenTicks = Mathf.CeilToInt(totalDamage * BaselineFrequencyDamageRatio);
        int durationDrivenMinimum = Mathf.CeilToInt(totalDuration * MinimumDurationTickDensity);
        return Mathf.Clamp(Mathf.Max(damageDrivenTicks, durationDrivenMinimum), 1, totalDamage);
    }

    private static float EvaluateRawRampWeight(float normalizedTime)
    {
        float t = Mathf.Clamp01(normalizedTime);
        if (t <= 0f || t >= 1f)
            return 0f;

        float risePhase = Mathf.Pow(t, RampRisePower);
        float tailPhase = Mathf.Pow(Mathf.Max(0f, 1f - Mathf.Pow(t, RampTailTimePower)), RampFadePower);
        return risePhase * tailPhase;
    }

    /// <summary>
    /// Picks distinct frames so that each holds an equal share of the total weight: tick i aims at
    /// cumulative weight total * (i + 0.5) / count. It takes every frame when all are needed, and
    /// falls back to even spacing when the weights sum to zero or less.
    /// </summary>
    private static int[] SelectActiveFrames(float[] frameWeights, int activeFrameCount)
    {
        if (frameWeights == null || frameWeights.Length == 0 || activeFrameCount <= 0)
            return System.Array.Empty<int>();

        activeFrameCount = Mathf.Clamp(activeFrameCount, 1, frameWeights.Length);
        if (activeFrameCount == frameWeights.Length)
        {
            int[] allFrames = new int[frameWeights.Length];
            for (int i = 0; i < allFrames.Length; i++)
                allFrames[i] = i;

            return allFrames;
        }

        float totalWeight = SumWeights(frameWeights);
        if (totalWeight <= 0f)
            return SelectEvenFrames(frameWeights.Length, activeFrameCount);

        var selected = new bool[frameWeights.Length];
        var result = new int[activeFrameCount];
        float cumulativeWeight = 0f;
        int currentFrame = 0;

        for (int tickIndex = 0; tickIndex < activeFrameCount; tickIndex++)
        {
            float targetWeight = totalWeight * GetCenteredSampleTime01(tickIndex, activeFrameCount);

            // The cursor and the running sum carry over between ticks, so the frames are walked
            // once in all; the walk stops at the first frame whose weight reaches the target and
            // never passes the last frame.
            while (currentFrame < frameWeights.Length - 1 && cumulativeWeight + frameWeights[currentFrame] < targetWeight)
            {
                cumulativeWeight += frameWeights[currentFrame];
                currentFrame++;
            }

            // Targets that land in an already-picked frame move to the nearest free frame, which
            // can break the order; the sort restores ascending time.
            int selectedFrame = ResolveNearestUnselectedFrame(currentFrame, selected, frameWeights);
            selected[selectedFrame] = true;
            result[tickIndex] = selectedFrame;
        }

        System.Array.Sort(result);
        return result;
    }

    /// <summary>
    /// Shares out extraDamage by ramp^4 at each active frame's time using largest remainders;
    /// frameWeights supplies only its length. Example: pressures 0.5, 0.3 and 0.2 with 4 extra give
    /// shares 2.0, 1.2 and 0.8, floors 2, 1 and 0, and the leftover unit goes to the 0.8 remainder,
    /// for 2, 1 and 1.
    /// </summary>
    private static void DistributeExtraDamage(int extraDamage, int[] activeFrames, float[] frameWeights, int[] frameDamages)
    {
        if (extraDamage <= 0 || activeFrames == null || activeFrames.Length == 0)
            return;

        float totalPressure = 0f;
        foreach (int frameIndex in activeFrames)
        {
            float sampleTime = GetCenteredSampleTime01(frameIndex, frameWeights.Length);
            totalPressure += EvaluateExtraDamageWeight(sampleTime);
        }

        bool hasPressure = totalPressure > 0f;
        if (!hasPressure)
            totalPressure = activeFrames.Length;

        var distributionWeights = new float[activeFrames.Length];
        int assignedExtraDamage = 0;
        for (int i = 0; i < activeFrames.Length; i++)
        {
            int frameIndex = activeFrames[i];
            float sampleTime = GetCenteredSampleTime01(frameIndex, frameWeights.Length);
            float pressureWeight = hasPressure ? EvaluateExtraDamageWeight(sampleTime) : 1f;
            float rawShare = extraDamage * (pressureWeight / totalPressure);
            int assignedDamage = Mathf.FloorToInt(rawShare);
            frameDamages[frameIndex] += assignedDamage;
            distributionWeights[i] = rawShare - assignedDamage;
            assignedExtraDamage += assignedDamage;
        }

        int remainingDamage = extraDamage - assignedExtraDamage;
        // Ties go to the earlier frame because only a strictly larger fraction replaces the best;
        // a used entry is set to -1, below any real fraction.
        while (remainingDamage > 0)
        {
            int bestIndex = 0;
            float bestWeight = float.MinValue;
            for (int i = 0; i < distributionWeights.Length; i++)
            {
                if (distributionWeights[i] <= bestWeight)
                    continue;

                bestWeight = distributionWeights[i];
                bestIndex = i;
            }

            frameDamages[activeFrames[bestIndex]]++;
            distributionWeights[bestIndex] = -1f;
            remainingDamage--;
        }
    }

    /// <summary>
    /// Example: with 30 frames and 3 ticks the preferred frames are 5, 14 and 24, because
    /// Mathf.RoundToInt takes 14.5 to the even 14.
    /// </summary>
    private static int[] SelectEvenFrames(int frameCount, int activeFrameCount)
    {
        var selectedFrames = new int[activeFrameCount];
        var selected = new bool[frameCount];

        for (int tickIndex = 0; tickIndex < activeFrameCount; tickIndex++)
        {
            int preferredFrameIndex = Mathf.RoundToInt((frameCount - 1) * GetCenteredSampleTime01(tickIndex, activeFrameCount));
            preferredFrameIndex = ResolveNearestUnselectedFrame(preferredFrameIndex, selected, null);
            selected[preferredFrameIndex] = true;
            selectedFrames[tickIndex] = preferredFrameIndex;
        }

        System.Array.Sort(selectedFrames);
        return selectedFrames;
    }

    /// <summary>
    /// Searches outward from the clamped preferred index. When free frames lie on both sides at the
    /// same distance, the upper one wins only if it is strictly heavier; with no weights the lower
    /// one wins. If every frame is taken, the preferred index is returned anyway.
    /// </summary>
    private static int ResolveNearestUnselectedFrame(int preferredFrameIndex, bool[] selected, float[] frameWeights)
    {
        if (selected == null || selected.Length == 0)
            return 0;

        preferredFrameIndex = Mathf.Clamp(preferredFrameIndex, 0, selected.Length - 1);
        if (!selected[preferredFrameIndex])
            return preferredFrameIndex;

        for (int radius = 1; radius < selected.Length; radius++)
        {
            int lowerIndex = preferredFrameIndex - radius;
            int upperIndex = preferredFrameIndex + radius;
            bool lowerAvailable = lowerIndex >= 0 && !selected[lowerIndex];
            bool upperAvailable = upperIndex < selected.Length && !selected[upperIndex];

            if (lowerAvailable && upperAvailable && frameWeights != null)
                return frameWeights[upperIndex] > frameWeights[lowerIndex] ? upperIndex : lowerIndex;

            if (lowerAvailable)
                return lowerIndex;

            if (upperAvailable)
                return upperIndex;
        }

        return preferredFrameIndex;
    }

    private static float SumWeights(float[] weights)
    {
        float total = 0f;
        foreach (float weight in weights)
            total += weight;

        return total;
    }

    /// <summary>
    /// Both ends of the curve are 0, so the peak comes from the interior samples.
    /// </summary>
    private static float ResolveRampNormalization()
    {
        float peakWeight = 0f;
        for (int sampleIndex = 0; sampleIndex <= RampNormalizationSamples; sampleIndex++)
        {
            float normalizedTime = sampleIndex / (float)RampNormalizationSamples;
            float sampleWeight = EvaluateRawRampWeight(normalizedTime);
            peakWeight = Mathf.Max(peakWeight, sampleWeight);
        }

        return peakWeight;
    }
}
