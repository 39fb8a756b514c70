/*
 * Keeps an AudioMixer's master, SFX and music levels in step with volume percentages saved in
 * PlayerPrefs, and plays short UI sounds through one AudioSource when GameEvent assets are raised.
 * Awake sets up the UI source as a 2D source, then applies the saved volumes once. OnEnable and
 * OnDisable add and remove the handlers, so the apply event re-reads the prefs and each of the
 * four UI events plays its own clip. A missing mixer or UI source is reported at most once per
 * component instance, while a missing clip is reported on every attempt.
 */
using UnityEngine;
using UnityEngine.Audio;

public sealed class AudioManager : MonoBehaviour
{
    [Header("Mixer")]
    [SerializeField] private AudioMixer audioMixer;

    [Header("Audio Apply Event")]
    [SerializeField] private GameEvent applyAudioSettingsEvent;

    [Header("Exposed Parameter Names")]
    [SerializeField] private string masterParam = "MasterVolume";
    [SerializeField] private string sfxParam = "SFXVolume";
    [SerializeField] private string musicParam = "MusicVolume";

    [Header("UI SFX Output")]
    [SerializeField] private AudioSource uiSfxSource;

    [Header("UI SFX Clips")]
    [SerializeField] private AudioClip uiClickClip;
    [SerializeField] private AudioClip uiSwishClip;
    [SerializeField] private AudioClip uiPopupOpenClip;
    [SerializeField] private AudioClip uiPopupCloseClip;

    [Header("UI SFX Events")]
    [SerializeField] private GameEvent uiClickEvent;
    [SerializeField] private GameEvent uiSwishEvent;
    [SerializeField] private GameEvent uiPopupOpenEvent;
    [SerializeField] private GameEvent uiPopupCloseEvent;

    [Header("UI SFX Settings")]
    [Tooltip("For UI audio: force source to be 2D so it doesn't attenuate by distance.")]
    [SerializeField] private bool forceUiSfx2D = true;

    [Header("Debug")]
    [SerializeField] private bool logMissingMixer = true;
    [SerializeField] private bool logMissingUiSfxSource = true;
    [SerializeField] private bool logMissingUiClip = true;

    /// <summary>
    /// These flags stop the missing-reference errors from repeating every time the volumes are
    /// applied or a UI sound is requested.
    /// </summary>
    private bool hasLoggedMissingMixer;
    private bool hasLoggedMissingUiSfxSource;

    private void Awake()
    {
        // The source is set up before the volumes are applied. Awake runs before OnEnable, so the
        // saved volumes are in place before any event handler is subscribed.
        InitialiseUISFX();
        ApplyFromPrefs();
    }

    private void OnEnable()
    {
        // Every handler added here is removed in OnDisable. Without that, disabling and then
        // re-enabling the component would subscribe the handlers twice and play each sound twice.
        if (applyAudioSettingsEvent)
            applyAudioSettingsEvent.OnEventRaised += ApplyFromPrefs;

        if (uiClickEvent)  uiClickEvent.OnEventRaised += HandleUiClickEvent;
        if (uiSwishEvent)  uiSwishEvent.OnEventRaised += HandleUiSwishEvent;
        if (uiPopupOpenEvent) uiPopupOpenEvent.OnEventRaised += HandleUiPopupOpenEvent;
        if (uiPopupCloseEvent) uiPopupCloseEvent.OnEventRaised += HandleUiPopupCloseEvent;
    }

    private void OnDisable()
    {
        if (applyAudioSettingsEvent)
            applyAudioSettingsEvent.OnEventRaised -= ApplyFromPrefs;

        if (uiClickEvent)  uiClickEvent.OnEventRaised -= HandleUiClickEvent;
        if (uiSwishEvent)  uiSwishEvent.OnEventRaised -= HandleUiSwishEvent;
        if (uiPopupOpenEvent) uiPopupOpenEvent.OnEventRaised -= HandleUiPopupOpenEvent;
        if (uiPopupCloseEvent) uiPopupCloseEvent.OnEventRaised -= HandleUiPopupCloseEvent;
    }

    public void ApplyFromPrefs()
    {
        // A key that has never been saved reads as 100, which is full volume. Stored values
        // outside 0..100 are clamped into that range.
        int masterPct = Mathf.Clamp(PlayerPrefs.GetInt("Settings_MasterVolume", 100), 0, 100);
        int sfxPct    = Mathf.Clamp(PlayerPrefs.GetInt("Settings_SFXVolume",    100), 0, 100);
        int musicPct  = Mathf.Clamp(PlayerPrefs.GetInt("Settings_MusicVolume",  100), 0, 100);

        // This maps percent to a 0..1 gain, for example 50 becomes 0.5.
        float linearMaster = masterPct * 0.01f;
        float linearSfx    = sfxPct    * 0.01f;
        float linearMusic  = musicPct  * 0.01f;

        ApplyLinearVolume(masterParam, linearMaster);
        ApplyLinearVolume(sfxParam,    linearSfx);
        ApplyLinearVolume(musicParam,  linearMusic);
    }

    /// <summary>
    /// Converts the gain to decibels with 20·log10. For example, 1 gives 0 dB and 0.5 gives about
    /// -6.02 dB. A gain of 0 is raised to 0.0001 first, which gives exactly -80 dB.
    /// </summary>
    private void ApplyLinearVolume(string paramName, float linear01)
    {
        if (!audioMixer)
        {
            if (logMissingMixer && !hasLoggedMissingMixer)
            {
                hasLoggedMissingMixer = true;
                Debug.LogError("[AudioManager] Missing " + nameof(AudioMixer) + " reference.");
            }
            return;
        }

        // Clamp away from log(0). Lower = deeper mute, but avoids -INF.
        float clamped = linear01 < 0.0001f ? 0.0001f : linear01;

        // Mixer param is in dB. Map linear -> dB:
        float db = 20f * Mathf.Log10(clamped);

        // Extra safety: also clamp into exposed dB range we use (-80..0-ish)
        if (db < -80f) db = -80f;

        // The value is always at most 0 dB here, because the gains that ApplyFromPrefs passes in
        // never exceed 1.
        audioMixer.SetFloat(paramName, db);
    }

    private void HandleUiClickEvent()  => PlayUiSfx(uiClickClip, nameof(uiClickClip));
    private void HandleUiSwishEvent()  => PlayUiSfx(uiSwishClip, nameof(uiSwishClip));
    private void HandleUiPopupOpenEvent()  => PlayUiSfx(uiPopupOpenClip, nameof(uiPopupOpenClip));
    private void HandleUiPopupCloseEvent() => PlayUiSfx(uiPopupCloseClip, nameof(uiPopupCloseClip));

    /// <summary>
    /// The source is checked before the clip, so when both are missing only the once-per-instance
    /// source error appears.
    /// </summary>
    private void PlayUiSfx(AudioClip clip, string clipLabel)
    {
        if (!uiSfxSource)
        {
            if (logMissingUiSfxSource && !hasLoggedMissingUiSfxSource)
            {
                hasLoggedMissingUiSfxSource = true;
                Debug.LogError("[AudioManager] Missing uiSfxSource reference. UI SFX will not play.");
            }
            return;
        }
        if (!clip)
        {
            if (logMissingUiClip)
                Debug.LogWarning("[AudioManager] Missing UI SFX clip: " + clipLabel);
            return;
        }

        // PlayOneShot supports overlap (multiple done at once)
        uiSfxSource.PlayOneShot(clip);
    }
        /// <summary>
        /// This runs only from Awake, so turning forceUiSfx2D on or off later has no effect until
        /// the component is created again.
        /// </summary>
        private void InitialiseUISFX()
    {
        if (!forceUiSfx2D)
            return;

        if (!uiSfxSource)
            return;

        // A spatialBlend of 0 ignores the listener's position entirely, so UI sounds keep the same
        // volume wherever the camera is.
        uiSfxSource.spatialBlend = 0f;          // 2D
        uiSfxSource.dopplerLevel = 0f;          // no pitch shifting from motion
        uiSfxSource.ignoreListenerPause = true; // still audible if AudioListener pause, generally good for UI
    }
}
