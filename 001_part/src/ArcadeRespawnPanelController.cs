using System;
using System.Collections;
using System.Globalization;
using TMPro;
using UnityEngine;

// Drives a self-contained respawn countdown overlay.
// The panel sits hidden, pops up when a respawn sequence is played,
// counts down visibly, briefly fades to black during the actual reposition,
// then fades back out and disappears again. Everything lives on this component
// so it can be wired through plain prefab serialized references.
[DisallowMultipleComponent]
public sealed class ArcadeRespawnPanelController : MonoBehaviour
{
	[Header("Timing")]
	[SerializeField, Min(0f)] private float respawnDurationSeconds = 3f;
	[SerializeField, Min(0f)] private float fadeOutDurationSeconds = 0.4f;
	[SerializeField, Min(0f)] private float fadeInDurationSeconds = 0.4f;

	[Header("References")]
	[SerializeField] private CanvasGroup panelCanvasGroup;
	[SerializeField] private CanvasGroup fadeCanvasGroup;
	[SerializeField] private TMP_Text countdownLabel;

	private Coroutine sequenceRoutine;

	public bool IsPlaying => sequenceRoutine != null;

	private void Awake()
	{
		HideImmediate();
	}

	/// <summary>
	/// Stopping mid-sequence skips any callback that has not yet run and returns both groups to
	/// hidden.
	/// </summary>
	private void OnDisable()
	{
		if (sequenceRoutine != null)
			StopCoroutine(sequenceRoutine);

		sequenceRoutine = null;
		HideImmediate();
	}

	private void OnValidate()
	{
		// Keep the configured durations non-negative and never smaller
		// than the fade envelope, so callers don't have to.
		respawnDurationSeconds = Mathf.Max(0f, respawnDurationSeconds);
		fadeOutDurationSeconds = Mathf.Max(0f, fadeOutDurationSeconds);
		fadeInDurationSeconds = Mathf.Max(0f, fadeInDurationSeconds);

		float fadeEnvelope = fadeOutDurationSeconds + fadeInDurationSeconds;
		if (respawnDurationSeconds < fadeEnvelope)
			respawnDurationSeconds = fadeEnvelope;
	}

	// Kicks off the countdown sequence.
	// `onRespawnDuringBlack` is invoked at the deepest point of the fade-out, while the
	// screen is still fully covered, so the caller can safely move the
	// player without the visual snapping into view.
	public bool PlayRespawnSequence(float sequenceDurationSeconds, Action onRespawnDuringBlack, Action onSequenceCompleted = null)
	{
		if (IsPlaying)
			return false;

		// A zero or negative duration falls back to respawnDurationSeconds inside the routine. A
		// call made while a sequence is running returns false and is not queued.
		float resolvedDurationSeconds = Mathf.Max(0f, sequenceDurationSeconds);
		sequenceRoutine = StartCoroutine(PlayRespawnSequenceRoutine(resolvedDurationSeconds, onRespawnDuringBlack, onSequenceCompleted));
		return true;
	}

	public void HideImmediate()
	{
		SetCanvasGroupState(panelCanvasGroup, false, 0f);
		SetCanvasGroupState(fadeCanvasGroup, false, 0f);
		// When idle, the label shows the configured full duration rather than whatever the last
		// sequence reached.
		UpdateCountdownLabel(respawnDurationSeconds);
	}

	private IEnumerator PlayRespawnSequenceRoutine(float sequenceDurationSeconds, Action onRespawnDuringBlack, Action onSequenceCompleted)
	{
		float elapsedSeconds = 0f;
		float totalDurationSeconds = sequenceDurationSeconds > 0f ? sequenceDurationSeconds : respawnDurationSeconds;
		// Example: a 3s total with 0.4s fades gives 2.2s of plain countdown, black at 2.6s and
		// hidden at 3s. A total shorter than both fades skips the countdown but still runs both
		// fades in full.
		float preFadeDurationSeconds = Mathf.Max(0f, totalDurationSeconds - fadeOutDurationSeconds - fadeInDurationSeconds);

		SetCanvasGroupState(panelCanvasGroup, true, 1f);
		SetCanvasGroupState(fadeCanvasGroup, true, 0f);
		UpdateCountdownLabel(totalDurationSeconds);

		while (elapsedSeconds < preFadeDurationSeconds)
		{
			// Unscaled time keeps the countdown and fades running while Time.timeScale is 0.
			elapsedSeconds = Mathf.Min(preFadeDurationSeconds, elapsedSeconds + Time.unscaledDeltaTime);
			UpdateCountdownLabel(Mathf.Max(0f, totalDurationSeconds - elapsedSeconds));
			yield return null;
		}

		float fadeElapsedSeconds = 0f;
		while (fadeElapsedSeconds < fadeOutDurationSeconds)
		{
			float delta = Time.unscaledDeltaTime;
			fadeElapsedSeconds = Mathf.Min(fadeOutDurationSeconds, fadeElapsedSeconds + delta);
			elapsedSeconds = Mathf.Min(totalDurationSeconds, elapsedSeconds + delta);

			float normalizedFade = fadeOutDurationSeconds > 0f ? fadeElapsedSeconds / fadeOutDurationSeconds : 1f;
			SetCanvasGroupState(fadeCanvasGroup, true, normalizedFade);
			UpdateCountdownLabel(Mathf.Max(0f, totalDurationSeconds - elapsedSeconds));
			yield return null;
		}

		SetCanvasGroupState(fadeCanvasGroup, true, 1f);
		// The label is forced to 0.00 at black even though the fade-in still has time left, 0.4s
		// in the example above.
		UpdateCountdownLabel(0f);
		onRespawnDuringBlack?.Invoke();

		fadeElapsedSeconds = 0f;
		while (fadeElapsedSeconds < fadeInDurationSeconds)
		{
			float delta = Time.unscaledDeltaTime;
			fadeElapsedSeconds = Mathf.Min(fadeInDurationSeconds, fadeElapsedSeconds + delta);
			elapsedSeconds = Mathf.Min(totalDurationSeconds, elapsedSeconds + delta);

			float normalizedFade = fadeInDurationSeconds > 0f ? fadeElapsedSeconds / fadeInDurationSeconds : 1f;
			SetCanvasGroupState(panelCanvasGroup, true, 1f - normalizedFade);
			yield return null;
		}

		HideImmediate();
		// The handle is cleared before the completion callback, so IsPlaying is false inside it
		// and the callback can start another sequence.
		sequenceRoutine = null;
		onSequenceCompleted?.Invoke();
	}

	private void UpdateCountdownLabel(float remainingSeconds)
	{
		if (!countdownLabel)
			return;

		float clamped = Mathf.Max(0f, remainingSeconds);
		countdownLabel.text = clamped.ToString("0.00", CultureInfo.InvariantCulture);
	}

	private static void SetCanvasGroupState(CanvasGroup canvasGroup, bool isVisible, float alpha)
	{
		if (!canvasGroup)
			return;

		canvasGroup.alpha = Mathf.Clamp01(alpha);
		canvasGroup.interactable = isVisible;
		canvasGroup.blocksRaycasts = isVisible;
	}
}
