using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one instance of every plane prefab held by AssetUtility and one card per plane, both keyed
/// by codename. All instances stay in the scene, and at most one is active at a time.
/// </summary>
public class HangarManager : MonoBehaviour
{
    /// <summary>
    /// Instance of the current loadout mode. Used to call the loadout setup.
    /// </summary>
    [SerializeField]
    private LoadoutManager loadoutManager;

    /// <summary>
    /// Instance of the UI display. Used to send in the current data to be viewed via the UI.
    /// </summary>
    [SerializeField]
    private PlaneDisplay planeDisplay;

    /// <summary>
    /// Instance of the selected plane. Used to return the selected plane to be viewed or edited.
    /// </summary>
    [SerializeField]
    private GameObject selectedPlane;

    /// <summary>
    /// The spawn point for the setup plane.
    /// </summary>
    [SerializeField]
    private Transform planeSpawnPoint;

    /// <summary>
    /// Place where the plane cards are going to be at.
    /// </summary>
    [Header("Card Setup")]
    [SerializeField]
    private Transform cardParent;

    /// <summary>
    /// Used as the base to make the card where the thumbnail is displayed and clickable for plane selection.
    /// </summary>
    [SerializeField]
    private GameObject planeCardPrefab;

    /// <summary>
    /// Dictionary of plane objects currently loaded in the hangar.
    /// </summary>
    private readonly Dictionary<string, GameObject> loadedPlanes = new Dictionary<string, GameObject>();

    /// <summary>
    /// Dictionary of plane cards loaded in the hangar, keyed by plane codename.
    /// </summary>
    private readonly Dictionary<string, PlaneScrollImage> loadedCards = new Dictionary<string, PlaneScrollImage>();

    /// <summary>
    /// Reference to the currently selected planes stats handler.
    /// </summary>
    private PlaneStatsHandler SelectedStats => selectedPlane ? selectedPlane.GetComponent<PlaneStatsHandler>() : null;

    /// <summary>
    /// Called when the hangar is enabled.
    /// Load all planes, and automatically select the first plane loaded.
    /// If a plane is already selected, switch to display it instead.
    /// </summary>
    private void OnEnable()
    {
        // Planes and cards are built only on the first enable. Later enables reuse them, so each
        // card's locked state is the one read at that first load.
        if (loadedPlanes.Count == 0) LoadPlanes();
        if (!selectedPlane)
            SelectFirstLoadedPlane();

        // Highlight the selected plane
        if (!selectedPlane) return;
        // The lookup by name works because LoadPlanes renames each instance to its codename. A
        // plane whose name changes afterwards would throw here.
        loadedCards[selectedPlane.name].SetHighlight(true);
    }

    /// <summary>
    /// Called when the hangar is disabled. 
    /// Remove the currently selected plane.
    /// </summary>
    private void OnDisable()
    {
        // De-highlight the selected plane
        if (!selectedPlane) return;
        loadedCards[selectedPlane.name].SetHighlight(false);

        // De-select the plane
        selectedPlane.SetActive(false);
        // With the selection cleared, the next enable selects the first loaded plane again rather
        // than the one last viewed.
        selectedPlane = null;
    }

    /// <summary>
    /// Load all the planes already loaded from the asset utility.
    /// Create them and add them to the dictionary. Also create the card and add it to the dictionary.
    /// </summary>
    private void LoadPlanes()
    {
        // First load in the planes stored into the asset utility already
        foreach (GameObject planePrefab in AssetUtility.loadedPlanes.Values)
        {
            // Create the plane and position in the space
            GameObject newPlane = Instantiate(planePrefab);
            // Every instance shares this spawn point. Only the active one is visible, so they
            // never overlap on screen.
            newPlane.transform.SetPositionAndRotation(planeSpawnPoint.position, planeSpawnPoint.rotation);

            // Create the card and link to the plane display
            GameObject newCard = Instantiate(planeCardPrefab, cardParent);
            PlaneScrollImage imageComponent = newCard.GetComponent<PlaneScrollImage>();

            // Grab the plane data component and initialize the card as locked or not
            PlaneStatsHandler newStats = newPlane.GetComponent<PlaneStatsHandler>();
            PlaneData planeData = newStats.planeData;
            // Renaming to the codename keys every later selectedPlane.name lookup. If two prefabs
            // share a codename, the later one replaces the earlier in both dictionaries.
            newPlane.name = planeData.codename;
            bool isUnlocked = ProfileManager.Instance.OwnedPlanes.Contains(planeData.codename);
            imageComponent.SetData(planeData.codename, isUnlocked, this);

            // Add the plane and card to their dictionaries
            loadedPlanes[planeData.codename] = newPlane;
            loadedCards[planeData.codename] = imageComponent;

            // Ensure the plane is deactivated when added
            newPlane.SetActive(false);
        }
    }

    /// <summary>
    /// Try to grab and select the first loaded plane if the system has no plane selected.
    /// </summary>
    private void SelectFirstLoadedPlane()
    {
        // Grab the first plane if possible
        foreach (string codename in loadedPlanes.Keys)
        {
            // This picks the first key in the dictionary's enumeration. With no planes loaded
            // nothing is selected, and OnEnable returns before highlighting.
            SelectPlane(codename);
            break;
        }
    }

    /// <summary>
    /// Select a specific plane. If the given codename is present in the dictionary, grab what is stored 
    /// at that vaule, and deselect the last selected plane. Set the new selected plane and display it.
    /// </summary>
    /// <param name="codename">The codename of the plane to select.</param>
    public void SelectPlane(string codename)
    {
        // Grab the data at the given codename
        if (!loadedPlanes.TryGetValue(codename, out GameObject newPlane)) return;

        // De-select and deactivate the currently selected plane if the system has one selected
        if (selectedPlane)
        {
            // Selecting the plane that is already selected hides it and then shows it again,
            // ending in the same state.
            loadedCards[selectedPlane.name].SetHighlight(false);
            selectedPlane.SetActive(false);
            // Only the outgoing plane's display reference is cleared here.
            selectedPlane.GetComponent<PlaneStatsHandler>().planeDisplay = null;
        }

        // Set and activate the new selected plane. Pass the plane to the display.
        selectedPlane = newPlane;
        selectedPlane.SetActive(true);
        loadedCards[selectedPlane.name].SetHighlight(true);
        planeDisplay.SetPlaneData(selectedPlane);
    }

    /// <summary>
    /// Save the current plane to the loadout manager.
    /// Ensure a plane is selected, and grab the plane data.
    /// </summary>
    public void SavePlaneToLoadout()
    {
        // Ensure we have a valid selection, and that it's unlocked
        PlaneStatsHandler stats = SelectedStats;
        // Ownership is checked against the profile at save time, not taken from the card's locked
        // state set at load.
        if (!stats || !stats.planeData || !ProfileManager.Instance.OwnedPlanes.Contains(stats.planeData.codename))
            return;

        // Grab the picture data and create a list for the mods
        string codename = stats.planeData.codename;
        Sprite image = stats.planeData.thumbnail;
        // Mods are added in system, engine, frame, storage order, and empty slots are skipped.
        // List positions therefore do not map to fixed slots: an engine mod alone sits at index 0.
        List<string> equippedMods = new List<string>();

        // Add any mods that the plane has
        if (stats.systemMod) equippedMods.Add(stats.systemMod.modName);
        if (stats.engineMod) equippedMods.Add(stats.engineMod.modName);
        if (stats.frameMod) equippedMods.Add(stats.frameMod.modName);
        if (stats.storageMod) equippedMods.Add(stats.storageMod.modName);

        // Pass the data into the loadout manager
        loadoutManager.ShowLoadouts(codename, image, equippedMods);
    }
}
