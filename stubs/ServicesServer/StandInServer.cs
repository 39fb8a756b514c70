// Stand-in for the Unity Gaming Services back end that the game's 003 clients (and 002's Cloud
// Save requests) talk to; not the real services. A small HTTP/1.1 server on 127.0.0.1 with
// in-memory state per project and player, answering the routes those clients call.
//
// Start:   using var server = StandInServer.Start(0);   // 0 = any free loopback port
//          StandInServer.Start(0, cloudSaveFile)       // Cloud Save items kept in that file too
//          server.BaseUrl                               // "http://127.0.0.1:<port>"
// Base paths: take each client's default BasePath and swap its scheme and host for BaseUrl, so
//          every client uses BaseUrl as is, except Lobbies, whose default ends in /v1:
//          server.LobbyBasePath == BaseUrl + "/v1".
// Player:  the player id comes from the bearer token in the Authorization header:
//          "player:<id>" gives <id>; a JWT (three dot-separated parts) gives its "sub" claim; any
//          other token text is itself the player id. StandInServer.TokenFor(id) makes "player:<id>".
//          An "impersonated-user-id" header (service calls) stands for the token's player.
//          Routes with a {playerId} in the path act on that player.
// Errors:  application/problem+json with the status the clients expect; each service file says
//          which body shape it uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    /// <summary>The server stand-in: listener, routing and the per-service state holders.</summary>
    public sealed class StandInServer : IDisposable
    {
        public const string DefaultProject = "default-project";

        readonly HttpListener m_Listener;
        readonly List<Route> m_Routes = new List<Route>();
        readonly object m_Gate = new object();
        readonly Task m_Loop;
        long m_Counter;
        volatile bool m_Stopped;

        /// <summary>"http://127.0.0.1:&lt;port&gt;", without a trailing slash.</summary>
        public string BaseUrl { get; }
        public int Port { get; }
        /// <summary>Base path for LobbyApi (its default BasePath ends in /v1).</summary>
        public string LobbyBasePath => BaseUrl + "/v1";
        /// <summary>Page size of Cloud Save item, key and file lists (the real service pages by 20).</summary>
        public int PageSize { get; set; } = 20;
        /// <summary>The server's clock (UTC); replaceable for repeatable runs.</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;
        /// <summary>Called with one line per request handled ("GET /path -> 200"), when set.</summary>
        public Action<string> Log { get; set; }

        public CloudSaveRoutes CloudSave { get; }
        public EconomyRoutes Economy { get; }
        public LeaderboardsRoutes Leaderboards { get; }
        public LobbyRoutes Lobbies { get; }
        public MatchmakerRoutes Matchmaker { get; }
        public MultiplayRoutes Multiplay { get; }
        public RelayRoutes Relay { get; }
        public FriendsRoutes Friends { get; }
        public RemoteConfigRoutes RemoteConfig { get; }
        public CloudCodeRoutes CloudCode { get; }
        public AnalyticsRoutes Analytics { get; }
        public QosRoutes Qos { get; }
        /// <summary>The stand-in's regions, shared by Relay, Multiplay fleets and QoS discovery.</summary>
        public List<StandInRegion> Regions { get; } = new List<StandInRegion>
        {
            new StandInRegion("europe-west4", "Europe West", "00000000-0000-4000-8000-000000000001"),
            new StandInRegion("us-east1", "US East", "00000000-0000-4000-8000-000000000002"),
            new StandInRegion("asia-northeast1", "Asia North East", "00000000-0000-4000-8000-000000000003")
        };
        /// <summary>Display names by player id (Leaderboards, Friends); a player without one is shown by id.</summary>
        public Dictionary<string, string> PlayerNames { get; } = new Dictionary<string, string>();

        StandInServer(HttpListener listener, int port, string cloudSaveFile)
        {
            m_Listener = listener;
            Port = port;
            BaseUrl = "http://127.0.0.1:" + port;
            CloudSave = new CloudSaveRoutes(this, cloudSaveFile);
            Economy = new EconomyRoutes(this);
            Leaderboards = new LeaderboardsRoutes(this);
            Lobbies = new LobbyRoutes(this);
            Matchmaker = new MatchmakerRoutes(this);
            Multiplay = new MultiplayRoutes(this);
            Qos = new QosRoutes(this);
            Relay = new RelayRoutes(this);
            Friends = new FriendsRoutes(this);
            RemoteConfig = new RemoteConfigRoutes(this);
            CloudCode = new CloudCodeRoutes(this);
            Analytics = new AnalyticsRoutes(this);
            m_Loop = Task.Run(AcceptLoop);
        }

        /// <summary>
        /// Starts listening on 127.0.0.1:port; port 0 picks a free port. With cloudSaveFile, Cloud
        /// Save data items are loaded from that file and written back to it after each change.
        /// </summary>
        public static StandInServer Start(int port = 0, string cloudSaveFile = null)
        {
            Exception last = null;
            for (int attempt = 0; attempt < 20; attempt++)
            {
                int chosen = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                try
                {
                    listener.Start();
                    return new StandInServer(listener, chosen, cloudSaveFile);
                }
                catch (HttpListenerException e)
                {
                    last = e;
                    listener.Close();
                    if (port != 0)
                        break;
                }
            }
            throw new InvalidOperationException("The services server stand-in could not listen on 127.0.0.1:" + port, last);
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>The token form that the stand-in reads as the player id.</summary>
        public static string TokenFor(string playerId) => "player:" + playerId;

        /// <summary>Player id from a bearer token: "player:&lt;id&gt;", a JWT's "sub", or the token text itself.</summary>
        public static string PlayerIdFromToken(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
                return null;
            token = token.Trim();
            if (token.StartsWith("player:", StringComparison.Ordinal))
                return token.Substring("player:".Length);
            var parts = token.Split('.');
            if (parts.Length == 3)
            {
                try
                {
                    var payload = parts[1].Replace('-', '+').Replace('_', '/');
                    payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                    var sub = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))["sub"];
                    if (sub != null && sub.Type == JTokenType.String)
                        return (string)sub;
                }
                catch (Exception)
                {
                    // not a JWT: the text itself is the id
                }
            }
            return token;
        }

        public string PlayerName(string playerId) =>
            playerId != null && PlayerNames.TryGetValue(playerId, out var name) ? name : playerId;

        internal DateTime Now => DateTime.SpecifyKind(Clock(), DateTimeKind.Utc);

        /// <summary>A fresh opaque id (32 hex characters).</summary>
        internal string NewId() => Guid.NewGuid().ToString("N");

        /// <summary>A number that grows by one per call (ports, server ids, ordering).</summary>
        internal long NextNumber() => Interlocked.Increment(ref m_Counter);

        internal string NewCode(int length)
        {
            const string alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var chars = new char[length];
            for (int i = 0; i < length; i++)
                chars[i] = alphabet[RandomNumberGenerator.GetInt32(alphabet.Length)];
            return new string(chars);
        }

        internal void Map(string method, string template, Func<Request, Reply> handler)
        {
            m_Routes.Add(new Route(method, template, handler));
        }

        async Task AcceptLoop()
        {
            while (!m_Stopped)
            {
                HttpListenerContext context;
                try
                {
                    context = await m_Listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    if (m_Stopped)
                        return;
                    continue;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            Reply reply;
            string method = context.Request.HttpMethod.ToUpperInvariant();
            string rawUrl = context.Request.RawUrl ?? "/";
            try
            {
                var request = Request.Read(context, this);
                reply = Dispatch(request);
            }
            catch (ProblemException problem)
            {
                reply = problem.ToReply();
            }
            catch (Exception e)
            {
                reply = Reply.Problem(500, Problems.Basic(500, "Internal Server Error", e.GetType().Name + ": " + e.Message));
            }
            Log?.Invoke(method + " " + rawUrl + " -> " + reply.Status);
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                foreach (var header in reply.Headers)
                    response.Headers[header.Key] = header.Value;
                if (reply.Body != null && reply.Body.Length > 0)
                {
                    response.ContentType = reply.ContentType;
                    response.ContentLength64 = reply.Body.Length;
                    response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                }
                else
                {
                    response.ContentLength64 = 0;
                }
                response.OutputStream.Close();
                response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        internal Reply Dispatch(Request request)
        {
            Route best = null;
            Dictionary<string, string> bestValues = null;
            int bestScore = -1;
            bool pathKnown = false;
            foreach (var route in m_Routes)
            {
                if (!route.TryMatch(request.Segments, out var values, out int score))
                    continue;
                pathKnown = true;
                if (route.Method != request.Method || score <= bestScore)
                    continue;
                best = route;
                bestValues = values;
                bestScore = score;
            }
            if (best == null)
                return pathKnown
                    ? Reply.Problem(405, Problems.Basic(405, "Method Not Allowed", request.Method + " is not allowed on " + request.Path))
                    : Reply.Problem(404, Problems.Basic(404, "Not Found", "No route for " + request.Method + " " + request.Path));
            request.PathValues = bestValues;
            lock (m_Gate)
            {
                try
                {
                    return best.Handler(request);
                }
                catch (ProblemException problem)
                {
                    return problem.ToReply();
                }
            }
        }

        public void Dispose()
        {
            if (m_Stopped)
                return;
            m_Stopped = true;
            try
            {
                m_Listener.Stop();
                m_Listener.Close();
            }
            catch (Exception)
            {
                // already closed
            }
            try
            {
                m_Loop.Wait(2000);
            }
            catch (Exception)
            {
                // the loop ended with the listener
            }
        }

        sealed class Route
        {
            public readonly string Method;
            public readonly Func<Request, Reply> Handler;
            readonly string[] m_Segments;

            public Route(string method, string template, Func<Request, Reply> handler)
            {
                Method = method;
                Handler = handler;
                m_Segments = template.Trim('/').Split('/');
            }

            public bool TryMatch(string[] segments, out Dictionary<string, string> values, out int literals)
            {
                values = null;
                literals = 0;
                if (segments.Length != m_Segments.Length)
                    return false;
                var found = new Dictionary<string, string>();
                for (int i = 0; i < segments.Length; i++)
                {
                    var part = m_Segments[i];
                    if (part.StartsWith("{") && part.EndsWith("}"))
                    {
                        if (segments[i].Length == 0)
                            return false;
                        found[part.Substring(1, part.Length - 2)] = segments[i];
                    }
                    else if (part == segments[i])
                        literals++;
                    else
                        return false;
                }
                values = found;
                return true;
            }
        }
    }

    /// <summary>One region of the stand-in: its id (Relay, QoS), name and Multiplay region id.</summary>
    public sealed class StandInRegion
    {
        public string Id { get; }
        public string Name { get; }
        public string MultiplayRegionId { get; }

        public StandInRegion(string id, string name, string multiplayRegionId)
        {
            Id = id;
            Name = name;
            MultiplayRegionId = multiplayRegionId;
        }
    }

    /// <summary>One HTTP request as the route handlers see it.</summary>
    public sealed class Request
    {
        JToken m_Json;
        bool m_JsonRead;

        public StandInServer Server { get; private set; }
        public string Method { get; private set; }
        public string Path { get; private set; }
        public string[] Segments { get; private set; }
        public Dictionary<string, List<string>> Query { get; } = new Dictionary<string, List<string>>(StringComparer.Ordinal);
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] BodyBytes { get; private set; } = Array.Empty<byte>();
        public string Body => Encoding.UTF8.GetString(BodyBytes);
        public Dictionary<string, string> PathValues { get; internal set; } = new Dictionary<string, string>();
        /// <summary>The bearer token's text, or null.</summary>
        public string Token { get; private set; }

        internal static Request Read(HttpListenerContext context, StandInServer server)
        {
            var http = context.Request;
            var request = new Request { Server = server, Method = http.HttpMethod.ToUpperInvariant() };
            foreach (string name in http.Headers.AllKeys)
                if (name != null)
                    request.Headers[name] = http.Headers[name];
            using (var memory = new MemoryStream())
            {
                if (http.HasEntityBody)
                    http.InputStream.CopyTo(memory);
                request.BodyBytes = memory.ToArray();
            }
            request.SetUrl(http.RawUrl ?? "/");
            if (request.Headers.TryGetValue("Authorization", out var auth) && auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                request.Token = auth.Substring(7).Trim();
            return request;
        }

        void SetUrl(string rawUrl)
        {
            int q = rawUrl.IndexOf('?');
            string path = q >= 0 ? rawUrl.Substring(0, q) : rawUrl;
            if (q >= 0)
            {
                foreach (var pair in rawUrl.Substring(q + 1).Split('&'))
                {
                    if (pair.Length == 0)
                        continue;
                    int eq = pair.IndexOf('=');
                    string name = Unescape(eq >= 0 ? pair.Substring(0, eq) : pair);
                    string value = eq >= 0 ? Unescape(pair.Substring(eq + 1)) : "";
                    if (!Query.TryGetValue(name, out var list))
                        Query[name] = list = new List<string>();
                    list.Add(value);
                }
            }
            Segments = path.Trim('/').Split('/').Select(s => Uri.UnescapeDataString(s)).ToArray();
            Path = "/" + string.Join("/", Segments);
        }

        static string Unescape(string text) => Uri.UnescapeDataString(text.Replace('+', ' '));

        public string this[string pathValue] => PathValues.TryGetValue(pathValue, out var v) ? v : null;

        /// <summary>A query value (the first when repeated), or null.</summary>
        public string QueryValue(string name) => Query.TryGetValue(name, out var list) && list.Count > 0 ? list[0] : null;

        /// <summary>Every value of a query parameter, whether repeated (a=1&amp;a=2) or comma separated (a=1,2).</summary>
        public List<string> QueryList(string name)
        {
            if (!Query.TryGetValue(name, out var list))
                return null;
            return list.SelectMany(v => v.Split(',')).Where(v => v.Length > 0).ToList();
        }

        public int? QueryInt(string name)
        {
            var text = QueryValue(name);
            if (text == null)
                return null;
            if (!int.TryParse(text, out int value))
                throw new ProblemException(400, Problems.Validation(name, "must be an integer"));
            return value;
        }

        public bool QueryBool(string name) => string.Equals(QueryValue(name), "true", StringComparison.OrdinalIgnoreCase);

        public string Header(string name) => Headers.TryGetValue(name, out var v) ? v : null;

        /// <summary>The caller: the impersonated-user-id header, else the player of the bearer token, else null.</summary>
        public string PlayerId => Header("impersonated-user-id") ?? StandInServer.PlayerIdFromToken(Token);

        /// <summary>The caller's player id; a request without one is answered 401.</summary>
        public string RequirePlayer()
        {
            var id = PlayerId;
            if (string.IsNullOrEmpty(id))
                throw new ProblemException(401, Problems.Basic(401, "Unauthorized", "A bearer token (player:<id>) is required"));
            return id;
        }

        /// <summary>The body as JSON (null when empty); a body that is not JSON is answered 400.</summary>
        public JToken Json
        {
            get
            {
                if (m_JsonRead)
                    return m_Json;
                m_JsonRead = true;
                if (BodyBytes.Length == 0 || string.IsNullOrWhiteSpace(Body))
                    return m_Json = null;
                try
                {
                    m_Json = Js.Parse(Body);
                }
                catch (JsonException e)
                {
                    throw new ProblemException(400, Problems.Basic(400, "Bad Request", "The body is not valid JSON: " + e.Message));
                }
                return m_Json;
            }
        }

        /// <summary>The body as a JSON object; anything else is answered 400.</summary>
        public JObject JsonObject()
        {
            if (Json is JObject o)
                return o;
            throw new ProblemException(400, Problems.Validation("body", "a JSON object is required"));
        }
    }

    /// <summary>One HTTP reply.</summary>
    public sealed class Reply
    {
        public int Status { get; set; } = 200;
        public string ContentType { get; set; } = "application/json";
        public byte[] Body { get; set; }
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public static Reply Json(JToken body, int status = 200) =>
            new Reply { Status = status, Body = Encoding.UTF8.GetBytes(Js.Write(body)) };

        public static Reply NoContent() => new Reply { Status = 204 };

        public static Reply Problem(int status, JObject body)
        {
            body["status"] = body["status"] ?? status;
            return new Reply { Status = status, ContentType = "application/problem+json", Body = Encoding.UTF8.GetBytes(Js.Write(body)) };
        }

        public static Reply Bytes(byte[] body, string contentType) =>
            new Reply { Status = 200, ContentType = contentType ?? "application/octet-stream", Body = body };
    }

    /// <summary>Thrown by a handler to answer with a problem+json body.</summary>
    public sealed class ProblemException : Exception
    {
        public int Status { get; }
        public JObject Body { get; }

        public ProblemException(int status, JObject body) : base((string)body["detail"] ?? (string)body["title"])
        {
            Status = status;
            Body = body;
        }

        public Reply ToReply() => Reply.Problem(Status, Body);
    }

    /// <summary>Problem bodies: {type, title, status, code, detail} plus what a service adds.</summary>
    public static class Problems
    {
        public static JObject Basic(int status, string title, string detail, int code = 0, string type = "problems/basic") =>
            new JObject
            {
                ["type"] = type,
                ["title"] = title,
                ["status"] = status,
                ["code"] = code != 0 ? code : status,
                ["detail"] = detail
            };

        public static JObject Validation(string field, string message) =>
            Validation(new JArray(new JObject { ["field"] = field, ["messages"] = new JArray(message) }));

        public static JObject Validation(JArray errors)
        {
            var body = Basic(400, "Validation Error", "Request failed validation", 1000, "problems/validation");
            body["errors"] = errors;
            return body;
        }

        public static ProblemException NotFound(string detail, int code = 0) =>
            new ProblemException(404, Basic(404, "Not Found", detail, code));

        public static ProblemException Forbidden(string detail, int code = 0) =>
            new ProblemException(403, Basic(403, "Forbidden", detail, code));

        public static ProblemException Conflict(string detail, int code = 0) =>
            new ProblemException(409, Basic(409, "Conflict", detail, code, "problems/conflict"));

        public static ProblemException Invalid(string field, string message) =>
            new ProblemException(400, Validation(field, message));
    }

    /// <summary>JSON helpers: parsing keeps date-like strings as strings; dates are written in ISO 8601 UTC.</summary>
    public static class Js
    {
        public static JToken Parse(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
            {
                var token = JToken.ReadFrom(reader);
                while (reader.Read())
                    if (reader.TokenType != JsonToken.Comment)
                        throw new JsonReaderException("Additional text after the JSON value");
                return token;
            }
        }

        public static string Write(JToken token) =>
            token == null ? "null" : token.ToString(Formatting.None);

        public static string Date(DateTime date) =>
            DateTime.SpecifyKind(date, DateTimeKind.Utc).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>{"date": "..."} as Cloud Save and Economy write timestamps.</summary>
        public static JObject Stamp(DateTime date) => new JObject { ["date"] = Date(date) };

        public static string Str(JToken token, string name) =>
            token is JObject o && o[name] != null && o[name].Type != JTokenType.Null ? (string)o[name] : null;

        /// <summary>Compares two JSON values: numbers by value, strings ordinally, booleans false &lt; true.</summary>
        public static int? Compare(JToken a, JToken b)
        {
            if (a == null || b == null)
                return null;
            bool aNum = a.Type == JTokenType.Integer || a.Type == JTokenType.Float;
            bool bNum = b.Type == JTokenType.Integer || b.Type == JTokenType.Float;
            if (aNum && bNum)
                return ((double)a).CompareTo((double)b);
            if (a.Type == JTokenType.String && b.Type == JTokenType.String)
                return string.CompareOrdinal((string)a, (string)b);
            if (a.Type == JTokenType.Boolean && b.Type == JTokenType.Boolean)
                return ((bool)a).CompareTo((bool)b);
            return JToken.DeepEquals(a, b) ? 0 : (int?)null;
        }
    }

    /// <summary>Cursor paging over a list ordered by a string key ("after" = last key of the previous page).</summary>
    public static class Paging
    {
        public static List<T> After<T>(IEnumerable<T> ordered, Func<T, string> key, string after, int limit, out bool more)
        {
            var rest = after == null ? ordered : ordered.Where(x => string.CompareOrdinal(key(x), after) > 0);
            var page = rest.Take(limit + 1).ToList();
            more = page.Count > limit;
            if (more)
                page.RemoveAt(limit);
            return page;
        }
    }
}
