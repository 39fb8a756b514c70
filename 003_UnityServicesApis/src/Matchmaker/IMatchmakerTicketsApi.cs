/*
 * Declares the matchmaker ticket create, delete and status calls. Each accepts an optional
 * impersonatedUserId and a CancellationToken, and only delete returns an untyped ApiOperation.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Matchmaker;

namespace Unity.Services.Apis.Matchmaker
{
    public interface IMatchmakerTicketsApi : IApiAccessor
    {
        ApiOperation<CreateTicketResponse> CreateTicket(string impersonatedUserId = null, CreateTicketRequest createTicketRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation DeleteTicket(string id, string impersonatedUserId = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Status is read once per call by ticket id. Any repeated checking is left to the caller.
        /// </summary>
        ApiOperation<TicketStatusResponse> GetTicketStatus(string id, string impersonatedUserId = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
