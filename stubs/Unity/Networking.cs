// Stand-in for Unity's engine (UnityEngine.Networking), not the real engine.
// The project only names this namespace in a using directive and calls nothing in it; the
// service clients go over System.Net.Http instead of UnityWebRequest.
namespace UnityEngine.Networking
{
    /// <summary>Keeps the namespace present in the stand-in assembly; it has no members.</summary>
    internal static class NetworkingNamespace
    {
    }
}
