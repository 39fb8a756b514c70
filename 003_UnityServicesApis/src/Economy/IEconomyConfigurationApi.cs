/*
 * Contract for fetching a player's configuration from the economy service.
 */
using System.Threading;

namespace Unity.Services.Apis.Economy
{
    public interface IEconomyConfigurationApi : IApiAccessor
    {
        /// <summary>
        /// Only projectId and playerId are required. The three identifier strings default to null.
        /// </summary>
        ApiOperation<PlayerConfigurationResponse> GetPlayerConfiguration (
            string projectId, 
            string playerId, 
            string configAssignmentHash = default(string), 
            string unityInstallationId = default(string),
            string analyticsUserId = default(string),
            CancellationToken cancellationToken = default(CancellationToken)
            );
    }
}
