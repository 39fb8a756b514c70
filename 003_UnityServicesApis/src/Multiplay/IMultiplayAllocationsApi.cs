/*
 * Declares Multiplay allocation calls, each scoped by projectId, environmentId and fleetId in that
 * order. Listing and allocating return response models, and a single lookup adds allocationId.
 * Deallocation returns an untyped ApiOperation.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Multiplay;

namespace Unity.Services.Apis.Multiplay
{
    public interface IMultiplayAllocationsApi : IApiAccessor
    {
        /// <summary>
        /// ids is a single string rather than a list, and age is a string too. limit and offset are
        /// nullable ints.
        /// </summary>
        ApiOperation<MultiplayAllocationsListAllocationsResponse> ListAllocations(string projectId, string environmentId, string fleetId, string age = null, int? limit = null, int? offset = null, string ids = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<MultiplayAllocationsAllocateResponse> ProcessAllocation(string projectId, string environmentId, string fleetId, MultiplayAllocationsAllocateRequest multiplayAllocationsAllocateRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<MultiplayAllocationsAllocation> GetAllocation(string projectId, string environmentId, string fleetId, string allocationId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// All four arguments are strings, so a wrong order still compiles. They must follow the
        /// declared order.
        /// </summary>
        ApiOperation ProcessDeallocation(string projectId, string environmentId, string fleetId, string allocationId, CancellationToken cancellationToken = default(CancellationToken));
    }
}
