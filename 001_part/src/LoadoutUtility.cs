/*
 * Saves and loads the player's loadout list in Unity Cloud Save as one JSON string under a single
 * key. A save checks sign-in, the failed-load flag and the list's contents. It then turns each
 * loadout's fixed strings into plain strings inside a wrapper that JsonUtility can serialize. A
 * load reads the key back, rebuilds the fixed strings and weapon lists, and records whether the
 * read failed. That shared flag means a load must succeed again after a failure before saves are
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Unity.Collections;
using Unity.Services.Authentication;
using Unity.Services.CloudSave;

public static class LoadoutUtility
{
    private const string SaveKey = "SavedLoadouts";

    // Set while the last load failed: the loadouts in hand are not the stored ones, so no save may replace them.
    private static bool lastLoadFailed;

    // ---------------------------
    //  Public API
    // ---------------------------

    public static async Task SaveLoadoutsToCloud(List<LoadoutData> loadouts)
    {
        if (!AuthenticationService.Instance.IsSignedIn)
        {
            Debug.LogError("Player not signed in — cannot save to cloud.");
            return;
        }

        if (lastLoadFailed)
        {
            Debug.LogError("Loadouts failed to load — not saving over the stored ones.");
            return;
        }

        // Refuses a null list, or one in which every loadout is unset.
        if (!TryValidateLoadouts(loadouts, out var valid))
            return;

        string json = Serialize(valid);

        // Cloud errors are logged and swallowed, so the task always completes normally and callers
        // get no failure signal.
        try
        {
            await SaveJsonToCloud(json);
            Debug.Log("Loadouts saved successfully.");
        }
        catch (Exception ex)
        {
            Debug.LogError($"Cloud save failed: {ex.Message}");
        }
    }

    /// <summary>
    /// Never returns null: the list is empty when the player is signed out, when nothing is stored,
    /// or when the read fails. Being signed out leaves the failure flag as it was.
    /// </summary>
    public static async Task<List<LoadoutData>> LoadLoadoutsFromCloud()
    {
        var loadouts = new List<LoadoutData>();

        if (!AuthenticationService.Instance.IsSignedIn)
        {
            Debug.LogError("Player not signed in — cannot load from cloud.");
            return loadouts;
        }

        try
        {
            string json = await LoadJsonFromCloud();
            // Cleared once the fetch succeeds; if Deserialize then throws, the catch sets it
            // again, so unreadable stored data also blocks saving.
            lastLoadFailed = false;
            if (string.IsNullOrEmpty(json))
            {
                Debug.Log("No saved loadouts found.");
                return loadouts;
            }

            loadouts = Deserialize(json);
        }
        catch (Exception ex)
        {
            lastLoadFailed = true;
            Debug.LogError($"Cloud load failed: {ex.Message}");
        }

        return loadouts;
    }

    // ---------------------------
    //  Validation & Logic
    // ---------------------------

    private static bool TryValidateLoadouts(List<LoadoutData> loadouts, out List<LoadoutData> valid)
    {
        valid = new List<LoadoutData>();

        if (loadouts == null)
        {
            Debug.LogWarning("Loadout list is null.");
            return false;
        }

        if (!loadouts.Exists(ld => !ld.IsNull))
        {
            Debug.LogWarning("No valid loadouts to save.");
            return false;
        }

        // Unset loadouts stay in place, so each saved loadout keeps its display position.
        valid = new List<LoadoutData>(loadouts);
        return true;
    }

    // ---------------------------
    //  Serialization
    // ---------------------------

    [Serializable]
    private class LoadoutListWrapper
    {
        /// <summary>
        /// JsonUtility cannot take a list as the top-level value, so the list is held in this
        /// field.
        /// </summary>
        public List<SerializableLoadout> loadouts;
    }

    /// <summary>
    /// Field names become the JSON keys, so renaming one leaves data stored under the old name
    /// unread.
    /// </summary>
    [Serializable]
    private class SerializableLoadout
    {
        public string planeModel;
        public string engineMod;
        public string frameMod;
        public string storageMod;
        public string systemMod;
        public string heroCodename;
        public List<string> equippedWeapons;
    }

    /// <summary>
    /// Writes one entry per loadout in list order, unset ones included, so positions survive a
    /// round trip.
    /// </summary>
    private static string Serialize(List<LoadoutData> loadouts)
    {
        var serializable = new List<SerializableLoadout>(loadouts.Count);

        foreach (var ld in loadouts)
        {
            var serializableLoadout = new SerializableLoadout
            {
                planeModel = ld.planeModel.ToString(),
                engineMod = ld.engineMod.ToString(),
                frameMod = ld.frameMod.ToString(),
                storageMod = ld.storageMod.ToString(),
                systemMod = ld.systemMod.ToString(),
                equippedWeapons = new List<string>()
            };

            foreach (var weapon in ld.equippedWeapons)
                serializableLoadout.equippedWeapons.Add(weapon.ToString());

            serializable.Add(serializableLoadout);
        }

        var wrapper = new LoadoutListWrapper { loadouts = serializable };
        return JsonUtility.ToJson(wrapper);
    }

    private static List<LoadoutData> Deserialize(string json)
    {
        var list = new List<LoadoutData>();
        if (string.IsNullOrEmpty(json))
            return list;

        var wrapper = JsonUtility.FromJson<LoadoutListWrapper>(json);
        if (wrapper == null || wrapper.loadouts == null)
            return list;

        // Entries are rebuilt in stored order; a missing weapon list gives an empty fixed list.
        foreach (var serializable in wrapper.loadouts)
        {
            // Build FixedList128Bytes manually from list
            var equippedWeapons = new FixedList128Bytes<FixedString32Bytes>();
            if (serializable.equippedWeapons != null)
            {
                foreach (var weaponStr in serializable.equippedWeapons)
                {
                    // Add only while the fixed list has room
                    if (equippedWeapons.Length < equippedWeapons.Capacity)
                    {
                        var fixedStr = new FixedString32Bytes(weaponStr);
                        equippedWeapons.Add(fixedStr);
                    }
                }
            }

            // Only the five model and mod fields and the weapons are restored.
            list.Add(new LoadoutData
            {
                planeModel = new FixedString32Bytes(serializable.planeModel),
                engineMod = new FixedString32Bytes(serializable.engineMod),
                frameMod = new FixedString32Bytes(serializable.frameMod),
                storageMod = new FixedString32Bytes(serializable.storageMod),
                systemMod = new FixedString32Bytes(serializable.systemMod),
                equippedWeapons = equippedWeapons
            });
        }

        return list;
    }

    // ---------------------------
    //  Cloud Save I/O
    // ---------------------------

    private static async Task SaveJsonToCloud(string json)
    {
        // Stored as a string value, which GetAsString reads back on load.
        var dataToSave = new Dictionary<string, object> { { SaveKey, json } };
        await CloudSaveService.Instance.Data.Player.SaveAsync(dataToSave);
    }

    private static async Task<string> LoadJsonFromCloud()
    {
        var result = await CloudSaveService.Instance.Data.Player.LoadAsync(new HashSet<string> { SaveKey });

        // A missing key gives null, which the caller reports as no saved loadouts.
        return result.TryGetValue(SaveKey, out var entry) ? entry.Value.GetAsString() : null;
    }
}
