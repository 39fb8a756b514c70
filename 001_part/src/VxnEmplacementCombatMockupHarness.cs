/*
 * Builds a test scene for the VXN-09 plane. It spawns one owner plane, spawns sphere targets that
 * wander inside a box, and adds editor context-menu commands that fire the owner's skills and
 * track the emplacements each skill creates. Start fills in missing scene references and spawns
 * the owner and targets. It then waits one frame before filling aether and clearing the ultimate
 * timer. Target records carry a death callback that respawns the target after a delay. Emplacement
 * records carry a dissolve-finished callback that deactivates the emplacement. OnEnable and
 * OnDisable re-add and remove these stored delegates, and private fields on the emplacement and
 * ability types are written through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Order -1000 runs this component's Start and FixedUpdate ahead of scripts left at the default
/// order 0.
/// </summary>
[DefaultExecutionOrder(-1000)]
[DisallowMultipleComponent]
public sealed class VxnEmplacementCombatMockupHarness : MonoBehaviour
{
    /// <summary>
    /// Lower bound for the arrival radius, so a tolerance of 0 still gives a nonzero threshold and
    /// a nonzero divisor in UpdateTargetMovement.
    /// </summary>
    private const float PositionEpsilon = 0.0001f;
    /// <summary>
    /// The built-in primitive sphere is 1 m across, so this scale gives targets a 25 m diameter.
    /// </summary>
    private const float TargetSphereScale = 25f;
    private static readonly BindingFlags PrivateInstanceFlags = BindingFlags.Instance | BindingFlags.NonPublic;
    /// <summary>
    /// These handles are looked up once per type. If a name is not found, GetField returns null and
    /// every `?.SetValue` use silently skips the write.
    /// </summary>
    private static readonly FieldInfo InitialTeamField = typeof(TestEmplacement).GetField("initialTeam", PrivateInstanceFlags);
    private static readonly FieldInfo EntityTeamField = typeof(TestEmplacement).GetField("entityTeam", PrivateInstanceFlags);
    private static readonly FieldInfo ArcadeSceneManagerField = typeof(TestEmplacement).GetField("arcadeSceneManager", PrivateInstanceFlags);
    private static readonly FieldInfo MarkerBodyField = typeof(TestEmplacement).GetField("markerBody", PrivateInstanceFlags);
    private static readonly FieldInfo TargetColliderField = typeof(TestEmplacement).GetField("targetCollider", PrivateInstanceFlags);
    private static readonly FieldInfo UltimateTimerField = typeof(TestPlaneAbilitySet).GetField("ultTimer", PrivateInstanceFlags);

    [Header("Scene References")]
    [SerializeField] private ArcadeSceneManager arcadeSceneManager;
    [SerializeField] private PrimaryCameraController primaryCameraController;
    /// <summary>
    /// Used only when no PrimaryCameraController is found; the camera is then parented to the
    /// owner.
    /// </summary>
    [SerializeField] private Transform runtimeCameraTransform;
    [SerializeField] private Transform ownerSpawnPoint;
    /// <summary>
    /// Optional; when unset, the movement box is centred on this component's transform.
    /// </summary>
    [SerializeField] private Transform movementBoxCenter;

    [Header("Owner Prefabs")]
    [SerializeField] private GameObject vxnOwnerPrefab;
    [SerializeField] private PlaneData vxnPlaneData;
    [SerializeField] private GameObject discardedMasterpiecePrefab;
    [SerializeField] private GameObject uncertainRefugePrefab;
    [SerializeField] private GameObject arkAngelPrototypePrefab;

    [Header("Startup")]
    [SerializeField] private bool spawnOwnerOnStart = true;
    [SerializeField] private bool spawnTargetsOnStart = true;
    [Min(1)]
    [SerializeField] private int targetCount = 3;
    [SerializeField] private Team ownerTeam = Team.Red;
    [SerializeField] private Team targetTeam = Team.Blue;

    [Header("Target Health")]
    [Min(1)]
    [SerializeField] private int targetHp = 500;
    [Min(0)]
    [SerializeField] private int targetShield = 0;
    [SerializeField] private bool respawnTargetsOnDeath = true;
    [Min(0f)]
    [SerializeField] private float targetRespawnDelay = 1f;

    [Header("Target Movement")]
    [SerializeField] private bool moveTargets = true;
    /// <summary>
    /// Full edge lengths; random points are drawn within half of each edge on either side of the
    /// centre.
    /// </summary>
    [SerializeField] private Vector3 movementBoxSize = new Vector3(250f, 120f, 250f); // Measured in meters.
    [Min(0f)]
    [SerializeField] private float targetMoveSpeed = 35f; // Measured in meters per second.
    [Min(0f)]
    [SerializeField] private float targetArrivalTolerance = 2f; // Measured in meters.
    [MinMaxFloatOptions(0f, 10f)]
    [SerializeField] private MinMaxFloat targetWaitSeconds = new MinMaxFloat(0.15f, 0.75f);

    [Header("Debug")]
    [SerializeField] private bool drawMovementBox = true;
    [SerializeField] private Color movementBoxColor = new Color(0.1f, 0.8f, 1f, 0.35f);
    [SerializeField] private Color targetPointColor = new Color(1f, 0.2f, 0.1f, 0.8f);

    /// <summary>
    /// Each record lives for the whole session; a respawn reuses the same record and the same
    /// GameObject.
    /// </summary>
    private readonly List<MockTargetRecord> targets = new List<MockTargetRecord>();
    private readonly List<SpawnedEmplacementRecord> spawnedEmplacements = new List<SpawnedEmplacementRecord>();
    /// <summary>
    /// Snapshot of the emplacements that exist before a skill fires, used to pick out the new ones
    /// afterwards.
    /// </summary>
    private readonly HashSet<TestEmplacement> emplacementBuffer = new HashSet<TestEmplacement>();
    private TestAbilityHarnessController ownerController;
    private TestVXN_09 ownerAbility;

    private IEnumerator Start()
    {
        if (!arcadeSceneManager)
        {
            arcadeSceneManager = FindAnyObjectByType<ArcadeSceneManager>(FindObjectsInactive.Include);
        }

        if (!primaryCameraController)
        {
            primaryCameraController = FindAnyObjectByType<PrimaryCameraController>(FindObjectsInactive.Include);
        }

        if (!runtimeCameraTransform)
        {
            // Takes whatever camera the search returns first, which is not necessarily the main
            // camera.
            Camera sceneCamera = FindAnyObjectByType<Camera>(FindObjectsInactive.Include);
            if (sceneCamera)
            {
                runtimeCameraTransform = sceneCamera.transform;
            }
        }

        if (spawnOwnerOnStart)
        {
            SpawnOwner();
        }

        if (spawnTargetsOnStart)
        {
            SpawnTargets();
        }

        // Waits one frame so the owner's newly added components have started before aether is
        // filled and the ultimate timer is cleared a second time.
        yield return null;

        if (ownerAbility)
        {
            ownerAbility.GainAether(ownerAbility.MaxAether);
            UltimateTimerField?.SetValue(ownerAbility, 0f);
        }
    }

    /// <summary>
    /// Targets move in the physics step, so MovePosition and interpolation line up with fixed time.
    /// </summary>
    private void FixedUpdate()
    {
        if (!moveTargets)
        {
            return;
        }

        for (int index = 0; index < targets.Count; index++)
        {
            UpdateTargetMovement(targets[index]);
        }
    }

    /// <summary>
    /// On the first enable both lists are still empty because Start has not run. After a disable,
    /// the same delegate instances are re-added, so a later `-=` still matches them.
    /// </summary>
    private void OnEnable()
    {
        for (int index = 0; index < spawnedEmplacements.Count; index++)
        {
            SpawnedEmplacementRecord record = spawnedEmplacements[index];
            if (record.dissolveController && record.onDisappearanceCompleted != null)
            {
                record.dissolveController.OnDisappearanceCompleted += record.onDisappearanceCompleted;
            }
        }

        for (int index = 0; index < targets.Count; index++)
        {
            MockTargetRecord record = targets[index];
            if (record.health && record.onDeath != null)
            {
                record.health.OnDeath += record.onDeath;
            }
        }
    }

    private void OnDisable()
    {
        for (int index = 0; index < spawnedEmplacements.Count; index++)
        {
            UnsubscribeSpawnedEmplacement(spawnedEmplacements[index]);
        }

        for (int index = 0; index < targets.Count; index++)
        {
            UnsubscribeTarget(targets[index]);
        }
    }

    /// <summary>
    /// Draws only while the object is selected, showing the box and each live target's current
    /// destination.
    /// </summary>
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
        for (int index = 0; index < targets.Count; index++)
        {
            MockTargetRecord target = targets[index];
            if (target.health)
            {
                Gizmos.DrawSphere(target.destination, Mathf.Max(0.5f, targetArrivalTolerance));
            }
        }
    }

    [ContextMenu("Spawn Owner")]
    private void SpawnOwner()
    {
        if (ownerController)
        {
            return;
        }

        if (!vxnOwnerPrefab)
        {
            Debug.LogError("[VxnEmplacementCombatMockupHarness] Missing VXN owner prefab.", this);
            return;
        }

        Vector3 spawnPosition = ownerSpawnPoint ? ownerSpawnPoint.position : transform.position;
        Quaternion spawnRotation = ownerSpawnPoint ? ownerSpawnPoint.rotation : transform.rotation;
        GameObject owner = Instantiate(vxnOwnerPrefab, spawnPosition, spawnRotation);
        owner.name = "VXN-09 Mock Owner";

        TestPlayerController playerController = owner.GetComponent<TestPlayerController>();
        if (playerController)
        {
            // The player controller is switched off on the mock owner, which is driven by the
            // harness controller instead.
            playerController.enabled = false;
        }

        TestPlaneAbilitySet[] baseAbilities = owner.GetComponents<TestPlaneAbilitySet>();
        for (int index = 0; index < baseAbilities.Length; index++)
        {
            // DestroyImmediate removes the components at once, unlike Destroy, which waits until
            // the end of the frame. The GetComponent calls below therefore see the owner without
            // them.
            DestroyImmediate(baseAbilities[index]);
        }

        ownerController = owner.GetComponent<TestAbilityHarnessController>();
        if (!ownerController)
        {
            ownerController = owner.AddComponent<TestAbilityHarnessController>();
        }
        // Wires the controller to the same scene manager and team that the targets are registered
        // against.
        ownerController.arcadeSceneManager = arcadeSceneManager;
        ownerController.Team = ownerTeam;

        ownerAbility = owner.GetComponent<TestVXN_09>();
        if (!ownerAbility)
        {
            ownerAbility = owner.AddComponent<TestVXN_09>();
        }

        ownerAbility.planeData = vxnPlaneData;
        ownerAbility.discardedMasterpiecePrefab = discardedMasterpiecePrefab;
        ownerAbility.uncertainRefugePrefab = uncertainRefugePrefab;
        ownerAbility.arkAngelPrototypePrefab = arkAngelPrototypePrefab;
        UltimateTimerField?.SetValue(ownerAbility, 0f);

        // Uses the camera controller when one exists; otherwise it falls back to parenting the raw
        // camera transform under the owner.
        if (primaryCameraController)
        {
            primaryCameraController.SetFollowTarget(owner.transform);
        }
        else if (runtimeCameraTransform)
        {
            runtimeCameraTransform.SetParent(owner.transform);
            runtimeCameraTransform.gameObject.SetActive(true);
        }
    }

    [ContextMenu("Spawn Targets")]
    private void SpawnTargets()
    {
        // The index is the current count. With targetCount 3 and one existing target, this creates
        // indices 1 and 2.
        while (targets.Count < targetCount)
        {
            CreateTarget(targets.Count);
        }
    }

    [ContextMenu("Spawn Discarded Masterpiece")]
    private void SpawnDiscardedMasterpiece()
    {
        if (!ownerAbility)
        {
            return;
        }

        // The skill method is passed as Func<bool> so the capture can tell whether the skill
        // actually fired.
        CaptureSpawnedEmplacements(ownerAbility.TryUseSkill1);
    }

    [ContextMenu("Spawn Uncertain Refuge")]
    private void SpawnUncertainRefuge()
    {
        if (!ownerAbility)
        {
            return;
        }

        CaptureSpawnedEmplacements(ownerAbility.TryUseSkill2);
    }

    [ContextMenu("Spawn Ark Angel Prototype")]
    private void SpawnArkAngelPrototype()
    {
        if (!ownerAbility)
        {
            return;
        }

        CaptureSpawnedEmplacements(ownerAbility.TryUseUltimate);
    }

    [ContextMenu("Despawn All Emplacements")]
    private void DespawnAllEmplacements()
    {
        // Iterates backwards so RemoveAt does not skip entries. Records whose emplacement is
        // destroyed are dropped, while live ones are killed through Die and keep their records.
        for (int index = spawnedEmplacements.Count - 1; index >= 0; index--)
        {
            TestEmplacement emplacement = spawnedEmplacements[index].emplacement;
            if (!emplacement)
            {
                spawnedEmplacements.RemoveAt(index);
                continue;
            }

            TestHealthComponent health = emplacement.HealthComponent;
            if (health && !health.IsDead)
            {
                health.Die();
            }
        }
    }

    /// <summary>
    /// Finds the emplacements a skill creates by diffing the scene's emplacements before and after
    /// the call.
    /// </summary>
    private void CaptureSpawnedEmplacements(Func<bool> spawnAction)
    {
        if (!ownerController || spawnAction == null)
        {
            return;
        }

        emplacementBuffer.Clear();
        TestEmplacement[] existing = FindObjectsByType<TestEmplacement>();
        for (int index = 0; index < existing.Length; index++)
        {
            emplacementBuffer.Add(existing[index]);
        }

        // If the skill reports failure, nothing is captured.
        if (!spawnAction())
        {
            return;
        }

        TestEmplacement[] afterSpawn = FindObjectsByType<TestEmplacement>();
        for (int index = 0; index < afterSpawn.Length; index++)
        {
            TestEmplacement emplacement = afterSpawn[index];
            // Only new emplacements owned by this harness's controller are recorded; the targets,
            // which are also emplacements, are excluded because they were already present before
            // the call.
            if (!emplacement || emplacementBuffer.Contains(emplacement) || emplacement.Owner != ownerController)
            {
                continue;
            }

            SubscribeSpawnedEmplacement(emplacement);
        }
    }

    private void SubscribeSpawnedEmplacement(TestEmplacement emplacement)
    {
        if (!emplacement)
        {
            return;
        }

        // Linear scan that prevents a second record, and a second subscription, for the same
        // emplacement.
        for (int index = 0; index < spawnedEmplacements.Count; index++)
        {
            if (spawnedEmplacements[index].emplacement == emplacement)
            {
                return;
            }
        }

        SpawnedEmplacementRecord record = new SpawnedEmplacementRecord
        {
            emplacement = emplacement,
            dissolveController = emplacement.GetComponentInChildren<RendererVisibilityDissolveController>(true)
        };
        if (record.dissolveController)
        {
            // The lambda captures the record, so it can remove itself from the event once the
            // dissolve ends and then hide the emplacement.
            record.onDisappearanceCompleted = () =>
            {
                if (record.dissolveController)
                {
                    record.dissolveController.OnDisappearanceCompleted -= record.onDisappearanceCompleted;
                }

                if (record.emplacement)
                {
                    record.emplacement.gameObject.SetActive(false);
                }
            };
            record.dissolveController.OnDisappearanceCompleted += record.onDisappearanceCompleted;
        }

        spawnedEmplacements.Add(record);
    }

    private static void UnsubscribeSpawnedEmplacement(SpawnedEmplacementRecord record)
    {
        // Records without a dissolve controller never subscribed, so there is nothing to remove.
        if (!record.dissolveController || record.onDisappearanceCompleted == null)
        {
            return;
        }

        record.dissolveController.OnDisappearanceCompleted -= record.onDisappearanceCompleted;
    }

    /// <summary>
    /// Builds a target from a primitive sphere. It then injects the team, scene manager, body and
    /// collider into the added emplacement by reflection before initialising health.
    /// </summary>
    private void CreateTarget(int index)
    {
        GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        sphere.name = $"Mock Target Sphere {index}";
        sphere.transform.position = GetRandomPointInMovementBox();
        sphere.transform.localScale = Vector3.one * TargetSphereScale;

        Rigidbody rigidbody = sphere.AddComponent<Rigidbody>();
        // A kinematic body without gravity is moved only by UpdateTargetMovement. Interpolation
        // smooths its rendering between fixed steps.
        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;
        rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

        TestHealthComponent health = sphere.AddComponent<TestHealthComponent>();
        TestEmplacement emplacement = sphere.AddComponent<TestEmplacement>();
        SetEmplacementTeam(emplacement, targetTeam);
        SetEmplacementSceneManager(emplacement, arcadeSceneManager);
        MarkerBodyField?.SetValue(emplacement, rigidbody);
        TargetColliderField?.SetValue(emplacement, sphere.GetComponent<Collider>());
        // Health is initialised only after the emplacement fields are set.
        health.Initialise(targetHp, targetShield);

        MockTargetRecord record = new MockTargetRecord
        {
            emplacement = emplacement,
            health = health,
            rigidbody = rigidbody,
            collider = sphere.GetComponent<Collider>(),
            destination = GetRandomPointInMovementBox()
        };
        // Subscribing before registering means a death during registration would still trigger a
        // respawn.
        SubscribeTarget(record);
        RegisterTarget(record);
        targets.Add(record);
    }

    /// <summary>
    /// Registration is skipped without a scene manager. The target still moves and respawns, but
    /// the manager does not know about it.
    /// </summary>
    private void RegisterTarget(MockTargetRecord record)
    {
        if (!arcadeSceneManager || !record.emplacement || !record.health)
        {
            return;
        }

        BossMarkerTargetInfo markerTarget = new BossMarkerTargetInfo(record.health, record.health.name, record.rigidbody);
        BossAssistTargetInfo assistTarget = record.collider
            ? new BossAssistTargetInfo(record.health.transform, record.collider, record.health, false)
            : default;
        arcadeSceneManager.RegisterTestEmplacement(record.emplacement, markerTarget, assistTarget);
    }

    private void SubscribeTarget(MockTargetRecord record)
    {
        if (!record.health)
        {
            return;
        }

        // The closure holds the record itself, so the respawn routine updates the same entry that
        // the targets list holds.
        record.onDeath = () => HandleTargetDeath(record);
        record.health.OnDeath += record.onDeath;
    }

    private void UnsubscribeTarget(MockTargetRecord record)
    {
        if (!record.health || record.onDeath == null)
        {
            return;
        }

        record.health.OnDeath -= record.onDeath;
    }

    private void HandleTargetDeath(MockTargetRecord record)
    {
        // No respawn while disabled, because StartCoroutine needs an active, enabled component.
        if (!respawnTargetsOnDeath || !isActiveAndEnabled || !record.health)
        {
            return;
        }

        StartCoroutine(RespawnTargetRoutine(record));
    }

    /// <summary>
    /// The coroutine belongs to this component and stops if the component is disabled during the
    /// delay.
    /// </summary>
    private IEnumerator RespawnTargetRoutine(MockTargetRecord record)
    {
        yield return new WaitForSeconds(targetRespawnDelay);
        if (!record.health)
        {
            yield break;
        }

        record.health.transform.position = GetRandomPointInMovementBox();
        record.destination = GetRandomPointInMovementBox();
        record.waitTimer = 0f;
        // A dead target's Test Emplacement returns it to its pool (deactivates); bring it back.
        record.health.gameObject.SetActive(true);
        // Health is initialised after reactivation, so the target comes back at full HP and
        // shield.
        record.health.Initialise(targetHp, targetShield);
    }

    /// <summary>
    /// Moves a target toward its destination by at most speed times the step time per physics step.
    /// On arrival it pauses for a random time and then picks a new destination.
    /// </summary>
    private void UpdateTargetMovement(MockTargetRecord record)
    {
        if (!record.health || record.health.IsDead)
        {
            return;
        }

        if (targetMoveSpeed <= 0f)
        {
            SetTargetVelocity(record, Vector3.zero);
            return;
        }

        if (record.waitTimer > 0f)
        {
            // The timer counts down in fixed-step time; the target stays still until it reaches
            // zero.
            record.waitTimer -= Time.fixedDeltaTime;
            SetTargetVelocity(record, Vector3.zero);
            return;
        }

        Vector3 currentPosition = record.health.transform.position;
        Vector3 toDestination = record.destination - currentPosition;
        float arrival = Mathf.Max(PositionEpsilon, targetArrivalTolerance);
        // Squared lengths are compared to avoid a square root; a tolerance of 2 m gives a
        // threshold of 4.
        if (toDestination.sqrMagnitude <= arrival * arrival)
        {
            SetTargetVelocity(record, Vector3.zero);
            record.waitTimer = targetWaitSeconds.RandomValue();
            record.destination = GetRandomPointInMovementBox();
            return;
        }

        float distanceThisStep = toDestination.magnitude;
        // The division is safe because reaching this line means the distance exceeds the arrival
        // radius, which is at least PositionEpsilon.
        Vector3 direction = toDestination / distanceThisStep;
        // At 35 m/s and a 0.02 s step, a target moves at most 0.7 m per step. If only 0.5 m
        // remain, it lands exactly on the destination.
        float maxStep = targetMoveSpeed * Time.fixedDeltaTime;
        Vector3 nextPosition = distanceThisStep <= maxStep
            ? record.destination
            : currentPosition + direction * maxStep;
        // Velocity is derived from the actual step, so anything reading the body's velocity sees
        // the real motion, including a shortened final step.
        Vector3 velocity = (nextPosition - currentPosition) / Time.fixedDeltaTime;
        if (record.rigidbody)
        {
            record.rigidbody.linearVelocity = velocity;
            record.rigidbody.MovePosition(nextPosition);
        }
        else
        {
            // Without a rigidbody the transform is set directly.
            record.health.transform.position = nextPosition;
        }
    }

    private static void SetTargetVelocity(MockTargetRecord record, Vector3 velocity)
    {
        if (record.rigidbody)
        {
            record.rigidbody.linearVelocity = velocity;
        }
    }

    private Vector3 ResolveMovementBoxCenter()
    {
        return movementBoxCenter ? movementBoxCenter.position : transform.position;
    }

    private Vector3 GetRandomPointInMovementBox()
    {
        // With the default size (250, 120, 250), x and z fall in ±125 m and y in ±60 m around the
        // centre.
        Vector3 half = movementBoxSize * 0.5f;
        Vector3 center = ResolveMovementBoxCenter();
        return center + new Vector3(
            UnityEngine.Random.Range(-half.x, half.x),
            UnityEngine.Random.Range(-half.y, half.y),
            UnityEngine.Random.Range(-half.z, half.z));
    }

    private static void SetEmplacementTeam(TestEmplacement emplacement, Team team)
    {
        if (!emplacement)
        {
            return;
        }

        // Both the starting team and the current team are set, so they cannot disagree.
        InitialTeamField?.SetValue(emplacement, team);
        EntityTeamField?.SetValue(emplacement, team);
    }

    private static void SetEmplacementSceneManager(TestEmplacement emplacement, ArcadeSceneManager sceneManager)
    {
        if (!emplacement || !sceneManager)
        {
            return;
        }

        ArcadeSceneManagerField?.SetValue(emplacement, sceneManager);
    }

    /// <summary>
    /// A class rather than a struct, so changes to destination and waitTimer made through the list
    /// or the death closure are seen by both.
    /// </summary>
    private sealed class MockTargetRecord
    {
        public TestEmplacement emplacement;
        public TestHealthComponent health;
        public Rigidbody rigidbody;
        public Collider collider;
        public Vector3 destination;
        public float waitTimer;
        public Action onDeath;
    }

    /// <summary>
    /// Also a class, so the self-removing lambda and the list share one instance and one delegate.
    /// </summary>
    private sealed class SpawnedEmplacementRecord
    {
        public TestEmplacement emplacement;
        public RendererVisibilityDissolveController dissolveController;
        public Action onDisappearanceCompleted;
    }
}
