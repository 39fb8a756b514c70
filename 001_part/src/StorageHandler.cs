using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Server authoritative inventory coordinator.
/// </summary>
public partial class StorageHandler : NetworkBehaviour
{
    [Header("Storage Settings")]
    [Tooltip("Initial max storage before being synced as a network value")]
    public int maxStorageSpace = 100;
    public NetworkVariable<int> NetMaxStorageSpace = new();

    public NetworkVariable<int> StorageSpaceUsed = new();

    private readonly NetworkList<int> ammoInStorage = new();
    public NetworkList<PickupStorageSlot> pickupsInStorage = new();
    public NetworkVariable<bool> IsServerControlled = new(true);
    private readonly NetworkVariable<int> selectedItemIndex = new(-1);

    private PlaneStatsHandler statsHandler;

    public GameEvent updateWeaponAmmoTextEvent;
    public GameEvent itemSelectionEvent;

    private WeaponHandler weaponHandler;
    private bool hasInitialized;

    public void Initialize(bool serverControlled = true)
    {
        // Attempt to get the plane stats handler if it exists
        if (statsHandler == null)
        {
            TryGetComponent(out statsHandler);
        }

        // If the storage values have not been set from a server perspective, update them
        if (statsHandler != null)
        {
            maxStorageSpace = statsHandler.baseStorage;
        }

        // Server handles initial setting of storage max and adjustability from events
        if (IsServer)
        {
            IsServerControlled.Value = serverControlled;
            NetMaxStorageSpace.Value = maxStorageSpace;

            if (statsHandler != null)
            {
                statsHandler.OnBaseStorageChanged -= OnBaseStorageChanged;
                statsHandler.OnBaseStorageChanged += OnBaseStorageChanged;
            }

            if (ammoInStorage.Count == 0)
            {
                int ammoClassCount = Enum.GetValues(typeof(AmmoClass)).Length;
                for (int i = 0; i < ammoClassCount; i++)
                {
                    ammoInStorage.Add(0);
                }
            }
        }

        // Subscribe to the changes made to pickup containers
        pickupsInStorage.OnListChanged -= HandlePickupListChanged;
        pickupsInStorage.OnListChanged += HandlePickupListChanged;
        selectedItemIndex.OnValueChanged -= OnSelectedItemIndexChanged;
        selectedItemIndex.OnValueChanged += OnSelectedItemIndexChanged;

        // Set our best selected inital storage slot
        if (selectedItemIndex.Value == -1)
        {
            selectedItemIndex.Value = FindNextItemIndex(-1);
        }

        // Attempt to get the player's weapon handler
        if (TryGetComponent(out WeaponHandler weaponHandler))
        {
            this.weaponHandler = weaponHandler;
        }

        hasInitialized = true;
    }

#region Ammo

    public void UpdateAmmoInStorage(AmmoClass ammoClass, int changeAmount)
    {
        if (ammoClass == AmmoClass.Undefined || changeAmount == 0)
        {
            return;
        }

        if (IsServer)
        {
            ApplyAmmoChange(ammoClass, changeAmount);
            return;
        }
        
        RequestAmmoChangeServerRpc(ammoClass, changeAmount);
    }
    
    /// <summary>
    /// Method used by the server to pick up a pickup and add it to its storage
    /// </summary>
    public void StorePickup(PickUpData data)
    {
        if (data == null || !IsServer) return;
        ApplyPickupChange(data.displayName, data.PickUpType, 1);
    }

    private void ApplyAmmoChange(AmmoClass ammoClass, int changeAmount)
    {
        if (ammoInStorage.Count == 0)
        {
            // Edge case where a pickup is grabbed before initialization, (KEY ASSUMPTION: It is a BASE pickup that does not reference any components)
            Initialize();
        }

        int unitsPerPack = AssetUtility.ammoPackMap[ammoClass].ammoAmountInPack;
        int index = (int)ammoClass;
        int currentAmount = ammoInStorage[index];

        int oldPacks = Mathf.CeilToInt(currentAmount / (float)unitsPerPack);
        int newAmount = Mathf.Max(currentAmount + changeAmount, 0);
        int newPacks = Mathf.CeilToInt(newAmount / (float)unitsPerPack);

        int newSlots = StorageSpaceUsed.Value + ((newPacks - oldPacks) * 20);
        if (newSlots > NetMaxStorageSpace.Value) return;

        ammoInStorage[index] = newAmount;
        StorageSpaceUsed.Value = newSlots;
        
        if (IsServerControlled.Value || weaponHandler == null) return;

        // Sync the server's visual amount with the client's
        Weapon weapon = weaponHandler.GetSelectedWeapon();
        if (weapon != null && weapon.ammoClass == ammoClass) UpdateWeaponAmmoTextClientRpc(weapon.ammoInCurrentMagCount, newAmount);
    }

    [Rpc(SendTo.NotServer, InvokePermission = RpcInvokePermission.Server)]
    private void UpdateWeaponAmmoTextClientRpc(int currentMag, int newTotal)
    {
        if (IsServerControlled.Value) return;
        updateWeaponAmmoTextEvent.RaiseEvent(currentMag, newTotal);
    }

#endregion

#region Pickups

    private int FindNextItemIndex(int start)
    {
        if (pickupsInStorage.Count == 0) return -1;

        for (int offset = 1; offset <= pickupsInStorage.Count; offset++)
        {
            int index = (start + offset) % pickupsInStorage.Count;
            if (pickupsInStorage[index].type != PickUpType.Ammo) return index;
        }

        return -1;
    }

    private void ValidateSelectedIndex()
    {
        if (pickupsInStorage.Count == 0)
        {
            if (selectedItemIndex.Value != -1) selectedItemIndex.Value = -1;
            return;
        }

        bool isInvalid = selectedItemIndex.Value < 0 || selectedItemIndex.Value >= pickupsInStorage.Count ||
                         pickupsInStorage[selectedItemIndex.Value].type == PickUpType.Ammo;

        if (isInvalid) selectedItemIndex.Value = FindNextItemIndex(-1);
    }

    // Controls to indicate which pickup to use
    private void HandleCycle()
    {
        int nextIndex = FindNextItemIndex(selectedItemIndex.Value);
        if (nextIndex != -1 && nextIndex != selectedItemIndex.Value) RequestItemCycleServerRpc(nextIndex);
    }

    [Rpc(SendTo.Server, InvokePermission = RpcInvokePermission.Owner)]
    private void RequestItemCycleServerRpc(int newIndex)
    {
        if (pickupsInStorage.Count > 0) selectedItemIndex.Value = Mathf.Clamp(newIndex, -1, pickupsInStorage.Count - 1);
    }

    private void HandleUseItem()
    {
        if (IsServerControlled.Value) return;
        TryUseSelectedItem();
    }

    public void TryUseSelectedItem()
    {
        if (selectedItemIndex.Value < 0 || selectedItemIndex.Value >= pickupsInStorage.Count) return;
        if (pickupsInStorage[selectedItemIndex.Value].type == PickUpType.Ammo) return;
        RequestUseItemServerRpc(selectedItemIndex.Value);
    }

    [Rpc(SendTo.Server, InvokePermission = RpcInvokePermission.Owner)]
    private void RequestUseItemServerRpc(int index)
    {
        if (index < 0 || index >= pickupsInStorage.Count) return;

        PickupStorageSlot slot = pickupsInStorage[index];
        if (slot.type == PickUpType.Ammo) return;
        PickUpData data = slot.PickupData;
        if (data == null) return;

        if (TryGetComponent(out PickUpHandler pickup)) data.TriggerUse(pickup);

        ApplyPickupChange(slot.key.ToString(), slot.type, -1);
    }

    // Resync our inventory UI if able
    private void OnSelectedItemIndexChanged(int previous, int current)
    {
        if (IsServerControlled.Value || !IsOwner) return;
        itemSelectionEvent.RaiseEvent(GetSelectedItem());
    }

#endregion

#region Getters

    public PickUpData GetSelectedItem()
    {
        if (selectedItemIndex.Value < 0 || selectedItemIndex.Value >= pickupsInStorage.Count) return null;
        return pickupsInStorage[selectedItemIndex.Value].PickupData;
    }

    public int GetAmmoInStorageCount(AmmoClass ammoClass)
    {
        if (ammoClass == AmmoClass.Undefined) throw new ArgumentException("Ammo class cannot be undefined.");

        int index = (int)ammoClass;
        if (index >= ammoInStorage.Count) return 0;

        return ammoInStorage[index];
    }   

    #endregion

#region Inventory UI _Methods

    // Returns the PickUpData and count available to the UI
    public IEnumerable<(PickUpData data, int count)> GetStoredPickups()
    {
        for (int i = 1; i < ammoInStorage.Count; i++)
        {
            int totalAmount = ammoInStorage[i]; // Get the total value of ammo quantity
            if (totalAmount <= 0) continue; // We don't need to track empty iterations

            AmmoClass ammoClass = (AmmoClass)i; // Convert iteration to ammoClass we are on
            AmmoPack packData = AssetUtility.ammoPackMap[ammoClass]; // Get packData object from our utility class
            int packSize = packData.ammoAmountInPack; // How much ammo does 1 pack hold
            int packCount = Mathf.CeilToInt((float)totalAmount / packSize); // How many packs of this type of ammo is in storage

            // Send required "count" packs
            for (int j = 0; j < packCount; j++)
            {
                int count = Mathf.Min(packSize, totalAmount - (j * packSize));
                yield return (packData, count);
            }
        }

        foreach (var slot in pickupsInStorage)
        {
            PickUpData data = AssetUtility.GetPickUpData(slot.key.ToString());
            if (data != null) yield return (data, slot.quantity);
        }
    }
    
#endregion

    public void HandleAmmoPickup(PickUpData data)
    {
        if (data is not AmmoPack packData) return;
        UpdateAmmoInStorage(packData.ammoClass, packData.ammoAmountInPack);
    }

    // Used when the server receives an update from the plane stats on the storage of the plane
    private void OnBaseStorageChanged(int newStorage)
    {
        // Determined by model and stat multipliers, so only server handles it
        if (!IsServer) return;

        maxStorageSpace = newStorage;
        NetMaxStorageSpace.Value = newStorage;
    }

    private void OnEnable()
    {
        if (!hasInitialized) return;

        if (IsServer && statsHandler != null) statsHandler.OnBaseStorageChanged += OnBaseStorageChanged;

        pickupsInStorage.OnListChanged += HandlePickupListChanged;
        selectedItemIndex.OnValueChanged += OnSelectedItemIndexChanged;
    }

    private void OnDisable()
    {
        if (!hasInitialized) return;

        if (IsServer && statsHandler != null) statsHandler.OnBaseStorageChanged -= OnBaseStorageChanged;

        pickupsInStorage.OnListChanged -= HandlePickupListChanged;
        selectedItemIndex.OnValueChanged -= OnSelectedItemIndexChanged;
    }
}
