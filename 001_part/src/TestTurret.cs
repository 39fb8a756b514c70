/*
 * Runs an automated weapon emplacement. Every frame it refreshes its detection range, rescans for
 * the nearest hostile on a timer, turns toward the target, and opens fire only while facing it
 * with a clear line of sight. In physics steps it moves according to its mobility type: Escort
 * trails the owner, and Hunter either steers freely with separation and obstacle avoidance or,
 * when the scene path has a cell grid, advances along the path and claims lane cells so hunters do
 * not share one. currentTargetHealth, set by AcquireTarget, drives firing, rotation and movement.
 * The claimed hunter cell is released on disable and on death.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TestWeaponHandler))]
[RequireComponent(typeof(TestHealthComponent))]
public class TestTurret : TestEmplacement, ITestWeaponFireGate
{
    [Header("Turret Config")]
    [SerializeField] private TestWeaponHandler weaponHandler;
    [SerializeField] private LayerMask obstacleLayerMask;
    /// <summary>
    /// Seconds between target scans. AcquireTarget runs at most once per interval, while firing is
    /// still checked every frame.
    /// </summary>
    [SerializeField] private float scanInterval = 0.1f;
    /// <summary>
    /// Degrees. Firing needs the angle between the forward axis and the target point to be at or
    /// under this value.
    /// </summary>
    [SerializeField] private float facingAngleThreshold = 10f;
    /// <summary>
    /// Radius of the same-team separation query.
    /// </summary>
    [SerializeField] private float movementAvoidanceRadius = 12f;
    /// <summary>
    /// Length of the obstacle probe ray.
    /// </summary>
    [SerializeField] private float movementAvoidanceDistance = 16f;
    /// <summary>
    /// Weight applied to the summed separation and obstacle pushes before they are added to the
    /// desired direction.
    /// </summary>
    [SerializeField] private float movementAvoidanceStrength = 1.25f;

    /// <summary>
    /// Reused for every scan so target collection does not allocate a new list.
    /// </summary>
    private readonly List<TestHealthComponent> targetBuffer = new List<TestHealthComponent>(64);
    /// <summary>
    /// Static single-slot hit buffers shared by every turret instance, so each query reports at
    /// most one hit.
    /// </summary>
    private readonly static RaycastHit[] lineOfSightHits = new RaycastHit[1];
    private readonly static RaycastHit[] movementAvoidanceHits = new RaycastHit[1];
    /// <summary>
    /// At most 16 nearby colliders are considered per separation query. Any beyond that are not
    /// seen.
    /// </summary>
    private readonly static Collider[] movementSeparationHits = new Collider[16];

    private TestHealthComponent currentTargetHealth;
    private Collider movementCollider;

    private float scanTimer;
    private float roamTimer;
    /// <summary>
    /// Replaced each frame by ResolveDetectionRange. The 2000 only lasts until then, or while no
    /// range source exists.
    /// </summary>
    private float turretRange = 2000f;
    private Vector3 roamTarget;
    /// <summary>
    /// Used against squared lengths in some checks (about 0.1 units) and against plain distances in
    /// others.
    /// </summary>
    private const float PositionEpsilon = 0.01f;
    /// <summary>
    /// How many bands, starting at the candidate band, must be free in a lane before a hunter may
    /// move into it.
    /// </summary>
    private const int HunterLaneSearchHorizonBands = 3;
    private readonly CellFootprint hunterFootprint = CellFootprint.SingleCell;
    /// <summary>
    /// hunterCurrentCell is meaningful only while hasHunterCurrentCell is true, which means the
    /// grid holds an occupancy entry for it.
    /// </summary>
    private PathCellCoord hunterCurrentCell;
    /// <summary>
    /// Continuous distance along the path. Grid cells are derived from it rather than the reverse.
    /// </summary>
    private float hunterPathDistance;
    private bool hasHunterCurrentCell;
    private EntityId hunterOccupancyOwnerId;

    /// <summary>
    /// Null whenever the assigned data is not TurretData, which makes ValidateSetup disable the
    /// component.
    /// </summary>
    private TurretData TurretData => emplacementData as TurretData;
    protected TestWeaponHandler WeaponHandler => weaponHandler;
    protected TestHealthComponent CurrentTargetHealth => currentTargetHealth;
    protected float CurrentTurretRange => turretRange;

    public override Vector3 GetTargetWorldPosition()
    {
        // Without a target, aims at a point straight ahead at the current range. A dead but still
        // referenced target is not filtered here.
        return currentTargetHealth ? GetTargetPoint(currentTargetHealth, transform.position) : transform.position + transform.forward * turretRange;
    }

    public override bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent targetHealth)
    {
        // Dead targets are reported as absent, while the fallback position still resolves to a
        // usable aim point.
        targetHealth = currentTargetHealth != null && !currentTargetHealth.IsDead ? currentTargetHealth : null;
        fallbackPosition = targetHealth ? GetTargetPoint(targetHealth, transform.position) : GetTargetWorldPosition();
        return targetHealth;
    }

    protected override void Start()
    {
        // Caches before validation so auto-found components count as present. A failed validation
        // disables the component and skips initialisation and the death subscription.
        CacheReferences();
        base.Start();

        if (!ValidateSetup())
            return;

        weaponHandler.Initialize(this, null);
        // Paired with the unsubscribe in OnDestroy.
        HealthComponent.OnDeath += HandleDeath;
    }

    protected virtual void Update()
    {
        var turretData = TurretData;
        if (turretData == null || weaponHandler == null || HealthComponent == null || HealthComponent.IsDead)
            return;

        // Charge keeps ticking whether or not a target exists.
        TickPassiveSyncCharge(Time.deltaTime);

        // Refreshed before scanning so a weapon or data change takes effect on this frame's scan.
        turretRange = ResolveDetectionRange(turretData);

        scanTimer += Time.deltaTime;
        if (scanTimer >= scanInterval)
        {
            // Reset to zero instead of subtracting the interval, so leftover time is dropped. With
            // a 0.1 interval and 0.016 frames, a scan happens every 7th frame (0.112 s).
            scanTimer = 0f;
            AcquireTarget();
        }

        HandleFiring();
    }

    /// <summary>
    /// Movement runs in the physics step because ApplyMovement drives a rigidbody using
    /// fixedDeltaTime.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        var turretData = TurretData;
        if (turretData == null || weaponHandler == null || HealthComponent == null || HealthComponent.IsDead)
            return;

        HandleMovement();
    }

    protected override void OnDisable()
    {
        if (weaponHandler != null)
            weaponHandler.OnStopFiringWeapon();

        // Frees the grid cell so other hunters are not blocked by a disabled turret.
        ReleaseHunterCellOccupancy();
        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        if (HealthComponent != null)
            HealthComponent.OnDeath -= HandleDeath;

        base.OnDestroy();
    }

    /// <summary>
    /// A still-valid target is kept rather than re-scanned. Otherwise the closest hostile within
    /// range is chosen, and hunters then update their roam destination.
    /// </summary>
    private void AcquireTarget()
    {
        var turretData = TurretData;
        if (turretData == null || ArcadeSceneManager == null)
        {
            currentTargetHealth = null;
            return;
        }

        if (IsCurrentTargetStillValid())
        {
            if (turretData.mobilityType != MobilityType.Hunter)
                return;

            UpdateHunterRoamTarget();
            return;
        }

        ArcadeSceneManager.CollectHostileTargets(EntityTeam, targetBuffer, HealthComponent);

        float closestSqrDistance = float.MaxValue;
        TestHealthComponent bestTarget = null;
        var origin = transform.position;
        // Squared compare avoids square roots. With range 100, rangeSqr is 10000, so a candidate
        // 60 away (3600) qualifies.
        var rangeSqr = turretRange * turretRange;

        foreach (var candidate in targetBuffer)
        {
            if (!candidate || candidate.IsDead)
                continue;

            var candidatePoint = GetTargetPoint(candidate, origin);
            var sqrDistance = (candidatePoint - origin).sqrMagnitude;
            // The strict comparison keeps the earlier candidate on equal distances.
            if (sqrDistance > rangeSqr || sqrDistance >= closestSqrDistance)
                continue;

            closestSqrDistance = sqrDistance;
            bestTarget = candidate;
        }

        currentTargetHealth = bestTarget;

        if (turretData.mobilityType != MobilityType.Hunter)
            return;

        if (currentTargetHealth)
        {
            UpdateHunterRoamTarget();
            return;
        }

        // With no target, a new random roam point is chosen only once the previous roam cooldown
        // has run out.
        if (roamTimer <= 0f)
            PickRandomRoamPoint();
    }

    /// <summary>
    /// A target stays valid while alive, active in the hierarchy and inside range. A range of zero
    /// or less removes the distance limit here.
    /// </summary>
    private bool IsCurrentTargetStillValid()
    {
        if (!currentTargetHealth || currentTargetHealth.IsDead || !currentTargetHealth.gameObject.activeInHierarchy)
            return false;

        var origin = transform.position;
        var targetPoint = GetTargetPoint(currentTargetHealth, origin);
        var range = turretRange;

        return range <= 0f || (targetPoint - origin).sqrMagnitude <= range * range;
    }

    protected virtual void HandleFiring()
    {
        if (weaponHandler == null || weaponHandler.SelectedWeapon == null || currentTargetHealth == null || currentTargetHealth.IsDead)
        {
            if (weaponHandler != null)
                weaponHandler.OnStopFiringWeapon();

            // With nothing to shoot, the turret turns toward the path orientation instead. This
            // does nothing outside the grid model.
            RotateToIdlePathOrientation();
            return;
        }

        RotateTowardsTarget();

        // Both checks must pass each frame. The handler receives a start or stop call every frame.
        if (IsFacingTarget() && HasLineOfSightToTarget())
        {
            weaponHandler.OnStartFiringWeapon();
            return;
        }

        weaponHandler.OnStopFiringWeapon();
    }

    protected virtual void RotateTowardsTarget()
    {
        var targetPoint = GetTargetPoint(currentTargetHealth, transform.position);
        var direction = targetPoint - transform.position;
        if (direction.sqrMagnitude <= PositionEpsilon)
            return;

        var targetRotation = Quaternion.LookRotation(direction.normalized);
        // rotationSpeed is degrees per second for RotateTowards. Missing data gives zero speed, so
        // the turret holds its rotation.
        var turnSpeed = TurretData != null ? Mathf.Max(0f, TurretData.rotationSpeed) : 0f;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, turnSpeed * Time.deltaTime);
    }

    protected virtual bool IsFacingTarget()
    {
        if (!currentTargetHealth)
            return false;

        var targetPoint = GetTargetPoint(currentTargetHealth, transform.position);
        var direction = targetPoint - transform.position;
        if (direction.sqrMagnitude <= PositionEpsilon)
            return false;

        // Vector3.Angle returns an unsigned angle between 0 and 180 degrees.
        var angle = Vector3.Angle(transform.forward, direction);
        return angle <= facingAngleThreshold;
    }

    protected virtual bool HasLineOfSightToTarget()
    {
        if (!currentTargetHealth)
            return false;

        // The ray starts one unit above the pivot, and the target point is recomputed as the
        // nearest point to that raised start.
        var start = transform.position + Vector3.up;
        var end = GetTargetPoint(currentTargetHealth, start);
        var direction = end - start;
        var distance = direction.magnitude;
        // A target this close is treated as visible without casting.
        if (distance <= PositionEpsilon)
            return true;

        // Any hit on the obstacle mask between start and target blocks firing. Trigger colliders
        // are ignored.
        var hits = Physics.RaycastNonAlloc(start, direction / distance, lineOfSightHits, distance, obstacleLayerMask, QueryTriggerInteraction.Ignore);
        var blocked = hits > 0;
        // Clears the shared static slot so it does not keep referencing a hit collider.
        lineOfSightHits[0] = default;

        return !blocked;
    }

    /// <summary>
    /// Aims at the point on the target's own collider nearest the given position, so large targets
    /// are measured to their surface. Without a collider it uses the pivot, and a missing target
    /// gives the world origin.
    /// </summary>
    protected static Vector3 GetTargetPoint(TestHealthComponent targetHealth, Vector3 fromPosition)
    {
        if (!targetHealth)
            return Vector3.zero;

        if (targetHealth.TryGetComponent(out Collider collider))
            return collider.ClosestPoint(fromPosition);

        return targetHealth.transform.position;
    }

    /// <summary>
    /// Default cost of one charge per shot. Subclasses may price weapons differently.
    /// </summary>
    protected virtual float GetSyncChargeCostPerWeaponShot(TestWeapon weapon)
    {
        return 1f;
    }

    public bool CanFireWeapon(TestWeapon weapon)
    {
        // Without sync charge, every shot is allowed. Otherwise each allowed call spends the shot
        // cost, so a failed consume refuses the shot.
        return !UsesSyncCharge || TryConsumeSyncCharge(GetSyncChargeCostPerWeaponShot(weapon));
    }

    protected virtual void HandleMovement()
    {
        var turretData = TurretData;
        if (turretData == null)
            return;

        // Mobility types other than Escort and Hunter do not move.
        switch (turretData.mobilityType)
        {
            case MobilityType.Escort:
                FollowOwner();
                break;

            case MobilityType.Hunter:
                // The grid model is chosen whenever the scene path has a cell grid. Free roaming
                // is used only without one.
                if (ShouldUseGridMovementModel())
                    MoveAlongArcadePath();
                else
                    MoveTowardRoamTarget();
                break;
        }
    }

    protected virtual void FollowOwner()
    {
        if (!Owner)
            return;

        // The offset is in the owner's local space, so the follow point turns with the owner.
        var ownerPoint = Owner.Transform.TransformPoint(OwnerLocalOffset);
        var offset = ownerPoint - GetMovementPosition();
        var followDistance = Mathf.Max(0f, TurretData.followDistance);
        // Stops inside the follow radius. With followDistance 5, an owner point 4 away stops
        // movement, while 8 away moves at moveSpeed.
        if (offset.sqrMagnitude <= followDistance * followDistance)
        {
            StopMovement();
            return;
        }

        MoveTowardsPosition(ownerPoint, Mathf.Max(0f, TurretData.moveSpeed));
    }

    protected virtual void MoveTowardRoamTarget()
    {
        if (currentTargetHealth)
            UpdateHunterRoamTarget();

        // Time.deltaTime inside FixedUpdate equals the fixed step, so the cooldown counts physics
        // time.
        roamTimer -= Time.deltaTime;
        var offset = roamTarget - GetMovementPosition();
        // Within one unit (squared 1) of the roam point, no new movement is applied.
        if (offset.sqrMagnitude <= 1f)
            return;

        MoveTowardsPosition(roamTarget, Mathf.Max(0f, TurretData.moveSpeed));
    }

    /// <summary>
    /// Picks a point in a cube of side twice the range around the owner, or around itself without
    /// one. With range 100, each axis gets an offset in [-100, 100]. Skipped in grid mode, where
    /// roamTarget is not used for movement.
    /// </summary>
    private void PickRandomRoamPoint()
    {
        if (ShouldUseGridMovementModel())
            return;

        var ownerPosition = Owner ? Owner.Transform.position : transform.position;
        roamTarget = ownerPosition + new Vector3(
            Random.Range(-turretRange, turretRange),
            Random.Range(-turretRange, turretRange),
            Random.Range(-turretRange, turretRange));
        roamTimer = Mathf.Max(0f, TurretData.roamCooldown);
    }

    /// <summary>
    /// Recomputes the roam destination only when the engagement distance or the owner gap is
    /// outside its band, so a well-placed hunter stays put.
    /// </summary>
    private void UpdateHunterRoamTarget()
    {
        if (currentTargetHealth == null)
            return;

        var targetPoint = GetTargetPoint(currentTargetHealth, transform.position);
        var hasAcceptableEngagement = IsWithinDistanceBand(
            targetPoint,
            transform.position,
            TurretData.preferredEngagementRange,
            TurretData.engagementRangeTolerance);
        var hasAcceptableOwnerGap = IsOwnerDistanceSatisfied();
        if (hasAcceptableEngagement && hasAcceptableOwnerGap)
            return;

        var desiredPosition = ResolveHunterDesiredPosition(targetPoint);
        roamTarget = desiredPosition;
        roamTimer = Mathf.Max(0f, TurretData.roamCooldown);
    }

    private bool IsOwnerDistanceSatisfied()
    {
        // Without an owner, the owner gap never forces repositioning.
        if (Owner == null)
            return true;

        return IsWithinDistanceBand(
            Owner.Transform.position,
            transform.position,
            TurretData.preferredOwnerDistance,
            TurretData.ownerDistanceTolerance);
    }

    /// <summary>
    /// True when the distance lies within tolerance of the preferred value; a near-zero preference
    /// disables the check. Preferred 20 with tolerance 5 accepts 23 but rejects 27.
    /// </summary>
    private static bool IsWithinDistanceBand(Vector3 anchor, Vector3 position, float preferredDistance, float tolerance)
    {
        if (preferredDistance <= PositionEpsilon)
            return true;

        var resolvedTolerance = Mathf.Max(0f, tolerance);
        var distance = Vector3.Distance(anchor, position);
        return Mathf.Abs(distance - preferredDistance) <= resolvedTolerance;
    }

    /// <summary>
    /// Combines both spacing goals. If only one preference is set, its point is used. If both are
    /// set, the midpoint is used, so owner point (0,0,10) and target point (10,0,0) give (5,0,5).
    /// </summary>
    private Vector3 ResolveHunterDesiredPosition(Vector3 targetPoint)
    {
        var preferredPositionAroundTarget = ResolvePreferredPositionAroundTarget(targetPoint);
        if (Owner == null || TurretData.preferredOwnerDistance <= PositionEpsilon)
            return preferredPositionAroundTarget;

        var ownerPosition = Owner.Transform.position;
        var preferredPositionAroundOwner = ResolvePreferredPositionAroundOwner(ownerPosition, targetPoint);
        if (TurretData.preferredEngagementRange <= PositionEpsilon)
            return preferredPositionAroundOwner;

        return Vector3.Lerp(preferredPositionAroundOwner, preferredPositionAroundTarget, 0.5f);
    }

    /// <summary>
    /// Keeps the current bearing from the target but moves to the preferred range on it. If the
    /// turret sits on the target, it uses the owner's bearing, then the direction behind the
    /// turret.
    /// </summary>
    private Vector3 ResolvePreferredPositionAroundTarget(Vector3 targetPoint)
    {
        var preferredRange = Mathf.Max(0f, TurretData.preferredEngagementRange);
        if (preferredRange <= PositionEpsilon)
            return targetPoint;

        var currentOffset = transform.position - targetPoint;
        // 0.0001 squared means within 0.01 units counts as no direction.
        if (currentOffset.sqrMagnitude > 0.0001f)
            return targetPoint + currentOffset.normalized * preferredRange;

        if (Owner)
            currentOffset = Owner.Transform.position - targetPoint;

        if (currentOffset.sqrMagnitude <= 0.0001f)
            currentOffset = -transform.forward;

        return targetPoint + currentOffset.normalized * preferredRange;
    }

    /// <summary>
    /// Places the hunter at the preferred distance from the owner on the side facing the target. If
    /// the target coincides with the owner, it falls back to the turret's own bearing, then its
    /// forward axis.
    /// </summary>
    private Vector3 ResolvePreferredPositionAroundOwner(Vector3 ownerPosition, Vector3 targetPoint)
    {
        var preferredRange = Mathf.Max(0f, TurretData.preferredOwnerDistance);
        if (preferredRange <= PositionEpsilon)
            return ownerPosition;

        var desiredOffset = targetPoint - ownerPosition;
        if (desiredOffset.sqrMagnitude <= 0.0001f)
            desiredOffset = transform.position - ownerPosition;

        if (desiredOffset.sqrMagnitude <= 0.0001f)
            desiredOffset = transform.forward;

        return ownerPosition + desiredOffset.normalized * preferredRange;
    }

    /// <summary>
    /// Shared mover for all mobility modes. It stops when already there or when speed is zero, and
    /// never steps past the destination.
    /// </summary>
    protected void MoveTowardsPosition(Vector3 targetPosition, float speed)
    {
        var offset = targetPosition - GetMovementPosition();
        if (offset.sqrMagnitude <= 0.0001f || speed <= 0f)
        {
            StopMovement();
            return;
        }

        var direction = ShouldUseGridMovementModel()
            ? ResolveGridMovementDirection(offset)
            : ResolvePhysicsMovementDirection(offset);
        if (direction.sqrMagnitude <= 0.0001f)
        {
            StopMovement();
            return;
        }

        var deltaTime = Time.fixedDeltaTime;
        if (deltaTime <= 0f)
            return;

        // Caps the step at the remaining distance. Speed 10 with a 0.02 step gives 0.2, but only
        // 0.15 is taken if that is all that is left.
        var plannedDistance = Mathf.Min(speed * deltaTime, offset.magnitude);
        var movement = direction.normalized * plannedDistance;
        ApplyMovement(movement);
    }

    /// <summary>
    /// Kinematic bodies are moved with MovePosition. Dynamic bodies get a velocity that covers the
    /// movement in one fixed step. Without a rigidbody, the transform is set directly.
    /// </summary>
    private void ApplyMovement(Vector3 movement)
    {
        if (movement.sqrMagnitude <= 0.0001f)
            return;

        var movementPosition = GetMovementPosition();
        var movementTarget = movementPosition + movement;

        if (MarkerBody)
        {
            if (MarkerBody.isKinematic)
            {
                MarkerBody.MovePosition(movementTarget);
                return;
            }

            // Converts the step into velocity: 0.2 units over a 0.02 step is 10 units per second.
            MarkerBody.linearVelocity = movement / Time.fixedDeltaTime;
            return;
        }

        transform.position = movementTarget;
    }

    protected Vector3 GetMovementPosition()
    {
        // Reads the rigidbody position when one exists, so offsets are measured from the body that
        // is actually moved.
        return MarkerBody ? MarkerBody.position : transform.position;
    }

    /// <summary>
    /// Only a rigidbody needs stopping. Transform movement simply ends when no further step is
    /// applied.
    /// </summary>
    protected void StopMovement()
    {
        if (!MarkerBody)
            return;

        MarkerBody.linearVelocity = Vector3.zero;
    }

    private void CacheReferences()
    {
        // Serialized assignments win. Components are looked up only when left empty.
        if (!weaponHandler)
            weaponHandler = GetComponent<TestWeaponHandler>();

        if (!movementCollider)
            movementCollider = GetComponent<Collider>();
    }

    private bool ShouldUseGridMovementModel()
    {
        return ArcadeSceneManager &&
               ArcadeSceneManager.pathBuilder &&
               ArcadeSceneManager.pathBuilder.HasCellGrid;
    }

    /// <summary>
    /// Grid movement takes the straight line with no separation or obstacle steering.
    /// </summary>
    private static Vector3 ResolveGridMovementDirection(Vector3 offset)
    {
        return offset.normalized;
    }

    private void MoveAlongArcadePath()
    {
        // Needs the path, grid and a player tracker, plus a claimed cell. If either is
        // unavailable, the hunter does not move this step.
        if (!TryResolveHunterPathContext(out var pathBuilder, out var cellGrid, out _))
            return;

        if (!TryInitialiseHunterCell(pathBuilder, cellGrid))
            return;

        var moveSpeed = Mathf.Max(0f, TurretData.moveSpeed);
        var desiredPathDistance = ResolveHunterDesiredPathDistance(pathBuilder, cellGrid);
        // Path distance advances at moveSpeed. For example, 40 toward 52 at speed 10 with a 0.02
        // step becomes 40.2.
        hunterPathDistance = Mathf.MoveTowards(hunterPathDistance, desiredPathDistance, moveSpeed * Time.deltaTime);

        var targetBand = CalculateHunterBandIndex(pathBuilder, cellGrid, hunterPathDistance);
        // The current lane is carried into the new band as the fallback if no better lane is free.
        var currentLane = hasHunterCurrentCell ? hunterCurrentCell.laneIndex : 0;
        var currentCell = new PathCellCoord(targetBand, currentLane);
        var targetLane = ResolveArcadeHunterTargetCell(pathBuilder, cellGrid, currentCell).laneIndex;
        var targetWorldPosition = GetHunterWorldPosition(pathBuilder, cellGrid, hunterPathDistance, targetLane);

        MoveTowardsPosition(targetWorldPosition, moveSpeed);
        // Claims the target cell after moving. If the claim fails, the previous cell stays held.
        TryOccupyHunterCell(cellGrid, new PathCellCoord(targetBand, targetLane));
    }

    /// <summary>
    /// With a target, aims at the band centre of the cell nearest the blended desired position.
    /// Without one, stays a set distance ahead of the player tracker. If neither can be resolved,
    /// it stays where it is.
    /// </summary>
    private float ResolveHunterDesiredPathDistance(TubePathBuilder pathBuilder, PathCellGrid cellGrid)
    {
        if (currentTargetHealth == null)
            return ResolveOwnerAnchoredHunterPathDistance(pathBuilder);

        var targetPoint = GetTargetPoint(currentTargetHealth, transform.position);
        var desiredPosition = ResolveHunterDesiredPosition(targetPoint);
        if (!TryResolveHunterDesiredCell(pathBuilder, cellGrid, desiredPosition, out var desiredCell))
            return hunterPathDistance;

        return cellGrid.GetCell(desiredCell).bandCenterDistance;
    }

    private float ResolveOwnerAnchoredHunterPathDistance(TubePathBuilder pathBuilder)
    {
        if (!TryResolveHunterPathContext(out _, out _, out var pathTracker))
            return hunterPathDistance;

        var preferredOwnerDistance = Mathf.Max(0f, TurretData.preferredOwnerDistance);
        // Tracker at 120 with a preferred distance of 15 gives 135, then clamped to the path's
        // total length.
        var anchoredPathDistance = Mathf.Max(0f, pathTracker.PathDistance + preferredOwnerDistance);
        return Mathf.Min(pathBuilder.TotalPathLength, anchoredPathDistance);
    }

    private PathCellCoord ResolveArcadeHunterTargetCell(TubePathBuilder pathBuilder, PathCellGrid cellGrid, PathCellCoord fallbackCell)
    {
        if (currentTargetHealth == null)
            return ResolveNearestAvailableHunterCell(cellGrid, fallbackCell, fallbackCell);

        var targetPoint = GetTargetPoint(currentTargetHealth, transform.position);
        var desiredPosition = ResolveHunterDesiredPosition(targetPoint);
        if (!TryResolveHunterDesiredCell(pathBuilder, cellGrid, desiredPosition, out var desiredCell))
            return ResolveNearestAvailableHunterCell(cellGrid, fallbackCell, fallbackCell);

        // Keeps the band implied by the current path distance but takes the lane nearest the
        // desired position.
        var preferredCell = new PathCellCoord(fallbackCell.bandIndex, desiredCell.laneIndex);
        return ResolveNearestAvailableHunterCell(cellGrid, preferredCell, fallbackCell);
    }

    /// <summary>
    /// Searches every lane in the same band for a free one nearest the preferred lane. It ranks
    /// first by grid steps (Manhattan) and then by squared distance, and later equal candidates
    /// lose. From (2,2), (2,3) at radius 1 beats (3,3) at radius 2 and squared 2, which beats (4,2)
    /// at radius 2 and squared 4. With no free lane it returns the fallback, which may itself be
    /// taken.
    /// </summary>
    private PathCellCoord ResolveNearestAvailableHunterCell(PathCellGrid cellGrid, PathCellCoord preferredCell, PathCellCoord fallbackCell)
    {
        if (IsHunterCellAvailable(cellGrid, preferredCell))
            return preferredCell;

        var preferredLaneCoordinate = TubeGridConfig.GetLaneGridCoordinate(preferredCell.laneIndex);
        var bestLaneIndex = -1;
        var bestRadius = int.MaxValue;
        var bestDistanceSqr = float.MaxValue;

        // Lane coordinates span a 6 by 6 layout. Positions with no lane index are skipped.
        for (var y = 0; y < 6; y++)
        {
            for (var x = 0; x < 6; x++)
            {
                var laneCoordinate = new Vector2Int(x, y);
                if (!TubeGridConfig.TryGetLaneIndex(laneCoordinate, out var candidateLane))
                    continue;

                var candidateCell = new PathCellCoord(preferredCell.bandIndex, candidateLane);
                if (!IsHunterCellAvailable(cellGrid, candidateCell))
                    continue;

                var deltaX = Mathf.Abs(laneCoordinate.x - preferredLaneCoordinate.x);
                var deltaY = Mathf.Abs(laneCoordinate.y - preferredLaneCoordinate.y);
                var radius = deltaX + deltaY;
                var distanceSqr = deltaX * deltaX + deltaY * deltaY;
                if (radius > bestRadius || (radius == bestRadius && distanceSqr >= bestDistanceSqr))
                    continue;

                bestLaneIndex = candidateLane;
                bestRadius = radius;
                bestDistanceSqr = distanceSqr;
            }
        }

        return bestLaneIndex >= 0
            ? new PathCellCoord(preferredCell.bandIndex, bestLaneIndex)
            : fallbackCell;
    }

    /// <summary>
    /// A lane is free only if it is clear from the candidate band, or the held band if later, up to
    /// HunterLaneSearchHorizonBands ahead, clamped to the last band. For example, candidate 10 and
    /// held 9 with 20 bands checks bands 10 to 12. Checks use this hunter's owner id.
    /// </summary>
    private bool IsHunterCellAvailable(PathCellGrid cellGrid, PathCellCoord candidateCell)
    {
        if (!candidateCell.IsValid(cellGrid.BandCount))
            return false;

        var startBandIndex = hasHunterCurrentCell ? hunterCurrentCell.bandIndex : candidateCell.bandIndex;
        var endBandIndex = Mathf.Min(cellGrid.BandCount - 1, candidateCell.bandIndex + HunterLaneSearchHorizonBands - 1);
        for (var bandIndex = Mathf.Max(startBandIndex, candidateCell.bandIndex); bandIndex <= endBandIndex; bandIndex++)
        {
            var checkedCell = new PathCellCoord(bandIndex, candidateCell.laneIndex);
            if (!checkedCell.IsValid(cellGrid.BandCount))
                return false;

            if (!cellGrid.IsAreaAvailable(checkedCell, hunterFootprint, HunterOccupancyOwnerId, true))
                return false;
        }

        // Needed when the held band is past the candidate band: then the loop starts later and
        // never examines the candidate cell itself.
        return cellGrid.IsAreaAvailable(candidateCell, hunterFootprint, HunterOccupancyOwnerId, true);
    }

    /// <summary>
    /// Runs once until a cell is held. It maps the current position to a cell, takes the nearest
    /// free lane, claims it and snaps path distance to that band's centre.
    /// </summary>
    private bool TryInitialiseHunterCell(TubePathBuilder pathBuilder, PathCellGrid cellGrid)
    {
        if (hasHunterCurrentCell && hunterCurrentCell.IsValid(cellGrid.BandCount))
            return true;

        if (!TryResolveHunterDesiredCell(pathBuilder, cellGrid, transform.position, out var currentDesiredCell))
            return false;

        var initialCell = ResolveNearestAvailableHunterCell(cellGrid, currentDesiredCell, currentDesiredCell);
        if (!TryOccupyHunterCell(cellGrid, initialCell))
            return false;

        hunterPathDistance = cellGrid.GetCell(initialCell).bandCenterDistance;
        return true;
    }

    /// <summary>
    /// Two-stage mapping. The position is expressed in the reference band's tube frame, and its z
    /// over band size, rounded, gives the band shift (z 9 with band size 4 rounds 2.25 to 2). The
    /// lane is then taken from x and y in the frame of that final band.
    /// </summary>
    private bool TryResolveHunterDesiredCell(TubePathBuilder pathBuilder, PathCellGrid cellGrid, Vector3 desiredPosition, out PathCellCoord desiredCell)
    {
        desiredCell = default;
        if (!TryResolveHunterReferenceBand(pathBuilder, cellGrid, desiredPosition, out var referenceBand))
            return false;

        var referenceCell = cellGrid.GetCell(new PathCellCoord(referenceBand, 0));
        pathBuilder.GetTubeCenterAtDistance(referenceCell.bandCenterDistance, out var referenceTubeCenter, out var referenceTubeOrientation);

        var relativeToReferenceCenter = Quaternion.Inverse(referenceTubeOrientation) * (desiredPosition - referenceTubeCenter);
        var bandSize = pathBuilder.BandSize;
        var bandOffset = bandSize > 0f ? Mathf.RoundToInt(relativeToReferenceCenter.z / bandSize) : 0;
        // Clamped so positions beyond either end of the path map to the first or last band.
        var desiredBandIndex = Mathf.Clamp(referenceBand + bandOffset, 0, cellGrid.BandCount - 1);

        var desiredBandCell = cellGrid.GetCell(new PathCellCoord(desiredBandIndex, 0));
        pathBuilder.GetTubeCenterAtDistance(desiredBandCell.bandCenterDistance, out var desiredTubeCenter, out var desiredTubeOrientation);

        var relativeToDesiredBandCenter = Quaternion.Inverse(desiredTubeOrientation) * (desiredPosition - desiredTubeCenter);
        var desiredLaneIndex = TubeGridConfig.GetNearestLaneIndex(new Vector2(relativeToDesiredBandCenter.x, relativeToDesiredBandCenter.y));
        desiredCell = new PathCellCoord(desiredBandIndex, desiredLaneIndex);
        return desiredCell.IsValid(cellGrid.BandCount);
    }

    /// <summary>
    /// Uses the held cell's band when there is one. Otherwise it starts from the player tracker's
    /// band and shifts by the position's offset along the path. Distance 37 with band size 4 gives
    /// band 9, and a relative z of -8 moves it to band 7.
    /// </summary>
    private bool TryResolveHunterReferenceBand(TubePathBuilder pathBuilder, PathCellGrid cellGrid, Vector3 referencePosition, out int referenceBand)
    {
        referenceBand = -1;
        var bandSize = pathBuilder.BandSize;
        if (bandSize <= 0f)
            return false;

        if (hasHunterCurrentCell)
        {
            referenceBand = hunterCurrentCell.bandIndex;
            return true;
        }

        if (!TryResolveHunterPathContext(out _, out _, out var pathTracker))
            return false;

        var pathDistance = Mathf.Max(0f, pathTracker.PathDistance);
        var currentBand = Mathf.Clamp(Mathf.FloorToInt(pathDistance / bandSize), 0, cellGrid.BandCount - 1);
        var currentBandCell = cellGrid.GetCell(new PathCellCoord(currentBand, 0));
        pathBuilder.GetTubeCenterAtDistance(currentBandCell.bandCenterDistance, out var currentCenter, out var currentOrientation);

        var relativeToCurrentBand = Quaternion.Inverse(currentOrientation) * (referencePosition - currentCenter);
        var bandOffset = Mathf.RoundToInt(relativeToCurrentBand.z / bandSize);
        referenceBand = Mathf.Clamp(currentBand + bandOffset, 0, cellGrid.BandCount - 1);
        return true;
    }

    /// <summary>
    /// The lane offset is applied in the tube's cross-section plane (z zero). When a grid is
    /// supplied, the cell's own offset for that band replaces the generic lane offset.
    /// </summary>
    private Vector3 GetHunterWorldPosition(TubePathBuilder pathBuilder, PathCellGrid cellGrid, float pathDistance, int laneIndex)
    {
        pathBuilder.GetTubeCenterAtDistance(pathDistance, out var tubeCenter, out var tubeOrientation);

        var laneOffset = TubeGridConfig.GetLaneLocalOffset(laneIndex);
        if (cellGrid == null)
            return tubeCenter + tubeOrientation * new Vector3(laneOffset.x, laneOffset.y, 0f);

        var bandIndex = CalculateHunterBandIndex(pathBuilder, cellGrid, pathDistance);
        laneOffset = cellGrid.GetCell(new PathCellCoord(bandIndex, laneIndex)).laneLocalOffset;
        return tubeCenter + tubeOrientation * new Vector3(laneOffset.x, laneOffset.y, 0f);
    }

    /// <summary>
    /// Floors distance into a band and clamps it to the grid. For example, 39.9 with band size 4
    /// gives band 9.
    /// </summary>
    private static int CalculateHunterBandIndex(TubePathBuilder pathBuilder, PathCellGrid cellGrid, float pathDistance)
    {
        var bandSize = pathBuilder.BandSize;
        if (bandSize <= 0f)
            return 0;

        var bandIndex = Mathf.FloorToInt(pathDistance / bandSize);
        return Mathf.Clamp(bandIndex, 0, cellGrid.BandCount - 1);
    }

    /// <summary>
    /// Adds the new occupancy before removing the old one. A refused claim therefore leaves the
    /// previous cell held, and re-claiming the held cell succeeds without touching the grid.
    /// </summary>
    private bool TryOccupyHunterCell(PathCellGrid cellGrid, PathCellCoord newCell)
    {
        if (!newCell.IsValid(cellGrid.BandCount))
            return false;

        if (hasHunterCurrentCell && hunterCurrentCell.bandIndex == newCell.bandIndex && hunterCurrentCell.laneIndex == newCell.laneIndex)
            return true;

        if (!cellGrid.TryAddOccupancy(newCell, hunterFootprint, HunterOccupancyOwnerId))
            return false;

        if (hasHunterCurrentCell)
            cellGrid.RemoveOccupancy(hunterCurrentCell, hunterFootprint, HunterOccupancyOwnerId);

        hasHunterCurrentCell = true;
        hunterCurrentCell = newCell;
        return true;
    }

    /// <summary>
    /// Local cell state is cleared even when the grid can no longer be reached to remove the entry.
    /// </summary>
    private void ReleaseHunterCellOccupancy()
    {
        if (!hasHunterCurrentCell)
            return;

        var arcadeSceneManager = ArcadeSceneManager;
        if (arcadeSceneManager &&
            arcadeSceneManager.pathBuilder &&
            arcadeSceneManager.pathBuilder.HasCellGrid)
        {
            arcadeSceneManager.pathBuilder.CellGrid.RemoveOccupancy(hunterCurrentCell, hunterFootprint, HunterOccupancyOwnerId);
        }

        hasHunterCurrentCell = false;
        hunterCurrentCell = default;
        hunterPathDistance = 0f;
    }

    /// <summary>
    /// Fetched lazily and cached. While the fetched id is still None, each access asks again.
    /// </summary>
    private EntityId HunterOccupancyOwnerId
    {
        get
        {
            if (hunterOccupancyOwnerId == EntityId.None)
                hunterOccupancyOwnerId = GetEntityId();

            return hunterOccupancyOwnerId;
        }
    }

    /// <summary>
    /// A grid alone is not enough: a path tracker is also required. It prefers the owning player's
    /// tracker and falls back to the scene player's.
    /// </summary>
    private bool TryResolveHunterPathContext(out TubePathBuilder pathBuilder, out PathCellGrid cellGrid, out PathSegmentTracker pathTracker)
    {
        pathBuilder = null;
        cellGrid = null;
        pathTracker = null;

        var arcadeSceneManager = ArcadeSceneManager;
        if (!arcadeSceneManager || !arcadeSceneManager.pathBuilder || !arcadeSceneManager.pathBuilder.HasCellGrid)
            return false;

        pathBuilder = arcadeSceneManager.pathBuilder;
        cellGrid = pathBuilder.CellGrid;

        if (cellGrid == null || cellGrid.BandCount <= 0)
            return false;

        var ownerPlayer = Owner as TestPlayerController;
        if (ownerPlayer != null && ownerPlayer.tracker)
        {
            pathTracker = ownerPlayer.tracker;
        }
        else if (arcadeSceneManager.player && arcadeSceneManager.player.tracker)
        {
            pathTracker = arcadeSceneManager.player.tracker;
        }

        return pathTracker;
    }

    /// <summary>
    /// Grid mode only. It turns toward the tube orientation at the hunter's path distance, or at
    /// the reference band's centre when no cell is held yet.
    /// </summary>
    private void RotateToIdlePathOrientation()
    {
        if (!ShouldUseGridMovementModel())
            return;

        if (!TryResolveHunterPathContext(out var pathBuilder, out var cellGrid, out _))
            return;

        var idlePathDistance = hunterPathDistance;
        if (!hasHunterCurrentCell && TryResolveHunterReferenceBand(pathBuilder, cellGrid, transform.position, out var idleBand))
            idlePathDistance = cellGrid.GetCell(new PathCellCoord(idleBand, 0)).bandCenterDistance;

        pathBuilder.GetTubeCenterAtDistance(idlePathDistance, out _, out var tubeOrientation);
        var turnSpeed = TurretData != null ? Mathf.Max(0f, TurretData.rotationSpeed) : 0f;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, tubeOrientation, turnSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Adds weighted separation and obstacle pushes to the desired heading. For example, desired
    /// (1,0,0) plus a (0,0,0.4) push times 1.25 gives (1,0,0.5) before normalising. If the pushes
    /// cancel the heading exactly, it keeps the original heading.
    /// </summary>
    private Vector3 ResolvePhysicsMovementDirection(Vector3 offset)
    {
        var desiredDirection = offset.normalized;
        var separationDirection = ResolveSeparationDirection();
        var obstacleAvoidanceDirection = ResolveObstacleAvoidanceDirection(desiredDirection);
        var blendedDirection = desiredDirection + (separationDirection + obstacleAvoidanceDirection) * Mathf.Max(0f, movementAvoidanceStrength);
        return blendedDirection.sqrMagnitude <= 0.0001f ? desiredDirection : blendedDirection.normalized;
    }

    /// <summary>
    /// Pushes away from living same-team emplacements inside the radius, weighted linearly by
    /// closeness. With radius 12, a neighbour 3 away adds weight 0.75. The query covers all layers
    /// and ignores the turret's own collider.
    /// </summary>
    private Vector3 ResolveSeparationDirection()
    {
        var avoidanceRadius = Mathf.Max(0f, movementAvoidanceRadius);
        if (avoidanceRadius <= PositionEpsilon)
            return Vector3.zero;

        var origin = transform.position;
        var separation = Vector3.zero;
        var hitCount = Physics.OverlapSphereNonAlloc(origin, avoidanceRadius, movementSeparationHits, ~0, QueryTriggerInteraction.Ignore);
        for (var i = 0; i < hitCount; i++)
        {
            var collider = movementSeparationHits[i];
            if (collider == null || collider == movementCollider)
                continue;

            // Parent lookup lets child colliders count for their emplacement.
            var emplacement = collider.GetComponentInParent<TestEmplacement>();
            if (emplacement == null || emplacement == this || emplacement.EntityTeam != EntityTeam)
                continue;

            if (emplacement.HealthComponent && emplacement.HealthComponent.IsDead)
                continue;

            var awayFromNeighbor = origin - emplacement.transform.position;
            var distance = awayFromNeighbor.magnitude;
            if (distance <= PositionEpsilon || distance >= avoidanceRadius)
                continue;

            var strength = 1f - (distance / avoidanceRadius);
            separation += (awayFromNeighbor / distance) * strength;
        }

        return separation;
    }

    /// <summary>
    /// Casts along the intended heading and pushes along the surface normal of the first hit
    /// reported, stronger when closer. With distance 16, a hit at 4 gives strength 0.75. An empty
    /// obstacle mask disables it.
    /// </summary>
    private Vector3 ResolveObstacleAvoidanceDirection(Vector3 desiredDirection)
    {
        var avoidanceDistance = Mathf.Max(0f, movementAvoidanceDistance);
        if (avoidanceDistance <= PositionEpsilon || obstacleLayerMask.value == 0)
            return Vector3.zero;

        var origin = transform.position;
        var hitCount = Physics.RaycastNonAlloc(origin, desiredDirection, movementAvoidanceHits, avoidanceDistance, obstacleLayerMask, QueryTriggerInteraction.Ignore);
        if (hitCount <= 0)
            return Vector3.zero;

        var hit = movementAvoidanceHits[0];
        var strength = 1f - (hit.distance / avoidanceDistance);
        // Clears the shared static slot after reading the hit.
        movementAvoidanceHits[0] = default;
        return hit.normal * Mathf.Clamp01(strength);
    }

    /// <summary>
    /// Disabling on failure stops Update and FixedUpdate for a misconfigured turret.
    /// </summary>
    private bool ValidateSetup()
    {
        if (TurretData == null)
        {
            Debug.LogError($"[{nameof(TestTurret)}] Missing {nameof(TurretData)} on '{name}'.", this);
            enabled = false;
            return false;
        }

        if (weaponHandler != null && HealthComponent != null)
            return true;

        Debug.LogError($"[{nameof(TestTurret)}] Missing required component references on '{name}'.", this);
        enabled = false;
        return false;
    }

    private void HandleDeath()
    {
        if (weaponHandler != null)
            weaponHandler.OnStopFiringWeapon();

        // Drops the target and releases the grid cell so other hunters can use it.
        currentTargetHealth = null;
        ReleaseHunterCellOccupancy();
    }

    /// <summary>
    /// Chooses the range by precedence: a positive data range, then the selected weapon's range,
    /// otherwise the previous value is kept.
    /// </summary>
    private float ResolveDetectionRange(TurretData turretData)
    {
        if (turretData != null && turretData.detectionRange > 0f)
            return turretData.detectionRange;

        if (weaponHandler != null && weaponHandler.SelectedWeapon != null)
            return weaponHandler.SelectedWeapon.range;

        return turretRange;
    }
}
