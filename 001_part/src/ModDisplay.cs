/*
 * Shows one plane mod's icon, name, description and flavour text, and marks focus by setting the
 * background alpha to 1 or 0.75. An entry plays one of two roles. A slot entry uses the
 * edit-button methods, while an inventory entry, set up through ConfigureAsInventoryEntry with its
 * owning PlaneDisplay, uses the confirmation methods; each pair does nothing for the other role.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModDisplay : MonoBehaviour
{
	#region Serialized Fields
	[SerializeField] private PlaneMod mod;
	[SerializeField] private Image icon;
	[SerializeField] private TMP_Text nameText;
	[SerializeField] private TMP_Text descriptionText;
	[SerializeField] private TMP_Text flavorText;
	[SerializeField] private Button editButton;
	[SerializeField] private PlaneModSlotType slotType;
	[SerializeField] private bool isInventory;

	[SerializeField] private PlaneDisplay planeDisplay;
	[SerializeField] private Image backgroundImage;
	#endregion

	#region Public Properties
	public PlaneMod CurrentMod => mod;
	public PlaneModSlotType SlotType => slotType;
	#endregion

	#region Unity Lifecycle
	private void Awake()
	{
		// Auto-assign background image if not manually set
		if (!backgroundImage)
			backgroundImage = GetComponent<Image>();
	}
	#endregion

	#region Public Methods
	public void SetMod(PlaneMod data)
	{
		// Abort if required UI components are missing or data is invalid
		if (!data || !icon || !nameText || !descriptionText)
			return;

		mod = data;
		icon.sprite = data.icon;
		nameText.text = data.name;
		descriptionText.text = data.description;

		// Set flavor text if UI element exists
		if (flavorText)
			flavorText.text = data.flavorText;
	}

	public void ConfigureAsInventoryEntry(PlaneDisplay owningPlaneDisplay)
	{
		// Must run before the confirmation methods are used, since they need both the flag and a
		// PlaneDisplay.
		isInventory = true;
		planeDisplay = owningPlaneDisplay;
	}

	public void ShowEditButton()
	{
		if (isInventory || !editButton) return;

		editButton.gameObject.SetActive(true);
		SetSpriteAlpha(1f);
	}

	public void HideEditButton()
	{
		if (isInventory || !editButton) return;

		editButton.gameObject.SetActive(false);
		SetSpriteAlpha(0.75f);
	}

	public void ShowConfirmationPanel()
	{
		if (!isInventory || !planeDisplay) return;

		// Passes this entry so the PlaneDisplay knows which mod the confirmation is about.
		planeDisplay.ShowConfirmationPanel(this);
		SetSpriteAlpha(1f);
	}

	public void HideConfirmationPanel()
	{
		// Only dims the entry; it does not tell the PlaneDisplay anything.
		if (!isInventory) return;
		SetSpriteAlpha(0.75f);
	}
	#endregion

	#region Private Methods
	private void SetSpriteAlpha(float newAlpha)
	{
		if (!backgroundImage) return;

		// Color is a struct, so the copy is edited and assigned back for the change to reach the
		// Image.
		Color color = backgroundImage.color;
		color.a = newAlpha;
		backgroundImage.color = color;
	}
	#endregion
}
