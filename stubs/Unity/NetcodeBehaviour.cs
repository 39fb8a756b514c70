// Stand-in for Unity's Netcode for GameObjects package (NetworkObject, NetworkBehaviour, the RPC
// attributes, NetworkObjectReference; Unity.Netcode.Components NetworkTransform), not the real
// package. Written from the package's public documentation and from how the project calls it.
// The whole session runs in this process as host: spawning registers the object with the
// NetworkManager's SpawnManager and calls OnNetworkSpawn on its NetworkBehaviours; an RPC method is
// simply called where the code calls it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    /// <summary>Identifies a GameObject on the network; its NetworkBehaviours spawn and despawn with it.</summary>
    [DisallowMultipleComponent]
    public sealed class NetworkObject : MonoBehaviour
    {
        [NonSerialized] private ulong m_NetworkObjectId;
        [NonSerialized] private ulong m_OwnerClientId;
        [NonSerialized] private bool m_IsSpawned;
        [NonSerialized] private bool m_IsPlayerObject;
        [NonSerialized] private bool m_DestroyWithScene;
        [NonSerialized] private NetworkManager m_SpawnedBy;
        [NonSerialized] private bool m_IsSceneObject;

        /// <summary>The id given at spawn (unique among spawned objects; 0 before).</summary>
        public ulong NetworkObjectId => m_NetworkObjectId;

        internal bool DestroyWithScene => m_DestroyWithScene;

        /// <summary>The client that owns this object; the server (0) unless spawned with or given another owner.</summary>
        public ulong OwnerClientId => m_OwnerClientId;

        public bool IsSpawned => m_IsSpawned;

        /// <summary>True for objects placed in a scene (spawned by the NetworkManager when the scene loads).</summary>
        internal bool IsSceneObject
        {
            get => m_IsSceneObject;
            set => m_IsSceneObject = value;
        }

        /// <summary>The NetworkManager that spawned this object, or the singleton.</summary>
        public NetworkManager NetworkManager => m_SpawnedBy != null ? m_SpawnedBy : NetworkManager.Singleton;

        public bool IsOwner
        {
            get
            {
                var manager = NetworkManager;
                return manager != null && m_OwnerClientId == manager.LocalClientId;
            }
        }

        /// <summary>Spawns the object, owned by the server.</summary>
        public void Spawn(bool destroyWithScene = false)
            => SpawnInternal(NetworkManager.ServerClientId, false, destroyWithScene);

        /// <summary>Spawns the object with clientId as its owner.</summary>
        public void SpawnWithOwnership(ulong clientId, bool destroyWithScene = false)
            => SpawnInternal(clientId, false, destroyWithScene);

        /// <summary>Spawns the object as clientId's player object.</summary>
        public void SpawnAsPlayerObject(ulong clientId, bool destroyWithScene = false)
            => SpawnInternal(clientId, true, destroyWithScene);

        /// <summary>Despawns the object (server only); destroy also destroys its GameObject.</summary>
        public void Despawn(bool destroy = true)
        {
            var manager = NetworkManager;
            if (manager == null || !manager.IsListening)
                throw new NotListeningException("NetworkManager is not listening, start a server or host before despawning objects.");
            if (!manager.IsServer)
                throw new NotServerException("Only server can despawn objects");
            if (!m_IsSpawned)
                throw new SpawnStateException("Object is not spawned");
            DespawnInternal();
            if (destroy)
                Destroy(gameObject);
        }

        internal void SpawnInternal(ulong ownerClientId, bool playerObject, bool destroyWithScene)
        {
            var manager = NetworkManager;
            if (manager == null || !manager.IsListening)
                throw new NotListeningException("NetworkManager is not listening, start a server or host before spawning objects.");
            if (!manager.IsServer)
                throw new NotServerException("Only server can spawn NetworkObjects");
            if (m_IsSpawned)
                throw new SpawnStateException("Object is already spawned");

            m_SpawnedBy = manager;
            m_NetworkObjectId = manager.SpawnManager.NextNetworkObjectId();
            m_OwnerClientId = ownerClientId;
            m_IsPlayerObject = playerObject;
            m_DestroyWithScene = destroyWithScene;
            m_IsSpawned = true;
            manager.SpawnManager.Register(this);
            if (playerObject && manager.ConnectedClients.TryGetValue(ownerClientId, out var client))
                client.PlayerObject = this;

            foreach (var behaviour in GetNetworkBehaviours())
                Call(behaviour.OnNetworkSpawn);
        }

        internal void DespawnInternal()
        {
            if (!m_IsSpawned) return;
            var manager = m_SpawnedBy;
            foreach (var behaviour in GetNetworkBehaviours())
                Call(behaviour.OnNetworkDespawn);
            m_IsSpawned = false;
            if (manager != null)
            {
                manager.SpawnManager.Unregister(this);
                if (m_IsPlayerObject && manager.ConnectedClients.TryGetValue(m_OwnerClientId, out var client)
                    && ReferenceEquals(client.PlayerObject, this))
                    client.PlayerObject = null;
            }
            m_IsPlayerObject = false;
        }

        /// <summary>The NetworkBehaviours on this object and its children that belong to it (not to a nested NetworkObject).</summary>
        internal List<NetworkBehaviour> GetNetworkBehaviours()
        {
            var result = new List<NetworkBehaviour>();
            foreach (var behaviour in GetComponentsInChildren<NetworkBehaviour>(true))
            {
                if (ReferenceEquals(behaviour.NetworkObject, this))
                    result.Add(behaviour);
            }
            return result;
        }

        private static void Call(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void OnDestroy()
        {
            // Destroying a spawned object despawns it, as Unity does on the server.
            if (m_IsSpawned) DespawnInternal();
        }
    }

    /// <summary>A MonoBehaviour that belongs to a NetworkObject and follows its network life.</summary>
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] private NetworkObject m_NetworkObject;

        /// <summary>The NetworkObject on this GameObject or its nearest parent with one.</summary>
        public NetworkObject NetworkObject
        {
            get
            {
                if (m_NetworkObject == null && gameObject != null)
                    m_NetworkObject = GetComponentInParent<NetworkObject>(true);
                return m_NetworkObject;
            }
        }

        public NetworkManager NetworkManager
        {
            get
            {
                var networkObject = NetworkObject;
                return networkObject != null ? networkObject.NetworkManager : NetworkManager.Singleton;
            }
        }

        public bool IsServer
        {
            get
            {
                var manager = NetworkManager;
                return manager != null && manager.IsServer;
            }
        }

        public bool IsOwner
        {
            get
            {
                var networkObject = NetworkObject;
                return networkObject != null && networkObject.IsOwner;
            }
        }

        public ulong NetworkObjectId
        {
            get
            {
                var networkObject = NetworkObject;
                return networkObject != null ? networkObject.NetworkObjectId : 0;
            }
        }

        public ulong OwnerClientId
        {
            get
            {
                var networkObject = NetworkObject;
                return networkObject != null ? networkObject.OwnerClientId : 0;
            }
        }

        /// <summary>Called when the NetworkObject is spawned.</summary>
        public virtual void OnNetworkSpawn() { }

        /// <summary>Called when the NetworkObject is despawned (also when a spawned object is destroyed).</summary>
        public virtual void OnNetworkDespawn() { }

        /// <summary>Unity's message; NetworkBehaviour declares it so subclasses override it.</summary>
        public virtual void OnDestroy() { }
    }

    /// <summary>Where an [Rpc] method runs in Unity. The stand-in simply calls it.</summary>
    public enum SendTo
    {
        Owner,
        NotOwner,
        Server,
        NotServer,
        Me,
        NotMe,
        Everyone,
        ClientsAndHost,
        Authority,
        NotAuthority,
        SpecifiedInParams,
    }

    /// <summary>Who may invoke an [Rpc] method in Unity.</summary>
    public enum RpcInvokePermission
    {
        Server,
        Owner,
        Everyone,
    }

    public enum RpcDelivery
    {
        Reliable,
        Unreliable,
    }

    /// <summary>Marks a remote procedure call. In the stand-in the method is simply called.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RpcAttribute : Attribute
    {
        public RpcDelivery Delivery = RpcDelivery.Reliable;
        public bool RequireOwnership;
        public RpcInvokePermission InvokePermission = RpcInvokePermission.Everyone;

        public SendTo Target { get; }

        public RpcAttribute(SendTo target)
        {
            Target = target;
        }

        protected RpcAttribute() { }
    }

    /// <summary>Marks a method that clients call to run on the server. In the stand-in it is simply called.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : RpcAttribute
    {
        public ServerRpcAttribute()
        {
            RequireOwnership = true;
        }
    }

    /// <summary>Marks a method that the server calls to run on clients. In the stand-in it is simply called.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : RpcAttribute
    {
    }

    /// <summary>A NetworkObject that can be passed through an RPC or a NetworkVariable by its id.</summary>
    public struct NetworkObjectReference : INetworkSerializable, IEquatable<NetworkObjectReference>
    {
        private ulong m_NetworkObjectId;

        public NetworkObjectReference(NetworkObject networkObject)
        {
            if (networkObject == null)
                throw new ArgumentNullException(nameof(networkObject));
            if (!networkObject.IsSpawned)
                throw new ArgumentException("NetworkObjectReference can only be created from spawned NetworkObjects.");
            m_NetworkObjectId = networkObject.NetworkObjectId;
        }

        /// <summary>The spawned NetworkObject with this id, if there is one.</summary>
        public bool TryGet(out NetworkObject networkObject, NetworkManager networkManager = null)
        {
            networkObject = null;
            var manager = networkManager != null ? networkManager : NetworkManager.Singleton;
            if (manager == null) return false;
            return manager.SpawnManager.SpawnedObjects.TryGetValue(m_NetworkObjectId, out networkObject) && networkObject != null;
        }

        public bool Equals(NetworkObjectReference other) => m_NetworkObjectId == other.m_NetworkObjectId;

        public override bool Equals(object obj) => obj is NetworkObjectReference other && Equals(other);

        public override int GetHashCode() => m_NetworkObjectId.GetHashCode();

        public static implicit operator NetworkObjectReference(NetworkObject networkObject) => new NetworkObjectReference(networkObject);
    }

    /// <summary>Thrown when a server-only operation runs where there is no server.</summary>
    public class NotServerException : Exception
    {
        public NotServerException(string message) : base(message) { }
    }

    /// <summary>Thrown when the NetworkManager is needed but not listening.</summary>
    public class NotListeningException : Exception
    {
        public NotListeningException(string message) : base(message) { }
    }

    /// <summary>Thrown when an object is spawned twice or despawned while not spawned.</summary>
    public class SpawnStateException : Exception
    {
        public SpawnStateException(string message) : base(message) { }
    }
}

namespace Unity.Netcode.Components
{
    /// <summary>Keeps a transform in step over the network; in the stand-in the one transform is the replica.</summary>
    [DisallowMultipleComponent]
    public class NetworkTransform : NetworkBehaviour
    {
        /// <summary>Moves the object at once to the given pose (world position and rotation, local scale).</summary>
        public void Teleport(Vector3 newPosition, Quaternion newRotation, Vector3 newScale)
        {
            transform.position = newPosition;
            transform.rotation = newRotation;
            transform.localScale = newScale;
        }
    }
}
