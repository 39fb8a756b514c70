using UnityEngine;

/// <summary>
/// Handles temporary time stopping like on-hit stop.
/// Other scripts call <c>RequestHitStop</c>; overlapping requests keep the longer duration and the stronger slowdown.
/// The system always returns to the <c>Time.timeScale</c> that was active before the stop when it expires.
/// </summary>
[DisallowMultipleComponent]
public sealed class TimeStopManager : MonoBehaviour
{
    public bool IsPaused { get; private set; }

    [Header("Defaults")]
    [SerializeField, Min(0f)]
    private float defaultStopDurationSeconds = 0.05f;
    [SerializeField, Range(0f, 1f)]
    private float defaultTimeScaleDuringStop = 0f;

    private float stopTimerUnscaled;
    private float restoreTimeScale = 1f;
    private float targetTimeScale = 1f;
    private bool isStopping;

    private void Awake()
    {
        // Captures the starting scale so a restore before any stop returns to it.
        restoreTimeScale = Time.timeScale;
    }

    private void Update()
    {
        // While paused the stop timer is frozen, and SetPaused has already cancelled any stop.
        if (IsPaused) return;
        if (!isStopping) return;

        // When the stop finishes, return to the previous time scale.
        stopTimerUnscaled -= Time.unscaledDeltaTime;
        if (stopTimerUnscaled > 0f) return;

        ApplyTimeScale(restoreTimeScale);
        isStopping = false;
        targetTimeScale = 1f;
        stopTimerUnscaled = 0f;
    }

    /// <summary>
    /// Sets game paused or unpaused.
    /// </summary>
    public void SetPaused(bool isPaused)
    {
        if (IsPaused == isPaused)
            return;

        IsPaused = isPaused;
        AudioListener.pause = isPaused;

        if (IsPaused)
        {
            bool wasStopping = isStopping;
            isStopping = false;
            stopTimerUnscaled = 0f;
            targetTimeScale = 1f;
            // During a hit-stop, restoreTimeScale already holds the pre-stop scale, so the slowed
            // scale is not captured and unpausing returns to the pre-stop one.
            if (!wasStopping)
                restoreTimeScale = Time.timeScale;
            ApplyTimeScale(0f);
        }
        else
        {
            ApplyTimeScale(restoreTimeScale);
        }
    }

    /// <summary>
    /// Requests a timed hit-stop.
    /// If already stopping, the longer duration and the lower time scale are kept.
    /// </summary>
    public void RequestHitStop(float durationSeconds, float timeScaleDuringStop)
    {
        // Requests made while paused are dropped, not queued.
        if (IsPaused) return;

        float clampedDuration = Mathf.Max(0f, durationSeconds);
        float clampedScale = Mathf.Clamp01(timeScaleDuringStop);

        // A zero or negative duration is ignored even if a scale is given.
        if (clampedDuration <= 0f)
            return;

        // Start stop if we are not already slowed.
        if (!isStopping)
        {
            restoreTimeScale = Time.timeScale;
            targetTimeScale = clampedScale;
            stopTimerUnscaled = clampedDuration;
            ApplyTimeScale(clampedScale);
            isStopping = true;
            return;
        }

        // Keep the longer of the remaining time and the new duration.
        stopTimerUnscaled = Mathf.Max(stopTimerUnscaled, clampedDuration);

        // Make a stacked time stop at least as strong as the active stop.
        targetTimeScale = Mathf.Min(targetTimeScale, clampedScale);
        // A target of 0.2 stays 0.2 when a 0.5 request arrives.
        ApplyTimeScale(targetTimeScale);
    }

    /// <summary>
    /// Requests a hit-stop using this manager's default parameters.
    /// </summary>
    public void RequestDefaultHitStop()
    {
        RequestHitStop(defaultStopDurationSeconds, defaultTimeScaleDuringStop);
    }

    private static void ApplyTimeScale(float newScale)
    {
        float clampedScale = Mathf.Max(0f, newScale);
        Time.timeScale = clampedScale;
    }
}
