/*
 * Copies a given field of view onto the Camera on this same object, unless matchFOV is turned off.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class AuxilliaryCameraController : MonoBehaviour
{
    [SerializeField] private bool matchFOV = true;
    private Camera auxCamera;

    private void Awake()
    {
        auxCamera = GetComponent<Camera>();
    }

    public void SetFOV(float fov)
    {
        if (!matchFOV || !auxCamera) return;
        auxCamera.fieldOfView = fov;
    }
}
