using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Host.Content;
using Host.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs
{
    // Inside Game.Tests the name Engine is a test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;

    /// <summary>
    /// Job G13, the Spear of Eternity fight in the boss arena (the BossArena harness: ArcadeBattleScene
    /// with a boss-arena level), and the rules it rests on: the difficulty rank's scaling, the
    /// subsystems passing their destruction to the core, and the chargers' state cycle.
    /// </summary>
    [Collection("Engine")]
    public class BossArenaTests : IDisposable
    {
        private readonly JobScene scene = JobScene.Offline("boss-arena-test-", createDataDir: true);
        private readonly HitLog hits;

        public BossArenaTests()
        {
            ArcadeRun.ClearSelection(andPlane: true);
            hits = new HitLog();
        }

        public void Dispose()
        {
            hits.Dispose();
            scene.Dispose();
            ArcadeRun.ClearSelection(andPlane: false);
        }

        private static bool StepUntil(Func<bool> done, int maxFrames) => JobScene.StepUntil(done, maxFrames);

        private static void PullTrigger()
        {
            InputDriver.Release("Base/FirePrimary");
            InputDriver.Press("Base/FirePrimary");
        }

        [Fact]
        public void G13_TheSpearFightsBack_TakesFire_AndItsDefeatCompletesTheRun()
        {
            JobScene.Load(BossArenaScene.Name);
            Engine.Step();
            var manager = UnityEngine.Object.FindAnyObjectByType<ArcadeSceneManager>();
            TestPlayerController player = manager.player;

            // The run-up reaches the arena-entry cap: the arena is built there, the player waits at
            // its spawn pose until the boss wave's Spear reports ready, then flies.
            SpearOfEternity spear = null;
            Assert.True(StepUntil(() => (spear = UnityEngine.Object.FindAnyObjectByType<SpearOfEternity>()) != null && player.MovementEnabled, 1500));
            Assert.Equal(RunPhase.BossFight, manager.CurrentRunPhase);
            BossArenaManager arena = UnityEngine.Object.FindAnyObjectByType<BossArenaManager>();
            Assert.Same(manager.endRoot, arena.transform.parent);
            Assert.True((player.transform.position - arena.PlayerSpawnPoint.position).magnitude < 1f);
            BossController boss = spear.GetComponent<BossController>();
            Assert.True(boss.IsReady);
            Assert.Same(arena.transform, boss.transform.parent);
            Assert.Equal(DifficultyRank.Extreme, spear.PresetDifficultyRank);

            var used = new List<string>();
            spear.OnMainCannonUsed += () => used.Add("cannon");
            spear.OnOrbitBreakerUsed += () => used.Add("orbit breaker");
            spear.OnRepositionUsed += () => used.Add("reposition");
            var hud = spear.GetComponentInChildren<SpearOfEternityHUD>();
            Image coreFill = (Image)Wire.Get(hud, "coreHpFill");
            Image energyFill = (Image)Wire.Get(hud, "energyFill");
            float coreFillWhenFirstUsed = -1f, coreWhenFirstUsed = -1f, energyFillWhenFirstUsed = -1f, energyWhenFirstUsed = -1f;

            // Guns on the boss; a downed pilot comes back at the arena spawn and pulls the trigger again.
            PullTrigger();
            bool flying = true;
            TestHealthComponent core = spear.BossCoreHealth;
            Assert.True(StepUntil(() =>
            {
                bool now = player.gameObject.activeInHierarchy && player.MovementEnabled;
                if (now && !flying) PullTrigger();
                flying = now;
                if (used.Count > 0 && coreWhenFirstUsed < 0f)
                {
                    coreFillWhenFirstUsed = coreFill.fillAmount;
                    coreWhenFirstUsed = (float)core.CurrentHP / core.MaxHP;
                    energyFillWhenFirstUsed = energyFill.fillAmount;
                    energyWhenFirstUsed = spear.CurrentEnergy / spear.MaxEnergy;
                }
                return manager.CurrentRunPhase == RunPhase.Completed;
            }, 6000), $"the boss falls: core {core.CurrentHP}/{core.MaxHP}, abilities [{string.Join(", ", used)}], lives {player.HealthBar.LifeCount}");

            // It picked an ability, its turrets (and beam) hit the player, the player's gun hit it.
            Assert.NotEmpty(used);
            string[] bossWeapons = { "AC-20", "PLX-2", "Trishula Nirnaya" };
            Assert.Contains(hits, h => h.health == player.HealthComponent && h.request.Type == HealthModificationType.Damage
                && bossWeapons.Contains(h.request.WeaponKey));
            string gun = player.WeaponHandler.SelectedWeapon.weaponData.modelName;
            Assert.Contains(hits, h => h.health == core && h.request.WeaponKey == gun && h.request.Type == HealthModificationType.Damage);
            Assert.True(core.IsDead);
            Assert.True(boss.IsDefeated);

            // The HUD followed the boss: core and energy as they stood when the first ability went off, then the empty core.
            Assert.True(Math.Abs(coreWhenFirstUsed - coreFillWhenFirstUsed) < 0.002f, $"core fill {coreFillWhenFirstUsed} for {coreWhenFirstUsed}");
            Assert.True(Math.Abs(energyWhenFirstUsed - energyFillWhenFirstUsed) < 0.002f, $"energy fill {energyFillWhenFirstUsed} for {energyWhenFirstUsed}");
            Assert.Equal(0f, coreFill.fillAmount);

            // The defeat completed the run: the results count the boss, the save keeps the score.
            ArcadeProgressionManager progression = (ArcadeProgressionManager)Wire.Get(manager, "progressionManager");
            GameObject results = ((Transform)Wire.Get(progression, "gameOverPanel")).gameObject;
            Assert.True(results.activeSelf);
            Assert.Contains(results.GetComponentsInChildren<TMP_Text>(), t => t.text.StartsWith("Spear of Eternity (1/1)"));
            Assert.Equal(progression.CurrentFinalScore, ArcadeProgressSaveData.LoadOrCreate().GetHighScore(BossArenaScene.LevelId));
        }

        [Fact]
        public void G13_ALaterBossWave_StillToCome_KeepsTheRunOpenUntilItsBossFalls()
        {
            JobScene.Load(BossArenaScene.Name);
            Engine.Step();
            var manager = UnityEngine.Object.FindAnyObjectByType<ArcadeSceneManager>();

            // Two waves of one Spear each: the first at once, the second 3 s later.
            ArenaBossWave Wave(float delay) => new ArenaBossWave
            {
                delaySeconds = delay,
                spawns = new List<ArenaBossSpawn> { new ArenaBossSpawn { archetype = ArcadeContent.Bosses[0], count = 1, presetDifficultyRank = DifficultyRank.F } },
            };
            manager.levelData.bossWaves = new List<ArenaBossWave> { Wave(0f), Wave(3f) };

            SpearOfEternity first = null;
            Assert.True(StepUntil(() => (first = UnityEngine.Object.FindAnyObjectByType<SpearOfEternity>()) != null, 1500));

            // The first boss down while the second wave waits on its delay: the run goes on.
            Kill(first.BossCoreHealth);
            Assert.True(first.GetComponent<BossController>().IsDefeated);
            Engine.Step();
            Assert.Equal(RunPhase.BossFight, manager.CurrentRunPhase);

            // The second wave's boss comes; its defeat completes the run.
            SpearOfEternity second = null;
            Assert.True(StepUntil(() => (second = UnityEngine.Object.FindObjectsByType<SpearOfEternity>().FirstOrDefault(s => s != first)) != null, 300));
            Assert.Equal(RunPhase.BossFight, manager.CurrentRunPhase);
            Kill(second.BossCoreHealth);
            Assert.True(StepUntil(() => manager.CurrentRunPhase == RunPhase.Completed, 60));
        }

        // ---- rules ---------------------------------------------------------------------------------

        /// <summary>The Spear of Eternity prefab spawned as the arena spawns it, at <paramref name="rank"/>, with no scene around it.</summary>
        private static SpearOfEternity Spawn(DifficultyRank rank)
        {
            SceneHost.Setup();
            GameObject go = UnityEngine.Object.Instantiate(ArcadeContent.Bosses[0].BossPrefab, new Vector3(0f, 200f, 0f), Quaternion.identity);
            go.GetComponent<BossController>().Initialise(new BossSpawnRuntimeData(null, null, null, false, rank));
            Engine.Step();
            return go.GetComponent<SpearOfEternity>();
        }

        private static IEnumerable<ThrusterGroupSubsystem> Thrusters(SpearOfEternity spear) => spear.GetComponentsInChildren<ThrusterGroupSubsystem>(true);
        private static TestHealthComponent HeatSink(SpearOfEternity spear) => (TestHealthComponent)Wire.Get(spear, "heatSinkHealth");
        private static SpearOfEternityChargerCoordinator Chargers(SpearOfEternity spear) => spear.GetComponent<SpearOfEternityChargerCoordinator>();

        private static void Kill(TestHealthComponent health)
            => health.ModifyHealth(new TestHealthModificationRequest(HealthModificationType.TrueDamage, health.CurrentHP, Vector3.zero, null, "test"));

        private static int Hit(TestHealthComponent health, int damage)
        {
            int before = health.CurrentHP;
            health.ModifyHealth(new TestHealthModificationRequest(HealthModificationType.Damage, damage, Vector3.zero, null, "test"));
            return before - health.CurrentHP;
        }

        [Theory]
        //          rank                     cannon  breaker reposition energy regen breakerCost cannonCost coreHeat charger thruster autoTurret plasmaTurret
        [InlineData(DifficultyRank.F,         60f,    80f,    60f,        750f,  15f,  400f,       250f,      0,       0,      0,       30,        0)]
        [InlineData(DifficultyRank.C,         60f,    80f,    60f,        750f,  15f,  400f,       250f,      0,       0,      0,       30,        50)]
        [InlineData(DifficultyRank.Medium,    50f,    70f,    55f,        900f,  20f,  350f,       250f,      50,      5,      10,      40,        65)]
        [InlineData(DifficultyRank.Hard,      40f,    60f,    50f,        1050f, 25f,  350f,       200f,      100,     15,     20,      50,        80)]
        [InlineData(DifficultyRank.Extreme,   30f,    50f,    45f,        1200f, 30f,  300f,       200f,      150,     25,     30,      60,        100)]
        public void DifficultyRank_ScalesTheSpearsCooldownsEnergyAndHitPoints(DifficultyRank rank, float cannonCd, float breakerCd, float repositionCd,
            float maxEnergy, float regen, float breakerCost, float cannonCost, int coreBonus, int chargerBonus, int thrusterBonus, int autoTurretHp, int plasmaTurretHp)
        {
            // The utility's table.
            Assert.Equal(cannonCd, SpearOfEternityDifficultyUtility.ResolveMainCannonBaseCooldown(rank));
            Assert.Equal(breakerCd, SpearOfEternityDifficultyUtility.ResolveOrbitBreakerBaseCooldown(rank));
            Assert.Equal(repositionCd, SpearOfEternityDifficultyUtility.ResolveRepositionBaseCooldown(rank));
            Assert.Equal(maxEnergy, SpearOfEternityDifficultyUtility.ResolveMaxEnergy(rank));
            Assert.Equal(regen, SpearOfEternityDifficultyUtility.ResolveEnergyRegenPerSecond(rank));
            Assert.Equal(breakerCost, SpearOfEternityDifficultyUtility.ResolveOrbitBreakerEnergyCost(400f, rank));
            Assert.Equal(cannonCost, SpearOfEternityDifficultyUtility.ResolveMainCannonEnergyCost(250f, rank));

            // The spawned boss at that rank: every part's hit points, the energy pool, the costs and
            // the opening cooldowns; below rank F's bucket all turrets fight, at F only the auto cannons.
            SpearOfEternity spear = Spawn(rank);
            Assert.Equal(BossContent.CoreHp + coreBonus, spear.BossCoreHealth.MaxHP);
            Assert.Equal(spear.BossCoreHealth.MaxHP, spear.BossCoreHealth.CurrentHP);
            Assert.Equal(BossContent.HeatSinkHp + coreBonus, HeatSink(spear).MaxHP);
            Assert.All(Thrusters(spear), t => Assert.Equal(BossContent.ThrusterHp + thrusterBonus, t.Health.MaxHP));
            Assert.All(Chargers(spear).Chargers, c => Assert.Equal(BossContent.ChargerHp + chargerBonus, c.Health.MaxHP));
            EnemyTurretController[] turrets = spear.GetComponentsInChildren<EnemyTurretController>(true);
            Assert.All(turrets.Where(t => t.name.StartsWith("Auto")), t => Assert.Equal(autoTurretHp, t.Health.MaxHP));
            Assert.All(turrets.Where(t => t.name.StartsWith("Plasma")), t =>
            {
                Assert.Equal(rank != DifficultyRank.F, t.gameObject.activeSelf);
                if (rank != DifficultyRank.F) Assert.Equal(plasmaTurretHp, t.Health.MaxHP);
            });
            Assert.Equal(maxEnergy, spear.MaxEnergy);
            Assert.InRange(spear.CurrentEnergy, maxEnergy / 2f, maxEnergy / 2f + 1f);
            Assert.Equal(breakerCost, spear.OrbitBreakerEnergyCost);
            Assert.Equal(cannonCost, spear.MainCannonEnergyCost);
            Assert.Equal(cannonCd, spear.MainCannon.CooldownDuration, 2);
            Assert.Equal(breakerCd, spear.OrbitBreaker.CooldownDuration, 2);
            Assert.Equal(repositionCd, spear.Reposition.CooldownDuration, 2);
        }

        [Fact]
        public void Subsystems_PassTheirDestructionToTheCore_AndLosingThemExposesIt()
        {
            SpearOfEternity spear = Spawn(DifficultyRank.F);
            TestHealthComponent core = spear.BossCoreHealth;
            int full = core.MaxHP;

            // Guarded while whole: a hit on the core does a tenth.
            Assert.False(spear.FullyExposed);
            Assert.Equal(10, Hit(core, 100));

            // A destroyed thruster group costs the core a quarter of the group's hit points, and the
            // boss its share of forward thrust.
            ThrusterGroupSubsystem back = Thrusters(spear).First(t => t.name.StartsWith("Back Center Left"));
            int before = core.CurrentHP;
            Kill(back.Health);
            Assert.Equal(Mathf.RoundToInt(back.Health.MaxHP * 0.25f), before - core.CurrentHP);
            Assert.Equal(0.75f, spear.ForwardSpeedMultiplier, 3);

            // So does the heat sink, which also slows the cannon's cooldown.
            before = core.CurrentHP;
            Kill(HeatSink(spear));
            Assert.Equal(Mathf.RoundToInt(HeatSink(spear).MaxHP * 0.25f), before - core.CurrentHP);
            Assert.Equal(1.75f, spear.MainCannonCooldownMultiplier, 3);

            // A charger too, through its coordinator; the boss's energy regeneration drops with it.
            SpearOfEternityChargerUnit[] chargers = Chargers(spear).Chargers;
            before = core.CurrentHP;
            Kill(chargers[0].Health);
            Assert.Equal(Mathf.RoundToInt(chargers[0].Health.MaxHP * 0.25f), before - core.CurrentHP);
            Assert.Equal(0.875f, Chargers(spear).EnergyRegenMultiplier, 3);
            Engine.Step();
            Assert.Equal(SpearOfEternityChargerUnit.ChargerState.Dead, chargers[0].State);

            // A turret only goes down (it is no subsystem of the core).
            EnemyTurretController turret = spear.GetComponentsInChildren<EnemyTurretController>().First();
            before = core.CurrentHP;
            Kill(turret.Health);
            Assert.Equal(before, core.CurrentHP);
            Assert.False(turret.gameObject.activeSelf);

            // Heat sink gone and every charger gone: the core is exposed and takes hits in full.
            foreach (SpearOfEternityChargerUnit charger in chargers.Skip(1)) Kill(charger.Health);
            Assert.True(spear.FullyExposed);
            Assert.Equal(100, Hit(core, 100));
            Assert.True(core.CurrentHP < full);

            // The core's end is the boss's defeat.
            BossController controller = spear.GetComponent<BossController>();
            Assert.False(controller.IsDefeated);
            Kill(core);
            Assert.True(controller.IsDefeated);
        }

        [Fact]
        public void Chargers_ChargeSpikeHoldReboundAndReturn_OpeningTheCoreWhileDown()
        {
            SpearOfEternity spear = Spawn(DifficultyRank.F);
            SpearOfEternityChargerCoordinator coordinator = Chargers(spear);
            TestHealthComponent core = spear.BossCoreHealth;
            SpearOfEternityChargerUnit.ChargerState State() => coordinator.CurrentState;

            // Half the energy: the chargers charge it up, each unit in step.
            Assert.Equal(SpearOfEternityChargerUnit.ChargerState.Charging, State());
            Assert.All(coordinator.Chargers, c => Assert.Equal(SpearOfEternityChargerUnit.ChargerState.Charging, c.State));
            float energy = spear.CurrentEnergy;
            for (int i = 0; i < 60; i++) Engine.Step();
            Assert.True(spear.CurrentEnergy > energy);

            // A rebound is only for chargers that are down.
            coordinator.TriggerRebound();
            Assert.Equal(SpearOfEternityChargerUnit.ChargerState.Charging, State());

            // Spending energy spikes them, then they drop and hold down: the guard is off and the
            // core (and every part) takes double.
            coordinator.TriggerEnergyConsumption();
            Assert.Equal(SpearOfEternityChargerUnit.ChargerState.Spike, State());
            Assert.Equal(10, Hit(core, 100));
            Assert.True(StepUntil(() => State() == SpearOfEternityChargerUnit.ChargerState.DownHold, 600));
            Assert.All(coordinator.Chargers, c => Assert.Equal(SpearOfEternityChargerUnit.ChargerState.DownHold, c.State));
            Assert.Equal(200, Hit(core, 100));
            Assert.Equal(2 * 10, Hit(Thrusters(spear).First().Health, 10));
            Assert.False(StepUntil(() => State() != SpearOfEternityChargerUnit.ChargerState.DownHold, 300));

            // An ability's cooldown starting sends them into the rebound: still open, energy regeneration cut.
            coordinator.TriggerRebound();
            Assert.Equal(SpearOfEternityChargerUnit.ChargerState.Rebound, State());
            Assert.True(spear.StatusHandler.HasModifier("SpearOfEternity_Rebound"));
            Assert.Equal(200, Hit(core, 100));

            // After the rebound they return to charging (energy is not full) and the guard is back.
            Assert.True(StepUntil(() => State() != SpearOfEternityChargerUnit.ChargerState.Rebound, 600));
            Assert.Equal(SpearOfEternityChargerUnit.ChargerState.Charging, State());
            Assert.False(spear.StatusHandler.HasModifier("SpearOfEternity_Rebound"));
            Assert.Equal(10, Hit(core, 100));
        }
    }
}
