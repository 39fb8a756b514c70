/*
 * Drives a Cinemachine camera and a URP global volume from the player's speed, health, ability and
 * death state. A caller passes a velocity to UpdateCamera, which sets targets for FOV, blur,
 * chromatic aberration and airflow alpha and writes noise and damping directly. Update then eases
 * the current values toward those targets and copies the FOV to the auxiliary cameras. Shoot
 * assist and the boost flare coroutine act as multipliers on every speed-driven value. The death
 * coroutine detaches the camera, orbits a point and drives saturation and vignette directly on
 * unscaled time. Awake must run first, because it caches the Cinemachine components and volume
 * overrides that the other methods use.
 */
using UnityEngine;
using Unity.Cinemachine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class PrimaryCameraController : MonoBehaviour
{
    public float CurrentFOV { get; private set; }

    /// <summary>
    /// These cameras receive the FOV in every Update and are kept by DestroyOtherCameras.
    /// </summary>
    [SerializeField] private List<AuxilliaryCameraController> auxilliaryCameras = new List<AuxilliaryCameraController>();

    /// <summary>
    /// The noise, frequency and damping ranges are blended by the speed progress that UpdateCamera
    /// computes.
    /// </summary>
    [SerializeField] private MinMaxFloat noiseAmplitude = new MinMaxFloat(0.1f, 1f);
    [SerializeField] private MinMaxFloat noiseFrequency = new MinMaxFloat(0.5f, 2f);
    [SerializeField] private MinMaxFloat damping = new MinMaxFloat(0.1f, 1f);
    /// <summary>
    /// Applied as the CinemachineFollow offset in SetFollowTarget.
    /// </summary>
    public Vector3 cameraOffset = Vector3.one;

    [Header("Target Settings")]
    public CinemachineCamera cinemachineCamera;
    [SerializeField] private Transform player;

    [Header("FOV Settings")]
    public MinMaxFloat fovRange = new MinMaxFloat(60f, 80f);
    [SerializeField] private float boostFlareFOVBonus = 5f;

    [Header("Airflow Settings")]
    [SerializeField] private ParticleSystem hiSpeedAirflow;
    [SerializeField] private MinMaxFloat airflowStartColorAlpha = new MinMaxFloat(0.001f, 0.01f);

    [Header("Post-Processing")]
    [SerializeField] private Volume globalVolume;

    private MotionBlur motionBlur;
    private ChromaticAberration chromaticAberration;
    private Vignette vignette;
    private ColorAdjustments colorAdjustments;

    private CinemachineBasicMultiChannelPerlin noise;
    private CinemachineRotateWithFollowTarget rotateWithFollowTarget;
    private CinemachineFollow follow;

    private Coroutine deathCameraCoroutine;
    private Coroutine boostFlareCoroutine;
    private ParticleSystem.MainModule airFlowMain;

    /// <summary>
    /// Each UpdateCamera call recomputes this value, and the death routine sets it to fovRange.max;
    /// Update eases CurrentFOV toward it.
    /// </summary>
    public float targetFOV;
    private float flareFOVBonusInternal;

    [Header("Smoothing")]
    [SerializeField] private float smoothingSpeed = 5f;

    [Range(0f, 0.9f)]
    [SerializeField] private float shootDamping = 0.1f;
    [Range(1.1f, 3f)]
    [SerializeField] private float boostFlaring = 1.6f;
    /// <summary>
    /// Shapes the flare weight over the normalized rise and fall that BoostFlareRoutine computes.
    /// </summary>
    [SerializeField] private AnimationCurve boostFlareCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [SerializeField] private MinMaxFloat motionBlurRange = new MinMaxFloat(0f, 0.5f);
    [SerializeField] private MinMaxFloat chromaticAberrationRange = new MinMaxFloat(0f, 0.2f);
    private float targetBlurIntensity;
    private float currentBlurIntensity;
    private float targetChromaticIntensity;
    private float currentChromaticIntensity;

    [Header("Health Effects")]
    [Range(0f, 1f)]
    [SerializeField] private float lowHealthThreshold = 0.40f;
    [SerializeField] private MinMaxFloat lowHealthVignetteIntensity = new MinMaxFloat(0f, 0.45f);
    [Range(-100f, 100f)]
    [SerializeField] private float deathGrayscaleSaturation = -80f;
    [SerializeField] private float deathGrayscaleDuration = 2f;
    [SerializeField] private float colorRecoveryDuration = 1.5f;
    [Range(-100f, 100f)]
    [SerializeField] private float defaultSaturation = 55f;

    /// <summary>
    /// Vignette and saturation each have two layers: a base layer set by health and death, and an
    /// ability layer. Update eases both layers and sums them.
    /// </summary>
    private float targetVignetteIntensity;
    private Color defaultVignetteColor = Color.black;
    private float currentVignetteIntensity;
    private float targetSaturation;
    private float currentSaturation;
    private Color abilityVignetteColor = Color.black;
    private Color targetAbilityVignetteColor = Color.black;
    private float abilityVignetteIntensity;
    private float targetAbilityVignetteIntensity;
    private float abilitySaturationOffset;
    private float targetAbilitySaturationOffset;
    private bool deathGrayscaleActive;
    /// <summary>
    /// Makes InitializePostProcessingState run only once, so later calls cannot overwrite values
    /// that are already in play.
    /// </summary>
    private bool postProcessingStateInitialized;
    /// <summary>
    /// Both multipliers start at 0, so UpdateCamera produces zero noise, damping and effects until
    /// SetFollowTarget, ResetFlareEffects or SetShootAssistActive gives them values.
    /// </summary>
    private float shootDampingInternal;
    private float boostFlaringInternal;
    private Color airflowColor;
    /// <summary>
    /// A reused buffer for RaycastNonAlloc; only the hit count is read.
    /// </summary>
    private readonly RaycastHit[] orbitObstructionHits = new RaycastHit[4];
    
    void Awake()
    {
        // The noise component is null-checked where it is used; the rotate and follow components
        // are used without checks.
        rotateWithFollowTarget = cinemachineCamera.GetComponent<CinemachineRotateWithFollowTarget>();
        follow = cinemachineCamera.GetComponent<CinemachineFollow>();
        noise = cinemachineCamera.GetComponent<CinemachineBasicMultiChannelPerlin>();

        if (hiSpeedAirflow)
        {
            // Keeps the particle base colour; UpdateCamera later replaces only its alpha.
            airFlowMain = hiSpeedAirflow.main;
            airflowColor = airFlowMain.startColor.color;
        }

        // Caching must come first, because initialization reads the overrides this step fills in.
        CachePostProcessingComponents();
        InitializePostProcessingState();

        CurrentFOV = cinemachineCamera.Lens.FieldOfView;
        targetFOV = CurrentFOV;
    }

    void Update()
    {
        // While the death coroutine runs, easing uses unscaled time, so the transitions still
        // progress if Time.timeScale is lowered or zero.
        float effectiveDeltaTime = deathCameraCoroutine != null ? Time.unscaledDeltaTime : Time.deltaTime;

        // Moves linearly at smoothingSpeed units per second. At the default of 5, going from 60 to
        // 80 takes 4 seconds.
        CurrentFOV = Mathf.MoveTowards(CurrentFOV, targetFOV, effectiveDeltaTime * smoothingSpeed);
        cinemachineCamera.Lens.FieldOfView = CurrentFOV;
        foreach (var auxilliaryCamera in auxilliaryCameras)
            if (auxilliaryCamera) auxilliaryCamera.SetFOV(CurrentFOV);

        if (motionBlur)
        {
            currentBlurIntensity = Mathf.MoveTowards(currentBlurIntensity, targetBlurIntensity, effectiveDeltaTime * smoothingSpeed);
            motionBlur.intensity.Override(currentBlurIntensity);
        }

        if (chromaticAberration)
        {
            currentChromaticIntensity = Mathf.MoveTowards(currentChromaticIntensity, targetChromaticIntensity, effectiveDeltaTime * smoothingSpeed);
            chromaticAberration.intensity.Override(currentChromaticIntensity);
        }

        if (vignette)
        {
            currentVignetteIntensity = Mathf.MoveTowards(currentVignetteIntensity, targetVignetteIntensity, effectiveDeltaTime * smoothingSpeed);
            abilityVignetteIntensity = Mathf.MoveTowards(abilityVignetteIntensity, targetAbilityVignetteIntensity, effectiveDeltaTime * smoothingSpeed);
            // A Lerp with factor delta times speed closes a fixed fraction of the gap each frame.
            // At 60 fps and speed 5, that is about 8 percent per frame.
            abilityVignetteColor = Color.Lerp(abilityVignetteColor, targetAbilityVignetteColor, effectiveDeltaTime * smoothingSpeed);
            // The two vignette layers are summed and clamped: base 0.45 plus ability 0.7 gives 1.
            vignette.intensity.Override(Mathf.Clamp01(currentVignetteIntensity + abilityVignetteIntensity));
            // The tint blends toward the ability colour by the ability intensity, so with no
            // ability layer only the default colour shows.
            vignette.color.Override(Color.Lerp(defaultVignetteColor, abilityVignetteColor, Mathf.Clamp01(abilityVignetteIntensity)));
        }

        if (colorAdjustments)
        {
            currentSaturation = Mathf.MoveTowards(currentSaturation, targetSaturation, effectiveDeltaTime * smoothingSpeed);
            abilitySaturationOffset = Mathf.MoveTowards(abilitySaturationOffset, targetAbilitySaturationOffset, effectiveDeltaTime * smoothingSpeed);
            // The summed saturation is not clamped here.
            colorAdjustments.saturation.Override(currentSaturation + abilitySaturationOffset);
        }
    }

    public void UpdateCamera(float velocity)
    {
        // This progress value is the blend factor for every speed-driven range below.
        float speedProgress = SpeedUtility.Speed.InverseLerp(velocity);

        if (noise)
        {
            // Example: shoot assist at 0.1 and a full flare at 1.6 give 0.16 times the speed-based
            // gain.
            float shapingMultiplier = shootDampingInternal * boostFlaringInternal;
            noise.AmplitudeGain = noiseAmplitude.Lerp01(speedProgress) * shapingMultiplier;
            noise.FrequencyGain = noiseFrequency.Lerp01(speedProgress) * shapingMultiplier;
        }

        // A flare multiplier above 1 raises both damping values, and a shoot assist value below 1
        // lowers them.
        float effectiveDamping = damping.Lerp01(speedProgress) * shootDampingInternal * boostFlaringInternal;
        rotateWithFollowTarget.Damping = effectiveDamping;
        follow.TrackerSettings.PositionDamping = Vector3.one * effectiveDamping;

        // The flare bonus is added after the range lookup. If the range yields 70, a full flare
        // weight with a bonus of 5 makes the target 75.
        targetFOV = fovRange.Lerp01(speedProgress) + flareFOVBonusInternal;

        if (motionBlur)
            targetBlurIntensity = Mathf.Max(0f, motionBlurRange.Lerp01(speedProgress) * shootDampingInternal * boostFlaringInternal);
        if (chromaticAberration)
            targetChromaticIntensity = Mathf.Max(0f, chromaticAberrationRange.Lerp01(speedProgress) * shootDampingInternal * boostFlaringInternal);

        // The alpha is computed even without a particle system, but it is only pushed to the
        // MainModule when one exists.
        airflowColor.a = airflowStartColorAlpha.Lerp01(speedProgress) * shootDampingInternal * boostFlaringInternal;
        if (hiSpeedAirflow) airFlowMain.startColor = airflowColor;
    }

    public void SetFollowTarget(Transform target)
    {
        player = target;
        cinemachineCamera.Follow = target;
        cinemachineCamera.LookAt = target;

        // Restarts the airflow that StartDeathRoutine stops.
        if (hiSpeedAirflow && !hiSpeedAirflow.isPlaying) hiSpeedAirflow.Play();

        // Restores the neutral multipliers, so speed effects are no longer scaled to zero.
        shootDampingInternal = 1f;
        ResetFlareEffects();
        ResetPostProcessingDefaults();

        // Both the current and the target FOV snap to the range midpoint, so no easing happens
        // when the target changes.
        CurrentFOV = fovRange.Midpoint;
        targetFOV = CurrentFOV;
        cinemachineCamera.Lens.FieldOfView = CurrentFOV;

        follow.FollowOffset = cameraOffset;
        // The binding mode switches one second later through Invoke. Each call within that second
        // schedules one more switch.
        Invoke(nameof(SetBindingMode), 1f);
    }

    void SetBindingMode()
    {
        follow.TrackerSettings.BindingMode = Unity.Cinemachine.TargetTracking.BindingMode.LockToTargetNoRoll;
    }

    /// <summary>
    /// With the default of 0.1, shoot assist cuts noise, damping, blur, aberration and airflow
    /// alpha to a tenth.
    /// </summary>
    public void SetShootAssistActive(bool active) =>
        shootDampingInternal = active ? shootDamping : 1f;

    /// <summary>
    /// Any running flare is stopped and its bonus zeroed, so a new flare always starts from
    /// neutral.
    /// </summary>
    public void TriggerBoostFlare(float duration)
    {
        if (boostFlareCoroutine != null) StopCoroutine(boostFlareCoroutine);
        ResetFlareEffects();
        boostFlareCoroutine = StartCoroutine(BoostFlareRoutine(duration));
    }

    /// <summary>
    /// Ignored while the death grayscale is active, and skipped without a vignette override.
    /// </summary>
    public void UpdateLowHealthEffects(float normalizedHealth)
    {
        if (!vignette || deathGrayscaleActive) return;
        normalizedHealth = Mathf.Clamp01(normalizedHealth);
        // The range is inverted, so progress rises as health falls below the threshold. With a
        // threshold of 0.4: health 0.4 gives 0, 0.2 gives 0.5 and 0 gives 1.
        float lowHealthProgress = Mathf.Clamp01(Mathf.InverseLerp(lowHealthThreshold, 0f, normalizedHealth));
        targetVignetteIntensity = lowHealthVignetteIntensity.Lerp01(lowHealthProgress);
    }

    /// <summary>
    /// Snaps the base saturation and vignette to their defaults at once. It only retargets the
    /// ability layer, which Update then eases out.
    /// </summary>
    public void ResetPostProcessingDefaults()
    {
        deathGrayscaleActive = false;
        ResetDeathVisuals();
        ClearAbilityPostProcessing();
    }

    /// <summary>
    /// Ignored during the death grayscale. Negative intensity is floored at 0, and Update applies
    /// the values gradually.
    /// </summary>
    public void SetAbilityPostProcessing(float vignetteIntensity, Color vignetteColor, float saturationOffset)
    {
        if (deathGrayscaleActive) return;
        targetAbilityVignetteIntensity = Mathf.Max(0f, vignetteIntensity);
        targetAbilityVignetteColor = vignetteColor;
        targetAbilitySaturationOffset = saturationOffset;
    }

    /// <summary>
    /// Retargets the ability layer to neutral values, which Update eases toward.
    /// </summary>
    public void ClearAbilityPostProcessing()
    {
        targetAbilityVignetteIntensity = 0f;
        targetAbilityVignetteColor = defaultVignetteColor;
        targetAbilitySaturationOffset = 0f;
    }

    /// <summary>
    /// If the volume or its profile is missing, the method returns early. Any override TryGet does
    /// not find stays null, and each per-effect block elsewhere is then skipped.
    /// </summary>
    void CachePostProcessingComponents()
    {
        if (!globalVolume || !globalVolume.profile) return;
        globalVolume.profile.TryGet(out motionBlur);
        globalVolume.profile.TryGet(out chromaticAberration);
        globalVolume.profile.TryGet(out vignette);
        globalVolume.profile.TryGet(out colorAdjustments);
    }

    /// <summary>
    /// Blur and aberration start from the profile's values. The vignette starts at 0 with the
    /// profile's colour as the default tint, and saturation is forced to defaultSaturation.
    /// </summary>
    void InitializePostProcessingState()
    {
        if (postProcessingStateInitialized) return;

        if (motionBlur)
        {
            currentBlurIntensity = motionBlur.intensity.value;
            targetBlurIntensity = currentBlurIntensity;
        }

        if (chromaticAberration)
        {
            currentChromaticIntensity = chromaticAberration.intensity.value;
            targetChromaticIntensity = currentChromaticIntensity;
        }

        if (vignette)
        {
            defaultVignetteColor = vignette.color.value;
            vignette.intensity.Override(0f);
            currentVignetteIntensity = 0f;
            targetVignetteIntensity = 0f;
            abilityVignetteIntensity = 0f;
            targetAbilityVignetteIntensity = 0f;
            abilityVignetteColor = defaultVignetteColor;
            targetAbilityVignetteColor = defaultVignetteColor;
        }

        if (colorAdjustments)
        {
            colorAdjustments.saturation.Override(defaultSaturation);
            currentSaturation = defaultSaturation;
            targetSaturation = defaultSaturation;
            abilitySaturationOffset = 0f;
            targetAbilitySaturationOffset = 0f;
        }

        postProcessingStateInitialized = true;
    }

    void EnsurePostProcessingState()
    {
        CachePostProcessingComponents();
        InitializePostProcessingState();
    }

    void ApplyAbilityPostProcessingImmediate(float vignetteIntensity, Color vignetteColor, float saturationOffset)
    {
        deathGrayscaleActive = false;

        if (vignette)
        {
            abilityVignetteIntensity = Mathf.Max(0f, vignetteIntensity);
            targetAbilityVignetteIntensity = abilityVignetteIntensity;
            abilityVignetteColor = vignetteColor;
            targetAbilityVignetteColor = vignetteColor;
            vignette.intensity.Override(Mathf.Clamp01(currentVignetteIntensity + abilityVignetteIntensity));
            vignette.color.Override(Color.Lerp(defaultVignetteColor, abilityVignetteColor, Mathf.Clamp01(abilityVignetteIntensity)));
        }

        if (colorAdjustments)
        {
            abilitySaturationOffset = saturationOffset;
            targetAbilitySaturationOffset = saturationOffset;
            colorAdjustments.saturation.Override(currentSaturation + abilitySaturationOffset);
        }
    }

    /// <summary>
    /// Sets the neutral flare state: no FOV bonus and a multiplier of 1.
    /// </summary>
    void ResetFlareEffects()
    {
        if (boostFlareCoroutine != null) StopCoroutine(boostFlareCoroutine);
        flareFOVBonusInternal = 0f;
        boostFlaringInternal = 1f;
    }

    IEnumerator BoostFlareRoutine(float duration)
    {
        // Progress rises from 0 to 1 over the first half and falls back over the second half. With
        // a duration of 2: elapsed 0.5 gives 0.5, elapsed 1 gives 1, and elapsed 1.5 gives 0.5.
        flareFOVBonusInternal = 0f;
        boostFlaringInternal = 1f;
        float halfDuration = duration * 0.5f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            float normalized = elapsed < halfDuration
                ? Mathf.Clamp01(elapsed / halfDuration)
                : Mathf.Clamp01((duration - elapsed) / halfDuration);

            float weight = boostFlareCurve.Evaluate(normalized);

            flareFOVBonusInternal = Mathf.Lerp(0f, boostFlareFOVBonus, weight);
            boostFlaringInternal = Mathf.Lerp(1f, boostFlaring, weight);

            // Scaled delta time is used, so the flare stretches when Time.timeScale drops. A
            // duration of 0 or less skips the loop and resets at once.
            elapsed += Time.deltaTime;
            yield return null;
        }

        ResetFlareEffects();
        boostFlareCoroutine = null;
    }

    public void StartDeathRoutine(Vector3 deathPosition, float sequenceDurationSeconds, bool waitForPlayerReacquire = true)
    {
        if (deathCameraCoroutine != null) StopCoroutine(deathCameraCoroutine);

        // Airflow is stopped and cleared here and restarted by SetFollowTarget.
        if (hiSpeedAirflow && hiSpeedAirflow.isPlaying) hiSpeedAirflow.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

        // Passing false keeps the current saturation and vignette, so the death fade starts from
        // what is on screen, while noise, blur, aberration and flare are cleared.
        RemoveCameraFromPlayer(false);

        deathCameraCoroutine = StartCoroutine(DeathCameraRoutine(deathPosition, sequenceDurationSeconds, waitForPlayerReacquire));
    }

    IEnumerator DeathCameraRoutine(Vector3 deathPoint, float sequenceDurationSeconds, bool waitForPlayerReacquire)
    {
        // The flag blocks low-health and ability updates while this routine drives the grayscale.
        deathGrayscaleActive = true;
        targetFOV = fovRange.max;

        float rotationDirection = 1f;
        float timeline = 0f;
        bool visualsComplete = false;

        // The start values are read from the volume, so the fade begins from the current look.
        float startingSaturation = defaultSaturation;
        if (colorAdjustments) startingSaturation = colorAdjustments.saturation.value;
        float startingVignette = 0f;
        if (vignette) startingVignette = vignette.intensity.value;

        while (true)
        {
            float deltaTime = Time.unscaledDeltaTime;
            timeline += deltaTime;
            if (!visualsComplete)
            {
                visualsComplete = UpdateDeathVisuals(timeline, startingSaturation, startingVignette, sequenceDurationSeconds);
                if (visualsComplete) deathGrayscaleActive = false;
            }

            // When waiting for reacquire, the loop ends once a player is set again through
            // SetFollowTarget. Otherwise it ends when the timeline reaches the duration, with
            // negative durations treated as 0.
            bool sequenceComplete = waitForPlayerReacquire
                ? player
                : timeline >= Mathf.Max(0f, sequenceDurationSeconds);

            if (sequenceComplete) break;

            // AngleAxis takes degrees, so the orbit turns 2 degrees per second of unscaled time.
            OrbitAroundPoint(deathPoint, ref rotationDirection, deltaTime, rotationSpeed: 2f);
            yield return null;
        }

        // An early end snaps saturation and vignette to their defaults, whatever phase the fade
        // had reached.
        ResetDeathVisuals();
        deathGrayscaleActive = false;
        deathCameraCoroutine = null;
    }

    public void RemoveCameraFromPlayer(bool resetPostProcessing = true)
    {
        player = null;
        cinemachineCamera.Follow = null;
        cinemachineCamera.LookAt = null;

        if (noise)
        {
            noise.AmplitudeGain = 0f;
            noise.FrequencyGain = 0f;
        }

        if (chromaticAberration)
        {
            targetChromaticIntensity = 0f;
            chromaticAberration.intensity.Override(0f);
        }

        if (motionBlur)
        {
            targetBlurIntensity = 0f;
            motionBlur.intensity.Override(0f);
        }

        shootDampingInternal = 1f;
        ResetFlareEffects();

        if (resetPostProcessing) ResetPostProcessingDefaults();
    }

    private bool UpdateDeathVisuals(float timeline, float startSaturation, float startVignette, float sequenceDurationSeconds)
    {
        // Durations shorter than 4 seconds count as 4. Example with a duration of 6: hold is 2
        // seconds. Start values hold until 1 s, fade to grayscale until 2.5 s, hold until 4.5 s,
        // and recover until 6 s, after which the method returns true.
        const float introDuration = 4f;
        float totalDuration = Mathf.Max(introDuration, sequenceDurationSeconds);
        float holdDuration = totalDuration - introDuration;

        const float grayscaleEaseInDuration = 2.5f;
        float grayscaleHoldEndTime = grayscaleEaseInDuration + holdDuration;
        float grayscaleRecoveryEndTime = grayscaleHoldEndTime + 1.5f;

        float saturationTarget = defaultSaturation;
        float vignetteTarget = 0f;

        if (timeline < 1f)
        {
            saturationTarget = startSaturation;
            vignetteTarget = startVignette;
        }
        else if (timeline < grayscaleEaseInDuration)
        {
            float progress = Mathf.Clamp01((timeline - 1f) / 1.5f);
            saturationTarget = Mathf.Lerp(startSaturation, deathGrayscaleSaturation, progress);
            vignetteTarget = Mathf.Lerp(startVignette, lowHealthVignetteIntensity.max, progress);
        }
        else if (timeline < grayscaleHoldEndTime)
        {
            saturationTarget = deathGrayscaleSaturation;
            vignetteTarget = lowHealthVignetteIntensity.max;
        }
        else if (timeline < grayscaleRecoveryEndTime)
        {
            float progress = Mathf.Clamp01((timeline - grayscaleHoldEndTime) / 1.5f);
            saturationTarget = Mathf.Lerp(deathGrayscaleSaturation, defaultSaturation, progress);
            vignetteTarget = Mathf.Lerp(lowHealthVignetteIntensity.max, 0f, progress);
        }

        ApplyDeathVisualTargets(saturationTarget, vignetteTarget);

        // Once recovery is done, the method writes exact defaults so no fractional Lerp value
        // remains.
        if (timeline < grayscaleRecoveryEndTime) return false;

        ApplyDeathVisualTargets(defaultSaturation, 0f);
        return true;
    }

    /// <summary>
    /// Current and target values are set together, so Update's easing does not pull the value back
    /// toward an old target.
    /// </summary>
    private void ApplyDeathVisualTargets(float saturationValue, float vignetteValue)
    {
        if (colorAdjustments)
        {
            currentSaturation = saturationValue;
            targetSaturation = saturationValue;
            colorAdjustments.saturation.Override(saturationValue);
        }

        if (!vignette) return;

        currentVignetteIntensity = vignetteValue;
        targetVignetteIntensity = vignetteValue;
        vignette.intensity.Override(vignetteValue);
    }

    private void ResetDeathVisuals() => ApplyDeathVisualTargets(defaultSaturation, 0f);

    /// <summary>
    /// Rotates the camera about the pivot on world up, keeping its radius and height. If the new
    /// spot is blocked, the direction flips for this and later frames. If that spot is blocked too,
    /// the camera stays put this frame.
    /// </summary>
    private void OrbitAroundPoint(Vector3 pivot, ref float rotationDirection, float deltaTime, float rotationSpeed)
    {
        if (!cinemachineCamera) return;
        Transform camTransform = cinemachineCamera.transform;
        Vector3 currentCamPos = camTransform.position;

        Vector3 radiusVector = currentCamPos - pivot;
        // A camera sitting on the pivot has no radius to rotate.
        if (radiusVector.sqrMagnitude <= Mathf.Epsilon) return;
        float angle = rotationSpeed * deltaTime * rotationDirection;
        Quaternion rotationDelta = Quaternion.AngleAxis(angle, Vector3.up);
        Vector3 orbitOffset = rotationDelta * radiusVector;
        Vector3 targetPosition = pivot + orbitOffset;

        if (IsOrbitObstructed(pivot, targetPosition))
        {
            rotationDirection *= -1f;
            angle = rotationSpeed * deltaTime * rotationDirection;
            rotationDelta = Quaternion.AngleAxis(angle, Vector3.up);
            orbitOffset = rotationDelta * radiusVector;
            targetPosition = pivot + orbitOffset;

            if (IsOrbitObstructed(pivot, targetPosition)) return;
        }
        // Moves the camera and turns it to face the pivot.
        camTransform.SetPositionAndRotation(targetPosition, Quaternion.LookRotation(pivot - targetPosition, Vector3.up));
    }

    /// <summary>
    /// Casts from the pivot to the candidate position on the default layers, ignoring triggers. Any
    /// hit counts as blocked.
    /// </summary>
    private bool IsOrbitObstructed(Vector3 pivot, Vector3 targetPosition)
    {
        Vector3 direction = targetPosition - pivot;
        float distance = direction.magnitude;
        // A zero-length path counts as not blocked, which also avoids dividing by zero.
        if (distance <= Mathf.Epsilon) return false;
        direction /= distance;
        return Physics.RaycastNonAlloc(
            origin: pivot,
            direction: direction,
            results: orbitObstructionHits,
            maxDistance: distance,
            layerMask: Physics.DefaultRaycastLayers,
            queryTriggerInteraction: QueryTriggerInteraction.Ignore) > 0;
    }

    public void ActivateSpectatorMode()
    {

    }
    /// <summary>
    /// Destroys the whole GameObject of every found camera except this one and the auxiliary
    /// cameras, so other components on those objects go with them.
    /// </summary>
    public void DestroyOtherCameras()
    {
        Camera primaryCamera = GetComponent<Camera>();
        Camera[] cameras = FindObjectsByType<Camera>();

        foreach (Camera c in cameras)
        {
            if (!c || c == primaryCamera)
            {
                continue;
            }

            bool isAuxiliaryCamera = false;
            foreach (AuxilliaryCameraController auxilliaryCameraController in auxilliaryCameras)
            {
                if (!auxilliaryCameraController || c != auxilliaryCameraController.GetComponent<Camera>()) continue;
                isAuxiliaryCamera = true;
                break;
            }

            if (!isAuxiliaryCamera) Destroy(c.gameObject);
        }
    }
}
