/*
 * Defines a pickup asset that restores a fraction of maximum aether, refused when the handler has
 * no ability handler or when the gain would exceed the maximum.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Aether Pack", menuName = "Scriptable/Pickup/Aether Pack")]
public class AetherPack : PickUpData
{
    [Range(0, 1)]
    public float aetherPercent = 0.25f;

    public override PickUpType PickUpType => PickUpType.Aether;

    public override bool CanUsePickup(PickUpHandler handler)
    {
        if (handler.AbilityHandler == null)
            return false;

        float pickupPackAether = handler.AbilityHandler.maxAether * aetherPercent;
        // Example: max 100 and percent 0.25 give 25, so current 80 is refused while 75 is
        // accepted.
        return handler.AbilityHandler.currentAether + pickupPackAether <= handler.AbilityHandler.maxAether;
    }

    public override void TriggerUse(PickUpHandler handler)
    {
        if (handler.AbilityHandler == null)
            return;

        float pickupPackAether = handler.AbilityHandler.maxAether * aetherPercent;
        handler.AbilityHandler.GainAether(pickupPackAether);
    }
}
