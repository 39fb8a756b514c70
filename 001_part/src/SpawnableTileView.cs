/*
 * Presents one selectable tile: Button is exposed for click handlers, SetSelected shows a gold or
 * clear border, and ApplyVisuals fills in the icon, the ID label and the class badge.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class SpawnableTileView : MonoBehaviour
{
	[Header("References")]
	[SerializeField] private Button button;
	[SerializeField] private Image iconImage;
	[SerializeField] private Image selectionBorderImage;
	[SerializeField] private TMP_Text idBadgeLabel;
	[SerializeField] private Image classBadgeImage;

	public Button Button => button;

	public void SetSelected(bool selected)
	{
		if (selectionBorderImage)
			selectionBorderImage.color = selected ? Color.gold : Color.clear;
	}

	public void ApplyVisuals(Sprite icon, string idBadge, Sprite classBadge)
	{
		if (iconImage)
			iconImage.sprite = icon;

		if (idBadgeLabel)
		{
			idBadgeLabel.text = idBadge ?? string.Empty;
			// A null ID becomes empty text, and a null or whitespace ID hides the label.
			idBadgeLabel.gameObject.SetActive(!string.IsNullOrWhiteSpace(idBadge));
		}

		if (classBadgeImage)
		{
			classBadgeImage.sprite = classBadge;
			// A null sprite hides the class badge.
			classBadgeImage.gameObject.SetActive(classBadge != null);
		}
	}
}
