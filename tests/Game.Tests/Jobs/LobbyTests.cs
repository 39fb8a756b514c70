using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Host.Scenes;
using Unity.Netcode;
using Unity.Services.Authentication;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Jobs
{
    using static JobScene;

    /// <summary>
    /// Job G16: match settings and the lobby. The scene reaches the server stand-in started here
    /// (UGS_BASE_URL); sign-in and the environment are process-wide, hence the engine collection.
    /// </summary>
    [Collection("Engine")]
    public class LobbyTests : IDisposable
    {
        /// <summary>
        /// The member test expects this id to come back as the lobby player's Id, so sign-in uses
        /// GAME_PLAYER_ID as the player id.
        /// </summary>
        private readonly string hostId = "host-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly JobScene scene;

        public LobbyTests() => scene = Online("lobby-test-", "lobby-project", playerId: hostId);

        public void Dispose()
        {
            // Shuts down networking a match may have started, before the scene resets the engine
            // and stops the server.
            if (NetworkManager.Singleton) NetworkManager.Singleton.Shutdown();
            scene.Dispose();
        }

        private static void SignInAs(string playerId, bool signIn = true)
        {
            // Signs out first so the next sign-in reads the new GAME_PLAYER_ID; with signIn false
            // the process stays signed out.
            AuthenticationService.Instance.SignOut();
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", playerId);
            if (signIn) AuthenticationService.Instance.SignInAnonymouslyAsync().GetAwaiter().GetResult();
        }

        private static List<Lobby> Query()
            => Task.Run(() => LobbyService.Instance.QueryLobbiesAsync()).GetAwaiter().GetResult().Results;

        [Fact]
        public void SettingsEditedByInputAreHostedAsALobbyThatTheListShowsAndLeavingDeletesIt()
        {
            Load(LobbyScene.Name);
            // The profile must be loaded before input is sent.
            Assert.True(StepUntil(() => ProfileManager.Instance && ProfileManager.Instance.IsLoaded), "the profile never loaded");

            // Focus Max Players (third row), edit it: up raises the value, right raises it again.
            Tap("UI/MoveDown");
            Tap("UI/MoveDown");
            Tap("UI/Select");
            Tap("UI/MoveUp");
            Tap("UI/MoveRight");
            Tap("UI/Deselect");
            Assert.Equal("10", UIDriver.Find("Max Players Section/Value").GetComponent<TMPro.TMP_Text>().text);

            Assert.True(UIDriver.Click("Host Button"));
            Assert.True(StepUntil(() => UIDriver.Find("Lobby Guest") != null), "the hosted lobby never showed in the list");
            Assert.Equal(10, MultiplayerManager.Instance.MatchSettings.maxPlayers);

            // Asks the server directly: exactly one lobby, hosted by the signed-in player, whose
            // Map is "Shattered Heart" since the map was never changed.
            Lobby listed = Assert.Single(Query());
            Assert.Equal(AuthenticationService.Instance.PlayerId, listed.HostId);
            Assert.Equal(10, listed.MaxPlayers);
            Assert.Equal("Shattered Heart", listed.Data["Map"].Value);

            Assert.True(UIDriver.Click("Leave Button"));
            // After the host leaves, the UI drops the lobby and the server lists none.
            Assert.True(StepUntil(() => LobbyUIManager.Instance.CurrentLobby == null && UIDriver.Find("Lobby Guest") == null));
            Assert.Empty(Query());
        }

        [Fact]
        public void TheHostsStartMatchTakesTheLobbysSettingsIntoTheMatch()
        {
            Load(LobbyScene.Name);
            Assert.True(StepUntil(ProfileLoaded), "the profile never loaded");
            // SetValue returns false if no slider has that name.
            Assert.True(UIDriver.SetValue("Time Limit Slider", 5f));
            Click("Host Button");
            Assert.True(StepUntil(() => LobbyUIManager.Instance.CurrentLobby != null), "the lobby was never created");

            Click("Start Match Button");
            // A spawned TeamManager shows the match is running; its settings keep the time limit
            // of 5 and the scene's default bot count.
            Assert.True(StepUntil(() => TeamManager.Instance && TeamManager.Instance.NetworkObject.IsSpawned), "the match never opened");
            Assert.Equal(5, TeamManager.Instance.CurrentMatchSettings.Value.timeLimit);
            Assert.Equal(LobbyScene.DefaultSettings.maxBots, TeamManager.Instance.CurrentMatchSettings.Value.maxBots);
            // The host's own client must have a spawned player object.
            Assert.NotNull(NetworkManager.Singleton.ConnectedClients[NetworkManager.Singleton.LocalClientId].PlayerObject);
        }

        [Fact]
        public void LevelLimitsFollowThePlayersLevelAndBotsStayWithinThePlayers()
        {
            // Saves level 10 and loads the profile, so MultiplayerManager.PlayerLevel, the bound
            // the clamps use, is 10.
            SignInAs(hostId);
            PlayerDataUtility.SavePlayerInfo("Ace", 10).GetAwaiter().GetResult();
            new GameObject("ProfileManager", typeof(ProfileManager)).GetComponent<ProfileManager>().LoadProfileAsync().GetAwaiter().GetResult();
            Assert.Equal(10, MultiplayerManager.PlayerLevel);

            // The lowest level may not rise above the player's own level nor the highest level.
            Assert.Equal(10, MatchSettingsValidator.ClampMinLevel(15, 40));
            // 8 is below the player's 10 but above the highest level 5, so it drops to 5; 0 is
            // raised to 1.
            Assert.Equal(5, MatchSettingsValidator.ClampMinLevel(8, 5));
            Assert.Equal(1, MatchSettingsValidator.ClampMinLevel(0, 40));

            // The highest level may not fall below the player's own level nor the lowest level.
            Assert.Equal(10, MatchSettingsValidator.ClampMaxLevel(4, 3));
            Assert.Equal(20, MatchSettingsValidator.ClampMaxLevel(12, 20));
            Assert.Equal(50, MatchSettingsValidator.ClampMaxLevel(60, 3));

            // Bots stay between 0 and the player count given: 9 falls to 6 and -1 rises to 0.
            Assert.Equal(6, MatchSettingsValidator.ClampMaxBots(9, 6));
            Assert.Equal(0, MatchSettingsValidator.ClampMaxBots(-1, 6));
        }

        [Fact]
        public async Task TheLobbyCarriesEverySettingAsPublicDataAndLeavingRemovesTheMemberOrDeletesIt()
        {
            SignInAs(hostId);
            var settings = new MatchSettings
            {
                maxPlayers = 6,
                maxBots = 3,
                selectedMap = "Proving Grounds",
                minPlayerLevel = 2,
                maxPlayerLevel = 30,
                gameMode = GameMode.Lastlight,
                lifelinesPerTeam = 4,
                teams = 3,
                scoreLimit = 75,
                timeLimit = 12,
            };
            Lobby hosted = await LobbyUtility.CreateGameLobby("Ace", settings);
            Assert.NotNull(hosted);
            Assert.Equal(6, hosted.MaxPlayers);

            // Another player sees the settings in the lobby list and joins.
            SignInAs("member-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Lobby seen = Assert.Single(await LobbyUtility.ListLobbies());
            var expected = new Dictionary<string, string>
            {
                { "GameMode", "Lastlight" }, { "Map", "Proving Grounds" }, { "Lifelines", "4" }, { "MinLevel", "2" },
                { "MaxLevel", "30" }, { "MaxBots", "3" }, { "Teams", "3" }, { "TimeLimit", "12" }, { "ScoreLimit", "75" },
            };
            Assert.Equal(expected, seen.Data.ToDictionary(d => d.Key, d => d.Value.Value));
            Assert.All(seen.Data.Values, d => Assert.Equal(DataObject.VisibilityOptions.Public, d.Visibility));

            Lobby joined = await LobbyUtility.JoinGameLobby(seen.Id);
            // Joining returns the lobby with both host and member.
            Assert.Equal(2, joined.Players.Count);

            // A member's leaving removes only them; the host's leaving deletes the lobby.
            await LobbyUtility.LeaveLobby(joined);
            Lobby afterMember = Assert.Single(await LobbyUtility.ListLobbies());
            // Only the member leaves, so the lobby stays with the host alone.
            Assert.Equal(new[] { hostId }, afterMember.Players.Select(p => p.Id));

            // The host signs in again to leave, which deletes the lobby.
            SignInAs(hostId);
            await LobbyUtility.LeaveLobby(hosted);
            Assert.Empty(await LobbyUtility.ListLobbies());
        }
    }
}
