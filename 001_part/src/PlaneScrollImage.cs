/*
 * A scroll-list entry for one plane that looks up its PlaneData by codename, shows its thumbnail,
 * background and owned or locked state, and on click either selects the plane in a HangarManager
 * or falls back to the base loadout behavior, depending on the context object it was given.
 */
using UnityEngine;

public class PlaneScrollImage : LoadoutItemScrollImage
{
    private PlaneData planeData;
    private HangarManager hangarManager;

    public override void SetData(string data, bool isOwned, object context)
    {
        planeData = AssetUtility.GetPlaneData(data);
        // Both managers are reset so an entry reused for new data keeps no earlier context.
        hangarManager = null;
        loadoutSelectionManager = null;

        if (!planeData)
        {
            Debug.LogWarning($"[PlaneScrollImage] Missing plane data for '{data}'.");
            return;
        }

        iconImage.sprite = planeData.thumbnail;
        highlightImage.color = Color.clear;
        backgroundImage.color = planeData.backgroundColor;
        lockImage.gameObject.SetActive(!isOwned);
        iconImage.color = isOwned ? Color.white : Color.grey;

        // Only a HangarManager or a LoadoutItemSelectionManager context is kept; any other context
        // leaves both null.
        if (context is HangarManager manager)
        {
            hangarManager = manager;
        }
        else if (context is LoadoutItemSelectionManager loadoutManager)
        {
            loadoutSelectionManager = loadoutManager;
        }
    }

    /// <summary>
    /// Without a hangar manager the base class handles the click. With one, the entry highlights
    /// itself and selects its plane by codename.
    /// </summary>
    public override void OnClick()
    {
        if (!hangarManager)
        {
            base.OnClick();
            return;
        }

        if (!planeData)
            return;

        highlightImage.color = highlightColor;
        hangarManager.SelectPlane(planeData.codename);
    }

    /// <summary>
    /// Gives an empty codename when the lookup failed.
    /// </summary>
    public override string GetCodename() => planeData ? planeData.codename : string.Empty;
}
