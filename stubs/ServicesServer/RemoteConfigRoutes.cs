// Stand-in for the Unity Remote Config settings delivery service; not the real service. Answers the
// routes of 003 RemoteConfigSettingsApi: settings read (GET) and assign (POST), filtered by key and
// by type. Settings and rules are what the dashboard would hold: SetSetting stores a typed value
// per project, environment and config type; AddRule overrides values for requests whose
// attributes (unity, app or user) carry a given value. A reply's configAssignmentHash is a hash
// of the settings it delivers. Errors: problem+json {type, title, status, code, detail}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class RemoteConfigRoutes
    {
        sealed class Setting
        {
            public string Key;
            public string Type;
            public JToken Value;
        }

        /// <summary>
        /// A rule here tests one attribute for equality with a text, and when several rules match
        /// the same key the last one added wins; Unity Remote Config rules instead use JEXL
        /// conditions, rollout percentages and priorities.
        /// </summary>
        sealed class Rule
        {
            public string Scope;
            public string Attribute;
            public string EqualsValue;
            public string Key;
            public JToken Value;
        }

        static readonly string[] s_Types = { "int", "float", "long", "bool", "string", "json" };
        public const string DefaultEnvironment = "production";

        readonly StandInServer m_Server;
        readonly Dictionary<string, List<Setting>> m_Settings = new Dictionary<string, List<Setting>>();
        readonly Dictionary<string, List<Rule>> m_Rules = new Dictionary<string, List<Rule>>();

        internal RemoteConfigRoutes(StandInServer server)
        {
            m_Server = server;
            server.Map("GET", "/api/v1/settings", Read);
            server.Map("POST", "/api/v1/settings", Assign);
        }

        static string Scope(string projectId, string environmentId, string configType) =>
            projectId + "|" + (environmentId ?? DefaultEnvironment) + "|" + (configType ?? "settings");

        /// <summary>Stores (or replaces) a setting. type: int, float, long, bool, string or json.</summary>
        public void SetSetting(string projectId, string key, string type, JToken value, string environmentId = null, string configType = null)
        {
            if (!s_Types.Contains(type))
                throw new ArgumentException("type must be one of " + string.Join(", ", s_Types), nameof(type));
            var scope = Scope(projectId, environmentId, configType);
            if (!m_Settings.TryGetValue(scope, out var list))
                m_Settings[scope] = list = new List<Setting>();
            list.RemoveAll(s => s.Key == key);
            list.Add(new Setting { Key = key, Type = type, Value = value?.DeepClone() ?? JValue.CreateNull() });
        }

        /// <summary>Overrides a setting's value when the request's attributes.{scope}.{attribute} equals the given text.</summary>
        public void AddRule(string projectId, string scope, string attribute, string equalsValue, string key, JToken value, string environmentId = null, string configType = null)
        {
            var id = Scope(projectId, environmentId, configType);
            if (!m_Rules.TryGetValue(id, out var list))
                m_Rules[id] = list = new List<Rule>();
            list.Add(new Rule { Scope = scope, Attribute = attribute, EqualsValue = equalsValue, Key = key, Value = value?.DeepClone() });
        }

        Reply Deliver(string projectId, string environmentId, string configType, List<string> keys, List<string> types, JObject attributes)
        {
            if (string.IsNullOrEmpty(projectId))
                throw Problems.Invalid("projectId", "projectId is required");
            var bad = types?.Where(t => !s_Types.Contains(t)).ToList();
            if (bad != null && bad.Count > 0)
                throw Problems.Invalid("type", "unknown type(s): " + string.Join(", ", bad));
            var scope = Scope(projectId, environmentId, configType);
            m_Settings.TryGetValue(scope, out var settings);
            m_Rules.TryGetValue(scope, out var rules);
            var values = new JObject();
            foreach (var s in (settings ?? new List<Setting>()).OrderBy(s => s.Key, StringComparer.Ordinal))
            {
                if ((keys != null && keys.Count > 0 && !keys.Contains(s.Key)) || (types != null && types.Count > 0 && !types.Contains(s.Type)))
                    continue;
                var value = s.Value.DeepClone();
                foreach (var rule in rules ?? new List<Rule>())
                {
                    var actual = attributes?[rule.Scope]?[rule.Attribute];
                    if (rule.Key == s.Key && actual != null && actual.Type != JTokenType.Null && actual.ToString() == rule.EqualsValue)
                        value = rule.Value.DeepClone();
                }
                values[s.Key] = value;
            }
            var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Js.Write(values)))).ToLowerInvariant();
            return Reply.Json(new JObject
            {
                ["configs"] = new JObject { ["settings"] = values },
                ["metadata"] = new JObject
                {
                    ["environmentId"] = environmentId ?? DefaultEnvironment,
                    ["assignmentId"] = Guid.NewGuid().ToString(),
                    ["configAssignmentHash"] = hash
                }
            });
        }

        Reply Read(Request r) =>
            Deliver(r.QueryValue("projectId"), r.QueryValue("environmentId"), r.QueryValue("configType"), r.QueryList("key"), r.QueryList("type"), null);

        Reply Assign(Request r)
        {
            var body = r.JsonObject();
            if (string.IsNullOrEmpty(Js.Str(body, "userId")))
                throw Problems.Invalid("userId", "userId is required");
            return Deliver(Js.Str(body, "projectId"), Js.Str(body, "environmentId"), Js.Str(body, "configType"),
                (body["key"] as JArray)?.Select(x => (string)x).ToList(),
                (body["type"] as JArray)?.Select(x => (string)x).ToList(),
                body["attributes"] as JObject);
        }
    }
}
