/*
 * Contract for reading and changing a player's currency balances. Every method requires projectId
 * and playerId. The three optional strings configAssignmentHash, unityInstallationId and
 * analyticsUserId default to null, and each method returns a typed ApiOperation.
 */
using System.Threading;

namespace Unity.Services.Apis.Economy
{
    public interface IEconomyCurrenciesApi : IApiAccessor
    {
        /// <summary>
        /// after and limit default to null, so a caller that omits them leaves the listing position
        /// and size entirely to the implementation.
        /// </summary>
        ApiOperation<PlayerCurrencyBalanceResponse> GetPlayerCurrencies (
            string projectId, 
            string playerId, 
            string configAssignmentHash = default(string), 
            string unityInstallationId = default(string),
            string analyticsUserId = default(string),
            string after = null, 
            int? limit = null, 
            CancellationToken cancellationToken = default(CancellationToken)
            );

        /// <summary>
        /// Setting takes a CurrencyBalanceRequest, while increment and decrement share
        /// CurrencyModifyBalanceRequest. currencyId and the body have no defaults and come before
        /// the optional strings, so callers must always supply them.
        /// </summary>
        ApiOperation<CurrencyBalanceResponse> SetPlayerCurrencyBalance (
            string projectId, 
            string playerId, 
            string currencyId, 
            CurrencyBalanceRequest currencyBalanceRequest, 
            string configAssignmentHash = default(string), 
            string unityInstallationId = default(string),
            string analyticsUserId = default(string),
            CancellationToken cancellationToken = default(CancellationToken)
            );

        /// <summary>
        /// Has the same parameter list as DecrementPlayerCurrencyBalance. Only the method chosen
        /// decides the direction of the change, since the request type is identical.
        /// </summary>
        ApiOperation<CurrencyBalanceResponse> IncrementPlayerCurrencyBalance (
            string projectId, 
            string playerId, 
            string currencyId,
            CurrencyModifyBalanceRequest currencyModifyBalanceRequest, 
            string configAssignmentHash = default(string), 
            string unityInstallationId = default(string),
            string analyticsUserId = default(string),
            CancellationToken cancellationToken = default(CancellationToken)
            );

        /// <summary>
        /// Mirrors IncrementPlayerCurrencyBalance exactly, so an implementation must route the same
        /// request to a different operation.
        /// </summary>
        ApiOperation<CurrencyBalanceResponse> DecrementPlayerCurrencyBalance (
            string projectId, 
            string playerId, 
            string currencyId,
            CurrencyModifyBalanceRequest currencyModifyBalanceRequest, 
            string configAssignmentHash = default(string), 
            string unityInstallationId = default(string),
            string analyticsUserId = default(string),
            CancellationToken cancellationToken = default(CancellationToken)
            );
    }
}
