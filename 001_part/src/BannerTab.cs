/*
 * Shows the state of one tab: SetHighlight tints highlightImage or makes it clear, and TogglePanel
 * switches the label colour and shows or hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BannerTab : MonoBehaviour
{
	[SerializeField] private Image highlightImage;
	[SerializeField] private GameObject panel;
	[SerializeField] private TMP_Text tabText;
	[SerializeField] private Color highlightColor = Color.white;
	[SerializeField] private Color defaultColor = Color.white;

	/// <summary>
	/// There is no null check here, so highlightImage must be assigned.
	/// </summary>
	public void SetHighlight(bool isHighlighted) => highlightImage.color = isHighlighted ? highlightColor : Color.clear;
	public void TogglePanel(bool shouldShow)
	{
		this.SetTabTextColor(shouldShow);
		this.SetPanelActive(shouldShow);
	}

	private void SetTabTextColor(bool shouldShow)
	{
		if (tabText)
			tabText.color = shouldShow ? highlightColor : defaultColor;
	}

	private void SetPanelActive(bool shouldShow)
	{
		if (panel)
			panel.SetActive(shouldShow);
	}
}
