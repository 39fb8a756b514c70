using Unity.Netcode;
using UnityEngine;

/// <summary>
/// BotController.cs
/// AI controller for bot planes. Extends Controller to provide AI-driven flight logic,
/// including navigation, simulated targeting input, and obstacle avoidance.
/// </summary>

public class BotController : Controller
{
    #region States

    internal bool IsHPLow() => HealthComponent.CurrentHP.Value <= (HealthComponent.MaxHP.Value * 0.25f);

    #endregion

    #region Targeting & Decision Settings
    [Header("Behaviour Settings")]
    [SerializeField] private float decisionCooldown = 3f;
    [SerializeField] private float avoidanceStrength = 5f;
    [SerializeField] private float obstacleDetectionDistance = 100f;
    [SerializeField] private float maxAccuracy = 80f;
    [SerializeField] private float inaccuracyMultiplier = 1f;
    #endregion

    #region Fields

    // Target and pathfinding state
    public Transform target;                 // Current combat or roaming target
    public Transform ammoTarget;         // Target for ammo/resource pickup

    // Simulated input axes
    private Vector2 simulatedPrimaryAxis;
    private Vector2 simulatedSecondaryAxis;

    // Timers and offsets
    private float nextTargetScanTime;        // When to next evaluate target
    private float decisionOffset;            // Randomized offset for desync

    // Obstacle detection
    private LayerMask avoidanceMask;
    private static readonly RaycastHit[] hitBuffer = new RaycastHit[1];

    #endregion

    /// <summary>
    /// Provides primary input (pitch/yaw).
    /// </summary>
    protected override Vector2 GetPrimaryInput() => simulatedPrimaryAxis;
    /// <summary>
    /// Provides secondary input (roll/throttle).
    /// </summary>
    protected override Vector2 GetSecondaryInput() => simulatedSecondaryAxis;

    #region Unity Lifecycle

    /// <summary>
    /// Initializes bot components and AI state.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        ResonanceHandler.Initialize();
        AbilityHandler.Initialize(true);

        if (!IsServer)
            return;

        hasInitialized = true;
        this.decisionOffset = Random.Range(0f, decisionCooldown);
        this.nextTargetScanTime = Time.time + decisionOffset;
        this.avoidanceMask = playerLayerMask | destructibleLayerMask | obstacleLayerMask;
    }

    /// <summary>
    /// Core AI update loop: evaluates state, finds targets, generates input, and fires.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (!roundStarted)
            return;

        EvaluateStateMachine();

        // Re-evaluate target if timer elapsed or target lost
        if (Time.time >= nextTargetScanTime || target == null || !target.gameObject.activeSelf)
        {
            UpdateAmmoTarget();

            // Only a bot hunting ammo steers by its ammo target; every other state needs an enemy.
            if (ammoTarget == null || currentState != BotCombatState.AmmoHunt)
                FindOptimalTarget();

            nextTargetScanTime = Time.time + decisionCooldown;
        }

        GenerateInputVectors();
        ApplyAutoRollCorrection();

        TryBoost();

        ShootAtTargetWithinLineOfSight();
        base.FixedUpdate();
        ProcessMovement();
    }
    #endregion

    #region Targeting Methods

    /// <summary>
    /// Selects the optimal combat target based on distance, enemy HP, and firing state.
    /// </summary>
    private void FindOptimalTarget()
    {
        float bestScore = float.MaxValue;
        Vector3 position = transform.position;
        Transform best = null;

        if (enemyControllers.Count == 0)
            CacheEnemyTargets();

        // Score each enemy controller
        foreach (Controller ec in enemyControllers)
        {
            float score = (ec.transform.position - position).sqrMagnitude
                          + Mathf.Pow(ec.HealthComponent.CurrentHP.Value / ec.HealthComponent.MaxHP.Value, 2) * controllerHPWeight
                          + (ec.WeaponHandler.IsFiringWeapon() ? 0f : firingWeaponWeight);
            if (score >= bestScore) continue;
            bestScore = score;
            best = ec.transform;
        }

        // Score each enemy lifeline
        foreach (Lifeline l in enemyLifelines)
        {
            Vector3 toLifeline = l.transform.position - position;
            float score = toLifeline.sqrMagnitude + Mathf.Pow(l.HealthComponent.CurrentHP.Value / l.HealthComponent.MaxHP.Value, 2) * lifelineHPWeight;
            if (score >= bestScore) continue;
            bestScore = score;
            best = l.transform;
        }

        target = best;
    }
    public float lifelineHPWeight = 100f;
    public float controllerHPWeight = 150f;
    public float firingWeaponWeight = 10000f;

    /// <summary>
    /// Locates the nearest ammo pickup matching the selected weapon's ammo class.
    /// Leaves ammoTarget empty if none is found or storage is full.
    /// </summary>
    internal void UpdateAmmoTarget()
    {
        ammoTarget = null;

        Weapon weapon = WeaponHandler.GetSelectedWeapon();
        if (weapon == null)
            return;

        // Skip hunting if already at capacity for this ammo class
        int currentAmmo = StorageHandler.GetAmmoInStorageCount(weapon.ammoClass);
        if (currentAmmo >= weapon.maxAmmoInMag)
            return;

        float best = float.MaxValue;
        Vector3 pos = transform.position;

        var ammoCategory = PickupSpawner.Instance.pickupCategoryEntries.Find(c => c.type == PickUpType.Ammo);
        if (ammoCategory == null)
            return;

        foreach (var ammoPickup in ammoCategory.pooledPickups)
        {
            if (!ammoPickup.isActive.Value || !ammoPickup.TryGetComponent<PickUp>(out var pickup))
                continue;

            if (!(pickup.PickUpData is AmmoPack data && data.ammoClass == weapon.ammoClass))
                continue;

            float sqrDist = (ammoPickup.transform.position - pos).sqrMagnitude;
            if (sqrDist >= best)
                continue;

            best = sqrDist;
            ammoTarget = ammoPickup.transform;
        }
    }

    #endregion

    #region Movement & Input Simulation

    /// <summary>
    /// Builds the bot's primary/secondary axes from its current target and nearby obstacles.
    /// </summary>
    private void GenerateInputVectors()
    {
        simulatedPrimaryAxis = Vector2.zero;
        simulatedSecondaryAxis = Vector2.zero;

        Transform activeNav = currentState == BotCombatState.AmmoHunt ? ammoTarget : target;
        if (activeNav == null)
            return;

        // Throttle lerps between 0.5 (close range) and 1 (long range)
        float sqrDist = (activeNav.position - transform.position).sqrMagnitude;
        float t = Mathf.InverseLerp(0f, 1_000_000f, sqrDist);
        float targetThrottle = Mathf.Lerp(0.5f, 1f, t);
        throttle = Mathf.Lerp(throttle, targetThrottle, Time.fixedDeltaTime * 1.5f);

        ApplyTargetingInput(activeNav);
        ApplyObstacleAvoidance();
    }

    /// <summary>
    /// Converts world-space target direction into local-space input, clamped and accumulated.
    /// </summary>
    private void ApplyTargetingInput(Transform navTarget)
    {
        Vector3 worldDir = (navTarget.position - transform.position).normalized;
        Vector3 localDir = transform.InverseTransformDirection(worldDir);

        float xInput = Mathf.Clamp(localDir.x, -1f, 1f);
        float yInput = Mathf.Clamp(localDir.y, -1f, 1f);

        simulatedPrimaryAxis.x += xInput;
        simulatedPrimaryAxis.y += yInput;
    }

    /// <summary>
    /// Detects obstacles ahead via raycast and steers away using reflection.
    /// </summary>
    private void ApplyObstacleAvoidance()
    {
        Vector3 forward = transform.forward;
        int hitCount = Physics.RaycastNonAlloc(
            transform.position,
            forward,
            hitBuffer,
            obstacleDetectionDistance,
            avoidanceMask
        );

        if (hitCount == 0)
            return;

        Vector3 avoidDir = Vector3.Reflect(forward, hitBuffer[0].normal);
        Vector3 localAvoid = transform.InverseTransformDirection(avoidDir);

        float avoidX = Mathf.Clamp(localAvoid.x, -1f, 1f) * avoidanceStrength;
        float avoidY = Mathf.Clamp(localAvoid.y, -1f, 1f) * avoidanceStrength;

        simulatedPrimaryAxis.x = Mathf.Lerp(simulatedPrimaryAxis.x, avoidX, 0.5f);
        simulatedPrimaryAxis.y = Mathf.Lerp(simulatedPrimaryAxis.y, avoidY, 0.5f);

        Debug.DrawRay(transform.position, forward * 100, Color.red);
        Debug.DrawRay(transform.position, avoidDir * 100, Color.yellow);
    }

    /// <summary>
    /// Boosts toward the target when beyond threshold distance, or releases boost when close.
    /// </summary>
    void TryBoost()
    {
        if (target == null || WeaponHandler.GetSelectedWeapon() == null ||
            (currentState != BotCombatState.PlanePursuit && currentState != BotCombatState.LifelineApproach))
            return;
        {
            float boostThresholdDistance = WeaponHandler.GetSelectedWeapon().range;
            float distance = Vector3.Distance(transform.position, target.position);

            if (distance > boostThresholdDistance && !ResonanceHandler.IsBoosting)
            {
                TryActivateBoost();
                return;
            }

            if (planeState == PlaneState.Boost && !ResonanceHandler.IsBoosting)
            {
                DeactivateBoost();
            }
        }
    }

    public override Vector3 GetTargetWorldPosition()
    {
        if (target == null)
            return base.GetTargetWorldPosition();

        float distance = Vector3.Distance(transform.position, target.position);
        float maxRange = WeaponHandler.GetSelectedWeapon() != null ? WeaponHandler.GetSelectedWeapon().range : 400f;

        // Normalize distance between 0 and 1
        float t = Mathf.Clamp01(distance / maxRange);

        // Accuracy drops more drastically as distance increases
        // At long range, accuracy falls quicker (like a curve)
        float accuracyFactor = t <= 0.5f
            ? maxAccuracy
            : Mathf.Lerp(maxAccuracy, maxAccuracy * 0.5f, (t - 0.5f) * 2f);

        // Invert to get spread/inaccuracy
        float spreadDegrees = (100f - accuracyFactor) * inaccuracyMultiplier;

        // Randomized direction within a spread sphere
        return target.position + UnityEngine.Random.insideUnitSphere * spreadDegrees;
    }

    public override bool TryGetPickupTarget(out PickUp targetPickup)
    {
        targetPickup = null;
        float minDistance = TractorBeam.Range;
        Vector3 botPosition = transform.position;

        foreach (PickupCategoryEntry category in PickupSpawner.Instance.pickupCategoryEntries)
        {
            foreach (PickUp pickup in category.pooledPickups)
            {
                if (!pickup.isActive.Value) continue;

                float distance = Vector3.Distance(pickup.transform.position, botPosition);
                if (distance > TractorBeam.Range || distance >= minDistance)
                    continue;

                minDistance = distance;
                targetPickup = pickup;
            }
        }

        return targetPickup != null;
    }
    #endregion

    #region Combat Mechanics

    /// <summary>
    /// Initiates firing if there is a clear line of sight to the current combat target.
    /// </summary>
    private bool ShootAtTargetWithinLineOfSight()
    {
        // Skip shooting if the bot is in ammo hunt, flee or idle states
        if (currentState == BotCombatState.AmmoHunt || currentState == BotCombatState.Flee || currentState == BotCombatState.Idle)
        {
            WeaponHandler.OnStopFiringWeapon();
            return false;
        }

        Weapon weapon = WeaponHandler.GetSelectedWeapon();
        if (weapon == null || target == null)
        {
            WeaponHandler.OnStopFiringWeapon();
            return false;
        }

        Vector3 toTarget = GetTargetWorldPosition() - transform.position;
        int hitCount = Physics.RaycastNonAlloc(
            transform.position,
            toTarget.normalized,
            hitBuffer,
            weapon.range,
            targetMask
        );

        // No hits? Not shooting
        if (hitCount == 0 || hitBuffer[0].transform != target)
        {
            WeaponHandler.OnStopFiringWeapon();
            return false;
        }

        // Valid target in line of sight
        WeaponHandler.OnStartFiringWeapon();
        return true;
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Applies automatic roll correction to keep the plane level when unperturbed.
    /// </summary>
    private void ApplyAutoRollCorrection()
    {
        float roll = Vector3.SignedAngle(transform.up, Vector3.up, transform.forward);
        roll = Mathf.DeltaAngle(0f, roll);

        if (Mathf.Abs(simulatedSecondaryAxis.x) >= 0.01f || Mathf.Abs(roll) <= 1f)
            return;

        float dir = Mathf.Sign(roll);
        simulatedSecondaryAxis.x = -dir * Mathf.Clamp01(Mathf.Abs(roll) / 45f);
    }

    #endregion

    #region State Machine

    /// <summary>
    /// Retrieves the current readiness state of the selected weapon.
    /// </summary>
    internal WeaponReadiness GetWeaponReadiness()
    {
        Weapon weapon = WeaponHandler.GetSelectedWeapon();
        return weapon != null ? weapon.GetReadiness() : WeaponReadiness.NotReady;
    }

    private void EvaluateStateMachine()
    {
        if (BotStateUtility.StateActions.TryGetValue(currentState, out var evaluateState))
            evaluateState(this);
    }
    #endregion

    #region Registration

    /// <summary>
    /// Called when this object is enabled on the server.
    /// </summary>
    protected override void OnEnable()
    {
        if (!hasInitialized) return;
        base.OnEnable();
    }

    /// <summary>
    /// Called when this object is disabled on the server.
    /// </summary>
    protected override void OnDisable()
    {
        if (!hasInitialized) return;
        base.OnDisable();
    }
    #endregion

    #region States

    internal BotCombatState currentState = BotCombatState.Idle;
    #endregion
}
