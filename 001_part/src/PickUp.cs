/*
 * Networked pickup whose kind is set by a string id from the server. Every instance resolves that
 * id to PickUpData when it spawns and again whenever the id changes. Only the server handles
 * trigger contacts: it clears isActive, asks DestructibleNetworkManager to disable the object and
 * then passes the pickup to the touching handler.
 */
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

public class PickUp : NetworkBehaviour
{
    private readonly NetworkVariable<FixedString32Bytes> pickUpId = new NetworkVariable<FixedString32Bytes>();
    public NetworkVariable<bool> isActive = new NetworkVariable<bool>(true);
    public PickUpData PickUpData { get; private set; }

    public override void OnNetworkSpawn()
    {
        pickUpId.OnValueChanged += OnPickUpIdChanged;
        // An empty id means none has been set yet. Only the change handler renames the object or
        // warns about a missing entry.
        if (pickUpId.Value.Length > 0)
            PickUpData = AssetUtility.GetPickUpData(pickUpId.Value.ToString());
    }

    [ServerRpc]
    public void SetPickUpServerRpc(string id)
    {
        pickUpId.Value = id;
        isActive.Value = true;
        DestructibleNetworkManager.Instance.RequestGameObjectStateChangeAtServerRpc(NetworkObject, true);
    }

    public override void OnNetworkDespawn()
        => pickUpId.OnValueChanged -= OnPickUpIdChanged;

    private void OnTriggerEnter(Collider other)
    {
        // Because isActive is cleared before the handler runs, later overlaps are ignored until
        // SetPickUpServerRpc reactivates the pickup.
        if (!IsServer || !isActive.Value)
            return;

        if (!other.TryGetComponent(out PickUpHandler handler))
            return;

        //we don't need to disable it here cuz we would need another callback from the client
        //if that worked, then the pickup would be grabbed on the client incentivizing serverside hacking

        isActive.Value = false;
        DestructibleNetworkManager.Instance.RequestGameObjectStateChangeAtServerRpc(NetworkObject, false);
        
        handler.HandlePickUp(this);
    }

    private void OnPickUpIdChanged(FixedString32Bytes _, FixedString32Bytes newVal)
    {
        PickUpData = AssetUtility.GetPickUpData(newVal.ToString());

        gameObject.name = PickUpData != null ? PickUpData.displayName : $"Unnamed Pickup";
        if (PickUpData == null)
            Debug.LogWarning($"PickUpData not found for ID: {newVal}");
    }
}
