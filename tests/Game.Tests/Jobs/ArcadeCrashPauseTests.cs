using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Jobs G9 (crash, extra life, respawn, game over) and G10 (pause menu) in ArcadeBattleScene,
    /// and the rules they rest on: an obstacle hit and its hit stop, the time stop manager's hit
    /// stop against pause, and the lives on the health bar.
    /// </summary>
    [Collection("Engine")]
    public class ArcadeCrashPauseTests : IDisposable
    {
        // Go Home loads the Home scene, whose profile lives on the services.
        private readonly JobScene scene = JobScene.Online("arcade-crash-test-", "arcade-project", createDataDir: true);

        public ArcadeCrashPauseTests() => ArcadeRun.ClearSelection(andPlane: true);

        public void Dispose()
        {
            scene.Dispose();
            ArcadeRun.ClearSelection(andPlane: false);
        }

        /// <summary>Once flying: a hard right kick on the stick, then hands off; the plane heads for the tube wall.</summary>
        private static void VeerIntoTheWall(TestPlayerController player)
        {
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 900));
            ArcadeRun.Throttle();
            ArcadeRun.StepUntil(() => false, 60);
            InputDriver.Press("Base/PrimaryAxis", new Vector2(1f, 0f));
            ArcadeRun.StepUntil(() => false, 14);
            InputDriver.Release("Base/PrimaryAxis");
        }

        [Fact]
        public void G9_AWallCrashCostsALife_RespawnsAtTheTubeCentre_AndTheLastLifeEndsTheRun()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            ArcadeProgressionManager progression = ArcadeRun.Progression(manager);
            TestPlayerController player = manager.player;
            var respawnPanel = (CanvasGroup)Wire.Get(UnityEngine.Object.FindAnyObjectByType<ArcadeRespawnPanelController>(), "panelCanvasGroup");
            var lifeImages = (Image[])Wire.Get(player.HealthBar, "livesImages");

            Assert.True(ArcadeRun.StepUntil(() => manager.CurrentRunPhase == RunPhase.TubeRun, 900));
            Assert.Equal(1, player.HealthBar.LifeCount);
            Assert.Equal(new[] { 1f, 0f, 0f }, lifeImages.Select(i => i.color.a));

            // Into the wall: the life goes, the plane goes, the respawn panel counts down.
            VeerIntoTheWall(player);
            Assert.True(ArcadeRun.StepUntil(() => !player.gameObject.activeSelf, 900), "the plane crashes into the tube wall");
            Assert.Equal(0, player.HealthBar.LifeCount);
            Assert.Equal(0f, lifeImages[0].color.a);
            Assert.Equal(1, progression.CrashCount);
            Assert.True(progression.CurrentCrashTimePenalty > 0f);
            Engine.Step();
            Assert.Equal(1f, respawnPanel.alpha);
            Assert.Equal(RunPhase.TubeRun, manager.CurrentRunPhase);

            // Back in the tube: at its centre, whole again, flying on.
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 900), "the plane respawns");
            manager.pathBuilder.GetTubeCenterAtDistance(player.tracker.PathDistance, out Vector3 centre, out _);
            Assert.True(Vector3.Distance(centre, player.transform.position) < 1f, $"respawned at {player.transform.position}, centre {centre}");
            Assert.Equal(player.HealthComponent.MaxHP, player.HealthComponent.CurrentHP);
            Assert.Equal(0f, respawnPanel.alpha);

            // The last life: into the wall again, and the run is over.
            VeerIntoTheWall(player);
            Assert.True(ArcadeRun.StepUntil(() => manager.CurrentRunPhase == RunPhase.Completed, 1500), "the last crash ends the run");
            Assert.False(player.gameObject.activeSelf);
            GameObject gameOver = ((Transform)Wire.Get(progression, "gameOverPanel")).gameObject;
            Assert.True(gameOver.activeSelf);
            Assert.Equal(progression.CurrentFinalScore.ToString(), gameOver.transform.Find("Final Score Text").GetComponent<TMP_Text>().text);
            // A failed run: no clear bonus, no stars, no next stage.
            Assert.Equal(0, progression.CurrentTimeBonusScore + progression.CurrentNoCrashBonusScore + progression.CurrentNoDamageBonusScore);
            Assert.Same(((Sprite[])Wire.Get(progression, "scoreRankSprites"))[0], ((Image)Wire.Get(progression, "scoreRankImage")).sprite);
            Assert.Equal(0, ArcadeProgressSaveData.LoadOrCreate().GetMaxUnlockedStage("1", 0));
        }

        [Fact]
        public void G9_ACrashMidBarrelRoll_LeavesTheRespawnedPlaneFreeToRollAgain()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            TestPlayerController player = manager.player;
            ResonanceHandler resonance = player.ResonanceHandler;
            Assert.True(ArcadeRun.StepUntil(() => manager.CurrentRunPhase == RunPhase.TubeRun, 900));

            // Headed for the wall, a double tap rolls just short of it (the wall is some 146 off the
            // tube's centre line): the plane crashes still rolling.
            Assert.True(ArcadeRun.StepUntil(() => resonance.CurrentCharge >= 25f, 1200));
            VeerIntoTheWall(player);
            float OffCentre()
            {
                manager.pathBuilder.GetTubeCenterAtDistance(player.tracker.PathDistance, out Vector3 centre, out _);
                return Vector3.Distance(centre, player.transform.position);
            }
            Assert.True(ArcadeRun.StepUntil(() => OffCentre() > 135f, 900));
            InputDriver.Tap("Base/BarrelRoll", 2);
            Engine.Step();
            bool rollingAtCrash = false;
            Assert.True(ArcadeRun.StepUntil(() =>
            {
                if (player.gameObject.activeSelf) rollingAtCrash = resonance.IsRolling;
                return !player.gameObject.activeSelf;
            }, 900), "the plane crashes into the tube wall");
            Assert.True(rollingAtCrash, "the plane was not rolling when it crashed");
            Assert.Equal(0, player.HealthBar.LifeCount);

            // Respawned and flying on, a double tap rolls again.
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 900), "the plane respawns");
            Assert.True(ArcadeRun.StepUntil(() => resonance.CurrentCharge >= 25f, 1200));
            InputDriver.Tap("Base/BarrelRoll", 2);
            Engine.Step();
            Assert.True(resonance.IsRolling, "the respawned plane does not roll");
        }

        [Fact]
        public void ObstacleHit_DamagesByImpactSpeed_AndRunsTheHitStop_SlowThenStillThenBack()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            TestPlayerController player = manager.player;
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 900));
            ArcadeRun.Throttle();
            ArcadeRun.StepUntil(() => false, 120);

            // A rock right on the plane's line.
            ObstacleBehaviour rock = manager.obstacleRoot.GetComponentsInChildren<ObstacleBehaviour>()[0];
            rock.transform.position = player.transform.position + player.transform.forward * 60f;
            TestHealthComponent health = player.HealthComponent;
            int before = health.CurrentHP + health.CurrentShield;
            var scales = new List<float>();
            float speed = 0f;
            Assert.True(ArcadeRun.StepUntil(() =>
            {
                speed = player.PlaneRigidbody.linearVelocity.magnitude;
                return health.CurrentHP + health.CurrentShield < before;
            }, 120), "the plane flies into the rock");
            for (int i = 0; i < 30; i++)
            {
                scales.Add(Time.timeScale);
                Engine.Step();
            }

            // 5 damage plus half the impact speed.
            Assert.Equal(5 + Mathf.RoundToInt(speed * 0.5f), before - (health.CurrentHP + health.CurrentShield));
            // Slow motion, then a full stop, then normal time again.
            int slow = scales.IndexOf(0.2f), still = scales.IndexOf(0f), back = scales.LastIndexOf(1f);
            Assert.True(slow >= 0 && still > slow && back > still, string.Join(",", scales));
            Assert.Equal(1f, scales[scales.Count - 1]);
            Assert.True(ArcadeRun.Flying(player));
        }

        [Fact]
        public void G10_PauseStopsTime_ResumeRestartsIt_GoHomeAsksFirstThenLoadsHome()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            ArcadeProgressionManager progression = ArcadeRun.Progression(manager);
            TestPlayerController player = manager.player;
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 900));
            ArcadeRun.Throttle();
            ArcadeRun.StepUntil(() => false, 60);

            // Pause: time and sound stop, the plane and the run clock hold still.
            Assert.True(UIDriver.Click("Menu Button"));
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioListener.pause);
            Assert.True(GameObject.Find("Menu Panel").activeInHierarchy);
            Vector3 heldAt = player.transform.position;
            float clock = progression.RunElapsedTime;
            ArcadeRun.StepUntil(() => false, 60);
            Assert.Equal(heldAt, player.transform.position);
            Assert.Equal(clock, progression.RunElapsedTime);

            // Resume: time and sound run again.
            Assert.True(UIDriver.Click("Resume Button"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);
            ArcadeRun.StepUntil(() => false, 30);
            Assert.True(progression.RunElapsedTime > clock);
            Assert.NotEqual(heldAt, player.transform.position);

            // Go Home asks first; No keeps the run, paused.
            Assert.True(UIDriver.Click("Menu Button"));
            Assert.False(UIDriver.Click("Confirm Yes Button")); // not asked yet: nothing to confirm
            Assert.True(UIDriver.Click("Go Home Button"));
            Assert.True(GameObject.Find("Confirm Go Home Panel").activeInHierarchy);
            Assert.True(UIDriver.Click("Confirm No Button"));
            Assert.Null(GameObject.Find("Confirm Go Home Panel"));
            Assert.Equal(0f, Time.timeScale);
            ArcadeRun.StepUntil(() => false, 10);
            Assert.Equal(ArcadeBattleScene.Name, SceneManager.GetActiveScene().name);

            // Yes: unpaused, and Home loads.
            Assert.True(UIDriver.Click("Go Home Button"));
            Assert.True(UIDriver.Click("Confirm Yes Button"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);
            Assert.True(ArcadeRun.StepUntil(() => SceneManager.GetActiveScene().name == HomeScene.Name, 60));
        }

        [Fact]
        public void TimeStop_StackedHitStopsKeepTheStrongest_PauseCancelsAStop_AndResumeRestoresTheScaleBeforeIt()
        {
            var manager = new GameObject("Time Stop", typeof(TimeStopManager)).GetComponent<TimeStopManager>();
            void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }

            // Overlapping stops: the stronger slowdown and the longer time win, then time comes back.
            manager.RequestHitStop(0.1f, 0.2f);
            Assert.Equal(0.2f, Time.timeScale);
            manager.RequestHitStop(0.2f, 0.5f);
            Assert.Equal(0.2f, Time.timeScale);
            Frames(9); // 0.15 s of real time: past the first request, inside the second
            Assert.Equal(0.2f, Time.timeScale);
            Frames(4);
            Assert.Equal(1f, Time.timeScale);
            manager.RequestHitStop(0f, 0f); // no length, no stop
            Assert.Equal(1f, Time.timeScale);

            // Pausing in a stop cancels it; a stop asked for while paused is dropped; resuming
            // returns to the scale from before the stop, and stays there.
            manager.RequestHitStop(0.5f, 0.2f);
            manager.SetPaused(true);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioListener.pause);
            manager.RequestHitStop(1f, 0.5f);
            Frames(3);
            Assert.Equal(0f, Time.timeScale);
            manager.SetPaused(false);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);
            Frames(60);
            Assert.Equal(1f, Time.timeScale);

            // A pause taken in slow time gives that slow time back.
            Time.timeScale = 0.5f;
            manager.SetPaused(true);
            manager.SetPaused(false);
            Assert.Equal(0.5f, Time.timeScale);
        }

        [Fact]
        public void Lives_ShowOneIconPerLife_CappedByTheIcons_AndNeverBelowNone()
        {
            var barObject = new GameObject("Health Bar");
            barObject.SetActive(false);
            var icons = new Image[3];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = new GameObject("Life " + (i + 1), typeof(RectTransform), typeof(Image)).GetComponent<Image>();
                icons[i].transform.SetParent(barObject.transform, false);
                icons[i].color = new Color(1f, 0.5f, 0f, 0f);
            }
            TestHealthBar bar = barObject.AddComponent<TestHealthBar>();
            bar.Set("livesImages", icons);
            barObject.SetActive(true);
            float[] Shown() => icons.Select(i => i.color.a).ToArray();

            Assert.Equal(0, bar.LifeCount);
            bar.AddLife(2);
            Assert.Equal(2, bar.LifeCount);
            Assert.Equal(new[] { 1f, 1f, 0f }, Shown());
            bar.AddLife(5); // three icons, three lives at most
            Assert.Equal(3, bar.LifeCount);
            bar.AddLife(-1); // not a way to remove
            bar.AddLife(0);
            Assert.Equal(3, bar.LifeCount);
            bar.RemoveLife(2);
            Assert.Equal(1, bar.LifeCount);
            Assert.Equal(new[] { 1f, 0f, 0f }, Shown());
            Assert.Equal(new Color(1f, 0.5f, 0f, 1f), icons[0].color); // only alpha changes
            bar.RemoveLife(4);
            Assert.Equal(0, bar.LifeCount);
            Assert.Equal(new[] { 0f, 0f, 0f }, Shown());
        }
    }
}
