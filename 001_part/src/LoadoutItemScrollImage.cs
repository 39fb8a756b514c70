using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the scrollable loadout cards (planes, weapons). A card shows one item by its codename;
/// its button's click (OnClick, wired on the card prefab) hands the card to the loadout selection
/// manager that filled it, unless a subclass handles the click itself.
/// </summary>
public abstract class LoadoutItemScrollImage : MonoBehaviour
{
    [Header("Card Images")]
    [SerializeField] protected Image iconImage;
    [SerializeField] protected Image highlightImage;
    [SerializeField] protected Image backgroundImage;
    [SerializeField] protected Image lockImage;

    [Header("Highlight")]
    [SerializeField] protected Color highlightColor = Color.white;

    protected LoadoutItemSelectionManager loadoutSelectionManager;

    /// <summary>
    /// Shows the item named <paramref name="data"/>; <paramref name="flag"/> is whether the player
    /// owns it, and <paramref name="context"/> the manager the card reports to.
    /// </summary>
    public abstract void SetData(string data, bool flag, object context = null);

    public abstract string GetCodename();

    public virtual void OnClick()
    {
        if (loadoutSelectionManager)
            loadoutSelectionManager.SelectItem(this);
    }

    public void SetHighlight(bool isHighlighted)
    {
        if (highlightImage)
            highlightImage.color = isHighlighted ? highlightColor : Color.clear;
    }
}
