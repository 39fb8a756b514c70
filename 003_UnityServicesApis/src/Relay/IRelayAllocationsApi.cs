/*
 * Declares the Relay calls over IApiAccessor. Allocation, join-code creation and joining each
 * require a request model. Each call returns its own response body type in an ApiOperation.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Relay;

namespace Unity.Services.Apis.Relay
{
    public interface IRelayAllocationsApi : IApiAccessor
    {
        ApiOperation<AllocateResponseBody> CreateAllocation(AllocationRequest allocationRequest, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<JoinCodeResponseBody> CreateJoincode(JoinCodeRequest joinCodeRequest, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<JoinResponseBody> JoinRelay(JoinRequest joinRequest, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes nothing but the CancellationToken.
        /// </summary>
        ApiOperation<RegionsResponseBody> ListRegions(CancellationToken cancellationToken = default(CancellationToken));
    }
}
