/*
 * Runs a boss ring ability as a timed state machine that goes Idle, Charging, Rotating,
 * Collapsing, Growing, Cooldown and back to Idle. Update passes frame time to Tick, which counts
 * down StateTimeRemaining and calls the current phase's tick. Each phase tick sets a torus-shaped
 * particle ring's radius, thickness, emission and color, drives a looping audio source, raises
 * progress events, and moves to the next phase once the timer reaches zero. The ring's world
 * orientation lives in the particle shape rotation, turns toward the target while Rotating, and is
 * reused by the hit pass. During Collapsing and Growing, colliders near the torus each take a
 * timed slow and fire-rate penalty at most once per launch.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class SpearOfEternityOrbitBreaker : MonoBehaviour
{
    public enum BreakerState
    {
        Idle,
        Charging,
        Rotating,
        Collapsing,
        Growing,
        Cooldown
    }

    /// <summary>
    /// Serialized only; nothing in this class reads it.
    /// </summary>
    [SerializeField] private string abilityName = "Bandhana";

    [Header("Timing")]
    [Min(0f)] [SerializeField] private float chargeSeconds = 2f;
    [Min(0f)] [SerializeField] private float rotateSeconds = 3f;
    [Min(0f)] [SerializeField] private float collapseSeconds = 2f;
    [Min(0f)] [SerializeField] private float growthSeconds = 3f;
    [Min(0f)] [SerializeField] private float rotateSpeedDegPerSecond = 18f;

    [Min(0f)]
    [SerializeField] private float cooldownSeconds = 20f;

    [Header("Dependencies")]
    [SerializeField] private Transform bossCenter;
    [SerializeField] private ParticleSystem ringParticleSystem;

    [Header("Visual Shape")]
    [Min(0f)] [SerializeField] private float startRadius = 1f;
    /// <summary>
    /// Fraction of the radius used as ring thickness. The hit pass turns it into a minor radius of
    /// half this fraction times the detection radius.
    /// </summary>
    [Range(0f, 1f)] [SerializeField] private float maxChargeRadiusThickness = 0.2f;
    [Min(0f)] [SerializeField] private float collapseRadius = 0.1f;
    [Range(0f, 1f)] [SerializeField] private float collapseRadiusThickness = 0.9f;
    [Min(0f)] [SerializeField] private float growthRadius = 2f;

    [Header("Detection Shape (Meters)")]
    [Tooltip("Charge major radius used for hit detection only.")]
    [Min(0f)] [SerializeField] private float detectionStartRadius = 125f;
    [Tooltip("Collapse major radius used for hit detection only.")]
    [Min(0f)] [SerializeField] private float detectionCollapseRadius = 25f;
    [Tooltip("Growth major radius used for hit detection only.")]
    [Min(0f)] [SerializeField] private float detectionGrowthRadius = 250f;

    [Header("Emission (Rate Over Time)")]
    [Min(0f)] [SerializeField] private float maxChargeEmission = 1000f;

    [Header("Audio - VFX Loop Source")]
    [SerializeField] private AudioSource vfxLoopAudioSource;
    [SerializeField] private AudioClip vfxLoopClip;
    [Range(0f, 1f)] [SerializeField] private float chargeLoopVolume = 0.5f;
    [Min(0f)] [SerializeField] private float chargeLoopPitch = 1f;
    [Range(0f, 1f)] [SerializeField] private float collapseLoopVolume = 0.8f;
    [Min(0f)] [SerializeField] private float collapseLoopPitch = 0.9f;
    [Min(0f)] [SerializeField] private float defaultLoopPitch = 0.9f;

    [Header("Audio - Rotate Motion (Main Loop Pitch)")]
    [Min(0f)] [SerializeField] private float rotateMotionSilenceThresholdDeg = 0.01f;
    [Min(0f)] [SerializeField] private float rotateMotionPitch = 0.8f;

    [Header("Audio - One-Shot Source")]
    [SerializeField] private AudioSource motionAudioSource;
    [SerializeField] private AudioClip launchPhaseClip;

    [Header("Phase Colors")]
    [SerializeField] private Color chargeStartColor = new Color(0.67f, 0.86f, 1f, 1f);
    [SerializeField] private Color maxChargeColor = Color.yellow;
    [SerializeField] private Color rotateEndColor = Color.red;

    [Header("Hit Shape")]
    [Tooltip("Extra overlap radius padding to gather candidates after the torus outer radius (meters).")]
    [Min(0f)] [SerializeField] private float overlapPadding = 15f;
    [SerializeField] private LayerMask hitMask = ~0;
    [SerializeField] private QueryTriggerInteraction triggerInteraction = QueryTriggerInteraction.Ignore;

    [Header("On-Hit Status (2s)")]
    [Min(0f)] [SerializeField] private float hitDurationSeconds = 2f;

    [Tooltip("Speed multiplier applied via StatusHandler")]
    [Range(0.01f, 1f)]
    [SerializeField] private float hitSpeedMultiplier = 0.2f;

    [Tooltip("FireRate multiplier applied via StatusHandler")]
    [Range(0f, 1f)]
    [SerializeField] private float hitFireRateMultiplier = 0.2f;

    [Tooltip("Optional: scramble HUD event duration, systems can listen for this.")]
    [Min(0f)] [SerializeField] private float hudScrambleSeconds = 2f;


    /// <summary>
    /// Serialized so the inspector can show it. Awake leaves it at its serialized value, so a
    /// component saved in another state starts there.
    /// </summary>
    [SerializeField] private BreakerState state = BreakerState.Idle;

    public event Action OnChargeStarted;
    public event Action OnRotateStarted;
    public event Action OnLaunchStarted;
    public event Action OnCooldownStarted;
    public event Action OnFinished;
    public event Action<float> OnCharge01;
    public event Action<float> OnRotate01;
    public event Action<float> OnLaunch01;
    public event Action<float> OnCooldown01;

    public event Action<TestHealthComponent> OnBreakerHit;
    public event Action<float> OnHudScramble;

    public BreakerState CurrentState => state;
    public BreakerState State => state;
    public Transform BossCenter => bossCenter;
    public float MaxRange => detectionGrowthRadius;
    /// <summary>
    /// Seconds left in the current phase or cooldown. Tick clamps it at zero.
    /// </summary>
    public float StateTimeRemaining { get; private set; }
    public bool IsOnCooldown => CurrentState == BreakerState.Cooldown;
    public float CooldownTimeRemaining => IsOnCooldown ? StateTimeRemaining : 0f;
    /// <summary>
    /// Reports the cooldown length captured when cooldown began, so SetBaseCooldownSeconds during a
    /// cooldown does not change the fraction being reported.
    /// </summary>
    public float CooldownDuration => IsOnCooldown ? lastLockedCooldown : 0f;
    /// <summary>
    /// Set each Rotating tick when the ring turned past the silence threshold.
    /// UpdateRotateAudioDuringRotate reads it to choose a pitch target and rate.
    /// </summary>
    private bool rotateMovedThisFrame;

    private float lastLockedCooldown;
    private float currentRadius;
    private float currentRadiusThickness;
    private float currentDetectionRadius;

    private Transform target;
    /// <summary>
    /// Ids of every collider struck since the current launch began. The list is cleared in
    /// BeginCollapse and is not cleared between collapse and growth, so one id is processed at most
    /// once per launch.
    /// </summary>
    private EntityId[] hitEntityIds;
    /// <summary>
    /// Number of valid entries at the front of hitEntityIds. Entries past it are stale.
    /// </summary>
    private int hitCount;

    /// <summary>
    /// Reusable result array for the overlap query. DoLeadingEdgeHitPass replaces it with a larger
    /// one when a query fills it.
    /// </summary>
    private Collider[] overlapBuffer;
    private const int OverlapBufferSize = 64;

    // Defensive cache: capture whatever the preset/prefab had at time of particle color (before we override).
    private Color cachedStartColor;
    private bool hasCachedStartColor;

    private void Awake()
    {
        // Falls back to this object's own transform so CanStart's bossCenter check passes without
        // wiring.
        if (bossCenter == null)
        {
            bossCenter = transform;
        }

        if (overlapBuffer == null || overlapBuffer.Length != OverlapBufferSize)
        {
            overlapBuffer = new Collider[OverlapBufferSize];
        }

        // Starts at 64 slots; MarkHit doubles it whenever it fills.
        hitEntityIds = new EntityId[OverlapBufferSize];
        hitCount = 0;

        // Caching must come before ApplyVisualImmediate, because the three-argument overload falls
        // back to the cached color.
        CacheInitialParticleColor();
        SetRingVisible(false);
        // Hides the ring by zeroing radius, thickness and emission, so nothing is emitted before
        // the first start.
        ApplyVisualImmediate(0f, 0f, 0f);
    }

    private void OnDestroy()
    {
        // Stopping the particles and both audio sources keeps anything already emitting or playing
        // from outliving the component.
        SetRingVisible(false);
        StopAudioSources();
    }

    private void Update()
    {
        Tick(Time.deltaTime);
    }

    /// <summary>
    /// Puts the ability into a full cooldown instead of Idle. With the default 20 seconds, TryStart
    /// fails until that much time has passed and TickCooldown has reached Idle.
    /// </summary>
    public void Initialise(SpearOfEternity owner)
    {
        // Optional dependency pass
        if (bossCenter == null && owner != null)
        {
            bossCenter = owner.transform;
        }

        // lastLockedCooldown must match StateTimeRemaining so TickCooldown's reported fraction
        // starts at 1.
        state = BreakerState.Cooldown;
        StateTimeRemaining = cooldownSeconds;
        lastLockedCooldown = StateTimeRemaining;

        target = null;
        hitCount = 0;

        SetRingVisible(false);

        // Ensure the loop is stopped for the cooldown state
        ConfigureAudioForState(BreakerState.Cooldown);
    }

    public bool CanStart()
    {
        // Rejects any call outside Idle, which also covers an active launch and cooldown. It also
        // rejects a zero-length phase, so every phase runs at least one frame.
        if (state != BreakerState.Idle) return false;
        if (bossCenter == null) return false;
        if (ringParticleSystem == null) return false;
        if (chargeSeconds <= 0f) return false;
        if (rotateSeconds <= 0f) return false;
        if (collapseSeconds <= 0f) return false;
        if (growthSeconds <= 0f) return false;
        return true;
    }

    /// <summary>
    /// The target may be null. ComputeDesiredRingRotation then keeps the current orientation, so
    /// the ring does not turn during Rotating.
    /// </summary>
    public bool TryStart(Transform newTarget)
    {
        if (!CanStart()) return false;

        target = newTarget;

        hitCount = 0;

        // Seeds the shape values that TickCharging overwrites on its first frame, so the ring
        // starts at full radius with zero thickness.
        currentRadius = startRadius;
        currentRadiusThickness = 0f;
        currentDetectionRadius = detectionStartRadius;

        SetRingVisible(true);

        // Initialise to a stable world rotation (identity behaviour)
        SetRingWorldRotation(Quaternion.identity);

        // Start on charge visuals
        ApplyVisualImmediate(currentRadius, currentRadiusThickness, 0f);

        // First state is charge
        ConfigureAudioForState(BreakerState.Charging);

        state = BreakerState.Charging;
        StateTimeRemaining = chargeSeconds;
        OnChargeStarted?.Invoke();
        // Listeners get 0 at once. TickCharging then reports the rising fraction from the next
        // frame.
        OnCharge01?.Invoke(0f);

        return true;
    }

    public void SetBaseCooldownSeconds(float seconds)
    {
        // Negative values are clamped to zero. The new length takes effect the next time a
        // cooldown begins.
        cooldownSeconds = Mathf.Max(0f, seconds);
    }

    /// <summary>
    /// Idle does nothing and Cooldown has its own countdown. Every other state first lowers
    /// StateTimeRemaining and then runs its phase tick. The tick therefore sees the final t = 1 and
    /// applies end-of-phase visuals on the same frame it hands off to the next phase.
    /// </summary>
    private void Tick(float dt)
    {
        switch (state)
        {
            case BreakerState.Idle:
                return;

            case BreakerState.Cooldown:
                TickCooldown(dt);
                break;

            default:
                {
                    // The timer only counts down while above zero and is clamped at zero, so a
                    // large frame time cannot push it negative. A phase always ends exactly at t =
                    // 1.
                    if (StateTimeRemaining > 0f)
                    {
                        StateTimeRemaining -= dt;
                        if (StateTimeRemaining < 0f) StateTimeRemaining = 0f;
                    }

                    switch (state)
                    {
                        case BreakerState.Charging:
                            TickCharging();
                            break;
                        case BreakerState.Rotating:
                            TickRotating(dt);
                            break;
                        case BreakerState.Collapsing:
                            TickCollapsing();
                            break;
                        case BreakerState.Growing:
                            TickGrowing();
                            break;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Counts down and reports the remaining fraction, falling from 1 toward 0. Once the timer sits
    /// at zero, the next call switches to Idle and reports 0, so Idle comes one frame after the
    /// countdown ends. Example: with lastLockedCooldown 20 and 5 seconds left, it reports 0.25.
    /// </summary>
    private void TickCooldown(float dt)
    {
        if (StateTimeRemaining <= 0f)
        {
            StateTimeRemaining = 0f;
            state = BreakerState.Idle;
            OnCooldown01?.Invoke(0f);
            return;
        }

        StateTimeRemaining -= dt;
        if (StateTimeRemaining < 0f) StateTimeRemaining = 0f;

        float t = lastLockedCooldown > 0f ? StateTimeRemaining / lastLockedCooldown : 0f;
        OnCooldown01?.Invoke(t);
    }

    private void TickCharging()
    {
        // Elapsed fraction: with chargeSeconds 2 and 0.5 seconds left, t = 0.75. That gives
        // thickness 0.15 and an emission of 750 with the defaults.
        float t = Phase01(chargeSeconds, StateTimeRemaining);

        currentRadius = startRadius;
        currentRadiusThickness = Mathf.Lerp(0f, maxChargeRadiusThickness, t);
        currentDetectionRadius = detectionStartRadius;

        float emissionRate = Mathf.Lerp(0f, maxChargeEmission, t);

        Color phaseColor = Color.Lerp(chargeStartColor, maxChargeColor, t);

        // Fades the loop in from silence at defaultLoopPitch to chargeLoopVolume at
        // chargeLoopPitch over the charge.
        UpdateVfxLoopAudioTransition(BreakerState.Charging, t);

        ApplyVisualImmediate(currentRadius, currentRadiusThickness, emissionRate, phaseColor);
        OnCharge01?.Invoke(t);

        if (StateTimeRemaining <= 0f)
        {
            BeginRotate();
        }
    }

    /// <summary>
    /// Lines the loop audio up for Rotating through the default branch of
    /// UpdateVfxLoopAudioTransition, which sets the volume and keeps the current pitch.
    /// </summary>
    private void BeginRotate()
    {
        state = BreakerState.Rotating;
        StateTimeRemaining = rotateSeconds;

        ConfigureAudioForState(BreakerState.Rotating);

        OnRotateStarted?.Invoke();
        OnRotate01?.Invoke(0f);
    }

    /// <summary>
    /// Turns the ring toward the target at no more than rotateSpeedDegPerSecond. The defaults of 18
    /// degrees per second over 3 seconds give at most 54 degrees of turn before Collapsing, so the
    /// ring may not reach the target. Thickness and emission stay at their charged values.
    /// </summary>
    private void TickRotating(float dt)
    {
        float t = Phase01(rotateSeconds, StateTimeRemaining);

        currentRadius = startRadius;
        currentRadiusThickness = maxChargeRadiusThickness;

        // Detection shape remains stable during rotation
        currentDetectionRadius = detectionStartRadius;

        // The current rotation is read back from the particle shape on each call rather than kept
        // in a field.
        Quaternion currentRot = GetCurrentRingWorldRotation();
        Quaternion desiredRot = ComputeDesiredRingRotation();

        float maxStepDeg = rotateSpeedDegPerSecond * dt;
        Quaternion stepped = Quaternion.RotateTowards(currentRot, desiredRot, maxStepDeg);

        float deltaDeg = Quaternion.Angle(currentRot, stepped);
        SetRingWorldRotation(stepped);

        // Measuring the real step, not the allowed step, lets the pitch relax once the ring has
        // reached its desired rotation and the step falls under the threshold.
        rotateMovedThisFrame = deltaDeg > rotateMotionSilenceThresholdDeg;

        // Pitch rates in units per second. With chargeLoopPitch 1, rotateMotionPitch 0.8 and
        // rotateSeconds 3, the attack rate is 0.2 × 0.8 / 3 ≈ 0.053 and the release rate is twice
        // that, ≈ 0.107.
        float pitchRise = Mathf.Abs(chargeLoopPitch - rotateMotionPitch);
        float timeToMovingTarget = rotateSeconds > 0f ? pitchRise * rotateMotionPitch / rotateSeconds : pitchRise;
        float motionReleaseRate = timeToMovingTarget * 2f;

        UpdateRotateAudioDuringRotate(dt, timeToMovingTarget, motionReleaseRate);

        Color phaseColor = Color.Lerp(maxChargeColor, rotateEndColor, t);
        ApplyVisualImmediate(currentRadius, currentRadiusThickness, maxChargeEmission, phaseColor);
        OnRotate01?.Invoke(t);

        if (StateTimeRemaining <= 0f)
        {
            BeginCollapse();
        }
    }

    /// <summary>
    /// Starts the launch. Clearing hitCount here lets every entity be struck again in this new
    /// launch. The scramble event fires only for a positive duration.
    /// </summary>
    private void BeginCollapse()
    {
        state = BreakerState.Collapsing;
        StateTimeRemaining = collapseSeconds;

        ConfigureAudioForState(BreakerState.Collapsing);
        PlayLaunchPhaseOneShot(BreakerState.Collapsing);

        hitCount = 0;

        OnLaunchStarted?.Invoke();
        OnLaunch01?.Invoke(0f);

        if (hudScrambleSeconds > 0f)
        {
            OnHudScramble?.Invoke(hudScrambleSeconds);
        }
    }

    /// <summary>
    /// Shrinks both the visual ring and the detection ring from their start radii toward the
    /// collapse radii. The ring gets thicker as it shrinks, and the hit pass runs after the new
    /// shape is set.
    /// </summary>
    private void TickCollapsing()
    {
        float t = Phase01(collapseSeconds, StateTimeRemaining);

        // Shrink downward (not upward)
        currentRadius = Mathf.Lerp(startRadius, collapseRadius, t);
        currentRadiusThickness = Mathf.Lerp(maxChargeRadiusThickness, collapseRadiusThickness, t);

        // Detection shrinks downward with the same state progression
        currentDetectionRadius = Mathf.Lerp(detectionStartRadius, detectionCollapseRadius, t);

        UpdateVfxLoopAudioTransition(BreakerState.Collapsing, t);

        // Collapse visual stays red
        ApplyVisualImmediate(currentRadius, currentRadiusThickness, maxChargeEmission, rotateEndColor);

        // The launch progress spans collapse and growth together. With collapseSeconds 2 and
        // growthSeconds 3, one second into the collapse reports 1 / 5 = 0.2.
        float launch01 = OverallLaunch01(
            collapseSeconds,
            growthSeconds,
            collapseSeconds - StateTimeRemaining,
            0f
        );
        OnLaunch01?.Invoke(launch01);

        DoLeadingEdgeHitPass();

        if (StateTimeRemaining <= 0f)
        {
            BeginGrowth();
        }
    }

    /// <summary>
    /// Playing the one-shot again here gives the launch clip once at the start of collapse and once
    /// at the start of growth.
    /// </summary>
    private void BeginGrowth()
    {
        state = BreakerState.Growing;
        StateTimeRemaining = growthSeconds;

        ConfigureAudioForState(BreakerState.Growing);
        PlayLaunchPhaseOneShot(BreakerState.Growing);
    }

    /// <summary>
    /// Grows the ring from the collapse radii out to the growth radii while thickness and emission
    /// fall to zero. At t = 1 the minor radius is zero, so IntersectsTorus rejects everything on
    /// the final frame.
    /// </summary>
    private void TickGrowing()
    {
        float t = Phase01(growthSeconds, StateTimeRemaining);

        currentRadius = Mathf.Lerp(collapseRadius, growthRadius, t);
        currentRadiusThickness = Mathf.Lerp(collapseRadiusThickness, 0f, t);

        // Detection expands with the same state progression
        currentDetectionRadius = Mathf.Lerp(detectionCollapseRadius, detectionGrowthRadius, t);

        float emissionRate = Mathf.Lerp(maxChargeEmission, 0f, t);

        UpdateVfxLoopAudioTransition(BreakerState.Growing, t);

        // Keep red until the end of growth
        ApplyVisualImmediate(currentRadius, currentRadiusThickness, emissionRate, rotateEndColor);

        // All of the collapse time counts as elapsed here. For example, 1.5 seconds into a 3
        // second growth after a 2 second collapse reports (2 + 1.5) / 5 = 0.7.
        float launch01 = OverallLaunch01(
            collapseSeconds,
            growthSeconds,
            collapseSeconds,
            growthSeconds - StateTimeRemaining
        );
        OnLaunch01?.Invoke(launch01);

        // Still do a leading edge pass during growth
        DoLeadingEdgeHitPass();

        if (StateTimeRemaining <= 0f)
        {
            FinishAndCooldown();
        }
    }

    /// <summary>
    /// Hides the ring, locks the cooldown length, and stops the loop audio because Cooldown counts
    /// as a stopping state. The first cooldown fraction is 1, or 0 when the cooldown length is
    /// zero, in which case the next Tick goes straight to Idle.
    /// </summary>
    private void FinishAndCooldown()
    {
        SetRingVisible(false);

        state = BreakerState.Cooldown;
        StateTimeRemaining = cooldownSeconds;
        lastLockedCooldown = StateTimeRemaining;

        ConfigureAudioForState(BreakerState.Cooldown);

        OnCooldownStarted?.Invoke();
        OnFinished?.Invoke();

        float cd01 = cooldownSeconds > 0f ? 1f : 0f;
        OnCooldown01?.Invoke(cd01);
    }

    /// <summary>
    /// Finds colliders inside a sphere that encloses the whole torus and tests each one against the
    /// solid torus in the ring's current orientation. Example: detection radius 125 at thickness
    /// 0.2 gives minor 12.5, and an overlap radius of 125 + 12.5 + 15 = 152.5 meters.
    /// </summary>
    private void DoLeadingEdgeHitPass()
    {
        Vector3 c = bossCenter.position;

        float major = currentDetectionRadius;
        float minor = GetMinorRadius(currentDetectionRadius, currentRadiusThickness);

        float overlapRadius = major + minor + overlapPadding;

        int n = Physics.OverlapSphereNonAlloc(
            c,
            overlapRadius,
            overlapBuffer,
            hitMask,
            triggerInteraction
        );

        // A full result array may mean some colliders were left out, so the array is doubled and
        // the query rerun until there is spare room.
        while (n == overlapBuffer.Length)
        {
            overlapBuffer = new Collider[overlapBuffer.Length * 2];
            n = Physics.OverlapSphereNonAlloc(c, overlapRadius, overlapBuffer, hitMask, triggerInteraction);
        }

        if (n <= 0) return;

        Quaternion torusRot = GetCurrentRingWorldRotation();

        for (int i = 0; i < n; i++)
        {
            Collider col = overlapBuffer[i];
            if (col == null) continue;

            // The hit is recorded before the health lookup, so a collider with no health component
            // is also skipped for the rest of the launch instead of being retested every frame.
            EntityId entityId = col.GetEntityId();
            if (WasAlreadyHit(entityId)) continue;

            if (!IntersectsTorus(col, c, torusRot, major, minor)) continue;

            MarkHit(entityId);

            if (!TryResolveHealth(col, out TestHealthComponent health)) continue;

            ApplyHitStatus(health);
            OnBreakerHit?.Invoke(health);
        }
    }

    /// <summary>
    /// Linear scan over the ids recorded this launch. Cost grows with the number of entities
    /// already hit.
    /// </summary>
    private bool WasAlreadyHit(EntityId entityId)
    {
        for (int i = 0; i < hitCount; i++)
        {
            if (hitEntityIds[i] == entityId) return true;
        }
        return false;
    }

    private void MarkHit(EntityId entityId)
    {
        // Doubles capacity when full, for example from 64 to 128, so no hit is ever dropped.
        if (hitCount == hitEntityIds.Length)
        {
            Array.Resize(ref hitEntityIds, hitEntityIds.Length * 2);
        }

        hitEntityIds[hitCount] = entityId;
        hitCount++;
    }

    /// <summary>
    /// Looks on the collider's own object first, then walks up through each parent and takes the
    /// nearest health component. It returns false when none exists all the way to the root.
    /// </summary>
    private static bool TryResolveHealth(Collider c, out TestHealthComponent health)
    {
        health = null;
        if (c == null) return false;

        if (c.TryGetComponent(out TestHealthComponent h))
        {
            health = h;
            return true;
        }

        Transform t = c.transform;
        while (t != null)
        {
            if (t.TryGetComponent(out TestHealthComponent h2))
            {
                health = h2;
                return true;
            }
            t = t.parent;
        }

        return false;
    }

    /// <summary>
    /// Adds two timed modifiers through the target's StatusHandler. It does nothing if the health
    /// component has no handler.
    /// </summary>
    private void ApplyHitStatus(TestHealthComponent health)
    {
        if (health == null) return;

        StatusHandler status = health.StatusHandler;
        if (status == null) return;

        float speedMult = hitSpeedMultiplier;
        float fireRateMult = hitFireRateMultiplier;

        // Turns the multipliers into offsets from 1: the default 0.2 becomes -0.8 for both speed
        // and fire rate.
        float speedPercent = speedMult - 1f;
        float fireRatePercent = fireRateMult - 1f;

        StatModifier speedMod = new StatModifier(
            StatType.Speed,
            0f,
            speedPercent,
            hitDurationSeconds,
            false,
            "SoE_Breaker_Slow",
            null
        );

        StatModifier fireRateMod = new StatModifier(
            StatType.FireRate,
            0f,
            fireRatePercent,
            hitDurationSeconds, 
            false,
            "SoE_Breaker_Jam",
            null
        );

        status.ApplyModifier(speedMod);
        status.ApplyModifier(fireRateMod);
    }

    /// <summary>
    /// Builds a rotation that maps world up onto the direction from the boss to the target, so the
    /// ring's plane ends up perpendicular to that line. When the target is missing or within a
    /// millimeter of the center, it returns the current rotation so the ring stays still.
    /// </summary>
    private Quaternion ComputeDesiredRingRotation()
    {
        if (ringParticleSystem == null) return Quaternion.identity;

        if (bossCenter == null || target == null) return GetCurrentRingWorldRotation();

        Vector3 dir = target.position - bossCenter.position;
        float mag = dir.magnitude;
        if (mag <= 0.001f) return GetCurrentRingWorldRotation();

        Vector3 up = dir / mag;
        return Quaternion.FromToRotation(Vector3.up, up);
    }

    /// <summary>
    /// World orientation of the emitted torus: the particle transform's rotation combined with the
    /// shape module's local Euler rotation. SetRingWorldRotation is its inverse, so writing a
    /// rotation and reading it back give the same orientation.
    /// </summary>
    private Quaternion GetCurrentRingWorldRotation()
    {
        if (ringParticleSystem == null) return Quaternion.identity;

        ParticleSystem.ShapeModule shape = ringParticleSystem.shape;
        return ringParticleSystem.transform.rotation * Quaternion.Euler(shape.rotation);
    }

    private void SetRingWorldRotation(Quaternion worldRotation)
    {
        if (ringParticleSystem == null) return;

        ParticleSystem.ShapeModule shape = ringParticleSystem.shape;

        // Removes the transform's rotation so the stored shape rotation yields the requested world
        // rotation even if the particle object is turned.
        Quaternion required = Quaternion.Inverse(ringParticleSystem.transform.rotation) * worldRotation;
        shape.rotation = required.eulerAngles;
    }

    /// <summary>
    /// Tube radius as half the thickness fraction times the major radius. For example, 25 × 0.9 ×
    /// 0.5 = 11.25 at the end of the collapse.
    /// </summary>
    private static float GetMinorRadius(float radius, float radiusThickness)
    {
        return 0.5f * radiusThickness * radius;
    }

    /// <summary>
    /// Sphere colliders are tested as spheres against the torus. Any other collider is reduced to
    /// the single point on it that is closest to the torus center, and only that point is tested.
    /// </summary>
    private static bool IntersectsTorus(
        Collider collider,
        Vector3 torusCenter,
        Quaternion torusRotation,
        float majorRadius,
        float minorRadius
    )
    {
        if (majorRadius <= 0f || minorRadius <= 0f) return false;

        if (collider is SphereCollider sphere)
        {
            Vector3 worldCenter = sphere.transform.TransformPoint(sphere.center);
            float worldRadius = GetSphereWorldRadius(sphere);
            return IntersectsTorusSphere(worldCenter, worldRadius, torusCenter, torusRotation, majorRadius, minorRadius);
        }

        Vector3 closest = collider.ClosestPoint(torusCenter);
        Vector3 local = Quaternion.Inverse(torusRotation) * (closest - torusCenter);
        return IsPointInsideTorus(local, majorRadius, minorRadius);
    }

    /// <summary>
    /// Projects the sphere center onto the ring's center circle in the torus's local XZ plane. It
    /// then checks whether the sphere reaches within the tube. Example: major 10, minor 2, sphere
    /// at local (13, 0, 0) with radius 1.5; the ring point is (10, 0, 0) and the distance 3 ≤ 3.5,
    /// so it hits.
    /// </summary>
    private static bool IntersectsTorusSphere(
        Vector3 sphereCenter,
        float sphereRadius,
        Vector3 torusCenter,
        Quaternion torusRotation,
        float majorRadius,
        float minorRadius
    )
    {
        Vector3 local = Quaternion.Inverse(torusRotation) * (sphereCenter - torusCenter);

        float xzMag = Mathf.Sqrt((local.x * local.x) + (local.z * local.z));
        Vector3 ringPoint;

        if (xzMag > 0.0001f)
        {
            float inv = 1f / xzMag;
            ringPoint = new Vector3(local.x * inv * majorRadius, 0f, local.z * inv * majorRadius);
        }
        else
        {
            // A center on the torus axis is the same distance from every point on the circle, so
            // any point on it gives the same result.
            ringPoint = new Vector3(majorRadius, 0f, 0f);
        }

        float totalRadius = minorRadius + sphereRadius;
        float sqrDist = (local - ringPoint).sqrMagnitude;
        return sqrDist <= (totalRadius * totalRadius);
    }

    /// <summary>
    /// Solid-torus test in local space: the distance from the center circle, measured in the plane
    /// through the axis, must be within the tube radius. Example: major 10, minor 2, point (11, 1,
    /// 0) gives 1² + 1² = 2 ≤ 4, so it is inside.
    /// </summary>
    private static bool IsPointInsideTorus(Vector3 localPoint, float majorRadius, float minorRadius)
    {
        float xz = Mathf.Sqrt((localPoint.x * localPoint.x) + (localPoint.z * localPoint.z)) - majorRadius;
        float distSq = (xz * xz) + (localPoint.y * localPoint.y);
        return distSq <= (minorRadius * minorRadius);
    }

    /// <summary>
    /// Scales by the largest absolute axis scale, which gives a sphere enclosing a non-uniformly
    /// scaled collider. For example, radius 0.5 with scale (2, -3, 1) gives 1.5.
    /// </summary>
    private static float GetSphereWorldRadius(SphereCollider sphere)
    {
        Vector3 scale = sphere.transform.lossyScale;
        float sx = Mathf.Abs(scale.x);
        float sy = Mathf.Abs(scale.y);
        float sz = Mathf.Abs(scale.z);

        float maxScale = sx;
        if (sy > maxScale) maxScale = sy;
        if (sz > maxScale) maxScale = sz;

        return sphere.radius * maxScale;
    }

    /// <summary>
    /// Always stops the system and its children first, so showing the ring restarts playback rather
    /// than continuing an earlier run.
    /// </summary>
    private void SetRingVisible(bool value)
    {
        if (ringParticleSystem == null) return;

        ringParticleSystem.Stop(true);

        if (value)
        {
            ringParticleSystem.Play(true);
        }
    }

    /// <summary>
    /// Used outside a launch. It takes the color cached from the particle system when one was
    /// captured, otherwise chargeStartColor.
    /// </summary>
    private void ApplyVisualImmediate(float radius, float radiusThickness, float emissionRate)
    {
        ApplyVisualImmediate(radius, radiusThickness, emissionRate, hasCachedStartColor ? cachedStartColor : chargeStartColor);
    }

    private void ApplyVisualImmediate(float radius, float radiusThickness, float emissionRate, Color startColor)
    {
        if (ringParticleSystem == null) return;

        ParticleSystem.ShapeModule shape = ringParticleSystem.shape;
        shape.radius = radius;
        shape.radiusThickness = radiusThickness;

        ParticleSystem.MainModule main = ringParticleSystem.main;
        main.startColor = startColor;

        ParticleSystem.EmissionModule emission = ringParticleSystem.emission;
        emission.rateOverTime = emissionRate;
    }

    /// <summary>
    /// Clears the rotate motion flag whenever the target phase is not Rotating, so a stale value
    /// cannot reach rotate audio on a later launch. It then starts or stops the loop and sets the
    /// starting volume and pitch for the phase.
    /// </summary>
    private void ConfigureAudioForState(BreakerState phase)
    {
        // When we leave the rotate move tick scope, we reset the motion gate.
        if (phase != BreakerState.Rotating)
        {
            rotateMovedThisFrame = false;
        }

        ConfigureVfxLoopAudio(phase);

        // Force immediate alignment (pitch/volume) based on phase and transition flags.
        UpdateVfxLoopAudioTransition(phase, 0f);
    }

    private void ConfigureVfxLoopAudio(BreakerState phase)
    {
        if (vfxLoopAudioSource == null) return;

        // Idle and Cooldown stop the loop; a missing clip also stops it for every phase.
        bool stopping = phase == BreakerState.Idle || phase == BreakerState.Cooldown;
        if (stopping || vfxLoopClip == null)
        {
            if (vfxLoopAudioSource.isPlaying)
            {
                vfxLoopAudioSource.Stop();
            }
            return;
        }

        if (vfxLoopAudioSource.clip != vfxLoopClip)
        {
            vfxLoopAudioSource.clip = vfxLoopClip;
        }

        vfxLoopAudioSource.loop = true;

        if (!vfxLoopAudioSource.isPlaying)
        {
            vfxLoopAudioSource.Play();
        }
    }

    /// <summary>
    /// Sets loop volume and pitch for a phase at progress t01. It has no effect while the loop is
    /// stopped, so it does nothing after entering Cooldown. Charging fades in, Collapsing moves
    /// from charge levels to collapse levels, and Growing fades out back to defaultLoopPitch.
    /// </summary>
    private void UpdateVfxLoopAudioTransition(BreakerState phase, float t01)
    {
        if (vfxLoopAudioSource == null) return;
        if (!vfxLoopAudioSource.isPlaying) return;

        float targetVolume;
        float targetPitch;

        switch (phase)
        {
            case BreakerState.Charging:
                {
                    targetVolume = Mathf.Lerp(0f, chargeLoopVolume, t01);
                    targetPitch = Mathf.Lerp(defaultLoopPitch, chargeLoopPitch, t01);
                    break;
                }
            case BreakerState.Collapsing:
                {
                    targetVolume = Mathf.Lerp(chargeLoopVolume, collapseLoopVolume, t01);
                    targetPitch = Mathf.Lerp(chargeLoopPitch, collapseLoopPitch, t01);
                    break;
                }
            case BreakerState.Growing:
                {
                    targetVolume = Mathf.Lerp(collapseLoopVolume, 0f, t01);
                    targetPitch = Mathf.Lerp(collapseLoopPitch, defaultLoopPitch, t01);
                    break;
                }
            // Reached for Rotating: the volume goes to chargeLoopVolume and the pitch is left as
            // it is.
            default:
                {
                    targetVolume = chargeLoopVolume;
                    targetPitch = vfxLoopAudioSource.pitch;
                    break;
                }
        }

        vfxLoopAudioSource.volume = targetVolume;
        vfxLoopAudioSource.pitch = targetPitch;
    }

    /// <summary>
    /// Holds the rotate volume and moves the pitch linearly toward its target each frame, so a
    /// brief stop or start in rotation changes the pitch gradually.
    /// </summary>
    private void UpdateRotateAudioDuringRotate(float dt, float attackRate, float releaseRate)
    {
        if (vfxLoopAudioSource == null) return;
        if (!vfxLoopAudioSource.isPlaying) return;

        // Keep rotate volume enforced regardless of any other transition logic.
        vfxLoopAudioSource.volume = chargeLoopVolume;

        float targetPitch = rotateMovedThisFrame ? rotateMotionPitch : chargeLoopPitch;
        float rate = rotateMovedThisFrame ? attackRate : releaseRate;

        vfxLoopAudioSource.pitch = Mathf.MoveTowards(vfxLoopAudioSource.pitch, targetPitch, rate * dt);
    }

    private void PlayLaunchPhaseOneShot(BreakerState phase)
    {
        if (motionAudioSource == null) return;
        if (launchPhaseClip == null) return;

        // Only the two launch phases play the one-shot; any other phase passed in is ignored.
        bool shouldPlay = phase == BreakerState.Collapsing || phase == BreakerState.Growing;
        if (!shouldPlay) return;

        motionAudioSource.PlayOneShot(launchPhaseClip);
    }

    private void StopAudioSources()
    {
        if (vfxLoopAudioSource != null && vfxLoopAudioSource.isPlaying)
        {
            vfxLoopAudioSource.Stop();
        }

        if (motionAudioSource != null && motionAudioSource.isPlaying)
        {
            motionAudioSource.Stop();
        }
    }

    /// <summary>
    /// Only a single-color start color is captured; gradient or random modes keep the serialized
    /// chargeStartColor. When captured, the color also replaces chargeStartColor, so charging fades
    /// from the prefab's color.
    /// </summary>
    private void CacheInitialParticleColor()
    {
        if (ringParticleSystem == null) return;

        ParticleSystem.MainModule main = ringParticleSystem.main;
        ParticleSystem.MinMaxGradient startColorIn = main.startColor;

        if (startColorIn.mode != ParticleSystemGradientMode.Color) return;

        cachedStartColor = startColorIn.color;
        hasCachedStartColor = true;

        chargeStartColor = cachedStartColor;
    }

    /// <summary>
    /// Elapsed fraction of a phase, from 0 to 1 as remaining goes from total to 0. A zero total
    /// counts as finished.
    /// </summary>
    private static float Phase01(float total, float remaining)
    {
        float elapsed = total - remaining;
        return total > 0f ? (elapsed / total) : 1f;
    }

    /// <summary>
    /// Combined progress across both launch phases. A zero total counts as finished.
    /// </summary>
    private static float OverallLaunch01(float collapseTotal, float growthTotal, float collapseElapsed, float growthElapsed)
    {
        float total = collapseTotal + growthTotal;
        if (total <= 0f) return 1f;

        float elapsed = collapseElapsed + growthElapsed;
        return elapsed / total;
    }
}
