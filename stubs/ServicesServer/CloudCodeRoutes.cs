// Stand-in for the Unity Cloud Code service; not the real service (it runs no JavaScript or C#
// modules). Answers the routes of 003 CloudCodeApi: run script, run module function and the player
// and project subscription tokens. Scripts and module functions are C# delegates registered with
// AddScript/AddModuleFunction; every reply is built from the params sent. Built in: script "echo"
// ({params, playerId, projectId}), script "add" (params a and b: {sum}), module "GameModule" with
// "SayHello" (params name: "Hello, <name>!"), "RollDice" (params sides, seed: {roll, sides}) and
// "Fail" (always throws). Errors: problem+json; a body without params or with params that fail a
// script's checks answers 400 {type: "problems/validation", ..., errors}; a function that throws
// answers 422 {type: "problems/invocation", ..., details: [{name, message, stackTrace}]}; an unknown
// script or module answers 404.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    /// <summary>What a stand-in Cloud Code function gets: the caller and the params sent.</summary>
    public sealed class CloudCodeCall
    {
        public string ProjectId { get; internal set; }
        public string PlayerId { get; internal set; }
        public JObject Params { get; internal set; }

        /// <summary>A number param; a missing or non-number one answers 400 with a validation error.</summary>
        public double Number(string name)
        {
            var value = Params[name];
            if (value == null || (value.Type != JTokenType.Integer && value.Type != JTokenType.Float))
                throw new ProblemException(400, Problems.Validation("params." + name, name + " is required and must be a number"));
            return (double)value;
        }

        /// <summary>A string param; a missing one answers 400 with a validation error.</summary>
        public string Text(string name)
        {
            var value = Params[name];
            if (value == null || value.Type != JTokenType.String)
                throw new ProblemException(400, Problems.Validation("params." + name, name + " is required and must be a string"));
            return (string)value;
        }
    }

    public sealed class CloudCodeRoutes
    {
        readonly StandInServer m_Server;
        readonly Dictionary<string, Func<CloudCodeCall, JToken>> m_Scripts = new Dictionary<string, Func<CloudCodeCall, JToken>>();
        readonly Dictionary<string, Func<CloudCodeCall, JToken>> m_Functions = new Dictionary<string, Func<CloudCodeCall, JToken>>();

        internal CloudCodeRoutes(StandInServer server)
        {
            m_Server = server;
            server.Map("POST", "/v1/projects/{projectId}/scripts/{scriptName}", RunScript);
            server.Map("POST", "/v1/projects/{projectId}/modules/{moduleName}/{functionName}", RunModule);
            server.Map("POST", "/v1/projects/{projectId}/subscriptions/tokens/player", r => Token(r, player: true));
            server.Map("POST", "/v1/projects/{projectId}/subscriptions/tokens/project", r => Token(r, player: false));

            AddScript("echo", c => new JObject { ["params"] = c.Params.DeepClone(), ["playerId"] = c.PlayerId, ["projectId"] = c.ProjectId });
            AddScript("add", c =>
            {
                double sum = c.Number("a") + c.Number("b");
                return new JObject { ["sum"] = sum == Math.Floor(sum) && Math.Abs(sum) < long.MaxValue ? new JValue((long)sum) : new JValue(sum) };
            });
            AddModuleFunction("GameModule", "SayHello", c => "Hello, " + c.Text("name") + "!");
            AddModuleFunction("GameModule", "RollDice", c =>
            {
                int sides = (int)c.Number("sides");
                if (sides < 2)
                    throw new ProblemException(400, Problems.Validation("params.sides", "sides must be at least 2"));
                int seed = c.Params["seed"]?.Type == JTokenType.Integer ? (int)c.Params["seed"] : Environment.TickCount;
                return new JObject { ["roll"] = new Random(seed).Next(1, sides + 1), ["sides"] = sides };
            });
            AddModuleFunction("GameModule", "Fail", c => throw new InvalidOperationException("GameModule.Fail was called with " + Js.Write(c.Params)));
        }

        public void AddScript(string scriptName, Func<CloudCodeCall, JToken> script) => m_Scripts[scriptName] = script;

        public void AddModuleFunction(string moduleName, string functionName, Func<CloudCodeCall, JToken> function) =>
            m_Functions[moduleName + "/" + functionName] = function;

        static CloudCodeCall Call(Request r)
        {
            var body = r.Json as JObject;
            if (body == null || body["params"] == null)
                throw new ProblemException(400, Problems.Validation("params", "params is required"));
            if (!(body["params"] is JObject parameters))
                throw new ProblemException(400, Problems.Validation("params", "params must be an object"));
            return new CloudCodeCall { ProjectId = r["projectId"], PlayerId = r.PlayerId, Params = parameters };
        }

        static Reply Run(Func<CloudCodeCall, JToken> function, CloudCodeCall call)
        {
            JToken output;
            try
            {
                output = function(call);
            }
            catch (ProblemException)
            {
                throw;
            }
            catch (Exception e)
            {
                var problem = Problems.Basic(422, "Unprocessable Entity", "Invocation Error", 9009, "problems/invocation");
                problem["details"] = new JArray(new JObject
                {
                    ["name"] = e.GetType().Name,
                    ["message"] = e.Message,
                    ["stackTrace"] = new JArray((e.StackTrace ?? "").Split('\n', StringSplitOptions.RemoveEmptyEntries))
                });
                throw new ProblemException(422, problem);
            }
            return Reply.Json(new JObject { ["output"] = output ?? JValue.CreateNull() });
        }

        Reply RunScript(Request r)
        {
            if (!m_Scripts.TryGetValue(r["scriptName"], out var script))
                throw Problems.NotFound("Script '" + r["scriptName"] + "' not found", 9004);
            return Run(script, Call(r));
        }

        Reply RunModule(Request r)
        {
            if (!m_Functions.TryGetValue(r["moduleName"] + "/" + r["functionName"], out var function))
                throw Problems.NotFound("Module function '" + r["moduleName"] + "/" + r["functionName"] + "' not found", 9004);
            return Run(function, Call(r));
        }

        Reply Token(Request r, bool player)
        {
            var channel = player ? "cloud-code:" + r["projectId"] + ":" + r.RequirePlayer() : "cloud-code:" + r["projectId"];
            var payload = new JObject { ["channel"] = channel, ["iat"] = new DateTimeOffset(m_Server.Now).ToUnixTimeSeconds(), ["n"] = m_Server.NextNumber() };
            var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(Js.Write(payload))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return Reply.Json(new JObject { ["channel"] = channel, ["token"] = token });
        }
    }
}
