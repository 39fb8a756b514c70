using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Host.Content;
using Host.Scenes;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs
{
    // Inside Game.Tests the name Engine is a test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;

    /// <summary>
    /// Job G14: the demo flight, an offline team match of the player and bots around four lifelines
    /// with shields; then the rules it rests on: nav paths around blocked cells, how a bot picks its
    /// target and its weapon, and the kill feed's streak lines.
    /// </summary>
    [Collection("Engine")]
    public class DemoFlightTests : IDisposable
    {
        private readonly JobScene scene = JobScene.Offline("demoflight-test-", createDataDir: false);

        public void Dispose() => scene.Dispose();

        private static IEnumerable<string> FeedLines()
            => UnityEngine.Object.FindObjectsByType<FeedMessage>(FindObjectsSortMode.InstanceID)
                .Where(m => m.gameObject.activeInHierarchy)
                .Select(m => string.Join(" ", m.GetComponentsInChildren<TMP_Text>(false).Select(t => t.text).Where(t => t.Length > 0)));

        [Fact]
        public void DemoFlight_TeamsTakeTheirLifelinesAndBotsFlyAcrossTheNavMap()
        {
            JobScene.Load(DemoFlightScene.Name);
            var feed = new HashSet<string>();
            for (int i = 0; i < 90; i++)   // 1.5 s: the manager sets up teams, places everyone, opens the match
            {
                Engine.Step();
                feed.UnionWith(FeedLines());
            }

            var manager = UnityEngine.Object.FindAnyObjectByType<DemoFlightSceneManager>();
            var pathfinder = UnityEngine.Object.FindAnyObjectByType<NavMapPathfinder>();
            Assert.False(manager.loadingScreenPanel.activeSelf);
            Assert.Equal(16, manager.activeControllers.Count);
            Assert.All(manager.activeControllers, c => Assert.NotEqual(Team.Undefined, c.Team));
            Assert.Equal(4, manager.activeLifelines.Count);
            Assert.Equal(4, manager.activeLifelines.Select(l => l.Team).Distinct().Count());
            Assert.All(manager.activeLifelines, l => Assert.True(l.ShieldIsActive));
            Assert.Contains("Player joined the match", feed);
            Assert.Contains("Kestrel joined the match", feed);
            // The player has the controls; the battery has sent a salvo after the player's plane.
            Assert.True(manager.selectedPlayerPlane.MovementEnabled);
            Assert.Contains(manager.activeMissiles, m => m.WeaponKey == "HSM-84" && m.Owner == null && m.target == manager.selectedPlayerPlane.transform);

            // Each bot sets off from its team's lifeline on a node of the nav map...
            var bots = manager.activeControllers.OfType<TestBotController>().ToList();
            var start = new Dictionary<TestBotController, (Vector3 position, int node)>();
            foreach (TestBotController bot in bots)
            {
                Assert.True(pathfinder.TryLocateNode(bot.transform.position, -1, out int node), bot.name + " starts off the nav map");
                start[bot] = (bot.transform.position, node);
            }

            Engine.Run(6f);

            // ...and flies on across it to other nodes (a bot shot down meanwhile is waiting to respawn).
            int travelled = bots.Count(bot =>
                bot.gameObject.activeSelf
                && Vector3.Distance(start[bot].position, bot.transform.position) > 60f
                && pathfinder.TryLocateNode(bot.transform.position, -1, out int node)
                && node != start[bot].node);
            Assert.True(travelled >= bots.Count * 2 / 3, $"{travelled} of {bots.Count} bots flew across the nav map");
        }

        // ---------------------------------------------------------------- nav map

        private static NavMapPathfinder Pathfinder(int sizeX, int sizeZ, float cell, Func<int, int, CellStatus> status)
        {
            var nodes = new List<NavNode>();
            for (int x = 0; x < sizeX; x++)
                for (int z = 0; z < sizeZ; z++)
                    nodes.Add(new NavNode
                    {
                        id = nodes.Count,
                        position = new Vector3((x + 0.5f) * cell, cell * 0.5f, (z + 0.5f) * cell),
                        gridCoord = new Vector3Int(x, 0, z),
                        status = (byte)status(x, z),
                        childStartIndex = -1,
                    });
            var asset = ScriptableObject.CreateInstance<NavMapAsset>();
            asset.centre = new Vector3(sizeX * cell * 0.5f, cell * 0.5f, sizeZ * cell * 0.5f);
            asset.size = new Vector3(sizeX * cell, cell, sizeZ * cell);
            asset.layers = new[] { new NavMapAsset.LodLayer { cellSize = cell, dimensions = new Vector3Int(sizeX, 1, sizeZ), nodes = nodes.ToArray() } };
            var pathfinder = new GameObject("Nav").AddComponent<NavMapPathfinder>();
            pathfinder.NavMapAsset = asset;
            return pathfinder;
        }

        [Fact]
        public void NavMapPathfinder_PathsAroundBlockedCellsThroughTheMixedGap()
        {
            // 5 × 3 cells of 10 m; a wall at x = 2, Blocked at z = 0 and 1, partly open (Mixed) at z = 2.
            NavMapPathfinder pathfinder = Pathfinder(5, 3, 10f,
                (x, z) => x != 2 ? CellStatus.Free : z == 2 ? CellStatus.Mixed : CellStatus.Blocked);

            var path = new List<Vector3>();
            Assert.True(pathfinder.TryFindPath(new Vector3(5f, 5f, 5f), new Vector3(45f, 5f, 5f), path));

            Assert.Equal(new Vector3(5f, 5f, 5f), path[0]);
            Assert.Equal(new Vector3(45f, 5f, 5f), path[path.Count - 1]);
            Assert.Contains(new Vector3(25f, 5f, 25f), path);                            // through the gap
            Assert.DoesNotContain(path, p => p.x > 20f && p.x < 30f && p.z < 20f);        // never a blocked cell
            for (int i = 1; i < path.Count; i++)
                Assert.True(Vector3.Distance(path[i - 1], path[i]) <= 10.01f, "steps go cell to neighbouring cell");

            // A blocked cell is no place to start from; with the gap closed there is no way across.
            Assert.False(pathfinder.TryLocateNode(new Vector3(25f, 5f, 5f), -1, out _));
            NavMapPathfinder walled = Pathfinder(5, 3, 10f, (x, z) => x == 2 ? CellStatus.Blocked : CellStatus.Free);
            Assert.False(walled.TryFindPath(new Vector3(5f, 5f, 5f), new Vector3(45f, 5f, 5f), path));
        }

        [Fact]
        public void NavMapPathfinder_LocatesAndPathsIntoACoarseCellWithNoFineCellsBeneath()
        {
            // Layer 1 has two 20 m cells: the first split into eight 10 m cells of layer 0, the second a leaf of its own.
            var fine = new List<NavNode>();
            for (int x = 0; x < 2; x++)
                for (int y = 0; y < 2; y++)
                    for (int z = 0; z < 2; z++)
                        fine.Add(new NavNode { id = fine.Count, position = new Vector3(x * 10f + 5f, y * 10f + 5f, z * 10f + 5f), gridCoord = new Vector3Int(x, y, z), status = (byte)CellStatus.Free, childStartIndex = -1 });
            var coarse = new[]
            {
                new NavNode { id = 0, position = new Vector3(10f, 10f, 10f), gridCoord = Vector3Int.zero, status = (byte)CellStatus.Free, hasChildren = true, childStartIndex = 0, childCount = 8 },
                new NavNode { id = 1, position = new Vector3(30f, 10f, 10f), gridCoord = new Vector3Int(1, 0, 0), status = (byte)CellStatus.Free, childStartIndex = -1 },
            };
            var asset = ScriptableObject.CreateInstance<NavMapAsset>();
            asset.centre = new Vector3(20f, 10f, 10f);
            asset.size = new Vector3(40f, 20f, 20f);
            asset.layers = new[]
            {
                new NavMapAsset.LodLayer { cellSize = 10f, dimensions = new Vector3Int(4, 2, 2), nodes = fine.ToArray() },
                new NavMapAsset.LodLayer { cellSize = 20f, dimensions = new Vector3Int(2, 1, 1), nodes = coarse },
            };
            var pathfinder = new GameObject("Nav").AddComponent<NavMapPathfinder>();
            pathfinder.NavMapAsset = asset;

            Assert.True(pathfinder.TryLocateNode(new Vector3(35f, 12f, 8f), -1, out int leaf), "a point in the coarse leaf has no node");
            Assert.True(pathfinder.TryGetAggregatedNode(leaf, out NavNode node, out _, out _, out int layer, out _));
            Assert.Equal((1, new Vector3(30f, 10f, 10f)), (layer, node.position));
            var path = new List<Vector3>();
            Assert.True(pathfinder.TryFindPath(new Vector3(5f, 5f, 5f), new Vector3(35f, 12f, 8f), path));
            Assert.Contains(new Vector3(30f, 10f, 10f), path);
        }

        // ---------------------------------------------------------------- bots

        /// <summary>A bot of the demo flight at <paramref name="position"/>, facing +z.</summary>
        private static TestBotController Bot(string name, Vector3 position, Team team)
        {
            GameObject go = DemoFlightScene.BuildPlane(PlaneContent.Plane("BRN-77"), name, typeof(TestBotController));
            go.transform.position = position;
            var bot = go.GetComponent<TestBotController>();
            bot.botName = name;
            bot.Team = team;
            bot.Set("accuracyRate", 1f);
            return bot;
        }

        private static TestHealthComponent PickedTarget(TestBotController hunter)
        {
            Assert.True(hunter.TryGetTarget(out _, out TestHealthComponent target));
            return target;
        }

        [Fact]
        public void BotTargetScoring_NearerAndFiringEnemiesFirst_DeadSkipped_BeyondRangeHealthAndLifelinesDecide()
        {
            SceneHost.Setup();
            // Each case has its own hunter, 10 km from the next, with its own enemies around it.
            var hunters = new List<TestBotController>();
            var enemies = new Dictionary<string, TestBotController>();
            TestLifeline lifeline = null;
            Engine.Batch(() =>
            {
                for (int c = 0; c < 5; c++)
                    hunters.Add(Bot("Hunter " + c, new Vector3(c * 10000f, 300f, 0f), Team.Blue));
                void Enemy(string n, int c, float z) => enemies[n] = Bot(n, new Vector3(c * 10000f, 300f, z), Team.Red);
                Enemy("Near", 0, 190f); Enemy("Far", 0, 300f);
                Enemy("Idle", 1, 190f); Enemy("Firing", 1, 200f);
                Enemy("Dead", 2, 50f); Enemy("Alive", 2, 300f);
                Enemy("Whole", 3, 600f); Enemy("Damaged", 3, 700f);
                Enemy("Plane", 4, 600f);
                lifeline = DemoFlightScene.BuildLifeline(1, new Vector2(4 * 10000f, 800f));
            });
            Engine.Step();   // everyone starts

            foreach (TestBotController enemy in enemies.Values)
            {
                // Enemies hold still; only what the cases set about them changes.
                enemy.enabled = false;
                enemy.GetComponent<Rigidbody>().isKinematic = true;
                enemy.GetComponent<Rigidbody>().linearVelocity = Vector3.zero;
            }
            lifeline.AssignTeam(Team.Red, Color.red);
            enemies["Firing"].WeaponHandler.OnStartFiringWeapon();
            enemies["Dead"].HealthComponent.Die();
            enemies["Damaged"].HealthComponent.ModifyHealth(HealthModificationType.Damage, 50, Vector3.negativeInfinity);
            Assert.True(enemies["Firing"].WeaponHandler.IsFiringWeapon);

            TestLifeline[] none = Array.Empty<TestLifeline>();
            hunters[0].AssignEnemyTargets(new TestController[] { enemies["Far"], enemies["Near"] }, none, none);
            hunters[1].AssignEnemyTargets(new TestController[] { enemies["Idle"], enemies["Firing"] }, none, none);
            hunters[2].AssignEnemyTargets(new TestController[] { enemies["Dead"], enemies["Alive"] }, none, none);
            hunters[3].AssignEnemyTargets(new TestController[] { enemies["Whole"], enemies["Damaged"] }, none, none);
            hunters[4].AssignEnemyTargets(new TestController[] { enemies["Plane"] }, new[] { lifeline }, none);
            Engine.Step();   // with no target yet, each hunter scans at once

            Assert.Same(enemies["Near"].HealthComponent, PickedTarget(hunters[0]));     // nearer of two idle enemies
            Assert.Same(enemies["Firing"].HealthComponent, PickedTarget(hunters[1]));   // a firing enemy outranks a slightly nearer idle one
            Assert.Same(enemies["Alive"].HealthComponent, PickedTarget(hunters[2]));    // the dead are skipped however near
            Assert.Same(enemies["Damaged"].HealthComponent, PickedTarget(hunters[3]));  // past the distance cap the weaker enemy wins
            Assert.Same(lifeline.HealthComponent, PickedTarget(hunters[4]));            // and a lifeline outranks an idle plane
        }

        [Fact]
        public void BotWeaponChoice_InsideTheTargetLifelinesShield_KeepsAWeaponThatScoresAboutTheSame()
        {
            SceneHost.Setup();
            TestBotController bot = null;
            TestLifeline lifeline = null;
            Engine.Batch(() =>
            {
                lifeline = DemoFlightScene.BuildLifeline(1, new Vector2(0f, 0f));
                bot = Bot("Raider", new Vector3(0f, DemoFlightScene.LifelineHeight, -150f), Team.Blue);
                // Autocannon in hand, a light machine gun beside it: at 100–150 m they score within a hair.
                TestWeapon cannon = bot.GetComponentsInChildren<TestWeapon>(true).Single(w => w.weaponData.modelName == "AC-20");
                TestWeapon lmg = TestWeapons.Add(bot.gameObject, WeaponContent.Weapon("LMG-7"));
                bot.GetComponent<TestWeaponHandler>().Set("startingWeapons", new List<TestWeapon> { cannon, lmg });
            });
            Engine.Step();
            lifeline.AssignTeam(Team.Red, Color.red);
            bot.AssignEnemyTargets(Array.Empty<TestController>(), new[] { lifeline }, Array.Empty<TestLifeline>());

            Engine.Run(2f);   // weapon evaluation runs every second

            Assert.True(lifeline.ShieldIsActive);
            Assert.Same(lifeline.shield, bot.ShieldCurrentlyInside);
            Assert.Same(lifeline.HealthComponent, PickedTarget(bot));
            Assert.Equal("AC-20", bot.WeaponHandler.SelectedWeapon.weaponData.modelName);
        }

        // ---------------------------------------------------------------- kill feed

        [Fact]
        public void KillFeed_StreakLinesCountKillsWithinTheResetTime()
        {
            SceneHost.Setup();
            OfflineMessageFeedManager feed = null;
            Engine.Batch(() => feed = DemoFlightScene.BuildFeed(new GameObject("UI"), null));
            Engine.FrameTime = 0.1f;
            var lines = new List<string>();
            void Look()
            {
                // A message pops in from alpha 0 when it shows, in the order the feed queued it.
                foreach (FeedMessage m in UnityEngine.Object.FindObjectsByType<FeedMessage>(FindObjectsSortMode.InstanceID))
                    if (m.gameObject.activeInHierarchy && m.GetComponent<CanvasGroup>().alpha == 0f)
                        lines.Add(string.Join(" ", m.GetComponentsInChildren<TMP_Text>(false).Select(t => t.text).Where(t => t.Length > 0)));
            }
            void Run(float seconds)
            {
                for (int i = 0; i < Mathf.RoundToInt(seconds / Engine.FrameTime); i++)
                {
                    Engine.Step();
                    Look();
                }
            }
            void Kill(string killer, string victim)
            {
                feed.ShowKillMessage(killer, Team.Blue, victim, Team.Red, null);
                Look();
            }

            Run(0.2f);
            for (int k = 1; k <= 7; k++)
            {
                Kill("Viper", "Bot " + k);
                Run(1f);
            }
            Kill("Orca", "Viper");        // another killer: a first kill of his own
            Run(12f);
            Kill("Viper", "Bot 8");       // more than 10 s after the last: the count starts again
            Run(1f);
            Kill("Viper", "Bot 9");
            Run(8f);

            var streaks = lines.Where(l => !l.Contains("Bot ") && !l.StartsWith("Orca")).ToList();
            Assert.Equal(new[]
            {
                "Viper scored a DOUBLE KILL!",
                "Viper scored a TRIPLE KILL!",
                "Viper is on a RAMPAGE!",
                "Viper is UNSTOPPABLE!",
                "Viper is GODLIKE!",
                "Viper is on a 7-kill streak!",
                "Viper scored a DOUBLE KILL!",
            }, streaks);
            Assert.Contains("Viper Bot 1", lines);
            Assert.Contains("Orca Viper", lines);
            Assert.Contains("Viper Bot 9", lines);
            Assert.Equal(10, lines.Count(l => l.Contains("Bot ") || l.StartsWith("Orca")));
        }
    }
}
