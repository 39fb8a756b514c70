// Stand-in for the Unity Economy service; not the real service. Answers the routes of 003
// EconomyConfigurationApi, EconomyCurrenciesApi, EconomyInventoryApi and EconomyPurchasesApi:
// configuration resources (each project starts with a small default configuration that hosts and
// tests may extend), currency balances (set, increment, decrement, with write locks), inventory
// (add, list, update, delete) and virtual purchases that spend their costs and grant their
// rewards. Apple App Store and Google Play purchases are billing, which is not rebuilt: they always
// answer 422 with verification status INVALID_VERIFICATION_FAILED. Errors: problem+json
// {type, title, status, code, detail} (+ errors for validation, + data for conflicts).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ServicesServer
{
    public sealed class EconomyRoutes
    {
        sealed class Balance
        {
            public string CurrencyId;
            public long Amount;
            public string WriteLock;
            public DateTime Created;
            public DateTime Modified;
        }

        sealed class Instance
        {
            public string PlayersInventoryItemId;
            public string InventoryItemId;
            public JToken InstanceData;
            public string WriteLock;
            public DateTime Created;
            public DateTime Modified;
        }

        readonly StandInServer m_Server;
        readonly Dictionary<string, List<JObject>> m_Config = new Dictionary<string, List<JObject>>();
        /// <summary>
        /// Balances and inventory are held only in these in-memory dictionaries, keyed by project
        /// id and player id joined with '|', so they are lost along with this object, unlike the
        /// Unity Economy service, which keeps a player's balances and items on its servers between
        /// sessions.
        /// </summary>
        readonly Dictionary<string, SortedDictionary<string, Balance>> m_Balances = new Dictionary<string, SortedDictionary<string, Balance>>();
        readonly Dictionary<string, SortedDictionary<string, Instance>> m_Inventory = new Dictionary<string, SortedDictionary<string, Instance>>();

        internal EconomyRoutes(StandInServer server)
        {
            m_Server = server;
            const string player = "/v2/projects/{projectId}/players/{playerId}";
            server.Map("GET", player + "/config/resources", GetConfig);
            server.Map("GET", player + "/currencies", GetCurrencies);
            server.Map("PUT", player + "/currencies/{currencyId}", SetBalance);
            server.Map("POST", player + "/currencies/{currencyId}/increment", r => Modify(r, +1));
            server.Map("POST", player + "/currencies/{currencyId}/decrement", r => Modify(r, -1));
            server.Map("GET", player + "/inventory", GetInventory);
            server.Map("POST", player + "/inventory", AddItem);
            server.Map("PUT", player + "/inventory/{playersInventoryItemId}", UpdateItem);
            server.Map("DELETE", player + "/inventory/{playersInventoryItemId}", DeleteItem);
            server.Map("POST", player + "/purchases/virtual", VirtualPurchase);
            server.Map("POST", player + "/purchases/appleappstore", r => StorePurchase(r, apple: true));
            server.Map("POST", player + "/purchases/googleplaystore", r => StorePurchase(r, apple: false));
        }

        // ---- configuration (what the dashboard would publish) ----

        List<JObject> Config(string projectId)
        {
            if (m_Config.TryGetValue(projectId, out var list))
                return list;
            m_Config[projectId] = list = new List<JObject>();
            AddCurrency(projectId, "COINS", "Coins", 100, 100000);
            AddCurrency(projectId, "GEMS", "Gems", 0, 0);
            AddInventoryItem(projectId, "SWORD", "Sword", new JObject { ["rarity"] = "common" });
            AddInventoryItem(projectId, "SHIELD", "Shield", new JObject { ["rarity"] = "rare" });
            AddVirtualPurchase(projectId, "BUY_SWORD", "Buy a sword", new[] { ("COINS", 30) }, new[] { ("SWORD", 1) });
            AddVirtualPurchase(projectId, "SWORD_TO_GEMS", "Trade a sword for gems", new[] { ("SWORD", 1) }, new[] { ("GEMS", 5) });
            AddRealMoneyPurchase(projectId, "GEM_PACK", "Gem pack", "com.game.gems", "gems_pack", new[] { ("GEMS", 100) });
            return list;
        }

        JObject Resource(string projectId, string id, string name, string type)
        {
            var list = Config(projectId);
            list.RemoveAll(x => (string)x["id"] == id);
            var now = m_Server.Now;
            var resource = new JObject { ["id"] = id, ["name"] = name, ["type"] = type };
            list.Add(resource);
            resource["customData"] = null;
            resource["created"] = Js.Stamp(now);
            resource["modified"] = Js.Stamp(now);
            return resource;
        }

        /// <summary>Defines (or replaces) a currency; max 0 means no maximum.</summary>
        public void AddCurrency(string projectId, string id, string name, long initial, long max)
        {
            var r = Resource(projectId, id, name, "CURRENCY");
            r["initial"] = initial;
            r["max"] = max;
        }

        public void AddInventoryItem(string projectId, string id, string name, JObject customData = null)
        {
            Resource(projectId, id, name, "INVENTORY_ITEM")["customData"] = customData;
        }

        public void AddVirtualPurchase(string projectId, string id, string name, (string ResourceId, int Amount)[] costs, (string ResourceId, int Amount)[] rewards)
        {
            var r = Resource(projectId, id, name, "VIRTUAL_PURCHASE");
            r["costs"] = new JArray(costs.Select(c => new JObject { ["resourceId"] = c.ResourceId, ["amount"] = c.Amount }));
            r["rewards"] = new JArray(rewards.Select(c => new JObject { ["resourceId"] = c.ResourceId, ["amount"] = c.Amount, ["defaultInstanceData"] = null }));
        }

        public void AddRealMoneyPurchase(string projectId, string id, string name, string appleProductId, string googleProductId, (string ResourceId, int Amount)[] rewards)
        {
            var r = Resource(projectId, id, name, "MONEY_PURCHASE");
            r["storeIdentifiers"] = new JObject { ["appleAppStore"] = appleProductId, ["googlePlayStore"] = googleProductId };
            r["rewards"] = new JArray(rewards.Select(c => new JObject { ["resourceId"] = c.ResourceId, ["amount"] = c.Amount, ["defaultInstanceData"] = null }));
        }

        JObject Find(string projectId, string id, string type) =>
            Config(projectId).FirstOrDefault(x => (string)x["id"] == id && (type == null || (string)x["type"] == type));

        Reply GetConfig(Request r)
        {
            var resources = new JArray(Config(r["projectId"]).Select(x => x.DeepClone()));
            var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Js.Write(resources)))).ToLowerInvariant();
            return Reply.Json(new JObject
            {
                ["metadata"] = new JObject { ["configAssignmentHash"] = hash },
                ["results"] = resources
            });
        }

        // ---- currencies ----

        SortedDictionary<string, Balance> Balances(Request r) => Balances(r["projectId"], r["playerId"]);

        SortedDictionary<string, Balance> Balances(string projectId, string playerId)
        {
            string key = projectId + "|" + playerId;
            if (!m_Balances.TryGetValue(key, out var balances))
                m_Balances[key] = balances = new SortedDictionary<string, Balance>(StringComparer.Ordinal);
            foreach (var currency in Config(projectId).Where(x => (string)x["type"] == "CURRENCY"))
            {
                var id = (string)currency["id"];
                if (!balances.ContainsKey(id))
                {
                    var now = m_Server.Now;
                    balances[id] = new Balance { CurrencyId = id, Amount = (long)currency["initial"], WriteLock = m_Server.NewId(), Created = now, Modified = now };
                }
            }
            return balances;
        }

        /// <summary>A player's balance as stored (the currency's initial amount before any change).</summary>
        public long BalanceOf(string projectId, string playerId, string currencyId) =>
            Balances(projectId, playerId).TryGetValue(currencyId, out var b) ? b.Amount : 0;

        static JObject BalanceJson(Balance b) => new JObject
        {
            ["currencyId"] = b.CurrencyId,
            ["balance"] = b.Amount,
            ["writeLock"] = b.WriteLock,
            ["created"] = Js.Stamp(b.Created),
            ["modified"] = Js.Stamp(b.Modified)
        };

        static int Limit(Request r)
        {
            int limit = r.QueryInt("limit") ?? 20;
            if (limit < 1 || limit > 100)
                throw Problems.Invalid("limit", "limit must be between 1 and 100");
            return limit;
        }

        Reply GetCurrencies(Request r)
        {
            var page = Paging.After(Balances(r).Values, b => b.CurrencyId, r.QueryValue("after"), Limit(r), out bool more);
            return Reply.Json(new JObject
            {
                ["results"] = new JArray(page.Select(BalanceJson)),
                ["links"] = new JObject { ["next"] = more ? r.Path + "?after=" + Uri.EscapeDataString(page[page.Count - 1].CurrencyId) : null }
            });
        }

        (Balance Balance, JObject Currency) Currency(Request r)
        {
            var currency = Find(r["projectId"], r["currencyId"], "CURRENCY");
            if (currency == null)
                throw Problems.NotFound("No currency '" + r["currencyId"] + "' in the configuration", 1007);
            return (Balances(r)[r["currencyId"]], currency);
        }

        void CheckLock(Balance balance, JObject body, long attemptedBalance)
        {
            var writeLock = Js.Str(body, "writeLock");
            if (writeLock == null || writeLock == balance.WriteLock)
                return;
            var problem = Problems.Basic(409, "Conflict", "The write lock does not match the balance's write lock", 10409, "problems/conflict");
            problem["data"] = new JObject
            {
                ["attempted"] = new JObject { ["currencyId"] = balance.CurrencyId, ["balance"] = attemptedBalance, ["writeLock"] = writeLock },
                ["existing"] = BalanceJson(balance)
            };
            throw new ProblemException(409, problem);
        }

        static void CheckMax(JObject currency, long value)
        {
            long max = (long)currency["max"];
            if (max > 0 && value > max)
                throw new ProblemException(422, Problems.Basic(422, "Unprocessable Entity", "The balance " + value + " would be above the currency's maximum " + max, 10422));
        }

        Balance Apply(Balance balance, long value)
        {
            balance.Amount = value;
            balance.Modified = m_Server.Now;
            balance.WriteLock = m_Server.NewId();
            return balance;
        }

        Reply SetBalance(Request r)
        {
            var body = r.JsonObject();
            var (balance, currency) = Currency(r);
            if (body["balance"] == null || body["balance"].Type != JTokenType.Integer)
                throw Problems.Invalid("balance", "balance is required and must be an integer");
            long value = (long)body["balance"];
            if (value < 0)
                throw Problems.Invalid("balance", "balance must not be negative");
            CheckLock(balance, body, value);
            CheckMax(currency, value);
            return Reply.Json(BalanceJson(Apply(balance, value)));
        }

        Reply Modify(Request r, int sign)
        {
            var body = r.JsonObject();
            var (balance, currency) = Currency(r);
            if (body["amount"] == null || body["amount"].Type != JTokenType.Integer || (long)body["amount"] < 0)
                throw Problems.Invalid("amount", "amount is required and must be a non-negative integer");
            long value = balance.Amount + sign * (long)body["amount"];
            CheckLock(balance, body, value);
            if (value < 0)
                throw new ProblemException(422, Problems.Basic(422, "Unprocessable Entity", "Not enough " + balance.CurrencyId + ": balance " + balance.Amount + ", decrement " + (long)body["amount"], 10422));
            CheckMax(currency, value);
            return Reply.Json(BalanceJson(Apply(balance, value)));
        }

        // ---- inventory ----

        SortedDictionary<string, Instance> Inventory(Request r)
        {
            string key = r["projectId"] + "|" + r["playerId"];
            if (!m_Inventory.TryGetValue(key, out var items))
                m_Inventory[key] = items = new SortedDictionary<string, Instance>(StringComparer.Ordinal);
            return items;
        }

        static JObject InstanceJson(Instance i) => new JObject
        {
            ["playersInventoryItemId"] = i.PlayersInventoryItemId,
            ["inventoryItemId"] = i.InventoryItemId,
            ["instanceData"] = i.InstanceData?.DeepClone(),
            ["writeLock"] = i.WriteLock,
            ["created"] = Js.Stamp(i.Created),
            ["modified"] = Js.Stamp(i.Modified)
        };

        Instance AddInstance(Request r, string inventoryItemId, string playersInventoryItemId, JToken instanceData)
        {
            var now = m_Server.Now;
            var instance = new Instance
            {
                PlayersInventoryItemId = playersInventoryItemId ?? m_Server.NewId(),
                InventoryItemId = inventoryItemId,
                InstanceData = instanceData?.Type == JTokenType.Null ? null : instanceData?.DeepClone(),
                WriteLock = m_Server.NewId(),
                Created = now,
                Modified = now
            };
            Inventory(r)[instance.PlayersInventoryItemId] = instance;
            return instance;
        }

        Reply GetInventory(Request r)
        {
            IEnumerable<Instance> items = Inventory(r).Values;
            var ids = r.QueryList("playersInventoryItemIds");
            var kinds = r.QueryList("inventoryItemIds");
            if (ids != null)
                items = items.Where(i => ids.Contains(i.PlayersInventoryItemId));
            if (kinds != null)
                items = items.Where(i => kinds.Contains(i.InventoryItemId));
            var page = Paging.After(items, i => i.PlayersInventoryItemId, r.QueryValue("after"), Limit(r), out bool more);
            return Reply.Json(new JObject
            {
                ["results"] = new JArray(page.Select(InstanceJson)),
                ["links"] = new JObject { ["next"] = more ? r.Path + "?after=" + Uri.EscapeDataString(page[page.Count - 1].PlayersInventoryItemId) : null }
            });
        }

        Reply AddItem(Request r)
        {
            var body = r.JsonObject();
            var itemId = Js.Str(body, "inventoryItemId");
            if (itemId == null)
                throw Problems.Invalid("inventoryItemId", "inventoryItemId is required");
            if (Find(r["projectId"], itemId, "INVENTORY_ITEM") == null)
                throw Problems.NotFound("No inventory item '" + itemId + "' in the configuration", 1007);
            var wanted = Js.Str(body, "playersInventoryItemId");
            if (wanted != null && Inventory(r).ContainsKey(wanted))
                throw Problems.Conflict("The player already has an item with playersInventoryItemId '" + wanted + "'", 10409);
            return Reply.Json(InstanceJson(AddInstance(r, itemId, wanted, body["instanceData"])));
        }

        Instance Existing(Request r)
        {
            if (!Inventory(r).TryGetValue(r["playersInventoryItemId"], out var instance))
                throw Problems.NotFound("The player has no item '" + r["playersInventoryItemId"] + "'", 1007);
            return instance;
        }

        Reply UpdateItem(Request r)
        {
            var body = r.JsonObject();
            var instance = Existing(r);
            if (body["instanceData"] == null)
                throw Problems.Invalid("instanceData", "instanceData is required");
            var writeLock = Js.Str(body, "writeLock");
            if (writeLock != null && writeLock != instance.WriteLock)
            {
                var problem = Problems.Basic(409, "Conflict", "The write lock does not match the item's write lock", 10409, "problems/conflict");
                problem["data"] = new JObject
                {
                    ["attempted"] = new JObject { ["inventoryItemId"] = instance.InventoryItemId, ["playersInventoryItemId"] = instance.PlayersInventoryItemId, ["instanceData"] = body["instanceData"].DeepClone() },
                    ["existing"] = InstanceJson(instance)
                };
                throw new ProblemException(409, problem);
            }
            instance.InstanceData = body["instanceData"].Type == JTokenType.Null ? null : body["instanceData"].DeepClone();
            instance.Modified = m_Server.Now;
            instance.WriteLock = m_Server.NewId();
            return Reply.Json(InstanceJson(instance));
        }

        Reply DeleteItem(Request r)
        {
            var instance = Existing(r);
            var writeLock = r.QueryValue("writeLock") ?? Js.Str(r.Json, "writeLock");
            if (writeLock != null && writeLock != instance.WriteLock)
            {
                var problem = Problems.Basic(409, "Conflict", "The write lock does not match the item's write lock", 10409, "problems/conflict");
                problem["data"] = new JObject { ["attempted"] = new JObject { ["writeLock"] = writeLock }, ["existing"] = InstanceJson(instance) };
                throw new ProblemException(409, problem);
            }
            Inventory(r).Remove(instance.PlayersInventoryItemId);
            return Reply.NoContent();
        }

        // ---- purchases ----

        static ProblemException Unaffordable(string detail) =>
            new ProblemException(422, Problems.Basic(422, "Unprocessable Entity", detail, 10422));

        Reply VirtualPurchase(Request r)
        {
            var body = r.JsonObject();
            var id = Js.Str(body, "id");
            if (id == null)
                throw Problems.Invalid("id", "id is required");
            var purchase = Find(r["projectId"], id, "VIRTUAL_PURCHASE");
            if (purchase == null)
                throw Problems.NotFound("No virtual purchase '" + id + "' in the configuration", 1007);
            var offered = (body["playersInventoryItemIds"] as JArray)?.Select(x => (string)x).ToList() ?? new List<string>();
            var balances = Balances(r);
            var inventory = Inventory(r);

            // Check everything first, so that a purchase either happens whole or not at all.
            var currencyCosts = new List<(Balance Balance, int Amount)>();
            var itemCosts = new List<(string ItemId, int Amount, List<Instance> Taken)>();
            foreach (var cost in (JArray)purchase["costs"])
            {
                var resourceId = (string)cost["resourceId"];
                int amount = (int)cost["amount"];
                if (balances.TryGetValue(resourceId, out var balance))
                {
                    if (balance.Amount < amount)
                        throw Unaffordable("Not enough " + resourceId + ": the purchase costs " + amount + ", the balance is " + balance.Amount);
                    currencyCosts.Add((balance, amount));
                }
                else
                {
                    var owned = inventory.Values.Where(i => i.InventoryItemId == resourceId)
                        .OrderBy(i => offered.Contains(i.PlayersInventoryItemId) ? 0 : 1).ThenBy(i => i.Created).Take(amount).ToList();
                    if (owned.Count < amount)
                        throw Unaffordable("Not enough " + resourceId + ": the purchase costs " + amount + ", the player has " + owned.Count);
                    itemCosts.Add((resourceId, amount, owned));
                }
            }
            var currencyRewards = new List<(Balance Balance, int Amount, JObject Currency)>();
            var itemRewards = new List<(string ItemId, int Amount, JToken Data)>();
            foreach (var reward in (JArray)purchase["rewards"])
            {
                var resourceId = (string)reward["resourceId"];
                int amount = (int)reward["amount"];
                if (balances.TryGetValue(resourceId, out var balance))
                {
                    var currency = Find(r["projectId"], resourceId, "CURRENCY");
                    long spent = currencyCosts.Where(c => c.Balance == balance).Sum(c => c.Amount);
                    CheckMax(currency, balance.Amount - spent + amount);
                    currencyRewards.Add((balance, amount, currency));
                }
                else
                {
                    itemRewards.Add((resourceId, amount, reward["defaultInstanceData"]));
                }
            }

            var costs = new JObject { ["currency"] = new JArray(), ["inventory"] = new JArray() };
            foreach (var (balance, amount) in currencyCosts)
            {
                Apply(balance, balance.Amount - amount);
                ((JArray)costs["currency"]).Add(new JObject { ["id"] = balance.CurrencyId, ["amount"] = amount });
            }
            foreach (var (itemId, amount, taken) in itemCosts)
            {
                foreach (var t in taken)
                    inventory.Remove(t.PlayersInventoryItemId);
                ((JArray)costs["inventory"]).Add(new JObject { ["id"] = itemId, ["amount"] = amount, ["playersInventoryItemIds"] = new JArray(taken.Select(t => t.PlayersInventoryItemId)) });
            }
            var rewards = new JObject { ["currency"] = new JArray(), ["inventory"] = new JArray() };
            foreach (var (balance, amount, _) in currencyRewards)
            {
                Apply(balance, balance.Amount + amount);
                ((JArray)rewards["currency"]).Add(new JObject { ["id"] = balance.CurrencyId, ["amount"] = amount });
            }
            foreach (var (itemId, amount, data) in itemRewards)
            {
                var made = Enumerable.Range(0, amount).Select(_ => AddInstance(r, itemId, null, data).PlayersInventoryItemId).ToList();
                ((JArray)rewards["inventory"]).Add(new JObject { ["id"] = itemId, ["amount"] = amount, ["playersInventoryItemIds"] = new JArray(made) });
            }
            return Reply.Json(new JObject { ["costs"] = costs, ["rewards"] = rewards });
        }

        Reply StorePurchase(Request r, bool apple)
        {
            var body = r.JsonObject();
            var id = Js.Str(body, "id");
            if (id == null)
                throw Problems.Invalid("id", "id is required");
            if (Find(r["projectId"], id, "MONEY_PURCHASE") == null)
                throw Problems.NotFound("No real money purchase '" + id + "' in the configuration", 1007);
            string receipt = apple ? Js.Str(body, "receipt") : Js.Str(body, "purchaseData");
            var store = apple
                ? new JObject { ["code"] = "NOT_VERIFIED", ["message"] = "Store billing is not available in the stand-in", ["receipt"] = receipt ?? "" }
                : new JObject { ["receipt"] = receipt ?? "" };
            var problem = Problems.Basic(422, "Unprocessable Entity",
                (apple ? "Apple App Store" : "Google Play") + " purchase '" + id + "' could not be verified", 10423, "problems/economy/purchase-verification-failed");
            problem["data"] = new JObject
            {
                ["verification"] = new JObject { ["status"] = "INVALID_VERIFICATION_FAILED", ["store"] = store },
                ["rewards"] = new JObject { ["currency"] = new JArray(), ["inventory"] = new JArray() }
            };
            throw new ProblemException(422, problem);
        }
    }
}
