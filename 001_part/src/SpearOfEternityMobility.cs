/*
 * Moves the Spear boss by writing its Rigidbody's linear and angular velocity directly, with
 * forward speed and yaw/pitch rates tracked between calls and ramped by MoveTowards so that
 * per-frame calls with dt give smooth acceleration. Initialise must run first; until it binds a
 * root and Rigidbody, most methods return early and change nothing. Turning splits the direction
 * to a target into local yaw and pitch errors and turns them into rate targets, capped per
 * direction by the boss's multipliers. After each velocity write, PushThrusterFromMotion reads
 * back the body's real velocity and either reports it to the boss or clears the thruster override.
 */
using UnityEngine;

/// <summary>
/// Spear-specific rigidbody-based movement helper.
/// Provides forward translation, turning toward transforms or points, alignment checks and
/// stopping for the Spear boss.
///
/// Maneuvering is driven by setting the boss Rigidbody's linear and angular velocity directly;
/// the resulting motion is reported through
/// <see cref="SpearOfEternity.SetMobilityThrusterFlaringFromMotion"/>, which keeps every
/// thruster's flare, spin, and aurora tinting locked to the actual Rigidbody velocity.
/// </summary>
[DisallowMultipleComponent]
public sealed class SpearOfEternityMobility : MonoBehaviour
{
    /// <summary>
    /// Yaw rate cap in degrees per second before the boss's multipliers; the thruster report also
    /// uses it as the full-scale turn reference.
    /// </summary>
    [Header("Rotation")]
    [Min(0f)]
    [SerializeField] private float yawDegreesPerSecond = 90f;

    /// <summary>
    /// Pitch counterpart of the yaw cap, used the same way for limiting and for the thruster
    /// report.
    /// </summary>
    [Min(0f)]
    [SerializeField] private float pitchDegreesPerSecond = 60f;

    /// <summary>
    /// How fast the tracked turn rates may change: at 180 and dt 0.02, a rate moves by at most 3.6
    /// deg/s per call.
    /// </summary>
    [Min(0f)]
    [SerializeField] private float angularAccelerationDegPerSec2 = 180f;

    /// <summary>
    /// Proportional gain from angle error to rate target; a 10° yaw error gives 40 deg/s, which is
    /// under the default 90 cap.
    /// </summary>
    [Min(0f)]
    [SerializeField] private float angularErrorToRateGain = 4f;

    /// <summary>
    /// Below this speed, forward speed snaps to zero and the body counts as not translating for the
    /// thruster report.
    /// </summary>
    [Header("Translation")]
    [Min(0f)]
    [SerializeField] private float linearStopSpeed = 0.01f;

    /// <summary>
    /// These tracked rates persist across calls and drive the angular velocity. Stop only decays
    /// them while zeroing the Rigidbody, so the next turn call resumes from the decayed rate rather
    /// than from zero.
    /// </summary>
    private float currentYawRateDegPerSec;
    private float currentPitchRateDegPerSec;
    /// <summary>
    /// Ramped by ApplyForwardSpeed and reset to zero by Stop and StopLinear.
    /// </summary>
    private float currentForwardSpeed;
    /// <summary>
    /// Clamped to be non-negative; only used to scale the forward reference that is sent to the
    /// thrusters.
    /// </summary>
    private float cachedMaxForwardSpeed;

    private Transform      bossRoot;
    private SpearOfEternity boss;
    private Rigidbody      bossRigidbody;

    public Transform BossRoot => bossRoot;
    public Rigidbody BossRigidbody => bossRigidbody;
    public float YawDegreesPerSecond => yawDegreesPerSecond;
    public float PitchDegreesPerSecond => pitchDegreesPerSecond;

    public void Initialise(SpearOfEternity owner, float maxForwardSpeed)
    {
        boss = owner;
        // Falls back to this component's own transform. Without an owner the Rigidbody stays null,
        // so every velocity-writing method does nothing.
        bossRoot = owner != null && owner.BossRoot != null ? owner.BossRoot : transform;
        bossRigidbody = owner != null ? owner.BossRigidbody : null;
        cachedMaxForwardSpeed = Mathf.Max(maxForwardSpeed, 0f);
    }

    /// <summary>Decays the tracked turn rates, zeroes the rigidbody's linear and angular velocity and clears the thruster override.</summary>
    public void Stop(float dt)
    {
        // Tracked rates decay gradually, while the Rigidbody itself is halted at once below.
        currentYawRateDegPerSec = Mathf.MoveTowards(currentYawRateDegPerSec, 0f, angularAccelerationDegPerSec2 * dt);
        currentPitchRateDegPerSec = Mathf.MoveTowards(currentPitchRateDegPerSec, 0f, angularAccelerationDegPerSec2 * dt);
        // Reset at once so the next ApplyForwardSpeed ramps up from rest.
        currentForwardSpeed = 0f;

        if (bossRigidbody == null)
            return;

        bossRigidbody.linearVelocity = Vector3.zero;
        bossRigidbody.angularVelocity = Vector3.zero;
        // The body is now fully at rest, so the override is cleared directly instead of being
        // pushed.
        ClearThrusterOverride();
    }

    /// <summary>
    /// Decays the tracked pitch/yaw rates and zeroes the rigidbody's angular velocity while preserving
    /// the current linear velocity, then keeps each thruster aligned with the remaining motion.
    /// </summary>
    public void StopAngular(float dt)
    {
        currentYawRateDegPerSec = Mathf.MoveTowards(currentYawRateDegPerSec, 0f, angularAccelerationDegPerSec2 * dt);
        currentPitchRateDegPerSec = Mathf.MoveTowards(currentPitchRateDegPerSec, 0f, angularAccelerationDegPerSec2 * dt);

        if (bossRigidbody == null)
            return;

        bossRigidbody.angularVelocity = Vector3.zero;
        // Thrusters then reflect only the remaining linear motion, or the override clears if that
        // motion is below linearStopSpeed.
        PushThrusterFromMotion();
    }

    /// <summary>
    /// Cancels the current linear velocity while preserving angular velocity, so the boss
    /// stops translating but keeps rotating.
    /// </summary>
    public void StopLinear()
    {
        // Tracked turn rates are left untouched here.
        currentForwardSpeed = 0f;

        if (bossRigidbody == null)
            return;

        bossRigidbody.linearVelocity = Vector3.zero;
        PushThrusterFromMotion();
    }

    /// <summary>Sets the body's forward (+Z) translation in world units per second. Negative values are treated as zero.</summary>
    public void ApplyForwardSpeed(float targetSpeed, float acceleration, float dt)
    {
        if (bossRoot == null || bossRigidbody == null)
            return;

        float desiredForward = Mathf.Max(targetSpeed, 0f);
        float accel = Mathf.Max(acceleration, 0f);
        // For example, with current 0, target 20, acceleration 10 and dt 0.1, speed becomes 1.
        currentForwardSpeed = Mathf.MoveTowards(currentForwardSpeed, desiredForward, accel * dt);

        // Snaps only when the target is also tiny, so a slow ramp up from rest is never cancelled.
        if (currentForwardSpeed <= linearStopSpeed && desiredForward <= linearStopSpeed)
            currentForwardSpeed = 0f;

        // Velocity is always along the current facing and overwrites any sideways or vertical
        // component, so it follows the nose as the body turns.
        bossRigidbody.linearVelocity = bossRoot.forward * currentForwardSpeed;
        PushThrusterFromMotion();
    }

    /// <summary>Drives the body toward the supplied target's world position.</summary>
    public bool TryApplyTowardTransform(Transform target, float dt, float timeBudgetSeconds = 0f, float accelerationMultiplier = 1f)
    {
        if (target == null)
            return false;

        // A null target returns false without touching the angular velocity, unlike the
        // coincident-point case in TryApplyTowardPoint.
        return TryApplyTowardPoint(target.position, dt, timeBudgetSeconds, accelerationMultiplier);
    }

    /// <summary>
    /// Drives the body toward the supplied world point. The yaw / pitch errors are converted to angular velocity
    /// targets that obey the bound <see cref="SpearOfEternity"/> rotation multipliers and the rotation speeds.
    /// </summary>
    public bool TryApplyTowardPoint(Vector3 worldPoint, float dt, float timeBudgetSeconds = 0f, float accelerationMultiplier = 1f)
    {
        // With no root, or a point within 0.0001 of the root, rotation is halted but the tracked
        // rates are not decayed.
        if (!TryGetDirectionToPoint(worldPoint, out Vector3 dir))
        {
            if (bossRigidbody != null)
                bossRigidbody.angularVelocity = Vector3.zero;

            PushThrusterFromMotion();
            return false;
        }

        ApplyAngularVelocityTowardDirection(dir, dt, timeBudgetSeconds, accelerationMultiplier);
        return true;
    }

    public bool IsAlignedToTransform(Transform target, float toleranceDeg)
    {
        // A null target counts as aligned.
        if (target == null)
            return true;

        return IsAlignedToPoint(target.position, toleranceDeg);
    }

    public bool IsAlignedToPoint(Vector3 worldPoint, float toleranceDeg)
    {
        // A point on top of the root, or a missing root, also counts as aligned.
        if (!TryGetLocalYawPitchToPoint(worldPoint, out float yawDeg, out float pitchDeg))
            return true;

        // Each axis is checked separately: yaw 4° with pitch 6° fails a 5° tolerance.
        return Mathf.Abs(yawDeg) <= toleranceDeg && Mathf.Abs(pitchDeg) <= toleranceDeg;
    }

    public bool CanAlignTowardDirection(Vector3 worldDir, float maxYawDeg, float maxPitchDeg, float timeBudgetSeconds)
    {
        // A zero direction returns false here, unlike IsAlignedToPoint, which returns true in that
        // case.
        if (!TryGetLocalYawPitchToDirection(worldDir, out float yawDeg, out float pitchDeg))
            return false;

        if (Mathf.Abs(yawDeg) > maxYawDeg || Mathf.Abs(pitchDeg) > maxPitchDeg)
            return false;

        // Uses the capped rates only and ignores the acceleration ramp and the gain-driven
        // slowdown near the target, so real turns take at least this long.
        float estimatedTime = EstimateAlignmentTime(yawDeg, pitchDeg);
        return estimatedTime <= timeBudgetSeconds;
    }

    public bool TryGetDirectionToTransform(Transform target, out Vector3 dir)
    {
        dir = Vector3.forward;
        if (target == null)
            return false;

        return TryGetDirectionToPoint(target.position, out dir);
    }

    public bool TryGetLocalYawPitchToTransform(Transform target, out float yawDeg, out float pitchDeg)
    {
        yawDeg = 0f;
        pitchDeg = 0f;
        if (target == null)
            return false;

        return TryGetLocalYawPitchToPoint(target.position, out yawDeg, out pitchDeg);
    }

    // ---------------------------------------------------------------- helpers

    private bool TryGetDirectionToPoint(Vector3 worldPoint, out Vector3 dir)
    {
        dir = Vector3.forward;
        if (bossRoot == null)
            return false;

        Vector3 delta = worldPoint - bossRoot.position;
        float distance = delta.magnitude;
        // Guards the division below against a near-zero distance.
        if (distance <= 0.0001f)
            return false;

        dir = delta / distance;
        return true;
    }

    private bool TryGetLocalYawPitchToPoint(Vector3 worldPoint, out float yawDeg, out float pitchDeg)
    {
        yawDeg = 0f;
        pitchDeg = 0f;
        if (bossRoot == null)
            return false;

        if (!TryGetDirectionToPoint(worldPoint, out Vector3 dir))
            return false;

        return TryGetLocalYawPitchToDirection(dir, out yawDeg, out pitchDeg);
    }

    private bool TryGetLocalYawPitchToDirection(Vector3 worldDir, out float yawDeg, out float pitchDeg)
    {
        yawDeg = 0f;
        pitchDeg = 0f;
        if (bossRoot == null)
            return false;

        if (worldDir.sqrMagnitude <= 0.0001f)
            return false;

        // Converts to the root's local frame, so yaw and pitch are measured relative to the
        // current facing.
        Vector3 localDir = bossRoot.InverseTransformDirection(worldDir.normalized);
        // Positive yaw means the target is to the right. Atan2 covers ±180°, so a target directly
        // behind reads near ±180.
        yawDeg = Mathf.Atan2(localDir.x, localDir.z) * Mathf.Rad2Deg;
        // The sign is negated so that positive pitch means the target is below; a target straight
        // up gives -90.
        pitchDeg = -Mathf.Asin(Mathf.Clamp(localDir.y, -1f, 1f)) * Mathf.Rad2Deg;
        return true;
    }

    private float EstimateAlignmentTime(float yawDeg, float pitchDeg)
    {
        // Right turns use the right multiplier and left turns the left. Clamp01 keeps multipliers
        // between 0 and 1, so they can only slow turning.
        float yawRate = yawDeg >= 0f
            ? yawDegreesPerSecond * (boss != null ? Mathf.Clamp01(boss.YawRightMultiplier) : 1f)
            : yawDegreesPerSecond * (boss != null ? Mathf.Clamp01(boss.YawLeftMultiplier) : 1f);
        float pitchRate = pitchDeg >= 0f
            ? pitchDegreesPerSecond * (boss != null ? Mathf.Clamp01(boss.PitchDownMultiplier) : 1f)
            : pitchDegreesPerSecond * (boss != null ? Mathf.Clamp01(boss.PitchUpMultiplier) : 1f);

        // Errors of 0.01° or less cost no time, and a near-zero rate gives infinity so CanAlign
        // fails. For example, 45° at 90 × 0.5 takes 1 s.
        float yawTime = Mathf.Abs(yawDeg) <= 0.01f ? 0f : yawRate > 0.0001f ? Mathf.Abs(yawDeg) / yawRate : Mathf.Infinity;
        float pitchTime = Mathf.Abs(pitchDeg) <= 0.01f ? 0f : pitchRate > 0.0001f ? Mathf.Abs(pitchDeg) / pitchRate : Mathf.Infinity;
        // Both axes turn at once, so the slower one sets the time.
        return Mathf.Max(yawTime, pitchTime);
    }

    private void ApplyAngularVelocityTowardDirection(Vector3 worldDir, float dt, float timeBudgetSeconds, float accelerationMultiplier)
    {
        if (bossRoot == null || bossRigidbody == null)
            return;

        // worldDir arrives already normalized from TryGetDirectionToPoint.
        Vector3 localDir = bossRoot.InverseTransformDirection(worldDir);
        float yawErrorDeg = Mathf.Atan2(localDir.x, localDir.z) * Mathf.Rad2Deg;
        float pitchErrorDeg = -Mathf.Asin(Mathf.Clamp(localDir.y, -1f, 1f)) * Mathf.Rad2Deg;

        float yawRight = boss != null ? Mathf.Clamp01(boss.YawRightMultiplier) : 1f;
        float yawLeft = boss != null ? Mathf.Clamp01(boss.YawLeftMultiplier) : 1f;
        float pitchUp = boss != null ? Mathf.Clamp01(boss.PitchUpMultiplier) : 1f;
        float pitchDown = boss != null ? Mathf.Clamp01(boss.PitchDownMultiplier) : 1f;

        // The cap is chosen by error sign, the same way EstimateAlignmentTime chooses it.
        float maxYawRate = yawErrorDeg >= 0f ? yawDegreesPerSecond * yawRight : yawDegreesPerSecond * yawLeft;
        float maxPitchRate = pitchErrorDeg >= 0f ? pitchDegreesPerSecond * pitchDown : pitchDegreesPerSecond * pitchUp;

        // A 30° error with gain 4 gives 120, which is clamped to 90.
        float yawTargetRate = Mathf.Abs(yawErrorDeg) <= 0.01f
            ? 0f
            : Mathf.Clamp(yawErrorDeg * angularErrorToRateGain, -maxYawRate, maxYawRate);
        float pitchTargetRate = Mathf.Abs(pitchErrorDeg) <= 0.01f
            ? 0f
            : Mathf.Clamp(pitchErrorDeg * angularErrorToRateGain, -maxPitchRate, maxPitchRate);

        // The budget can only raise the rate: with gain 4, a 10° error gives 40, and a 0.2 s
        // budget gives 50, which replaces it.
        if (timeBudgetSeconds > 0.0001f)
        {
            float timedYaw = yawErrorDeg / timeBudgetSeconds;
            float timedPitch = pitchErrorDeg / timeBudgetSeconds;
            if (Mathf.Abs(timedYaw) > Mathf.Abs(yawTargetRate))
                yawTargetRate = Mathf.Clamp(timedYaw, -maxYawRate, maxYawRate);
            if (Mathf.Abs(timedPitch) > Mathf.Abs(pitchTargetRate))
                pitchTargetRate = Mathf.Clamp(timedPitch, -maxPitchRate, maxPitchRate);
        }

        // A negative multiplier becomes zero, which freezes the tracked rates in place.
        float accel = angularAccelerationDegPerSec2 * Mathf.Max(accelerationMultiplier, 0f);
        currentYawRateDegPerSec = Mathf.MoveTowards(currentYawRateDegPerSec, yawTargetRate, accel * dt);
        currentPitchRateDegPerSec = Mathf.MoveTowards(currentPitchRateDegPerSec, pitchTargetRate, accel * dt);

        float yawRateRadPerSec = currentYawRateDegPerSec * Mathf.Deg2Rad;
        float pitchRateRadPerSec = currentPitchRateDegPerSec * Mathf.Deg2Rad;

        // Positive rate about up turns the nose right, and positive rate about right tips it down,
        // matching the error signs. Any roll is overwritten.
        bossRigidbody.angularVelocity =
            (bossRoot.up * yawRateRadPerSec) +
            (bossRoot.right * pitchRateRadPerSec);
        PushThrusterFromMotion();
    }

    /// <summary>
    /// Reports the live rigidbody velocity vectors to the boss so every thruster's intensity,
    /// spin rate, and aurora tint reflects the actual motion; clears the override when the body is at rest.
    /// </summary>
    private void PushThrusterFromMotion()
    {
        if (boss == null || bossRoot == null || bossRigidbody == null)
            return;

        float forwardSpeedOut = 0f;
        // The forward reference is zero unless the multiplier is positive.
        if (boss.ForwardSpeedMultiplier > 0f)
            forwardSpeedOut = cachedMaxForwardSpeed * Mathf.Clamp01(boss.ForwardSpeedMultiplier);

        // The left and up multipliers feed the Out references; the right and down multipliers feed
        // the In references.
        float yawTurnDegOut = yawDegreesPerSecond * Mathf.Clamp01(boss.YawLeftMultiplier);
        float yawTurnDegIn  = yawDegreesPerSecond * Mathf.Clamp01(boss.YawRightMultiplier);
        float pitchTurnDegOut = pitchDegreesPerSecond * Mathf.Clamp01(boss.PitchUpMultiplier);
        float pitchTurnDegIn  = pitchDegreesPerSecond * Mathf.Clamp01(boss.PitchDownMultiplier);

        // Reads the Rigidbody back rather than the tracked rates, so the report follows the
        // velocity the body actually has.
        Vector3 angularLocal = bossRoot.InverseTransformDirection(bossRigidbody.angularVelocity);
        float currentYawDeg = angularLocal.y * Mathf.Rad2Deg;
        float currentPitchDeg = angularLocal.x * Mathf.Rad2Deg;

        float linearSpeed = bossRigidbody.linearVelocity.magnitude;
        bool isMoving = linearSpeed > linearStopSpeed;
        bool isYawing = Mathf.Abs(currentYawDeg) > 0.01f;
        bool isPitching = Mathf.Abs(currentPitchDeg) > 0.01f;

        // Below every threshold, the override is cleared instead of being reported.
        if (!isMoving && !isYawing && !isPitching)
        {
            ClearThrusterOverride();
            return;
        }

        boss.SetMobilityThrusterFlaringFromMotion(
            linearSpeed,
            forwardSpeedOut,
            currentYawDeg,
            yawTurnDegOut,
            yawTurnDegIn,
            currentPitchDeg,
            pitchTurnDegOut,
            pitchTurnDegIn);
    }

    private void ClearThrusterOverride()
    {
        // Does nothing before Initialise, or when it was given no owner.
        if (boss == null)
            return;

        boss.ClearMobilityThrusterOverride();
    }
}
