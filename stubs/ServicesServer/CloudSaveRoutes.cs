// Stand-in for the Unity Cloud Save service (data items and player files); not the real service.
// Answers the routes of 003 CloudSaveDataApi / CloudSaveFilesApi and of 002's Cloud Save requests:
// player default/public/protected items, custom default/private items, item-batch, keys, queries,
// deletes with write locks, and files (list, metadata, upload and download URLs that point back at
// this server). Errors: problem+json {type: "problems/basic" | "problems/validation" |
// "problems/batch-validation" | "problems/conflict" | "problems/batch-conflict", title, status,
// code, detail, ...}; a write-lock conflict answers 409 with the attempted and existing values.
// With a data file (StandInServer.Start's cloudSaveFile), data items are read from it at start and
// written back after each change, so a player's items outlive the process; files stay in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class CloudSaveRoutes
    {
        sealed class StoredItem
        {
            public string Key;
            public JToken Value;
            public string WriteLock;
            public DateTime Created;
            public DateTime Modified;
        }

        sealed class StoredFile
        {
            public string Key;
            public byte[] Bytes = Array.Empty<byte>();
            public string ContentType;
            public string WriteLock;
            public DateTime Created;
            public DateTime Modified;
        }

        sealed class PendingUpload
        {
            public string ContentType;
            public long? ContentLength;
        }

        static readonly Regex s_Key = new Regex("^[A-Za-z0-9_-]{1,255}$");

        readonly StandInServer m_Server;
        // "project|scope|owner" -> key -> item; scope: player, public, protected, custom, private
        readonly Dictionary<string, SortedDictionary<string, StoredItem>> m_Items = new Dictionary<string, SortedDictionary<string, StoredItem>>();
        // "project|player" -> key -> file
        readonly Dictionary<string, SortedDictionary<string, StoredFile>> m_Files = new Dictionary<string, SortedDictionary<string, StoredFile>>();
        readonly Dictionary<string, PendingUpload> m_Uploads = new Dictionary<string, PendingUpload>();
        readonly string m_DataFile;

        internal CloudSaveRoutes(StandInServer server, string dataFile)
        {
            m_Server = server;
            m_DataFile = dataFile;
            Load();
            MapScope("/v1/data/projects/{projectId}/players/{playerId}", "player", "/v1/data/projects/{projectId}/players/query");
            MapScope("/v1/data/projects/{projectId}/players/{playerId}/public", "public", "/v1/data/projects/{projectId}/players/public/query");
            MapScope("/v1/data/projects/{projectId}/players/{playerId}/protected", "protected", "/v1/data/projects/{projectId}/players/protected/query");
            MapScope("/v1/data/projects/{projectId}/custom/{customId}", "custom", "/v1/data/projects/{projectId}/custom/query");
            MapScope("/v1/data/projects/{projectId}/custom/{customId}/private", "private", "/v1/data/projects/{projectId}/custom/private/query");

            const string files = "/v1/files/projects/{projectId}/players/{playerId}/items";
            server.Map("GET", files, ListFiles);
            server.Map("GET", files + "/{key}", DownloadUrl);
            server.Map("POST", files + "/{key}", UploadUrl);
            server.Map("DELETE", files + "/{key}", DeleteFile);
            server.Map("GET", files + "/{key}/metadata", FileMetadata);
            server.Map("PUT", "/stand-in/files/{projectId}/{playerId}/{key}", PutBlob);
            server.Map("GET", "/stand-in/files/{projectId}/{playerId}/{key}", GetBlob);
        }

        void MapScope(string prefix, string scope, string queryPath)
        {
            m_Server.Map("GET", prefix + "/items", r => GetItems(r, scope));
            m_Server.Map("POST", prefix + "/items", r => SetItem(r, scope));
            m_Server.Map("DELETE", prefix + "/items", r => DeleteItems(r, scope));
            m_Server.Map("DELETE", prefix + "/items/{key}", r => DeleteItem(r, scope));
            m_Server.Map("GET", prefix + "/keys", r => GetKeys(r, scope));
            m_Server.Map("POST", prefix + "/item-batch", r => SetBatch(r, scope));
            m_Server.Map("POST", queryPath, r => Query(r, scope));
        }

        /// <summary>A stored value (null when absent) — for hosts and tests that look behind the API.</summary>
        public JToken Peek(string projectId, string scope, string ownerId, string key)
        {
            return m_Items.TryGetValue(projectId + "|" + scope + "|" + ownerId, out var items) && items.TryGetValue(key, out var item)
                ? item.Value.DeepClone()
                : null;
        }

        void Load()
        {
            if (m_DataFile == null || !System.IO.File.Exists(m_DataFile))
                return;
            foreach (var scope in ((JObject)Js.Parse(System.IO.File.ReadAllText(m_DataFile))).Properties())
            {
                var items = m_Items[scope.Name] = new SortedDictionary<string, StoredItem>(StringComparer.Ordinal);
                foreach (var entry in ((JObject)scope.Value).Properties())
                    items[entry.Name] = new StoredItem
                    {
                        Key = entry.Name,
                        Value = entry.Value["value"],
                        WriteLock = (string)entry.Value["writeLock"],
                        Created = DateTime.Parse((string)entry.Value["created"], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal),
                        Modified = DateTime.Parse((string)entry.Value["modified"], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal)
                    };
            }
        }

        void Save()
        {
            if (m_DataFile == null)
                return;
            var all = new JObject(m_Items.Select(scope => new JProperty(scope.Key, new JObject(scope.Value.Values.Select(i => new JProperty(i.Key, new JObject
            {
                ["value"] = i.Value.DeepClone(),
                ["writeLock"] = i.WriteLock,
                ["created"] = Js.Date(i.Created),
                ["modified"] = Js.Date(i.Modified)
            }))))));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_DataFile)));
            var temp = m_DataFile + ".tmp";
            System.IO.File.WriteAllText(temp, Js.Write(all));
            System.IO.File.Move(temp, m_DataFile, true);
        }

        static string Owner(Request r) => r["playerId"] ?? r["customId"];

        SortedDictionary<string, StoredItem> Items(Request r, string scope, bool create)
        {
            string id = r["projectId"] + "|" + scope + "|" + Owner(r);
            if (!m_Items.TryGetValue(id, out var items) && create)
                m_Items[id] = items = new SortedDictionary<string, StoredItem>(StringComparer.Ordinal);
            return items ?? new SortedDictionary<string, StoredItem>(StringComparer.Ordinal);
        }

        JObject ItemJson(StoredItem item) => new JObject
        {
            ["key"] = item.Key,
            ["value"] = item.Value.DeepClone(),
            ["writeLock"] = item.WriteLock,
            ["modified"] = Js.Stamp(item.Modified),
            ["created"] = Js.Stamp(item.Created)
        };

        static string NextLink(Request r, List<string> pageKeys, bool more) =>
            more ? r.Path + "?after=" + Uri.EscapeDataString(pageKeys[pageKeys.Count - 1]) : null;

        Reply GetItems(Request r, string scope)
        {
            var keys = r.QueryList("keys");
            IEnumerable<StoredItem> all = Items(r, scope, false).Values;
            if (keys != null)
                all = all.Where(i => keys.Contains(i.Key));
            var page = Paging.After(all, i => i.Key, r.QueryValue("after"), m_Server.PageSize, out bool more);
            return Reply.Json(new JObject
            {
                ["results"] = new JArray(page.Select(ItemJson)),
                ["links"] = new JObject { ["next"] = NextLink(r, page.Select(i => i.Key).ToList(), more) }
            });
        }

        Reply GetKeys(Request r, string scope)
        {
            var page = Paging.After(Items(r, scope, false).Values, i => i.Key, r.QueryValue("after"), m_Server.PageSize, out bool more);
            return Reply.Json(new JObject
            {
                ["results"] = new JArray(page.Select(i => new JObject
                {
                    ["key"] = i.Key,
                    ["writeLock"] = i.WriteLock,
                    ["modified"] = Js.Stamp(i.Modified)
                })),
                ["links"] = new JObject { ["next"] = NextLink(r, page.Select(i => i.Key).ToList(), more) }
            });
        }

        /// <summary>Validation messages of one SetItemBody, by field.</summary>
        static List<(string Field, string Message)> Check(JToken body)
        {
            var errors = new List<(string, string)>();
            if (!(body is JObject o))
            {
                errors.Add(("body", "must be an object with key and value"));
                return errors;
            }
            var key = Js.Str(o, "key");
            if (key == null)
                errors.Add(("key", "key is required"));
            else if (!s_Key.IsMatch(key))
                errors.Add(("key", "key must be 1-255 characters of A-Z, a-z, 0-9, - and _"));
            if (o["value"] == null || o["value"].Type == JTokenType.Null)
                errors.Add(("value", "value is required"));
            if (o["writeLock"] != null && o["writeLock"].Type != JTokenType.Null && o["writeLock"].Type != JTokenType.String)
                errors.Add(("writeLock", "writeLock must be a string"));
            return errors;
        }

        /// <summary>The conflict data when a write lock is given and does not match, else null.</summary>
        JObject Conflict(SortedDictionary<string, StoredItem> items, JObject body)
        {
            var writeLock = Js.Str(body, "writeLock");
            if (writeLock == null)
                return null;
            items.TryGetValue((string)body["key"], out var existing);
            if (existing != null && existing.WriteLock == writeLock)
                return null;
            return new JObject
            {
                ["attempted"] = new JObject { ["key"] = body["key"], ["value"] = body["value"].DeepClone(), ["writeLock"] = writeLock },
                ["existing"] = existing == null ? null : ItemJson(existing)
            };
        }

        StoredItem Store(SortedDictionary<string, StoredItem> items, JObject body)
        {
            var key = (string)body["key"];
            var now = m_Server.Now;
            if (!items.TryGetValue(key, out var item))
                items[key] = item = new StoredItem { Key = key, Created = now };
            item.Value = body["value"].DeepClone();
            item.Modified = now;
            item.WriteLock = m_Server.NewId();
            return item;
        }

        Reply SetItem(Request r, string scope)
        {
            var body = r.Json;
            var errors = Check(body);
            if (errors.Count > 0)
                throw new ProblemException(400, Problems.Validation(new JArray(errors.Select(e => new JObject { ["field"] = e.Field, ["messages"] = new JArray(e.Message) }))));
            var items = Items(r, scope, true);
            var conflict = Conflict(items, (JObject)body);
            if (conflict != null)
            {
                var problem = Problems.Basic(409, "Conflict", "The write lock does not match the item's write lock", 7008, "problems/conflict");
                problem["data"] = conflict;
                throw new ProblemException(409, problem);
            }
            var item = Store(items, (JObject)body);
            Save();
            return Reply.Json(new JObject { ["writeLock"] = item.WriteLock });
        }

        Reply SetBatch(Request r, string scope)
        {
            var data = r.JsonObject()["data"] as JArray;
            if (data == null || data.Count == 0)
                throw Problems.Invalid("data", "data must hold at least one item");
            if (data.Count > 20)
                throw Problems.Invalid("data", "at most 20 items per batch");
            var errors = new JArray();
            foreach (var entry in data)
                foreach (var e in Check(entry))
                    errors.Add(new JObject { ["field"] = e.Field, ["messages"] = new JArray(e.Message), ["key"] = Js.Str(entry, "key") ?? "" });
            if (errors.Count > 0)
            {
                var problem = Problems.Basic(400, "Validation Error", "One or more items failed validation", 1000, "problems/batch-validation");
                problem["errors"] = errors;
                throw new ProblemException(400, problem);
            }
            var items = Items(r, scope, true);
            var conflicts = new JArray(data.Select(e => Conflict(items, (JObject)e)).Where(c => c != null));
            if (conflicts.Count > 0)
            {
                var problem = Problems.Basic(409, "Conflict", "One or more write locks do not match", 7008, "problems/batch-conflict");
                problem["data"] = conflicts;
                throw new ProblemException(409, problem);
            }
            var results = new JArray();
            foreach (JObject entry in data)
            {
                var item = Store(items, entry);
                results.Add(new JObject { ["key"] = item.Key, ["writeLock"] = item.WriteLock });
            }
            Save();
            return Reply.Json(new JObject { ["results"] = results });
        }

        Reply DeleteItems(Request r, string scope)
        {
            Items(r, scope, true).Clear();
            Save();
            return Reply.NoContent();
        }

        Reply DeleteItem(Request r, string scope)
        {
            var items = Items(r, scope, true);
            var key = r["key"];
            if (!items.TryGetValue(key, out var item))
                throw Problems.NotFound("No item with key '" + key + "'", 7007);
            var writeLock = r.QueryValue("writeLock");
            if (writeLock != null && writeLock != item.WriteLock)
            {
                var problem = Problems.Basic(409, "Conflict", "The write lock does not match the item's write lock", 7008, "problems/conflict");
                problem["data"] = new JObject { ["key"] = key, ["attemptedWriteLock"] = writeLock, ["existingWriteLock"] = item.WriteLock };
                throw new ProblemException(409, problem);
            }
            items.Remove(key);
            Save();
            return Reply.NoContent();
        }

        static readonly string[] s_Ops = { "EQ", "NE", "LT", "LE", "GT", "GE" };

        Reply Query(Request r, string scope)
        {
            var body = r.JsonObject();
            var fields = body["fields"] as JArray;
            if (fields == null || fields.Count == 0)
                throw Problems.Invalid("fields", "at least one field filter is required");
            var filters = new List<(string Key, JToken Value, string Op, bool Asc)>();
            foreach (var f in fields)
            {
                var key = Js.Str(f, "key");
                var op = (Js.Str(f, "op") ?? "").ToUpperInvariant();
                if (key == null || f["value"] == null)
                    throw Problems.Invalid("fields", "each field filter needs key and value");
                if (!s_Ops.Contains(op))
                    throw Problems.Invalid("fields.op", "op must be one of EQ, NE, LT, LE, GT, GE");
                filters.Add((key, f["value"], op, f["asc"] == null || f["asc"].Type != JTokenType.Boolean || (bool)f["asc"]));
            }
            int offset = body["offset"] != null && body["offset"].Type == JTokenType.Integer ? (int)body["offset"] : 0;
            int limit = body["limit"] != null && body["limit"].Type == JTokenType.Integer && (int)body["limit"] != 0 ? (int)body["limit"] : 10;
            if (limit < 1 || limit > 100)
                throw Problems.Invalid("limit", "limit must be between 1 and 100");
            var returnKeys = (body["returnKeys"] as JArray)?.Select(k => (string)k).ToList() ?? new List<string>();
            string prefix = r["projectId"] + "|" + scope + "|";

            var matches = new List<(string Owner, SortedDictionary<string, StoredItem> Items)>();
            foreach (var pair in m_Items.Where(p => p.Key.StartsWith(prefix, StringComparison.Ordinal)).OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                bool ok = true;
                foreach (var f in filters)
                {
                    if (!pair.Value.TryGetValue(f.Key, out var item)) { ok = false; break; }
                    int? c = Js.Compare(item.Value, f.Value);
                    bool pass = f.Op switch
                    {
                        "EQ" => c == 0,
                        "NE" => c != 0,
                        "LT" => c < 0,
                        "LE" => c <= 0,
                        "GT" => c > 0,
                        _ => c >= 0
                    };
                    if (!pass) { ok = false; break; }
                }
                if (ok)
                    matches.Add((pair.Key.Substring(prefix.Length), pair.Value));
            }
            matches.Sort((a, b) =>
            {
                foreach (var f in filters)
                {
                    int c = Js.Compare(a.Items[f.Key].Value, b.Items[f.Key].Value) ?? 0;
                    if (c != 0)
                        return f.Asc ? c : -c;
                }
                return string.CompareOrdinal(a.Owner, b.Owner);
            });
            IEnumerable<(string Owner, SortedDictionary<string, StoredItem> Items)> chosen = matches;
            if (body["sampleSize"] != null && body["sampleSize"].Type == JTokenType.Integer && (int)body["sampleSize"] > 0)
                chosen = matches.OrderBy(_ => Random.Shared.Next()).Take((int)body["sampleSize"]);
            var results = new JArray(chosen.Skip(offset).Take(limit).Select(m => new JObject
            {
                ["id"] = m.Owner,
                ["data"] = new JArray(returnKeys.Where(k => m.Items.ContainsKey(k)).Select(k => ItemJson(m.Items[k])))
            }));
            return Reply.Json(new JObject { ["results"] = results });
        }

        // ---- files ----

        SortedDictionary<string, StoredFile> Files(Request r)
        {
            string id = r["projectId"] + "|" + r["playerId"];
            if (!m_Files.TryGetValue(id, out var files))
                m_Files[id] = files = new SortedDictionary<string, StoredFile>(StringComparer.Ordinal);
            return files;
        }

        JObject FileJson(StoredFile f) => new JObject
        {
            ["key"] = f.Key,
            ["writeLock"] = f.WriteLock,
            ["modified"] = Js.Stamp(f.Modified),
            ["created"] = Js.Stamp(f.Created),
            ["contentType"] = f.ContentType,
            ["size"] = f.Bytes.LongLength
        };

        StoredFile File(Request r)
        {
            if (!Files(r).TryGetValue(r["key"], out var file))
                throw Problems.NotFound("No file with key '" + r["key"] + "'", 7007);
            return file;
        }

        string BlobUrl(Request r) =>
            m_Server.BaseUrl + "/stand-in/files/" + Uri.EscapeDataString(r["projectId"]) + "/" + Uri.EscapeDataString(r["playerId"]) + "/" + Uri.EscapeDataString(r["key"]);

        Reply ListFiles(Request r)
        {
            var page = Paging.After(Files(r).Values, f => f.Key, r.QueryValue("after"), m_Server.PageSize, out bool more);
            return Reply.Json(new JObject
            {
                ["results"] = new JArray(page.Select(FileJson)),
                ["links"] = new JObject { ["next"] = NextLink(r, page.Select(f => f.Key).ToList(), more) }
            });
        }

        Reply FileMetadata(Request r) => Reply.Json(FileJson(File(r)));

        Reply DownloadUrl(Request r)
        {
            File(r);
            // The download URL is an unsigned path on this server, with no expiry and no
            // signature, so it keeps working for as long as the file exists, unlike the signed,
            // time-limited URL that the real Cloud Save service returns.
            return Reply.Json(new JObject { ["signedUrl"] = BlobUrl(r), ["httpMethod"] = "GET", ["requiredHeaders"] = new JObject() });
        }

        Reply UploadUrl(Request r)
        {
            if (!s_Key.IsMatch(r["key"]))
                throw Problems.Invalid("key", "key must be 1-255 characters of A-Z, a-z, 0-9, - and _");
            var body = r.Json as JObject ?? new JObject();
            var contentType = Js.Str(body, "contentType") ?? "application/octet-stream";
            long? length = body["contentLength"] != null && body["contentLength"].Type == JTokenType.Integer ? (long?)body["contentLength"] : null;
            var writeLock = Js.Str(body, "writeLock");
            Files(r).TryGetValue(r["key"], out var existing);
            if (writeLock != null && (existing == null || existing.WriteLock != writeLock))
                throw Problems.Conflict("The write lock does not match the file's write lock", 7008);
            var upload = m_Server.NewId();
            // The pending upload has no expiry. It stays in m_Uploads until a PUT with its id
            // succeeds and is then removed, so each upload URL works once. A real signed upload
            // URL, by contrast, stops working after a set time.
            m_Uploads[upload] = new PendingUpload { ContentType = contentType, ContentLength = length };
            return Reply.Json(new JObject
            {
                ["signedUrl"] = BlobUrl(r) + "?upload=" + upload,
                ["httpMethod"] = "PUT",
                ["requiredHeaders"] = new JObject { ["Content-Type"] = contentType }
            });
        }

        Reply PutBlob(Request r)
        {
            var upload = r.QueryValue("upload");
            if (upload == null || !m_Uploads.TryGetValue(upload, out var pending))
                throw Problems.Forbidden("The upload URL is not valid");
            if (pending.ContentLength.HasValue && pending.ContentLength.Value != r.BodyBytes.LongLength)
                throw Problems.Invalid("Content-Length", "the body has " + r.BodyBytes.Length + " bytes, the upload URL was made for " + pending.ContentLength.Value);
            m_Uploads.Remove(upload);
            var files = Files(r);
            var now = m_Server.Now;
            if (!files.TryGetValue(r["key"], out var file))
                files[r["key"]] = file = new StoredFile { Key = r["key"], Created = now };
            file.Bytes = r.BodyBytes;
            file.ContentType = r.Header("Content-Type") ?? pending.ContentType;
            file.Modified = now;
            file.WriteLock = m_Server.NewId();
            return new Reply { Status = 200 };
        }

        Reply GetBlob(Request r)
        {
            var file = File(r);
            return Reply.Bytes(file.Bytes, file.ContentType);
        }

        Reply DeleteFile(Request r)
        {
            var file = File(r);
            var writeLock = r.QueryValue("writeLock");
            if (writeLock != null && writeLock != file.WriteLock)
                throw Problems.Conflict("The write lock does not match the file's write lock", 7008);
            Files(r).Remove(r["key"]);
            return Reply.NoContent();
        }
    }
}
