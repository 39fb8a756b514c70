/// <summary>
/// Maps a GraphicsPreset to a complete GraphicsResolvedSettings by starting from
/// GraphicsResolvedSettings.Default and, for each of the five named presets, overwriting every
/// field, so those results do not depend on Default's values. Any other value, including Custom or
/// an undefined cast, falls through to Default unchanged except that Preset becomes Custom. The
/// presets build up step by step. NoPostProcessing turns everything off with VeryLow64 cloud
/// shadows. Low adds low bloom, motion blur, color adjustments and low clouds. Medium adds shadows,
/// vignette, low lens flare and Medium256 cloud shadows. High adds chromatic aberration, Panini,
/// film grain and High512. VeryHigh differs from High only by enabling lens distortion.
/// </summary>
public static class GraphicsPresetTable
{
    public static GraphicsResolvedSettings Resolve(GraphicsPreset preset)
    {
        GraphicsResolvedSettings s = GraphicsResolvedSettings.Default;

        switch (preset)
        {
            case GraphicsPreset.NoPostProcessing:
                s.Preset = GraphicsPreset.NoPostProcessing;
                s.BloomTier = BloomTier.None;
                s.MotionBlurTier = MotionBlurTier.Off;
                s.LensFlareTier = LensFlareTier.Off;
                s.GlobalShadowsOn = false;
                s.VignetteOn = false;
                s.ChromaticAberrationOn = false;
                s.LensDistortionOn = false;
                s.PaniniOn = false;
                s.ColorAdjustmentsOn = false;
                s.FilmGrainOn = false;
                s.CloudTier = CloudTier.Off;
                s.CloudShadowsOn = false;
                s.CloudShadowsResolution = VolumetricClouds.CloudShadowResolution.VeryLow64;
                return s;

            case GraphicsPreset.Low:
                s.Preset = GraphicsPreset.Low;
                s.BloomTier = BloomTier.Low;
                s.MotionBlurTier = MotionBlurTier.Low;
                s.LensFlareTier = LensFlareTier.Off;
                s.GlobalShadowsOn = false;
                s.VignetteOn = false;
                s.ChromaticAberrationOn = false;
                s.LensDistortionOn = false;
                s.PaniniOn = false;
                s.ColorAdjustmentsOn = true;
                s.FilmGrainOn = false;
                s.CloudTier = CloudTier.Low;
                s.CloudShadowsOn = false;
                s.CloudShadowsResolution = VolumetricClouds.CloudShadowResolution.Low128;
                return s;

            case GraphicsPreset.Medium:
                s.Preset = GraphicsPreset.Medium;
                s.BloomTier = BloomTier.Medium;
                s.MotionBlurTier = MotionBlurTier.Medium;
                s.LensFlareTier = LensFlareTier.Low;
                s.GlobalShadowsOn = true;
                s.VignetteOn = true;
                s.ChromaticAberrationOn = false;
                s.LensDistortionOn = false;
                s.PaniniOn = false;
                s.ColorAdjustmentsOn = true;
                s.FilmGrainOn = false;
                s.CloudTier = CloudTier.Medium;
                s.CloudShadowsOn = true;
                s.CloudShadowsResolution = VolumetricClouds.CloudShadowResolution.Medium256;
                return s;

            case GraphicsPreset.High:
                s.Preset = GraphicsPreset.High;
                s.BloomTier = BloomTier.High;
                s.MotionBlurTier = MotionBlurTier.High;
                s.LensFlareTier = LensFlareTier.High;
                s.GlobalShadowsOn = true;
                s.VignetteOn = true;
                s.ChromaticAberrationOn = true;
                s.LensDistortionOn = false;
                s.PaniniOn = true;
                s.ColorAdjustmentsOn = true;
                s.FilmGrainOn = true;
                s.CloudTier = CloudTier.High;
                s.CloudShadowsOn = true;
                s.CloudShadowsResolution = VolumetricClouds.CloudShadowResolution.High512;
                return s;

            case GraphicsPreset.VeryHigh:
                s.Preset = GraphicsPreset.VeryHigh;
                s.BloomTier = BloomTier.High;
                s.MotionBlurTier = MotionBlurTier.High;
                s.LensFlareTier = LensFlareTier.High;
                s.GlobalShadowsOn = true;
                s.VignetteOn = true;
                s.ChromaticAberrationOn = true;
                s.LensDistortionOn = true;
                s.PaniniOn = true;
                s.ColorAdjustmentsOn = true;
                s.FilmGrainOn = true;
                s.CloudTier = CloudTier.High;
                s.CloudShadowsOn = true;
                s.CloudShadowsResolution = VolumetricClouds.CloudShadowResolution.High512;
                return s;

            default:
                s.Preset = GraphicsPreset.Custom;
                return s;
        }
    }
}
