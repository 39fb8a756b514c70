/*
 * TriggerGameOver runs on the server. It indexes the live controllers from SpawnManager by network
 * id and keeps only the TeamManager score entries whose controller is in that index. It then
 * totals kills per team to pick a winner and builds a ranked scoreboard text. The client RPC sends
 * the winner and that text to every peer, where the round-state event is raised with false and the
 * panel is filled. IsGameOver is set before any of this, so a second call returns at once.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Ends the round when ServerTime runs out: the server stops the round, ranks the teams by kills
/// and the controllers by the chosen score key, and shows the result on every peer.
/// </summary>
public class GameOverManager : NetworkBehaviour
{
    [Header("Events")]
    [SerializeField] private GameEvent roundStateEvent;

    [Header("UI References")]
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private TMP_Text resultText;
    [SerializeField] private TMP_Text scoreboardText;

    [Header("Scoreboard")]
    [SerializeField] private PlayerScoreSortKey primarySortKey = PlayerScoreSortKey.Kills;
    [SerializeField] private PlayerScoreSortKey secondarySortKey = PlayerScoreSortKey.DamageDone;

    public NetworkVariable<bool> IsGameOver = new NetworkVariable<bool>(false,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Called on the server when the round clock reaches zero. Runs once per match.
    /// </summary>
    public void TriggerGameOver()
    {
        if (!IsServer || IsGameOver.Value) return;
        IsGameOver.Value = true;

        Dictionary<ulong, Controller> controllers = new Dictionary<ulong, Controller>();
        if (SpawnManager.Instance)
            foreach (Controller controller in SpawnManager.Instance.activeControllers)
                if (controller) controllers[controller.NetworkObjectId] = controller;

        // A copy, so RemoveAll below leaves TeamManager's list unchanged.
        List<PlayerScoreEntry> entries = TeamManager.Instance ? new List<PlayerScoreEntry>(TeamManager.Instance.scoreEntries) : new List<PlayerScoreEntry>();
        // Drops entries with no controller in the index, so the controllers[...] lookups below and
        // in GetWinningTeam cannot throw.
        entries.RemoveAll(e => !controllers.ContainsKey(e.controllerId));
        Team winner = GetWinningTeam(entries, controllers);

        var scoreboard = new StringBuilder();
        int rank = 1;
        foreach (PlayerScoreEntry entry in entries.OrderByKeyDesc(primarySortKey).ThenByKeyDesc(secondarySortKey))
        {
            Controller controller = controllers[entry.controllerId];
            scoreboard.AppendLine($"{rank++}. {controller.name} ({controller.EntityTeam})  K {entry.kills}  A {entry.assists}  D {entry.deaths}  DMG {entry.damageDone}");
        }

        ShowGameOverClientRpc(winner, scoreboard.ToString());
    }

    /// <summary>
    /// The team whose controllers scored the most kills, or Undefined on a tie.
    /// </summary>
    private static Team GetWinningTeam(List<PlayerScoreEntry> entries, Dictionary<ulong, Controller> controllers)
    {
        var killsPerTeam = new Dictionary<Team, int>();
        foreach (PlayerScoreEntry entry in entries)
        {
            Team team = controllers[entry.controllerId].EntityTeam;
            killsPerTeam[team] = killsPerTeam.GetValueOrDefault(team) + entry.kills;
        }

        // best starts at -1 so a team with zero kills still wins when it is the only team.
        Team winner = Team.Undefined;
        int best = -1;
        foreach (var pair in killsPerTeam)
        {
            // A later team that equals the best total clears the winner, and only a higher total
            // sets a new one. Red 5, Blue 5, Green 7 gives Green; Red 5, Blue 7, Green 7 gives
            // Undefined. With no entries the result is Undefined.
            if (pair.Value == best) winner = Team.Undefined;
            if (pair.Value <= best) continue;
            best = pair.Value;
            winner = pair.Key;
        }
        return winner;
    }

    [ClientRpc]
    private void ShowGameOverClientRpc(Team winner, string scoreboard)
    {
        // Every peer, including the host, raises the round-state channel with false before the
        // panel opens.
        if (roundStateEvent) roundStateEvent.RaiseEvent(false);

        if (gameOverPanel) gameOverPanel.SetActive(true);
        if (resultText)
        {
            // An Undefined winner, from a tie or from no entries, shows "Draw!".
            resultText.text = winner == Team.Undefined ? "Draw!" : $"{winner} Team Wins!";
            resultText.color = TeamUtility.GetTeamColor(winner);
        }
        if (scoreboardText) scoreboardText.text = scoreboard;

        Debug.Log($"[GameOverManager] Game over. Winner: {winner}\n{scoreboard}");
    }
}
