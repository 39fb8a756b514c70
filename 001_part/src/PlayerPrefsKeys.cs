/// <summary>
/// A list of all player preferences keys.
/// </summary>
public static class PlayerPrefsKeys
{
	/// <summary>
	/// Keys passed to PlayerPrefs. Changing a value here stops saved settings under the old key
	/// from being found, so players lose that setting.
	/// </summary>
	public const string PrefMasterVol = "Settings_MasterVolume";
	public const string PrefSfxVol = "Settings_SFXVolume";
	public const string PrefMusicVol = "Settings_MusicVolume";
	public const string PrefUseGyro = "Settings_UseGyro";
	public const string PrefInvertYAxis = "Settings_InvertYAxis";
	public const string PrefGyroSensitivity = "Settings_GyroSensitivity";
	public const string PrefStickSensitivity = "Settings_StickSensitivity";
	/// <summary>
	/// These rendering keys sit alongside the tier enums of similar names, but nothing here ties a
	/// key to a stored type, so code that reads and writes them must agree on it.
	/// </summary>
	public const string PrefGraphicsPreset = "Settings_GraphicsPreset";
	public const string PrefBloomTier = "Settings_BloomTier";
	public const string PrefMotionBlurTier = "Settings_MotionBlurTier";
	public const string PrefVignette = "Settings_Vignette";
	public const string PrefChromaticAberration = "Settings_ChromaticAberration";
	public const string PrefLensDistortion = "Settings_LensDistortion";
	public const string PrefPanini = "Settings_Panini";
	public const string PrefColorAdjustments = "Settings_ColorAdjustments";
	public const string PrefFilmGrain = "Settings_FilmGrain";
	public const string PrefLensFlareTier = "Settings_LensFlareTier";
	public const string PrefCloudTier = "Settings_CloudTier";
	public const string PrefCloudShadowsTier = "Settings_CloudShadowsTier";
	public const string PrefGlobalShadows = "Settings_GlobalShadows";
	public const string PrefHdr = "Settings_HDR";
	public const string PrefAntiAliasing = "Settings_AntiAliasing";
	public const string PrefRenderScale = "Settings_RenderScale";
	/// <summary>
	/// Unlike the other keys, this one has no Settings_ prefix.
	/// </summary>
	public const string PrefUIMargin = "PrefUIMargin";
}
