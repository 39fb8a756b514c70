namespace Unity.Services.CloudSave.Internal
{
    /// <summary>
    /// Engine state the requests report to the service (the Unity-Client-Mode header).
    /// </summary>
    internal static class EngineStateHelper
    {
        /// <summary>True while the game runs (play mode), false in the editor outside play mode.</summary>
        internal static bool IsPlaying => UnityEngine.Application.isPlaying;
    }
}
