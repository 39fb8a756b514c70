// Stand-in for the Unity Services SDK facade (Unity.Services.CloudSave), not the real SDK.
// CloudSaveService.Instance.Data.Player saves and loads the signed-in player's items through the
// project's 003 CloudSaveDataApi (SetItemBatch; GetItems, following links.next page by page) at
// UGS_BASE_URL for the project UGS_PROJECT_ID, with the player's access token. A loaded value is
// 002's IDeserializable: GetAsString() gives a string's text or any other value's JSON text,
// GetAs<T>() converts it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity.Services.Apis;
using Unity.Services.Apis.CloudSave;
using Unity.Services.Authentication;
using Unity.Services.CloudSave.Internal;
using Unity.Services.CloudSave.Internal.Http;
using Unity.Services.Core;
using Item = Unity.Services.CloudSave.Models.Item;

namespace Unity.Services.CloudSave
{
    public interface ICloudSaveService
    {
        IDataService Data { get; }
    }

    public static class CloudSaveService
    {
        public static ICloudSaveService Instance { get; } = new StandInCloudSaveService();
    }

    /// <summary>A Cloud Save call failed; the message says why.</summary>
    public class CloudSaveException : RequestFailedException
    {
        public CloudSaveException(int errorCode, string message) : base(errorCode, message) { }
    }

    internal sealed class StandInCloudSaveService : ICloudSaveService
    {
        public IDataService Data { get; } = new StandInDataService();
    }

    internal sealed class StandInDataService : IDataService
    {
        public IPlayerDataService Player { get; } = new StandInPlayerDataService();
    }

    internal sealed class StandInPlayerDataService : IPlayerDataService
    {
        private const string Service = "Cloud Save";

        public async Task<Dictionary<string, string>> SaveAsync(IDictionary<string, object> data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            var (api, projectId, playerId) = Connect();
            var body = new SetItemBatchBody(data.Select(entry => new SetItemBody(entry.Key, entry.Value)).ToList());
            var response = await api.SetItemBatch(projectId, playerId, body);
            if (!response.IsSuccessful)
                throw new CloudSaveException(response.StatusCode, StandInServices.Describe(Service, response));

            var writeLocks = new Dictionary<string, string>();
            if (response.Data?.Results != null)
            {
                foreach (var result in response.Data.Results)
                    writeLocks[result.Key] = result.WriteLock;
            }
            return writeLocks;
        }

        public async Task<Dictionary<string, Item>> LoadAsync(ISet<string> keys)
        {
            var (api, projectId, playerId) = Connect();
            var keyList = keys != null && keys.Count > 0 ? keys.ToList() : null;
            var items = new Dictionary<string, Item>();
            string after = null;
            do
            {
                var response = await api.GetItems(projectId, playerId, keyList, after);
                if (!response.IsSuccessful)
                    throw new CloudSaveException(response.StatusCode, StandInServices.Describe(Service, response));
                if (response.Data?.Results != null)
                {
                    foreach (var item in response.Data.Results)
                    {
                        items[item.Key] = new Item(item.Key, JsonObject.GetNewJsonObjectResponse(item.Value), item.WriteLock,
                            item.Modified?.Date, item.Created?.Date);
                    }
                }
                string next = AfterFrom(response.Data?.Links?.Next);
                if (next == after) break;
                after = next;
            }
            while (after != null);
            return items;
        }

        /// <summary>The "after" parameter of a links.next address ("/v1/...items?after=key"), or null.</summary>
        private static string AfterFrom(string next)
        {
            if (string.IsNullOrEmpty(next))
                return null;
            int query = next.IndexOf('?');
            if (query < 0)
                return null;
            foreach (var part in next.Substring(query + 1).Split('&'))
            {
                int equals = part.IndexOf('=');
                if (equals > 0 && Uri.UnescapeDataString(part.Substring(0, equals)) == "after")
                    return Uri.UnescapeDataString(part.Substring(equals + 1).Replace('+', ' '));
            }
            return null;
        }

        private static (CloudSaveDataApi api, string projectId, string playerId) Connect()
        {
            if (!StandInServices.TryGetEndpoint(Service, out var baseUrl, out var projectId, out var problem))
                throw new CloudSaveException(0, problem);
            var auth = AuthenticationService.Instance;
            if (!auth.IsSignedIn)
                throw new CloudSaveException(0, "Cloud Save needs a signed-in player: call AuthenticationService.Instance.SignInAnonymouslyAsync first.");
            var configuration = new ApiConfiguration(baseUrl, auth.AccessToken);
            return (new CloudSaveDataApi(StandInServices.NewClient(), configuration), projectId, auth.PlayerId);
        }
    }
}

namespace Unity.Services.CloudSave.Internal
{
    using Item = Unity.Services.CloudSave.Models.Item;

    public interface IDataService
    {
        IPlayerDataService Player { get; }
    }

    /// <summary>The signed-in player's default (private) items.</summary>
    public interface IPlayerDataService
    {
        /// <summary>Saves each key's value; returns each key's new write lock.</summary>
        Task<Dictionary<string, string>> SaveAsync(IDictionary<string, object> data);

        /// <summary>Loads the given keys (all keys when null or empty); keys without a value are absent.</summary>
        Task<Dictionary<string, Item>> LoadAsync(ISet<string> keys);
    }
}

namespace Unity.Services.CloudSave.Models
{
    /// <summary>A saved key and its value, as loaded.</summary>
    public class Item
    {
        public Item(string key, IDeserializable value, string writeLock = null, DateTime? modified = null, DateTime? created = null)
        {
            Key = key;
            Value = value;
            WriteLock = writeLock;
            Modified = modified;
            Created = created;
        }

        public string Key { get; }

        /// <summary>The value: GetAsString() or GetAs&lt;T&gt;().</summary>
        public IDeserializable Value { get; }

        public string WriteLock { get; }

        public DateTime? Modified { get; }

        public DateTime? Created { get; }
    }
}
