using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ArmoryManager : MonoBehaviour
{
	[SerializeField] private LoadoutManager loadoutManager;

	[Header("UI References")]
	[SerializeField] private Transform weaponCardParent;
	[SerializeField] private GameObject weaponCardPrefab;
	[SerializeField] private WeaponDisplay displayPanel;

	[Header("Weapon Preview")]
	[SerializeField] private Transform weaponPreviewParent;

	private WeaponData selectedWeapon;

	private readonly List<WeaponScrollImage> loadedCards = new();
	private readonly List<GameObject> instantiatedWeaponModels = new();

	private void OnEnable()
	{
		// Cards are built only once. Later enables reuse them and just reselect.
		if (loadedCards.Count == 0)
			GenerateCards();

		// Every enable resets the selection to the first entry of weaponDataMap, so the map must
		// hold at least one weapon.
		this.SelectWeapon(AssetUtility.weaponDataMap.Values.ToArray()[0]);
	}

	// Generate the weapon cards and register each card's click callback.
	private void GenerateCards()
	{
		foreach (WeaponData data in AssetUtility.weaponDataMap.Values)
		{
			GameObject spawnedCard = Instantiate(weaponCardPrefab, weaponCardParent);
			WeaponScrollImage cardImage = spawnedCard.GetComponent<WeaponScrollImage>();

			cardImage.SetData(data.modelName, true, null);
			loadedCards.Add(cardImage);

			Button cardButton = spawnedCard.GetComponent<Button>();
			// Each listener captures its own data because the foreach variable is fresh per
			// iteration.
			cardButton.onClick.AddListener(() => SelectWeapon(data));
		}
	}

	// Update the highlighted card and forward the data to the display panel.
	private void SelectWeapon(WeaponData data)
	{
		selectedWeapon = data;

		foreach (WeaponScrollImage card in loadedCards)
			card.SetHighlighted(card.GetCodename() == data.modelName);

		this.displayPanel.SetWeapon(data);

		this.SetActiveWeaponModel(data);
	}

	// Activates the selected weapon's 3D preview from the cached pool, or instantiates it on first use.
	private void SetActiveWeaponModel(WeaponData data)
	{
		foreach (GameObject weapon in instantiatedWeaponModels)
			weapon.SetActive(false);

		// Previews are found by the object name set below, so weapons that share a modelName share
		// one preview.
		GameObject existing = instantiatedWeaponModels.Find(obj => obj.name == data.modelName);
		if (existing)
		{
			existing.SetActive(true);
			return;
		}

		// All previews were hidden above, so a weapon without a model shows no preview at all.
		if (!data.weaponModel)
		{
			Debug.LogWarning($"No weapon model found for: {data.weaponName}");
			return;
		}

		GameObject model = Instantiate(data.weaponModel, this.weaponPreviewParent);
		model.name = data.modelName;
		instantiatedWeaponModels.Add(model);
	}

	// Hand the currently selected weapon off to the loadout manager so it can be saved to a loadout.
	public void SaveWeaponToLoadout()
	{
		if (!selectedWeapon)
			return;

		loadoutManager.ShowLoadouts(selectedWeapon.modelName, selectedWeapon.icon);
	}
}
