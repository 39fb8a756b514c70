using System;
using System.Collections.Generic;
using UnityEngine;
using Unity.Netcode;

[DisallowMultipleComponent]
[RequireComponent(typeof(Rigidbody), typeof(EnemyResonance), typeof(EnemyRubberbandAI))]
[RequireComponent(typeof(TestHealthComponent), typeof(Collider), typeof(TestWeaponHandler))]
public class ArcadeEnemyController : MonoBehaviour, IPathProgressProvider, IWeaponUser
{
    private const float EasingK = -6f;
    // ==============================================================
    //  Inspector Config
    // ==============================================================
    [Header("Config")]
    [SerializeField] private EnemyArchetypeData archetype;

    [Header("Dependencies")]
    [SerializeField] private Rigidbody rb;
    [SerializeField] private TestHealthComponent health;
    [SerializeField] private EnemyResonance resonance;
    [SerializeField] private EnemyRubberbandAI rubberbandAI;
    [SerializeField] private ArcadeSceneManager sceneManager;
    [SerializeField] private Collider targetCollider;

    [SerializeField] private TestWeaponHandler weaponHandler;

    [Header("Path Offsets")]
    [SerializeField] private Vector2 currentLaneLocalOffset;

    // ==============================================================
    //  Runtime Path State  (Inspector-visible for debugging)
    // ==============================================================
    [Header("Runtime Path State (Debug)")]
    [SerializeField] private TubePathBuilder pathBuilder;
    [SerializeField] private int currentNodeIndex;
    [SerializeField] private int nextNodeIndex;
    [SerializeField] private float segmentT;
    [SerializeField] private float pathDistance;
    [SerializeField] private int currentLaneIndex;

    // ==============================================================
    //  Runtime Movement State  (Inspector-visible for debugging)
    // ==============================================================
    [Header("Runtime Movement State (Debug)")]
    [SerializeField] private float currentSpeed;
    [SerializeField] private float targetSpeed;

    // ==============================================================
    //  Runtime Grid State  (Inspector-visible for debugging)
    // ==============================================================
    [Header("Runtime Grid State (Debug)")]
    [SerializeField] private PathCellCoord currentCell;
    [SerializeField] private PathCellCoord targetCell;
    [SerializeField] private bool hasTargetCell;
    [SerializeField] private bool hasCellReservation;
    private EntityId occupancyOwnerId;
    [SerializeField] private int currentBandIndex = -1;
    [SerializeField] private int desiredLaneIndex = -1;
    [SerializeField] private CellFootprint occupancyFootprint = CellFootprint.SingleCell;

    // ==============================================================
    //  Cached Path Data  (avoid rebuilding per-frame)
    // ==============================================================
    private Rigidbody playerRb;
    private List<Vector3> pathPoints;
    private List<Quaternion> pathRotations;
    public float totalPathLength;
    private float bandSize;
    private bool isInitialized;

    // ==============================================================
    //  Shooting Settings
    // ==============================================================
    [SerializeField] private bool requireLineOfSight;
    [Header("Shooting Settings")]
    [SerializeField] private LayerMask lineOfSightMask = ~0;
    [SerializeField] private Light indicatorLight;
    [SerializeField] private float maxIndicatorIntensity = 500.0f;

    // ==============================================================
    //  Runtime Shooting State
    // ==============================================================
    [Header("Runtime Shooting State (Debug)")]
    [SerializeField] private float lockTimer;
    [SerializeField] private bool hasLastAimPoint;
    [SerializeField] private Vector3 lastAimPoint;
    [SerializeField] private Vector3 lockedPredictedAimPoint;
    [SerializeField] private bool hasLockedPredictedAim;

    // ==============================================================
    //  Cached References
    // ==============================================================
    private TestHealthComponent playerHealth;
    private Transform playerTransform;
    private Collider playerCollider;
    private WeaponData primaryWeaponData;
    private float fireRange;
    private float fireRangeSqr;
    private float targetingDelay;
    private static readonly RaycastHit[] RaycastHitBuffer = new RaycastHit[8];

    // ==============================================================
    //  Public Accessors
    // ==============================================================

    /// <summary>Acceleration rate in m/s². Set from archetype on Initialise.</summary>
    public float Acceleration { get; private set; }

    /// <summary>Deceleration rate in m/s² (used when target speed is lower). Set from archetype on Initialise.</summary>
    public float Deceleration { get; private set; }

    /// <summary>Cached path cell grid built by the shared path builder. May be null for legacy paths.</summary>
    public PathCellGrid CellGrid { get; private set; }

    /// <summary>True once this unit registered its first grid cell.</summary>
    public bool HasCellCoord { get; private set; }

    /// <summary>True when path advancement is frozen (e.g. player is dead).</summary>
    public bool IsFrozen { get; private set; }

    /// <summary>Base speed in m/s — the lowest speed this enemy maintains.</summary>
    public float FreeSpeed { get; private set; }

    /// <summary>Maximum resonance speed in m/s. The enemy may boost up to this value.</summary>
    public float MaxResonanceSpeed { get; private set; }

    public Rigidbody EnemyRigidbody => rb;
    public float CurrentSpeed => currentSpeed;
    public float TargetSpeed => targetSpeed;
    public float PathDistance => pathDistance;
    public int CurrentBandIndex => currentBandIndex;
    public EnemyArchetypeData Archetype => archetype;
    public TestHealthComponent Health => health;
    public int CurrentLaneIndex => currentLaneIndex;
    public Collider TargetCollider => targetCollider;

    /// <summary>Progress along the path in [0,1]; 0 when the path has no length.</summary>
    public float NormalizedPathProgress => totalPathLength <= 0f ? 0f : Mathf.Clamp01(pathDistance / totalPathLength);

    /// <summary>Enemies are always driven locally by the server.</summary>
    public bool IsServerControlled => true;

    // ==============================================================
    //  Public Methods — Targeting
    // ==============================================================

    /// <summary>
    /// Called by EnemyRubberbandAI (or external logic) to break the lock on a player ship.
    /// Immediately resets lock timer and targeting indicator.
    /// </summary>
    public void BreakTargetingLock() => ResetShootingState();

    /// <inheritdoc/>
    public void Initialise(EnemyArchetypeData data, TubePathBuilder builder, IPathProgressProvider playerPathProvider,
        float initialPathDistance, int initialLaneIndex, CellFootprint footprint, ArcadeSceneManager manager = null)
    {
        // Fallback auto-assignment for components
        if (rb == null) rb = GetComponent<Rigidbody>();
        if (health == null) health = GetComponent<TestHealthComponent>();
        if (resonance == null) resonance = GetComponent<EnemyResonance>();
        if (rubberbandAI == null) rubberbandAI = GetComponent<EnemyRubberbandAI>();
        if (targetCollider == null) targetCollider = GetComponent<Collider>();
        if (weaponHandler == null) weaponHandler = GetComponent<TestWeaponHandler>();

        archetype = data;
        pathBuilder = builder;
        if (manager != null) sceneManager = manager;
        CellGrid = builder != null && builder.HasCellGrid
            ? builder.CellGrid
            : null;

        // Lane snapping
        currentLaneIndex = Mathf.Clamp(initialLaneIndex, 0, TubeGridConfig.Rows * TubeGridConfig.Columns - 1);
        desiredLaneIndex = currentLaneIndex;
        occupancyFootprint = footprint.Normalized();
        occupancyOwnerId = GetEntityId();

        // Apply archetype config
        ApplyArchetypeMovementConfig(data);

        // Cache path data from builder
        CachePath(builder);

        // Initialise position
        pathDistance = Mathf.Max(0f, initialPathDistance);
        UpdateSegmentFromDistance();
        currentLaneLocalOffset = TubeGridConfig.GetLaneLocalOffset(currentLaneIndex);

        isInitialized = true;

        // Wire up health death event
        if (health != null)
        {
            health.Initialise(this);
            health.OnDeath -= HandleDeath; // prevent double-subscription
            health.OnDeath += HandleDeath;
        }

        // Apply initial xform BEFORE cell registration, because if the grid
        // resolves a new cell (or reservation changes class), we ensure the
        // enemy has already updated its position so the reservations match
        SetPathDistance(initialPathDistance);

        RegisterInitialCell();

        // ── Configure resonance component ──
        if (resonance != null) resonance.InitialiseFromArchetype(data);

        // ── Configure rubberband AI ──
        if (rubberbandAI != null)
        {
            rubberbandAI.Initialise(data, playerPathProvider);
            rubberbandAI.SetDesiredLaneIndex(currentLaneIndex);
        }

        // ── Configure weapon handler & cache shooting state ──
        if (weaponHandler != null) weaponHandler.Initialize(this);

        CacheShootingConfig(data);
        CachePlayerReferences();
        ResetShootingState();
    }

    private void FixedUpdate()
    {
        if (!isInitialized || IsFrozen) return;

        var deltaTime = Time.fixedDeltaTime;
        if (deltaTime <= 0f) return;

        if (rubberbandAI) rubberbandAI.Tick(deltaTime);

        // Proximity-aware AI: don't move or shoot until the player gets within
        // DetectRange.  The rubberband AI ticks first so it can detect proximity.
        if (rubberbandAI && !rubberbandAI.HasDetectedPlayer) return;

        if (resonance) resonance.Tick(deltaTime);

        ApplyPostResonanceSpeedClamp();
        UpdateSpeed(deltaTime);

        AdvanceAlongPath(deltaTime);

        UpdateShooting(deltaTime);
    }

    /// <summary>
    /// If the resonance controller did not set TargetSpeed this tick (e.g. lock skipped
    /// because the player isn't in the enemy's sight cone), drop TargetSpeed down to
    /// FreeSpeed so the ship isn't left flying at its last resonance level indefinitely.
    /// Subsequent decel brings CurrentSpeed back down to FreeSpeed.
    /// </summary>
    private void ApplyPostResonanceSpeedClamp()
    {
        if (archetype == null || resonance == null) return;
        if (!archetype.UsesResonanceForMovement) return;
        if (targetSpeed <= FreeSpeed) return;

        // Resonance is in the middle of a boost — leave it alone.
        if (resonance.IsBoosting) return;

        targetSpeed = FreeSpeed;
        resonance.boostRequested = false;
    }

    // ==============================================================
    //  Initialisation Helpers
    // ==============================================================

    private void ApplyArchetypeMovementConfig(EnemyArchetypeData data)
    {
        // Defaults when archetype is missing
        FreeSpeed = 0f;
        MaxResonanceSpeed = 0f;
        Acceleration = 0f;
        Deceleration = 0f;
        targetSpeed = 0f;

        if (data == null) return;

        FreeSpeed = data.ResonanceSpeed.min;
        MaxResonanceSpeed = data.ResonanceSpeed.max;
        Acceleration = data.Acceleration;
        Deceleration = data.Deceleration;
        targetSpeed = FreeSpeed;
    }

    private void CachePath(TubePathBuilder builder)
    {
        pathPoints = null;
        pathRotations = null;
        bandSize = 0f;
        totalPathLength = 0f;

        if (builder == null) return;

        pathPoints = builder.globalPathPoints;
        pathRotations = builder.globalPathRotations;
        bandSize = builder.BandSize;
        totalPathLength = builder.TotalPathLength;
    }

    // ==============================================================
    //  Public Methods — Position & Speed
    // ==============================================================

    /// <summary>Sets the absolute lane-local XY offset from the tube centre. Called by the rubberband AI and swarm spawn logic.</summary>
    public void SetLaneLocalOffset(Vector2 laneLocalOffset)
    {
        currentLaneLocalOffset = laneLocalOffset;
        if (!isInitialized) return;
        // Re-apply transform immediately so the offset takes effect this frame.
        ApplyTransformFromPath();
    }

    /// <summary>Sets the absolute position along the path in metres, clamped to valid range.</summary>
    public void SetPathDistance(float newDistance)
    {
        var total = totalPathLength;
        var clampedDistance = newDistance;
        if (total > 0f)
        {
            clampedDistance = Mathf.Clamp(newDistance, 0f, total);
        }
        else if (newDistance < 0f)
        {
            clampedDistance = 0f;
        }

        pathDistance = clampedDistance;
        UpdateSegmentFromDistance();
        ApplyTransformFromPath();
    }

    /// <summary>Sets the desired world-space forward speed (m/s). Clamped to >= 0.</summary>
    public void SetTargetSpeed(float speed)
    {
        var clampedSpeed = Mathf.Max(0f, speed);
        if (MaxResonanceSpeed > 0f && clampedSpeed > MaxResonanceSpeed)
            clampedSpeed = MaxResonanceSpeed;
        targetSpeed = clampedSpeed;
    }

    /// <summary>True if currentSpeed is within [FreeSpeed, MaxResonanceSpeed].</summary>
    public bool IsInResonanceSpeedBand => currentSpeed >= FreeSpeed && currentSpeed <= MaxResonanceSpeed;

    /// <summary>True if currentSpeed is at or below FreeSpeed.</summary>
    public bool IsAtFreeSpeedOrBelow => currentSpeed <= FreeSpeed + 0.001f;

    /// <summary>
    /// World position the enemy is currently aiming at for line-of-sight raycasts.
    /// Uses the last weapon firing point if one exists; otherwise projects 100 m
    /// ahead along the current forward direction.
    /// </summary>
    public Vector3 GetTargetWorldPosition()
        => hasLastAimPoint ? lastAimPoint : transform.position + transform.forward * 100f;

    // ==============================================================
    //  IWeaponUser Implementation
    // ==============================================================

    /// <inheritdoc/>
    public NetworkObject NetworkObjectReference => null;

    /// <inheritdoc/>
    public Transform Transform => transform;

    /// <inheritdoc/>
    public Team Team => Team.Undefined;

    /// <inheritdoc/>
    public DemoFlightSceneManager DemoFlightManager => null;

    /// <inheritdoc/>
    public ArcadeSceneManager ArcadeSceneManager => sceneManager;

    public bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent testHealth)
    {
        if (TryGetActivePlayerTransform(out var playerTransform))
        {
            testHealth = playerHealth;
            fallbackPosition = playerTransform.position;
            return true;
        }

        testHealth = playerHealth;
        fallbackPosition = GetTargetWorldPosition();
        return false;
    }

    // ==============================================================
    //  Shooting Initialisation
    // ==============================================================

    /// <summary>Cache weapon data and derived fire parameters from the archetype.</summary>
    private void CacheShootingConfig(EnemyArchetypeData data)
    {
        primaryWeaponData = null;
        fireRange = 0f;
        fireRangeSqr = 0f;
        targetingDelay = 0f;

        if (data == null) return;

        // Archetype override takes precedence over the weapon handler's inspector reference.
        var weapons = data.Weapons;
        if (weapons is { Count: > 0 })
        {
            var idx = Mathf.Clamp(data.PrimaryWeaponIndex, 0, data.Weapons.Count - 1);
            primaryWeaponData = data.Weapons[idx];
        }

        // Fallback: use the handler's currently selected weapon.
        if (primaryWeaponData == null && weaponHandler != null && weaponHandler.SelectedWeapon != null)
            primaryWeaponData = weaponHandler.SelectedWeapon.weaponData;

        fireRange = data.FireRange;

        fireRangeSqr = fireRange > 0f ? fireRange * fireRange : float.PositiveInfinity;
        targetingDelay = data.TargetingDelay;
    }

    /// <summary>Resolve player component references for the configured scene.</summary>
    private void CachePlayerReferences()
    {
        var player = sceneManager != null ? sceneManager.player : null;
        if (player == null)
            player = FindAnyObjectByType<TestPlayerController>();

        if (player == null)
        {
            playerHealth = null;
            playerTransform = null;
            playerCollider = null;
            playerRb = null;
            return;
        }

        playerHealth = player.HealthComponent;
        playerTransform = player.transform;
        playerCollider = player.PlaneCollider;
        playerRb = player.PlaneRigidbody;
    }

    /// <summary>
    /// Sets the lock timer and predicts the player's future position at the moment
    /// the shot will fire. Prediction uses the player's current linear velocity.
    /// </summary>
    private void BeginLock()
    {
        lockTimer = Mathf.Max(0f, targetingDelay);
        hasLockedPredictedAim = TryComputeLockedPredictedAim(out lockedPredictedAimPoint);
    }

    /// <summary>Predict player position one targeting-delay into the future.</summary>
    private bool TryComputeLockedPredictedAim(out Vector3 predictedAimPoint)
    {
        predictedAimPoint = Vector3.zero;
        if (!TryGetActivePlayerTransform(out var playerTransform)) return false;

        var currentPlayerPosition = playerTransform.position;
        var currentPlayerVelocity = Vector3.zero;
        if (playerRb != null) currentPlayerVelocity = playerRb.linearVelocity;

        predictedAimPoint = currentPlayerPosition + (targetingDelay * currentPlayerVelocity);
        return true;
    }

    /// <summary>Clear all shooting state and reset the targeting light intensity.</summary>
    private void ResetShootingState()
    {
        lockTimer = 0f;
        lastAimPoint = Vector3.zero;
        hasLastAimPoint = false;
        lockedPredictedAimPoint = Vector3.zero;
        hasLockedPredictedAim = false;
        if (indicatorLight != null) indicatorLight.intensity = 0f;
    }

    // ==============================================================
    //  Shooting Update
    // ==============================================================

    /// <summary>
    /// Per-frame shooting tick: checks line-of-sight and fire range, advances the lock timer,
    /// ramps the indicator light, and fires a single shot when the timer elapses.
    /// Precondition: the enemy ship is within DetectRange; caller must gate on HasDetectedPlayer.
    /// </summary>
    private void UpdateShooting(float deltaTime)
    {
        // 1) Guard: must have a weapon configured
        var hasWeapon = weaponHandler != null && weaponHandler.SelectedWeapon != null && primaryWeaponData != null;

        // 2) Guard: player must exist and be in range (optional LOS)
        var hasPlayer = TryGetActivePlayerTransform(out var playerTransform);
        var canSeeAndRangeOrNoReq = hasWeapon && hasPlayer && IsWithinFireRange()
                                    && (!requireLineOfSight || HasLineOfSightToPlayer());

        // 3) If we cannot engage: reset state and exit
        if (!canSeeAndRangeOrNoReq)
        {
            ResetShootingState();
            return;
        }

        // 4) Lock timer
        if (lockTimer <= 0f)
        {
            // First valid frame: begin lock
            BeginLock();
        }

        // Advance timer
        lockTimer = Mathf.Max(0f, lockTimer - deltaTime);

        // 5) While locking: keep indicator visible (ease-in after half the delay)
        if (lockTimer > 0f)
        {
            if (indicatorLight == null) return;

            var anticipationStartTime = targetingDelay * 0.5f;
            if (anticipationStartTime > 0.0001f && lockTimer <= anticipationStartTime)
            {
                // Map lockTimer -> tAnticipation in [0,1]
                var tAnticipation = 1f - Mathf.Clamp01(lockTimer / anticipationStartTime);
                var denom = 1f - Mathf.Exp(EasingK);
                var brightness = (1f - Mathf.Exp(EasingK * tAnticipation)) / denom;
                indicatorLight.intensity = maxIndicatorIntensity * brightness;
            }
            else
            {
                indicatorLight.intensity = 0f;
            }

            return;
        }

        // Fire shot
        if (indicatorLight != null) indicatorLight.intensity = 0f;
        FireOneShotUsingLockedAim();

        // Immediately begin reacquire lock for the next shot
        BeginLock();
    }

    /// <summary>
    /// Computes the final aim point from the locked prediction, applies accuracy
    /// randomisation, raycasts for the actual hit target, and fires. Records the
    /// impact point for line-of-sight checks.
    /// </summary>
    private void FireOneShotUsingLockedAim()
    {
        var muzzle = GetMuzzleTransform();
        if (muzzle == null || archetype == null) return;
        if (!TryGetActivePlayerTransform(out var playerTransform)) return;

        var muzzlePosition = muzzle.position;
        var shotTarget = hasLockedPredictedAim ? lockedPredictedAimPoint : playerTransform.position;

        // Accuracy miss: scatter the aim point randomly within a sphere
        var finalAimPoint = shotTarget;
        if (UnityEngine.Random.value > archetype.AccuracyRate)
        {
            var maxOffset = archetype.AccuracyMaxOffsetMeters;
            if (maxOffset > 0f)
                finalAimPoint = shotTarget + UnityEngine.Random.insideUnitSphere * maxOffset;
        }

        // Raycast along the accuracy-adjusted direction to find what was actually hit
        var aimDirection = finalAimPoint - muzzlePosition;
        var aimDistanceSqr = aimDirection.sqrMagnitude;
        if (aimDistanceSqr <= 0.000001f) return;

        var aimDistance = Mathf.Sqrt(aimDistanceSqr);
        var aimDirectionNormalized = aimDirection / aimDistance;

        var weaponRayDistance = GetWeaponRayDistance();
        if (weaponRayDistance <= 0f) return;

        var rayDistance = aimDistance;
        if (rayDistance > weaponRayDistance) rayDistance = weaponRayDistance;

        if (TryRaycastIgnoringSelf(muzzlePosition, aimDirectionNormalized, rayDistance, out var hit))
        {
            var hittingPlayer = IsPlayerHit(hit.collider);
            lastAimPoint = hit.point;
            hasLastAimPoint = true;
            weaponHandler.FireAt(hit.point, hittingPlayer ? playerHealth : null);
        }
        else
        {
            var missPoint = muzzlePosition + aimDirectionNormalized * rayDistance;
            lastAimPoint = missPoint;
            hasLastAimPoint = true;
            weaponHandler.FireAt(missPoint);
        }
    }

    /// <summary>
    /// Returns the effective ray and fire range, combining the weapon's inherent range
    /// and the archetype FireRange limit. The shorter of the two wins (FireRange caps it).
    /// </summary>
    private float GetWeaponRayDistance()
    {
        var weaponRange = primaryWeaponData != null && primaryWeaponData.range > 0f
            ? primaryWeaponData.range
            : 0f;
        if (fireRange > 0f) return weaponRange <= 0f ? fireRange : Mathf.Min(weaponRange, fireRange);
        return weaponRange;
    }

    /// <summary>
    /// Returns the player's closest point on their collider to the given origin,
    /// or falls back to 100 m ahead if no player is available.
    /// </summary>
    private Vector3 GetPlayerAimPoint(Vector3 origin)
    {
        if (!TryGetActivePlayerTransform(out var playerTransform))
            return origin + transform.forward * 100f;

        return playerCollider != null
            ? playerCollider.ClosestPoint(origin)
            : playerTransform.position;
    }

    /// <summary>Returns true if the hit collider belongs to the player transform (or a child of it).</summary>
    private bool IsPlayerHit(Collider hitCollider)
    {
        if (hitCollider == null || !TryGetActivePlayerTransform(out var playerTransform)) return false;
        var hitTransform = hitCollider.transform;
        return hitTransform == playerTransform || hitTransform.IsChildOf(playerTransform);
    }

    private bool IsWithinFireRange()
    {
        var muzzle = GetMuzzleTransform();
        if (muzzle == null || !TryGetActivePlayerTransform(out var _)) return false;

        var originPos = muzzle.position;
        var targetPos = GetPlayerAimPoint(originPos);
        var deltaSqr = (targetPos - originPos).sqrMagnitude;
        return deltaSqr <= fireRangeSqr;
    }

    private bool HasLineOfSightToPlayer()
    {
        var muzzle = GetMuzzleTransform();
        if (muzzle == null || !TryGetActivePlayerTransform(out var _)) return false;

        var origin = muzzle.position;
        var target = GetPlayerAimPoint(origin);
        var delta = target - origin;
        var distSqr = delta.sqrMagnitude;
        if (distSqr <= 0.0001f) return true; // degenerate case — assume visible

        var distance = Mathf.Sqrt(distSqr);
        var dir = delta / distance;

        // Visible only if nothing (other than enemy itself) blocks the view
        return !TryRaycastIgnoringSelf(origin, dir, distance, out var hit) || IsPlayerHit(hit.collider);
    }

    /// <summary>
    /// Retrieves the active player target from the scene manager or the cached reference.
    /// Updates internal <c>playerTransform</c> and collider references if the active player changed.
    /// </summary>
    /// <param name="activePlayerTransform">The resolved player transform, or null if unavailable.</param>
    /// <returns>True when the active player target exists.</returns>
    private bool TryGetActivePlayerTransform(out Transform? activePlayerTransform)
    {
        activePlayerTransform = null;

        if (sceneManager != null)
        {
            if (!sceneManager.TryGetActivePlayerTarget(out var target)) return false;

            if (playerTransform != target!.transform)
                CachePlayerReferences();

            activePlayerTransform = playerTransform;
            return activePlayerTransform;
        }

        if (!playerTransform || !playerTransform.gameObject.activeInHierarchy)
            return false;

        activePlayerTransform = playerTransform;
        return true;
    }

    /// <summary>
    /// Non-allocating raycast that fills at most 8 hits from the shared buffer.
    /// Excludes self-transform hits and returns only the closest valid result.
    /// </summary>
    /// <param name="origin">Ray origin in world space.</param>
    /// <param name="dir">Normalized ray direction.</param>
    /// <param name="distance">Maximum ray distance.</param>
    /// <param name="bestHit">The nearest non-self hit, if any.</param>
    /// <returns>True if at least one valid hit was recorded.</returns>
    private bool TryRaycastIgnoringSelf(Vector3 origin, Vector3 dir, float distance, out RaycastHit bestHit)
    {
        bestHit = default;

        int hitCount = Physics.RaycastNonAlloc(origin, dir, RaycastHitBuffer, distance,
            lineOfSightMask, QueryTriggerInteraction.Ignore);
        if (hitCount <= 0) return false;

        var bestDist = float.MaxValue;
        var found = false;

        for (var i = 0; i < hitCount; i++)
        {
            var c = RaycastHitBuffer[i].collider;
            if (c == null) continue;
            var t = c.transform;
            if (t == transform || t.IsChildOf(transform)) continue;

            var hitDist = RaycastHitBuffer[i].distance;
            if (hitDist >= bestDist) continue;

            bestDist = hitDist;
            bestHit = RaycastHitBuffer[i];
            found = true;
        }

        return found;
    }

    /// <summary>
    /// Retrieves the weapon muzzle transform from the weapon handler, falling back to this transform.
    /// </summary>
    /// <returns>The muzzle transform, or null if the weapon handler is missing.</returns>
    private Transform GetMuzzleTransform()
    {
        if (weaponHandler == null) return null;
        return weaponHandler.CurrentWeaponMuzzle != null ? weaponHandler.CurrentWeaponMuzzle : transform;
    }

    // ==============================================================
    //  Movement Update
    // ==============================================================

    /// <summary>
    /// Advances speed toward targetSpeed using archetype acceleration/deceleration rates.
    /// </summary>
    private void UpdateSpeed(float deltaTime)
    {
        if (Mathf.Approximately(targetSpeed, currentSpeed)) return;

        var rate = targetSpeed > currentSpeed ? Acceleration : Deceleration;
        currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, rate * deltaTime);
    }

    /// <summary>
    /// Integrates current speed over delta time to advance along the tube spline.
    /// Updates segment, transform, and cell occupancy.
    /// </summary>
    private void AdvanceAlongPath(float deltaTime)
    {
        // ── Distance- and speed-based progress along the tube ──
        pathDistance += currentSpeed * deltaTime;

        var total = totalPathLength;
        if (total > 0f)
        {
            pathDistance = Mathf.Clamp(pathDistance, 0f, total);
        }

        // ── Update spline segment from distance ──
        UpdateSegmentFromDistance();

        // ── Apply transform ──
        ApplyTransformFromPath();

        // ── Update grid cell registration (band/lane) ──
        UpdateCellRegistration();

        // ── Lane selection (if lane is unsafe, find and reserve a safer neighbour) ──
        EvaluateLaneSelection();
    }

    // ==============================================================
    //  Path Distance -> Spline Segment
    // ==============================================================

    private void UpdateSegmentFromDistance()
    {
        var nodeCount = 0;
        if (pathPoints != null)
            nodeCount = pathPoints.Count;

        var maxSegments = Mathf.Max(0, nodeCount - 1);

        if (maxSegments <= 0 || bandSize <= 0f)
        {
            currentNodeIndex = 0;
            nextNodeIndex = 0;
            segmentT = 0f;
            return;
        }

        var total = totalPathLength;
        var clampedDistance = Mathf.Clamp(pathDistance, 0f, total);
        var rawSegment = clampedDistance / bandSize;

        var newNodeIndex = Mathf.FloorToInt(rawSegment);
        var newSegmentT = rawSegment - newNodeIndex;

        // At or past the end -> lock to final segment
        if (newNodeIndex >= maxSegments)
        {
            newNodeIndex = maxSegments - 1;
            newSegmentT = 1f;
        }

        currentNodeIndex = Mathf.Clamp(newNodeIndex, 0, maxSegments - 1);
        nextNodeIndex = Mathf.Min(currentNodeIndex + 1, maxSegments);
        segmentT = Mathf.Clamp01(newSegmentT);
    }

    /// <summary>
    /// Get centerline position + rotation at the current spline segment.
    /// </summary>
    private void GetCentreOnPath(out Vector3 position, out Quaternion rotation)
    {
        position = transform.position;
        rotation = transform.rotation;

        if (pathPoints == null) return;

        var nodeCount = pathPoints.Count;
        if (nodeCount < 2) return;

        var pos0 = pathPoints[currentNodeIndex];
        var pos1 = pathPoints[nextNodeIndex];

        position = Vector3.Lerp(pos0, pos1, segmentT);

        if (pathRotations != null && pathRotations.Count == pathPoints.Count)
        {
            var count = pathRotations.Count;
            var idx0 = Mathf.Clamp(currentNodeIndex, 0, count - 1);
            var idx1 = Mathf.Clamp(nextNodeIndex, 0, count - 1);

            var r0 = pathRotations[idx0];
            var r1 = pathRotations[idx1];
            rotation = Quaternion.Slerp(r0, r1, segmentT);
        }
        else
        {
            var dir = (pos1 - pos0).normalized;
            if (dir.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(dir, Vector3.up);
        }
    }

    // ==============================================================
    //  Transform Apply
    // ==============================================================

    private void ApplyTransformFromPath()
    {
        // Centre of the tube at the current path distance.
        GetCentreOnPath(out var centrePos, out var rot);

        // Apply the stored absolute lane offset (set by SetLaneLocalOffset).
        // This persists across band updates so lane-switching animations stay intact.
        var localOffsetDelta = new Vector3(currentLaneLocalOffset.x, currentLaneLocalOffset.y, 0f);
        var targetPos = centrePos + rot * localOffsetDelta;

        if (rb != null)
        {
            rb.MovePosition(targetPos);
            rb.MoveRotation(rot);
        }
        else
        {
            transform.SetPositionAndRotation(targetPos, rot);
        }
    }

    /// <summary>
    /// Freezes, or resumes, path advancement.
    /// When frozen: speed is zeroed immediately and path advancement stops.
    /// When resumed: target speed is raised to at least FreeSpeed and the enemy accelerates back.
    /// Used by the scene manager when the player dies (to freeze all enemies)
    /// or when the player respawns (to resume).
    /// </summary>
    public void SetFrozen(bool frozen)
    {
        IsFrozen = frozen;

        if (!frozen)
        {
            // Resume: ensure target speed is at least FreeSpeed so the enemy
            // accelerates back. Resonance will continue to manage the target
            // from there as the enemy rubber-bands onto the player again.
            targetSpeed = Mathf.Max(targetSpeed, FreeSpeed);
        }
        else
        {
            // Freeze immediately: zero speed so there's no forward drift
            currentSpeed = 0f;
            targetSpeed = 0f;
        }
    }
    
    /// <summary>
    /// Reserves the requested cell. Reservation does not move the enemy;
    /// it only prevents another unit from taking that cell until we reach it
    /// or release it.
    /// </summary>
    public bool TryReserveTargetCell(PathCellCoord candidate)
    {
        if (CellGrid == null || pathBuilder == null || !pathBuilder.HasCellGrid)
            return false;

        if (!candidate.IsValid(CellGrid.BandCount))
            return false;

        if (!CellGrid.IsAreaAvailable(candidate, occupancyFootprint, occupancyOwnerId, true))
            return false;

        ClearReservation();

        targetCell = candidate;
        hasTargetCell = true;

        if (!CellGrid.TryReserveArea(candidate, occupancyFootprint, occupancyOwnerId, true))
        {
            hasTargetCell = false;
            return false;
        }

        hasCellReservation = true;
        return true;
    }

    /// <summary>
    /// Clears the current cell reservation before replacing it with another
    /// candidate or before pooling/destroying the unit.
    /// </summary>
    public void ClearReservation()
    {
        if (!hasCellReservation || CellGrid == null || !targetCell.IsValid(CellGrid.BandCount))
            return;

        CellGrid.ClearReservation(targetCell, occupancyFootprint, occupancyOwnerId);
        hasCellReservation = false;
        hasTargetCell = false;
    }

    /// <summary>
    /// Sets the current and desired lane index without touching grid occupancy.
    /// </summary>
    public void SetLaneIndex(int newLaneIndex)
    {
        currentLaneIndex = Mathf.Clamp(newLaneIndex, 0, TubeGridConfig.Rows * TubeGridConfig.Columns - 1);
        desiredLaneIndex = currentLaneIndex;
        // No call to UpdateCellRegistration here: the path progression handles cell logic during advancing
    }

    public void NotifyLaneReached(int newLaneIndex)
    {
        var clampedLaneIndex = Mathf.Clamp(newLaneIndex, 0, TubeGridConfig.Rows * TubeGridConfig.Columns - 1);

        if (clampedLaneIndex == currentLaneIndex && HasCellCoord)
            return;

        currentLaneIndex = clampedLaneIndex;
        desiredLaneIndex = clampedLaneIndex;
        UpdateCellRegistration();
    }

    public bool TryGetCellInfo(int bandIndex, int laneIndex, out PathCellInfo info)
    {
        info = default;
        if (CellGrid == null) return false;

        var coord = new PathCellCoord(
            Mathf.Clamp(bandIndex, 0, CellGrid.BandCount - 1),
            Mathf.Clamp(laneIndex, 0, TubeGridConfig.Rows * TubeGridConfig.Columns - 1));
        if (!coord.IsValid(CellGrid.BandCount)) return false;

        info = CellGrid.GetCell(coord);
        return true;
    }

    public Vector2 GetLaneLocalOffset(int laneIndex)
    {
        return TryGetCellInfo(currentBandIndex, laneIndex, out var info)
            ? info.laneLocalOffset
            : TubeGridConfig.GetLaneLocalOffset(laneIndex);
    }

    /// <summary>
    /// Releases this unit from the cell grid entirely.
    /// Also called from OnDestroy.
    /// </summary>
    public void ReleaseCellOccupancy()
    {
        ClearReservation();
        if (!HasCellCoord) return;

        RemoveOccupancy(currentCell);
        HasCellCoord = false;
        currentBandIndex = -1;
    }

    // ==============================================================
    //  Cell Grid Management
    // ==============================================================

    /// <summary>
    /// Registers the enemy into the correct initial grid cell from the current
    /// path state. Called once during initial setup.
    /// </summary>
    private void RegisterInitialCell()
    {
        if (CellGrid == null || pathBuilder == null || !pathBuilder.HasCellGrid)
            return;

        var newCell = CalculateCellFromState();
        if (!newCell.IsValid(CellGrid.BandCount))
            return;

        AddOccupancy(newCell);
    }

    /// <summary>
    /// Re-evaluates the unit's grid cell from its current path distance.
    /// If the calculated cell differs from the known one, transfers occupancy.
    /// If the new area is not available, the transition is deferred.
    /// Called every FixedUpdate during AdvanceAlongPath.
    /// </summary>
    private void UpdateCellRegistration()
    {
        // ── Resolve current band from distance ──
        var calculatedBand = CalculateBandIndexFromDistance();
        if (calculatedBand >= 0)
            currentBandIndex = calculatedBand;

        if (CellGrid == null || pathBuilder == null || !pathBuilder.HasCellGrid)
            return;

        var newCell = CalculateCellFromState();
        if (!newCell.IsValid(CellGrid.BandCount))
            return;

        if (!HasCellCoord)
        {
            AddOccupancy(newCell);
            return;
        }

        if (newCell.bandIndex == currentCell.bandIndex && newCell.laneIndex == currentCell.laneIndex)
        {
            // Same cell — keep bandIndex in sync
            currentBandIndex = newCell.bandIndex;
            return;
        }

        // Attempt transfer
        if (!CellGrid.IsAreaAvailable(newCell, occupancyFootprint, occupancyOwnerId, true))
            return;

        RemoveOccupancy(currentCell);
        AddOccupancy(newCell);
    }

    /// <summary>
    /// Checks if the enemy should switch to a safer side lane.
    ///
    /// If currentLane is unsafe ahead (within hardHorizonBands), find the nearest
    /// neighbours by Manhattan distance, reserve targetCell for one of them.
    /// Actual transfer happens in UpdateCellRegistration when the unit reaches that band.
    /// </summary>
    private void EvaluateLaneSelection()
    {
        if (CellGrid == null || archetype == null || pathBuilder == null || !pathBuilder.HasCellGrid)
            return;
        if (!HasCellCoord)
            return;

        var totalBands = CellGrid.BandCount;
        if (totalBands <= 0) return;

        var hardHorizonRange = Mathf.Max(1, archetype.HardHorizonBands);

        // Nothing to do at path end
        if (currentBandIndex >= totalBands - 1) return;

        // Current lane safe ahead → nothing to do
        if (IsLaneSafe(currentLaneIndex, currentBandIndex, hardHorizonRange))
            return;

        // Current lane unsafe → find nearest safe neighbours with reserved-free targetCell
        var lookAheadBand = Mathf.Min(totalBands - 1, currentBandIndex + 1);
        var selectedLane = FindNearestSafeLane(currentLaneIndex, currentBandIndex, lookAheadBand, hardHorizonRange);
        if (!selectedLane.HasValue) return;

        var candidateCell = new PathCellCoord(lookAheadBand, selectedLane.Value);

        // If already reserved for this exact cell, keep it (avoids re-roll during scan)
        if (hasCellReservation && hasTargetCell
            && candidateCell.bandIndex == targetCell.bandIndex
            && candidateCell.laneIndex == targetCell.laneIndex)
        {
            desiredLaneIndex = selectedLane.Value;
            if (rubberbandAI != null) rubberbandAI.SetDesiredLaneIndex(selectedLane.Value);
            return;
        }

        // Try to reserve the ahead cell.
        if (!TryReserveTargetCell(candidateCell)) return;

        desiredLaneIndex = selectedLane.Value;
        if (rubberbandAI != null) rubberbandAI.SetDesiredLaneIndex(selectedLane.Value);
    }

    /// <summary>
    /// Checks whether a given lane is free in all cells from currentBand+1
    /// through currentBand + hardHorizonRange, using the unit's footprint.
    /// </summary>
    private bool IsLaneSafe(int laneIndex, int fromBandIndex, int horizonBands)
    {
        if (CellGrid == null) return true;

        var firstCheckBand = Mathf.Max(0, fromBandIndex + 1);
        var lastCheckBand = Mathf.Min(CellGrid.BandCount - 1, fromBandIndex + horizonBands);

        for (var checkBand = firstCheckBand; checkBand <= lastCheckBand; checkBand++)
        {
            var checkCell = new PathCellCoord(checkBand, laneIndex);
            if (!checkCell.IsValid(CellGrid.BandCount))
                continue;

            if (!CellGrid.IsAreaAvailable(checkCell, occupancyFootprint, occupancyOwnerId, true))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Finds the nearest neighbouring lane to the given lane (on the 6x6 lane grid)
    /// that is safe within the hard-horizon distance, using Manhattan distance in grid space.
    /// Prefers closer neighbours; if same distance, prefers lane with smaller squared distance.
    /// Returns null if no suitable neighbour exists.
    /// </summary>
    private int? FindNearestSafeLane(int currentLane, int currentBand, int targetBand, int horizonBands)
    {
        var currentCoord = TubeGridConfig.GetLaneGridCoordinate(currentLane);

        var bestLane = -1;
        var bestManhattan = int.MaxValue;
        var bestDist = float.MaxValue;

        // Scan all possible lanes on the grid, skip currentCell
        for (var y = 0; y < TubeGridConfig.Rows; y++)
        {
            for (var x = 0; x < TubeGridConfig.Columns; x++)
            {
                var gridPos = new Vector2Int(x, y);
                if (gridPos == currentCoord) continue;

                if (!TubeGridConfig.TryGetLaneIndex(gridPos, out var candidateLane))
                    continue;

                if (!IsCandidateLaneAvailable(candidateLane, currentBand, targetBand, horizonBands))
                    continue;

                var dx = Mathf.Abs(gridPos.x - currentCoord.x);
                var dy = Mathf.Abs(gridPos.y - currentCoord.y);
                var manhattan = dx + dy;
                var dist = dx * dx + dy * dy;

                if (manhattan > bestManhattan)
                    continue;

                if (manhattan == bestManhattan && dist >= bestDist)
                    continue;

                bestLane = candidateLane;
                bestManhattan = manhattan;
                bestDist = dist;
            }
        }

        return bestLane >= 0 ? bestLane : null;
    }

    /// <summary>
    /// Checks whether a candidate lane is available: in bounds, targetCell is free, and forward lane is safe.
    /// </summary>
    private bool IsCandidateLaneAvailable(int laneIndex, int currentBand, int targetBand, int horizonBands)
    {
        if (CellGrid == null) return false;
        if (laneIndex < 0 || laneIndex >= TubeGridConfig.Rows * TubeGridConfig.Columns) return false;

        var candidateTargetCell = new PathCellCoord(targetBand, laneIndex);
        if (!candidateTargetCell.IsValid(CellGrid.BandCount)) return false;
        if (!CellGrid.IsAreaAvailable(candidateTargetCell, occupancyFootprint, occupancyOwnerId, true)) return false;

        return IsLaneSafe(laneIndex, currentBand, horizonBands);
    }

    /// <summary>
    /// Computes the current PathCellCoord from bandIndex + clamped currentLaneIndex.
    /// </summary>
    private PathCellCoord CalculateCellFromState()
    {
        if (CellGrid == null || bandSize <= 0f)
            return default;

        var bandIndex = CalculateBandIndexFromDistance();
        if (bandIndex < 0) return default;

        bandIndex = Mathf.Clamp(bandIndex, 0, CellGrid.BandCount - 1);
        var laneIndex = Mathf.Clamp(currentLaneIndex, 0, TubeGridConfig.Rows * TubeGridConfig.Columns - 1);
        return new PathCellCoord(bandIndex, laneIndex);
    }

    private int CalculateBandIndexFromDistance()
    {
        if (bandSize <= 0f) return -1;

        var rawBand = Mathf.FloorToInt(pathDistance / bandSize);

        if (CellGrid != null)
            return Mathf.Clamp(rawBand, 0, CellGrid.BandCount - 1);

        var maxBand = pathPoints != null ? Mathf.Max(0, pathPoints.Count - 1) : 0;
        if (maxBand <= 0) return rawBand;
        return Mathf.Clamp(rawBand, 0, maxBand - 1);
    }

    private void AddOccupancy(PathCellCoord newCell)
    {
        if (CellGrid == null || !newCell.IsValid(CellGrid.BandCount))
            return;

        // Clear reservation ONLY if we are occupying the PRECISE cell we reserved
        if (hasCellReservation && hasTargetCell && newCell.bandIndex == targetCell.bandIndex && newCell.laneIndex == targetCell.laneIndex)
        {
            CellGrid.ClearReservation(newCell, occupancyFootprint, occupancyOwnerId);
            hasCellReservation = false;
            hasTargetCell = false;
        }

        if (!CellGrid.TryAddOccupancy(newCell, occupancyFootprint, occupancyOwnerId))
            return;

        currentBandIndex = newCell.bandIndex;
        currentLaneIndex = newCell.laneIndex;
        currentCell = newCell;
        currentLaneLocalOffset = TubeGridConfig.GetLaneLocalOffset(currentLaneIndex);
        HasCellCoord = true;
        if (desiredLaneIndex < 0)
            desiredLaneIndex = currentLaneIndex;
    }

    private void RemoveOccupancy(PathCellCoord oldCell)
    {
        if (CellGrid == null || !oldCell.IsValid(CellGrid.BandCount))
            return;

        CellGrid.RemoveOccupancy(oldCell, occupancyFootprint, occupancyOwnerId);
    }

    public void HandleKilledByDamage()
    {
        if (sceneManager == null || archetype == null) return;

        // Register kill through the owning scene's manager.
        sceneManager.RegisterEnemyKilled(archetype);
    }

    public void HandleGiveUp()
    {
        if (sceneManager != null && archetype != null)
            sceneManager.RegisterEnemyOverspeedEscape(archetype);

        // Kill the enemy if it wasn't destroyed naturally
        if (health != null && !health.IsDead)
        {
            health.Die();
        }
    }

    private void HandleDeath()
    {
        if (health != null)
            health.OnDeath -= HandleDeath;

        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        ReleaseCellOccupancy();

        if (sceneManager == null) return;

        sceneManager.DeregisterActiveEnemy(this);
        sceneManager.poolManager.TryPlayExplosion(transform.position);
    }
}
