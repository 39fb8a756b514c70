// Stand-in for Unity's Netcode for GameObjects package (NetworkManager, NetworkClient,
// NetworkSpawnManager, NetworkTime, NetworkConfig, NetworkSceneManager), not the real package.
// Written from the package's public documentation and from how the project calls it. The whole
// session runs in this process as host: StartHost makes this process server and client 0, spawns
// the NetworkObjects placed in the loaded scenes (and in scenes loaded later), spawns the player
// prefab for client 0 and reports it connected. There are no remote peers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    /// <summary>A connected client as the server sees it.</summary>
    public class NetworkClient
    {
        public ulong ClientId { get; internal set; }

        /// <summary>The client's player object, once spawned.</summary>
        public NetworkObject PlayerObject { get; internal set; }
    }

    /// <summary>The spawned NetworkObjects of a NetworkManager, by NetworkObjectId.</summary>
    public class NetworkSpawnManager
    {
        private readonly NetworkManager m_Manager;
        private ulong m_NextId = 1;

        internal NetworkSpawnManager(NetworkManager manager)
        {
            m_Manager = manager;
        }

        public readonly Dictionary<ulong, NetworkObject> SpawnedObjects = new Dictionary<ulong, NetworkObject>();

        public readonly HashSet<NetworkObject> SpawnedObjectsList = new HashSet<NetworkObject>();

        internal ulong NextNetworkObjectId() => m_NextId++;

        internal void Register(NetworkObject networkObject)
        {
            SpawnedObjects[networkObject.NetworkObjectId] = networkObject;
            SpawnedObjectsList.Add(networkObject);
        }

        internal void Unregister(NetworkObject networkObject)
        {
            if (SpawnedObjects.TryGetValue(networkObject.NetworkObjectId, out var found) && ReferenceEquals(found, networkObject))
                SpawnedObjects.Remove(networkObject.NetworkObjectId);
            SpawnedObjectsList.Remove(networkObject);
        }

        internal void Clear()
        {
            SpawnedObjects.Clear();
            SpawnedObjectsList.Clear();
        }
    }

    /// <summary>A point of network time: seconds since the server started, and its tick.</summary>
    public struct NetworkTime
    {
        private readonly double m_TimeSec;
        private readonly uint m_TickRate;

        public NetworkTime(uint tickRate, double timeSec)
        {
            m_TickRate = tickRate == 0 ? 30u : tickRate;
            m_TimeSec = timeSec;
        }

        public float TimeAsFloat => (float)m_TimeSec;

        /// <summary>Whole ticks since the server started.</summary>
        public int Tick => (int)Math.Floor(m_TimeSec * m_TickRate);

        public override string ToString() => $"{m_TimeSec:0.###}s (tick {Tick})";
    }

    /// <summary>The settings of a NetworkManager.</summary>
    [Serializable]
    public class NetworkConfig
    {
        /// <summary>Spawned as each client's player object when it connects (needs a NetworkObject).</summary>
        public GameObject PlayerPrefab;

        /// <summary>Network ticks per second.</summary>
        public uint TickRate = 30;
    }

    /// <summary>Loads scenes for the whole session (server only).</summary>
    public class NetworkSceneManager
    {
        private readonly NetworkManager m_Manager;

        internal NetworkSceneManager(NetworkManager manager)
        {
            m_Manager = manager;
        }

        /// <summary>
        /// Loads the scene (as SceneManager.LoadScene does); its NetworkObjects spawn once it is
        /// loaded. On a single-mode load, spawned objects not spawned with destroyWithScene stay.
        /// </summary>
        public void LoadScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            if (!m_Manager.IsServer)
            {
                Debug.LogWarning("[Netcode] Only the server can load scenes.");
                return;
            }
            if (loadSceneMode == LoadSceneMode.Single)
            {
                foreach (var networkObject in m_Manager.SpawnManager.SpawnedObjectsList)
                {
                    if (networkObject != null && !networkObject.DestroyWithScene && networkObject.transform.parent == null)
                        UnityEngine.Object.DontDestroyOnLoad(networkObject.gameObject);
                }
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, loadSceneMode);
        }
    }

    /// <summary>Runs the network session. Singleton is the one that woke first.</summary>
    [DisallowMultipleComponent]
    public class NetworkManager : MonoBehaviour
    {
        /// <summary>The client id of the server (and of the host's own client).</summary>
        public const ulong ServerClientId = 0;

        private static NetworkManager s_Singleton;

        /// <summary>The active NetworkManager, or null.</summary>
        public static NetworkManager Singleton => s_Singleton != null ? s_Singleton : null;

        public NetworkConfig NetworkConfig = new NetworkConfig();

        [NonSerialized] private readonly Dictionary<ulong, NetworkClient> m_Clients = new Dictionary<ulong, NetworkClient>();
        [NonSerialized] private readonly List<NetworkClient> m_ClientList = new List<NetworkClient>();
        [NonSerialized] private NetworkSpawnManager m_SpawnManager;
        [NonSerialized] private NetworkSceneManager m_SceneManager;
        [NonSerialized] private double m_StartTime;
        [NonSerialized] private bool m_IsServer;
        [NonSerialized] private bool m_IsClient;
        [NonSerialized] private bool m_IsListening;
        [NonSerialized] private ulong m_LocalClientId;

        public bool IsServer => m_IsServer;
        public bool IsHost => m_IsServer && m_IsClient;
        public bool IsListening => m_IsListening;

        /// <summary>True while the local client is connected (the host's own client, here).</summary>
        public bool IsConnectedClient => m_IsClient && m_Clients.ContainsKey(m_LocalClientId);

        public ulong LocalClientId => m_LocalClientId;

        public NetworkClient LocalClient => m_Clients.TryGetValue(m_LocalClientId, out NetworkClient client) ? client : null;

        public IReadOnlyDictionary<ulong, NetworkClient> ConnectedClients => m_Clients;

        public IReadOnlyList<NetworkClient> ConnectedClientsList => m_ClientList;

        public NetworkSpawnManager SpawnManager => m_SpawnManager ??= new NetworkSpawnManager(this);

        public NetworkSceneManager SceneManager => m_SceneManager ??= new NetworkSceneManager(this);

        /// <summary>Network time on the server: unscaled seconds since the server started.</summary>
        public NetworkTime ServerTime => new NetworkTime(TickRate, m_IsListening ? Time.unscaledTime - m_StartTime : 0d);

        /// <summary>Raised on the server when a client connects, with its id.</summary>
        public event Action<ulong> OnClientConnectedCallback;

        /// <summary>Raised on the server when a client disconnects, with its id.</summary>
        public event Action<ulong> OnClientDisconnectCallback;

        public event Action OnServerStarted;

        /// <summary>Raised when the server stops; the argument tells whether it was a host.</summary>
        public event Action<bool> OnServerStopped;

        private uint TickRate => NetworkConfig != null ? NetworkConfig.TickRate : 30u;

        private void Awake() => ClaimSingleton();

        /// <summary>As the package does: a root NetworkManager outlives scene loads.</summary>
        private void OnEnable()
        {
            ClaimSingleton();
            if (transform.parent == null) DontDestroyOnLoad(gameObject);
        }

        private void ClaimSingleton()
        {
            if (s_Singleton == null) s_Singleton = this;
        }

        private void OnDestroy()
        {
            if (m_IsListening) Shutdown();
            if (ReferenceEquals(s_Singleton, this)) s_Singleton = null;
        }

        /// <summary>Starts this process as server and client 0.</summary>
        public bool StartHost() => Start(true);

        private bool Start(bool host)
        {
            if (m_IsListening)
            {
                Debug.LogError($"[Netcode] Cannot start {(host ? "Host" : "Server")} while an instance is already running.");
                return false;
            }
            ClaimSingleton();
            SpawnManager.Clear();
            m_Clients.Clear();
            m_ClientList.Clear();
            m_IsServer = true;
            m_IsClient = host;
            m_IsListening = true;
            m_LocalClientId = ServerClientId;
            m_StartTime = Time.unscaledTime;
            m_NextRemoteClientId = 1;

            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;

            SpawnSceneObjects(null);
            Raise(OnServerStarted);
            if (host) ConnectClient(ServerClientId);
            return true;
        }

        /// <summary>Stops the session: despawns every spawned object (destroying those spawned at run time).</summary>
        public void Shutdown(bool discardMessageQueue = false)
        {
            if (!m_IsListening) return;
            bool wasServer = m_IsServer;
            bool wasHost = IsHost;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;

            foreach (var networkObject in new List<NetworkObject>(SpawnManager.SpawnedObjectsList))
            {
                if ((object)networkObject == null) continue;
                bool sceneObject = networkObject.IsSceneObject;
                networkObject.DespawnInternal();
                if (!sceneObject && networkObject != null) Destroy(networkObject.gameObject);
            }
            SpawnManager.Clear();
            m_Clients.Clear();
            m_ClientList.Clear();
            m_IsServer = false;
            m_IsClient = false;
            m_IsListening = false;

            if (wasServer && OnServerStopped != null)
            {
                try { OnServerStopped(wasHost); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        [NonSerialized] private ulong m_NextRemoteClientId = 1;

        /// <summary>Stand-in only (NetworkDriver): a remote client connects; it gets its player object, owned by it.</summary>
        internal ulong ConnectRemoteClient()
        {
            if (!m_IsListening || !m_IsServer)
                throw new InvalidOperationException("[Netcode] No server is running for a client to connect to.");
            ulong clientId = m_NextRemoteClientId++;
            ConnectClient(clientId);
            return clientId;
        }

        /// <summary>
        /// Stand-in only (NetworkDriver): a remote client disconnects. As on a server, the objects
        /// it owned (its player object among them) are despawned and destroyed, then the
        /// disconnect is reported. False when no such remote client is connected.
        /// </summary>
        internal bool DisconnectRemoteClient(ulong clientId)
        {
            if (!m_IsServer || clientId == m_LocalClientId || !m_Clients.TryGetValue(clientId, out var client))
                return false;
            foreach (var networkObject in new List<NetworkObject>(SpawnManager.SpawnedObjectsList))
            {
                if (networkObject == null || networkObject.OwnerClientId != clientId) continue;
                networkObject.DespawnInternal();
                Destroy(networkObject.gameObject);
            }
            m_Clients.Remove(clientId);
            m_ClientList.Remove(client);
            if (OnClientDisconnectCallback != null)
            {
                try { OnClientDisconnectCallback(clientId); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return true;
        }

        private void ConnectClient(ulong clientId)
        {
            var client = new NetworkClient { ClientId = clientId };
            m_Clients[clientId] = client;
            m_ClientList.Add(client);

            var prefab = NetworkConfig != null ? NetworkConfig.PlayerPrefab : null;
            if (prefab != null)
            {
                var player = Instantiate(prefab);
                var networkObject = player.GetComponent<NetworkObject>();
                if (networkObject == null)
                    Debug.LogError($"[Netcode] The player prefab '{prefab.name}' has no NetworkObject.");
                else
                    networkObject.SpawnAsPlayerObject(clientId);
            }

            if (OnClientConnectedCallback != null)
            {
                try { OnClientConnectedCallback(clientId); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (this == null || !m_IsListening || !m_IsServer)
            {
                UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
                return;
            }
            SpawnSceneObjects(scene);
        }

        /// <summary>Spawns the active, not yet spawned NetworkObjects placed in one scene (or all loaded scenes).</summary>
        private void SpawnSceneObjects(Scene? scene)
        {
            var found = FindObjectsByType<NetworkObject>(FindObjectsInactive.Exclude, FindObjectsSortMode.InstanceID);
            foreach (var networkObject in found)
            {
                if (networkObject == null || networkObject.IsSpawned) continue;
                if (scene.HasValue && networkObject.gameObject.scene != scene.Value) continue;
                networkObject.IsSceneObject = true;
                networkObject.SpawnInternal(ServerClientId, false, true);
            }
        }

        private static void Raise(Action callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Stand-in only (no Unity counterpart): remote peers of the session this process hosts, for
    /// the host and the tests. A remote client is a real client on the server's side (connect and
    /// disconnect callbacks, its player object owned by it); nothing runs its own process.
    /// </summary>
    public static class NetworkDriver
    {
        /// <summary>A remote client connects to the running server; returns its client id.</summary>
        public static ulong ConnectClient() => Unity.Netcode.NetworkManager.Singleton.ConnectRemoteClient();

        /// <summary>The remote client leaves; false when it is not connected.</summary>
        public static bool DisconnectClient(ulong clientId)
            => Unity.Netcode.NetworkManager.Singleton != null && Unity.Netcode.NetworkManager.Singleton.DisconnectRemoteClient(clientId);
    }
}
