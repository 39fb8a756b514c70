// Stand-in for the Unity Relay allocations service; not the real service. Answers the routes of
// 003 RelayAllocationsApi: allocate (in one of the stand-in's regions, the first when none is
// asked), create a join code for an allocation (the same code on every call), join by code (the
// joiner gets its own allocation carrying the host's connection data, until maxConnections
// joiners) and list regions. Replies are wrapped as {meta: {requestId, status}, (links,) data}.
// Errors: problem+json {type, title, status, code, detail}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class RelayRoutes
    {
        sealed class Allocation
        {
            public Guid Id;
            public StandInRegion Region;
            public int MaxConnections;
            public byte[] Key;
            public byte[] ConnectionData;
            public string Owner;
            public string JoinCode;
            public Allocation Host;
            public List<Allocation> Joined = new List<Allocation>();
        }

        public const int RelayPortBase = 7770;

        readonly StandInServer m_Server;
        /// <summary>
        /// Allocations stay in this dictionary until the server is disposed, and nothing here
        /// expires them, unlike the Unity Relay service, which releases allocations that go unused.
        /// </summary>
        readonly Dictionary<Guid, Allocation> m_Allocations = new Dictionary<Guid, Allocation>();

        internal RelayRoutes(StandInServer server)
        {
            m_Server = server;
            server.Map("POST", "/v1/allocate", Allocate);
            server.Map("POST", "/v1/joincode", JoinCode);
            server.Map("POST", "/v1/join", Join);
            server.Map("GET", "/v1/regions", Regions);
        }

        static JObject Wrap(JObject data, int status, bool links)
        {
            var body = new JObject { ["meta"] = new JObject { ["requestId"] = Guid.NewGuid().ToString(), ["status"] = status } };
            if (links)
                body["links"] = new JObject { ["next"] = null };
            body["data"] = data;
            return body;
        }

        JObject Json(Allocation a)
        {
            var json = new JObject
            {
                ["allocationId"] = a.Id.ToString(),
                ["relayServer"] = new JObject { ["ipV4"] = "127.0.0.1", ["port"] = RelayPortBase + m_Server.Regions.IndexOf(a.Region) },
                ["key"] = Convert.ToBase64String(a.Key),
                ["connectionData"] = Convert.ToBase64String(a.ConnectionData),
                ["allocationIdBytes"] = Convert.ToBase64String(a.Id.ToByteArray()),
                ["region"] = a.Region.Id
            };
            if (a.Host != null)
                json["hostConnectionData"] = Convert.ToBase64String(a.Host.ConnectionData);
            return json;
        }

        Allocation New(StandInRegion region, int maxConnections, string owner, Allocation host)
        {
            var a = new Allocation
            {
                Id = Guid.NewGuid(),
                Region = region,
                MaxConnections = maxConnections,
                Key = RandomNumberGenerator.GetBytes(64),
                ConnectionData = RandomNumberGenerator.GetBytes(255),
                Owner = owner,
                Host = host
            };
            m_Allocations[a.Id] = a;
            return a;
        }

        Reply Allocate(Request r)
        {
            var owner = r.RequirePlayer();
            var body = r.JsonObject();
            if (body["maxConnections"]?.Type != JTokenType.Integer || (int)body["maxConnections"] < 1 || (int)body["maxConnections"] > 100)
                throw Problems.Invalid("maxConnections", "maxConnections must be between 1 and 100");
            var regionId = Js.Str(body, "region");
            var region = regionId == null ? m_Server.Regions[0] : m_Server.Regions.FirstOrDefault(x => x.Id == regionId);
            if (region == null)
                throw Problems.Invalid("region", "unknown region '" + regionId + "'; GET /v1/regions lists them");
            var allocation = New(region, (int)body["maxConnections"], owner, null);
            return Reply.Json(Wrap(new JObject { ["allocation"] = Json(allocation) }, 201, true), 201);
        }

        Reply JoinCode(Request r)
        {
            r.RequirePlayer();
            var text = Js.Str(r.JsonObject(), "allocationId");
            if (!Guid.TryParse(text, out var id) || !m_Allocations.TryGetValue(id, out var allocation) || allocation.Host != null)
                throw Problems.NotFound("Allocation '" + text + "' not found");
            allocation.JoinCode = allocation.JoinCode ?? m_Server.NewCode(6);
            return Reply.Json(Wrap(new JObject { ["joinCode"] = allocation.JoinCode }, 200, true));
        }

        Reply Join(Request r)
        {
            var owner = r.RequirePlayer();
            var code = Js.Str(r.JsonObject(), "joinCode");
            if (string.IsNullOrEmpty(code))
                throw Problems.Invalid("joinCode", "joinCode is required");
            var host = m_Allocations.Values.FirstOrDefault(a => a.JoinCode != null && string.Equals(a.JoinCode, code, StringComparison.OrdinalIgnoreCase));
            if (host == null)
                throw Problems.NotFound("Join code '" + code + "' not found");
            if (host.Joined.Count >= host.MaxConnections)
                throw Problems.Conflict("The allocation is full: " + host.MaxConnections + " connections");
            var joined = New(host.Region, host.MaxConnections, owner, host);
            host.Joined.Add(joined);
            return Reply.Json(Wrap(new JObject { ["allocation"] = Json(joined) }, 200, false));
        }

        Reply Regions(Request r)
        {
            var regions = new JArray(m_Server.Regions.Select(x => new JObject { ["id"] = x.Id, ["description"] = x.Name }));
            var body = Wrap(new JObject { ["regions"] = regions }, 200, false);
            body.Remove("meta");
            return Reply.Json(body);
        }
    }
}
