using System;
using System.Collections.Generic;
using TMPro;
using Unity.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Display of each loadout in the list.
/// </summary>
public class LoadoutDisplay : MonoBehaviour
{
    /// <summary>
    /// Instance of the loadout manager. Used to interact with the loadout menu.
    /// </summary>
    [SerializeField]
    private LoadoutManager loadoutManager;

    /// <summary>
    /// Instance of the loadout data. Used for the display info.
    /// </summary>
    [SerializeField]
    private LoadoutData loadoutData;

    /// <summary>
    /// Text showing the loadout speed.
    /// </summary>
    [Header("Stats Display")]
    [SerializeField]
    private TMP_Text speedText;

    /// <summary>
    /// Text showing the loadout weight.
    /// </summary>
    [SerializeField]
    private TMP_Text weightText;

    /// <summary>
    /// Image component for the hero slot.
    /// </summary>
    [Header("Images")]
    [SerializeField]
    private Image heroImage;

    /// <summary>
    /// Image component for the plane slot.
    /// </summary>
    [SerializeField]
    private Image planeImage;

    /// <summary>
    /// Image component for the weapon slot.
    /// </summary>
    [SerializeField]
    private Image weaponImage;

    /// <summary>
    /// Remove button for the hero slot.
    /// </summary>
    [Header("Buttons")]
    [SerializeField]
    private GameObject heroRemoveButton;

    /// <summary>
    /// Remove button for the plane slot.
    /// </summary>
    [SerializeField]
    private GameObject planeRemoveButton;

    /// <summary>
    /// Remove button for the weapon slot.
    /// </summary>
    [SerializeField]
    private GameObject weaponRemoveButton;

    /// <summary>
    /// Info button for the hero slot.
    /// </summary>
    [SerializeField]
    private GameObject heroInfoButton;

    /// <summary>
    /// Info button for the plane slot.
    /// </summary>
    [SerializeField]
    private GameObject planeInfoButton;

    /// <summary>
    /// Info button for the weapon slot.
    /// </summary>
    [SerializeField]
    private GameObject weaponInfoButton;

    /// <summary>
    /// Dictionary correlating loadout types to their image component. Used to simplify modifying sprite data.
    /// </summary>
    private readonly Dictionary<LoadoutItemType, Image> imageMap = new Dictionary<LoadoutItemType, Image>();

    /// <summary>
    /// Dictionary of remove buttons. Used to enable/disable the button dynamically.
    /// </summary>
    private readonly Dictionary<LoadoutItemType, GameObject> removeButtons = new Dictionary<LoadoutItemType, GameObject>();

    /// <summary>
    /// Dictionary of info buttons. Used to enable/disable the button dynamically.
    /// </summary>
    private readonly Dictionary<LoadoutItemType, GameObject> infoButtons = new Dictionary<LoadoutItemType, GameObject>();

    /// <summary>
    /// Flag for initializing the dictionaries.
    /// </summary>
    private bool hasInitialized;

    /// <summary>
    /// Property reference to the loadout data.
    /// </summary>
    public LoadoutData CurrentLoadout => loadoutData;

    /// <summary>
    /// Add each needed component into the dictionaries.
    /// </summary>
    private void Initialize()
    {
        // Add the image components
        imageMap.Add(LoadoutItemType.Plane, planeImage);
        // Only Plane and Weapon are mapped. The hero image and hero buttons are never entered, so
        // any other type finds no entry and the lookups below return or do nothing.
        imageMap.Add(LoadoutItemType.Weapon, weaponImage);

        // Add the buttons components
        removeButtons.Add(LoadoutItemType.Plane, planeRemoveButton);
        // The remove and info maps use the same two types as imageMap, so ShowButtonsFor and
        // HideAllButtons only ever touch these four buttons.
        removeButtons.Add(LoadoutItemType.Weapon, weaponRemoveButton);
        infoButtons.Add(LoadoutItemType.Plane, planeInfoButton);
        infoButtons.Add(LoadoutItemType.Weapon, weaponInfoButton);

        // Set is initialized for the flag, to prevent repeat functionality in the future
        hasInitialized = true;
    }

    /// <summary>
    /// Passes in the loadout data and uses it to set all the display info.
    /// </summary>
    /// <param name="loadout">The current loadout data class of the selected loadout.</param>
    public void SetLoadout(LoadoutData loadout)
    {
        // Initialize if not done so already
        if (!hasInitialized) Initialize();

        // Use the loadout data built into each loadout display
        loadoutData = loadout;

        // Add in the plane sprite if the value exists
        if (!loadout.planeModel.IsEmpty)
            SetLoadoutItem(LoadoutItemType.Plane, loadout.planeModel.ToString());

        // Add in the weapon sprite if the weapon slot count is greater than 0
        if (loadout.equippedWeapons.Length > 0)
            SetLoadoutItem(LoadoutItemType.Weapon, loadout.equippedWeapons[0].ToString());
    }

    /// <summary>
    /// Attempt to set a loadout image component to a new active sprite and update the loadout data.
    /// </summary>
    /// <param name="type">The type of loadout item to update.</param>
    /// <param name="value">The new codename value to assign to the selected item.</param>
    public void SetLoadoutItem(LoadoutItemType type, string value)
    {
        // Ensure we have a valid image component
        if (!imageMap.TryGetValue(type, out Image image)) return;

        // Define additional data based on the type we receive
        switch (type)
        {
            // The maps are filled only by SetLoadout. Called before that, this method returns at
            // the lookup without changing the image or the data.
            case LoadoutItemType.Plane:
                // Add in the new data sprite image and codename
                image.sprite = AssetUtility.GetPlaneSprite(value);
                loadoutData.planeModel = value;
                break;
            case LoadoutItemType.Weapon:
                // Add in the new image data
                image.sprite = AssetUtility.GetWeaponSprite(value);

                // Verify the weapon cotainer exists
                if (loadoutData.equippedWeapons.Length > 0) loadoutData.equippedWeapons[0] = value;
                else loadoutData.equippedWeapons.Add(value); // Add value to list if not present
                break;
        }
    }

    /// <summary>
    /// Remove a loadout item display and update the loadout data accordingly.
    /// </summary>
    /// <param name="type">The type of loadout item to remove.</param>
    public void RemoveItem(LoadoutItemType type)
    {
        // Ensure we have a valid image component
        if (!imageMap.TryGetValue(type, out Image image)) return;

        // Hide the sprite and remove from the data
        image.sprite = null;
        // Clearing the sprite also stops TriggerRemoveConfirmation for this slot, since it returns
        // when the image has no sprite.
        switch (type)
        {
            case LoadoutItemType.Plane:
                // An empty planeModel is skipped by SetLoadout, so the slot stays blank if this
                // loadout is shown again.
                loadoutData.planeModel.Clear();
                break;
            case LoadoutItemType.Weapon:
                // This clears every equipped weapon, not just the slot 0 entry that is displayed.
                loadoutData.equippedWeapons.Clear();
                break;
        }

        // Hide buttons for the item
        HideAllButtons();
    }

    /// <summary>
    /// Called when the plane button is pressed on the loadout.
    /// </summary>
    public void OnPlaneClick()
    {
        // Ensure the loadout manager is valid
        if (!loadoutManager) return;

        // Send both the current loadout instance and the type of item
        loadoutManager.HandleItemInteraction(this, LoadoutItemType.Plane);
    }

    /// <summary>
    /// Called when the weapon button is pressed on the loadout.
    /// </summary>
    public void OnWeaponClick()
    {
        // Ensure the loadout manager is valid
        if (!loadoutManager) return;

        // Send both the current loadout instance and the type of item
        loadoutManager.HandleItemInteraction(this, LoadoutItemType.Weapon);
    }

    /// <summary>
    /// Trigger a confirmation before removing a loadout item.
    /// </summary>
    /// <param name="itemType">The type of loadout item to remove.</param>
    public void TriggerRemoveConfirmation(string itemType)
    {
        // Ensure we are able to resolve the item
        if (!Enum.TryParse<LoadoutItemType>(itemType, out var type)) return;

        // Ensure we have a valid image component
        if (!imageMap.TryGetValue(type, out Image image) || !image.sprite) return;

        // Grab the codename based on the type
        string codename = string.Empty;
        // Reaching this point needs itemType to parse as a LoadoutItemType (a case-sensitive
        // member name or a numeric value) and the slot to show a sprite. A slot with a sprite but
        // an empty codename ends below without a panel.
        if (type == LoadoutItemType.Plane && !loadoutData.planeModel.IsEmpty) codename = loadoutData.planeModel.ToString();
        else if (type == LoadoutItemType.Weapon &&
            loadoutData.equippedWeapons.Length > 0 && !loadoutData.equippedWeapons[0].IsEmpty) 
            codename = loadoutData.equippedWeapons[0].ToString();

        // Skip if we don't have a codename
        if (string.IsNullOrEmpty(codename)) return;

        // Pass both the image and codename into the loadout manager
        if (!loadoutManager) return;
        // Nothing is removed here. The panel receives this display along with the sprite and
        // codename.
        loadoutManager.ShowRemoveConfirmPanel(image.sprite, codename, this);
    }

    /// <summary>
    /// Trigger the active state to the buttons based on the item type.
    /// </summary>
    /// <param name="type">The type of loadout item to update.</param>
    public void ShowButtonsFor(LoadoutItemType type)
    {
        // Hide all conditions and enable the remove button
        HideAllButtons();
        // Hiding first leaves at most one type's buttons visible. A type with no entry ends with
        // all buttons hidden.
        if (removeButtons.TryGetValue(type, out GameObject removeButton))
            removeButton.SetActive(true);

        // Enable the info button
        if (infoButtons.TryGetValue(type, out GameObject infoButton))
            infoButton.SetActive(true);
    }

    /// <summary>
    /// Hides all additional buttons for the loadout item interactions.
    /// </summary>
    public void HideAllButtons()
    {
        // Disable each button
        foreach (var button in removeButtons.Values)
            button.SetActive(false);
        // Hero buttons are not in either map, so they keep whatever state they already have.
        foreach (var button in infoButtons.Values)
            button.SetActive(false);
    }
}
