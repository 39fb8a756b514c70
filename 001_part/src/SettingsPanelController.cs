/*
 * Runs a tabbed settings popup that moves audio, controller and graphics options between UI
 * controls and PlayerPrefs, then pushes the stored values into the running game. Awake caches the
 * tab text styles, fills the dropdowns, sets slider ranges, wires the listeners, hides the panel
 * and applies the saved audio, UI margin and graphics. Opening the panel reloads every control
 * from PlayerPrefs. Apply & Close writes the controls back, flushes PlayerPrefs and re-applies;
 * the input and graphics apply steps read the stored keys, not the controls. Choosing a graphics
 * preset rewrites the detail controls, and touching a detail control flips the preset to Custom.
 * The suppressGraphicsChangeHandlers and suppressClickSfx flags keep values set by code from
 * counting as user edits or playing click sounds.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Only one instance is allowed per GameObject, because the listeners, coroutine and cached tab
/// styles are per-component state that a second copy would duplicate on the same buttons.
/// </summary>
[DisallowMultipleComponent]
public sealed class SettingsPanelController : MonoBehaviour
{
    /// <summary>
    /// Raised after saving, when audio changes are applied live, and once in Awake; this class only
    /// raises it and never passes values, so listeners must read the volume keys from PlayerPrefs
    /// themselves.
    /// </summary>
    [Header("Apply Events")]
    [SerializeField] private GameEvent applyAudioSettingsEvent;

    /// <summary>
    /// Sound-cue events: click for most value changes (muted while prefs are loaded into the UI),
    /// popup open and close for the panel, and tab switch for user tab clicks.
    /// </summary>
    [Header("UI SFX Events")]
    [SerializeField] private GameEvent clickEvent;
    [SerializeField] private GameEvent popupOpenEvent;
    [SerializeField] private GameEvent popupCloseEvent;
    [SerializeField] private GameEvent tabSwitchEvent;

    /// <summary>
    /// Both input targets are optional and checked separately on save, so a scene can have just one
    /// of them and still get that half of the controller settings applied.
    /// </summary>
    [Header("Runtime Apply Targets (Optional)")]
    [Tooltip("If assigned, controller settings will be applied on close.")]
    [SerializeField] private MobileInputHandler mobileInputHandler;

    [Tooltip("If assigned, controller settings will be applied to the current player on close (if available).")]
    [SerializeField] private ArcadeSceneManager sceneManager;

    [Header("Panel Root")]
    [SerializeField] private GameObject settingsPanel;
    [SerializeField] private Button openSettingsButton;
    [SerializeField] private Button applyAndCloseButton;
    [SerializeField] private Button closeButton;

    [Header("Tabs - Underline")]
    [Tooltip("Single underline that slides under the selected tab.")]
    [SerializeField] private RectTransform underlineRect;
    [Tooltip("How long the underline slide takes.")]
    [Min(0.01f)]
    [SerializeField] private float underlineSlideSeconds = 0.12f;
    /// <summary>
    /// With unscaled time the slide still completes while the game is paused.
    /// </summary>
    [Tooltip("Use unscaled time so it still animates when Time.timeScale == 0.")]
    [SerializeField] private bool underlineUseUnscaledTime = true;

    [Header("Tabs - Style")]
    [SerializeField] private Color tabIconTextColorDefault = new Color(0.08f, 0.12f, 0.22f, 1f);
    [SerializeField] private Color tabIconTextColorSelected = new Color(0.93f, 0.78f, 0.23f, 1f);

    [SerializeField] private Color tabBgColorDefault = new Color(0.85f, 0.88f, 0.92f, 1f);
    [SerializeField] private Color tabBgColorSelected = new Color(0.10f, 0.14f, 0.22f, 1f);

    /// <summary>
    /// Only the alpha of each highlight image is changed; its RGB comes from the image itself.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField] private float tabHighlightAlphaDefault;

    [Range(0f, 1f)]
    [SerializeField] private float tabHighlightAlphaSelected = 1f;

    [SerializeField] private bool selectedTabBoldText = true;
    /// <summary>
    /// Added to the cached base font size of the selected tab; zero or negative values leave the
    /// size unchanged.
    /// </summary>
    [SerializeField] private int selectedTabFontSizeDelta = 2;

    [Header("Tabs - Buttons")]
    [SerializeField] private TabRefs audioTab;
    [SerializeField] private TabRefs controllerTab;
    [SerializeField] private TabRefs graphicsTab;
    [SerializeField] private TabRefs advancedTab;

    [Header("Tabs - Content Roots")]
    [SerializeField] private GameObject audioTabContent;
    [SerializeField] private GameObject controllerTabContent;
    [SerializeField] private GameObject graphicsTabContent;
    [SerializeField] private GameObject advancedTabContent;

    [Header("Advanced Warning")]
    [TextArea(2, 4)]
    [SerializeField] private string advancedWarningMessage = "Some changes may require a restart to take effect.";
    [SerializeField] private GameObject advancedWarningRoot;
    [SerializeField] private TMP_Text advancedWarningText;

    [Header("Audio - UI")]
    [SerializeField] private Slider masterSlider;
    [SerializeField] private Slider sfxSlider;
    [SerializeField] private Slider musicSlider;

    [SerializeField] private TMP_Text masterValueText;
    [SerializeField] private TMP_Text sfxValueText;
    [SerializeField] private TMP_Text musicValueText;

    [Header("Audio - Behavior")]
    [Tooltip("If enabled, volume changes are applied immediately (writes PlayerPrefs too).")]
    [SerializeField] private bool applyAudioImmediately = true;

    [Header("Controller - UI")]
    [SerializeField] private Toggle useGyroToggle;
    [SerializeField] private Toggle invertYAxisToggle;
    [SerializeField] private Slider gyroSlider;
    [SerializeField] private Slider stickSlider;

    [SerializeField] private TMP_Text gyroValueText;
    [SerializeField] private TMP_Text stickValueText;

    [Header("Graphics - Preset")]
    [SerializeField] private TMP_Dropdown graphicsPresetDropdown;

    [Header("Graphics - Core")]
    [SerializeField] private Toggle globalShadowsToggle;
    [SerializeField] private Toggle hdrToggle;

    [Header("Graphics - Bloom / Blur / Flare")]
    [SerializeField] private TMP_Dropdown bloomDropdown;
    [SerializeField] private TMP_Dropdown lensFlareDropdown;
    [SerializeField] private TMP_Dropdown motionBlurDropdown;

    [Header("Graphics - Clouds")]
    [SerializeField] private TMP_Dropdown cloudTierDropdown;
    [SerializeField] private TMP_Dropdown cloudShadowsDropdown;

    [Header("Graphics - Toggles")]
    [SerializeField] private Toggle vignetteToggle;
    [SerializeField] private Toggle chromaticAberrationToggle;
    [SerializeField] private Toggle lensDistortionToggle;
    [SerializeField] private Toggle paniniToggle;
    [SerializeField] private Toggle colorAdjustmentsToggle;
    [SerializeField] private Toggle filmGrainToggle;

    [Header("Graphics - UI Margin")]
    [SerializeField] private Slider uiMarginSlider;
    [SerializeField] private TMP_Text uiMarginValueText;
    /// <summary>
    /// Each target gets its left/right/bottom/top offsets rewritten from the screen safe area plus
    /// the horizontal UI margin.
    /// </summary>
    [SerializeField] private RectTransform[] safeAreaTargets;

    [Header("Advanced")]
    [SerializeField] private TMP_Dropdown antiAliasingDropdown;
    /// <summary>
    /// Range is forced to 0.8–1.2 in ConfigureSliderRanges, and that range is the only limit on the
    /// render scale that gets saved.
    /// </summary>
    [SerializeField] private Slider renderScaleSlider;
    [SerializeField] private TMP_Text renderScaleValueText;

    [Header("Graphics Runtime Apply")]
    [SerializeField] private Volume globalVolume;
    [SerializeField] private Camera targetCamera;

    [Header("Debug")]
    [SerializeField] private bool logMissingReferences = true;
    [SerializeField] private bool logGraphicsWarnings = true;

    /// <summary>
    /// Set by BindUI and cleared by UnbindUI so that listeners are added once and removed once,
    /// even if either method is called twice.
    /// </summary>
    private bool isBinding;
    /// <summary>
    /// Makes the missing-reference report appear at most once per instance.
    /// </summary>
    private bool hasLoggedMissingUI;
    /// <summary>
    /// Remembered across open and close so the panel reopens on the last tab; Awake resets it to
    /// Audio and it is not saved.
    /// </summary>
    private SettingsTab currentTab;

    /// <summary>
    /// Handle of the running underline slide, kept so a new tab click can stop the slide in
    /// progress before starting another.
    /// </summary>
    private Coroutine underlineRoutine;

    /// <summary>
    /// Font size and style of each tab label as authored, captured before any tab is styled, so
    /// deselecting a tab restores the original look and not a bold or enlarged one.
    /// </summary>
    private int audioTabBaseFontSize;
    private int controllerTabBaseFontSize;
    private int graphicsTabBaseFontSize;
    private int advancedTabBaseFontSize;

    private FontStyles audioTabBaseStyle;
    private FontStyles controllerTabBaseStyle;
    private FontStyles graphicsTabBaseStyle;
    private FontStyles advancedTabBaseStyle;

    /// <summary>
    /// Filled by ResolveGraphicsDependenciesIfNeeded each time graphics are applied; null when the
    /// target camera has no URP additional camera data, and then the camera-side settings are
    /// skipped.
    /// </summary>
    private UniversalAdditionalCameraData cachedCamData;
    /// <summary>
    /// While true, detail-control handlers do not flip the preset to Custom and the preset handler
    /// does not rewrite the controls; it is set around every value change made by code.
    /// </summary>
    private bool suppressGraphicsChangeHandlers;
    /// <summary>
    /// Set only while OpenSettings loads prefs into the controls, so the value-change events from
    /// that load make no click sounds.
    /// </summary>
    private bool suppressClickSfx;

    private void Awake()
    {
        // Must run first, before SelectTab ever bolds or enlarges a label, or the altered size and
        // style would be cached as the base.
        CacheTabTextDefaults();
        // Options are built before BindUI, so a value reset caused by rebuilding the options
        // reaches none of this controller's handlers; the dropdown indexes are later cast to the
        // preset and tier enums, so option order must match enum order.
        AutoPopulateGraphicsDropdowns();
        // Ranges are also set before binding; a slider whose value falls outside its new range is
        // clamped without calling this controller's handlers.
        ConfigureSliderRanges();
        BindUI();
        ApplyAdvancedWarning();

        // The panel starts hidden; the controls are filled only when OpenSettings runs.
        if (settingsPanel) settingsPanel.SetActive(false);

        currentTab = SettingsTab.Audio;
        // Pushes the stored volumes to listeners at startup without waiting for the panel to be
        // opened.
        if (applyAudioImmediately) RaiseApplyAudio();

        // Called here and again in OpenSettings because Screen.safeArea may differ between startup
        // and a later open, such as after a rotation.
        ApplyUIMarginToSafeAreaTargetsFromPrefs();
        // The saved graphics too, so a new start looks as the player last applied it.
        ApplyGraphicsFromPrefs();
    }

    /// <summary>
    /// Removing listeners on destroy keeps buttons and sliders that outlive this component from
    /// calling into a destroyed object.
    /// </summary>
    private void OnDestroy() => UnbindUI();

    private void BindUI()
    {
        // A second call returns early, so the same handler is never added twice and fired twice
        // per change.
        if (isBinding) return;
        isBinding = true;

        if (openSettingsButton) openSettingsButton.onClick.AddListener(OpenSettings);
        if (applyAndCloseButton) applyAndCloseButton.onClick.AddListener(SaveAndCloseSettings);
        if (closeButton) closeButton.onClick.AddListener(CloseSettingsWithoutSaving);

        BindTab(audioTab, SettingsTab.Audio);
        BindTab(controllerTab, SettingsTab.Controller);
        BindTab(graphicsTab, SettingsTab.Graphics);
        BindTab(advancedTab, SettingsTab.Advanced);

        if (masterSlider) masterSlider.onValueChanged.AddListener(OnMasterChanged);
        if (sfxSlider) sfxSlider.onValueChanged.AddListener(OnSfxChanged);
        if (musicSlider) musicSlider.onValueChanged.AddListener(OnMusicChanged);

        if (useGyroToggle) useGyroToggle.onValueChanged.AddListener(OnUseGyroChanged);
        if (invertYAxisToggle) invertYAxisToggle.onValueChanged.AddListener(OnInvertYAxisChanged);
        if (gyroSlider) gyroSlider.onValueChanged.AddListener(OnGyroSensitivityChanged);
        if (stickSlider) stickSlider.onValueChanged.AddListener(OnStickSensitivityChanged);

        if (graphicsPresetDropdown) graphicsPresetDropdown.onValueChanged.AddListener(OnGraphicsPresetChanged);
        if (globalShadowsToggle) globalShadowsToggle.onValueChanged.AddListener(OnGlobalShadowsChanged);
        if (hdrToggle) hdrToggle.onValueChanged.AddListener(OnHdrChanged);
        if (antiAliasingDropdown) antiAliasingDropdown.onValueChanged.AddListener(OnAntiAliasingChanged);
        if (renderScaleSlider) renderScaleSlider.onValueChanged.AddListener(OnRenderScaleChanged);
        if (uiMarginSlider) uiMarginSlider.onValueChanged.AddListener(OnUIMarginChanged);

        if (bloomDropdown) bloomDropdown.onValueChanged.AddListener(OnBloomChanged);
        if (motionBlurDropdown) motionBlurDropdown.onValueChanged.AddListener(OnMotionBlurChanged);
        if (lensFlareDropdown) lensFlareDropdown.onValueChanged.AddListener(OnLensFlareChanged);
        if (vignetteToggle) vignetteToggle.onValueChanged.AddListener(OnVignetteChanged);
        if (chromaticAberrationToggle) chromaticAberrationToggle.onValueChanged.AddListener(OnChromaticAberrationChanged);
        if (lensDistortionToggle) lensDistortionToggle.onValueChanged.AddListener(OnLensDistortionChanged);
        if (paniniToggle) paniniToggle.onValueChanged.AddListener(OnPaniniChanged);
        if (colorAdjustmentsToggle) colorAdjustmentsToggle.onValueChanged.AddListener(OnColorAdjustmentsChanged);
        if (filmGrainToggle) filmGrainToggle.onValueChanged.AddListener(OnFilmGrainChanged);
        if (cloudTierDropdown) cloudTierDropdown.onValueChanged.AddListener(OnCloudTierChanged);
        if (cloudShadowsDropdown) cloudShadowsDropdown.onValueChanged.AddListener(OnCloudShadowsChanged);

        // Checked after binding so that a missing reference shows in the log at startup, not only
        // when its control is first used.
        LogMissingUIOnceIfNeeded();
    }

    private void UnbindUI()
    {
        // Does nothing unless BindUI ran, which matches the listeners actually added.
        if (!isBinding) return;
        isBinding = false;

        if (openSettingsButton) openSettingsButton.onClick.RemoveListener(OpenSettings);
        if (applyAndCloseButton) applyAndCloseButton.onClick.RemoveListener(SaveAndCloseSettings);
        if (closeButton) closeButton.onClick.RemoveListener(CloseSettingsWithoutSaving);

        UnbindTab(audioTab);
        UnbindTab(controllerTab);
        UnbindTab(graphicsTab);
        UnbindTab(advancedTab);

        if (masterSlider) masterSlider.onValueChanged.RemoveListener(OnMasterChanged);
        if (sfxSlider) sfxSlider.onValueChanged.RemoveListener(OnSfxChanged);
        if (musicSlider) musicSlider.onValueChanged.RemoveListener(OnMusicChanged);

        if (useGyroToggle) useGyroToggle.onValueChanged.RemoveListener(OnUseGyroChanged);
        if (invertYAxisToggle) invertYAxisToggle.onValueChanged.RemoveListener(OnInvertYAxisChanged);
        if (gyroSlider) gyroSlider.onValueChanged.RemoveListener(OnGyroSensitivityChanged);
        if (stickSlider) stickSlider.onValueChanged.RemoveListener(OnStickSensitivityChanged);

        if (graphicsPresetDropdown) graphicsPresetDropdown.onValueChanged.RemoveListener(OnGraphicsPresetChanged);
        if (globalShadowsToggle) globalShadowsToggle.onValueChanged.RemoveListener(OnGlobalShadowsChanged);
        if (hdrToggle) hdrToggle.onValueChanged.RemoveListener(OnHdrChanged);
        if (antiAliasingDropdown) antiAliasingDropdown.onValueChanged.RemoveListener(OnAntiAliasingChanged);
        if (renderScaleSlider) renderScaleSlider.onValueChanged.RemoveListener(OnRenderScaleChanged);
        if (uiMarginSlider) uiMarginSlider.onValueChanged.RemoveListener(OnUIMarginChanged);

        if (bloomDropdown) bloomDropdown.onValueChanged.RemoveListener(OnBloomChanged);
        if (motionBlurDropdown) motionBlurDropdown.onValueChanged.RemoveListener(OnMotionBlurChanged);
        if (lensFlareDropdown) lensFlareDropdown.onValueChanged.RemoveListener(OnLensFlareChanged);
        if (vignetteToggle) vignetteToggle.onValueChanged.RemoveListener(OnVignetteChanged);
        if (chromaticAberrationToggle) chromaticAberrationToggle.onValueChanged.RemoveListener(OnChromaticAberrationChanged);
        if (lensDistortionToggle) lensDistortionToggle.onValueChanged.RemoveListener(OnLensDistortionChanged);
        if (paniniToggle) paniniToggle.onValueChanged.RemoveListener(OnPaniniChanged);
        if (colorAdjustmentsToggle) colorAdjustmentsToggle.onValueChanged.RemoveListener(OnColorAdjustmentsChanged);
        if (filmGrainToggle) filmGrainToggle.onValueChanged.RemoveListener(OnFilmGrainChanged);
        if (cloudTierDropdown) cloudTierDropdown.onValueChanged.RemoveListener(OnCloudTierChanged);
        if (cloudShadowsDropdown) cloudShadowsDropdown.onValueChanged.RemoveListener(OnCloudShadowsChanged);
    }

    private void BindTab(TabRefs tab, SettingsTab id)
    {
        if (!tab.Button) return;
        // The lambda captures this tab's id, so each button selects its own tab and plays the
        // tab-switch cue.
        tab.Button.onClick.AddListener(() => SelectTab(id, playSfx: true));
    }

    private void UnbindTab(TabRefs tab)
    {
        if (!tab.Button) return;
        // The tab listener is a lambda that cannot be removed by reference, so every runtime
        // listener on that button is cleared, including any added by other code.
        tab.Button.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Reloads every control from PlayerPrefs on each open, which throws away edits left from a
    /// previous close without saving, except audio and UI margin, whose handlers already wrote
    /// PlayerPrefs.
    /// </summary>
    private void OpenSettings()
    {
        RaisePopupOpen();

        // Loading sets slider, toggle and dropdown values, which fire their change handlers; the
        // flag mutes the clicks those would play, though the audio and margin handlers still write
        // their keys back.
        suppressClickSfx = true;
        LoadAllFromPrefsIntoUI();
        suppressClickSfx = false;
        ApplyUIMarginToSafeAreaTargetsFromPrefs();

        if (settingsPanel) settingsPanel.SetActive(true);

        // Reapplies the remembered tab without a cue, which also snaps content, styles and
        // underline to the right state now that the panel is visible.
        SelectTab(currentTab, playSfx: false);
    }

    /// <summary>
    /// Order matters: controls go into PlayerPrefs, PlayerPrefs.Save flushes them to storage, and
    /// only then do the apply steps run, because the input and graphics steps read the stored keys,
    /// not the controls.
    /// </summary>
    private void SaveAndCloseSettings()
    {
        RaisePopupClose();

        SaveAllToPrefsFromUI();
        PlayerPrefs.Save();

        RaiseApplyAudio();
        ApplyInputFromPrefsIfPossible();
        ApplyGraphicsFromPrefs();

        if (settingsPanel) settingsPanel.SetActive(false);
    }

    /// <summary>
    /// Only hides the panel; any unsaved control values are replaced from PlayerPrefs on the next
    /// open.
    /// </summary>
    private void CloseSettingsWithoutSaving()
    {
        RaisePopupClose();
        if (settingsPanel) settingsPanel.SetActive(false);
    }

    /// <summary>
    /// Shows only the chosen content root, restyles all four tab buttons and slides the underline;
    /// currentTab is set first so it is kept even when some references are missing.
    /// </summary>
    private void SelectTab(SettingsTab tab, bool playSfx)
    {
        currentTab = tab;
        if (playSfx) RaiseTabSwitch();

        SetActive(audioTabContent, tab == SettingsTab.Audio);
        SetActive(controllerTabContent, tab == SettingsTab.Controller);
        SetActive(graphicsTabContent, tab == SettingsTab.Graphics);
        SetActive(advancedTabContent, tab == SettingsTab.Advanced);

        ApplyTabVisual(audioTab, tab == SettingsTab.Audio, audioTabBaseFontSize, audioTabBaseStyle);
        ApplyTabVisual(controllerTab, tab == SettingsTab.Controller, controllerTabBaseFontSize, controllerTabBaseStyle);
        ApplyTabVisual(graphicsTab, tab == SettingsTab.Graphics, graphicsTabBaseFontSize, graphicsTabBaseStyle);
        ApplyTabVisual(advancedTab, tab == SettingsTab.Advanced, advancedTabBaseFontSize, advancedTabBaseStyle);

        TabRefs selectedTab = GetTabRefs(tab);
        SlideUnderlineTo(selectedTab, underlineSlideSeconds);
    }

    /// <summary>
    /// Colors icon and label, changes font size and bold, recolors the background and sets the
    /// highlight alpha. Example: base size 36 with delta 2 gives 38 when selected and 36 again when
    /// not. Bold is OR-ed into the cached base style, so an unselected tab gets back exactly its
    /// authored style.
    /// </summary>
    private void ApplyTabVisual(TabRefs tab, bool selected, int baseFontSize, FontStyles baseStyle)
    {
        if (tab.Icon) tab.Icon.color = selected ? tabIconTextColorSelected : tabIconTextColorDefault;

        if (tab.Text)
        {
            tab.Text.color = selected ? tabIconTextColorSelected : tabIconTextColorDefault;

            int size = baseFontSize;
            if (selected && selectedTabFontSizeDelta > 0) size = baseFontSize + selectedTabFontSizeDelta;
            tab.Text.fontSize = size;

            FontStyles style = baseStyle;
            if (selected && selectedTabBoldText) style |= FontStyles.Bold;
            tab.Text.fontStyle = style;
        }

        if (tab.Background) tab.Background.color = selected ? tabBgColorSelected : tabBgColorDefault;

        if (tab.Highlight)
        {
            Color color = tab.Highlight.color;
            color.a = selected ? tabHighlightAlphaSelected : tabHighlightAlphaDefault;
            tab.Highlight.color = color;
        }
    }

    /// <summary>
    /// Nothing happens without both an underline and an anchor on the target tab. A very short
    /// duration snaps instantly, so the slide coroutine always gets a non-zero divisor.
    /// </summary>
    private void SlideUnderlineTo(TabRefs tab, float seconds)
    {
        if (!underlineRect) return;
        if (!tab.UnderlineAnchor) return;

        // Stopping the old slide first keeps two coroutines from moving the underline at once; the
        // new slide then starts from wherever the old one left it.
        if (underlineRoutine != null) StopCoroutine(underlineRoutine);

        if (seconds <= 0.001f)
        {
            SnapUnderlineTo(tab.UnderlineAnchor);
            underlineRoutine = null;
            return;
        }

        underlineRoutine = StartCoroutine(CoSlideUnderline(tab.UnderlineAnchor, seconds));
    }

    private void SnapUnderlineTo(RectTransform anchor)
    {
        if (!underlineRect) return;
        if (!anchor) return;

        // worldPositionStays is false, so anchoredPosition and sizeDelta are then read in the
        // anchor's parent space, the same space the anchor's own position uses.
        underlineRect.SetParent(anchor.parent, false);
        underlineRect.anchoredPosition = anchor.anchoredPosition;

        Vector2 size = underlineRect.sizeDelta;
        size.x = anchor.rect.size.x;
        underlineRect.sizeDelta = size;
    }

    /// <summary>
    /// Moves the underline to the anchor's position and width over the given seconds, height
    /// unchanged. Progress t grows by dt/seconds each frame and is eased with SmoothStep. Example:
    /// 0.12 s at about 0.016 s per frame takes roughly 8 frames. After the loop the end values are
    /// set exactly.
    /// </summary>
    private IEnumerator CoSlideUnderline(RectTransform anchor, float seconds)
    {
        if (!underlineRect || !anchor) yield break;

        underlineRect.SetParent(anchor.parent, false);

        Vector2 startPos = underlineRect.anchoredPosition;
        Vector2 endPos = anchor.anchoredPosition;
        Vector2 startSize = underlineRect.sizeDelta;
        Vector2 endSize = new Vector2(anchor.rect.size.x, startSize.y);

        float t = 0f;
        while (t < 1f)
        {
            float dt = underlineUseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            t += dt / seconds;

            // SmoothStep clamps t to 0–1, so the last frame's overshoot past 1 never pushes the
            // unclamped lerp beyond the target.
            float eased = Mathf.SmoothStep(0f, 1f, t);
            underlineRect.anchoredPosition = Vector2.LerpUnclamped(startPos, endPos, eased);
            underlineRect.sizeDelta = Vector2.LerpUnclamped(startSize, endSize, eased);

            yield return null;
        }

        underlineRect.anchoredPosition = endPos;
        underlineRect.sizeDelta = endSize;
        // Cleared only when the slide finishes; a slide stopped early leaves the field pointing to
        // the replacing routine, which SlideUnderlineTo assigns.
        underlineRoutine = null;
    }

    private TabRefs GetTabRefs(SettingsTab tab)
    {
        // Any value not listed, including Audio, falls back to the audio tab.
        return tab switch
        {
            SettingsTab.Controller => controllerTab,
            SettingsTab.Graphics => graphicsTab,
            SettingsTab.Advanced => advancedTab,
            _ => audioTab,
        };
    }

    private static void SetActive(GameObject go, bool active)
    {
        if (!go) return;
        go.SetActive(active);
    }

    private void CacheTabTextDefaults()
    {
        CacheOnTabDefaults(audioTab, out audioTabBaseFontSize, out audioTabBaseStyle);
        CacheOnTabDefaults(controllerTab, out controllerTabBaseFontSize, out controllerTabBaseStyle);
        CacheOnTabDefaults(graphicsTab, out graphicsTabBaseFontSize, out graphicsTabBaseStyle);
        CacheOnTabDefaults(advancedTab, out advancedTabBaseFontSize, out advancedTabBaseStyle);
    }

    /// <summary>
    /// A tab without a label caches size 0 and the default style; ApplyTabVisual never uses them
    /// because it also skips tabs without a label. The size is rounded, so an authored 36.4 is
    /// cached and later restored as 36.
    /// </summary>
    private static void CacheOnTabDefaults(TabRefs tab, out int fontSize, out FontStyles style)
    {
        fontSize = 0;
        style = default;
        if (!tab.Text) return;

        fontSize = Mathf.RoundToInt(tab.Text.fontSize);
        style = tab.Text.fontStyle;
    }

    private void ApplyAdvancedWarning()
    {
        if (advancedWarningText) advancedWarningText.text = advancedWarningMessage;
        if (advancedWarningRoot) advancedWarningRoot.SetActive(!string.IsNullOrWhiteSpace(advancedWarningMessage));
    }

    /// <summary>
    /// The three loaders fill the controls, the coupling rules are then applied to what they
    /// loaded, and the labels are refreshed last, so they show the values as they stand after
    /// clamping and coupling.
    /// </summary>
    private void LoadAllFromPrefsIntoUI()
    {
        LoadAudioFromPrefsIntoUI();
        LoadControllerFromPrefsIntoUI();
        LoadGraphicsFromPrefsIntoUI();
        EnforceCoupledGraphicsRulesInUI();

        UpdateAudioValueLabels();
        UpdateControllerValueLabels();
        UpdateSliderDecimalLabel(renderScaleSlider, renderScaleValueText);
        UpdateSliderPercentLabel(uiMarginSlider, uiMarginValueText);
    }

    private void LoadAudioFromPrefsIntoUI()
    {
        // Missing keys default to 100, and stored values are clamped to 0–100 to match the slider
        // range.
        int master = Mathf.Clamp(PlayerPrefs.GetInt("Settings_MasterVolume", 100), 0, 100);
        int sfx = Mathf.Clamp(PlayerPrefs.GetInt("Settings_SFXVolume", 100), 0, 100);
        int music = Mathf.Clamp(PlayerPrefs.GetInt("Settings_MusicVolume", 100), 0, 100);

        if (masterSlider) masterSlider.value = master;
        if (sfxSlider) sfxSlider.value = sfx;
        if (musicSlider) musicSlider.value = music;
    }

    private void LoadControllerFromPrefsIntoUI()
    {
        int useGyroInt = PlayerPrefs.GetInt("Settings_UseGyro", 0);
        int invertInt = PlayerPrefs.GetInt("Settings_InvertYAxis", 0);

        // Defaults to 0.45. Clamp01 keeps values within 0–1, but the slider range starts at 0.1,
        // so a stored 0.05 is clamped again by the slider to 0.1.
        float gyro01 = Mathf.Clamp01(PlayerPrefs.GetFloat("Settings_GyroSensitivity", 0.45f));
        float stick01 = Mathf.Clamp01(PlayerPrefs.GetFloat("Settings_StickSensitivity", 0.45f));

        if (useGyroToggle) useGyroToggle.isOn = (useGyroInt == 1);
        if (invertYAxisToggle) invertYAxisToggle.isOn = (invertInt == 1);

        if (gyroSlider) gyroSlider.value = gyro01;
        if (stickSlider) stickSlider.value = stick01;
    }

    private void LoadGraphicsFromPrefsIntoUI()
    {
        // The stored int is cast straight to the preset enum, with 2 if missing; with the options
        // set in Awake, index 2 is "Medium" in the dropdown.
        GraphicsPreset preset = (GraphicsPreset)PlayerPrefs.GetInt("Settings_GraphicsPreset", 2);
        // This set is not suppressed: if the index changes, OnGraphicsPresetChanged runs and, for
        // a non-Custom preset, already writes the preset's values into the detail controls.
        SetDropdownValue(graphicsPresetDropdown, (int)preset);

        // HDR, anti-aliasing, render scale and UI margin belong to no preset: every preset shows the
        // saved ones, without switching the preset to Custom.
        suppressGraphicsChangeHandlers = true;
        SetToggleValue(hdrToggle, PlayerPrefs.GetInt("Settings_HDR", 1) == 1);
        SetDropdownValue(antiAliasingDropdown, PlayerPrefs.GetInt("Settings_AntiAliasing", 1));
        if (renderScaleSlider) renderScaleSlider.value = PlayerPrefs.GetFloat("Settings_RenderScale", 1f);
        // Clamped to 0–100 here because the stored margin is read as an int and the slider range
        // alone would not bring it into range.
        if (uiMarginSlider) uiMarginSlider.value = Mathf.Clamp(PlayerPrefs.GetInt("PrefUIMargin", 0), 0, 100);
        suppressGraphicsChangeHandlers = false;

        // Only Custom reads the individual detail keys; every other preset takes its values from
        // the preset table, so stored detail keys are ignored while a preset is active.
        if (preset == GraphicsPreset.Custom)
        {
            // These sets are not suppressed, but any handler they trigger finds the preset already
            // at Custom and changes nothing.
            SetToggleValue(globalShadowsToggle, PlayerPrefs.GetInt("Settings_GlobalShadows", 1) == 1);
            SetDropdownValue(bloomDropdown, PlayerPrefs.GetInt("Settings_BloomTier", 2));
            SetDropdownValue(motionBlurDropdown, PlayerPrefs.GetInt("Settings_MotionBlurTier", 2));
            SetDropdownValue(lensFlareDropdown, PlayerPrefs.GetInt("Settings_LensFlareTier", 1));
            SetToggleValue(vignetteToggle, PlayerPrefs.GetInt("Settings_Vignette", 1) == 1);
            SetToggleValue(chromaticAberrationToggle, PlayerPrefs.GetInt("Settings_ChromaticAberration", 0) == 1);
            SetToggleValue(lensDistortionToggle, PlayerPrefs.GetInt("Settings_LensDistortion", 0) == 1);
            SetToggleValue(paniniToggle, PlayerPrefs.GetInt("Settings_Panini", 0) == 1);
            SetToggleValue(colorAdjustmentsToggle, PlayerPrefs.GetInt("Settings_ColorAdjustments", 1) == 1);
            SetToggleValue(filmGrainToggle, PlayerPrefs.GetInt("Settings_FilmGrain", 0) == 1);
            SetDropdownValue(cloudTierDropdown, PlayerPrefs.GetInt("Settings_CloudTier", 2));
            // A missing key defaults to dropdown index 3, the Medium256 resolution; the stored
            // value is clamped to 0–5 to match the six options, with 0 meaning off.
            int savedCloudShadowResolution = PlayerPrefs.GetInt("Settings_CloudShadowsTier", CloudShadowResolutionToDropdownValue(VolumetricClouds.CloudShadowResolution.Medium256));
            SetDropdownValue(cloudShadowsDropdown, Mathf.Clamp(savedCloudShadowResolution, 0, 5));
            return;
        }

        // The preset's values go through the same coupling clamp as at apply time, so the UI shows
        // what will actually render.
        GraphicsResolvedSettings resolvedFromPreset = ClampCoupledSettings(GraphicsPresetTable.Resolve(preset));
        ApplyResolvedSettingsToUI(resolvedFromPreset);
    }

    private void SaveAllToPrefsFromUI()
    {
        SaveAudioToPrefsFromUI();
        SaveControllerToPrefsFromUI();
        SaveGraphicsToPrefsFromUI();
    }

    private void SaveAudioToPrefsFromUI()
    {
        // Each key is written only when its control exists; otherwise the stored value is left as
        // it was.
        if (masterSlider) PlayerPrefs.SetInt("Settings_MasterVolume", ClampVolumeInt(masterSlider.value));
        if (sfxSlider) PlayerPrefs.SetInt("Settings_SFXVolume", ClampVolumeInt(sfxSlider.value));
        if (musicSlider) PlayerPrefs.SetInt("Settings_MusicVolume", ClampVolumeInt(musicSlider.value));
    }

    private void SaveControllerToPrefsFromUI()
    {
        int useGyroInt = (useGyroToggle && useGyroToggle.isOn) ? 1 : 0;
        int invertInt = (invertYAxisToggle && invertYAxisToggle.isOn) ? 1 : 0;

        // If a slider is missing, 0.5 is written, while the loaders and the input apply step fall
        // back to 0.45 when the key is absent.
        float gyro01 = gyroSlider ? Mathf.Clamp01(gyroSlider.value) : 0.5f;
        float stick01 = stickSlider ? Mathf.Clamp01(stickSlider.value) : 0.5f;

        PlayerPrefs.SetInt("Settings_UseGyro", useGyroInt);
        PlayerPrefs.SetInt("Settings_InvertYAxis", invertInt);

        PlayerPrefs.SetFloat("Settings_GyroSensitivity", gyro01);
        PlayerPrefs.SetFloat("Settings_StickSensitivity", stick01);
    }

    private void SaveGraphicsToPrefsFromUI()
    {
        // Runs before anything is written, so the saved values already obey the bloom/flare
        // coupling; a flare value forced here also switches the preset dropdown to Custom, and the
        // saved preset index reflects that.
        EnforceCoupledGraphicsRulesInUI();

        if (graphicsPresetDropdown) PlayerPrefs.SetInt("Settings_GraphicsPreset", graphicsPresetDropdown.value);
        if (globalShadowsToggle) PlayerPrefs.SetInt("Settings_GlobalShadows", globalShadowsToggle.isOn ? 1 : 0);
        if (hdrToggle) PlayerPrefs.SetInt("Settings_HDR", hdrToggle.isOn ? 1 : 0);
        if (antiAliasingDropdown) PlayerPrefs.SetInt("Settings_AntiAliasing", antiAliasingDropdown.value);
        if (renderScaleSlider) PlayerPrefs.SetFloat("Settings_RenderScale", renderScaleSlider.value);
        if (bloomDropdown) PlayerPrefs.SetInt("Settings_BloomTier", bloomDropdown.value);
        if (motionBlurDropdown) PlayerPrefs.SetInt("Settings_MotionBlurTier", motionBlurDropdown.value);
        if (lensFlareDropdown) PlayerPrefs.SetInt("Settings_LensFlareTier", lensFlareDropdown.value);
        if (vignetteToggle) PlayerPrefs.SetInt("Settings_Vignette", vignetteToggle.isOn ? 1 : 0);
        if (chromaticAberrationToggle) PlayerPrefs.SetInt("Settings_ChromaticAberration", chromaticAberrationToggle.isOn ? 1 : 0);
        if (lensDistortionToggle) PlayerPrefs.SetInt("Settings_LensDistortion", lensDistortionToggle.isOn ? 1 : 0);
        if (paniniToggle) PlayerPrefs.SetInt("Settings_Panini", paniniToggle.isOn ? 1 : 0);
        if (colorAdjustmentsToggle) PlayerPrefs.SetInt("Settings_ColorAdjustments", colorAdjustmentsToggle.isOn ? 1 : 0);
        if (filmGrainToggle) PlayerPrefs.SetInt("Settings_FilmGrain", filmGrainToggle.isOn ? 1 : 0);
        if (cloudTierDropdown) PlayerPrefs.SetInt("Settings_CloudTier", cloudTierDropdown.value);
        if (cloudShadowsDropdown) PlayerPrefs.SetInt("Settings_CloudShadowsTier", cloudShadowsDropdown.value);
        // The margin is rounded and clamped the same way as in OnUIMarginChanged, so both paths
        // store the same int.
        if (uiMarginSlider) PlayerPrefs.SetInt("PrefUIMargin", Mathf.Clamp(Mathf.RoundToInt(uiMarginSlider.value), 0, 100));
    }


    /// <summary>
    /// Rounds then clamps, for example 72.6 → 73 and 104 → 100, so slider noise and out-of-range
    /// values are stored as whole percentages.
    /// </summary>
    private static int ClampVolumeInt(float sliderValue)
    {
        int rounded = Mathf.RoundToInt(sliderValue);
        return Mathf.Clamp(rounded, 0, 100);
    }

    /// <summary>
    /// The PlayerPrefs write happens on every change, whether or not audio is applied immediately;
    /// only the apply event depends on the flag.
    /// </summary>
    private void OnMasterChanged(float value)
    {
        PlayerPrefs.SetInt("Settings_MasterVolume", ClampVolumeInt(value));
        UpdateAudioValueLabels();
        RaiseClick();
        if (applyAudioImmediately) RaiseApplyAudio();
    }

    private void OnSfxChanged(float value)
    {
        PlayerPrefs.SetInt("Settings_SFXVolume", ClampVolumeInt(value));
        UpdateAudioValueLabels();
        RaiseClick();
        if (applyAudioImmediately) RaiseApplyAudio();
    }

    private void OnMusicChanged(float value)
    {
        PlayerPrefs.SetInt("Settings_MusicVolume", ClampVolumeInt(value));
        UpdateAudioValueLabels();
        RaiseClick();
        if (applyAudioImmediately) RaiseApplyAudio();
    }

    /// <summary>
    /// Gyro and invert changes only play a click; they stay in the controls until Apply &amp; Close
    /// saves them and hands them to the input targets.
    /// </summary>
    private void OnUseGyroChanged(bool value)
    {
        RaiseClick();
    }

    private void OnInvertYAxisChanged(bool value)
    {
        RaiseClick();
    }

    private void OnGyroSensitivityChanged(float value)
    {
        UpdateControllerValueLabels();
        RaiseClick();
    }

    private void OnStickSensitivityChanged(float value)
    {
        UpdateControllerValueLabels();
        RaiseClick();
    }

    /// <summary>
    /// The click is raised before the suppression check, so a switch to Custom made by code still
    /// plays one. Picking Custom keeps the current detail values; any other preset overwrites the
    /// detail controls from the preset table, with handlers suppressed so the overwrite does not
    /// flip the preset back to Custom.
    /// </summary>
    private void OnGraphicsPresetChanged(int value)
    {
        RaiseClick();
        if (suppressGraphicsChangeHandlers) return;

        GraphicsPreset preset = (GraphicsPreset)value;
        if (preset == GraphicsPreset.Custom) return;

        GraphicsResolvedSettings resolved = ClampCoupledSettings(GraphicsPresetTable.Resolve(preset));
        ApplyResolvedSettingsToUI(resolved);
    }

    private void OnGlobalShadowsChanged(bool value)
    {
        RaiseClick();
        // Cloud shadows are only editable while global shadows are on; the dropdown's value is
        // left alone here and cleared later by ClampCoupledSettings when resolving for apply.
        if (cloudShadowsDropdown) cloudShadowsDropdown.interactable = globalShadowsToggle && globalShadowsToggle.isOn;
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnHdrChanged(bool value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnAntiAliasingChanged(int value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnRenderScaleChanged(float value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
        UpdateSliderDecimalLabel(renderScaleSlider, renderScaleValueText);
    }

    /// <summary>
    /// Unlike the other graphics controls, the margin is saved and flushed at once and applied
    /// live. Example: slider 37.6 → 38 stored → t 0.38 passed to the safe-area layout. Closing
    /// without saving does not undo it.
    /// </summary>
    private void OnUIMarginChanged(float value)
    {
        int pct = Mathf.Clamp(Mathf.RoundToInt(value), 0, 100);
        PlayerPrefs.SetInt("PrefUIMargin", pct);
        PlayerPrefs.Save();

        UpdateSliderPercentLabel(uiMarginSlider, uiMarginValueText);
        ApplyUIMarginToSafeAreaTargets(pct / 100f);
        RaiseClick();
    }

    /// <summary>
    /// Bloom drives the lens-flare rule, so the coupling is applied right after the preset switch.
    /// </summary>
    private void OnBloomChanged(int value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
        EnforceCoupledGraphicsRulesInUI();
    }

    private void OnMotionBlurChanged(int value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnLensFlareChanged(int value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
        EnforceCoupledGraphicsRulesInUI();
    }

    private void OnVignetteChanged(bool value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnChromaticAberrationChanged(bool value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
        EnforceCoupledGraphicsRulesInUI();
    }

    private void OnLensDistortionChanged(bool value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnPaniniChanged(bool value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnColorAdjustmentsChanged(bool value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnFilmGrainChanged(bool value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnCloudTierChanged(int value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    private void OnCloudShadowsChanged(int value)
    {
        RaiseClick();
        SwitchGraphicsPresetToCustomIfNeeded();
    }

    /// <summary>
    /// Volume and UI margin use whole numbers 0–100, the sensitivities 0.1–1 and render scale
    /// 0.8–1.2; the load and save code assumes these ranges.
    /// </summary>
    private void ConfigureSliderRanges()
    {
        ConfigureSliderRange(masterSlider, 0f, 100f, isInt: true);
        ConfigureSliderRange(sfxSlider, 0f, 100f, isInt: true);
        ConfigureSliderRange(musicSlider, 0f, 100f, isInt: true);

        ConfigureSliderRange(gyroSlider, 0.1f, 1f, isInt: false);
        ConfigureSliderRange(stickSlider, 0.1f, 1f, isInt: false);

        ConfigureSliderRange(renderScaleSlider, 0.8f, 1.2f, isInt: false);
        ConfigureSliderRange(uiMarginSlider, 0f, 100f, isInt: true);
    }

    private static void ConfigureSliderRange(Slider slider, float min, float max, bool isInt = false)
    {
        if (!slider) return;

        slider.minValue = min;
        slider.maxValue = max;
        slider.wholeNumbers = isInt;
    }

    private void UpdateAudioValueLabels()
    {
        UpdateSliderPercentLabel(masterSlider, masterValueText);
        UpdateSliderPercentLabel(sfxSlider, sfxValueText);
        UpdateSliderPercentLabel(musicSlider, musicValueText);
    }

    private void UpdateControllerValueLabels()
    {
        UpdateSliderDecimalLabel(gyroSlider, gyroValueText);
        UpdateSliderDecimalLabel(stickSlider, stickValueText);
    }

    /// <summary>
    /// Shows the rounded value with no percent sign, for example 72.6 → "73"; a missing slider
    /// blanks the label.
    /// </summary>
    private static void UpdateSliderPercentLabel(Slider slider, TMP_Text label)
    {
        if (!label) return;
        if (!slider)
        {
            label.text = string.Empty;
            return;
        }

        label.text = Mathf.RoundToInt(slider.value).ToString();
    }

    private static void UpdateSliderDecimalLabel(Slider slider, TMP_Text label)
    {
        if (!label) return;
        if (!slider)
        {
            label.text = string.Empty;
            return;
        }

        // Always two decimals, for example 0.456 → "0.46"; the format uses the current culture, so
        // the decimal separator follows the device locale.
        label.text = slider.value.ToString("0.00");
    }

    /// <summary>
    /// Gyro settings go to the mobile input handler and stick sensitivity and inversion go to the
    /// scene manager's current player; each half is skipped when its target is missing, so values
    /// saved without a player are only applied on a later save.
    /// </summary>
    private void ApplyInputFromPrefsIfPossible()
    {
        if (mobileInputHandler)
        {
            bool useGyro = PlayerPrefs.GetInt("Settings_UseGyro", 0) == 1;
            float gyro01 = Mathf.Clamp01(PlayerPrefs.GetFloat("Settings_GyroSensitivity", 0.45f));

            mobileInputHandler.SetUseGyro(useGyro);
            mobileInputHandler.SetGyroSensitivity01(gyro01);
        }

        if (sceneManager && sceneManager.player)
        {
            float stick01 = Mathf.Clamp01(PlayerPrefs.GetFloat("Settings_StickSensitivity", 0.45f));
            bool invert = PlayerPrefs.GetInt("Settings_InvertYAxis", 0) == 1;

            sceneManager.player.SetStickSensitivity01(stick01);
            sceneManager.player.SetInvertYAxis(invert);
        }
    }

    /// <summary>
    /// Mirrors ClampCoupledSettings on the live controls. Bloom None or Low forces flare Off and
    /// locks the flare dropdown; Medium bloom lowers a High flare to Low; bloom above Low unlocks
    /// it. Needs both dropdowns, or nothing is checked.
    /// </summary>
    private void EnforceCoupledGraphicsRulesInUI()
    {
        if (!bloomDropdown || !lensFlareDropdown) return;

        BloomTier bloomTier = (BloomTier)bloomDropdown.value;
        LensFlareTier flareTier = (LensFlareTier)lensFlareDropdown.value;

        if (bloomTier == BloomTier.None || bloomTier == BloomTier.Low)
        {
            // Setting the value fires OnLensFlareChanged, which re-enters this method once; that
            // pass finds the value already allowed and changes nothing more.
            if (lensFlareDropdown.value != (int)LensFlareTier.Off) lensFlareDropdown.value = (int)LensFlareTier.Off;
            lensFlareDropdown.interactable = false;
        }
        else
        {
            lensFlareDropdown.interactable = true;
            if (bloomTier == BloomTier.Medium && flareTier == LensFlareTier.High) lensFlareDropdown.value = (int)LensFlareTier.Low;
        }

        // Only the editable state is synced here; the cloud shadow value itself is cleared for
        // apply by ClampCoupledSettings, not in the UI.
        if (cloudShadowsDropdown && globalShadowsToggle) cloudShadowsDropdown.interactable = globalShadowsToggle.isOn;
    }

    private void ApplyUIMarginToSafeAreaTargetsFromPrefs()
    {
        int pct = Mathf.Clamp(PlayerPrefs.GetInt("PrefUIMargin", 0), 0, 100);
        ApplyUIMarginToSafeAreaTargets(pct / 100f);
    }

    /// <summary>
    /// Insets each target by the screen safe area, widening left and right by up to 10% of the safe
    /// width; top and bottom use the safe area alone. Example: a 2400-wide screen with safe x
    /// 100–2300 and t 0.5 gives extra 2200 × 0.05 = 110, so left and right insets are both 210.
    /// Offsets are written as screen pixels straight into the rect's offsets.
    /// </summary>
    private void ApplyUIMarginToSafeAreaTargets(float t)
    {
        if (safeAreaTargets == null || safeAreaTargets.Length == 0) return;

        Rect safe = Screen.safeArea;
        // Screen size is at least 1 so the right and top insets are measured from a non-zero
        // screen size.
        float screenW = Mathf.Max(Screen.width, 1f);
        float screenH = Mathf.Max(Screen.height, 1f);

        float safeLeft = safe.xMin;
        float safeRight = screenW - safe.xMax;
        float safeBottom = safe.yMin;
        float safeTop = screenH - safe.yMax;

        float marginHorizontal = Mathf.Clamp01(t) * 0.10f;
        float extraHorizontal = safe.width * marginHorizontal;

        float left = safeLeft + extraHorizontal;
        float right = safeRight + extraHorizontal;
        float bottom = safeBottom;
        float top = safeTop;

        for (int i = 0; i < safeAreaTargets.Length; i++)
        {
            RectTransform rt = safeAreaTargets[i];
            if (!rt) continue;

            rt.offsetMin = new Vector2(left, bottom);
            rt.offsetMax = new Vector2(-right, -top);
        }
    }

    /// <summary>
    /// Flips the preset dropdown to Custom when a detail control is edited by hand. It does nothing
    /// while handlers are suppressed, which is how preset application and loading set details
    /// without losing the preset.
    /// </summary>
    private void SwitchGraphicsPresetToCustomIfNeeded()
    {
        if (suppressGraphicsChangeHandlers || !graphicsPresetDropdown) return;
        if (graphicsPresetDropdown.value == (int)GraphicsPreset.Custom) return;

        // Suppressed so OnGraphicsPresetChanged returns before reapplying anything; otherwise the
        // Custom switch would run through the preset path.
        suppressGraphicsChangeHandlers = true;
        graphicsPresetDropdown.value = (int)GraphicsPreset.Custom;
        suppressGraphicsChangeHandlers = false;
    }

    private void AutoPopulateGraphicsDropdowns()
    {
        SetDropdownOptions(graphicsPresetDropdown,
            "Very Low",
            "Low",
            "Medium",
            "High",
            "Very High",
            "Custom");

        SetDropdownOptions(antiAliasingDropdown,
            "None",
            "FXAA",
            "MSAA 2x",
            "MSAA 4x",
            "MSAA 8x");

        SetDropdownOptions(bloomDropdown,
            "None",
            "Low",
            "Medium",
            "High");

        SetDropdownOptions(motionBlurDropdown,
            "Off",
            "Low",
            "Medium",
            "High");

        SetDropdownOptions(lensFlareDropdown,
            "Off",
            "Low",
            "Medium",
            "High");

        SetDropdownOptions(cloudTierDropdown,
            "Off",
            "Low",
            "Medium",
            "High",
            "Very High");

        // Index 0 is Off and 1–5 are the cloud shadow resolutions, matching the two conversion
        // methods below.
        SetDropdownOptions(cloudShadowsDropdown,
            "Off",
            "Very Low",
            "Low",
            "Medium",
            "High",
            "Very High");
    }

    private static void SetDropdownOptions(TMP_Dropdown dropdown, params string[] options)
    {
        if (!dropdown) return;

        dropdown.ClearOptions();

        var list = new System.Collections.Generic.List<TMP_Dropdown.OptionData>(options.Length);
        for (int i = 0; i < options.Length; i++) list.Add(new TMP_Dropdown.OptionData(options[i]));

        dropdown.AddOptions(list);
    }

    private static void SetDropdownValue(TMP_Dropdown dropdown, int value)
    {
        if (!dropdown) return;
        // Out-of-range stored values are clamped to the available options, for example 9 on a
        // four-option dropdown becomes 3; an empty dropdown gets 0.
        dropdown.value = Mathf.Clamp(value, 0, Mathf.Max(0, dropdown.options.Count - 1));
    }

    private static void SetToggleValue(Toggle toggle, bool value)
    {
        if (toggle) toggle.isOn = value;
    }

    /// <summary>
    /// Turns a resolution into dropdown index 1–5; index 0 is kept for Off and is never returned,
    /// and unknown values fall back to 3.
    /// </summary>
    private static int CloudShadowResolutionToDropdownValue(VolumetricClouds.CloudShadowResolution resolution)
    {
        return resolution switch
        {
            VolumetricClouds.CloudShadowResolution.VeryLow64 => 1,
            VolumetricClouds.CloudShadowResolution.Low128 => 2,
            VolumetricClouds.CloudShadowResolution.Medium256 => 3,
            VolumetricClouds.CloudShadowResolution.High512 => 4,
            VolumetricClouds.CloudShadowResolution.Ultra1024 => 5,
            _ => 3,
        };
    }

    /// <summary>
    /// Any index of 1 or below, 0 included, maps to VeryLow64, and anything above 4 maps to
    /// Ultra1024; callers decide on/off from the index separately, since 0 still yields a
    /// resolution here.
    /// </summary>
    private static VolumetricClouds.CloudShadowResolution DropdownValueToCloudShadowResolution(int dropdownValue)
    {
        return dropdownValue switch
        {
            <= 1 => VolumetricClouds.CloudShadowResolution.VeryLow64,
            2 => VolumetricClouds.CloudShadowResolution.Low128,
            3 => VolumetricClouds.CloudShadowResolution.Medium256,
            4 => VolumetricClouds.CloudShadowResolution.High512,
            _ => VolumetricClouds.CloudShadowResolution.Ultra1024,
        };
    }

    /// <summary>
    /// Writes a full resolved set into the detail controls under suppression, so none of the writes
    /// flips the preset to Custom. Cloud shadows show index 0 when off, otherwise the index for
    /// their resolution.
    /// </summary>
    private void ApplyResolvedSettingsToUI(GraphicsResolvedSettings s)
    {
        suppressGraphicsChangeHandlers = true;

        SetToggleValue(globalShadowsToggle, s.GlobalShadowsOn);
        SetToggleValue(vignetteToggle, s.VignetteOn);
        SetToggleValue(chromaticAberrationToggle, s.ChromaticAberrationOn);
        SetToggleValue(lensDistortionToggle, s.LensDistortionOn);
        SetToggleValue(paniniToggle, s.PaniniOn);
        SetToggleValue(colorAdjustmentsToggle, s.ColorAdjustmentsOn);
        SetToggleValue(filmGrainToggle, s.FilmGrainOn);

        SetDropdownValue(bloomDropdown, (int)s.BloomTier);
        SetDropdownValue(motionBlurDropdown, (int)s.MotionBlurTier);
        SetDropdownValue(lensFlareDropdown, (int)s.LensFlareTier);
        SetDropdownValue(cloudTierDropdown, (int)s.CloudTier);
        SetDropdownValue(cloudShadowsDropdown, s.CloudShadowsOn ? CloudShadowResolutionToDropdownValue(s.CloudShadowsResolution) : 0);

        suppressGraphicsChangeHandlers = false;
    }

    /// <summary>
    /// Builds the settings that will render: a preset uses the preset table, Custom starts from the
    /// defaults and overrides each detail from its key. Both paths end in the coupling clamp, so
    /// the stored flare and cloud shadow keys are never applied unchecked.
    /// </summary>
    private GraphicsResolvedSettings ResolveGraphicsFromPrefs()
    {
        GraphicsPreset preset = (GraphicsPreset)PlayerPrefs.GetInt("Settings_GraphicsPreset", 2);

        if (preset != GraphicsPreset.Custom)
        {
            return ClampCoupledSettings(GraphicsPresetTable.Resolve(preset));
        }

        GraphicsResolvedSettings s = GraphicsResolvedSettings.Default;
        s.Preset = preset;
        s.BloomTier = (BloomTier)PlayerPrefs.GetInt("Settings_BloomTier", 2);
        s.MotionBlurTier = (MotionBlurTier)PlayerPrefs.GetInt("Settings_MotionBlurTier", 2);
        s.LensFlareTier = (LensFlareTier)PlayerPrefs.GetInt("Settings_LensFlareTier", 1);
        s.GlobalShadowsOn = PlayerPrefs.GetInt("Settings_GlobalShadows", 1) == 1;
        s.VignetteOn = PlayerPrefs.GetInt("Settings_Vignette", 1) == 1;
        s.ChromaticAberrationOn = PlayerPrefs.GetInt("Settings_ChromaticAberration", 0) == 1;
        s.LensDistortionOn = PlayerPrefs.GetInt("Settings_LensDistortion", 0) == 1;
        s.PaniniOn = PlayerPrefs.GetInt("Settings_Panini", 0) == 1;
        s.ColorAdjustmentsOn = PlayerPrefs.GetInt("Settings_ColorAdjustments", 1) == 1;
        s.FilmGrainOn = PlayerPrefs.GetInt("Settings_FilmGrain", 0) == 1;
        s.CloudTier = (CloudTier)PlayerPrefs.GetInt("Settings_CloudTier", 2);
        int cloudShadowsTier = Mathf.Clamp(
            PlayerPrefs.GetInt("Settings_CloudShadowsTier", CloudShadowResolutionToDropdownValue(VolumetricClouds.CloudShadowResolution.Medium256)),
            0,
            5);
        // Index 0 means off; the resolution is still derived but ignored while CloudShadowsOn is
        // false.
        s.CloudShadowsOn = cloudShadowsTier > 0;
        s.CloudShadowsResolution = DropdownValueToCloudShadowResolution(cloudShadowsTier);

        return ClampCoupledSettings(s);
    }

    /// <summary>
    /// Works on a struct copy and returns it. Bloom None or Low turns flare Off; Medium bloom with
    /// High flare becomes Low flare, for example (Medium, High) → (Medium, Low); shadows off forces
    /// cloud shadows off.
    /// </summary>
    private static GraphicsResolvedSettings ClampCoupledSettings(GraphicsResolvedSettings s)
    {
        if (s.BloomTier == BloomTier.None || s.BloomTier == BloomTier.Low)
        {
            s.LensFlareTier = LensFlareTier.Off;
        }
        else if (s.BloomTier == BloomTier.Medium && s.LensFlareTier == LensFlareTier.High)
        {
            s.LensFlareTier = LensFlareTier.Low;
        }

        if (!s.GlobalShadowsOn) s.CloudShadowsOn = false;

        return s;
    }

    /// <summary>
    /// Finds the camera and volume first and stops with a warning if either is missing; in that
    /// case HDR, anti-aliasing and render scale are not applied either. Camera settings come first,
    /// then each volume override in turn.
    /// </summary>
    private void ApplyGraphicsFromPrefs()
    {
        ResolveGraphicsDependenciesIfNeeded();

        if (!targetCamera)
        {
            if (logGraphicsWarnings) Debug.LogWarning("[SettingsPanelController] No target camera for graphics apply.");
            return;
        }

        if (!globalVolume || !globalVolume.profile)
        {
            if (logGraphicsWarnings) Debug.LogWarning("[SettingsPanelController] Missing global volume/profile for graphics apply.");
            return;
        }

        GraphicsResolvedSettings resolved = ResolveGraphicsFromPrefs();

        ApplyHdr(targetCamera);
        ApplyAntiAliasing();
        ApplyRenderScale();
        ApplyCameraPostProcessingToggle(resolved);

        VolumeProfile profile = globalVolume.profile;

        ApplyGlobalShadows(profile, resolved);
        ApplyBloom(profile, resolved);
        ApplyMotionBlur(profile, resolved);
        ApplySimpleToggles(profile, resolved);
        ApplyScreenSpaceLensFlare(profile, resolved);
        ApplyVolumetricClouds(profile, resolved);
        ApplyVolumetricCloudShadows(profile, resolved);
    }

    private void ResolveGraphicsDependenciesIfNeeded()
    {
        // FindAnyObjectByType returns whichever Volume it finds first, which need not be a global
        // one.
        if (!globalVolume) globalVolume = FindAnyObjectByType<Volume>();
        if (!targetCamera) targetCamera = Camera.main ? Camera.main : FindAnyObjectByType<Camera>();

        // Refreshed on every apply so the camera data matches the current target camera.
        if (targetCamera) cachedCamData = targetCamera.GetComponent<UniversalAdditionalCameraData>();
    }

    private void ApplyHdr(Camera cam)
    {
        cam.allowHDR = PlayerPrefs.GetInt("Settings_HDR", 1) == 1;
    }

    private void ApplyAntiAliasing()
    {
        // The stored dropdown index is cast to the mode enum, so the enum order must match the
        // dropdown order.
        int modeInt = PlayerPrefs.GetInt("Settings_AntiAliasing", 1);
        AntiAliasingModeSetting mode = (AntiAliasingModeSetting)modeInt;

        if (!cachedCamData) return;

        // UniversalRenderPipeline.asset is the active pipeline asset, so the MSAA sample count set
        // here affects every camera rendering with it, while the FXAA choice applies only to the
        // target camera.
        UniversalRenderPipelineAsset urpAsset = UniversalRenderPipeline.asset;
        if (!urpAsset) return;

        if (mode == AntiAliasingModeSetting.None)
        {
            cachedCamData.antialiasing = AntialiasingMode.None;
            urpAsset.msaaSampleCount = 1;
            return;
        }

        if (mode == AntiAliasingModeSetting.Fxaa)
        {
            cachedCamData.antialiasing = AntialiasingMode.FastApproximateAntialiasing;
            urpAsset.msaaSampleCount = 1;
            return;
        }

        // For MSAA the camera's post-process anti-aliasing is turned off; any mode other than
        // Msaa4x and Msaa8x gets 2 samples.
        cachedCamData.antialiasing = AntialiasingMode.None;

        urpAsset.msaaSampleCount = mode switch
        {
            AntiAliasingModeSetting.Msaa8x => 8,
            AntiAliasingModeSetting.Msaa4x => 4,
            _ => 2
        };

    }

    private void ApplyRenderScale()
    {
        UniversalRenderPipelineAsset urpAsset = UniversalRenderPipeline.asset;
        if (!urpAsset) return;

        // The stored value is used as is; only the slider range limits it to 0.8–1.2.
        urpAsset.renderScale = PlayerPrefs.GetFloat("Settings_RenderScale", 1.0f);
    }

    private void ApplyCameraPostProcessingToggle(GraphicsResolvedSettings s)
    {
        if (!cachedCamData) return;
        cachedCamData.renderPostProcessing = s.Preset != GraphicsPreset.NoPostProcessing;
    }

    private void ApplyGlobalShadows(VolumeProfile profile, GraphicsResolvedSettings s)
    {
        // Shadow rendering is turned on or off per camera; clouds also lose their shadows here,
        // and ApplyVolumetricCloudShadows reaches the same result later from the same settings.
        if (cachedCamData) cachedCamData.renderShadows = s.GlobalShadowsOn;

        if (!s.GlobalShadowsOn && profile.TryGet<VolumetricClouds>(out var clouds))
        {
            clouds.shadows.value = false;
        }
    }

    private void ApplyBloom(VolumeProfile profile, GraphicsResolvedSettings s)
    {
        // Each volume step does nothing if the profile lacks the override, so profiles may leave
        // some out.
        if (!profile.TryGet<Bloom>(out var bloom)) return;

        if (s.BloomTier == BloomTier.None || s.Preset == GraphicsPreset.NoPostProcessing)
        {
            bloom.active = false;
            return;
        }

        bloom.active = true;
        bloom.highQualityFiltering.value = s.BloomTier != BloomTier.Low;
        // High uses 4 iterations, Medium 3 and Low 2; Low also drops high-quality filtering.
        bloom.maxIterations.value = (s.BloomTier == BloomTier.High) ? 4 : (s.BloomTier == BloomTier.Medium ? 3 : 2);
    }

    private void ApplyMotionBlur(VolumeProfile profile, GraphicsResolvedSettings s)
    {
        if (!profile.TryGet<MotionBlur>(out var mb)) return;

        if (s.MotionBlurTier == MotionBlurTier.Off || s.Preset == GraphicsPreset.NoPostProcessing)
        {
            mb.active = false;
            return;
        }

        mb.active = true;
        mb.quality.value = s.MotionBlurTier switch
        {
            MotionBlurTier.Low => MotionBlurQuality.Low,
            MotionBlurTier.Medium => MotionBlurQuality.Medium,
            _ => MotionBlurQuality.High
        };
    }

    /// <summary>
    /// With NoPostProcessing every simple override is disabled whatever its own flag; the out
    /// variables exist only so the generic type can be inferred.
    /// </summary>
    private void ApplySimpleToggles(VolumeProfile profile, GraphicsResolvedSettings s)
    {
        bool disableAll = s.Preset == GraphicsPreset.NoPostProcessing;

        ApplyActive(profile, out Vignette vignette, !disableAll && s.VignetteOn);
        ApplyActive(profile, out ChromaticAberration ca, !disableAll && s.ChromaticAberrationOn);
        ApplyActive(profile, out LensDistortion lens, !disableAll && s.LensDistortionOn);
        ApplyActive(profile, out PaniniProjection panini, !disableAll && s.PaniniOn);
        ApplyActive(profile, out ColorAdjustments color, !disableAll && s.ColorAdjustmentsOn);
        ApplyActive(profile, out FilmGrain grain, !disableAll && s.FilmGrainOn);
    }

    private void ApplyScreenSpaceLensFlare(VolumeProfile profile, GraphicsResolvedSettings s)
    {
        if (!profile.TryGet<ScreenSpaceLensFlare>(out var flare)) return;

        if (s.Preset == GraphicsPreset.NoPostProcessing || s.LensFlareTier == LensFlareTier.Off)
        {
            flare.active = false;
            return;
        }

        flare.active = true;

        // Low renders 1 sample at eighth resolution, Medium 2 at quarter, and any other active
        // tier 3 at half.
        if (s.LensFlareTier == LensFlareTier.Low)
        {
            flare.samples.value = 1;
            flare.resolution.value = ScreenSpaceLensFlareResolution.Eighth;
        }
        else if (s.LensFlareTier == LensFlareTier.Medium)
        {
            flare.samples.value = 2;
            flare.resolution.value = ScreenSpaceLensFlareResolution.Quarter;
        }
        else
        {
            flare.samples.value = 3;
            flare.resolution.value = ScreenSpaceLensFlareResolution.Half;
        }

        // The flare's own chromatic aberration follows the chromatic aberration setting: 0.5 when
        // on, 0 when off.
        flare.chromaticAbberationIntensity.value = s.ChromaticAberrationOn ? 0.5f : 0f;
    }

    private void ApplyVolumetricClouds(VolumeProfile profile, GraphicsResolvedSettings s)
    {
        if (!profile.TryGet<VolumetricClouds>(out var clouds)) return;

        if (s.CloudTier == CloudTier.Off || s.Preset == GraphicsPreset.NoPostProcessing)
        {
            clouds.active = false;
            return;
        }

        clouds.active = true;

        // Steps grow with tier; for example Medium gives 16 primary steps, 4 light steps and a
        // temporal factor of 0.05, and any active tier below Medium gets 12, 2 and 0.
        int primarySteps = s.CloudTier == CloudTier.VeryHigh ? 32 :
                           s.CloudTier == CloudTier.High ? 24 :
                           s.CloudTier == CloudTier.Medium ? 16 : 12;

        int lightSteps = s.CloudTier == CloudTier.VeryHigh ? 8 :
                         s.CloudTier == CloudTier.High ? 6 :
                         s.CloudTier == CloudTier.Medium ? 4 : 2;

        float taaFactor = s.CloudTier == CloudTier.VeryHigh ? 0.12f :
                          s.CloudTier == CloudTier.High ? 0.10f :
                          s.CloudTier == CloudTier.Medium ? 0.05f : 0f;

        // Perceptual blending is written as 1 or 0 and is off only for the Low tier.
        bool blending = s.CloudTier != CloudTier.Low;

        clouds.numPrimarySteps.value = primarySteps;
        clouds.numLightSteps.value = lightSteps;
        clouds.temporalAccumulationFactor.value = taaFactor;
        clouds.perceptualBlending.value = blending ? 1f : 0f;
    }

    private void ApplyVolumetricCloudShadows(VolumeProfile profile, GraphicsResolvedSettings s)
    {
        if (!profile.TryGet<VolumetricClouds>(out var clouds)) return;

        // Cloud shadows need post-processing, clouds not Off, global shadows and cloud shadows all
        // on; if any fails, shadows are forced off and the resolution is left unchanged.
        bool allowed = s.Preset != GraphicsPreset.NoPostProcessing &&
                       s.CloudTier != CloudTier.Off &&
                       s.GlobalShadowsOn &&
                       s.CloudShadowsOn;

        if (!allowed)
        {
            clouds.shadows.value = false;
            return;
        }

        clouds.shadows.value = true;
        clouds.shadowResolution.value = s.CloudShadowsResolution;
    }

    private static void ApplyActive<T>(VolumeProfile profile, out T component, bool enabled)
        where T : VolumeComponent
    {
        // If the override is missing, component stays null and nothing is changed.
        if (!profile.TryGet(out component)) return;
        component.active = enabled;
    }

    private void RaiseApplyAudio()
    {
        if (applyAudioSettingsEvent) applyAudioSettingsEvent.RaiseEvent();
    }

    private void RaiseClick()
    {
        // Muted while OpenSettings loads values, since those value changes are not user actions.
        if (suppressClickSfx) return;
        if (clickEvent) clickEvent.RaiseEvent();
    }

    private void RaisePopupOpen()
    {
        if (popupOpenEvent) popupOpenEvent.RaiseEvent();
    }

    private void RaisePopupClose()
    {
        if (popupCloseEvent) popupCloseEvent.RaiseEvent();
    }

    private void RaiseTabSwitch()
    {
        if (tabSwitchEvent) tabSwitchEvent.RaiseEvent();
    }

    /// <summary>
    /// Logs an error for missing core panel and audio/controller references and a warning for
    /// missing tab references, once per instance and only when logging is enabled; the close button
    /// and graphics controls are not part of this check.
    /// </summary>
    private void LogMissingUIOnceIfNeeded()
    {
        if (!logMissingReferences) return;
        if (hasLoggedMissingUI) return;

        bool coreMissing =
            !settingsPanel ||
            !openSettingsButton ||
            !applyAndCloseButton ||
            !masterSlider ||
            !sfxSlider ||
            !musicSlider ||
            !useGyroToggle ||
            !invertYAxisToggle ||
            !gyroSlider ||
            !stickSlider;

        bool tabsMissing =
            !underlineRect ||
            !audioTab.Button ||
            !controllerTab.Button ||
            !graphicsTab.Button ||
            !advancedTab.Button ||
            !audioTabContent ||
            !controllerTabContent ||
            !graphicsTabContent ||
            !advancedTabContent;

        if (!coreMissing && !tabsMissing) return;

        hasLoggedMissingUI = true;

        if (coreMissing) Debug.LogError("[SettingsPanelController] Missing core settings UI references (panel/buttons/sliders/toggles).");
        if (tabsMissing) Debug.LogWarning("[SettingsPanelController] Missing tab UI references (underline/tab buttons/content roots). Tab UI may be partially non-functional.");
    }


    /// <summary>
    /// Serializable so the inspector can fill the references, which are read through read-only
    /// properties. As a struct it is copied when passed to methods, which is harmless because only
    /// object references are read from it.
    /// </summary>
    [System.Serializable]
    private struct TabRefs
    {
        [Header("Core")]
        [SerializeField] private Button button;

        [Header("Visuals")]
        [SerializeField] private Image icon;
        [SerializeField] private TMP_Text text;

        [Tooltip("Background image behind icon + text.")]
        [SerializeField] private Image background;

        /// <summary>
        /// The highlight is faded by alpha in ApplyTabVisual, so it is never deactivated and stays
        /// in its layout.
        /// </summary>
        [Tooltip("Highlight image under the main icon/text area (use alpha; do not SetActive).")]
        [SerializeField] private Image highlight;

        [Tooltip("Anchor rect the underline snaps/slides to (usually an empty RectTransform under the tab).")]
        [SerializeField] private RectTransform underlineAnchor;

        public Button Button => button;
        public Image Icon => icon;
        public TMP_Text Text => text;

        public Image Background => background;
        public Image Highlight => highlight;

        public RectTransform UnderlineAnchor => underlineAnchor;
    }

    /// <summary>
    /// Explicit values keep each tab id fixed; GetTabRefs and SelectTab switch on these members.
    /// </summary>
    private enum SettingsTab
    {
        Audio = 0,
        Controller = 1,
        Graphics = 2,
        Advanced = 3
    }
}
