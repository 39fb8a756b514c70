using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The loadout phase's team panel: one row per player on the local player's team, showing the
/// plane each has picked and whether they are ready. Refreshes whenever the player list changes.
/// </summary>
public class TeamLoadoutPanelManager : MonoBehaviour
{
    [SerializeField] private Transform rowParent;
    [Tooltip("One row per teammate: an object with a TMP_Text")]
    [SerializeField] private TMP_Text rowPrefab;
    [SerializeField] private TMP_Text teamTitleText;

    private readonly List<TMP_Text> rows = new List<TMP_Text>();
    private bool isInitialized;

    /// <summary>
    /// Shows the panel for the current players; called when the loadout phase starts.
    /// </summary>
    public void Initialize()
    {
        if (!isInitialized)
        {
            PlayerNetworkData.PlayerListUpdated += Refresh;
            isInitialized = true;
        }

        Refresh();
    }

    private void OnDestroy()
    {
        if (isInitialized) PlayerNetworkData.PlayerListUpdated -= Refresh;
    }

    private void Refresh()
    {
        if (!this) return;

        PlayerNetworkData localPlayer = PlayerDataUtility.GetLocalPlayerNetworkData();
        Team team = localPlayer ? localPlayer.PlayerTeam.Value : Team.Undefined;

        if (teamTitleText)
        {
            teamTitleText.text = $"{team} Team";
            teamTitleText.color = TeamUtility.GetTeamColor(team);
        }

        foreach (TMP_Text row in rows)
            if (row) Destroy(row.gameObject);
        rows.Clear();

        if (!rowParent || !rowPrefab) return;

        foreach (PlayerNetworkData player in PlayerDataUtility.GetAllPlayerNetworkData())
        {
            if (player.PlayerTeam.Value != team) continue;

            LoadoutData loadout = player.SelectedLoadout.Value;
            TMP_Text row = Instantiate(rowPrefab, rowParent);
            row.text = $"{player.PlayerName.Value}  {(loadout.IsNull ? "choosing..." : loadout.planeModel.ToString())}  {(player.IsReady.Value ? "READY" : "")}";
            rows.Add(row);
        }
    }
}
