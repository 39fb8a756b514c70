/*
 * Declares the Economy purchase calls as an interface over IApiAccessor: one virtual purchase and
 * two store receipt redemptions. Each takes projectId, playerId and a required request body, then
 * the same three optional strings and a CancellationToken. Each returns an ApiOperation typed with
 * the response model that matches its request.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Economy;

namespace Unity.Services.Apis.Economy
{
    public interface IEconomyPurchasesApi : IApiAccessor
    {
        ApiOperation<PlayerPurchaseVirtualResponse> MakeVirtualPurchase(string projectId, string playerId, PlayerPurchaseVirtualRequest playerPurchaseVirtualRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The Apple and Google variants differ from MakeVirtualPurchase only in their request and
        /// response types. Their parameter order is the same.
        /// </summary>
        ApiOperation<PlayerPurchaseAppleappstoreResponse> RedeemAppleAppStorePurchase(string projectId, string playerId, PlayerPurchaseAppleappstoreRequest playerPurchaseAppleappstoreRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<PlayerPurchaseGoogleplaystoreResponse> RedeemGooglePlayPurchase(string projectId, string playerId, PlayerPurchaseGoogleplaystoreRequest playerPurchaseGoogleplaystoreRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
