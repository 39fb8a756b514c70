// Stand-in for the Multiplayer Tools package (Unity.Multiplayer.Tools.NetStats), not the real package.
namespace Unity.Multiplayer.Tools.NetStats
{
    /// <summary>
    /// Receiver of the network metrics that the multiplayer tools gather. The project only creates
    /// observers (MetricObserverFactory) and calls nothing on them, so the contract is empty.
    /// </summary>
    public interface IMetricObserver
    {
    }
}
