using Unity.Netcode;

public partial class StorageHandler
{
    [Rpc(SendTo.Server, InvokePermission = RpcInvokePermission.Everyone)]
    // Used by clients to ask the server to change their ammo, since only the server owns storage
    private void RequestAmmoChangeServerRpc(AmmoClass ammoClass, int changeAmount)
    {
        if (ammoClass == AmmoClass.Undefined || changeAmount == 0) return;
        ApplyAmmoChange(ammoClass, changeAmount);
    }

    /// <summary>
    /// Server side: adds <paramref name="delta"/> to the slot holding <paramref name="key"/> of the
    /// given type, creating it for a positive change and removing it when it runs out.
    /// </summary>
    private void ApplyPickupChange(string key, PickUpType type, int delta)
    {
        if (!IsServer || string.IsNullOrEmpty(key) || type == PickUpType.Undefined || delta == 0) return;

        for (int i = 0; i < pickupsInStorage.Count; i++)
        {
            PickupStorageSlot slot = pickupsInStorage[i];
            if (slot.type != type || slot.key.ToString() != key) continue;

            int quantity = slot.quantity + delta;
            if (quantity <= 0)
            {
                pickupsInStorage.RemoveAt(i);
            }
            else
            {
                slot.quantity = quantity;
                pickupsInStorage[i] = slot;
            }

            ValidateSelectedIndex();
            return;
        }

        if (delta < 0) return;

        pickupsInStorage.Add(new PickupStorageSlot(type, key, delta));
        ValidateSelectedIndex();
    }

    // Keeps the selection on a usable slot and refreshes the owner's item display
    private void HandlePickupListChanged(NetworkListEvent<PickupStorageSlot> changeEvent)
    {
        if (IsServer) ValidateSelectedIndex();

        if (IsServerControlled.Value || !IsOwner || itemSelectionEvent == null) return;
        itemSelectionEvent.RaiseEvent(GetSelectedItem());
    }
}
