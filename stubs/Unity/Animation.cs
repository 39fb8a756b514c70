// Stand-in for Unity's engine (animation), not the real engine.
namespace UnityEngine
{
    public class Animator : Behaviour { }
}
