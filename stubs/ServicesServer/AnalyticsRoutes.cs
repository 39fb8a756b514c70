// Stand-in for the Unity Analytics collect service; not the real service. Answers the routes of 003
// AnalyticsApi: submit events (one event object, or {eventList: [...]}) for a project and
// environment, and generate a user uuid. Each event needs eventName, userID and eventUUID; an event
// whose eventUUID was already received is counted as a duplicate and not stored again. The reply
// says how many were accepted: {accepted, duplicates}. Events(projectId, environment) shows what
// was stored. Errors: problem+json {type: "problems/validation", title, status, code, detail, errors}.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class AnalyticsRoutes
    {
        readonly StandInServer m_Server;
        readonly Dictionary<string, List<JObject>> m_Events = new Dictionary<string, List<JObject>>();

        internal AnalyticsRoutes(StandInServer server)
        {
            m_Server = server;
            server.Map("POST", "/api/analytics/collect/v1/projects/{projectId}/environments/{environmentName}", Submit);
            server.Map("GET", "/api/analytics/collect/v1/uuid", Uuid);
        }

        /// <summary>The events stored for a project and environment, in the order received.</summary>
        public IReadOnlyList<JObject> Events(string projectId, string environmentName) =>
            m_Events.TryGetValue(projectId + "|" + environmentName, out var list) ? list.Select(e => (JObject)e.DeepClone()).ToList() : new List<JObject>();

        Reply Submit(Request r)
        {
            var body = r.JsonObject();
            List<JToken> events = body["eventList"] is JArray list ? list.ToList() : new List<JToken> { body };
            if (events.Count == 0)
                throw Problems.Invalid("eventList", "eventList must hold at least one event");
            var errors = new JArray();
            for (int i = 0; i < events.Count; i++)
            {
                string at = body["eventList"] != null ? "eventList[" + i + "]." : "";
                foreach (var field in new[] { "eventName", "userID", "eventUUID" })
                    if (string.IsNullOrEmpty(Js.Str(events[i], field)))
                        errors.Add(new JObject { ["field"] = at + field, ["messages"] = new JArray(field + " is required") });
            }
            if (errors.Count > 0)
                throw new ProblemException(400, Problems.Validation(errors));
            string key = r["projectId"] + "|" + r["environmentName"];
            if (!m_Events.TryGetValue(key, out var stored))
                m_Events[key] = stored = new List<JObject>();
            int accepted = 0, duplicates = 0;
            foreach (JObject e in events)
            {
                if (stored.Any(s => (string)s["eventUUID"] == (string)e["eventUUID"]))
                {
                    duplicates++;
                    continue;
                }
                var copy = (JObject)e.DeepClone();
                if (string.IsNullOrEmpty(Js.Str(copy, "eventTimestamp")))
                    copy["eventTimestamp"] = Js.Date(m_Server.Now);
                if (r.Header("PIPL_CONSENT") != null)
                    copy["piplConsent"] = r.Header("PIPL_CONSENT");
                stored.Add(copy);
                accepted++;
            }
            return Reply.Json(new JObject { ["accepted"] = accepted, ["duplicates"] = duplicates });
        }

        Reply Uuid(Request r) => Reply.Json(new JObject { ["userID"] = Guid.NewGuid().ToString() });
    }
}
