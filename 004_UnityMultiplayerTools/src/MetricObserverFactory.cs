/*
 * Each call builds a fresh MetricObserver, handed out as IMetricObserver.
 */
using Unity.Multiplayer.Tools.NetStats;

namespace Unity.Multiplayer.Tools
{
    internal static class MetricObserverFactory
    {
        internal static IMetricObserver Construct() => new MetricObserver();
    }
}
