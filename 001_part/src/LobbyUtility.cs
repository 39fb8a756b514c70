/*
 * Thin wrappers over the Unity Lobby service for creating, joining, listing, keeping alive and
 * leaving a game lobby. Each call catches any exception, logs it and returns a neutral result: a
 * null lobby, an empty list, or nothing. Callers therefore see a failure only through that result
 * and the log. SendHeartbeat and LeaveLobby take the Lobby object that create or join returned.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using Unity.Services.Authentication;

public static class LobbyUtility
{
    /// <summary>
    /// Creates a public lobby hosted by the caller, with capacity matchSettings.maxPlayers. Each
    /// setting is stored as public lobby data through ToString, so numbers have to be parsed back
    /// when read. Returns null on failure.
    /// </summary>
    public static async Task<Lobby> CreateGameLobby(string playerName, MatchSettings matchSettings)
    {
        try
        {
            var createOptions = new CreateLobbyOptions
            {
                IsPrivate = false,
                Data = new System.Collections.Generic.Dictionary<string, DataObject>
                {
                    { "GameMode", new DataObject(DataObject.VisibilityOptions.Public, matchSettings.gameMode.ToString()) },
                    { "Map", new DataObject(DataObject.VisibilityOptions.Public, matchSettings.selectedMap.ToString()) },
                    { "Lifelines", new DataObject(DataObject.VisibilityOptions.Public, matchSettings.lifelinesPerTeam.ToString()) },
                    { "MinLevel", new DataObject(DataObject.VisibilityOptions.Public, matchSettings.minPlayerLevel.ToString()) },
                    { "MaxLevel", new DataObject(DataObject.VisibilityOptions.Public, matchSettings.maxPlayerLevel.ToString()) },
                    { "MaxBots", new DataObject(DataObject.VisibilityOptions.Public, matchSettings.maxBots.ToString()) },
                    { "Teams", new DataObject(DataObject.VisibilityOptions.Public, matchSettings.teams.ToString()) },
                    { "TimeLimit", new DataObject(DataObject.VisibilityOptions.Public, matchSettings.timeLimit.ToString()) },
                    { "ScoreLimit", new DataObject(DataObject.VisibilityOptions.Public, matchSettings.scoreLimit.ToString()) },
                }
            };

            var lobby = await LobbyService.Instance.CreateLobbyAsync(playerName, matchSettings.maxPlayers, createOptions);
            Debug.Log($"Lobby created: {lobby.Id}");
            return lobby;
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to create lobby: {e.Message}");
            return null;
        }
    }

    /// <summary>
    /// Returns the service's copy of the joined lobby, or null if the join throws.
    /// </summary>
    public static async Task<Lobby> JoinGameLobby(string lobbyId)
    {
        try
        {
            var lobby = await LobbyService.Instance.JoinLobbyByIdAsync(lobbyId);
            Debug.Log($"Joined lobby: {lobby.Id}");
            return lobby;
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to join lobby: {e.Message}");
            return null;
        }
    }

    /// <summary>
    /// Uses default query options, so the service's own filters, ordering and page size apply; a
    /// failure looks the same as finding no lobbies.
    /// </summary>
    public static async Task<System.Collections.Generic.IList<Lobby>> ListLobbies()
    {
        try
        {
            var response = await LobbyService.Instance.QueryLobbiesAsync(new QueryLobbiesOptions());
            Debug.Log($"Found {response.Results.Count} lobbies.");
            return response.Results;
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to list lobbies: {e.Message}");
            return new System.Collections.Generic.List<Lobby>();
        }
    }

    /// <summary>
    /// Sends one ping; how often to repeat it is up to the caller, and errors are only logged.
    /// </summary>
    public static async Task SendHeartbeat(Lobby lobby)
    {
        try
        {
            await LobbyService.Instance.SendHeartbeatPingAsync(lobby.Id);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to send lobby heartbeat: {e.Message}");
        }
    }

    /// <summary>
    /// Chooses the path by comparing the HostId held in the given Lobby object with the signed-in
    /// player's id: the host deletes the whole lobby, and anyone else removes only themselves.
    /// </summary>
    public static async Task LeaveLobby(Lobby lobby)
    {
        if (lobby == null)
            return;

        string localPlayerId = AuthenticationService.Instance.PlayerId;

        try
        {
            if (lobby.HostId == localPlayerId)
            {
                await LobbyService.Instance.DeleteLobbyAsync(lobby.Id);
                Debug.Log("Lobby deleted by host.");
            }
            else
            {
                await LobbyService.Instance.RemovePlayerAsync(lobby.Id, localPlayerId);
                Debug.Log("Left lobby as client.");
            }
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to leave lobby: {e.Message}");
        }
    }
}
