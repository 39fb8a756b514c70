// Stand-in for the Unity QoS discovery service; not the real service. Answers the routes of 003
// QosDiscoveryApi: the QoS servers of the stand-in's regions, filtered by region and service, and
// a service's servers filtered by region and Multiplay fleet (annotated with the fleets that serve
// each region). Endpoints are loopback addresses, one port per region. Errors: problem+json
// {type, title, status, code, detail}.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class QosRoutes
    {
        public const int QosPortBase = 2302;
        static readonly string[] s_Services = { "relay", "multiplay" };

        readonly StandInServer m_Server;

        internal QosRoutes(StandInServer server)
        {
            m_Server = server;
            server.Map("GET", "/v1/servers", Servers);
            server.Map("GET", "/v1/services/{serviceId}/servers", ServiceServers);
        }

        string Endpoint(StandInRegion region) => "127.0.0.1:" + (QosPortBase + m_Server.Regions.IndexOf(region));

        List<StandInRegion> Regions(Request r)
        {
            var wanted = r.QueryList("region");
            if (wanted == null)
                return m_Server.Regions.ToList();
            var unknown = wanted.Where(w => m_Server.Regions.All(x => x.Id != w)).ToList();
            if (unknown.Count > 0)
                throw Problems.Invalid("region", "unknown region(s): " + string.Join(", ", unknown));
            return m_Server.Regions.Where(x => wanted.Contains(x.Id)).ToList();
        }

        Reply Servers(Request r)
        {
            var service = r.QueryValue("service");
            if (service != null && !s_Services.Contains(service))
                return Reply.Json(new JObject { ["data"] = new JObject { ["servers"] = new JArray() } });
            var servers = Regions(r).Select(x => new JObject
            {
                ["endpoints"] = new JArray(Endpoint(x)),
                ["region"] = x.Id,
                ["services"] = new JArray(service != null ? new[] { service } : s_Services)
            });
            return Reply.Json(new JObject { ["data"] = new JObject { ["servers"] = new JArray(servers) } });
        }

        Reply ServiceServers(Request r)
        {
            if (!s_Services.Contains(r["serviceId"]))
                throw Problems.NotFound("Unknown service '" + r["serviceId"] + "'");
            var fleets = r.QueryList("fleet");
            var regions = Regions(r);
            if (fleets != null)
                regions = regions.Where(x => fleets.Any(f => m_Server.Multiplay.RegionsOf(f).Contains(x))).ToList();
            var servers = regions.Select(x =>
            {
                var server = new JObject { ["endpoints"] = new JArray(Endpoint(x)), ["region"] = x.Id };
                if (fleets != null)
                    server["annotations"] = new JObject { ["FleetId"] = new JArray(fleets.Where(f => m_Server.Multiplay.RegionsOf(f).Contains(x))) };
                return server;
            });
            return Reply.Json(new JObject { ["data"] = new JObject { ["servers"] = new JArray(servers) } });
        }
    }
}
