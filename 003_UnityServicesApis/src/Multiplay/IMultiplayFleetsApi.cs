/*
 * Declares one Multiplay fleets call that returns a fleet's QoS regions as a List of FleetRegion.
 */
using System.Collections.Generic;
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Multiplay;

namespace Unity.Services.Apis.Multiplay
{
    public interface IMultiplayFleetsApi : IApiAccessor
    {
        ApiOperation<List<FleetRegion>> ListFleetQoSRegions(string fleetId, CancellationToken cancellationToken = default(CancellationToken));
    }
}
