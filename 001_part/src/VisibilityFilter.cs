/*
 * Fades an overlay image to a requested color and alpha when the subscribed color event fires or
 * UpdateFilter is called. Only one fade runs at a time: a new request stops the running coroutine
 * and starts from the overlay's current alpha, so fades blend instead of jumping.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VisibilityFilter : MonoBehaviour
{
    #region Serialized Fields

    [Header("Overlay Settings")]
    [SerializeField] private Image overlayImage;
    [SerializeField] private float fadeDuration = 0.25f;
    [SerializeField] private GameEvent updateFilterColorEvent;
    #endregion

    #region Private Fields

    private Coroutine fadeRoutine;
    #endregion

    #region Event Handling

    private void OnEnable()
    {
        if (updateFilterColorEvent) updateFilterColorEvent.OnColorEventRaised += UpdateFilter;
    }

    private void OnDisable()
    {
        if (updateFilterColorEvent) updateFilterColorEvent.OnColorEventRaised -= UpdateFilter;
    }
    #endregion

    #region Filter Control
    public void UpdateFilter(Color shieldColor, float targetAlpha)
    {
        if (!overlayImage) return;

        // Stopping the previous fade first keeps two coroutines from writing the color in the same
        // frames.
        if (fadeRoutine is not null) StopCoroutine(fadeRoutine);
        fadeRoutine = StartCoroutine(FadeOverlay(shieldColor, targetAlpha));
    }

    /// <summary>
    /// Lerps alpha over fadeDuration using frame time; e.g. fading from 0 to 0.6 over 0.25 s gives
    /// alpha 0.24 after 0.1 s. The image stays enabled during the fade and is disabled when the
    /// target is about zero. A duration of zero or less applies the result at once.
    /// </summary>
    private IEnumerator FadeOverlay(Color baseColor, float targetAlpha)
    {
        if (fadeDuration <= 0f)
        {
            baseColor.a = targetAlpha;
            overlayImage.color = baseColor;
            overlayImage.enabled = !Mathf.Approximately(targetAlpha, 0f);
            fadeRoutine = null;
            yield break;
        }

        overlayImage.enabled = true;
        float startAlpha = overlayImage.color.a;
        float elapsed = 0f;

        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / fadeDuration);
            float alpha = Mathf.Lerp(startAlpha, targetAlpha, t);
            baseColor.a = alpha;
            overlayImage.color = baseColor;
            yield return null;
        }

        baseColor.a = targetAlpha;
        overlayImage.color = baseColor;

        if (Mathf.Approximately(targetAlpha, 0f))
            overlayImage.enabled = false;

        fadeRoutine = null;
    }
    #endregion
}
