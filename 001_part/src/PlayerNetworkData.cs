using System;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Per-player state of a match, on each client's player object: name and level from the profile,
/// the team the server assigned, the loadout picked in the loadout phase and whether the player is
/// ready to start.
/// </summary>
public class PlayerNetworkData : NetworkBehaviour
{
    /// <summary>
    /// Raised on every peer when the list of players or any player's details change.
    /// </summary>
    public static event Action PlayerListUpdated;

    public NetworkVariable<FixedString32Bytes> PlayerName = new NetworkVariable<FixedString32Bytes>(default,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> PlayerLevel = new NetworkVariable<int>(1,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<Team> PlayerTeam = new NetworkVariable<Team>(Team.Undefined,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<LoadoutData> SelectedLoadout = new NetworkVariable<LoadoutData>(default,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<bool> IsReady = new NetworkVariable<bool>(false,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public override void OnNetworkSpawn()
    {
        PlayerTeam.OnValueChanged += OnDetailsChanged;
        IsReady.OnValueChanged += OnDetailsChanged;
        SelectedLoadout.OnValueChanged += OnDetailsChanged;

        // The owner tells the server who it is, from its signed-in profile.
        if (IsOwner)
        {
            ProfileManager profile = ProfileManager.Instance;
            SetPlayerInfoServerRpc(profile ? profile.PlayerName : $"Player {OwnerClientId}", MultiplayerManager.PlayerLevel);
        }

        if (IsServer && TeamManager.Instance)
            TeamManager.Instance.AssignTeam(this);
    }

    public override void OnNetworkDespawn()
    {
        PlayerTeam.OnValueChanged -= OnDetailsChanged;
        IsReady.OnValueChanged -= OnDetailsChanged;
        SelectedLoadout.OnValueChanged -= OnDetailsChanged;
    }

    private void OnDetailsChanged<T>(T _, T __) => PlayerListUpdated?.Invoke();

    [ServerRpc]
    private void SetPlayerInfoServerRpc(string playerName, int level)
    {
        PlayerName.Value = new FixedString32Bytes(string.IsNullOrEmpty(playerName) ? $"Player {OwnerClientId}" : playerName);
        PlayerLevel.Value = Mathf.Max(1, level);
        UpdatePlayerListRpc();
    }

    /// <summary>
    /// Sets this player's loadout for the match (owner only). Ignored once the player is ready.
    /// </summary>
    [ServerRpc]
    public void SetLoadoutServerRpc(LoadoutData loadout)
    {
        if (IsReady.Value) return;
        SelectedLoadout.Value = loadout;
    }

    /// <summary>
    /// Marks the player ready (owner only). A player without a loadout can't be ready.
    /// </summary>
    [ServerRpc]
    public void SetReadyServerRpc(bool ready)
    {
        IsReady.Value = ready && !SelectedLoadout.Value.IsNull;
    }

    /// <summary>
    /// Tells every peer to refresh its view of the players.
    /// </summary>
    [Rpc(SendTo.Everyone)]
    public void UpdatePlayerListRpc() => PlayerListUpdated?.Invoke();
}
