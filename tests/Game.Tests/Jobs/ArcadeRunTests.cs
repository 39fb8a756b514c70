using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Host.Content;
using Host.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs
{
    // Inside Game.Tests the name Engine is a test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;

    /// <summary>
    /// The arcade scene as the host starts it, and a pilot's hands on the stick and buttons.
    /// </summary>
    internal static class ArcadeRun
    {
        /// <summary>Loads ArcadeBattleScene with the scene's own level, or <paramref name="level"/> picked as the level select picks it.</summary>
        public static ArcadeSceneManager Load(Func<ArcadeLevelData> level = null)
        {
            SceneHost.Setup();
            SelectionCache.SelectedLevelData = level?.Invoke();
            SceneManager.LoadScene(ArcadeBattleScene.Name);
            Engine.Step();
            return UnityEngine.Object.FindAnyObjectByType<ArcadeSceneManager>();
        }

        public static ArcadeProgressionManager Progression(ArcadeSceneManager manager) =>
            (ArcadeProgressionManager)Wire.Get(manager, "progressionManager");

        public static bool StepUntil(Func<bool> done, int maxFrames) => JobScene.StepUntil(done, maxFrames);

        /// <summary>Forgets the level and progress a run picked, and with <paramref name="andPlane"/> the plane too.</summary>
        public static void ClearSelection(bool andPlane)
        {
            SelectionCache.SelectedLevelData = null;
            if (andPlane) SelectionCache.SelectedPlaneData = null;
            SelectionCache.ProgressSaveData = null;
        }

        public static bool Flying(TestPlayerController player) => player.gameObject.activeInHierarchy && player.MovementEnabled;

        /// <summary>Full throttle (a fresh press: a revived plane listens anew) and, if asked, the trigger held.</summary>
        public static void Throttle(bool fire = false)
        {
            InputDriver.Release("Base/ThrottleUp");
            InputDriver.Press("Base/ThrottleUp");
            if (!fire) return;
            InputDriver.Release("Base/FirePrimary");
            InputDriver.Press("Base/FirePrimary");
        }

        /// <summary>One frame of a pilot turning the nose onto <paramref name="target"/>: stick by the angle off the nose, eased by the turn rate.</summary>
        public static void SteerTowards(TestPlayerController player, Vector3 target)
        {
            Transform t = player.transform;
            Vector3 local = t.InverseTransformPoint(target);
            Vector3 turn = t.InverseTransformDirection(player.PlaneRigidbody.angularVelocity);
            float yaw = Mathf.Atan2(local.x, local.z), pitch = Mathf.Atan2(local.y, local.z);
            InputDriver.Press("Base/PrimaryAxis", new Vector2(
                Mathf.Clamp(3f * yaw - 1.5f * turn.y, -1f, 1f),
                Mathf.Clamp(3f * pitch + 1.5f * turn.x, -1f, 1f)));
        }
    }

    /// <summary>
    /// Job G8, the arcade run in ArcadeBattleScene (build, countdown, fight, dodge, reach the cap,
    /// results, save), and the rules it rests on: seeded spawning, the path cell grid's claims,
    /// the run's score, and the enemies' rubber band and give-up.
    /// </summary>
    [Collection("Engine")]
    public class ArcadeRunTests : IDisposable
    {
        private readonly JobScene scene = JobScene.Offline("arcade-run-test-", createDataDir: true);

        private string dataDir => scene.DataDir;

        public ArcadeRunTests() => ArcadeRun.ClearSelection(andPlane: true);

        public void Dispose()
        {
            scene.Dispose();
            ArcadeRun.ClearSelection(andPlane: false);
        }

        [Fact]
        public void G8_TheRunFightsAndDodgesToTheCap_ShowsTheResults_AndSavesTheHighScoreAndUnlock()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            ArcadeProgressionManager progression = ArcadeRun.Progression(manager);
            TestPlayerController player = manager.player;

            // Loading, then the countdown, then the run.
            Assert.True(ArcadeRun.StepUntil(() => manager.CurrentRunPhase == RunPhase.TubeRun, 900));
            TubePathBuilder path = manager.pathBuilder;
            Assert.Equal(2, path.spawned.Count);
            Assert.True(path.HasCellGrid);
            Assert.All(path.spawned, s => Assert.Contains(s.meshColliderRefs, wall => wall.CompareTag("Environment")));
            Assert.All(path.spawned, s => Assert.NotEmpty(s.GetComponentsInChildren<PropPatchController>()));
            Assert.NotEmpty(manager.obstacleRoot.GetComponentsInChildren<ObstacleBehaviour>());
            Assert.NotEmpty(manager.ActiveEnemies);
            AerialAdCarrier carrier = Assert.Single(manager.aerialRoot.GetComponentsInChildren<AerialAdCarrier>());
            Assert.All(carrier.AdDisplays, banner => Assert.NotNull(banner.Profile));
            Assert.Equal("1-1", GameObject.Find("Level Id Text").GetComponent<TMP_Text>().text);

            // Fly it: full throttle, guns on, the nose on the nearest enemy ahead.
            ArcadeRun.Throttle(fire: true);
            Assert.True(ArcadeRun.StepUntil(() =>
            {
                ArcadeEnemyController next = manager.ActiveEnemies
                    .Where(e => e && player.transform.InverseTransformPoint(e.transform.position).z > 30f)
                    .OrderBy(e => player.transform.InverseTransformPoint(e.transform.position).z)
                    .FirstOrDefault();
                // Away from the walls, or with nothing to shoot, back along the tube.
                PathSegmentTracker tube = player.tracker;
                bool nearWall = tube.DistanceToPathSqr > 90f * 90f;
                ArcadeRun.SteerTowards(player, next != null && !nearWall ? next.transform.position : tube.ClosestPoint + tube.PathForward * 200f);
                return manager.CurrentRunPhase == RunPhase.Completed;
            }, 4000), $"the run reaches the level cap: {manager.CurrentRunPhase} at {player.transform.position} frame {Time.frameCount} kills {progression.CurrentKillScore} lives {player.HealthBar.LifeCount}");

            // The band window streamed the first segment out once the plane was well past it.
            Assert.False(path.spawned[0].gameObject.activeSelf);
            Assert.True(path.spawned[1].gameObject.activeSelf);
            Assert.True(progression.CurrentKillScore > 0, "enemies shot down");
            Assert.True(progression.CurrentDodgeScore > 0, "obstacles passed");
            Assert.Equal(0, progression.CrashCount);
            Assert.True(progression.CurrentTimeBonusScore > 0);
            Assert.Equal(progression.PerfectNoCrashBonusScore, progression.CurrentNoCrashBonusScore);

            // Results: the panel, the final score and its rank (five stars at half the perfect total).
            GameObject results = ((Transform)Wire.Get(progression, "gameOverPanel")).gameObject;
            Assert.True(results.activeSelf);
            int final = progression.CurrentFinalScore;
            Assert.Equal(final.ToString(), results.transform.Find("Final Score Text").GetComponent<TMP_Text>().text);
            int rank = 1 + Mathf.FloorToInt(4f * Mathf.Clamp01(final / (0.5f * progression.PerfectTotalWithBonuses)) + 0.0001f);
            var rankSprites = (Sprite[])Wire.Get(progression, "scoreRankSprites");
            Assert.Same(rankSprites[rank], ((Image)Wire.Get(progression, "scoreRankImage")).sprite);
            Assert.Contains(results.GetComponentsInChildren<ScorePanelImage>(), row => row.GetComponentsInChildren<TMP_Text>().Any(t => t.text.StartsWith("Skiff")));

            // arcade_progress.json: the high score and the next stage.
            Assert.True(File.Exists(Path.Combine(dataDir, "arcade_progress.json")));
            ArcadeProgressSaveData saved = ArcadeProgressSaveData.LoadOrCreate();
            Assert.Equal(final, saved.GetHighScore("1-1"));
            Assert.Equal(2, saved.GetMaxUnlockedStage("1", 0));
        }

        private static List<string> Layout(ArcadeSceneManager manager)
        {
            var layout = new List<string>();
            foreach (ObstacleBehaviour o in manager.obstacleRoot.GetComponentsInChildren<ObstacleBehaviour>(true))
                layout.Add($"obstacle {o.CellCoord.bandIndex}/{o.CellCoord.laneIndex} {o.transform.position} {o.transform.rotation.eulerAngles}");
            foreach (ArcadeEnemyController e in manager.enemyRoot.GetComponentsInChildren<ArcadeEnemyController>(true))
                layout.Add($"enemy {e.Archetype.ModelName} {e.CurrentLaneIndex} {e.transform.position}");
            foreach (AerialAdCarrier a in manager.aerialRoot.GetComponentsInChildren<AerialAdCarrier>(true))
                layout.Add($"carrier {a.CurrentBandIndex} {string.Join(",", a.AdDisplays.Select(b => b.Profile.name))}");
            return layout;
        }

        [Fact]
        public void Spawning_RepeatsForTheSameSeed_ChangesWithTheSeed_AndEachObstacleHoldsItsCell()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            Assert.True(ArcadeRun.StepUntil(() => manager.CurrentRunPhase == RunPhase.TubeRun, 900));
            List<string> first = Layout(manager);
            Assert.Contains(first, l => l.StartsWith("obstacle"));
            Assert.Contains(first, l => l.StartsWith("enemy"));

            // Each obstacle claims its cell in the path grid, one owner per cell.
            PathCellGrid grid = manager.pathBuilder.CellGrid;
            ObstacleBehaviour[] obstacles = manager.obstacleRoot.GetComponentsInChildren<ObstacleBehaviour>();
            Assert.Equal(obstacles.Length, obstacles.Select(o => o.CellCoord.ToFlatIndex(grid.BandCount)).Distinct().Count());
            foreach (ObstacleBehaviour o in obstacles)
            {
                Assert.Equal(o.GetEntityId(), grid.GetCellStateRef(o.CellCoord).occupancyOwnerId);
                Assert.False(grid.IsAreaAvailable(o.CellCoord, CellFootprint.SingleCell));
            }
            // A destroyed obstacle gives its cell back.
            ObstacleBehaviour gone = obstacles[0];
            PathCellCoord freed = gone.CellCoord;
            UnityEngine.Object.Destroy(gone.gameObject);
            Engine.Step();
            Assert.True(grid.IsAreaAvailable(freed, CellFootprint.SingleCell));

            // The same level again lays out the same; another seed lays out otherwise.
            manager = ArcadeRun.Load();
            Assert.True(ArcadeRun.StepUntil(() => manager.CurrentRunPhase == RunPhase.TubeRun, 900));
            Assert.Equal(first, Layout(manager));

            manager = ArcadeRun.Load(() =>
            {
                ArcadeLevelData reseeded = UnityEngine.Object.Instantiate(ArcadeContent.Level("1-1"));
                reseeded.forcedSeed = 4242;
                return reseeded;
            });
            Assert.True(ArcadeRun.StepUntil(() => manager.CurrentRunPhase == RunPhase.TubeRun, 900));
            Assert.NotEqual(first, Layout(manager));
        }

        [Fact]
        public void CellGrid_AClaimBlocksOthersButNotItsOwner_OccupancyTakesOverTheReservation_FootprintsStayInTheTube()
        {
            var grid = new PathCellGrid(10, 50f);
            EntityId a = new GameObject("A").GetEntityId();
            EntityId b = new GameObject("B").GetEntityId();
            var centre = new PathCellCoord(4, TubeGridConfig.GetLaneIndex(new Vector2Int(2, 2)));
            var threeByThree = new CellFootprint(3);

            Assert.True(grid.TryReserveArea(centre, threeByThree, a));
            // The reservation covers the 3x3 lanes of bands 3..5.
            var corner = new PathCellCoord(5, TubeGridConfig.GetLaneIndex(new Vector2Int(3, 3)));
            Assert.Equal(a, grid.GetCellStateRef(corner).reservationOwnerId);
            Assert.False(grid.IsAreaAvailable(corner, CellFootprint.SingleCell, b));
            Assert.False(grid.TryAddOccupancy(corner, CellFootprint.SingleCell, b));
            Assert.True(grid.IsAreaAvailable(corner, CellFootprint.SingleCell, a));

            // The owner occupies what it reserved; the reservation is gone, the occupancy stays until removed.
            Assert.True(grid.TryAddOccupancy(centre, threeByThree, a));
            Assert.Equal(EntityId.None, grid.GetCellStateRef(corner).reservationOwnerId);
            Assert.Equal(a, grid.GetCellStateRef(corner).occupancyOwnerId);
            grid.RemoveOccupancy(centre, threeByThree, b); // not b's to free
            Assert.False(grid.IsAreaAvailable(corner, CellFootprint.SingleCell, b));
            grid.RemoveOccupancy(centre, threeByThree, a);
            Assert.True(grid.IsAreaAvailable(centre, threeByThree, b));

            // A footprint that would reach past the tube's side or the path's ends is refused.
            var edgeLane = new PathCellCoord(4, TubeGridConfig.GetLaneIndex(new Vector2Int(0, 2)));
            Assert.False(grid.TryReserveArea(edgeLane, threeByThree, a));
            Assert.False(grid.TryReserveArea(new PathCellCoord(0, centre.laneIndex), threeByThree, a));
            Assert.False(grid.TryAddOccupancy(centre, CellFootprint.SingleCell, EntityId.None));
        }

        [Fact]
        public void Score_AddsKillsAndEscapes_LessPenalties_AndOnlyAClearedRunEarnsTheClearBonuses()
        {
            SceneHost.Setup();
            ArcadeLevelData level = ArcadeContent.Level("1-1");
            EnemyArchetypeData skiff = ArcadeContent.Enemy("SK-1");

            // The scene's scoring pair, inactive so nothing runs on its own.
            var holder = new GameObject("Scoring");
            holder.SetActive(false);
            var path = holder.AddComponent<TubePathBuilder>();
            var manager = holder.AddComponent<ArcadeSceneManager>();
            var progression = holder.AddComponent<ArcadeProgressionManager>();
            manager.levelData = level;
            manager.pathBuilder = path;
            progression.Set("arcadeSceneManager", manager);
            progression.NotifyLevelBuilt();
            Assert.True(progression.PerfectTotalWithBonuses > 0);

            int Run(bool cleared, bool crash, float seconds)
            {
                progression.ResetRunState();
                progression.RegisterEnemyKilled(skiff);
                progression.RegisterEnemyKilled(skiff);
                progression.RegisterEnemyOverspeedEscape(skiff);
                progression.RegisterCrashPenaltyScore(30);
                if (crash) progression.RegisterCrashOccurred();
                progression.AddRunElapsedTime(seconds);
                progression.FinalizeRunScore(progression.ActualClearTimeSeconds, cleared);
                return progression.CurrentFinalScore;
            }

            int earned = 2 * skiff.KillScore + skiff.OverspeedBonusScore - 30;
            float perfectTime = progression.PerfectClearTimeSeconds;

            // A clean clear at twice the perfect time: half the time bonus, both perfect bonuses.
            int cleanClear = Run(cleared: true, crash: false, seconds: perfectTime * 2f);
            Assert.Equal(Mathf.RoundToInt(progression.PerfectTimeBonusCapPoints * 0.5f), progression.CurrentTimeBonusScore);
            Assert.Equal(earned + progression.CurrentTimeBonusScore + progression.PerfectNoCrashBonusScore + progression.PerfectNoDamageBonusScore, cleanClear);

            // Faster than perfect caps the time bonus; a crash costs the no-crash bonus.
            Run(cleared: true, crash: true, seconds: perfectTime * 0.5f);
            Assert.Equal(progression.PerfectTimeBonusCapPoints, progression.CurrentTimeBonusScore);
            Assert.Equal(0, progression.CurrentNoCrashBonusScore);
            Assert.Equal(progression.PerfectNoDamageBonusScore, progression.CurrentNoDamageBonusScore);

            // A failed run keeps what it earned and gets no clear bonus at all.
            int failed = Run(cleared: false, crash: false, seconds: perfectTime);
            Assert.Equal(0, progression.CurrentTimeBonusScore);
            Assert.Equal(0, progression.CurrentNoCrashBonusScore);
            Assert.Equal(0, progression.CurrentNoDamageBonusScore);
            Assert.Equal(earned, failed);
        }

        /// <summary>The player's progress along the path, as the rubber band reads it.</summary>
        private sealed class PlayerProgress : IPathProgressProvider
        {
            public float PathDistance { get; set; }
            public float NormalizedPathProgress => 0f;
        }

        [Fact]
        public void RubberBand_WaitsUnseen_ChasesWhenBehind_EasesOffWhenAhead_AndGivesUpWhenLeftFarBehind()
        {
            SceneHost.Setup();
            var root = new GameObject("Path", typeof(TubePathBuilder));
            var path = root.GetComponent<TubePathBuilder>();
            path.maxSegments = 2;
            path.curveChance = 0f;
            path.Generate(root.transform);
            path.BuildCellGrid();

            EnemyArchetypeData skiff = ArcadeContent.Enemy("SK-1");
            var player = new PlayerProgress { PathDistance = 0f };
            var enemy = UnityEngine.Object.Instantiate(skiff.EnemyPrefab).GetComponent<ArcadeEnemyController>();
            enemy.Initialise(skiff, path, player, 500f, TubeGridConfig.GetLaneIndex(new Vector2Int(2, 2)), CellFootprint.SingleCell);
            var band = enemy.GetComponent<EnemyRubberbandAI>();

            void Frames(int n, float playerSpeed = 0f)
            {
                for (int i = 0; i < n; i++)
                {
                    player.PathDistance += playerSpeed * Engine.FrameTime;
                    Engine.Step();
                }
            }

            // Out of detection range it holds still.
            Frames(30);
            Assert.False(band.HasDetectedPlayer);
            Assert.Equal(500f, enemy.PathDistance, 3);

            // The player comes up to its mark behind the enemy flying faster than the enemy's free
            // speed: seen, and the enemy boosts past its free speed to keep its lead.
            float fast = enemy.FreeSpeed + 20f;
            player.PathDistance = 500f - skiff.DesiredOffset;
            Frames(180, fast);
            Assert.True(band.HasDetectedPlayer);
            Assert.True(enemy.CurrentSpeed > enemy.FreeSpeed, $"boosting: {enemy.CurrentSpeed} > {enemy.FreeSpeed}");
            Assert.InRange(enemy.PathDistance - (player.PathDistance + skiff.DesiredOffset), -skiff.LosePlayerDistance, skiff.DistanceTolerance);
            float chaseSpeed = enemy.CurrentSpeed;

            // The player stops: the enemy, now ahead of its lead, eases off below its free speed.
            Frames(120);
            Assert.True(enemy.CurrentSpeed < chaseSpeed);
            Assert.True(enemy.TargetSpeed <= enemy.FreeSpeed + 0.001f);
            Assert.True(enemy.PathDistance - (player.PathDistance + skiff.DesiredOffset) > skiff.DistanceTolerance);

            // The player pulls away past the lose distance: the enemy gives up and is gone.
            player.PathDistance = enemy.PathDistance + skiff.LosePlayerDistance;
            Frames(3);
            Assert.True(enemy == null, "an enemy left behind gives up");
        }
    }
}
