/*
 * Drives a group of afterburner units from one shared health value and one set of tuning ranges,
 * and also handles the group's damage smoke and sparks and its engine audio. Health events and
 * inspector edits recompute Output01, which scales every drive intensity and sets the damage VFX
 * rates. Each EvaluateInput call either builds one PreparedDriveState and hands it, with optional
 * shared property blocks, to every unit, or falls back to calling each unit's own EvaluateInput.
 * The group transform is captured once as a base pose, and all vectoring and every reset are
 * relative to that pose.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class ThrusterGroupSubsystem : MonoBehaviour
{
    [Header("Thrusters (Visual Units)")]
    [Tooltip("Thrusters to drive. Ordering is irrelevant here; this is a group-level shared health model.")]
    [SerializeField]
    private AfterburnerUnit[] units = Array.Empty<AfterburnerUnit>();

    [Header("Subsystem Health")]
    [SerializeField]
    private TestHealthComponent health;

    [SerializeField]
    private StatusHandler statusHandler;

    [Range(0f, 1f)]
    [SerializeField]
    private float outputOverride01 = 1f;

    [SerializeField]
    private bool useOutputOverride;

    [Header("Shared Afterburner Settings")]
    [Tooltip("Adjusts thrust intensity based on input direction")]
    [SerializeField]
    private DirectionBias directionBias;

    [Tooltip("Multiplier applied during a flare event")]
    [Range(1f, 1.5f)]
    [SerializeField]
    private float boostMultiplier = 1.5f;

    [Header("Shared Thruster Cone")]
    [SerializeField]
    private MinMaxFloat visibleLength = new MinMaxFloat(0.1f, 1f);

    [SerializeField]
    private MinMaxFloat mainColorStrength = new MinMaxFloat(1f, 50f);

    [SerializeField]
    private MinMaxFloat fresnelStrength = new MinMaxFloat(1f, 5f);

    [Tooltip("EXTREMELY sensitive — keep values tiny.")]
    [SerializeField]
    private MinMaxFloat distortionTiling = new MinMaxFloat(0.001f, 0.005f);

    [Header("Shared Heat Distortion")]
    [SerializeField]
    private MinMaxFloat heatDistortionStrength = new MinMaxFloat(1f, 20f);

    [SerializeField]
    private MinMaxFloat heatDistortionOpacity = new MinMaxFloat(0.1f, 0.5f);

    [Header("Shared Lighting")]
    [SerializeField]
    private MinMaxFloat lightEmissionIntensity = new MinMaxFloat(20f, 50f);

    [SerializeField]
    private MinMaxFloat lightEmissionRange = new MinMaxFloat(2f, 5f);

    [SerializeField]
    private MinMaxColor lightEmissionColor = new MinMaxColor(Color.red, Color.yellow);

    [SerializeField]
    private Color boostLightEmissionColor = Color.antiqueWhite;

    [Header("Shared Exhaust")]
    [SerializeField]
    private MinMaxFloat exhaustRateOverTime = new MinMaxFloat(5f, 80f);

    [SerializeField]
    private MinMaxFloat exhaustStartSpeed = new MinMaxFloat(0.5f, 4f);

    [SerializeField]
    private MinMaxFloat pitchAngularDisplacement = new MinMaxFloat(-105f, -75f);

    [SerializeField]
    private MinMaxFloat yAxisDisplacement = new MinMaxFloat(-0.4f, 0.2f);

    [SerializeField]
    private float nozzleAdjustmentSpeed = 5f;

    [SerializeField]
    private float vectoringThreshold = 0.7f;

    [Header("Shared Vectoring Simulation")]
    [SerializeField]
    private bool simulateVectoring;

    [Header("Shared Drive Path")]
    [SerializeField]
    private bool usePreparedSubsystemDrive = true;

    [SerializeField]
    private bool reuseSharedMaterialPropertyBlocks = true;

    [Header("Damage VFX (Optional)")]
    [SerializeField]
    private ParticleSystem damageSmoke;

    [SerializeField]
    private ParticleSystem damageSparks;

    [Header("Damage VFX Tuning")]
    [Min(0f)]
    [SerializeField]
    private float maxSmokeRate = 25f;

    [Min(0f)]
    [SerializeField]
    private float maxSparksRate = 35f;

    [Header("Audio")]
    [SerializeField]
    private AudioSource thrusterAudio;

    [SerializeField]
    private MinMaxFloat thrusterAudioPitch;

    [SerializeField]
    private MinMaxFloat thrusterAudioVolume;

    private ParticleSystem.EmissionModule smokeEmission;
    private ParticleSystem.EmissionModule sparksEmission;

    private bool cachedVfxModules;
    private MaterialPropertyBlock sharedThrustConeMpb;
    private MaterialPropertyBlock sharedHeatConeMpb;
    /// <summary>
    /// Holds the current nozzle position between frames and starts at 0.5, the neutral point that
    /// vectoring returns to below the speed threshold.
    /// </summary>
    private float nozzleValue01 = 0.5f;
    private Vector3 baseLocalPosition;
    private Vector3 baseLocalEulerAngles;
    /// <summary>
    /// Set once, so the base pose is the local transform seen on the first CacheBaseTransform call,
    /// normally in Awake.
    /// </summary>
    private bool cachedBaseTransform;

    /// <summary>
    /// Starts at 1 so anything that reads it before Awake sees full output.
    /// </summary>
    public float Output01 { get; private set; } = 1f;

    public TestHealthComponent Health => health;
    public StatusHandler StatusHandler => statusHandler;

    private void Awake()
    {
        // Health must be resolved before WireHealth subscribes and before RecomputeOutput01 reads
        // it.
        CacheComponentReferences();
        CacheVfxModules();
        CacheBaseTransform();
        EnsureSharedPropertyBlocks();
        WireHealth();

        RecomputeOutput01();
        RefreshDamageVfxImmediate();
    }

    private void OnDestroy()
    {
        UnwireHealth();
        // Unsubscribing here pairs with the WireHealth call in Awake, so the health component
        // keeps no handlers pointing at this destroyed object.
        StopThrusterAudioImmediate();
    }

    public void EvaluateInput(float normalizedSpeed, float yaw, float roll, float pitch, bool isFlaring)
    {

        // A destroyed group snaps back to its base pose and goes silent, and it sends no input to
        // any unit.
        if (IsDestroyed())
        {
            RestoreBaseTransform();
            StopThrusterAudioImmediate();
            return;
        }

        var unitArray = units;
        if (unitArray == null || unitArray.Length == 0)
            return;

        float speed = Mathf.Clamp01(normalizedSpeed);
        float yawInput = Mathf.Clamp(yaw, -1f, 1f);
        float rollInput = Mathf.Clamp(roll, -1f, 1f);
        float pitchInput = Mathf.Clamp(pitch, -1f, 1f);

        // Every unit gets this same value, so all thrusters in the group show the same intensity.
        float baseIntensity = ComputeBaseIntensity(speed, yawInput, rollInput, pitchInput);

        if (usePreparedSubsystemDrive)
        {
            // Called on every drive because OnValidate drops the blocks when reuse is turned off,
            // and this recreates them if reuse is turned back on.
            EnsureSharedPropertyBlocks();

            // Example: base 0.4 while flaring gives 0.4 × 1.5 = 0.6. The unflared baseIntensity is
            // still passed to each unit on its own.
            float visualDriveIntensity = isFlaring ? baseIntensity * boostMultiplier : baseIntensity;
            PreparedDriveState prepared = BuildPreparedState(visualDriveIntensity, isFlaring);

            ApplyPreparedGroupTransform(speed, pitchInput);

            // With reuse off each unit receives null blocks instead of the shared ones.
            var sharedCone = reuseSharedMaterialPropertyBlocks ? sharedThrustConeMpb : null;
            var sharedHeat = reuseSharedMaterialPropertyBlocks ? sharedHeatConeMpb : null;

            for (int i = 0; i < unitArray.Length; i++)
            {
                var thruster = unitArray[i];
                if (thruster == null)
                    continue;

                thruster.ApplyPreparedDrive(
                    in prepared,
                    baseIntensity,
                    isFlaring,
                    sharedCone,
                    sharedHeat);
            }
        }
        else
        {
            // Slow fallback: preserves original per-unit evaluation path,
            // but still restores the subsystem wrapper transform first.
            RestoreBaseTransform();

            for (int i = 0; i < unitArray.Length; i++)
            {
                var thruster = unitArray[i];
                if (thruster == null)
                    continue;

                // This path passes Output01 separately and the raw clamped inputs, so each unit
                // works out its own intensity.
                thruster.EvaluateInput(speed, yawInput, rollInput, pitchInput, Output01, isFlaring);
            }
        }

        float audioIntensity = isFlaring ? baseIntensity * boostMultiplier : baseIntensity;
        // UpdateThrusterAudio clamps this to 0..1, so any flare boost above full intensity makes
        // no further change to pitch or volume.
        UpdateThrusterAudio(audioIntensity);
    }

    public void TriggerChargeVfx()
    {
        if (IsDestroyed())
            return;

        var unitArray = units;
        if (unitArray == null || unitArray.Length == 0)
            return;

        for (int i = 0; i < unitArray.Length; i++)
        {
            var thruster = unitArray[i];
            if (thruster == null)
                continue;

            thruster.PlayChargeVfx();
        }
    }

    // -------------------------------------------------
    // Drive logic
    // -------------------------------------------------

    private float ComputeBaseIntensity(
        float normalizedSpeed,
        float yaw,
        float roll,
        float pitch)
    {
        // The bias is added to speed before the clamp. Example: speed 0.6 plus a boost of 0.2
        // gives 0.8, and with Output01 at 0.5 the result is 0.4.
        float directionBoost = directionBias.DotInput(yaw, roll, pitch);

        float baseIntensity = Mathf.Clamp01(normalizedSpeed + directionBoost);
        baseIntensity *= Mathf.Clamp01(Output01);

        return baseIntensity;
    }

    private PreparedDriveState BuildPreparedState(float visualIntensity, bool isFlaring)
    {
        // During a flare the light colour is fixed to the boost colour and ignores intensity,
        // while every other property still follows visualIntensity.
        Color emissionColor = isFlaring
            ? boostLightEmissionColor
            : lightEmissionColor.Lerp01(visualIntensity);

        return new PreparedDriveState(
            mainColorStrength.LerpUnclamped(visualIntensity),
            fresnelStrength.LerpUnclamped(visualIntensity),
            distortionTiling.LerpUnclamped(visualIntensity),
            visibleLength.LerpUnclamped(visualIntensity),
            heatDistortionStrength.LerpUnclamped(visualIntensity),
            heatDistortionOpacity.LerpUnclamped(visualIntensity),
            lightEmissionIntensity.LerpUnclamped(visualIntensity),
            lightEmissionRange.LerpUnclamped(visualIntensity),
            emissionColor,
            exhaustRateOverTime.LerpUnclamped(visualIntensity),
            exhaustStartSpeed.LerpUnclamped(visualIntensity));
    }

    private void ApplyPreparedGroupTransform(float normalizedSpeed, float pitch)
    {
        // Captures the base pose if Awake has not, so the offsets below are never added to a pose
        // that is already displaced.
        CacheBaseTransform();

        Vector3 localPos = baseLocalPosition;
        Vector3 localEuler = baseLocalEulerAngles;

        if (simulateVectoring)
        {
            // Above the threshold, pitch -1..1 maps to 0..1: pitch -1 gives 0, pitch 0.5 gives
            // 0.75. Below the threshold the nozzle heads back to the neutral 0.5.
            float nozzleTarget01 =
                normalizedSpeed >= vectoringThreshold
                    ? (pitch + 1f) * 0.5f
                    : 0.5f;

            if (!Mathf.Approximately(nozzleValue01, nozzleTarget01))
            {
                // Moves at most nozzleAdjustmentSpeed per second. At 5 it crosses the full 0..1
                // range in 0.2 s, and at 0 it stays where it is.
                nozzleValue01 = Mathf.MoveTowards(
                    nozzleValue01,
                    nozzleTarget01,
                    nozzleAdjustmentSpeed * Time.deltaTime);
            }

            localPos.y = baseLocalPosition.y + yAxisDisplacement.Lerp01(nozzleValue01);
            localEuler.x = baseLocalEulerAngles.x + pitchAngularDisplacement.Lerp01(nozzleValue01);
        }

        // When vectoring is off this still writes the base pose, so any earlier vectoring offset
        // is cleared on the next drive.
        transform.SetLocalPositionAndRotation(localPos, Quaternion.Euler(localEuler));
    }

    private void CacheBaseTransform()
    {
        if (cachedBaseTransform)
            return;

        baseLocalPosition = transform.localPosition;
        baseLocalEulerAngles = transform.localEulerAngles;
        cachedBaseTransform = true;
    }

    private void RestoreBaseTransform()
    {
        // Does nothing until the base pose has been captured, so it cannot move the transform to a
        // default zero pose.
        if (!cachedBaseTransform)
            return;

        transform.SetLocalPositionAndRotation(
            baseLocalPosition,
            Quaternion.Euler(baseLocalEulerAngles));
    }

    private void EnsureSharedPropertyBlocks()
    {
        if (!reuseSharedMaterialPropertyBlocks)
            return;

        if (sharedThrustConeMpb == null)
            sharedThrustConeMpb = new MaterialPropertyBlock();

        if (sharedHeatConeMpb == null)
            sharedHeatConeMpb = new MaterialPropertyBlock();
    }

    private void CacheComponentReferences()
    {
        if (health == null)
            health = GetComponent<TestHealthComponent>();

        // Looks at the health component's handler first, and uses a component on this object only
        // if that gives nothing.
        if (statusHandler == null)
        {
            if (health != null)
                statusHandler = health.StatusHandler;

            if (statusHandler == null)
                statusHandler = GetComponent<StatusHandler>();
        }
    }

    private void UpdateThrusterAudio(float intensity)
    {
        if (thrusterAudio == null)
            return;

        float t = Mathf.Clamp01(intensity);

        float targetPitch = thrusterAudioPitch.LerpUnclamped(t);
        float targetVolume = thrusterAudioVolume.LerpUnclamped(t);

        // Treats a near-zero volume as silence and stops the source, so it does not keep playing
        // at zero volume.
        if (targetVolume <= 0.0001f)
        {
            StopThrusterAudioImmediate();
            return;
        }

        thrusterAudio.pitch = targetPitch;
        thrusterAudio.volume = targetVolume;

        // Play is called only when the source is stopped, so a clip that is already playing is not
        // restarted every frame.
        if (!thrusterAudio.isPlaying)
            thrusterAudio.Play();
    }

    private void StopThrusterAudioImmediate()
    {
        if (thrusterAudio == null)
            return;

        // Volume is set to zero first so the source stays silent even if it is started again
        // before the next audio update.
        thrusterAudio.volume = 0f;

        if (thrusterAudio.isPlaying)
            thrusterAudio.Stop();
    }

    // -------------------------------------------------
    // Health wiring
    // -------------------------------------------------

    private void WireHealth()
    {
        if (health == null)
            return;

        // All three handlers recompute output and refresh the VFX. Death also resets the transform
        // and stops the audio.
        health.CurrentHPChanged += HandleHealthChanged;
        health.OnDeath += HandleDeath;
        health.OnSpawn += HandleSpawn;
    }

    private void UnwireHealth()
    {
        if (health == null)
            return;

        health.CurrentHPChanged -= HandleHealthChanged;
        health.OnDeath -= HandleDeath;
        health.OnSpawn -= HandleSpawn;
    }

    private void CacheVfxModules()
    {
        if (cachedVfxModules)
            return;

        // A missing particle system leaves its module uncached, and SetDamageVfxRate01 then checks
        // the system again before writing.
        if (damageSmoke != null)
            smokeEmission = damageSmoke.emission;

        if (damageSparks != null)
            sparksEmission = damageSparks.emission;

        cachedVfxModules = true;
    }

    private void HandleHealthChanged(int oldValue, int newValue)
    {
        RecomputeOutput01();
        RefreshDamageVfxImmediate();

        // Audio stops as soon as HP reaches zero, without waiting for a separate death event.
        if (newValue <= 0)
            StopThrusterAudioImmediate();
    }

    private void HandleDeath()
    {
        RecomputeOutput01();
        RefreshDamageVfxImmediate();
        RestoreBaseTransform();
        StopThrusterAudioImmediate();
    }

    private void HandleSpawn()
    {
        RecomputeOutput01();
        RefreshDamageVfxImmediate();
    }

    // -------------------------------------------------
    // VFX
    // -------------------------------------------------

    public void RefreshDamageVfxImmediate()
    {
        CacheVfxModules();

        if (health == null)
        {
            // Without health the group counts as undamaged for effects, so both rates are set to
            // zero.
            SetDamageVfxRate01(0f, 0f);
            return;
        }

        // Damage progress:
        // 0  = full health
        // 1  = fully destroyed
        float damageProgress = 1f - Output01;

        // Smoke starts immediately once damage begins.
        float smoke01 = Mathf.Clamp01(damageProgress * 1.25f);

        // Sparks remain hidden until the second half of damage,
        // then ramp from 0% to 100%.
        float sparks01 = Mathf.Clamp01((damageProgress - 0.5f) * 2f);

        SetDamageVfxRate01(smoke01, sparks01);
    }

    private void SetDamageVfxRate01(float smoke01, float sparks01)
    {
        if (damageSmoke != null)
        {
            // Mathf.Lerp clamps its t, so the rate stays between 0 and maxSmokeRate.
            smokeEmission.rateOverTime = Mathf.Lerp(0f, maxSmokeRate, smoke01);
        }

        if (damageSparks == null)
            return;

        sparksEmission.rateOverTime = Mathf.Lerp(0f, maxSparksRate, sparks01);
    }

    // -------------------------------------------------
    // Shared subsystem output
    // -------------------------------------------------

    private void RecomputeOutput01()
    {
        // Death takes priority over the override, so a destroyed group always reports zero output.
        if (health != null && (health.IsDead || health.CurrentHP <= 0))
        {
            Output01 = 0f;
            return;
        }

        Output01 = useOutputOverride
            ? Mathf.Clamp01(outputOverride01)
            : GetHealthOutput01();
    }

    private float GetHealthOutput01()
    {
        if (health == null)
            return 1f;

        int maxHP = health.MaxHP;
        // A zero or negative maximum returns 0 instead of dividing by it. Example: 30 of 120 HP
        // gives 0.25.
        if (maxHP <= 0)
            return 0f;

        float t = (float)health.CurrentHP / maxHP;
        return Mathf.Clamp01(t);
    }

    private void OnValidate()
    {
        outputOverride01 = Mathf.Clamp01(outputOverride01);

        if (nozzleAdjustmentSpeed < 0f)
            nozzleAdjustmentSpeed = 0f;

        vectoringThreshold = Mathf.Clamp01(vectoringThreshold);

        // Runs on inspector edits, so override changes show in Output01 without waiting for a
        // health event.
        RecomputeOutput01();

        if (!reuseSharedMaterialPropertyBlocks)
        {
            sharedThrustConeMpb = null;
            sharedHeatConeMpb = null;
        }
    }

    private bool IsDestroyed()
    {
        // Uses the same condition as the early return in RecomputeOutput01, so a destroyed group
        // also reports Output01 of 0.
        return health != null && (health.IsDead || health.CurrentHP <= 0);
    }
}
