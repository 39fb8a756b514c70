/*
 * Sets up and runs an offline demo flight scene. After one frame it picks the player's plane and
 * gathers the bots, then waits a few frames for lifelines to register. It then splits the planes
 * into teams, gives lifelines to teams, and places each team's planes at clear points inside the
 * shield of that team's first lifeline. Last it hands out targets and switches the planes back on.
 * During play it serves pooled tracers, missiles, sonic-boom particles, explosions and audio, and
 * turns each death into a feed message and, while the team's first lifeline lives, a delayed
 * respawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class DemoFlightSceneManager : MonoBehaviour
{
    /// <summary>
    /// Only the length of this array is read here, as the number of lifelines to wait for;
    /// lifelines enter activeLifelines through RegisterLifeline.
    /// </summary>
    public TestLifeline[] testLifelines;
    /// <summary>
    /// Candidate player planes: the cached selection is matched against them by codename, and the
    /// first one is the default when nothing was selected.
    /// </summary>
    public PlaneStatsHandler[] playerPlanes;
    public TestPlayerController selectedPlayerPlane;
    public TestBotController[] botPlanes;
    [SerializeField]
    private NavMapPathfinder navMapPathfinder;
    public GameObject loadingScreenPanel;
    public ParticleSystem[] planeExplosions;
    /// <summary>
    /// Raised with true when the player's plane dies and with false once its respawn has finished.
    /// </summary>
    public GameEvent respawnEvent;

    [SerializeField]
    private float respawnDelay = 3.0f;

    /// <summary>
    /// Round-robin cursors that mark where the next scan of each pool starts, so the entry just
    /// used is tried last next time.
    /// </summary>
    private int tracerIndex;
    private int sonicBoomIndex;
    private int audioSourceIndex;

    /// <summary>
    /// Every tracked plane, with the player first and then the bots in array order; only
    /// TrackController adds to it.
    /// </summary>
    public readonly List<TestController> activeControllers = new();
    public readonly List<TestLifeline> activeLifelines = new();
    public readonly List<TestMissile> activeMissiles = new();

    [Header("Tracer Pool")]
    [SerializeField]
    private Tracer[] tracerPool = System.Array.Empty<Tracer>();

    [Header("Sonic Boom Pool")]
    [SerializeField]
    private ParticleSystem[] sonicBoomPool = System.Array.Empty<ParticleSystem>();

    [Header("Audio Pools")]
    [SerializeField]
    private AudioSource[] audioSourcePool = System.Array.Empty<AudioSource>();
    [SerializeField]
    private AudioClip explosionClip;
    [SerializeField]
    private AudioClip sonicBoomClip;

    [SerializeField]
    private OfflineMessageFeedManager messageFeedManager;

    public Image[] redPlaneImages;
    public Image[] bluePlaneImages;
    public Image[] greenPlaneImages;
    public Image[] yellowPlaneImages;

    public Image redLifelineImage;
    public Image blueLifelineImage;
    public Image greenLifelineImage;
    public Image yellowLifelineImage;

    /// <summary>
    /// Per-team membership built in Awake from the assignable teams; a controller's position in its
    /// team list also picks its badge image, so order matters.
    /// </summary>
    private readonly Dictionary<Team, List<TestController>> teamControllers = new();
    private readonly Dictionary<Team, List<TestLifeline>> teamLifelines = new();
    private readonly List<TestController> pendingControllers = new();

    /// <summary>
    /// Half-size of the box that must be free of obstacles at a spawn point; it also shrinks the
    /// sampling area and lifts the fallback point above the shield center.
    /// </summary>
    [SerializeField]
    private Vector3 spawnClearanceHalfExtents = new(10f, 5f, 10f);
    /// <summary>
    /// Compared in squared form against the horizontal distance from the lifeline's transform, not
    /// from the shield center; 50 gives a threshold of 2500.
    /// </summary>
    [SerializeField, Min(50f)]
    private int minSpawnDistanceFromShieldCenter = 50;
    [SerializeField, Min(1)]
    private int spawnSampleAttempts = 10;
    private LayerMask spawnObstacleMask;
    /// <summary>
    /// Per-lifeline position in its lowest-node metadata list, so successive spawns at one lifeline
    /// start their node search at different entries.
    /// </summary>
    private readonly Dictionary<TestLifeline, int> lifelineSpawnNodeCursor = new();

    /// <summary>
    /// Caps bot placement only: GetRandomTeamWithCapacity prefers teams below this size, while the
    /// player joins a random team with no check.
    /// </summary>
    private const int maxTeamSize = 5;

    [Header("Missile Pools")]
    [SerializeField]
    private List<TestMissile> rkF1Missiles = new();
    [SerializeField]
    private List<TestMissile> hsm84Missiles = new();

    /// <summary>
    /// Keys are matched without regard to case, so a launch key in any casing finds the same pool.
    /// </summary>
    private readonly Dictionary<string, List<TestMissile>> missilePools = new(System.StringComparer.OrdinalIgnoreCase);

    private void Awake()
    {
        // Awake fills the layer mask, the missile lookup and one empty list per assignable team
        // before Start runs; a team outside TeamUtility.assignableTeams never gets a list.
        spawnObstacleMask = LayerMask.GetMask("Destructible", "Obstacle");
        BuildMissileLookup();
        foreach (Team team in TeamUtility.assignableTeams)
        {
            teamControllers[team] = new List<TestController>();
            teamLifelines[team] = new List<TestLifeline>();
        }
    }

    private void BuildMissileLookup()
    {
        missilePools.Clear();

        RegisterMissilePool("RK-F1", rkF1Missiles);
        RegisterMissilePool("HSM-84", hsm84Missiles);
    }

    private void RegisterMissilePool(string key, List<TestMissile> pool)
    {
        // A blank key or null list is skipped, so launches with that key later find no pool and do
        // nothing.
        if (string.IsNullOrWhiteSpace(key) || pool == null)
            return;

        missilePools[key] = pool;
    }

    private void Start() => StartCoroutine(InitializeSceneRoutine());

    private IEnumerator InitializeSceneRoutine()
    {
        // One frame passes before any setup, giving lifelines a chance to call RegisterLifeline
        // before the count is checked below.
        yield return null;
        InitializeSelectedPlayerPlane();
        BuildActiveControllerList();

        if (testLifelines != null && testLifelines.Length > 0)
        {
            // Waits at most ten more frames; after that setup goes on with whatever lifelines have
            // registered by then.
            var safetyFrames = 10;
            while (!AreAllLifelinesRegistered() && safetyFrames-- > 0)
            {
                yield return null;
            }
        }

        // With no planes to manage, the loading screen is hidden and team setup is skipped
        // entirely.
        if (activeControllers.Count == 0)
        {
            if (loadingScreenPanel != null)
                loadingScreenPanel.SetActive(false);
            yield break;
        }

        // Order matters: planes are disabled before they are moved, teams must exist before
        // lifelines are matched to them, and positioning and targeting both need both lists.
        // Enabling comes last so join messages show the final teams.
        DisableAllPlanes();
        AssignTeamsToControllers();
        AssignLifelinesToTeams();

        PositionTeamsAtAssignedLifelines();
        UpdateEnemyTargets();
        EnableAllPlanes();

        // Keeps the loading screen up for one more second after the planes are enabled.
        yield return new WaitForSeconds(1f);

        if (loadingScreenPanel != null)
            loadingScreenPanel.SetActive(false);

        // The player's plane starts with movement off; nothing else hands it control in this scene.
        if (selectedPlayerPlane != null)
            selectedPlayerPlane.SetMovementEnabled(true);
    }

    private void InitializeSelectedPlayerPlane()
    {
        // With no cached selection, an inspector-assigned player plane is kept; only if none is
        // set does the first entry of playerPlanes supply it.
        if (SelectionCache.SelectedPlaneData == null)
        {
            if (selectedPlayerPlane == null && playerPlanes != null && playerPlanes.Length > 0)
                selectedPlayerPlane = playerPlanes[0].GetComponent<TestPlayerController>();

            return;
        }

        // Takes the first plane whose codename matches; if none matches, selectedPlayerPlane keeps
        // whatever value it already had.
        foreach (PlaneStatsHandler plane in playerPlanes)
        {
            if (SelectionCache.SelectedPlaneData.codename != plane.planeData.codename)
                continue;

            selectedPlayerPlane = plane.GetComponent<TestPlayerController>();

            break;
        }
    }

    private void BuildActiveControllerList()
    {
        // Team lists are also cleared here, so a fresh run never keeps members from an earlier
        // one.
        activeControllers.Clear();
        pendingControllers.Clear();

        foreach (Team team in teamControllers.Keys)
            teamControllers[team].Clear();

        foreach (Team team in teamLifelines.Keys)
            teamLifelines[team].Clear();

        // The player is tracked before the bots, which puts it at index 0 of activeControllers.
        TrackController(selectedPlayerPlane);

        if (botPlanes == null)
            return;

        foreach (TestBotController bot in botPlanes)
            TrackController(bot);
    }

    private void TrackController(TestController controller)
    {
        if (controller == null)
            return;

        // Gives the controller a back-reference to this manager and the shared pathfinder, and
        // resets its team to Undefined until AssignTeamsToControllers runs.
        controller.demoFlightManager = this;
        controller.AssignNavMapPathfinder(navMapPathfinder);
        controller.Team = Team.Undefined;

        // The Contains check keeps a plane listed once even if it appears both as the player and
        // in botPlanes.
        if (!activeControllers.Contains(controller))
            activeControllers.Add(controller);
    }

    private bool AreAllLifelinesRegistered()
    {
        // With no configured lifelines any single registration is enough; otherwise the count must
        // reach the array length, so 3 registered out of 4 configured returns false.
        var expectedCount = testLifelines != null ? testLifelines.Length : 0;

        if (expectedCount == 0)
            return activeLifelines.Count > 0;

        return activeLifelines.Count >= expectedCount;
    }

    private void DisableAllPlanes()
    {
        foreach (TestController controller in activeControllers)
        {
            // Only planes that are active get switched off here, but EnableAllPlanes later
            // switches on every inactive controller, including any that started inactive.
            if (controller.gameObject.activeSelf)
                controller.gameObject.SetActive(false);
        }
    }

    private void AssignTeamsToControllers()
    {
        foreach (Team team in teamControllers.Keys)
            teamControllers[team].Clear();

        // The player's team is picked at random with no capacity check and before any bot, so it
        // never meets a full team.
        if (selectedPlayerPlane != null)
            AssignControllerToTeam(selectedPlayerPlane, TeamUtility.RandomTeam);

        if (botPlanes == null)
            return;

        foreach (TestBotController bot in botPlanes)
            AssignControllerToTeam(bot, GetRandomTeamWithCapacity());
    }

    /// <summary>
    /// Collects every team with fewer than maxTeamSize members and picks one uniformly; for
    /// example, with Red 5, Blue 2, Green 0 and Yellow 5, the result is Blue or Green with equal
    /// odds.
    /// </summary>
    private Team GetRandomTeamWithCapacity()
    {
        var candidateTeams = new List<Team>();

        foreach (Team team in TeamUtility.assignableTeams)
        {
            if (!teamControllers.TryGetValue(team, out var members))
                continue;
            if (members.Count < maxTeamSize)
                candidateTeams.Add(team);
        }

        if (candidateTeams.Count == 0)
            return GetTeamWithFewestMembers();

        var index = UnityEngine.Random.Range(0, candidateTeams.Count);
        return candidateTeams[index];
    }

    private Team GetTeamWithFewestMembers()
    {
        var minCount = int.MaxValue;
        var selectedTeams = new List<Team>();

        foreach (Team team in teamControllers.Keys)
        {
            // Teams holding no lifeline are passed over; if every team is passed over, the method
            // returns Red.
            if (teamLifelines[team].Count == 0) continue;

            var count = teamControllers[team].Count;

            if (count < minCount)
            {
                minCount = count;
                selectedTeams.Clear();
                selectedTeams.Add(team);
            }
            else if (count == minCount)
                selectedTeams.Add(team);
        }

        if (selectedTeams.Count == 0) selectedTeams.Add(Team.Red);

        // When several teams share the smallest count, one of them is chosen at random.
        return selectedTeams[Random.Range(0, selectedTeams.Count)];
    }

    private void AssignControllerToTeam(TestController controller, Team team)
    {
        // A new member takes the last slot, so the third plane on a team gets slot 2 and thus
        // badge image 2; a plane already in the list keeps its existing slot.
        controller.Team = team;
        int slotIndex;

        if (!teamControllers[team].Contains(controller))
        {
            teamControllers[team].Add(controller);
            slotIndex = teamControllers[team].Count - 1;
        }
        else
            slotIndex = teamControllers[team].IndexOf(controller);

        AssignPlaneBadge(controller, team, slotIndex);
    }

    private void AssignPlaneBadge(TestController controller, Team team, int index)
    {
        var badge = GetPlaneBadge(team, index);
        var health = controller.GetComponent<TestHealthComponent>();

        // The badge is hidden when this plane dies and shown again when it spawns.
        health.OnDeath += () =>
        {
            badge.enabled = false;
        };

        health.OnSpawn += () =>
        {
            badge.enabled = true;
        };
    }

    private void AssignLifelinesToTeams()
    {
        foreach (Team team in teamLifelines.Keys)
            teamLifelines[team].Clear();

        if (activeLifelines.Count == 0)
            return;

        // Shuffling a copy leaves the order of activeLifelines untouched.
        var availableLifelines = new List<TestLifeline>(activeLifelines.Count);

        foreach (TestLifeline lifeline in activeLifelines)
            availableLifelines.Add(lifeline);

        if (availableLifelines.Count == 0)
            return;

        Shuffle(availableLifelines);

        var assignedCount = 0;

        // The first pass gives each assignable team one lifeline in team order until lifelines run
        // out. With 6 lifelines and 4 teams, each team gets one, and the last two go one at a time
        // to a team with the fewest, chosen at random on ties, so two teams end up with two.
        foreach (Team team in TeamUtility.assignableTeams)
        {
            if (assignedCount >= availableLifelines.Count)
                break;

            AssignLifelineToTeam(availableLifelines[assignedCount++], team);
        }

        while (assignedCount < availableLifelines.Count)
            AssignLifelineToTeam(availableLifelines[assignedCount++], GetTeamWithFewestLifelines());
    }

    private void AssignLifelineToTeam(TestLifeline lifeline, Team team)
    {
        // Removing the lifeline from every team list first keeps it in at most one team.
        foreach (List<TestLifeline> teamLifeline in teamLifelines.Values)
            teamLifeline.Remove(lifeline);

        // The lifeline is recolored even for a team that has no list; in that case the method
        // returns before adding it or assigning a badge.
        lifeline.AssignTeam(team, TeamUtility.GetTeamColor(team));

        if (!teamLifelines.TryGetValue(team, out List<TestLifeline> lifelines))
            return;

        if (!lifelines.Contains(lifeline))
            lifelines.Add(lifeline);

        AssignLifelineBadge(lifeline, team);
    }

    /// <summary>
    /// Picks at random among the teams whose lifeline lists are currently shortest.
    /// </summary>
    private Team GetTeamWithFewestLifelines()
    {
        var minCount = int.MaxValue;
        var selectedTeams = new List<Team>();

        foreach (Team team in teamLifelines.Keys)
        {
            var count = teamLifelines[team].Count;
            if (count < minCount)
            {
                minCount = count;
                selectedTeams.Clear();
                selectedTeams.Add(team);
            }
            else if (count == minCount)
                selectedTeams.Add(team);
        }

        var index = UnityEngine.Random.Range(0, selectedTeams.Count);

        return selectedTeams[index];
    }

    private void PositionTeamsAtAssignedLifelines()
    {
        foreach (Team team in TeamUtility.assignableTeams)
        {
            if (!teamControllers.TryGetValue(team, out List<TestController> controllers) || controllers.Count == 0)
                continue;

            if (!teamLifelines.TryGetValue(team, out List<TestLifeline> lifelines) || lifelines.Count == 0)
                continue;

            // Only the team's first lifeline is used as the spawn anchor; every member of the team
            // is placed around it.
            var lifeline = lifelines[0];

            if (lifeline == null)
                continue;

            PositionControllersAtLifeline(controllers, lifeline);
        }
    }

    private void PositionControllersAtLifeline(List<TestController> controllers, TestLifeline lifeline)
    {
        foreach (TestController controller in controllers)
        {
            (Vector3 safeSpawnPosition, Quaternion spawnRotation, int spawnNodeIndex) = GetSafeSpawnPointNearLifeline(controller, lifeline);
            controller.transform.SetPositionAndRotation(safeSpawnPosition, spawnRotation);
            controller.SetSpawnNavigationNode(spawnNodeIndex);

            // Velocities are zeroed so a moved plane starts from rest instead of carrying motion
            // from before the move.
            var rb = controller.GetComponent<Rigidbody>();
            rb.linearVelocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
    }

    private void UpdateEnemyTargets()
    {
        var enemyLifelines = new List<TestLifeline>();

        foreach (TestController controller in activeControllers)
        {
            if (controller == null)
                continue;

            // Each controller gets three lists: the members of every other team, the lifelines of
            // every other team, and, as the third argument, the lifelines of its own team.
            Team team = controller.Team;

            var enemyControllers = new List<TestController>();
            foreach (Team otherTeam in TeamUtility.assignableTeams)
            {
                if (otherTeam == team)
                    continue;

                if (!teamControllers.TryGetValue(otherTeam, out List<TestController> members))
                    continue;

                if (members.Count == 0)
                    continue;

                foreach (TestController member in members)
                    enemyControllers.Add(member);
            }

            var allLifelines = new List<TestLifeline>();
            foreach (Team otherTeam in TeamUtility.assignableTeams)
            {
                if (otherTeam == team)
                    continue;

                if (!teamLifelines.TryGetValue(otherTeam, out List<TestLifeline> members))
                    continue;

                if (members.Count == 0)
                    continue;

                foreach (TestLifeline member in members)
                    allLifelines.Add(member);
            }

            enemyLifelines.Clear();
            if (teamLifelines.TryGetValue(team, out List<TestLifeline> friendlyLifelines) && friendlyLifelines.Count > 0)
            {
                foreach (TestLifeline lifeline in friendlyLifelines)
                    enemyLifelines.Add(lifeline);
            }

            controller.AssignEnemyTargets(enemyControllers, allLifelines, enemyLifelines);
        }
    }

    private void EnableAllPlanes()
    {
        foreach (TestController controller in activeControllers)
        {
            if (controller.gameObject.activeSelf)
                continue;

            controller.gameObject.SetActive(true);
            // Bots are announced by their bot name and the player as "Player", each with the team
            // it was just given.
            messageFeedManager.ShowJoinMessage(controller is TestBotController bot ? bot.botName : "Player", controller.Team);
        }
    }

    /// <summary>
    /// Scans the pool once, starting at the cursor and wrapping around, for an inactive tracer,
    /// which it activates and returns. With 4 tracers and the cursor at 3, the order is 3, 0, 1, 2;
    /// if 0 is free, the cursor moves to 1. When all are busy it returns false and still moves the
    /// cursor by one.
    /// </summary>
    public bool TryGetTracer(out Tracer tracer)
    {
        tracer = null;

        if (tracerPool == null || tracerPool.Length == 0)
            return false;

        var poolSize = tracerPool.Length;

        for (var i = 0; i < poolSize; i++)
        {
            var candidateIndex = (tracerIndex + i) % poolSize;
            var candidate = tracerPool[candidateIndex];

            if (candidate == null || candidate.gameObject.activeSelf)
                continue;

            tracerIndex = (candidateIndex + 1) % poolSize;
            candidate.gameObject.SetActive(true);
            tracer = candidate;

            return true;
        }

        tracerIndex = (tracerIndex + 1) % poolSize;

        return false;
    }

    public void LaunchMissile(Vector3 position, Quaternion rotation, in MissileLaunchData launchData)
    {
        // An unknown weapon key or an empty pool drops the launch without any effect.
        if (!missilePools.TryGetValue(launchData.WeaponKey, out List<TestMissile> pool) || pool == null || pool.Count == 0)
            return;

        // Unlike the other pools, missiles are searched from index 0 every time, and the first
        // inactive one is used.
        for (var i = 0; i < pool.Count; i++)
        {
            TestMissile candidate = pool[i];
            if (candidate == null || candidate.gameObject.activeSelf)
                continue;

            Transform candidateTransform = candidate.transform;
            candidateTransform.SetPositionAndRotation(position, rotation);
            candidate.demoFlightManager = this;
            // Clears the arcade manager reference, so only this manager is set on the missile.
            candidate.arcadePoolManager = null;
            // The missile is registered before it is activated and launched, so it is already in
            // activeMissiles once Launch runs.
            RegisterMissile(candidate);
            // The collider is switched off before activation and launch.
            candidate.MissileCollider.enabled = false;
            candidate.gameObject.SetActive(true);
            candidate.Launch(launchData);
            return;
        }
    }

    private void RegisterMissile(TestMissile missile)
    {
        if (!activeMissiles.Contains(missile))
            activeMissiles.Add(missile);
    }

    public void UnregisterMissile(TestMissile missile)
    {
        activeMissiles.Remove(missile);
    }

    public bool TryPlaySonicBoom(Transform triggerTransform, float coneAngle, float forwardOffset)
    {
        if (sonicBoomPool == null || sonicBoomPool.Length == 0)
            return false;

        var poolSize = sonicBoomPool.Length;

        for (var i = 0; i < poolSize; i++)
        {
            var candidateIndex = (sonicBoomIndex + i) % poolSize;
            ParticleSystem candidate = sonicBoomPool[candidateIndex];

            if (candidate == null || candidate.isPlaying)
                continue;

            // Moves the cursor past the chosen effect so the next boom starts its search one slot
            // later.
            sonicBoomIndex = (candidateIndex + 1) % poolSize;

            Vector3 spawnPosition = triggerTransform.position + triggerTransform.forward * forwardOffset;
            // Faces the effect back along the plane's forward axis, using the plane's up vector,
            // at a point forwardOffset ahead of it.
            Quaternion spawnRotation = Quaternion.LookRotation(-triggerTransform.forward, triggerTransform.up);

            candidate.transform.SetPositionAndRotation(spawnPosition, spawnRotation);
            ParticleSystem.ShapeModule shape = candidate.shape;
            shape.angle = coneAngle;
            // Clearing the particle system before Play restarts it with no particles left over
            // from its last use.
            candidate.Clear(true);
            candidate.Play(true);

            // The sound is skipped silently when no audio source is free, but the particles still
            // play and the method still returns true.
            PlayAudioClip(spawnPosition, sonicBoomClip);

            return true;
        }

        return false;
    }


    public void PlayExplosion(Vector3 explosionOrigin)
    {
        // Uses the first explosion that is not playing, with no round-robin cursor; if all are
        // busy, neither particles nor sound play.
        foreach (ParticleSystem explosion in planeExplosions)
        {
            if (explosion.isPlaying)
                continue;

            explosion.transform.position = explosionOrigin;
            explosion.Play();
            PlayAudioClip(explosionOrigin, explosionClip);
            break;
        }
    }

    private void PlayAudioClip(Vector3 position, AudioClip clip)
    {
        // A missing pool or clip makes this do nothing.
        if (audioSourcePool == null || audioSourcePool.Length == 0 || clip == null)
            return;

        var poolSize = audioSourcePool.Length;

        for (var i = 0; i < poolSize; i++)
        {
            // Same wrap-around search as the tracer pool; a clip that finds every source busy is
            // dropped.
            var candidateIndex = (audioSourceIndex + i) % poolSize;
            AudioSource source = audioSourcePool[candidateIndex];

            if (source == null || source.isPlaying)
                continue;

            audioSourceIndex = (candidateIndex + 1) % poolSize;

            Transform sourceTransform = source.transform;
            sourceTransform.position = position;
            source.clip = clip;
            source.Play();

            return;
        }
    }

    public void HandlePlayerDeath(TestController controller)
    {
        // Order: announce the death, raise the player-only respawn event, play the explosion, then
        // schedule a respawn. The last step runs for bots as well as the player.
        BroadcastOfflineDeath(controller.HealthComponent, controller.gameObject.name, controller.Team);

        if (controller is TestPlayerController)
            respawnEvent.RaiseEvent(true);

        PlayExplosion(controller.transform.position);

        if (!teamLifelines.TryGetValue(controller.Team, out List<TestLifeline> lifelines) || lifelines.Count == 0)
            return;

        // Respawns always anchor to the team's first lifeline; a team with no lifeline, or whose
        // first lifeline is dead, gets no respawn.
        TestLifeline sourceLifeline = lifelines[0];

        if (sourceLifeline.GetComponent<TestHealthComponent>().IsDead)
            return;

        StartCoroutine(RespawnPlayerRoutine(controller, sourceLifeline));
    }

    private void BroadcastOfflineDeath(TestHealthComponent health, string victimName, Team victimTeam)
    {
        // With no recorded damage source, the death is shown as an environment death.
        if (health.LastDamageSource == null)
        {
            messageFeedManager.ShowEnvironmentDeathMessage(victimName, victimTeam);
            return;
        }

        var killer = health.LastDamageSource;
        messageFeedManager.ShowKillMessage(
            killer.gameObject.name,
            killer.Team,
            victimName,
            victimTeam,
            health.LastDamageWeaponIcon);
    }

    private IEnumerator RespawnPlayerRoutine(TestController controller, TestLifeline lifeline)
    {
        // Respawns wait respawnDelay seconds, which is 3 by default.
        yield return new WaitForSeconds(respawnDelay);

        (Vector3 position, Quaternion rotation, int nodeIndex) = GetSafeSpawnPointNearLifeline(controller, lifeline);
        // The plane is placed and given its spawn node before it is switched on, so it never
        // appears at its old position.
        controller.transform.SetPositionAndRotation(position, rotation);
        controller.SetSpawnNavigationNode(nodeIndex);
        controller.gameObject.SetActive(true);

        // A frame passes between activation and RespawnAt, so the object has been active for one
        // frame before the respawn logic runs.
        yield return null;

        controller.RespawnAt();

        if (controller is TestPlayerController)
            respawnEvent.RaiseEvent(false);
    }

    public void RegisterLifeline(TestLifeline lifeline)
    {
        if (lifeline == null)
            return;

        if (!activeLifelines.Contains(lifeline))
            activeLifelines.Add(lifeline);

        // The spawn-node cursor returns to 0 even when the lifeline was already registered.
        lifelineSpawnNodeCursor[lifeline] = 0;
    }

    public void DeregisterLifeline(TestLifeline lifeline)
    {
        if (lifeline == null)
            return;

        activeLifelines.Remove(lifeline);
        lifelineSpawnNodeCursor.Remove(lifeline);
    }

    private void AssignLifelineBadge(TestLifeline lifeline, Team team)
    {
        var badge = GetLifelineBadge(team);
        var health = lifeline.HealthComponent;

        // A lifeline's death hides its badge and also posts a kill or environment message under
        // the team it was assigned.
        health.OnDeath += () =>
        {
            badge.enabled = false;
            BroadcastOfflineDeath(health, lifeline.gameObject.name, team);
        };

        health.OnSpawn += () =>
        {
            badge.enabled = true;
        };
    }

    private Image GetPlaneBadge(Team team, int index)
    {
        // A team with no image array gives a null array; otherwise the slot index picks the image.
        Image[] images = team switch
        {
            Team.Red => redPlaneImages,
            Team.Blue => bluePlaneImages,
            Team.Green => greenPlaneImages,
            Team.Yellow => yellowPlaneImages,
            _ => null
        };
        return images[index];
    }

    private Image GetLifelineBadge(Team team)
    {
        return team switch
        {
            Team.Red => redLifelineImage,
            Team.Blue => blueLifelineImage,
            Team.Green => greenLifelineImage,
            Team.Yellow => yellowLifelineImage,
            _ => null
        };
    }

    private static void Shuffle<T>(IList<T> list)
    {
        // Fisher–Yates shuffle: the integer Random.Range excludes its upper bound, so i + 1 lets
        // element i stay where it is.
        for (var i = list.Count - 1; i > 0; i--)
        {
            var j = UnityEngine.Random.Range(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }

    private (Vector3 position, Quaternion rotation, int nodeIndex) GetSafeSpawnPointNearLifeline(TestController controller, TestLifeline lifeline)
    {
        // With no lifeline, the plane keeps its current pose and gets node index -1.
        if (lifeline == null)
            return (controller.transform.position, controller.transform.rotation, -1);

        Quaternion spawnRotation = lifeline.transform.rotation;
        Bounds shieldBounds = lifeline.shield.ShieldBounds;
        // If sampling fails, the point falls back to the shield center raised by the box's half
        // height; this fallback point gets no obstacle check.
        if (!TrySampleSpawnWithinShield(lifeline, shieldBounds, spawnRotation, out Vector3 spawnPosition))
            spawnPosition = shieldBounds.center + Vector3.up * spawnClearanceHalfExtents.y;

        // Node lookup runs even for the fallback point and may return -1 if no metadata bounds
        // contain it.
        var spawnNodeIndex = GetNextSpawnNodeIndex(lifeline, spawnPosition);

        return (spawnPosition, spawnRotation, spawnNodeIndex);
    }

    private bool TrySampleSpawnWithinShield(
        TestLifeline lifeline,
        Bounds shieldBounds,
        Quaternion rotation,
        out Vector3 spawnPosition)
    {
        spawnPosition = default;

        Vector3 lifelinePosition = lifeline.transform.position;
        Vector3 center = shieldBounds.center;
        // Shrinks the sampling area so the clearance box fits inside the shield: shield extents
        // (100, 40, 100) with clearance (10, 5, 10) give offsets of up to (90, 35, 90).
        Vector3 randomExtents = Vector3.Max(shieldBounds.extents - spawnClearanceHalfExtents, Vector3.zero);
        var minDistanceSqr = minSpawnDistanceFromShieldCenter * minSpawnDistanceFromShieldCenter;
        // Keeps the box's full height inside the shield; for a shield spanning y -40 to 40, that
        // gives y from -35 to 35. If the shield is lower than the box, maxY is pinned to minY.
        var minY = shieldBounds.min.y + spawnClearanceHalfExtents.y;
        var maxY = shieldBounds.max.y - spawnClearanceHalfExtents.y;

        if (maxY < minY)
            maxY = minY;

        for (var attempt = 0; attempt < spawnSampleAttempts; attempt++)
        {
            // An axis with no room left gets no random offset, so the point stays on the center in
            // that axis.
            var offsetX = randomExtents.x > 0f ? Random.Range(-randomExtents.x, randomExtents.x) : 0f;
            var offsetY = randomExtents.y > 0f ? Random.Range(-randomExtents.y, randomExtents.y) : 0f;
            var offsetZ = randomExtents.z > 0f ? Random.Range(-randomExtents.z, randomExtents.z) : 0f;

            var worldPosition = new Vector3(
                center.x + offsetX,
                center.y + offsetY,
                center.z + offsetZ);

            worldPosition.y = Mathf.Clamp(worldPosition.y, minY, maxY);

            var horizontalFromLifeline = new Vector2(
                worldPosition.x - lifelinePosition.x,
                worldPosition.z - lifelinePosition.z);

            // Only horizontal distance counts. With a limit of 50, a point 30 and 40 units away
            // gives 900 + 1600 = 2500, which is not below 2500, so it is accepted.
            if (horizontalFromLifeline.sqrMagnitude < minDistanceSqr)
                continue;

            // Rejects the point if the box, turned to the lifeline's rotation, overlaps anything
            // on the Destructible or Obstacle layers.
            if (Physics.CheckBox(
                    worldPosition,
                    spawnClearanceHalfExtents,
                    rotation,
                    spawnObstacleMask))
            {
                continue;
            }

            spawnPosition = worldPosition;

            return true;
        }

        // False only after all spawnSampleAttempts tries have been rejected.
        return false;
    }

    /// <summary>
    /// Starts at the lifeline's cursor, wraps once round its lowest-node metadata, and returns the
    /// first aggregated index of zero or more whose bounds, padded, contain the point. With 3
    /// entries and the cursor at 1, it tries 1, 2, 0; a match at 2 leaves the cursor at 0.
    /// </summary>
    private int GetNextSpawnNodeIndex(TestLifeline lifeline, Vector3 spawnPosition)
    {
        if (lifeline == null)
            return -1;

        IReadOnlyList<TestLifelineLowestNodeMetadata> metadata = lifeline.LowestNodeMetadata;

        if (metadata == null || metadata.Count == 0)
        {
            lifelineSpawnNodeCursor[lifeline] = 0;
            return -1;
        }

        var startIndex = lifelineSpawnNodeCursor.TryGetValue(lifeline, out int cursor) ? cursor : 0;
        var count = metadata.Count;

        for (var i = 0; i < count; i++)
        {
            var candidateIndex = (startIndex + i) % count;
            // The cursor moves before the entry is checked, so the next call starts after the last
            // entry tried, whether or not it matched.
            lifelineSpawnNodeCursor[lifeline] = (candidateIndex + 1) % count;

            TestLifelineLowestNodeMetadata metadataEntry = metadata[candidateIndex];

            if (metadataEntry == null)
                continue;

            if (!NodeBoundsContainsPosition(metadataEntry, spawnPosition))
                continue;

            var aggregatedIndex = metadataEntry.AggregatedIndex;

            if (aggregatedIndex >= 0)
                return aggregatedIndex;
        }

        // When nothing matches, the cursor resets to 0, an error is logged, and the caller gets
        // -1.
        lifelineSpawnNodeCursor[lifeline] = 0;

        Debug.LogError($"Failed to resolve a spawn node containing position {spawnPosition} for {lifeline.name}.", lifeline);

        return -1;
    }

    /// <summary>
    /// Gathers graph nodes whose status is not Free: the one nearest the search-bounds center
    /// overall, plus the nearest one along each of the lifeline's six axis directions. Each of
    /// these is then widened to the leaf nodes of its aggregated node, and the indices are returned
    /// sorted. Returns false when nothing qualifies.
    /// </summary>
    private bool TryCollectNearestNodesForLifeline(TestLifeline lifeline, Bounds searchBounds, List<int> results)
    {
        if (results == null)
            return false;

        results.Clear();

        if (navMapPathfinder == null || lifeline == null)
            return false;

        IReadOnlyList<NavNode> graphNodes = navMapPathfinder.GraphNodes;

        if (graphNodes == null || graphNodes.Count == 0)
            return false;

        Transform lifelineTransform = lifeline.transform;

        Vector3 lifelineForward = lifelineTransform != null ? lifelineTransform.forward : Vector3.forward;
        Vector3 lifelineRight = lifelineTransform != null ? lifelineTransform.right : Vector3.right;
        Vector3 lifelineUp = lifelineTransform != null ? lifelineTransform.up : Vector3.up;

        // Six probe directions along the lifeline's forward, right and up axes and their
        // opposites; each is replaced by a world axis if it has zero length.
        Vector3[] probeDirections =
        {
            NormalizeOrFallback(lifelineForward, Vector3.forward),
            NormalizeOrFallback(-lifelineForward, Vector3.back),
            NormalizeOrFallback(lifelineRight, Vector3.right),
            NormalizeOrFallback(-lifelineRight, Vector3.left),
            NormalizeOrFallback(lifelineUp, Vector3.up),
            NormalizeOrFallback(-lifelineUp, Vector3.down)
        };

        var directionalBestDistances = new float[probeDirections.Length];
        var directionalBestNodeIndices = new int[probeDirections.Length];

        for (var i = 0; i < probeDirections.Length; i++)
        {
            directionalBestDistances[i] = float.PositiveInfinity;
            directionalBestNodeIndices[i] = -1;
        }

        Vector3 probeOrigin = searchBounds.center;
        var absoluteClosestDistance = float.PositiveInfinity;
        var absoluteClosestIndex = -1;

        for (var index = 0; index < graphNodes.Count; index++)
        {
            NavNode node = graphNodes[index];

            if (node.status == NavNodeStatus.Free)
                continue;

            Vector3 toNode = node.position - probeOrigin;
            var distanceSqr = toNode.sqrMagnitude;

            if (distanceSqr < absoluteClosestDistance)
            {
                absoluteClosestDistance = distanceSqr;
                absoluteClosestIndex = index;
            }

            // A node at the probe origin has no direction, so it becomes the best node for all six
            // directions at once.
            if (distanceSqr <= Mathf.Epsilon)
            {
                for (var directionIndex = 0; directionIndex < probeDirections.Length; directionIndex++)
                {
                    directionalBestNodeIndices[directionIndex] = index;
                    directionalBestDistances[directionIndex] = distanceSqr;
                }

                continue;
            }

            var distance = Mathf.Sqrt(distanceSqr);
            if (distance <= Mathf.Epsilon)
                continue;

            Vector3 normalized = toNode / distance;

            for (var directionIndex = 0; directionIndex < probeDirections.Length; directionIndex++)
            {
                Vector3 candidateDirection = probeDirections[directionIndex];
                if (candidateDirection == Vector3.zero)
                    continue;

                var alignment = Vector3.Dot(normalized, candidateDirection);

                // A node counts for a direction only if the cosine between them exceeds 0.1, which
                // is roughly within 84 degrees of that axis.
                if (alignment <= 0.1f)
                    continue;

                // Within each direction the strictly closer node wins; on equal distances the
                // earlier index is kept.
                if (distanceSqr >= directionalBestDistances[directionIndex])
                    continue;

                directionalBestDistances[directionIndex] = distanceSqr;
                directionalBestNodeIndices[directionIndex] = index;
            }
        }

        var uniqueNodeIndices = new HashSet<int>();

        if (absoluteClosestIndex >= 0)
            uniqueNodeIndices.Add(absoluteClosestIndex);

        for (var i = 0; i < directionalBestNodeIndices.Length; i++)
        {
            var nodeIndex = directionalBestNodeIndices[i];

            if (nodeIndex >= 0)
                uniqueNodeIndices.Add(nodeIndex);
        }

        if (uniqueNodeIndices.Count == 0 && absoluteClosestIndex >= 0)
            uniqueNodeIndices.Add(absoluteClosestIndex);

        if (uniqueNodeIndices.Count == 0)
            return false;

        var initialIndices = new List<int>(uniqueNodeIndices);

        for (var i = 0; i < initialIndices.Count; i++)
        {
            var nodeIndex = initialIndices[i];

            // Nodes that are not aggregated are skipped; the others add every leaf index that is
            // in range and not Free, and the HashSet removes duplicates.
            if (!navMapPathfinder.TryGetAggregatedNode(nodeIndex, out _, out _, out IReadOnlyList<int> leafIndices, out _, out _))
            {
                continue;
            }

            if (leafIndices == null)
                continue;

            for (var leafIndex = 0; leafIndex < leafIndices.Count; leafIndex++)
            {
                var candidateIndex = leafIndices[leafIndex];

                if (candidateIndex < 0 || candidateIndex >= graphNodes.Count)
                    continue;

                if (graphNodes[candidateIndex].status == NavNodeStatus.Free)
                    continue;

                uniqueNodeIndices.Add(candidateIndex);
            }
        }

        results.AddRange(uniqueNodeIndices);
        // Sorted in ascending order, so the order of the results does not depend on the set's
        // iteration order.
        results.Sort();

        return results.Count > 0;
    }

    private static bool NodeBoundsContainsPosition(TestLifelineLowestNodeMetadata metadata, Vector3 position)
    {
        Bounds bounds = metadata.Bounds;

        // Bounds of zero size never contain a spawn point.
        if (bounds.size.sqrMagnitude <= Mathf.Epsilon)
            return false;

        if (bounds.Contains(position))
            return true;

        var padding = CalculateMetadataPadding(bounds, metadata.LayerBounds);
        Bounds exteriorBounds = bounds;

        // Bounds.Expand grows the total size, so an expansion of padding × 2 adds one padding on
        // each side of the box.
        exteriorBounds.Expand(padding * 2f);

        if (exteriorBounds.Contains(position))
            return true;

        Vector3 closestPoint = bounds.ClosestPoint(position);

        // Also accepts a point within the padding distance of the nearest point of the bounds.
        return (closestPoint - position).sqrMagnitude <= padding * padding;
    }

    /// <summary>
    /// The padding is a tenth of the node's smallest half-extent, capped at half the layer's
    /// smallest half-extent, and never below 0.1. Node extents (20, 10, 30) give 1.0; layer extents
    /// (50, 4, 50) cap it at 2, so the result is 1.0. A tiny layer with a y extent of 0.05 counts
    /// as 0.1, caps at 0.05, and the floor lifts that to 0.1.
    /// </summary>
    private static float CalculateMetadataPadding(Bounds nodeBounds, Bounds layerBounds)
    {
        if (nodeBounds.size.sqrMagnitude <= Mathf.Epsilon)
            return 0.1f;

        var nodeRadius = Mathf.Min(
            Mathf.Max(nodeBounds.extents.x, 0f),
            Mathf.Max(nodeBounds.extents.y, 0f),
            Mathf.Max(nodeBounds.extents.z, 0f));

        // Layer bounds with zero size leave the layer radius at 0.1, which caps the padding at
        // 0.05 before the final floor.
        var layerRadius = 0.1f;

        if (layerBounds.size.sqrMagnitude > Mathf.Epsilon)
        {
            layerRadius = Mathf.Min(
                Mathf.Max(layerBounds.extents.x, 0.1f),
                Mathf.Max(layerBounds.extents.y, 0.1f),
                Mathf.Max(layerBounds.extents.z, 0.1f));
        }

        var computedPadding = Mathf.Max(nodeRadius * 0.1f, 0.1f);
        computedPadding = Mathf.Min(computedPadding, layerRadius * 0.5f);

        return Mathf.Max(computedPadding, 0.1f);
    }

    private static Vector3 NormalizeOrFallback(Vector3 candidate, Vector3 fallback)
    {
        // A near-zero vector is replaced by the normalized fallback, or by zero if the fallback is
        // also near zero; probe loops skip zero directions.
        if (candidate.sqrMagnitude <= Mathf.Epsilon)
            return fallback.sqrMagnitude > Mathf.Epsilon ? fallback.normalized : Vector3.zero;

        return candidate.normalized;
    }
}
