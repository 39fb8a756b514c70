/*
 * Defines an always-usable pickup asset carrying an ammo class and amount; using it passes the
 * whole pack to the storage handler.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Ammo Pack", menuName = "Scriptable/Pickup/Ammo Pack")]
public class AmmoPack : PickUpData
{
    public AmmoClass ammoClass;
    public int ammoAmountInPack;

    public override PickUpType PickUpType => PickUpType.Ammo;

    public override bool CanUsePickup(PickUpHandler handler)
    {
        return true;
    }

    public override void TriggerUse(PickUpHandler handler)
    {
        handler.StorageHandler.HandleAmmoPickup(this);
    }
}
