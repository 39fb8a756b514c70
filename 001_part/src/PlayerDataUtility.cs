/*
 * Wraps Unity Cloud Save for the player's profile fields and maps Netcode clients to their
 * PlayerNetworkData components. LoadPlayerData fetches the stored keys through RetrieveCloudData
 * and fills in defaults through ExtractFields. Each save method writes only its own keys, and each
 * cloud call first requires a signed-in AuthenticationService. The lastLoadFailed flag links
 * loading and saving: after a failed load, SaveOwnedPlanes refuses to write until a later load
 * succeeds, so a defaulted empty plane list cannot overwrite stored planes. The network helpers
 * read NetworkManager.Singleton on every call and yield null or nothing when it is absent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.CloudSave;
using UnityEngine;
using Unity.Netcode;

public static class PlayerDataUtility
{
    /// <summary>
    /// These strings are the Cloud Save key names, so renaming one leaves the data saved under the
    /// old name unreadable here.
    /// </summary>
    private const string PlayerNameKey = "PlayerName";
    private const string PlayerLevelKey = "PlayerLevel";
    private const string ProfilePictureKey = "ProfilePicture";
    private const string OwnedPlanesKey = "OwnedPlanes";

    // Set while the last load failed: the planes in hand are not the stored ones, so no save may replace them.
    private static bool lastLoadFailed;

    /// <summary>
    /// Loads player info fields (name, level, profile picture, owned planes).
    /// </summary>
    public static async Task<(string name, int level, string picture, List<string> towers, List<string> planes)> LoadPlayerData()
    {
        // A load failure never throws from here. A failed or signed-out load yields an empty
        // dictionary, so the caller receives defaults.
        var data = await RetrieveCloudData();
        return ExtractFields(data);
    }

    public static async Task SavePlayerInfo(string name, int level)
    {
        // When the player is signed out, this only logs; the awaiting caller completes normally
        // and nothing is saved.
        if (!AuthenticationService.Instance.IsSignedIn)
        {
            Debug.LogError("Player not signed in  cannot save player info.");
            return;
        }

        var data = new Dictionary<string, object>
        {
            { PlayerNameKey, name },
            { PlayerLevelKey, level }
        };

        // Only the name and level keys are sent, so the other stored fields are left as they are.
        await CloudSaveService.Instance.Data.Player.SaveAsync(data);
    }

    public static async Task SaveProfilePicture(string pictureName)
    {
        if (!AuthenticationService.Instance.IsSignedIn)
        {
            Debug.LogError("Player not signed in  cannot save profile picture.");
            return;
        }

        var data = new Dictionary<string, object>
        {
            { ProfilePictureKey, pictureName }
        };

        await CloudSaveService.Instance.Data.Player.SaveAsync(data);
    }

    public static async Task SaveOwnedPlanes(List<string> ownedPlanes)
    {
        if (!AuthenticationService.Instance.IsSignedIn)
        {
            Debug.LogError("Player not signed in  cannot save owned planes.");
            return;
        }

        // This refuses the save until RetrieveCloudData succeeds again, because the list in hand
        // may be the empty default.
        if (lastLoadFailed)
        {
            Debug.LogError("Owned planes failed to load — not saving over the stored ones.");
            return;
        }

        var data = new Dictionary<string, object>
        {
            { OwnedPlanesKey, ownedPlanes }
        };

        await CloudSaveService.Instance.Data.Player.SaveAsync(data);
    }

    /// <summary>
    /// This changes the caller's list in place. If SaveOwnedPlanes declines, for example after a
    /// failed load, the local list still gains the default plane while the stored list does not.
    /// </summary>
    public static async Task EnsureDefaultsExist(List<string> planes)
    {
        bool updated = false;

        if (planes.Count == 0)
        {
            planes.Add("VXN-09");
            await PlayerDataUtility.SaveOwnedPlanes(planes);
            updated = true;
        }

        if (updated) Debug.Log("Default hero and/or plane added.");
    }

    /// <summary>Returns the local players <see cref="PlayerNetworkData"/> component, or <c>null</c> if not found.</summary>
    public static PlayerNetworkData GetLocalPlayerNetworkData()
    {
        // This returns null with no manager or before the local client is connected.
        if (!NetworkManager.Singleton || !NetworkManager.Singleton.IsConnectedClient)
            return null;

        var client = NetworkManager.Singleton.LocalClient;
        if (client != null &&
            client.PlayerObject &&
            client.PlayerObject.TryGetComponent<PlayerNetworkData>(out var data))
        {
            return data;
        }
        return null;
    }

    /// <summary>Enumerates <see cref="PlayerNetworkData"/> components for all connected clients.</summary>
    public static IEnumerable<PlayerNetworkData> GetAllPlayerNetworkData()
    {
        // As an iterator, this runs only when enumerated, so it reflects the connection state at
        // that time. Clients without a spawned PlayerNetworkData are skipped.
        if (!NetworkManager.Singleton) yield break;

        foreach (var client in NetworkManager.Singleton.ConnectedClientsList)
        {
            if (client.PlayerObject &&
                client.PlayerObject.TryGetComponent<PlayerNetworkData>(out var data))
            {
                yield return data;
            }
        }
    }

    /// <summary>
    /// Retrieves the <see cref="PlayerNetworkData"/> associated with a given client ID.
    /// Returns <c>null</c> if the player or data could not be found.
    /// </summary>
    public static PlayerNetworkData GetPlayerDataFromClientId(ulong clientId)
    {
        // The short-circuit chain stops at the first missing piece: no manager, an unknown client
        // id, no player object, or no component.
        if (NetworkManager.Singleton &&
            NetworkManager.Singleton.ConnectedClients.TryGetValue(clientId, out var client) &&
            client.PlayerObject &&
            client.PlayerObject.TryGetComponent<PlayerNetworkData>(out var data))
        {
            return data;
        }

        return null;
    }

    /// <summary>
    /// Resolves the client ID associated with a given <see cref="PlayerNetworkData"/>.
    /// Returns <c>null</c> if not found.
    /// </summary>
    public static ulong? GetClientIdFromPlayerData(PlayerNetworkData target)
    {
        if (!NetworkManager.Singleton) return null;

        // This is a linear search matching the component by reference, so a target that belongs to
        // no connected client returns null.
        foreach (var client in NetworkManager.Singleton.ConnectedClientsList)
        {
            if (client.PlayerObject &&
                client.PlayerObject.TryGetComponent<PlayerNetworkData>(out var data) &&
                data == target)
            {
                return client.ClientId;
            }
        }

        return null;
    }

    // -------------------- Helpers --------------------

    private static async Task<Dictionary<string, Unity.Services.CloudSave.Models.Item>> RetrieveCloudData()
    {
        if (!AuthenticationService.Instance.IsSignedIn)
        {
            Debug.LogError("Player not signed in  cannot load player data.");
            return new Dictionary<string, Unity.Services.CloudSave.Models.Item>();
        }

        try
        {
            HashSet<string> requestedKeys = new()
            {
                PlayerNameKey,
                PlayerLevelKey,
                ProfilePictureKey,
                OwnedPlanesKey
            };

            var loaded = await CloudSaveService.Instance.Data.Player.LoadAsync(requestedKeys);
            // A successful load clears the flag and allows owned-planes saves again.
            lastLoadFailed = false;
            return loaded;
        }
        catch (System.Exception e)
        {
            // The flag is set before the empty dictionary returns, so any save of the defaulted
            // plane list is blocked.
            lastLoadFailed = true;
            Debug.LogWarning($"Error loading player data: {e.Message}");
            return new Dictionary<string, Unity.Services.CloudSave.Models.Item>();
        }
    }

    private static (string name, int level, string picture, List<string> towers, List<string> planes) ExtractFields(
        Dictionary<string, Unity.Services.CloudSave.Models.Item> data)
    {
        // Defaults apply to each key that is missing, so a partial record mixes stored values and
        // defaults.
        string name = "Guest";
        int level = 1;
        string picture = "ammo";
        List<string> towerList = new();
        List<string> planeList = new();

        if (data.TryGetValue(PlayerNameKey, out var nameItem))
            name = nameItem.Value.GetAsString();

        if (data.TryGetValue(PlayerLevelKey, out var levelItem))
            level = int.Parse(levelItem.Value.GetAsString());

        if (data.TryGetValue(ProfilePictureKey, out var picItem))
            picture = picItem.Value.GetAsString();

        if (data.TryGetValue(OwnedPlanesKey, out var planeItem))
            planeList = planeItem.Value.GetAs<List<string>>();

        // Towers are never loaded, so this list is always empty.
        return (name, level, picture, towerList, planeList);
    }
}
