/*
 * Checks the networked round flow and its scoring by loading the Match scene through the base
 * class's StartMatch and stepping the engine frame by frame with StepUntil until synced values
 * change. The round tests read state from ServerTime, PlayerNetworkData, SpawnManager and
 * TeamManager, along with the text shown in the UI, in the order the match runs: loadout phase,
 * lifelines, planes, start countdown, round clock, game over. The ranking test works on plain
 * score entries with no scene. Tests that attach a log handler remove it again in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using Host.Scenes;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Jobs
{
    using Engine = UnityEngine.StandIn.Engine;
    using static JobScene;

    /// <summary>
    /// Job G18: the networked round flow (loadout phase, lifelines, countdown, round clock, game
    /// over) and its scoring, then the rules it rests on.
    /// </summary>
    [Collection("Engine")]
    public class MatchRoundTests : MatchTestBase
    {
        /// <summary>
        /// Builds match settings that differ from the scene defaults only in the time limit, which
        /// is given in minutes. For example, Minutes(1) gives a one-minute round, whose clock reads
        /// 0:59 just after the start.
        /// </summary>
        private static MatchSettings Minutes(int timeLimit)
        {
            // MatchSettings is a value type, since the base class takes it as MatchSettings?, so
            // this is a copy and DefaultSettings stays unchanged for the other tests.
            MatchSettings settings = MatchScene.DefaultSettings;
            settings.timeLimit = timeLimit;
            return settings;
        }

        [Fact]
        public void LoadoutPhaseEndsWhenAllAreReady_TheRoundClockRunsToGameOver_AndScoresAreRanked()
        {
            // A one-minute limit keeps the wait for game over within the 65-second step budget
            // further down.
            StartMatch(Minutes(1));
            Assert.StartsWith("Select Your Loadouts: ", Text("Loadout Timer"));
            // The double spaces are part of the row text, and the comparison is exact.
            Assert.Equal("Guest  choosing...  ", Text("Teammate Row(Clone)"));
            float phaseEnd = ServerTime.LoadoutPhaseEndTime.Value;

            PickOwnedPlaneAndReady();
            Assert.True(LocalPlayer.IsReady.Value);
            Assert.Equal("VXN-09", LocalPlayer.SelectedLoadout.Value.planeModel.ToString());
            Assert.True(StepUntil(() => ServerTime.IsLoadoutPhaseOver.Value, 2f), "the phase did not end when everyone was ready");
            // The phase ended at least 10 seconds before its scheduled end, which shows that
            // readiness ended it rather than the timer.
            Assert.True(NetworkManager.Singleton.ServerTime.TimeAsFloat < phaseEnd - 10f);

            // Lifelines first (two a team), then the planes, then the start countdown.
            Assert.True(StepUntil(() => ServerTime.IsRoundStarted.Value, 5f));
            // Two lifelines for each of the two teams makes four.
            Assert.Equal(4, SpawnManager.Instance.activeLifelines.Count);
            Assert.Equal(2, SpawnManager.Instance.activeLifelines.Count(l => l.EntityTeam == Team.Red));
            // One player plus five bots fill three planes a team.
            Assert.Equal(6, SpawnManager.Instance.activeControllers.Count);
            // One more frame lets the countdown text be drawn.
            Engine.Step();
            Assert.StartsWith("Starting in ", Text("Start Countdown"));

            RunToRoundStart();
            Assert.Null(UIDriver.Find("Loading Panel"));
            // After 60 seconds with about 0.2 seconds gone, 59.8 seconds are left and the display
            // shows 0:59, so it rounds down.
            Assert.Equal("0:59", Text("Time Left"));

            var gameOver = ServerTime.GetComponent<GameOverManager>();
            Assert.True(StepUntil(() => gameOver.IsGameOver.Value, 65f), "the round clock never ended the game");
            Engine.Step();
            Assert.Equal("0:00", Text("Time Left"));
            // Game over also clears the round-started flag.
            Assert.False(ServerTime.IsRoundStarted.Value);

            // The scoreboard ranks the planes by kills, then damage, from TeamManager's entries.
            List<PlayerScoreEntry> entries = TeamManager.Instance.scoreEntries;
            Assert.Contains(entries, e => e.kills > 0);
            // Blank lines are dropped, so there is one row per plane.
            string[] rows = Text("Scoreboard").Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(6, rows.Length);
            // The expected order is rebuilt with the same sort helpers: kills first, then damage
            // done to break ties.
            var ranked = entries.OrderByKeyDesc(PlayerScoreSortKey.Kills).ThenByKeyDesc(PlayerScoreSortKey.DamageDone).ToList();
            // Score entries hold controller ids, and this maps them to the plane names shown in
            // the rows.
            var names = SpawnManager.Instance.activeControllers.ToDictionary(c => c.NetworkObjectId, c => c.name);
            for (int i = 0; i < ranked.Count; i++)
                Assert.StartsWith($"{i + 1}. {names[ranked[i].controllerId]} (", rows[i]);

            var kills = new Dictionary<Team, int>();
            foreach (Controller c in SpawnManager.Instance.activeControllers)
                kills[c.EntityTeam] = kills.GetValueOrDefault(c.EntityTeam) + entries.First(e => e.controllerId == c.NetworkObjectId).kills;
            // For example, Red 3 and Blue 2 gives "Red Team Wins!", while equal totals give
            // "Draw!".
            string expected = kills[Team.Red] == kills[Team.Blue] ? "Draw!" : $"{(kills[Team.Red] > kills[Team.Blue] ? Team.Red : Team.Blue)} Team Wins!";
            Assert.Equal(expected, Text("Result"));
        }

        [Fact]
        public void ScoreEntriesSortDescendingByEachKey_ThenBySecondKey_AndListSortBreaksTiesByControllerId()
        {
            // The entries are listed in the order a, b, c, with ids 3, 1, 2, so any tie that keeps
            // input order puts id 3 before id 1 or id 2.
            var a = new PlayerScoreEntry(3) { kills = 2, assists = 1, deaths = 4, damageDone = 50, damageReceived = 10, healingDone = 0, healingReceived = 7, lifelinesDestroyed = 1 };
            var b = new PlayerScoreEntry(1) { kills = 5, assists = 3, deaths = 1, damageDone = 50, damageReceived = 30, healingDone = 9, healingReceived = 0, lifelinesDestroyed = 0 };
            var c = new PlayerScoreEntry(2) { kills = 2, assists = 0, deaths = 2, damageDone = 90, damageReceived = 20, healingDone = 4, healingReceived = 3, lifelinesDestroyed = 2 };
            var entries = new List<PlayerScoreEntry> { a, b, c };

            ulong[] Order(PlayerScoreSortKey key) => entries.OrderByKeyDesc(key).Select(e => e.controllerId).ToArray();
            // Kills are 5, 2 and 2: id 1 leads, and the tie between a and c keeps the input order
            // (3 before 2), so OrderByKeyDesc is stable.
            Assert.Equal(new ulong[] { 1, 3, 2 }, Order(PlayerScoreSortKey.Kills));
            Assert.Equal(new ulong[] { 1, 3, 2 }, Order(PlayerScoreSortKey.Assists));
            Assert.Equal(new ulong[] { 3, 2, 1 }, Order(PlayerScoreSortKey.Deaths));
            // Damage done is 90, 50 and 50: id 2 leads, then a (id 3) before b (id 1) by input
            // order.
            Assert.Equal(new ulong[] { 2, 3, 1 }, Order(PlayerScoreSortKey.DamageDone));
            Assert.Equal(new ulong[] { 1, 2, 3 }, Order(PlayerScoreSortKey.DamageReceived));
            Assert.Equal(new ulong[] { 1, 2, 3 }, Order(PlayerScoreSortKey.HealingDone));
            Assert.Equal(new ulong[] { 3, 2, 1 }, Order(PlayerScoreSortKey.HealingReceived));
            Assert.Equal(new ulong[] { 2, 3, 1 }, Order(PlayerScoreSortKey.LifelinesDestroyed));

            // Kills tie between 3 and 2: the second key decides.
            Assert.Equal(new ulong[] { 1, 2, 3 }, entries.OrderByKeyDesc(PlayerScoreSortKey.Kills).ThenByKeyDesc(PlayerScoreSortKey.DamageDone).Select(e => e.controllerId));
            // Kills tie between a and c, and a has 4 deaths against c's 2, so id 3 comes first.
            Assert.Equal(new ulong[] { 1, 3, 2 }, entries.OrderByKeyDesc(PlayerScoreSortKey.Kills).ThenByKeyDesc(PlayerScoreSortKey.Deaths).Select(e => e.controllerId));

            // In-place sort: a tie keeps the lower controller id first.
            entries.SortByKeyDesc(PlayerScoreSortKey.DamageDone);
            // 90 first, then the 50s tie between ids 3 and 1, and the in-place sort puts id 1
            // first.
            Assert.Equal(new ulong[] { 2, 1, 3 }, entries.Select(e => e.controllerId));
            entries.SortByKeyDesc(PlayerScoreSortKey.Kills);
            // The kills tie between ids 3 and 2 now puts id 2 first, the opposite of the stable
            // LINQ order above.
            Assert.Equal(new ulong[] { 1, 2, 3 }, entries.Select(e => e.controllerId));
        }

        [Fact]
        public void RoundClockWarnsAtOneMinute_ThirtySeconds_AndTenSeconds()
        {
            // A two-minute limit lets all three warnings occur in order.
            StartMatch(Minutes(2));
            PickOwnedPlaneAndReady();
            RunToRoundStart();
            ServerTime clock = ServerTime;
            // This list keeps filling as clips play, so each later assertion sees every clip
            // played so far.
            List<AudioClip> played = clock.audioSource.m_OneShots;
            TMP_Text time = UIDriver.Find("Time Left").GetComponent<TMP_Text>();
            // Seconds left on the 120-second round, measured from the synced round start on server
            // time.
            float Left() => 120f - (NetworkManager.Singleton.ServerTime.TimeAsFloat - clock.RoundStartTime.Value);

            // The full minutes at the start are no warning.
            Assert.True(StepUntil(() => Left() <= 61f, 60f));
            // Crossing the start of the round must not count as the one-minute mark.
            Assert.Empty(played);
            Assert.Equal(Color.white, time.color);

            // Stopping at 58 rather than 60 gives the warning a few frames to fire after the mark
            // is crossed.
            Assert.True(StepUntil(() => Left() <= 58f, 5f));
            Assert.Equal(new[] { clock.oneMinuteClip }, played);

            Assert.True(StepUntil(() => Left() <= 31f, 30f));
            Assert.DoesNotContain(clock.thirtySecondClip, played);
            Assert.True(StepUntil(() => Left() <= 28f, 5f));
            Assert.Equal(new[] { clock.oneMinuteClip, clock.thirtySecondClip }, played);
            // Shortly after thirty seconds the text colour changes away from white.
            Assert.True(StepUntil(() => time.color != Color.white, 1f), "the clock did not flash");

            Assert.True(StepUntil(() => Left() <= 9f, 25f));
            Assert.Equal(new[] { clock.oneMinuteClip, clock.thirtySecondClip, clock.tenSecondClip }, played);
            // Under ten seconds the text is red and the timer visual has turned.
            Assert.Equal(Color.red, time.color);
            Assert.NotEqual(Quaternion.identity, clock.timerVisual.transform.localRotation);
        }

        [Fact]
        public void AJoiningClientIsAssignedATeam_ThePhaseWaitsForItsReady_AndItsLeavingIsReported()
        {
            var log = new List<string>();
            void OnLog(string message, string stack, LogType type) => log.Add(message);
            Application.logMessageReceived += OnLog;
            try
            {
                StartMatch();
                // Returns the new client's id, which is used below in the log lines and the
                // plane's name.
                ulong remote = NetworkDriver.ConnectClient();
                Engine.Step();
                Assert.Contains($"Client {remote} connected.", log);
                PlayerNetworkData joined = PlayerDataUtility.GetPlayerDataFromClientId(remote);
                // The second player is put on the Blue team.
                Assert.Equal(Team.Blue, joined.PlayerTeam.Value);
                Assert.Equal(2, PlayerDataUtility.GetAllPlayerNetworkData().Count());

                // Only the local player is ready: the phase runs to its end and fills the other loadout.
                float phaseEnd = ServerTime.LoadoutPhaseEndTime.Value;
                PickOwnedPlaneAndReady();
                // Two seconds later the phase still runs, because the remote client never readies.
                Step(2f);
                Assert.False(ServerTime.IsLoadoutPhaseOver.Value);
                Assert.True(StepUntil(() => ServerTime.IsLoadoutPhaseOver.Value, 25f));
                Assert.True(NetworkManager.Singleton.ServerTime.TimeAsFloat >= phaseEnd);
                // The end of the phase filled in a loadout for the client that picked nothing.
                Assert.False(joined.SelectedLoadout.Value.IsNull);

                // Two players, so four bots; the remote client's plane is its own.
                Assert.True(StepUntil(() => SpawnManager.Instance.activeControllers.Count == 6, 5f));
                // A remote player's plane is named after its client id.
                Controller remotePlane = Plane($"Player {remote}");
                Assert.Equal(remote, remotePlane.OwnerClientId);
                Assert.Equal(4, SpawnManager.Instance.activeControllers.Count(c => c is BotController));

                Assert.True(NetworkDriver.DisconnectClient(remote));
                Engine.Step();
                Assert.Contains($"Client {remote} disconnected.", log);
                Assert.Contains($"[Feed] Player {remote} left the match", log);
                // The destroyed plane converts to false through Unity's object check.
                Assert.False(remotePlane);
                Assert.Single(PlayerDataUtility.GetAllPlayerNetworkData());
                // The filter skips the destroyed plane: six minus the one that left, and no bot
                // takes its place.
                Assert.Equal(5, SpawnManager.Instance.activeControllers.Count(c => c));
            }
            finally
            {
                Application.logMessageReceived -= OnLog;
            }
        }

        [Fact]
        public void LoadoutPhaseRunsToItsEndWithoutReady_ThenMissingLoadoutsGetTheDefault()
        {
            // Ready without a plane is refused; a picked plane stays the pick when time runs out.
            StartMatch();
            // The click on Ready comes before any plane is picked, so it is refused, and picking a
            // plane afterwards does not ready the player.
            Assert.True(UIDriver.Click("Ready Button"));
            Assert.True(UIDriver.Click("Plane Card(Clone)[3]"));
            Engine.Step();
            Assert.False(LocalPlayer.IsReady.Value);
            float phaseEnd = ServerTime.LoadoutPhaseEndTime.Value;
            Assert.True(StepUntil(() => ServerTime.IsLoadoutPhaseOver.Value, 25f));
            Assert.True(NetworkManager.Singleton.ServerTime.TimeAsFloat >= phaseEnd);
            Assert.Equal("VXN-09", LocalPlayer.SelectedLoadout.Value.planeModel.ToString());
            // The timer text switches to the confirmation once time runs out.
            Assert.Equal("Loadouts confirmed! Waiting for Server...", ServerTime.loadoutTimerText.text);

            // A player who picked nothing (an unowned plane's card does not count) flies the default,
            // the first plane the player owns.
            StartMatch();
            // Card 0 is a plane the new player does not own, so clicking it leaves the loadout
            // empty.
            Assert.True(UIDriver.Click("Plane Card(Clone)[0]"));
            Assert.True(LocalPlayer.SelectedLoadout.Value.IsNull);
            Assert.True(StepUntil(() => ServerTime.IsLoadoutPhaseOver.Value, 25f));
            LoadoutData loadout = LocalPlayer.SelectedLoadout.Value;
            // The default loadout is the first plane the player owns, here VXN-09.
            Assert.Equal(LoadoutItemSelectionManager.CreateDefaultLoadout().planeModel, loadout.planeModel);
            Assert.Equal("VXN-09", loadout.planeModel.ToString());
            Assert.True(StepUntil(() => SpawnManager.Instance.activeControllers.Count == 6, 5f));
            Assert.Equal("VXN-09", Plane("Guest").GetComponent<PlaneStatsHandler>().planeData.codename);
        }
    }
}
