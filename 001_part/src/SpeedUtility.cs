/*
 * Detects flight events once per step from a Rigidbody's velocity and a reference Transform's
 * pitch. The caller keeps a SpeedEventTracker between calls and passes it by ref.
 * EvaluateSpeedEvents compares the current step with the tracker's stored values and raises flags
 * for a rapid speed change, a sonic-barrier crossing and barrel-roll vapour, each gated by its own
 * cooldown timer. It then stores the current values for the next call. The SpeedEventSettings
 * presets hold the thresholds for missiles, normal plane flight and boosted plane flight.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Provides utility functions related to speed and velocity-based calculations, such as determining the magnitude or direction of a vehicle's speed.
/// </summary>
public static class SpeedUtility
{
    public const float MinSpeed = 0f;
    public const float MaxSpeed = 200f;
    /// <summary>
    /// Speed is compared in the same units as Rigidbody.linearVelocity. Crossing this value in
    /// either direction can trigger a sonic boom, and above it the barrel-roll threshold starts to
    /// shrink.
    /// </summary>
    public const float SonicBarrierThreshold = 68.6f;
    public const float MaxCruiseSpeed = 60f;
    public const float MaxResonanceMultiplier = 3.3f;
    /// <summary>
    /// Immutable per-vehicle thresholds. The acceleration threshold is in velocity units per
    /// second, but the speed-change threshold is compared against the raw difference between two
    /// consecutive calls.
    /// </summary>
    public struct SpeedEventSettings
    {
        public readonly float rapidAccelerationThreshold;
        public readonly float rapidSpeedChangeThreshold;
        public readonly float rapidChangeCooldown;
        public readonly float sonicBoomCooldown;
        public readonly float lateralAccelerationWeight;
        public readonly float barrelRollPitchRateThreshold;
        public readonly float barrelRollCooldown;
        public readonly float highSpeedPitchReduction;

        public SpeedEventSettings(float rapidAccelerationThreshold, float rapidSpeedChangeThreshold, float rapidChangeCooldown, float sonicBoomCooldown, float lateralAccelerationWeight, float barrelRollPitchRateThreshold, float barrelRollCooldown, float highSpeedPitchReduction)
        {
            this.rapidAccelerationThreshold = rapidAccelerationThreshold;
            this.rapidSpeedChangeThreshold = rapidSpeedChangeThreshold;
            this.rapidChangeCooldown = rapidChangeCooldown;
            this.sonicBoomCooldown = sonicBoomCooldown;
            this.lateralAccelerationWeight = lateralAccelerationWeight;
            this.barrelRollPitchRateThreshold = barrelRollPitchRateThreshold;
            this.barrelRollCooldown = barrelRollCooldown;
            this.highSpeedPitchReduction = highSpeedPitchReduction;
        }
    }

    /// <summary>
    /// Speed.max is the top of the range over which the barrel-roll threshold is reduced.
    /// </summary>
    public static readonly MinMaxFloat Speed = new MinMaxFloat(MinSpeed, MaxSpeed);

    /// <summary>
    /// Mutable state carried between calls, so it must stay in a field and be passed by ref; a copy
    /// would lose the updates.
    /// </summary>
    public struct SpeedEventTracker
    {
        public Vector3 previousVelocity;
        public float previousPitchAngle;
        public float rapidChangeCooldownTimer;
        public float sonicBoomCooldownTimer;
        public float barrelRollCooldownTimer;
        public bool hasPreviousFrame;

        public void Reset()
        {
            previousVelocity = Vector3.zero;
            previousPitchAngle = 0f;
            rapidChangeCooldownTimer = 0f;
            sonicBoomCooldownTimer = 0f;
            barrelRollCooldownTimer = 0f;
            hasPreviousFrame = false;
        }
    }

    public struct SpeedEventResult
    {
        public bool sonicBoom;
        public bool rapidSpeedChange;
        public bool barrelRollVapour;
        public float effectiveAcceleration;
        public float speedChange;
        public float pitchRate;
    }

    /// <summary>
    /// An infinite pitch-rate threshold turns barrel-roll detection off for missiles.
    /// </summary>
    public static readonly SpeedEventSettings MissileSpeedSettings = new SpeedEventSettings(8f, 4f, 0.6f, 1.5f, 0.2f, float.PositiveInfinity, 0f, 0f);
    public static readonly SpeedEventSettings PlaneFlightSpeedSettings = new SpeedEventSettings(5f, 3f, 0.75f, 1.25f, 0.4f, 180f, 1f, 0.5f);
    public static readonly SpeedEventSettings PlaneBoostSpeedSettings = new SpeedEventSettings(4f, 2.4f, 0.5f, 1.25f, 0.25f, 120f, 0.8f, 0.6f);

    public static SpeedEventResult EvaluateSpeedEvents(ref SpeedEventTracker tracker, Rigidbody body, Transform reference, float deltaTime, in SpeedEventSettings settings)
    {
        SpeedEventResult result = new SpeedEventResult();

        if (!body || !reference)
        {
            // Clearing the tracker makes the next valid call prime the state again instead of
            // comparing against stale data.
            tracker.Reset();
            return result;
        }

        if (deltaTime <= 0f)
            deltaTime = Time.fixedDeltaTime;

        float inverseDelta = 1f / Mathf.Max(deltaTime, 0.0001f);
        Vector3 currentVelocity = body.linearVelocity;
        Vector3 previousVelocity = tracker.previousVelocity;
        Vector3 velocityDelta = currentVelocity - previousVelocity;

        float currentSqrSpeed = currentVelocity.sqrMagnitude;
        float previousSqrSpeed = previousVelocity.sqrMagnitude;
        float currentSpeed = Mathf.Sqrt(currentSqrSpeed);
        float previousSpeed = Mathf.Sqrt(previousSqrSpeed);

        float currentPitch = CalculatePitchAngle(reference);

        // The first call only records velocity and pitch, returning no events and zero metrics.
        if (!tracker.hasPreviousFrame)
        {
            tracker.previousVelocity = currentVelocity;
            tracker.previousPitchAngle = currentPitch;
            tracker.hasPreviousFrame = true;
            return result;
        }

        // Cooldown timers tick down before the checks and never go below zero.
        tracker.rapidChangeCooldownTimer = Mathf.Max(0f, tracker.rapidChangeCooldownTimer - deltaTime);
        tracker.sonicBoomCooldownTimer = Mathf.Max(0f, tracker.sonicBoomCooldownTimer - deltaTime);
        tracker.barrelRollCooldownTimer = Mathf.Max(0f, tracker.barrelRollCooldownTimer - deltaTime);

        Vector3 acceleration = velocityDelta * inverseDelta;
        float longitudinalComponent = Vector3.Dot(acceleration, reference.forward);
        // Adds the absolute forward acceleration to the weighted sideways acceleration. With
        // acceleration (3, 0, 4) and forward along Z, the forward part is 4 and the sideways part
        // is 3; at weight 0.4 the total is 5.2, which meets the plane flight threshold of 5.
        float effectiveAcceleration = Mathf.Abs(longitudinalComponent) + settings.lateralAccelerationWeight * (acceleration - longitudinalComponent * reference.forward).magnitude;

        float speedChange = currentSpeed - previousSpeed;
        result.effectiveAcceleration = effectiveAcceleration;
        result.speedChange = speedChange;

        bool rapidCondition = effectiveAcceleration >= settings.rapidAccelerationThreshold || Mathf.Abs(speedChange) >= settings.rapidSpeedChangeThreshold;

        if (rapidCondition && tracker.rapidChangeCooldownTimer <= 0f)
        {
            result.rapidSpeedChange = true;
            tracker.rapidChangeCooldownTimer = settings.rapidChangeCooldown;
        }

        float sonicBarrierSqr = SonicBarrierThreshold * SonicBarrierThreshold;
        // Squared speeds are compared so no square root is needed. Both upward and downward
        // crossings count.
        bool crossingSonicBarrier = (previousSqrSpeed < sonicBarrierSqr && currentSqrSpeed >= sonicBarrierSqr) || (previousSqrSpeed >= sonicBarrierSqr && currentSqrSpeed < sonicBarrierSqr);

        // Needs the rapid condition on the same step but only its own cooldown, so a boom can fire
        // while the rapid-change cooldown is still running.
        if (crossingSonicBarrier && rapidCondition && tracker.sonicBoomCooldownTimer <= 0f)
        {
            result.sonicBoom = true;
            tracker.sonicBoomCooldownTimer = settings.sonicBoomCooldown;
        }

        // DeltaAngle handles wrap-around, and only the pitch change is measured.
        float pitchDelta = Mathf.Abs(Mathf.DeltaAngle(tracker.previousPitchAngle, currentPitch));
        float pitchRate = pitchDelta * inverseDelta;
        result.pitchRate = pitchRate;

        if (!float.IsInfinity(settings.barrelRollPitchRateThreshold) && settings.barrelRollPitchRateThreshold > 0f)
        {
            float dynamicPitchThreshold = settings.barrelRollPitchRateThreshold;

            // Reduce threshold at very high speeds to make barrel rolls easier during high-speed flight
            float maxSpeed = Speed.max;
            if (currentSpeed >= SonicBarrierThreshold && maxSpeed > SonicBarrierThreshold)
            {
                // Example: plane flight at speed 134.3 gives a ratio of (134.3 − 68.6) / (200 −
                // 68.6) = 0.5. With reduction 0.5 the multiplier is 0.75, so the 180 deg/s
                // threshold becomes 135.
                float speedRatio = Mathf.Clamp01((currentSpeed - SonicBarrierThreshold) / (maxSpeed - SonicBarrierThreshold));
                float pitchReduction = 1f - Mathf.Clamp01(speedRatio * settings.highSpeedPitchReduction);
                dynamicPitchThreshold *= pitchReduction;
            }

            if (pitchRate >= dynamicPitchThreshold && tracker.barrelRollCooldownTimer <= 0f)
            {
                result.barrelRollVapour = true;
                tracker.barrelRollCooldownTimer = settings.barrelRollCooldown;
            }
        }

        // The current values become the baseline for the next call.
        tracker.previousVelocity = currentVelocity;
        tracker.previousPitchAngle = currentPitch;

        return result;
    }

    /// <summary>
    /// Returns the pitch angle (in degrees, positive above the horizon, negative below) of a Transform relative to the world.
    /// </summary>
    public static float CalculatePitchAngle(Transform reference)
    {
        // A missing transform reads as level.
        if (!reference) return 0f;

        // Use the transform's forward vector and compute pitch as the angle above/below the horizontal plane
        float pitchRad = Mathf.Asin(Mathf.Clamp(reference.forward.y, -1f, 1f));
        // The clamp keeps Asin from returning NaN when rounding pushes forward.y past ±1, so the
        // result stays within -90 to 90 degrees.
        return pitchRad * Mathf.Rad2Deg;
    }
}
