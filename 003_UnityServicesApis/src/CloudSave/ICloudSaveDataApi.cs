using System.Collections.Generic;
using System.Threading;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// Player saves come in default, public and protected variants, and custom saves in default and
    /// private variants. Each variant has the same set of calls: get items, set item, batch set,
    /// delete all, delete one, get keys and query. The Get*Items calls take an optional key list
    /// and an optional after value, and the Get*Keys calls take an after value. The Delete*
    /// single-item calls put key before projectId and accept an optional writeLock. All ids are
    /// plain strings, so a swapped argument still compiles. The Query* calls take only projectId
    /// and a body, with no playerId or customId.
    /// </summary>
    public interface ICloudSaveDataApi : IApiAccessor
    {
        /// <summary>
        /// Retrieve a list of items from the player's game save.
        /// </summary>
        ApiOperation<GetItemsResponse> GetItems (string projectId, string playerId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Upsert a single item to the player's game save.
        /// </summary>
        ApiOperation<SetItemResponse> SetItem (string projectId, string playerId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes all items from the player's game save
        /// </summary>
        ApiOperation DeleteItems (string projectId, string playerId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes the provided key's item
        /// </summary>
        ApiOperation DeleteItem (string key, string projectId, string playerId, string writeLock = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieves a list of keys in the player's game save.
        /// </summary>
        ApiOperation<GetKeysResponse> GetKeys (string projectId, string playerId, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Batch upserts a list of items to the player's game save. Items that do not exist in the save will be automatically created, and items that already exist will be updated.
        /// </summary>
        ApiOperation<SetItemBatchResponse> SetItemBatch (string projectId, string playerId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Aggregate the data in the player&#39;s game save to compute the result of an aggregation function on specific index fields.
        /// </summary>
        ApiOperation<QueryIndexResponse> QueryDefaultPlayerData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieve a list of public items from the player&#39;s game save.
        /// </summary>
        ApiOperation<GetItemsResponse> GetPublicItems (string projectId, string playerId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Upsert a single public item to the player&#39;s game save.
        /// </summary>
        ApiOperation<SetItemResponse> SetPublicItem (string projectId, string playerId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes all public items from the player&#39;s game save
        /// </summary>
        ApiOperation DeletePublicItems (string projectId, string playerId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes the provided key&#39;s public item
        /// </summary>
        ApiOperation DeletePublicItem (string key, string projectId, string playerId, string writeLock = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieves a list of public keys in the player&#39;s game save.
        /// </summary>
        ApiOperation<GetKeysResponse> GetPublicKeys (string projectId, string playerId, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Batch upserts a list of public items to the player&#39;s game save. Items that do not exist in the save will be automatically created, and items that already exist will be updated.
        /// </summary>
        ApiOperation<SetItemBatchResponse> SetPublicItemBatch (string projectId, string playerId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Aggregate the data in the player&#39;s Public game save to compute the result of an aggregation function on specific index fields.
        /// </summary>
        ApiOperation<QueryIndexResponse> QueryPublicPlayerData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieve a list of protected items from the player&#39;s game save.
        /// </summary>
        ApiOperation<GetItemsResponse> GetProtectedItems (string projectId, string playerId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Upsert a single protected item to the player&#39;s game save.
        /// </summary>
        ApiOperation<SetItemResponse> SetProtectedItem (string projectId, string playerId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes all protected items from the player&#39;s game save
        /// </summary>
        ApiOperation DeleteProtectedItems (string projectId, string playerId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes the provided key&#39;s protected item
        /// </summary>
        ApiOperation DeleteProtectedItem (string key, string projectId, string playerId, string writeLock = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieves a list of protected keys in the player&#39;s game save.
        /// </summary>
        ApiOperation<GetKeysResponse> GetProtectedKeys (string projectId, string playerId, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Batch upserts a list of protected items to the player&#39;s game save. Items that do not exist in the save will be automatically created, and items that already exist will be updated.
        /// </summary>
        ApiOperation<SetItemBatchResponse> SetProtectedItemBatch (string projectId, string playerId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Aggregate the data in the player&#39;s Protected game save to compute the result of an aggregation function on specific index fields.
        /// </summary>
        ApiOperation<QueryIndexResponse> QueryProtectedPlayerData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieve a list of custom items from the game save save.
        /// </summary>
        ApiOperation<GetItemsResponse> GetCustomItems (string projectId, string customId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Upsert a single custom item to the game save save.
        /// </summary>
        ApiOperation<SetItemResponse> SetCustomItem (string projectId, string customId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes all custom items from the provided custom save
        /// </summary>
        ApiOperation DeleteCustomItems (string projectId, string customId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes the provided key&#39;s custom item
        /// </summary>
        ApiOperation DeleteCustomItem (string key, string projectId, string customId, string writeLock = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieves a list of keys in the game save save.
        /// </summary>
        ApiOperation<GetKeysResponse> GetCustomKeys (string projectId, string customId, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Batch upserts a list of items to the game save save. Items that do not exist in the save will be automatically created, and items that already exist will be updated.
        /// </summary>
        ApiOperation<SetItemBatchResponse> SetCustomItemBatch (string projectId, string customId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Aggregate the data in the custom save to compute the result of an aggregation function on specific index fields.
        /// </summary>
        ApiOperation<QueryIndexResponse> QueryDefaultCustomData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieve a list of private custom items from the custom save.
        /// </summary>
        ApiOperation<GetItemsResponse> GetPrivateCustomItems (string projectId, string customId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Upsert a single private custom item to the custom save.
        /// </summary>
        ApiOperation<SetItemResponse> SetPrivateCustomItem (string projectId, string customId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes all private custom items from the provided custom save
        /// </summary>
        ApiOperation DeletePrivateCustomItems (string projectId, string customId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes the provided key&#39;s private custom item
        /// </summary>
        ApiOperation DeletePrivateCustomItem (string key, string projectId, string customId, string writeLock = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieves a list of private keys in the custom save.
        /// </summary>
        ApiOperation<GetKeysResponse> GetPrivateCustomKeys (string projectId, string customId, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Batch upserts a list of private items to the custom save. Items that do not exist in the save will be automatically created, and items that already exist will be updated.
        /// </summary>
        ApiOperation<SetItemBatchResponse> SetPrivateCustomItemBatch (string projectId, string customId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Aggregate the private data in the custom save to compute the result of an aggregation function on specific index fields.
        /// </summary>
        ApiOperation<QueryIndexResponse> QueryPrivateCustomData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default(CancellationToken));
    }

    /// <summary>
    /// Player-scoped only, with no public, protected or custom variants. Here key comes after
    /// playerId, the opposite of the single-item deletes in ICloudSaveDataApi. The upload and
    /// download calls return a pre-signed URL rather than file contents.
    /// </summary>
    public interface ICloudSaveFilesApi : IApiAccessor
    {
        /// <summary>
        /// Retrieves a list of files matching the provided filters.
        /// </summary>
        ApiOperation<FileList> ListPlayerFiles (string projectId, string playerId, string after = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieve a pre-signed URL to permit a client to download a specific file by key.
        /// </summary>
        ApiOperation<SignedUrlResponse> GetDownloadUrl (string projectId, string playerId, string key, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieve a pre-signed URL for uploading a file to a Player&#39;s Game Save.
        /// </summary>
        ApiOperation<SignedUrlResponse> GetUploadUrl (string projectId, string playerId, string key, FileDetails fileDetails = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete a single file from the Player&#39;s Game Save by key.
        /// </summary>
        ApiOperation DeleteFile (string projectId, string playerId, string key, string writeLock = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieve the file details from the file information stored in the Player&#39;s Game Save by key.
        /// </summary>
        ApiOperation<FileItem> GetFileMetadata (string projectId, string playerId, string key, CancellationToken cancellationToken = default(CancellationToken));
    }

}
