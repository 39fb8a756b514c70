using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unity.Services.Apis;
using Unity.Services.CloudSave.Internal.Data;
using Xunit;
using CS = Unity.Services.Apis.CloudSave;
using CSI = Unity.Services.CloudSave.Internal.Models;
using Eco = Unity.Services.Apis.Economy;
using LB = Unity.Services.Apis.Leaderboards;
using Lob = Unity.Services.Apis.Lobbies;

namespace Game.Tests.Services
{
    /// <summary>Jobs S1-S4 and S12 through the 003 clients and 002's requests against the server stand-in.</summary>
    public class StandInDataServicesTests : IClassFixture<StandInFixture>
    {
        const string Project = "test-project";
        readonly StandInFixture m_Fixture;

        /// <summary>
        /// xUnit hands in the single fixture instance shared by the whole class.
        /// </summary>
        public StandInDataServicesTests(StandInFixture fixture) => m_Fixture = fixture;

        [Fact]
        public async Task S1_CloudSaveItemsQueryDeleteAndFiles()
        {
            var api = new CS.CloudSaveDataApi(m_Fixture.Client, m_Fixture.As("s1-a"));
            // The stored value is a JSON object, which is why the read below casts it back to
            // JObject.
            Assert.True((await api.SetItem(Project, "s1-a", new CS.SetItemBody("loadout", new JObject { ["plane"] = "SRX-3" }))).IsSuccessful);
            // The batch adds two more keys, so the player ends up with three: loadout, level and
            // name.
            await api.SetItemBatch(Project, "s1-a", new CS.SetItemBatchBody(new List<CS.SetItemBody> { new CS.SetItemBody("level", 7), new CS.SetItemBody("name", "Ace") }));
            var items = (await api.GetItems(Project, "s1-a", new List<string> { "loadout", "level" })).Data.Results;
            Assert.Equal("SRX-3", (string)((JObject)items.Single(i => i.Key == "loadout").Value)["plane"]);
            Assert.Equal(new[] { "level", "loadout", "name" }, (await api.GetKeys(Project, "s1-a")).Data.Results.Select(k => k.Key));

            // A second player publishes a rating of 3 so that the query has a row it must leave
            // out.
            await new CS.CloudSaveDataApi(m_Fixture.Client, m_Fixture.As("s1-b")).SetPublicItem(Project, "s1-b", new CS.SetItemBody("rating", 3));
            await api.SetPublicItem(Project, "s1-a", new CS.SetItemBody("rating", 9));
            // Filter rating > 5: s1-b (3) fails and s1-a (9) passes, so exactly one result comes
            // back.
            var query = await api.QueryPublicPlayerData(Project, new CS.QueryIndexBody(
                new List<CS.FieldFilter> { new CS.FieldFilter("rating", 5, CS.FieldFilter.OpEnum.GT, true) }, new List<string> { "rating" }));
            Assert.Equal("s1-a", query.Data.Results.Single().Id);

            // DeleteItem takes the key before the project id, unlike the other calls.
            Assert.True((await api.DeleteItem("name", Project, "s1-a")).IsSuccessful);
            Assert.DoesNotContain((await api.GetKeys(Project, "s1-a")).Data.Results, k => k.Key == "name");

            var files = new CS.CloudSaveFilesApi(m_Fixture.Client, m_Fixture.As("s1-a"));
            // Asks for a signed upload URL for file "save", declaring 5 bytes, which matches
            // "hello".
            var upload = await files.GetUploadUrl(Project, "s1-a", "save", new CS.FileDetails("text/plain", 5, "md5"));
            using (var http = new System.Net.Http.HttpClient())
            {
                Assert.True((await http.PutAsync(upload.Data.SignedUrl, new System.Net.Http.StringContent("hello"))).IsSuccessStatusCode);
                // The size reported in the metadata comes from the bytes actually uploaded.
                Assert.Equal(5, (await files.GetFileMetadata(Project, "s1-a", "save")).Data.Size);
                Assert.Equal("hello", await http.GetStringAsync((await files.GetDownloadUrl(Project, "s1-a", "save")).Data.SignedUrl));
            }
        }

        [Fact]
        public async Task MissingRequiredParameterFailsWithoutARequest()
        {
            int before = m_Fixture.Requests;

            // A null playerId is passed for a required parameter.
            var response = await new CS.CloudSaveDataApi(m_Fixture.Client, m_Fixture.As("p")).GetItems(Project, null);

            // Status -1 means no HTTP status ever came back: the client rejected the call before
            // sending anything.
            Assert.Equal((ApiErrorType.InvalidParameters, -1), (response.ErrorType, response.StatusCode));
            // An unchanged counter proves nothing reached the server. A test running at the same
            // time could increment it, so this check relies on sequential execution within the
            // class.
            Assert.Equal(before, m_Fixture.Requests);
        }

        [Fact]
        public async Task S2_EconomyBalancesInventoryAndVirtualPurchase()
        {
            // One configuration for player s2 is reused by every Economy API below.
            var cfg = m_Fixture.As("s2");
            var currencies = new Eco.EconomyCurrenciesApi(m_Fixture.Client, cfg);
            var inventory = new Eco.EconomyInventoryApi(m_Fixture.Client, cfg);
            // ActualInstance unwraps the one-of resource. BUY_SWORD must exist here because the
            // purchase at the end uses it.
            Assert.Contains((await new Eco.EconomyConfigurationApi(m_Fixture.Client, cfg).GetPlayerConfiguration(Project, "s2")).Data.Results,
                r => r.ActualInstance is Eco.VirtualPurchaseResource v && v.Id == "BUY_SWORD");

            await currencies.SetPlayerCurrencyBalance(Project, "s2", "COINS", new Eco.CurrencyBalanceRequest("COINS", 50));
            await currencies.IncrementPlayerCurrencyBalance(Project, "s2", "COINS", new Eco.CurrencyModifyBalanceRequest("COINS", 20));
            // Balance after the increment and decrement: 50 + 20 - 5 = 65.
            var balance = await currencies.DecrementPlayerCurrencyBalance(Project, "s2", "COINS", new Eco.CurrencyModifyBalanceRequest("COINS", 5));
            var tooMuch = await currencies.DecrementPlayerCurrencyBalance(Project, "s2", "COINS", new Eco.CurrencyModifyBalanceRequest("COINS", 500));
            Assert.Equal(65, balance.Data.Balance);
            Assert.Equal(422, tooMuch.StatusCode);

            var shield = await inventory.AddInventoryItem(Project, "s2", new Eco.AddInventoryRequest("SHIELD"));
            // The update is addressed by the instance id returned from the add, and replaces the
            // item's instance data with hp 3.
            var updated = await inventory.UpdateInventoryItem(Project, "s2", shield.Data.PlayersInventoryItemId, new Eco.InventoryRequestUpdate(new JObject { ["hp"] = 3 }));
            Assert.Equal(3, (int)((JObject)updated.Data.InstanceData)["hp"]);
            Assert.True((await inventory.DeleteInventoryItem(Project, "s2", shield.Data.PlayersInventoryItemId)).IsSuccessful);

            // The purchase costs 30 coins, leaving 65 - 30 = 35, and grants one SWORD.
            var bought = await new Eco.EconomyPurchasesApi(m_Fixture.Client, cfg).MakeVirtualPurchase(Project, "s2", new Eco.PlayerPurchaseVirtualRequest("BUY_SWORD"));
            Assert.Equal(30, bought.Data.Costs.Currency.Single().Amount);
            Assert.Equal(35, m_Fixture.Server.Economy.BalanceOf(Project, "s2", "COINS"));
            // Only SWORD remains because the SHIELD was deleted above.
            Assert.Equal(new[] { "SWORD" }, (await inventory.GetPlayerInventory(Project, "s2")).Data.Results.Select(i => i.InventoryItemId));
        }

        [Fact]
        public async Task S3_LeaderboardScoresRankInOrder()
        {
            // Each player submits their own score using their own token.
            foreach (var (player, score) in new[] { ("s3-a", 10.0), ("s3-b", 30.0), ("s3-c", 20.0) })
                await new LB.LeaderboardsApi(m_Fixture.Client, m_Fixture.As(player)).AddLeaderboardPlayerScore(Project, "s3", player, new LB.AddLeaderboardScore(score));
            var api = new LB.LeaderboardsApi(m_Fixture.Client, m_Fixture.As("s3-a"));

            // Scores come back highest first: 30 (s3-b), 20 (s3-c), 10 (s3-a).
            var page = await api.GetLeaderboardScores(Project, "s3");
            var entry = await api.GetLeaderboardPlayerScore(Project, "s3", "s3-c");

            Assert.Equal(new[] { "s3-b", "s3-c", "s3-a" }, page.Data.Results.Select(e => e.PlayerId));
            // s3-c is in second place yet gets rank 1, so ranks count from zero.
            Assert.Equal((1, 20.0), (entry.Data.Rank, entry.Data.Score));
            // Resetting on the server archives the current scores into a version. The first listed
            // version holds all three scores.
            m_Fixture.Server.Leaderboards.Reset(Project, "s3");
            Assert.Equal(3, (await api.GetLeaderboardVersionScores(Project, "s3", (await api.GetLeaderboardVersions(Project, "s3")).Data.Results[0].Id)).Data.Total);
        }

        [Fact]
        public async Task S4_LobbyIsFoundJoinedAndLeft()
        {
            var host = new Lob.LobbyApi(m_Fixture.Client, m_Fixture.As("s4-host", lobby: true));
            var guest = new Lob.LobbyApi(m_Fixture.Client, m_Fixture.As("s4-guest", lobby: true));
            // The lobby allows at most 2 players.
            var lobby = (await host.CreateLobby(createRequest: new Lob.CreateRequest("S4 room", 2))).Data;

            // CONTAINS "S4" matches the name "S4 room".
            var found = await guest.QueryLobbies(queryRequest: new Lob.QueryRequest(filter: new List<Lob.QueryFilter>
                { new Lob.QueryFilter(Lob.QueryFilter.FieldEnum.Name, "S4", Lob.QueryFilter.OpEnum.CONTAINS) }));
            // Once the guest joins, host plus guest make 2 players, so the lobby is full.
            var joined = await guest.JoinLobbyById(lobby.Id);
            // A third player joining by code finds the lobby full and gets 409.
            var full = await new Lob.LobbyApi(m_Fixture.Client, m_Fixture.As("s4-late", lobby: true)).JoinLobbyByCode(joinByCodeRequest: new Lob.JoinByCodeRequest(lobby.LobbyCode));
            // The guest removes itself, leaving only the host.
            await guest.RemovePlayer(lobby.Id, "s4-guest");

            Assert.Equal(lobby.Id, found.Data.Results.Single().Id);
            Assert.Equal(2, joined.Data.Players.Count);
            Assert.Equal(409, full.StatusCode);
            Assert.Equal(new[] { "s4-host" }, (await host.GetLobby(lobby.Id)).Data.Players.Select(p => p.Id));
            await host.DeleteLobby(lobby.Id);
            // After the lobby is deleted, reading it again gives 404.
            Assert.Equal(404, (await host.GetLobby(lobby.Id)).StatusCode);
        }

        [Fact]
        public async Task S12_CloudSaveInternalRequestsHitTheStandIn()
        {
            // The set builder targets custom id "s12", which the Peek under "custom" checks at the
            // end.
            var set = new SetCustomItemRequest(Project, "s12", new CSI.SetItemBody("season", 4));
            // Send002 passes the builders' URL, body and header functions, and the fixture
            // supplies the base URL and a token for s12.
            var setReply = await m_Fixture.Send002("s12", "POST", set.ConstructUrl, set.ConstructBody, set.ConstructHeaders);
            // season >= 3 matches the stored 4.
            var query = new QueryDefaultCustomDataRequest(Project, new CSI.QueryIndexBody(new List<CSI.FieldFilter> { new CSI.FieldFilter("season", 3, "GE", true) }, new List<string> { "season" }));
            var queryReply = await m_Fixture.Send002("s12", "POST", query.ConstructUrl, query.ConstructBody, query.ConstructHeaders);
            var bad = new SetCustomItemBatchRequest(Project, "s12", new CSI.SetItemBatchBody(new List<CSI.SetItemBody> { new CSI.SetItemBody("bad key", 1) }));
            var badReply = await m_Fixture.Send002("s12", "POST", bad.ConstructUrl, bad.ConstructBody, bad.ConstructHeaders);

            // A successful set returns a write lock.
            Assert.NotNull(JsonConvert.DeserializeObject<CSI.SetItemResponse>(setReply.Text).WriteLock);
            // The raw reply is parsed into the builders' own model types.
            var result = JObject.Parse(queryReply.Text)["results"].ToObject<List<CSI.QueryIndexResponseResultsInner>>().Single();
            // The value is compared in its string form, "4".
            Assert.Equal(("s12", "4"), (result.Id, result.Data[0].Value.GetAsString()));
            // FromJson picks the batch-validation variant of the 400 response.
            Assert.Equal(typeof(CSI.BatchValidationErrorResponse), CSI.SetItemBatch400Response.FromJson(badReply.Text).Type);
            Assert.Equal(4, (int)m_Fixture.Server.CloudSave.Peek(Project, "custom", "s12", "season"));
        }
    }
}
