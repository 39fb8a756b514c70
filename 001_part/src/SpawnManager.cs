using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Server-side spawner of the match: each team's lifelines, then one plane per player (with the
/// loadout picked in the loadout phase) and bots to fill the match, then the round countdown.
/// Also spawns the emplacements that abilities deploy, and keeps the lists of live lifelines and
/// controllers that targeting and respawning read.
/// </summary>
public class SpawnManager : NetworkBehaviour
{
    public static SpawnManager Instance { get; private set; }

    [Header("Prefabs")]
    [SerializeField] private GameObject lifelinePrefab;
    [Tooltip("Player-driven plane prefabs (with a PlayerController), matched by plane codename")]
    [SerializeField] private List<GameObject> playerPlanePrefabs = new List<GameObject>();
    [Tooltip("Bot-driven plane prefabs (with a BotController), matched by plane codename")]
    [SerializeField] private List<GameObject> botPlanePrefabs = new List<GameObject>();

    [Header("Round")]
    [SerializeField] private ServerTime serverTime;
    [SerializeField] private float roundStartDelay = 15f;

    /// <summary>
    /// Lifelines that have received their team; each adds itself here when it initializes.
    /// </summary>
    public readonly List<Lifeline> activeLifelines = new List<Lifeline>();

    /// <summary>
    /// Every spawned plane, players and bots alike.
    /// </summary>
    public readonly List<Controller> activeControllers = new List<Controller>();

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    public override void OnDestroy()
    {
        if (Instance == this) Instance = null;
        base.OnDestroy();
    }

    private void Update()
    {
        activeControllers.RemoveAll(c => c == null);
        activeLifelines.RemoveAll(l => l == null);
    }

    #region Match Spawning
    /// <summary>
    /// Spawns lifelinesPerTeam lifelines across every active team's spawn area, waits until they
    /// have all initialized, spawns the planes and starts the round countdown.
    /// </summary>
    public IEnumerator SpawnLifelinesForAllTeams()
    {
        if (!IsServer || !TeamManager.Instance) yield break;

        int perTeam = Mathf.Max(0, TeamManager.Instance.CurrentMatchSettings.Value.lifelinesPerTeam);
        int expected = 0;

        foreach (TeamData teamData in TeamManager.Instance.ActiveTeams)
        {
            if (perTeam == 0 || !lifelinePrefab || !teamData.teamSpawnArea) continue;

            var spawnPoints = SpawnUtility.GetSectionedLifelineSpawnPoints(teamData.teamSpawnArea, lifelinePrefab, perTeam);
            for (int i = 0; i < spawnPoints.Count; i++)
            {
                GameObject lifelineObject = Instantiate(lifelinePrefab, spawnPoints[i].position, spawnPoints[i].rotation);
                NetworkObject networkObject = lifelineObject.GetComponent<NetworkObject>();
                networkObject.Spawn();

                Lifeline lifeline = lifelineObject.GetComponent<Lifeline>();
                lifeline.team.Value = teamData.team;
                teamData.teamLifelines.Add(networkObject.NetworkObjectId);
                lifeline.InitializeLifelineClientRpc($"{teamData.team} Lifeline {i + 1}");
                expected++;
            }
        }

        // Each lifeline registers itself once its team has arrived.
        yield return new WaitUntil(() => activeLifelines.Count >= expected);

        SpawnControllers();

        if (serverTime) serverTime.StartRound(roundStartDelay);
    }

    /// <summary>
    /// One plane per connected player, then bots into the free slots (up to maxBots), each bot on
    /// the team with the fewest planes.
    /// </summary>
    private void SpawnControllers()
    {
        var planesPerTeam = new Dictionary<Team, int>();
        int humans = 0;

        foreach (var client in NetworkManager.Singleton.ConnectedClientsList)
        {
            if (!client.PlayerObject || !client.PlayerObject.TryGetComponent(out PlayerNetworkData data))
                continue;

            if (data.PlayerTeam.Value == Team.Undefined)
                TeamManager.Instance.AssignTeam(data);

            Team team = data.PlayerTeam.Value;
            string playerName = data.PlayerName.Value.Length > 0 ? data.PlayerName.Value.ToString() : $"Player {client.ClientId}";
            if (SpawnPlane(data.SelectedLoadout.Value, team, client.ClientId, false, playerName))
                planesPerTeam[team] = planesPerTeam.TryGetValue(team, out int count) ? count + 1 : 1;
            humans++;
        }

        MatchSettings settings = TeamManager.Instance.CurrentMatchSettings.Value;
        int botCount = Mathf.Min(settings.maxBots, Mathf.Max(0, settings.maxPlayers - humans));

        for (int i = 0; i < botCount; i++)
        {
            Team team = TeamManager.Instance.GetSmallestTeam(planesPerTeam);
            BotData bot = AssetUtility.botDataList.Count > 0 ? AssetUtility.botDataList[Random.Range(0, AssetUtility.botDataList.Count)] : null;
            LoadoutData loadout = bot && bot.loadoutPresets.Count > 0
                ? bot.loadoutPresets[Random.Range(0, bot.loadoutPresets.Count)]
                : LoadoutItemSelectionManager.CreateDefaultLoadout();
            string botName = $"{(bot ? bot.botName : "Bot")} {i + 1}";

            if (SpawnPlane(loadout, team, NetworkManager.ServerClientId, true, botName))
                planesPerTeam[team] = planesPerTeam.TryGetValue(team, out int count) ? count + 1 : 1;
        }
    }

    /// <summary>
    /// Spawns a plane of the loadout's model for a team, owned by the given client, with the
    /// loadout's mods and weapons. Returns null if the model has no prefab.
    /// </summary>
    public Controller SpawnPlane(LoadoutData loadout, Team team, ulong ownerClientId, bool isBot, string displayName)
    {
        if (!IsServer) return null;

        if (loadout.IsNull) loadout = LoadoutItemSelectionManager.CreateDefaultLoadout();
        GameObject prefab = FindPlanePrefab(loadout.planeModel.ToString(), isBot);
        if (!prefab)
        {
            Debug.LogWarning($"[SpawnManager] No {(isBot ? "bot" : "player")} plane prefab for '{loadout.planeModel}'.");
            return null;
        }

        TeamData teamData = TeamManager.Instance.teamDataList.Find(t => t.team == team);
        Transform spawnArea = teamData != null && teamData.teamSpawnArea ? teamData.teamSpawnArea.transform : transform;

        GameObject plane = Instantiate(prefab, spawnArea.position, spawnArea.rotation);
        NetworkObject networkObject = plane.GetComponent<NetworkObject>();
        networkObject.SpawnWithOwnership(ownerClientId);

        Controller controller = plane.GetComponent<Controller>();
        controller.IsBot.Value = isBot;
        controller.ControllerTeam.Value = team;
        InitializeControllerClientRpc(networkObject.NetworkObjectId, displayName, loadout);

        WeaponHandler weaponHandler = plane.GetComponent<WeaponHandler>();
        for (int i = 0; i < loadout.equippedWeapons.Length; i++)
        {
            WeaponData weaponData = AssetUtility.GetWeaponData(loadout.equippedWeapons[i].ToString());
            if (weaponData) weaponHandler.AddWeapon(weaponData);
        }

        return controller;
    }

    /// <summary>
    /// Names the plane, fits the loadout's mods and initializes its controller on every peer.
    /// </summary>
    [ClientRpc]
    private void InitializeControllerClientRpc(ulong networkObjectId, string displayName, LoadoutData loadout)
    {
        if (!NetworkManager.SpawnManager.SpawnedObjects.TryGetValue(networkObjectId, out NetworkObject networkObject))
            return;

        networkObject.gameObject.name = displayName;
        ApplyLoadoutMods(networkObject.GetComponent<PlaneStatsHandler>(), loadout);

        Controller controller = networkObject.GetComponent<Controller>();
        if (!activeControllers.Contains(controller))
            activeControllers.Add(controller);
        controller.Initialize();
    }

    private static void ApplyLoadoutMods(PlaneStatsHandler stats, LoadoutData loadout)
    {
        if (!stats) return;

        if (loadout.engineMod.Length > 0) stats.engineMod = AssetUtility.GetPlaneMod(loadout.engineMod.ToString()) ?? stats.engineMod;
        if (loadout.frameMod.Length > 0) stats.frameMod = AssetUtility.GetPlaneMod(loadout.frameMod.ToString()) ?? stats.frameMod;
        if (loadout.storageMod.Length > 0) stats.storageMod = AssetUtility.GetPlaneMod(loadout.storageMod.ToString()) ?? stats.storageMod;
        if (loadout.systemMod.Length > 0) stats.systemMod = AssetUtility.GetPlaneMod(loadout.systemMod.ToString()) ?? stats.systemMod;
    }

    private GameObject FindPlanePrefab(string codename, bool isBot)
    {
        foreach (GameObject prefab in isBot ? botPlanePrefabs : playerPlanePrefabs)
            if (prefab && prefab.TryGetComponent(out PlaneStatsHandler stats) && stats.planeData && stats.planeData.codename == codename)
                return prefab;

        return null;
    }
    #endregion

    #region Emplacements
    /// <summary>
    /// Spawns an emplacement prefab (by name, from the catalogue) for the plane that deployed it,
    /// on the plane's team, with full health.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void SpawnEmplacementServerRpc(string prefabName, Vector3 position, Quaternion rotation, NetworkObjectReference ownerReference)
    {
        if (!ownerReference.TryGet(out NetworkObject ownerObject) || !ownerObject.TryGetComponent(out Controller owner))
            return;

        GameObject prefab = AssetUtility.GetEmplacementPrefab(prefabName);
        if (!prefab)
        {
            Debug.LogWarning($"[SpawnManager] Emplacement prefab '{prefabName}' not found.");
            return;
        }

        GameObject emplacementObject = Instantiate(prefab, position, rotation);
        emplacementObject.GetComponent<NetworkObject>().SpawnWithOwnership(owner.OwnerClientId);

        if (emplacementObject.TryGetComponent(out Emplacement emplacement))
            emplacement.Initialize(owner);

        if (emplacementObject.TryGetComponent(out HealthComponent health))
            health.InitializeHealthServerRpc();

        if (owner.TryGetComponent(out VXN_09 deployer))
            deployer.RegisterSpawnedObject(emplacementObject);
    }
    #endregion
}
