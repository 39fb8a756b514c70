/*
 * Weapon pickup that always reports itself usable and, when used, passes its WeaponData to the
 * holder's weapon handler.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Weapon PickUp", menuName = "Scriptable/Pickup/Weapon PickUp")]
public class WeaponPickUp : PickUpData
{
    public WeaponData weaponData;

    public override PickUpType PickUpType => PickUpType.Weapon;

    public override bool CanUsePickup(PickUpHandler handler) => true;

    public override void TriggerUse(PickUpHandler handler)
    {
        // Does nothing when either the weapon handler or weaponData is null.
        if (handler.WeaponHandler != null && weaponData != null)
            handler.WeaponHandler.AddWeapon(weaponData);
    }
}
