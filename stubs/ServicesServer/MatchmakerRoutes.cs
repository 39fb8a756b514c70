// Stand-in for the Unity Matchmaker service; not the real service. Answers the routes of 003
// MatchmakerTicketsApi (create, status, delete) and MatchmakerBackfillApi (create, approve,
// update, delete). Waiting tickets of one queue are matched, in the order they came, as soon as
// they hold the queue's PlayersPerMatch players (1 unless ConfigureQueue says otherwise). A queue
// with Multiplay hosting gets a server allocated through the Multiplay stand-in and answers with a
// Multiplay assignment (ip, port, serverId); otherwise with a MatchId assignment. Approving a
// backfill ticket adds the queue's waiting players to its match properties and assigns them the
// backfill's connection. A ticket left waiting longer than TicketTimeout answers "Timeout".
// Errors: problem+json ProblemDetails {type, title, status, detail, errors}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class MatchmakerRoutes
    {
        sealed class Queue
        {
            public int PlayersPerMatch = 1;
            public bool Multiplay;
        }

        sealed class Ticket
        {
            public string Id;
            public string QueueName;
            public JArray Players;
            public JObject Attributes;
            public DateTime Created;
            public string Status = "InProgress";
            public JObject Assignment;
        }

        sealed class Backfill
        {
            public string Id;
            public string QueueName;
            public string Connection;
            public JObject Attributes;
            public JObject Properties;
            public string PoolId;
            public string MatchId;
        }

        public const string MatchFleet = "matchmaker-fleet";

        readonly StandInServer m_Server;
        readonly Dictionary<string, Queue> m_Queues = new Dictionary<string, Queue>();
        readonly List<Ticket> m_Tickets = new List<Ticket>();
        readonly Dictionary<string, Backfill> m_Backfills = new Dictionary<string, Backfill>();

        /// <summary>How long a ticket may wait for a match before its status says Timeout.</summary>
        public TimeSpan TicketTimeout { get; set; } = TimeSpan.FromSeconds(60);

        internal MatchmakerRoutes(StandInServer server)
        {
            m_Server = server;
            server.Map("POST", "/v2/tickets", CreateTicket);
            server.Map("GET", "/v2/tickets/status", Status);
            server.Map("DELETE", "/v2/tickets", DeleteTicket);
            server.Map("POST", "/v2/backfill", CreateBackfill);
            server.Map("POST", "/v2/backfill/{id}/approvals", Approve);
            server.Map("PUT", "/v2/backfill/{id}", UpdateBackfill);
            server.Map("DELETE", "/v2/backfill/{id}", DeleteBackfill);
        }

        /// <summary>Sets how many players make a match in a queue and whether its matches are hosted on Multiplay.</summary>
        public void ConfigureQueue(string queueName, int playersPerMatch, bool multiplay)
        {
            m_Queues[queueName] = new Queue { PlayersPerMatch = Math.Max(1, playersPerMatch), Multiplay = multiplay };
        }

        Queue QueueOf(string name) => m_Queues.TryGetValue(name, out var q) ? q : new Queue();

        static ProblemException Problem(int status, string title, string detail, JObject errors = null)
        {
            var body = new JObject { ["type"] = "https://httpstatuses.com/" + status, ["title"] = title, ["status"] = status, ["detail"] = detail };
            if (errors != null)
                body["errors"] = errors;
            return new ProblemException(status, body);
        }

        static ProblemException Invalid(string field, string message) =>
            Problem(400, "Bad Request", "One or more validation errors occurred", new JObject { [field] = new JArray(message) });

        Ticket FindTicket(Request r)
        {
            var id = r.QueryValue("id");
            if (string.IsNullOrEmpty(id))
                throw Invalid("id", "The ticket id is required");
            var ticket = m_Tickets.FirstOrDefault(t => t.Id == id);
            if (ticket == null)
                throw Problem(404, "Not Found", "Ticket '" + id + "' not found");
            return ticket;
        }

        Reply CreateTicket(Request r)
        {
            r.RequirePlayer();
            var body = r.JsonObject();
            if (!(body["players"] is JArray players) || players.Count == 0)
                throw Invalid("players", "At least one player is required");
            if (players.Any(p => Js.Str(p, "id") == null))
                throw Invalid("players", "Every player needs an id");
            var ticket = new Ticket
            {
                Id = Guid.NewGuid().ToString(),
                QueueName = Js.Str(body, "queueName") ?? "default",
                Players = (JArray)players.DeepClone(),
                Attributes = body["attributes"] as JObject,
                Created = m_Server.Now
            };
            m_Tickets.Add(ticket);
            Match(ticket.QueueName);
            return Reply.Json(new JObject { ["id"] = ticket.Id }, 201);
        }

        /// <summary>Forms matches from the queue's waiting tickets, oldest first.</summary>
        void Match(string queueName)
        {
            // Ticket attributes and player data play no part in forming a match here; only queue
            // name, arrival order and player count do. The Matchmaker service instead applies the
            // queue's pool filters and match rules to them.
            var queue = QueueOf(queueName);
            var waiting = m_Tickets.Where(t => t.QueueName == queueName && t.Status == "InProgress").ToList();
            var group = new List<Ticket>();
            int count = 0;
            foreach (var ticket in waiting)
            {
                group.Add(ticket);
                count += ticket.Players.Count;
                if (count < queue.PlayersPerMatch)
                    continue;
                var matchId = Guid.NewGuid().ToString();
                JObject assignment;
                if (queue.Multiplay)
                {
                    var server = m_Server.Multiplay.AllocateForMatch(matchId);
                    assignment = new JObject
                    {
                        ["assignmentType"] = "Multiplay",
                        ["matchId"] = matchId,
                        ["serverId"] = server.ServerId,
                        ["ip"] = server.Ip,
                        ["port"] = server.Port,
                        ["status"] = "Found",
                        ["message"] = count + " players matched in queue '" + queueName + "'"
                    };
                }
                else
                {
                    assignment = new JObject
                    {
                        ["assignmentType"] = "MatchId",
                        ["matchId"] = matchId,
                        ["status"] = "Found",
                        ["message"] = count + " players matched in queue '" + queueName + "'"
                    };
                }
                foreach (var t in group)
                {
                    t.Status = "Found";
                    t.Assignment = assignment;
                }
                group = new List<Ticket>();
                count = 0;
            }
        }

        Reply Status(Request r)
        {
            var ticket = FindTicket(r);
            Match(ticket.QueueName);
            if (ticket.Status == "InProgress" && m_Server.Now - ticket.Created > TicketTimeout)
                ticket.Status = "Timeout";
            if (ticket.Assignment != null)
                return Reply.Json(ticket.Assignment.DeepClone());
            return Reply.Json(new JObject
            {
                ["assignmentType"] = QueueOf(ticket.QueueName).Multiplay ? "Multiplay" : "MatchId",
                ["status"] = ticket.Status,
                ["message"] = ticket.Status == "Timeout"
                    ? "No match within " + TicketTimeout.TotalSeconds + " s"
                    : "Waiting: " + m_Tickets.Where(t => t.QueueName == ticket.QueueName && t.Status == "InProgress").Sum(t => t.Players.Count)
                      + " of " + QueueOf(ticket.QueueName).PlayersPerMatch + " players"
            });
        }

        Reply DeleteTicket(Request r)
        {
            m_Tickets.Remove(FindTicket(r));
            return Reply.NoContent();
        }

        // ---- backfill ----

        Backfill FindBackfill(Request r)
        {
            if (!m_Backfills.TryGetValue(r["id"], out var backfill))
                throw Problem(404, "Not Found", "Backfill ticket '" + r["id"] + "' not found");
            return backfill;
        }

        static JObject BackfillJson(Backfill b) => new JObject
        {
            ["id"] = b.Id,
            ["connection"] = b.Connection,
            ["attributes"] = b.Attributes?.DeepClone(),
            ["properties"] = b.Properties?.DeepClone()
        };

        Reply CreateBackfill(Request r)
        {
            var body = r.JsonObject();
            var connection = Js.Str(body, "connection");
            if (string.IsNullOrEmpty(connection))
                throw Invalid("connection", "The connection (ip:port) is required");
            if (!(body["properties"] is JObject properties))
                throw Invalid("properties", "The properties are required");
            var backfill = new Backfill
            {
                Id = Guid.NewGuid().ToString(),
                QueueName = Js.Str(body, "queueName") ?? "default",
                Connection = connection,
                Attributes = body["attributes"] as JObject,
                Properties = (JObject)properties.DeepClone(),
                PoolId = Js.Str(body, "poolId"),
                MatchId = Js.Str(body, "matchId") ?? Guid.NewGuid().ToString()
            };
            m_Backfills[backfill.Id] = backfill;
            return Reply.Json(new JObject { ["id"] = backfill.Id }, 201);
        }

        Reply Approve(Request r)
        {
            var backfill = FindBackfill(r);
            // Every waiting ticket of the queue is added to the backfill, with no limit on team or
            // match size. The service fills a backfill only as far as its match rules allow.
            var waiting = m_Tickets.Where(t => t.QueueName == backfill.QueueName && t.Status == "InProgress").ToList();
            if (waiting.Count > 0)
            {
                JObject match = null;
                if (backfill.Properties["data"]?.Type == JTokenType.String)
                {
                    try
                    {
                        match = Js.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)backfill.Properties["data"]))) as JObject;
                    }
                    catch (Exception)
                    {
                        match = null;
                    }
                }
                match = match ?? new JObject();
                if (!(match["players"] is JArray players))
                    match["players"] = players = new JArray();
                match["backfillTicketId"] = backfill.Id;
                int colon = backfill.Connection.LastIndexOf(':');
                string ip = colon > 0 ? backfill.Connection.Substring(0, colon) : backfill.Connection;
                int? port = colon > 0 && int.TryParse(backfill.Connection.Substring(colon + 1), out var p) ? p : (int?)null;
                foreach (var ticket in waiting)
                {
                    foreach (var player in ticket.Players)
                        players.Add(player.DeepClone());
                    ticket.Status = "Found";
                    ticket.Assignment = new JObject
                    {
                        ["assignmentType"] = "Multiplay",
                        ["matchId"] = backfill.MatchId,
                        ["ip"] = ip,
                        ["port"] = port,
                        ["status"] = "Found",
                        ["message"] = "Backfilled into match " + backfill.MatchId
                    };
                }
                backfill.Properties["data"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(Js.Write(match)));
            }
            return Reply.Json(BackfillJson(backfill));
        }

        Reply UpdateBackfill(Request r)
        {
            var backfill = FindBackfill(r);
            var body = r.JsonObject();
            if (body["connection"]?.Type == JTokenType.String)
                backfill.Connection = (string)body["connection"];
            if (body["attributes"] is JObject attributes)
                backfill.Attributes = (JObject)attributes.DeepClone();
            if (body["properties"] is JObject properties)
                backfill.Properties = (JObject)properties.DeepClone();
            return Reply.NoContent();
        }

        Reply DeleteBackfill(Request r)
        {
            m_Backfills.Remove(FindBackfill(r).Id);
            return Reply.NoContent();
        }
    }
}
