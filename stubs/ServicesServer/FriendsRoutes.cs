// Stand-in for the Unity Friends (social) service; not the real service. Answers the routes of 003
// FriendsRelationshipsApi, FriendsPresenceApi, FriendsMessagingApi and FriendsNotificationsApi.
// The caller is the bearer token's player. A FRIEND_REQUEST (or FRIEND) to someone shows in both
// players' lists (the other member's role says who asked: SOURCE or TARGET); asking back, or
// asking someone who already asked you, turns it into a FRIEND relationship. A BLOCK shows only to
// the blocker and ends any friendship or request between the two. Presence is visible to oneself
// and to friends (INVISIBLE shows as OFFLINE); messages go to friends only and are kept in the
// recipient's inbox. Errors: problem+json {status, title, detail, details, code, type, requestID}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    /// <summary>
    /// Keeps all of its state in memory on the instance: one flat list of relations, each with a
    /// Source and a Target, plus a presence map and an inbox map keyed by player, and every route
    /// handler reads the calling player from the request before it touches them. Json renders a
    /// relation for one viewer: it names the other member and takes the role from whether the
    /// viewer is the Source, so the same stored FRIEND_REQUEST reads TARGET to its sender and
    /// SOURCE to its recipient. Create checks in a fixed order. A BLOCK first clears every
    /// non-block relation between the pair. Otherwise any block refuses with 403, an existing
    /// friendship comes back unchanged, and an incoming request becomes FRIEND in place, keeping
    /// its id and created time; failing all of these, the viewer's one outgoing request is reused
    /// or added. Listing sorts by created time before it applies offset and limit, and ids, the
    /// clock and token counters come from the server.
    /// </summary>
    public sealed class FriendsRoutes
    {
        sealed class Relation
        {
            public string Id;
            public string Type;
            public string Source;
            public string Target;
            public DateTime Created;
        }

        sealed class Presence
        {
            public string Availability;
            public JToken Activity;
            public DateTime LastSeen;
        }

        static readonly string[] s_Availability = { "ONLINE", "BUSY", "AWAY", "INVISIBLE", "OFFLINE" };

        readonly StandInServer m_Server;
        readonly List<Relation> m_Relations = new List<Relation>();
        readonly Dictionary<string, Presence> m_Presence = new Dictionary<string, Presence>();
        readonly Dictionary<string, List<(string From, JToken Message)>> m_Inbox = new Dictionary<string, List<(string, JToken)>>();

        internal FriendsRoutes(StandInServer server)
        {
            m_Server = server;
            server.Map("GET", "/v1/relationships", List);
            server.Map("POST", "/v1/relationships", Create);
            server.Map("DELETE", "/v1/relationships/{relationshipId}", Delete);
            server.Map("POST", "/v1/presence", SetPresence);
            server.Map("GET", "/v1/presence/{userId}", GetPresence);
            server.Map("POST", "/v1/message", Message);
            server.Map("GET", "/v1/notifications/auth", NotificationsAuth);
        }

        /// <summary>Messages a player received, oldest first.</summary>
        public IReadOnlyList<(string From, JToken Message)> Inbox(string playerId) =>
            m_Inbox.TryGetValue(playerId, out var list) ? list.ToList() : new List<(string, JToken)>();

        static ProblemException Problem(int status, string title, string detail, int code)
        {
            return new ProblemException(status, new JObject
            {
                ["status"] = status,
                ["title"] = title,
                ["detail"] = detail,
                ["details"] = new JArray(),
                ["code"] = code,
                ["type"] = "https://services.docs.unity.com/docs/errors/#" + code,
                ["requestID"] = Guid.NewGuid().ToString()
            });
        }

        bool AreFriends(string a, string b) =>
            m_Relations.Any(x => x.Type == "FRIEND" && ((x.Source == a && x.Target == b) || (x.Source == b && x.Target == a)));

        bool Involves(Relation x, string player) =>
            x.Type == "BLOCK" ? x.Source == player : x.Source == player || x.Target == player;

        JObject PresenceJson(string userId, bool self)
        {
            m_Presence.TryGetValue(userId, out var p);
            var availability = p == null ? "UNKNOWN" : p.Availability == "INVISIBLE" ? "OFFLINE" : p.Availability;
            return new JObject
            {
                ["availability"] = availability,
                ["activity"] = p == null || (!self && p.Availability == "INVISIBLE") ? null : p.Activity?.DeepClone(),
                ["lastSeen"] = Js.Date(p?.LastSeen ?? DateTime.MinValue)
            };
        }

        JObject Json(Relation x, string viewer, bool withPresence, bool withProfile)
        {
            string other = x.Source == viewer ? x.Target : x.Source;
            string role = x.Type == "FRIEND" ? "NONE" : x.Source == viewer ? "TARGET" : "SOURCE";
            var member = new JObject { ["role"] = role, ["id"] = other };
            if (withPresence && x.Type == "FRIEND")
                member["presence"] = PresenceJson(other, false);
            if (withProfile)
                member["profile"] = new JObject { ["name"] = m_Server.PlayerName(other) };
            return new JObject
            {
                ["type"] = x.Type,
                ["id"] = x.Id,
                ["created"] = Js.Date(x.Created),
                ["expires"] = null,
                ["members"] = new JArray(member)
            };
        }

        Reply List(Request r)
        {
            var viewer = r.RequirePlayer();
            int limit = r.QueryInt("limit") ?? 100;
            int offset = r.QueryInt("offset") ?? 0;
            if (limit < 1 || limit > 100 || offset < 0)
                throw Problem(400, "Bad Request", "limit must be 1-100 and offset not negative", 2001);
            var types = r.QueryList("type");
            var list = m_Relations.Where(x => Involves(x, viewer) && (types == null || types.Contains(x.Type)))
                .OrderBy(x => x.Created).Skip(offset).Take(limit)
                .Select(x => Json(x, viewer, r.QueryBool("withPresence"), r.QueryBool("withProfile")));
            return Reply.Json(new JArray(list));
        }

        Reply Create(Request r)
        {
            var viewer = r.RequirePlayer();
            var body = r.JsonObject();
            var type = Js.Str(body, "type");
            if (type != "FRIEND" && type != "FRIEND_REQUEST" && type != "BLOCK")
                throw Problem(400, "Bad Request", "type must be FRIEND, FRIEND_REQUEST or BLOCK", 2001);
            var members = body["members"] as JArray;
            var other = members?.Count == 1 ? Js.Str(members[0], "id") : null;
            if (string.IsNullOrEmpty(other))
                throw Problem(400, "Bad Request", "members must name exactly one player by id", 2001);
            if (other == viewer)
                throw Problem(400, "Bad Request", "A player cannot have a relationship with itself", 2001);
            bool withPresence = r.QueryBool("withPresence"), withProfile = r.QueryBool("withProfile");
            var between = m_Relations.Where(x => (x.Source == viewer && x.Target == other) || (x.Source == other && x.Target == viewer)).ToList();
            var now = m_Server.Now;

            if (type == "BLOCK")
            {
                var existingBlock = between.FirstOrDefault(x => x.Type == "BLOCK" && x.Source == viewer);
                if (existingBlock != null)
                    return Reply.Json(Json(existingBlock, viewer, withPresence, withProfile));
                m_Relations.RemoveAll(x => between.Contains(x) && x.Type != "BLOCK");
                var block = new Relation { Id = m_Server.NewId(), Type = "BLOCK", Source = viewer, Target = other, Created = now };
                m_Relations.Add(block);
                return Reply.Json(Json(block, viewer, withPresence, withProfile));
            }

            if (between.Any(x => x.Type == "BLOCK"))
                throw Problem(403, "Forbidden", "One of the players has blocked the other", 2003);
            var friend = between.FirstOrDefault(x => x.Type == "FRIEND");
            if (friend != null)
                return Reply.Json(Json(friend, viewer, withPresence, withProfile));
            var incoming = between.FirstOrDefault(x => x.Type == "FRIEND_REQUEST" && x.Source == other);
            if (incoming != null)
            {
                incoming.Type = "FRIEND";
                return Reply.Json(Json(incoming, viewer, withPresence, withProfile));
            }
            var outgoing = between.FirstOrDefault(x => x.Type == "FRIEND_REQUEST" && x.Source == viewer);
            if (outgoing == null)
            {
                outgoing = new Relation { Id = m_Server.NewId(), Type = "FRIEND_REQUEST", Source = viewer, Target = other, Created = now };
                m_Relations.Add(outgoing);
            }
            return Reply.Json(Json(outgoing, viewer, withPresence, withProfile));
        }

        Reply Delete(Request r)
        {
            var viewer = r.RequirePlayer();
            var relation = m_Relations.FirstOrDefault(x => x.Id == r["relationshipId"]);
            if (relation == null || !Involves(relation, viewer))
                throw Problem(404, "Not Found", "Relationship '" + r["relationshipId"] + "' not found", 2004);
            m_Relations.Remove(relation);
            return Reply.NoContent();
        }

        Reply SetPresence(Request r)
        {
            var viewer = r.RequirePlayer();
            var body = r.JsonObject();
            var availability = Js.Str(body, "availability");
            if (!s_Availability.Contains(availability))
                throw Problem(400, "Bad Request", "availability must be one of " + string.Join(", ", s_Availability), 2001);
            m_Presence[viewer] = new Presence { Availability = availability, Activity = body["activity"]?.DeepClone(), LastSeen = m_Server.Now };
            return Reply.Json(PresenceJson(viewer, true));
        }

        Reply GetPresence(Request r)
        {
            var viewer = r.RequirePlayer();
            var user = r["userId"];
            if (user != viewer && !AreFriends(viewer, user))
                throw Problem(403, "Forbidden", "Only friends can see a player's presence", 2003);
            return Reply.Json(PresenceJson(user, user == viewer));
        }

        Reply Message(Request r)
        {
            var viewer = r.RequirePlayer();
            var body = r.JsonObject();
            var to = Js.Str(body, "id");
            if (string.IsNullOrEmpty(to) || body["message"] == null)
                throw Problem(400, "Bad Request", "id and message are required", 2001);
            if (!AreFriends(viewer, to))
                throw Problem(403, "Forbidden", "Messages can only be sent to friends", 2003);
            if (!m_Inbox.TryGetValue(to, out var inbox))
                m_Inbox[to] = inbox = new List<(string, JToken)>();
            inbox.Add((viewer, body["message"].DeepClone()));
            return Reply.NoContent();
        }

        Reply NotificationsAuth(Request r)
        {
            var viewer = r.RequirePlayer();
            var channel = "friends:" + viewer;
            var token = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(channel + "|" + m_Server.Now.Ticks + "|" + m_Server.NextNumber())));
            return Reply.Json(new JObject { ["token"] = token, ["channel"] = channel });
        }
    }
}
