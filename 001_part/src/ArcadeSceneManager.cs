/*
 * Runs one arcade level from generation to the end of the run. It builds the tube path and its
 * cell grid from the level data, then fills land prop patches, obstacles, enemies and aerial
 * carriers using seeded random streams, either in one call or in coroutine slices paced by an
 * adaptive budget controller. Enemies and obstacles are created inactive in per-band buckets and
 * switched on as the player's band window moves forward, while whole tube segments are toggled per
 * segment. After a countdown the tube run begins, and crashes clear nearby content, charge
 * penalties to the progression manager and respawn the player through a panel, a countdown or a
 * timed wait. The run ends at a tube cap or in a boss arena, and registries of enemies, carriers,
 * lifelines, emplacements and boss targets answer the friendly and hostile target queries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

/// <summary>
/// One manager per GameObject; when dependencies are left unassigned, Awake looks for the path
/// builder, pool, progression and time-stop components on this same GameObject.
/// </summary>
[DisallowMultipleComponent]
public class ArcadeSceneManager : MonoBehaviour
{
	/// <summary>
	/// Each modifier is XORed with the path seed, giving enemies, obstacles, aerial carriers and
	/// land patches separate random streams that all repeat for the same seed; changing one
	/// constant reshuffles only that category's layout.
	/// </summary>
	private const int EnemyPrngModifier = 49592225;
	private const int ObstaclePrngModifier = 94469267;
    private const int AerialPrngModifier = 79837623;
    private const int LandPropPatchPrngModifier = 23935559;
    /// <summary>
    /// Fallback band count per tube segment, used by StreamSegments only when no path builder is
    /// present; otherwise the builder's own bandsPerSegment decides how bands map to segments.
    /// </summary>
    public const int BandsPerSegment = 20;

    [Header("Level Data")]
    [Tooltip("When enabled, BuildLevel() is executed on Start().")]
    public bool buildLevel = false;
    [Tooltip("ScriptableObject defining generation parameters, spawns, and the configured segment count.")]
    public ArcadeLevelData levelData;

    [Header("Dependencies")]
    [Tooltip("Tube path generator / streamer. Must exist in-scene or be assigned.")]
    public TubePathBuilder pathBuilder;
    [Tooltip("Pool manager used for explosions and other pooled VFX.")]
    public ArcadePoolManager poolManager;

    [Tooltip("Countdown UI used at run start and crash recovery.")]
    public CountdownUI countdownUI;
    [Tooltip("Loading screen root shown while the level is being generated.")]
    [SerializeField] private GameObject loadingScreenPanel;
    [Header("UI")]
    [Tooltip("Scene UI manager used for countdown/recovery canvas visibility.")]
    [SerializeField] private TestUIManager testUIManager;
    [Tooltip("Scene mobile input handler used for countdown/recovery touch input visibility.")]
    [SerializeField] private MobileInputHandler mobileInputHandler;
    [Tooltip("Panel controller that owns the arcade extra-life respawn presentation.")]
    [SerializeField] private ArcadeRespawnPanelController respawnPanelController;

    [Tooltip("Disabled Planes in Scene to be Selected")]
    public PlaneStatsHandler[] playerPlanes;
    [Tooltip("Player controller for this run.")]
    public TestPlayerController player;

    [Tooltip("Progression / scoring manager. This is the single source of truth for score + run stats.")]
    [SerializeField] private ArcadeProgressionManager progressionManager;

    [Header("Time Stop")]
    [Tooltip("Controller that handles pause, hit stop and time scaling.")]
    [SerializeField] private TimeStopManager timeStopManager;
    /// <summary>
    /// Turrets found on boss marker targets; filled by RegisterBossTargetCollections and scanned by
    /// BreakHostileTargeting.
    /// </summary>
    private readonly List<EnemyTurretController> activeEnemyTurrets = new List<EnemyTurretController>();
    /// <summary>
    /// Bosses whose target collections are currently registered, exposed through
    /// ActiveBossControllers.
    /// </summary>
    private readonly List<BossController> activeBossControllers = new List<BossController>();
    /// <summary>
    /// Remembers which turrets each boss contributed, so DeregisterBossTargetCollections removes
    /// exactly that boss's turrets from the shared list.
    /// </summary>
    private readonly Dictionary<BossController, List<EnemyTurretController>> bossTurretLookup = new Dictionary<BossController, List<EnemyTurretController>>();
    [Tooltip("Initial realtime generation slice budget used while building the runtime level.")]
    [SerializeField, Min(0.001f)] private float levelGenerationSliceBudgetSeconds = 0.012f;
    [Tooltip("Minimum and maximum realtime generation slice budget used by the adaptive loader.")]
    [MinMaxFloatOptions(0.001f, 0.05f)]
    [SerializeField] private MinMaxFloat levelGenerationSliceBudgetRangeSeconds = new MinMaxFloat(0.002f, 0.016f);
    [Tooltip("Target frame time the adaptive loader tries to stay near while generating.")]
    [SerializeField, Min(0.001f)] private float levelGenerationTargetFrameSeconds = 1f / 30f;
    [Tooltip("Dead zone around the target frame time before the adaptive loader adjusts its slice budget.")]
    [SerializeField, Min(0f)] private float levelGenerationFrameTimeToleranceSeconds = 0.0015f;
    [Tooltip("How quickly measured frame time is smoothed before adjusting the adaptive generation budget.")]
    [SerializeField, Min(0.001f)] private float levelGenerationFrameTimeSmoothingSeconds = 0.08f;
    [Tooltip("How aggressively the adaptive loader increases its slice budget when frames are under target.")]
    [SerializeField, Range(0f, 2f)] private float levelGenerationBudgetGrowRate = 0.35f;
    [Tooltip("How aggressively the adaptive loader reduces its slice budget when frames run over target.")]
    [SerializeField, Range(0f, 2f)] private float levelGenerationBudgetShrinkRate = 0.85f;

    [Tooltip("Slow motion duration before a full hit stop.")]
    [SerializeField, Min(0f)] private float crashSlowMoDurationSeconds = 0.1f;
    [Tooltip("Time scale to use during the slow motion portion.")]
    [SerializeField, Range(0f, 1f)] private float crashSlowMoTimeScale = 0.2f;
    [Tooltip("Full hit stop duration after the slow motion.")]
    [SerializeField, Min(0f)] private float crashHitStopDurationSeconds = 0.05f;
    

    [Header("Spawn Roots")]
    [Tooltip("Parent transform for spawned enemies.")]
    public Transform enemyRoot;
    [Tooltip("Parent transform for spawned obstacles.")]
    public Transform obstacleRoot;
    [Tooltip("Parent transform for spawned aerial ad carriers.")]
    [FormerlySerializedAs("airshipRoot")]
    public Transform aerialRoot;
    [Tooltip("Parent transform for end-encounter content.")]
    public Transform endRoot;


    [Header("Run State")]
    [Tooltip("Base time penalty applied on crash, before adding obstacle/enemy modifiers.")]
    [SerializeField] private float crashTimePenaltySeconds = 2f;
    [Tooltip("Canonical crash recovery duration shared by camera death, blackout, and respawn timing.")]
    [SerializeField, Min(0f)] private float crashRecoveryDurationSeconds = 7f;
    [Tooltip("Crash cleanup radius. Obstacles/enemies within this radius may be destroyed and contribute penalties.")]
    [SerializeField] private float crashCleanupRadius = 15f;
    [Tooltip("Bands behind the resolved respawn band to clear before a non-arena respawn.")]
    [SerializeField, Min(0)] private int crashRespawnClearBandsBehind = 2;
    [Tooltip("Bands ahead of the resolved respawn band to clear before a non-arena respawn.")]
    [SerializeField, Min(0)] private int crashRespawnClearBandsAhead = 2;
    [Header("End Encounter (Runtime)")]
    [SerializeField] private RunPhase runPhase = RunPhase.Countdown;
    /// <summary>
    /// Set when the countdown ends and cleared by ResetRunState and CompleteRun; Update adds
    /// elapsed time only while it is set.
    /// </summary>
    private bool runTimerActive = false;
    /// <summary>
    /// Blocks a second death or revive sequence from starting while one is already playing.
    /// </summary>
    private bool crashRecoveryRunning = false;

    [Header("Streaming Settings")]
    [Tooltip("Bands ahead of the player that should be activated/streamed in.")]
    [SerializeField] private int bandsAheadActive = 40;
    [Tooltip("Bands behind the player that should remain active/streamed in.")]
    [SerializeField] private int bandsBehindActive = 10;
    [Tooltip("Seconds between streaming window updates.")]
    [SerializeField] private float streamingTickInterval = 0.5f;
    /// <summary>
    /// Turned off when the run completes or the boss arena opens, which stops all further window
    /// updates and segment toggling.
    /// </summary>
    private bool streamingEnabled = true;
    /// <summary>
    /// Accumulates frame time until it reaches the tick interval, then resets to zero.
    /// </summary>
    private float streamingTimer;
    /// <summary>
    /// A value of -1 on either segment bound means no segment window has been applied yet, so
    /// StreamSegments enables the whole window instead of diffing it.
    /// </summary>
    private int lastMinActiveSegment = -1;
    private int lastMaxActiveSegment = -1;
    /// <summary>
    /// Last band window seen by UpdateStreamingWindow; activation work runs only when the window
    /// differs from these or a forced update is asked for.
    /// </summary>
    private int lastMinActiveBand = -1;
    private int lastMaxActiveBand = -1;

    /// <summary>
    /// Each active-object list is paired with a HashSet: the set rejects duplicate registrations,
    /// while the list gives indexed iteration. Removal swaps the last element into the hole, so
    /// list order is not preserved.
    /// </summary>
    private readonly List<ArcadeEnemyController> activeEnemies = new List<ArcadeEnemyController>(128);
    private readonly HashSet<ArcadeEnemyController> activeEnemySet = new HashSet<ArcadeEnemyController>();
    private readonly List<AerialAdCarrier> activeAerialCarriers = new List<AerialAdCarrier>(64);
    private readonly HashSet<AerialAdCarrier> activeAerialCarrierSet = new HashSet<AerialAdCarrier>();
    private readonly List<TestLifeline> activeLifelines = new List<TestLifeline>(16);
    private readonly HashSet<TestLifeline> activeLifelineSet = new HashSet<TestLifeline>();
    private readonly List<TestEmplacement> activeTestEmplacements = new List<TestEmplacement>(32);
    private readonly HashSet<TestEmplacement> activeTestEmplacementSet = new HashSet<TestEmplacement>();
    /// <summary>
    /// Stores the marker and assist info each emplacement registered, so DeregisterTestEmplacement
    /// can remove the same entries later.
    /// </summary>
    private readonly Dictionary<TestEmplacement, EmplacementTargetRegistration> testEmplacementRegistrations = new Dictionary<TestEmplacement, EmplacementTargetRegistration>();
    /// <summary>
    /// Boss marker targets from bosses and emplacements; the lookup beside it finds a marker by its
    /// health component.
    /// </summary>
    private readonly List<BossMarkerTargetInfo> activeBossMarkerTargets = new List<BossMarkerTargetInfo>(64);
    private readonly Dictionary<TestHealthComponent, BossMarkerTargetInfo> activeBossMarkerTargetLookup = new Dictionary<TestHealthComponent, BossMarkerTargetInfo>();
    /// <summary>
    /// Assist targets, kept free of duplicates by Contains checks at registration.
    /// </summary>
    private readonly List<BossAssistTargetInfo> activeBossAssistTargets = new List<BossAssistTargetInfo>(64);
    /// <summary>
    /// Per-boss record of which marker healths and assist targets that boss added, used to undo its
    /// registration.
    /// </summary>
    private readonly Dictionary<BossController, BossTargetRegistration> bossTargetRegistrations = new Dictionary<BossController, BossTargetRegistration>();
    /// <summary>
    /// Reusable scratch lists; FindObstaclesInRadius, FindEnemiesInRadius and
    /// CollectLandPropPatchValidationIssues hand out these same instances, so their contents change
    /// on the next call.
    /// </summary>
    private readonly List<ObstacleBehaviour> obstacleBuffer = new List<ObstacleBehaviour>(32);
    private readonly List<ArcadeEnemyController> enemyBuffer = new List<ArcadeEnemyController>(32);
    private readonly List<MeshFilter> landSurfaceBuffer = new List<MeshFilter>(8);
    private readonly List<PropPatchSpawnArea> landPatchAreaBuffer = new List<PropPatchSpawnArea>(8);
    private readonly List<string> landPropPatchIssueBuffer = new List<string>(16);
    /// <summary>
    /// Non-null while BuildLevelRoutine runs; Update skips streaming and StartLevelFlowRoutine
    /// waits until the routine clears it at the end.
    /// </summary>
    private Coroutine levelBuildRoutine;
    /// <summary>
    /// Found or added on loadingScreenPanel; when absent, the loading methods fall back to toggling
    /// the panel itself.
    /// </summary>
    private ArcadeLoadingScreenController loadingScreenController;

    public IReadOnlyList<ArcadeEnemyController> ActiveEnemies => activeEnemies;
    public IReadOnlyList<EnemyTurretController> ActiveEnemyTurrets => activeEnemyTurrets;
    public IReadOnlyList<BossController> ActiveBossControllers => activeBossControllers;
    public IReadOnlyList<TestLifeline> ActiveLifelines => activeLifelines;
    public IReadOnlyList<TestEmplacement> ActiveTestEmplacements => activeTestEmplacements;
    public IReadOnlyList<BossMarkerTargetInfo> ActiveBossMarkerTargets => activeBossMarkerTargets;
    public IReadOnlyList<BossAssistTargetInfo> ActiveBossAssistTargets => activeBossAssistTargets;
    public ArcadeLevelData LevelData => levelData;
    public float CrashRecoveryDurationSeconds => Mathf.Max(0f, crashRecoveryDurationSeconds);
    /// <summary>
    /// Zero when no level data is loaded; negative maxSegments values are treated as zero.
    /// </summary>
    public int ConfiguredSegmentCount => levelData == null ? 0 : Mathf.Max(0, levelData.maxSegments);
    /// <summary>
    /// Count of segments the path builder actually created, falling back to the configured count
    /// when the builder or its list is missing.
    /// </summary>
    public int SpawnedSegmentCount => pathBuilder == null ? ConfiguredSegmentCount : pathBuilder.spawned != null ? Mathf.Max(0, pathBuilder.spawned.Count) : ConfiguredSegmentCount;
    public float BuiltPathLengthMeters => pathBuilder != null ? Mathf.Max(0f, pathBuilder.TotalPathLength) : 0f;
    /// <summary>
    /// Estimate before building: segment size times configured segment count, for example 30 m × 50
    /// segments = 1500 m; zero when the segment size is not positive.
    /// </summary>
    public float EstimatedPathLengthMeters => pathBuilder == null || pathBuilder.segmentSize <= 0f ? 0f : Mathf.Max(0f, pathBuilder.segmentSize * ConfiguredSegmentCount);
    public RunPhase CurrentRunPhase => runPhase;
    public TimeStopManager TimeStopManager => timeStopManager;
    /// <summary>
    /// Needs both the flag and a live player object, so a destroyed player stops counting as a
    /// target even if the flag is still set.
    /// </summary>
    public bool HasActivePlayerTarget => hasActivePlayerTarget && player;
    public TestPlayerController ActivePlayerTarget => HasActivePlayerTarget ? player : null;

    /// <summary>
    /// True from ActivateBossArena until the end encounter is cleared or the run state reset; boss
    /// defeats and arena respawns are ignored while false.
    /// </summary>
    private bool arenaActive = false;
    /// <summary>
    /// Set by SetupEndEncounter once the arena pose is computed; ActivateBossArena refuses to
    /// create the arena without it.
    /// </summary>
    private bool arenaPoseReady = false;
    /// <summary>
    /// Set by TryConsumeLifeAndRevivePlayer when the arena can take the respawn; HandlePlayerCrash
    /// passes it as the moveToBossArenaSpawn argument, and the death routine resets it.
    /// </summary>
    private bool skipNextCrashRecoveryCountdown = false;
    private BossArenaManager activeArena;
    /// <summary>
    /// Non-null while RunBossWaves is still spawning; TryCompleteBossDefeated waits for it to clear
    /// so an empty arena between waves does not end the run.
    /// </summary>
    private Coroutine bossWaveRoutine;
	/// <summary>
	/// Held so a new hit-stop request can stop the running sequence before starting over.
	/// </summary>
	private Coroutine hitStopSequenceRoutine;

	/// <summary>
	/// World pose for the boss arena, derived from the last path point in SetupEndEncounter.
	/// </summary>
	private Vector3 arenaSpawnPosition;
	private Quaternion arenaSpawnRotation = Quaternion.identity;
	/// <summary>
	/// Bosses still counted toward completion; bosses flagged excludeFromCompletion never add to
	/// it.
	/// </summary>
	private int activeBossesRemaining;
	private bool hasActivePlayerTarget;
	/// <summary>
	/// When set, a non-arena respawn moves the player to the stored pose;
	/// MovePlayerToPendingCrashRespawn clears it after use.
	/// </summary>
	private bool hasPendingCrashRespawnPose;
	private Vector3 pendingCrashRespawnPosition;
	private Quaternion pendingCrashRespawnRotation = Quaternion.identity;
	#region Unity Callbacks

	/// <summary>
	/// Fills missing references from this GameObject, then makes sure spawn roots and the loading
	/// screen controller exist before Start or any build runs.
	/// </summary>
	private void Awake()
	{
        if (pathBuilder == null)
        {
            pathBuilder = GetComponent<TubePathBuilder>();
        }

        if (poolManager == null)
        {
            poolManager = GetComponent<ArcadePoolManager>();
        }

        if (progressionManager == null)
        {
            progressionManager = GetComponent<ArcadeProgressionManager>();
        }

        if (timeStopManager == null)
        {
            timeStopManager = GetComponent<TimeStopManager>();
        }

        EnsureSpawnRoots();
        EnsureLoadingScreenController();
    }

	/// <summary>
	/// Chooses level data and player plane from the selection cache, prepares the player frozen in
	/// place and then hands control to the level flow coroutine.
	/// </summary>
	private void Start()
	{
		if (SelectionCache.SelectedLevelData != null)
		{levelData = SelectionCache.SelectedLevelData;}
		else
		{Debug.LogWarning("Level Data not found in cache, Using Preset");}
		
		// Without level data nothing is built and the level flow never starts.
		if (levelData == null)
		{
			Debug.LogError("ArcadeSceneManager: No levelData assigned.");
			return;
		}

		if (SelectionCache.SelectedPlaneData != null)
		{
			foreach (PlaneStatsHandler plane in playerPlanes)
			{
				// Matching is by codename string, so two planes sharing a codename resolve to the
				// first one in the array.
				if (plane.planeData.codename == SelectionCache.SelectedPlaneData.codename)
				{
					player = plane.GetComponent<TestPlayerController>();
					break;
				}
			}
		}

		if (player != null)
		{
			// The player is enabled and initialised but kept unable to move until LevelFlow
			// finishes the countdown.
			player.gameObject.SetActive(true);
			player.Initialize();
			player.SetMovementEnabled(false);
			// Subscribes to the player's HP and shield events so any drop is reported as damage
			// taken.
			HookPlayerDamageTracking();
			if (player.TryGetComponent(out TubeRecentreCrashHandler tubeRecentreHandler))
			{
				// Gives the player's crash handler a way back to this manager.
				tubeRecentreHandler.SetArcadeSceneManager(this);
			}
			// Progression is initialised only when a player exists, before generation starts
			// registering spawns with it.
			progressionManager.Initialise();
		}

		StartCoroutine(StartLevelFlowRoutine());
	}

	/// <summary>
	/// Adds run time only while the player can move, so the countdown and crash recovery, which
	/// disable movement, are not counted. Streaming waits until any running build coroutine has
	/// finished.
	/// </summary>
	private void Update()
	{
		if (runTimerActive && player && player.MovementEnabled && progressionManager)
		{progressionManager.AddRunElapsedTime(Time.deltaTime);}

        if (levelBuildRoutine != null)
        {
            return;
        }

        UpdateStreaming(Time.deltaTime);
	}

	/// <summary>
	/// Aerial carriers are moved in LateUpdate, after every Update of this frame has run.
	/// </summary>
	private void LateUpdate()
	{
		TickAerialMotion(Time.deltaTime);
	}

	/// <summary>
	/// Unsubscribes from the player's health events and empties the registries when the manager
	/// goes away.
	/// </summary>
	private void OnDestroy()
	{
		UnhookPlayerDamageTracking();
		activeAerialCarriers.Clear();
		activeAerialCarrierSet.Clear();
		activeLifelines.Clear();
		activeLifelineSet.Clear();
		activeTestEmplacements.Clear();
		activeTestEmplacementSet.Clear();
		testEmplacementRegistrations.Clear();
		activeBossMarkerTargets.Clear();
		activeBossMarkerTargetLookup.Clear();
		activeBossAssistTargets.Clear();
		bossTargetRegistrations.Clear();
	}
	#endregion

	#region Level Build / Build Pipeline

	/// <summary>
	/// Hands obstacle explosion effects to the pool manager; nothing plays without one.
	/// </summary>
	public void TriggerObstacleExplosion(ArcadeObstacleData obstacleData, Vector3 origin, float obstacleSize)
	{
		if (poolManager == null) { return; }
		poolManager.TriggerRockyExplosion(obstacleData, origin, obstacleSize);
	}

	/// <summary>
	/// Restarts the slow-motion then full-stop sequence, cancelling any sequence still in progress
	/// so two do not overlap.
	/// </summary>
	public void TriggerHitStopSequence()
	{
		if (timeStopManager == null) { return; }

		if (hitStopSequenceRoutine != null)
		{
			StopCoroutine(hitStopSequenceRoutine);
		}

		hitStopSequenceRoutine = StartCoroutine(HitStopSequence());
	}

	/// <summary>
	/// With defaults this asks for 0.1 s at time scale 0.2, waits 0.1 s of real time, then asks for
	/// a 0.05 s full stop. The wait uses real time because the slow motion itself scales game time.
	/// </summary>
	private IEnumerator HitStopSequence()
	{
		if (crashSlowMoDurationSeconds > 0f)
		{
			timeStopManager.RequestHitStop(crashSlowMoDurationSeconds, crashSlowMoTimeScale);
			yield return new WaitForSecondsRealtime(crashSlowMoDurationSeconds);
		}

		if (crashHitStopDurationSeconds > 0f)
		{
			timeStopManager.RequestHitStop(crashHitStopDurationSeconds, 0f);
		}

		hitStopSequenceRoutine = null;
	}

	/// <summary>
	/// In play mode the build runs as a sliced coroutine behind the loading UI; outside play mode
	/// it runs synchronously in one call.
	/// </summary>
	public void BuildLevel()
	{
		if (Application.isPlaying)
		{
			if (levelBuildRoutine != null)
			{
				// A build already in progress is stopped before a new one starts, so two builds
				// never write into the same roots at once.
				StopCoroutine(levelBuildRoutine);
			}

			ShowLoadingUi("Preparing level...");
			levelBuildRoutine = StartCoroutine(BuildLevelRoutine());
			return;
		}

		BuildLevelImmediate();
	}

	#endregion

    #region Level Flow

    /// <summary>
    /// Builds first when requested, polling each frame until the build coroutine clears its handle,
    /// and then runs the countdown and start sequence.
    /// </summary>
    private IEnumerator StartLevelFlowRoutine()
    {
        if (buildLevel)
        {
            BuildLevel();

            while (levelBuildRoutine != null)
            {
                yield return null;
            }
        }

        yield return LevelFlow();
    }
	#endregion
	#region LevelBuildInternal
	/// <summary>
	/// Synchronous build in dependency order: the path and grid come first because spawning needs
	/// the cell grid, streaming buckets are made before spawning because spawns register into them,
	/// and the end encounter uses the final path point.
	/// </summary>
	private void BuildLevelImmediate()
	{
		if (!ValidateLevelBuildDependencies("Cannot build level")) { return; }
        EnsureSpawnRoots();
		PrepareRuntimeLevelBuild();

		BuildPathAndGrid();
		if (pathBuilder != null && pathBuilder.HasCellGrid)
		{
			// Buckets are sized to the grid's band count so every spawned enemy or obstacle has a
			// band to wait in.
			InitialiseStreamingBuffers(pathBuilder.CellGrid.BandCount);
		}
		ConfigureSpawnedLandPropPatches();
		SpawnObstacles();
		SpawnEnemies();
		SpawnAerial();
		SetupEndEncounter();
		NotifyProgressionManagerLevelBuilt();
	}

	/// <summary>
	/// Same pipeline as BuildLevelImmediate, split into slices with a loading bar. Each stage maps
	/// its own 0–1 progress into its share of the bar; obstacles at half done give Lerp(0.62, 0.74,
	/// 0.5) = 0.68.
	/// </summary>
	private IEnumerator BuildLevelRoutine()
	{
		// On failed validation the loading UI is hidden and the handle cleared a frame later,
		// which releases StartLevelFlowRoutine into LevelFlow.
		if (!ValidateLevelBuildDependencies("Cannot build level"))
		{
			FinalizeLoadingUi();
			yield return null;
			levelBuildRoutine = null;
			yield break;
		}

		ShowLoadingUi("Preparing level...");
        EnsureSpawnRoots();
		// One slice controller spans every stage, so the budget it has learned carries over from
		// path building into spawning.
		AdaptiveGenerationSliceController sliceController = CreateAdaptiveGenerationSliceController();
		UpdateLoadingUi(0.08f, "Clearing previous generation...");
		PrepareRuntimeLevelBuild();
		// A frame is yielded after clearing so the loading screen updates before heavy work
		// begins.
		yield return null;

		UpdateLoadingUi(0.14f, "Building flight path...");
		yield return BuildPathAndGridRoutine(sliceController, progress01 => UpdateLoadingUi(Mathf.Lerp(0.14f, 0.36f, progress01), "Building flight path..."));
		UpdateLoadingUi(0.36f, "Path built.");
		yield return null;

		if (pathBuilder && pathBuilder.HasCellGrid)
		{
			InitialiseStreamingBuffers(pathBuilder.CellGrid.BandCount);
		}
		UpdateLoadingUi(0.42f, "Preparing streaming bands...");
		yield return null;

		UpdateLoadingUi(0.46f, "Configuring land patches...");
		yield return ConfigureSpawnedLandPropPatchesRoutine(sliceController, progress01 => UpdateLoadingUi(Mathf.Lerp(0.46f, 0.60f, progress01), "Configuring land patches..."));
		yield return null;

		UpdateLoadingUi(0.62f, "Placing obstacles...");
		yield return SpawnObstaclesRoutine(sliceController, progress01 => UpdateLoadingUi(Mathf.Lerp(0.62f, 0.74f, progress01), "Placing obstacles..."));

		UpdateLoadingUi(0.76f, "Deploying hostiles...");
		yield return SpawnEnemiesRoutine(sliceController, progress01 => UpdateLoadingUi(Mathf.Lerp(0.76f, 0.88f, progress01), "Deploying hostiles..."));

		UpdateLoadingUi(0.90f, "Launching carriers...");
		yield return SpawnAerialRoutine(sliceController, progress01 => UpdateLoadingUi(Mathf.Lerp(0.90f, 0.96f, progress01), "Launching carriers..."));

		UpdateLoadingUi(0.97f, "Finishing encounter setup...");
		// The end encounter is set up in one step; it instantiates at most a cap and an arena.
		SetupEndEncounter();
		yield return null;
		NotifyProgressionManagerLevelBuilt();

		UpdateLoadingUi(1f, "Ready.");
		// Clearing the handle last lets Update resume streaming and lets the level flow continue.
		levelBuildRoutine = null;
	}

	/// <summary>
	/// Told after spawning so the progression manager sees the complete set of registered spawns.
	/// </summary>
	private void NotifyProgressionManagerLevelBuilt()
	{
		if (progressionManager == null) { return; }
		progressionManager.NotifyLevelBuilt();
	}

	/// <summary>
	/// Creates empty parent objects for any missing root; the new roots are not parented under this
	/// manager.
	/// </summary>
	private void EnsureSpawnRoots()
	{
		if (enemyRoot == null)
		{ enemyRoot = new GameObject("Enemies").transform; }
		if (obstacleRoot == null)
		{ obstacleRoot = new GameObject("Obstacles").transform; }
		if (aerialRoot == null)
		{ aerialRoot = new GameObject("Aerial").transform; }
		if (endRoot == null)
		{ endRoot = new GameObject("EndEncounter").transform; }
	}

	/// <summary>
	/// Removes the previous generation's objects and resets occupancy, streaming bounds and every
	/// registry so a rebuild starts from an empty level.
	/// </summary>
	private void PrepareRuntimeLevelBuild()
	{
		ClearSpawnRoot(enemyRoot);
		ClearSpawnRoot(obstacleRoot);
		ClearSpawnRoot(aerialRoot);
		ClearEndEncounter();

		if (progressionManager != null) { progressionManager.PrepareLevelScoreTracking(); }

		// Cell occupancy from an earlier build is cleared so old footprints do not block new
		// placements.
		ResetCellOccupancyGrid();
		streamingTimer = 0f;
		lastMinActiveBand = -1;
		lastMaxActiveBand = -1;
		lastMinActiveSegment = -1;
		lastMaxActiveSegment = -1;
		activeEnemies.Clear();
		activeEnemySet.Clear();
		activeAerialCarriers.Clear();
		activeAerialCarrierSet.Clear();
		activeLifelines.Clear();
		activeLifelineSet.Clear();
		activeTestEmplacements.Clear();
		activeTestEmplacementSet.Clear();
		testEmplacementRegistrations.Clear();
		activeBossMarkerTargets.Clear();
		activeBossMarkerTargetLookup.Clear();
		activeBossAssistTargets.Clear();
		bossTargetRegistrations.Clear();
	}

	/// <summary>
	/// Walks children from last to first and deactivates each before destroying it. In play mode
	/// Destroy is deferred to the end of the frame, so deactivation takes the object out of play at
	/// once.
	/// </summary>
	private static void ClearSpawnRoot(Transform root)
	{
		if (root == null) { return; }

		for (int i = root.childCount - 1; i >= 0; i--)
		{
			Transform child = root.GetChild(i);
			if (child == null) { continue; }

			GameObject childObject = child.gameObject;
			childObject.SetActive(false);

			if (Application.isPlaying)
			{ Destroy(childObject); }
			else
			{ DestroyImmediate(childObject); }
		}
	}
	/// <summary>
	/// Copies path settings from the level data into the builder and applies the seed; a negative
	/// forcedSeed asks for a fresh random seed, so the layout differs on every build.
	/// </summary>
	private void ApplyLevelParameters()
	{
		if (pathBuilder == null || levelData == null) { return; }

		pathBuilder.maxSegments = levelData.maxSegments;
		pathBuilder.curveChance = levelData.curveChance;
		pathBuilder.verticalCurveChance = levelData.verticalCurveChance;
		pathBuilder.seed = levelData.forcedSeed >= 0 ? levelData.forcedSeed : UnityEngine.Random.Range(int.MinValue, int.MaxValue);
		pathBuilder.ApplySeed();
	}


	private void GeneratePath()
	{
		if (pathBuilder == null) { return; }
		pathBuilder.Generate(pathBuilder.transform);
	}

	/// <summary>
	/// Passes the slice controller's yield hooks into the path builder so path generation shares
	/// the same time budget.
	/// </summary>
	private IEnumerator GeneratePathRoutine(AdaptiveGenerationSliceController sliceController, System.Action<float> onProgress = null)
	{
		if (pathBuilder == null) { onProgress?.Invoke(1f); yield break; }
		yield return pathBuilder.GenerateRoutine(pathBuilder.transform, sliceController.ShouldYield, sliceController.YieldForNextSlice, sliceController.BeginYield, sliceController.ResumeAfterYield, onProgress);
	}


	/// <summary>
	/// Synchronous path step; the tracker is reinitialised because the path it follows has just
	/// been replaced.
	/// </summary>
	private void BuildPathAndGrid()
	{
		ApplyLevelParameters();
		GeneratePath();
		if (pathBuilder != null && pathBuilder.buildCellGridOnBuild)
		{ pathBuilder.BuildCellGrid(); }
		ConfigurePlayerPathTracker(true);
	}

	/// <summary>
	/// Reports full progress at once when there is no path builder, so the loading bar still
	/// advances.
	/// </summary>
	private IEnumerator BuildPathAndGridRoutine(AdaptiveGenerationSliceController sliceController, System.Action<float> onProgress = null)
	{
		ApplyLevelParameters();
		if (pathBuilder == null) { onProgress?.Invoke(1f); yield break; }
		yield return GeneratePathRoutine(sliceController, onProgress);
		if (pathBuilder.buildCellGridOnBuild)
		{ pathBuilder.BuildCellGrid(); }
		ConfigurePlayerPathTracker(true);
		onProgress?.Invoke(1f);
	}

	/// <summary>
	/// Each property read creates a new generator, so every spawn pass for a category replays the
	/// same sequence for a given seed; without a builder the seed is 0 before the XOR.
	/// </summary>
	private System.Random CreateEnemyPrng =>  new System.Random((pathBuilder != null ? pathBuilder.seed : 0) ^ EnemyPrngModifier);
	private System.Random CreateObstaclePrng => new System.Random((pathBuilder != null ? pathBuilder.seed : 0) ^ ObstaclePrngModifier);
    private System.Random CreateAerialPrng => new System.Random((pathBuilder != null ? pathBuilder.seed : 0) ^ AerialPrngModifier);
    /// <summary>
    /// Takes the first child of each segment's land spawn point as that segment's land root and
    /// gives it a seed drawn in segment order. Skipped segments consume no draw, so a land's seed
    /// depends on how many earlier segments had land.
    /// </summary>
    private void ConfigureSpawnedLandPropPatches()
    {
        if (levelData == null || levelData.LandPropPatchProfile == null || pathBuilder == null || pathBuilder.spawned == null) { return; }

        int pathSeed = pathBuilder.seed;
        System.Random landSeedPrng = new System.Random(pathSeed ^ LandPropPatchPrngModifier);

        foreach (var segment in pathBuilder.spawned)
        {
            if (segment == null || segment.landSpawnPoint == null || segment.landSpawnPoint.childCount <= 0)
            { continue; }

            Transform landRoot = segment.landSpawnPoint.GetChild(0);
            if (landRoot == null) { continue; }

            ConfigureLandPropPatches(landRoot, landSeedPrng.Next(int.MinValue, int.MaxValue));
        }
    }

    /// <summary>
    /// Draws seeds in the same order as the synchronous version, so both produce identical patches.
    /// Progress counts skipped segments too: 3 of 12 processed gives 0.25.
    /// </summary>
    private IEnumerator ConfigureSpawnedLandPropPatchesRoutine(AdaptiveGenerationSliceController sliceController, System.Action<float> onProgress = null)
    {
        if (levelData == null || levelData.LandPropPatchProfile == null || pathBuilder == null || pathBuilder.spawned == null)
        { yield break; }

        int pathSeed = pathBuilder.seed;
        System.Random landSeedPrng = new System.Random(pathSeed ^ LandPropPatchPrngModifier);
        int segmentCount = pathBuilder.spawned.Count;
        int processedSegments = 0;

        foreach (TubeSegment segment in pathBuilder.spawned)
        {
            processedSegments++;
            if (segment == null || segment.landSpawnPoint == null || segment.landSpawnPoint.childCount <= 0)
            {
                onProgress?.Invoke(segmentCount > 0 ? processedSegments / (float)segmentCount : 1f);
                continue;
            }

            Transform landRoot = segment.landSpawnPoint.GetChild(0);
            if (landRoot == null)
            {
                onProgress?.Invoke(segmentCount > 0 ? processedSegments / (float)segmentCount : 1f);
                continue;
            }

            ConfigureLandPropPatches(landRoot, landSeedPrng.Next(int.MinValue, int.MaxValue));

            onProgress?.Invoke(segmentCount > 0 ? processedSegments / (float)segmentCount : 1f);
            // Yields only once the slice budget is spent; otherwise the next segment is handled in
            // the same frame.
            if (!sliceController.ShouldYield()) { continue; }
            yield return sliceController.YieldForNextSlice();
        }

        onProgress?.Invoke(1f);
    }

    /// <summary>
    /// Counts lands and patch areas along the built path and how each area's surface mesh resolves:
    /// authored, found by fallback, or not found. Fallback-resolved areas are a subset of resolved
    /// ones, and resolved plus unresolved equals the areas checked.
    /// </summary>
    public LandPropPatchPreviewSummary GetLandPropPatchPreviewSummary()
    {
        int landCount = 0;
        int areaCount = 0;
        int authoredSurfaceMeshCount = 0;
        int resolvedAreaCount = 0;
        int fallbackResolvedAreaCount = 0;
        int unresolvedAreaCount = 0;

        if (pathBuilder == null || pathBuilder.spawned == null)
        {
            return new LandPropPatchPreviewSummary(landCount, areaCount, authoredSurfaceMeshCount, resolvedAreaCount, fallbackResolvedAreaCount, unresolvedAreaCount);
        }

        foreach (TubeSegment segment in pathBuilder.spawned)
        {
            if (segment == null || segment.landSpawnPoint == null || segment.landSpawnPoint.childCount <= 0)
            { continue; }

            Transform landRoot = segment.landSpawnPoint.GetChild(0);
            if (landRoot == null) { continue; }

            landCount++;

            landPatchAreaBuffer.Clear();
            landRoot.GetComponentsInChildren(true, landPatchAreaBuffer);

            if (landPatchAreaBuffer.Count == 0)
            { continue; }

            areaCount += landPatchAreaBuffer.Count;

            foreach (PropPatchSpawnArea spawnArea in landPatchAreaBuffer)
            {
                if (spawnArea == null)
                { continue; }

                if (spawnArea.SurfaceMeshFilter)
                { authoredSurfaceMeshCount++; }

                if (TryResolveSurfaceMeshForSpawnArea(landRoot, spawnArea, out _, out bool usedFallback))
                {
                    resolvedAreaCount++;
                    if (usedFallback)
                    { fallbackResolvedAreaCount++; }
                    continue;
                }

                unresolvedAreaCount++;
            }
        }

        return new LandPropPatchPreviewSummary(landCount, areaCount, authoredSurfaceMeshCount, resolvedAreaCount, fallbackResolvedAreaCount, unresolvedAreaCount);
    }

    /// <summary>
    /// Builds a list of readable problems in the shared issue buffer. A missing profile is reported
    /// but checking continues; a missing level data or path builder stops at once.
    /// </summary>
    public List<string> CollectLandPropPatchValidationIssues()
    {
        landPropPatchIssueBuffer.Clear();

        if (levelData == null)
        {
            landPropPatchIssueBuffer.Add("Level Data reference is missing.");
            return landPropPatchIssueBuffer;
        }

        if (!levelData.LandPropPatchProfile)
        {
            landPropPatchIssueBuffer.Add("Land Prop Patch Profile is not assigned on Level Data.");
        }

        if (pathBuilder == null)
        {
            landPropPatchIssueBuffer.Add("Path Builder reference is missing.");
            return landPropPatchIssueBuffer;
        }

        // An empty path is reported, then the loop below simply finds nothing to check.
        if (pathBuilder.spawned == null || pathBuilder.spawned.Count == 0)
        {
            landPropPatchIssueBuffer.Add("No spawned path segments found. Build the path before validating land prop patches.");
        }

        if (pathBuilder.spawned == null)
        { return landPropPatchIssueBuffer; }

        foreach (TubeSegment segment in pathBuilder.spawned)
        {
            if (segment == null || segment.landSpawnPoint == null || segment.landSpawnPoint.childCount <= 0)
            { continue; }

            Transform landRoot = segment.landSpawnPoint.GetChild(0);
            if (landRoot == null) { continue; }

            landPatchAreaBuffer.Clear();
            landRoot.GetComponentsInChildren(true, landPatchAreaBuffer);
            if (landPatchAreaBuffer.Count == 0)
            { continue; }

            foreach (PropPatchSpawnArea spawnArea in landPatchAreaBuffer)
            {
                if (spawnArea == null) { continue; }
                // Areas with an authored surface mesh raise no issue; only fallback and unresolved
                // areas are listed.
                if (spawnArea.SurfaceMeshFilter) { continue; }

                if (TryResolveSurfaceMeshForSpawnArea(landRoot, spawnArea, out MeshFilter resolvedSurface, out _))
                {
                    landPropPatchIssueBuffer.Add($"'{landRoot.name}/{spawnArea.name}' has no Surface Mesh Filter assigned. Fallback will use '{resolvedSurface.name}'.");
                }
                else
                {
                    landPropPatchIssueBuffer.Add($"'{landRoot.name}/{spawnArea.name}' has no Surface Mesh Filter assigned and no fallback land mesh could be resolved.");
                }
            }
        }

        return landPropPatchIssueBuffer;
    }

    /// <summary>
    /// Generates patches for every spawn area under one land, each area seeded from a generator
    /// built on the land seed. Areas whose surface mesh cannot be resolved consume no seed, so
    /// later areas' seeds shift.
    /// </summary>
    private void ConfigureLandPropPatches(Transform landRoot, int landSeed)
    {
        landPatchAreaBuffer.Clear();
        landRoot.GetComponentsInChildren(true, landPatchAreaBuffer);
        if (landPatchAreaBuffer.Count == 0) { return; }

        System.Random landSeedPrng = new System.Random(landSeed);

        foreach (PropPatchSpawnArea spawnArea in landPatchAreaBuffer)
        {
            if (spawnArea == null)
            { continue; }

            if (!TryResolveSurfaceMeshForSpawnArea(landRoot, spawnArea, out MeshFilter surfaceMesh, out _))
            { continue; }

			// A MeshCollider that uses the surface mesh is made sure of before generation runs.
			if (surfaceMesh && surfaceMesh.sharedMesh)
			{ EnsureLandSurfaceCollider(surfaceMesh); }

			// Old patches are cleared before reconfiguring, so a rebuild replaces them rather than
			// adding more.
			spawnArea.ClearGeneratedPatches();
			spawnArea.ConfigureRuntimeGeneration(levelData.LandPropPatchProfile, landSeedPrng.Next(int.MinValue, int.MaxValue), surfaceMesh);
			spawnArea.GeneratePatches();
		}
	}

    /// <summary>
    /// An authored SurfaceMeshFilter wins; otherwise the name-based search under the land root is
    /// used, and usedFallback is true only when that search found a mesh.
    /// </summary>
    private bool TryResolveSurfaceMeshForSpawnArea(Transform landRoot, PropPatchSpawnArea spawnArea, out MeshFilter surfaceMesh, out bool usedFallback)
    {
        surfaceMesh = null;
        usedFallback = false;

        if (!spawnArea) { return false; }

        if (spawnArea.SurfaceMeshFilter)
        {
            surfaceMesh = spawnArea.SurfaceMeshFilter;
            return true;
        }

        surfaceMesh = ResolveLandPropSurfaceMesh(landRoot);
        usedFallback = surfaceMesh;
        return surfaceMesh;
    }

    /// <summary>
    /// Searches every MeshFilter under the land, including inactive ones, skipping filters without
    /// a mesh or with a rejected name. The first preferred name found in hierarchy order is chosen;
    /// failing that, the remaining filter whose transform sits highest on the world Y axis is used.
    /// </summary>
    private MeshFilter ResolveLandPropSurfaceMesh(Transform landRoot)
    {
        if (landRoot == null)
        { return null; }

		landSurfaceBuffer.Clear();
        MeshFilter[] meshFilters = landRoot.GetComponentsInChildren<MeshFilter>(true);
        MeshFilter fallbackSurface = null;
        float fallbackTopHeight = float.NegativeInfinity;

        foreach (MeshFilter candidate in meshFilters)
        {
            if (!candidate || !candidate.sharedMesh)
            { continue; }

            string candidateName = candidate.name;
            if (IsRejectedLandPropSurfaceName(candidateName))
            { continue; }

            if (IsPreferredLandPropSurfaceName(candidateName))
            {
                landSurfaceBuffer.Add(candidate);
                continue;
            }

            // Only the transform's Y position is compared, not mesh bounds; for example "Rock" at
            // y = 2 and "Base" at y = 5 resolves to "Base".
            float candidateTopHeight = candidate.transform.position.y;
            if (candidateTopHeight <= fallbackTopHeight)
            { continue; }

            fallbackTopHeight = candidateTopHeight;
            fallbackSurface = candidate;
        }

        return landSurfaceBuffer.Count > 0 ? landSurfaceBuffer[0] : fallbackSurface;
    }

    /// <summary>
    /// Case-insensitive substring test, so "Riverbank" matches through "bank". Rejected names are
    /// tested first, so "GroundLight" is excluded despite containing "ground".
    /// </summary>
    private static bool IsPreferredLandPropSurfaceName(string objectName)
    {
        if (string.IsNullOrWhiteSpace(objectName)) { return false; }

        string normalised = objectName.ToLowerInvariant();
        return normalised.Contains("bank") || normalised.Contains("ground") || normalised.Contains("land");
    }

    private static bool IsRejectedLandPropSurfaceName(string objectName)
    {
        if (string.IsNullOrWhiteSpace(objectName)) { return false; }

        string normalised = objectName.ToLowerInvariant();
        return normalised.Contains("tube")
            || normalised.Contains("force")
            || normalised.Contains("bottom")
            || normalised.Contains("walkway")
            || normalised.Contains("roof")
            || normalised.Contains("subroof")
            || normalised.Contains("light");
    }

    /// <summary>
    /// Adds a MeshCollider when none exists and points it at the filter's mesh if it uses a
    /// different one.
    /// </summary>
    private static void EnsureLandSurfaceCollider(MeshFilter surfaceMesh)
    {
        if (surfaceMesh == null || surfaceMesh.sharedMesh == null) { return; }

        if (!surfaceMesh.TryGetComponent<MeshCollider>(out MeshCollider collider))
        {
            collider = surfaceMesh.gameObject.AddComponent<MeshCollider>();
        }

        if (collider.sharedMesh != surfaceMesh.sharedMesh)
        {
            collider.sharedMesh = surfaceMesh.sharedMesh;
        }
    }

    #region Spawning

    /// <summary>
    /// Walks the enemy entries in order with one shared generator, so adding or changing an entry
    /// shifts the random draws of every later entry. With initialiseControllers false the instances
    /// are left inactive and unregistered.
    /// </summary>
    private void SpawnEnemies(bool initialiseControllers = true)
    {
        if (!TryCreateSpawnContext("enemies", out SpawnContext context)) { return; }

        List<EnemySpawnEntry> enemySpawns = levelData.enemySpawns;
        int entryCount = enemySpawns != null ? enemySpawns.Count : 0;
        if (entryCount == 0) { return; }

        System.Random prng = CreateEnemyPrng;

        for (int i = 0; i < entryCount; i++)
        {
            EnemySpawnEntry entry = enemySpawns[i];
            if (!TryPrepareEnemySpawnEntry(entry, context, out PreparedEnemySpawn prepared)) { continue; }

            SpawnEnemyEntry(entry, prepared.prefab, prepared.window, ref prepared.counters, prepared.chance, context, prng, initialiseControllers);
        }
    }

    /// <summary>
    /// Sliced version of SpawnEnemies; prepared entries report progress per band inside their own
    /// routine, while skipped entries report one step here.
    /// </summary>
    private IEnumerator SpawnEnemiesRoutine(AdaptiveGenerationSliceController sliceController, System.Action<float> onProgress, bool initialiseControllers = true)
    {
        if (!TryCreateSpawnContext("enemies", out SpawnContext context)) { yield break; }

        List<EnemySpawnEntry> enemySpawns = levelData.enemySpawns;
        int entryCount = enemySpawns != null ? enemySpawns.Count : 0;
        if (entryCount == 0) { onProgress?.Invoke(1f); yield break; }

        System.Random prng = CreateEnemyPrng;

        for (int i = 0; i < entryCount; i++)
        {
            EnemySpawnEntry entry = enemySpawns[i];
            if (TryPrepareEnemySpawnEntry(entry, context, out PreparedEnemySpawn prepared))
            {
                yield return SpawnEnemyEntryRoutine(entry, prepared.prefab, prepared.window, prepared.counters, prepared.chance, context, prng, initialiseControllers, i, entryCount, onProgress, sliceController);
                continue;
            }

            onProgress?.Invoke((i + 1) / (float)entryCount);
            if (!sliceController.ShouldYield()) { continue; }
            yield return sliceController.YieldForNextSlice();
        }

        onProgress?.Invoke(1f);
    }

    /// <summary>
    /// Obstacle counterpart of SpawnEnemies, using the obstacle random stream.
    /// </summary>
    private void SpawnObstacles()
    {
        if (!TryCreateSpawnContext("obstacles", out SpawnContext context)) { return; }

        List<ObstacleSpawnEntry> obstacleSpawns = levelData.obstacleSpawns;
        int entryCount = obstacleSpawns != null ? obstacleSpawns.Count : 0;
        if (entryCount == 0) { return; }

        System.Random prng = CreateObstaclePrng;

        for (int i = 0; i < entryCount; i++)
        {
            ObstacleSpawnEntry entry = obstacleSpawns[i];
            if (!TryPrepareObstacleSpawnEntry(entry, context, out PreparedObstacleSpawn prepared)) { continue; }

            SpawnObstacleEntry(entry, prepared.obstacleData, prepared.obstaclePrefab, prepared.window, ref prepared.counters, prepared.chance, context, prng);
        }
    }

    /// <summary>
    /// Sliced obstacle placement; same progress reporting as the enemy routine.
    /// </summary>
    private IEnumerator SpawnObstaclesRoutine(AdaptiveGenerationSliceController sliceController, System.Action<float> onProgress)
    {
        if (!TryCreateSpawnContext("obstacles", out SpawnContext context)) { yield break; }

        List<ObstacleSpawnEntry> obstacleSpawns = levelData.obstacleSpawns;
        int entryCount = obstacleSpawns != null ? obstacleSpawns.Count : 0;
        if (entryCount == 0) { onProgress?.Invoke(1f); yield break; }

        System.Random prng = CreateObstaclePrng;

        for (int i = 0; i < entryCount; i++)
        {
            ObstacleSpawnEntry entry = obstacleSpawns[i];
            if (TryPrepareObstacleSpawnEntry(entry, context, out PreparedObstacleSpawn prepared))
            {
                yield return SpawnObstacleEntryRoutine(entry, prepared.obstacleData, prepared.obstaclePrefab, prepared.window, prepared.counters, prepared.chance, context, prng, i, entryCount, onProgress, sliceController);
                continue;
            }

            onProgress?.Invoke((i + 1) / (float)entryCount);
            if (!sliceController.ShouldYield()) { continue; }
            yield return sliceController.YieldForNextSlice();
        }

        onProgress?.Invoke(1f);
    }

    /// <summary>
    /// Aerial counterpart of SpawnEnemies, using the aerial random stream.
    /// </summary>
    private void SpawnAerial()
    {
        if (!TryCreateSpawnContext("aerial carriers", out SpawnContext context)) { return; }

        List<AerialSpawnEntry> aerialSpawns = levelData.aerialSpawns;
        int entryCount = aerialSpawns != null ? aerialSpawns.Count : 0;
        if (entryCount == 0) { return; }

        System.Random prng = CreateAerialPrng;

        for (int i = 0; i < entryCount; i++)
        {
            AerialSpawnEntry entry = aerialSpawns[i];
            if (!TryPrepareAerialSpawnEntry(entry, context, out PreparedAerialSpawn prepared)) { continue; }

            SpawnAerialEntry(entry, prepared.aerialPrefab, prepared.window, ref prepared.counters, prepared.chance, context, prng);
        }
    }

    /// <summary>
    /// Sliced aerial placement; same progress reporting as the enemy routine.
    /// </summary>
    private IEnumerator SpawnAerialRoutine(AdaptiveGenerationSliceController sliceController, System.Action<float> onProgress)
    {
        if (!TryCreateSpawnContext("aerial carriers", out SpawnContext context)) { yield break; }

        List<AerialSpawnEntry> aerialSpawns = levelData.aerialSpawns;
        int entryCount = aerialSpawns != null ? aerialSpawns.Count : 0;
        if (entryCount == 0) { onProgress?.Invoke(1f); yield break; }

        System.Random prng = CreateAerialPrng;

        for (int i = 0; i < entryCount; i++)
        {
            AerialSpawnEntry entry = aerialSpawns[i];
            if (TryPrepareAerialSpawnEntry(entry, context, out PreparedAerialSpawn prepared))
            {
                yield return SpawnAerialEntryRoutine(entry, prepared.aerialPrefab, prepared.window, prepared.counters, prepared.chance, context, prng, i, entryCount, onProgress, sliceController);
                continue;
            }

            onProgress?.Invoke((i + 1) / (float)entryCount);
            if (!sliceController.ShouldYield()) { continue; }
            yield return sliceController.YieldForNextSlice();
        }

        onProgress?.Invoke(1f);
    }

    /// <summary>
    /// Walks the entry's band window from start to end, trying each band with the chance, spacing
    /// and cap rules and spawning into lanes when a band qualifies. The window holds band indices
    /// because TryPrepareEnemySpawnEntry builds it from the band count.
    /// </summary>
    private IEnumerator SpawnEnemyEntryRoutine(EnemySpawnEntry entry, GameObject prefab, SpawnWindow window, SpawnCounters counters, float chance, SpawnContext context, System.Random prng, bool initialiseControllers, int entryIndex, int entryCount, System.Action<float> onProgress, AdaptiveGenerationSliceController sliceController)
    {
        int spawnedCount = 0;

        for (int pathIndex = window.startIndex; pathIndex <= window.endIndex; pathIndex++)
        {
            // The entry stops once maxCount enemies have been placed, even if bands remain in its
            // window.
            if (spawnedCount >= entry.maxCount) { break; }

            if (TryCreateSpawnBandState(context, counters, pathIndex, chance, prng, out SpawnBandState bandState))
            {
                int spawnedThisBand = SpawnEnemyBand(entry, prefab, context, prng, bandState, ref counters, ref spawnedCount, initialiseControllers);
                RegisterSuccessfulBand(ref counters, bandState, spawnedThisBand);
            }

            // For a window of bands 10..29 at band 14, entry progress is 5/20 = 0.25; as entry 1
            // of 4 the overall value is (1 + 0.25)/4 = 0.3125.
            float entryProgress = GetSpawnEntryProgress(window, pathIndex);
            onProgress?.Invoke(GetSpawnOverallProgress(entryIndex, entryCount, entryProgress));

            if (!sliceController.ShouldYield())
            { continue; }

            yield return sliceController.YieldForNextSlice();
        }

        onProgress?.Invoke(GetSpawnOverallProgress(entryIndex, entryCount, 1f));
    }

    /// <summary>
    /// Obstacle counterpart of SpawnEnemyEntryRoutine.
    /// </summary>
    private IEnumerator SpawnObstacleEntryRoutine(ObstacleSpawnEntry entry, ArcadeObstacleData obstacleData, ObstacleBehaviour obstaclePrefab, SpawnWindow window, SpawnCounters counters, float chance, SpawnContext context, System.Random prng, int entryIndex, int entryCount, System.Action<float> onProgress, AdaptiveGenerationSliceController sliceController)
    {
        int spawnedCount = 0;

        for (int pathIndex = window.startIndex; pathIndex <= window.endIndex; pathIndex++)
        {
            if (spawnedCount >= entry.maxCount) { break; }

            if (TryCreateSpawnBandState(context, counters, pathIndex, chance, prng, out SpawnBandState bandState))
            {
                int spawnedThisBand = SpawnObstacleBand(entry, obstacleData, obstaclePrefab, context, prng, bandState, ref counters, ref spawnedCount);
                RegisterSuccessfulBand(ref counters, bandState, spawnedThisBand);
            }

            float entryProgress = GetSpawnEntryProgress(window, pathIndex);
            onProgress?.Invoke(GetSpawnOverallProgress(entryIndex, entryCount, entryProgress));

            if (!sliceController.ShouldYield())
            { continue; }

            yield return sliceController.YieldForNextSlice();
        }

        onProgress?.Invoke(GetSpawnOverallProgress(entryIndex, entryCount, 1f));
    }

    /// <summary>
    /// Aerial counterpart of SpawnEnemyEntryRoutine.
    /// </summary>
    private IEnumerator SpawnAerialEntryRoutine(AerialSpawnEntry entry, AerialAdCarrier aerialPrefab, SpawnWindow window, SpawnCounters counters, float chance, SpawnContext context, System.Random prng, int entryIndex, int entryCount, System.Action<float> onProgress, AdaptiveGenerationSliceController sliceController)
    {
        int spawnedCount = 0;

        for (int pathIndex = window.startIndex; pathIndex <= window.endIndex; pathIndex++)
        {
            if (spawnedCount >= entry.maxCount) { break; }

            if (TryCreateSpawnBandState(context, counters, pathIndex, chance, prng, out SpawnBandState bandState))
            {
                int spawnedThisBand = SpawnAerialBand(entry, aerialPrefab, context, prng, bandState, ref counters, ref spawnedCount);
                RegisterSuccessfulBand(ref counters, bandState, spawnedThisBand);
            }

            float entryProgress = GetSpawnEntryProgress(window, pathIndex);
            onProgress?.Invoke(GetSpawnOverallProgress(entryIndex, entryCount, entryProgress));

            if (!sliceController.ShouldYield())
            { continue; }

            yield return sliceController.YieldForNextSlice();
        }

        onProgress?.Invoke(GetSpawnOverallProgress(entryIndex, entryCount, 1f));
    }

    /// <summary>
    /// Synchronous per-band loop for one enemy entry; same rules and draw order as the sliced
    /// routine, without progress or yields.
    /// </summary>
    private void SpawnEnemyEntry(EnemySpawnEntry entry, GameObject prefab, SpawnWindow window, ref SpawnCounters counters, float chance, SpawnContext context, System.Random prng, bool initialiseControllers)
    {
        int spawnedCount = 0;

        for (int pathIndex = window.startIndex; pathIndex <= window.endIndex; pathIndex++)
        {
            if (spawnedCount >= entry.maxCount) { return; }
            if (!TryCreateSpawnBandState(context, counters, pathIndex, chance, prng, out SpawnBandState bandState)) { continue; }

            int spawnedThisBand = SpawnEnemyBand(entry, prefab, context, prng, bandState, ref counters, ref spawnedCount, initialiseControllers);
            RegisterSuccessfulBand(ref counters, bandState, spawnedThisBand);
        }
    }

    private void SpawnObstacleEntry(ObstacleSpawnEntry entry, ArcadeObstacleData obstacleData, ObstacleBehaviour obstaclePrefab, SpawnWindow window, ref SpawnCounters counters, float chance, SpawnContext context, System.Random prng)
    {
        int spawnedCount = 0;

        for (int pathIndex = window.startIndex; pathIndex <= window.endIndex; pathIndex++)
        {
            if (spawnedCount >= entry.maxCount) { return; }
            if (!TryCreateSpawnBandState(context, counters, pathIndex, chance, prng, out SpawnBandState bandState)) { continue; }

            int spawnedThisBand = SpawnObstacleBand(entry, obstacleData, obstaclePrefab, context, prng, bandState, ref counters, ref spawnedCount);
            RegisterSuccessfulBand(ref counters, bandState, spawnedThisBand);
        }
    }

    private void SpawnAerialEntry(AerialSpawnEntry entry, AerialAdCarrier aerialPrefab, SpawnWindow window, ref SpawnCounters counters, float chance, SpawnContext context, System.Random prng)
    {
        int spawnedCount = 0;

        for (int pathIndex = window.startIndex; pathIndex <= window.endIndex; pathIndex++)
        {
            if (spawnedCount >= entry.maxCount) { return; }
            if (!TryCreateSpawnBandState(context, counters, pathIndex, chance, prng, out SpawnBandState bandState)) { continue; }

            int spawnedThisBand = SpawnAerialBand(entry, aerialPrefab, context, prng, bandState, ref counters, ref spawnedCount);
            RegisterSuccessfulBand(ref counters, bandState, spawnedThisBand);
        }
    }

    /// <summary>
    /// Tries all 36 lanes of one band in shuffled order. A lane that is invalid or blocked is
    /// skipped without counting, and the loop ends once the entry total, the segment cap or the
    /// band's remaining capacity is reached.
    /// </summary>
    private int SpawnEnemyBand(EnemySpawnEntry entry, GameObject prefab, SpawnContext context, System.Random prng, SpawnBandState bandState, ref SpawnCounters counters, ref int spawnedCount, bool initialiseControllers)
    {
        int spawnedInBand = 0;
        int[] laneOrder = GetRandomLaneOrder(prng);

        foreach (int lane in laneOrder)
        {
            if (!CanContinueBandSpawn(entry.maxCount, spawnedCount, counters, bandState, spawnedInBand)) { break; }
            if (!TrySpawnEnemyInLane(entry, prefab, context, bandState, lane, initialiseControllers)) { continue; }

            spawnedCount++;
            spawnedInBand++;
            // Each spawned enemy is reported to progression so the level's enemy totals match what
            // was placed.
            if (progressionManager != null)
            { progressionManager.RegisterEnemySpawned(entry.archetype); }
            RegisterSpawn(ref counters, bandState);
        }

        return spawnedInBand;
    }

    /// <summary>
    /// Obstacle counterpart of SpawnEnemyBand; the progression report falls back to the prefab's
    /// own obstacle data when the entry gives none.
    /// </summary>
    private int SpawnObstacleBand(ObstacleSpawnEntry entry, ArcadeObstacleData obstacleData, ObstacleBehaviour obstaclePrefab, SpawnContext context, System.Random prng, SpawnBandState bandState, ref SpawnCounters counters, ref int spawnedCount)
    {
        int spawnedInBand = 0;
        int[] laneOrder = GetRandomLaneOrder(prng);

        foreach (int lane in laneOrder)
        {
            if (!CanContinueBandSpawn(entry.maxCount, spawnedCount, counters, bandState, spawnedInBand)) { break; }
            if (!TrySpawnObstacleInLane(entry, obstacleData, obstaclePrefab, context, prng, bandState, lane)) { continue; }

            spawnedCount++;
            spawnedInBand++;
            if (progressionManager != null)
            { progressionManager.RegisterObstacleSpawned(obstacleData ?? obstaclePrefab.ObstacleData); }
            RegisterSpawn(ref counters, bandState);
        }

        return spawnedInBand;
    }

    /// <summary>
    /// Aerial counterpart of SpawnEnemyBand; carriers are not reported to progression.
    /// </summary>
    private int SpawnAerialBand(AerialSpawnEntry entry, AerialAdCarrier aerialPrefab, SpawnContext context, System.Random prng, SpawnBandState bandState, ref SpawnCounters counters, ref int spawnedCount)
    {
        int spawnedInBand = 0;
        int[] laneOrder = GetRandomLaneOrder(prng);

        foreach (int lane in laneOrder)
        {
            if (!CanContinueBandSpawn(entry.maxCount, spawnedCount, counters, bandState, spawnedInBand)) { break; }
            if (!TrySpawnAerialInLane(entry, aerialPrefab, context, prng, bandState, lane)) { continue; }

            spawnedCount++;
            spawnedInBand++;
            RegisterSpawn(ref counters, bandState);
        }

        return spawnedInBand;
    }

    /// <summary>
    /// The prefab comes from the entry or else from its archetype, and the chance is clamped to
    /// 0–1. The entry is skipped when there is no prefab, maxCount is not positive or no band
    /// window can be built.
    /// </summary>
    private static bool TryPrepareEnemySpawnEntry(EnemySpawnEntry entry, SpawnContext context, out PreparedEnemySpawn prepared)
    {
        prepared = default;
        prepared.prefab = entry.enemyPrefab != null ? entry.enemyPrefab : entry.archetype != null ? entry.archetype.EnemyPrefab : null;
        prepared.chance = Mathf.Clamp01(entry.spawnChancePerPoint);
        if (prepared.prefab == null || entry.maxCount <= 0 || !TryCreateSpawnWindow(entry.spawnProgress.min, entry.spawnProgress.max, context.bandCount, out prepared.window)) { return false; }
        prepared.counters = CreateSpawnCounters(entry.maxSpawnPerSegment, entry.maxPerBand, context.segmentCount, context.bandCount, entry.minSegmentSpacing, entry.minBandSpacing);
        return true;
    }

    /// <summary>
    /// The prefab comes from the entry or else from its obstacle data; the other rules match the
    /// enemy version.
    /// </summary>
    private static bool TryPrepareObstacleSpawnEntry(ObstacleSpawnEntry entry, SpawnContext context, out PreparedObstacleSpawn prepared)
    {
        prepared = default;
        prepared.obstacleData = entry.obstacleData;
        prepared.obstaclePrefab = entry.obstaclePrefab != null ? entry.obstaclePrefab : prepared.obstacleData != null ? prepared.obstacleData.ObstaclePrefab : null;
        prepared.chance = Mathf.Clamp01(entry.spawnChancePerPoint);
        if (prepared.obstaclePrefab == null || entry.maxCount <= 0 || !TryCreateSpawnWindow(entry.spawnProgress.min, entry.spawnProgress.max, context.bandCount, out prepared.window)) { return false; }
        prepared.counters = CreateSpawnCounters(entry.maxSpawnPerSegment, entry.maxPerBand, context.segmentCount, context.bandCount, entry.minSegmentSpacing, entry.minBandSpacing);
        return true;
    }

    /// <summary>
    /// Aerial entries take their prefab only from the entry itself.
    /// </summary>
    private static bool TryPrepareAerialSpawnEntry(AerialSpawnEntry entry, SpawnContext context, out PreparedAerialSpawn prepared)
    {
        prepared = default;
        prepared.aerialPrefab = entry.aerialPrefab;
        prepared.chance = Mathf.Clamp01(entry.spawnChancePerPoint);
        if (!prepared.aerialPrefab || entry.maxCount <= 0 || !TryCreateSpawnWindow(entry.spawnProgress.min, entry.spawnProgress.max, context.bandCount, out prepared.window)) { return false; }
        prepared.counters = CreateSpawnCounters(entry.maxSpawnPerSegment, entry.maxPerBand, context.segmentCount, context.bandCount, entry.minSegmentSpacing, entry.minBandSpacing);
        return true;
    }

    /// <summary>
    /// Decides whether a band may receive spawns and captures its base pose. The segment cap and
    /// segment spacing are checked before the random roll, and band spacing and the band cap after
    /// it, so only bands that pass the segment checks consume a random number.
    /// </summary>
    private static bool TryCreateSpawnBandState(SpawnContext context, SpawnCounters counters, int pathIndex, float chance, System.Random prng, out SpawnBandState bandState)
    {
        bandState = default;
        if (context.bandCount <= 0 || context.path == null || context.path.Count == 0) { return false; }

        int clampedPathIndex = Mathf.Clamp(pathIndex, 0, context.bandCount - 1);
        // Bands map to segments by integer division: band 45 with a stride of 20 lies in segment
        // 2.
        int segmentIndex = clampedPathIndex / Mathf.Max(1, context.bandStride);

        if (counters.perSegmentCounts != null)
        {
            if (counters.perSegmentCounts.Length == 0) { return false; }
            segmentIndex = Mathf.Clamp(segmentIndex, 0, counters.perSegmentCounts.Length - 1);
        }

        if (counters.perSegmentCounts != null && counters.perSegmentCounts[segmentIndex] >= counters.maxPerSegment) { return false; }

        if (counters.perBandCounts != null)
        {
            if (counters.perBandCounts.Length == 0) { return false; }
            clampedPathIndex = Mathf.Clamp(clampedPathIndex, 0, counters.perBandCounts.Length - 1);
        }

        // Spacing is measured from the last band that produced a spawn: with a minimum of 2 and
        // the last spawn in segment 3, segment 4 is refused and segment 5 allowed.
        if (segmentIndex - counters.lastSpawnSegment < counters.minSegmentSpacing) { return false; }
        if (prng.NextDouble() > chance) { return false; }
        if (clampedPathIndex - counters.lastSpawnBand < counters.minBandSpacing) { return false; }
        if (counters.perBandCounts != null && counters.perBandCounts[clampedPathIndex] >= counters.maxPerBand) { return false; }

        int existingInBand = counters.perBandCounts != null ? counters.perBandCounts[clampedPathIndex] : 0;
        // A maxPerBand of 0 means no band cap, so capacity becomes 36, the lane count; with a cap
        // of 3 and 1 already placed, capacity is 2.
        int bandCapacity = counters.maxPerBand > 0 ? Mathf.Max(0, counters.maxPerBand - existingInBand) : 36;
        if (bandCapacity <= 0) { return false; }

        // The band index doubles as the path point index for the base pose, clamped to the number
        // of path points.
        int basePointIndex = Mathf.Clamp(clampedPathIndex, 0, context.path.Count - 1);
        bandState = new SpawnBandState
        {
            pathIndex = clampedPathIndex,
            bandIndex = clampedPathIndex,
            segmentIndex = segmentIndex,
            bandCapacity = bandCapacity,
            basePosition = context.path[basePointIndex],
            baseRotation = GetSpawnRotation(context.rotations, basePointIndex)
        };
        return true;
    }

    /// <summary>
    /// Checked before each lane attempt so the entry total, the segment cap and the band capacity
    /// all stop a band part-way.
    /// </summary>
    private static bool CanContinueBandSpawn(int maxCount, int spawnedCount, SpawnCounters counters, SpawnBandState bandState, int spawnedThisBand)
    {
        if (spawnedCount >= maxCount) { return false; }
        if (counters.perSegmentCounts != null && counters.perSegmentCounts[bandState.segmentIndex] >= counters.maxPerSegment) { return false; }
        return spawnedThisBand < bandState.bandCapacity;
    }

    /// <summary>
    /// Counts a spawn in its segment and band; a null array means that cap is switched off and
    /// nothing is counted.
    /// </summary>
    private static void RegisterSpawn(ref SpawnCounters counters, SpawnBandState bandState)
    {
        if (counters.perSegmentCounts != null) { counters.perSegmentCounts[bandState.segmentIndex]++; }
        if (counters.perBandCounts != null) { counters.perBandCounts[bandState.bandIndex]++; }
    }

    /// <summary>
    /// Only bands that produced at least one spawn move the spacing anchors, so failed bands do not
    /// push later spawns further away.
    /// </summary>
    private static void RegisterSuccessfulBand(ref SpawnCounters counters, SpawnBandState bandState, int spawnedThisBand)
    {
        if (spawnedThisBand <= 0) { return; }
        counters.lastSpawnSegment = bandState.segmentIndex;
        counters.lastSpawnBand = bandState.bandIndex;
    }

    /// <summary>
    /// Fraction of the inclusive window done after handling pathIndex, clamped to 0–1; an empty
    /// span is treated as 1.
    /// </summary>
    private static float GetSpawnEntryProgress(SpawnWindow window, int pathIndex)
    {
        int windowSpan = Mathf.Max(1, window.endIndex - window.startIndex + 1);
        int completedIndices = Mathf.Clamp(pathIndex - window.startIndex + 1, 0, windowSpan);
        return completedIndices / (float)windowSpan;
    }

    /// <summary>
    /// Treats each entry as an equal share of the stage: whole entries done plus the fraction of
    /// the current one, divided by the entry count.
    /// </summary>
    private static float GetSpawnOverallProgress(int entryIndex, int entryCount, float entryProgress)
    {
        if (entryCount <= 0) { return 1f; }
        float clampedEntryProgress = Mathf.Clamp01(entryProgress);
        return Mathf.Clamp01((entryIndex + clampedEntryProgress) / entryCount);
    }

    /// <summary>
    /// Collects what every spawn pass needs from the path builder and refuses to run before the
    /// cell grid exists.
    /// </summary>
    private bool TryCreateSpawnContext(string label, out SpawnContext context)
    {
        context = default;
        if (pathBuilder == null || levelData == null) { return false; }

        if (!pathBuilder.HasCellGrid)
        {
            Debug.LogWarning($"ArcadeSceneManager: PathCellGrid not built. Build path + grid before spawning {label}.");
            return false;
        }

        List<Vector3> path = pathBuilder.globalPathPoints;
        int pathCount = path != null ? path.Count : 0;
        if (pathCount == 0) { return false; }

        // The band count comes from the grid, or one less than the number of path points when the
        // grid reference is missing.
        int bandCount = pathBuilder.CellGrid != null ? pathBuilder.CellGrid.BandCount : Mathf.Max(0, pathCount - 1);
        int bandStride = Mathf.Max(1, pathBuilder.bandsPerSegment);
        int segmentCountFromBands = Mathf.CeilToInt(bandCount / (float)bandStride);
        int builtSegmentCount = pathBuilder.spawned != null ? pathBuilder.spawned.Count : 0;
        // The segment count is the larger of built segments and bands divided by stride rounded
        // up: 205 bands with a stride of 20 give 11.
        int segmentCount = Mathf.Max(builtSegmentCount, segmentCountFromBands);

        context = new SpawnContext
        {
            grid = pathBuilder.CellGrid,
            path = path,
            rotations = pathBuilder.globalPathRotations,
            playerPathProvider = player != null ? player.tracker : null,
            bandSize = pathBuilder.BandSize,
            bandCount = bandCount,
            segmentCount = segmentCount,
            bandStride = bandStride
        };

        return true;
    }

    /// <summary>
    /// Turns a 0–1 progress range into inclusive band indices, clamping both ends and swapping them
    /// when reversed. With 101 bands, 0.25..0.5 gives bands 25..50.
    /// </summary>
    private static bool TryCreateSpawnWindow(float minProgress, float maxProgress, int pointCount, out SpawnWindow window)
    {
        window = default;
        if (pointCount <= 0) { return false; }

        float clampedMin = Mathf.Clamp01(minProgress);
        float clampedMax = Mathf.Clamp01(maxProgress);
        if (clampedMax < clampedMin)
        {
            float swap = clampedMin;
            clampedMin = clampedMax;
            clampedMax = swap;
        }

        int startIndex = Mathf.RoundToInt(clampedMin * (pointCount - 1));
        int endIndex = Mathf.RoundToInt(clampedMax * (pointCount - 1));
        if (endIndex < startIndex) { return false; }

        window = new SpawnWindow { startIndex = startIndex, endIndex = endIndex };
        return true;
    }

    /// <summary>
    /// Negative limits become zero. A zero cap leaves its count array null, which switches that cap
    /// off. The anchors start at minus the spacing minus one so the first band passes: spacing 2
    /// gives -3, and segment 0 minus -3 is 3.
    /// </summary>
    private static SpawnCounters CreateSpawnCounters(int maxPerSegment, int maxPerBand, int segmentCount, int bandCount, int minSegmentSpacing, int minBandSpacing)
    {
        int sanitizedMaxPerSegment = Mathf.Max(0, maxPerSegment);
        int sanitizedMaxPerBand = Mathf.Max(0, maxPerBand);
        int sanitizedMinSegmentSpacing = Mathf.Max(0, minSegmentSpacing);
        int sanitizedMinBandSpacing = Mathf.Max(0, minBandSpacing);

        return new SpawnCounters
        {
            maxPerSegment = sanitizedMaxPerSegment,
            maxPerBand = sanitizedMaxPerBand,
            minSegmentSpacing = sanitizedMinSegmentSpacing,
            minBandSpacing = sanitizedMinBandSpacing,
            lastSpawnSegment = -sanitizedMinSegmentSpacing - 1,
            lastSpawnBand = -sanitizedMinBandSpacing - 1,
            perSegmentCounts = sanitizedMaxPerSegment > 0 ? new int[Mathf.Max(1, segmentCount)] : null,
            perBandCounts = sanitizedMaxPerBand > 0 ? new int[bandCount] : null
        };
    }

    /// <summary>
    /// Falls back to the identity rotation when no rotation exists for that path point.
    /// </summary>
    private static Quaternion GetSpawnRotation(List<Quaternion> rotations, int index)
    {
        return rotations != null && index < rotations.Count ? rotations[index] : Quaternion.identity;
    }

    /// <summary>
    /// Places one enemy at a lane if its footprint area is free, leaving the instance inactive
    /// until its band streams in. This method writes no grid occupancy for enemies, unlike the
    /// obstacle and carrier versions.
    /// </summary>
    private bool TrySpawnEnemyInLane(EnemySpawnEntry entry, GameObject prefab, SpawnContext context, SpawnBandState bandState, int lane, bool initialiseControllers)
    {
        PathCellCoord coord = new PathCellCoord(bandState.bandIndex, lane);
        if (!coord.IsValid(context.grid.BandCount)) { return false; }

        CellFootprint normalizedFootprint = entry.footprint.Normalized();
        if (!context.grid.IsAreaAvailable(coord, normalizedFootprint)) { return false; }

        PathCellInfo cellInfo = context.grid.GetCell(coord);
        Vector3 spawnPos = GetLaneSpawnPosition(cellInfo, bandState.basePosition, bandState.baseRotation);

        GameObject enemyObj = Instantiate(prefab, spawnPos, bandState.baseRotation, enemyRoot);
        enemyObj.SetActive(false);

        // Without controller initialisation the instance stays inactive and unregistered but still
        // counts as spawned.
        if (!initialiseControllers) { return true; }
        if (!enemyObj.TryGetComponent<ArcadeEnemyController>(out ArcadeEnemyController controller)) { return true; }

        // The enemy's starting path distance is the band size times the band index: 4 m bands at
        // band 30 give 120 m.
        float bandStartDistance = context.bandSize * bandState.pathIndex;
        controller.Initialise(entry.archetype, pathBuilder, context.playerPathProvider, bandStartDistance, lane, normalizedFootprint, this);
        RegisterEnemyForStreaming(controller, bandState.bandIndex);
        return true;
    }

    /// <summary>
    /// Places one obstacle at a lane if its footprint area is free, claims the cells in the grid,
    /// seeds it from the obstacle stream and parks it in its band's streaming bucket. Each placed
    /// obstacle takes a rotation draw and a seed draw from the shared generator.
    /// </summary>
    private bool TrySpawnObstacleInLane(ObstacleSpawnEntry entry, ArcadeObstacleData obstacleData, ObstacleBehaviour obstaclePrefab, SpawnContext context, System.Random prng, SpawnBandState bandState, int lane)
    {
        PathCellCoord coord = new PathCellCoord(bandState.bandIndex, lane);
        if (!coord.IsValid(context.grid.BandCount)) { return false; }

        CellFootprint normalizedFootprint = entry.footprint.Normalized();
        if (!context.grid.IsAreaAvailable(coord, normalizedFootprint)) { return false; }

        PathCellInfo cellInfo = context.grid.GetCell(coord);
        Vector3 spawnPos = GetLaneSpawnPosition(cellInfo, bandState.basePosition, bandState.baseRotation);
        Quaternion spawnRot = GetObstacleSpawnRotation(entry, prng, bandState.baseRotation);

        ObstacleBehaviour obstacle = Instantiate(obstaclePrefab, spawnPos, spawnRot, obstacleRoot);
        obstacle.gameObject.SetActive(false);
        // Entry data overrides the prefab's data; score attribution falls back to the prefab's
        // data when the entry gives none.
        if (obstacleData != null) { obstacle.SetObstacleData(obstacleData); }
        obstacle.SetScoreSourceData(obstacleData != null ? obstacleData : obstaclePrefab.ObstacleData);
        obstacle.AssignCellCoord(context.grid, coord, normalizedFootprint);
        context.grid.TryAddOccupancy(coord, normalizedFootprint, obstacle.GetEntityId());
        obstacle.Initialize(prng.Next());
        obstacle.SetProgressionManager(progressionManager);
        obstacle.SetSceneManager(this);
        obstacle.SetPathTracking(context.playerPathProvider, context.bandSize * bandState.pathIndex);
        RegisterObstacleForStreaming(obstacle, bandState.bandIndex);
        return true;
    }

    /// <summary>
    /// Places one carrier, assigns ads and randomised timing, then activates and registers it at
    /// once instead of queuing it for streaming. Its draws come in a fixed order: ad start, cycle
    /// offset, motion delay and direction.
    /// </summary>
    private bool TrySpawnAerialInLane(AerialSpawnEntry entry, AerialAdCarrier aerialPrefab, SpawnContext context, System.Random prng, SpawnBandState bandState, int lane)
    {
        PathCellCoord coord = new PathCellCoord(bandState.bandIndex, lane);
        if (!coord.IsValid(context.grid.BandCount)) { return false; }

        CellFootprint normalizedFootprint = entry.footprint.Normalized();
        if (!context.grid.IsAreaAvailable(coord, normalizedFootprint)) { return false; }

        PathCellInfo cellInfo = context.grid.GetCell(coord);
        Vector3 spawnPos = GetLaneSpawnPosition(cellInfo, bandState.basePosition, bandState.baseRotation);
        AerialAdCarrier aerialCarrier = Instantiate(aerialPrefab, spawnPos, bandState.baseRotation, aerialRoot);
        AssignAerialAds(aerialCarrier, entry, prng);
        aerialCarrier.AssignOccupancy(context.grid, coord, normalizedFootprint);
        aerialCarrier.InitialiseMotion(pathBuilder, Mathf.Max(0, entry.motionBandLimit), this);
        aerialCarrier.InitialiseCycleOffset(GetAerialProfileTimeOffsetSeconds(aerialCarrier, prng));
        aerialCarrier.InitialiseMotionOffset(GetAerialMotionDelaySeconds(aerialCarrier, context, prng), GetAerialInitialMotionDirection(prng));
        aerialCarrier.gameObject.SetActive(true);
        context.grid.TryAddOccupancy(coord, normalizedFootprint, aerialCarrier.GetEntityId());
        RegisterActiveAerialCarrier(aerialCarrier);
        return true;
    }

    /// <summary>
    /// The lane offset is applied in the band's local X/Y plane with Z zero, so the spawn stays
    /// level with the band's path point.
    /// </summary>
    private static Vector3 GetLaneSpawnPosition(PathCellInfo cellInfo, Vector3 basePos, Quaternion baseRot)
    {
        return basePos + baseRot * new Vector3(cellInfo.laneLocalOffset.x, cellInfo.laneLocalOffset.y, 0f);
    }

    /// <summary>
    /// Rolls the base rotation around the path's forward axis by a random angle from the entry's
    /// rotation range.
    /// </summary>
    private static Quaternion GetObstacleSpawnRotation(ObstacleSpawnEntry entry, System.Random prng, Quaternion baseRot)
    {
        float rollDegrees = entry.rotation.RandomValue(prng);
        Vector3 forward = baseRot * Vector3.forward;
        Quaternion roll = Quaternion.AngleAxis(rollDegrees, forward);
        return roll * baseRot;
    }

    /// <summary>
    /// Gives the carrier every non-null profile, rotated to start at a random one: valid [A, B, C]
    /// starting at 1 become B, C, A. With none, the carrier applies its own assigned ads.
    /// </summary>
    private static void AssignAerialAds(AerialAdCarrier aerialCarrier, AerialSpawnEntry entry, System.Random prng)
    {
        if (!aerialCarrier) { return; }

        List<HologramAdProfile> adProfiles = entry.adProfiles;
        int adCount = adProfiles != null ? adProfiles.Count : 0;
        if (adCount <= 0)
        {
            aerialCarrier.ApplyAssignedAds();
            return;
        }

        int validProfileCount = CountValidProfiles(adProfiles);
        if (validProfileCount <= 0)
        {
            aerialCarrier.ApplyAssignedAds();
            return;
        }

        int startIndex = prng.Next(validProfileCount);
        List<HologramAdProfile> selectedProfiles = new List<HologramAdProfile>(validProfileCount);

        for (int i = 0; i < validProfileCount; i++)
        {
            HologramAdProfile profile = GetValidProfileAt(adProfiles, (startIndex + i) % validProfileCount);
            if (profile) { selectedProfiles.Add(profile); }
        }

        aerialCarrier.SetAds(selectedProfiles);
    }

    /// <summary>
    /// Random start within the active profile's cycle, in [0, duration), so carriers do not change
    /// ads in step.
    /// </summary>
    private static float GetAerialProfileTimeOffsetSeconds(AerialAdCarrier aerialCarrier, System.Random prng)
    {
        if (!aerialCarrier || aerialCarrier.ActiveProfileDurationSeconds <= 0f)
        { return 0f; }

        return (float)(prng.NextDouble() * aerialCarrier.ActiveProfileDurationSeconds);
    }

    /// <summary>
    /// One motion cycle is the time to cross a band plus the edge pause: 4 m at 8 m/s is 0.5 s,
    /// plus 0.25 s gives a random delay in [0, 0.75).
    /// </summary>
    private static float GetAerialMotionDelaySeconds(AerialAdCarrier aerialCarrier, SpawnContext context, System.Random prng)
    {
        if (!(aerialCarrier && aerialCarrier.MovementSpeedMetersPerSecond > 0f) || context.bandSize <= 0f)
        { return 0f; }

        float travelSeconds = context.bandSize / aerialCarrier.MovementSpeedMetersPerSecond;
        float cycleSeconds = Mathf.Max(0f, travelSeconds + aerialCarrier.EdgeDisplayPauseSeconds);
        if (cycleSeconds <= 0f) { return 0f; }

        return (float)(prng.NextDouble() * cycleSeconds);
    }

    /// <summary>
    /// Fair coin for the starting direction: -1 or +1.
    /// </summary>
    private static int GetAerialInitialMotionDirection(System.Random prng)
    {
        return prng.Next(2) == 0 ? -1 : 1;
    }

    /// <summary>
    /// Counts the profiles that are non-null and not destroyed.
    /// </summary>
    private static int CountValidProfiles(List<HologramAdProfile> adProfiles)
    {
        if (adProfiles == null) { return 0; }

        int validProfileCount = 0;
        foreach (HologramAdProfile profile in adProfiles)
        {
            if (profile) { validProfileCount++; }
        }

        return validProfileCount;
    }

    /// <summary>
    /// Finds the profile at a given position counting only valid entries, scanning the list from
    /// the start on each call.
    /// </summary>
    private static HologramAdProfile GetValidProfileAt(List<HologramAdProfile> adProfiles, int validProfileIndex)
    {
        if (adProfiles == null || validProfileIndex < 0)
        { return null; }

        int currentValidIndex = 0;
        foreach (HologramAdProfile profile in adProfiles)
        {
            if (!profile)
            { continue; }

            if (currentValidIndex == validProfileIndex)
            { return profile; }

            currentValidIndex++;
        }

        return null;
    }

    /// <summary>
    /// Logs which required reference is missing, level data first, and reports whether a build can
    /// go ahead.
    /// </summary>
    private bool ValidateLevelBuildDependencies(string action)
    {
        if (levelData == null)
        {
            Debug.LogError($"ArcadeSceneManager: {action} (levelData is null).");
            return false;
        }

        if (pathBuilder == null)
        {
            Debug.LogError($"ArcadeSceneManager: {action} (pathBuilder is null).");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Clears occupancy only when a cell grid already exists.
    /// </summary>
    private void ResetCellOccupancyGrid()
    {
        if (pathBuilder == null || !pathBuilder.HasCellGrid) { return; }

        pathBuilder.CellGrid.ClearAllCellStates();
    }
    #endregion
    #region EndGameEncounter
    /// <summary>
    /// Rebuilds the end of the path: a tube cap trigger, or an optional entry cap plus the arena
    /// pose, with the arena itself created early only when preloading is on. Everything is based on
    /// the last path point and its rotation.
    /// </summary>
    private void SetupEndEncounter()
    {
        if (levelData == null || pathBuilder == null) { return; }

        ClearEndEncounter();

        List<Vector3> path = pathBuilder.globalPathPoints;
        if (path == null || path.Count == 0) { return; }

        int finalIndex = path.Count - 1;
        Vector3 finalPos = path[finalIndex];
        Quaternion finalRot = pathBuilder.globalPathRotations != null && pathBuilder.globalPathRotations.Count > finalIndex ? pathBuilder.globalPathRotations[finalIndex] : Quaternion.identity;

        if (levelData.endMode == LevelEndMode.TubeCapTrigger)
        {
            if (levelData.levelCapPrefab == null) { return; }

            // The cap sits capForwardOffsetMeters beyond the last path point along the path's
            // final forward direction.
            Vector3 capPos = finalPos + finalRot * (Vector3.forward * levelData.capForwardOffsetMeters);
            GameObject capInstance = Instantiate(levelData.levelCapPrefab.gameObject, capPos, finalRot, endRoot);

            if (capInstance.TryGetComponent<LevelCapTrigger>(out LevelCapTrigger capTrigger))
            {
                capTrigger.SetSceneManager(this);
            }
        }
        else if (levelData.endMode == LevelEndMode.BossArena)
        {
            if (levelData.bossArenaEntryCapPrefab != null)
            {
                Vector3 capPos = finalPos + finalRot * (Vector3.forward * levelData.capForwardOffsetMeters);
                GameObject capInstance = Instantiate(levelData.bossArenaEntryCapPrefab.gameObject, capPos, finalRot, endRoot);

                if (capInstance.TryGetComponent<LevelCapTrigger>(out LevelCapTrigger capTrigger))
                {
                    capTrigger.SetSceneManager(this);
                }
            }

            // Offsets are in the final point's local frame: a forward offset of 50 and a local
            // offset of (0, 10, 0) place the arena 50 m ahead and 10 m along the final up
            // direction.
            arenaSpawnPosition = finalPos + finalRot * (Vector3.forward * levelData.arenaForwardOffsetMeters + levelData.arenaLocalOffset);
            arenaSpawnRotation = finalRot * Quaternion.Euler(levelData.arenaLocalEulerOffset);
            arenaPoseReady = true;

            if (!levelData.preloadArena) { return; }
            if (levelData.bossArenaPrefab == null) { return; }

            // A preloaded arena waits inactive under endRoot until ActivateBossArena enables it.
            activeArena = Instantiate(levelData.bossArenaPrefab, arenaSpawnPosition, arenaSpawnRotation);
            ParentTransformPreservingWorldScale(activeArena.transform, endRoot);
            activeArena.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys end content and resets arena state, boss counters, boss targets and any wave
    /// routine, so a rebuild or new setup starts with no arena.
    /// </summary>
    private void ClearEndEncounter()
    {
        if (endRoot != null)
        {
            for (int i = endRoot.childCount - 1; i >= 0; i--)
            {
                Transform child = endRoot.GetChild(i);
                if (child == null) { continue; }

                GameObject childObject = child.gameObject;
                childObject.SetActive(false);

                if (Application.isPlaying)
                { Destroy(childObject); }
                else
                { DestroyImmediate(childObject); }
            }
        }

        activeArena = null;
        arenaActive = false;
        arenaPoseReady = false;
        activeBossesRemaining = 0;
        activeBossMarkerTargets.Clear();
        activeBossMarkerTargetLookup.Clear();
        activeBossAssistTargets.Clear();
        bossTargetRegistrations.Clear();

        if (bossWaveRoutine != null)
        {
            StopCoroutine(bossWaveRoutine);
            bossWaveRoutine = null;
        }
    }

    /// <summary>
    /// Shuffles the 36 lane indices with the given generator, taking 35 draws per call, so lane
    /// order repeats for the same seed and call order.
    /// </summary>
    private static int[] GetRandomLaneOrder(System.Random prng)
    {
        int laneCount = 36;
        int[] lanes = new int[laneCount];
        for (int i = 0; i < laneCount; i++)
        {
            lanes[i] = i;
        }

        // Fisher-Yates shuffle using the per-entry PRNG for deterministic results
        for (int i = laneCount - 1; i > 0; i--)
        {
            int swapIndex = prng.Next(0, i + 1);
            (lanes[i], lanes[swapIndex]) = (lanes[swapIndex], lanes[i]);
        }

        return lanes;
    }
    #endregion
    #region Level Run | Reset
    /// <summary>
    /// Resets run state, hides every segment and then enables only the window around the player,
    /// freezes enemies and carriers through the countdown, then unfreezes them, enables the player
    /// and starts the timer. The waits use scaled time.
    /// </summary>
    private IEnumerator LevelFlow()
    {
        ResetRunState();
        // Every segment is switched off first so the forced initial window, applied with no
        // previous bounds, enables only the segments near the player.
        PrimeSegmentStreaming();
        ApplyInitialStreamingWindow();
        #region Level Ready
        FinalizeLoadingUi();
        PrepareInteractiveUiForCountdown();
        SetRuntimeObjectsFrozen(true);

        if (countdownUI)
        {
            countdownUI.Show();
            yield return new WaitForSeconds(2f);
            yield return countdownUI.PlayCountdown();
            countdownUI.Hide();
        }
        else
        { yield return new WaitForSeconds(2.5f); }
        #endregion
        #region Level Start
        SetRuntimeObjectsFrozen(false);
        SetPlayerTargetActive(true);
        if (player) { player.SetMovementEnabled(true); }
		runPhase = RunPhase.TubeRun;

		runTimerActive = true;
		#endregion
	}
	#endregion
	#region Level Reset

	/// <summary>
	/// Spends one life on the current player and starts a respawning crash sequence at the player's
	/// position. It refuses other controllers, a player with no lives, or a recovery already in
	/// progress.
	/// </summary>
	public bool TryConsumeLifeAndRevivePlayer(TestPlayerController deadPlayer)
	{
		if (player == null || deadPlayer == null || deadPlayer != player) { return false; }

		TestHealthBar healthBar = deadPlayer.HealthBar;
		if (healthBar == null || healthBar.LifeCount <= 0) { return false; }
		if (crashRecoveryRunning) { return false; }

		Vector3 crashPoint = deadPlayer.transform.position;
		healthBar.RemoveLife(1);
		SetPlayerTargetActive(false);
		deadPlayer.BeginArcadeDeathPresentation(true);
		// Decided before the crash is handled, so a death inside an active arena respawns at the
		// arena spawn.
		skipNextCrashRecoveryCountdown = HasBossArenaRespawnTarget(deadPlayer);
		HandlePlayerCrash(deadPlayer, crashPoint, false);
		return true;
	}

	/// <summary>
	/// Starts the death presentation without respawn; the routine ends the run as not cleared when
	/// it finishes.
	/// </summary>
	public bool TryBeginGameOverDeathSequence(TestPlayerController deadPlayer)
	{
		if (player == null || deadPlayer == null || deadPlayer != player) { return false; }
		if (runPhase == RunPhase.Completed || crashRecoveryRunning) { return false; }

		SetPlayerTargetActive(false);
		deadPlayer.BeginArcadeDeathPresentation(false);
		StartCoroutine(PlayerDeathSequenceRoutine(false, false));
		return true;
	}

    /// <summary>
    /// Every crash of the current player is counted while the run is not complete, even a fatal
    /// one, but only non-fatal crashes prepare cleanup and a respawn. If a recovery is already
    /// running, cleanup still happens but no new routine starts.
    /// </summary>
    public void HandlePlayerCrash(TestPlayerController crashPlayer, Vector3 spawnPoint, bool isDead)
    {
        if (player == null || crashPlayer != player) { return; }
        if (runPhase == RunPhase.Completed) { return; }

        if (progressionManager != null)
        { progressionManager.RegisterCrashOccurred(); }

        if (isDead) { return; }
        
        PrepareCrashRecovery(spawnPoint);
        if (!crashRecoveryRunning)
        { StartCoroutine(PlayerDeathSequenceRoutine(true, skipNextCrashRecoveryCountdown)); }
    }

    /// <summary>
    /// Disables movement, plays the recovery presentation for the configured duration, then either
    /// respawns and restores control or ends the run. The respawn panel takes priority over the
    /// countdown UI, which takes priority over a plain timed wait.
    /// </summary>
    private IEnumerator PlayerDeathSequenceRoutine(bool shouldRespawn, bool moveToBossArenaSpawn)
    {
        crashRecoveryRunning = true;

        float crashRecoveryDuration = Mathf.Max(0f, crashRecoveryDurationSeconds);
        if (player) { player.SetMovementEnabled(false); }

        skipNextCrashRecoveryCountdown = false;

        bool usingRespawnPanel = respawnPanelController && player;
        if (usingRespawnPanel)
        {
            bool deathSequenceCompleted = false;

            // The panel gets the respawn as a callback so it can move the player at its own point
            // in the sequence; completion is signalled through the second callback.
            bool sequenceStarted = respawnPanelController.PlayRespawnSequence(crashRecoveryDuration, shouldRespawn ? () => RespawnPlayerFromCrash(moveToBossArenaSpawn) : null,
            () => { deathSequenceCompleted = true; });

            if (sequenceStarted)
            {
                // If the panel reports it did not start, the routine continues at once without
                // waiting.
                while (!deathSequenceCompleted)
                { yield return null; }
            }
        }
        else if (countdownUI)
        {
            PrepareInteractiveUiForCountdown();
            countdownUI.Show();
            // Half a second passes before the countdown, which fills the rest: a 7 s recovery
            // gives a 6.5 s countdown. Real time keeps the wait independent of any hit stop.
            yield return new WaitForSecondsRealtime(0.5f);

            yield return countdownUI.PlayCountdown(Mathf.Max(0f, crashRecoveryDuration - 0.5f), true);
            countdownUI.Hide();
            if (shouldRespawn) { RespawnPlayerFromCrash(moveToBossArenaSpawn); }
        }
        else
        {
            yield return new WaitForSecondsRealtime(crashRecoveryDuration); 
            if (shouldRespawn)
			{ RespawnPlayerFromCrash(moveToBossArenaSpawn); }
        }

        if (shouldRespawn)
        {
            // Enemies and carriers are unfrozen here because the radius cleanup froze them during
            // recovery.
            SetRuntimeObjectsFrozen(false);
            if (player) { player.SetMovementEnabled(true); }
            SetPlayerTargetActive(true);
        }
		else
		{ EndRun(false); }

		crashRecoveryRunning = false;
	}

	/// <summary>
	/// Deactivates the player while it is moved to the arena spawn or the pending crash pose,
	/// reactivates it, then has the player finish its respawn and the tracker resync from the new
	/// transform.
	/// </summary>
	private void RespawnPlayerFromCrash(bool moveToBossArenaSpawn)
	{
		if (!player) { return; }

		GameObject playerObject = player.gameObject;
		playerObject.SetActive(false);

		if (moveToBossArenaSpawn)
		{ TryMovePlayerToBossArenaSpawn(player); }
		else
		{ MovePlayerToPendingCrashRespawn(player); }

		playerObject.SetActive(true);
		player.RespawnAt();
		ConfigurePlayerPathTracker(false);
	}

	/// <summary>
	/// Returns all run flags, streaming bounds and runtime registries to their pre-countdown state.
	/// Aerial carrier registries are left as built, so carriers spawned during generation keep
	/// ticking.
	/// </summary>
	private void ResetRunState()
	{
		if (progressionManager != null)
		{ progressionManager.ResetRunState(); }
		runTimerActive = false;
		crashRecoveryRunning = false;
		streamingEnabled = true;
        runPhase = RunPhase.Countdown;

        streamingTimer = 0;
        lastMinActiveBand = -1;
        lastMaxActiveBand = -1;
        lastMinActiveSegment = -1;
        lastMaxActiveSegment = -1;

        activeEnemies.Clear();
        activeEnemySet.Clear();
        activeLifelines.Clear();
        activeLifelineSet.Clear();
        activeTestEmplacements.Clear();
        activeTestEmplacementSet.Clear();
        testEmplacementRegistrations.Clear();
        activeBossMarkerTargets.Clear();
        activeBossMarkerTargetLookup.Clear();
        activeBossAssistTargets.Clear();
        bossTargetRegistrations.Clear();
        arenaActive = false;
        activeBossesRemaining = 0;
        hasActivePlayerTarget = false;
        hasPendingCrashRespawnPose = false;
        pendingCrashRespawnPosition = Vector3.zero;
        pendingCrashRespawnRotation = Quaternion.identity;


        if (bossWaveRoutine != null)
        {
            StopCoroutine(bossWaveRoutine);
            bossWaveRoutine = null;
        }
    }

	/// <summary>
	/// Hides the loading screen through its controller when available, otherwise by deactivating
	/// the panel.
	/// </summary>
	private void FinalizeLoadingUi()
	{
		if (loadingScreenController)
		{
			loadingScreenController.Hide();
			return;
		}

		if (loadingScreenPanel)
        {
            loadingScreenPanel.SetActive(false);
        }
    }

	/// <summary>
	/// Adds the controller component to the panel when it is missing.
	/// </summary>
	private void EnsureLoadingScreenController()
	{
		if (!loadingScreenPanel) { return; }

		loadingScreenController = loadingScreenPanel.GetComponent<ArcadeLoadingScreenController>();
		if (!loadingScreenController)
		{
			loadingScreenController = loadingScreenPanel.AddComponent<ArcadeLoadingScreenController>();
		}
	}

	/// <summary>
	/// Shows the status through the controller, or simply activates the panel when no controller
	/// can be made.
	/// </summary>
	private void ShowLoadingUi(string status)
	{
		EnsureLoadingScreenController();
		if (loadingScreenController)
		{
			loadingScreenController.Show(status);
			return;
		}

		if (loadingScreenPanel)
		{ loadingScreenPanel.SetActive(true); }
	}

	/// <summary>
	/// Progress is shown only through the controller; a bare panel has no bar to update.
	/// </summary>
	private void UpdateLoadingUi(float normalizedProgress, string status)
	{
		EnsureLoadingScreenController();
		if (loadingScreenController) { loadingScreenController.SetProgress(normalizedProgress, status); }
	}

	/// <summary>
	/// Sanitises the inspector values before building the controller: the minimum budget is at
	/// least 1 ms, the maximum at least the minimum, and the initial budget is clamped between
	/// them, so the default 12 ms stays within 2–16 ms.
	/// </summary>
	private AdaptiveGenerationSliceController CreateAdaptiveGenerationSliceController()
	{
		float minBudgetSeconds = Mathf.Max(0.001f, levelGenerationSliceBudgetRangeSeconds.min);
		float maxBudgetSeconds = Mathf.Max(minBudgetSeconds, levelGenerationSliceBudgetRangeSeconds.max);
		float initialBudgetSeconds = Mathf.Clamp(levelGenerationSliceBudgetSeconds, minBudgetSeconds, maxBudgetSeconds);
		float targetFrameSeconds = Mathf.Max(0.001f, levelGenerationTargetFrameSeconds);
		float smoothingSeconds = Mathf.Max(0.001f, levelGenerationFrameTimeSmoothingSeconds);
		return new AdaptiveGenerationSliceController(initialBudgetSeconds, minBudgetSeconds, maxBudgetSeconds, targetFrameSeconds, Mathf.Max(0f, levelGenerationFrameTimeToleranceSeconds), smoothingSeconds, Mathf.Max(0f, levelGenerationBudgetGrowRate), Mathf.Max(0f, levelGenerationBudgetShrinkRate));
	}

	/// <summary>
	/// Shows the interactive canvas, shows the mobile input canvas only on mobile platforms, and
	/// enables touch only when a touchscreen is also present.
	/// </summary>
	private void PrepareInteractiveUiForCountdown()
	{
		if (!testUIManager) { return; }

		testUIManager.SetInteractiveCanvasVisible(true);
		testUIManager.SetMobileInputCanvasVisible(Application.isMobilePlatform);

		if (mobileInputHandler)
		{ mobileInputHandler.SetTouchInputEnabled(Application.isMobilePlatform && Touchscreen.current != null); }
	}

	/// <summary>
	/// Radius cleanup around a point. Every obstacle and non-boss enemy within crashCleanupRadius
	/// is destroyed or killed and its penalties added to the base penalty; a 2 s base plus a 1.5 s
	/// obstacle and a 0.5 s enemy charges 4 s. Afterwards all active enemies and carriers are
	/// frozen.
	/// </summary>
	public void PerformCrashCleanup(Vector3 spawnPoint)
	{
		float crashTimePenaltyTotal = Mathf.Max(0f, crashTimePenaltySeconds);
		int crashScorePenaltyTotal = 0;

		// A non-positive radius skips the search but still freezes runtime objects and charges the
		// base penalty.
		if (crashCleanupRadius > 0f)
        {
            
            List<ObstacleBehaviour> obstacles = FindObstaclesInRadius(spawnPoint);
            foreach (ObstacleBehaviour obstacle in obstacles)
            {
                if (obstacle == null) { continue; }

                crashTimePenaltyTotal += obstacle.CrashTimePenaltySeconds;
                crashScorePenaltyTotal += obstacle.CrashScorePenalty;

                if (progressionManager != null)
                { progressionManager.RegisterObstacleDestroyedByCrashPenalty(obstacle); }

                DestroyObstacle(obstacle, true);
            }

            List<ArcadeEnemyController> enemies = FindEnemiesInRadius(spawnPoint);
            foreach (ArcadeEnemyController enemy in enemies)
            {
                if (enemy == null) { continue; }

				EnemyArchetypeData archetype = enemy.Archetype;
				// Bosses inside the radius are left untouched and add no penalty.
				if (archetype != null && archetype.EnemyClass == EnemyClass.Boss)
				{
					continue;
				}

				if (archetype != null)
				{
					crashTimePenaltyTotal += archetype.CrashTimePenaltySeconds;
					crashScorePenaltyTotal += archetype.CrashScorePenalty;

					if (progressionManager != null)
					{ progressionManager.RegisterEnemyDestroyedByCrashPenalty(archetype); }
				}

                TestHealthComponent health = enemy.Health;
                if (health != null && !health.IsDead)
                { health.Die(); }
            }
        }

        foreach (ArcadeEnemyController enemy in activeEnemies)
        {
            if (enemy == null) { continue; }
            enemy.SetFrozen(true);
        }

        foreach (AerialAdCarrier aerialCarrier in activeAerialCarriers)
        {
            if (!aerialCarrier) { continue; }
            aerialCarrier.SetFrozen(true);
        }

        // Penalties are reported only after every object has been processed, as a single time and
        // a single score amount.
        if (progressionManager == null) { return; }

		progressionManager.RegisterCrashPenaltyTime(crashTimePenaltyTotal);
		progressionManager.RegisterCrashPenaltyScore(crashScorePenaltyTotal);
    }

	/// <summary>
	/// Returns the player only while it counts as an active target.
	/// </summary>
	public bool TryGetActivePlayerTarget(out TestPlayerController activePlayer)
	{
		activePlayer = ActivePlayerTarget;
		return activePlayer != null;
	}

	/// <summary>
	/// Hits on child colliders count as the player because any transform under the player root
	/// matches.
	/// </summary>
	public bool IsTargetablePlayerTransform(Transform candidate)
	{
		if (!HasActivePlayerTarget || candidate == null) { return false; }

		Transform playerRoot = player.transform;
		return candidate == playerRoot || candidate.IsChildOf(playerRoot);
	}

	/// <summary>
	/// The flag can only be true while a player is assigned.
	/// </summary>
	public void SetPlayerTargetActive(bool isActive)
	{
		hasActivePlayerTarget = isActive && player != null;
	}

	/// <summary>
	/// Chooses between band cleanup with a path respawn pose and radius cleanup at the crash point.
	/// Radius cleanup is used inside an active arena or when no respawn band or pose can be
	/// resolved, and then no pending pose is stored.
	/// </summary>
	private void PrepareCrashRecovery(Vector3 crashPoint)
	{
		hasPendingCrashRespawnPose = false;
		pendingCrashRespawnPosition = Vector3.zero;
		pendingCrashRespawnRotation = Quaternion.identity;

		if (HasBossArenaRespawnTarget(player) || !TryResolveCrashRespawnBand(out int respawnBandIndex, out float respawnDistance) || !TryResolveCrashRespawnPose(respawnDistance, out pendingCrashRespawnPosition, out pendingCrashRespawnRotation))
		{
			PerformCrashCleanup(crashPoint);
			return;
		}

		hasPendingCrashRespawnPose = true;
		PerformCrashBandCleanup(respawnBandIndex);
	}

	/// <summary>
	/// Maps the player's path distance to a band and returns that band's centre distance: 123 m
	/// with 4 m bands gives band 30, clamped to the last band.
	/// </summary>
	private bool TryResolveCrashRespawnBand(out int respawnBandIndex, out float respawnDistance)
	{
		respawnBandIndex = -1;
		respawnDistance = 0f;

		if (pathBuilder == null || !pathBuilder.HasCellGrid || player == null || player.tracker == null)
		{ return false; }

		PathCellGrid grid = pathBuilder.CellGrid;
		if (grid == null || grid.BandCount <= 0) { return false; }

		float bandSize = pathBuilder.BandSize;
		if (bandSize <= 0f) { return false; }

		float playerDistance = Mathf.Max(0f, player.tracker.PathDistance);
		int currentBandIndex = Mathf.FloorToInt(playerDistance / bandSize);
		respawnBandIndex = Mathf.Clamp(currentBandIndex, 0, grid.BandCount - 1);
		// The band centre distance is read from lane 0, the same for every lane of a band.
		respawnDistance = grid.GetCell(new PathCellCoord(respawnBandIndex, 0)).bandCenterDistance;
		return true;
	}

	/// <summary>
	/// Asks the path builder for the tube centre pose at the respawn distance.
	/// </summary>
	private bool TryResolveCrashRespawnPose(float respawnDistance, out Vector3 respawnPosition, out Quaternion respawnRotation)
	{
		respawnPosition = Vector3.zero;
		respawnRotation = Quaternion.identity;
		if (pathBuilder == null) { return false; }

		pathBuilder.GetTubeCenterAtDistance(respawnDistance, out respawnPosition, out respawnRotation);
		return true;
	}

	/// <summary>
	/// Clears obstacles, enemies and carriers in the bands around the respawn band and charges
	/// their penalties. With the respawn at band 30 and 2 bands each way, bands 28–32 are cleared;
	/// at band 1 the range is clamped to 0–3.
	/// </summary>
	private void PerformCrashBandCleanup(int respawnBandIndex)
	{
		if (pathBuilder == null || !pathBuilder.HasCellGrid)
		{
			// Without a cell grid the radius cleanup around the player is used instead.
			PerformCrashCleanup(player ? player.transform.position : Vector3.zero);
			return;
		}

		PathCellGrid grid = pathBuilder.CellGrid;
		if (grid == null || grid.BandCount <= 0) { return; }

		int clampedBehind = Mathf.Clamp(crashRespawnClearBandsBehind, 0, Mathf.Max(0, bandsBehindActive));
		int clampedAhead = Mathf.Clamp(crashRespawnClearBandsAhead, 0, Mathf.Max(0, bandsAheadActive));
		int minClearBandIndex = Mathf.Clamp(respawnBandIndex - clampedBehind, 0, grid.BandCount - 1);
		int maxClearBandIndex = Mathf.Clamp(respawnBandIndex + clampedAhead, 0, grid.BandCount - 1);

		float crashTimePenaltyTotal = Mathf.Max(0f, crashTimePenaltySeconds);
		int crashScorePenaltyTotal = 0;

		ClearObstacleBands(minClearBandIndex, maxClearBandIndex, ref crashTimePenaltyTotal, ref crashScorePenaltyTotal);
		ClearEnemyBands(minClearBandIndex, maxClearBandIndex, ref crashTimePenaltyTotal, ref crashScorePenaltyTotal);
		ClearAerialBands(minClearBandIndex, maxClearBandIndex);

		if (!progressionManager) { return; }

		progressionManager.RegisterCrashPenaltyTime(crashTimePenaltyTotal);
		progressionManager.RegisterCrashPenaltyScore(crashScorePenaltyTotal);
	}

	/// <summary>
	/// Applies the frozen state to every registered enemy and aerial carrier, skipping destroyed
	/// entries.
	/// </summary>
	private void SetRuntimeObjectsFrozen(bool frozen)
	{
		foreach (ArcadeEnemyController enemy in activeEnemies)
		{
			if (enemy != null) { enemy.SetFrozen(frozen); }
		}

		foreach (AerialAdCarrier aerialCarrier in activeAerialCarriers)
		{
			if (!aerialCarrier) { continue; }
			aerialCarrier.SetFrozen(frozen);
		}
	}

	/// <summary>
	/// Finds obstacles whose assigned cell lies in the band range, including inactive ones still
	/// waiting to stream in, then charges and destroys them in a second pass. Obstacles without a
	/// cell coordinate are ignored.
	/// </summary>
	private void ClearObstacleBands(int minBand, int maxBand, ref float crashTime, ref int crashScore)
	{
		if (obstacleRoot == null) { return; }

		obstacleBuffer.Clear();
		foreach (Transform child in obstacleRoot)
		{
			if (!child || !child.TryGetComponent(out ObstacleBehaviour obstacle) || !obstacle.HasCellCoord)
			{ continue; }

			int bandIndex = obstacle.CellCoord.bandIndex;
			if (bandIndex < minBand || bandIndex > maxBand) { continue; }
			obstacleBuffer.Add(obstacle);
		}

		foreach (ObstacleBehaviour obstacle in obstacleBuffer)
		{
			if (!obstacle) { continue; }

			crashTime += obstacle.CrashTimePenaltySeconds;
			crashScore += obstacle.CrashScorePenalty;

			if (progressionManager != null)
			{ progressionManager.RegisterObstacleDestroyedByCrashPenalty(obstacle); }

			DestroyObstacle(obstacle, true);
		}
	}

	/// <summary>
	/// Only registered active enemies are checked, by their current band. Matches are buffered
	/// first so the kills happen after the scan of activeEnemies is complete.
	/// </summary>
	private void ClearEnemyBands(int minBand, int maxBand, ref float crashTime, ref int crashScore)
	{
		enemyBuffer.Clear();
		foreach (ArcadeEnemyController enemy in activeEnemies)
		{
			if (!enemy) { continue; }
			int bandIndex = enemy.CurrentBandIndex;
			if (bandIndex < minBand || bandIndex > maxBand) { continue; }
			enemyBuffer.Add(enemy);
		}

		foreach (ArcadeEnemyController enemy in enemyBuffer)
		{ ApplyCrashCleanupToEnemy(enemy, ref crashTime, ref crashScore); }
	}

	/// <summary>
	/// Bosses are exempt; an enemy without an archetype is killed but adds no penalty.
	/// </summary>
	private void ApplyCrashCleanupToEnemy(ArcadeEnemyController enemy, ref float crashTime, ref int crashScore)
	{
		if (!enemy) { return; }

		EnemyArchetypeData archetype = enemy.Archetype;
		if (archetype != null && archetype.EnemyClass == EnemyClass.Boss) { return; }

		if (archetype != null)
		{
			crashTime += archetype.CrashTimePenaltySeconds;
			crashScore += archetype.CrashScorePenalty;

			if (progressionManager != null)
			{ progressionManager.RegisterEnemyDestroyedByCrashPenalty(archetype); }
		}

		TestHealthComponent health = enemy.Health;
		if (health != null && !health.IsDead)
		{ health.Die(); }
	}

	/// <summary>
	/// Carriers in the band range explode and are destroyed without penalty. Destroy is deferred,
	/// so the list entry stays until it is deregistered or pruned by TickAerialMotion.
	/// </summary>
	private void ClearAerialBands(int minBand, int maxBand)
	{
		for (int i = activeAerialCarriers.Count - 1; i >= 0; i--)
		{
			AerialAdCarrier aerialCarrier = activeAerialCarriers[i];
			if (!aerialCarrier) { continue; }

			int bandIndex = aerialCarrier.CurrentBandIndex;
			if (bandIndex < minBand || bandIndex > maxBand) { continue; }

			TryPlayDefaultExplosion(aerialCarrier.transform.position);
			Destroy(aerialCarrier.gameObject);
		}
	}

	/// <summary>
	/// Resets the player's motion and sets both the rigidbody and transform to the stored pose with
	/// zero velocity, then consumes the pending pose and resyncs the tracker.
	/// </summary>
	private void MovePlayerToPendingCrashRespawn(TestPlayerController targetPlayer)
	{
		if (!targetPlayer || !hasPendingCrashRespawnPose) { return; }

		targetPlayer.SetMovementEnabled(false);
		targetPlayer.ResetMotion(true, true, true);

		if (targetPlayer.PlaneRigidbody != null)
		{
			targetPlayer.PlaneRigidbody.position = pendingCrashRespawnPosition;
			targetPlayer.PlaneRigidbody.rotation = pendingCrashRespawnRotation;
			targetPlayer.PlaneRigidbody.linearVelocity = Vector3.zero;
			targetPlayer.PlaneRigidbody.angularVelocity = Vector3.zero;
		}

		targetPlayer.transform.SetPositionAndRotation(pendingCrashRespawnPosition, pendingCrashRespawnRotation);
		hasPendingCrashRespawnPose = false;
		ConfigurePlayerPathTracker(false);
	}

	/// <summary>
	/// Collects obstacles under obstacleRoot within the cleanup radius, including inactive ones, by
	/// comparing squared distances: a 15 m radius checks against 225. The returned list is the
	/// shared buffer.
	/// </summary>
	private List<ObstacleBehaviour> FindObstaclesInRadius(Vector3 center)
	{
		obstacleBuffer.Clear();
		if (obstacleRoot == null) { return obstacleBuffer; }

		float sqrRadius = crashCleanupRadius * crashCleanupRadius;

		foreach (Transform child in obstacleRoot)
		{
			if (child == null) { continue; }

			if (!child.TryGetComponent(out ObstacleBehaviour obstacle))
			{
				continue;
			}

			Vector3 delta = child.position - center;
			float sqrDistance = delta.sqrMagnitude;

			if (sqrDistance <= sqrRadius)
			{ obstacleBuffer.Add(obstacle); }
		}

		return obstacleBuffer;
	}

	/// <summary>
	/// Enemy counterpart of FindObstaclesInRadius, returning the shared enemy buffer.
	/// </summary>
	private List<ArcadeEnemyController> FindEnemiesInRadius(Vector3 center)
	{
		enemyBuffer.Clear();
		if (enemyRoot == null) { return enemyBuffer; }

		float sqrRadius = crashCleanupRadius * crashCleanupRadius;

		foreach (Transform child in enemyRoot)
		{
			if (child == null) { continue; }

			if (!child.TryGetComponent(out ArcadeEnemyController enemy))
			{
				continue;
			}

			Vector3 delta = child.position - center;
			float sqrDistance = delta.sqrMagnitude;

			if (sqrDistance <= sqrRadius)
			{
				enemyBuffer.Add(enemy);
			}
		}

		return enemyBuffer;
	}

	/// <summary>
	/// Plays the optional explosion, marks the obstacle as removed by crash cleanup, then destroys
	/// it.
	/// </summary>
	private void DestroyObstacle(ObstacleBehaviour obstacle, bool playExplosion = false)
	{
		if (obstacle == null) { return; }

		if (playExplosion)
		{ obstacle.TriggerExplosionAction(); }
		obstacle.MarkDestroyedByCrashCleanup();

		Destroy(obstacle.gameObject);
	}

    /// <summary>
    /// Plays the pooled default explosion when a pool manager exists.
    /// </summary>
    private void TryPlayDefaultExplosion(Vector3 origin)
    {
        if (poolManager == null) { return; }
        poolManager.TryPlayExplosion(origin);
    }

    /// <summary>
    /// Forwards kills to progression, ignoring missing archetypes.
    /// </summary>
    public void RegisterEnemyKilled(EnemyArchetypeData enemyArchetype)
    {
        if (progressionManager == null || enemyArchetype == null) { return; }
        progressionManager.RegisterEnemyKilled(enemyArchetype);
    }

    /// <summary>
    /// Forwards enemies that left by overspeed to progression, ignoring missing archetypes.
    /// </summary>
    public void RegisterEnemyOverspeedEscape(EnemyArchetypeData enemyArchetype)
    {
        if (progressionManager == null || enemyArchetype == null) { return; }
        progressionManager.RegisterEnemyOverspeedEscape(enemyArchetype);
    }
    #endregion
    #region End the Run
    /// <summary>
    /// Ends the run once; calls after completion or without level data do nothing.
    /// </summary>
    public void EndRun(bool cleared = true)
	{
		if (runPhase == RunPhase.Completed || levelData == null) { return; }

		CompleteRun(cleared);
	}

	/// <summary>
	/// In boss arena mode the cap opens the arena instead of ending the run; otherwise it ends the
	/// run as cleared.
	/// </summary>
	public void HandleLevelCapTriggered()
	{
		if (runPhase == RunPhase.Completed || levelData == null) { return; }

		if (levelData.endMode == LevelEndMode.BossArena)
		{
			EnterBossArenaThroughCap();
			return;
		}

		EndRun(true);
	}

	/// <summary>
	/// Unregisters the boss's targets, reports the defeat, and lowers the remaining count unless
	/// the boss is excluded from completion, which can then complete the run. Defeats outside an
	/// active arena are ignored.
	/// </summary>
	public void RegisterArenaBossDefeated(BossController boss)
	{
		if (!arenaActive || boss == null) { return; }

		DeregisterBossCombatTargets(boss);

		BossArchetypeData archetype = boss.Archetype;
		if (archetype != null && progressionManager != null)
		{ progressionManager.RegisterBossDefeated(archetype); }

		if (!boss.ExcludesFromCompletion)
		{ activeBossesRemaining = Mathf.Max(0, activeBossesRemaining - 1); }

		TryCompleteBossDefeated();
	}

	/// <summary>
	/// Gives movement back to the player once the current arena says entry is ready, undoing the
	/// lock from the arena move.
	/// </summary>
	public void NotifyBossArenaReadyForPlayer(BossArenaManager arena)
	{
		if (!arenaActive || arena == null || arena != activeArena) { return; }

		if (player != null)
		{
			player.SetMovementEnabled(true);
		}
	}

	/// <summary>
	/// Replaces any earlier registration for this boss with its current marker and assist targets.
	/// Markers are keyed by health, and the lookup keeps the last info per health. Assist targets
	/// already registered by anyone are not recorded for this boss, so deregistering it leaves them
	/// in place.
	/// </summary>
	public void RegisterBossCombatTargets(BossController boss, IReadOnlyList<BossMarkerTargetInfo> markerTargets, IReadOnlyList<BossAssistTargetInfo> assistTargets)
	{
		if (boss == null) { return; }

		DeregisterBossCombatTargets(boss);
		RegisterBossTargetCollections(boss, markerTargets);

		BossTargetRegistration registration = new BossTargetRegistration(new List<TestHealthComponent>(markerTargets != null ? markerTargets.Count : 0), new List<BossAssistTargetInfo>(assistTargets != null ? assistTargets.Count : 0));

		if (markerTargets != null)
		{
			foreach (BossMarkerTargetInfo markerTarget in markerTargets)
			{
				if (!markerTarget.IsValid) { continue; }

				TestHealthComponent health = markerTarget.Health;
				registration.markerHealths.Add(health);
				activeBossMarkerTargetLookup[health] = markerTarget;

				if (!activeBossMarkerTargets.Contains(markerTarget))
				{
					activeBossMarkerTargets.Add(markerTarget);
				}
			}
		}

		if (assistTargets != null)
		{
			foreach (BossAssistTargetInfo assistTarget in assistTargets)
			{
				if (!assistTarget.IsValid || activeBossAssistTargets.Contains(assistTarget)) { continue; }

				registration.assistTargets.Add(assistTarget);
				activeBossAssistTargets.Add(assistTarget);
			}
		}

		bossTargetRegistrations[boss] = registration;
	}

	/// <summary>
	/// Removes the boss's turrets and controller entry, then for each recorded marker health drops
	/// the lookup and the last matching list entry, and for each recorded assist target the last
	/// equal list entry.
	/// </summary>
	public void DeregisterBossCombatTargets(BossController boss)
	{
		DeregisterBossTargetCollections(boss);

		if (boss == null) { return; }

		if (!bossTargetRegistrations.TryGetValue(boss, out BossTargetRegistration registration)) { return; }

		foreach (TestHealthComponent health in registration.markerHealths)
		{
			if (!health) { continue; }

			activeBossMarkerTargetLookup.Remove(health);
			for (int i = activeBossMarkerTargets.Count - 1; i >= 0; i--)
			{
				if (activeBossMarkerTargets[i].Health != health) { continue; }

				activeBossMarkerTargets.RemoveAt(i);
				break;
			}
		}

		foreach (BossAssistTargetInfo assistTarget in registration.assistTargets)
		{
			for (int i = activeBossAssistTargets.Count - 1; i >= 0; i--)
			{
				if (!activeBossAssistTargets[i].Equals(assistTarget)) { continue; }

				activeBossAssistTargets.RemoveAt(i);
				break;
			}
		}

		bossTargetRegistrations.Remove(boss);
	}

	/// <summary>
	/// Finds a registered marker by its health component; a null or destroyed health finds nothing.
	/// </summary>
	public bool TryGetMarkerTargetInfo(TestHealthComponent health, out BossMarkerTargetInfo targetInfo)
    {
        if (health)
        { return activeBossMarkerTargetLookup.TryGetValue(health, out targetInfo); }

	    targetInfo = default;
	    return false;
	}

	/// <summary>
	/// Same lookup as TryGetMarkerTargetInfo.
	/// </summary>
	public bool TryGetBossMarkerTargetInfo(TestHealthComponent health, out BossMarkerTargetInfo targetInfo)
	{
		return TryGetMarkerTargetInfo(health, out targetInfo);
	}

	/// <summary>
	/// Fills results with live health components on the same team as the caller, excluding the
	/// caller, from the player, lifelines and emplacements. Enemies and boss markers are not
	/// candidates here.
	/// </summary>
	public void CollectFriendlyTargets(Team team, List<TestHealthComponent> results, TestHealthComponent selfHealth = null)
	{
		if (results == null) { return; }

		results.Clear();
		TryAddHealthTarget(results, HasActivePlayerTarget ? player.HealthComponent : null, team, true, selfHealth);

		foreach (TestLifeline lifeline in activeLifelines)
		{ TryAddHealthTarget(results, lifeline ? lifeline.HealthComponent : null, team, true, selfHealth); }

		foreach (TestEmplacement emplacement in activeTestEmplacements)
		{
			if (!emplacement || !emplacement.HealthComponent) { continue; }
			TryAddHealthTarget(results, emplacement.HealthComponent, team, true, selfHealth);
		}
	}

	/// <summary>
	/// Fills results with live health components on another team from the player, lifelines,
	/// emplacements, enemies and boss markers, excluding the caller.
	/// </summary>
	public void CollectHostileTargets(Team team, List<TestHealthComponent> results, TestHealthComponent selfHealth = null)
	{
		if (results == null) { return; }

		results.Clear();
		TryAddHealthTarget(results, HasActivePlayerTarget ? player.HealthComponent : null, team, false, selfHealth);

		foreach (TestLifeline lifeline in activeLifelines)
		{ TryAddHealthTarget(results, lifeline ? lifeline.HealthComponent : null, team, false, selfHealth); }

		foreach (TestEmplacement emplacement in activeTestEmplacements)
		{
			if (!emplacement || !emplacement.HealthComponent) { continue; }
			TryAddHealthTarget(results, emplacement.HealthComponent, team, false, selfHealth);
		}

		foreach (ArcadeEnemyController enemy in activeEnemies)
		{ TryAddHealthTarget(results, enemy ? enemy.Health : null, team, false, selfHealth); }

		foreach (BossMarkerTargetInfo marker in activeBossMarkerTargets)
		{ TryAddHealthTarget(results, marker.Health, team, false, selfHealth); }
	}

	/// <summary>
	/// Makes every living enemy and linked turret within the radius drop its target lock; objects
	/// exactly on the radius count as inside.
	/// </summary>
	public void BreakHostileTargeting(Vector3 origin, float radius)
	{
		float radiusSqr = radius * radius;

		foreach (ArcadeEnemyController enemy in activeEnemies)
		{
			if (!enemy || !enemy.Health || enemy.Health.IsDead) { continue; }
			if ((enemy.transform.position - origin).sqrMagnitude > radiusSqr) { continue; }
			enemy.BreakTargetingLock();
		}

		foreach (EnemyTurretController turret in activeEnemyTurrets)
		{
			if (!turret || !turret.Health || turret.Health.IsDead) { continue; }
			if ((turret.transform.position - origin).sqrMagnitude > radiusSqr) { continue; }
			turret.BreakTargetingLock();
		}
	}

	/// <summary>
	/// Records the boss and links each turret found on a marker's health object or its parents,
	/// each once per boss, adding it to the shared turret list if not already present.
	/// </summary>
	private void RegisterBossTargetCollections(BossController boss, IReadOnlyList<BossMarkerTargetInfo> markerTargets)
	{
		if (!boss) { return; }

		DeregisterBossTargetCollections(boss);

		activeBossControllers.Add(boss);
		List<EnemyTurretController> linkedTurrets = new List<EnemyTurretController>();
		bossTurretLookup[boss] = linkedTurrets;

		if (markerTargets == null) { return; }

		foreach (BossMarkerTargetInfo marker in markerTargets)
		{
			TestHealthComponent health = marker.Health;
			if (!health) { continue; }

			EnemyTurretController turret = health.GetComponent<EnemyTurretController>();
			if (!turret) { turret = health.GetComponentInParent<EnemyTurretController>(); }
			if (!turret || linkedTurrets.Contains(turret)) { continue; }

			linkedTurrets.Add(turret);
			if (!activeEnemyTurrets.Contains(turret)) { activeEnemyTurrets.Add(turret); }
		}
	}

	/// <summary>
	/// Removes the boss and every turret it linked; a turret linked by another boss is removed from
	/// the shared list as well.
	/// </summary>
	private void DeregisterBossTargetCollections(BossController boss)
	{
		if (!boss) { return; }

		activeBossControllers.Remove(boss);

		if (!bossTurretLookup.TryGetValue(boss, out List<EnemyTurretController> linkedTurrets)) { return; }

		foreach (EnemyTurretController turret in linkedTurrets)
		{ activeEnemyTurrets.Remove(turret); }

		bossTurretLookup.Remove(boss);
	}

	/// <summary>
	/// Completes the run only under the BossDefeated win condition, with no counted bosses left and
	/// no wave routine still spawning.
	/// </summary>
	private void TryCompleteBossDefeated()
	{
		if (runPhase == RunPhase.Completed || levelData == null) { return; }
		if (levelData.winCondition != EndWinCondition.BossDefeated) { return; }
		if (activeBossesRemaining > 0 || bossWaveRoutine != null) { return; }

		CompleteRun(true);
	}

	/// <summary>
	/// Marks the run complete, stops the timer, streaming, targeting and player movement, freezes
	/// runtime objects and finalises the score with the progression manager's clear time.
	/// </summary>
	private void CompleteRun(bool cleared = true)
	{
		if (runPhase == RunPhase.Completed) { return; }

		runPhase = RunPhase.Completed;
		runTimerActive = false;
		streamingEnabled = false;
		SetPlayerTargetActive(false);

		if (player != null)
		{
			player.SetMovementEnabled(false);
		}

		foreach (ArcadeEnemyController enemy in activeEnemies)
		{ if (enemy != null) { enemy.SetFrozen(true); } }

        foreach (AerialAdCarrier aerialCarrier in activeAerialCarriers)
        {
            if (!aerialCarrier) { continue; }
            aerialCarrier.SetFrozen(true);
        }

        if (progressionManager == null) { return; }

        progressionManager.FinalizeRunScore(progressionManager.ActualClearTimeSeconds, cleared);
        progressionManager.UpdateGameoverScore(cleared);
    }
    #endregion
    #region Streaming
    /// <summary>
    /// Deactivates every built segment so streaming can enable only the window around the player.
    /// </summary>
    private void PrimeSegmentStreaming()
	{
		if (pathBuilder == null || pathBuilder.spawned == null) { return; }

		List<TubeSegment> segments = pathBuilder.spawned;

		foreach (TubeSegment segment in segments)
		{
			if (segment == null) { continue; }
			if (segment.gameObject.activeSelf)
				segment.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Forces a window update at the player's current band, because after a reset the stored bounds
	/// would otherwise decide nothing changed.
	/// </summary>
	private void ApplyInitialStreamingWindow()
	{
		if (pathBuilder == null || !pathBuilder.HasCellGrid || player == null || player.tracker == null) { return; }

		// Ensure the initial streaming window matches the player's current progress
		UpdateStreamingWindow(true);
	}

	/// <summary>
	/// Updates the window at most once per interval: 0.5 s at 60 fps is roughly every 30 frames.
	/// </summary>
	private void UpdateStreaming(float deltaTime)
	{
		if (!streamingEnabled)
		{ return; }

		if (pathBuilder == null || !pathBuilder.HasCellGrid || player == null || player.tracker == null) { return; }

		float interval = streamingTickInterval > 0f ? streamingTickInterval : 0.1f;
		streamingTimer += Mathf.Max(0f, deltaTime);
		if (streamingTimer < interval) { return; }

		streamingTimer = 0f;
		UpdateStreamingWindow(false);
	}

	/// <summary>
	/// Works out the band window around the player, activates queued enemies and obstacles inside
	/// it and toggles segments. With the player at band 100, 10 behind, 40 ahead and 500 bands, the
	/// window is 90..140. Objects behind the window are not deactivated here.
	/// </summary>
	private void UpdateStreamingWindow(bool forceUpdate)
	{
		if (pathBuilder == null) { return; }
		PathCellGrid grid = pathBuilder.CellGrid;
		if (grid == null) { return; }
		if (!streamingEnabled) { return; }

		int playerBand = GetPlayerBandIndex(grid.BandCount);
		if (playerBand < 0) { return; }

		int minActiveBand = Mathf.Max(0, playerBand - Mathf.Max(0, bandsBehindActive));
		int maxActiveBand = Mathf.Min(grid.BandCount - 1, playerBand + Mathf.Max(0, bandsAheadActive));

		bool windowChanged = forceUpdate || minActiveBand != lastMinActiveBand || maxActiveBand != lastMaxActiveBand;

		// Bounds are stored before the change check so the next tick compares against this window.
		lastMinActiveBand = minActiveBand;
		lastMaxActiveBand = maxActiveBand;

		if (!windowChanged) { return; }

		ActivateInactiveEnemiesInWindow(minActiveBand, maxActiveBand);
		ActivateInactiveObstaclesInWindow(minActiveBand, maxActiveBand);

		StreamSegments(minActiveBand, maxActiveBand);
	}
	/// <summary>
	/// Opens the arena first and stops if that fails, then freezes and hides tube content, moves
	/// the player to the arena spawn and starts the boss waves.
	/// </summary>
	private void EnterBossArenaThroughCap()
	{
		if (arenaActive || levelData == null || levelData.endMode != LevelEndMode.BossArena) { return; }
		if (!ActivateBossArena()) { return; }

		foreach (ArcadeEnemyController enemy in activeEnemies)
		{ if (enemy != null) { enemy.SetFrozen(true); } }

		foreach (AerialAdCarrier aerialCarrier in activeAerialCarriers)
		{
			if (!aerialCarrier) { continue; }
			aerialCarrier.SetFrozen(true);
		}
		DisableNonArenaRuntimeObjects();

		MovePlayerToBossArenaSpawn();
		bossWaveRoutine = StartCoroutine(RunBossWaves());
	}

	/// <summary>
	/// Creates the arena when it was not preloaded, then initialises, enables and prepares it for
	/// entry. The boss count resets, streaming stops and the phase becomes BossFight.
	/// </summary>
	private bool ActivateBossArena()
	{
		if (arenaActive) { return true; }
		if (levelData == null || levelData.endMode != LevelEndMode.BossArena) { return false; }

		if (activeArena == null)
		{
			if (levelData.bossArenaPrefab == null || !arenaPoseReady)
			{
				Debug.LogWarning("ArcadeSceneManager: Boss arena prefab is missing or end pose is not ready.");
				return false;
			}

			activeArena = Instantiate(levelData.bossArenaPrefab, arenaSpawnPosition, arenaSpawnRotation);
			ParentTransformPreservingWorldScale(activeArena.transform, endRoot);
		}

		activeArena.Initialise(this);
		activeArena.gameObject.SetActive(true);
		activeArena.PrepareEntry();

		arenaActive = true;
		activeBossesRemaining = 0;
		streamingEnabled = false;
		runPhase = RunPhase.BossFight;
		return true;
	}

	/// <summary>
	/// Spawns waves in order, each after its delay in scaled time; a wave without spawns only adds
	/// its delay. The handle is cleared a frame after the last wave, then completion is checked.
	/// With no waves, completion is checked at once.
	/// </summary>
	private IEnumerator RunBossWaves()
	{
		if (levelData == null || levelData.bossWaves == null || levelData.bossWaves.Count == 0)
		{
			TryCompleteBossDefeated();
			yield break;
		}

		foreach (ArenaBossWave wave in levelData.bossWaves)
		{
			float delay = Mathf.Max(0f, wave.delaySeconds);
			if (delay > 0f)
			{ yield return new WaitForSeconds(delay); }

			List<ArenaBossSpawn> spawns = wave.spawns;
			if (spawns == null) { continue; }
			foreach (ArenaBossSpawn spawn in spawns)
			{ for (int count = Mathf.Max(0, spawn.count), i = 0; i < count; i++) SpawnArenaBoss(spawn); }
		}

		yield return null;
		bossWaveRoutine = null;
		TryCompleteBossDefeated();
	}

	/// <summary>
	/// Spawns a boss at the arena origin under the arena, lets the arena place it within its spawn
	/// bounds, and initialises it. Only bosses with a controller can count toward completion.
	/// </summary>
	private void SpawnArenaBoss(ArenaBossSpawn spawn)
	{
		if (activeArena == null) { return; }
		if (spawn.archetype == null) { Debug.LogWarning("ArcadeSceneManager: Boss spawn entry missing archetype."); return; }

		GameObject prefab = spawn.prefabOverride != null ? spawn.prefabOverride : spawn.archetype.BossPrefab;
		if (prefab == null) { Debug.LogWarning("ArcadeSceneManager: Boss spawn entry missing prefab."); return; }

		GameObject bossObject = Instantiate(prefab, activeArena.transform.position, activeArena.transform.rotation);
		ParentTransformPreservingWorldScale(bossObject.transform, activeArena.transform);
		activeArena.PlaceObjectWithinSpawnBounds(bossObject);

		if (bossObject.TryGetComponent<BossController>(out BossController controller))
		{
			bool excludeFromCompletion = spawn.excludeFromCompletion;
			BossSpawnRuntimeData runtimeData = new BossSpawnRuntimeData(this, activeArena, player, excludeFromCompletion, spawn.presetDifficultyRank);
			controller.Initialise(runtimeData);

			if (!excludeFromCompletion)
			{ activeBossesRemaining++; }

			if (progressionManager != null)
			{ progressionManager.RegisterBossSpawned(spawn.archetype); }
		}
		else
		{
			Debug.LogWarning("ArcadeSceneManager: Spawned boss prefab missing BossController.", bossObject);
		}
	}

	private void MovePlayerToBossArenaSpawn()
	{
		TryMovePlayerToBossArenaSpawn(player);
	}

	/// <summary>
	/// An arena respawn needs an active arena instance and a player.
	/// </summary>
	private bool HasBossArenaRespawnTarget(TestPlayerController targetPlayer)
	{
		return arenaActive && activeArena != null && targetPlayer != null;
	}

	/// <summary>
	/// Locks and resets the player before asking the arena for a spawn pose, so the player stays
	/// locked even when no pose is returned; NotifyBossArenaReadyForPlayer or the death routine
	/// restores movement.
	/// </summary>
	private void TryMovePlayerToBossArenaSpawn(TestPlayerController targetPlayer)
	{
		if (!HasBossArenaRespawnTarget(targetPlayer)) { return; }

		targetPlayer.SetMovementEnabled(false);
		targetPlayer.ResetMotion(true, true, true);

		if (!activeArena.TryGetPlayerSpawnPose(out Vector3 playerSpawnPosition, out Quaternion playerSpawnRotation)) { return; }

		if (targetPlayer.PlaneRigidbody != null)
		{
			targetPlayer.PlaneRigidbody.position = playerSpawnPosition;
			targetPlayer.PlaneRigidbody.rotation = playerSpawnRotation;
			targetPlayer.PlaneRigidbody.linearVelocity = Vector3.zero;
			targetPlayer.PlaneRigidbody.angularVelocity = Vector3.zero;
		}

		targetPlayer.transform.SetPositionAndRotation(playerSpawnPosition, playerSpawnRotation);
		ConfigurePlayerPathTracker(false);
	}

	/// <summary>
	/// Points the tracker at the current path builder; a full reinitialise follows a path rebuild,
	/// while a transform resync follows a teleport.
	/// </summary>
	private void ConfigurePlayerPathTracker(bool reinitialize)
	{
		if (player == null || player.tracker == null || pathBuilder == null) { return; }

		player.tracker.pathBuilder = pathBuilder;
		if (reinitialize)
		{
			player.tracker.Initialize();
			return;
		}

		player.tracker.ForceUpdateFromTransform();
	}

	/// <summary>
	/// Floors path distance by band size and clamps to the grid, returning -1 when the tracker,
	/// builder, band size or band count is missing or invalid.
	/// </summary>
	private int GetPlayerBandIndex(int bandCount)
	{
		if (player == null || player.tracker == null || pathBuilder == null) { return -1; }

		float bandSize = pathBuilder.BandSize;
		if (bandSize <= 0f || bandCount <= 0) { return -1; }

		float distance = Mathf.Max(0f, player.tracker.PathDistance);
		int bandIndex = Mathf.FloorToInt(distance / bandSize);
		return Mathf.Clamp(bandIndex, 0, bandCount - 1);
	}

	/// <summary>
	/// One bucket per band of inactive spawns waiting for the window. A null bucket marks a band
	/// already streamed in, so later registrations for that band activate at once.
	/// </summary>
	private List<List<ArcadeEnemyController>> enemyStreamingBands;
	private List<List<ObstacleBehaviour>> obstacleStreamingBands;
    

	/// <summary>
	/// Activates and registers every queued enemy in the window's bands, then empties each bucket
	/// and sets it to null so the band is not processed again.
	/// </summary>
	private void ActivateInactiveEnemiesInWindow(int minActiveBand, int maxActiveBand)
	{
		if (enemyStreamingBands == null) { return; }

		int bandCount = enemyStreamingBands.Count;
		if (bandCount <= 0) { return; }

		int minBand = Mathf.Clamp(minActiveBand, 0, bandCount - 1);
		int maxBand = Mathf.Clamp(maxActiveBand, 0, bandCount - 1);

		for (int bandIndex = minBand; bandIndex <= maxBand; bandIndex++)
		{
			List<ArcadeEnemyController> bandList = enemyStreamingBands[bandIndex];
			if (bandList == null || bandList.Count == 0)
			{
				enemyStreamingBands[bandIndex] = null;
				continue;
			}

			foreach (ArcadeEnemyController controller in bandList)
			{
				if (controller == null) { continue; }
				controller.gameObject.SetActive(true);
				RegisterActiveEnemy(controller);
			}

			bandList.Clear();
			enemyStreamingBands[bandIndex] = null;
		}
	}

	/// <summary>
	/// Obstacle counterpart of ActivateInactiveEnemiesInWindow; obstacles are activated but not
	/// added to a registry.
	/// </summary>
	private void ActivateInactiveObstaclesInWindow(int minActiveBand, int maxActiveBand)
	{
		if (obstacleStreamingBands == null) { return; }

		int bandCount = obstacleStreamingBands.Count;
		if (bandCount <= 0) { return; }

		int minBand = Mathf.Clamp(minActiveBand, 0, bandCount - 1);
		int maxBand = Mathf.Clamp(maxActiveBand, 0, bandCount - 1);

		for (int bandIndex = minBand; bandIndex <= maxBand; bandIndex++)
		{
			List<ObstacleBehaviour> bandList = obstacleStreamingBands[bandIndex];
			if (bandList == null || bandList.Count == 0)
			{
				obstacleStreamingBands[bandIndex] = null;
				continue;
			}

			foreach (ObstacleBehaviour obstacle in bandList)
			{
				if (obstacle != null) { obstacle.gameObject.SetActive(true); }
			}

			bandList.Clear();
			obstacleStreamingBands[bandIndex] = null;
		}
	}

	/// <summary>
	/// Converts the band window to segments and toggles only the difference from the last window:
	/// going from segments 4..7 to 5..8 disables 4 and enables 8. The first call enables the whole
	/// window.
	/// </summary>
	private void StreamSegments(int minActiveBand, int maxActiveBand)
	{
		if (pathBuilder == null || pathBuilder.spawned == null) { return; }

		List<TubeSegment> segments = pathBuilder.spawned;
        int segmentCount = segments.Count;
        if (segmentCount <= 0) { return; }

		int bandsPerSegment = pathBuilder != null ? Mathf.Max(1, pathBuilder.bandsPerSegment) : Mathf.Max(1, BandsPerSegment);
		int minActiveSegment = Mathf.Clamp(minActiveBand / bandsPerSegment, 0, segmentCount - 1);
		int maxActiveSegment = Mathf.Clamp(maxActiveBand / bandsPerSegment, 0, segmentCount - 1);
		if (maxActiveSegment < minActiveSegment) { maxActiveSegment = minActiveSegment; }

		bool hasPreviousWindow = lastMinActiveSegment >= 0 && lastMaxActiveSegment >= 0;
		if (!hasPreviousWindow)
		{
			SetSegmentsActive(segments, minActiveSegment, maxActiveSegment, true);
			lastMinActiveSegment = minActiveSegment;
			lastMaxActiveSegment = maxActiveSegment;
			return;
		}

		if (minActiveSegment > lastMinActiveSegment) { SetSegmentsActive(segments, lastMinActiveSegment, minActiveSegment - 1, false); }
		else if (minActiveSegment < lastMinActiveSegment) { SetSegmentsActive(segments, minActiveSegment, lastMinActiveSegment - 1, true); }

		if (maxActiveSegment > lastMaxActiveSegment) { SetSegmentsActive(segments, lastMaxActiveSegment + 1, maxActiveSegment, true); }
		else if (maxActiveSegment < lastMaxActiveSegment) { SetSegmentsActive(segments, maxActiveSegment + 1, lastMaxActiveSegment, false); }

		lastMinActiveSegment = minActiveSegment;
		lastMaxActiveSegment = maxActiveSegment;

	}

	/// <summary>
	/// Sets the segments in an inclusive, clamped index range, touching only those whose state
	/// differs.
	/// </summary>
	private void SetSegmentsActive(List<TubeSegment> segments, int startIndex, int endIndex, bool active)
	{
		if (segments == null) { return; }
		if (startIndex > endIndex) { return; }

		int count = segments.Count;
		int clampedStart = Mathf.Clamp(startIndex, 0, count - 1);
		int clampedEnd = Mathf.Clamp(endIndex, 0, count - 1);

		for (int i = clampedStart; i <= clampedEnd; i++)
		{
			TubeSegment segment = segments[i];
			if (segment == null) { continue; }

			GameObject segmentGameObject = segment.gameObject;
			if (segmentGameObject.activeSelf != active)
			{ segmentGameObject.SetActive(active); }
		}
	}
	/// <summary>
	/// Hides enemies, obstacles, carriers, end content other than the arena, and every tube segment
	/// when the arena opens.
	/// </summary>
	private void DisableNonArenaRuntimeObjects()
	{
		SetAllChildrenActive(enemyRoot, false);
		SetAllChildrenActive(obstacleRoot, false);
		SetAllChildrenActive(aerialRoot, false);
		SetAllEndChildrenExceptArenaActive(false);
		SetPathingObjectsActive(false);
	}

	/// <summary>
	/// Advances each registered carrier and prunes destroyed entries from the list, walking
	/// backward so removal does not skip elements.
	/// </summary>
	private void TickAerialMotion(float deltaTime)
	{
		for (int i = activeAerialCarriers.Count - 1; i >= 0; i--)
		{
			AerialAdCarrier aerialCarrier = activeAerialCarriers[i];
			if (!aerialCarrier)
			{
				activeAerialCarriers.RemoveAt(i);
				continue;
			}

			aerialCarrier.TickPathMotion(deltaTime);
		}
	}

	/// <summary>
	/// Leaves the active arena alone while toggling every other end-encounter child.
	/// </summary>
	private void SetAllEndChildrenExceptArenaActive(bool active)
	{
		if (endRoot == null) { return; }

		for (int i = 0; i < endRoot.childCount; i++)
		{
			Transform child = endRoot.GetChild(i);
			if (child == null) { continue; }
			if (activeArena != null && child == activeArena.transform) { continue; }

			GameObject childObject = child.gameObject;
			if (childObject.activeSelf != active)
			{ childObject.SetActive(active); }
		}
	}

	private static void SetAllChildrenActive(Transform root, bool active)
	{
		if (root == null) { return; }

		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child == null) { continue; }

			GameObject childObject = child.gameObject;
			if (childObject.activeSelf != active)
			{ childObject.SetActive(active); }
		}
	}

	/// <summary>
	/// Toggles every built tube segment at once, independent of the streaming window.
	/// </summary>
	private void SetPathingObjectsActive(bool active)
    {
        if (pathBuilder == null) { return; }
        List<TubeSegment> segments = pathBuilder.spawned;
        if (segments == null) { return; }

        foreach (TubeSegment segment in segments)
		{
			if (segment == null) { continue; }

			GameObject segmentGameObject = segment.gameObject;
			if (segmentGameObject.activeSelf != active)
			{ segmentGameObject.SetActive(active); }
		}
    }

    /// <summary>
    /// Parents while keeping the world pose, so the object stays where it was instantiated.
    /// </summary>
    private static void ParentTransformPreservingWorldScale(Transform child, Transform parent)
    {
        if (child == null || parent == null) { return; }
        child.SetParent(parent, true);
    }
    /// <summary>
    /// Sizes the enemy and obstacle buckets to the band count, reusing them when the size matches
    /// and otherwise creating new ones.
    /// </summary>
    private void InitialiseStreamingBuffers(int bandCount)
    {
        if (bandCount <= 0) { return; }

        if (enemyStreamingBands == null || enemyStreamingBands.Count != bandCount)
        {
            enemyStreamingBands = CreateBandBuckets<ArcadeEnemyController>(bandCount);
        }
        else
        {
            ClearBandBuckets(enemyStreamingBands);
        }

        if (obstacleStreamingBands == null || obstacleStreamingBands.Count != bandCount)
        {
            obstacleStreamingBands = CreateBandBuckets<ObstacleBehaviour>(bandCount);
        }
        else
        {
            ClearBandBuckets(obstacleStreamingBands);
        }
    }

    /// <summary>
    /// Creates one empty list per band.
    /// </summary>
    private static List<List<T>> CreateBandBuckets<T>(int bandCount)
    {
        List<List<T>> buckets = new List<List<T>>(bandCount);
        for (int i = 0; i < bandCount; i++)
        {
            buckets.Add(new List<T>());
        }

        return buckets;
    }

    /// <summary>
    /// Empties each bucket and replaces nulls left by earlier streaming with new lists, so every
    /// band can queue spawns again.
    /// </summary>
    private static void ClearBandBuckets<T>(List<List<T>> buckets)
    {
        if (buckets == null) { return; }
        for (int i = 0; i < buckets.Count; i++)
        {
            List<T> bucket = buckets[i];
            if (bucket == null)
            {
                buckets[i] = new List<T>();
                continue;
            }

            bucket.Clear();
        }
    }

    /// <summary>
    /// Queues the enemy in its band's bucket, or activates and registers it immediately when that
    /// band has already streamed in.
    /// </summary>
    private void RegisterEnemyForStreaming(ArcadeEnemyController controller, int bandIndex)
    {
        if (enemyStreamingBands == null || controller == null) { return; }

        int clampedBand = Mathf.Clamp(bandIndex, 0, enemyStreamingBands.Count - 1);
        List<ArcadeEnemyController> bandList = enemyStreamingBands[clampedBand];
        if (bandList == null)
        {
            controller.gameObject.SetActive(true);
            RegisterActiveEnemy(controller);
            return;
        }

        bandList.Add(controller);
    }

    /// <summary>
    /// Adds the enemy once; duplicates are rejected by the set.
    /// </summary>
    private void RegisterActiveEnemy(ArcadeEnemyController controller)
	{
		if (controller == null) { return; }
		if (!activeEnemySet.Add(controller)) { return; }

		activeEnemies.Add(controller);
	}

	/// <summary>
	/// Removes by swapping the last element into the gap: removing B from [A, B, C, D] leaves [A,
	/// D, C].
	/// </summary>
	public void DeregisterActiveEnemy(ArcadeEnemyController controller)
	{
		if (controller == null) { return; }
		if (!activeEnemySet.Remove(controller)) { return; }

		int index = activeEnemies.IndexOf(controller);
		if (index < 0) { return; }

		int lastIndex = activeEnemies.Count - 1;
		if (index != lastIndex)
		{ activeEnemies[index] = activeEnemies[lastIndex]; }

		activeEnemies.RemoveAt(lastIndex);
	}

	/// <summary>
	/// Adds the carrier once so TickAerialMotion moves it each frame.
	/// </summary>
	private void RegisterActiveAerialCarrier(AerialAdCarrier aerialCarrier)
	{
		if (!aerialCarrier) { return; }
		if (!activeAerialCarrierSet.Add(aerialCarrier)) { return; }

		activeAerialCarriers.Add(aerialCarrier);
	}

	/// <summary>
	/// Swap-with-last removal, as in DeregisterActiveEnemy.
	/// </summary>
	public void DeregisterActiveAerialCarrier(AerialAdCarrier aerialCarrier)
	{
		if (!aerialCarrier) { return; }
		if (!activeAerialCarrierSet.Remove(aerialCarrier)) { return; }

		int index = activeAerialCarriers.IndexOf(aerialCarrier);
		if (index < 0) { return; }

		int lastIndex = activeAerialCarriers.Count - 1;
		if (index != lastIndex)
		{ activeAerialCarriers[index] = activeAerialCarriers[lastIndex]; }

		activeAerialCarriers.RemoveAt(lastIndex);
	}

	/// <summary>
	/// Adds the lifeline once to the friendly and hostile target pools.
	/// </summary>
	public void RegisterLifeline(TestLifeline lifeline)
	{
		if (lifeline == null) { return; }
		if (!activeLifelineSet.Add(lifeline)) { return; }

		activeLifelines.Add(lifeline);
	}

	/// <summary>
	/// Swap-with-last removal, as in DeregisterActiveEnemy.
	/// </summary>
	public void DeregisterLifeline(TestLifeline lifeline)
	{
		if (lifeline == null) { return; }
		if (!activeLifelineSet.Remove(lifeline)) { return; }

		int index = activeLifelines.IndexOf(lifeline);
		if (index < 0) { return; }

		int lastIndex = activeLifelines.Count - 1;
		if (index != lastIndex)
		{ activeLifelines[index] = activeLifelines[lastIndex]; }

		activeLifelines.RemoveAt(lastIndex);
	}

	/// <summary>
	/// Queues the obstacle in its band, or activates it immediately when that band has already
	/// streamed in.
	/// </summary>
	private void RegisterObstacleForStreaming(ObstacleBehaviour obstacle, int bandIndex)
	{
		if (obstacleStreamingBands == null || obstacle == null) { return; }

		int clampedBand = Mathf.Clamp(bandIndex, 0, obstacleStreamingBands.Count - 1);
		List<ObstacleBehaviour> bandList = obstacleStreamingBands[clampedBand];
		if (bandList == null)
		{
			obstacle.gameObject.SetActive(true);
			return;
		}

		bandList.Add(obstacle);
	}

	/// <summary>
	/// A repeat registration first removes the emplacement and its old target info, then registers
	/// it again with the new info. Markers and assist targets are added only when valid and not
	/// already present.
	/// </summary>
	public void RegisterTestEmplacement(TestEmplacement emplacement, BossMarkerTargetInfo markerTargetInfo, BossAssistTargetInfo assistTargetInfo)
	{
		if (emplacement == null) { return; }
		if (!activeTestEmplacementSet.Add(emplacement))
		{
			DeregisterTestEmplacement(emplacement);
			activeTestEmplacementSet.Add(emplacement);
		}

		activeTestEmplacements.Add(emplacement);
		EmplacementTargetRegistration registration = new EmplacementTargetRegistration(markerTargetInfo, assistTargetInfo);
		testEmplacementRegistrations[emplacement] = registration;

		if (markerTargetInfo.IsValid)
		{
			activeBossMarkerTargetLookup[markerTargetInfo.Health] = markerTargetInfo;
			if (!activeBossMarkerTargets.Contains(markerTargetInfo))
			{ activeBossMarkerTargets.Add(markerTargetInfo); }
		}

		if (assistTargetInfo.IsValid && !activeBossAssistTargets.Contains(assistTargetInfo))
		{ activeBossAssistTargets.Add(assistTargetInfo); }
	}

	/// <summary>
	/// Removes the emplacement from its registry and withdraws the marker and assist entries it
	/// registered.
	/// </summary>
	public void DeregisterTestEmplacement(TestEmplacement emplacement)
	{
		if (emplacement == null) { return; }

		if (activeTestEmplacementSet.Remove(emplacement))
		{
			int index = activeTestEmplacements.IndexOf(emplacement);
			if (index >= 0)
			{
				int lastIndex = activeTestEmplacements.Count - 1;
				if (index != lastIndex)
				{ activeTestEmplacements[index] = activeTestEmplacements[lastIndex]; }

				activeTestEmplacements.RemoveAt(lastIndex);
			}
		}

		if (testEmplacementRegistrations.TryGetValue(emplacement, out EmplacementTargetRegistration registration))
		{
			if (registration.markerTargetInfo.IsValid)
			{
				activeBossMarkerTargetLookup.Remove(registration.markerTargetInfo.Health);
				for (int i = activeBossMarkerTargets.Count - 1; i >= 0; i--)
				{
					if (!activeBossMarkerTargets[i].Equals(registration.markerTargetInfo)) { continue; }

					activeBossMarkerTargets.RemoveAt(i);
					break;
				}
			}

			if (registration.assistTargetInfo.IsValid)
			{
				for (int i = activeBossAssistTargets.Count - 1; i >= 0; i--)
				{
					if (!activeBossAssistTargets[i].Equals(registration.assistTargetInfo)) { continue; }

					activeBossAssistTargets.RemoveAt(i);
					break;
				}
			}
		}

		testEmplacementRegistrations.Remove(emplacement);
	}

	/// <summary>
	/// Removing each handler before adding it keeps a repeated call from subscribing twice.
	/// </summary>
	private void HookPlayerDamageTracking()
	{
		if (player == null) { return; }

		TestHealthComponent health = player.HealthComponent;
		if (health == null) { return; }

		health.CurrentHPChanged -= HandlePlayerHPChanged;
		health.CurrentHPChanged += HandlePlayerHPChanged;
		health.CurrentShieldChanged -= HandlePlayerShieldChanged;
		health.CurrentShieldChanged += HandlePlayerShieldChanged;
	}

	private void UnhookPlayerDamageTracking()
	{
		if (player == null) { return; }

		TestHealthComponent health = player.HealthComponent;
		if (health == null) { return; }

		health.CurrentHPChanged -= HandlePlayerHPChanged;
		health.CurrentShieldChanged -= HandlePlayerShieldChanged;
	}

	/// <summary>
	/// Counts damage only when HP falls; healing and unchanged values are ignored.
	/// </summary>
	private void HandlePlayerHPChanged(int previousValue, int currentValue)
	{
		if (progressionManager == null || currentValue >= previousValue) { return; }
		progressionManager.RegisterDamageTaken();
	}

	/// <summary>
	/// Counts damage only when the shield falls.
	/// </summary>
	private void HandlePlayerShieldChanged(int previousValue, int currentValue)
	{
		if (progressionManager == null || currentValue >= previousValue) { return; }
		progressionManager.RegisterDamageTaken();
	}

	/// <summary>
	/// Skips missing, dead, self and duplicate health. includeFriendly true keeps targets on the
	/// caller's team, false keeps the rest; a target whose team resolves to Undefined is friendly
	/// to an Undefined caller.
	/// </summary>
	private static void TryAddHealthTarget(List<TestHealthComponent> results, TestHealthComponent health, Team sourceTeam, bool includeFriendly, TestHealthComponent selfHealth)
	{
		if (!health || health.IsDead || health == selfHealth) { return; }

		Team targetTeam = ResolveTargetTeam(health);
		bool isFriendly = targetTeam == sourceTeam;
		if (includeFriendly != isFriendly) { return; }
		if (!results.Contains(health))
		{ results.Add(health); }
	}

	/// <summary>
	/// Team comes from a TestController first, then a TestLifeline, then a TestEmplacement on the
	/// same object, else Undefined.
	/// </summary>
	private static Team ResolveTargetTeam(TestHealthComponent health)
	{
		if (!health) { return Team.Undefined; }

		if (health.TryGetComponent(out TestController controller))
		{ return controller.Team; }

		if (health.TryGetComponent(out TestLifeline lifeline))
		{ return lifeline.Team; }

		return health.TryGetComponent(out TestEmplacement emplacement) ? emplacement.EntityTeam : Team.Undefined;
	}

	/// <summary>
	/// Undo record for one boss registration.
	/// </summary>
	private readonly struct BossTargetRegistration
	{
		public readonly List<TestHealthComponent> markerHealths;
		public readonly List<BossAssistTargetInfo> assistTargets;

		public BossTargetRegistration(List<TestHealthComponent> markerHealths, List<BossAssistTargetInfo> assistTargets)
		{
			this.markerHealths = markerHealths;
			this.assistTargets = assistTargets;
		}
	}

	/// <summary>
	/// Marker and assist info an emplacement registered, stored for its later removal.
	/// </summary>
	private readonly struct EmplacementTargetRegistration
	{
		public readonly BossMarkerTargetInfo markerTargetInfo;
		public readonly BossAssistTargetInfo assistTargetInfo;

		public EmplacementTargetRegistration(BossMarkerTargetInfo markerTargetInfo, BossAssistTargetInfo assistTargetInfo)
		{
			this.markerTargetInfo = markerTargetInfo;
			this.assistTargetInfo = assistTargetInfo;
		}
	}

	/// <summary>
	/// Counts returned by GetLandPropPatchPreviewSummary.
	/// </summary>
	public readonly struct LandPropPatchPreviewSummary
	{
		public readonly int landCount;
		public readonly int areaCount;
		public readonly int authoredSurfaceMeshCount;
		public readonly int resolvedAreaCount;
		public readonly int fallbackResolvedAreaCount;
		public readonly int unresolvedAreaCount;

		public LandPropPatchPreviewSummary(int landCount, int areaCount, int authoredSurfaceMeshCount, int resolvedAreaCount, int fallbackResolvedAreaCount, int unresolvedAreaCount)
		{
			this.landCount = landCount;
			this.areaCount = areaCount;
			this.authoredSurfaceMeshCount = authoredSurfaceMeshCount;
			this.resolvedAreaCount = resolvedAreaCount;
			this.fallbackResolvedAreaCount = fallbackResolvedAreaCount;
			this.unresolvedAreaCount = unresolvedAreaCount;
		}
	}

	/// <summary>
	/// Paces sliced generation. ShouldYield ends a slice once its budget of real time is spent, and
	/// each resume measures how long the yielded frame took. It smooths that time and grows or
	/// shrinks the budget toward the target frame time within fixed limits.
	/// </summary>
	private sealed class AdaptiveGenerationSliceController
	{
		private readonly float minBudgetSeconds;
		private readonly float maxBudgetSeconds;
		private readonly float targetFrameSeconds;
		private readonly float frameTimeToleranceSeconds;
		private readonly float frameTimeSmoothingSeconds;
		private readonly float budgetGrowRate;
		private readonly float budgetShrinkRate;

		private float currentBudgetSeconds;
		private float smoothedFrameSeconds;
		private float sliceStartTime;
		private float yieldStartTime;
		private bool awaitingFrameResume;

		public AdaptiveGenerationSliceController(float initialBudgetSeconds, float minBudgetSeconds, float maxBudgetSeconds, float targetFrameSeconds, float frameTimeToleranceSeconds, float frameTimeSmoothingSeconds, float budgetGrowRate, float budgetShrinkRate)
		{
			this.minBudgetSeconds = minBudgetSeconds;
			this.maxBudgetSeconds = maxBudgetSeconds;
			this.targetFrameSeconds = targetFrameSeconds;
			this.frameTimeToleranceSeconds = frameTimeToleranceSeconds;
			this.frameTimeSmoothingSeconds = frameTimeSmoothingSeconds;
			this.budgetGrowRate = budgetGrowRate;
			this.budgetShrinkRate = budgetShrinkRate;
			currentBudgetSeconds = Mathf.Clamp(initialBudgetSeconds, minBudgetSeconds, maxBudgetSeconds);
			smoothedFrameSeconds = targetFrameSeconds;
			sliceStartTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Compares real time spent since the slice started against the current budget.
		/// </summary>
		public bool ShouldYield()
		{
			return Time.realtimeSinceStartup - sliceStartTime >= currentBudgetSeconds;
		}

		/// <summary>
		/// BeginYield and ResumeAfterYield are separate so an outside routine, such as the path
		/// builder, can make its own yield and still be timed.
		/// </summary>
		public void BeginYield()
		{
			yieldStartTime = Time.realtimeSinceStartup;
			awaitingFrameResume = true;
		}

		public void ResumeAfterYield()
		{
			CompleteFrameSample(Time.realtimeSinceStartup);
		}

		/// <summary>
		/// Times one frame around a single yield and starts the next slice.
		/// </summary>
		public IEnumerator YieldForNextSlice()
		{
			BeginYield();
			yield return null;
			ResumeAfterYield();
		}

		/// <summary>
		/// Smooths the measured frame with alpha = 1 − e^(−frame/smoothing): a 50 ms frame with 80
		/// ms smoothing gives alpha ≈ 0.465. With the defaults a smoothed 25 ms is 6.8 ms under the
		/// 31.8 ms lower bound, adding 6.8 × 0.35 ≈ 2.4 ms to the budget.
		/// </summary>
		private void CompleteFrameSample(float frameResumeTime)
		{
			// Without a matching BeginYield the sample counts as exactly the target frame time.
			float frameSeconds = awaitingFrameResume ? Mathf.Max(0.0001f, frameResumeTime - yieldStartTime) : targetFrameSeconds;
			awaitingFrameResume = false;

			float alpha = 1f - Mathf.Exp(-frameSeconds / frameTimeSmoothingSeconds);
			smoothedFrameSeconds = Mathf.Lerp(smoothedFrameSeconds, frameSeconds, alpha);

			float lowerBound = Mathf.Max(0.0001f, targetFrameSeconds - frameTimeToleranceSeconds);
			float upperBound = targetFrameSeconds + frameTimeToleranceSeconds;
			if (smoothedFrameSeconds < lowerBound)
			{ currentBudgetSeconds += (lowerBound - smoothedFrameSeconds) * budgetGrowRate; }
			else if (smoothedFrameSeconds > upperBound)
			{ currentBudgetSeconds -= (smoothedFrameSeconds - upperBound) * budgetShrinkRate; }

			currentBudgetSeconds = Mathf.Clamp(currentBudgetSeconds, minBudgetSeconds, maxBudgetSeconds);
			// The new slice starts at the resume time, so the time spent waiting is not charged to
			// the budget.
			sliceStartTime = frameResumeTime;
		}
	}

	/// <summary>
	/// Per-entry inputs prepared for one enemy spawn pass.
	/// </summary>
	private struct PreparedEnemySpawn
    {
        public GameObject prefab;
        public SpawnWindow window;
        public SpawnCounters counters;
        public float chance;
    }

    private struct PreparedObstacleSpawn
    {
        public ArcadeObstacleData obstacleData;
        public ObstacleBehaviour obstaclePrefab;
        public SpawnWindow window;
        public SpawnCounters counters;
        public float chance;
    }

    private struct PreparedAerialSpawn
    {
        public AerialAdCarrier aerialPrefab;
        public SpawnWindow window;
        public SpawnCounters counters;
        public float chance;
    }

    /// <summary>
    /// Pose, indices and remaining capacity of one band accepted for spawning; pathIndex and
    /// bandIndex currently hold the same value.
    /// </summary>
    private struct SpawnBandState
    {
        public int pathIndex;
        public int bandIndex;
        public int segmentIndex;
        public int bandCapacity;
        public Vector3 basePosition;
        public Quaternion baseRotation;
    }

    /// <summary>
    /// Path and grid data shared by every spawn in one pass.
    /// </summary>
    private struct SpawnContext
    {
        public PathCellGrid grid;
        public List<Vector3> path;
        public List<Quaternion> rotations;
        public IPathProgressProvider playerPathProvider;
        public float bandSize;
        public int bandCount;
        public int segmentCount;
        public int bandStride;
    }

    /// <summary>
    /// Caps, spacing anchors and per-segment and per-band counts for one entry; null arrays switch
    /// those caps off.
    /// </summary>
    private struct SpawnCounters
    {
        public int maxPerSegment;
        public int maxPerBand;
        public int minSegmentSpacing;
        public int minBandSpacing;
        public int lastSpawnSegment;
        public int lastSpawnBand;
        public int[] perSegmentCounts;
        public int[] perBandCounts;
    }

    /// <summary>
    /// Inclusive start and end band indices of an entry's spawn range.
    /// </summary>
    private struct SpawnWindow
    {
        public int startIndex;
        public int endIndex;
    }
    #endregion
}
#endregion
