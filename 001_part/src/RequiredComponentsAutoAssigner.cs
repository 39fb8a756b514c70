/*
 * Connects the plane given to Assign with the camera, UI and altimeter components found under this
 * object. The camera follows the plane and uses its offset, the UI gets the camera's Camera, and
 * the altimeter tracks the plane. Awake and OnValidate repeat this wiring, but it does nothing
 * until a plane is bound.
 */
using UnityEngine;

public class RequiredComponentsAutoAssigner : MonoBehaviour
{
    private TestPlayerController plane;
    private PrimaryCameraController primaryCamera;
    private TestUIManager uiManager;
    private AltimeterSystem altimeterSystem;

    private void Awake()
    {
        AssignInternal();
    }

    private void OnValidate()
    {
        AssignInternal();
    }

    public void Assign(TestPlayerController targetPlane)
    {
        // Only the first bound plane is kept. A different plane passed in later is destroyed
        // instead of replacing it.
        if (plane && plane != targetPlane)
        {
            Destroy(targetPlane.gameObject);
            return;
        }

        this.plane = targetPlane;
        AssignInternal();
    }

    private void AssignInternal()
    {
        if (!plane)
            return;

        uiManager = GetComponentInChildren<TestUIManager>();
        primaryCamera = GetComponentInChildren<PrimaryCameraController>();
        altimeterSystem = GetComponentInChildren<AltimeterSystem>();

        // Camera Follow
        if (primaryCamera)
        {
            primaryCamera.SetFollowTarget(plane.transform);
            primaryCamera.cameraOffset = plane.cameraOffset;

            if (uiManager)
                uiManager.PlayerCamera = primaryCamera.GetComponent<Camera>();

            primaryCamera.DestroyOtherCameras();
        }

        // Altimeter
        if (altimeterSystem)
        {
            altimeterSystem.Player = plane.transform;
        }
    }
}
