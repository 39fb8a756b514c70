/*
 * Runs a boss cannon through a timed cycle of Charging, PauseBeforeFire, Firing and Cooldown, then
 * back to Idle. Update counts down one shared StateTimeRemaining, and TickState moves to the next
 * state when it reaches zero. FixedUpdate turns the boss toward the target only while charging.
 * Firing sweeps a beam segment out from the muzzle and then retracts it over the same time again,
 * and the retraction carries on into Cooldown. That one segment drives the line renderers and the
 * periodic capsule-overlap damage. Once Initialise has run, the cannon starts in Cooldown, so
 * TryFire returns false until that cooldown ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class SpearOfEternityMainCannon : MonoBehaviour
{
    /// <summary>
    /// The cycle order is Idle, Charging, PauseBeforeFire, Firing, Cooldown, then Idle again.
    /// Update skips TickState entirely while Idle.
    /// </summary>
    public enum CannonState
    {
        Idle,
        Charging,
        PauseBeforeFire,
        Firing,
        Cooldown
    }

    [Header("Dependencies")]
    [SerializeField] private Transform muzzle;

    [Header("VFX")]
    [SerializeField] private ParticleSystem chargeVfx;
    [SerializeField] private ParticleSystem fireVfx;
    [SerializeField] private ParticleSystem cooldownVfx;
    
    [SerializeField] private LineRenderer fireBeamCenterLine;
    [SerializeField] private LineRenderer fireBeamElectricLine;
    [SerializeField] private LineRenderer fireBeamParticulateLine;

    [Header("Audio")]
    [SerializeField] private AudioSource muzzleAudioSource;
    [SerializeField] private AudioSource heatsinkAudioSource;

    [Header("Audio Clips - Muzzle")]
    [SerializeField] private AudioClip muzzleChargeVfxClip;
    [SerializeField] private AudioClip muzzleFireVfxClip;
    [SerializeField] private AudioClip muzzleCooldownVfxClip;

    [Header("Audio Clips - Heatsink")]
    [SerializeField] private AudioClip heatsinkCooldownVfxClip;

    [Header("Heat Sink Glow")]
    [SerializeField] private Renderer heatsinkRenderer;

    [Header("Beam")]
    [SerializeField] private string attackName = "Trishula Nirnaya";
    /// <summary>
    /// maxRange is the full beam length the head reaches. A value of zero makes TryGetBeamSegment
    /// fail, so nothing is drawn and no damage is dealt.
    /// </summary>
    [Min(0f)][SerializeField] private float maxRange = 500f;
    [Min(0f)][SerializeField] private float beamRadius = 20f;
    /// <summary>
    /// A tick interval of zero makes TickBeam return at once, which turns damage off.
    /// </summary>
    [Min(0f)][SerializeField] private float damageTickSeconds = 0.15f;
    [Min(0f)][SerializeField] private int damagePerTick = 40;

    [Header("DPS Feel")]
    [SerializeField] private bool firstTickImmediate = true;
    [SerializeField, MinMaxFloatOptions(0f, 2f)]
    private MinMaxFloat rampMultiplier = new(min: 0.6f, max: 1.4f);

    [SerializeField] private LayerMask hitMask = ~0;
    [SerializeField] private QueryTriggerInteraction triggerInteraction = QueryTriggerInteraction.Ignore;

    [Min(0f)][SerializeField] private float chargeVFXDuration = 4f;
    [Min(0f)][SerializeField] private float pauseDuration = 1f;
    /// <summary>
    /// This is only the extension time. BeginFire doubles it to get the full resolve time, so the
    /// retraction takes another equal span that runs during Cooldown.
    /// </summary>
    [Min(0f)][SerializeField] private float firingVFXDuration = 2f;

    [Header("Beam Retract Fade")]
    [SerializeField, MinMaxFloatOptions(0.1f, 1f)]
    private MinMaxFloat retractLineWidthScale = new(0.1f, 1f);
    /// <summary>
    /// Fraction of the width curve's time axis, counted from the start, over which the scaled width
    /// blends back to full width.
    /// </summary>
    [Range(0f, 1f)][SerializeField] private float retractLineStartTaperSpan = 0.35f;

    [SerializeField] private string heatsinkEmissionColorProperty = "_EmissionColor";
    [SerializeField] private Color heatsinkGlowColor = new(1f, 0.2f, 0.2f, 1f);
    [SerializeField, MinMaxFloatOptions(0f, 5f)]
    private MinMaxFloat heatsinkGlowPulse = new(0.15f, 0.35f);
    [Min(0f)][SerializeField] private float heatsinkGlowPulseSpeed = 1.2f;

    [Header("Cooldown")]
    [Min(0f)][SerializeField] private float defaultCooldownSeconds = 20f;

    [Header("Alignment")]
    [Min(0f)][SerializeField] private float chargeAlignAccelerationMultiplier = 1f;

    /// <summary>
    /// The single source of truth for the cycle. Every transition writes it directly.
    /// </summary>
    [SerializeField] private CannonState state = CannonState.Idle;

    public CannonState CurrentState => state;
    public CannonState State => state;

    public Transform Muzzle => muzzle;
    public float MaxRange => maxRange;
    public float ChargeDuration => chargeVFXDuration;
    /// <summary>
    /// A countdown reused by every timed state. It is only decremented while positive, so it can
    /// end slightly below zero on the frame a state expires.
    /// </summary>
    public float StateTimeRemaining { get; private set; }

    public bool IsOnCooldown => CurrentState == CannonState.Cooldown;
    public float CooldownTimeRemaining => IsOnCooldown ? StateTimeRemaining : 0f;
    /// <summary>
    /// lastLockedCooldown is captured when a cooldown starts. Later changes to the boss multiplier
    /// therefore don't change the reported duration or the glow fade mid-cooldown.
    /// </summary>
    public float CooldownDuration => IsOnCooldown ? lastLockedCooldown : 0f;

    public event Action OnChargeStarted;

    public event Action OnFired;

    public event Action OnCooldownStarted;

    public event Action OnFinished;

    public event Action<RaycastHit> OnBeamHit;

    /// <summary>
    /// Time collected toward the next damage tick. It carries remainders between frames.
    /// </summary>
    private float tickTimer;
    /// <summary>
    /// Extension plus retraction time. A value of zero means no beam has fired since Initialise, so
    /// IsBeamResolving stays false.
    /// </summary>
    private float firingResolveDuration;
    private float firingVisibleDuration;
    /// <summary>
    /// Clamped to firingResolveDuration. Once it equals that value, the beam counts as finished.
    /// </summary>
    private float firingElapsedSeconds;
    private float lastLockedCooldown;
    /// <summary>
    /// Fixed capacity for OverlapCapsuleNonAlloc. Colliders past the buffer size are not reported
    /// in that tick.
    /// </summary>
    private Collider[] overlapBuffer;
    /// <summary>
    /// Reused each tick so a health component hit through several colliders takes damage only once
    /// per tick.
    /// </summary>
    private readonly HashSet<TestHealthComponent> damagedHealthBuffer = new();

    private Transform target;

    private SpearOfEternity boss;
    private SpearOfEternityMobility mobility;

    /// <summary>
    /// Unscaled copies of each line's width curve. The retract fade always scales from these, so
    /// repeated frames don't compound the scaling.
    /// </summary>
    private AnimationCurve fireBeamCenterLineBaseWidthCurve;
    private AnimationCurve fireBeamElectricLineBaseWidthCurve;
    private AnimationCurve fireBeamParticulateLineBaseWidthCurve;

    private MaterialPropertyBlock heatsinkGlowMpb;
    private int heatsinkEmissionColorPropertyId;
    private float heatsinkGlowPulseTime;
    /// <summary>
    /// Renderer.materials returns per-renderer instances, and OnDestroy destroys them.
    /// </summary>
    private Material[] heatsinkMaterialInstances;

    private void Awake()
    {
        // The curves must be cached before StopBeamVfx applies the fade. The property id must be
        // cached before the first glow update.
        CacheBeamVfxDefaults();
        CacheHeatsinkGlowDefaults();
        EnsureHeatsinkEmissionSetup();
        overlapBuffer = new Collider[32];
        StopBeamVfx(clearLine: true);
        UpdateHeatsinkGlow(0f);
    }

    private void OnDestroy()
    {
        if (heatsinkMaterialInstances == null)
            return;

        foreach (Material mat in heatsinkMaterialInstances)
        {
            if (mat != null)
                Destroy(mat);
        }
    }

    private void Update()
    {
        var dt = Time.deltaTime;

        // Idle has no timer, so ticking is skipped.
        if (state != CannonState.Idle)
            TickState(dt);

        // The glow updates every frame so the pulse time keeps advancing. Outside Cooldown the
        // fade factor is zero, so the emission is black.
        UpdateHeatsinkGlow(dt);
    }

    private void FixedUpdate()
    {
        // Alignment only runs during charging physics steps. The remaining charge time is passed
        // so mobility can pace the turn. If it declines to steer, angular motion is stopped
        // instead.
        if (state != CannonState.Charging)
            return;

        if (!mobility || !mobility.BossRigidbody)
            return;

        if (!target)
            return;

        if (!mobility.TryApplyTowardTransform(
                target,
                Time.fixedDeltaTime,
                StateTimeRemaining,
                chargeAlignAccelerationMultiplier))
        {
            mobility.StopAngular(Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// Binds the owner and restarts the cycle in Cooldown. With a null owner the cooldown
    /// multiplier is 1 and no movement calls are made.
    /// </summary>
    public void Initialise(SpearOfEternity owner)
    {
        boss = owner;

        if (owner != null)
            mobility = owner.Mobility;
        else
            mobility = null;

        // Caches are rebuilt here as well as in Awake, so they reflect the current renderers and
        // inspector values.
        CacheBeamVfxDefaults();
        CacheHeatsinkGlowDefaults();
        EnsureHeatsinkEmissionSetup();
        state = CannonState.Cooldown;
        StateTimeRemaining = defaultCooldownSeconds * (boss != null ? boss.MainCannonCooldownMultiplier : 1f);
        lastLockedCooldown = StateTimeRemaining;
        target = null;
        tickTimer = 0f;
        firingVisibleDuration = 0f;
        firingResolveDuration = 0f;
        firingElapsedSeconds = 0f;
        heatsinkGlowPulseTime = 0f;
        StopBeamVfx(clearLine: true);
        UpdateHeatsinkGlow(0f);
    }

    /// <summary>
    /// Only accepted from Idle with a muzzle assigned. A null target still runs the full cycle, but
    /// FixedUpdate then skips alignment.
    /// </summary>
    public bool TryFire(Transform newTarget)
    {
        if (state != CannonState.Idle)
            return false;

        if (muzzle == null)
            return false;

        target = newTarget;
        state = CannonState.Charging;
        StateTimeRemaining = chargeVFXDuration;

        // Linear motion stops so the boss holds its position while it turns during the charge.
        if (mobility != null)
            mobility.StopLinear();

        PlayVfx(chargeVfx);
        StopBeamVfx(clearLine: true);
        PlayOneShot(muzzleAudioSource, muzzleChargeVfxClip);
        OnChargeStarted?.Invoke();
        return true;
    }

    public void SetBaseCooldownSeconds(float cooldownSeconds)
    {
        // Negative values are clamped to zero. The new value applies at the next cooldown start.
        defaultCooldownSeconds = Mathf.Max(0f, cooldownSeconds);
    }

    /// <summary>
    /// The cooldown length is the base time multiplied by the boss's factor, for example 20 × 1.5 =
    /// 30 s. Resetting the pulse time starts the glow at the sine midpoint, since sin(0) gives 0.5
    /// after remapping.
    /// </summary>
    private void BeginCooldown()
    {
        if (mobility != null)
            mobility.Stop(Time.deltaTime);

        state = CannonState.Cooldown;
        StateTimeRemaining = defaultCooldownSeconds * (boss != null ? boss.MainCannonCooldownMultiplier : 1f);
        lastLockedCooldown = StateTimeRemaining;
        heatsinkGlowPulseTime = 0f;

        PlayVfx(cooldownVfx);
        PlayOneShot(muzzleAudioSource, muzzleCooldownVfxClip);
        PlayOneShot(heatsinkAudioSource, heatsinkCooldownVfxClip);

        OnCooldownStarted?.Invoke();
    }

    private void TickState(float dt)
    {
        // Losing the player target aborts a charge or pause straight into Cooldown. A beam that is
        // already firing keeps running to its end.
        if (boss != null &&
            boss.PlayerTarget == null &&
            state is CannonState.Charging or CannonState.PauseBeforeFire)
        {
            BeginCooldown();
            target = null;
            return;
        }

        if (StateTimeRemaining > 0f)
            StateTimeRemaining -= dt;

        switch (state)
        {
            case CannonState.Charging:
                if (StateTimeRemaining > 0f)
                    return;

                BeginPauseBeforeFire();
                return;

            case CannonState.PauseBeforeFire:
                if (StateTimeRemaining > 0f)
                    return;

                BeginFire();
                return;

            // The elapsed time is clamped so the beam geometry can't advance past full retraction.
            case CannonState.Firing:
                firingElapsedSeconds += dt;
                if (firingElapsedSeconds > firingResolveDuration)
                    firingElapsedSeconds = firingResolveDuration;

                UpdateBeamVfx();
                TickBeam(dt);

                // Firing ends when the head reaches full range. The retraction and its damage
                // continue in Cooldown through TickBeamResolve.
                if (StateTimeRemaining > 0f)
                    return;

                BeginCooldown();
                return;

            case CannonState.Cooldown:
                // The same call clears the lines once retraction finishes, or right away after an
                // aborted charge, because then no beam is resolving.
                TickBeamResolve(dt);

                if (StateTimeRemaining > 0f)
                    return;

                state = CannonState.Idle;

                if (mobility != null)
                    mobility.Stop(Time.deltaTime);

                // The state is set before clearing the lines, so an OnFinished handler that calls
                // TryFire sees Idle.
                StopBeamVfx(clearLine: true);
                OnFinished?.Invoke();
                return;
        }
    }

    /// <summary>
    /// Keeps advancing the beam and its damage after Firing ends, until the elapsed time reaches
    /// the resolve duration. It checks again after advancing so the lines are hidden on the very
    /// frame the beam finishes.
    /// </summary>
    private void TickBeamResolve(float dt)
    {
        if (!IsBeamResolving())
        {
            StopBeamVfx(clearLine: true);
            return;
        }

        firingElapsedSeconds += dt;
        if (firingElapsedSeconds > firingResolveDuration)
            firingElapsedSeconds = firingResolveDuration;

        UpdateBeamVfx();
        TickBeam(dt);

        if (!IsBeamResolving())
            StopBeamVfx(clearLine: true);
    }

    private void BeginPauseBeforeFire()
    {
        if (mobility != null)
            mobility.Stop(Time.deltaTime);

        state = CannonState.PauseBeforeFire;
        StateTimeRemaining = pauseDuration;
        StopBeamVfx(clearLine: true);

        // A zero pause falls straight through to BeginFire in the same frame.
        if (StateTimeRemaining <= 0f)
            BeginFire();
    }

    private void BeginFire()
    {
        if (mobility != null)
            mobility.Stop(Time.deltaTime);

        state = CannonState.Firing;
        StateTimeRemaining = firingVFXDuration;
        firingVisibleDuration = firingVFXDuration;
        // With firingVFXDuration 2, the beam extends for 2 s and retracts by 4 s elapsed.
        firingResolveDuration = firingVFXDuration * 2f;
        firingElapsedSeconds = 0f;
        tickTimer = 0f;

        BeginFireVfx();
        PlayOneShot(muzzleAudioSource, muzzleFireVfxClip);
        OnFired?.Invoke();

        // This is set after BeginFireVfx on purpose. TickBeam adds dt before comparing, so the
        // first tick lands on the first Firing frame.
        if (firstTickImmediate)
            tickTimer = damageTickSeconds;
    }

    /// <summary>
    /// The while loop catches up on long frames. With a 0.15 s interval and dt 0.35, two ticks are
    /// dealt and 0.05 s carries over.
    /// </summary>
    private void TickBeam(float dt)
    {
        if (damageTickSeconds <= 0f)
            return;

        if (firingResolveDuration <= 0f)
            return;

        tickTimer += dt;

        while (tickTimer >= damageTickSeconds)
        {
            tickTimer -= damageTickSeconds;
            DoBeamDamage();
        }
    }

    private void DoBeamDamage()
    {
        if (damagePerTick <= 0)
            return;

        if (muzzle == null)
            return;

        if (!TryGetBeamSegment(
                out var segmentStart,
                out var segmentEnd,
                out var damageT01))
            return;

        // The capsule spans the visible segment. Its rounded caps extend beamRadius past each end.
        int hitCount = Physics.OverlapCapsuleNonAlloc(
            point0: segmentStart,
            point1: segmentEnd,
            radius: beamRadius,
            results: overlapBuffer,
            layerMask: hitMask,
            queryTriggerInteraction: triggerInteraction);

        if (hitCount <= 0)
            return;

        float rampT01 = rampMultiplier.LerpClamped(damageT01);

        int finalDamage = Mathf.RoundToInt(damagePerTick * rampT01);

        if (finalDamage <= 0)
            return;

        // Cleared per tick, so the same target can be damaged again on the next tick.
        damagedHealthBuffer.Clear();

        for (int i = 0; i < hitCount; i++)
        {
            var hitCollider = overlapBuffer[i];

            // The boss's own colliders and its children are never damaged.
            if (IsBossCollider(hitCollider))
                continue;

            if (!TryResolveHealth(hitCollider, out var health))
                continue;

            if (!damagedHealthBuffer.Add(health))
                continue;

            health.ModifyHealth(new TestHealthModificationRequest(
                type: HealthModificationType.Damage,
                amount: finalDamage,
                sourceLocation: transform.position,
                sourceController: null,
                weaponKey: attackName,
                weaponIcon: null));
        }
    }

    /// <summary>
    /// Worked example with maxRange 500 and visible duration 2. At 1 s the head is at 250, the tail
    /// at 0, and damageT01 is 0.5. At 3 s the retraction is at 0.5, so the tail is at 250, the head
    /// at 500, and damageT01 is 0.5. At 4 s the tail reaches the head and the method returns false.
    /// </summary>
    private bool TryGetBeamSegment(
        out Vector3 segmentStart,
        out Vector3 segmentEnd,
        out float damageT01)
    {
        segmentStart = Vector3.zero;
        segmentEnd = Vector3.zero;
        damageT01 = 0f;

        if (muzzle == null)
            return false;

        if (firingVisibleDuration <= 0f)
            return false;

        float visibleSextion = Mathf.Max(maxRange, 0f);

        if (visibleSextion <= 0f)
            return false;

        float headProgress;
        float tailProgress;

        if (firingElapsedSeconds <= firingVisibleDuration)
        {
            float normalizedSweepT =
                firingVisibleDuration > 0f ?
                    Mathf.Clamp01(firingElapsedSeconds / firingVisibleDuration) :
                    1f;

            tailProgress = 0f;
            headProgress = visibleSextion * normalizedSweepT;
            damageT01 = normalizedSweepT;
        }
        else
        {
            float retractionElapsedSeconds =
                firingElapsedSeconds - firingVisibleDuration;

            float normalizedRetractT =
                firingVisibleDuration > 0f ?
                    Mathf.Clamp01(retractionElapsedSeconds / firingVisibleDuration) :
                    1f;

            tailProgress = visibleSextion * normalizedRetractT;
            headProgress = visibleSextion;
            damageT01 = 1f - normalizedRetractT;
        }

        // An empty segment occurs at the very start (head at 0) and at full retraction. Both count
        // as no beam.
        if (headProgress <= tailProgress)
            return false;

        Vector3 origin = muzzle.position;
        Vector3 forward = muzzle.forward;

        segmentStart = origin + forward * tailProgress;
        segmentEnd = origin + forward * headProgress;
        return true;
    }

    /// <summary>
    /// True while a beam is still between its start and full retraction, and the muzzle exists.
    /// </summary>
    private bool IsBeamResolving()
    {
        return
            firingResolveDuration > 0f &&
            firingElapsedSeconds < firingResolveDuration &&
            muzzle != null;
    }

    private bool IsBossCollider(Collider c)
    {
        if (c == null || boss == null)
            return false;

        var bossTransform = boss.transform;
        var hitTransform = c.transform;

        return hitTransform == bossTransform ||
               hitTransform.IsChildOf(bossTransform);
    }

    /// <summary>
    /// Only the collider's own object and its direct parent are searched. Components further up the
    /// hierarchy are not found.
    /// </summary>
    private static bool TryResolveHealth(Collider c, out TestHealthComponent health)
    {
        health = null;

        if (c == null)
            return false;

        if (c.TryGetComponent(out health))
            return true;

        var parent = c.transform.parent;

        if (parent == null)
            return false;

        if (!parent.TryGetComponent(out health))
            return false;

        return true;
    }

    /// <summary>
    /// Stopping and clearing first makes the effect restart from the beginning even if it is
    /// already playing.
    /// </summary>
    static void PlayVfx(ParticleSystem ps)
    {
        if (ps == null) return;
        ps.Stop(withChildren: true, stopBehavior: ParticleSystemStopBehavior.StopEmittingAndClear);
        ps.Play(withChildren: true);
    }

    static void StopVfx(ParticleSystem ps, bool clear)
    {
        if (ps == null) return;
        ps.Stop(withChildren: true,
            stopBehavior: clear ? ParticleSystemStopBehavior.StopEmittingAndClear : ParticleSystemStopBehavior.StopEmitting);
    }

    static void EnableBeamLine(LineRenderer line)
    {
        if (line == null)
            return;

        // Each beam line is drawn from exactly two points, a start and an end.
        if (line.positionCount != 2)
            line.positionCount = 2;

        line.enabled = true;
    }

    static void DisableBeamLine(LineRenderer line)
    {
        if (line == null)
            return;

        line.enabled = false;
    }


    /// <summary>
    /// Resets the lines to full width before showing the first segment of a new shot.
    /// </summary>
    private void BeginFireVfx()
    {
        ApplyBeamRetractFade(0);
        PlayVfx(fireVfx);

        EnableBeamLine(fireBeamCenterLine);
        EnableBeamLine(fireBeamElectricLine);
        EnableBeamLine(fireBeamParticulateLine);

        UpdateBeamVfx();
    }

    private void UpdateBeamVfx()
    {
        // With an empty segment the lines are disabled rather than drawn with zero length.
        if (!TryGetBeamSegment(out var segmentStart, out var segmentEnd, out _))
        {
            DisableBeamLine(fireBeamCenterLine);
            DisableBeamLine(fireBeamElectricLine);
            DisableBeamLine(fireBeamParticulateLine);
            return;
        }

        SetBeamLineSegment(fireBeamCenterLine, segmentStart, segmentEnd);
        SetBeamLineSegment(fireBeamElectricLine, segmentStart, segmentEnd);
        SetBeamLineSegment(fireBeamParticulateLine, segmentStart, segmentEnd);
        ApplyBeamRetractFade(GetBeamRetractT01());
    }

    private void StopBeamVfx(bool clearLine)
    {
        ApplyBeamRetractFade(0);
        StopVfx(fireVfx, clearLine);
        StopBeamLine(fireBeamCenterLine, clearLine);
        StopBeamLine(fireBeamElectricLine, clearLine);
        StopBeamLine(fireBeamParticulateLine, clearLine);
    }

    private void CacheBeamVfxDefaults()
    {
        fireBeamCenterLineBaseWidthCurve = CopyBeamWidthCurve(fireBeamCenterLine);
        fireBeamElectricLineBaseWidthCurve = CopyBeamWidthCurve(fireBeamElectricLine);
        fireBeamParticulateLineBaseWidthCurve = CopyBeamWidthCurve(fireBeamParticulateLine);
    }

    /// <summary>
    /// Returns 0 while the beam extends, then rises linearly to 1 over the retraction. This mirrors
    /// the retract maths in TryGetBeamSegment.
    /// </summary>
    private float GetBeamRetractT01()
    {
        if (firingVisibleDuration <= 0f)
            return 0f;

        if (firingElapsedSeconds <= firingVisibleDuration)
            return 0f;
        
        float retractionElapsedSeconds = firingElapsedSeconds - firingVisibleDuration;
        return Mathf.Clamp01(retractionElapsedSeconds / firingVisibleDuration);
    }

    private void ApplyBeamRetractFade(float retractT01)
    {
        float widthScale = retractLineWidthScale.LerpClampedDescending(retractT01);
        ApplyStartTaperedWidthCurve(
            fireBeamCenterLine, fireBeamCenterLineBaseWidthCurve, widthScale, retractLineStartTaperSpan);
        ApplyStartTaperedWidthCurve(
            fireBeamElectricLine, fireBeamElectricLineBaseWidthCurve, widthScale, retractLineStartTaperSpan);
        ApplyStartTaperedWidthCurve(
            fireBeamParticulateLine, fireBeamParticulateLineBaseWidthCurve, widthScale, retractLineStartTaperSpan);
    }

    private void CacheHeatsinkGlowDefaults()
    {
        // The block is created once and reused on every glow update.
        heatsinkGlowMpb ??= new MaterialPropertyBlock();
        heatsinkEmissionColorPropertyId = Shader.PropertyToID(heatsinkEmissionColorProperty);
    }

    /// <summary>
    /// Enabling the emission keyword and realtime-emissive flags lets the emission colour and
    /// DynamicGI.SetEmissive affect the heatsink materials.
    /// </summary>
    private void EnsureHeatsinkEmissionSetup()
    {
        if (heatsinkRenderer == null)
            return;

        Material[] materials = heatsinkRenderer.materials;
        heatsinkMaterialInstances = materials;
        foreach (Material mat in materials)
        {
            if (mat == null)
                continue;

            mat.EnableKeyword("_EMISSION");
            mat.globalIlluminationFlags &= ~MaterialGlobalIlluminationFlags.EmissiveIsBlack;
            mat.globalIlluminationFlags |= MaterialGlobalIlluminationFlags.RealtimeEmissive;
        }
    }

    /// <summary>
    /// Glow is the base colour × pulse × fade. With a 30 s cooldown and 15 s left, the fade is 0.5.
    /// The pulse runs a sine at heatsinkGlowPulseSpeed cycles per second, remapped to 0..1, which
    /// then samples heatsinkGlowPulse.
    /// </summary>
    private void UpdateHeatsinkGlow(float dt)
    {
        if (heatsinkRenderer == null)
            return;

        if (heatsinkEmissionColorPropertyId == 0)
            CacheHeatsinkGlowDefaults();

        float cooldownFade = 0f;
        
        if (state == CannonState.Cooldown && lastLockedCooldown > 0f)
            cooldownFade = Mathf.Clamp01(StateTimeRemaining / lastLockedCooldown);

        heatsinkGlowPulseTime += Mathf.Max(0f, dt);
        float normalizedPulseT =
            0.5f + 0.5f * Mathf.Sin(heatsinkGlowPulseTime * heatsinkGlowPulseSpeed * Mathf.PI * 2f);
        float pulseIntensity = heatsinkGlowPulse.LerpClamped(normalizedPulseT);

        Color emissiveColor = heatsinkGlowColor * (pulseIntensity * cooldownFade);

        // The existing block is read first, so other per-renderer properties already in it are
        // kept.
        heatsinkRenderer.GetPropertyBlock(heatsinkGlowMpb);
        heatsinkGlowMpb.SetColor(heatsinkEmissionColorPropertyId, emissiveColor);
        heatsinkRenderer.SetPropertyBlock(heatsinkGlowMpb);
        DynamicGI.SetEmissive(heatsinkRenderer, emissiveColor);
    }

    private static AnimationCurve CopyBeamWidthCurve(LineRenderer line)
    {
        if (line == null)
            return null;

        Keyframe[] source = line.widthCurve.keys;
        return new AnimationCurve(source);
    }

    /// <summary>
    /// Scales keys near the start with a smoothstep falloff. With span 0.35, a key at time 0 gets
    /// the full startScale. A key at 0.175 gets x = 0.5, eased to 0.5, which is halfway between 1
    /// and startScale. Keys at 0.35 or later keep scale 1. Tangents are scaled too so the curve
    /// keeps its shape.
    /// </summary>
    private static void ApplyStartTaperedWidthCurve(
        LineRenderer line,
        AnimationCurve baseCurve,
        float startScale,
        float taperSpanT01)
    {
        if (line == null)
            return;

        Keyframe[] sourceKeys = baseCurve?.keys;
        if (sourceKeys == null || sourceKeys.Length == 0)
            return;

        float span = Mathf.Clamp01(taperSpanT01);
        // With no taper span or a scale of about 1, the unmodified base curve is restored.
        if (span <= 0f || Mathf.Approximately(startScale, 1f))
        {
            line.widthCurve = new AnimationCurve(sourceKeys);
            return;
        }

        var dest = new Keyframe[sourceKeys.Length];
        for (int k = 0; k < sourceKeys.Length; k++)
        {
            Keyframe key = sourceKeys[k];
            float x = Mathf.Clamp01(1f - key.time / span);
            float easedX = x * x * (3f - 2f * x);
            float scale = Mathf.Lerp(1f, startScale, easedX);
            key.value *= scale;
            key.inTangent *= scale;
            key.outTangent *= scale;
            dest[k] = key;
        }

        line.widthCurve = new AnimationCurve(dest);
    }

    /// <summary>
    /// Clearing collapses both points to zero, so a line that is re-enabled doesn't briefly show
    /// its old segment.
    /// </summary>
    static void StopBeamLine(LineRenderer line, bool clear)
    {
        if (line == null)
            return;

        line.enabled = false;

        if (!clear)
            return;

        if (line.positionCount != 2)
            line.positionCount = 2;

        line.SetPosition(0, Vector3.zero);
        line.SetPosition(1, Vector3.zero);
    }

    static void SetBeamLineSegment(LineRenderer line, Vector3 segmentStart, Vector3 segmentEnd)
    {
        if (line == null)
            return;

        EnableBeamLine(line);

        // Segment points are in world space. For a local-space line they are converted into the
        // line's own transform space.
        if (line.useWorldSpace)
        {
            line.SetPosition(0, segmentStart);
            line.SetPosition(1, segmentEnd);
            return;
        }

        var lineTransform = line.transform;
        line.SetPosition(0, lineTransform.InverseTransformPoint(segmentStart));
        line.SetPosition(1, lineTransform.InverseTransformPoint(segmentEnd));
    }

    static void PlayOneShot(AudioSource source, AudioClip clip)
    {
        if (source == null || clip == null)
            return;

        source.PlayOneShot(clip);
    }
}
