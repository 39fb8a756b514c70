/*
 * Runs a timed reposition ability for the boss: after a charge it turns toward a point on the
 * leash sphere on the far side of the leash center from the player, drives forward toward it,
 * turns to face the player, then waits out a cooldown. Update advances the phase timers, audio and
 * progress events, and FixedUpdate applies the matching rigidbody steering through the mobility
 * component during Aligning, Moving and Facing. EnterPhase runs exit hooks for the old state and
 * entry hooks for the new one. EnterIdle and EnterCooldown are the other ways the state changes.
 * Initialise must be called before TryStart can succeed.
 */
using System;
using UnityEngine;

/// <summary>
/// Timed reposition ability: charge in place, then drift back and settle, then face the player.
/// </summary>
[DisallowMultipleComponent]
public sealed class SpearOfEternityReposition : MonoBehaviour
{
    /// <summary>
    /// The normal cycle is Idle, Charging, Aligning, Moving, Facing, Cooldown and back to Idle;
    /// only Idle accepts a new start.
    /// </summary>
    public enum RepositionState
    {
        Idle,
        Charging,
        Aligning,
        Moving,
        Facing,
        Cooldown
    }

    [SerializeField] string abilityName = "Marut-Vega";

    [Header("VFX")]
    [SerializeField] ParticleSystem sonicBoomVFX;
    [SerializeField] ParticleSystem trailFX;

    [Header("Audio Sources")]
    [SerializeField] AudioSource oneShotAudioSource;
    [SerializeField] AudioSource loopAudioSource;

    [Header("One Shot Audio")]
    [SerializeField] AudioClip chargeAudioClip;
    [SerializeField] AudioClip sonicBoomClip;
    [SerializeField] MinMaxFloat chargeAudioVolume = new MinMaxFloat(0.25f, 1f);
    [SerializeField] MinMaxFloat chargeAudioPitch = new MinMaxFloat(0.8f, 1.2f);
    [SerializeField, Min(0f)] float sonicBoomVolume = 1f;
    [SerializeField, Min(0f)] float sonicBoomPitch = 1f;

    /// <summary>
    /// Loop profile applied on entering Cooldown; TickCooldown never calls UpdateLoopAudio, so
    /// during cooldown the loop stays at the minimum of each range.
    /// </summary>
    [SerializeField] MinMaxFloat idleVolume;
    [SerializeField] MinMaxFloat idlePitch;
    [Header("Loop Audio")]
    [SerializeField] MinMaxFloat alignRotateVolume = new MinMaxFloat(0.25f, 1f);
    [SerializeField] MinMaxFloat alignRotatePitch = new MinMaxFloat(0.85f, 1.1f);
    /// <summary>
    /// Progress units per second for ramping the loop from its minimum to its maximum; a rate of
    /// 0.5 reaches the maximum after 2 seconds.
    /// </summary>
    [SerializeField, Min(0f)] float alignRotateGainRate = 1f;
    [SerializeField] MinMaxFloat facingRotateVolume = new MinMaxFloat(0.25f, 1f);
    [SerializeField] MinMaxFloat facingRotatePitch = new MinMaxFloat(0.85f, 1.1f);
    [SerializeField, Min(0f)] float facingRotateGainRate = 1f;
    [SerializeField] MinMaxFloat moveVolume = new MinMaxFloat(0.25f, 1f);
    [SerializeField] MinMaxFloat movePitch = new MinMaxFloat(0.85f, 1.1f);
    [SerializeField, Min(0f)] float moveGainRate = 1f;
    [SerializeField, Min(0f)] float idleGainRate = 1f;

    [Header("Leash")]
    [SerializeField, Min(0f)] float leashDistanceFromStart = 125f;

    [Header("Timing")]
    [SerializeField, Min(0f)] float chargeSeconds = 3f;
    [SerializeField, Min(0f)] float alignSeconds = 2f;
    [SerializeField, Min(0f)] float movePhaseSeconds = 3f;
    [SerializeField, Min(0f)] float facePhaseSeconds = 2f;
    [SerializeField, Min(0f)] float cooldownSeconds = 30f;

    [Header("Move")]
    [SerializeField, Min(0f)] float moveMaxSpeed = 70f;
    [SerializeField, Min(0f)] float moveAcceleration = 120f;

    [Header("Rotation")]
    [SerializeField, Min(0f)] float faceAngularAccelerationMultiplier = 2f;
    /// <summary>
    /// Angle tolerance shared by the align check before moving and the facing check that ends
    /// Facing early.
    /// </summary>
    [SerializeField, Range(0.01f, 0.5f)] float faceToleranceDeg = 0.1f;

    // actions
    public event Action OnMoveStarted;
    public event Action OnMoveFinished;
    public event Action OnCooldownStarted;
    /// <summary>
    /// Raised with 0 when Moving starts, with the elapsed fraction each frame, and with 1 when the
    /// move completes.
    /// </summary>
    public event Action<float> OnMove01;
    /// <summary>
    /// Raised with 1 when cooldown starts and then with the remaining fraction, reaching 0 when the
    /// ability returns to Idle.
    /// </summary>
    public event Action<float> OnCooldown01;

    public RepositionState CurrentState { get; private set; } = RepositionState.Idle;
    public float StateTimeRemaining { get; private set; }
    public bool IsOnCooldown => CurrentState == RepositionState.Cooldown;
    public float CooldownTimeRemaining => IsOnCooldown ? StateTimeRemaining : 0f;
    /// <summary>
    /// Reports the length locked in when this cooldown began, so later SetBaseCooldownSeconds calls
    /// do not change it mid-cooldown.
    /// </summary>
    public float CooldownDuration => IsOnCooldown ? lastLockedCooldownSeconds : 0f;
    public Vector3 TargetPosition { get; private set; }
    /// <summary>
    /// Set once in Initialise from the boss root position; later moves do not shift it.
    /// </summary>
    public Vector3 LeashCenterPosition { get; private set; }
    public float MoveMaxSpeed => moveMaxSpeed;

    SpearOfEternity boss;
    SpearOfEternityMobility mobility;
    Transform playerTarget;
    float lastLockedCooldownSeconds;
    /// <summary>
    /// Captured in Awake because StopAudioSource clears the loop source's clip on Idle, and
    /// StartLoopAudio needs it to restore the clip.
    /// </summary>
    AudioClip loopAudioClip;
    
    /// <summary>
    /// Zero to one ramp position for the current loop profile, reset whenever a new profile starts.
    /// </summary>
    float loopAudioGainProgress;

    MinMaxFloat activeLoopVolume;
    MinMaxFloat activeLoopPitch;
    float activeLoopGainRate;

    void Awake()
    {
        // The inspector clip is read before anything can clear it.
        loopAudioClip = loopAudioSource != null ? loopAudioSource.clip : null;
        ConfigureAudioSource(oneShotAudioSource);
        ConfigureAudioSource(loopAudioSource);
    }

    /// <summary>
    /// Frame-rate side of the state machine: timers, audio and events. Idle has no tick, so nothing
    /// changes until TryStart.
    /// </summary>
    void Update()
    {
        float deltaTime = Time.deltaTime;

        switch (CurrentState)
        {
            case RepositionState.Charging:
                TickCharging(deltaTime);
                break;
            case RepositionState.Aligning:
                TickAligning(deltaTime);
                break;
            case RepositionState.Moving:
                TickMoving(deltaTime);
                break;
            case RepositionState.Facing:
                TickFacing(deltaTime);
                break;
            case RepositionState.Cooldown:
                TickCooldown(deltaTime);
                break;
        }
    }

    /// <summary>
    /// Physics side of the state machine; Charging, Cooldown and Idle apply no forces here, and
    /// nothing runs without a rigidbody.
    /// </summary>
    void FixedUpdate()
    {
        Rigidbody rigidbody = mobility ? mobility.BossRigidbody : null;

        if (!rigidbody)
        {
            return;
        }

        float fixedDt = Time.fixedDeltaTime;

        switch (CurrentState)
        {
            case RepositionState.Aligning:
                TickAlignPhysics(fixedDt);
                break;
            case RepositionState.Moving:
                TickMovePhysics(fixedDt);
                break;
            case RepositionState.Facing:
                TickFacePhysics(fixedDt);
                break;
        }
    }

    /// <summary>Binds mobility refs and anchors the leash at spawn, then enters cooldown to stabilise the boss and wait for perform intent.</summary>
    public void Initialise(SpearOfEternity owner)
    {
        boss = owner;
        mobility = owner != null ? owner.Mobility : null;

        Transform rootTransform = mobility != null ? mobility.BossRoot : null;
        // Falls back to the world origin when there is no root, which then becomes the leash
        // center.
        LeashCenterPosition = rootTransform != null ? rootTransform.position : Vector3.zero;
        playerTarget = null;

        // Because Initialise enters Cooldown, the first TryStart can only succeed after a full
        // cooldown has elapsed.
        EnterCooldown();
    }

    /// <summary>Used by perform validation so the ability is not offered while locked or mid-phase.</summary>
    public bool CanStart()
    {
        // Rejects every state but Idle, including Cooldown and every active phase.
        if (CurrentState != RepositionState.Idle) return false;
        if (leashDistanceFromStart <= 0f) return false;

        return mobility != null
            && mobility.BossRoot != null
            && mobility.BossRigidbody != null;
    }

    /// <summary>Primary entry point: begins the charge phase only if the ability is idle and leash data is valid.</summary>
    public bool TryStart(Transform target)
    {
        if (!CanStart()) return false;

        playerTarget = target;
        // The destination is chosen once here from the leash center and the player's current
        // position; it is not updated while the ability runs.
        TargetPosition = SelectMoveTargetOnce(LeashCenterPosition);
        EnterPhase(RepositionState.Charging, chargeSeconds);
        return true;
    }

    /// <summary>Live cooldown length updates here are written into the next committed lock when this use finishes.</summary>
    public void SetBaseCooldownSeconds(float seconds) => cooldownSeconds = Mathf.Max(0f, seconds);

    /// <summary>
    /// Counts down by itself rather than via TickPhaseTimer, clamping at zero so the thruster call
    /// gets a remaining time that is never negative.
    /// </summary>
    void TickCharging(float dt)
    {
        StateTimeRemaining -= dt;

        if (StateTimeRemaining < 0f)
        {
            StateTimeRemaining = 0f;
        }

        UpdateChargeAudio();

        if (boss != null)
        {
            // Gets both the full charge length and the remaining time each frame, so the boss can
            // show the charge build-up.
            boss.SetMobilityThrusterCharging(chargeSeconds, StateTimeRemaining);
        }

        if (StateTimeRemaining > 0f)
        {
            return;
        }

        // With chargeSeconds of zero this happens on the first tick.
        EnterPhase(RepositionState.Aligning, alignSeconds);
    }

    void TickAligning(float dt)
    {
        UpdateChargeAudio();

        // The loop ramp pauses once the boss points at the target within faceToleranceDeg; the
        // timer still runs, so Aligning always lasts alignSeconds.
        if (!IsAlignedToMoveTarget())
        {
            UpdateLoopAudio(dt);
        }

        if (!TickPhaseTimer(dt))
        {
            return;
        }

        EnterPhase(RepositionState.Moving, movePhaseSeconds);
        OnMoveStarted?.Invoke();
        OnMove01?.Invoke(0f);
    }

    void TickMoving(float dt)
    {
        UpdateLoopAudio(dt);

        float safeMoveDuration = movePhaseSeconds > 0.0001f ? movePhaseSeconds : 0.0001f;
        // Computed from the remaining time before this frame's decrement; with movePhaseSeconds 3
        // and 1.5 seconds left it reports 0.5. The floor of 0.0001 avoids dividing by zero.
        float progress01 = 1f - (StateTimeRemaining / safeMoveDuration);
        OnMove01?.Invoke(progress01);

        // Reaching the leash ends the move before the timer does; with no rigidbody the distance
        // reads 0 and only the timer can end it.
        if (GetDistanceFromLeashCenter() >= leashDistanceFromStart)
        {
            CompleteMovePhase();
            return;
        }

        if (!TickPhaseTimer(dt))
        {
            return;
        }

        CompleteMovePhase();
    }

    void TickFacing(float dt)
    {
        // Facing ends as soon as the boss looks at the player, or at once if there is no mobility
        // component.
        if (IsFacingAlignedToPlayer())
        {
            EnterCooldown();
            return;
        }

        UpdateLoopAudio(dt);

        if (!TickPhaseTimer(dt))
        {
            return;
        }

        EnterCooldown();
    }

    void TickCooldown(float dt)
    {
        // A cooldown entered with zero seconds is finished here on the first tick.
        if (StateTimeRemaining <= 0f)
        {
            StateTimeRemaining = 0f;
            EnterIdle();
            OnCooldown01?.Invoke(0f);
            return;
        }

        StateTimeRemaining -= dt;
        if (StateTimeRemaining < 0f)
        {
            StateTimeRemaining = 0f;
        }

        // Remaining fraction of the locked length: with 30 seconds locked and 12 left it reports
        // 0.4.
        float cooldownProgress = lastLockedCooldownSeconds > 0f
            ? StateTimeRemaining / lastLockedCooldownSeconds
            : 0f;
        OnCooldown01?.Invoke(Mathf.Clamp01(cooldownProgress));

        if (StateTimeRemaining > 0f)
        {
            return;
        }

        EnterIdle();
        OnCooldown01?.Invoke(0f);
    }

    /// <summary>Returns true only when the timer crosses zero this frame; clamps StateTimeRemaining to 0 at the boundary.</summary>
    bool TickPhaseTimer(float dt)
    {
        // A timer that is already zero ends on the first call, so a zero-length phase lasts one
        // frame.
        if (StateTimeRemaining > 0f)
        {
            StateTimeRemaining -= dt;

            if (StateTimeRemaining > 0f)
            {
                return false;
            }
        }

        // Reached both when the timer crosses zero this call and when it was already zero.
        StateTimeRemaining = 0f;
        return true;
    }

    /// <summary>End of the travel window: fires move-finished hooks, stops linear drive, then enters the facing correction phase.</summary>
    void CompleteMovePhase()
    {
        // Final progress and hooks fire before the linear drive stops and Facing begins; the trail
        // is stopped here and again by the Moving exit hook, and stopping it twice is harmless.
        OnMove01?.Invoke(1f);
        StopTrailFX();
        PlaySonicBoomBurst();
        OnMoveFinished?.Invoke();

        if (mobility != null)
        {
            mobility.StopLinear();
        }

        EnterPhase(RepositionState.Facing, facePhaseSeconds);
    }

    /// <summary>Snapshot cooldown length and drop the boss into a stabilised holding pattern until it expires.</summary>
    void EnterCooldown()
    {
        if (mobility != null)
        {
            // Uses the frame delta because EnterCooldown is called from Update ticks and from
            // Initialise, not from FixedUpdate.
            mobility.Stop(Time.deltaTime);
        }

        // Snapshot that fixes both the timer length and the denominator of OnCooldown01 for this
        // cooldown.
        lastLockedCooldownSeconds = cooldownSeconds;
        EnterPhase(RepositionState.Cooldown, cooldownSeconds);
        OnCooldownStarted?.Invoke();
        OnCooldown01?.Invoke(1f);
    }

    /// <summary>Sets phase, timer, and one-shot phase-entered hooks (VFX, audio).</summary>
    void EnterPhase(RepositionState next, float durationSeconds)
    {
        RepositionState previous = CurrentState;
        // Exit hooks run while CurrentState still holds the old state, before the new timer and
        // entry hooks are set.
        HandlePhaseExited(previous, next);

        CurrentState = next;
        // Negative durations are clamped to zero, which the tick methods treat as finishing at
        // once.
        StateTimeRemaining = durationSeconds > 0f ? durationSeconds : 0f;

        HandlePhaseEntered(next);
    }

    /// <summary>Returns the ability to a ready holding pattern after cooldown, halting the body and stopping thruster audio/vfx.</summary>
    void EnterIdle()
    {
        // Leaves Cooldown without EnterPhase, so no phase hooks run; the teardown below does their
        // work instead.
        Rigidbody rigidbody = mobility != null ? mobility.BossRigidbody : null;

        CurrentState = RepositionState.Idle;
        StateTimeRemaining = 0f;

        if (rigidbody != null)
        {
            // Velocities are zeroed directly on the rigidbody rather than through the mobility
            // component.
            rigidbody.linearVelocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }

        boss?.ClearMobilityThrusterOverride();
        
        StopTrailFX();
        StopChargeAudio();
        // Clears the loop source's clip as well, which is why loopAudioClip is kept from Awake.
        StopAudioSource(loopAudioSource);
    }

    void TickAlignPhysics(float dt)
    {
        Rigidbody rigidbody = mobility != null ? mobility.BossRigidbody : null;

        if (!rigidbody)
        {
            return;
        }

        // Within 0.01 units of the target there is no direction to turn toward, so only angular
        // motion is damped.
        if ((TargetPosition - rigidbody.position).sqrMagnitude <= 0.0001f)
        {
            if (mobility != null)
            {
                mobility.StopAngular(dt);
            }

            return;
        }

        mobility.TryApplyTowardPoint(TargetPosition, dt, 0f, 1f);
    }

    /// <summary>Scales forward cruise speed by the boss multiplier; at the leash, re-projects overshoot onto the sphere surface and drops cruise speed before integrating linear motion.</summary>
    void TickMovePhysics(float dt)
    {
        Rigidbody rigidbody = mobility != null ? mobility.BossRigidbody : null;
        Transform rootTransform = mobility != null ? mobility.BossRoot : null;

        if (!rigidbody || !rootTransform)
        {
            return;
        }

        // The boss multiplier is clamped to 0 to 1, so the cruise speed never exceeds
        // moveMaxSpeed.
        float speedMultiplier = boss != null ? Mathf.Clamp01(boss.ForwardSpeedMultiplier) : 1f;
        float targetSpeed = moveMaxSpeed * speedMultiplier;

        // Rotation is zeroed each physics step so the boss keeps the heading it had when Aligning
        // ended.
        rigidbody.angularVelocity = Vector3.zero;

        float radialDistance = GetDistanceFromLeashCenter();

        // Overshoot past the leash is pulled back onto the sphere: with a leash of 125 around the
        // origin, a body at (130,0,0) is moved to (125,0,0) and its target speed drops to zero.
        if (radialDistance >= leashDistanceFromStart)
        {
            if (radialDistance > 0.0001f)
            {
                Vector3 radialDir = (rigidbody.position - LeashCenterPosition) / radialDistance;
                rigidbody.position = LeashCenterPosition + (radialDir * leashDistanceFromStart);
            }

            targetSpeed = 0f;
        }

        mobility.ApplyForwardSpeed(targetSpeed, moveAcceleration, dt);
    }

    void TickFacePhysics(float dt)
    {
        Rigidbody rigidbody = mobility != null ? mobility.BossRigidbody : null;

        if (!rigidbody)
        {
            return;
        }

        // StateTimeRemaining is passed through as given; if the call returns false, angular motion
        // is damped instead.
        if (mobility.TryApplyTowardTransform(playerTarget, dt, StateTimeRemaining, faceAngularAccelerationMultiplier))
        {
            return;
        }

        mobility.StopAngular(dt);
    }

    /// <summary>
    /// Picks a point on the leash sphere on the far side of the center from the player: center at
    /// the origin, player at (10,0,0) and leash 125 give (-125,0,0).
    /// </summary>
    Vector3 SelectMoveTargetOnce(Vector3 center)
    {
        Transform rootTransform = mobility != null ? mobility.BossRoot : null;

        if (rootTransform == null)
        {
            return center;
        }

        Vector3 foeDirection;
        if (playerTarget != null)
        {
            Vector3 fromFoe = center - playerTarget.position;
            // When there is no player or the player stands on the center, the direction falls back
            // to behind the boss.
            foeDirection = fromFoe.sqrMagnitude > 0.0001f ? fromFoe.normalized : -rootTransform.forward;
        }
        else
        {
            foeDirection = -rootTransform.forward;
        }

        Vector3 desired = center + foeDirection * leashDistanceFromStart;
        return ClampToLeash(center, desired, leashDistanceFromStart);
    }

    /// <summary>
    /// Keeps desired within leash of center: center at the origin, desired at (200,0,0) and leash
    /// 125 give (125,0,0); a non-positive leash returns the center.
    /// </summary>
    static Vector3 ClampToLeash(Vector3 center, Vector3 desired, float leash)
    {
        if (leash <= 0f)
        {
            return center;
        }

        Vector3 offset = desired - center;
        float mag = offset.magnitude;

        if (mag <= leash)
        {
            return desired;
        }

        // Guards the division below when the offset is nearly zero.
        if (mag <= 0.0001f)
        {
            return center;
        }

        return center + (offset / mag) * leash;
    }

    float GetDistanceFromLeashCenter()
    {
        Rigidbody rigidbody = mobility != null ? mobility.BossRigidbody : null;
        // Reads zero when there is no rigidbody, so the leash check in TickMoving cannot trigger.
        return rigidbody != null ? Vector3.Distance(rigidbody.position, LeashCenterPosition) : 0f;
    }

    bool IsAlignedToMoveTarget()
    {
        // Treated as aligned when mobility is missing, so the loop ramp is skipped.
        return mobility == null || mobility.IsAlignedToPoint(TargetPosition, faceToleranceDeg);
    }

    bool IsFacingAlignedToPlayer()
    {
        return mobility == null || mobility.IsAlignedToTransform(playerTarget, faceToleranceDeg);
    }

    /// <summary>Wires per-state VFX and positioning-loop audio profiles when each reposition phase activates.</summary>
    void HandlePhaseEntered(RepositionState state)
    {
        switch (state)
        {
            case RepositionState.Charging:
                // The charge audio volume and pitch are set right away, so the first frame does
                // not play at the source's previous levels.
                boss?.TriggerThrusterChargeVfx();
                StartChargeAudio();
                UpdateChargeAudio();
                break;

            case RepositionState.Aligning:
                if (mobility != null)
                {
                    mobility.StopLinear();
                }

                UpdateChargeAudio();
                // Charge audio is left running on purpose here and keeps rising through Aligning,
                // while the rotation loop starts on the other source.
                StartLoopAudio(alignRotateVolume, alignRotatePitch, alignRotateGainRate);
                break;

            case RepositionState.Moving:
                // The sonic boom plays when travel begins and again in CompleteMovePhase when it
                // ends.
                PlaySonicBoomBurst();
                PlayTrailFX();
                StartLoopAudio(moveVolume, movePitch, moveGainRate);
                break;

            case RepositionState.Facing:
                if (mobility != null)
                {
                    mobility.StopLinear();
                }

                StartLoopAudio(facingRotateVolume, facingRotatePitch, facingRotateGainRate);
                break;

            case RepositionState.Cooldown:
                // Switches the same loop clip to the idle profile rather than stopping it;
                // EnterIdle stops it later.
                StartLoopAudio(idleVolume, idlePitch, idleGainRate);
                break;
        }
    }

    /// <summary>Tears down lingering thruster audio when the state machine leaves charge or fast-travel trail phases.</summary>
    void HandlePhaseExited(RepositionState previous, RepositionState next)
    {
        switch (previous)
        {
            case RepositionState.Charging:
                // Charge audio survives only the Charging to Aligning hand-off; leaving Charging
                // for any other state stops it.
                if (next != RepositionState.Aligning)
                {
                    StopChargeAudio();
                }

                break;
            case RepositionState.Aligning:
                StopChargeAudio();
                break;
            case RepositionState.Moving:
                StopTrailFX();
                break;
        }
    }

    void PlayOneShotVFX(ParticleSystem system)
    {
        if (system == null)
        {
            return;
        }

        // Stopping first restarts the burst from the beginning even if it is still playing.
        system.Stop(true);
        system.Play(true);
    }

    void PlayTrailFX()
    {
        if (trailFX == null)
        {
            return;
        }

        trailFX.Play(true);
    }

    void StopTrailFX()
    {
        if (trailFX == null)
        {
            return;
        }

        trailFX.Stop(true);
    }

    void PlaySonicBoomBurst()
    {
        PlayOneShotVFX(sonicBoomVFX);

        if (oneShotAudioSource == null || sonicBoomClip == null)
        {
            return;
        }

        // The pitch stays set on the shared source after the burst, and UpdateChargeAudio
        // overwrites it only while the charge clip is playing.
        oneShotAudioSource.pitch = sonicBoomPitch;
        oneShotAudioSource.PlayOneShot(sonicBoomClip, sonicBoomVolume);
    }

    void StartChargeAudio()
    {
        if (oneShotAudioSource == null || chargeAudioClip == null)
        {
            return;
        }

        // The one-shot source is reused as a looping source for the charge sound; PlayOneShot
        // bursts still play over it.
        oneShotAudioSource.Stop();
        oneShotAudioSource.clip = chargeAudioClip;
        oneShotAudioSource.loop = true;
        oneShotAudioSource.Play();
    }

    void UpdateChargeAudio()
    {
        if (oneShotAudioSource == null || oneShotAudioSource.clip != chargeAudioClip || !oneShotAudioSource.isPlaying)
        {
            return;
        }

        // Charge and align count as one ramp: with 3 and 2 seconds, Charging with 1.5 seconds left
        // gives 1 - 3.5/5 = 0.3, and Aligning with 1 second left gives 0.8.
        float chargeAlignDuration = chargeSeconds + alignSeconds;
        float progress01 = chargeAlignDuration <= 0.0001f ? 1f : CurrentState switch
        {
            RepositionState.Charging => 1f - ((StateTimeRemaining + alignSeconds) / chargeAlignDuration),
            RepositionState.Aligning => 1f - (StateTimeRemaining / chargeAlignDuration),
            _ => 1f
        };
        progress01 = Mathf.Clamp01(progress01);

        oneShotAudioSource.volume = chargeAudioVolume.Lerp01(progress01);
        oneShotAudioSource.pitch = chargeAudioPitch.Lerp01(progress01);
    }

    void StopChargeAudio()
    {
        // Acts only while the charge clip is assigned, so it leaves the source alone if something
        // else now owns it.
        if (oneShotAudioSource == null || oneShotAudioSource.clip != chargeAudioClip)
        {
            return;
        }

        oneShotAudioSource.Stop();
        oneShotAudioSource.clip = null;
        oneShotAudioSource.loop = false;
    }

    void StartLoopAudio(MinMaxFloat volume, MinMaxFloat pitch, float gainRate)
    {
        if (loopAudioSource == null)
        {
            return;
        }

        // Each new profile starts from its minimum volume and pitch and ramps up again through
        // UpdateLoopAudio.
        loopAudioGainProgress = 0f;
        activeLoopVolume = volume;
        activeLoopPitch = pitch;
        activeLoopGainRate = gainRate;
        loopAudioSource.volume = activeLoopVolume.min;
        loopAudioSource.pitch = activeLoopPitch.min;

        // Without a clip from Awake the levels are still stored, but nothing plays.
        if (loopAudioClip == null)
        {
            return;
        }

        if (loopAudioSource.clip != loopAudioClip)
        {
            loopAudioSource.clip = loopAudioClip;
        }

        loopAudioSource.loop = true;

        // A clip already playing is not restarted, so phase changes only swap the volume and pitch
        // profile without a gap.
        if (!loopAudioSource.isPlaying)
        {
            loopAudioSource.Play();
        }
    }

    void UpdateLoopAudio(float dt)
    {
        if (loopAudioSource == null || !loopAudioSource.isPlaying || loopAudioSource.clip == null)
        {
            return;
        }

        // Progress moves at the active gain rate and stops at 1, so the loop settles at the
        // maximum of each range.
        loopAudioGainProgress = Mathf.MoveTowards(loopAudioGainProgress, 1f, activeLoopGainRate * dt);
        loopAudioSource.volume = activeLoopVolume.Lerp01(loopAudioGainProgress);
        loopAudioSource.pitch = activeLoopPitch.Lerp01(loopAudioGainProgress);
    }

    static void StopAudioSource(AudioSource source)
    {
        if (source == null)
        {
            return;
        }

        source.Stop();
        source.clip = null;
        source.loop = false;
    }

    static void ConfigureAudioSource(AudioSource source)
    {
        if (source == null)
        {
            return;
        }

        // Nothing plays until a phase starts it, and looping is set per use by the start methods.
        source.playOnAwake = false;
        source.loop = false;
    }
}
