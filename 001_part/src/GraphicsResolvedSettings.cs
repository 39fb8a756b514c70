/// <summary>
/// Mutable value type holding one concrete graphics configuration: a preset tag, effect tiers,
/// per-effect switches and cloud settings. Because it is a struct, edits to a returned copy affect
/// nothing else. Default builds a fresh value on each access, matches the Medium preset except for
/// using Low128 cloud shadow resolution instead of Medium256, and is the starting point for
/// GraphicsPresetTable.Resolve.
/// </summary>
public struct GraphicsResolvedSettings
{
    public GraphicsPreset Preset { get; set; }

    public BloomTier BloomTier { get; set; }
    public MotionBlurTier MotionBlurTier { get; set; }
    public LensFlareTier LensFlareTier { get; set; }

    public bool GlobalShadowsOn { get; set; }
    public bool VignetteOn { get; set; }
    public bool ChromaticAberrationOn { get; set; }
    public bool LensDistortionOn { get; set; }
    public bool PaniniOn { get; set; }
    public bool ColorAdjustmentsOn { get; set; }
    public bool FilmGrainOn { get; set; }

    public CloudTier CloudTier { get; set; }
    public bool CloudShadowsOn { get; set; }
    public VolumetricClouds.CloudShadowResolution CloudShadowsResolution { get; set; }

    public static GraphicsResolvedSettings Default => new GraphicsResolvedSettings
    {
        Preset = GraphicsPreset.Medium,

        BloomTier = BloomTier.Medium,
        MotionBlurTier = MotionBlurTier.Medium,
        LensFlareTier = LensFlareTier.Low,

        GlobalShadowsOn = true,
        VignetteOn = true,
        ChromaticAberrationOn = false,
        LensDistortionOn = false,
        PaniniOn = false,
        ColorAdjustmentsOn = true,
        FilmGrainOn = false,

        CloudTier = CloudTier.Medium,
        CloudShadowsOn = true,
        CloudShadowsResolution = VolumetricClouds.CloudShadowResolution.Low128
    };
}
