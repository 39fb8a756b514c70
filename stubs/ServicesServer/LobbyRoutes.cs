// Stand-in for the Unity Lobby service; not the real service. Answers the routes of 003 LobbyApi,
// whose base path is the server's LobbyBasePath (BaseUrl + "/v1"): create, query (filters, order,
// paging by skip/count and continuation token), get, join by id or code, quick join, create-or-
// join, reconnect, update (host), update player, heartbeat (host), remove player, delete (host),
// bulk update, joined and hosted lobby ids. The caller is the bearer token's player. Data
// visibility: lobby data "member" shows to members and "private" to the host; player data
// "member" to members and "private" to that player. Queries show public, unlocked lobbies that had
// a heartbeat (or a change) within InactiveAfter. Errors: problem+json {type, title, status, code,
// detail}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class LobbyRoutes
    {
        sealed class Member
        {
            public string Id;
            public string ConnectionInfo;
            public string AllocationId;
            public Dictionary<string, JObject> Data = new Dictionary<string, JObject>();
            public DateTime Joined;
            public DateTime LastUpdated;
        }

        sealed class Room
        {
            public string Id;
            public string Code;
            public string Name;
            public int MaxPlayers;
            public bool IsPrivate;
            public bool IsLocked;
            public string Password;
            public string HostId;
            public Dictionary<string, JObject> Data = new Dictionary<string, JObject>();
            public List<Member> Players = new List<Member>();
            public DateTime Created;
            public DateTime LastUpdated;
            public DateTime LastHeartbeat;
            public int Version = 1;
        }

        static readonly string[] s_Fields = { "MaxPlayers", "AvailableSlots", "Name", "Created", "LastUpdated", "S1", "S2", "S3", "S4", "S5", "N1", "N2", "N3", "N4", "N5" };

        readonly StandInServer m_Server;
        readonly Dictionary<string, Room> m_Rooms = new Dictionary<string, Room>();

        /// <summary>How long a lobby stays in query results after its last heartbeat or change.</summary>
        public TimeSpan InactiveAfter { get; set; } = TimeSpan.FromSeconds(30);

        internal LobbyRoutes(StandInServer server)
        {
            m_Server = server;
            const string v1 = "/v1";
            server.Map("POST", v1 + "/create", Create);
            server.Map("POST", v1 + "/query", Query);
            server.Map("POST", v1 + "/joinbycode", JoinByCode);
            server.Map("POST", v1 + "/quickjoin", QuickJoin);
            server.Map("GET", v1 + "/joined", r => Ids(r, hosted: false));
            server.Map("GET", v1 + "/hosted", r => Ids(r, hosted: true));
            server.Map("GET", v1 + "/{lobbyId}", GetLobby);
            server.Map("POST", v1 + "/{lobbyId}", Update);
            server.Map("DELETE", v1 + "/{lobbyId}", Delete);
            server.Map("POST", v1 + "/{lobbyId}/join", JoinById);
            server.Map("POST", v1 + "/{lobbyId}/createorjoin", CreateOrJoin);
            server.Map("POST", v1 + "/{lobbyId}/reconnect", Reconnect);
            server.Map("POST", v1 + "/{lobbyId}/heartbeat", Heartbeat);
            server.Map("POST", v1 + "/{lobbyId}/bulkupdate", BulkUpdate);
            server.Map("POST", v1 + "/{lobbyId}/players/{playerId}", UpdatePlayer);
            server.Map("DELETE", v1 + "/{lobbyId}/players/{playerId}", RemovePlayer);
        }

        // ---- JSON ----

        static bool Sees(string visibility, bool member, bool self) =>
            visibility == "public" || (visibility == "member" && member) || (visibility == "private" && self);

        JObject Json(Room room, string viewer)
        {
            bool member = room.Players.Any(p => p.Id == viewer);
            bool host = room.HostId == viewer;
            var json = new JObject { ["id"] = room.Id };
            if (member)
                json["lobbyCode"] = room.Code;
            // The project and environment fields are always DefaultProject and "production" in
            // this stub, whatever the caller's token or project is, unlike the Lobby service,
            // which reports the lobby's own project and environment.
            json["upid"] = StandInServer.DefaultProject;
            json["environmentId"] = "production";
            json["name"] = room.Name;
            json["maxPlayers"] = room.MaxPlayers;
            json["availableSlots"] = room.MaxPlayers - room.Players.Count;
            json["isPrivate"] = room.IsPrivate;
            json["isLocked"] = room.IsLocked;
            json["hasPassword"] = room.Password != null;
            json["players"] = new JArray(room.Players.Select(p => new JObject
            {
                ["id"] = p.Id,
                ["connectionInfo"] = member ? p.ConnectionInfo : null,
                ["data"] = new JObject(p.Data.Where(d => Sees((string)d.Value["visibility"], member, p.Id == viewer))
                    .Select(d => new JProperty(d.Key, d.Value.DeepClone()))),
                ["allocationId"] = member ? p.AllocationId : null,
                ["joined"] = Js.Date(p.Joined),
                ["lastUpdated"] = Js.Date(p.LastUpdated)
            }));
            json["data"] = new JObject(room.Data.Where(d => Sees((string)d.Value["visibility"], member, host))
                .Select(d => new JProperty(d.Key, d.Value.DeepClone())));
            json["hostId"] = room.HostId;
            json["created"] = Js.Date(room.Created);
            json["lastUpdated"] = Js.Date(room.LastUpdated);
            json["version"] = room.Version;
            return json;
        }

        // ---- helpers ----

        Room Find(string id)
        {
            if (id == null || !m_Rooms.TryGetValue(id, out var room))
                throw Problems.NotFound("Lobby '" + id + "' not found", 16001);
            return room;
        }

        void Touch(Room room)
        {
            room.LastUpdated = m_Server.Now;
            room.Version++;
        }

        static void RequireHost(Room room, string caller)
        {
            if (room.HostId != caller)
                throw Problems.Forbidden("Only the host may do this", 16007);
        }

        static void MergeData(Dictionary<string, JObject> data, JToken update, bool lobbyData)
        {
            if (!(update is JObject changes))
                return;
            foreach (var change in changes.Properties())
            {
                if (change.Value.Type == JTokenType.Null)
                {
                    data.Remove(change.Name);
                    continue;
                }
                if (!(change.Value is JObject value))
                    throw Problems.Invalid("data." + change.Name, "must be an object with value and visibility");
                var visibility = Js.Str(value, "visibility");
                if (visibility != "public" && visibility != "member" && visibility != "private")
                    throw Problems.Invalid("data." + change.Name + ".visibility", "visibility must be public, member or private");
                var stored = new JObject { ["value"] = value["value"]?.DeepClone(), ["visibility"] = visibility };
                var index = Js.Str(value, "index");
                if (lobbyData && index != null)
                {
                    if (!s_Fields.Skip(5).Contains(index))
                        throw Problems.Invalid("data." + change.Name + ".index", "index must be S1-S5 or N1-N5");
                    if (visibility != "public")
                        throw Problems.Invalid("data." + change.Name + ".index", "only public data can be indexed");
                    if (index[0] == 'N' && !double.TryParse(Js.Str(value, "value"), NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                        throw Problems.Invalid("data." + change.Name + ".value", "a numeric index needs a numeric value");
                    stored["index"] = index;
                }
                data[change.Name] = stored;
            }
            if (data.Count > 20)
                throw Problems.Invalid("data", "at most 20 data entries");
        }

        Member NewMember(Request r, JToken playerJson, string caller)
        {
            var id = Js.Str(playerJson, "id") ?? caller;
            if (id != caller && r.Header("service-id") == null)
                throw Problems.Forbidden("A player may only add itself", 16006);
            var now = m_Server.Now;
            var member = new Member
            {
                Id = id,
                ConnectionInfo = Js.Str(playerJson, "connectionInfo"),
                AllocationId = Js.Str(playerJson, "allocationId"),
                Joined = now,
                LastUpdated = now
            };
            MergeData(member.Data, playerJson?["data"], false);
            return member;
        }

        static string Caller(Request r) => r.RequirePlayer();

        Room NewRoom(Request r, string id)
        {
            var body = r.JsonObject();
            var caller = Caller(r);
            var name = Js.Str(body, "name");
            if (string.IsNullOrWhiteSpace(name) || name.Length > 64)
                throw Problems.Invalid("name", "name is required (1-64 characters)");
            if (body["maxPlayers"] == null || body["maxPlayers"].Type != JTokenType.Integer || (int)body["maxPlayers"] < 1 || (int)body["maxPlayers"] > 100)
                throw Problems.Invalid("maxPlayers", "maxPlayers must be between 1 and 100");
            var password = Js.Str(body, "password");
            if (password != null && (password.Length < 8 || password.Length > 64))
                throw Problems.Invalid("password", "password must be 8-64 characters");
            var now = m_Server.Now;
            var room = new Room
            {
                Id = id ?? m_Server.NewId().Substring(0, 22),
                Code = m_Server.NewCode(6),
                Name = name,
                MaxPlayers = (int)body["maxPlayers"],
                IsPrivate = body["isPrivate"]?.Type == JTokenType.Boolean && (bool)body["isPrivate"],
                IsLocked = body["isLocked"]?.Type == JTokenType.Boolean && (bool)body["isLocked"],
                Password = password,
                Created = now,
                LastUpdated = now,
                LastHeartbeat = now
            };
            MergeData(room.Data, body["data"], true);
            var host = NewMember(r, body["player"], caller);
            room.Players.Add(host);
            room.HostId = host.Id;
            m_Rooms[room.Id] = room;
            return room;
        }

        Room Join(Request r, Room room, JToken body, bool byCode)
        {
            var caller = Caller(r);
            var member = NewMember(r, body?["player"], caller);
            if (room.Players.Any(p => p.Id == member.Id))
                throw Problems.Conflict("Player '" + member.Id + "' is already in the lobby", 16003);
            if (room.IsPrivate && !byCode)
                throw Problems.Forbidden("A private lobby can only be joined by its code", 16008);
            if (room.IsLocked)
                throw Problems.Forbidden("The lobby is locked", 16005);
            if (room.Password != null && Js.Str(body, "password") != room.Password)
                throw Problems.Forbidden("Incorrect lobby password", 16009);
            if (room.Players.Count >= room.MaxPlayers)
                throw Problems.Conflict("The lobby is full", 16004);
            room.Players.Add(member);
            Touch(room);
            return room;
        }

        // ---- routes ----

        Reply Create(Request r)
        {
            var room = NewRoom(r, null);
            return Reply.Json(Json(room, Caller(r)));
        }

        Reply CreateOrJoin(Request r)
        {
            var id = r["lobbyId"];
            var room = m_Rooms.TryGetValue(id, out var existing) ? Join(r, existing, r.Json, false) : NewRoom(r, id);
            return Reply.Json(Json(room, Caller(r)));
        }

        Reply GetLobby(Request r)
        {
            var room = Find(r["lobbyId"]);
            return Reply.Json(Json(room, r.PlayerId));
        }

        Reply JoinById(Request r)
        {
            var room = Join(r, Find(r["lobbyId"]), r.Json, false);
            return Reply.Json(Json(room, Caller(r)));
        }

        Reply JoinByCode(Request r)
        {
            var body = r.JsonObject();
            var code = Js.Str(body, "lobbyCode");
            if (code == null)
                throw Problems.Invalid("lobbyCode", "lobbyCode is required");
            var room = m_Rooms.Values.FirstOrDefault(x => string.Equals(x.Code, code, StringComparison.OrdinalIgnoreCase));
            if (room == null)
                throw Problems.NotFound("No lobby with code '" + code + "'", 16001);
            return Reply.Json(Json(Join(r, room, body, true), Caller(r)));
        }

        Reply QuickJoin(Request r)
        {
            var body = r.Json as JObject ?? new JObject();
            var caller = Caller(r);
            var filters = Filters(body["filter"]);
            var room = Active().Where(x => x.Password == null && x.Players.Count < x.MaxPlayers && x.Players.All(p => p.Id != caller))
                .Where(x => filters.All(f => f(x))).OrderBy(x => x.Created).FirstOrDefault();
            if (room == null)
                throw Problems.NotFound("No open lobby matches the quick-join filters", 16010);
            return Reply.Json(Json(Join(r, room, body, false), caller));
        }

        Reply Reconnect(Request r)
        {
            var room = Find(r["lobbyId"]);
            var caller = Caller(r);
            if (room.Players.All(p => p.Id != caller))
                throw Problems.Forbidden("Player '" + caller + "' is not in the lobby", 16006);
            return Reply.Json(Json(room, caller));
        }

        void ApplyUpdate(Room room, JObject body)
        {
            var name = Js.Str(body, "name");
            if (name != null)
            {
                if (name.Trim().Length == 0 || name.Length > 64)
                    throw Problems.Invalid("name", "name must be 1-64 characters");
                room.Name = name;
            }
            if (body["maxPlayers"]?.Type == JTokenType.Integer)
            {
                int max = (int)body["maxPlayers"];
                if (max < room.Players.Count || max < 1 || max > 100)
                    throw Problems.Invalid("maxPlayers", "maxPlayers must be between the player count and 100");
                room.MaxPlayers = max;
            }
            if (body["isPrivate"]?.Type == JTokenType.Boolean)
                room.IsPrivate = (bool)body["isPrivate"];
            if (body["isLocked"]?.Type == JTokenType.Boolean)
                room.IsLocked = (bool)body["isLocked"];
            var hostId = Js.Str(body, "hostId");
            if (hostId != null)
            {
                if (room.Players.All(p => p.Id != hostId))
                    throw Problems.Invalid("hostId", "the new host must be in the lobby");
                room.HostId = hostId;
            }
            if (body["password"] != null && body["password"].Type == JTokenType.String)
            {
                var password = (string)body["password"];
                if (password.Length != 0 && (password.Length < 8 || password.Length > 64))
                    throw Problems.Invalid("password", "password must be 8-64 characters");
                room.Password = password.Length == 0 ? null : password;
            }
            MergeData(room.Data, body["data"], true);
        }

        Reply Update(Request r)
        {
            var room = Find(r["lobbyId"]);
            var caller = Caller(r);
            RequireHost(room, caller);
            ApplyUpdate(room, r.JsonObject());
            Touch(room);
            room.LastHeartbeat = room.LastUpdated;
            return Reply.Json(Json(room, caller));
        }

        void ApplyPlayerUpdate(Room room, Member member, JObject body)
        {
            if (body["connectionInfo"] != null)
                member.ConnectionInfo = Js.Str(body, "connectionInfo");
            if (body["allocationId"] != null)
                member.AllocationId = Js.Str(body, "allocationId");
            MergeData(member.Data, body["data"], false);
            member.LastUpdated = m_Server.Now;
        }

        Member MemberOf(Room room, string playerId)
        {
            var member = room.Players.FirstOrDefault(p => p.Id == playerId);
            if (member == null)
                throw Problems.NotFound("Player '" + playerId + "' is not in the lobby", 16006);
            return member;
        }

        Reply UpdatePlayer(Request r)
        {
            var room = Find(r["lobbyId"]);
            var caller = Caller(r);
            var member = MemberOf(room, r["playerId"]);
            if (member.Id != caller && room.HostId != caller)
                throw Problems.Forbidden("Only the player or the host may update a player", 16007);
            ApplyPlayerUpdate(room, member, r.JsonObject());
            Touch(room);
            return Reply.Json(Json(room, caller));
        }

        void Remove(Room room, Member member)
        {
            room.Players.Remove(member);
            if (room.Players.Count == 0)
            {
                m_Rooms.Remove(room.Id);
                return;
            }
            if (room.HostId == member.Id)
                room.HostId = room.Players[0].Id;
            Touch(room);
        }

        Reply RemovePlayer(Request r)
        {
            var room = Find(r["lobbyId"]);
            var caller = Caller(r);
            var member = MemberOf(room, r["playerId"]);
            if (member.Id != caller && room.HostId != caller)
                throw Problems.Forbidden("Only the player or the host may remove a player", 16007);
            Remove(room, member);
            return Reply.NoContent();
        }

        Reply Delete(Request r)
        {
            var room = Find(r["lobbyId"]);
            RequireHost(room, Caller(r));
            m_Rooms.Remove(room.Id);
            return Reply.NoContent();
        }

        Reply Heartbeat(Request r)
        {
            var room = Find(r["lobbyId"]);
            RequireHost(room, Caller(r));
            room.LastHeartbeat = m_Server.Now;
            return Reply.NoContent();
        }

        Reply BulkUpdate(Request r)
        {
            var room = Find(r["lobbyId"]);
            var caller = Caller(r);
            if (r.Header("service-id") == null)
                RequireHost(room, caller);
            var body = r.JsonObject();
            if (body["lobbyUpdate"] is JObject lobbyUpdate)
                ApplyUpdate(room, lobbyUpdate);
            if (body["playerUpdates"] is JObject playerUpdates)
                foreach (var p in playerUpdates.Properties())
                    if (p.Value is JObject update)
                        ApplyPlayerUpdate(room, MemberOf(room, p.Name), update);
            if (body["playersToAdd"] is JArray toAdd)
                foreach (var p in toAdd)
                {
                    var id = Js.Str(p, "id");
                    if (id == null || room.Players.Any(x => x.Id == id))
                        continue;
                    if (room.Players.Count >= room.MaxPlayers)
                        throw Problems.Conflict("The lobby is full", 16004);
                    var now = m_Server.Now;
                    var member = new Member { Id = id, ConnectionInfo = Js.Str(p, "connectionInfo"), AllocationId = Js.Str(p, "allocationId"), Joined = now, LastUpdated = now };
                    MergeData(member.Data, p["data"], false);
                    room.Players.Add(member);
                }
            if (body["playerIdsToRemove"] is JArray toRemove)
                foreach (var id in toRemove.Select(x => (string)x).ToList())
                {
                    var member = room.Players.FirstOrDefault(p => p.Id == id);
                    if (member != null)
                        Remove(room, member);
                }
            if (!m_Rooms.ContainsKey(room.Id))
                throw Problems.NotFound("The lobby was deleted: its last player was removed", 16001);
            Touch(room);
            return Reply.Json(Json(room, caller));
        }

        Reply Ids(Request r, bool hosted)
        {
            var caller = Caller(r);
            var ids = m_Rooms.Values.Where(x => hosted ? x.HostId == caller : x.Players.Any(p => p.Id == caller))
                .OrderBy(x => x.Created).Select(x => x.Id);
            return Reply.Json(new JArray(ids));
        }

        // ---- queries ----

        IEnumerable<Room> Active()
        {
            var since = m_Server.Now - InactiveAfter;
            return m_Rooms.Values.Where(x => !x.IsPrivate && !x.IsLocked && (x.LastHeartbeat >= since || x.LastUpdated >= since));
        }

        /// <summary>The value a query field has for a lobby: a number, a date or a string; null when absent.</summary>
        static IComparable FieldValue(Room room, string field)
        {
            switch (field)
            {
                case "MaxPlayers": return (double)room.MaxPlayers;
                case "AvailableSlots": return (double)(room.MaxPlayers - room.Players.Count);
                case "Name": return room.Name;
                case "Created": return room.Created;
                case "LastUpdated": return room.LastUpdated;
            }
            var entry = room.Data.Values.FirstOrDefault(d => (string)d["index"] == field);
            var text = entry == null ? null : (string)entry["value"];
            if (text == null)
                return null;
            if (field[0] == 'N')
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : (IComparable)null;
            return text;
        }

        static IComparable Parse(string field, string text)
        {
            switch (field)
            {
                case "Name":
                case "S1": case "S2": case "S3": case "S4": case "S5":
                    return text;
                case "Created":
                case "LastUpdated":
                    if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var date))
                        return date;
                    throw Problems.Invalid("filter.value", "'" + text + "' is not a date");
                default:
                    if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                        return number;
                    throw Problems.Invalid("filter.value", "'" + text + "' is not a number");
            }
        }

        static List<Func<Room, bool>> Filters(JToken filterJson)
        {
            var filters = new List<Func<Room, bool>>();
            if (!(filterJson is JArray list))
                return filters;
            foreach (var f in list)
            {
                var field = Js.Str(f, "field");
                var op = Js.Str(f, "op");
                var text = Js.Str(f, "value");
                if (!s_Fields.Contains(field))
                    throw Problems.Invalid("filter.field", "unknown field '" + field + "'");
                if (text == null)
                    throw Problems.Invalid("filter.value", "value is required");
                if (op == "CONTAINS")
                {
                    if (field != "Name" && field[0] != 'S')
                        throw Problems.Invalid("filter.op", "CONTAINS applies to Name and S1-S5 only");
                    filters.Add(room => FieldValue(room, field) is string s && s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                    continue;
                }
                var wanted = Parse(field, text);
                Func<int, bool> test = op switch
                {
                    "EQ" => c => c == 0,
                    "NE" => c => c != 0,
                    "LT" => c => c < 0,
                    "LE" => c => c <= 0,
                    "GT" => c => c > 0,
                    "GE" => c => c >= 0,
                    _ => throw Problems.Invalid("filter.op", "unknown op '" + op + "'")
                };
                filters.Add(room =>
                {
                    var value = FieldValue(room, field);
                    if (value == null)
                        return op == "NE";
                    return test(value is string s ? string.CompareOrdinal(s, (string)wanted) : value.CompareTo(wanted));
                });
            }
            return filters;
        }

        Reply Query(Request r)
        {
            var body = r.Json as JObject ?? new JObject();
            var viewer = r.PlayerId;
            int count = body["count"]?.Type == JTokenType.Integer ? (int)body["count"] : 10;
            if (count < 1 || count > 100)
                throw Problems.Invalid("count", "count must be between 1 and 100");
            int skip = body["skip"]?.Type == JTokenType.Integer ? (int)body["skip"] : 0;
            var token = Js.Str(body, "continuationToken");
            if (token != null)
            {
                try
                {
                    skip = int.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(token)), CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    throw Problems.Invalid("continuationToken", "the continuation token is not valid");
                }
            }
            var filters = Filters(body["filter"]);
            IEnumerable<Room> rooms = Active().Where(x => filters.All(f => f(x)));
            IOrderedEnumerable<Room> ordered = null;
            if (body["order"] is JArray orders)
            {
                foreach (var o in orders)
                {
                    var field = Js.Str(o, "field");
                    if (!s_Fields.Contains(field))
                        throw Problems.Invalid("order.field", "unknown field '" + field + "'");
                    bool asc = o["asc"]?.Type == JTokenType.Boolean && (bool)o["asc"];
                    var comparer = Comparer<IComparable>.Create((a, b) => a == null ? (b == null ? 0 : -1) : b == null ? 1 : a.CompareTo(b));
                    ordered = ordered == null
                        ? (asc ? rooms.OrderBy(x => FieldValue(x, field), comparer) : rooms.OrderByDescending(x => FieldValue(x, field), comparer))
                        : (asc ? ordered.ThenBy(x => FieldValue(x, field), comparer) : ordered.ThenByDescending(x => FieldValue(x, field), comparer));
                }
            }
            var list = (ordered ?? rooms.OrderByDescending(x => x.LastUpdated)).ThenBy(x => x.Id, StringComparer.Ordinal).ToList();
            if (body["sampleResults"]?.Type == JTokenType.Boolean && (bool)body["sampleResults"])
                list = list.OrderBy(_ => Random.Shared.Next()).ToList();
            var page = list.Skip(skip).Take(count).ToList();
            bool more = skip + page.Count < list.Count;
            return Reply.Json(new JObject
            {
                ["results"] = new JArray(page.Select(x => Json(x, viewer))),
                ["continuationToken"] = more ? Convert.ToBase64String(Encoding.UTF8.GetBytes((skip + page.Count).ToString(CultureInfo.InvariantCulture))) : null
            });
        }
    }
}
