/*
 * Hooks static connect and disconnect handlers onto the Netcode NetworkManager singleton, and
 * Cleanup removes them. On the server, every join or leave asks the host's PlayerNetworkData
 * (client 0) to run UpdatePlayerListRpc, so the player list is refreshed from one object. Pair
 * each Initialize with a Cleanup, because delegate += adds a second subscription when called
 * twice.
 */
using UnityEngine;
using Unity.Netcode;

public static class NetworkCallbackHandler
{
    public static void Initialize()
    {
        var networkManager = NetworkManager.Singleton;

        if (networkManager == null)
        {
            Debug.LogWarning("NetworkManager not found. Skipping network callback initialization.");
            return;
        }

        networkManager.OnClientConnectedCallback += OnClientConnected;
        networkManager.OnClientDisconnectCallback += OnClientDisconnected;
    }

    private static void OnClientConnected(ulong clientId)
    {
        Debug.Log($"Client {clientId} connected.");
        
        var networkManager = NetworkManager.Singleton;
        // Clients stop here after logging, so only the server triggers the list refresh.
        if (networkManager == null || !networkManager.IsServer) return;

        // Get the host's player data (clientId 0)
        if (networkManager.ConnectedClients.TryGetValue(0, out var hostClient))
        {
            if (hostClient.PlayerObject && hostClient.PlayerObject.TryGetComponent<PlayerNetworkData>(out var hostData))
            {
                hostData.UpdatePlayerListRpc();
            }
        }
    }

    private static void OnClientDisconnected(ulong clientId)
    {
        Debug.Log($"Client {clientId} disconnected.");
        // This code treats client id 0 as the host.
        if (clientId == 0)
            Debug.Log($"Host disconnected!");

        var networkManager = NetworkManager.Singleton;
        if (networkManager == null || !networkManager.IsServer) return;

        // Get the host's player data (clientId 0)
        if (networkManager.ConnectedClients.TryGetValue(0, out var hostClient))
        {
            // If the host's player object is not spawned or lacks PlayerNetworkData, the refresh
            // is skipped silently.
            if (hostClient.PlayerObject && hostClient.PlayerObject.TryGetComponent<PlayerNetworkData>(out var hostData))
            {
                hostData.UpdatePlayerListRpc();
            }
        }
    }


    public static void Cleanup()
    {
        var networkManager = NetworkManager.Singleton;
        if (networkManager == null) return;

        // Removing the handlers is harmless even if Initialize never added them.
        networkManager.OnClientConnectedCallback -= OnClientConnected;
        networkManager.OnClientDisconnectCallback -= OnClientDisconnected;
    }
}
