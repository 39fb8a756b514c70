/*
 * Declares the Lobby service calls as one interface over IApiAccessor. Every method accepts
 * optional serviceId and impersonatedUserId strings ahead of its body. Lobby-scoped calls take
 * lobbyId first, and player-scoped calls add playerId. Create, join, get and update calls yield a
 * Lobby, while DeleteLobby, RemovePlayer and Heartbeat return an untyped ApiOperation.
 */
using System.Collections.Generic;
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Lobbies;

namespace Unity.Services.Apis.Lobbies
{
    public interface ILobbyApi : IApiAccessor
    {
        /// <summary>
        /// Every argument is optional, including the QueryRequest body.
        /// </summary>
        ApiOperation<QueryResponse> QueryLobbies(string serviceId = null, string impersonatedUserId = null, QueryRequest queryRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<Lobby> CreateLobby(string serviceId = null, string impersonatedUserId = null, CreateRequest createRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The code travels in JoinByCodeRequest, so unlike JoinLobbyById no lobbyId argument is
        /// needed.
        /// </summary>
        ApiOperation<Lobby> JoinLobbyByCode(string serviceId = null, string impersonatedUserId = null, JoinByCodeRequest joinByCodeRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<Lobby> JoinLobbyById(string lobbyId, string serviceId = null, string impersonatedUserId = null, JoinByIdRequest joinByIdRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes both a lobbyId and a CreateRequest, the same body type CreateLobby uses.
        /// </summary>
        ApiOperation<Lobby> CreateOrJoinLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null, CreateRequest createRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The body is an untyped object rather than a request model, as in Heartbeat.
        /// </summary>
        ApiOperation<Lobby> Reconnect(string lobbyId, string serviceId = null, string impersonatedUserId = null, object body = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<Lobby> QuickJoinLobby(string serviceId = null, string impersonatedUserId = null, QuickJoinRequest quickJoinRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// ifNoneMatch is the only conditional argument in this interface.
        /// </summary>
        ApiOperation<Lobby> GetLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null, string ifNoneMatch = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<Lobby> UpdateLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null, UpdateRequest updateRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation DeleteLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<Lobby> UpdatePlayer(string lobbyId, string playerId, string serviceId = null, string impersonatedUserId = null, PlayerUpdateRequest playerUpdateRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Needs both lobbyId and playerId and returns no typed result.
        /// </summary>
        ApiOperation RemovePlayer(string lobbyId, string playerId, string serviceId = null, string impersonatedUserId = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes a BulkUpdateRequest where UpdateLobby takes an UpdateRequest. Both yield the
        /// resulting Lobby.
        /// </summary>
        ApiOperation<Lobby> BulkUpdateLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null, BulkUpdateRequest bulkUpdateRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation Heartbeat(string lobbyId, string serviceId = null, string impersonatedUserId = null, object body = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns lobby id strings, not Lobby models. GetHostedLobbies has the same shape.
        /// </summary>
        ApiOperation<List<string>> GetJoinedLobbies(string serviceId = null, string impersonatedUserId = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<List<string>> GetHostedLobbies(string serviceId = null, string impersonatedUserId = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
