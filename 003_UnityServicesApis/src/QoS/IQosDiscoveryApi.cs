/*
 * Declares QoS server discovery. GetServers filters by an optional region list and service.
 * GetServiceServers needs a serviceId and accepts optional region and fleet lists.
 */
using System.Collections.Generic;
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.QoS;

namespace Unity.Services.Apis.QoS
{
    public interface IQosDiscoveryApi : IApiAccessor
    {
        ApiOperation<QosServersResponseBody> GetServers(List<string> region = null, string service = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<QosServiceServersResponseBody> GetServiceServers(string serviceId, List<string> region = null, List<string> fleet = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
