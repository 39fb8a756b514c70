using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using UnityEngine;

/// <summary>
/// Owns the local player's profile for the whole session: signs in, then loads the player info,
/// owned planes and saved loadouts from cloud save. A new player gets the defaults
/// (PlayerDataUtility). Menus read OwnedPlanes and Loadouts from here.
/// </summary>
public class ProfileManager : MonoBehaviour
{
    public static ProfileManager Instance { get; private set; }

    public string PlayerName { get; private set; } = "Guest";
    public int PlayerLevel { get; private set; } = 1;
    public string ProfilePicture { get; private set; } = "ammo";
    public List<string> OwnedPlanes { get; private set; } = new List<string>();

    /// <summary>
    /// The saved loadouts. LoadoutManager replaces them when its edits are saved.
    /// </summary>
    public List<LoadoutData> Loadouts { get; set; } = new List<LoadoutData>();

    public bool IsLoaded { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private async void Start()
    {
        // The game's start: the asset catalogues load before any menu reads them.
        await AssetUtility.InitializeAsync();
        await LoadProfileAsync();
    }

    private void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    /// <summary>
    /// Signs in (if needed) and loads the profile. Without a sign-in or a reachable service the
    /// cloud calls fall back to the defaults, so the menus still work offline.
    /// </summary>
    public async Task LoadProfileAsync()
    {
        await SignInAsync();

        var (name, level, picture, _, planes) = await PlayerDataUtility.LoadPlayerData();
        try { await PlayerDataUtility.EnsureDefaultsExist(planes); }
        catch (Exception e) { Debug.LogError($"Cloud save failed: {e.Message}"); }

        PlayerName = name;
        PlayerLevel = level;
        ProfilePicture = picture;
        OwnedPlanes = planes;
        Loadouts = await LoadoutUtility.LoadLoadoutsFromCloud();

        IsLoaded = true;
        Debug.Log($"[ProfileManager] Profile loaded: {PlayerName} (level {PlayerLevel}), {OwnedPlanes.Count} planes, {Loadouts.Count} loadouts.");
    }

    private static async Task SignInAsync()
    {
        if (AuthenticationService.Instance.IsSignedIn) return;

        try
        {
            await AuthenticationService.Instance.SignInAnonymouslyAsync();
            Debug.Log($"[ProfileManager] Signed in as {AuthenticationService.Instance.PlayerId}.");
        }
        catch (Exception e)
        {
            Debug.LogWarning($"[ProfileManager] Sign-in failed, playing with the default profile: {e.Message}");
        }
    }
}
