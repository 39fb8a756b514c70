using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Unity.Multiplayer.Tools;
using Unity.Multiplayer.Tools.NetStats;
using UnityEngine.AddressableAssets.Android;
using UnityEngine.ResourceManagement;
using UnityEngine.ResourceManagement.ResourceProviders;
using Xunit;
using An = Unity.Services.Apis.Analytics;
using CC = Unity.Services.Apis.CloudCode;
using Fr = Unity.Services.Apis.Friends;
using MM = Unity.Services.Apis.Matchmaker;
using MP = Unity.Services.Apis.Multiplay;
using Qos = Unity.Services.Apis.QoS;
using RC = Unity.Services.Apis.RemoteConfig;
using Relay = Unity.Services.Apis.Relay;

namespace Game.Tests.Services
{
    /// <summary>Jobs S5-S11 through the 003 clients against the server stand-in, and S13, S14.</summary>
    public class StandInOnlineServicesTests : IClassFixture<StandInFixture>
    {
        const string Project = "test-project";
        readonly StandInFixture m_Fixture;

        public StandInOnlineServicesTests(StandInFixture fixture) => m_Fixture = fixture;

        /// <summary>
        /// Creates a one-player ticket in the given queue and reads its status at once with the
        /// same player's configuration. Both the ticket id and the status are returned so the
        /// caller can keep working with the ticket.
        /// </summary>
        async Task<(string Id, MM.TicketStatusResponse Status)> Ticket(string queue, string player)
        {
            var api = new MM.MatchmakerTicketsApi(m_Fixture.Client, m_Fixture.As(player));
            var id = (await api.CreateTicket(createTicketRequest: new MM.CreateTicketRequest(queue, players: new List<MM.Player> { new MM.Player(player) }))).Data.Id;
            return (id, (await api.GetTicketStatus(id)).Data);
        }

        [Fact]
        public async Task S5_TicketCreatedStatusReadDeleted()
        {
            var (id, status) = await Ticket("s5", "s5-a");
            var api = new MM.MatchmakerTicketsApi(m_Fixture.Client, m_Fixture.As("s5-a"));

            // The first status read already reports a match as Found.
            Assert.Equal(MM.MatchIdAssignment.StatusEnum.Found, status.GetMatchIdAssignment().Status);
            Assert.True((await api.DeleteTicket(id)).IsSuccessful);
            // After deletion, reading the same ticket gives 404.
            Assert.Equal(404, (await api.GetTicketStatus(id)).StatusCode);
        }

        [Fact]
        public async Task S6_AllocateListGetDeallocateAndQos()
        {
            var api = new MP.MultiplayAllocationsApi(m_Fixture.Client, m_Fixture.As("s6"));
            // Data[1] picks the fleet's second QoS region; its ids are used for both the
            // allocation and the QoS lookup.
            var region = (await new MP.MultiplayFleetsApi(m_Fixture.Client, m_Fixture.As("s6")).ListFleetQoSRegions("f")).Data[1];

            // The caller chooses the allocation id "alloc-1" and build configuration 7.
            await api.ProcessAllocation(Project, "env", "f", new MP.MultiplayAllocationsAllocateRequest("alloc-1", 7, regionId: region.MultiplayRegionID));
            var listed = await api.ListAllocations(Project, "env", "f");
            var one = await api.GetAllocation(Project, "env", "f", "alloc-1");
            await api.ProcessDeallocation(Project, "env", "f", "alloc-1");

            Assert.Equal("alloc-1", listed.Data.Allocations.Single().AllocationId);
            // 7L because the build configuration id is a long.
            Assert.Equal((7L, region.MultiplayRegionID), (one.Data.BuildConfigurationId, one.Data.RegionId));
            // After deallocation the list is empty.
            Assert.Empty((await api.ListAllocations(Project, "env", "f")).Data.Allocations);
            // Looking up the region's QoS id returns exactly one server in that region.
            var qos = await new Qos.QosDiscoveryApi(m_Fixture.Client, m_Fixture.As("s6")).GetServers(new List<string> { region.QosRegionID });
            Assert.Equal(region.QosRegionID, qos.Data.Data.Servers.Single().Region);
        }

        [Fact]
        public async Task S7_JoinCodeJoinsTheAllocation()
        {
            var host = new Relay.RelayAllocationsApi(m_Fixture.Client, m_Fixture.As("s7-host"));
            // Asks for an allocation with one connection in us-east1.
            var allocation = (await host.CreateAllocation(new Relay.AllocationRequest(1, "us-east1"))).Data.Data.Allocation;
            var code = (await host.CreateJoincode(new Relay.JoinCodeRequest(allocation.AllocationId.ToString()))).Data.Data.JoinCode;

            var joined = await new Relay.RelayAllocationsApi(m_Fixture.Client, m_Fixture.As("s7-a")).JoinRelay(new Relay.JoinRequest(code));
            var second = await new Relay.RelayAllocationsApi(m_Fixture.Client, m_Fixture.As("s7-b")).JoinRelay(new Relay.JoinRequest(code));

            // The joiner's host connection data equals the host allocation's own connection data.
            Assert.Equal(allocation.ConnectionData, joined.Data.Data.Allocation.HostConnectionData);
            Assert.Equal("us-east1", joined.Data.Data.Allocation.Region);
            // With the one connection already taken, the second joiner gets 409.
            Assert.Equal(409, second.StatusCode);
        }

        [Fact]
        public async Task S8_FriendRequestShowsForBothAndPresenceIsReadBack()
        {
            var a = new Fr.FriendsRelationshipsApi(m_Fixture.Client, m_Fixture.As("s8-a"));
            var b = new Fr.FriendsRelationshipsApi(m_Fixture.Client, m_Fixture.As("s8-b"));
            // Player a sends b a friend request.
            await a.CreateRelationship(addRelationshipRequest: new Fr.AddRelationshipRequest(Fr.RelationshipType.FRIENDREQUEST, new List<Fr.MemberIdentity> { new Fr.MemberIdentity(id: "s8-b") }));

            // Player a sees b as TARGET, while b sees a as SOURCE.
            Assert.Equal(Fr.Role.TARGET, (await a.GetRelationships()).Data.Single().Members.Single().Role);
            Assert.Equal(Fr.Role.SOURCE, (await b.GetRelationships()).Data.Single().Members.Single().Role);
            // Before the friendship is mutual, reading presence is forbidden.
            Assert.Equal(403, (await new Fr.FriendsPresenceApi(m_Fixture.Client, m_Fixture.As("s8-a")).GetPresence("s8-b")).StatusCode);

            // When b answers with FRIEND, the pair becomes friends, as the type check further down
            // shows.
            await b.CreateRelationship(addRelationshipRequest: new Fr.AddRelationshipRequest(Fr.RelationshipType.FRIEND, new List<Fr.MemberIdentity> { new Fr.MemberIdentity(id: "s8-a") }));
            await new Fr.FriendsPresenceApi(m_Fixture.Client, m_Fixture.As("s8-b")).SetPresence(new Fr.PresenceRequest(Fr.PresenceRequest.AvailabilityEnum.BUSY, "racing"));
            var presence = await new Fr.FriendsPresenceApi(m_Fixture.Client, m_Fixture.As("s8-a")).GetPresence("s8-b");
            // The message from a lands in b's inbox, which is read from the server below.
            await new Fr.FriendsMessagingApi(m_Fixture.Client, m_Fixture.As("s8-a")).Message(new Fr.MessageRequest("s8-b", "gg"));

            Assert.Equal(Fr.RelationshipType.FRIEND, (await a.GetRelationships()).Data.Single().Type);
            Assert.Equal((Fr.UserPresence.AvailabilityEnum.BUSY, "racing"), (presence.Data.Availability, presence.Data.Activity.ToString()));
            Assert.Equal("s8-a", m_Fixture.Server.Friends.Inbox("s8-b").Single().From);
            // The notification channel is named after the calling player.
            Assert.Equal("friends:s8-a", (await new Fr.FriendsNotificationsApi(m_Fixture.Client, m_Fixture.As("s8-a")).GetNotificationsAuth()).Data.Channel);
        }

        [Fact]
        public async Task S9_SettingsComeBackFilteredByKeyAndType()
        {
            // Settings are seeded straight into the server under environment "rc".
            m_Fixture.Server.RemoteConfig.SetSetting("rc", "lives", "int", 3);
            m_Fixture.Server.RemoteConfig.SetSetting("rc", "mode", "string", "arcade");
            // Rule: a user attribute tier of "gold" overrides lives to 5.
            m_Fixture.Server.RemoteConfig.AddRule("rc", "user", "tier", "gold", "lives", 5);
            var api = new RC.RemoteConfigSettingsApi(m_Fixture.Client, m_Fixture.As("s9"));

            var byKey = await api.AssignSettingsGet("rc", key: new List<string> { "mode" });
            // Filtering by type "int" returns only lives.
            var byType = await api.AssignSettingsGet("rc", type: new List<string> { "int" });
            var assigned = await api.AssignSettings(new RC.SettingsDeliveryRequest("rc", "s9", attributes: new RC.RequestAttributes(user: new Dictionary<string, string> { ["tier"] = "gold" })));

            Assert.Equal(new[] { "mode" }, byKey.Data.Configs.Settings.Keys);
            Assert.Equal(new[] { "lives" }, byType.Data.Configs.Settings.Keys);
            // 5L because the JSON integer comes back as a long.
            Assert.Equal(5L, assigned.Data.Configs.Settings["lives"]);
        }

        [Fact]
        public async Task S10_RunOutputIsBuiltFromTheParams()
        {
            var api = new CC.CloudCodeApi(m_Fixture.Client, m_Fixture.As("s10"));

            // The script adds a and b: 4 + 5 = 9.
            var sum = await api.RunScript(Project, "add", new CC.RunScriptArguments(new JObject { ["a"] = 4, ["b"] = 5 }));
            // The module builds its greeting from the name it is given.
            var hello = await api.RunModule(Project, "GameModule", "SayHello", new CC.RunModuleArguments(new JObject { ["name"] = "Kit" }));
            var token = await api.SubscriptionTokenPlayer(Project);

            Assert.Equal(9, (double)sum.Data.Output.Value["sum"]);
            Assert.Equal("Hello, Kit!", hello.Data.Output.GetAsString());
            // The channel has the form cloud-code:project:player.
            Assert.Equal("cloud-code:" + Project + ":s10", token.Data.Channel);
        }

        [Fact]
        public async Task S11_EventsSingleAndListAreAcceptedAndUuidComesBack()
        {
            var api = new An.AnalyticsApi(m_Fixture.Client, m_Fixture.As("s11"));
            var user = (await api.GenerateUuid()).Data.UserID;
            // Builds events that share the user and params and differ only in UUID.
            An.EventRequest Event(string uuid) => new An.EventRequest("levelDone", user, eventUUID: uuid, eventParams: new JObject { ["level"] = 2 });
            var single = new An.SubmitEventRequest(Event("e1"));
            // The list repeats e1, which was already sent on its own.
            var list = new An.SubmitEventRequest(new An.EventListRequest(new List<An.EventRequest> { Event("e2"), Event("e3"), Event("e1") }));

            var one = await api.SubmitEvent(Project, "dev", submitEventRequest: single);
            // Of e2, e3 and e1, the repeated e1 is dropped, so 2 are accepted.
            var many = await api.SubmitEvent(Project, "dev", submitEventRequest: list);

            Assert.True(Guid.TryParse(user, out _));
            // A round trip through JSON keeps the one-of variant.
            Assert.IsType<An.EventRequest>(An.SubmitEventRequest.FromJson(single.ToJson()).ActualInstance);
            Assert.IsType<An.EventListRequest>(An.SubmitEventRequest.FromJson(list.ToJson()).ActualInstance);
            Assert.Equal((1, 2), ((int)JObject.Parse(one.Content)["accepted"], (int)JObject.Parse(many.Content)["accepted"]));
            // Stored in order e1, e2, e3, with the duplicate stored only once.
            Assert.Equal(new[] { "e1", "e2", "e3" }, m_Fixture.Server.Analytics.Events(Project, "dev").Select(e => (string)e["eventUUID"]));
        }

        [Fact]
        public void S13_MetricObserverFactoryGivesAnObserver()
        {
            // No server is involved; the factory's result only has to be an IMetricObserver.
            Assert.IsAssignableFrom<IMetricObserver>(MetricObserverFactory.Construct());
        }

        [Fact]
        public void S14_PlayAssetDeliveryProviderIsABundleProviderTakingUpdates()
        {
            var provider = new PlayAssetDeliveryAssetBundleProvider();

            Assert.IsAssignableFrom<AssetBundleProvider>(provider);
            // Initialize with id "pad" and empty data returns true.
            Assert.True(provider.Initialize("pad", ""));
            ((IUpdateReceiver)provider).Update(0.02f);
            // The provider id set by Initialize still holds after the update call.
            Assert.Equal("pad", provider.ProviderId);
        }
    }
}
