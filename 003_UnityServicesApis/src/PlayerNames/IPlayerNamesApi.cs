/*
 * Declares reading and updating a player's name; both calls return a Player. GetName takes two
 * optional flags, and UpdateName requires an UpdateNameRequest.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.PlayerNames;

namespace Unity.Services.Apis.PlayerNames
{
    public interface IPlayerNamesApi : IApiAccessor
    {
        ApiOperation<Player> GetName(string playerId, bool? autoGenerate = null, bool? showMetadata = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<Player> UpdateName(string playerId, UpdateNameRequest updateNameRequest, CancellationToken cancellationToken = default(CancellationToken));
    }
}
