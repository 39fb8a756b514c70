/*
 * Shows one weapon in a loadout scroll list. It looks up the weapon's WeaponData in AssetUtility
 * by model name and styles the icon, highlight and background images from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponScrollImage : LoadoutItemScrollImage
{
    private WeaponData weaponData;

    public override void SetData(string data, bool flag, object context)
    {
        weaponData = AssetUtility.GetWeaponData(data);
        // Cleared first, so neither a failed lookup nor a context that is not a
        // LoadoutItemSelectionManager keeps a manager from an earlier item.
        loadoutSelectionManager = null;

        if (!weaponData)
        {
            Debug.LogWarning($"[WeaponScrollImage] Missing weapon data for '{data}'.");
            return;
        }

        if (iconImage) iconImage.sprite = weaponData.icon;
        if (highlightImage) highlightImage.color = Color.clear;
        if (backgroundImage) backgroundImage.color = weaponData.backgroundColor;

        if (context is LoadoutItemSelectionManager manager)
        {
            loadoutSelectionManager = manager;
        }
    }

    public void SetHighlighted(bool isHighlighted)
    {
        if (highlightImage)
            highlightImage.color = isHighlighted ? highlightColor : Color.clear;
    }

    public override string GetCodename()
    {
        // Empty when the last lookup found no weapon data.
        return weaponData ? weaponData.modelName : string.Empty;
    }
}
