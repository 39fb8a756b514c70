/*
 * Keeps the loadout panel in step with weapon selection by listening to two selection events and
 * swapping the primary and secondary weapon icons as weapons are chosen. It falls back to a
 * default sprite when no weapon is given. Handlers are attached in Awake and detached in
 * OnDestroy. Awake also draws the empty state once, so the panel shows defaults before any event
 * fires. The item slot is only ever set to the default sprite with an empty count.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TestPlaneStorageUI : MonoBehaviour
{
    [Header("Game Events")]
    [SerializeField]
    private GameEvent primaryWeaponSelectionEvent;

    [SerializeField]
    private GameEvent secondaryWeaponSelectionEvent;

    [Header("Weapon Display")]
    [SerializeField]
    private TMP_Text secondaryWeaponAmmoInHoldText;

    [SerializeField]
    private TMP_Text itemAmmoInHoldCount;

    [SerializeField]
    private Image selectedPrimaryWeaponImage;

    [SerializeField]
    private Image selectedSecondaryWeaponImage;

    [SerializeField]
    private Image selectedItemImage;

    [SerializeField]
    private Sprite defaultWeaponImage;

    private void Awake()
    {
        if (this.primaryWeaponSelectionEvent)
        {
            this.primaryWeaponSelectionEvent.OnTestWeaponEventRaised += this.UpdateSelectedPrimaryWeapon;
        }

        if (this.secondaryWeaponSelectionEvent)
        {
            this.secondaryWeaponSelectionEvent.OnTestWeaponEventRaised += this.UpdateSelectedSecondaryWeapon;
        }

        // Null means no selection: the slots show default sprites and blank ammo text.
        this.UpdateSelectedPrimaryWeapon(null);
        this.UpdateSelectedSecondaryWeapon(null);
        this.UpdateSelectedItem();
    }

    private void OnDestroy()
    {
        if (this.primaryWeaponSelectionEvent)
        {
            // Removing the handlers stops either event from calling back into this panel after it
            // is destroyed.
            this.primaryWeaponSelectionEvent.OnTestWeaponEventRaised -= this.UpdateSelectedPrimaryWeapon;
        }

        if(this.secondaryWeaponSelectionEvent)
        {
            this.secondaryWeaponSelectionEvent.OnTestWeaponEventRaised -= this.UpdateSelectedSecondaryWeapon;
        }
    }

    private void UpdateSelectedPrimaryWeapon(TestWeapon weapon)
    {
        // A missing or destroyed weapon fails Unity's bool check, so it is shown as no weapon.
        this.selectedPrimaryWeaponImage.sprite =
            !weapon ? this.defaultWeaponImage : weapon.weaponData.icon;
    }

    private void UpdateSelectedSecondaryWeapon(TestWeapon weapon)
    {
        if (!weapon)
        {
            this.selectedSecondaryWeaponImage.sprite = this.defaultWeaponImage;
            this.secondaryWeaponAmmoInHoldText.text = string.Empty;
            return;
        }

        this.selectedSecondaryWeaponImage.sprite = weapon.weaponData.icon;
        this.secondaryWeaponAmmoInHoldText.text = "4";
    }

    private void UpdateSelectedItem()
    {
        this.selectedItemImage.sprite = this.defaultWeaponImage;
        this.itemAmmoInHoldCount.text = string.Empty;
    }
}
