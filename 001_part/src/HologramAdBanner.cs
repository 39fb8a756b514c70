/*
 * Drives a two-panel hologram advert. It copies settings from an optional HologramAdProfile asset
 * into its own serialized fields, shows the landscape or portrait panel according to the layout,
 * and pushes every setting, sprite texture, UV rect and computed content rect into one
 * MaterialPropertyBlock on the active panel's renderer. Lifecycle calls, inspector edits, profile
 * validation events and the public setters all end in ApplyPanelPropertyBlock, which rebuilds the
 * block from scratch each time. In play mode Update advances three pieces of shared state: the
 * ambient glitch timer, a glitch boost that ramps up during a short hold and decays after it, and
 * an optional content visibility fade. RefreshLayout must run before the block can be applied,
 * because it chooses activePanelRenderer, and without that renderer nothing is written.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class HologramAdBanner : MonoBehaviour
{
    /// <summary>
    /// Seconds a triggered glitch keeps its target boost before decay starts. Each TriggerGlitch
    /// call resets the hold to this full value.
    /// </summary>
    private const float GlitchHoldDurationSeconds = 0.18f;
    /// <summary>
    /// Rise and fall rates are in boost units per second and are passed to Mathf.MoveTowards. At
    /// 7.5 a boost of 0.55 is reached in about 0.073 s, while decay at 3.25 takes about 0.17 s.
    /// </summary>
    private const float GlitchRiseSpeed = 7.5f;
    private const float GlitchFallSpeed = 3.25f;
    /// <summary>
    /// Border in the panel's local units, turned into a UV fraction by dividing it by the panel
    /// scale. It also serves as the 0.1 s floor for ambient glitch intervals.
    /// </summary>
    private const float LayoutBorder = 0.1f;

    /// <summary>
    /// When true, Awake and Reset copy the assigned profile over these fields. OnValidate and
    /// profile validation events copy it regardless of this flag.
    /// </summary>
    [SerializeField] private bool applyProfileOnAwake = true;
    /// <summary>
    /// Fraction of the available width (landscape) or height (portrait) given to the icon. It is
    /// capped so the icon region never exceeds the other axis.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float iconRegionRatio = 0.33f;
    /// <summary>
    /// Share of the text region given to the company name when a tagline is also present; the
    /// tagline gets the rest.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float companyNameRegionRatio = 0.6f;
    [SerializeField] private bool preserveIconAspect = true;
    [SerializeField] private bool preserveCompanyNameImageAspect = true;
    [SerializeField] private bool preserveTaglineImageAspect = true;

    /// <summary>
    /// Channel values above 1, as in these defaults, are passed to the shader unchanged.
    /// </summary>
    [Header("Palette")]
    [SerializeField] private Color primaryColor = new Color(0.12f, 0.85f, 1.35f, 1f);
    [SerializeField] private Color secondaryColor = new Color(0.8f, 0.95f, 1.6f, 1f);
    [SerializeField] private Color companyNameColor = new Color(0.88f, 0.97f, 1f, 1f);
    [SerializeField] private Color taglineColor = new Color(0.7f, 0.85f, 1f, 0.92f);
    [SerializeField] private Color iconColor = Color.white;
    [SerializeField] private Color backgroundImageColor = new Color(1f, 1f, 1f, 0.14f);
    /// <summary>
    /// Sent to the shader as _EmissionIntensity, and alphaMultiplier is sent as _GlobalAlpha, with
    /// no further scaling.
    /// </summary>
    [SerializeField, Min(0f)] private float emissionMultiplier = 2f;
    [SerializeField, Range(0f, 1f)] private float alphaMultiplier = 0.42f;

    [Header("Shader Settings")]
    [SerializeField, Min(0.25f)] private float fresnelPower = 3f;
    [SerializeField, Min(0f)] private float fresnelIntensity = 1.5f;
    [SerializeField, Min(4f)] private float scanlineDensity = 72f;
    [SerializeField] private float scanlineSpeed = 0.35f;
    [SerializeField, Range(0f, 1f)] private float scanlineStrength = 0.3f;
    [SerializeField, Min(0.01f)] private float noiseTiling = 2f;
    [SerializeField] private Vector2 noiseScrollDirection = new Vector2(0.12f, 0.85f);
    [SerializeField] private float noiseScrollSpeed = 0.2f;
    [SerializeField, Range(0f, 1f)] private float noiseDistortionAmount = 0.05f;
    [SerializeField] private float pulseSpeed = 0.8f;
    [SerializeField, Range(0f, 1f)] private float pulseIntensity = 0.12f;
    [SerializeField, Range(0.001f, 0.5f)] private float glitchFeather = 0.08f;
    [SerializeField, Min(0f)] private float backgroundIntensity = 1.45f;
    [SerializeField, Min(0f)] private float iconIntensity = 2.35f;
    [SerializeField, Min(0f)] private float companyNameIntensity = 2.75f;
    [SerializeField, Min(0f)] private float taglineIntensity = 2.1f;
    [SerializeField, Range(0f, 1f)] private float contentStability = 0.72f;
    [SerializeField, Range(0f, 1f)] private float contentScanlineStrength = 0.32f;
    [SerializeField, Min(0f)] private float contentScanlineContrast = 0.28f;
    [SerializeField, Range(0f, 1f)] private float contentVisibility = 1f;

    [Header("Animation")]
    [SerializeField] private bool randomizeAnimationPhase = true;
    /// <summary>
    /// Scales every TriggerGlitch intensity, so it is the boost that an intensity of 1 produces.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float defaultGlitchStrength = 0.55f;
    /// <summary>
    /// Seconds between ambient glitches, with the minimum in x and the maximum in y. An inverted
    /// pair is swapped when scheduling, and a maximum of zero or less disables ambient glitches.
    /// </summary>
    [SerializeField] private Vector2 ambientGlitchIntervalRange = new Vector2(6f, 14f);
    /// <summary>
    /// Intensity range passed to TriggerGlitch for ambient glitches. ClampSerializedValues keeps it
    /// inside 0 to 1.
    /// </summary>
    [SerializeField] private Vector2 ambientGlitchStrengthRange = new Vector2(0.45f, 0.9f);

    /// <summary>
    /// Property IDs are resolved once per type, so each block rebuild needs no string lookups. The
    /// names must match the shader's properties for the values to have any effect.
    /// </summary>
    private static readonly int BaseColorId = Shader.PropertyToID("_BaseColor");
    private static readonly int EdgeColorId = Shader.PropertyToID("_EdgeColor");
    private static readonly int EmissionIntensityId = Shader.PropertyToID("_EmissionIntensity");
    private static readonly int GlobalAlphaId = Shader.PropertyToID("_GlobalAlpha");
    private static readonly int FresnelPowerId = Shader.PropertyToID("_FresnelPower");
    private static readonly int FresnelIntensityId = Shader.PropertyToID("_FresnelIntensity");
    private static readonly int ScanlineDensityId = Shader.PropertyToID("_ScanlineDensity");
    private static readonly int ScanlineSpeedId = Shader.PropertyToID("_ScanlineSpeed");
    private static readonly int ScanlineStrengthId = Shader.PropertyToID("_ScanlineStrength");
    private static readonly int NoiseTilingId = Shader.PropertyToID("_NoiseTiling");
    private static readonly int NoiseScrollDirectionId = Shader.PropertyToID("_NoiseScrollDirection");
    private static readonly int NoiseScrollSpeedId = Shader.PropertyToID("_NoiseScrollSpeed");
    private static readonly int NoiseDistortionAmountId = Shader.PropertyToID("_NoiseDistortionAmount");
    private static readonly int BackgroundTexId = Shader.PropertyToID("_BackgroundTex");
    private static readonly int BackgroundColorId = Shader.PropertyToID("_BackgroundColor");
    private static readonly int BackgroundUvRectId = Shader.PropertyToID("_BackgroundUVRect");
    private static readonly int BackgroundRectId = Shader.PropertyToID("_BackgroundRect");
    private static readonly int IconTexId = Shader.PropertyToID("_IconTex");
    private static readonly int IconColorId = Shader.PropertyToID("_IconColor");
    private static readonly int IconUvRectId = Shader.PropertyToID("_IconUVRect");
    private static readonly int IconRectId = Shader.PropertyToID("_IconRect");
    private static readonly int CompanyNameTexId = Shader.PropertyToID("_CompanyNameTex");
    private static readonly int CompanyNameColorId = Shader.PropertyToID("_CompanyNameColor");
    private static readonly int CompanyNameUvRectId = Shader.PropertyToID("_CompanyNameUVRect");
    private static readonly int CompanyNameRectId = Shader.PropertyToID("_CompanyNameRect");
    private static readonly int TaglineTexId = Shader.PropertyToID("_TaglineTex");
    private static readonly int TaglineColorId = Shader.PropertyToID("_TaglineColor");
    private static readonly int TaglineUvRectId = Shader.PropertyToID("_TaglineUVRect");
    private static readonly int TaglineRectId = Shader.PropertyToID("_TaglineRect");
    private static readonly int BackgroundIntensityId = Shader.PropertyToID("_BackgroundIntensity");
    private static readonly int IconIntensityId = Shader.PropertyToID("_IconIntensity");
    private static readonly int CompanyNameIntensityId = Shader.PropertyToID("_CompanyNameIntensity");
    private static readonly int TaglineIntensityId = Shader.PropertyToID("_TaglineIntensity");
    private static readonly int ContentStabilityId = Shader.PropertyToID("_ContentStability");
    private static readonly int ContentScanlineStrengthId = Shader.PropertyToID("_ContentScanlineStrength");
    private static readonly int ContentScanlineContrastId = Shader.PropertyToID("_ContentScanlineContrast");
    private static readonly int ContentVisibilityId = Shader.PropertyToID("_ContentVisibility");
    private static readonly int PulseSpeedId = Shader.PropertyToID("_PulseSpeed");
    private static readonly int PulseIntensityId = Shader.PropertyToID("_PulseIntensity");
    private static readonly int GlitchCutoffId = Shader.PropertyToID("_GlitchCutoff");
    private static readonly int GlitchFeatherId = Shader.PropertyToID("_GlitchFeather");
    private static readonly int PhaseOffsetId = Shader.PropertyToID("_PhaseOffset");
    private static readonly int GlitchBoostId = Shader.PropertyToID("_GlitchBoost");

    /// <summary>
    /// Optional source of all visual settings. While a profile is assigned, its values overwrite
    /// the fields below on every inspector validation.
    /// </summary>
    [Header("Profile")]
    [SerializeField] private HologramAdProfile profile;

    /// <summary>
    /// For layout, only Landscape selects the landscape panel; every other value selects the
    /// portrait panel.
    /// </summary>
    [Header("Content")]
    [SerializeField] private HologramAdLayout layout;
    [SerializeField] private Sprite icon;
    [SerializeField] private Sprite backgroundImage;
    [SerializeField] private Sprite companyNameImage;
    [SerializeField] private Sprite taglineImage;
    /// <summary>
    /// Unlike the other preserve flags this one defaults to false, so the background stretches over
    /// the whole panel unless a profile or the inspector sets it.
    /// </summary>
    [SerializeField] private bool preserveBackgroundImageAspect;

    /// <summary>
    /// Sent to the shader as _GlitchCutoff. It is set only from the profile or the inspector,
    /// separately from the animated glitch boost.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float glitchBreakupAmount;
    /// <summary>
    /// Defaults to false, so ambient glitches run only when a profile or the inspector turns them
    /// on.
    /// </summary>
    [SerializeField] private bool enableAmbientGlitch;

    [Header("References")]
    [SerializeField] private GameObject panelLandscape;
    /// <summary>
    /// Renderers may be left empty, in which case TryAutoAssignReferences fills them from the panel
    /// objects. Without the active renderer no properties are applied.
    /// </summary>
    [SerializeField] private MeshRenderer panelLandscapeRenderer;
    [SerializeField] private GameObject panelPortrait;
    [SerializeField] private MeshRenderer panelPortraitRenderer;

    /// <summary>
    /// One block is reused for every rebuild. It is cleared first, so properties from an earlier
    /// call never carry into the next.
    /// </summary>
    private MaterialPropertyBlock panelPropertyBlock;
    /// <summary>
    /// Set only by RefreshLayout, and every property write depends on it being non-null.
    /// </summary>
    private MeshRenderer activePanelRenderer;
    /// <summary>
    /// Profile whose validation this instance currently listens to. It is kept separately so that a
    /// changed profile field can be detected and the handler is never added twice.
    /// </summary>
    private HologramAdProfile subscribedProfile;
    private float phaseOffset;
    /// <summary>
    /// currentGlitchBoost is the value the shader sees. It chases targetGlitchBoost while
    /// glitchHoldTimer is positive and falls to zero afterwards.
    /// </summary>
    private float currentGlitchBoost;
    private float targetGlitchBoost;
    private float glitchHoldTimer;
    /// <summary>
    /// Time.time at which the next ambient glitch fires, or positive infinity when ambient
    /// intervals are disabled.
    /// </summary>
    private float nextAmbientGlitchTime;
    /// <summary>
    /// Fade state: while isContentTransitionActive is true, visibility is interpolated from the
    /// start value to the target value over the duration.
    /// </summary>
    private float contentTransitionDuration;
    private float contentTransitionElapsed;
    private float contentTransitionStartVisibility = 1f;
    private float contentTransitionTargetVisibility = 1f;
    private bool isContentTransitionActive;

    /// <summary>
    /// Runs when the component is added or reset in the editor. Unlike Awake, it finds the child
    /// panels by name before laying them out.
    /// </summary>
    private void Reset()
    {
        EnsurePropertyBlock();
        TryAutoAssignReferences();

        if (profile && applyProfileOnAwake)
        {
            ApplyProfileValues();
        }

        RefreshLayout();
        RefreshVisuals();
    }

    /// <summary>
    /// Profile values are copied first, so that layout and the first ambient timer use the
    /// profile's settings. Unity then calls OnEnable, which repeats the layout and adds the profile
    /// subscription.
    /// </summary>
    private void Awake()
    {
        EnsurePropertyBlock();

        if (profile && applyProfileOnAwake)
        {
            ApplyProfileValues();
        }

        InitializeAnimationPhase();
        RefreshLayout();
        RefreshVisuals();
        // Ambient glitches are scheduled from startup, so the first one fires at least one
        // interval after Awake.
        ScheduleNextAmbientGlitch(Time.time);
    }

    private void OnEnable()
    {
        EnsurePropertyBlock();
        // Subscribing here rather than in Awake keeps each subscription paired with the
        // unsubscribe in OnDisable when the component is disabled and enabled again.
        SyncProfileSubscription();
        RefreshLayout();
        RefreshVisuals();
    }

    private void OnDisable()
    {
        // Removing the static event handler keeps a disabled or destroyed banner from being called
        // when its profile changes.
        UnsubscribeFromProfileValidation();
    }

    private void Update()
    {
        // Glitch decay, ambient glitches and fades advance only in play mode. Outside it, a
        // triggered glitch or a started fade stays where it was set.
        if (!Application.isPlaying)
        {
            return;
        }

        // The ambient check runs first, so a glitch it triggers starts ramping in the same frame.
        UpdateAmbientGlitch();
        UpdateGlitchState(Time.deltaTime);
        UpdateContentTransition(Time.deltaTime);
    }

    private void OnValidate()
    {
        EnsurePropertyBlock();
        // The subscription is changed only while the component is active and enabled, which keeps
        // it paired with OnEnable and OnDisable.
        if (isActiveAndEnabled)
        {
            SyncProfileSubscription();
        }

        // The order matters: profile values are copied first and clamped afterwards, so
        // out-of-range profile data is corrected. While a profile is assigned, any inspector edit
        // to a copied field is overwritten here.
        ApplyProfileValuesFromAssignedProfile();
        ClampSerializedValues();
        TryAutoAssignReferences();
        RefreshLayout();
        RefreshVisuals();
    }

    public HologramAdProfile Profile => profile;

    /// <summary>
    /// For example, defaultGlitchStrength 0.55 and intensity 0.9 give a boost of 0.495. Overlapping
    /// triggers keep the larger target but always restart the hold, and zero or negative intensity
    /// does nothing. In play mode a trigger also pushes the next ambient glitch a full interval
    /// later.
    /// </summary>
    public void TriggerGlitch(float intensity = 1f)
    {
        float boost = Mathf.Clamp01(defaultGlitchStrength * Mathf.Max(0f, intensity));
        if (boost <= 0f)
        {
            return;
        }

        targetGlitchBoost = Mathf.Max(targetGlitchBoost, boost);
        glitchHoldTimer = GlitchHoldDurationSeconds;

        if (Application.isPlaying)
        {
            ScheduleNextAmbientGlitch(Time.time);
        }

        // The boost the shader sees changes only as Update ramps currentGlitchBoost, so this write
        // alone does not show the glitch.
        ApplyPanelPropertyBlock();
    }

    /// <summary>
    /// Returns early when the same profile is passed with nothing to apply, that is with
    /// applyValues false or a null profile. The same non-null profile with applyValues true is
    /// applied again. Passing null drops the subscription and keeps the current field values.
    /// </summary>
    public void SetProfile(HologramAdProfile adProfile, bool applyValues = true)
    {
        if (profile == adProfile && (!applyValues || !profile))
        {
            return;
        }

        profile = adProfile;
        SyncProfileSubscription();

        if (applyValues && profile)
        {
            ApplyProfileValues();
        }
        else
        {
            RefreshLayout();
            RefreshVisuals();
        }
    }

    /// <summary>
    /// Sets the visibility at once and cancels any running fade, so a later Update cannot overwrite
    /// the value.
    /// </summary>
    public void SetContentVisibility(float visibility)
    {
        contentVisibility = Mathf.Clamp01(visibility);
        isContentTransitionActive = false;
        ApplyPanelPropertyBlock();
    }

    public void FadeContentIn(float durationSeconds)
    {
        FadeContentTo(1f, durationSeconds);
    }

    public void FadeContentOut(float durationSeconds)
    {
        FadeContentTo(0f, durationSeconds);
    }

    /// <summary>
    /// Starts from the current visibility, so a fade begun during another fade continues from
    /// wherever that one had reached. A zero or negative duration jumps straight to the target.
    /// </summary>
    public void FadeContentTo(float targetVisibility, float durationSeconds)
    {
        float clampedTarget = Mathf.Clamp01(targetVisibility);
        float clampedDuration = Mathf.Max(0f, durationSeconds);

        if (clampedDuration <= 0f)
        {
            SetContentVisibility(clampedTarget);
            return;
        }

        contentTransitionStartVisibility = contentVisibility;
        contentTransitionTargetVisibility = clampedTarget;
        contentTransitionDuration = clampedDuration;
        contentTransitionElapsed = 0f;
        isContentTransitionActive = true;
        ApplyPanelPropertyBlock();
    }

    /// <summary>
    /// Copies every profile setting over the local fields, including the sprites and the layout,
    /// and then refreshes. Values are not clamped on this path; clamping happens only in
    /// OnValidate. The phase and the ambient schedule are not recomputed, so a new interval range
    /// takes effect at the next scheduling.
    /// </summary>
    [ContextMenu("Apply Profile Values")]
    public void ApplyProfileValues()
    {
        if (!profile)
        {
            return;
        }

        layout = profile.DefaultLayout;
        icon = profile.DefaultIcon;
        backgroundImage = profile.BackgroundImage;
        companyNameImage = profile.CompanyNameImage;
        taglineImage = profile.TaglineImage;
        iconRegionRatio = profile.IconRegionRatio;
        companyNameRegionRatio = profile.CompanyNameRegionRatio;
        preserveBackgroundImageAspect = profile.PreserveBackgroundImageAspect;
        preserveIconAspect = profile.PreserveIconAspect;
        preserveCompanyNameImageAspect = profile.PreserveCompanyNameImageAspect;
        preserveTaglineImageAspect = profile.PreserveTaglineImageAspect;
        primaryColor = profile.PrimaryColor;
        secondaryColor = profile.SecondaryColor;
        companyNameColor = profile.CompanyNameColor;
        taglineColor = profile.TaglineColor;
        iconColor = profile.IconColor;
        backgroundImageColor = profile.BackgroundImageColor;
        emissionMultiplier = profile.EmissionMultiplier;
        alphaMultiplier = profile.AlphaMultiplier;
        fresnelPower = profile.FresnelPower;
        fresnelIntensity = profile.FresnelIntensity;
        scanlineDensity = profile.ScanlineDensity;
        scanlineSpeed = profile.ScanlineSpeed;
        scanlineStrength = profile.ScanlineStrength;
        noiseTiling = profile.NoiseTiling;
        noiseScrollDirection = profile.NoiseScrollDirection;
        noiseScrollSpeed = profile.NoiseSpeed;
        noiseDistortionAmount = profile.NoiseDistortionAmount;
        pulseSpeed = profile.PulseSpeed;
        pulseIntensity = profile.PulseIntensity;
        glitchBreakupAmount = profile.GlitchBreakupAmount;
        glitchFeather = profile.GlitchFeather;
        backgroundIntensity = profile.BackgroundIntensity;
        iconIntensity = profile.IconIntensity;
        companyNameIntensity = profile.CompanyNameIntensity;
        taglineIntensity = profile.TaglineIntensity;
        contentStability = profile.ContentStability;
        contentScanlineStrength = profile.ContentScanlineStrength;
        contentScanlineContrast = profile.ContentScanlineContrast;
        defaultGlitchStrength = profile.DefaultGlitchStrength;
        enableAmbientGlitch = profile.EnableAmbientGlitch;
        ambientGlitchIntervalRange = profile.AmbientGlitchTimingRange;
        ambientGlitchStrengthRange = profile.AmbientGlitchStrengthRange;

        RefreshLayout();
        RefreshVisuals();
    }

    /// <summary>
    /// Switches the panel objects and the active renderer, then rebuilds the block on the newly
    /// active renderer. The deactivated panel keeps whatever block it last received.
    /// </summary>
    [ContextMenu("Refresh Layout")]
    public void RefreshLayout()
    {
        bool isLandscape = layout == HologramAdLayout.Landscape;

        if (panelLandscape)
        {
            panelLandscape.SetActive(isLandscape);
        }

        if (panelPortrait)
        {
            panelPortrait.SetActive(!isLandscape);
        }

        // Renderers are chosen independently of the GameObjects, so a missing renderer leaves the
        // visible panel without properties.
        activePanelRenderer = isLandscape ? panelLandscapeRenderer : panelPortraitRenderer;
        ApplyPanelPropertyBlock();
    }

    /// <summary>
    /// Performs the same full rebuild as every other refresh, taking the text and icon colors from
    /// the current fields.
    /// </summary>
    [ContextMenu("Apply Default Colors To Text And Icon")]
    public void ApplyDefaultColorsToTextAndIcon()
    {
        ApplyPanelPropertyBlock();
    }

    private void RefreshVisuals()
    {
        ApplyPanelPropertyBlock();
    }

    /// <summary>
    /// Uses the renderer's absolute local scale as the panel's width and height, and returns (1,1)
    /// when no renderer is active. Layout insets and aspect correction both depend on this value.
    /// </summary>
    private Vector2 GetActivePanelSize()
    {
        if (!activePanelRenderer)
        {
            return Vector2.one;
        }

        Vector3 scale = activePanelRenderer.transform.localScale;
        return new Vector2(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
    }

    private void ApplyPanelPropertyBlock()
    {
        if (!activePanelRenderer)
        {
            return;
        }

        EnsurePropertyBlock();
        // Clearing before writing means the block holds exactly the current field values.
        panelPropertyBlock.Clear();

        panelPropertyBlock.SetColor(BaseColorId, primaryColor);
        panelPropertyBlock.SetColor(EdgeColorId, secondaryColor);
        panelPropertyBlock.SetFloat(EmissionIntensityId, emissionMultiplier);
        panelPropertyBlock.SetFloat(GlobalAlphaId, alphaMultiplier);
        panelPropertyBlock.SetFloat(FresnelPowerId, fresnelPower);
        panelPropertyBlock.SetFloat(FresnelIntensityId, fresnelIntensity);
        panelPropertyBlock.SetFloat(ScanlineDensityId, scanlineDensity);
        panelPropertyBlock.SetFloat(ScanlineSpeedId, scanlineSpeed);
        panelPropertyBlock.SetFloat(ScanlineStrengthId, scanlineStrength);
        panelPropertyBlock.SetFloat(NoiseTilingId, noiseTiling);
        panelPropertyBlock.SetVector(NoiseScrollDirectionId, new Vector4(noiseScrollDirection.x, noiseScrollDirection.y, 0f, 0f));
        panelPropertyBlock.SetFloat(NoiseScrollSpeedId, noiseScrollSpeed);
        panelPropertyBlock.SetFloat(NoiseDistortionAmountId, noiseDistortionAmount);

        // A missing sprite is sent as a white texture with full UVs and a fully transparent color.
        ApplySpriteProperties(backgroundImage, BackgroundTexId, BackgroundUvRectId);
        panelPropertyBlock.SetColor(BackgroundColorId, backgroundImage ? backgroundImageColor : Color.clear);
        // The background starts from the full 0-to-1 rect and is narrowed only when its aspect is
        // preserved.
        panelPropertyBlock.SetVector(BackgroundRectId, ResolveImageRect(new Vector4(0f, 0f, 1f, 1f), backgroundImage, preserveBackgroundImageAspect));

        ApplySpriteProperties(icon, IconTexId, IconUvRectId);
        panelPropertyBlock.SetColor(IconColorId, icon ? iconColor : Color.clear);

        ApplySpriteProperties(companyNameImage, CompanyNameTexId, CompanyNameUvRectId);
        panelPropertyBlock.SetColor(CompanyNameColorId, companyNameImage ? companyNameColor : Color.clear);

        ApplySpriteProperties(taglineImage, TaglineTexId, TaglineUvRectId);
        panelPropertyBlock.SetColor(TaglineColorId, taglineImage ? taglineColor : Color.clear);

        // Content rects are computed from the current layout and panel scale on every rebuild.
        // Changing the panel's scale therefore needs a refresh before the rects update.
        ResolveContentRects(out var iconRect, out var companyNameRect, out var taglineRect);
        panelPropertyBlock.SetVector(IconRectId, ResolveImageRect(iconRect, icon, preserveIconAspect));
        panelPropertyBlock.SetVector(CompanyNameRectId, ResolveImageRect(companyNameRect, companyNameImage, preserveCompanyNameImageAspect));
        panelPropertyBlock.SetVector(TaglineRectId, ResolveImageRect(taglineRect, taglineImage, preserveTaglineImageAspect));

        panelPropertyBlock.SetFloat(BackgroundIntensityId, backgroundIntensity);
        panelPropertyBlock.SetFloat(IconIntensityId, iconIntensity);
        panelPropertyBlock.SetFloat(CompanyNameIntensityId, companyNameIntensity);
        panelPropertyBlock.SetFloat(TaglineIntensityId, taglineIntensity);
        panelPropertyBlock.SetFloat(ContentStabilityId, contentStability);
        panelPropertyBlock.SetFloat(ContentScanlineStrengthId, contentScanlineStrength);
        panelPropertyBlock.SetFloat(ContentScanlineContrastId, contentScanlineContrast);
        panelPropertyBlock.SetFloat(ContentVisibilityId, contentVisibility);
        panelPropertyBlock.SetFloat(PulseSpeedId, pulseSpeed);
        panelPropertyBlock.SetFloat(PulseIntensityId, pulseIntensity);
        // The breakup amount is sent under the cutoff property name.
        panelPropertyBlock.SetFloat(GlitchCutoffId, glitchBreakupAmount);
        panelPropertyBlock.SetFloat(GlitchFeatherId, glitchFeather);
        // Phase and glitch boost are the runtime values; everything else comes straight from the
        // serialized fields.
        panelPropertyBlock.SetFloat(PhaseOffsetId, phaseOffset);
        panelPropertyBlock.SetFloat(GlitchBoostId, currentGlitchBoost);

        activePanelRenderer.SetPropertyBlock(panelPropertyBlock);
    }

    /// <summary>
    /// In play mode the phase is random in 0 to 100. Outside play mode it is derived from the hash
    /// of GetEntityId(), for example a hash of 1234 gives 234 × 0.113 = 26.442, so it falls in 0 to
    /// about 112.9.
    /// </summary>
    private void InitializeAnimationPhase()
    {
        if (!randomizeAnimationPhase)
        {
            phaseOffset = 0f;
            return;
        }

        if (Application.isPlaying)
        {
            phaseOffset = UnityEngine.Random.Range(0f, 100f);
            return;
        }

        int hash = Mathf.Abs(GetEntityId().GetHashCode());
        phaseOffset = (hash % 1000) * 0.113f;
    }

    /// <summary>
    /// Fires only once the scheduled time has passed, and rescheduling happens inside
    /// TriggerGlitch. If TriggerGlitch returns early because the boost is zero, no new time is set
    /// and the check repeats on the next frame.
    /// </summary>
    private void UpdateAmbientGlitch()
    {
        if (!enableAmbientGlitch)
        {
            return;
        }

        if (Time.time < nextAmbientGlitchTime)
        {
            return;
        }

        float strength = UnityEngine.Random.Range(ambientGlitchStrengthRange.x, ambientGlitchStrengthRange.y);
        TriggerGlitch(strength);
    }

    /// <summary>
    /// During the hold the boost moves toward the target at GlitchRiseSpeed. After the hold the
    /// target is reset and the boost falls at GlitchFallSpeed. At 60 fps with a target of 0.55,
    /// steps of 0.125 reach the target in five frames. The 0.18 s hold ends after about eleven
    /// frames, and steps of about 0.054 then bring the boost to zero in about eleven more.
    /// </summary>
    private void UpdateGlitchState(float deltaTime)
    {
        float previousGlitchBoost = currentGlitchBoost;

        if (glitchHoldTimer > 0f)
        {
            glitchHoldTimer -= deltaTime;
            currentGlitchBoost = Mathf.MoveTowards(currentGlitchBoost, targetGlitchBoost, deltaTime * GlitchRiseSpeed);
        }
        else
        {
            // Resetting the target lets the next TriggerGlitch set a lower boost than the one that
            // just finished.
            targetGlitchBoost = 0f;
            currentGlitchBoost = Mathf.MoveTowards(currentGlitchBoost, 0f, deltaTime * GlitchFallSpeed);
        }

        // The block is rebuilt only when the boost actually moved, so an idle banner costs no
        // property writes each frame.
        if (!Mathf.Approximately(previousGlitchBoost, currentGlitchBoost))
        {
            ApplyPanelPropertyBlock();
        }
    }

    /// <summary>
    /// The fade is linear: fading from 1 to 0 over 2 s gives a visibility of 0.75 after 0.5 s. On
    /// the final step the target is assigned exactly and the block is applied once more.
    /// </summary>
    private void UpdateContentTransition(float deltaTime)
    {
        if (!isContentTransitionActive)
        {
            return;
        }

        contentTransitionElapsed += deltaTime;
        // FadeContentTo handles zero durations directly, and this guard still prevents a division
        // by zero.
        float normalizedTime = contentTransitionDuration > 0f
            ? Mathf.Clamp01(contentTransitionElapsed / contentTransitionDuration)
            : 1f;

        float previousVisibility = contentVisibility;
        contentVisibility = Mathf.Lerp(
            contentTransitionStartVisibility,
            contentTransitionTargetVisibility,
            normalizedTime);

        if (!Mathf.Approximately(previousVisibility, contentVisibility))
        {
            ApplyPanelPropertyBlock();
        }

        if (normalizedTime >= 1f)
        {
            contentVisibility = contentTransitionTargetVisibility;
            isContentTransitionActive = false;
            ApplyPanelPropertyBlock();
        }
    }

    /// <summary>
    /// An inverted range is repaired only locally, leaving the field unchanged. Intervals are
    /// floored at 0.1 s. With the default 6 to 14 s range, the next glitch comes a uniformly random
    /// 6 to 14 s after currentTime, and equal bounds give that fixed interval.
    /// </summary>
    private void ScheduleNextAmbientGlitch(float currentTime)
    {
        float minInterval = ambientGlitchIntervalRange.x;
        float maxInterval = ambientGlitchIntervalRange.y;

        if (maxInterval < minInterval)
        {
            float swap = maxInterval;
            maxInterval = minInterval;
            minInterval = swap;
        }

        // A maximum of zero or less means no ambient glitch is ever scheduled, even when
        // enableAmbientGlitch is true.
        if (maxInterval <= 0f)
        {
            nextAmbientGlitchTime = float.PositiveInfinity;
            return;
        }

        float intervalSeconds = Mathf.Approximately(minInterval, maxInterval)
            ? Mathf.Max(LayoutBorder, minInterval)
            : UnityEngine.Random.Range(Mathf.Max(LayoutBorder, minInterval), Mathf.Max(LayoutBorder, maxInterval));

        nextAmbientGlitchTime = currentTime + intervalSeconds;
    }

    /// <summary>
    /// Enforces the same limits as the inspector attributes, because values copied from a profile
    /// bypass them. Scroll speeds, pulse speed, noise direction and the interval values are left
    /// unbounded.
    /// </summary>
    private void ClampSerializedValues()
    {
        emissionMultiplier = Mathf.Max(0f, emissionMultiplier);
        alphaMultiplier = Mathf.Clamp01(alphaMultiplier);
        fresnelPower = Mathf.Max(0.25f, fresnelPower);
        fresnelIntensity = Mathf.Max(0f, fresnelIntensity);
        scanlineDensity = Mathf.Max(4f, scanlineDensity);
        scanlineStrength = Mathf.Clamp01(scanlineStrength);
        noiseTiling = Mathf.Max(0.01f, noiseTiling);
        noiseDistortionAmount = Mathf.Clamp01(noiseDistortionAmount);
        pulseIntensity = Mathf.Clamp01(pulseIntensity);
        glitchBreakupAmount = Mathf.Clamp01(glitchBreakupAmount);
        glitchFeather = Mathf.Clamp(glitchFeather, 0.001f, 0.5f);
        backgroundIntensity = Mathf.Max(0f, backgroundIntensity);
        iconIntensity = Mathf.Max(0f, iconIntensity);
        companyNameIntensity = Mathf.Max(0f, companyNameIntensity);
        taglineIntensity = Mathf.Max(0f, taglineIntensity);
        iconRegionRatio = Mathf.Clamp01(iconRegionRatio);
        companyNameRegionRatio = Mathf.Clamp01(companyNameRegionRatio);
        contentStability = Mathf.Clamp01(contentStability);
        contentScanlineStrength = Mathf.Clamp01(contentScanlineStrength);
        contentScanlineContrast = Mathf.Max(0f, contentScanlineContrast);
        contentVisibility = Mathf.Clamp01(contentVisibility);
        defaultGlitchStrength = Mathf.Clamp01(defaultGlitchStrength);

        // A range is repaired by raising its maximum to its minimum. Strength is ordered before
        // clamping, so (1.2, 0.5) becomes (1.2, 1.2) and then (1, 1).
        if (ambientGlitchIntervalRange.y < ambientGlitchIntervalRange.x)
        {
            ambientGlitchIntervalRange.y = ambientGlitchIntervalRange.x;
        }

        if (ambientGlitchStrengthRange.y < ambientGlitchStrengthRange.x)
        {
            ambientGlitchStrengthRange.y = ambientGlitchStrengthRange.x;
        }

        ambientGlitchStrengthRange.x = Mathf.Clamp01(ambientGlitchStrengthRange.x);
        ambientGlitchStrengthRange.y = Mathf.Clamp01(ambientGlitchStrengthRange.y);
    }

    /// <summary>
    /// Fills only empty references: the panel objects come from children named Panel_Landscape and
    /// Panel_Portrait, and the renderers come from those objects. References that are already
    /// assigned are never replaced.
    /// </summary>
    private void TryAutoAssignReferences()
    {
        if (!panelLandscape)
        {
            Transform landscapeTransform = transform.Find("Panel_Landscape");

            if (landscapeTransform)
            {
                panelLandscape = landscapeTransform.gameObject;
            }
        }

        if (!panelPortrait)
        {
            Transform portraitTransform = transform.Find("Panel_Portrait");

            if (portraitTransform)
            {
                panelPortrait = portraitTransform.gameObject;
            }
        }

        if (!panelLandscapeRenderer && panelLandscape)
        {
            panelLandscapeRenderer = panelLandscape.GetComponent<MeshRenderer>();
        }

        if (!panelPortraitRenderer && panelPortrait)
        {
            panelPortraitRenderer = panelPortrait.GetComponent<MeshRenderer>();
        }
    }

    private void EnsurePropertyBlock()
    {
        // The block is created lazily because Reset and OnValidate can run before Awake.
        panelPropertyBlock ??= new MaterialPropertyBlock();
    }

    /// <summary>
    /// Converts the sprite's pixel rect inside its texture, which may be an atlas, into 0-to-1 UVs.
    /// For example, a 512×256 texture with a rect from (128,0) to (256,128) gives (0.25, 0, 0.5,
    /// 0.5). Using Max(1, size) keeps a zero-size texture from causing a division by zero.
    /// </summary>
    private void ApplySpriteProperties(Sprite sprite, int textureId, int uvRectId)
    {
        if (!sprite || !sprite.texture)
        {
            panelPropertyBlock.SetTexture(textureId, Texture2D.whiteTexture);
            panelPropertyBlock.SetVector(uvRectId, new Vector4(0f, 0f, 1f, 1f));
            return;
        }

        Texture texture = sprite.texture;
        Rect textureRect = sprite.textureRect;
        float texelWidth = 1f / Mathf.Max(1f, texture.width);
        float texelHeight = 1f / Mathf.Max(1f, texture.height);
        float uvMinX = textureRect.xMin * texelWidth;
        float uvMinY = textureRect.yMin * texelHeight;
        float uvMaxX = textureRect.xMax * texelWidth;
        float uvMaxY = textureRect.yMax * texelHeight;

        panelPropertyBlock.SetTexture(textureId, texture);
        panelPropertyBlock.SetVector(uvRectId, new Vector4(uvMinX, uvMinY, uvMaxX, uvMaxY));
    }

    /// <summary>
    /// Rects are (minX, minY, maxX, maxY) in panel UV space. On a 4×2 landscape panel, insetX is
    /// 0.025 and insetY is 0.05, which leaves 0.95 by 0.9. An icon ratio of 0.33 then gives an icon
    /// width of min(0.9, 0.3135) = 0.3135, and the text runs from x 0.3385 to 0.975.
    /// </summary>
    private void ResolveContentRects(out Vector4 iconRect, out Vector4 companyNameRect, out Vector4 taglineRect)
    {
        Vector2 panelSize = GetActivePanelSize();
        // The 0.0001 floors prevent division by zero on a zero-scale panel. On a panel smaller
        // than twice the border, the border consumes almost all of the space.
        float panelWidth = Mathf.Max(0.0001f, panelSize.x);
        float panelHeight = Mathf.Max(0.0001f, panelSize.y);
        float insetX = LayoutBorder / panelWidth;
        float insetY = LayoutBorder / panelHeight;
        float availableWidth = Mathf.Max(0.0001f, 1f - insetX * 2f);
        float availableHeight = Mathf.Max(0.0001f, 1f - insetY * 2f);
        bool hasIcon = icon;
        bool hasCompanyName = companyNameImage;
        bool hasTagline = taglineImage;

        iconRect = Vector4.zero;
        companyNameRect = Vector4.zero;
        taglineRect = Vector4.zero;

        // Landscape puts the icon in a column at the min-x edge, and that column's width is also
        // capped by the available height.
        if (layout == HologramAdLayout.Landscape)
        {
            // Without an icon the text takes the full width.
            float iconWidth = hasIcon
                ? Mathf.Min(availableHeight, availableWidth * iconRegionRatio)
                : 0f;
            float textRegionStartX = insetX + iconWidth;
            float textRegionEndX = insetX + availableWidth;

            if (hasIcon)
            {
                iconRect = new Vector4(insetX, insetY, insetX + iconWidth, insetY + availableHeight);
            }

            ResolveTextRects(
                textRegionStartX,
                insetY,
                textRegionEndX,
                insetY + availableHeight,
                hasCompanyName,
                hasTagline,
                out companyNameRect,
                out taglineRect);
            return;
        }

        // Portrait stacks the content along y. The icon takes a band at the max-y end of up to
        // iconRegionRatio of the height, capped by the width, and the text fills the remainder
        // below it.
        float iconHeight = hasIcon
            ? Mathf.Min(availableWidth, availableHeight * iconRegionRatio)
            : 0f;
        float companyNameRegionMinY = insetY;
        float companyNameRegionMaxY = insetY + Mathf.Max(0f, availableHeight - iconHeight);

        if (hasIcon)
        {
            iconRect = new Vector4(insetX, companyNameRegionMaxY, insetX + availableWidth, insetY + availableHeight);
        }

        ResolveTextRects(
            insetX,
            companyNameRegionMinY,
            insetX + availableWidth,
            companyNameRegionMaxY,
            hasCompanyName,
            hasTagline,
            out companyNameRect,
            out taglineRect);
    }

    /// <summary>
    /// With both text images, the company name takes the max-y share set by companyNameRegionRatio
    /// and the tagline takes the rest. A ratio of 0.6 over y 0 to 1 splits at 0.4, giving the name
    /// 0.4 to 1 and the tagline 0 to 0.4. A single image fills the region, and an empty or inverted
    /// region leaves both rects zero.
    /// </summary>
    private void ResolveTextRects(
        float minX,
        float minY,
        float maxX,
        float maxY,
        bool hasCompanyName,
        bool hasTagline,
        out Vector4 companyNameRect,
        out Vector4 taglineRect)
    {
        companyNameRect = Vector4.zero;
        taglineRect = Vector4.zero;

        if (maxX <= minX || maxY <= minY)
        {
            return;
        }

        if (hasCompanyName && hasTagline)
        {
            float textHeight = maxY - minY;
            float splitY = minY + textHeight * (1f - companyNameRegionRatio);

            companyNameRect = new Vector4(minX, splitY, maxX, maxY);
            taglineRect = new Vector4(minX, minY, maxX, splitY);
            return;
        }

        if (hasCompanyName)
        {
            companyNameRect = new Vector4(minX, minY, maxX, maxY);
            return;
        }

        if (hasTagline)
        {
            taglineRect = new Vector4(minX, minY, maxX, maxY);
        }
    }

    /// <summary>
    /// Shrinks the rect symmetrically along one axis to match the sprite's pixel aspect, measuring
    /// the region's aspect in panel units. For example, on a 4×2 panel a 0.5×0.8 region has an
    /// aspect of 0.5×2/0.8 = 1.25. A square sprite is narrower than that, so its width becomes
    /// 0.8×1/2 = 0.4, trimming 0.05 from each side.
    /// </summary>
    private Vector4 ResolveImageRect(Vector4 baseRect, Sprite sprite, bool preserveAspect)
    {
        if (!preserveAspect || !sprite)
        {
            return baseRect;
        }

        float regionWidth = baseRect.z - baseRect.x;
        float regionHeight = baseRect.w - baseRect.y;

        if (regionWidth <= 0f || regionHeight <= 0f)
        {
            return baseRect;
        }

        Rect textureRect = sprite.textureRect;
        float imageWidth = Mathf.Max(1f, textureRect.width);
        float imageHeight = Mathf.Max(1f, textureRect.height);
        float imageAspect = imageWidth / imageHeight;
        Vector2 panelSize = GetActivePanelSize();
        float panelAspect = Mathf.Max(0.0001f, panelSize.x) / Mathf.Max(0.0001f, panelSize.y);
        float regionAspect = regionWidth * panelAspect / regionHeight;

        if (Mathf.Approximately(imageAspect, regionAspect))
        {
            return baseRect;
        }

        // A wider image keeps the full width and trims the top and bottom equally.
        if (imageAspect > regionAspect)
        {
            float fittedHeight = regionWidth * panelAspect / imageAspect;
            float verticalInset = (regionHeight - fittedHeight) * 0.5f;

            return new Vector4(
                baseRect.x,
                baseRect.y + verticalInset,
                baseRect.z,
                baseRect.w - verticalInset);
        }

        float fittedWidth = regionHeight * imageAspect / panelAspect;
        float horizontalInset = (regionWidth - fittedWidth) * 0.5f;

        return new Vector4(
            baseRect.x + horizontalInset,
            baseRect.y,
            baseRect.z - horizontalInset,
            baseRect.w);
    }

    /// <summary>
    /// Called from OnValidate, so that an assigned profile is copied before the values are clamped.
    /// </summary>
    private void ApplyProfileValuesFromAssignedProfile()
    {
        if (!profile)
        {
            return;
        }

        ApplyProfileValues();
    }

    /// <summary>
    /// Uses Unity's equality, so an unchanged profile skips the work. All profiles share one static
    /// event, so each banner adds its handler at most once and filters by profile in
    /// OnProfileValidated.
    /// </summary>
    private void SyncProfileSubscription()
    {
        if (subscribedProfile == profile)
        {
            return;
        }

        UnsubscribeFromProfileValidation();

        if (!profile)
        {
            return;
        }

        HologramAdProfile.Validated += OnProfileValidated;
        subscribedProfile = profile;
    }

    private void UnsubscribeFromProfileValidation()
    {
        // ReferenceEquals bypasses Unity's overloaded null check, so a subscription recorded for a
        // profile that has since been destroyed is still removed.
        if (ReferenceEquals(subscribedProfile, null))
        {
            return;
        }

        HologramAdProfile.Validated -= OnProfileValidated;
        subscribedProfile = null;
    }

    /// <summary>
    /// Any profile raising the event reaches every subscribed banner, and only a banner using that
    /// profile applies the new values.
    /// </summary>
    private void OnProfileValidated(HologramAdProfile validatedProfile)
    {
        if (validatedProfile != profile)
        {
            return;
        }

        ApplyProfileValues();
    }
}
