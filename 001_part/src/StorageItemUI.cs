/*
 * Shows one stored pickup as an icon with its count and, when clicked, hands itself and its pickup
 * to the owning storage panel, which can then call SetHighlighted on it. Initialize must run
 * first, because clicks are ignored until an item is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StorageItemUI : MonoBehaviour
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private TMP_Text countText;

    [SerializeField]
    private Image highlightFrame;

    private PickUpData item;
    private PlaneStorageUI planeStorageUI;

    public void Initialize(PickUpData pickupData, int count, PlaneStorageUI ui)
    {
        // Returns before storing anything, so a row missing its icon or count text keeps no item
        // and ignores clicks.
        if(!pickupData || !icon || !countText)
        {
            return;
        }

        item = pickupData;
        planeStorageUI = ui;
        icon.sprite = item.icon;
        countText.text = count.ToString();

        if(highlightFrame)
        {
            // Each row starts unhighlighted; a clear colour hides the frame.
            highlightFrame.color = Color.clear;
        }
    }

    public void OnClick()
    {
        if(!planeStorageUI || !item)
        {
            return;
        }

        planeStorageUI.HighlightItem(this, item);
    }

    public void SetHighlighted(bool isHighlighted)
    {
        if (!highlightFrame)
        {
            return;
        }

        highlightFrame.color = isHighlighted ? Color.blue : Color.clear;
    }
}
