/*
 * Shows one clickable entry in a plane selection list. The SelectionManager passes it an index
 * through Initialize, then updates its lock and sprite through SetAvailability and
 * SetThumbnailSprite. A click sends that stored index back to the manager's JumpToIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlaneSelectionThumbnail : MonoBehaviour, IPointerClickHandler
{
    private int index;
    private SelectionManager manager;

    [Header("Thumbnail Images")]
    [SerializeField] private Image thumbnailImage;
    [SerializeField] private Image selectedIndicatorImage;
    [SerializeField] private GameObject lockImage;

    public void Initialize(int thumbnailIndex, SelectionManager selectionManager, bool isSelected = false)
    {
        index = thumbnailIndex;
        manager = selectionManager;

        SetSelectedIndicator(isSelected);
    }

    public void SetSelectedIndicator(bool active)
    {
        if (!selectedIndicatorImage)
            return;

        selectedIndicatorImage.gameObject.SetActive(active);
    }

    public void SetAvailability(bool isPlayable)
    {
        if (lockImage)
            lockImage.SetActive(!isPlayable);

        // A locked entry is never shown as selected. Making it playable again does not bring the
        // indicator back; only SetSelectedIndicator does.
        if (!isPlayable)
            SetSelectedIndicator(false);
    }

    public void SetThumbnailSprite(Sprite sprite)
    {
        if (!thumbnailImage)
            return;

        thumbnailImage.sprite = sprite;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!manager)
            return;

        manager.JumpToIndex(index, true, false);
    }
}
