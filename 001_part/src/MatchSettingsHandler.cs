/*
 * Drives a vertical list of match-setting sections from input actions: up and down presses move a
 * highlight between sections, select starts editing the focused section and deselect ends it.
 * While editing, Update polls the left, right, up and down actions every frame. The first frame of
 * a press changes the value once; after holdDelay it repeats at an interval that shrinks from
 * maxRepeatRate to minRepeatRate over rampDuration. Navigation, input and visuals all share
 * currentIndex and isEditing, and UpdateVisuals recolours the rows, shows the focused description
 * and scrolls. Game mode changes show or hide dependent sections, and sections read sibling slider
 * values back through GetSiblingValue.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MatchSettingsHandler : MonoBehaviour
{
    #region Serialized Fields
    [Header("Input Actions")]
    [SerializeField] private InputActionReference moveUpAction;
    [SerializeField] private InputActionReference moveDownAction;
    [SerializeField] private InputActionReference moveLeftAction;
    [SerializeField] private InputActionReference moveRightAction;
    [SerializeField] private InputActionReference selectAction;
    [SerializeField] private InputActionReference deselectAction;

    [Header("UI Setup")]
    [SerializeField] private TMP_Text descriptionDisplay;
    [SerializeField] private List<MatchSettingsSectionUI> sections;

    [Header("Scroll Settings")]
    [SerializeField] private Scrollbar verticalScrollbar;

    [Header("Value Adjust Settings")]
    [SerializeField] private float holdDelay = 0.3f;
    [SerializeField] private float minRepeatRate = 0.05f;
    [SerializeField] private float maxRepeatRate = 0.1f;
    [SerializeField] private float rampDuration = 1.0f;
    #endregion

    #region Public Properties
    public IReadOnlyList<MatchSettingsSectionUI> Sections => sections;
    #endregion

    #region Private Fields
    // Input state
    private float holdTimer;
    private float repeatTimer;
    /// <summary>
    /// Either -1 or 1, the direction of the hold in progress; only meaningful while isHoldingInput
    /// is true.
    /// </summary>
    private int holdDirection;
    private bool isHoldingInput;

    // UI state
    private int currentIndex = 0;
    /// <summary>
    /// True while a section is selected; it lets Update poll input and makes MoveFocus ignore
    /// presses.
    /// </summary>
    private bool isEditing;

    // Input action callbacks
    private Action<InputAction.CallbackContext> onMoveUp;
    private Action<InputAction.CallbackContext> onMoveDown;
    private Action<InputAction.CallbackContext> onSelect;
    private Action<InputAction.CallbackContext> onDeselect;

    // Section references
    private MatchSettingsSectionUI gameModeSection;
    private MatchSettingsSectionUI mapSection;
    private MatchSettingsSectionUI lifelinesSection;
    private MatchSettingsSectionUI scoreLimitSection;
    private MatchSettingsSectionUI teamSection;
    private MatchSettingsSectionUI lapSection;
    #endregion

    #region Unity Lifecycle
    private void Awake()
    {
        // The lambdas are kept in fields so OnDisable can remove the same delegate instances; a
        // new lambda there would not match and would stay subscribed.
        onMoveUp = _ => MoveFocus(-1);
        onMoveDown = _ => MoveFocus(1);
        // Select always acts on the focused section, so pressing it while already editing just
        // reapplies the same state.
        onSelect = _ => SelectSection(sections[currentIndex]);
        onDeselect = _ => Deselect();

        // Cache section references
        gameModeSection = sections.Find(s => s.SettingType == MatchSettingType.GameMode);
        // Find returns null when no section has the type; Start and OnGameModeChanged use these
        // fields unchecked, so the list needs a section of each of these six types.
        mapSection = sections.Find(s => s.SettingType == MatchSettingType.Map);
        lifelinesSection = sections.Find(s => s.SettingType == MatchSettingType.Lifeline);
        scoreLimitSection = sections.Find(s => s.SettingType == MatchSettingType.ScoreLimit);
        teamSection = sections.Find(s => s.SettingType == MatchSettingType.Team);
        lapSection = sections.Find(s => s.SettingType == MatchSettingType.Laps);
    }

    private void OnEnable()
    {
        // Enable input actions
        EnableAction(moveUpAction);
        EnableAction(moveDownAction);
        // Left and right are enabled but get no started handler; HandleMoveInput reads them with
        // IsPressed during editing.
        EnableAction(moveLeftAction);
        EnableAction(moveRightAction);
        EnableAction(selectAction);
        EnableAction(deselectAction);

        // Subscribe to input events
        moveUpAction.action.started += onMoveUp;
        moveDownAction.action.started += onMoveDown;
        selectAction.action.started += onSelect;
        deselectAction.action.started += onDeselect;
    }

    private void OnDisable()
    {
        // Unsubscribe from input events
        moveUpAction.action.started -= onMoveUp;
        moveDownAction.action.started -= onMoveDown;
        selectAction.action.started -= onSelect;
        deselectAction.action.started -= onDeselect;

        // Disable input actions
        DisableAction(moveUpAction);
        DisableAction(moveDownAction);
        DisableAction(moveLeftAction);
        DisableAction(moveRightAction);
        DisableAction(selectAction);
        DisableAction(deselectAction);
    }

    private void Start()
    {
        // Populate game mode dropdown
        string[] enumNames = Enum.GetNames(typeof(GameMode));
        // Options follow Enum.GetNames order, which is sorted by underlying value, so dropdown
        // indices line up with that order.
        List<string> formattedOptions = new List<string>(enumNames.Length);
        foreach (var name in enumNames)
            formattedOptions.Add(EnumDisplayFormatter.ToDisplayName(name));
        // Removes the first option whose formatted text is exactly "Undefined"; if no name formats
        // to that text, nothing is removed.
        formattedOptions.Remove("Undefined");
        gameModeSection.SetDropdownOptions(formattedOptions);

        // Populate map dropdown
        mapSection.SetDropdownOptions(new List<string>
        {
            "Shattered Heart",
            "Proving Grounds"
        });
    }

    private void Update()
    {
        // Outside editing, only the discrete started events act, so there is nothing to poll.
        if (!isEditing) return;

        // HandleMoveInput returns 0 on release and on the first frame of a press (which already
        // made its single step), so only a continued hold in one direction reaches
        // ProcessHoldRepeat.
        int dir = HandleMoveInput();
        if (dir != 0)
            ProcessHoldRepeat(dir);
    }
    #endregion

    #region Input Handling
    private int HandleMoveInput()
    {
        Vector2 input = Vector2.zero;

        // Left and down map to -1, right and up to +1; the second check overwrites the first, so
        // holding both sides gives +1.
        if (moveLeftAction && moveLeftAction.action.IsPressed() ||
            moveDownAction && moveDownAction.action.IsPressed())
            input.x = -1f;

        if (moveRightAction && moveRightAction.action.IsPressed() ||
            moveUpAction && moveUpAction.action.IsPressed())
            input.x = 1f;

        if (input.x == 0)
        {
            ResetHoldState();
            return 0;
        }

        int dir = (int)input.x;
        // Turning the other way mid-hold counts as a new press: one immediate step, then the delay
        // starts over.
        bool justStarted = !isHoldingInput || holdDirection != dir;

        if (justStarted)
        {
            TryAdjustValue(dir);
            isHoldingInput = true;
            holdDirection = dir;
            ResetHoldTimers();
            return 0;
        }

        return dir;
    }

    /// <summary>
    /// Example with the defaults: repeats begin once holdTimer passes 0.3 s; at holdTimer 0.8, t =
    /// 0.5 / 1 = 0.5 and the interval is Lerp(0.1, 0.05, 0.5) = 0.075 s; from 1.3 s on, t = 1 and
    /// the interval stays 0.05 s. Unscaled time keeps this working when timeScale is 0.
    /// </summary>
    private void ProcessHoldRepeat(int dir)
    {
        holdTimer += Time.unscaledDeltaTime;
        if (holdTimer <= holdDelay) return;

        repeatTimer += Time.unscaledDeltaTime;
        float t = Mathf.Clamp01((holdTimer - holdDelay) / rampDuration);
        float repeatRate = Mathf.Lerp(maxRepeatRate, minRepeatRate, t);

        // At most one step per frame; resetting to zero drops any extra time, so the real interval
        // is rounded up to whole frames.
        if (repeatTimer < repeatRate) return;
        TryAdjustValue(dir);
        repeatTimer = 0f;
    }

    private void ResetHoldState()
    {
        isHoldingInput = false;
        ResetHoldTimers();
    }

    private void ResetHoldTimers()
    {
        holdTimer = 0f;
        repeatTimer = 0f;
    }
    #endregion

    #region Navigation
    /// <summary>
    /// Focus is clamped and does not wrap: at index 0 an up press does nothing, and visuals refresh
    /// only when the index actually changes.
    /// </summary>
    private void MoveFocus(int direction)
    {
        // While editing, Update adjusts the value from the held up/down (up raises it).
        if (isEditing) return;

        int previous = currentIndex;
        currentIndex = Mathf.Clamp(currentIndex + direction, 0, sections.Count - 1);
        if (previous != currentIndex) UpdateVisuals();
    }

    private void TryAdjustValue(int direction)
    {
        if (!isEditing) return;
        sections[currentIndex].AdjustValue(direction);
    }

    /// <summary>
    /// Sections not in the list are ignored; unlike MoveFocus, this also works while editing and
    /// moves the edit straight to another section.
    /// </summary>
    public void SelectSection(MatchSettingsSectionUI section)
    {
        int index = sections.IndexOf(section);
        if (index < 0) return;

        currentIndex = index;
        isEditing = true;
        UpdateVisuals();
    }

    public void Deselect()
    {
        // Leaving edit mode keeps the same index, so the section falls back to the highlight
        // colour.
        if (!isEditing) return;
        isEditing = false;
        UpdateVisuals();
    }
    #endregion

    #region Visual Updates
    private void UpdateVisuals()
    {
        // Only the focused section gets the highlight or selected colour and sets the description;
        // every other section is reset to normal.
        for (int i = 0; i < sections.Count; i++)
        {
            var section = sections[i];
            if (i == currentIndex)
            {
                if (isEditing) section.SetToSelected();
                else section.SetToHighlight();

                if (descriptionDisplay)
                    descriptionDisplay.text = section.DescriptionText;
            }
            else
            {
                section.SetToNormal();
            }
        }

        if (!verticalScrollbar) return;

        // Example with 10 sections: index 0 gives 1 - 1/10 = 0.9, which is above 0.7 and snaps to
        // 1; index 2 gives exactly 0.7 and is kept; index 9 gives 0.
        float scrollPos = 1f - ((currentIndex + 1f) / sections.Count);
        if (scrollPos > 0.7f) scrollPos = 1f;
        verticalScrollbar.value = Mathf.Clamp01(scrollPos);
    }
    #endregion

    #region Dropdown & Game Mode Changes
    /// <summary>
    /// Always reads the game mode dropdown, turns its shown text back into an enum name and parses
    /// it; Enum.Parse throws if the converted text is not a GameMode name.
    /// </summary>
    public void OnDropdownValueChanged()
    {
        if (gameModeSection.Field is TMP_Dropdown dd)
        {
            string abbreviated = dd.options[dd.value].text;
            string enumString = EnumDisplayFormatter.ToEnumValue(abbreviated);
            GameMode mode = Enum.Parse<GameMode>(enumString);
            OnGameModeChanged(mode);
        }
    }

    private void OnGameModeChanged(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.Lastlight:
                lifelinesSection.gameObject.SetActive(true);
                scoreLimitSection.gameObject.SetActive(false);
                teamSection.gameObject.SetActive(true);
                break;

            case GameMode.TrialOfOne:
            case GameMode.Cruxbound:
                lifelinesSection.gameObject.SetActive(false);
                scoreLimitSection.gameObject.SetActive(true);
                teamSection.gameObject.SetActive(false);
                break;

            case GameMode.Deadrun:
            case GameMode.Rustrally:
                lifelinesSection.gameObject.SetActive(false);
                scoreLimitSection.gameObject.SetActive(false);
                // teamSection visibility retained
                break;

            default:
                lifelinesSection.gameObject.SetActive(false);
                scoreLimitSection.gameObject.SetActive(true);
                teamSection.gameObject.SetActive(true);
                break;
        }

        // Every branch ends with the lap section hidden, whatever the mode.
        lapSection.gameObject.SetActive(false);
    }
    #endregion

    #region Math and Utils
    /// <summary>
    /// The first section with the matching type decides the result; a slider's value is rounded to
    /// the nearest integer.
    /// </summary>
    public int GetSiblingValue(MatchSettingType matchSettingType)
    {
        foreach (var section in sections)
        {
            if (section.SettingType != matchSettingType) continue;
            if (section.Field is Slider slider)
                return Mathf.RoundToInt(slider.value);

            return 0; // Defaults to 0 if component isn't a slider
        }

        return 0; // Defaults to 0 if setting type is not found
    }
    #endregion

    #region Input	Action Helpers
    private static void EnableAction(InputActionReference reference)
    {
        // The null-conditional makes the check false when the reference has no action, so missing
        // references are skipped rather than enabled.
        if (reference && reference.action?.enabled is false)
            reference.action.Enable();
    }

    private static void DisableAction(InputActionReference reference)
    {
        if (reference && reference.action?.enabled is true)
            reference.action.Disable();
    }
    #endregion
}
