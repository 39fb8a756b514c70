/*
 * Forces a TestArkAngelPrototype to aim at one chosen TestHealthComponent at runtime, moves that
 * target around a box and respawns it after death. Private fields on TestEmplacement and
 * TestTurret are written through reflection: team and scene manager during setup, and the current
 * target every Update and FixedUpdate. Start runs the full setup twice, a frame apart, and
 * setupApplied limits health initialisation to the first pass and holds OnEnable back until setup
 * has run. Flags track the scene-manager registration and the health event subscriptions, so
 * repeated setup and enable/disable cycles pair them without duplicates.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Runtime-only bridge for exercising <see cref="TestArkAngelPrototype"/> without editing its state asset.
/// Spawn a normal Test Emplacement prefab, assign it here, and this component will register it as the ArkAngel target.
/// </summary>
[DefaultExecutionOrder(-1000)]
[DisallowMultipleComponent]
public sealed class ArkAngelRuntimeMockupHarness : MonoBehaviour
{
    /// <summary>
    /// Lower bound for the arrival tolerance, so the movement step only divides by distance once
    /// distance is above zero.
    /// </summary>
    private const float PositionEpsilon = 0.0001f;

    private static readonly BindingFlags PrivateInstanceFlags = BindingFlags.Instance | BindingFlags.NonPublic;
    /// <summary>
    /// GetField returns null when a named field does not exist, and every setter below skips a null
    /// FieldInfo instead of throwing.
    /// </summary>
    private static readonly FieldInfo InitialTeamField = typeof(TestEmplacement).GetField("initialTeam", PrivateInstanceFlags);
    private static readonly FieldInfo EntityTeamField = typeof(TestEmplacement).GetField("entityTeam", PrivateInstanceFlags);
    private static readonly FieldInfo ArcadeSceneManagerField = typeof(TestEmplacement).GetField("arcadeSceneManager", PrivateInstanceFlags);
    private static readonly FieldInfo CurrentTargetHealthField = typeof(TestTurret).GetField("currentTargetHealth", PrivateInstanceFlags);

    [Header("Scene References")]
    [SerializeField] private TestArkAngelPrototype arkAngel;
    [SerializeField] private ArcadeSceneManager arcadeSceneManager;
    [SerializeField] private TestHealthComponent targetHealth;
    [SerializeField] private TestEmplacement targetEmplacement;
    [SerializeField] private Rigidbody targetRigidbody;
    [SerializeField] private Collider targetCollider;

    [Header("Runtime Setup")]
    [SerializeField] private bool enableArkAngelOnStart = true;
    [SerializeField] private bool forceTargetOverride = true;
    [SerializeField] private bool registerTargetWithArcadeSceneManager = true;
    [SerializeField] private string targetDisplayName = "ArkAngel Mock Target";
    [SerializeField] private Team arkAngelTeam = Team.Red;
    [SerializeField] private Team targetTeam = Team.Blue;

    [Header("Health")]
    [Min(1f)]
    [SerializeField] private int arkAngelHp = 1000;
    [Min(1)]
    [SerializeField] private int targetHp = 3000;
    [Min(0)]
    [SerializeField] private int targetShield;
    [SerializeField] private bool respawnTargetOnDeath = true;
    [Min(0f)]
    [SerializeField] private float targetRespawnDelay = 1f;

    [Header("Target Movement")]
    [SerializeField] private bool moveTarget = true;
    [SerializeField] private Transform movementBoxCenter;
    /// <summary>
    /// Full extents of the box; PickNewTargetDestination halves them, so the default 120 x 60 x 120
    /// gives offsets of up to ±60, ±30 and ±60 from the centre.
    /// </summary>
    [SerializeField] private Vector3 movementBoxSize = new(120f, 60f, 120f);
    [Min(0f)]
    [SerializeField] private float targetMoveSpeed = 35f;
    [Min(0f)]
    [SerializeField] private float targetArrivalTolerance = 2f;
    [MinMaxFloatOptions(0f, 10f)]
    [SerializeField] private MinMaxFloat targetWaitSeconds = new(0.15f, 0.75f);

    [Header("Debug")]
    [SerializeField] private bool logHealthChanges = true;
    [SerializeField] private bool drawMovementBox = true;
    [SerializeField] private Color movementBoxColor = new(0.1f, 0.8f, 1f, 0.35f);
    [SerializeField] private Color targetPointColor = new(1f, 0.2f, 0.1f, 0.8f);

    private TestHealthComponent arkAngelHealth;
    private TestWeaponHandler arkAngelWeaponHandler;
    private Vector3 targetDestination;
    private float targetWaitTimer;
    /// <summary>
    /// True while the target is registered with arcadeSceneManager, so RegisterTarget and
    /// UnregisterTarget each act only once per pairing.
    /// </summary>
    private bool targetRegistered;
    private bool targetHealthSubscribed;
    /// <summary>
    /// Set only at the end of ApplyRuntimeSetup. OnEnable and InitialiseHealth read it to tell the
    /// first setup pass apart from later ones.
    /// </summary>
    private bool setupApplied;
    /// <summary>
    /// Pending respawn, kept so a new death or OnDisable can stop it before it fires.
    /// </summary>
    private Coroutine targetRespawnRoutine;

    /// <summary>
    /// The -1000 execution order runs this ahead of default-order scripts, so team and
    /// scene-manager fields are written early; Start later repeats these steps with full setup.
    /// </summary>
    private void Awake()
    {
        ResolveReferences();
        ApplyTeamOverrides();
        ApplySceneManagerReferences();

        if (enableArkAngelOnStart && arkAngel)
        {
            arkAngel.enabled = true;
        }
    }

    private IEnumerator Start()
    {
        ApplyRuntimeSetup();

        // Some demo scenes spawn emplacements from deferred callbacks. A second pass keeps the mockup bridge current.
        yield return null;
        // On this second pass the flags stop re-registration and re-subscription, and setupApplied
        // stops health from being reinitialised. Only newly found references, a fresh destination
        // and the override take effect.
        ApplyRuntimeSetup();
    }

    private void Update()
    {
        // Rewritten every frame and every physics step, so any target the turret assigns itself in
        // between is replaced again.
        ApplyTargetOverride();
    }

    private void FixedUpdate()
    {
        ApplyTargetOverride();
        UpdateTargetMovement();
    }

    /// <summary>
    /// The first OnEnable comes before Start, when setupApplied is still false, so nothing happens.
    /// Later re-enables restore the registration and subscriptions, and start a respawn if the
    /// target died while disabled.
    /// </summary>
    private void OnEnable()
    {
        if (!setupApplied)
        {
            return;
        }

        RegisterTarget();
        SubscribeTargetHealth();

        if (targetHealth && targetHealth.IsDead)
        {
            HandleTargetDeath();
        }
    }

    private void OnDisable()
    {
        // A coroutine pending on a disabled component would stop anyway, so it is cleared here and
        // a later HandleTargetDeath starts a fresh one.
        UnregisterTarget();
        UnsubscribeTargetHealth();

        if (targetRespawnRoutine == null)
        {
            return;
        }

        StopCoroutine(targetRespawnRoutine);
        targetRespawnRoutine = null;
    }

    private void OnDrawGizmosSelected()
    {
        if (!drawMovementBox)
        {
            return;
        }

        Vector3 center = ResolveMovementBoxCenter();
        Gizmos.color = movementBoxColor;
        Gizmos.DrawWireCube(center, movementBoxSize);
        Gizmos.color = targetPointColor;
        Gizmos.DrawSphere(targetDestination, Mathf.Max(0.5f, targetArrivalTolerance));
    }

    /// <summary>
    /// References are resolved first because every later step reads them. InitialiseHealth runs
    /// before setupApplied is set at the end, which is what limits it to the first pass.
    /// </summary>
    private void ApplyRuntimeSetup()
    {
        ResolveReferences();
        ApplyTeamOverrides();
        ApplySceneManagerReferences();
        RefreshWeaponOwner();
        InitialiseHealth();
        RegisterTarget();
        SubscribeTargetHealth();
        PickNewTargetDestination();
        ApplyTargetOverride();
        setupApplied = true;
    }

    /// <summary>
    /// Fills only references that are unset. The ArkAngel and scene manager are searched
    /// scene-wide, inactive objects included, but target parts come only from targetHealth's own
    /// GameObject, so an unassigned targetHealth leaves them empty.
    /// </summary>
    private void ResolveReferences()
    {
        if (!arkAngel)
        {
            arkAngel = FindAnyObjectByType<TestArkAngelPrototype>(FindObjectsInactive.Include);
        }

        if (!arcadeSceneManager)
        {
            arcadeSceneManager = FindAnyObjectByType<ArcadeSceneManager>(FindObjectsInactive.Include);
        }

        if (arkAngel && !arkAngelHealth)
        {
            arkAngelHealth = arkAngel.GetComponent<TestHealthComponent>();
        }

        if (arkAngel && !arkAngelWeaponHandler)
        {
            arkAngelWeaponHandler = arkAngel.GetComponent<TestWeaponHandler>();
        }

        if (!targetHealth)
        {
            return;
        }

        if (!targetEmplacement)
        {
            targetEmplacement = targetHealth.GetComponent<TestEmplacement>();
        }

        if (!targetRigidbody)
        {
            targetRigidbody = targetHealth.GetComponent<Rigidbody>();
        }

        if (!targetCollider)
        {
            targetCollider = targetHealth.GetComponent<Collider>();
        }
    }

    private void ApplyTeamOverrides()
    {
        // arkAngel is passed where a TestEmplacement is expected, so its team is written through
        // the same reflected fields as the target's.
        SetEmplacementTeam(arkAngel, arkAngelTeam);
        SetEmplacementTeam(targetEmplacement, targetTeam);
    }

    private void ApplySceneManagerReferences()
    {
        SetEmplacementSceneManager(arkAngel, arcadeSceneManager);
        SetEmplacementSceneManager(targetEmplacement, arcadeSceneManager);
    }

    private void RefreshWeaponOwner()
    {
        if (arkAngelWeaponHandler == null || arkAngel == null)
        {
            return;
        }

        arkAngelWeaponHandler.SetOwner(arkAngel);
    }

    private void InitialiseHealth()
    {
        // The ArkAngel starts with no shield. Both calls are skipped after the first pass, so the
        // Start repeat does not restore health already lost.
        if (!setupApplied && arkAngelHealth)
        {
            arkAngelHealth.Initialise(arkAngelHp, 0);
        }

        if (!setupApplied && targetHealth)
        {
            targetHealth.Initialise(targetHp, targetShield);
        }
    }

    private void RegisterTarget()
    {
        if (!registerTargetWithArcadeSceneManager || targetRegistered)
        {
            return;
        }

        if (!arcadeSceneManager || !targetEmplacement || !targetHealth)
        {
            return;
        }

        // A blank or whitespace-only display name falls back to the target GameObject's name.
        string displayName = string.IsNullOrWhiteSpace(targetDisplayName) ? targetHealth.name : targetDisplayName;
        BossMarkerTargetInfo markerInfo = new(targetHealth, displayName, targetRigidbody);
        // Without a collider the assist info is left at its default value, and the marker info is
        // still registered.
        BossAssistTargetInfo assistInfo = targetCollider != null
            ? new BossAssistTargetInfo(targetHealth.transform, targetCollider, targetHealth, false)
            : default;

        arcadeSceneManager.RegisterTestEmplacement(targetEmplacement, markerInfo, assistInfo);
        targetRegistered = true;
    }

    private void UnregisterTarget()
    {
        if (!targetRegistered || !arcadeSceneManager || !targetEmplacement)
        {
            return;
        }

        arcadeSceneManager.DeregisterTestEmplacement(targetEmplacement);
        targetRegistered = false;
    }

    private void SubscribeTargetHealth()
    {
        if (targetHealthSubscribed || !targetHealth)
        {
            return;
        }

        targetHealth.OnDeath += HandleTargetDeath;
        targetHealth.HealthModified += HandleTargetHealthModified;
        targetHealthSubscribed = true;
    }

    private void UnsubscribeTargetHealth()
    {
        if (!targetHealthSubscribed || !targetHealth)
        {
            return;
        }

        targetHealth.OnDeath -= HandleTargetDeath;
        targetHealth.HealthModified -= HandleTargetHealthModified;
        targetHealthSubscribed = false;
    }

    private void ApplyTargetOverride()
    {
        // While the target is dead the field is left as it was until ResetTargetHealth brings the
        // target back.
        if (!forceTargetOverride || !arkAngel || !targetHealth || targetHealth.IsDead)
        {
            return;
        }

        if (CurrentTargetHealthField != null)
        {
            CurrentTargetHealthField.SetValue(arkAngel, targetHealth);
        }
    }

    private void UpdateTargetMovement()
    {
        if (!moveTarget || !targetHealth || targetHealth.IsDead)
        {
            return;
        }

        // A zero speed holds the target in place and never counts down the wait timer, so no new
        // destination is picked.
        if (targetMoveSpeed <= 0f)
        {
            SetTargetVelocity(Vector3.zero);
            return;
        }

        if (targetWaitTimer > 0f)
        {
            targetWaitTimer -= Time.fixedDeltaTime;
            SetTargetVelocity(Vector3.zero);
            return;
        }

        Transform targetTransform = targetHealth.transform;
        Vector3 currentPosition = targetTransform.position;
        Vector3 toDestination = targetDestination - currentPosition;
        float tolerance = Mathf.Max(PositionEpsilon, targetArrivalTolerance);

        // Arrival compares squared lengths to avoid a square root. On arrival the target waits a
        // random time, then heads to a newly picked point.
        if (toDestination.sqrMagnitude <= tolerance * tolerance)
        {
            SetTargetVelocity(Vector3.zero);
            targetWaitTimer = RandomRange(targetWaitSeconds);
            PickNewTargetDestination();
            return;
        }

        float distance = toDestination.magnitude;
        Vector3 direction = toDestination / distance;
        float stepDistance = targetMoveSpeed * Time.fixedDeltaTime;
        // The last step snaps exactly onto the destination. At speed 35 and a 0.02 s step the step
        // is 0.7, so a target 0.5 away lands on the point with velocity 0.5 / 0.02 = 25 along the
        // direction.
        Vector3 nextPosition = distance <= stepDistance ? targetDestination : currentPosition + direction * stepDistance;
        Vector3 velocity = (nextPosition - currentPosition) / Time.fixedDeltaTime;
        MoveTarget(nextPosition, velocity);
    }

    private void MoveTarget(Vector3 nextPosition, Vector3 velocity)
    {
        // With a Rigidbody, velocity is set alongside MovePosition so physics queries see motion.
        // Without one the transform is placed directly.
        if (targetRigidbody)
        {
            targetRigidbody.linearVelocity = velocity;
            targetRigidbody.MovePosition(nextPosition);
            return;
        }

        targetHealth.transform.position = nextPosition;
    }

    private void SetTargetVelocity(Vector3 velocity)
    {
        if (targetRigidbody)
        {
            targetRigidbody.linearVelocity = velocity;
        }
    }

    /// <summary>
    /// Each axis is sampled uniformly within the box, so the target can travel anywhere inside the
    /// full volume. The context menu lets the destination be rerolled from the inspector.
    /// </summary>
    [ContextMenu("Pick New Target Destination")]
    private void PickNewTargetDestination()
    {
        Vector3 halfSize = movementBoxSize * 0.5f;
        Vector3 center = ResolveMovementBoxCenter();
        targetDestination = center + new Vector3(
            Random.Range(-halfSize.x, halfSize.x),
            Random.Range(-halfSize.y, halfSize.y),
            Random.Range(-halfSize.z, halfSize.z));
    }

    private Vector3 ResolveMovementBoxCenter()
    {
        // Without an assigned centre the box follows this harness object's own position.
        return movementBoxCenter ? movementBoxCenter.position : transform.position;
    }

    private static float RandomRange(MinMaxFloat range)
    {
        float min = range.min;
        float max = range.max;
        if (max < min)
        {
            (min, max) = (max, min);
        }

        // Equal ends skip sampling. For example, (0.75, 0.15) is swapped to (0.15, 0.75), and
        // (0.5, 0.5) returns 0.5.
        return Mathf.Approximately(min, max) ? min : Random.Range(min, max);
    }

    [ContextMenu("Reset Target Health")]
    private void ResetTargetHealth()
    {
        if (!targetHealth)
        {
            return;
        }

        // A dead Test Emplacement returns itself to its pool (deactivates); bring it back first.
        if (!targetHealth.gameObject.activeSelf)
        {
            targetHealth.gameObject.SetActive(true);
        }

        targetHealth.Initialise(targetHp, targetShield);
        // Re-registers in case OnDisable or the scene manager dropped it; this does nothing while
        // targetRegistered is still true. Subscriptions are not touched here.
        RegisterTarget();
        PickNewTargetDestination();
    }

    private void HandleTargetDeath()
    {
        // Stops any residual Rigidbody drift, whether or not a respawn follows.
        SetTargetVelocity(Vector3.zero);
        if (!respawnTargetOnDeath || !isActiveAndEnabled)
        {
            return;
        }

        // A second death before the delay ends restarts the countdown instead of queueing two
        // resets.
        if (targetRespawnRoutine != null)
        {
            StopCoroutine(targetRespawnRoutine);
        }

        targetRespawnRoutine = StartCoroutine(RespawnTargetRoutine());
    }

    private IEnumerator RespawnTargetRoutine()
    {
        yield return new WaitForSeconds(targetRespawnDelay);
        ResetTargetHealth();
        // Cleared after the reset so OnDisable does not try to stop a coroutine that has already
        // finished.
        targetRespawnRoutine = null;
    }

    private void HandleTargetHealthModified(TestHealthComponent health, TestHealthModificationRequest request, int previousHp, int previousShield)
    {
        if (!logHealthChanges)
        {
            return;
        }

        Debug.Log($"[ArkAngel Mockup] {health.name}: {request.Type} {request.Amount}, " +
            $"HP {previousHp}->{health.CurrentHP}, Shield {previousShield}->{health.CurrentShield}",
            health);
    }

    private static void SetEmplacementTeam(TestEmplacement emplacement, Team team)
    {
        if (!emplacement)
        {
            return;
        }

        if (InitialTeamField != null)
        {
            // Both the authored initial team and the live team are written, so either field the
            // emplacement reads later holds the override.
            InitialTeamField.SetValue(emplacement, team);
        }

        if (EntityTeamField != null)
        {
            EntityTeamField.SetValue(emplacement, team);
        }
    }

    private static void SetEmplacementSceneManager(TestEmplacement emplacement, ArcadeSceneManager sceneManager)
    {
        if (!emplacement || !sceneManager)
        {
            return;
        }

        if (ArcadeSceneManagerField != null)
        {
            ArcadeSceneManagerField.SetValue(emplacement, sceneManager);
        }
    }
}
