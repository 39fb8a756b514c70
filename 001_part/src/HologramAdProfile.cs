/*
 * Keeps one hologram advertisement's look as an editable asset: background, icon, company name and
 * tagline sprites, a layout reference, region ratios, aspect flags, per-element colors and
 * intensities, and animation values for scanlines, noise, pulse and glitch. Every serialized field
 * is private and read through a get-only property of the same name, so consumers read settings
 * from the asset without changing them through these members.
 */
using System;
using UnityEngine;

/// <summary>
/// Adds an entry under the Assets create menu at this path, naming new assets HologramAdProfile by
/// default, so each ad can have its own profile asset.
/// </summary>
[CreateAssetMenu(fileName = "HologramAdProfile", menuName = "EvriVex/Props/Hologram Ad Profile")]
public sealed class HologramAdProfile : ScriptableObject
{
    [SerializeField] private Sprite defaultIcon;
    [SerializeField] private Sprite backgroundImage;
    [SerializeField] private Sprite companyNameImage;
    [SerializeField] private Sprite taglineImage;

    [SerializeField] private HologramAdLayout defaultLayout;
    /// <summary>
    /// Range and Min constrain Inspector edits only; a value stored in the asset by other means
    /// reaches the getters unclamped.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float iconRegionRatio = 0.33f;
    [SerializeField, Range(0f, 1f)] private float companyNameRegionRatio = 0.6f;
    [SerializeField] private bool preserveBackgroundImageAspect;
    [SerializeField] private bool preserveIconAspect = true;
    [SerializeField] private bool preserveCompanyNameImageAspect = true;
    [SerializeField] private bool preserveTaglineImageAspect = true;

    /// <summary>
    /// Color keeps its floats unclamped, so the blue components of 1.35 here and 1.6 below stay
    /// above 1 and are returned by the getters as stored.
    /// </summary>
    [SerializeField] private Color primaryColor = new(0.12f, 0.85f, 1.35f, 1f);
    [SerializeField] private Color secondaryColor = new(0.8f, 0.95f, 1.6f, 1f);
    [SerializeField] private Color companyNameColor = new(0.88f, 0.97f, 1f, 1f);
    [SerializeField] private Color taglineColor = new(0.7f, 0.85f, 1f, 0.92f);
    [SerializeField] private Color iconColor = Color.white;
    [SerializeField] private Color backgroundImageColor = new(1f, 1f, 1f, 0.14f);
    [SerializeField, Min(0f)] private float emissionMultiplier = 2f;
    [SerializeField, Range(0f, 1f)] private float alphaMultiplier = 0.42f;
    /// <summary>
    /// The Min floors (0.25 here, 4 for scanline density, 0.01 for noise tiling) keep these values
    /// above zero in the Inspector, so none of them can be set to 0 there.
    /// </summary>
    [SerializeField, Min(0.25f)] private float fresnelPower = 3f;
    [SerializeField, Min(0f)] private float fresnelIntensity = 1.5f;
    [SerializeField, Min(4f)] private float scanlineDensity = 72f;
    [SerializeField] private float scanlineSpeed = 0.35f;
    [SerializeField, Range(0f, 1f)] private float scanlineStrength = 0.3f;
    [SerializeField, Min(0.01f)] private float noiseTiling = 2f;
    [SerializeField] private Vector2 noiseScrollDirection = new(0.12f, 0.85f);
    [SerializeField] private float noiseSpeed = 0.2f;
    [SerializeField, Range(0f, 1f)] private float noiseDistortionAmount = 0.05f;
    [SerializeField] private float pulseSpeed = 0.8f;
    [SerializeField, Range(0f, 1f)] private float pulseIntensity = 0.12f;

    /// <summary>
    /// Defaults to 0 because the field has no initializer, unlike the other glitch settings.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float glitchBreakupAmount;
    /// <summary>
    /// The lower bound of 0.001 keeps the feather nonzero in the Inspector, even at the slider's
    /// minimum.
    /// </summary>
    [SerializeField, Range(0.001f, 0.5f)] private float glitchFeather = 0.08f;
    [SerializeField, Min(0f)] private float backgroundIntensity = 1.45f;
    [SerializeField, Min(0f)] private float iconIntensity = 2.35f;
    [SerializeField, Min(0f)] private float companyNameIntensity = 2.75f;
    [SerializeField, Min(0f)] private float taglineIntensity = 2.1f;
    [SerializeField, Range(0f, 1f)] private float contentStability = 0.72f;
    [SerializeField, Range(0f, 1f)] private float contentScanlineStrength = 0.32f;
    [SerializeField, Min(0f)] private float contentScanlineContrast = 0.28f;
    [SerializeField, Range(0f, 1f)] private float defaultGlitchStrength = 0.55f;
    [SerializeField] private bool enableAmbientGlitch;
    /// <summary>
    /// Holds two bounds in x and y, 6 and 14 by default; no attribute applies, so the Inspector
    /// accepts any pair, including x greater than y.
    /// </summary>
    [SerializeField] private Vector2 ambientGlitchTimingRange = new(6f, 14f);
    [SerializeField] private Vector2 ambientGlitchStrengthRange = new(0.45f, 0.9f);

    /// <summary>
    /// Each getter returns its field directly, so a Vector2 or Color comes back as a copy while a
    /// Sprite comes back as the shared asset reference.
    /// </summary>
    public Sprite DefaultIcon => defaultIcon;
    public Sprite BackgroundImage => backgroundImage;
    public Sprite CompanyNameImage => companyNameImage;
    public Sprite TaglineImage => taglineImage;
    public HologramAdLayout DefaultLayout => defaultLayout;
    public float IconRegionRatio => iconRegionRatio;
    public float CompanyNameRegionRatio => companyNameRegionRatio;
    public bool PreserveBackgroundImageAspect => preserveBackgroundImageAspect;
    public bool PreserveIconAspect => preserveIconAspect;
    public bool PreserveCompanyNameImageAspect => preserveCompanyNameImageAspect;
    public bool PreserveTaglineImageAspect => preserveTaglineImageAspect;
    public Color PrimaryColor => primaryColor;
    public Color SecondaryColor => secondaryColor;
    public Color CompanyNameColor => companyNameColor;
    public Color TaglineColor => taglineColor;
    public Color IconColor => iconColor;
    public Color BackgroundImageColor => backgroundImageColor;
    public float EmissionMultiplier => emissionMultiplier;
    public float AlphaMultiplier => alphaMultiplier;
    public float FresnelPower => fresnelPower;
    public float FresnelIntensity => fresnelIntensity;
    public float ScanlineDensity => scanlineDensity;
    public float ScanlineSpeed => scanlineSpeed;
    public float ScanlineStrength => scanlineStrength;
    public float NoiseTiling => noiseTiling;
    public Vector2 NoiseScrollDirection => noiseScrollDirection;
    public float NoiseSpeed => noiseSpeed;
    public float NoiseDistortionAmount => noiseDistortionAmount;
    public float PulseSpeed => pulseSpeed;
    public float PulseIntensity => pulseIntensity;
    public float GlitchBreakupAmount => glitchBreakupAmount;
    public float GlitchFeather => glitchFeather;
    public float BackgroundIntensity => backgroundIntensity;
    public float IconIntensity => iconIntensity;
    public float CompanyNameIntensity => companyNameIntensity;
    public float TaglineIntensity => taglineIntensity;
    public float ContentStability => contentStability;
    public float ContentScanlineStrength => contentScanlineStrength;
    public float ContentScanlineContrast => contentScanlineContrast;
    public float DefaultGlitchStrength => defaultGlitchStrength;
    public bool EnableAmbientGlitch => enableAmbientGlitch;
    public Vector2 AmbientGlitchTimingRange => ambientGlitchTimingRange;
    public Vector2 AmbientGlitchStrengthRange => ambientGlitchStrengthRange;

    /// <summary>
    /// Because the event is static, one subscription covers every profile asset, and the profile
    /// passed in identifies which one it concerns.
    /// </summary>
    public static event Action<HologramAdProfile> Validated;

}
