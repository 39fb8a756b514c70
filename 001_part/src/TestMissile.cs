/*
 * Drives a pooled, Rigidbody-based missile through a scripted launch (gravity drop, ignition ramp,
 * flare) in a coroutine, then flies it in FixedUpdate until its lifetime ends, the proximity fuse
 * runs out, its health dies or a hostile shield trigger sets off Explode. Launch must be called
 * for every flight: it resets per-flight state, captures the target and any shield around the
 * origin, and starts LaunchSequence, and FixedUpdate does nothing until that sequence sets
 * flareSequenceDone. Explode deals falloff damage and knockback in a sphere and hides the visuals,
 * then a linger coroutine deactivates the object. OnDisable then unregisters the missile and
 * clears its references. Friendly shields slow and slowly heal the missile instead of detonating
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MissileRigidbody must still be assigned, because OnDisable, Launch and Explode use it without a
/// null check.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class TestMissile : MonoBehaviour
{
    public Rigidbody MissileRigidbody;
    /// <summary>
    /// Must be assigned: Launch initialises it and hooks OnDeath to Explode, so losing all health
    /// detonates the missile.
    /// </summary>
    public TestHealthComponent HealthComponent;
    public Collider MissileCollider;
    /// <summary>
    /// damageMask filters the explosion overlap; shieldMask filters the launch-time search for a
    /// shield around the origin.
    /// </summary>
    public LayerMask damageMask;
    public LayerMask shieldMask;

    /// <summary>
    /// Seconds between Explode and deactivation; negative values are treated as zero.
    /// </summary>
    [SerializeField] private float postExplosionLingerDuration = 1.5f;
    /// <summary>
    /// When left empty it is filled once with every child renderer except particle renderers, so
    /// exhaust particles are not hidden on explosion.
    /// </summary>
    [SerializeField] private Renderer[] visualRenderers = System.Array.Empty<Renderer>();

    [Header("Missile Settings")]
    public float maxSpeed = 250f;
    public float steeringStrength = 50f;
    /// <summary>
    /// Gain N in the proportional navigation command, used only when isHoming is true.
    /// </summary>
    public float navigationConstant = 4f;
    /// <summary>
    /// Counted from the end of LaunchSequence, because elapsedLifetime only grows after
    /// flareSequenceDone is set.
    /// </summary>
    public float lifetime = 10f;
    public float explosionRadius = 10f;
    public float proximityTriggerDistance = 5f;
    /// <summary>
    /// Full value inside half of explosionRadius, falling to half value at the edge.
    /// </summary>
    public float damage = 100f;

    [Header("Cinematic Launch")]
    public float accelerationDuration = 2f;
    /// <summary>
    /// Shared by the flight speed ramp and the ignition afterburner ramp, so it is expected to map
    /// 0..1 onto 0..1.
    /// </summary>
    public AnimationCurve accelerationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public float preLaunchFallDuration = 0.75f;
    public float ignitionDuration = 1.2f;
    /// <summary>
    /// Scaled-time wait after the flare sound, before the flight loop sound starts and steering
    /// begins.
    /// </summary>
    public float flareDelay = 0.4f;

    [Header("Visual & Audio Effects")]
    public AfterburnerUnit afterburner;
    public AudioSource missileAudio;
    public AudioClip launchSound;
    public AudioClip flareSound;
    public AudioClip flightLoopSound;

    public float sonicBoomConeAngle = 25f;
    public float forwardOffset = 2f;

    [Header("Targeting")]
    public Transform target;
    /// <summary>
    /// True uses proportional navigation with continuous turning; false aims at a predicted
    /// intercept point with only three discrete corrections.
    /// </summary>
    public bool isHoming = false;

    /// <summary>
    /// The demo manager is preferred when both are set. OnDisable clears both, so the spawner must
    /// assign one again before each Launch.
    /// </summary>
    public DemoFlightSceneManager demoFlightManager;
    public ArcadePoolManager arcadePoolManager;

    private Rigidbody targetRb;
    private Collider targetCollider;
    /// <summary>
    /// Zero whenever the target has no Rigidbody, which makes prediction and navigation treat it as
    /// stationary.
    /// </summary>
    private Vector3 targetVelocity;
    /// <summary>
    /// Set from the launch data, overwritten every step while a live target exists, and left at its
    /// last value once the target is lost.
    /// </summary>
    private Vector3 targetPoint;
    /// <summary>
    /// Reset after the pre-launch fall, so the arming distance is measured from the ignition point.
    /// </summary>
    private Vector3 launchPosition;

    private float currentSpeed;
    private float elapsedLifetime;

    /// <summary>
    /// Reciprocals computed in Launch so per-step normalisation is a multiply; zero when the
    /// matching duration is not positive.
    /// </summary>
    private float accelerationDurationInverse;
    private float ignitionDurationInverse;

    private float sqrProximity;

    /// <summary>
    /// hasExploded stops Explode from running twice when fuse, lifetime, death and trigger fire in
    /// the same step.
    /// </summary>
    private bool hasExploded = false;
    private bool flareSequenceDone;

    /// <summary>
    /// One-shot flags for the three non-homing steering corrections, all reset in Launch.
    /// </summary>
    private bool initialCorrectionApplied;
    private bool maxSpeedCorrectionApplied;
    private bool proximityCorrectionApplied;

    private bool proximityFuseActive;
    private float proximityFuseTimer;

    private SpeedUtility.SpeedEventTracker speedTracker;

    public TestController Owner;
    public Team Team;          // Used for friendly-shield detection
    public string WeaponKey;   // For kill feed — set from the launch data
    private Sprite weaponIcon;  // Runtime-only — set from the launch data in Launch()

    private Coroutine launchRoutine;
    private Coroutine postExplosionRoutine;

    /// <summary>
    /// Static buffers shared by every missile; contents are only meaningful during the call that
    /// fills them. Overlaps beyond 4 shields or 16 colliders are not returned.
    /// </summary>
    private static readonly Collider[] shieldCandidates = new Collider[4];
    private static readonly Collider[] explosionHits = new Collider[16];
    private static readonly List<TestHealthComponent> damagedHealthComponents = new List<TestHealthComponent>(16);
    private Shield initialShield;           // Shield encompassing missile at launch — always ignored by trigger
    private Shield activeFriendlyShield;   // Friendly shield currently occupied (having passed its radius)
    private int friendlyShieldFrameCounter; // Counts up each fixed update inside a friendly shield; resets on exit
    /// <summary>
    /// Applied every fixed step inside a friendly shield: after 5 steps the speed is 0.6^5, about
    /// 8% of its entry value.
    /// </summary>
    private const float FriendlyShieldDampenFactor = 0.6f;
    /// <summary>
    /// At the default 0.02 s fixed step this heals 1 point every 0.1 s, or 10 per second.
    /// </summary>
    private const int FriendlyShieldHealIntervalFrames = 5;
    /// <summary>
    /// With the default explosionRadius of 10, the collider turns on 12 units from the ignition
    /// point.
    /// </summary>
    private const float MinimumCollisionArmingDistanceMultiplier = 1.2f;

    private void Awake()
    {
        CacheVisualRenderersIfNeeded();
        SetVisualRenderersEnabled(true);
    }

    /// <summary>
    /// Runs when the linger coroutine deactivates the object or when it is disabled mid-flight. It
    /// drops every per-flight reference so a pooled instance keeps no stale owner, target or
    /// manager.
    /// </summary>
    private void OnDisable()
    {
        if (launchRoutine != null)
        {
            StopCoroutine(launchRoutine);
        }

        if (postExplosionRoutine != null)
        {
            StopCoroutine(postExplosionRoutine);
        }

        proximityFuseActive = false;
        if (missileAudio != null)
        {
            missileAudio.Stop();
            missileAudio.loop = false;
        }

        // Ask manager to scrub any references to this missile.
        if (demoFlightManager != null)
            demoFlightManager.UnregisterMissile(this);
        if (arcadePoolManager != null)
            arcadePoolManager.UnregisterMissile(this);

        // StopEmittingAndClear removes existing particles so a reused missile does not show the
        // previous flight's smoke.
        if (afterburner != null && afterburner.exhaustSmoke != null)
        {
            afterburner.exhaustSmoke.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        ExitFriendlyShield();

        MissileRigidbody.linearVelocity = Vector3.zero;
        MissileRigidbody.angularVelocity = Vector3.zero;

        // Renderers are turned back on here because Explode hid them, and the next Launch expects
        // a visible missile.
        SetVisualRenderersEnabled(true);

        Owner = null;
        WeaponKey = null;
        weaponIcon = null;
        target = null;
        targetRb = null;
        targetCollider = null;
        targetVelocity = Vector3.zero;
        initialShield = null;
        demoFlightManager = null;
        arcadePoolManager = null;
        postExplosionRoutine = null;
    }

    /// <summary>
    /// Needs an active GameObject, since it starts a coroutine. The manager fields are not set
    /// here; assign them before calling.
    /// </summary>
    public void Launch(MissileLaunchData data)
    {
        // For example, accelerationDuration 2 gives 0.5, so at 1 s of flight the curve is read at
        // 0.5.
        accelerationDurationInverse = accelerationDuration > 0f ? 1f / accelerationDuration : 0f;
        ignitionDurationInverse = ignitionDuration > 0f ? 1f / ignitionDuration : 0f;
        sqrProximity = proximityTriggerDistance * proximityTriggerDistance;
        launchPosition = transform.position;

        elapsedLifetime = 0f;
        flareSequenceDone = false;
        hasExploded = false;
        currentSpeed = 0f;
        proximityFuseActive = false;
        proximityFuseTimer = 0f;
        initialCorrectionApplied = false;
        maxSpeedCorrectionApplied = false;
        proximityCorrectionApplied = false;
        speedTracker.Reset();

        // Stops a pending linger from a previous flight so it cannot deactivate the relaunched
        // missile.
        if (postExplosionRoutine != null)
        {
            StopCoroutine(postExplosionRoutine);
            postExplosionRoutine = null;
        }

        // The collider stays off until UpdateCollisionArming sees the missile far enough from the
        // ignition point, so no trigger fires near the launcher.
        if (MissileCollider != null)
        {
            MissileCollider.enabled = false;
        }

        MissileRigidbody.linearVelocity = Vector3.zero;
        MissileRigidbody.angularVelocity = Vector3.zero;

        SetVisualRenderersEnabled(true);
        ExitFriendlyShield();
        friendlyShieldFrameCounter = 0;

        Owner = data.Owner;
        // With no owner the team is Undefined, which IsFriendlyShield never treats as friendly, so
        // any shield other than the initial one detonates the missile.
        Team = Owner != null ? Owner.Team : Team.Undefined;
        WeaponKey = data.WeaponKey;
        weaponIcon = data.WeaponIcon;
        target = data.Target;

        if (target != null)
        {
            targetRb = target.GetComponent<Rigidbody>();
            targetCollider = target.GetComponent<Collider>();
        }
        else
        {
            targetVelocity = Vector3.zero;
        }

        targetPoint = data.TargetPoint;

        // Capture any shield overlapping the missile origin — this shield is always ignored by the trigger.
        int shieldHits = Physics.OverlapSphereNonAlloc(transform.position, 5f, shieldCandidates, shieldMask);
        if (shieldHits > 0)
        {
            for (int i = 0; i < shieldHits; i++)
            {
                if (shieldCandidates[i].TryGetComponent(out initialShield))
                    break;
            }
        }

        HealthComponent.Initialise();
        // Removing before adding keeps a single subscription when the same instance is launched
        // again.
        HealthComponent.OnDeath -= Explode;
        HealthComponent.OnDeath += Explode;

        if (launchRoutine != null)
        {
            StopCoroutine(launchRoutine);
        }

        launchRoutine = StartCoroutine(LaunchSequence());
    }

    /// <summary>
    /// Gravity is integrated by hand on the transform, one frame at a time: with g of -9.81 over
    /// 0.75 s the missile drops about 2.8 units before ignition.
    /// </summary>
    private System.Collections.IEnumerator LaunchSequence()
    {
        float elapsedFall = 0f;
        float fallVelocity = 0f;

        while (elapsedFall < preLaunchFallDuration)
        {
            elapsedFall += Time.deltaTime;
            fallVelocity += Physics.gravity.y * Time.deltaTime;
            transform.position += fallVelocity * Time.deltaTime * Vector3.up;
            yield return null;
        }

        launchPosition = transform.position;

        float ignitionTimer = 0f;

        if (afterburner && afterburner.exhaustSmoke != null)
            afterburner.exhaustSmoke.Play();

        if (missileAudio && launchSound)
        {
            missileAudio.loop = false;
            missileAudio.PlayOneShot(launchSound);
        }

        // The afterburner follows the acceleration curve over ignitionDuration; with 1.2 s, at 0.6
        // s it receives curve(0.5).
        while (ignitionTimer < ignitionDuration)
        {
            ignitionTimer += Time.deltaTime;

            if (afterburner)
            {
                float t = accelerationCurve.Evaluate(Mathf.Clamp01(ignitionTimer * ignitionDurationInverse));
                afterburner.EvaluateInput(t, 0f, 0f, 0f, 1f, false);
            }

            yield return null;
        }

        // The final call passes flaring true, marking the end of ignition.
        if (afterburner)
            afterburner.EvaluateInput(1f, 0f, 0f, 0f, 1f, true);

        if (missileAudio && flareSound)
        {
            missileAudio.loop = false;
            missileAudio.PlayOneShot(flareSound);
        }

        yield return new WaitForSeconds(flareDelay);

        if (missileAudio != null && flightLoopSound)
        {
            missileAudio.clip = flightLoopSound;
            missileAudio.loop = true;
            missileAudio.Play();
        }

        // Snaps the nose straight at the aim direction before steering starts; this also marks the
        // first non-homing correction as done.
        ImmediateAlignToTarget();
        flareSequenceDone = true;
        launchRoutine = null;
    }

    private void FixedUpdate()
    {
        if (!flareSequenceDone || hasExploded)
            return;

        elapsedLifetime += Time.fixedDeltaTime;

        // Lifetime expiry detonates the missile before any movement in that step.
        if (elapsedLifetime >= lifetime)
        {
            Explode();
            return;
        }

        // After the ramp ends the curve is read at its clamped end, so any lower currentSpeed,
        // such as after friendly-shield dampening, is set back to the curve's final value on the
        // next step.
        if (currentSpeed < maxSpeed)
            currentSpeed = Mathf.Lerp(0f, maxSpeed, accelerationCurve.Evaluate(Mathf.Clamp01(elapsedLifetime * accelerationDurationInverse)));

        UpdateTargeting();

        // Measured before moving; the proximity fuse below uses this pre-move distance.
        float sqrDistanceToTarget = (CurrentTargetPosition - transform.position).sqrMagnitude;

        SteerAndMove();
        UpdateCollisionArming();
        EvaluateAfterburner();

        SpeedUtility.SpeedEventResult speedResult = SpeedUtility.EvaluateSpeedEvents(
            ref speedTracker,
            MissileRigidbody,
            transform,
            Time.fixedDeltaTime,
            SpeedUtility.MissileSpeedSettings);

        if (speedResult.sonicBoom)
        {
            // Only one manager plays the boom, with the demo manager preferred.
            if (demoFlightManager)
                demoFlightManager.TryPlaySonicBoom(transform, sonicBoomConeAngle, forwardOffset);
            else if (arcadePoolManager)
                arcadePoolManager.TryPlaySonicBoom(transform, sonicBoomConeAngle, forwardOffset);
        }

        if (speedResult.rapidSpeedChange && afterburner != null)
            afterburner.EvaluateInput(1f, 0f, 0f, 0f, 1f, true);

        // The fuse is armed once; after that its timer counts down even if the distance grows
        // again.
        if (!proximityFuseActive && sqrDistanceToTarget <= sqrProximity)
        {
            StartProximityFuse(Mathf.Sqrt(sqrDistanceToTarget));
        }
        else if (proximityFuseActive)
        {
            proximityFuseTimer -= Time.fixedDeltaTime;
            if (proximityFuseTimer <= 0f)
                Explode();
        }

        ApplyFriendlyShieldEffects();
    }

    /// <summary>
    /// A destroyed or inactive target is treated as lost, and the missile keeps flying at the last
    /// targetPoint.
    /// </summary>
    private void UpdateTargeting()
    {
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            target = null;
            targetRb = null;
            targetCollider = null;
            targetVelocity = Vector3.zero;
            return;
        }

        // The aim position prefers the Rigidbody's centre of mass, then the collider's bounds
        // centre, then the transform pivot.
        Vector3 currentTargetPosition =
            targetRb != null ? targetRb.worldCenterOfMass :
            targetCollider != null ? targetCollider.bounds.center :
            target.position;

        targetVelocity =
            targetRb != null ? targetRb.linearVelocity :
            Vector3.zero;

        targetPoint = isHoming ?
            currentTargetPosition :
            PredictFuturePosition(transform.position, currentTargetPosition, targetVelocity);
    }

    /// <summary>
    /// Uses the pivot while a target exists and targetPoint after it is lost; this value feeds the
    /// proximity checks only.
    /// </summary>
    private Vector3 CurrentTargetPosition => target != null ? target.position : targetPoint;

    private void SteerAndMove()
    {
        if (isHoming)
            RotateTowardsTarget();
        else
            HandleNonHomingSteering();

        // Velocity is overwritten every step from speed and heading, so external forces on the
        // missile do not carry over.
        MissileRigidbody.linearVelocity = currentSpeed * transform.forward;
    }

    private void ImmediateAlignToTarget()
    {
        Vector3 desiredDirection = DesiredDirection;

        // A near-zero direction leaves the rotation unchanged and the initial-correction flag
        // unset, so non-homing steering tries again next step.
        if (desiredDirection.sqrMagnitude <= 0.0001f)
            return;

        transform.rotation = Quaternion.LookRotation(desiredDirection);
        initialCorrectionApplied = true;
    }

    /// <summary>
    /// Non-homing flight gets at most three corrections: an initial snap, one turn step when speed
    /// first equals maxSpeed, and one turn step once inside proximity range.
    /// </summary>
    private void HandleNonHomingSteering()
    {
        if (!initialCorrectionApplied)
            ImmediateAlignToTarget();

        // Equality holds once the clamped curve input reaches 1 and the curve returns 1, so Lerp
        // yields maxSpeed exactly.
        if (!maxSpeedCorrectionApplied && Mathf.Approximately(currentSpeed, maxSpeed))
        {
            RotateTowardsTarget();
            maxSpeedCorrectionApplied = true;
        }

        if (proximityCorrectionApplied)
            return;

        float sqrDistanceToTarget = (CurrentTargetPosition - transform.position).sqrMagnitude;

        if (sqrDistanceToTarget > sqrProximity)
            return;

        RotateTowardsTarget();
        proximityCorrectionApplied = true;
    }

    /// <summary>
    /// Each call turns at most steeringStrength times the fixed step in degrees: 50 × 0.02 gives 1
    /// degree per step.
    /// </summary>
    private void RotateTowardsTarget()
    {
        Vector3 desiredDirection = DesiredDirection;

        if (desiredDirection.sqrMagnitude <= 0.0001f)
            return;

        // A maxMagnitudeDelta of zero keeps the result a unit vector.
        Vector3 newDirection = Vector3.RotateTowards(
            transform.forward,
            desiredDirection,
            Mathf.Deg2Rad * steeringStrength * Time.fixedDeltaTime,
            0f);

        transform.rotation = Quaternion.LookRotation(newDirection);
    }

    private Vector3 DesiredDirection
    {
        get
        {
            if (isHoming)
                return GetProportionalNavigationDirection();

            Vector3 directionToTarget = targetPoint - transform.position;

            if (directionToTarget.sqrMagnitude <= 0.0001f)
                return transform.forward;

            return directionToTarget.normalized;
        }
    }

    /// <summary>
    /// Velocity always lies along the nose here, so localV.y is about 0 and pitch usually comes out
    /// as 0.5.
    /// </summary>
    private void EvaluateAfterburner()
    {
        if (afterburner == null || MissileRigidbody == null)
            return;

        Vector3 localV = transform.InverseTransformDirection(MissileRigidbody.linearVelocity);
        Vector3 throttleDirection = localV.sqrMagnitude > 0f ? localV.normalized : Vector3.forward;

        afterburner.EvaluateInput(
            normalizedSpeed: SpeedUtility.Speed.InverseLerp(currentSpeed),
            yaw: 0f,
            roll: 0f,
            pitch: (throttleDirection.y + 1f) * 0.5f,
            intensityMultiplier: 1f,
            flaring: false);
    }

    /// <summary>
    /// Time to go is the distance divided by the closing speed, floored at 0.1. For a target 100
    /// units away moving (20,0,0) against a missile at (0,0,200), that is about 0.5 s, so the aim
    /// leads by about 10 units along x.
    /// </summary>
    private Vector3 PredictFuturePosition(Vector3 origin, Vector3 targetPosition, Vector3 tVelocity)
    {
        return targetPosition + tVelocity * ((targetPosition - origin).magnitude / Mathf.Max((tVelocity - MissileRigidbody.linearVelocity).magnitude, 0.1f));
    }

    /// <summary>
    /// Proportional navigation: the line-of-sight rate and the closing speed give a lateral
    /// acceleration N·Vc·(ω × v̂), applied for one fixed step to get the next heading.
    /// </summary>
    private Vector3 GetProportionalNavigationDirection()
    {
        Vector3 relativePosition = targetPoint - transform.position;
        if (relativePosition.sqrMagnitude <= 0.0001f)
            return transform.forward;

        float rangeToTarget = relativePosition.magnitude;
        Vector3 lineOfSight = relativePosition / rangeToTarget;

        Vector3 currentVelocity = MissileRigidbody != null ? MissileRigidbody.linearVelocity : currentSpeed * transform.forward;
        float currentSpeedMagnitude = currentVelocity.magnitude;

        // Below 0.1 units per second there is no usable heading, so the missile aims straight down
        // the line of sight.
        if (currentSpeedMagnitude <= 0.1f)
            return lineOfSight;

        Vector3 relativeVelocity = targetVelocity - currentVelocity;
        float closingSpeed = -Vector3.Dot(relativeVelocity, lineOfSight);

        // When the range is opening, navigation is dropped and the missile points directly at the
        // target.
        if (closingSpeed <= 0f)
            return lineOfSight;

        // The line-of-sight rate is r × v_rel / r², with r² floored to avoid dividing by zero at
        // contact.
        Vector3 angularVelocity = Vector3.Cross(relativePosition, relativeVelocity) / Mathf.Max(rangeToTarget * rangeToTarget, 0.0001f);
        Vector3 accelerationCommand = navigationConstant * closingSpeed * Vector3.Cross(angularVelocity, currentVelocity / currentSpeedMagnitude);

        Vector3 predictedVelocity = currentVelocity + accelerationCommand * Time.fixedDeltaTime;
        if (predictedVelocity.sqrMagnitude <= 0.0001f)
            return lineOfSight;

        Vector3 steeringDirection = predictedVelocity.normalized;

        // A heading more than 90 degrees off the line of sight falls back to the line of sight.
        if (Vector3.Dot(steeringDirection, lineOfSight) <= 0f)
            return lineOfSight;

        return steeringDirection;
    }

    /// <summary>
    /// The timer is the time to cover the current distance at the current speed: 5 units at 250
    /// gives 0.02 s, one default fixed step. A zero distance detonates at once.
    /// </summary>
    private void StartProximityFuse(float distanceToTarget)
    {
        proximityFuseActive = true;
        proximityFuseTimer = distanceToTarget / Mathf.Max(currentSpeed, 0.1f);

        if (proximityFuseTimer <= 0f)
            Explode();
    }

    /// <summary>
    /// Safe to call from any trigger more than once; only the first call after a Launch acts.
    /// </summary>
    private void Explode()
    {
        if (hasExploded)
            return;

        ExitFriendlyShield();

        hasExploded = true;
        // Clearing flareSequenceDone also stops FixedUpdate, even if hasExploded were reset.
        flareSequenceDone = false;

        HealthComponent.OnDeath -= Explode;

        if (MissileCollider != null)
        {
            MissileCollider.enabled = false;
        }

        if (launchRoutine != null)
        {
            StopCoroutine(launchRoutine);
            launchRoutine = null;
        }

        if (postExplosionRoutine != null)
        {
            StopCoroutine(postExplosionRoutine);
        }

        proximityFuseActive = false;

        // Unregistering happens before the effects play, so managers stop tracking the missile as
        // soon as it detonates.
        if (demoFlightManager != null)
            demoFlightManager.UnregisterMissile(this);
        if (arcadePoolManager != null)
            arcadePoolManager.UnregisterMissile(this);

        MissileRigidbody.linearVelocity = Vector3.zero;
        MissileRigidbody.angularVelocity = Vector3.zero;

        SetVisualRenderersEnabled(false);

        if (demoFlightManager != null)
            demoFlightManager.PlayExplosion(transform.position);
        else if (arcadePoolManager != null)
            arcadePoolManager.TryPlayExplosion(transform.position);
        if (missileAudio != null)
            missileAudio.Stop();

        int numHits = Physics.OverlapSphereNonAlloc(transform.position, explosionRadius, explosionHits, damageMask);

        // Falloff example with radius 10: the inner radius is 5, so at 7.5 units the multiplier is
        // Lerp(1, 0.5, 0.5) = 0.75, giving 75 damage. Distance is measured to the health
        // component's transform, and beyond the radius the multiplier is clamped to 0.5.
        float innerExplosionRadius = explosionRadius * 0.5f;
        float innerExplosionRadiusSquared = innerExplosionRadius * innerExplosionRadius;
        damagedHealthComponents.Clear();

        for (int i = 0; i < numHits; i++)
        {
            Collider hit = explosionHits[i];
            if (hit == null)
                continue;

            // A collider without a health component falls back to its direct parent only.
            if (!hit.TryGetComponent(out TestHealthComponent healthComponent))
                healthComponent = hit.transform.parent != null ? hit.transform.parent.GetComponent<TestHealthComponent>() : null;

            // Skips the missile's own health and any component already damaged, so targets with
            // several colliders take damage once.
            if (healthComponent == null || healthComponent == HealthComponent || damagedHealthComponents.Contains(healthComponent))
                continue;

            // Knockback applies only when the hit collider's own GameObject has a Rigidbody.
            if (hit.TryGetComponent(out Rigidbody rb) && rb != MissileRigidbody)
                KnockbackUtility.ApplyExplosionForce(rb, KnockbackStrength.Heavy, transform.position, explosionRadius);

            float sqrDistance = (healthComponent.transform.position - transform.position).sqrMagnitude;
            float damageMultiplier = sqrDistance <= innerExplosionRadiusSquared ? 1f : Mathf.Lerp(1f, 0.5f, Mathf.Clamp01((Mathf.Sqrt(sqrDistance) - innerExplosionRadius) / innerExplosionRadius));
            int scaledDamage = Mathf.RoundToInt(damage * damageMultiplier);
            // A rounded damage of 0 skips both the request and the record in the damaged list.
            if (scaledDamage <= 0)
                continue;

            healthComponent.ModifyHealth(new TestHealthModificationRequest(
                HealthModificationType.Damage,
                scaledDamage,
                transform.position,
                Owner,
                WeaponKey,
                weaponIcon));

            damagedHealthComponents.Add(healthComponent);
        }

        postExplosionRoutine = StartCoroutine(DisableAfterPostExplosionLinger());
    }

    /// <summary>
    /// Returns early once enabled, so the arming distance check stops after the collider turns on.
    /// </summary>
    private void UpdateCollisionArming()
    {
        if (!MissileCollider || MissileCollider.enabled)
            return;

        float minimumDistance = explosionRadius * MinimumCollisionArmingDistanceMultiplier;
        // A non-positive explosion radius arms the collider on the first flight step.
        if (minimumDistance <= 0f)
        {
            MissileCollider.enabled = true;
            return;
        }

        if ((transform.position - launchPosition).sqrMagnitude >= minimumDistance * minimumDistance)
            MissileCollider.enabled = true;
    }

    // === FRIENDLY SHIELD HANDLING ===

    private bool IsFriendlyShield(Shield shield)
    {
        return shield != null && Team != Team.Undefined && shield.Team == Team;
    }

    /// <summary>
    /// Subscribing to deactivation lets the missile drop its reference when the shield turns off
    /// while it is inside.
    /// </summary>
    private void EnterFriendlyShield(Shield shield)
    {
        if (shield == null)
            return;

        activeFriendlyShield = shield;
        friendlyShieldFrameCounter = 0;
        activeFriendlyShield.OnShieldDeactivated += HandleFriendlyShieldDeactivated;
    }

    /// <summary>
    /// Always resets the heal counter, even when no shield is held.
    /// </summary>
    private void ExitFriendlyShield()
    {
        if (activeFriendlyShield == null)
        {
            friendlyShieldFrameCounter = 0;
            return;
        }

        activeFriendlyShield.OnShieldDeactivated -= HandleFriendlyShieldDeactivated;
        activeFriendlyShield = null;
        friendlyShieldFrameCounter = 0;
    }

    private void HandleFriendlyShieldDeactivated()
    {
        if (activeFriendlyShield == null)
            return;

        ExitFriendlyShield();
    }

    // Called once per FixedUpdate — while inside a friendly shield, dampens motion and
    // heals the missile every FriendlyShieldHealIntervalFrames.
    private void ApplyFriendlyShieldEffects()
    {
        if (activeFriendlyShield == null || MissileRigidbody == null)
            return;

        // Dampening is applied after movement, so it affects the Rigidbody for the rest of the
        // step until SteerAndMove rewrites the velocity.
        MissileRigidbody.linearVelocity *= FriendlyShieldDampenFactor;
        MissileRigidbody.angularVelocity *= FriendlyShieldDampenFactor;
        currentSpeed *= FriendlyShieldDampenFactor;

        friendlyShieldFrameCounter++;
        // The counter counts fixed steps: healing happens on every fifth one.
        if (friendlyShieldFrameCounter < FriendlyShieldHealIntervalFrames)
            return;
        friendlyShieldFrameCounter = 0;

        if (HealthComponent != null && !HealthComponent.IsDead)
        {
            HealthComponent.ModifyHealth(new TestHealthModificationRequest(
                HealthModificationType.Heal,
                1,
                transform.position,
                Owner,
                WeaponKey,
                weaponIcon));
        }
    }

    /// <summary>
    /// Only fires once the collider is armed. Non-shield colliders are ignored, the launch shield
    /// is ignored, friendly shields are recorded, and any other shield detonates the missile.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!other.TryGetComponent(out Shield encounteredShield))
            return;

        if (encounteredShield == initialShield)
            return;

        if (IsFriendlyShield(encounteredShield))
        {
            // Just crossed into / re-entering a friendly shield — record it and let
            // ApplyFriendlyShieldEffects handle dampening per frame inside the radius.
            if (activeFriendlyShield == encounteredShield)
                return;

            ExitFriendlyShield();
            EnterFriendlyShield(encounteredShield);
            return;
        }

        // Releases the shield subscription before detonation, although Explode also exits the
        // shield.
        ExitFriendlyShield();
        Explode();
    }

    // Only needed to detect leaving a friendly shield.
    private void OnTriggerExit(Collider other)
    {
        // Leaving the tracked shield ends dampening and healing; exits from other shields are
        // ignored.
        if (activeFriendlyShield == null)
            return;

        if (!other.TryGetComponent(out Shield exitedShield))
            return;

        if (exitedShield != activeFriendlyShield)
            return;

        ExitFriendlyShield();
    }

    /// <summary>
    /// Red shows the blast radius and yellow shows the proximity fuse range, both around the
    /// current position.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, proximityTriggerDistance);
    }

    /// <summary>
    /// Deactivation triggers OnDisable, which finishes the pooled cleanup.
    /// </summary>
    private System.Collections.IEnumerator DisableAfterPostExplosionLinger()
    {
        float lingerDuration = Mathf.Max(0f, postExplosionLingerDuration);
        if (lingerDuration > 0f)
            yield return new WaitForSeconds(lingerDuration);

        postExplosionRoutine = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// An assigned non-empty array is kept as is. Otherwise all child renderers are scanned,
    /// including those on inactive children.
    /// </summary>
    private void CacheVisualRenderersIfNeeded()
    {
        if (visualRenderers != null && visualRenderers.Length > 0)
            return;

        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        List<Renderer> cachedRenderers = new List<Renderer>(renderers.Length);

        foreach (Renderer renderer in renderers)
        {
            if (renderer == null || renderer is ParticleSystemRenderer)
                continue;

            cachedRenderers.Add(renderer);
        }

        visualRenderers = cachedRenderers.ToArray();
    }

    /// <summary>
    /// Caches first, so it works even when it runs before Awake's cache.
    /// </summary>
    private void SetVisualRenderersEnabled(bool isEnabled)
    {
        CacheVisualRenderersIfNeeded();

        foreach (Renderer renderer in visualRenderers)
        {
            if (renderer != null)
                renderer.enabled = isEnabled;
        }
    }
}
