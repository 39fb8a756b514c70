/*
 * Declares the matchmaker backfill ticket calls over IApiAccessor. Create returns a response model
 * and approve returns the BackfillTicket. Update and delete return untyped operations.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Matchmaker;

namespace Unity.Services.Apis.Matchmaker
{
    public interface IMatchmakerBackfillApi : IApiAccessor
    {
        ApiOperation<BackfillTicket> ApproveBackfillTicket(string id, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<CreateBackfillTicketResponse> CreateBackfillTicket(CreateBackfillTicketRequest createBackfillTicketRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends a whole BackfillTicket, the same type ApproveBackfillTicket returns, so an
        /// approved ticket can be passed back unchanged in type.
        /// </summary>
        ApiOperation UpdateBackfillTicket(string id, BackfillTicket backfillTicket = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation DeleteBackfillTicket(string id, CancellationToken cancellationToken = default(CancellationToken));
    }
}
