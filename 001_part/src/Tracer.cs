/*
 * Draws a tracer as a two-point LineRenderer streak. Play sets it up, and Update moves the head
 * toward the end point at a fixed speed while the tail trails at most visibleLength behind.
 * StopTracer hides the line and deactivates the GameObject when the head arrives, the lifetime
 * runs out or Play gets unusable input. Because the object deactivates itself, the caller must
 * activate it again before Update can run for a new Play.
 */
using UnityEngine;

/// Visual tracer that extends from the firing point towards the target and disappears when it arrives or its lifetime ends.
[RequireComponent(typeof(LineRenderer))]
public class Tracer : MonoBehaviour
{
    [SerializeField] private LineRenderer lineRenderer;
    private Vector3 startPoint;
    private Vector3 endPoint;
    private Vector3 headPosition;
    private Vector3 tailPosition;
    private Vector3 direction;
    private float tracerSpeed;
    private float tracerLifetime;
    private float tracerWidth;
    private float visibleLength;
    private float elapsedLifetime;
    private bool isPlaying;

    public void Play(Vector3 start, Vector3 end, float speed, float lifetime, float width, float length, MinMaxColor colorGradient)
    {
        startPoint = start;
        endPoint = end;
        direction = (endPoint - startPoint).normalized;
        tracerSpeed = Mathf.Max(0f, speed);
        tracerLifetime = Mathf.Max(0f, lifetime);
        tracerWidth = Mathf.Max(0f, width);
        visibleLength = Mathf.Max(0f, length);

        headPosition = startPoint;
        tailPosition = startPoint;
        elapsedLifetime = 0f;

        // If speed, lifetime, width or length is zero, there is nothing to animate, so the tracer
        // stops at once.
        isPlaying = tracerSpeed > 0f && tracerLifetime > 0f && tracerWidth > 0f && visibleLength > 0f;

        lineRenderer.positionCount = 2;
        lineRenderer.startWidth = tracerWidth;
        // Position 0 is the head, so the head is drawn at full width and colorGradient.min, and
        // the tail at half width and colorGradient.max.
        lineRenderer.endWidth = tracerWidth / 2f;
        ApplyColorGradient(colorGradient);

        lineRenderer.enabled = isPlaying;

        if (!isPlaying)
        {
            StopTracer();
            return;
        }

        UpdateLinePositions();
    }

    private void Update()
    {
        if (!isPlaying)
            return;

        float deltaTime = Time.deltaTime;
        elapsedLifetime += deltaTime;

        if (elapsedLifetime >= tracerLifetime)
        {
            StopTracer();
            return;
        }

        headPosition = Vector3.MoveTowards(headPosition, endPoint, tracerSpeed * deltaTime);
        Vector3 travelled = headPosition - startPoint;
        // The tail leaves the start only after the head has covered visibleLength. With length 5
        // and the head 12 units along, the tail sits 7 units along.
        float travelledAlongDirection = Mathf.Max(0f, Vector3.Dot(travelled, direction));
        float tailTravel = Mathf.Max(0f, travelledAlongDirection - visibleLength);

        tailPosition = startPoint + direction * tailTravel;
        UpdateLinePositions();

        // Arrival is detected within 0.01 units of the end point.
        if ((headPosition - endPoint).sqrMagnitude < 0.0001f)
            StopTracer();
    }

    private void UpdateLinePositions()
    {
        lineRenderer.SetPosition(0, headPosition);
        lineRenderer.SetPosition(1, tailPosition);
    }

    private void ApplyColorGradient(in MinMaxColor colorGradient)
    {
        if (lineRenderer == null)
            return;

        Gradient gradient = new Gradient();
        gradient.SetKeys(
            new[]
            {
                new GradientColorKey(colorGradient.min, 0f),
                new GradientColorKey(colorGradient.max, 1f)
            },
            new[]
            {
                new GradientAlphaKey(colorGradient.min.a, 0f),
                new GradientAlphaKey(colorGradient.max.a, 1f)
            });

        lineRenderer.colorGradient = gradient;
        lineRenderer.startColor = colorGradient.min;
        lineRenderer.endColor = colorGradient.max;
    }

    private void StopTracer()
    {
        isPlaying = false;
        elapsedLifetime = 0f;
        headPosition = startPoint;
        tailPosition = startPoint;

        if (lineRenderer != null)
        {
            lineRenderer.enabled = false;
            lineRenderer.positionCount = 0;
        }

        // Deactivating the object stops Update until the caller activates it again.
        gameObject.SetActive(false);
    }
}
