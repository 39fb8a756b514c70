/*
 * Keeps a set of match setting UI sections in sync with a MatchSettings value and hands the result
 * to MultiplayerManager. When enabled, it loads the manager's current settings, or the serialized
 * defaults if those equal MatchSettings.Null. SaveSettings starts from a new MatchSettings, fills
 * it section by section, applies it, and then triggers hosting through LobbyUIManager. Sliders
 * carry the numeric settings and dropdowns carry game mode and map. Each direction switches on the
 * section's setting type, and types that are not listed are ignored.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MatchSettingsCollector : MonoBehaviour
{
    [SerializeField] private MatchSettingsHandler navigator;
    [SerializeField] private MatchSettings defaultSettings;

    private void OnEnable() =>
        LoadSettings(MultiplayerManager.Instance.MatchSettings == MatchSettings.Null ? defaultSettings : MultiplayerManager.Instance.MatchSettings);

    public void SaveSettings()
    {
        var settings = new MatchSettings();
        // Fields with no matching section keep the values of a new MatchSettings.
        foreach (var section in navigator.Sections)
            ApplySectionToSettings(section, ref settings);
        
        Debug.Log($"Match settings: {settings}");

        MultiplayerManager.Instance.ApplyMatchSettings(settings);
        Debug.Log("Match settings saved.");

        LobbyUIManager.Instance.OnHostButtonClicked();
    }

    /// <summary>
    /// The settings are taken by ref so that each case writes into the caller's value that is being
    /// built.
    /// </summary>
    private void ApplySectionToSettings(MatchSettingsSectionUI section, ref MatchSettings settings)
    {
        switch (section.SettingType)
        {
            case MatchSettingType.GameMode:
                var dropdown = section.Field as TMP_Dropdown;
                if (dropdown == null) return;

                // The dropdown shows display names, so the selected text is turned back into an
                // enum name before parsing; Enum.Parse throws if the result names no GameMode.
                var gameModeDisplay = dropdown.options[dropdown.value].text;
                var gameModeEnum = EnumDisplayFormatter.ToEnumValue(gameModeDisplay);
                settings.gameMode = Enum.Parse<GameMode>(gameModeEnum);
                break;

            case MatchSettingType.MinLevel:
                settings.minPlayerLevel = ReadSliderValue(section);
                break;

            case MatchSettingType.MaxLevel:
                settings.maxPlayerLevel = ReadSliderValue(section);
                break;

            case MatchSettingType.MaxPlayers:
                settings.maxPlayers = ReadSliderValue(section);
                break;

            case MatchSettingType.MaxBots:
                settings.maxBots = ReadSliderValue(section);
                break;

            case MatchSettingType.Map:
                var mapDropdown = section.Field as TMP_Dropdown;
                if (mapDropdown != null)
                    settings.selectedMap = mapDropdown.options[mapDropdown.value].text;
                break;

            case MatchSettingType.TimeLimit:
                settings.timeLimit = ReadSliderValue(section);
                break;

            case MatchSettingType.ScoreLimit:
                settings.scoreLimit = ReadSliderValue(section);
                break;

            case MatchSettingType.Lifeline:
                settings.lifelinesPerTeam = ReadSliderValue(section);
                break;

            case MatchSettingType.Team:
                settings.teams = ReadSliderValue(section);
                break;
        }
    }

    private int ReadSliderValue(MatchSettingsSectionUI section)
    {
        var slider = section.Field as Slider;
        // Slider values are rounded to the nearest integer, so 7.6 saves as 8, and a section whose
        // field is not a Slider saves 0.
        return slider != null ? Mathf.RoundToInt(slider.value) : 0;
    }

    public void LoadSettings(MatchSettings settings)
    {
        foreach (var section in navigator.Sections)
        {
            ApplySettingsToSection(section, settings);
        }
    }

    public void ResetToDefaults() => LoadSettings(defaultSettings);
        
    private void ApplySettingsToSection(MatchSettingsSectionUI section, MatchSettings settings)
    {
        switch (section.SettingType)
        {
            case MatchSettingType.GameMode:
                var dropdown = section.Field as TMP_Dropdown;
                if (dropdown == null) return;
                var displayName = EnumDisplayFormatter.ToDisplayName(settings.gameMode.ToString());
                // If the game mode's display name is not among the options, the dropdown keeps its
                // current selection.
                var dropdownIndex = dropdown.options.FindIndex(o => o.text == displayName);
                if (dropdownIndex >= 0) dropdown.value = dropdownIndex;
                break;

            case MatchSettingType.MinLevel:
                SetSlider(section, settings.minPlayerLevel);
                break;

            case MatchSettingType.MaxLevel:
                SetSlider(section, settings.maxPlayerLevel);
                break;

            case MatchSettingType.MaxPlayers:
                SetSlider(section, settings.maxPlayers);
                break;

            case MatchSettingType.MaxBots:
                SetSlider(section, settings.maxBots);
                break;

            case MatchSettingType.Map:
                var mapDropdown = section.Field as TMP_Dropdown;
                if (mapDropdown == null) return;
                // The map is matched by its exact option text, and an unknown map leaves the
                // selection unchanged.
                var mapIndex = mapDropdown.options.FindIndex(o => o.text == settings.selectedMap.ToString());
                if (mapIndex >= 0) mapDropdown.value = mapIndex;
                break;

            case MatchSettingType.TimeLimit:
                SetSlider(section, settings.timeLimit);
                break;

            case MatchSettingType.ScoreLimit:
                SetSlider(section, settings.scoreLimit);
                break;
            
            case MatchSettingType.Lifeline:
                SetSlider(section, settings.lifelinesPerTeam);
                break;
            
            case MatchSettingType.Team:
                SetSlider(section, settings.teams);
                break;
        }
    }

    private void SetSlider(MatchSettingsSectionUI section, int value)
    {
        var slider = section.Field as Slider;
        if (slider == null) return;

        // Stored values are clamped to the slider's range before being shown, so 20 on a slider
        // that runs from 2 to 16 shows 16. The slider's label is then refreshed to match.
        slider.value = Mathf.Clamp(value, slider.minValue, slider.maxValue);
        section.UpdateSliderText(slider);
    }
}
