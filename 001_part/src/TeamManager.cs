using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Owns the match's teams: the match settings in play, each team's spawn data, which team every
/// player is on, and the score entries of every controller. On spawn the server assigns the
/// connected players to teams and opens the loadout phase.
/// </summary>
public class TeamManager : NetworkBehaviour
{
    public static TeamManager Instance { get; private set; }

    [Header("Teams")]
    [Tooltip("One entry per team that can play on this map, in the order teams are filled")]
    public List<TeamData> teamDataList = new List<TeamData>();

    [Header("Match")]
    [Tooltip("Used when the match was started without settings from the lobby")]
    [SerializeField] private MatchSettings defaultMatchSettings;
    [SerializeField] private ServerTime serverTime;
    [SerializeField] private float loadoutPhaseDuration = 30f;

    public NetworkVariable<MatchSettings> CurrentMatchSettings = new NetworkVariable<MatchSettings>(MatchSettings.Null,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Server-side score of every controller that has taken part, one entry per controller.
    /// </summary>
    public readonly List<PlayerScoreEntry> scoreEntries = new List<PlayerScoreEntry>();

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    public override void OnNetworkSpawn()
    {
        if (!IsServer) return;

        MatchSettings lobbySettings = MultiplayerManager.Instance ? MultiplayerManager.Instance.MatchSettings : MatchSettings.Null;
        CurrentMatchSettings.Value = lobbySettings.IsNull ? defaultMatchSettings : lobbySettings;

        foreach (PlayerNetworkData player in PlayerDataUtility.GetAllPlayerNetworkData())
            AssignTeam(player);

        StartCoroutine(BeginLoadoutPhaseWhenPlayersJoin());
    }

    // Scene objects spawn before the host's own player has connected, so the phase opens a frame later.
    private IEnumerator BeginLoadoutPhaseWhenPlayersJoin()
    {
        yield return null;
        if (serverTime) serverTime.BeginLoadoutPhase(loadoutPhaseDuration);
    }

    public override void OnDestroy()
    {
        if (Instance == this) Instance = null;
        base.OnDestroy();
    }

    #region Teams
    /// <summary>
    /// The teams taking part: the first <c>teams</c> entries of the team list (all of them when the
    /// settings give no count).
    /// </summary>
    public List<TeamData> ActiveTeams
    {
        get
        {
            int count = CurrentMatchSettings.Value.teams;
            if (count <= 0 || count > teamDataList.Count) count = teamDataList.Count;
            return teamDataList.GetRange(0, count);
        }
    }

    /// <summary>
    /// Puts a player on the active team with the fewest players (server only). A player who
    /// already has a team keeps it.
    /// </summary>
    public void AssignTeam(PlayerNetworkData player)
    {
        if (!IsServer || player == null || player.PlayerTeam.Value != Team.Undefined) return;

        Team team = GetSmallestTeam(CountPlayersPerTeam());
        if (team == Team.Undefined) return;

        player.PlayerTeam.Value = team;
        player.UpdatePlayerListRpc();
    }

    /// <summary>
    /// The active team with the fewest members in the given counts; ties go to the earlier team.
    /// </summary>
    public Team GetSmallestTeam(Dictionary<Team, int> membersPerTeam)
    {
        Team smallest = Team.Undefined;
        int fewest = int.MaxValue;
        foreach (TeamData data in ActiveTeams)
        {
            int members = membersPerTeam.TryGetValue(data.team, out int count) ? count : 0;
            if (members >= fewest) continue;
            fewest = members;
            smallest = data.team;
        }
        return smallest;
    }

    public Dictionary<Team, int> CountPlayersPerTeam()
    {
        var counts = new Dictionary<Team, int>();
        foreach (PlayerNetworkData player in PlayerDataUtility.GetAllPlayerNetworkData())
        {
            Team team = player.PlayerTeam.Value;
            counts[team] = counts.TryGetValue(team, out int count) ? count + 1 : 1;
        }
        return counts;
    }

    /// <summary>
    /// The team of the player that a client owns, or Undefined if that client has no player data.
    /// </summary>
    public Team GetTeamByOwnerID(ulong ownerClientId)
    {
        PlayerNetworkData data = PlayerDataUtility.GetPlayerDataFromClientId(ownerClientId);
        return data ? data.PlayerTeam.Value : Team.Undefined;
    }
    #endregion

    #region Scores
    /// <summary>
    /// The score entry of a controller (by its network object id), created on first use.
    /// </summary>
    public PlayerScoreEntry GetOrCreateScoreEntry(ulong controllerId)
    {
        PlayerScoreEntry entry = scoreEntries.Find(e => e.controllerId == controllerId);
        if (entry != null) return entry;

        entry = new PlayerScoreEntry(controllerId);
        scoreEntries.Add(entry);
        return entry;
    }
    #endregion
}
