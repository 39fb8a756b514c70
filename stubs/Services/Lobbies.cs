// Stand-in for the Unity Services SDK facade (Unity.Services.Lobbies and .Models), not the real SDK.
// LobbyService.Instance hands each call on to the project's 003 LobbyApi at UGS_BASE_URL + "/v1"
// with the signed-in player's access token, and turns its models into the facade's models.
// Failures throw LobbyServiceException with the service's message.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity.Services.Apis;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Lobbies.Models;
using Api = Unity.Services.Apis.Lobbies;

namespace Unity.Services.Lobbies
{
    /// <summary>
    /// Carries each lobby call to the service in the same steps: null ids are rejected with
    /// ArgumentNullException before anything else. Connect then reads the endpoint and the sign-in
    /// state afresh and builds a new LobbyApi for that one call. Check turns a missing or
    /// unsuccessful response into a LobbyServiceException whose code is the HTTP status, or 0 when
    /// none came. Requests and results pass between the facade's models and the API's models:
    /// visibility values map by their numbers, while filter and order fields and operators map by
    /// their names through Enum.Parse, so the two enum sets must keep matching. A player entry
    /// without an id takes the signed-in player's id.
    /// </summary>
    public interface ILobbyService
    {
        /// <summary>Creates a lobby hosted by the signed-in player.</summary>
        Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers, CreateLobbyOptions options = default);

        /// <summary>Joins the lobby as the signed-in player.</summary>
        Task<Lobby> JoinLobbyByIdAsync(string lobbyId);

        /// <summary>Lists the public lobbies that match the options.</summary>
        Task<QueryResponse> QueryLobbiesAsync(QueryLobbiesOptions options = default);

        /// <summary>Deletes the lobby (host only).</summary>
        Task DeleteLobbyAsync(string lobbyId);

        /// <summary>Removes the player from the lobby (the player themself or the host).</summary>
        Task RemovePlayerAsync(string lobbyId, string playerId);

        /// <summary>Keeps the lobby active (host only): the service drops a lobby from queries 30 s after its last heartbeat.</summary>
        Task SendHeartbeatPingAsync(string lobbyId);
    }

    public static class LobbyService
    {
        public static ILobbyService Instance { get; } = new StandInLobbyService();
    }

    /// <summary>A Lobby call failed; the message says why.</summary>
    public class LobbyServiceException : RequestFailedException
    {
        public LobbyServiceException(int errorCode, string message) : base(errorCode, message) { }
    }

    public class CreateLobbyOptions
    {
        public bool? IsPrivate { get; set; }
        public bool? IsLocked { get; set; }

        /// <summary>The host's player entry; the signed-in player when not set.</summary>
        public Player Player { get; set; }

        public Dictionary<string, DataObject> Data { get; set; }
        public string Password { get; set; }
    }

    public class QueryLobbiesOptions
    {
        public int Count { get; set; } = 10;
        public int Skip { get; set; }
        public List<QueryFilter> Filters { get; set; }
        public List<QueryOrder> Order { get; set; }
        public string ContinuationToken { get; set; }
    }

    internal sealed class StandInLobbyService : ILobbyService
    {
        private const string Service = "Lobby";

        public async Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers, CreateLobbyOptions options = default)
        {
            if (lobbyName == null)
                throw new ArgumentNullException(nameof(lobbyName));
            var (api, playerId) = Connect();
            var request = new Api.CreateRequest(
                name: lobbyName,
                maxPlayers: maxPlayers,
                isPrivate: options?.IsPrivate,
                isLocked: options?.IsLocked,
                player: ToApi(options?.Player ?? new Player(playerId)),
                data: options?.Data?.ToDictionary(entry => entry.Key, entry => ToApi(entry.Value)),
                password: options?.Password);
            var response = await api.CreateLobby(createRequest: request);
            return FromApi(Check(response));
        }

        public async Task<Lobby> JoinLobbyByIdAsync(string lobbyId)
        {
            if (lobbyId == null)
                throw new ArgumentNullException(nameof(lobbyId));
            var (api, playerId) = Connect();
            var response = await api.JoinLobbyById(lobbyId, joinByIdRequest: new Api.JoinByIdRequest(player: new Api.Player(playerId)));
            return FromApi(Check(response));
        }

        public async Task<QueryResponse> QueryLobbiesAsync(QueryLobbiesOptions options = default)
        {
            var (api, _) = Connect();
            options ??= new QueryLobbiesOptions();
            var request = new Api.QueryRequest(
                count: options.Count,
                skip: options.Skip,
                filter: options.Filters?.Select(ToApi).ToList(),
                order: options.Order?.Select(ToApi).ToList(),
                continuationToken: options.ContinuationToken);
            var response = await api.QueryLobbies(queryRequest: request);
            var data = Check(response);
            return new QueryResponse
            {
                Results = data?.Results?.Select(FromApi).ToList() ?? new List<Lobby>(),
                ContinuationToken = data?.ContinuationToken,
            };
        }

        public async Task DeleteLobbyAsync(string lobbyId)
        {
            if (lobbyId == null)
                throw new ArgumentNullException(nameof(lobbyId));
            var (api, _) = Connect();
            Check(await api.DeleteLobby(lobbyId));
        }

        public async Task RemovePlayerAsync(string lobbyId, string playerId)
        {
            if (lobbyId == null)
                throw new ArgumentNullException(nameof(lobbyId));
            if (playerId == null)
                throw new ArgumentNullException(nameof(playerId));
            var (api, _) = Connect();
            Check(await api.RemovePlayer(lobbyId, playerId));
        }

        public async Task SendHeartbeatPingAsync(string lobbyId)
        {
            if (lobbyId == null)
                throw new ArgumentNullException(nameof(lobbyId));
            var (api, _) = Connect();
            Check(await api.Heartbeat(lobbyId));
        }

        private static (Api.LobbyApi api, string playerId) Connect()
        {
            if (!StandInServices.TryGetEndpoint(Service, out var baseUrl, out _, out var problem))
                throw new LobbyServiceException(0, problem);
            var auth = AuthenticationService.Instance;
            if (!auth.IsSignedIn)
                throw new LobbyServiceException(0, "Lobby needs a signed-in player: call AuthenticationService.Instance.SignInAnonymouslyAsync first.");
            var configuration = new ApiConfiguration(baseUrl + "/v1", auth.AccessToken);
            return (new Api.LobbyApi(StandInServices.NewClient(), configuration), auth.PlayerId);
        }

        private static void Check(ApiResponse response)
        {
            if (response == null || !response.IsSuccessful)
                throw new LobbyServiceException(response?.StatusCode ?? 0, StandInServices.Describe(Service, response));
        }

        private static T Check<T>(ApiResponse<T> response)
        {
            Check((ApiResponse)response);
            return response.Data;
        }

        private static Api.Player ToApi(Player player) => new Api.Player(player.Id ?? AuthenticationService.Instance.PlayerId);

        private static Api.DataObject ToApi(DataObject data)
            => new Api.DataObject(data.Value, (Api.DataObject.VisibilityEnum)(int)data.Visibility);

        private static Api.QueryFilter ToApi(QueryFilter filter)
            => new Api.QueryFilter(
                Enum.Parse<Api.QueryFilter.FieldEnum>(filter.Field.ToString()),
                filter.Value,
                Enum.Parse<Api.QueryFilter.OpEnum>(filter.Op.ToString()));

        private static Api.QueryOrder ToApi(QueryOrder order)
            => new Api.QueryOrder(order.Asc, Enum.Parse<Api.QueryOrder.FieldEnum>(order.Field.ToString()));

        private static Lobby FromApi(Api.Lobby lobby)
        {
            if (lobby == null) return null;
            return new Lobby
            {
                Id = lobby.Id,
                LobbyCode = lobby.LobbyCode,
                Name = lobby.Name,
                MaxPlayers = lobby.MaxPlayers,
                AvailableSlots = lobby.AvailableSlots,
                IsPrivate = lobby.IsPrivate,
                IsLocked = lobby.IsLocked,
                HostId = lobby.HostId,
                Players = lobby.Players?.Select(p => new Player(p.Id) { Joined = p.Joined, LastUpdated = p.LastUpdated }).ToList()
                    ?? new List<Player>(),
                Data = lobby.Data?.ToDictionary(entry => entry.Key,
                    entry => new DataObject((DataObject.VisibilityOptions)(int)entry.Value.Visibility, entry.Value.Value)),
                Created = lobby.Created,
                LastUpdated = lobby.LastUpdated,
                Version = lobby.Version,
            };
        }
    }
}

namespace Unity.Services.Lobbies.Models
{
    public class Lobby
    {
        public string Id { get; set; }
        public string LobbyCode { get; set; }
        public string Name { get; set; }
        public int MaxPlayers { get; set; }
        public int AvailableSlots { get; set; }
        public bool IsPrivate { get; set; }
        public bool IsLocked { get; set; }

        /// <summary>The player id of the lobby's host.</summary>
        public string HostId { get; set; }

        public List<Player> Players { get; set; }
        public Dictionary<string, DataObject> Data { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastUpdated { get; set; }
        public int Version { get; set; }
    }

    public class Player
    {
        public Player(string id = default)
        {
            Id = id;
        }

        public string Id { get; set; }
        public DateTime? Joined { get; set; }
        public DateTime? LastUpdated { get; set; }
    }

    /// <summary>One lobby data value and who may see it.</summary>
    public class DataObject
    {
        public enum VisibilityOptions
        {
            Public = 1,
            Member = 2,
            Private = 3,
        }

        public DataObject(VisibilityOptions visibility, string value = default)
        {
            Visibility = visibility;
            Value = value;
        }

        public VisibilityOptions Visibility { get; set; }
        public string Value { get; set; }
    }

    public class QueryFilter
    {
        public enum FieldOptions
        {
            MaxPlayers = 1,
            AvailableSlots = 2,
            Name = 3,
            Created = 4,
            LastUpdated = 5,
            S1 = 6,
            S2 = 7,
            S3 = 8,
            S4 = 9,
            S5 = 10,
            N1 = 11,
            N2 = 12,
            N3 = 13,
            N4 = 14,
            N5 = 15,
        }

        public enum OpOptions
        {
            CONTAINS = 1,
            EQ = 2,
            NE = 3,
            LT = 4,
            LE = 5,
            GT = 6,
            GE = 7,
        }

        public FieldOptions Field { get; set; }
        public string Value { get; set; }
        public OpOptions Op { get; set; }
    }

    public class QueryOrder
    {
        public enum FieldOptions
        {
            MaxPlayers = 1,
            AvailableSlots = 2,
            Name = 3,
            Created = 4,
            LastUpdated = 5,
            S1 = 6,
            S2 = 7,
            S3 = 8,
            S4 = 9,
            S5 = 10,
            N1 = 11,
            N2 = 12,
            N3 = 13,
            N4 = 14,
            N5 = 15,
        }

        public bool Asc { get; set; }
        public FieldOptions Field { get; set; }
    }

    public class QueryResponse
    {
        public List<Lobby> Results { get; set; }
        public string ContinuationToken { get; set; }
    }
}
