/*
 * On the server, routes a collected pickup's data to one of two outcomes: applied at once to this
 * object through the sibling components cached in Start, or handed to storage.
 */
using Unity.Netcode;
using UnityEngine;

public class PickUpHandler : NetworkBehaviour
{
    public StorageHandler StorageHandler;
    public HealthComponent HealthComponent;
    public ResonanceHandler ResonanceHandler;
    public PlaneAbilitySet AbilityHandler;
    public WeaponHandler WeaponHandler;

    private void Start()
    {
        // Lookups run only on the server, so on clients these fields keep their inspector values.
        if (!IsServer) return;

        StorageHandler = GetComponent<StorageHandler>();

        HealthComponent = GetComponent<HealthComponent>();

        ResonanceHandler = GetComponent<ResonanceHandler>();

        AbilityHandler = GetComponent<PlaneAbilitySet>();

        WeaponHandler = GetComponent<WeaponHandler>();

    }

    public void HandlePickUp(PickUp pickup)
    {
        if (!IsServer || pickup.PickUpData == null) return;

        PickUpData pickUpData = pickup.PickUpData;

        // The pickup data itself decides whether it applies now.
        if (pickUpData.CanUsePickup(this))
        {
            pickUpData.TriggerUse(this);
        }
        else
        {
            // Pickups that can't be used now are stored.
            StorageHandler.StorePickup(pickUpData);
        }

    }
}
