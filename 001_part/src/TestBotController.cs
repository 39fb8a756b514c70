/*
 * Drives a computer-controlled plane that picks a target, chooses a combat state, steers, selects
 * weapons and fires. Update runs on two timers: every decisionCooldown seconds, or at once when
 * the target is missing or inactive, it advances the state machine and then rescores targets.
 * Every evalCD seconds it turns the current navigation target into desiredDirection, re-rates
 * weapons on a slower timer, and handles firing. FixedUpdate turns the plane toward
 * desiredDirection and applies thrust each physics step, and tries a boost at most once per
 * evaluation tick. Per-state movement settings come from a factory in Start, and every state
 * change passes through TrySetState, which enforces dwell times and re-entry cooldowns.
 */
using System;
using System.Collections.Generic;
using CustomMath;
using UnityEngine;
using Random = UnityEngine.Random;

public class TestBotController : TestController
{
    /// <summary>
    /// Shared by every bot instance as the result buffer for the nearby-enemy overlap query;
    /// colliders past its 32 slots are not reported.
    /// </summary>
    private static readonly Collider[] enemyDetectBuffer = new Collider[32];

    [Header("Target Scoring")]
    [Tooltip("Penalty applied to enemies that are currently not firing, making active threats more attractive targets.")]
    public float notFiringPenalty = 7500f;

    [Tooltip("Maximum squared distance contribution considered when scoring potential targets so HP weights stay meaningful.")]
    public float maxDistanceScore = 250000;

    [Header("Behaviour Settings")]
    [SerializeField] private float decisionCooldown = 3f;
    [SerializeField, Tooltip("Seconds between weapon evaluation checks.")]
    private float weaponEvalInterval = 1f;
    [SerializeField, Tooltip("Preferred maximum range for close-quarters shield engagements.")]
    private float shieldCloseRangePreference = 220f;
    [SerializeField, Tooltip("Distance required from the nearest enemy before abandoning a flee state.")]
    private float safeDistanceThreshold = 450f;

    [Header("Target Accuracy")]
    [SerializeField, Range(0f, 1f), Tooltip("Chance that the bot reports the accurate target position when queried.")]
    private float accuracyRate = 0.25f;
    [SerializeField, Tooltip("Maximum radius to offsetRadius the reported position when accuracy checks fail.")]
    private float accuracyOffset = 40f;
    /// <summary>
    /// Multiplies the squared HP ratio of a lifeline; a full-health lifeline adds 100 to its score,
    /// which is small next to distance terms of up to 250000.
    /// </summary>
    public float lifelineHPWeight = 100f;
    /// <summary>
    /// Same as lifelineHPWeight but for enemy planes: full health adds 150, half health adds 37.5.
    /// </summary>
    public float controllerHPWeight = 150f;
    public string botName = "Bot";

    private float nextTargetScanTime;
    private float nextWeaponEvaluationTime;
    /// <summary>
    /// Earliest time a rocket weapon may be chosen or fired; pushed forward by
    /// missileLaunchInterval after each launch.
    /// </summary>
    private float nextAllowedMissileFireTime;
    /// <summary>
    /// Set when missile fire starts so that HandleMissileFireRestriction, run right after in the
    /// same tick, stops the launch again.
    /// </summary>
    private bool missileFirePendingStop;
    /// <summary>
    /// Time the current state was entered; TrySetState compares against it to enforce minimum dwell
    /// times.
    /// </summary>
    private float currentStateEnterTime;
    private BotCombatState currentState = BotCombatState.Idle;
    /// <summary>
    /// The ally lifeline being guarded; ApplyStateEntry clears it whenever any other state is
    /// entered.
    /// </summary>
    private TestLifeline defendShieldTarget;

    private UnityEngine.Transform target;
    /// <summary>
    /// Health and lifeline fields are replaced together with target in FindOptimalTarget;
    /// targetLifeline is null when the target is a plane.
    /// </summary>
    private TestHealthComponent targetHealth;
    private TestLifeline targetLifeline;

    private const float DefaultAdvanceDistance = 100f;
    private const float WeaponSwitchScoreBias = 0.1f;
    private const float WeaponBetterScoreTolerance = 0.05f;
    /// <summary>
    /// A weapon counts as out of range only beyond 105% of its range, e.g. past 420 units for a
    /// 400-unit weapon.
    /// </summary>
    private const float WeaponRangeBuffer = 1.05f;
    /// <summary>
    /// Seconds of travel used to place the path steering point; IsHPLow also multiplies MaxHP by
    /// this value, making 25% the low-health line.
    /// </summary>
    private const float lookAheadTime = 0.25f;

    private Vector3 desiredDirection = Vector3.forward;
    /// <summary>
    /// Navigation node the bot is believed to occupy; -1 means unknown, and then path steering is
    /// skipped and the raw target position is used.
    /// </summary>
    private int cachedSelfNodeIndex = -1;
    /// <summary>
    /// Memo of node data keyed by node index, filled by TryGetNodeInfo; entries are only added,
    /// never removed.
    /// </summary>
    private readonly Dictionary<int, CachedNodeInfo> cachedNodeData = new();

    [Header("Weapon Restrictions")]
    [SerializeField, Tooltip("Seconds between missile launches.")]
    private float missileLaunchInterval = 60f;

    /// <summary>
    /// Movement settings per combat state, filled from the factory in Start; states without an
    /// entry fall back to plain path direction.
    /// </summary>
    private readonly Dictionary<BotCombatState, StateMovementConfig> stateMovementConfigs = new();
    /// <summary>
    /// Holds, per state, the time before which that state may not be re-entered without force.
    /// </summary>
    private readonly Dictionary<BotCombatState, float> stateCooldownTimers = new();
    private const float MinimumContainmentPadding = 0.1f;
    /// <summary>
    /// Either 1 or -1; picks the side for orbiting, strafing and sway, and is re-rolled on entering
    /// a state with noticeable lateral strength.
    /// </summary>
    private int strafeDirection = 1;

    /// <summary>
    /// Node data captured once per node, with padding and padded bounds worked out at capture time.
    /// </summary>
    private struct CachedNodeInfo
    {
        public Bounds Bounds;
        public Bounds ExpandedBounds;
        public IReadOnlyList<int> Neighbours;
        public bool HasBounds;
        public float ContainmentPadding;
        public int LayerIndex;
        public Bounds LayerBounds;
    }

    /// <summary>
    /// True at or below a quarter of max HP, e.g. 50 or less out of 200.
    /// </summary>
    private bool IsHPLow() => HealthComponent.CurrentHP <= HealthComponent.MaxHP * lookAheadTime;

    private bool MissileReady => Time.time >= nextAllowedMissileFireTime;
    private bool IsMissileWeapon(TestWeapon weapon) =>
        weapon != null && weapon.ammoClass == AmmoClass.Rocket;
    /// <summary>
    /// base.Start runs first, before this bot's handlers are initialized and its state configs are
    /// built; the configs must exist before ApplyStateEntry, which reads the throttle from them.
    /// </summary>
    protected override void Start()
    {
        gameObject.name = botName;
        base.Start();
        WeaponHandler.Initialize(this);
        ResonanceHandler.Initialize();
        hasInitialized = true;
        InitializeStateMovementConfigs();

        currentTime = Time.time;
        // Random offsets on every timer keep bots that spawn together from scanning, re-rating
        // weapons and evaluating on the same frame.
        nextTargetScanTime = currentTime + Random.Range(0f, decisionCooldown);
        nextWeaponEvaluationTime = currentTime + Random.Range(0f, weaponEvalInterval);
        // The first missile becomes available at a random time up to missileLaunchInterval after
        // spawning.
        nextAllowedMissileFireTime = currentTime + Random.Range(0f, missileLaunchInterval);
        currentStateEnterTime = currentTime;
        evalTime = currentTime + Random.Range(0f, evalCD);
        // Applies Idle's entry settings, such as its throttle, if the factory defined them.
        ApplyStateEntry(currentState);
    }
    
    /// <summary>
    /// Rotation and thrust run each physics step; TryBoost runs once and then waits until Update
    /// clears hasTriedBoost at the next evaluation tick.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (!hasInitialized) return;

        ApplyRotation();
        ApplyForwardThrust();

        if (!hasTriedBoost)
        {
            TryBoost();
            hasTriedBoost = true;
        }
    }
    
    private const float evalCD = 0.2f;
    private float evalTime = 0f;
    private float currentTime = 0f;
    private bool hasTriedBoost = false;
    private void Update()
    {
        if (!hasInitialized) return;
        currentTime = Time.time;
        // A lost or deactivated target triggers an immediate rescan instead of waiting for the
        // decision timer.
        if (currentTime >= nextTargetScanTime || target == null || !target.gameObject.activeSelf)
        {
            // The state machine runs before the rescan, so it judges the previous target; if it
            // drops a dead target, FindOptimalTarget picks a replacement in this same call.
            EvaluateStateMachine();
            FindOptimalTarget();
            nextTargetScanTime = currentTime + decisionCooldown;
        }

        if (currentTime >= evalTime)
        {
            // The navigation target is the guarded ally lifeline in DefendAllyShield and the
            // chosen enemy otherwise; with none, the bot steers 100 units straight ahead.
            Vector3 navigationTarget = GetSteeringTarget(GetNavigationTarget());
            desiredDirection = ResolveDesiredDirection(navigationTarget);
            if (currentTime > nextWeaponEvaluationTime)
            {
                EvaluateWeaponChoice();
                nextWeaponEvaluationTime = Time.time + weaponEvalInterval;
            }

            // Firing is checked before the missile restriction, so a missile launch started here
            // is stopped again by the next call in the same tick.
            ShootAtTargetWithinLineOfSight();
            HandleMissileFireRestriction();
            evalTime = currentTime + evalCD;
            // Lets FixedUpdate try one boost decision for this new evaluation.
            hasTriedBoost = false;
        }

    }

    private void InitializeStateMovementConfigs()
    {
        // Factory defaults are copied into the existing dictionary, and cooldown timers are then
        // seeded from the copied configs.
        stateMovementConfigs.Clear();

        var defaultConfigs = TestBotMovementConfigFactory.CreateDefaultConfigs(shieldCloseRangePreference);

        foreach (var kvp in defaultConfigs)
            stateMovementConfigs[kvp.Key] = kvp.Value;

        TestBotMovementConfigFactory.InitializeCooldowns(stateCooldownTimers, stateMovementConfigs);
    }

    /// <summary>
    /// Stamps the entry time for dwell checks, keeps or clears the guarded lifeline, and resets
    /// throttle and strafe side from the new state's config; with no config only the first two
    /// happen.
    /// </summary>
    private void ApplyStateEntry(BotCombatState state)
    {
        currentStateEnterTime = Time.time;

        if (state != BotCombatState.DefendAllyShield)
        {
            defendShieldTarget = null;
        }
        else if (defendShieldTarget == null)
        {
            // TryEnterDefendShield sets defendShieldTarget before switching, so this search is
            // only a backup when the state is entered without one.
            defendShieldTarget = FindNearestActiveAllyLifeline();
        }
        if (!stateMovementConfigs.TryGetValue(state, out StateMovementConfig config)) return;
        throttle = config.throttle;
        if (config.lateralStrength <= 0.01f) return;
        // States with lateral strength of 0.01 or less keep the previous strafe side.
        strafeDirection = Random.value >= 0.5f ? 1 : -1;
    }

    public override void SetSpawnNavigationNode(int nodeIndex)
    {
        base.SetSpawnNavigationNode(nodeIndex);
        // Seeds the node tracker used by path steering; the lookup below only warms the node cache
        // and its result is discarded.
        cachedSelfNodeIndex = nodeIndex;

        if (nodeIndex >= 0)
        {
            TryGetNodeInfo(nodeIndex, out _);
        }
    }

    /// <summary>
    /// Scores every living enemy plane and lifeline and keeps the lowest score. Example: a firing
    /// plane 300 units away at full HP scores 90000 + 150 = 90150, and 97650 if not firing; a
    /// lifeline 400 units away at half HP scores 160000 + 25 = 160025, so the plane wins.
    /// </summary>
    private void FindOptimalTarget()
    {
        float bestScore = float.MaxValue;
        Vector3 origin = transform.position;
        Transform best = null;
        TestLifeline bestLifeline = null;
        TestController bestController;
        TestHealthComponent bestHealth = null;

        foreach (var controller in enemyControllers)
        {
            // Dead enemies are skipped; if every candidate is dead, target and its companions all
            // become null.
            if (controller.HealthComponent.IsDead) continue;

            Vector3 delta = controller.transform.position - origin;
            float distanceScore = Mathf.Min(delta.sqrMagnitude, maxDistanceScore);

            float hpRatio = (float)controller.HealthComponent.CurrentHP /
                            (float)controller.HealthComponent.MaxHP;
            float hpScore = Mathf.Pow(hpRatio, 2) * controllerHPWeight;

            float score = distanceScore + hpScore;
            if (!controller.WeaponHandler.IsFiringWeapon)
                score += notFiringPenalty;

            if (score < bestScore)
            {
                bestScore = score;
                best = controller.transform;
                bestController = controller;
                bestHealth = controller.HealthComponent;
                bestLifeline = null;
            }
        }

        // Lifelines are scored after planes and must score strictly lower to win, so a tie keeps
        // the plane; lifelines get no not-firing penalty.
        foreach (var lifeline in enemyLifelines)
        {
            if (lifeline.HealthComponent.IsDead) continue;

            Vector3 delta = lifeline.transform.position - origin;
            float distanceScore = Mathf.Min(delta.sqrMagnitude, maxDistanceScore);

            float hpRatio = (float)lifeline.HealthComponent.CurrentHP /
                            (float)lifeline.HealthComponent.MaxHP;
            float hpScore = Mathf.Pow(hpRatio, 2) * lifelineHPWeight;

            float score = distanceScore + hpScore;
            // Equal scores also skip, so the earlier candidate stays.
            if (score >= bestScore) continue; //if current target is better, skip

            bestScore = score;
            best = lifeline.transform;
            bestLifeline = lifeline;
            bestHealth = lifeline.HealthComponent;
            bestController = null;
        }

        targetHealth = bestHealth;
        target = best;
        targetLifeline = bestLifeline;
    }

    private Vector3 GetSteeringTarget(Transform navigationTarget)
    {
        // With no target the bot keeps flying forward, aiming 100 units ahead of its nose.
        if (navigationTarget == null)
            return transform.position + transform.forward * DefaultAdvanceDistance;

        Vector3 targetPosition = navigationTarget.position;

        // A failed path check, such as being within 1 unit of the target or having no tracked
        // node, falls back to the raw target position.
        if (NavMapPathfinder != null && TryGetPathSteeringPoint(targetPosition, out Vector3 steeringPoint))
            return steeringPoint;

        return targetPosition;
    }

    private Transform GetNavigationTarget()
    {
        if (currentState == BotCombatState.DefendAllyShield && defendShieldTarget != null)
            return defendShieldTarget.transform;

        return target;
    }

    /// <summary>
    /// Blends the raw heading to the steering target with a tactical heading from the state's
    /// movement config; guarding an ally shield and rushing an enemy shield bypass the blend.
    /// Throttle is also adjusted here as a side effect.
    /// </summary>
    private Vector3 ResolveDesiredDirection(Vector3 steeringTarget)
    {
        Vector3 origin = transform.position;
        Vector3 baseDirection = steeringTarget - origin;

        // Already on the steering point, so keep the current nose direction.
        if (baseDirection.sqrMagnitude <= 0.0001f)
            return transform.forward;

        if (currentState == BotCombatState.DefendAllyShield && defendShieldTarget != null)
        {
            Vector3 toDefendTarget = defendShieldTarget.transform.position - origin;
            float closeDistance = toDefendTarget.magnitude;

            // Beyond the orbit radius the bot flies straight at the guarded lifeline.
            if (closeDistance > shieldCloseRangePreference)
            {
                return closeDistance > 0.0001f ? toDefendTarget / closeDistance : baseDirection.normalized;
            }

            Vector3 toCenter = closeDistance > 0.0001f ? toDefendTarget / closeDistance : transform.forward;
            // The cross product with world up gives a horizontal sideways vector; it is zero when
            // the lifeline is straight above or below, hence the transform.right fallback.
            Vector3 sideways = Vector3.Cross(Vector3.up, toCenter);
            if (sideways.sqrMagnitude <= 0.0001f)
                sideways = transform.right;

            sideways.Normalize();

            const float orbitBlend = 0.75f;

            // Mostly sideways with a small inward pull: 0.75 sideways against 0.1 inward points
            // about 7.6 degrees toward the lifeline, giving a slowly tightening circle in
            // strafeDirection's sense.
            Vector3 blended = orbitBlend * strafeDirection * sideways
                              + 0.1f * toCenter;

            return blended.normalized;
        }
        Transform navigationTarget = GetNavigationTarget();
        if (navigationTarget == null || !stateMovementConfigs.TryGetValue(currentState, out StateMovementConfig motionConfig))
            return baseDirection.normalized;

        Vector3 targetPosition = navigationTarget.position;

        Vector3 toTarget = targetPosition - origin;
        float distanceSqr = toTarget.sqrMagnitude;
        if (distanceSqr <= 0.0001f)
            return baseDirection.normalized;

        float distance = Mathf.Sqrt(distanceSqr);

        // While the target's shield must be pushed through, the bot heads straight at it and skips
        // both the throttle update and the tactical blend.
        if(ShouldForceShieldRush()) return toTarget / distance;
        // plane combat uses more precise throttle
        if (currentState != BotCombatState.Flee)
        {
            // In Flee the throttle stays at the value set on state entry instead of being
            // range-controlled.
            UpdateThrottleUnified(motionConfig, distance);
        }

        Vector3 tacticalDirection = ResolveMovementDirective(motionConfig,baseDirection, toTarget, distance);

        // Fallback: if no tactical direction, use path navigation instead of tactic target direction
        if (tacticalDirection.sqrMagnitude <= 0.0001f)
            return baseDirection.normalized;
        
        // 60% tactical and 40% path; t lies inside 0..1, so unclamped interpolation gives the same
        // result as Lerp here.
        Vector3 blendedDirection = Vector3.LerpUnclamped(
            baseDirection.normalized,
            tacticalDirection.normalized,
            0.6f);

        return blendedDirection.normalized;
    }

    /// <summary>
    /// Nudges throttle toward a value that closes or opens the gap to a preferred distance.
    /// Example: MinRange 200 and MaxRange 400 give a midpoint of 300; with weapon range 500 the
    /// preferred distance is Lerp(500, 300, 0.7) = 360; at 540 units the error is 180/360 = 0.5, so
    /// the desired throttle is the config throttle plus 0.25, clamped to 0..1.
    /// </summary>
    private void UpdateThrottleUnified(StateMovementConfig config, float distance)
    {
        // Get weapon range
        TestWeapon equippedWeapon = WeaponHandler.SelectedWeapon;
        // With no configured max range, the current distance stands in, so a weaponless bot aims
        // to hold its present spacing.
        float configMaxRange = config.MaxRange > 0f ? config.MaxRange : distance;
        float weaponRange = equippedWeapon != null ? equippedWeapon.range : configMaxRange;
        // Despite its name this is the midpoint of the configured band; when both bounds are zero
        // or less, the weapon range alone sets the preferred distance.
        float minRange = (config.MinRange + config.MaxRange) * 0.5f; // Use midpoint as minimum
        
        // Target distance should be configured midpoint and weapon range
        // Use 70% of the way toward weapon range to stay well within optimal firing range
        float targetDistance = Mathf.Lerp(weaponRange, minRange > 0 ? minRange : weaponRange, 0.7f);
        
        // Fallback: if no valid target distance, use configured max range
        if (targetDistance <= 0.0001f)
            targetDistance = Mathf.Max(configMaxRange, 1f);

        float rangeDelta = distance - targetDistance;
        float normalizedError = Mathf.Clamp(rangeDelta / targetDistance, -1f, 1f);
        
        float desiredThrottle = Mathf.Clamp01(config.throttle + normalizedError * 0.5f);
        // The plane's acceleration stat applies when speeding up and its deceleration stat when
        // slowing; Lerp clamps the step, so a large factor snaps straight to the desired throttle.
        float accel = (throttle < desiredThrottle)
            ? PlaneStatsHandler.acceleration
            : PlaneStatsHandler.deceleration;
        throttle = Mathf.Lerp(throttle, desiredThrottle, Time.deltaTime * accel);
    }

    /// <summary>
    /// Builds a local frame, with forward toward the target and right horizontal, and lets the
    /// config's directive type turn it into a heading. Hold and any unlisted type return the path
    /// direction unchanged.
    /// </summary>
    private Vector3 ResolveMovementDirective(
        StateMovementConfig config,
        Vector3 pathOffset,
        Vector3 toTarget,
        float distance)
    {
        Vector3 forward = distance > 0.0001f ? toTarget / distance : transform.forward;
        Vector3 right = Vector3.Cross(Vector3.up, forward);

        // Directly above or below the target the cross product vanishes, so the plane's own right
        // is used instead.
        if (right.sqrMagnitude <= 0.0001f)
            right = transform.right;

        right.Normalize();

        Vector3 tacticalDirection = pathOffset;

        switch (config.directiveType)
        {
            case MovementDirectiveType.Hold:
                tacticalDirection = pathOffset;
                break;

            case MovementDirectiveType.Advance:
                tacticalDirection = ResolveAdvanceDirective(config, forward, right, distance);
                break;

            case MovementDirectiveType.Orbit:
                tacticalDirection = ResolveOrbitDirective(config, forward, right, distance);
                break;

            case MovementDirectiveType.StrafeRun:
                tacticalDirection = ResolveStrafeRunDirective(config, forward, right, distance);
                break;

            case MovementDirectiveType.Flee:
                tacticalDirection = ResolveFleeDirective( forward, right);
                break;
        }

        // Sway adds a sine wobble along right, scaled by amplitude and signed by strafeDirection,
        // on top of any directive.
        if (config.swayAmplitude > 0f)
        {
            tacticalDirection +=
                config.swayAmplitude *
                Mathf.Sin(Time.time * config.swayFrequency) *
                strafeDirection *
                right;
        }

        return tacticalDirection;
    }

    /// <summary>
    /// Without a preferred range the bot charges with a small fixed drift. Too close, it backs off
    /// with a little sideways motion; too far, it closes with half lateral strength; inside the
    /// band it is mostly sideways with only a 0.1 forward bias.
    /// </summary>
    private Vector3 ResolveAdvanceDirective(StateMovementConfig config, Vector3 forward, Vector3 right, float distance)
    {
        if (!config.HasPreferredRange)
            return forward + 0.1f * config.lateralStrength * right;

        if (distance < config.MinRange )
            return -forward + 0.25f * config.lateralStrength * strafeDirection * right;

        if (distance > config.MaxRange)
            return forward + 0.5f * config.lateralStrength * strafeDirection * right;

        return forward * 0.1f + config.lateralStrength * strafeDirection * right;
    }
    
    /// <summary>
    /// The radial part is -1 inside MinRange, +1 beyond MaxRange and 0 inside the band, so within
    /// the band the bot only circles, with a slight climb or dive set by strafeDirection.
    /// </summary>
    private Vector3 ResolveOrbitDirective(StateMovementConfig config, Vector3 forward, Vector3 right, float distance)
    {
        float minRange = config.MinRange;
        float maxRange = config.MaxRange;

        // Calculate radial adjustment to maintain distance
        float radialStrength = 0f;

        if (distance < minRange)
            radialStrength = -1f; // Move backward
        else if (distance > maxRange)
            radialStrength = 1f; // Move forward

        // Tangential component for orbiting
        Vector3 tangentialComponent = config.lateralStrength * strafeDirection * right;

        // Radial component for maintaining distance
        Vector3 radialComponent = forward * radialStrength;

        // Add vertical component for 3D orbiting
        Vector3 verticalComponent = 0.05f * strafeDirection * Vector3.up;

        return tangentialComponent + radialComponent + verticalComponent;
    }
    
    /// <summary>
    /// Unlike Orbit there is no neutral band: inside MinRange it pulls away, anywhere else it
    /// charges, so passes alternate, with a slight constant descent.
    /// </summary>
    private Vector3 ResolveStrafeRunDirective(StateMovementConfig config,  Vector3 forward, Vector3 right, float distance)
    {
        float minRange = config.MinRange;

        // Tangential strafing component
        Vector3 tangentialComponent = config.lateralStrength * strafeDirection * right;

        // Radial component for distance control
        float radialStrength = distance < minRange ? -1f : 1f;
        Vector3 radialComponent = forward * radialStrength;

        // Slight downward component for "strafe run" feel
        Vector3 verticalComponent = Vector3.down * 0.05f;

        return tangentialComponent + radialComponent + verticalComponent;
    }

    /// <summary>
    /// Away from the target with a sideways bias and a fixed climb added after the lateral part.
    /// </summary>
    private Vector3 ResolveFleeDirective(Vector3 forward, Vector3 right)
    {
        // For Flee, we want to move away from the target (opposite of forward)
        // Add some lateral component to make it less predictable
        Vector3 fleeDirection = -forward + 0.2f * strafeDirection * right;

        // Add slight vertical component for more dynamic movement
        fleeDirection.y += 0.15f;

        return fleeDirection;
    }

    /// <summary>
    /// Keeps cachedSelfNodeIndex tracking the bot through the navigation graph, but the point it
    /// returns always lies on the straight line to the target; the node checks only decide whether
    /// that point is used.
    /// </summary>
    private bool TryGetPathSteeringPoint(Vector3 targetPosition, out Vector3 steeringPoint)
    {
        steeringPoint = Vector3.zero;

        Vector3 origin = transform.position;
        Vector3 toTarget = targetPosition - origin;
        float distanceToTargetSqr = toTarget.sqrMagnitude;

        if (distanceToTargetSqr <= 1f)
            return false;

        Vector3 desiredDir = toTarget.normalized;

        float speed = PlaneRigidbody.linearVelocity.magnitude;

        if(!TryMaintainNodeIndex(ref cachedSelfNodeIndex, origin))
            return false;
        
        // Distance covered in one evaluation interval, e.g. 20 units at speed 100; the node is
        // checked at that point ahead along the target direction.
        float backwardAllowance = speed * evalCD;
        Vector3 forwardCheckPoint = origin + desiredDir * backwardAllowance;
        if (!TryMaintainNodeIndex(ref cachedSelfNodeIndex, forwardCheckPoint))
        {
            // If the point ahead leaves the current node and its direct neighbours, the neighbour
            // most in line with the heading is taken; only if no neighbour has data is a two-hop
            // search tried, and its result is ignored.
            if (!TryFindForwardNeighbour(ref cachedSelfNodeIndex, desiredDir))
                TryMaintainNodeIndex(ref cachedSelfNodeIndex, forwardCheckPoint, true);
        }
        
        // Example: speed 200 puts the point 50 units ahead; below speed 40 it stays 10 units out,
        // and above 480 it is held at 120.
        float advanceDistance = Mathf.Clamp(speed * lookAheadTime, 10f, 120f);
        steeringPoint = origin + desiredDir * advanceDistance;

        return true;
    }

    /// <summary>
    /// Picks the neighbour whose centre lies most in the given direction from the bot; bestDot
    /// starts at -1, so any neighbour with node data that is not exactly behind can be chosen.
    /// </summary>
    private bool TryFindForwardNeighbour(ref int nodeIndex, Vector3 forwardDir)
    {
        if (NavMapPathfinder == null)
            return false;

        if (!NavMapPathfinder.TryGetAggregatedNode(nodeIndex, out var _, out var _, out var neighbours, out var _, out _))
            return false;

        float bestDot = -1f;
        int bestIndex = -1;

        for (int i = 0; i < neighbours.Count; i++)
        {
            int candidate = neighbours[i];
            if (!NavMapPathfinder.TryGetAggregatedNode(candidate, out var _, out var candidateBounds, out _, out _, out _))
                continue;

            Vector3 toCandidate = candidateBounds.center - transform.position;
            float dot = Vector3.Dot(forwardDir.normalized, toCandidate.normalized);
            
            if (dot > bestDot)
            {
                bestDot = dot;
                bestIndex = candidate;
            }
        }

        if (bestIndex >= 0)
        {
            nodeIndex = bestIndex;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Confirms the position is still in the tracked node, otherwise moves the index to a direct
    /// neighbour containing it, and with allowFallback to a neighbour's neighbour. The index
    /// changes only on success; a negative index or no pathfinder fails immediately.
    /// </summary>
    private bool TryMaintainNodeIndex(ref int nodeIndex, Vector3 position, bool allowFallback = false)
    {
        if (NavMapPathfinder == null || nodeIndex < 0)
            return false;

        if (!NavMapPathfinder.TryGetAggregatedNode(nodeIndex, out var _, out var bounds, out var neighbours, out var _, out _))
            return false;

        if (bounds.Contains(position))
            return true;

        for (int i = 0; i < neighbours.Count; i++)
        {
            int candidate = neighbours[i];
            if (!NavMapPathfinder.TryGetAggregatedNode(candidate, out var _, out var candidateBounds, out _, out _, out _))
                continue;

            if (candidateBounds.Contains(position))
            {
                nodeIndex = candidate;
                return true;
            }
        }
        
        if (!allowFallback)
            return false;

        for (int i = 0; i < neighbours.Count; i++)
        {
            int neighbourIndex = neighbours[i];
            if (!NavMapPathfinder.TryGetAggregatedNode(neighbourIndex, out _, out _, out var secondary, out _, out _))
                continue;

            for (int j = 0; j < secondary.Count; j++)
            {
                int candidate = secondary[j];
                if (!NavMapPathfinder.TryGetAggregatedNode(candidate, out var _, out var candidateBounds, out _, out _, out _))
                    continue;

                if (candidateBounds.Contains(position))
                {
                    nodeIndex = candidate;
                    return true;
                }
            }
        }
        
        return false;
    }

    /// <summary>
    /// Returns cached node data when present; otherwise queries the pathfinder and caches the
    /// result. Failed lookups are not cached, so they are retried on later calls.
    /// </summary>
    private bool TryGetNodeInfo(int nodeIndex, out CachedNodeInfo info)
    {
        if (nodeIndex < 0)
        {
            info = default;
            return false;
        }

        if (cachedNodeData.TryGetValue(nodeIndex, out info))
            return true;

        info = default;

        if (NavMapPathfinder == null)
            return false;

        if (!NavMapPathfinder.TryGetAggregatedNode(nodeIndex, out _, out var bounds, out var neighbours, out var layerIndex, out var layerBounds))
            return false;

        // A zero-size node gets HasBounds false, and null neighbour lists become empty arrays so
        // callers can iterate without null checks.
        info = new CachedNodeInfo
        {
            Bounds = bounds,
            Neighbours = neighbours ?? Array.Empty<int>(),
            LayerBounds = layerBounds,
            HasBounds = bounds.size.sqrMagnitude > 0f,
            LayerIndex = layerIndex
        };

        info.ContainmentPadding = CalculateContainmentPadding(info.Bounds, info.LayerBounds);
        info.ExpandedBounds = ExpandBounds(info.Bounds, info.ContainmentPadding);
        cachedNodeData[nodeIndex] = info;
        return true;
    }

    /// <summary>
    /// Padding is 10% of the node's smallest half-extent, at most half the layer's smallest
    /// half-extent and never below 0.1. Example: node extents (50, 20, 30) give 2; a layer whose
    /// smallest half-extent is 3 would cap that at 1.5.
    /// </summary>
    private static float CalculateContainmentPadding(Bounds nodeBounds, Bounds layerBounds)
    {
        if (nodeBounds.size.sqrMagnitude <= Mathf.Epsilon)
            return MinimumContainmentPadding;

        float nodeSpan = Mathf.Min(
            Mathf.Max(nodeBounds.extents.x, 0f),
            Mathf.Max(nodeBounds.extents.y, 0f),
            Mathf.Max(nodeBounds.extents.z, 0f)
        );

        float layerSpan = MinimumContainmentPadding;
        // An empty layer leaves layerSpan at 0.1, which caps the padding at 0.05 before the final
        // floor lifts it back to 0.1.
        if (layerBounds.size.sqrMagnitude > Mathf.Epsilon)
        {
            layerSpan = Mathf.Min(
                Mathf.Max(layerBounds.extents.x, MinimumContainmentPadding),
                Mathf.Max(layerBounds.extents.y, MinimumContainmentPadding),
                Mathf.Max(layerBounds.extents.z, MinimumContainmentPadding)
            );
        }

        float computedPadding = Mathf.Max(nodeSpan * 0.1f, MinimumContainmentPadding);
        computedPadding = Mathf.Min(computedPadding, layerSpan * 0.5f);
        return Mathf.Max(computedPadding, MinimumContainmentPadding);
    }

    private static Bounds ExpandBounds(Bounds bounds, float padding)
    {
        if (padding <= 0f)
            return bounds;

        Bounds expanded = bounds;
        // Bounds.Expand grows the total size, so doubling the padding moves each face outward by
        // exactly the padding.
        expanded.Expand(padding * 2f);
        return expanded;
    }
    
    /// <summary>
    /// Turns a fraction of the remaining angle each physics step, e.g. yawAccel 5 with a 0.02 s
    /// step covers 10%; near-zero directions are ignored because LookRotation needs a real vector.
    /// </summary>
    private void ApplyRotation()
    {
        if (desiredDirection.sqrMagnitude <= 0.001f) return;
        Quaternion targetRot = Quaternion.LookRotation(desiredDirection, Vector3.up);
        transform.rotation = Quaternion.Slerp(
            transform.rotation, targetRot, PlaneStatsHandler.yawAccel * Time.fixedDeltaTime);
    }
    
    /// <summary>
    /// Boost starts only in PlanePursuit or LifelineApproach, when the target is beyond 1.5 times
    /// weapon range (2.25 on squared values), the path is clear and the nose is within about 53
    /// degrees of the target. It stops under 1 times range, when blocked, when off-target or when
    /// the resonance handler stops boosting, so between 1 and 1.5 times range an active boost
    /// simply continues.
    /// </summary>
    private void TryBoost()
    {
        if (target == null || WeaponHandler.SelectedWeapon == null) return;

        // Only boost in combat states
        if (currentState != BotCombatState.PlanePursuit &&
            currentState != BotCombatState.LifelineApproach)
            return;

        Vector3 botPos = transform.position;
        Vector3 targetPos = target.position;
        Vector3 toTarget = targetPos - botPos;

        float weaponRange = WeaponHandler.SelectedWeapon.range;
        float distanceSqr = toTarget.sqrMagnitude;
        float boostRangeThreshold = weaponRange * weaponRange;

        bool outOfRange = distanceSqr > boostRangeThreshold * 2.25f;
        bool willHitSoon = WillHitObstacleSoon();
        float alignmentDot = Vector3.Dot(transform.forward, toTarget.normalized);
        bool isFacingTarget = alignmentDot > 0.6f;

        // Start boosting if target is out of range and path is clear
        if (outOfRange && !willHitSoon && isFacingTarget && !ResonanceHandler.IsBoosting)
        {
            StartBoost();
        }
        // Stop boosting if target is close OR path is blocked OR not facing target
        else if (planeState == PlaneState.Boost && (!ResonanceHandler.IsBoosting || distanceSqr < boostRangeThreshold || willHitSoon
                                          || !isFacingTarget))
        {
            EndBoost();
        }
    }

    private bool WillHitObstacleSoon()
    {
        // The cast reaches as far as the plane travels in one evaluation interval, e.g. 30 units
        // at speed 150; at rest its length is zero.
        float predictTime = PlaneRigidbody.linearVelocity.magnitude * evalCD;
        // The sphere starts 12 units ahead of the plane's position.
        Vector3 origin = transform.position + transform.forward * 12f;
        const float radius = 10f;

        return Physics.SphereCast(origin, radius, transform.forward, out _,
            predictTime, (int)avoidanceMask, QueryTriggerInteraction.Ignore);
    }
    
    /// <summary>
    /// Re-rates each weapon and switches when one clearly beats the equipped one, or when the
    /// equipped one is unusable. Example without forcing: equipped score 0.6, an option at 0.68
    /// passes the 0.05 tolerance, but it falls short of 0.6 + 0.1, so nothing changes; an option at
    /// 0.72 would be selected.
    /// </summary>
    private void EvaluateWeaponChoice()
    {
        if (WeaponHandler == null) return;
        List<TestWeapon> availableWeapons = WeaponHandler.weapons;
        if (availableWeapons == null || availableWeapons.Count == 0) return;

        TestWeapon equippedWeapon = WeaponHandler.SelectedWeapon;
        int equippedIndex = WeaponHandler.SelectedWeaponIndex;

        bool hasTarget = target != null;
        float targetDistance = hasTarget
            ? Vector3.Distance(transform.position, target.position)
            : float.PositiveInfinity;

        bool hasShieldTarget = targetLifeline != null && targetLifeline.ShieldIsActive;
        // Inside the target lifeline's own shield counts as already through it; being outside an
        // active target shield favours short-range weapons.
        bool insideOwnedShield = hasShieldTarget && ShieldCurrentlyInside != null &&
                                 ShieldCurrentlyInside.parentLifeline == targetLifeline;
        bool outsideShield = hasShieldTarget && !insideOwnedShield;
        // A rocket on cooldown scores negative infinity, so any usable option beats it.
        bool missileLocked = IsMissileWeapon(equippedWeapon) && !MissileReady;
        
        float currentScore = (equippedWeapon != null && !missileLocked)
            ? ScoreWeapon(equippedWeapon, targetDistance, hasTarget, outsideShield, insideOwnedShield)
            : float.NegativeInfinity;

        // Forcing drops the tolerance and bias and takes any strictly better option: no weapon, a
        // locked missile, a target more than 5% out of range, an unready weapon, or a long-range
        // weapon while the target's shield is still up.
        bool forceEvaluate =
            equippedWeapon == null ||
            missileLocked ||
            (hasTarget && IsWeaponOutOfRange(equippedWeapon, targetDistance)) ||
            (equippedWeapon != null && equippedWeapon.Readiness == WeaponReadiness.NotReady) ||
            (outsideShield && equippedWeapon != null && equippedWeapon.range > shieldCloseRangePreference);
        
        float bestScore = currentScore;
        int bestIndex = equippedIndex;

        for (int i = 0; i < availableWeapons.Count; i++)
        {
            TestWeapon option = availableWeapons[i];
            if (option == null) continue;
            // Rockets on cooldown are skipped, including the equipped one.
            if (IsMissileWeapon(option) && !MissileReady) continue;

            float optionScore = ScoreWeapon(option, targetDistance, hasTarget, outsideShield, insideOwnedShield);

            bool betterScore = optionScore > bestScore + WeaponBetterScoreTolerance;
            bool forceSwitch = forceEvaluate && optionScore > bestScore;

            if (!betterScore && !forceSwitch) continue;

            bestScore = optionScore;
            bestIndex = i;
        }

        if (bestIndex >= 0 && bestIndex != equippedIndex &&
            (forceEvaluate || bestScore > currentScore + WeaponSwitchScoreBias))
        {
            // Fire is stopped before the switch so the new weapon starts idle.
            WeaponHandler.OnStopFiringWeapon();
            WeaponHandler.SelectWeapon(bestIndex);
        }
    }

    /// <summary>
    /// Sums 0.5 × readiness, 0.3 × range fit, 0.2 × rate and 0.3 × shield priority, so scores run
    /// up to 1.3. Example: a fully ready 300-range weapon against a target 450 away has range fit
    /// 1/1.5 ≈ 0.67; with fireRate 0.25 the rate score is 4/8 = 0.5; without a shield the total is
    /// 0.5 + 0.2 + 0.1 = 0.8.
    /// </summary>
    private float ScoreWeapon(
        TestWeapon weapon,
        float targetDistance,
        bool hasTarget,
        bool forceCloseRange,
        bool insideShield)
    {
        float readinessScore = MapReadinessScore(weapon.Readiness);

        // Without a target only readiness matters.
        if (!hasTarget)
            return readinessScore;

        float rangeScore = 0.5f;
        if (weapon.range > 1f && !float.IsInfinity(targetDistance))
        {
            float normalized = targetDistance / Mathf.Max(weapon.range, 1f);
            // Range fit peaks at 1 when the distance equals the weapon range and falls to 0.5 at
            // zero distance or double range.
            rangeScore = Mathf.Clamp01(1f / (1f + Mathf.Abs(normalized - 1f)));
        }
        else if (weapon.range <= 1f)
        {
            rangeScore = 0f;
        }

        // fireRate is inverted, so smaller values score higher; 0.125 or less gives the full rate
        // score, and zero or less gives none.
        float weaponRate = weapon.fireRate > Mathf.Epsilon ? 1f / weapon.fireRate : 0f;
        float rateScore = Mathf.Clamp01(weaponRate / 8f);
        if (insideShield)
            rateScore = Mathf.Clamp01(rateScore * 1.25f);

        float shieldPriority = 0f;
        if (forceCloseRange)
        {
            // Shorter weapons gain more priority when breaking a shield, e.g. range 110 against a
            // 220 preference gives 0.5; weapons at or beyond the preference give 0.
            shieldPriority = Mathf.Clamp01(1f - weapon.range / Mathf.Max(shieldCloseRangePreference, 1f));
        }

        return readinessScore * 0.5f + rangeScore * 0.3f + rateScore * 0.2f + shieldPriority * 0.3f;
    }

    /// <summary>
    /// Fully ready maps to 1, usable but cautious to 0.65, any other readiness to 0.
    /// </summary>
    private static float MapReadinessScore(WeaponReadiness readiness) => readiness switch
    {
        WeaponReadiness.FullyReady => 1f,
        WeaponReadiness.UsableButCautious => 0.65f,
        _ => 0f
    };

    private static bool IsWeaponOutOfRange(TestWeapon weapon, float targetDistance)
    {
        if (weapon == null) return true;
        if (weapon.range <= 0f) return true;
        // With no target (infinite distance) a weapon with positive range is never out of range.
        if (float.IsInfinity(targetDistance)) return false;
        return targetDistance > weapon.range * WeaponRangeBuffer;
    }

    /// <summary>
    /// True when the target lifeline's shield is up and the bot is inside some shield other than
    /// that lifeline's own.
    /// </summary>
    private bool ShouldForceShieldRush()
    {
        return targetLifeline != null &&
               targetLifeline.ShieldIsActive &&
               ShieldCurrentlyInside != null &&
               ShieldCurrentlyInside.parentLifeline != targetLifeline;
    }

    /// <summary>
    /// Switches to guarding the nearest ally lifeline with an active shield. The target is stored
    /// before the switch so ApplyStateEntry keeps it; force skips dwell and cooldown checks, and if
    /// the switch still fails the stored lifeline is cleared.
    /// </summary>
    private bool TryEnterDefendShield()
    {
        TestLifeline ally = FindNearestActiveAllyLifeline();
        if (ally == null)
            return false;

        defendShieldTarget = ally;
        if (TrySetState(BotCombatState.DefendAllyShield, force: true))
            return true;

        defendShieldTarget = null;
        return false;
    }
    
    /// <summary>
    /// With accuracyRate 0.25, about one query in four returns true with the exact position and
    /// health; the rest return false, a null health component and a position jittered within
    /// accuracyOffset.
    /// </summary>
    public override bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent targetHealthComp)
    {
        if (target == null)
            return base.TryGetTarget(out fallbackPosition, out targetHealthComp);

        float chance = Mathf.Clamp01(accuracyRate);
        if (Random.value <= chance)
        {
            targetHealthComp = targetHealth;
            fallbackPosition = target.position;
            return true;
        }

        Vector3 offset = accuracyOffset > 0f
            ? Random.insideUnitSphere * accuracyOffset
            : Vector3.zero;

        targetHealthComp = null;
        fallbackPosition = target.position + offset;
        return false;
    }
    
    /// <summary>
    /// Clears the target, stops firing and makes the next Update rescan at once.
    /// </summary>
    public void BreakTargetingLock()
    {
        target = null;
        targetHealth = null;
        WeaponHandler.OnStopFiringWeapon();
        nextTargetScanTime = Time.time;
    }
    
    /// <summary>
    /// Each gate stops firing and returns false: fleeing or idle, no ready weapon or target, a
    /// missile on cooldown, the target out of range or behind an enemy shield, the nose off target,
    /// or a raycast hitting something other than the target.
    /// </summary>
    private bool ShootAtTargetWithinLineOfSight()
    {
        if (currentState == BotCombatState.Flee || currentState == BotCombatState.Idle)
        {
            WeaponHandler.OnStopFiringWeapon();
            return false;
        }

        TestWeapon weapon = WeaponHandler.SelectedWeapon;
        if (weapon == null || target == null || weapon.Readiness == WeaponReadiness.NotReady)
        {
            WeaponHandler.OnStopFiringWeapon();
            return false;
        }

        bool isMissile = IsMissileWeapon(weapon);
        if (isMissile && (!MissileReady || (WeaponHandler.IsFiringWeapon && Time.time < nextAllowedMissileFireTime)))
        {
            WeaponHandler.OnStopFiringWeapon();
            return false;
        }

        Vector3 toTarget = target.position - transform.position;
        float distanceSqr = toTarget.sqrMagnitude;
        float maxRange = weapon.range;

        if (distanceSqr > maxRange * maxRange || ShouldForceShieldRush())
        {
            WeaponHandler.OnStopFiringWeapon();
            return false;
        }
        
        float dot = Vector3.Dot(transform.forward, toTarget.normalized);
        // 0.999 means the nose must be within about 2.6 degrees of the target.
        if (dot < 0.999f)
        {
            WeaponHandler.OnStopFiringWeapon();
            return false;
        }

        Vector3 origin = transform.position + transform.forward * 12f;
        // The ray starts 12 units ahead of the plane and runs the full distance to the target; a
        // first hit on anything other than the target's transform blocks the shot.
        if (Physics.Raycast(origin, transform.forward, out var hit, Mathf.Sqrt(distanceSqr),
                (int)avoidanceMask, QueryTriggerInteraction.Ignore) && hit.transform != target)
        {
            WeaponHandler.OnStopFiringWeapon();
            return false;
        }

        WeaponHandler.OnStartFiringWeapon();
        // Firing a missile starts its cooldown and marks it for the stop that
        // HandleMissileFireRestriction applies in the same tick.
        if (isMissile && WeaponHandler.IsFiringWeapon)
        {
            nextAllowedMissileFireTime = Time.time + missileLaunchInterval;
            missileFirePendingStop = true;
        }
        return true;
    }

    /// <summary>
    /// Stops missile fire one call after it started so each launch is brief; if fire already
    /// stopped or the weapon is no longer a rocket, only the flag is cleared.
    /// </summary>
    private void HandleMissileFireRestriction()
    {
        if (!missileFirePendingStop)
            return;

        TestWeapon weapon = WeaponHandler.SelectedWeapon;
        if (!WeaponHandler.IsFiringWeapon || !IsMissileWeapon(weapon))
        {
            missileFirePendingStop = false;
            return;
        }

        WeaponHandler.OnStopFiringWeapon();
        missileFirePendingStop = false;
    }

    private float DistanceFromNearestEnemy()
    {
        Vector3 origin = transform.position;
        float nearestSqr = float.PositiveInfinity;

        // Queries all layers within safeDistanceThreshold and keeps only living controllers of
        // another team, excluding this bot.
        int hitCount = Physics.OverlapSphereNonAlloc(origin, safeDistanceThreshold, enemyDetectBuffer, ~0, QueryTriggerInteraction.Ignore);
        if (hitCount > 0)
        {
            for (int i = 0; i < hitCount; i++)
            {
                Collider col = enemyDetectBuffer[i];
                if (col == null) continue;
                if (!col.TryGetComponent(out TestController controller) || controller == this)
                    continue;
                if (controller.Team == Team) continue;
                if (controller.HealthComponent == null || controller.HealthComponent.IsDead)
                    continue;

                float distSqr = (controller.transform.position - origin).sqrMagnitude;
                if (distSqr < nearestSqr)
                    nearestSqr = distSqr;
            }
        }

        // When nothing qualifies nearby, every known enemy controller is measured instead; with
        // none alive the result is infinity.
        if (nearestSqr == float.PositiveInfinity)
        {
            foreach (var controller in enemyControllers)
            {
                if (controller == null || controller.HealthComponent == null)
                    continue;
                if (controller.HealthComponent.IsDead)
                    continue;

                float distSqr = (controller.transform.position - origin).sqrMagnitude;
                if (distSqr < nearestSqr)
                    nearestSqr = distSqr;
            }
        }

        return nearestSqr < float.PositiveInfinity ? Mathf.Sqrt(nearestSqr) : float.PositiveInfinity;
    }

    /// <summary>
    /// Picks the nearest ally lifeline with an active shield that is still alive; returns null when
    /// none qualifies.
    /// </summary>
    private TestLifeline FindNearestActiveAllyLifeline()
    {
        TestLifeline bestLifeline = null;
        float bestDistanceSqr = float.MaxValue;
        Vector3 origin = transform.position;

        foreach (TestLifeline lifeline in allyLifelines)
        {
            if (lifeline == null || !lifeline.ShieldIsActive || lifeline.HealthComponent.IsDead)
                continue;

            float distanceSqr = Vector3.SqrMagnitude(lifeline.transform.position - origin);
            if (distanceSqr < bestDistanceSqr)
            {
                bestDistanceSqr = distanceSqr;
                bestLifeline = lifeline;
            }
        }

        return bestLifeline;
    }

    /// <summary>
    /// States without a config never hold the bot; otherwise their minDuration must pass since
    /// entry.
    /// </summary>
    private bool HasStateDwellTimeElapsed(BotCombatState state)
    {
        if (!stateMovementConfigs.TryGetValue(state, out StateMovementConfig motion))
            return true;

        return Time.time - currentStateEnterTime >= motion.minDuration;
    }

    private bool IsStateOnCooldown(BotCombatState state)
    {
        // States without a recorded ready time are never on cooldown.
        return stateCooldownTimers.TryGetValue(state, out float readyTime) && Time.time < readyTime;
    }

    /// <summary>
    /// The cooldown applies to the state being left and blocks re-entering it; zero or negative
    /// exitCooldown records nothing.
    /// </summary>
    private void StartStateCooldown(BotCombatState state)
    {
        if (!stateMovementConfigs.TryGetValue(state, out StateMovementConfig motion))
            return;

        if (motion.exitCooldown <= 0f)
            return;

        stateCooldownTimers[state] = Time.time + motion.exitCooldown;
    }

    /// <summary>
    /// Asking for the current state returns false. Without force, leaving a non-Idle state waits
    /// for its minDuration, e.g. 2 s after entering at t = 10 a request at 11 fails and one at 12
    /// succeeds, and a target state still on cooldown is refused. Force skips both checks, and the
    /// state being left starts its cooldown either way.
    /// </summary>
    private bool TrySetState(BotCombatState nextState, bool force = false)
    {
        if (currentState == nextState)
            return false;
        
        bool holdStateLocked = !force && currentState != BotCombatState.Idle &&
                               stateMovementConfigs.TryGetValue(currentState, out StateMovementConfig holdMotion) &&
                               holdMotion.minDuration > 0f;

        if ((holdStateLocked && !HasStateDwellTimeElapsed(currentState)) || (IsStateOnCooldown(nextState) && !force))
            return false;

        StartStateCooldown(currentState);

        currentState = nextState;
        ApplyStateEntry(currentState);
        return true;
    }

    private void EvaluateStateMachine()
    {
        // Handle target death for all states except DefendAllyShield
        if (currentState != BotCombatState.Idle && currentState != BotCombatState.DefendAllyShield &&
            ((target == null || !target.gameObject.activeSelf) ||
             (targetLifeline != null && targetLifeline.HealthComponent.IsDead)))
        {
            target = null;
            targetLifeline = null;
            TrySetState(BotCombatState.EnemyHunt, force: true);
        }

        switch (currentState)
        {
            case BotCombatState.Idle:
                TrySetState(BotCombatState.EnemyHunt, force: true);
                break;

            case BotCombatState.EnemyHunt:
                if (IsHPLow())
                {
                    TrySetState(BotCombatState.Flee);
                }
                else if (target != null)
                {
                    // A target carrying a controller is a plane, otherwise it is treated as a
                    // lifeline.
                    bool hasController = target.GetComponent<TestController>() != null;
                    TrySetState(hasController ? BotCombatState.PlanePursuit : BotCombatState.LifelineApproach);
                }
                break;

            case BotCombatState.PlanePursuit:
                if (target == null)
                {
                    TrySetState(BotCombatState.EnemyHunt, force: true);
                    break;
                }

                TestWeapon weapon = WeaponHandler.SelectedWeapon;
                if (weapon != null)
                {
                    float attackRange = weapon.range;
                    // 0.64 is 0.8 squared, so dogfighting starts within 80% of weapon range, e.g.
                    // 400 units for a 500-range weapon, and only with a fully ready weapon.
                    float holdRangeSqr = attackRange * attackRange * 0.64f;
                    float targetDistSqr = (target.position - transform.position).sqrMagnitude;
                    bool inRange = targetDistSqr <= holdRangeSqr;
                    bool hasWeaponReady = GetWeaponReadiness() == WeaponReadiness.FullyReady;

                    if (inRange && hasWeaponReady)
                    {
                        TrySetState(BotCombatState.PlaneDogfight);
                    }
                }
                break;

            case BotCombatState.PlaneDogfight:
                if (target == null)
                {
                    TrySetState(BotCombatState.EnemyHunt, force: true);
                    break;
                }

                WeaponReadiness readiness = GetWeaponReadiness();
                // Any drop from full readiness sends the dogfight to Evade, subject to the
                // dogfight's dwell time.
                if (readiness != WeaponReadiness.FullyReady)
                {
                    TrySetState(BotCombatState.Evade);
                }
                break;

            case BotCombatState.LifelineApproach:
                if (target == null)
                {
                    TrySetState(BotCombatState.EnemyHunt, force: true);
                    break;
                }

                TestWeapon lifelineWeapon = WeaponHandler.SelectedWeapon;
                if (lifelineWeapon != null)
                {
                    float targetDistSqr = (target.position - transform.position).sqrMagnitude;
                    float attackRangeSqr = lifelineWeapon.range * lifelineWeapon.range;
                    
                    if (targetDistSqr <= attackRangeSqr)
                    {
                        TrySetState(BotCombatState.StrafeRun);
                    }
                }
                break;

            case BotCombatState.StrafeRun:
                // StrafeRun always asks for Reposition; its dwell time alone decides how long the
                // run lasts.
                TrySetState(BotCombatState.Reposition);
                break;

            case BotCombatState.Evade:
                if (IsHPLow())
                {
                        TrySetState(BotCombatState.Flee);
                }
                else if (GetWeaponReadiness() == WeaponReadiness.FullyReady)
                {
                    TrySetState(BotCombatState.Reposition);
                }
                break;
            
            case BotCombatState.Flee:
                // With low HP the bot tries to guard an ally shield and otherwise keeps fleeing;
                // it leaves Flee only once HP is above the low line and the nearest enemy is
                // beyond safeDistanceThreshold.
                if (IsHPLow())
                {
                    if (TryEnterDefendShield())
                        return;
                }
                if (!IsHPLow() && DistanceFromNearestEnemy() > safeDistanceThreshold)
                {
                    TrySetState(BotCombatState.Reposition);
                }
                break;

            case BotCombatState.DefendAllyShield:
                // For DefendAllyShield, we need more complex logic
                // Check multiple conditions to determine if we should exit
                if (defendShieldTarget == null || !defendShieldTarget.ShieldIsActive || defendShieldTarget.HealthComponent.IsDead)
                {
                    // defendShieldTarget target is dead or shield not active,defend shield is no longer relevant
                    TrySetState(BotCombatState.Reposition);
                }
                else
                {
                    // Guarding ends once HP is back at maximum, or when the guarded lifeline's
                    // shield is down or it has died.
                    if (!(HealthComponent.CurrentHP < HealthComponent.MaxHP))
                    {
                        TrySetState(BotCombatState.Reposition);
                    }
                }
                break;

            case BotCombatState.Reposition:
                // Without a target the bot returns to hunting; with one it resumes the matching
                // attack state, unless that state is still on cooldown.
                if (target == null)
                {
                    TrySetState(BotCombatState.EnemyHunt, force: true);
                }
                else
                {
                    bool hasController = target.GetComponent<TestController>() != null;
                    TrySetState(hasController ? BotCombatState.PlanePursuit : BotCombatState.LifelineApproach);
                }
                break;
        }
    }
    
    /// <summary>
    /// No equipped weapon reads as NotReady.
    /// </summary>
    private WeaponReadiness GetWeaponReadiness()
    {
        TestWeapon equippedWeapon = WeaponHandler.SelectedWeapon;
        return equippedWeapon != null ? equippedWeapon.Readiness : WeaponReadiness.NotReady;
    }
}
