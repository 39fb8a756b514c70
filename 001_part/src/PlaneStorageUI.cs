using TMPro;
using UnityEngine;

/// <summary>
/// Plane storage panel: one StorageItemUI per stored pickup. Clicking an item highlights it (and
/// only it) and shows its name and description.
/// </summary>
public class PlaneStorageUI : MonoBehaviour
{
    [Header("Selected Item")]
    [SerializeField] private TMP_Text selectedItemNameText;
    [SerializeField] private TMP_Text selectedItemDescriptionText;

    private StorageItemUI highlightedItem;

    public void HighlightItem(StorageItemUI item, PickUpData data)
    {
        if (highlightedItem && highlightedItem != item)
            highlightedItem.SetHighlighted(false);

        highlightedItem = item;
        if (item)
            item.SetHighlighted(true);

        if (selectedItemNameText)
            selectedItemNameText.text = data ? data.displayName : string.Empty;

        if (selectedItemDescriptionText)
            selectedItemDescriptionText.text = data ? data.description : string.Empty;
    }
}
