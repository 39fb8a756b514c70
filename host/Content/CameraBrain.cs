// Host content: plays the part of two things a Unity scene's camera has and the game never names:
// Cinemachine's brain on the camera (each LateUpdate the Unity camera takes the pose and lens of
// the live CinemachineCamera: its follow target's position plus the follow offset in the tracker's
// binding mode, and the target's rotation when CinemachineRotateWithFollowTarget is on it) and the
// Screen Space - Camera canvases that the camera renders (placed planeDistance in front of it,
// facing it, scaled so one canvas unit is one screen pixel). Damping and noise are not simulated.
// It only places the camera and its canvases; the game decides where the target flies.
using Unity.Cinemachine;
using Unity.Cinemachine.TargetTracking;
using UnityEngine;

namespace Host.Content
{
    [DefaultExecutionOrder(int.MaxValue - 1)]
    public sealed class CameraBrain : MonoBehaviour
    {
        public CinemachineCamera liveCamera;
        public RectTransform[] cameraCanvases = new RectTransform[0];
        public float planeDistance = 100f;

        private void LateUpdate()
        {
            var cam = GetComponent<Camera>();
            if (liveCamera != null && liveCamera.isActiveAndEnabled)
            {
                Transform target = liveCamera.Follow;
                if (target != null)
                {
                    var follow = liveCamera.GetComponent<CinemachineFollow>();
                    Vector3 offset = follow != null ? follow.FollowOffset : Vector3.zero;
                    BindingMode mode = follow != null ? follow.TrackerSettings.BindingMode : BindingMode.WorldSpace;
                    transform.position = target.position + BindingRotation(mode, target.rotation) * offset;

                    if (liveCamera.GetComponent<CinemachineRotateWithFollowTarget>() != null)
                        transform.rotation = target.rotation;
                    else if (liveCamera.LookAt != null && liveCamera.LookAt.position != transform.position)
                        transform.rotation = Quaternion.LookRotation(liveCamera.LookAt.position - transform.position, Vector3.up);
                    liveCamera.transform.SetPositionAndRotation(transform.position, transform.rotation);
                }
                if (cam != null)
                    cam.fieldOfView = liveCamera.Lens.FieldOfView;
            }

            if (cam == null)
                return;
            // A Screen Space - Camera canvas spans the view at planeDistance: pixels * scale = world units.
            float scale = 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) / Screen.height;
            foreach (RectTransform canvas in cameraCanvases)
            {
                if (canvas == null)
                    continue;
                canvas.SetPositionAndRotation(transform.position + transform.forward * planeDistance, transform.rotation);
                canvas.localScale = new Vector3(scale, scale, scale);
                canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
            }
        }

        private static Quaternion BindingRotation(BindingMode mode, Quaternion targetRotation)
        {
            switch (mode)
            {
                case BindingMode.WorldSpace:
                    return Quaternion.identity;
                case BindingMode.LockToTargetNoRoll:
                {
                    Vector3 forward = targetRotation * Vector3.forward;
                    return forward.sqrMagnitude > 0f ? Quaternion.LookRotation(forward, Vector3.up) : Quaternion.identity;
                }
                case BindingMode.LockToTargetWithWorldUp:
                {
                    Vector3 forward = targetRotation * Vector3.forward;
                    forward.y = 0f;
                    return forward.sqrMagnitude > 0f ? Quaternion.LookRotation(forward, Vector3.up) : Quaternion.identity;
                }
                default:
                    return targetRotation;
            }
        }
    }
}
