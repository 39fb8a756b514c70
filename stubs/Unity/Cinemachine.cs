// Stand-in for the Cinemachine package, not the real one.
namespace Unity.Cinemachine
{
    public class CinemachineCamera : UnityEngine.MonoBehaviour { }
    public class CinemachineBasicMultiChannelPerlin : UnityEngine.MonoBehaviour { }
    public class CinemachineRotateWithFollowTarget : UnityEngine.MonoBehaviour { }
    public class CinemachineFollow : UnityEngine.MonoBehaviour { }
}
namespace Unity.Cinemachine.TargetTracking
{
    public enum BindingMode { LockToTargetOnAssign, LockToTargetWithWorldUp, LockToTargetNoRoll, LockToTarget, WorldSpace, LazyFollow }
}
