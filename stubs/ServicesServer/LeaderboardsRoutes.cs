// Stand-in for the Unity Leaderboards service; not the real service. Answers the routes of 003
// LeaderboardsApi: add a player's score, ranked pages, a player's score and the range around it,
// scores by player ids, tier pages (no tiers are defined, so a tier is not found), and archived
// versions with the same reads. A leaderboard is made on its first score (highest first, keep
// best); Reset archives the current scores as a version, as the dashboard's reset would. Ranks
// start at 0; ties go to the earlier score. Errors: problem+json {type, title, status, code, detail} (+ errors).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class LeaderboardsRoutes
    {
        sealed class Entry
        {
            public string PlayerId;
            public double Score;
            public string Metadata;
            public DateTime Updated;
        }

        sealed class Version
        {
            public string Id;
            public DateTime Start;
            public DateTime End;
            public List<Entry> Entries;
        }

        sealed class Board
        {
            public Dictionary<string, Entry> Scores = new Dictionary<string, Entry>();
            public string VersionId;
            public DateTime VersionStart;
            public List<Version> Archived = new List<Version>();
        }

        readonly StandInServer m_Server;
        readonly Dictionary<string, Board> m_Boards = new Dictionary<string, Board>();

        internal LeaderboardsRoutes(StandInServer server)
        {
            m_Server = server;
            const string board = "/v1/projects/{projectId}/leaderboards/{leaderboardId}";
            server.Map("GET", board + "/scores", r => Page(r, null));
            server.Map("GET", board + "/tiers/{tierId}/scores", r => Page(r, null));
            server.Map("POST", board + "/scores/players", r => ByPlayerIds(r, null));
            server.Map("GET", board + "/scores/players/{playerId}", r => PlayerScore(r, null));
            server.Map("POST", board + "/scores/players/{playerId}", AddScore);
            server.Map("GET", board + "/scores/players/{playerId}/range", r => Range(r, null));
            server.Map("GET", board + "/versions", Versions);
            server.Map("GET", board + "/versions/{versionId}/scores", r => Page(r, ArchivedVersion(r)));
            server.Map("GET", board + "/versions/{versionId}/tiers/{tierId}/scores", r => Page(r, ArchivedVersion(r)));
            server.Map("POST", board + "/versions/{versionId}/scores/players", r => ByPlayerIds(r, ArchivedVersion(r)));
            server.Map("GET", board + "/versions/{versionId}/scores/players/{playerId}", r => PlayerScore(r, ArchivedVersion(r)));
            server.Map("GET", board + "/versions/{versionId}/scores/players/{playerId}/range", r => Range(r, ArchivedVersion(r)));
        }

        /// <summary>Archives the current scores as a version and starts an empty one; returns the archived version's id.</summary>
        public string Reset(string projectId, string leaderboardId)
        {
            var b = Get(projectId, leaderboardId, true);
            var now = m_Server.Now;
            var archived = new Version { Id = b.VersionId, Start = b.VersionStart, End = now, Entries = Ranked(b, b.Scores.Values) };
            b.Archived.Insert(0, archived);
            b.Scores = new Dictionary<string, Entry>();
            b.VersionId = NewVersionId(now);
            b.VersionStart = now;
            return archived.Id;
        }

        string NewVersionId(DateTime now) => now.ToString("yyyyMMddHHmmssfff") + "_" + m_Server.NextNumber();

        Board Get(string projectId, string leaderboardId, bool create)
        {
            string key = projectId + "|" + leaderboardId;
            if (!m_Boards.TryGetValue(key, out var b))
            {
                if (!create)
                    throw Problems.NotFound("Leaderboard '" + leaderboardId + "' not found", 21004);
                var now = m_Server.Now;
                m_Boards[key] = b = new Board { VersionId = NewVersionId(now), VersionStart = now };
            }
            return b;
        }

        Board Get(Request r, bool create = false) => Get(r["projectId"], r["leaderboardId"], create);

        List<Entry> Ranked(Board b, IEnumerable<Entry> entries) =>
            entries.OrderByDescending(e => e.Score)
                .ThenBy(e => e.Updated).ThenBy(e => e.PlayerId, StringComparer.Ordinal).ToList();

        JObject EntryJson(Board b, Entry e, int rank, bool metadata, bool updated)
        {
            var json = new JObject
            {
                ["playerId"] = e.PlayerId,
                ["playerName"] = m_Server.PlayerName(e.PlayerId),
                ["rank"] = rank,
                ["score"] = e.Score
            };
            if (metadata && e.Metadata != null)
                json["metadata"] = e.Metadata;
            if (updated)
                json["updatedTime"] = Js.Date(e.Updated);
            return json;
        }

        Version ArchivedVersion(Request r)
        {
            var b = Get(r);
            var v = b.Archived.FirstOrDefault(x => x.Id == r["versionId"]);
            if (v == null)
                throw Problems.NotFound("Leaderboard version '" + r["versionId"] + "' not found", 21005);
            return v;
        }

        static JObject VersionJson(Version v) => new JObject { ["id"] = v.Id, ["start"] = Js.Date(v.Start), ["end"] = Js.Date(v.End) };

        List<Entry> Entries(Board b, Version v) => v != null ? v.Entries : Ranked(b, b.Scores.Values);

        Reply Page(Request r, Version v)
        {
            var b = Get(r);
            int offset = r.QueryInt("offset") ?? 0;
            int limit = r.QueryInt("limit") ?? 10;
            if (offset < 0)
                throw Problems.Invalid("offset", "offset must not be negative");
            if (limit < 1 || limit > 1000)
                throw Problems.Invalid("limit", "limit must be between 1 and 1000");
            bool metadata = r.QueryBool("includeMetadata");
            var ranked = Entries(b, v).Select((e, i) => (Entry: e, Rank: i)).ToList();
            var tierId = r["tierId"];
            if (tierId != null)
                throw Problems.NotFound("Tier '" + tierId + "' not found", 21006);
            var page = new JObject();
            if (v != null)
                page["version"] = VersionJson(v);
            page["offset"] = offset;
            page["limit"] = limit;
            page["total"] = ranked.Count;
            page["results"] = new JArray(ranked.Skip(offset).Take(limit).Select(x => EntryJson(b, x.Entry, x.Rank, metadata, false)));
            return Reply.Json(page);
        }

        Reply ByPlayerIds(Request r, Version v)
        {
            var b = Get(r);
            var ids = (r.Json?["playerIds"] as JArray)?.Select(x => (string)x).ToList();
            if (ids == null || ids.Count == 0)
                throw Problems.Invalid("playerIds", "playerIds must list at least one player");
            bool metadata = r.QueryBool("includeMetadata");
            var ranked = Entries(b, v);
            var found = new JArray();
            var missing = new JArray();
            foreach (var id in ids)
            {
                int rank = ranked.FindIndex(e => e.PlayerId == id);
                if (rank < 0)
                    missing.Add(id);
                else
                    found.Add(EntryJson(b, ranked[rank], rank, metadata, false));
            }
            var reply = new JObject();
            if (v != null)
                reply["version"] = VersionJson(v);
            reply["results"] = found;
            reply["entriesNotFoundForPlayerIds"] = missing;
            return Reply.Json(reply);
        }

        (List<Entry> Ranked, int Rank) Find(Board b, Version v, string playerId)
        {
            var ranked = Entries(b, v);
            int rank = ranked.FindIndex(e => e.PlayerId == playerId);
            if (rank < 0)
                throw Problems.NotFound("No score for player '" + playerId + "'", 21007);
            return (ranked, rank);
        }

        Reply PlayerScore(Request r, Version v)
        {
            var b = Get(r);
            var (ranked, rank) = Find(b, v, r["playerId"]);
            var json = EntryJson(b, ranked[rank], rank, r.QueryBool("includeMetadata"), v == null);
            if (v != null)
                json.AddFirst(new JProperty("version", VersionJson(v)));
            return Reply.Json(json);
        }

        Reply Range(Request r, Version v)
        {
            var b = Get(r);
            var (ranked, rank) = Find(b, v, r["playerId"]);
            int around = r.QueryInt("rangeLimit") ?? 5;
            if (around < 0 || around > 50)
                throw Problems.Invalid("rangeLimit", "rangeLimit must be between 0 and 50");
            bool metadata = r.QueryBool("includeMetadata");
            int from = Math.Max(0, rank - around);
            int to = Math.Min(ranked.Count - 1, rank + around);
            var reply = new JObject();
            if (v != null)
                reply["version"] = VersionJson(v);
            reply["results"] = new JArray(Enumerable.Range(from, to - from + 1).Select(i => EntryJson(b, ranked[i], i, metadata, false)));
            return Reply.Json(reply);
        }

        Reply AddScore(Request r)
        {
            var body = r.JsonObject();
            if (body["score"] == null || (body["score"].Type != JTokenType.Float && body["score"].Type != JTokenType.Integer))
                throw Problems.Invalid("score", "score is required and must be a number");
            var b = Get(r, true);
            var versionId = Js.Str(body, "versionId");
            if (versionId != null && versionId != b.VersionId)
                throw Problems.Conflict("Version '" + versionId + "' is not the leaderboard's active version '" + b.VersionId + "'", 21009);
            double score = (double)body["score"];
            var meta = body["metadata"];
            string metadata = meta == null || meta.Type == JTokenType.Null ? null : meta.Type == JTokenType.String ? (string)meta : Js.Write(meta);
            var playerId = r["playerId"];
            var now = m_Server.Now;
            if (!b.Scores.TryGetValue(playerId, out var entry))
            {
                b.Scores[playerId] = entry = new Entry { PlayerId = playerId, Score = score, Metadata = metadata, Updated = now };
            }
            else
            {
                if (score > entry.Score)
                {
                    entry.Score = score;
                    entry.Metadata = metadata;
                    entry.Updated = now;
                }
            }
            var ranked = Ranked(b, b.Scores.Values);
            int rank = ranked.IndexOf(entry);
            return Reply.Json(EntryJson(b, entry, rank, true, true));
        }

        Reply Versions(Request r)
        {
            var b = Get(r);
            int limit = r.QueryInt("limit") ?? 10;
            if (limit < 1 || limit > 1000)
                throw Problems.Invalid("limit", "limit must be between 1 and 1000");
            // nextReset is always null here because this stub keeps no reset schedule, unlike the
            // Leaderboards service, which reports the next scheduled reset when one is configured.
            return Reply.Json(new JObject
            {
                ["results"] = new JArray(b.Archived.Take(limit).Select(VersionJson)),
                ["nextReset"] = null
            });
        }
    }
}
