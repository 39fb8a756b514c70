// Stand-in for the MicahW PointGrass package, not the real one.
namespace MicahW.PointGrass
{
    public class PointGrassRenderer : UnityEngine.MonoBehaviour { }
    public static class PointGrassCommon { }
}
