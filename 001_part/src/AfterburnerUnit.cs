/*
 * Drives one engine's thrust visuals from flight input: a shader-driven cone, a heat-distortion
 * mesh, a light, exhaust smoke and an optional nozzle tilt. EvaluateInput folds speed, steering
 * and a multiplier into one drive intensity and passes it to each Update step. Those steps edit a
 * working copy of the local pose, which is written back to the transform once at the end.
 * ApplyPreparedDrive instead copies values computed elsewhere into the same renderers, light and
 * particles. Units marked flare-only stay at every range's minimum until called with flaring set,
 * and both public paths first call EnsureInitialized because they use the property blocks and
 * particle modules it creates.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class AfterburnerUnit : MonoBehaviour
{
    [Header("Thruster Cone")]
    [SerializeField] private MeshRenderer thrusterCone;

    /// <summary>
    /// Each range's min is the idle value that ApplyMinimumDriveState writes. Other values come
    /// from LerpUnclamped or Lerp01 with the current intensity, and a flare can raise that
    /// intensity above 1.
    /// </summary>
    [SerializeField, MinMaxFloatOptions(0f, 0.66f)] private MinMaxFloat thrustVisibleLength = new MinMaxFloat(0f, 0.66f);
    [SerializeField] private MinMaxFloat coneZAxisDisplacement = new MinMaxFloat(-0.1f, 0.1f);
    [SerializeField] private MinMaxFloat mainColorStrength = new MinMaxFloat(1, 50);
    [SerializeField] private MinMaxFloat fresnelStrength = new MinMaxFloat(1, 5);

    [Tooltip("EXTREMELY sensitive  keep values tiny.")]
    [SerializeField] private MinMaxFloat distortionTiling = new MinMaxFloat(0.001f, 0.005f);

    [Header("Heat Distortion")]
    [SerializeField] private MeshRenderer heatDistortionRenderer;

    [SerializeField] private MinMaxFloat heatDistortionStrength = new MinMaxFloat(1, 20);
    [SerializeField] private MinMaxFloat heatDistortionOpacity = new MinMaxFloat(0.1f, 0.5f);

    [Header("Lighting")]
    [SerializeField] private Light thrustLight;

    [SerializeField] private MinMaxFloat lightEmissionIntensity = new MinMaxFloat(20f, 50f);
    [SerializeField] private MinMaxFloat lightEmissionRange = new MinMaxFloat(2f, 5f);
    [SerializeField] private MinMaxColor lightEmissionColor = new MinMaxColor(Color.red, Color.yellow);
    [SerializeField] private Color boostLightEmissionColor = Color.antiqueWhite;

    [Header("Exhaust")]
    public ParticleSystem exhaustSmoke;
    [SerializeField] private ParticleSystem chargeVfx;
    /// <summary>
    /// This is compared against the unboosted, clamped drive intensity. With 0.40, an intensity of
    /// 0.3 stops new smoke, while 0.4 or more, or any flare, keeps it playing.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float exhaustSmokePlayThreshold = 0.40f;
    [SerializeField] private MinMaxFloat exhaustRateOverTime = new MinMaxFloat(5f, 80f);
    [SerializeField] private MinMaxFloat exhaustStartSpeed = new MinMaxFloat(0.5f, 4f);

    [Header("Behavior Settings")]
    [Tooltip("Adjusts thrust intensity based on input direction")]
    [SerializeField] private DirectionBias directionBias;

    /// <summary>
    /// The boost is applied after the drive intensity has been clamped, so a full drive of 1
    /// becomes 1.5 when flaring and is passed to LerpUnclamped above the 0..1 span.
    /// </summary>
    [Tooltip("Multiplier applied during a flare event"), Range(1f, 1.5f)]
    [SerializeField] private float boostMultiplier = 1.5f;

    [Tooltip("If enabled, this unit only responds when explicitly flaring.")]
    [SerializeField] private bool flareOnly;

    [Header("Vectoring Simulation")]
    [SerializeField] private bool simulateVectoring;
    [SerializeField] private MinMaxFloat pitchAngularDisplacement = new MinMaxFloat(-105f, -75f);
    [SerializeField] private MinMaxFloat yAxisDisplacement = new MinMaxFloat(-0.4f, 0.2f);
    [SerializeField] private float nozzleAdjustmentSpeed = 5f;
    /// <summary>
    /// This is the minimum normalizedSpeed at which pitch input steers the nozzle. Below it, the
    /// nozzle eases back to its 0.5 midpoint.
    /// </summary>
    [SerializeField] private float vectoringThreshold = 0.7f;
    /// <summary>
    /// Current nozzle position in 0..1. It is eased toward a target on each evaluation and reset to
    /// 0 by ApplyMinimumDriveState.
    /// </summary>
    private float nozzleValue = 0.5f;

    // Shader ids for per-material overrides.
    private static readonly int ThrustMainColorStrengthID = Shader.PropertyToID("_MainColorStrength");
    private static readonly int ThrustFresnelStrengthID = Shader.PropertyToID("_FresnelColorStrength");
    private static readonly int ThrustDistortionTilingID = Shader.PropertyToID("_DistortionTiling");
    private static readonly int ThrustVisibleLength = Shader.PropertyToID("_VisibleLength");
    private static readonly int ThrustAltColorID = Shader.PropertyToID("_AltColor");
    private static readonly int HeatDistortionStrengthID = Shader.PropertyToID("_Strength");
    private static readonly int HeatOpacityID = Shader.PropertyToID("_Opacity");

    private MaterialPropertyBlock thrustConeMpb;
    private MaterialPropertyBlock heatConeMpb;
    private bool hasInitialized;
    /// <summary>
    /// Working copy of the local position. It is read at the start of an evaluation, edited axis by
    /// axis in the update steps and written back once, so each step changes only its own axis.
    /// </summary>
    private Vector3 newLocalPosition;
    /// <summary>
    /// Kept as Euler angles so that a single axis can be set. It is only replaced from the
    /// transform when the actual rotation differs, which keeps values such as a negative pitch that
    /// Unity's eulerAngles would report in the 0–360 range.
    /// </summary>
    private Vector3 newLocalRotation;
    /// <summary>
    /// Module handles are cached once; assigning their properties writes through to the particle
    /// system.
    /// </summary>
    private ParticleSystem.EmissionModule exhaustEmission;
    private ParticleSystem.MainModule exhaustMain;


    private void Awake() => Initialize();

    private void Initialize()
    {
        if (hasInitialized)
            return;

        thrustConeMpb = new MaterialPropertyBlock();
        heatConeMpb = new MaterialPropertyBlock();

        if (exhaustSmoke != null)
        {
            exhaustEmission = exhaustSmoke.emission;
            exhaustMain = exhaustSmoke.main;
        }

        // This runs after the blocks and modules above are created, because the minimum state
        // writes through them.
        if (flareOnly)
            ApplyMinimumDriveState();

        hasInitialized = true;
    }

    /// <summary>
    /// Evaluate this afterburner against the provided input. Values are expected to be normalized: -1, 0 or 1.
    /// normalizedSpeed is a value between 1,-1 representing the current normalized value of the ship's speed along the Z axis.
    /// </summary>
    public void EvaluateInput(float normalizedSpeed, float yaw, float roll, float pitch, float intensityMultiplier = 1f, bool flaring = false)
    {
        EnsureInitialized();

        // Flare-only units ignore normal input and are pinned to their idle state on every call
        // until flaring is set.
        if (flareOnly && !flaring)
        {
            ApplyMinimumDriveState();
            return;
        }

        float directionIntensity = directionBias.DotInput(yaw, roll, pitch);

        // Example: speed 0.6 with a steering contribution of 0.5 gives Clamp01(1.1) = 1, and speed
        // -1 with none gives 0. The multiplier is clamped too, so a value above 1 cannot raise the
        // result.
        float driveIntensity = Mathf.Clamp01(normalizedSpeed + directionIntensity);
        driveIntensity *= Mathf.Clamp01(intensityMultiplier);

        // The current pose is read first so that axes no step touches keep their values when it is
        // written back.
        transform.GetLocalPositionAndRotation(out newLocalPosition, out var newLocalRotationAsQuaternion);
        if (newLocalRotationAsQuaternion != Quaternion.Euler(newLocalRotation))
            newLocalRotation = newLocalRotationAsQuaternion.eulerAngles;

        // UpdateThrustCone sets the working z, and UpdateNozzles sets y and pitch. All of these
        // must run before the single write at the end of this method.
        UpdateThrustCone(driveIntensity, flaring);
        UpdateHeatCone(driveIntensity, flaring);
        UpdateLighting(driveIntensity, flaring);
        UpdateExhaust(driveIntensity, flaring);
        // The nozzles use the raw speed and pitch, not the drive intensity.
        UpdateNozzles(normalizedSpeed, pitch);

        transform.SetLocalPositionAndRotation(newLocalPosition, Quaternion.Euler(newLocalRotation));
    }

    /// <summary>
    /// Drives as if at full speed with zero steering input and flaring set, so the flare boost in
    /// each step applies on top of the clamped multiplier.
    /// </summary>
    public void Flare(float intensityMultiplier = 1f)
    {
        float clampedIntensity = Mathf.Clamp01(intensityMultiplier);
        EvaluateInput(normalizedSpeed: 1f, yaw: 0f, roll: 0f, pitch: 0f, intensityMultiplier: clampedIntensity, flaring: true);
    }

    public void PlayChargeVfx()
    {
        if (chargeVfx == null)
            return;

        // Clearing first restarts the effect from empty even if an earlier charge is still
        // playing.
        chargeVfx.Stop(withChildren: true, stopBehavior: ParticleSystemStopBehavior.StopEmittingAndClear);
        chargeVfx.Play(withChildren: true);
    }

    /// <summary>
    /// Applies a state computed elsewhere rather than deriving values from this unit's ranges, and
    /// it does not move the transform or the nozzles. A caller may pass its own property blocks,
    /// which are cleared and refilled here; otherwise the unit's own blocks are used.
    /// </summary>
    public void ApplyPreparedDrive(in PreparedDriveState state, float driveIntensity01, bool flaring = false, MaterialPropertyBlock sharedThrustConeMpb = null, MaterialPropertyBlock sharedHeatConeMpb = null)
    {
        EnsureInitialized();
        if (flareOnly && !flaring)
        {
            ApplyMinimumDriveState();
            return;
        }

        if (thrusterCone != null)
        {
            var localThrustConeMpb = sharedThrustConeMpb ?? thrustConeMpb;
            localThrustConeMpb.Clear();
            localThrustConeMpb.SetFloat(ThrustMainColorStrengthID, state.MainColorStrength);
            localThrustConeMpb.SetFloat(ThrustFresnelStrengthID, state.FresnelStrength);
            localThrustConeMpb.SetFloat(ThrustDistortionTilingID, state.DistortionTiling);
            localThrustConeMpb.SetFloat(ThrustVisibleLength, state.VisibleLength);
            // The cone's alt colour reuses the light colour, the same pairing EvaluateLightColor
            // gives in the evaluated path.
            localThrustConeMpb.SetColor(ThrustAltColorID, state.LightColor);
            thrusterCone.SetPropertyBlock(localThrustConeMpb);
        }

        if (heatDistortionRenderer != null)
        {
            var localHeatConeMpb = sharedHeatConeMpb ?? heatConeMpb;
            localHeatConeMpb.Clear();
            localHeatConeMpb.SetFloat(HeatDistortionStrengthID, state.HeatStrength);
            localHeatConeMpb.SetFloat(HeatOpacityID, state.HeatOpacity);
            heatDistortionRenderer.SetPropertyBlock(localHeatConeMpb);
        }

        if (thrustLight != null)
        {
            thrustLight.intensity = state.LightIntensity;
            thrustLight.range = state.LightRange;
            thrustLight.color = state.LightColor;
        }

        if (exhaustSmoke != null)
        {
            // Playback still depends on driveIntensity01 and the threshold, since the prepared
            // state carries only the rate and speed values.
            UpdateExhaustPlayback(driveIntensity01, flaring);
            exhaustEmission.rateOverTime = state.ExhaustRateOverTime;
            exhaustMain.startSpeed = state.ExhaustStartSpeed;
        }
    }

    private void EnsureInitialized()
    {
        if (!hasInitialized)
            Initialize();
    }

    private void UpdateThrustCone(float intensity, bool flaring = false)
    {
        if (thrusterCone == null)
            return;

        // Example: an intensity of 0.8 while flaring becomes 1.2.
        intensity = flaring ? intensity * boostMultiplier : intensity;

        // Only the working pose changes here; the transform receives it at the end of
        // EvaluateInput.
        newLocalPosition.z = coneZAxisDisplacement.LerpUnclamped(intensity);

        // Clearing drops values from the previous call, so only the properties set below override
        // the material.
        thrustConeMpb.Clear();

        float mainColorStrength = this.mainColorStrength.LerpUnclamped(intensity);
        thrustConeMpb.SetFloat(ThrustMainColorStrengthID, mainColorStrength);

        float fresnelStrength = this.fresnelStrength.LerpUnclamped(intensity);
        thrustConeMpb.SetFloat(ThrustFresnelStrengthID, fresnelStrength);

        float distortionTiling = this.distortionTiling.LerpUnclamped(intensity);

        thrustConeMpb.SetFloat(ThrustDistortionTilingID, distortionTiling);
        thrustConeMpb.SetFloat(ThrustVisibleLength, thrustVisibleLength.LerpUnclamped(intensity));
        // The boosted intensity is passed, but while flaring EvaluateLightColor ignores it and
        // returns the boost colour.
        thrustConeMpb.SetColor(ThrustAltColorID, EvaluateLightColor(intensity, flaring));
        thrusterCone.SetPropertyBlock(thrustConeMpb);
    }

    private void UpdateHeatCone(float intensity, bool flaring = false)
    {
        if (heatDistortionRenderer == null)
            return;

        intensity = flaring ? intensity * boostMultiplier : intensity;

        heatConeMpb.Clear();

        float heatDistortionStrength = this.heatDistortionStrength.LerpUnclamped(intensity);
        heatConeMpb.SetFloat(HeatDistortionStrengthID, heatDistortionStrength);

        float heatOpacity = this.heatDistortionOpacity.LerpUnclamped(intensity);
        heatConeMpb.SetFloat(HeatOpacityID, heatOpacity);

        heatDistortionRenderer.SetPropertyBlock(heatConeMpb);
    }

    private void UpdateLighting(float intensity, bool flaring = false)
    {
        if (thrustLight == null)
            return;

        intensity = flaring ? intensity * boostMultiplier : intensity;

        float lightIntensity = lightEmissionIntensity.LerpUnclamped(intensity);
        thrustLight.intensity = lightIntensity;

        float range = lightEmissionRange.LerpUnclamped(intensity);
        thrustLight.range = range;

        thrustLight.color = EvaluateLightColor(intensity, flaring);
    }

    private void UpdateExhaust(float intensity, bool flaring = false)
    {
        if (exhaustSmoke == null)
            return;

        // Playback is decided on the unboosted intensity, before the boost below changes it.
        UpdateExhaustPlayback(intensity, flaring);

        intensity = flaring ? intensity * boostMultiplier : intensity;

        exhaustEmission.rateOverTime = exhaustRateOverTime.LerpUnclamped(intensity);

        exhaustMain.startSpeed = exhaustStartSpeed.LerpUnclamped(intensity);
    }

    private void UpdateExhaustPlayback(float intensity01, bool flaring)
    {
        if (exhaustSmoke == null)
            return;

        float clampedIntensity = Mathf.Clamp01(intensity01);
        float threshold = Mathf.Clamp01(exhaustSmokePlayThreshold);

        bool shouldPlay = flaring || clampedIntensity >= threshold;

        if (!shouldPlay)
        {
            if (exhaustSmoke.isPlaying)
                exhaustSmoke.Stop(withChildren: true, stopBehavior: ParticleSystemStopBehavior.StopEmitting);
            return;
        }

        if (!exhaustSmoke.isPlaying)
            exhaustSmoke.Play(withChildren: true);
    }

    private void UpdateNozzles(float normalizedSpeed, float pitch)
    {
        if (!simulateVectoring)
            return;

        // Example: at or above the threshold, pitch values of -1, 0 and 1 give targets 0, 0.5 and
        // 1; below the threshold the target is always 0.5.
        float targetNozzleValue = normalizedSpeed >= vectoringThreshold ? (pitch + 1f) * 0.5f : 0.5f;

        if (!Mathf.Approximately(nozzleValue, targetNozzleValue))
            nozzleValue = Mathf.MoveTowards(nozzleValue, targetNozzleValue, nozzleAdjustmentSpeed * Time.deltaTime);

        // A nozzleValue of 0 matches the min offsets and pitch that ApplyMinimumDriveState sets.
        newLocalPosition.y = yAxisDisplacement.Lerp01(nozzleValue);
        newLocalRotation.x = pitchAngularDisplacement.Lerp01(nozzleValue);
    }

    /// <summary>
    /// Sets every assigned effect to its range's min and resets the nozzle to 0. It writes the pose
    /// immediately because no evaluation follows it.
    /// </summary>
    private void ApplyMinimumDriveState()
    {
        transform.GetLocalPositionAndRotation(out newLocalPosition, out var localRotation);
        if (localRotation != Quaternion.Euler(newLocalRotation))
            newLocalRotation = localRotation.eulerAngles;

        if (thrusterCone != null)
        {
            newLocalPosition.z = coneZAxisDisplacement.min;

            thrustConeMpb.Clear();
            thrustConeMpb.SetFloat(ThrustMainColorStrengthID, mainColorStrength.min);
            thrustConeMpb.SetFloat(ThrustFresnelStrengthID, fresnelStrength.min);
            thrustConeMpb.SetFloat(ThrustDistortionTilingID, distortionTiling.min);
            thrustConeMpb.SetFloat(ThrustVisibleLength, thrustVisibleLength.min);
            thrustConeMpb.SetColor(ThrustAltColorID, lightEmissionColor.min);
            thrusterCone.SetPropertyBlock(thrustConeMpb);
        }

        if (heatDistortionRenderer != null)
        {
            heatConeMpb.Clear();
            heatConeMpb.SetFloat(HeatDistortionStrengthID, heatDistortionStrength.min);
            heatConeMpb.SetFloat(HeatOpacityID, heatDistortionOpacity.min);
            heatDistortionRenderer.SetPropertyBlock(heatConeMpb);
        }

        if (thrustLight != null)
        {
            thrustLight.intensity = lightEmissionIntensity.min;
            thrustLight.range = lightEmissionRange.min;
            thrustLight.color = lightEmissionColor.min;
        }

        if (exhaustSmoke != null)
        {
            // Playback is not changed here, so smoke that was already playing keeps emitting at
            // the minimum rate.
            exhaustEmission.rateOverTime = exhaustRateOverTime.min;
            exhaustMain.startSpeed = exhaustStartSpeed.min;
        }

        if (simulateVectoring)
        {
            nozzleValue = 0f;
            newLocalPosition.y = yAxisDisplacement.min;
            newLocalRotation.x = pitchAngularDisplacement.min;
        }

        transform.SetLocalPositionAndRotation(newLocalPosition, Quaternion.Euler(newLocalRotation));
    }

    /// <summary>
    /// While flaring, the boost colour replaces the range; otherwise the intensity selects a colour
    /// between the min and max colours.
    /// </summary>
    private Color EvaluateLightColor(float intensity, bool flaring)
        => flaring ? boostLightEmissionColor : lightEmissionColor.Lerp01(intensity);
}
