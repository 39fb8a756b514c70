using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Full-screen run-start countdown: "3", "2", "1", then "GO!". PlayCountdown runs as a coroutine
/// step of the caller and ends when the go text has been shown.
/// </summary>
public class CountdownUI : MonoBehaviour
{
    [Header("References")]
    [Tooltip("Root shown by Show and hidden by Hide; this object when unset.")]
    [SerializeField] private GameObject root;
    [SerializeField] private TMP_Text countdownText;

    [Header("Countdown")]
    [Min(1)]
    [SerializeField] private int countFrom = 3;
    [Min(0.05f)]
    [SerializeField] private float secondsPerCount = 1f;
    [SerializeField] private string goText = "GO!";
    [Min(0f)]
    [SerializeField] private float goDisplaySeconds = 0.5f;

    private GameObject Root => root ? root : gameObject;

    public void Show()
    {
        SetText(string.Empty);
        Root.SetActive(true);
    }

    public void Hide()
    {
        Root.SetActive(false);
    }

    /// <summary>Counts down from countFrom, one number per secondsPerCount of game time.</summary>
    public IEnumerator PlayCountdown()
    {
        return PlayCountdown(countFrom * secondsPerCount, false);
    }

    /// <summary>
    /// Counts down over <paramref name="durationSeconds"/>, showing the whole seconds left
    /// (rounded up). With <paramref name="useRealtime"/> it runs on unscaled time, so it keeps going
    /// while the game is paused or in hit stop.
    /// </summary>
    public IEnumerator PlayCountdown(float durationSeconds, bool useRealtime)
    {
        float remaining = Mathf.Max(0f, durationSeconds);
        int shown = -1;

        while (remaining > 0f)
        {
            int whole = Mathf.CeilToInt(remaining);
            if (whole != shown)
            {
                shown = whole;
                SetText(whole.ToString());
            }

            yield return null;
            remaining -= useRealtime ? Time.unscaledDeltaTime : Time.deltaTime;
        }

        SetText(goText);
        if (goDisplaySeconds <= 0f)
            yield break;

        if (useRealtime)
            yield return new WaitForSecondsRealtime(goDisplaySeconds);
        else
            yield return new WaitForSeconds(goDisplaySeconds);
    }

    private void SetText(string value)
    {
        if (countdownText)
            countdownText.SetText(value);
    }
}
