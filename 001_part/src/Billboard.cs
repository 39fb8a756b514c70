/*
 * After every other update each frame, rotates this object to face the same way as the target
 * camera, falling back to Camera.main when no camera is set.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    [SerializeField] private Camera targetCamera;

    private void LateUpdate()
    {
        if (!targetCamera) targetCamera = Camera.main;
        if (!targetCamera) return;

        Vector3 lookTargetPos = transform.position + (targetCamera.transform.rotation * Vector3.forward);
        Vector3 dir = (targetCamera.transform.rotation * Vector3.up);
        transform.LookAt(lookTargetPos, dir);
    }
}
