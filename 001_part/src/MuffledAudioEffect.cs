/*
 * Muffles what the listener hears by easing a low-pass filter's cutoff between a default and a
 * muffled frequency, optionally switching a reverb preset and playing enter, loop and exit clips
 * on a shield audio source. SetMuffled is the entry point: it cancels any running transition and
 * sound coroutines, then starts a new cutoff transition and, when a source is assigned, a matching
 * sound sequence. Awake clamps the frequencies and records the reverb defaults that unmuffling and
 * OnDisable restore, and disabling snaps straight back to the unmuffled state.
 */
using UnityEngine;

/// <summary>
/// Smoothly blends between normal and muffled audio listening, including optional shield FX.
/// Attach to a listener (e.g. AudioListener object) to control local low-pass filter and reverb easing.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(AudioListener))]
public class MuffledAudioEffect : MonoBehaviour
{
    #region Low-Pass Settings
    [Header("Low-Pass Settings")]
    [SerializeField, Min(MinCutoffFrequency)]
    private float defaultCutoffFrequency = 22000f;

    [SerializeField, Min(MinCutoffFrequency)]
    private float muffledCutoffFrequency = 800f;

    /// <summary>
    /// Used by SetMuffled whenever its duration argument is negative, which includes its default of
    /// -1.
    /// </summary>
    [SerializeField, Range(0f, 5f)]
    private float defaultTransitionDuration = 0.3f;
    #endregion

    #region Reverb Settings
    [Header("Reverb Settings")]
    [SerializeField]
    private bool enableReverb = false;

    [SerializeField]
    private AudioReverbFilter reverbFilter = null;

    [SerializeField]
    private AudioReverbPreset muffledReverbPreset = AudioReverbPreset.Underwater;

    /// <summary>
    /// Read only by ApplyInstant, which switches to the muffled reverb preset when the intensity it
    /// gets is above this value.
    /// </summary>
    [SerializeField, Range(0f, 1f)]
    private float reverbActivationThreshold = 0.05f;
    #endregion

    #region FX
    [Header("Low-Pass Filter Reference")]
    [SerializeField]
    private AudioLowPassFilter lowPassFilter = null;

    [Header("Shield Audio FX")]
    [SerializeField]
    private AudioSource shieldAudioSource = null;

    [SerializeField, Range(0f, 1f)]
    private float loopVolume = 0.25f;

    [SerializeField]
    private AudioClip enterClip;

    [SerializeField]
    private AudioClip exitClip;

    [SerializeField]
    private AudioClip loopClip;
    #endregion

    /// <summary>
    /// Last requested state; SetMuffled compares against it so repeated calls with the same value
    /// do nothing.
    /// </summary>
    private bool isMuffled;
    /// <summary>
    /// Both handles are kept so the next SetMuffled call can stop the previous transition and sound
    /// sequence.
    /// </summary>
    private Coroutine transitionRoutine;
    private Coroutine audioRoutine;
    private float defaultCutoff;
    private bool defaultReverbEnabled;
    /// <summary>
    /// Recorded in Awake only when reverb is enabled and a filter is assigned, then restored when
    /// unmuffling finishes or the component is disabled.
    /// </summary>
    private AudioReverbPreset defaultReverbPreset;

    private const float MinCutoffFrequency = 20f;
    private const float MaxCutoffFrequency = 22000f;

    void Awake()
    {
        // Normalize and clamp filter bounds
        defaultCutoffFrequency = Mathf.Clamp(defaultCutoffFrequency, MinCutoffFrequency, MaxCutoffFrequency);
        // For example, a muffled value of 30000 is clamped to 22000, and if the default is 15000
        // the next check lowers it to 15000.
        muffledCutoffFrequency = Mathf.Clamp(muffledCutoffFrequency, MinCutoffFrequency, MaxCutoffFrequency);
        if (muffledCutoffFrequency > defaultCutoffFrequency)
            muffledCutoffFrequency = defaultCutoffFrequency;

        defaultCutoff = defaultCutoffFrequency;

        if (lowPassFilter)
            lowPassFilter.cutoffFrequency = defaultCutoffFrequency;

        if (enableReverb && reverbFilter)
        {
            defaultReverbEnabled = reverbFilter.enabled;
            defaultReverbPreset = reverbFilter.reverbPreset;
        }

        if (shieldAudioSource)
        {
            shieldAudioSource.loop = false; // manual control for FX
            shieldAudioSource.playOnAwake = false;
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
        transitionRoutine = null;
        audioRoutine = null;
        isMuffled = false;
        // Intensity 0 puts the cutoff at the default frequency and, since 0 cannot exceed a
        // threshold of 0 or more, restores the recorded reverb settings.
        ApplyInstant(0f);
    }

    #region Mute / Filter Logic
    public void SetMuffled(bool enable, float transitionDuration = -1f)
    {
        if (isMuffled == enable) return; // no change needed

        isMuffled = enable;
        float duration = transitionDuration >= 0f ? transitionDuration : defaultTransitionDuration;

        // Stopping the old transition first means a reversal partway through starts from the
        // filter's current cutoff, because TransitionRoutine reads its start value from the
        // filter.
        if (transitionRoutine != null)
        {
            StopCoroutine(transitionRoutine);
            transitionRoutine = null;
        }

        if (audioRoutine != null)
        {
            StopCoroutine(audioRoutine);
            audioRoutine = null;
        }

        bool useReverb = enableReverb && enable;
        float targetCutoff = enable ? muffledCutoffFrequency : defaultCutoffFrequency;

        transitionRoutine = StartCoroutine(TransitionRoutine(targetCutoff, useReverb, duration));

        if (shieldAudioSource)
            audioRoutine = StartCoroutine(AudioSequence(enable, duration));
    }

    private System.Collections.IEnumerator TransitionRoutine(
        float targetCutoff,
        bool enableReverbState,
        float duration)
    {
        if (!lowPassFilter)
            yield break;

        float startCutoff = lowPassFilter.cutoffFrequency;
        float elapsed = 0f;

        // Muffled reverb switches on at the start of the transition, while the default reverb is
        // only restored after the cutoff reaches its target.
        if (enableReverb && reverbFilter)
        {
            if (enableReverbState)
            {
                reverbFilter.reverbPreset = muffledReverbPreset;
                reverbFilter.enabled = true;
            }
        }

        // Interpolating in log space makes the sweep sound even: from 22000 to 800 Hz, halfway is
        // about 4195 Hz, the geometric mean, rather than the linear 11400 Hz.
        float logStart = Mathf.Log10(startCutoff);
        float logTarget = Mathf.Log10(targetCutoff);

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            float interpolated = Mathf.Pow(10f, Mathf.Lerp(logStart, logTarget, t));
            lowPassFilter.cutoffFrequency = interpolated;
            yield return null;
        }

        // Sets the exact target even when a zero duration skips the loop entirely.
        lowPassFilter.cutoffFrequency = targetCutoff;

        if (enableReverb && reverbFilter)
        {
            if (!enableReverbState)
            {
                reverbFilter.reverbPreset = defaultReverbPreset;
                reverbFilter.enabled = defaultReverbEnabled;
            }
        }

        transitionRoutine = null;
    }
    #endregion

    #region Audio FX Logic
    private System.Collections.IEnumerator AudioSequence(bool entering, float transitionDuration)
    {
        if (!shieldAudioSource) yield break;

        shieldAudioSource.Stop();
        shieldAudioSource.loop = false;

        if (entering)
        {
            // Start the transition sound once
            if (enterClip)
            {
                shieldAudioSource.clip = enterClip;
                shieldAudioSource.volume = 1f;
                shieldAudioSource.Play();
            }

            // Wait until the low-pass transition completes
            yield return new WaitForSeconds(transitionDuration);

            // Then start the muffled shield loop
            if (loopClip)
            {
                shieldAudioSource.clip = loopClip;
                shieldAudioSource.loop = true;
                shieldAudioSource.volume = loopVolume;
                shieldAudioSource.Play();
            }
        }
        else
        {
            // Stop existing loop first
            if (shieldAudioSource.isPlaying && shieldAudioSource.clip == loopClip)
            {
                // Short fade-out for smoothness
                float fadeTime = Mathf.Min(0.2f, transitionDuration);
                float startVol = shieldAudioSource.volume;
                float t = 0f;

                while (t < fadeTime)
                {
                    t += Time.deltaTime;
                    shieldAudioSource.volume = Mathf.Lerp(startVol, 0f, t / fadeTime);
                    yield return null;
                }

                shieldAudioSource.Stop();
            }

            // Play exit transition clip
            if (exitClip)
            {
                // Volume is reset to 1 because a preceding fade leaves the source at 0.
                shieldAudioSource.clip = exitClip;
                shieldAudioSource.loop = false;
                shieldAudioSource.volume = 1f;
                shieldAudioSource.Play();
            }
        }

        audioRoutine = null;
    }
    #endregion

    #region Instant Utility
    private void ApplyInstant(float intensity)
    {
        // Unlike the transition this blend is linear, so intensity 0.5 between 22000 and 800 gives
        // 11400 Hz.
        if (lowPassFilter)
            lowPassFilter.cutoffFrequency = Mathf.Lerp(defaultCutoffFrequency, muffledCutoffFrequency, intensity);

        if (enableReverb && reverbFilter)
        {
            if (intensity > reverbActivationThreshold)
            {
                reverbFilter.reverbPreset = muffledReverbPreset;
                reverbFilter.enabled = true;
            }
            else
            {
                reverbFilter.reverbPreset = defaultReverbPreset;
                reverbFilter.enabled = defaultReverbEnabled;
            }
        }
    }
    #endregion
}
