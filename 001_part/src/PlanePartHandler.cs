/*
 * Drives a plane's visual and audio parts from flight input on each call to
 * UpdatePartsAndThrusters: control-surface blend shapes, vector nozzles, afterburner and
 * wing-trail units, engine pitch, emission glow and wing sweep. Speed is normalized once and
 * passed to each updater, while raw velocity decides the sweep state. Coroutines run the timed
 * effects: a flare transition, a wing-sweep blend, a randomly spinning core and per-renderer glow
 * colour cycling. While transitionRoutine is set, the per-frame glow, thruster and trail updates
 * stand aside. Emission goes through one shared MaterialPropertyBlock, loaded from each renderer
 * before values are set so that its other properties carry over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanePartHandler : MonoBehaviour
{
    public AudioSource engineNoise;
    [Header("CONTROL SURFACES")]
    public SkinnedMeshRenderer[] elevators;
    public SkinnedMeshRenderer[] rudders;
    public SkinnedMeshRenderer[] leftAilerons;
    public SkinnedMeshRenderer[] rightAilerons;
    public SkinnedMeshRenderer[] leftElevons;
    public SkinnedMeshRenderer[] rightElevons;
    public SkinnedMeshRenderer[] sweepWingRenderers;
    public List<WingTrailUnit> wingTrailUnits = new List<WingTrailUnit>();
    [Header("Vector Nozzles")]
    public SkinnedMeshRenderer nozzleBody;
    public int[] nozzleBlendShapeIndexes;
    public float[] nozzleValues;
    public float nozzleTurnResponseSpeed = 5f;
    public float vectoringThreshold = 0.8f;
    [Header("Propellers")]
    public GameObject[] staticPropellers;
    public GameObject[] flipbookPropellers;
    /// <summary>
    /// Converts inputs into blend-shape weight units, so an input of 0.5 becomes weight 50 and -1
    /// becomes -100.
    /// </summary>
    private const int ShapeWeight = 100;
    [Header("GLOW CONFIG")]
    public Renderer[] glowOnlyRenderers;
    public Renderer[] bodyRenderers;
    [Range(0f, 1f)]
    public float bodySwitchEmission = 0f;
    public string switchEmissionProperty = "_SwitchEmission";

    [Header("Emission Settings")]
    public Color glowColor = Color.white;
    public Color boostGlowColor = Color.yellow;
    public string emissionColorProperty = "_EmissionColor";
    public MinMaxFloat glowIntensity = new MinMaxFloat(0f, 5f);
    public bool randomizeGlowOnlyEmissionColors = false;

    [Header("Glow Settings")]
    [Range(0f, 1f)]

    public float glowPulseScale = 0.1f;
    public float glowPulseSpeed = 1.5f;

    [Header("SPINNING CORE")]
    public Transform spinningCore;
    public MinMaxFloat spinSpeedDegPerSec = new MinMaxFloat(90f, 720f);
    public MinMaxFloat spinDuration = new MinMaxFloat(0.5f, 2.5f);
    public MinMaxFloat glowColorDuration = new MinMaxFloat(0.6f, 2.5f);
    [Header("AFTERBURNER CONFIG")]
    public List<AfterburnerUnit> afterburnerUnits = new List<AfterburnerUnit>();
    /// <summary>
    /// Last normalized speed given to UpdateGlowIntensity; TransitionVisuals starts from it and
    /// returns to its intensity.
    /// </summary>
    float currentGlow;
    public float transitionDuration = 0.25f;
    float currentPitch;
    /// <summary>
    /// Each handle is stopped before its routine restarts and is cleared in OnDisable; a non-null
    /// transitionRoutine also pauses the regular glow, thruster and trail updates.
    /// </summary>
    Coroutine transitionRoutine, wingSweepRoutine, spinRoutine, glowColorRoutine;
    bool isBoosting;
    bool isInSupersonicState = false;
    /// <summary>
    /// One block is reused for every renderer; each write loads that renderer's block into it
    /// first, so values set for one renderer are not carried to the next.
    /// </summary>
    MaterialPropertyBlock glowBlock;
    void Awake() => glowBlock = new MaterialPropertyBlock();

    /// <summary>
    /// Restarts the spinning core and colour cycling and seeds every glow-only renderer with
    /// glowColor so that lookups find an entry. It also pushes the current switch emission and
    /// clears the boost and supersonic flags, so that the next velocity at or above the threshold
    /// starts a sweep.
    /// </summary>
    void OnEnable()
    {
        if (spinningCore != null)
        {
            if (spinRoutine != null) StopCoroutine(spinRoutine);
            spinRoutine = StartCoroutine(SpinCoreRoutine());
        }
        if (glowOnlyRenderers != null && glowOnlyRenderers.Length > 0)
        {
            if (glowBlock == null) glowBlock = new MaterialPropertyBlock();

            perRendererGlowColor.Clear();
            foreach (Renderer rend in glowOnlyRenderers) perRendererGlowColor[rend] = glowColor;

            // The colour routine takes its renderer list from glowOnlyRenderers when it starts, so
            // renderers added later are not cycled.
            if (randomizeGlowOnlyEmissionColors)
            {
                if (glowColorRoutine != null) StopCoroutine(glowColorRoutine);
                glowColorRoutine = StartCoroutine(RandomizeGlowOnlyColorsRoutine());
            }
        }

        ApplyBodySwitchEmission();

        isBoosting = false;
        isInSupersonicState = false;
    }

    /// <summary>
    /// Clearing the handles matters: a stale transitionRoutine would keep the glow, thruster and
    /// trail updates returning early after re-enable, and TriggerRapidSpeedFlare would refuse to
    /// start.
    /// </summary>
    void OnDisable()
    {
        if (spinRoutine != null) StopCoroutine(spinRoutine);
        if (glowColorRoutine != null) StopCoroutine(glowColorRoutine);
        if (wingSweepRoutine != null) StopCoroutine(wingSweepRoutine);
        if (transitionRoutine != null) StopCoroutine(transitionRoutine);

        transitionRoutine = null;
        wingSweepRoutine = null;
        spinRoutine = null;
        glowColorRoutine = null;
    }

    /// <summary>
    /// Per-frame entry point. Only UpdateSweepWingState gets raw velocity; the others get the value
    /// from SpeedUtility.Speed.InverseLerp.
    /// </summary>
    public void UpdatePartsAndThrusters(float velocity, float yaw, float roll, float pitch)
    {
        float normalizedSpeed = SpeedUtility.Speed.InverseLerp(velocity);

        UpdatePlaneParts(normalizedSpeed, yaw, roll, pitch);
        UpdateThrusters(normalizedSpeed, yaw, roll, pitch);
        UpdateWingTrails(normalizedSpeed, yaw, roll, pitch);
        UpdateEngineSound(normalizedSpeed, yaw, roll, pitch);
        UpdateGlowIntensity(normalizedSpeed);
        UpdateSweepWingState(velocity);
    }

    void UpdatePlaneParts(float normalizedSpeed, float yaw, float roll, float pitch)
    {
        ApplyBlend(elevators, pitch);
        ApplyBlend(rudders, yaw);
        ApplyBlend(leftAilerons, roll);
        // Right ailerons get negated roll so the two sides deflect opposite ways.
        ApplyBlend(rightAilerons, -roll);
        // Elevons average pitch and roll, with the roll sign flipped per side: pitch 1 and roll
        // 0.4 give the left side 0.7 (weight 70) and the right side 0.3 (weight 30).
        ApplyBlend(leftElevons, (pitch + roll) * 0.5f);
        ApplyBlend(rightElevons, (pitch - roll) * 0.5f);
        UpdateNozzles(normalizedSpeed, pitch);
    }

    /// <summary>
    /// Sets blend shape 0 on each renderer to input × 100. A null array or null entry is skipped.
    /// </summary>
    void ApplyBlend(SkinnedMeshRenderer[] parts, float input)
    {
        if (parts == null || parts.Length == 0) return;
        float value = input * ShapeWeight;
        foreach (var part in parts) if (part != null) part.SetBlendShapeWeight(0, value);
    }

    /// <summary>
    /// Each listed nozzle shape eases toward pitch × 100 when speed exceeds vectoringThreshold or
    /// isBoosting is on, and toward 0 otherwise. nozzleValues[i] holds the eased weight for
    /// nozzleBlendShapeIndexes[i], so it must be at least as long.
    /// </summary>
    void UpdateNozzles(float normalizedSpeed, float pitch)
    {
        if (nozzleBody == null || nozzleBlendShapeIndexes == null) return;

        float target = (normalizedSpeed > vectoringThreshold || isBoosting) ? pitch * ShapeWeight : 0f;

        for (int i = 0; i < nozzleBlendShapeIndexes.Length; i++)
        {
            if (!Mathf.Approximately(nozzleValues[i], target))
                nozzleValues[i] = Mathf.MoveTowards(nozzleValues[i], target, nozzleTurnResponseSpeed * Time.fixedDeltaTime);
            nozzleBody.SetBlendShapeWeight(nozzleBlendShapeIndexes[i], nozzleValues[i]);
        }
    }

    /// <summary>
    /// Shows one propeller set at a time: the flipbook objects when true, the static ones
    /// otherwise.
    /// </summary>
    public void SetPropellerMode(bool useFlipbook)
    {
        ToggleObjects(staticPropellers, !useFlipbook);
        ToggleObjects(flipbookPropellers, useFlipbook);
    }

    static void ToggleObjects(GameObject[] objs, bool active)
    {
        if (objs == null) return;
        foreach (var obj in objs) if (obj != null) obj.SetActive(active);
    }

    public void SetGlowMaterialState(bool useGlowMaterial)
    {
        SetGlowMaterialState(useGlowMaterial ? 1f : 0f);
    }

    /// <summary>
    /// Stores the value and writes it to all body renderers right away instead of waiting for the
    /// next emission update.
    /// </summary>
    public void SetGlowMaterialState(float switchEmission)
    {
        bodySwitchEmission = Mathf.Clamp01(switchEmission);
        ApplyBodySwitchEmission();
    }

    /// <summary>
    /// Records the speed even while a transition runs, but writes emission only when none is
    /// running. The result pulses around the speed-based intensity inside a window clipped to
    /// glowIntensity: a base of 4.8, a swing of 0.5 and a max of 5 give a window of 4.3..5.
    /// </summary>
    void UpdateGlowIntensity(float glow)
    {
        if ((glowOnlyRenderers == null || glowOnlyRenderers.Length == 0) &&
            (bodyRenderers == null || bodyRenderers.Length == 0)) return;
        currentGlow = glow;
        if (transitionRoutine != null) return;
        float baseValue = glowIntensity.Lerp01(currentGlow);
        float range = glowPulseScale * glowIntensity.Range;
        float minV = Mathf.Max(glowIntensity.min, baseValue - range);
        float maxV = Mathf.Min(glowIntensity.max, baseValue + range);
        // PingPong over 1 at glowPulseSpeed 1.5 goes from the bottom of the window to the top in
        // about 0.67 s, then back.
        float finalValue = Mathf.Lerp(minV, maxV, Mathf.PingPong(Time.time * glowPulseSpeed, 1f));
        UpdateEmission(finalValue);
    }

    /// <summary>
    /// Restarts any running transition. The flag is kept in isBoosting, which also forces nozzle
    /// vectoring and is passed to each trail's sweep.
    /// </summary>
    public void StartBoostTransitionVisuals(bool isSuperSonic)
    {
        if (transitionRoutine != null) StopCoroutine(transitionRoutine);
        isBoosting = isSuperSonic;
        transitionRoutine = StartCoroutine(TransitionVisuals());
    }

    /// <summary>
    /// Glow rises from the current speed level to the top over the first 40% of transitionDuration,
    /// holds for 20%, then falls back over the last 40%. With 0.25 s, it rises until 0.1 s, holds
    /// until 0.15 s and falls until 0.25 s. Thrusters get full input and trails flare once at the
    /// start; the trails then sweep every frame.
    /// </summary>
    IEnumerator TransitionVisuals()
    {
        float glowStart = glowIntensity.Lerp01(currentGlow);
        float glowEnd = glowIntensity.Lerp01(1f);
        float halfDuration = transitionDuration * 0.4f;
        float waitTime = transitionDuration * 0.2f;
        float glowValue = 0f;
        foreach (var unit in afterburnerUnits)
            unit.EvaluateInput(1f, 0f, 0f, 0f, 1f, true);
        foreach (var unit in wingTrailUnits) unit.Flare();
        float transitionTime = 0f;
        while (transitionTime < transitionDuration)
        {
            float t;
            if (transitionTime < halfDuration)
            {
                t = transitionTime / halfDuration;
                glowValue = Mathf.Lerp(glowStart, glowEnd, t);
            }
            else if (transitionTime > halfDuration + waitTime)
            {
                t = (transitionTime - (halfDuration + waitTime)) / halfDuration;
                glowValue = Mathf.Lerp(glowEnd, glowStart, t);
            }
            foreach (var unit in wingTrailUnits) unit.SweepTransition(transitionTime / transitionDuration, isBoosting);

            UpdateEmission(glowValue);
            yield return null;
            transitionTime += Time.deltaTime;
        }
        // Restores the pre-transition intensity and clears the handle so the per-frame updaters
        // resume.
        UpdateEmission(glowStart);
        transitionRoutine = null;
    }

    /// <summary>
    /// Reacts only when velocity crosses SpeedUtility.SonicBarrierThreshold in either direction.
    /// The new state is stored first, so later frames on the same side do nothing.
    /// </summary>
    void UpdateSweepWingState(float velocity)
    {
        if (sweepWingRenderers == null || sweepWingRenderers.Length == 0) return;
        bool isTransitionSpeed = velocity >= SpeedUtility.SonicBarrierThreshold;
        if (isTransitionSpeed == isInSupersonicState) return;
        isInSupersonicState = isTransitionSpeed;
        if (wingSweepRoutine != null) { StopCoroutine(wingSweepRoutine); wingSweepRoutine = null; }
        wingSweepRoutine = StartCoroutine(WingSweepRoutine(isTransitionSpeed));
    }

    IEnumerator WingSweepRoutine(bool targetSupersonic)
    {
        // Starting from the live weight instead of 0 or 1 avoids a jump when a sweep reverses
        // partway.
        float start = GetCurrentSweepWeight();
        float end = targetSupersonic ? 1f : 0f;
        for (float elapsed = 0f; elapsed < transitionDuration; elapsed += Time.deltaTime)
        {
            float t = Mathf.Clamp01(elapsed / transitionDuration);
            ApplyBlend(sweepWingRenderers, Mathf.Lerp(start, end, t));
            yield return null;
        }
        // The last write lands exactly on the end value, since the loop exits before t reaches 1.
        ApplyBlend(sweepWingRenderers, end);
        wingSweepRoutine = null;
    }

    /// <summary>
    /// Reads the first non-null renderer's weight ÷ 100, so weight 60 resumes the sweep at 0.6.
    /// </summary>
    float GetCurrentSweepWeight()
    {
        if (sweepWingRenderers == null || sweepWingRenderers.Length == 0) return 0f;
        foreach (var rend in sweepWingRenderers)
            if (rend != null) return rend.GetBlendShapeWeight(0) * 0.01f;
        return 0f;
    }

    void UpdateEmission(float intensity)
    {
        ApplyEmission(glowOnlyRenderers, intensity, true);
        ApplyEmission(bodyRenderers, intensity, false);
    }

    /// <summary>
    /// Emission colour is colour × intensity. Glow-only renderers use their own cycled colour,
    /// falling back to glowColor; body renderers use glowColor and also get the switch emission
    /// float.
    /// </summary>
    void ApplyEmission(Renderer[] renderers, float intensity, bool glowOnly)
    {
        if (renderers == null) return;
        foreach (var rend in renderers)
        {
            if (rend == null)
            {
                continue;
            }
            Color color = glowOnly
                ? perRendererGlowColor.GetValueOrDefault(rend, glowColor)
                : glowColor;
            if (glowBlock == null) glowBlock = new MaterialPropertyBlock();

            rend.GetPropertyBlock(glowBlock);
            glowBlock.SetColor(emissionColorProperty, intensity * color);
            if (!glowOnly && !string.IsNullOrEmpty(switchEmissionProperty))
                glowBlock.SetFloat(switchEmissionProperty, bodySwitchEmission);

            rend.SetPropertyBlock(glowBlock);
        }
    }

    /// <summary>
    /// Sets only the switch float, so other values already in each renderer's block carry over.
    /// </summary>
    void ApplyBodySwitchEmission()
    {
        if (bodyRenderers == null) return;
        if (string.IsNullOrEmpty(switchEmissionProperty)) return;

        foreach (var rend in bodyRenderers)
        {
            if (rend == null)
            {
                continue;
            }
            if (glowBlock == null) glowBlock = new MaterialPropertyBlock();
            rend.GetPropertyBlock(glowBlock);
            glowBlock.SetFloat(switchEmissionProperty, bodySwitchEmission);
            rend.SetPropertyBlock(glowBlock);
        }
    }

    public void UpdateThrusters(float normalizedSpeed, float yaw, float roll, float pitch)
    {
        // Skipped during a transition so the full input sent at its start is not overwritten. The
        // last two arguments here are 1 and false, where the transition passes 1 and true.
        if (afterburnerUnits == null || afterburnerUnits.Count == 0 || transitionRoutine != null) return;
        foreach (var unit in afterburnerUnits) unit.EvaluateInput(normalizedSpeed, yaw, roll, pitch, 1f, false);
    }

    public void UpdateWingTrails(float normalizedSpeed, float yaw, float roll, float pitch)
    {
        if (wingTrailUnits == null || wingTrailUnits.Count == 0 || transitionRoutine != null) return;
        foreach (var unit in wingTrailUnits) unit.EvaluateInput(normalizedSpeed, yaw, roll, pitch);
    }

    /// <summary>
    /// Unlike StartBoostTransitionVisuals, this never interrupts a running transition and leaves
    /// isBoosting unchanged.
    /// </summary>
    public void TriggerRapidSpeedFlare()
    {
        if (transitionRoutine != null) return;
        transitionRoutine = StartCoroutine(TransitionVisuals());
    }

    public void UpdateEngineSound(float normalizedSpeed, float yaw, float roll, float pitch)
    {
        if (engineNoise == null) return;
        float yawMod = Mathf.Abs(yaw) * 0.4f;
        float rollMod = Mathf.Abs(roll) * 0.3f;
        float pitchMod = Mathf.Abs(pitch) * 0.5f;
        // The target runs from 0.25 at rest to 1.75 at full normalized speed, plus 0.4, 0.3 and
        // 0.5 per unit of absolute yaw, roll and pitch. Speed 0.5 and yaw 1 give 1.0 + 0.4 = 1.4.
        float targetPitch = Mathf.Lerp(0.25f, 1.75f, normalizedSpeed) + yawMod + rollMod + pitchMod;
        // Closes fixedDeltaTime × 2.5 of the gap on each call, which is 5% at 0.02 s, so sudden
        // input changes are smoothed.
        currentPitch = Mathf.Lerp(currentPitch, targetPitch, Time.fixedDeltaTime * 2.5f);
        engineNoise.pitch = currentPitch;
    }

    /// <summary>
    /// Loops until stopped: picks one local axis, a random speed with a random sign and a random
    /// duration, spins for that long, then picks again. It is only started when spinningCore is
    /// set.
    /// </summary>
    IEnumerator SpinCoreRoutine()
    {
        while (true)
        {
            int spinAxisIndex = Random.Range(0, 3);
            float speed = spinSpeedDegPerSec.RandomValue();
            if (Random.value < 0.5f) speed = -speed;
            float dur = spinDuration.RandomValue();
            float elapsed = 0f;
            while (elapsed < dur)
            {
                float delta = speed * Time.deltaTime;
                spinningCore.Rotate(spinAxisIndex == 0 ? delta : 0f, spinAxisIndex == 1 ? delta : 0f, spinAxisIndex == 2 ? delta : 0f, Space.Self);
                elapsed += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Each glow-only renderer blends from its current colour toward a random hue with saturation
    /// and value 0.8..1 over its own random duration, then picks a new target. Results only go into
    /// perRendererGlowColor; ApplyEmission reads them on its next call.
    /// </summary>
    private IEnumerator RandomizeGlowOnlyColorsRoutine()
    {
        List<PerRendererColorState> targets = new List<PerRendererColorState>();

        foreach (var r in glowOnlyRenderers)
        {
            Color start = perRendererGlowColor.GetValueOrDefault(r, glowColor);
            Color target = Random.ColorHSV(0f, 1f, 0.8f, 1f, 0.8f, 1f);
            float dur = Mathf.Lerp(glowColorDuration.min, glowColorDuration.max, Random.value);

            targets.Add(new PerRendererColorState
            {
                renderer = r,
                from = start,
                to = target,
                duration = dur,
                elapsedTime = 0f
            });
        }

        while (true)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                var state = targets[i];
                // A destroyed renderer tests false here and is skipped but stays in the list.
                if (!state.renderer) continue;

                state.elapsedTime += Time.deltaTime;

                if (state.elapsedTime >= state.duration)
                {
                    perRendererGlowColor[state.renderer] = state.to;
                    state.from = state.to;
                    state.to = Random.ColorHSV(0f, 1f, 0.8f, 1f, 0.8f, 1f);
                    state.duration = Mathf.Lerp(glowColorDuration.min, glowColorDuration.max, Random.value);
                    state.elapsedTime = 0f;
                }
                else
                {
                    float timeRate = state.elapsedTime / state.duration;
                    Color currentColor = Color.Lerp(state.from, state.to, timeRate);
                    perRendererGlowColor[state.renderer] = currentColor;
                }

                targets[i] = state;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Current colour per glow-only renderer; seeded in OnEnable and updated by the colour routine.
    /// </summary>
    readonly Dictionary<Renderer, Color> perRendererGlowColor = new();
}
