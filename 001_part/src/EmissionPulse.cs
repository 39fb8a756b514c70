/*
 * Drives a per-renderer emission colour that pulses in brightness and fades between random
 * saturated hues. Brightness ping-pongs across intensityRange at pulseSpeed, while the colour
 * crossfades from currentColor to targetColor over colorChangeInterval seconds and then draws a
 * new target.
 */
using System;
using UnityEngine;

/// <summary>
/// Pulses the emission color of a material over time, shifting hue periodically to produce a rainbow illumination effect.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class EmissionPulse : MonoBehaviour
{
	[Header("Emission Settings")]
	[SerializeField] private string emissionProperty = "_EmissionColor";
	[SerializeField] private MinMaxFloat intensityRange = new(1f, 5f);
	[SerializeField] private float pulseSpeed = 2f;
	[SerializeField] private float colorChangeInterval = 2f;

	private Material materialRef;
	private Color currentColor;
	private Color targetColor;
	private float colorLerpTimer;

	private void Awake()
	{
		// Renderer.material returns this renderer's own material instance, so the pulse leaves
		// shared materials unchanged; OnDestroy releases the instance.
		materialRef = GetComponent<Renderer>().material;
		currentColor = UnityEngine.Random.ColorHSV(0f, 1f, 0.8f, 1f, 0.8f, 1f);
		targetColor = UnityEngine.Random.ColorHSV(0f, 1f, 0.8f, 1f, 0.8f, 1f);
	}

	private void Update()
	{
		float pingPongValue = Mathf.PingPong(Time.time * pulseSpeed, 1f);
		float intensity = intensityRange.Lerp01(pingPongValue);

		// Keeps a zero or negative interval from dividing by zero; such an interval makes each
		// frame finish a crossfade.
		float safeInterval = Mathf.Max(colorChangeInterval, Mathf.Epsilon);
		colorLerpTimer += Time.deltaTime / safeInterval;

		// With a 2 s interval and 60 fps the timer gains about 0.0083 per frame and passes 1 after
		// 120 frames.
		if (colorLerpTimer >= 1f)
		{
			currentColor = targetColor;
			targetColor = UnityEngine.Random.ColorHSV(0f, 1f, 0.8f, 1f, 0.8f, 1f);
			colorLerpTimer = 0f;
		}

		Color lerpedColor = Color.Lerp(currentColor, targetColor, colorLerpTimer);
		materialRef.SetColor(emissionProperty, lerpedColor * intensity);
	}

	private void OnDestroy()
	{
		if (materialRef != null)
		{
			Destroy(materialRef);
		}
	}
}
