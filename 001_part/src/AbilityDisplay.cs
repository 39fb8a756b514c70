/*
 * Fills one ability card from an AbilityData. Text colours come from highlightColor and the
 * background from mainColor. The flavor, cost and charge widgets are optional and are skipped when
 * they are not assigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AbilityDisplay : MonoBehaviour
{
    [SerializeField] private AbilityData abilityData;

    [SerializeField] private Image backgroundImage;
    [SerializeField] private Image icon;
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text descriptionText;
    [SerializeField] private TMP_Text flavorText;

    [SerializeField] private GameObject costPanel;
    [SerializeField] private GameObject chargePanel;
    [SerializeField] private TMP_Text costText;
    [SerializeField] private TMP_Text chargeText;

    public void SetAbility(AbilityData data, Color mainColor, Color highlightColor)
    {
        // A null ability leaves whatever the card showed before untouched, including the stored
        // abilityData.
        if (data == null) return;

        abilityData = data;

        icon.sprite = data.icon;
        nameText.text = data.name;
        nameText.color = highlightColor;
        descriptionText.text = data.description;
        backgroundImage.color = mainColor;

        // Only flavorText, costPanel and chargePanel are null-checked here, so the icon, name,
        // description and background references must always be assigned.
        if (flavorText)
        {
            flavorText.text = data.flavorText;
            flavorText.color = highlightColor;
        }

        if (costPanel)
        {
            // The panel shows only for a positive cost; for example, an aetherCost of 0 hides it.
            // Its text is still written either way.
            costPanel.SetActive(data.aetherCost > 0);
            costText.text = data.aetherCost.ToString();
            costText.color = highlightColor;
        }

        // This mirrors the cost block, so a chargeTime of 0 or less hides the charge panel.
        if (chargePanel)
        {
            chargePanel.SetActive(data.chargeTime > 0);
            chargeText.text = data.chargeTime.ToString();
            chargeText.color = highlightColor;
        }
    }
}
