/*
 * Drives the loadout selection panel, which shows the profile's loadouts, lets the player place
 * one pending object into a slot, and removes items after a confirmation. ShowLoadouts fills the
 * displays from ProfileManager on first use, then opens the panel, either in add mode with a
 * pending object name and sprite or in browse mode. In add mode, clicking a slot places the object
 * if the slot type accepts it. In browse mode, a click toggles that slot's buttons and records the
 * active display and type, which the confirm-then-RemoveItem flow relies on. HideLoadouts writes
 * the loadouts back to the profile and the cloud only when something changed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadoutManager : MonoBehaviour
{
    /// <summary>
    /// Position in this list is the loadout number: display i shows profile loadout i, and the
    /// confirm text shows it one-based.
    /// </summary>
    [SerializeField] private List<LoadoutDisplay> loadoutDisplays = new();
    [SerializeField] private GameObject loadoutPanel;
    [SerializeField] private GameObject addPanel;
    [SerializeField] private GameObject removeConfirmPanel;
    [SerializeField] private Image addImage;
    [SerializeField] private Image removeImage;
    [SerializeField] private TMP_Text removeConfirmText;
    [SerializeField] private string objectToAdd;
    [SerializeField] private List<string> objectModules;
    private bool hasInitialized = false;

    private LoadoutDisplay currentActiveDisplay;
    /// <summary>
    /// Nullable so that "no slot selected" can be told apart from any real item type; it is always
    /// set and cleared together with currentActiveDisplay.
    /// </summary>
    private LoadoutItemType? currentActiveType;

    private bool hasBeenModified;

    private bool IsInAddMode => !string.IsNullOrEmpty(objectToAdd);

    private void Initialize()
    {
        var loadouts = ProfileManager.Instance.Loadouts;
        
        for (var i = 0; i < loadoutDisplays.Count; i++)
        {
            // Displays beyond the number of stored loadouts get a default loadout, so three
            // displays and one saved loadout leave displays 1 and 2 empty.
            var loadout = i < loadouts.Count ? loadouts[i] : default;
            loadoutDisplays[i].SetLoadout(loadout);
        }

        hasInitialized = true;
    }

    public void ShowLoadouts(string toAdd, Sprite objectToAddSprite = null, List<string> modules = null)
    {
        // Initialization runs only once, so later changes to ProfileManager loadouts are not
        // reloaded into the displays here.
        if (!hasInitialized) Initialize();
        
        if (loadoutPanel)
            loadoutPanel.SetActive(true);
        
        // The modified flag resets on every open, so HideLoadouts saves only the edits made since
        // this panel was last shown.
        hasBeenModified = false;
        foreach (var loadoutDisplay in loadoutDisplays) loadoutDisplay.HideAllButtons();

        if (removeConfirmPanel)
            removeConfirmPanel.SetActive(false);

        var isAddMode = !string.IsNullOrEmpty(toAdd);
        if (addPanel)
            addPanel.SetActive(isAddMode);

        // A null or empty toAdd means browse mode, and any earlier pending object is dropped.
        if (!isAddMode)
        {
            ClearAddMode();
            return;
        }

        objectToAdd = toAdd;
        objectModules = modules;

        if (addImage)
            addImage.sprite = objectToAddSprite;
    }

    public void ShowLoadouts() => ShowLoadouts(null);

    public async void HideLoadouts()
    {
        if (loadoutPanel)
            loadoutPanel.SetActive(false);
        
        // The panel hides either way, but the profile and cloud are only written when an add or a
        // remove happened.
        if (!hasBeenModified)
            return;
        
        // All displays are collected in list order, including unchanged ones, so the saved list
        // replaces the whole stored set.
        var updatedLoadouts = new List<LoadoutData>(loadoutDisplays.Count);
        foreach (var loadoutDisplay in loadoutDisplays)
            updatedLoadouts.Add(loadoutDisplay.CurrentLoadout);
        
        ProfileManager.Instance.Loadouts = updatedLoadouts;
        await LoadoutUtility.SaveLoadoutsToCloud(updatedLoadouts);
    }

    public void HideRemoveConfirmPanel()
    {
        if (removeConfirmPanel)
            removeConfirmPanel.SetActive(false);
    }

    public void ShowRemoveConfirmPanel(Sprite icon, string loadoutName, LoadoutDisplay targetDisplay)
    {
        var loadoutNumber = loadoutDisplays.IndexOf(targetDisplay);

        if (loadoutNumber < 0)
        {
            return;
        }

        if (removeImage)
            removeImage.sprite = icon;
        
        if (removeConfirmText)
            removeConfirmText.text = $"Remove {loadoutName} from Loadout {loadoutNumber + 1}?";

        if (removeConfirmPanel)
            removeConfirmPanel.SetActive(true);

        // Only the buttons are hidden; currentActiveDisplay and currentActiveType stay set so that
        // RemoveItem can still act on the chosen slot.
        if (currentActiveDisplay)
            currentActiveDisplay.HideAllButtons();
    }

    public void RemoveItem()
    {
        // Without a selected slot there is nothing to remove, for example after a second click has
        // toggled the selection off.
        if (!currentActiveDisplay || currentActiveType == null)
        {
            return;
        }

        currentActiveDisplay.RemoveItem((LoadoutItemType)currentActiveType);
        currentActiveDisplay = null;
        currentActiveType = null;

        if (removeConfirmPanel)
            removeConfirmPanel.SetActive(false);

        hasBeenModified = true;
    }

    public void HandleItemInteraction(LoadoutDisplay display, LoadoutItemType type)
    {
        if (IsInAddMode)
        {
            if (IsMatchingType(type))
            {
                display.SetLoadoutItem(type, objectToAdd);
                hasBeenModified = true;
                ClearAddMode();
            }
        }
        else
        {
            OnImageClicked(display, type);
        }
    }

    private void OnImageClicked(LoadoutDisplay clickedDisplay, LoadoutItemType type)
    {
        // Clicking the slot that is already selected deselects it; clicking any other slot moves
        // the selection there after hiding the old buttons.
        var isAlreadyActive = currentActiveDisplay == clickedDisplay && currentActiveType == type;

        if (currentActiveDisplay)
            currentActiveDisplay.HideAllButtons();

        if (isAlreadyActive)
        {
            currentActiveDisplay = null;
            currentActiveType = null;
        }
        else
        {
            currentActiveDisplay = clickedDisplay;
            currentActiveType = type;
            clickedDisplay.ShowButtonsFor(type);
        }
    }

    public void ClearDisplay()
    {
        if (currentActiveDisplay)
            currentActiveDisplay.HideAllButtons();
        
        currentActiveDisplay = null;
        currentActiveType = null;
    }

    private bool IsMatchingType(LoadoutItemType type)
    {
        // A type matches when the asset lookup for that category gives a truthy result for
        // objectToAdd; any other item type never accepts the pending object.
        return type switch
        {
            LoadoutItemType.Plane => AssetUtility.GetPlaneSprite(objectToAdd),
            LoadoutItemType.Weapon => AssetUtility.GetWeaponSprite(objectToAdd),
            _ => false,
        };
    }

    private void ClearAddMode()
    {
        objectToAdd = null;
        objectModules = null;

        if (addImage)
            addImage.sprite = null;

        if (addPanel)
            addPanel.SetActive(false);
    }
}
