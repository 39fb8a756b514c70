/*
 * Moves a camera around one of several plane transforms: it circles the current plane on its own,
 * lets the user drag to look around it freely, zooms through field of view by pinch or scroll, and
 * animates between planes. Update dispatches on the mode: Orbit advances a target angle and eases
 * toward it, while FreeLook follows the dragged angle and height and, after an idle delay, starts
 * a coroutine that eases back and resumes Orbit. Plane changes run as a coroutine that pauses
 * Update through isTransitioning and then restores the earlier mode. Until Initialize supplies
 * planes, Update and the positioning methods return early.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Unity runs this component's Awake and Update before scripts that keep the default order of 0.
/// </summary>
[DefaultExecutionOrder(-10)]
public class SelectionCameraController : MonoBehaviour
{
    [Header("Zoom")]
    [SerializeField] private Camera controlledCamera;

    /// <summary>
    /// Starts empty so the Length == 0 checks throughout act as the "not initialized" guard.
    /// </summary>
    private Transform[] planeTargets = Array.Empty<Transform>();
    private int currentPlaneIndex;

    // Orbit
    [Header("Orbit")]
    [SerializeField] private float orbitRadius = 12f;
    [SerializeField] private float orbitHeight = 4f;
    [SerializeField] private float lookAtHeight = 2f;
    [SerializeField] private float orbitSpeed = 15f;
    [SerializeField] private float orbitFollowSpeed = 4f;
    [SerializeField] private float orbitPositionLerpSpeed = 4f;

    /// <summary>
    /// Yaw in degrees around the current plane; in Orbit it chases targetOrbitAngle, which only
    /// Orbit mode advances.
    /// </summary>
    private float currentOrbitAngle;
    private float targetOrbitAngle;
    /// <summary>
    /// Vertical offset of the camera above the plane's position, separate from the look-at height.
    /// </summary>
    private float currentHeight;

    // Transition
    [Header("Transition")]
    [SerializeField] private AnimationCurve transitionCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    // Mouse drag / free look
    [Header("Free Look")]
    [SerializeField] private float freeLookYawSensitivity = 0.15f;
    [SerializeField] private float freeLookPitchSensitivity = 0.01f;
    [SerializeField] private MinMaxFloat freeLookHeight = new(-1f, 6f);
    [SerializeField] private float idleDelay = 1.5f;
    [SerializeField] private float idleReturnSpeed = 2f;

    private Vector2 lastPointerPosition;
    private bool isDragging;
    private bool isTransitioning;
    private float idleTimer;
    private Coroutine idleReturnRoutine;
    private Coroutine transitionRoutine;
    /// <summary>
    /// Restored when TransitionToPlane interrupts a running transition, which would otherwise leave
    /// mode stuck at Transition.
    /// </summary>
    private SelectionCameraMode modeBeforeTransition = SelectionCameraMode.Orbit;

    private SelectionCameraMode mode = SelectionCameraMode.Orbit;

    // Touch pinch zoom
    [SerializeField] private float defaultFieldOfView = 24f;
    [SerializeField] private float pinchZoomSensitivity = 0.1f;
    /// <summary>
    /// Every zoom change passes through SetZoom, which clamps to this range.
    /// </summary>
    [SerializeField] private MinMaxFloat fieldOfView = new(16f, 32f);

    private bool isPinchingZoom;
    private float lastPinchDistance;

    private void Awake() => ConfigureCamera();

    public bool IsTransitioning => isTransitioning;

    /// <summary>
    /// Derives angle and height from where the camera already is relative to the start plane, so
    /// there is no jump. Example: an offset of (12, 10, 0) gives Atan2(-12, 0) = -90°, and the
    /// height 10 is clamped to 6 by the default range; the actual distance is discarded, and
    /// AlignToCurrentState places the camera at orbitRadius.
    /// </summary>
    public void Initialize(Transform[] planes, int startIndex)
    {
        ConfigureCamera();

        planeTargets = planes ?? Array.Empty<Transform>();
        if (planeTargets.Length == 0) return;

        currentPlaneIndex = Mathf.Clamp(startIndex, 0, planeTargets.Length - 1);

        Vector3 offset = transform.position - planeTargets[currentPlaneIndex].position;
        Vector3 flatOffset = new(offset.x, 0f, offset.z);
        // A camera directly above or on the target has no horizontal direction, so the current
        // angle is used instead.
        if (flatOffset.sqrMagnitude <= Mathf.Epsilon)
            flatOffset = Quaternion.Euler(0f, currentOrbitAngle, 0f) * (orbitRadius * Vector3.back);

        currentOrbitAngle = Mathf.Atan2(-flatOffset.x, -flatOffset.z) * Mathf.Rad2Deg;
        targetOrbitAngle = currentOrbitAngle;
        currentHeight = freeLookHeight.Clamp(offset.y);

        AlignToCurrentState();
    }

    private void Update()
    {
        // While a transition runs, the coroutine alone owns the transform.
        if (planeTargets.Length == 0 || isTransitioning) return;

        switch (mode)
        {
            case SelectionCameraMode.Orbit:
                UpdateOrbit();
                break;

            case SelectionCameraMode.FreeLook:
                UpdateFreeLook();
                break;
        }
    }

    /// <summary>
    /// Places the camera at once, keeping the current angle and height.
    /// </summary>
    public void SnapToPlane(int planeIndex)
    {
        if (planeTargets.Length == 0) return;
        currentPlaneIndex = Mathf.Clamp(planeIndex, 0, planeTargets.Length - 1);
        isTransitioning = false;
        mode = SelectionCameraMode.Orbit;
        AlignToCurrentState();
    }

    public void TransitionToPlane(int planeIndex, float transitionDuration)
    {
        if (planeTargets.Length == 0) return;

        // The interrupted transition did not update currentPlaneIndex, so the new one starts from
        // the old plane's index and the camera's present, partly moved, position.
        if (transitionRoutine != null)
        {
            StopCoroutine(transitionRoutine);
            transitionRoutine = null;
            if (isTransitioning)
            {
                mode = modeBeforeTransition;
                isTransitioning = false;
            }
        }
        transitionRoutine = StartCoroutine(TransitionRoutine(planeIndex, transitionDuration));
    }

    private IEnumerator TransitionRoutine(int planeIndex, float transitionDuration)
    {
        int nextIndex = Mathf.Clamp(planeIndex, 0, planeTargets.Length - 1);
        // Moving to the same plane does nothing, but the handle is still cleared so the next call
        // does not try to stop it.
        if (nextIndex == currentPlaneIndex) { transitionRoutine = null; yield break; }

        isTransitioning = true;
        SelectionCameraMode previousMode = mode;
        modeBeforeTransition = previousMode;
        mode = SelectionCameraMode.Transition;

        Transform previousTarget = planeTargets[currentPlaneIndex];
        Transform nextTarget = planeTargets[nextIndex];
        // Yaw is kept so the orbit continues from the same side after arrival; the end position
        // uses orbitHeight, not the current height.
        float preservedAngle = currentOrbitAngle;
        float preservedTargetAngle = targetOrbitAngle;

        Vector3 startPosition = transform.position;
        Vector3 endPosition = GetOrbitPosition(nextIndex, preservedAngle, orbitHeight);

        float elapsed = 0f;
        // A zero or negative duration skips the loop and jumps straight to the final pose.
        while (elapsed < transitionDuration)
        {
            float t = Mathf.Clamp01(elapsed / transitionDuration);
            float eased = transitionCurve != null ? transitionCurve.Evaluate(t) : t;

            transform.position = Vector3.Lerp(startPosition, endPosition, eased);
            // The look point slides from the old plane to the new one, so the view turns smoothly
            // rather than snapping.
            Vector3 lookPoint = Vector3.Lerp(previousTarget.position, nextTarget.position, eased) + Vector3.up * lookAtHeight;
            transform.rotation = Quaternion.LookRotation(lookPoint - transform.position);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // The last frame in the loop has t below 1, so the exact end pose is set here.
        currentPlaneIndex = nextIndex;
        transform.position = endPosition;
        LookAtTarget();

        currentOrbitAngle = preservedAngle;
        targetOrbitAngle = preservedTargetAngle;
        currentHeight = orbitHeight;
        mode = previousMode;
        isTransitioning = false;
        transitionRoutine = null;
    }

    /// <summary>
    /// Ignored during a pinch; it cancels any idle return so the drag takes control at once.
    /// </summary>
    public void BeginDrag(Vector2 pointerPosition)
    {
        if (isPinchingZoom) return;

        if (idleReturnRoutine != null)
        {
            StopCoroutine(idleReturnRoutine);
            idleReturnRoutine = null;
        }

        mode = SelectionCameraMode.FreeLook;
        isDragging = true;
        lastPointerPosition = pointerPosition;
    }

    public void HandleDrag(Vector2 pointerPosition)
    {
        if (!isDragging || mode != SelectionCameraMode.FreeLook) return;

        Vector2 delta = pointerPosition - lastPointerPosition;
        lastPointerPosition = pointerPosition;

        // Example: 100 px to the right at 0.15 lowers the angle by 15°, wrapped into [0, 360).
        currentOrbitAngle = Mathf.Repeat(currentOrbitAngle - freeLookYawSensitivity * delta.x, 360f);
        // Example: 100 px upward at 0.01 raises the height by 1, then it is clamped to
        // freeLookHeight.
        currentHeight = freeLookHeight.Clamp(currentHeight + freeLookPitchSensitivity * delta.y);
        AlignToCurrentState();
    }

    public void EndDrag()
    {
        // Resetting idleTimer makes the idle delay count from the release.
        if (mode != SelectionCameraMode.FreeLook && mode != SelectionCameraMode.Transition) return;
        isDragging = false;
        lastPointerPosition = Vector2.zero;
        idleTimer = 0f;
    }

    public void BeginPinch(float distance)
    {
        // A zero or negative finger distance is rejected, so a pinch never starts from it.
        if (distance <= Mathf.Epsilon) return;
        isPinchingZoom = true;
        lastPinchDistance = distance;
    }

    public void HandlePinch(float distance)
    {
        if (!isPinchingZoom || distance <= Mathf.Epsilon) return;

        float delta = distance - lastPinchDistance;
        // Example: fingers spreading by 50 px at 0.1 lower the FOV by 5 (zooming in) before
        // clamping.
        SetZoom(controlledCamera.fieldOfView - pinchZoomSensitivity * delta);
        lastPinchDistance = distance;
    }
    
    public void HandleScroll(float scrollValue)
    {
        // One positive scroll unit at 0.1 sensitivity lowers the FOV by 1.5; resetting idleTimer
        // postpones the free-look return.
        float delta = -scrollValue * (15f * pinchZoomSensitivity);
        SetZoom(controlledCamera.fieldOfView + delta);
        
        idleTimer = 0f;
    }

    public void EndPinch()
    {
        if (!isPinchingZoom) return;
        isPinchingZoom = false;
        lastPinchDistance = 0f;
        idleTimer = 0f;
    }

    /// <summary>
    /// Angle and height ease with a frame-rate-dependent Lerp factor, and the position is smoothed
    /// again on top, so the camera trails the orbit slightly.
    /// </summary>
    private void UpdateOrbit()
    {
        targetOrbitAngle = Mathf.Repeat(targetOrbitAngle + orbitSpeed * Time.deltaTime, 360f);
        currentOrbitAngle = Mathf.LerpAngle(currentOrbitAngle, targetOrbitAngle, orbitFollowSpeed * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, orbitHeight, orbitFollowSpeed * Time.deltaTime);

        Vector3 target = GetOrbitPosition(currentPlaneIndex, currentOrbitAngle, currentHeight);
        transform.position = Vector3.Lerp(transform.position, target, orbitPositionLerpSpeed * Time.deltaTime);
        LookAtTarget();
    }

    private void UpdateFreeLook()
    {
        // While the user is interacting, the camera snaps to the dragged state and the idle timer
        // does not run.
        if (isDragging || isPinchingZoom)
        {
            AlignToCurrentState();
            return;
        }

        Vector3 target = GetOrbitPosition(currentPlaneIndex, currentOrbitAngle, currentHeight);
        transform.position = Vector3.Lerp(transform.position, target, orbitPositionLerpSpeed * Time.deltaTime);
        LookAtTarget();

        idleTimer += Time.deltaTime;
        if (idleTimer >= idleDelay && idleReturnRoutine == null)
            idleReturnRoutine = StartCoroutine(ReturnToAutoOrbit());
    }

    private IEnumerator ReturnToAutoOrbit()
    {
        // Example: idleReturnSpeed 2 gives a 0.5 s return; a speed of zero becomes a near-instant
        // return.
        float duration = Mathf.Approximately(idleReturnSpeed, 0f) ? 0.0001f : 1f / idleReturnSpeed;
        float elapsed = 0f;
        float startAngle = currentOrbitAngle;
        float startHeight = currentHeight;
        Vector3 startPosition = transform.position;
        // targetOrbitAngle stays frozen during free look, so the camera returns to where the
        // automatic orbit left off.
        Vector3 endPosition = GetOrbitPosition(currentPlaneIndex, targetOrbitAngle, orbitHeight);

        while (elapsed < duration)
        {
            float t = Mathf.Clamp01(elapsed / duration);
            // LerpAngle takes the shorter way around, so 350° to 10° passes through 0°.
            currentOrbitAngle = Mathf.LerpAngle(startAngle, targetOrbitAngle, t);
            currentHeight = Mathf.Lerp(startHeight, orbitHeight, t);
            transform.position = Vector3.Lerp(startPosition, endPosition, t);
            LookAtTarget();
            elapsed += Time.deltaTime;
            yield return null;
        }

        currentOrbitAngle = targetOrbitAngle;
        currentHeight = orbitHeight;
        transform.position = endPosition;
        LookAtTarget();

        idleReturnRoutine = null;
        idleTimer = 0f;
        // A drag that starts during this routine stops it through BeginDrag, so these lines only
        // run after a full return.
        mode = SelectionCameraMode.Orbit;
    }

    /// <summary>
    /// Places the camera exactly, with no smoothing, from the stored angle and height.
    /// </summary>
    private void AlignToCurrentState()
    {
        if (planeTargets.Length == 0) return;
        Vector3 target = GetOrbitPosition(currentPlaneIndex, currentOrbitAngle, currentHeight);
        transform.position = target;
        LookAtTarget();
    }

    /// <summary>
    /// Rotates a point orbitRadius behind the plane around the Y axis. Example: angle 90 and radius
    /// 12 give (-12, height, 0) from the plane's position.
    /// </summary>
    private Vector3 GetOrbitPosition(int planeIndex, float angle, float height)
    {
        if (planeTargets.Length == 0) return transform.position;

        // The index is clamped, so an out-of-range value picks the nearest plane.
        Transform planeTransform = planeTargets[Mathf.Clamp(planeIndex, 0, planeTargets.Length - 1)];
        Vector3 orbitOffset = Quaternion.Euler(0f, angle, 0f) * (orbitRadius * Vector3.back);
        Vector3 offset = new(orbitOffset.x, height, orbitOffset.z);
        return planeTransform.position + offset;
    }

    private void LookAtTarget()
    {
        if (planeTargets.Length == 0) return;

        // The camera aims lookAtHeight above the plane's origin rather than at the origin itself.
        Vector3 lookTarget = planeTargets[currentPlaneIndex].position + Vector3.up * lookAtHeight;
        transform.rotation = Quaternion.LookRotation(lookTarget - transform.position);
    }

    /// <summary>
    /// Looks for a camera on this object first, then in its children; without one, zoom calls do
    /// nothing.
    /// </summary>
    private void ConfigureCamera()
    {
        if (!controlledCamera)
        {
            controlledCamera = GetComponent<Camera>();
            if (!controlledCamera) controlledCamera = GetComponentInChildren<Camera>();
        }
        if (!controlledCamera) return;

        // A non-positive default adopts the camera's existing FOV as the starting zoom.
        if (defaultFieldOfView <= 0f) defaultFieldOfView = controlledCamera.fieldOfView;
        SetZoom(defaultFieldOfView);
    }

    private void SetZoom(float fov)
    {
        if (!controlledCamera) return;
        // Example: a request of 40 with the default range becomes 32.
        controlledCamera.fieldOfView = fieldOfView.Clamp(fov);
    }
}
