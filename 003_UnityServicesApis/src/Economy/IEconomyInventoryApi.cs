/*
 * Declares the inventory operations of the Economy client as an interface over IApiAccessor, so
 * callers depend on the contract rather than one implementation. Each method takes projectId and
 * playerId first. Each also takes three optional nullable strings and ends with a
 * CancellationToken. The return value is an ApiOperation, typed with a response model except on
 * delete.
 */
using System.Collections.Generic;
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Economy;

namespace Unity.Services.Apis.Economy
{
    public interface IEconomyInventoryApi : IApiAccessor
    {
        /// <summary>
        /// after and limit are nullable, so a caller can omit them and leave paging to the
        /// implementation. The two id lists also default to null.
        /// </summary>
        ApiOperation<PlayerInventoryResponse> GetPlayerInventory(string projectId, string playerId, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, string after = null, int? limit = null, List<string> playersInventoryItemIds = null, List<string> inventoryItemIds = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<InventoryResponse> AddInventoryItem(string projectId, string playerId, AddInventoryRequest addInventoryRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Needs the playersInventoryItemId of the instance being changed as well as the body.
        /// AddInventoryItem takes only the body.
        /// </summary>
        ApiOperation<InventoryResponse> UpdateInventoryItem(string projectId, string playerId, string playersInventoryItemId, InventoryRequestUpdate inventoryRequestUpdate, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns an untyped ApiOperation. Unlike add and update, the request body is optional
        /// here, and so is writeLock.
        /// </summary>
        ApiOperation DeleteInventoryItem(string projectId, string playerId, string playersInventoryItemId, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, string writeLock = null, InventoryDeleteRequest inventoryDeleteRequest = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
