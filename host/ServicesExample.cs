// The `services` example: starts the server stand-in
// (stubs/ServicesServer) on a free loopback port, points each 003 client's ApiConfiguration at it
// and runs a short sequence per service with values from the command line, printing what comes
// back; 002's Cloud Save requests go through a small sender built on 002's own HttpClient; 004's
// metric observer and 005's Play Asset Delivery provider are shown last. Nothing here decides a
// reply: the clients send, the stand-in answers from what it stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServicesServer;
using Unity.Services.Apis;
using Unity.Services.Authentication.Internal;
using Unity.Services.CloudSave.Internal.Data;
using Unity.Services.CloudSave.Internal.Http;
using UnityEngine.AddressableAssets.Android;
using An = Unity.Services.Apis.Analytics;
using CC = Unity.Services.Apis.CloudCode;
using CS = Unity.Services.Apis.CloudSave;
using CSI = Unity.Services.CloudSave.Internal.Models;
using Eco = Unity.Services.Apis.Economy;
using Fr = Unity.Services.Apis.Friends;
using LB = Unity.Services.Apis.Leaderboards;
using Lob = Unity.Services.Apis.Lobbies;
using MM = Unity.Services.Apis.Matchmaker;
using MP = Unity.Services.Apis.Multiplay;
using Qos = Unity.Services.Apis.QoS;
using RC = Unity.Services.Apis.RemoteConfig;
using Relay = Unity.Services.Apis.Relay;

namespace Host
{
    public static class ServicesExample
    {
        /// <summary>
        /// Fixes the order in which sections run. It also supplies the default for --only and is
        /// the list that --only names are checked against.
        /// </summary>
        static readonly string[] s_Sections =
            { "cloudsave", "economy", "leaderboards", "lobbies", "cloudsave-internal", "matchmaker", "multiplay", "relay", "friends", "remoteconfig", "cloudcode", "analytics", "tools" };

        /// <summary>
        /// Printed for --help, and after any argument or section-name error. Each default shown in
        /// parentheses matches the fallback passed to the matching Options getter below.
        /// </summary>
        const string Usage = @"usage: host services [--option value]...
  --player ID          the signed-in player (alice)        --friend ID        a second player (bob)
  --project ID         project id (example-project)        --port N           server port (0 = free)
  --key KEY --value JSON                 Cloud Save item (loadout = {""plane"":""BRN-77"",""weapon"":""Railgun""})
  --currency ID --balance N --amount N   Economy (COINS, 200, 25)
  --leaderboard ID --score N --others P=S,...   Leaderboards (high-scores, 120, bob=95,carol=130)
  --lobby NAME --max-players N --mode M  Lobbies (Evening Dogfight, 4, team-deathmatch)
  --queue NAME --queue-size N --hosting multiplay|matchid   Matchmaker (ranked, 2, multiplay)
  --fleet ID --region ID --build N       Multiplay/QoS/Relay (fleet-1, europe-west4, 1)
  --max-connections N                    Relay (4)
  --presence A --activity TEXT --message TEXT   Friends (ONLINE, in the hangar, Ready for a match?)
  --setting KEY=TYPE:VALUE --rule user.ATTR=V:KEY=JSON --attr ATTR=V   Remote Config (repeatable)
  --script NAME --param K=V --name TEXT  Cloud Code (add, a=2 b=3, Ace)
  --event NAME --events N                Analytics (matchEnded, 3)
  --updates N                            Play Asset Delivery provider Update calls (3)
  --only SECTION,...                     " + "cloudsave economy leaderboards lobbies cloudsave-internal matchmaker multiplay relay friends remoteconfig cloudcode analytics tools" + @"
  --verbose                              print each request the stand-in answers";

        /// <summary>
        /// Holds parsed command-line options as name-to-values lists, so a repeated option keeps
        /// every value in order. Scalar getters read the last value; All returns the whole list.
        /// </summary>
        sealed class Options
        {
            /// <summary>
            /// Keys are option names without the leading dashes. Each list holds at least one value
            /// once its key exists.
            /// </summary>
            readonly Dictionary<string, List<string>> m_Values = new Dictionary<string, List<string>>();

            public static Options Parse(string[] args)
            {
                // Parse is the only way an Options is built, so m_Values stays empty when args is
                // empty and every getter falls back.
                var o = new Options();
                for (int i = 0; i < args.Length; i++)
                {
                    // Every token at an option position must start with "--". A stray value such
                    // as "alice" without a preceding option name throws here, and Run turns that
                    // into exit code 2.
                    if (!args[i].StartsWith("--"))
                        throw new ArgumentException("unexpected argument '" + args[i] + "'");
                    var name = args[i].Substring(2);
                    // Only --verbose and --help take no value; they are stored as "true" so Has
                    // can detect them.
                    bool flag = name == "verbose" || name == "help";
                    // A value-taking option as the last token has nothing to consume. For example,
                    // "--port" alone throws "--port needs a value".
                    if (!flag && i + 1 >= args.Length)
                        throw new ArgumentException("--" + name + " needs a value");
                    if (!o.m_Values.TryGetValue(name, out var list))
                        o.m_Values[name] = list = new List<string>();
                    // For value options the next token is consumed whatever it looks like, so
                    // "--key --verbose" stores "--verbose" as the key, and the loop's own i++ then
                    // skips past it.
                    list.Add(flag ? "true" : args[++i]);
                }
                return o;
            }

            public bool Has(string name) => m_Values.ContainsKey(name);
            /// <summary>
            /// Last one wins: "--player a --player b" yields "b".
            /// </summary>
            public string Get(string name, string fallback) => m_Values.TryGetValue(name, out var v) ? v[v.Count - 1] : fallback;
            /// <summary>
            /// The fallback is formatted with the invariant culture and parsed back the same way,
            /// so default and supplied values take one path. A non-integer value makes int.Parse
            /// throw FormatException.
            /// </summary>
            public int Int(string name, int fallback) => int.Parse(Get(name, fallback.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            /// <summary>
            /// Same round trip as Int but for doubles. Invariant culture means "1.5" is read with a
            /// dot regardless of the machine's locale.
            /// </summary>
            public double Number(string name, double fallback) => double.Parse(Get(name, fallback.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            /// <summary>
            /// Returns the supplied list when the option was given at least once. Otherwise it
            /// returns the defaults, so any supplied value replaces all defaults rather than adding
            /// to them.
            /// </summary>
            public List<string> All(string name, params string[] fallback) => m_Values.TryGetValue(name, out var v) ? v : fallback.ToList();
        }

        /// <summary>
        /// Returns 2 for bad arguments or unknown sections, 0 for help or a completed run, and 1
        /// when a section throws.
        /// </summary>
        public static int Run(string[] args)
        {
            Options o;
            try
            {
                // Only ArgumentException from Parse is caught here. Errors from later getters
                // surface elsewhere.
                o = Options.Parse(args);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message + "\n" + Usage);
                return 2;
            }
            // Help is checked after a successful parse, so "--help" combined with a malformed
            // option still reports the parse error.
            if (o.Has("help"))
            {
                Console.WriteLine(Usage);
                return 0;
            }
            // Defaults to every section joined by commas. Entries are trimmed, so "relay, friends"
            // works, but an empty entry from a trailing comma stays "" and is reported as unknown.
            var only = o.Get("only", string.Join(",", s_Sections)).Split(',').Select(s => s.Trim()).ToList();
            // All unknown names are collected and printed together before anything starts, so a
            // typo never leaves some sections already run.
            var unknown = only.Where(s => !s_Sections.Contains(s)).ToList();
            if (unknown.Count > 0)
            {
                Console.WriteLine("unknown section(s): " + string.Join(", ", unknown) + "\n" + Usage);
                return 2;
            }
            // Port 0 is the default and asks for a free port. The using block disposes the server
            // on every exit path, including the return 1 inside it.
            using (var server = StandInServer.Start(o.Int("port", 0)))
            {
                if (o.Has("verbose"))
                    server.Log = line => Console.WriteLine("    [stand-in] " + line);
                Console.WriteLine("services server stand-in listening at " + server.BaseUrl);
                var example = new Example(server, o);
                try
                {
                    // Iterates s_Sections, not the --only list, so "--only relay,cloudsave" still
                    // runs cloudsave before relay, and a name given twice runs once.
                    foreach (var section in s_Sections.Where(only.Contains))
                    {
                        Console.WriteLine();
                        Console.WriteLine("== " + section);
                        // Each section is awaited synchronously to completion before the next one
                        // starts, so sections never overlap and later ones see what earlier ones
                        // stored on the same server.
                        example.RunSection(section).GetAwaiter().GetResult();
                    }
                }
                catch (Exception e)
                {
                    // The first exception from any section ends the whole run, and the remaining
                    // sections are skipped.
                    Console.WriteLine("example stopped: " + e);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>Value text as JSON when it parses, else a JSON string.</summary>
        static JToken JsonOrText(string text)
        {
            try
            {
                // Lets command-line values carry typed JSON. For example, "3" becomes an integer
                // token, "1.5" a float and {"a":1} an object.
                return JToken.Parse(text);
            }
            catch (JsonException)
            {
                // Text that is not valid JSON, such as "normal", is kept as a JSON string instead
                // of failing.
                return new JValue(text);
            }
        }

        /// <summary>
        /// Compact JSON used for printing values and for building upload bytes. A null value prints
        /// as the literal "null".
        /// </summary>
        static string J(object value) => value == null ? "null" : JsonConvert.SerializeObject(value, Formatting.None);

        /// <summary>
        /// Indents every result line by two spaces under its "== section" heading.
        /// </summary>
        static void Line(string text) => Console.WriteLine("  " + text);

        /// <summary>Prints what came back; true when the call succeeded.</summary>
        static bool Show(string what, ApiResponse response, Func<string> describe = null)
        {
            // describe is invoked only on success, so the callers' lambdas that read response.Data
            // never run for a failed call. Failures print the error type, status and error text
            // instead.
            if (response.IsSuccessful)
                Line(what + ": " + (describe != null ? describe() : "ok (" + response.StatusCode + ")"));
            else
                Line(what + ": " + response.ErrorType + " " + response.StatusCode + " " + response.ErrorText);
            // Callers use the result to skip steps that need the previous reply's data, as in
            // Lobbies, Multiplay, Relay and the file upload.
            return response.IsSuccessful;
        }

        /// <summary>Prints a 002 reply: its status and, when it succeeded, what describe reads from it, else its body.</summary>
        static void Show(string what, HttpClientResponse reply, Func<string> describe) =>
            Line(what + " " + reply.StatusCode + ": " + (reply.StatusCode / 100 != 2 ? reply.Text : describe()));

        /// <summary>Sends 002's Cloud Save requests with 002's own HttpClient (IHttpClient).</summary>
        sealed class CloudSaveInternalSender : IAccessToken
        {
            /// <summary>
            /// Here HttpClient resolves to the type imported from
            /// Unity.Services.CloudSave.Internal.Http, not System.Net.Http. That is why the
            /// file-upload code elsewhere writes System.Net.Http.HttpClient in full.
            /// </summary>
            readonly IHttpClient m_Http = new HttpClient();
            readonly string m_BasePath;

            public CloudSaveInternalSender(string basePath, string token)
            {
                m_BasePath = basePath;
                AccessToken = token;
            }

            public string AccessToken { get; }

            /// <summary>
            /// Takes a request object's ConstructUrl, ConstructBody and ConstructHeaders as
            /// delegates. It passes itself as the IAccessToken so the headers carry AccessToken;
            /// the configuration argument is passed as null.
            /// </summary>
            public Task<HttpClientResponse> Send(string method, Func<string, string> url, Func<byte[]> body,
                Func<IAccessToken, Unity.Services.CloudSave.Internal.Configuration, Dictionary<string, string>> headers) =>
                m_Http.MakeRequestAsync(method, url(m_BasePath), body(), headers(this, null), 10);
        }

        /// <summary>
        /// Runs each section's call sequence. All API objects share one ApiClient and differ only
        /// in the ApiConfiguration built by As, which decides the player and base path.
        /// </summary>
        sealed class Example
        {
            readonly StandInServer m_Server;
            readonly Options m_Options;
            readonly ApiClient m_Client = new ApiClient();
            readonly string m_Player, m_Friend, m_Project;

            public Example(StandInServer server, Options o)
            {
                m_Server = server;
                m_Options = o;
                // Player, friend and project are read once, so every section of a run uses the
                // same three identities.
                m_Player = o.Get("player", "alice");
                m_Friend = o.Get("friend", "bob");
                m_Project = o.Get("project", "example-project");
            }

            /// <summary>A client configuration pointing at the stand-in, signed in as playerId.</summary>
            ApiConfiguration As(string playerId, string basePath = null) =>
                new ApiConfiguration(basePath ?? m_Server.BaseUrl, StandInServer.TokenFor(playerId));

            public Task RunSection(string section)
            {
                // Run has already rejected unknown names, so the default branch is reached only by
                // "tools". Tools is synchronous and is wrapped in a completed Task.
                switch (section)
                {
                    case "cloudsave": return CloudSave();
                    case "economy": return Economy();
                    case "leaderboards": return Leaderboards();
                    case "lobbies": return Lobbies();
                    case "cloudsave-internal": return CloudSaveInternal();
                    case "matchmaker": return Matchmaker();
                    case "multiplay": return Multiplay();
                    case "relay": return RelaySection();
                    case "friends": return Friends();
                    case "remoteconfig": return RemoteConfig();
                    case "cloudcode": return CloudCode();
                    case "analytics": return Analytics();
                    default: Tools(); return Task.CompletedTask;
                }
            }

            async Task CloudSave()
            {
                // Every call in this block acts as m_Player on m_Project, except the public-score
                // writes, which sign in as each scorer.
                var data = new CS.CloudSaveDataApi(m_Client, As(m_Player));
                var key = m_Options.Get("key", "loadout");
                // The default value is a JSON object. A plain word given with --value is stored as
                // a JSON string through JsonOrText.
                var value = JsonOrText(m_Options.Get("value", "{\"plane\":\"BRN-77\",\"weapon\":\"Railgun\"}"));
                var set = await data.SetItem(m_Project, m_Player, new CS.SetItemBody(key, value));
                Show("set " + key, set, () => "writeLock " + set.Data.WriteLock);
                // With the default score of 120, integer division makes "level" 12.
                var batch = await data.SetItemBatch(m_Project, m_Player, new CS.SetItemBatchBody(new List<CS.SetItemBody>
                {
                    new CS.SetItemBody("level", m_Options.Int("score", 120) / 10),
                    new CS.SetItemBody("name", m_Player)
                }));
                Show("set batch", batch, () => string.Join(", ", batch.Data.Results.Select(r => r.Key)));
                var items = await data.GetItems(m_Project, m_Player, new List<string> { key, "level", "name" });
                Show("get items", items, () => string.Join(", ", items.Data.Results.Select(i => i.Key + "=" + J(i.Value))));
                var keys = await data.GetKeys(m_Project, m_Player);
                Show("keys", keys, () => string.Join(", ", keys.Data.Results.Select(k => k.Key)));

                // With defaults the player writes bestScore 120 and the friend 95. Each write uses
                // that player's own token, since it targets that player's own data.
                foreach (var (who, score) in new[] { (m_Player, m_Options.Int("score", 120)), (m_Friend, m_Options.Int("score", 120) - 25) })
                    await new CS.CloudSaveDataApi(m_Client, As(who)).SetPublicItem(m_Project, who, new CS.SetItemBody("bestScore", score));
                // With defaults the threshold is 110, so of the two scores written above only the
                // player's 120 passes the GE filter.
                var query = await data.QueryPublicPlayerData(m_Project, new CS.QueryIndexBody(
                    new List<CS.FieldFilter> { new CS.FieldFilter("bestScore", m_Options.Int("score", 120) - 10, CS.FieldFilter.OpEnum.GE, false) },
                    new List<string> { "bestScore" }));
                Show("query bestScore >= " + (m_Options.Int("score", 120) - 10), query,
                    () => string.Join(", ", query.Data.Results.Select(r => r.Id + " " + J(r.Data.First().Value))));

                // A made-up lock is sent first, so the reply shows how a delete with a
                // non-matching write lock is answered.
                var stale = await data.DeleteItem(key, m_Project, m_Player, writeLock: "not-the-lock");
                Show("delete " + key + " with a stale write lock", stale);
                var current = await data.GetItems(m_Project, m_Player, new List<string> { key });
                // The item's current lock is read back and sent. If the item is absent,
                // FirstOrDefault gives null and the delete is sent without a lock.
                var deleted = await data.DeleteItem(key, m_Project, m_Player, writeLock: current.Data.Results.FirstOrDefault()?.WriteLock);
                Show("delete " + key + " with its write lock", deleted);
                var after = await data.GetItems(m_Project, m_Player, new List<string> { key });
                Show("get " + key + " again", after, () => after.Data.Results.Count + " item(s)");

                var files = new CS.CloudSaveFilesApi(m_Client, As(m_Player));
                // The uploaded bytes are the compact JSON of the same value stored under key.
                // Their length and base64 MD5 are declared to GetUploadUrl before the upload.
                var bytes = Encoding.UTF8.GetBytes(J(value));
                var md5 = Convert.ToBase64String(MD5.HashData(bytes));
                var upload = await files.GetUploadUrl(m_Project, m_Player, key + "-file", new CS.FileDetails("application/json", bytes.Length, md5));
                if (Show("upload url", upload, () => upload.Data.HttpMethod + " " + upload.Data.SignedUrl))
                {
                    using (var http = new System.Net.Http.HttpClient())
                    {
                        var content = new System.Net.Http.ByteArrayContent(bytes);
                        content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                        // Prints only the numeric status of the PUT. The content type is set to
                        // application/json to match the FileDetails sent above.
                        Line("upload: " + (int)(await http.PutAsync(upload.Data.SignedUrl, content)).StatusCode);
                        var list = await files.ListPlayerFiles(m_Project, m_Player);
                        Show("files", list, () => string.Join(", ", list.Data.Results.Select(f => f.Key + " (" + f.Size + " bytes)")));
                        var download = await files.GetDownloadUrl(m_Project, m_Player, key + "-file");
                        if (Show("download url", download, () => download.Data.SignedUrl))
                            Line("downloaded: " + await http.GetStringAsync(download.Data.SignedUrl));
                    }
                }
            }

            async Task Economy()
            {
                // Each configuration item is printed by reading its id and type from its own JSON,
                // so items of any type print the same way.
                var config = await new Eco.EconomyConfigurationApi(m_Client, As(m_Player)).GetPlayerConfiguration(m_Project, m_Player);
                Show("configuration", config, () => string.Join(", ", config.Data.Results.Select(r => (string)JObject.Parse(r.ToJson())["id"] + ":" + (string)JObject.Parse(r.ToJson())["type"])));
                var currencies = new Eco.EconomyCurrenciesApi(m_Client, As(m_Player));
                var currency = m_Options.Get("currency", "COINS");
                int amount = m_Options.Int("amount", 25);
                var set = await currencies.SetPlayerCurrencyBalance(m_Project, m_Player, currency, new Eco.CurrencyBalanceRequest(currency, m_Options.Int("balance", 200)));
                Show("set " + currency, set, () => set.Data.Balance.ToString());
                var up = await currencies.IncrementPlayerCurrencyBalance(m_Project, m_Player, currency, new Eco.CurrencyModifyBalanceRequest(currency, amount));
                Show("increment by " + amount, up, () => up.Data.Balance.ToString());
                var down = await currencies.DecrementPlayerCurrencyBalance(m_Project, m_Player, currency, new Eco.CurrencyModifyBalanceRequest(currency, amount * 2));
                Show("decrement by " + amount * 2, down, () => down.Data.Balance.ToString());

                var inventory = new Eco.EconomyInventoryApi(m_Client, As(m_Player));
                // The SHIELD instance starts with durability equal to amount (25 by default), and
                // the update below lowers it by one.
                var added = await inventory.AddInventoryItem(m_Project, m_Player, new Eco.AddInventoryRequest("SHIELD", instanceData: new JObject { ["durability"] = amount }));
                Show("add SHIELD", added, () => added.Data.PlayersInventoryItemId + " " + J(added.Data.InstanceData));
                // Uses the id returned by the add, so this step and the delete further down depend
                // on the add having returned data.
                var updated = await inventory.UpdateInventoryItem(m_Project, m_Player, added.Data.PlayersInventoryItemId, new Eco.InventoryRequestUpdate(new JObject { ["durability"] = amount - 1 }));
                Show("update SHIELD", updated, () => J(updated.Data.InstanceData));

                var purchases = new Eco.EconomyPurchasesApi(m_Client, As(m_Player));
                var bought = await purchases.MakeVirtualPurchase(m_Project, m_Player, new Eco.PlayerPurchaseVirtualRequest("BUY_SWORD"));
                Show("virtual purchase BUY_SWORD", bought, () => "spent " + J(bought.Data.Costs.Currency) + ", got " + J(bought.Data.Rewards.Inventory));
                var owned = await inventory.GetPlayerInventory(m_Project, m_Player);
                Show("inventory", owned, () => string.Join(", ", owned.Data.Results.Select(i => i.InventoryItemId)));
                var removed = await inventory.DeleteInventoryItem(m_Project, m_Player, added.Data.PlayersInventoryItemId);
                Show("delete SHIELD", removed);
                var balances = await currencies.GetPlayerCurrencies(m_Project, m_Player);
                Show("balances", balances, () => string.Join(", ", balances.Data.Results.Select(b => b.CurrencyId + "=" + b.Balance)));

                // Store purchases use fixed test receipts, a price of 199 and USD. Only the
                // outcome is printed.
                var apple = await purchases.RedeemAppleAppStorePurchase(m_Project, m_Player, new Eco.PlayerPurchaseAppleappstoreRequest("GEM_PACK", "receipt-" + m_Player, 199, "USD"));
                Show("Apple purchase GEM_PACK", apple);
                var google = await purchases.RedeemGooglePlayPurchase(m_Project, m_Player, new Eco.PlayerPurchaseGoogleplaystoreRequest("GEM_PACK", "{\"orderId\":\"1\"}", "signature", 199, "USD"));
                Show("Google purchase GEM_PACK", google);
            }

            async Task Leaderboards()
            {
                var board = m_Options.Get("leaderboard", "high-scores");
                // The signed-in player's score comes from --score. The others come from --others
                // as player=score pairs.
                var scores = new List<(string Player, double Score)> { (m_Player, m_Options.Number("score", 120)) };
                // RemoveEmptyEntries drops blanks, so "bob=95,,carol=130," still yields two pairs.
                // Each pair is split on '=', and the part after it is parsed as an
                // invariant-culture double.
                foreach (var pair in m_Options.Get("others", "bob=95,carol=130").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = pair.Split('=');
                    scores.Add((parts[0], double.Parse(parts[1], CultureInfo.InvariantCulture)));
                }
                foreach (var (player, score) in scores)
                {
                    // Each score is submitted with that scorer's own token. The printed rank is
                    // the one returned right after that score was added.
                    var added = await new LB.LeaderboardsApi(m_Client, As(player)).AddLeaderboardPlayerScore(m_Project, board, player, new LB.AddLeaderboardScore(score));
                    Show("add " + player + " " + score, added, () => "rank " + added.Data.Rank);
                }
                var api = new LB.LeaderboardsApi(m_Client, As(m_Player));
                var page = await api.GetLeaderboardScores(m_Project, board);
                Show("ranking", page, () => string.Join(", ", page.Data.Results.Select(e => "#" + e.Rank + " " + e.PlayerId + " " + e.Score)));
                var mine = await api.GetLeaderboardPlayerScore(m_Project, board, m_Player);
                Show(m_Player + "'s entry", mine, () => "rank " + mine.Data.Rank + ", score " + mine.Data.Score);
                // "nobody" is added on purpose so that EntriesNotFoundForPlayerIds has something
                // to list.
                var some = await api.GetLeaderboardScoresByPlayerIds(m_Project, board, leaderboardPlayerIds: new LB.LeaderboardPlayerIds(new List<string> { m_Player, "nobody" }));
                Show("by player ids", some, () => some.Data.Results.Count + " found, not found: " + string.Join(", ", some.Data.EntriesNotFoundForPlayerIds));
                var archived = m_Server.Leaderboards.Reset(m_Project, board);
                var versions = await api.GetLeaderboardVersions(m_Project, board);
                Show("versions after a reset", versions, () => string.Join(", ", versions.Data.Results.Select(v => v.Id)));
                var old = await api.GetLeaderboardVersionScores(m_Project, board, archived);
                Show("archived version", old, () => old.Data.Total + " scores, best " + old.Data.Results.First().PlayerId);
            }

            async Task Lobbies()
            {
                // Host and guest are separate API objects with their own tokens against the lobby
                // base path, so each call acts as the named player.
                var host = new Lob.LobbyApi(m_Client, As(m_Player, m_Server.LobbyBasePath));
                var guest = new Lob.LobbyApi(m_Client, As(m_Friend, m_Server.LobbyBasePath));
                var mode = m_Options.Get("mode", "team-deathmatch");
                var created = await host.CreateLobby(createRequest: new Lob.CreateRequest(m_Options.Get("lobby", "Evening Dogfight"), m_Options.Int("max-players", 4),
                    data: new Dictionary<string, Lob.DataObject> { ["mode"] = new Lob.DataObject(mode, Lob.DataObject.VisibilityEnum.Public, Lob.DataObject.IndexEnum.S1) }));
                // Every later step needs the lobby's id or code, so the section stops if creation
                // failed.
                if (!Show("create", created, () => created.Data.Name + " id " + created.Data.Id + " code " + created.Data.LobbyCode))
                    return;
                var found = await guest.QueryLobbies(queryRequest: new Lob.QueryRequest(filter: new List<Lob.QueryFilter>
                    { new Lob.QueryFilter(Lob.QueryFilter.FieldEnum.S1, mode, Lob.QueryFilter.OpEnum.EQ) }));
                Show("query mode = " + mode, found, () => string.Join(", ", found.Data.Results.Select(l => l.Name + " (" + l.AvailableSlots + " free)")));
                var joined = await guest.JoinLobbyByCode(joinByCodeRequest: new Lob.JoinByCodeRequest(created.Data.LobbyCode));
                Show(m_Friend + " joins by code", joined, () => string.Join(", ", joined.Data.Players.Select(p => p.Id)));
                var player = await guest.UpdatePlayer(created.Data.Id, m_Friend, playerUpdateRequest: new Lob.PlayerUpdateRequest(
                    data: new Dictionary<string, Lob.PlayerDataObject> { ["ready"] = new Lob.PlayerDataObject("true", Lob.PlayerDataObject.VisibilityEnum.Member) }));
                Show(m_Friend + " is ready", player, () => J(player.Data.Players.Last().Data));
                // Only isLocked is sent. The reply's version is printed to show the update was
                // applied.
                var updated = await host.UpdateLobby(created.Data.Id, updateRequest: new Lob.UpdateRequest(isLocked: true));
                Show("lock", updated, () => "locked " + updated.Data.IsLocked + ", version " + updated.Data.Version);
                Show("heartbeat", await host.Heartbeat(created.Data.Id));
                Show(m_Friend + " leaves", await guest.RemovePlayer(created.Data.Id, m_Friend));
                var left = await host.GetLobby(created.Data.Id);
                Show("players", left, () => string.Join(", ", left.Data.Players.Select(p => p.Id)));
                Show("delete", await host.DeleteLobby(created.Data.Id));
                // Reads a lobby that was just deleted, so this line prints the error reply rather
                // than data.
                Show("get after delete", await host.GetLobby(created.Data.Id));
            }

            async Task CloudSaveInternal()
            {
                // Uses 002's own request classes and HTTP client in place of the 003
                // ApiConfiguration path, still signed in as m_Player against the same base URL.
                var sender = new CloudSaveInternalSender(m_Server.BaseUrl, StandInServer.TokenFor(m_Player));
                var key = m_Options.Get("key", "loadout");
                var value = JsonOrText(m_Options.Get("value", "{\"plane\":\"BRN-77\",\"weapon\":\"Railgun\"}"));
                // "season" is the custom item id shared by the writes and the query below.
                var set = new SetCustomItemRequest(m_Project, "season", new CSI.SetItemBody(key, value));
                var setReply = await sender.Send("POST", set.ConstructUrl, set.ConstructBody, set.ConstructHeaders);
                Show("SetCustomItemRequest", setReply, () => "writeLock " + JsonConvert.DeserializeObject<CSI.SetItemResponse>(setReply.Text).WriteLock);
                // With the default score of 120, the "round" item is 120 / 40 = 3.
                var batch = new SetCustomItemBatchRequest(m_Project, "season", new CSI.SetItemBatchBody(new List<CSI.SetItemBody> { new CSI.SetItemBody("round", m_Options.Int("score", 120) / 40) }));
                var batchReply = await sender.Send("POST", batch.ConstructUrl, batch.ConstructBody, batch.ConstructHeaders);
                Show("SetCustomItemBatchRequest", batchReply, () => string.Join(", ", JsonConvert.DeserializeObject<CSI.SetItemBatchResponse>(batchReply.Text).Results.Select(r => r.Key)));
                // Filters on round > 0 and returns only the key field, so the value written above
                // is what each result prints.
                var query = new QueryDefaultCustomDataRequest(m_Project, new CSI.QueryIndexBody(new List<CSI.FieldFilter> { new CSI.FieldFilter("round", 0, "GT", true) }, new List<string> { key }));
                var queryReply = await sender.Send("POST", query.ConstructUrl, query.ConstructBody, query.ConstructHeaders);
                Show("QueryDefaultCustomDataRequest", queryReply, () => string.Join(", ", JObject.Parse(queryReply.Text)["results"].ToObject<List<CSI.QueryIndexResponseResultsInner>>()
                    .Select(r => r.Id + " " + r.Data.FirstOrDefault()?.Value.GetAsString())));
                // A key containing spaces. The reply body is decoded with the one-of parser for
                // SetItem 400 errors, and the name of the variant type it matched is printed.
                var bad = new SetCustomItemRequest(m_Project, "season", new CSI.SetItemBody("no spaces allowed", value));
                var badReply = await sender.Send("POST", bad.ConstructUrl, bad.ConstructBody, bad.ConstructHeaders);
                var error = CSI.SetItem400OneOf.FromJson(badReply.Text);
                Line("bad key " + badReply.StatusCode + ": " + error.Type.Name + " " + J(error.Value));
                var pub = new GetPublicKeysRequest(m_Project, m_Player);
                // This request is sent as GET, and its body delegate is still invoked by Send. The
                // raw reply text is printed as is.
                var pubReply = await sender.Send("GET", pub.ConstructUrl, pub.ConstructBody, pub.ConstructHeaders);
                Line("GetPublicKeysRequest " + pubReply.StatusCode + ": " + pubReply.Text);
            }

            async Task Matchmaker()
            {
                var queue = m_Options.Get("queue", "ranked");
                // Only the exact value "matchid" selects non-Multiplay hosting. Any other
                // --hosting value, including a typo, counts as multiplay.
                bool multiplay = m_Options.Get("hosting", "multiplay") != "matchid";
                m_Server.Matchmaker.ConfigureQueue(queue, m_Options.Int("queue-size", 2), multiplay);
                var tickets = new Dictionary<string, string>();
                // Tickets are kept by player id for the deletes at the end. If --friend equals
                // --player, the second ticket overwrites the first in the dictionary.
                foreach (var player in new[] { m_Player, m_Friend })
                {
                    var api = new MM.MatchmakerTicketsApi(m_Client, As(player));
                    var created = await api.CreateTicket(createTicketRequest: new MM.CreateTicketRequest(queue, players: new List<MM.Player>
                        { new MM.Player(player, qosResults: new List<MM.QosResult> { new MM.QosResult(m_Options.Get("region", "europe-west4"), 0, 30) }) }));
                    Show(player + " ticket", created, () => created.Data.Id);
                    tickets[player] = created.Data.Id;
                    var status = await api.GetTicketStatus(created.Data.Id);
                    Show(player + " status", status, () => J(status.Data.ActualInstance));
                }
                var backfills = new MM.MatchmakerBackfillApi(m_Client, As(m_Player));
                // The match data is both players' ids as JSON. Converting it to base64 and back
                // yields the same UTF-8 bytes, which become the backfill's "data" property.
                var matchData = Convert.ToBase64String(Encoding.UTF8.GetBytes(J(new { players = new[] { new { id = m_Player }, new { id = m_Friend } } })));
                var backfill = await backfills.CreateBackfillTicket(new MM.CreateBackfillTicketRequest(queue, "127.0.0.1:9100",
                    properties: new Dictionary<string, byte[]> { ["data"] = Convert.FromBase64String(matchData) }));
                Show("backfill ticket", backfill, () => backfill.Data.Id);
                // A third player opens a ticket before the backfill is approved, and that ticket's
                // status is read only after the approval.
                var late = new MM.MatchmakerTicketsApi(m_Client, As("late-" + m_Friend));
                var lateTicket = await late.CreateTicket(createTicketRequest: new MM.CreateTicketRequest(queue, players: new List<MM.Player> { new MM.Player("late-" + m_Friend) }));
                var approved = await backfills.ApproveBackfillTicket(backfill.Data.Id);
                Show("approve backfill", approved, () => Encoding.UTF8.GetString(approved.Data.Properties["data"]));
                var lateStatus = await late.GetTicketStatus(lateTicket.Data.Id);
                Show("late-" + m_Friend + " status", lateStatus, () => J(lateStatus.Data.ActualInstance));
                // Sends the approved ticket back unchanged as the update body.
                Show("update backfill", await backfills.UpdateBackfillTicket(backfill.Data.Id, approved.Data));
                Show("delete backfill", await backfills.DeleteBackfillTicket(backfill.Data.Id));
                foreach (var pair in tickets)
                    Show("delete " + pair.Key + "'s ticket", await new MM.MatchmakerTicketsApi(m_Client, As(pair.Key)).DeleteTicket(pair.Value));
            }

            async Task Multiplay()
            {
                var fleet = m_Options.Get("fleet", "fleet-1");
                var fleets = new MP.MultiplayFleetsApi(m_Client, As(m_Player));
                var regions = await fleets.ListFleetQoSRegions(fleet);
                Show("fleet regions", regions, () => string.Join(", ", regions.Data.Select(r => r.QosRegionID + "=" + r.MultiplayRegionID)));
                var wanted = m_Options.Get("region", "europe-west4");
                var api = new MP.MultiplayAllocationsApi(m_Client, As(m_Player));
                var id = Guid.NewGuid().ToString();
                // The allocation id is generated on the client, and the same id is used for get
                // and deallocate. The region is mapped from the QoS region to the fleet's
                // Multiplay region, falling back to the given text when the fleet lists no match.
                var allocated = await api.ProcessAllocation(m_Project, "production", fleet, new MP.MultiplayAllocationsAllocateRequest(id, m_Options.Int("build", 1), regionId: regions.Data.FirstOrDefault(r => r.QosRegionID == wanted)?.MultiplayRegionID ?? wanted));
                // Listing, getting and deallocating all depend on this allocation, so the section
                // stops if it failed.
                if (!Show("allocate in " + wanted, allocated, () => allocated.Data.Href))
                    return;
                var list = await api.ListAllocations(m_Project, "production", fleet);
                Show("list", list, () => string.Join(", ", list.Data.Allocations.Select(a => a.AllocationId)));
                var one = await api.GetAllocation(m_Project, "production", fleet, id);
                Show("get", one, () => one.Data.Ipv4 + ":" + one.Data.GamePort + " server " + one.Data.ServerId);
                Show("deallocate", await api.ProcessDeallocation(m_Project, "production", fleet, id));
                var after = await api.ListAllocations(m_Project, "production", fleet);
                // Listed again after the deallocation to show the allocation count afterwards.
                Show("list after", after, () => after.Data.Allocations.Count + " allocation(s)");
                var qos = new Qos.QosDiscoveryApi(m_Client, As(m_Player));
                var servers = await qos.GetServers(new List<string> { wanted });
                Show("QoS servers in " + wanted, servers, () => string.Join(", ", servers.Data.Data.Servers.Select(s => s.Region + " " + string.Join(" ", s.Endpoints))));
                // Asks the QoS service for the "multiplay" service's servers, filtered to the
                // chosen fleet.
                var fleetServers = await qos.GetServiceServers("multiplay", fleet: new List<string> { fleet });
                Show("QoS servers of " + fleet, fleetServers, () => string.Join(", ", fleetServers.Data.Data.Servers.Select(s => s.Region)));
            }

            async Task RelaySection()
            {
                var host = new Relay.RelayAllocationsApi(m_Client, As(m_Player));
                var regions = await host.ListRegions();
                Show("regions", regions, () => string.Join(", ", regions.Data.Data.Regions.Select(r => r.Id)));
                // Requests the chosen connection limit (default 4) in the chosen region.
                var allocation = await host.CreateAllocation(new Relay.AllocationRequest(m_Options.Int("max-connections", 4), m_Options.Get("region", "europe-west4")));
                if (!Show("allocate", allocation, () => allocation.Data.Data.Allocation.AllocationId + " in " + allocation.Data.Data.Allocation.Region))
                    return;
                // The join code is requested for this allocation's id in its string form.
                var code = await host.CreateJoincode(new Relay.JoinCodeRequest(allocation.Data.Data.Allocation.AllocationId.ToString()));
                Show("join code", code, () => code.Data.Data.JoinCode);
                // The friend joins with their own token. The check below compares the host
                // connection data in the join reply byte for byte with the host allocation's
                // connection data.
                var joined = await new Relay.RelayAllocationsApi(m_Client, As(m_Friend)).JoinRelay(new Relay.JoinRequest(code.Data.Data.JoinCode));
                Show(m_Friend + " joins", joined, () => "host connection data matches: "
                    + joined.Data.Data.Allocation.HostConnectionData.SequenceEqual(allocation.Data.Data.Allocation.ConnectionData));
            }

            async Task Friends()
            {
                var mine = new Fr.FriendsRelationshipsApi(m_Client, As(m_Player));
                var theirs = new Fr.FriendsRelationshipsApi(m_Client, As(m_Friend));
                // A friend request from the player to the friend. Both relationship lists are then
                // printed, each read with its owner's token.
                var request = await mine.CreateRelationship(addRelationshipRequest: new Fr.AddRelationshipRequest(Fr.RelationshipType.FRIENDREQUEST, new List<Fr.MemberIdentity> { new Fr.MemberIdentity(id: m_Friend) }));
                Show(m_Player + " asks " + m_Friend, request, () => request.Data.Type + " " + request.Data.Id);
                foreach (var (who, api) in new[] { (m_Player, mine), (m_Friend, theirs) })
                {
                    var list = await api.GetRelationships(withProfile: true);
                    Show(who + "'s list", list, () => string.Join(", ", list.Data.Select(r => r.Type + " " + string.Join("+", r.Members.Select(m => m.Id + "/" + m.Role)))));
                }
                // The friend answers by creating a FRIEND relationship toward the player.
                var accept = await theirs.CreateRelationship(addRelationshipRequest: new Fr.AddRelationshipRequest(Fr.RelationshipType.FRIEND, new List<Fr.MemberIdentity> { new Fr.MemberIdentity(id: m_Player) }));
                Show(m_Friend + " accepts", accept, () => accept.Data.Type.ToString());
                // Parsed case-insensitively, so "online" works. A name that is not in the enum
                // throws from Enum.Parse and ends the run through Run's catch.
                var availability = Enum.Parse<Fr.PresenceRequest.AvailabilityEnum>(m_Options.Get("presence", "ONLINE"), true);
                var presence = await new Fr.FriendsPresenceApi(m_Client, As(m_Friend)).SetPresence(new Fr.PresenceRequest(availability, new JObject { ["status"] = m_Options.Get("activity", "in the hangar") }));
                Show(m_Friend + " sets presence", presence, () => presence.Data.Availability + " " + J(presence.Data.Activity));
                var seen = await new Fr.FriendsPresenceApi(m_Client, As(m_Player)).GetPresence(m_Friend);
                Show(m_Player + " reads it", seen, () => seen.Data.Availability + " " + J(seen.Data.Activity));
                Show("message", await new Fr.FriendsMessagingApi(m_Client, As(m_Player)).Message(new Fr.MessageRequest(m_Friend, new JObject { ["text"] = m_Options.Get("message", "Ready for a match?") })));
                Line(m_Friend + "'s inbox: " + string.Join(", ", m_Server.Friends.Inbox(m_Friend).Select(m => m.From + ": " + J(m.Message))));
                var auth = await new Fr.FriendsNotificationsApi(m_Client, As(m_Player)).GetNotificationsAuth();
                Show("notifications auth", auth, () => "channel " + auth.Data.Channel);
            }

            async Task RemoteConfig()
            {
                // Each setting has the form KEY=TYPE:VALUE. For example,
                // "difficulty=string:normal" gives eq 10 and colon 17, which split into
                // "difficulty", "string" and "normal".
                foreach (var setting in m_Options.All("setting", "difficulty=string:normal", "maxLives=int:3", "spawnRate=float:1.5"))
                {
                    // The colon is searched only after the '=', so a value containing ':' after
                    // the type stays intact.
                    int eq = setting.IndexOf('='), colon = setting.IndexOf(':', eq + 1);
                    // A setting missing '=' or ':' makes Substring throw
                    // ArgumentOutOfRangeException, a subclass of ArgumentException. It is reported
                    // here like a rejected setting, and the remaining settings are still applied.
                    try
                    {
                        m_Server.RemoteConfig.SetSetting(m_Project, setting.Substring(0, eq), setting.Substring(eq + 1, colon - eq - 1), JsonOrText(setting.Substring(colon + 1)));
                    }
                    catch (ArgumentException e)
                    {
                        Line("setting " + setting + ": " + e.Message);
                    }
                }
                foreach (var rule in m_Options.All("rule", "user.tier=gold:maxLives=5"))
                {
                    // For "user.tier=gold:maxLives=5", dot is 4, eq 9, colon 14 and eq2 23, which
                    // split into "user", "tier", "gold", "maxLives" and "5". There is no try here,
                    // so a rule missing a separator ends the run.
                    int dot = rule.IndexOf('.'), eq = rule.IndexOf('='), colon = rule.IndexOf(':'), eq2 = rule.IndexOf('=', colon);
                    m_Server.RemoteConfig.AddRule(m_Project, rule.Substring(0, dot), rule.Substring(dot + 1, eq - dot - 1), rule.Substring(eq + 1, colon - eq - 1),
                        rule.Substring(colon + 1, eq2 - colon - 1), JsonOrText(rule.Substring(eq2 + 1)));
                }
                var api = new RC.RemoteConfigSettingsApi(m_Client, As(m_Player));
                var all = await api.AssignSettingsGet(m_Project);
                Show("all settings", all, () => J(all.Data.Configs.Settings));
                // Same assignment as above, limited to settings of type "int".
                var ints = await api.AssignSettingsGet(m_Project, type: new List<string> { "int" });
                Show("int settings", ints, () => J(ints.Data.Configs.Settings));
                // Each --attr is split on '='. A repeated attribute name makes ToDictionary throw.
                var attributes = m_Options.All("attr", "tier=gold").ToDictionary(a => a.Split('=')[0], a => a.Split('=')[1]);
                // Requests only the first two keys from the full settings reply, so the assignment
                // shows both key filtering and the attribute-driven rule.
                var keys = all.Data.Configs.Settings.Keys.Take(2).ToList();
                var assigned = await api.AssignSettings(new RC.SettingsDeliveryRequest(m_Project, m_Player, key: keys, attributes: new RC.RequestAttributes(user: attributes)));
                Show("assigned for " + J(attributes) + ", keys " + string.Join(",", keys), assigned, () => J(assigned.Data.Configs.Settings) + " hash " + assigned.Data.Metadata.ConfigAssignmentHash);
            }

            async Task CloudCode()
            {
                var api = new CC.CloudCodeApi(m_Client, As(m_Player));
                var parameters = new JObject();
                // The name is the text before the first '=' and the value is everything after it,
                // read through JsonOrText. For example, "a=2" sets a to the integer 2.
                foreach (var p in m_Options.All("param", "a=2", "b=3"))
                    parameters[p.Split('=')[0]] = JsonOrText(p.Substring(p.IndexOf('=') + 1));
                var script = m_Options.Get("script", "add");
                var run = await api.RunScript(m_Project, script, new CC.RunScriptArguments(parameters));
                Show("script " + script + " " + J(parameters), run, () => J(run.Data.Output));
                // Runs a script named "echo" with the same parameters, whatever --script says.
                var echo = await api.RunScript(m_Project, "echo", new CC.RunScriptArguments(parameters));
                Show("script echo", echo, () => J(echo.Data.Output));
                var hello = await api.RunModule(m_Project, "GameModule", "SayHello", new CC.RunModuleArguments(new JObject { ["name"] = m_Options.Get("name", "Ace") }));
                Show("module GameModule.SayHello", hello, () => J(hello.Data.Output));
                var missing = await api.RunScript(m_Project, script, new CC.RunScriptArguments(new JObject()));
                Show("script " + script + " without params", missing);
                var playerToken = await api.SubscriptionTokenPlayer(m_Project);
                Show("player subscription", playerToken, () => playerToken.Data.Channel);
                var projectToken = await api.SubscriptionTokenProject(m_Project);
                Show("project subscription", projectToken, () => projectToken.Data.Channel);
            }

            async Task Analytics()
            {
                var api = new An.AnalyticsApi(m_Client, As(m_Player));
                // The generated id serves as the user id for every event below, so it must be
                // fetched first.
                var uuid = await api.GenerateUuid();
                Show("uuid", uuid, () => uuid.Data.UserID);
                var name = m_Options.Get("event", "matchEnded");
                // Each event gets a fresh GUID and a score offset by i. With defaults, Event(0)
                // carries 120, and the list below carries 121, 122 and 123.
                An.EventRequest Event(int i) => new An.EventRequest(name, uuid.Data.UserID, eventUUID: Guid.NewGuid().ToString(),
                    eventVersion: 1, eventParams: new JObject { ["score"] = m_Options.Int("score", 120) + i });
                var single = await api.SubmitEvent(m_Project, "production", submitEventRequest: new An.SubmitEventRequest(Event(0)));
                Show("submit one " + name, single, () => single.Content);
                // The list path wraps all events in a single EventListRequest, so they go in one
                // request.
                var list = await api.SubmitEvent(m_Project, "production", submitEventRequest: new An.SubmitEventRequest(
                    new An.EventListRequest(Enumerable.Range(1, m_Options.Int("events", 3)).Select(Event).ToList())));
                Show("submit a list", list, () => list.Content);
                Line("stored: " + m_Server.Analytics.Events(m_Project, "production").Count + " event(s)");
            }

            // 004's metric observer and 005's Play Asset Delivery provider
            void Tools()
            {
                // Builds the observer through the factory and prints its concrete type and whether
                // it implements IMetricObserver.
                var observer = Unity.Multiplayer.Tools.MetricObserverFactory.Construct();
                Line("MetricObserverFactory.Construct(): " + observer.GetType().FullName + " (an IMetricObserver: " + (observer is Unity.Multiplayer.Tools.NetStats.IMetricObserver) + ")");
                var provider = new PlayAssetDeliveryAssetBundleProvider();
                provider.Initialize("PlayAssetDelivery", "");
                int updates = m_Options.Int("updates", 3);
                // Each Update is passed a delta of 1/60. The loop runs --updates times, and none
                // when that value is 0 or negative.
                for (int i = 0; i < updates; i++)
                    provider.Update(1f / 60f);
                Line("PlayAssetDeliveryAssetBundleProvider " + provider.ProviderId + ": an AssetBundleProvider ("
                    + (provider is UnityEngine.ResourceManagement.ResourceProviders.AssetBundleProvider) + "), took " + updates + " Update call(s)");
            }
        }
    }
}
