// Stand-in for the Unity Multiplay Hosting service (allocations and fleets); not the real service.
// Answers the routes of 003 MultiplayAllocationsApi (allocate, list, get, deallocate) and
// MultiplayFleetsApi (a fleet's QoS regions). An allocation is fulfilled at once on a loopback
// "server" with its own game port; a fleet serves every region of the stand-in. The Matchmaker
// stand-in allocates its Multiplay matches here.
// Errors: problem+json {title, status, detail, requestId (, details)}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class MultiplayRoutes
    {
        sealed class Allocation
        {
            public string Key;
            public string AllocationId;
            public long BuildConfigurationId;
            public string FleetId;
            public string RegionId;
            public string Payload;
            public DateTime Created;
            public int GamePort;
            public long ServerId;
            public long MachineId;
            public string RequestId;
        }

        public const int GamePortBase = 9000;

        readonly StandInServer m_Server;
        readonly List<Allocation> m_Allocations = new List<Allocation>();

        internal MultiplayRoutes(StandInServer server)
        {
            m_Server = server;
            const string allocations = "/v1/allocations/projects/{projectId}/environments/{environmentId}/fleets/{fleetId}/allocations";
            server.Map("POST", allocations, Allocate);
            server.Map("GET", allocations, List);
            server.Map("GET", allocations + "/{allocationId}", GetOne);
            server.Map("DELETE", allocations + "/{allocationId}", Deallocate);
            server.Map("GET", "/v1/fleets/fleets/{fleetId}/qos-regions", FleetRegions);
        }

        /// <summary>The stand-in regions a fleet serves: every one.</summary>
        public List<StandInRegion> RegionsOf(string fleetId) => m_Server.Regions.ToList();

        static ProblemException Problem(int status, string title, string detail)
        {
            return new ProblemException(status, new JObject
            {
                ["title"] = title,
                ["status"] = status,
                ["detail"] = detail,
                ["requestId"] = Guid.NewGuid().ToString()
            });
        }

        static string Scope(Request r) => r["projectId"] + "|" + r["environmentId"] + "|" + r["fleetId"];

        JObject Json(Allocation a)
        {
            var created = Js.Date(a.Created);
            // Readiness is always true, and the requested, fulfilled and ready times all equal the
            // creation time, because nothing here waits for a server to start. Multiplay fulfils
            // an allocation asynchronously, and its fulfilled and ready times stay empty until a
            // server is found and ready.
            return new JObject
            {
                ["allocationId"] = a.AllocationId,
                ["buildConfigurationId"] = a.BuildConfigurationId,
                ["created"] = created,
                ["fleetId"] = a.FleetId,
                ["fulfilled"] = created,
                ["gamePort"] = a.GamePort,
                ["ipv4"] = "127.0.0.1",
                ["ipv6"] = "::1",
                ["machineId"] = a.MachineId,
                ["readiness"] = true,
                ["ready"] = created,
                ["regionId"] = a.RegionId,
                ["requestId"] = a.RequestId,
                ["requested"] = created,
                ["serverId"] = a.ServerId
            };
        }

        Allocation Add(string key, string allocationId, long buildConfigurationId, string fleetId, string regionId, string payload)
        {
            long n = m_Server.NextNumber();
            var allocation = new Allocation
            {
                Key = key,
                AllocationId = allocationId,
                BuildConfigurationId = buildConfigurationId,
                FleetId = fleetId,
                RegionId = regionId,
                Payload = payload,
                Created = m_Server.Now,
                GamePort = GamePortBase + (int)(n % 1000),
                ServerId = 100000 + n,
                MachineId = 500000 + n / 10,
                RequestId = Guid.NewGuid().ToString()
            };
            m_Allocations.Add(allocation);
            return allocation;
        }

        /// <summary>Allocates a server for a Matchmaker match in the Matchmaker's fleet.</summary>
        internal (string ServerId, string Ip, int Port) AllocateForMatch(string matchId)
        {
            var region = RegionsOf(MatchmakerRoutes.MatchFleet).First();
            var a = Add(StandInServer.DefaultProject + "|production|" + MatchmakerRoutes.MatchFleet, matchId, 1, MatchmakerRoutes.MatchFleet, region.MultiplayRegionId, null);
            return (a.ServerId.ToString(CultureInfo.InvariantCulture), "127.0.0.1", a.GamePort);
        }

        Reply Allocate(Request r)
        {
            var body = r.JsonObject();
            var allocationId = Js.Str(body, "allocationId");
            if (string.IsNullOrEmpty(allocationId))
                throw Problem(400, "Bad Request", "allocationId is required");
            if (body["buildConfigurationId"]?.Type != JTokenType.Integer || (long)body["buildConfigurationId"] <= 0)
                throw Problem(400, "Bad Request", "buildConfigurationId is required");
            var regionId = Js.Str(body, "regionId");
            var regions = RegionsOf(r["fleetId"]);
            if (regions.All(x => x.MultiplayRegionId != regionId))
                throw Problem(400, "Bad Request", "regionId '" + regionId + "' is not a region of fleet '" + r["fleetId"] + "'; it has "
                    + string.Join(", ", regions.Select(x => x.MultiplayRegionId)));
            var scope = Scope(r);
            var existing = m_Allocations.FirstOrDefault(a => a.Key == scope && a.AllocationId == allocationId);
            if (existing != null)
            {
                if (!(body["restart"]?.Type == JTokenType.Boolean && (bool)body["restart"]))
                    throw Problem(409, "Conflict", "Allocation '" + allocationId + "' already exists");
                m_Allocations.Remove(existing);
            }
            Add(scope, allocationId, (long)body["buildConfigurationId"], r["fleetId"], regionId, Js.Str(body, "payload"));
            return Reply.Json(new JObject { ["allocationId"] = allocationId, ["href"] = r.Path + "/" + allocationId });
        }

        static TimeSpan? Age(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            char unit = text[text.Length - 1];
            if (!double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var n))
                throw Problem(400, "Bad Request", "age must be a number followed by s, m, h or d");
            switch (unit)
            {
                case 's': return TimeSpan.FromSeconds(n);
                case 'm': return TimeSpan.FromMinutes(n);
                case 'h': return TimeSpan.FromHours(n);
                case 'd': return TimeSpan.FromDays(n);
                default: throw Problem(400, "Bad Request", "age must be a number followed by s, m, h or d");
            }
        }

        Reply List(Request r)
        {
            int limit = r.QueryInt("limit") ?? 100;
            int offset = r.QueryInt("offset") ?? 0;
            if (limit < 1 || limit > 1000 || offset < 0)
                throw Problem(400, "Bad Request", "limit must be 1-1000 and offset not negative");
            var age = Age(r.QueryValue("age"));
            var ids = r.QueryList("ids");
            var scope = Scope(r);
            var now = m_Server.Now;
            var list = m_Allocations.Where(a => a.Key == scope && (age == null || now - a.Created <= age.Value) && (ids == null || ids.Contains(a.AllocationId)))
                .OrderBy(a => a.Created).ToList();
            return Reply.Json(new JObject
            {
                ["allocations"] = new JArray(list.Skip(offset).Take(limit).Select(Json)),
                ["pagination"] = new JObject { ["limit"] = limit, ["offset"] = offset }
            });
        }

        Allocation Find(Request r)
        {
            var scope = Scope(r);
            var allocation = m_Allocations.FirstOrDefault(a => a.Key == scope && a.AllocationId == r["allocationId"]);
            if (allocation == null)
                throw Problem(404, "Not Found", "Allocation '" + r["allocationId"] + "' not found");
            return allocation;
        }

        Reply GetOne(Request r) => Reply.Json(Json(Find(r)));

        Reply Deallocate(Request r)
        {
            m_Allocations.Remove(Find(r));
            return Reply.NoContent();
        }

        Reply FleetRegions(Request r)
        {
            return Reply.Json(new JArray(RegionsOf(r["fleetId"]).Select(x => new JObject
            {
                ["multiplayRegionID"] = x.MultiplayRegionId,
                ["multiplayRegionName"] = x.Name,
                ["qosRegionID"] = x.Id
            })));
        }
    }
}
