/*
 * One row of the match-settings list: it holds a dropdown or slider field, a description, a
 * setting type and three background colours that the handler switches between. AdjustValue steps
 * the field one unit in a direction. A dropdown index is clamped to its options; a slider value is
 * rounded and, for level and bot settings, passed through MatchSettingsValidator with a sibling
 * value fetched from the navigator. A label shows the slider value as an integer.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MatchSettingsSectionUI : MonoBehaviour
{
	#region Serialized Fields
	[SerializeField] private Image backgroundImage;
	[SerializeField] private Selectable field;
	[SerializeField] private string descriptionText;
	[SerializeField] private TMP_Text valueText;
	[SerializeField] private MatchSettingType settingType;

	[SerializeField] private Color normalColor;
	[SerializeField] private Color highlightColor;
	[SerializeField] private Color selectedColor;

	[SerializeField] private MatchSettingsHandler navigator;
	#endregion

	#region Public Properties
	public Selectable Field => this.field;
	public string DescriptionText => descriptionText;
	public MatchSettingType SettingType => settingType;
	#endregion

	#region Unity Lifecycle
	private void Start()
	{
		// Setup slider value display updates
		if (field is Slider slider)
		{
			// The listener keeps the label in step for any change to the slider, and the direct
			// call fills it in for the starting value.
			slider.onValueChanged.AddListener(_ => UpdateSliderText(slider));
			UpdateSliderText(slider);
		}
	}
	#endregion

	#region Public Methods
	public void SetDropdownOptions(List<string> options)
	{
		if (field is not TMP_Dropdown dropdown) return;

		dropdown.ClearOptions();
		dropdown.AddOptions(options);
		// Selection goes back to the first option; RefreshShownValue updates the caption to match.
		dropdown.value = 0;
		dropdown.RefreshShownValue();
	}

	public void SetToNormal() => backgroundImage.color = normalColor;
	public void SetToHighlight() => backgroundImage.color = highlightColor;
	public void SetToSelected() => backgroundImage.color = selectedColor;

	public void AdjustValue(int direction)
	{
		// Handle dropdown movement
		if (field is TMP_Dropdown dropdown)
		{
			// Clamped to the option range, so stepping past either end leaves the index at 0 or at
			// the last option.
			int newValue = Mathf.Clamp(dropdown.value + direction, 0, dropdown.options.Count - 1);
			dropdown.value = newValue;
		}
		// Handle slider movement
		else if (field is Slider slider)
		{
			// Example: a value of 4.6 stepped by +1 gives 5.6, rounded to 6. Min/max levels and
			// max bots are then bounded by their sibling slider through the validator, and the
			// Slider also clamps to its own range when assigned.
			int roundedValue = Mathf.RoundToInt(slider.value + direction);

			// Validate adjustments based on sibling values
			if (settingType == MatchSettingType.MinLevel)
				roundedValue = MatchSettingsValidator.ClampMinLevel(roundedValue, navigator.GetSiblingValue(MatchSettingType.MaxLevel));
			else if (settingType == MatchSettingType.MaxLevel)
				roundedValue = MatchSettingsValidator.ClampMaxLevel(roundedValue, navigator.GetSiblingValue(MatchSettingType.MinLevel));
			else if (settingType == MatchSettingType.MaxBots)
				roundedValue = MatchSettingsValidator.ClampMaxBots(roundedValue, navigator.GetSiblingValue(MatchSettingType.MaxPlayers));

			slider.value = roundedValue;
			// Refreshes the label even when the assignment leaves the value unchanged.
			UpdateSliderText(slider);
		}
	}

	public void UpdateSliderText(Slider slider)
	{
		if (valueText)
			valueText.text = Mathf.RoundToInt(slider.value).ToString();
	}
	#endregion
}
