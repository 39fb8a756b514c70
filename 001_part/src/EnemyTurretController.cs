/*
 * Drives a turret that tracks one assigned target, turns its pivots toward it at capped speeds,
 * and fires its weapon handler along a ray. Each Update first checks whether the target is alive,
 * active, within the fire range and visible. It then advances a lock timer that freezes a
 * velocity-predicted aim point, steers the pivots toward that point, and fires only when the timer
 * has run out, line of sight holds and, optionally, the muzzle is within tolerance. Aiming runs in
 * one of two modes: a shared pivot rotated as one quaternion, or a split yaw/pitch pair driven
 * through clamped Euler angles, both measured against the rest pose captured in Awake. The turret
 * acts as its own weapon user unless an override is supplied, and pushes status-derived fire rate,
 * damage and cooldown multipliers to every weapon whenever they change.
 */
using UnityEngine;

[DisallowMultipleComponent]
public sealed class EnemyTurretController : MonoBehaviour, IWeaponUser
{
    /// <summary>
    /// Ray hit buffer shared by every turret instance and reused by both the firing ray and the
    /// line-of-sight ray; each cast reports at most eight hits, and any beyond that are dropped.
    /// </summary>
    private static readonly RaycastHit[] RayHits = new RaycastHit[8];

    [Header("Dependencies")]
    [SerializeField] private TestWeaponHandler weaponHandler;
    [SerializeField] private TestHealthComponent health;
    [SerializeField] private StatusHandler statusHandler;

    /// <summary>
    /// When true, yawPivot alone carries both yaw and pitch as one rotation and pitchPivot is not
    /// used; the yaw and pitch limits below are applied only when this is false.
    /// </summary>
    [SerializeField] private bool useSharedAimPivot = true;

    [SerializeField] private Transform yawPivot;
    [SerializeField] private Transform pitchPivot;
    [SerializeField] private Transform muzzle;

    [Header("Target")]
    [SerializeField] private Transform targetTransform;
    [SerializeField] private TestHealthComponent targetHealth;

    [Header("Aim Limits (Degrees)")]
    [Tooltip("Yaw limits around yawPivot local Z axis.")]
    [MinMaxFloatOptions(-180f, 180f)]
    [SerializeField] private MinMaxFloat yawLimits = new MinMaxFloat(-90f, 90f);
    [SerializeField] private bool yawLimitsInclusive = true;

    [Tooltip("Pitch limits around pitchPivot local X axis.")]
    [MinMaxFloatOptions(-180f, 180f)]
    [SerializeField] private MinMaxFloat pitchLimits = new MinMaxFloat(-20f, 35f);
    [SerializeField] private bool pitchLimitsInclusive = true;

    [Header("Aim Control")]
    [Min(0f)][SerializeField] private float yawDegreesPerSecond = 45f;
    [Min(0f)][SerializeField] private float pitchDegreesPerSecond = 30f;
    /// <summary>
    /// Largest angular error, in degrees, that still counts as aimed; split mode checks yaw and
    /// pitch against it separately, shared mode checks the angle between muzzle forward and the aim
    /// direction.
    /// </summary>
    [Min(0f)][SerializeField] private float fireAngleToleranceDeg = 2.5f;

    [Header("Range Gate")]
    [MinMaxFloatOptions(0f, 1500f)]
    [SerializeField] private MinMaxFloat fireRange = new MinMaxFloat(0f, 1200f);

    [Tooltip("Extends LOS ray length beyond the target point to avoid false blocks when target colliders are thick, moving, or sampled near an edge.")]
    [Min(0f)][SerializeField] private float losExtraDistance = 2f;

    [Header("Line of Sight")]
    [SerializeField] private LayerMask losMask;

    [Header("Behavior")]
    [SerializeField] private bool requireLosToAim = false;
    /// <summary>
    /// When false, shots go out as soon as the lock timer expires and line of sight holds, even if
    /// the pivots have not reached the aim point yet.
    /// </summary>
    [SerializeField] private bool onlyFireIfAimed = true;

    [Header("Targeting")]
    [Min(0f)][SerializeField] private float targetingDelay = 0.6f;

    [Range(0f, 1f)]
    [SerializeField] private float accuracyRate = 0.25f;

    [Min(0f)]
    [SerializeField] private float accuracyMaxOffsetMeters = 20f;

    // Internal aiming state
    private float currentYawDeg;
    private float currentPitchDeg;
    private float desiredYawDeg;
    private float desiredPitchDeg;
    /// <summary>
    /// Seconds until the current lock may fire; zero means UpdateLock takes a new snapshot on its
    /// next call.
    /// </summary>
    private float lockTimer;
    private bool hasLockedPredictedAim;
    private Quaternion desiredSharedPivotLocalRotation;
    /// <summary>
    /// Aim point frozen by BeginLock; it is valid only while hasLockedPredictedAim is true, and
    /// while valid both aiming and firing use it instead of the live target point.
    /// </summary>
    private Vector3 lockedPredictedAimPoint;
    /// <summary>
    /// Muzzle forward at rest, as a unit vector in yawPivot space; split-mode angle deltas are
    /// measured from it.
    /// </summary>
    private Vector3 restAimDirectionLocal;
    private Vector3 restAimDirectionParentLocal;
    /// <summary>
    /// Rest up and right axes of the yaw pivot, made perpendicular to the rest aim direction in the
    /// pivot's parent space; they give the roll reference for shared-mode look rotations.
    /// </summary>
    private Vector3 restAimUpDirectionParentLocal;
    private Vector3 restAimRightDirectionParentLocal;
    /// <summary>
    /// Maps a look frame built from the rest aim and rest up directions back onto the pivot's rest
    /// rotation, so the muzzle need not point along the pivot's own forward axis.
    /// </summary>
    private Quaternion sharedAimBasisOffsetLocalRotation;
    private Quaternion restYawPivotLocalRotation;
    private Rigidbody targetRb;
    private IWeaponUser weaponUserOverride;

    /// <summary>
    /// Both are recomputed from scratch by EvaluateTargetState at the start of every Update.
    /// </summary>
    public bool HasTarget { get; private set; }
    public bool HasLos { get; private set; }
    public TestHealthComponent Health => health;
    public StatusHandler StatusHandler => statusHandler;
    /// <summary>
    /// IWeaponUser members with fixed values; HasTargetableTargetTransform reads ArcadeSceneManager
    /// from weaponUserOverride, not from this instance.
    /// </summary>
    public bool IsServerControlled => true;
    public Unity.Netcode.NetworkObject NetworkObjectReference => null;
    public Transform Transform => transform;
    public Team Team => Team.Undefined;
    public DemoFlightSceneManager DemoFlightManager => null;
    public ArcadeSceneManager ArcadeSceneManager => null;

    /// <summary>
    /// Recaches the target's Rigidbody for velocity prediction but keeps the current lock, so an
    /// already frozen aim point stays in use until the next BeginLock.
    /// </summary>
    public void SetTarget(Transform t, TestHealthComponent h)
    {
        targetTransform = t;
        targetHealth = h;
        CacheTargetRigidbody();
    }

    /// <summary>
    /// Also drops the lock, so a later target starts with a full targeting delay.
    /// </summary>
    public void ClearTarget()
    {
        targetTransform = null;
        targetHealth = null;
        targetRb = null;
        ResetLockState();
    }

    /// <summary>
    /// Forces a new lock snapshot on the next Update, which restarts the targeting delay before the
    /// next shot.
    /// </summary>
    public void BreakTargetingLock()
    {
        ResetLockState();
    }

    /// <summary>
    /// Takes effect on the next ComputeDesiredAimSplit; shared-pivot aiming does not read these
    /// limits.
    /// </summary>
    public void SetAimLimits(MinMaxFloat yaw, MinMaxFloat pitch)
    {
        yawLimits = yaw;
        pitchLimits = pitch;
    }

    /// <summary>
    /// Can run after Awake: it repeats the reference lookup and status binding, then re-initialises
    /// the weapon handler with the override, or this turret, as owner and pushes current stat
    /// modifiers.
    /// </summary>
    public void Initialise(
        IWeaponUser overrideWeaponUser = null,
        float fireRateScale = 1f,
        float damageMultiplier = 1f)
    {
        weaponUserOverride = overrideWeaponUser;

        EnsureWeaponHandler();
        CacheComponentReferences();
        BindStatusHandler();

        if (weaponHandler == null)
            return;

        weaponHandler.Initialize(GetEffectiveWeaponUser(), null);
        RefreshWeaponStatModifiers();
    }

    /// <summary>
    /// Changes the owner reported to the weapon handler without re-initialising it; the override
    /// also decides targetability through its ArcadeSceneManager.
    /// </summary>
    public void SetWeaponUserOverride(IWeaponUser overrideWeaponUser)
    {
        weaponUserOverride = overrideWeaponUser;

        if (weaponHandler == null)
            return;

        weaponHandler.SetOwner(GetEffectiveWeaponUser());
    }

    public void ClearWeaponUserOverride()
    {
        SetWeaponUserOverride(null);
    }

    /// <summary>
    /// Recomputes all three multipliers from the status handler totals and pushes them to every
    /// weapon.
    /// </summary>
    public void SetStatusEffectModifiers(float fireRateScale, float damageMultiplier)
    {
        RefreshWeaponStatModifiers();
    }

    public void SetFireRateStatusEffect(float fireRateScale)
    {
        RefreshWeaponStatModifiers();
    }

    public void SetDamageStatusEffect(float damageMultiplier)
    {
        RefreshWeaponStatModifiers();
    }

    public void SetCooldownStatusEffect(float cooldownMultiplier)
    {
        RefreshWeaponStatModifiers();
    }

    /// <summary>
    /// Returns the first usable name in weapon list order; a weapon's data name wins over its own
    /// name field, and a weapon with neither is skipped. Empty when nothing matches or no handler
    /// is found.
    /// </summary>
    public string GetPrimaryWeaponName()
    {
        EnsureWeaponHandler();
        if (weaponHandler == null)
            return string.Empty;

        foreach (TestWeapon weapon in weaponHandler.weapons)
        {
            if (weapon == null)
                continue;

            if (weapon.weaponData != null && !string.IsNullOrWhiteSpace(weapon.weaponData.weaponName))
                return weapon.weaponData.weaponName;

            if (!string.IsNullOrWhiteSpace(weapon.weaponName))
                return weapon.weaponName;
        }

        return string.Empty;
    }

    /// <summary>
    /// Falls back to a point 100 units along the turret's forward when the target is missing,
    /// inactive or not targetable.
    /// </summary>
    public Vector3 GetTargetWorldPosition()
    {
        return HasTargetableTargetTransform()
            ? targetTransform.position
            : transform.position + 100f * transform.forward;
    }

    /// <summary>
    /// targetHealth is handed out even when the target is not targetable, so callers must check the
    /// return value before using it.
    /// </summary>
    public bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent testHealth)
    {
        if (HasTargetableTargetTransform())
        {
            testHealth = targetHealth;
            fallbackPosition = targetTransform.position;
            return true;
        }

        testHealth = targetHealth;
        fallbackPosition = GetTargetWorldPosition();
        return false;
    }

    /// <summary>
    /// Resolves references and captures the rest pose from the pivots' current local rotations; the
    /// rest directions and basis offset set here are what both aiming modes measure against.
    /// </summary>
    private void Awake()
    {
        EnsureWeaponHandler();
        CacheComponentReferences();
        BindStatusHandler();

        Transform runtimePitchPivot = GetRuntimePitchPivot();

        if (weaponHandler == null || yawPivot == null || runtimePitchPivot == null)
        {
            Debug.LogError(
                "[EnemyTurretController] Missing required references on '" + name + "'. " +
                "Weapon Handler, Yaw Pivot, and Pitch Pivot must be assigned.",
                this
            );
            return;
        }

        weaponHandler.Initialize(GetEffectiveWeaponUser(), null);
        RefreshWeaponStatModifiers();

        // Initialize from the assigned rest pose in the prefab.
        Vector3 yawEuler = yawPivot.localEulerAngles;
        Vector3 pitchEuler = runtimePitchPivot.localEulerAngles;

        // localEulerAngles come back in 0..360; DeltaAngle from zero maps them to -180..180, so
        // 350 becomes -10 and matches the signed limit ranges.
        currentYawDeg = Mathf.DeltaAngle(0f, yawEuler.z);
        currentPitchDeg = Mathf.DeltaAngle(0f, pitchEuler.x);
        restYawPivotLocalRotation = yawPivot.localRotation;
        desiredSharedPivotLocalRotation = restYawPivotLocalRotation;

        desiredYawDeg = currentYawDeg;
        desiredPitchDeg = currentPitchDeg;

        restAimDirectionLocal = GetRestAimDirectionLocal();
        // Rotating by the pivot's rest local rotation moves the rest aim direction from pivot
        // space into the pivot's parent space, where shared-mode targets are expressed.
        restAimDirectionParentLocal = restYawPivotLocalRotation * restAimDirectionLocal;
        restAimUpDirectionParentLocal = GetRestAimPlaneReferenceDirectionParentLocal(Vector3.up);
        restAimRightDirectionParentLocal = GetRestAimPlaneReferenceDirectionParentLocal(Vector3.right);
        // With aim equal to restAim and up equal to restUp, LookRotation times this offset gives
        // back restYawPivotLocalRotation, so aiming along the rest direction leaves the pivot
        // unmoved.
        sharedAimBasisOffsetLocalRotation =
            Quaternion.Inverse(Quaternion.LookRotation(restAimDirectionParentLocal, restAimUpDirectionParentLocal)) *
            restYawPivotLocalRotation;

        CacheTargetRigidbody();
        ResetLockState();
    }

    /// <summary>
    /// Step order matters: evaluation sets HasTarget and HasLos, the lock step may take a new
    /// snapshot that aiming then uses, and TryFire reads the timer after this frame's decrement.
    /// </summary>
    private void Update()
    {
        EvaluateTargetState();

        // Losing the target, or sight when it is required, clears the lock, so reacquiring always
        // waits a full targeting delay; the pivots keep their last pose.
        if (!HasTarget || (requireLosToAim && !HasLos))
        {
            ResetLockState();
            return;
        }

        UpdateLock(Time.deltaTime);

        ComputeDesiredAim();
        StepAim(Time.deltaTime);

        // Aiming proceeds without a selected weapon; only firing needs one.
        if (!weaponHandler || !weaponHandler.SelectedWeapon)
            return;

        TryFire();
    }

    private void OnDestroy()
    {
        UnbindStatusHandler();
    }

    /// <summary>
    /// Gates run in order: targetable transform, alive, then range, and sight is tested only once
    /// in range. With fireRange 0..1200, a point 1300 away gives distSq 1,690,000 &gt; 1,440,000,
    /// so HasTarget stays false.
    /// </summary>
    private void EvaluateTargetState()
    {
        HasTarget = false;
        HasLos = false;

        if (!HasTargetableTargetTransform())
            return;

        if (targetHealth != null && targetHealth.IsDead)
            return;

        // Retries the Rigidbody lookup each frame while none is cached.
        if (targetRb == null)
            CacheTargetRigidbody();

        Vector3 muzzlePosition = GetMuzzlePosition();
        // Range and sight use the target's nearest surface point to the muzzle rather than its
        // pivot, so large targets enter range at their hull.
        Vector3 targetPoint = GetTargetPoint(muzzlePosition);

        Vector3 toTarget = targetPoint - muzzlePosition;
        float distSq = toTarget.sqrMagnitude;

        float minDist = fireRange.min;
        float maxDist = fireRange.max;

        float minSq = minDist * minDist;
        float maxSq = maxDist * maxDist;

        if (distSq < minSq)
            return;

        if (maxDist > 0f && distSq > maxSq)
            return;

        HasLos = CheckLos(muzzlePosition, targetPoint);
        HasTarget = true;
    }

    /// <summary>
    /// The ArcadeSceneManager filter applies only when an override weapon user supplies one;
    /// without it any active target transform qualifies.
    /// </summary>
    private bool HasTargetableTargetTransform()
    {
        if (targetTransform == null || !targetTransform.gameObject.activeInHierarchy)
            return false;

        ArcadeSceneManager arcadeSceneManager = weaponUserOverride != null
            ? weaponUserOverride.ArcadeSceneManager
            : null;

        return arcadeSceneManager == null || arcadeSceneManager.IsTargetablePlayerTransform(targetTransform);
    }

    /// <summary>
    /// Uses ClosestPoint on the collider of the health component's object when there is one;
    /// otherwise the health object's position, or targetTransform when there is no health
    /// component.
    /// </summary>
    private Vector3 GetTargetPoint(Vector3 from)
    {
        if (targetHealth == null)
            return targetTransform.position;

        Collider col = targetHealth.GetComponent<Collider>();
        if (col == null)
            return targetHealth.transform.position;

        return col.ClosestPoint(from);
    }

    /// <summary>
    /// The health object's own Rigidbody wins, then the nearest one on targetTransform or its
    /// parents; a target with neither is predicted as stationary.
    /// </summary>
    private void CacheTargetRigidbody()
    {
        targetRb = null;

        if (targetHealth != null)
            targetRb = targetHealth.GetComponent<Rigidbody>();

        if (targetRb == null && targetTransform != null)
            targetRb = targetTransform.GetComponentInParent<Rigidbody>();
    }

    private void ComputeDesiredAim()
    {
        if (useSharedAimPivot)
        {
            ComputeDesiredAimShared();
            return;
        }

        ComputeDesiredAimSplit();
    }

    /// <summary>
    /// Sets only the desired rotation; StepAimShared applies it. The target direction is taken into
    /// the yaw pivot's parent space so it matches the rest frame captured in Awake.
    /// </summary>
    private void ComputeDesiredAimShared()
    {
        Vector3 muzzlePosition = GetMuzzlePosition();
        if (!TryGetAimPoint(muzzlePosition, out Vector3 aimPoint))
            return;

        Vector3 toTarget = aimPoint - muzzlePosition;
        float lenSq = toTarget.sqrMagnitude;

        if (lenSq <= 0.0001f)
            return;

        float invLen = 1f / Mathf.Sqrt(lenSq);
        Vector3 aimDirectionWorld = toTarget * invLen;
        Transform sharedPivotParent = yawPivot.parent;
        Vector3 aimDirectionParentLocal = sharedPivotParent
            ? sharedPivotParent.InverseTransformDirection(aimDirectionWorld)
            : aimDirectionWorld;

        // The roll reference is the rest up axis made perpendicular to the aim; when the aim lies
        // almost along it, the rest right axis is used, and if both fail the previous desired
        // rotation is kept.
        if (!TryProjectOntoAimPlane(restAimUpDirectionParentLocal, aimDirectionParentLocal, out Vector3 aimUpDirection) &&
            !TryProjectOntoAimPlane(restAimRightDirectionParentLocal, aimDirectionParentLocal, out aimUpDirection))
        {
            return;
        }

        Quaternion desiredAlignedRotation = Quaternion.LookRotation(aimDirectionParentLocal, aimUpDirection);
        // Appending the basis offset turns a frame looking at the target into a pivot rotation
        // whose muzzle looks at the target, since the muzzle's rest direction may differ from the
        // pivot's forward.
        desiredSharedPivotLocalRotation = desiredAlignedRotation * sharedAimBasisOffsetLocalRotation;
    }

    /// <summary>
    /// Splits the target direction into a yaw angle about the pivot's local Z and a pitch angle
    /// about local X, each a signed delta from the rest aim direction added to the current angle.
    /// </summary>
    private void ComputeDesiredAimSplit()
    {
        Vector3 muzzlePosition = GetMuzzlePosition();
        if (!TryGetAimPoint(muzzlePosition, out Vector3 aimPoint))
            return;

        Vector3 toTarget = aimPoint - muzzlePosition;
        float lenSq = toTarget.sqrMagnitude;

        if (lenSq <= 0.0001f)
            return;

        float invLen = 1f / Mathf.Sqrt(lenSq);
        Vector3 dirWorld = toTarget * invLen;

        // dirLocal is in the yaw pivot's current frame, which already includes the current yaw, so
        // the delta found below is relative to the present pose.
        Vector3 dirLocal = yawPivot.InverseTransformDirection(dirWorld);

        Vector3 restProjected2D;
        Vector3 currentProjected2D;
        if (!TryProjectOntoAimPlane(restAimDirectionLocal, Vector3.forward, out restProjected2D) ||
            !TryProjectOntoAimPlane(dirLocal, Vector3.forward, out currentProjected2D))
        {
            return;
        }

        // Rest along local +Y and target along local +X give a signed angle of -90 about +Z, so
        // the raw yaw is currentYawDeg - 90 before limits.
        float yawDelta = Vector3.SignedAngle(restProjected2D, currentProjected2D, Vector3.forward);
        float rawYaw = currentYawDeg + yawDelta;

        // Undoing the yaw delta turns the target direction into the rest direction's vertical
        // plane, so only the pitch difference is left to measure about X.
        Quaternion yawPitchAligned = Quaternion.AngleAxis(-yawDelta, Vector3.forward);
        Vector3 dirAfterYaw = yawPitchAligned * dirLocal;

        Vector3 restProjected1D;
        Vector3 currentProjected1D;
        if (!TryProjectOntoAimPlane(restAimDirectionLocal, Vector3.right, out restProjected1D) ||
            !TryProjectOntoAimPlane(dirAfterYaw, Vector3.right, out currentProjected1D))
        {
            return;
        }

        float pitchDelta = Vector3.SignedAngle(restProjected1D, currentProjected1D, Vector3.right);
        float rawPitch = currentPitchDeg + pitchDelta;

        // Only split mode clamps, and the results are normalized to -180..180.
        desiredYawDeg = ApplyAimLimits(rawYaw, yawLimits, yawLimitsInclusive);
        desiredPitchDeg = ApplyAimLimits(rawPitch, pitchLimits, pitchLimitsInclusive);
    }

    /// <summary>
    /// Split mode moves each angle on its own along the shortest arc at its own speed and then
    /// writes them to the transforms; shared mode rotates the whole pivot.
    /// </summary>
    private void StepAim(float dt)
    {
        if (useSharedAimPivot)
        {
            StepAimShared(dt);
            return;
        }

        float yawMaxStep = yawDegreesPerSecond * dt;
        float pitchMaxStep = pitchDegreesPerSecond * dt;

        currentYawDeg = Mathf.MoveTowardsAngle(currentYawDeg, desiredYawDeg, yawMaxStep);
        currentPitchDeg = Mathf.MoveTowardsAngle(currentPitchDeg, desiredPitchDeg, pitchMaxStep);

        StepAimSplit();
    }

    private void StepAimShared(float dt)
    {
        // One quaternion step covers both axes, so the faster speed caps it; at 45 and 30 deg/s
        // and 60 fps the step is 0.75 degrees.
        float maxStepDeg = Mathf.Max(yawDegreesPerSecond, pitchDegreesPerSecond) * dt;
        yawPivot.localRotation = Quaternion.RotateTowards(yawPivot.localRotation, desiredSharedPivotLocalRotation, maxStepDeg);

        // Reading the Euler angles back keeps currentYawDeg and currentPitchDeg in line with the
        // pivot's actual pose.
        Vector3 currentEuler = yawPivot.localEulerAngles;
        currentYawDeg = Mathf.DeltaAngle(0f, currentEuler.z);
        currentPitchDeg = Mathf.DeltaAngle(0f, currentEuler.x);
    }

    /// <summary>
    /// Only Z of the yaw pivot and X of the pitch pivot are overwritten; the other Euler components
    /// keep the prefab's values.
    /// </summary>
    private void StepAimSplit()
    {
        // Apply to objects ONLY (prefab provides default rotations).
        Vector3 yawEuler = yawPivot.localEulerAngles;
        yawEuler.z = currentYawDeg;
        yawPivot.localEulerAngles = yawEuler;

        Transform runtimePitchPivot = GetRuntimePitchPivot();
        Vector3 pitchEuler = runtimePitchPivot.localEulerAngles;
        pitchEuler.x = currentPitchDeg;
        runtimePitchPivot.localEulerAngles = pitchEuler;
    }

    private bool IsAimed()
    {
        if (useSharedAimPivot)
            return IsAimedShared();

        // Wrap-aware angular error on yaw/pitch
        float yawError = Mathf.Abs(Mathf.DeltaAngle(currentYawDeg, desiredYawDeg));
        if (yawError > fireAngleToleranceDeg)
            return false;

        float pitchError = Mathf.Abs(Mathf.DeltaAngle(currentPitchDeg, desiredPitchDeg));
        return pitchError <= fireAngleToleranceDeg;
    }

    /// <summary>
    /// Compares the real muzzle forward with the direction to the aim point, so it reflects the
    /// applied pose rather than the desired one; an aim point on top of the muzzle counts as aimed.
    /// </summary>
    private bool IsAimedShared()
    {
        Transform currentMuzzle = GetMuzzleTransform();
        if (currentMuzzle == null)
            return false;

        Vector3 muzzlePosition = currentMuzzle.position;
        if (!TryGetAimPoint(muzzlePosition, out Vector3 aimPoint))
            return false;

        Vector3 toTarget = aimPoint - muzzlePosition;
        float lenSq = toTarget.sqrMagnitude;
        if (lenSq <= 0.0001f)
            return true;

        float invLen = 1f / Mathf.Sqrt(lenSq);
        Vector3 aimDirectionWorld = toTarget * invLen;
        float angleDeg = Vector3.Angle(currentMuzzle.forward, aimDirectionWorld);
        return angleDeg <= fireAngleToleranceDeg;
    }

    /// <summary>
    /// A frozen lock point takes priority over the live target point; with neither, aiming is
    /// skipped for the frame.
    /// </summary>
    private bool TryGetAimPoint(Vector3 from, out Vector3 aimPoint)
    {
        if (hasLockedPredictedAim)
        {
            aimPoint = lockedPredictedAimPoint;
            return true;
        }

        if (targetTransform != null)
        {
            aimPoint = GetTargetPoint(from);
            return true;
        }

        aimPoint = default;
        return false;
    }

    // ---------------- Lock behavior ----------------

    private void UpdateLock(float dt)
    {
        if (lockTimer <= 0f)
            BeginLock();

        lockTimer = Mathf.Max(0f, lockTimer - dt);
    }

    private void BeginLock()
    {
        lockTimer = Mathf.Max(0f, targetingDelay);
        hasLockedPredictedAim = TryComputeLockedPredictedAim(out lockedPredictedAimPoint);
    }

    /// <summary>
    /// Linear extrapolation over targetingDelay: a point at (0,0,100) moving at (10,0,0) with a 0.6
    /// s delay gives (6,0,100). Returns false only when there is no target transform.
    /// </summary>
    private bool TryComputeLockedPredictedAim(out Vector3 predictedAimPoint)
    {
        predictedAimPoint = default;

        if (targetTransform == null)
            return false;

        Vector3 currentTargetPoint = GetTargetPoint(GetMuzzlePosition());
        Vector3 targetVelocity = targetRb != null ? targetRb.linearVelocity : Vector3.zero;
        predictedAimPoint = currentTargetPoint + targetingDelay * targetVelocity;
        return true;
    }

    /// <summary>
    /// A zero timer makes the next UpdateLock snapshot at once, and clearing the flag makes aiming
    /// use the live target point.
    /// </summary>
    private void ResetLockState()
    {
        lockTimer = 0f;
        hasLockedPredictedAim = false;
        lockedPredictedAimPoint = default;
    }

    /// <summary>
    /// Returns a unit vector, or -Vector3.up when there is no muzzle or the converted direction is
    /// near zero length.
    /// </summary>
    private Vector3 GetRestAimDirectionLocal()
    {
        Transform currentMuzzle = GetMuzzleTransform();
        if (currentMuzzle == null)
            return -Vector3.up;

        Vector3 restDirWorld = currentMuzzle.forward;
        Vector3 restDirLocal = yawPivot.InverseTransformDirection(restDirWorld);

        float lenSq = restDirLocal.sqrMagnitude;
        if (lenSq <= 0.0001f)
            return -Vector3.up;

        float invLen = 1f / Mathf.Sqrt(lenSq);
        return restDirLocal * invLen;
    }

    /// <summary>
    /// Returns localReferenceAxis unrotated when the rotated axis lies along the rest aim
    /// direction.
    /// </summary>
    private Vector3 GetRestAimPlaneReferenceDirectionParentLocal(Vector3 localReferenceAxis)
    {
        Vector3 referenceDirectionParentLocal = restYawPivotLocalRotation * localReferenceAxis;
        if (TryProjectOntoAimPlane(referenceDirectionParentLocal, restAimDirectionParentLocal, out Vector3 projectedDirection))
            return projectedDirection;

        return localReferenceAxis;
    }

    /// <summary>
    /// Removes the component along planeNormal and normalizes; false when what remains has squared
    /// length 0.0001 or less, that is, when the two are nearly parallel.
    /// </summary>
    private static bool TryProjectOntoAimPlane(Vector3 direction, Vector3 planeNormal, out Vector3 projectedDirection)
    {
        projectedDirection = Vector3.ProjectOnPlane(direction, planeNormal);
        float lenSq = projectedDirection.sqrMagnitude;

        if (lenSq <= 0.0001f)
            return false;

        projectedDirection /= Mathf.Sqrt(lenSq);
        return true;
    }

    private Transform GetRuntimePitchPivot()
    {
        return useSharedAimPivot ? yawPivot : pitchPivot;
    }

    /// <summary>
    /// Gates in order: sight, expired lock, optional aim check, muzzle. After a shot BeginLock
    /// restarts the timer, so shots are spaced by targetingDelay.
    /// </summary>
    private void TryFire()
    {
        if (!HasLos)
            return;

        if (lockTimer > 0f)
            return;

        if (onlyFireIfAimed && !IsAimed())
            return;

        Transform currentMuzzle = GetMuzzleTransform();
        if (currentMuzzle == null)
            return;

        FireLockedShot(currentMuzzle);
        BeginLock();
    }

    private void FireLockedShot(Transform currentMuzzle)
    {
        Vector3 from = currentMuzzle.position;

        // Without a lock the live nearest point on the target is used.
        Vector3 aimPoint = hasLockedPredictedAim
            ? lockedPredictedAimPoint
            : GetTargetPoint(from);

        Vector3 hitPoint = aimPoint;

        // The scattered point lands anywhere within accuracyMaxOffsetMeters of the aim point, so
        // the miss distance ranges from zero up to that radius.
        if (Random.value > accuracyRate && accuracyMaxOffsetMeters > 0f)
            hitPoint = aimPoint + Random.insideUnitSphere * accuracyMaxOffsetMeters;

        Vector3 toHitPoint = hitPoint - from;
        float lenSq = toHitPoint.sqrMagnitude;
        if (lenSq <= 0.000001f)
            return;

        float dist = Mathf.Sqrt(lenSq);
        // The ray stops at the chosen point or the weapon's reach, whichever is nearer; a
        // scattered point beyond the target can still hit the target on the way.
        float weaponRange = GetWeaponRayDistance();
        if (weaponRange <= 0f)
            return;

        Vector3 dir = toHitPoint / dist;
        float cappedDist = Mathf.Min(dist, weaponRange);

        // Health is passed only when the nearest collider belongs to the target; any other hit
        // still fires at that point with no health component.
        if (TryRaycastIgnoringSelf(from, dir, cappedDist, out RaycastHit bestHit))
        {
            bool hitTarget = IsTargetHit(bestHit.collider);

            weaponHandler.FireAt(
                bestHit.point,
                hitTarget ? targetHealth : null
            );
        }
        else
        {
            Vector3 endPoint = from + dir * cappedDist;
            weaponHandler.FireAt(endPoint, null);
        }
    }

    /// <summary>
    /// Weapon range 800 with gate max 1200 gives 800; weapon range 0 gives 1200; gate max 0 gives
    /// the weapon range, and a result of zero cancels the shot.
    /// </summary>
    private float GetWeaponRayDistance()
    {
        TestWeapon selectedWeapon = weaponHandler != null ? weaponHandler.SelectedWeapon : null;
        float weaponRange = selectedWeapon != null ? selectedWeapon.range : 0f;
        float gateMax = fireRange.max;

        if (gateMax > 0f)
            return weaponRange <= 0f ? gateMax : Mathf.Min(weaponRange, gateMax);

        return weaponRange;
    }

    /// <summary>
    /// RaycastNonAlloc results are not sorted by distance, so the loop looks for the nearest hit
    /// outside this turret's own hierarchy.
    /// </summary>
    private bool TryRaycastIgnoringSelf(Vector3 origin, Vector3 dir, float distance, out RaycastHit bestHit)
    {
        bestHit = default;

        int hitCount = Physics.RaycastNonAlloc(
            origin,
            dir,
            RayHits,
            distance,
            losMask,
            QueryTriggerInteraction.Ignore
        );

        if (hitCount <= 0)
            return false;

        float bestDistance = float.MaxValue;
        bool foundValidHit = false;

        for (int i = 0; i < hitCount; i++)
        {
            Collider collider = RayHits[i].collider;
            if (collider == null)
                continue;

            Transform hitTransform = collider.transform;

            // Ignore self and own children.
            if (hitTransform == transform || hitTransform.IsChildOf(transform))
                continue;

            float distToHit = RayHits[i].distance;
            if (distToHit >= bestDistance)
                continue;

            bestDistance = distToHit;
            bestHit = RayHits[i];
            foundValidHit = true;
        }

        return foundValidHit;
    }

    /// <summary>
    /// A hit counts when the collider is on, or under, either the health component's object or
    /// targetTransform.
    /// </summary>
    private bool IsTargetHit(Collider hitCollider)
    {
        if (hitCollider == null)
            return false;

        Transform hitTransform = hitCollider.transform;

        if (targetHealth != null)
        {
            Transform targetHealthTransform = targetHealth.transform;
            if (hitTransform == targetHealthTransform || hitTransform.IsChildOf(targetHealthTransform))
                return true;
        }

        if (targetTransform == null)
            return false;

        return hitTransform == targetTransform || hitTransform.IsChildOf(targetTransform);
    }

    /// <summary>
    /// An explicit muzzle wins, then the weapon handler's current muzzle, then the turret's own
    /// transform when no handler exists.
    /// </summary>
    private Transform GetMuzzleTransform()
    {
        if (muzzle != null) return muzzle;
        return weaponHandler != null ? weaponHandler.CurrentWeaponMuzzle : transform;
    }

    private Vector3 GetMuzzlePosition() => GetMuzzleTransform().position;

    /// <summary>
    /// Searches this object first, then its children, including inactive ones.
    /// </summary>
    private void EnsureWeaponHandler()
    {
        if (weaponHandler == null)
            weaponHandler = GetComponent<TestWeaponHandler>();

        if (weaponHandler == null)
            weaponHandler = GetComponentInChildren<TestWeaponHandler>(true);
    }

    /// <summary>
    /// An assigned statusHandler is kept; otherwise the health component's handler is preferred
    /// over one on this object.
    /// </summary>
    private void CacheComponentReferences()
    {
        if (health == null)
            health = GetComponent<TestHealthComponent>();

        if (statusHandler != null)
            return;

        if (health != null)
            statusHandler = health.StatusHandler;

        if (statusHandler == null)
            statusHandler = GetComponent<StatusHandler>();
    }

    private IWeaponUser GetEffectiveWeaponUser()
    {
        return weaponUserOverride ?? this;
    }

    /// <summary>
    /// Removing before adding keeps a single subscription when both Awake and Initialise bind.
    /// </summary>
    private void BindStatusHandler()
    {
        if (statusHandler == null)
            return;

        statusHandler.OnStatChanged -= HandleStatusChanged;
        statusHandler.OnStatChanged += HandleStatusChanged;
    }

    private void UnbindStatusHandler()
    {
        if (statusHandler == null)
            return;

        statusHandler.OnStatChanged -= HandleStatusChanged;
    }

    /// <summary>
    /// Only fire rate, damage dealt and cooldown changes trigger a refresh; other stats are
    /// ignored.
    /// </summary>
    private void HandleStatusChanged(StatType type)
    {
        if (type != StatType.FireRate &&
            type != StatType.DamageDealt &&
            type != StatType.Cooldown)
        {
            return;
        }

        RefreshWeaponStatModifiers();
    }

    /// <summary>
    /// Each multiplier is the base 1 modified by the handler's totals for that stat, then floored:
    /// fire rate and cooldown at 0.01, damage at 0. Without a handler all three are 1.
    /// </summary>
    private void RefreshWeaponStatModifiers()
    {
        if (weaponHandler == null)
            return;

        float fireRateScale = statusHandler != null
            ? Mathf.Max(0.01f, StatUtility.CalculateModifiedValue(1f, statusHandler.GetTotals(StatType.FireRate)))
            : 1f;
        float damageMultiplier = statusHandler != null
            ? Mathf.Max(0f, StatUtility.CalculateModifiedValue(1f, statusHandler.GetTotals(StatType.DamageDealt)))
            : 1f;
        float cooldownMultiplier = statusHandler != null
            ? Mathf.Max(0.01f, StatUtility.CalculateModifiedValue(1f, statusHandler.GetTotals(StatType.Cooldown)))
            : 1f;

        foreach (TestWeapon weapon in weaponHandler.weapons)
        {
            if (weapon != null)
                weapon.SetStatusEffectModifiers(fireRateScale, damageMultiplier, cooldownMultiplier);
        }
    }

    /// <summary>
    /// Casts beyond the target by losExtraDistance; a ray that hits nothing counts as clear.
    /// </summary>
    private bool CheckLos(Vector3 from, Vector3 to)
    {
        Vector3 delta = to - from;
        float distSq = delta.sqrMagnitude;
        if (distSq <= 0.0001f)
            return true;

        float dist = Mathf.Sqrt(distSq);
        float invDist = 1f / dist;
        Vector3 dir = delta * invDist;
        float extraDist = dist + losExtraDistance;

        // The first collider hit in losMask decides: the target means clear, anything else blocks.
        int hitCount = Physics.RaycastNonAlloc(
            from,
            dir,
            RayHits,
            extraDist,
            losMask,
            QueryTriggerInteraction.Ignore
        );

        if (hitCount <= 0)
            return true;

        // Scans for the nearest hit because the results are unordered.
        int nearestIndex = -1;
        float nearestDistance = float.MaxValue;

        for (int i = 0; i < hitCount; i++)
        {
            Collider col = RayHits[i].collider;
            if (col == null)
                continue;

            if (RayHits[i].distance < nearestDistance)
            {
                nearestDistance = RayHits[i].distance;
                nearestIndex = i;
            }
        }

        if (nearestIndex < 0)
            return true;

        Transform hitT = RayHits[nearestIndex].collider.transform;

        if (targetHealth != null)
        {
            Transform targetHealthTransform = targetHealth.transform;
            if (hitT == targetHealthTransform || hitT.IsChildOf(targetHealthTransform))
                return true;
        }

        if (targetTransform == null)
            return false;

        Transform targetTransformRef = targetTransform;
        return hitT == targetTransformRef || hitT.IsChildOf(targetTransformRef);
    }

    /// <summary>
    /// Inclusive limits keep angles inside the arc and pull outside angles to the nearest edge;
    /// exclusive limits push inside angles to the nearest edge. With -90..90 inclusive, a raw 120
    /// is 30 from 90 and 150 from -90, so it becomes 90.
    /// </summary>
    private static float ApplyAimLimits(float value, MinMaxFloat limits, bool inclusive)
    {
        float normalizedValue = NormalizeAngle(value);
        float rangeSize = limits.max - limits.min;

        // Full-circle limits should behave like "unbounded" aiming.
        if (Mathf.Abs(rangeSize) >= 359.999f)
            return normalizedValue;

        float normalizedMin = NormalizeAngle(limits.min);
        float normalizedMax = NormalizeAngle(limits.max);

        bool within = IsAngleWithinLimits(normalizedValue, normalizedMin, normalizedMax);

        if (inclusive)
            return within ? normalizedValue : GetNearestLimitEdge(normalizedValue, normalizedMin, normalizedMax);

        return within ? GetNearestLimitEdge(normalizedValue, normalizedMin, normalizedMax) : normalizedValue;
    }

    /// <summary>
    /// With min above max, such as 170 and -170, the allowed arc crosses ±180, so 175 and -175 are
    /// inside and 0 is not.
    /// </summary>
    private static bool IsAngleWithinLimits(float value, float min, float max)
    {
        if (min <= max)
            return value >= min && value <= max;

        // Wrap-around arc crossing +/-180.
        return value >= min || value <= max;
    }

    /// <summary>
    /// Ties go to min.
    /// </summary>
    private static float GetNearestLimitEdge(float value, float min, float max)
    {
        float distToMin = Mathf.Abs(Mathf.DeltaAngle(value, min));
        float distToMax = Mathf.Abs(Mathf.DeltaAngle(value, max));
        return distToMin <= distToMax ? min : max;
    }

    private static float NormalizeAngle(float value)
    {
        return Mathf.DeltaAngle(0f, value);
    }
}
