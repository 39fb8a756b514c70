using Unity.Multiplayer.Tools.NetStats;

namespace Unity.Multiplayer.Tools
{
    /// <summary>
    /// The observer that MetricObserverFactory hands out. The NetStats contract asks nothing of
    /// it, so it holds no state.
    /// </summary>
    internal class MetricObserver : IMetricObserver
    {
    }
}
