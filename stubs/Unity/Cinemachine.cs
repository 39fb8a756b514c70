// Stand-in for the Cinemachine package (Unity.Cinemachine), not the real one.
// Written from its public documentation and from how the project calls it. State holders only:
// the camera, follow, rotation and noise components keep the values set on them; nothing moves
// the Unity camera.
using System;
using UnityEngine;

namespace Unity.Cinemachine.TargetTracking
{
    public enum BindingMode
    {
        LockToTargetOnAssign = 0,
        LockToTargetWithWorldUp = 1,
        LockToTargetNoRoll = 2,
        LockToTarget = 3,
        WorldSpace = 4,
        LazyFollow = 5,
    }

    /// <summary>How a follow component tracks its target.</summary>
    [Serializable]
    public struct TrackerSettings
    {
        public BindingMode BindingMode;
        public Vector3 PositionDamping;
    }
}

namespace Unity.Cinemachine
{
    /// <summary>Lens of a Cinemachine camera (vertical field of view in degrees).</summary>
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineCamera : MonoBehaviour
    {
        public LensSettings Lens = new LensSettings { FieldOfView = 60f };
        [SerializeField] private Transform m_Follow;
        [SerializeField] private Transform m_LookAt;

        public Transform Follow { get => m_Follow; set => m_Follow = value; }
        public Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
    }

    public class CinemachineFollow : MonoBehaviour
    {
        public Vector3 FollowOffset = new Vector3(0f, 0f, -10f);
        public TargetTracking.TrackerSettings TrackerSettings = new TargetTracking.TrackerSettings
        {
            BindingMode = TargetTracking.BindingMode.WorldSpace,
            PositionDamping = Vector3.one,
        };
    }

    public class CinemachineRotateWithFollowTarget : MonoBehaviour
    {
        public float Damping;
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public float AmplitudeGain = 1f;
        public float FrequencyGain = 1f;
    }
}
