using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Session-wide multiplayer state: the match settings the lobby host chose, the local player's
/// level for the lobby's level limits, and starting or leaving the networked session.
/// </summary>
public class MultiplayerManager : MonoBehaviour
{
    public static MultiplayerManager Instance { get; private set; }

    /// <summary>
    /// The local player's level, from the signed-in profile (1 before it has loaded).
    /// </summary>
    public static int PlayerLevel => ProfileManager.Instance ? ProfileManager.Instance.PlayerLevel : 1;

    /// <summary>
    /// The settings of the match being hosted; MatchSettings.Null until the host applies some.
    /// </summary>
    public MatchSettings MatchSettings { get; private set; } = MatchSettings.Null;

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

    private void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    /// <summary>
    /// Stores the settings collected from the match settings panel (validated there).
    /// </summary>
    public void ApplyMatchSettings(MatchSettings settings)
    {
        MatchSettings = settings;
        Debug.Log($"[MultiplayerManager] Applied {settings}");
    }

    /// <summary>
    /// Starts this peer as the match host and listens for clients joining and leaving.
    /// </summary>
    public bool StartHost()
    {
        if (!NetworkManager.Singleton)
        {
            Debug.LogError("[MultiplayerManager] No NetworkManager in the scene.");
            return false;
        }

        NetworkCallbackHandler.Initialize();
        return NetworkManager.Singleton.StartHost();
    }
}
