/*
 * Fills the hangar's plane info screen from a plane's PlaneStatsHandler: name, codename, computed
 * stats, unique passive and the four equipped mods. It also runs the mod-swap flow. Picking an
 * equipped mod slot selects it and shows its edit button. ShowInventory lists mods for that slot,
 * and picking an inventory entry opens a confirmation. ConfirmModChange writes the mod onto the
 * stats handler, recomputes the stats and closes both panels. The two Selected properties hold
 * that flow's state, and an equipped slot cannot be changed while an inventory entry is selected.
 * A side panel slides in and out with a coroutine.
 */
using System.Collections;
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlaneDisplay : MonoBehaviour
{
    [SerializeField] private float slideDuration = 0.4f;
    [SerializeField] private Color textColor;
    [SerializeField] private Sprite leftArrowSprite;
    [SerializeField] private Sprite rightArrowSprite;

    [Header("Plane Info")]
    [SerializeField] private GameObject planeObject;
    [SerializeField] private TMP_Text planeCodename;
    [SerializeField] private TMP_Text planeName;

    [Header("Plane Stats")]
    [SerializeField] private TMP_Text planeSpeed;
    [SerializeField] private TMP_Text planeWeight;
    [SerializeField] private TMP_Text planeBoostSpeed;
    [SerializeField] private TMP_Text planeAcceleration;
    [SerializeField] private TMP_Text planeDeceleration;
    [SerializeField] private TMP_Text planeHP;
    [SerializeField] private TMP_Text boostCharge;
    [SerializeField] private TMP_Text boostDrain;
    [SerializeField] private TMP_Text storage;
    [SerializeField] private TMP_Text rollSpeed;
    [SerializeField] private Slider speedSlider;
    [SerializeField] private Slider weightSlider;

    [Header("Plane Passive")]
    [SerializeField] private Image planePassiveIcon;
    [SerializeField] private TMP_Text planePassiveDescription;
    [SerializeField] private TMP_Text planePassiveName;
    [SerializeField] private GameObject planePassivePanel;
    [SerializeField] private Image togglePlanePassiveButtonImage;

    [Header("Plane Mods")]
    [SerializeField] private List<ModDisplay> modDisplays;
    [SerializeField] private RectTransform modDisplayPanel;
    [SerializeField] private Image toggleModDisplayPanelButtonImage;
    [SerializeField] private GameObject modSelectionPanel;
    [SerializeField] private Transform contentHolder;
    [SerializeField] private GameObject modDisplayPrefab;
    [SerializeField] private GameObject confirmationPanel;

    private Coroutine slideRoutine;
    /// <summary>
    /// Open means the panel rests at x = 0. A panel caught mid-slide is not at 0, so it counts as
    /// closed.
    /// </summary>
    private bool IsOpen => Mathf.Approximately(modDisplayPanel.anchoredPosition.x, 0f);
    private PlaneStatsHandler planeStats;
    private PlaneData planeData;
    public ModDisplay SelectedEquippedModDisplay { get; private set; }
    public ModDisplay SelectedInventoryModDisplay { get; private set; }

    /// <summary>
    /// Binds this display to a plane object. If the handler or data is missing, both are cleared,
    /// and later UpdateDisplayText calls do nothing.
    /// </summary>
    public void SetPlaneData(GameObject plane)
    {
        planeObject = plane;

        if (!planeObject || !planeObject.TryGetComponent(out planeStats) || !planeStats.planeData)
        {
            Debug.LogError("[PlaneDisplay] Missing PlaneStatsHandler or PlaneData.");
            planeStats = null;
            planeData = null;
            return;
        }

        // Back reference on the handler, set before any text is filled.
        planeStats.planeDisplay = this;
        planeData = planeStats.planeData;

        planeName.text = planeData.planeName;
        planeCodename.text = planeData.codename;
        // A slot with no mod is not passed to SetMod, so its display keeps whatever it showed
        // before.
        if (planeStats.systemMod) modDisplays[0].SetMod(planeStats.systemMod);
        if (planeStats.engineMod) modDisplays[1].SetMod(planeStats.engineMod);
        if (planeStats.frameMod) modDisplays[2].SetMod(planeStats.frameMod);
        if (planeStats.storageMod) modDisplays[3].SetMod(planeStats.storageMod);

        UpdateDisplayText();
    }

    /// <summary>
    /// Called after stats change, as from ConfirmModChange, to refresh every stat label and the
    /// passive section.
    /// </summary>
    public void UpdateDisplayText()
    {
        if (!planeData)
            return;
        ApplyStatsDisplay();
        ApplyUniquePassiveDisplay();
    }

    private void ApplyStatsDisplay()
    {
        SetText(planeSpeed, planeStats.speed.max.ToString("0.#"));
        // Boost speed is the max speed times the resonance multiplier; for example, 40 × 1.5 shows
        // "60". The "0.#" format keeps at most one decimal.
        SetText(planeBoostSpeed, (planeStats.speed.max * planeStats.resonanceSpeedMultiplier).ToString("0.#"));
        SetText(planeAcceleration, planeStats.acceleration.ToString("0.#"));
        SetText(planeDeceleration, planeStats.deceleration.ToString("0.#"));
        SetText(planeWeight, planeStats.currentWeight.ToString());
        SetText(planeHP, planeStats.currentHP.ToString());
        SetText(boostCharge, planeStats.resonanceRecharge.ToString("0.##"));
        SetText(boostDrain, planeStats.resonanceDrain.ToString("0.##"));
        SetText(storage, planeStats.baseStorage.ToString());
        SetText(rollSpeed, planeStats.barrelRollSpeed.ToString("0.##"));
        if (speedSlider) speedSlider.value = planeStats.speed.max;
        if (weightSlider) weightSlider.value = planeStats.currentWeight;
    }

    /// <summary>
    /// Lets unassigned stat labels be skipped without a check at each call site.
    /// </summary>
    private static void SetText(TMP_Text field, string value)
    {
        if (field) field.text = value;
    }

    /// <summary>
    /// The arrow shows left while the passive panel is open and right while it is closed.
    /// </summary>
    public void TogglePlanePassivePanel()
    {
        if (!planePassivePanel || !togglePlanePassiveButtonImage)
            return;

        planePassivePanel.SetActive(!planePassivePanel.activeSelf);
        togglePlanePassiveButtonImage.sprite = planePassivePanel.activeSelf ? leftArrowSprite : rightArrowSprite;
    }

    /// <summary>
    /// Stops any running slide so two coroutines never move the panel at once, then slides from the
    /// current position.
    /// </summary>
    public void ToggleAbilityDisplayPanel()
    {
        if (!modDisplayPanel || !toggleModDisplayPanelButtonImage)
            return;

        if (slideRoutine != null)
            StopCoroutine(slideRoutine);

        bool shouldOpen = !IsOpen;
        // For this panel the arrow points right while opening and left while closing, the reverse
        // of the passive toggle.
        toggleModDisplayPanelButtonImage.sprite = shouldOpen ? rightArrowSprite : leftArrowSprite;
        slideRoutine = StartCoroutine(SlidePanel(shouldOpen));
    }

    /// <summary>
    /// Interpolates from the current position, so an interrupted slide continues smoothly. Closed
    /// is x = 215.
    /// </summary>
    private IEnumerator SlidePanel(bool open)
    {
        if (!modDisplayPanel)
        {
            slideRoutine = null;
            yield break;
        }

        Vector2 start = modDisplayPanel.anchoredPosition;
        Vector2 target = open ? Vector2.zero : new Vector2(215, 0);

        float elapsed = 0f;

        // With a slideDuration of zero or less the loop is skipped and the panel snaps to the
        // target. The final assignment removes any small rounding left by the last frame.
        while (elapsed < slideDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / slideDuration);
            modDisplayPanel.anchoredPosition = Vector2.Lerp(start, target, t);
            yield return null;
        }

        modDisplayPanel.anchoredPosition = target;
        slideRoutine = null;
    }

    /// <summary>
    /// Ignored while an inventory entry is selected, so the slot being edited cannot change during
    /// confirmation. The old slot's edit button is hidden before the new one's is shown.
    /// </summary>
    public void SetSelectedEquippedModDisplay(ModDisplay modDisplay)
    {
        if (SelectedInventoryModDisplay) return;

        if (SelectedEquippedModDisplay)
            SelectedEquippedModDisplay.HideEditButton();

        SelectedEquippedModDisplay = modDisplay;

        if (SelectedEquippedModDisplay)
            SelectedEquippedModDisplay.ShowEditButton();
    }

    /// <summary>
    /// Lists the mods for the selected slot's type, with the current mod passed along, reusing
    /// child objects under contentHolder as a pool.
    /// </summary>
    public void ShowInventory()
    {
        if (!SelectedEquippedModDisplay)
            return;

        List<PlaneMod> mods = AssetUtility.GetModsForSlot(SelectedEquippedModDisplay.SlotType, SelectedEquippedModDisplay.CurrentMod);
        int displayIndex = 0;

        foreach (PlaneMod mod in mods)
        {
            GameObject instance;

            // Existing children are reused in order, and new ones are instantiated only when there
            // are more mods than children.
            if (displayIndex < contentHolder.childCount)
            {
                instance = contentHolder.GetChild(displayIndex).gameObject;
            }
            else
            {
                instance = Instantiate(modDisplayPrefab, contentHolder);
            }

            instance.SetActive(true);
            ModDisplay instanceModDisplay = instance.GetComponent<ModDisplay>();
            instanceModDisplay.SetMod(mod);
            instanceModDisplay.ConfigureAsInventoryEntry(this);
            displayIndex++;
        }

        // Hides leftover pooled entries; for example, with 5 children and 3 mods, children 4 and 3
        // are deactivated.
        for (int i = contentHolder.childCount - 1; i >= mods.Count; i--)
        {
            contentHolder.GetChild(i).gameObject.SetActive(false);
        }

        modSelectionPanel.SetActive(true);
    }

    public void HideInventory()
    {
        modSelectionPanel.SetActive(false);

        if (SelectedEquippedModDisplay)
            SelectedEquippedModDisplay.HideEditButton();

        SelectedEquippedModDisplay = null;
    }

    /// <summary>
    /// Only one inventory entry holds its confirmation state: the previous one is told to hide
    /// before the new one replaces it.
    /// </summary>
    public void ShowConfirmationPanel(ModDisplay modDisplay)
    {
        confirmationPanel.SetActive(true);

        if (SelectedInventoryModDisplay)
            SelectedInventoryModDisplay.HideConfirmationPanel();

        SelectedInventoryModDisplay = modDisplay;
    }

    public void HideConfirmationPanel()
    {
        confirmationPanel.SetActive(false);

        if (SelectedInventoryModDisplay)
            SelectedInventoryModDisplay.HideConfirmationPanel();

        SelectedInventoryModDisplay = null;
    }

    /// <summary>
    /// Needs an equipped slot, an inventory choice and a stats handler, and does nothing if any is
    /// missing.
    /// </summary>
    public void ConfirmModChange()
    {
        if (!SelectedEquippedModDisplay || !SelectedInventoryModDisplay || !planeStats)
            return;

        // The equipped slot's type decides which handler field and which modDisplays index receive
        // the chosen mod. An unknown type logs an error and returns before any stats are
        // recomputed.
        switch (SelectedEquippedModDisplay.SlotType)
        {
            case PlaneModSlotType.Engine:
                planeStats.engineMod = SelectedInventoryModDisplay.CurrentMod;
                modDisplays[1].SetMod(planeStats.engineMod);
                break;

            case PlaneModSlotType.Frame:
                planeStats.frameMod = SelectedInventoryModDisplay.CurrentMod;
                modDisplays[2].SetMod(planeStats.frameMod);
                break;

            case PlaneModSlotType.Storage:
                planeStats.storageMod = SelectedInventoryModDisplay.CurrentMod;
                modDisplays[3].SetMod(planeStats.storageMod);
                break;

            case PlaneModSlotType.System:
                planeStats.systemMod = SelectedInventoryModDisplay.CurrentMod;
                modDisplays[0].SetMod(planeStats.systemMod);
                break;

            default:
                Debug.LogError("Invalid slot type");
                return;
        }

        // Stats are recomputed before the labels refresh so they show the new values. Both panels
        // then close, which clears both selections.
        planeStats.ApplyMods();
        UpdateDisplayText();
        HideConfirmationPanel();
        HideInventory();
    }

    /// <summary>
    /// Clears the passive icon, name and description when the plane has no unique passive.
    /// </summary>
    private void ApplyUniquePassiveDisplay()
    {
        AbilityData uniquePassive = planeData.uniquePassive;
        bool hasPassive = uniquePassive != null;

        if (planePassiveIcon)
        {
            planePassiveIcon.sprite = hasPassive ? uniquePassive.icon : null;
            // The icon is disabled whenever there is no sprite, even if a passive exists.
            planePassiveIcon.enabled = hasPassive && uniquePassive.icon;
        }

        if (planePassiveName)
            planePassiveName.text = hasPassive ? uniquePassive.name : string.Empty;

        if (planePassiveDescription)
            planePassiveDescription.text = hasPassive ? uniquePassive.description : string.Empty;
    }

    public void CompareWithPreview(PlaneStatsHandler previewStats)
    {
    }

    /// <summary>
    /// Sets every stat label back to the base text color.
    /// </summary>
    public void ClearComparison()
    {
        ResetColor(planeWeight);
        ResetColor(planeSpeed);
        ResetColor(planeHP);
        ResetColor(storage);
        ResetColor(boostCharge);
        ResetColor(planeAcceleration);
        ResetColor(planeDeceleration);
        ResetColor(rollSpeed);
        ResetColor(planeBoostSpeed);
        ResetColor(boostDrain);
    }

    private void ResetColor(TMP_Text field) => field.color = textColor;
}
