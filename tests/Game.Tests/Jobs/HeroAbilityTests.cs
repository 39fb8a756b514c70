using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Host.Content;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Jobs
{
    // Inside Game.Tests the name Engine is a test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;

    /// <summary>
    /// Job G12, the hero abilities of the plane picked the way the game picks it (SelectionCache)
    /// in ArcadeBattleScene, and the rules they rest on: aether costs and the ultimate's cooldown,
    /// passives across a death and respawn, each status effect's tick and end, and VXN-09's
    /// emplacements (the refuge's allies and its pooled reuse, sync charge running dry).
    /// </summary>
    [Collection("Engine")]
    public class HeroAbilityTests : IDisposable
    {
        private readonly JobScene scene = JobScene.Offline("hero-ability-test-", false);
        private readonly List<(TestHealthComponent health, TestHealthModificationRequest request, int hp, bool enemy)> hits =
            new List<(TestHealthComponent, TestHealthModificationRequest, int, bool)>();

        public HeroAbilityTests()
        {
            SelectionCache.SelectedLevelData = null;
            SelectionCache.SelectedPlaneData = null;
            TestHealthComponent.AnyHealthModified += Record;
        }

        public void Dispose()
        {
            TestHealthComponent.AnyHealthModified -= Record;
            InputDriver.Reset();
            scene.Dispose();
            SelectionCache.SelectedLevelData = null;
            SelectionCache.SelectedPlaneData = null;
        }

        private void Record(TestHealthComponent health, TestHealthModificationRequest request, int previousHp, int previousShield)
            => hits.Add((health, request, health.CurrentHP, health.GetComponent<ArcadeEnemyController>() != null));

        /// <summary>The arcade scene with <paramref name="codename"/> picked as the plane selection picks it, flying.</summary>
        private static TestPlayerController Fly(string codename, out ArcadeSceneManager manager)
        {
            SceneHost.Setup();
            SelectionCache.SelectedPlaneData = codename == null ? null : PlaneContent.Plane(codename);
            manager = ArcadeRun.Load();
            TestPlayerController player = manager.player;
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 900));
            return player;
        }

        private static void Press(string action)
        {
            InputDriver.Tap(action);
            Engine.Step();
        }

        private static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

        [Fact]
        public void G12_ASkillSpendsAetherOnlyWhenAffordable_AndDoesItsEffect()
        {
            TestPlayerController player = Fly("SRX-3", out ArcadeSceneManager manager);
            var srx = Assert.IsType<TestSRX_3>(player.AbilityHandler);
            Assert.Equal(30f, srx.Skill1AetherCost);
            Assert.Equal("30", Text("Skill1 Cost Text"));

            // Too early: nothing is spent and nothing happens.
            Press("Base/Skill1");
            Assert.True(srx.CurrentAether < 1f);
            Assert.DoesNotContain(hits, h => h.request.WeaponKey == "TestSRX_3_S1");

            // Aether regenerates in flight; once there is enough, Static Field costs 30 and strikes
            // the enemies within its reach: damage and Sluggish.
            Assert.True(ArcadeRun.StepUntil(() => srx.CurrentAether >= 30f, 2400));
            float before = srx.CurrentAether;
            Press("Base/Skill1");
            Assert.InRange(srx.CurrentAether, before - 30f, before - 29.9f);
            var struck = hits.Where(h => h.request.WeaponKey == "TestSRX_3_S1").ToList();
            Assert.NotEmpty(struck);
            Assert.All(struck, h =>
            {
                Assert.Equal(10, h.request.Amount);
                Assert.True(h.enemy);
                Assert.True(Vector3.Distance(h.health.transform.position, player.transform.position) <= srx.skill1Radius + 50f);
                StatusHandler status = h.health.GetComponent<StatusHandler>();
                Assert.True(status.HasStatusEffect<TestSluggish>());
                Assert.Equal(-0.25f, status.GetTotals(StatType.Speed).Percent, 3);
            });

            // The hero HUD follows the aether left.
            Engine.Step();
            var bar = GameObject.Find("Aether Bar Left").GetComponent<UnityEngine.UI.Image>();
            Assert.Equal(Mathf.Clamp01(srx.CurrentAether / srx.MaxAether) / 0.5f, bar.fillAmount, 2);
        }

        [Fact]
        public void Aether_EachSkillCostsItsPrice_TheUltimateWaitsForItsCooldown_AndStartsItAgainWhenUsed()
        {
            TestPlayerController player = Fly("HZ-V4", out _);
            var hz = Assert.IsType<TestHZ_V4>(player.AbilityHandler);
            Assert.Equal((30f, 25f, 100f, 55f), (hz.Skill1AetherCost, hz.Skill2AetherCost, hz.UltimateAetherCost, hz.UltimateCooldown));
            Assert.True(hz.UltimateCooldownRemaining > 54f);

            // With a full bar (as if earned) the skills cost their price; the ultimate still waits.
            hz.currentAether = 100f;
            Press("Base/Skill1");
            Assert.Equal(70f, hz.CurrentAether, 0);
            Press("Base/Skill2");
            Assert.Equal(45f, hz.CurrentAether, 0);
            Press("Base/Ultimate");
            Assert.Equal(45f, hz.CurrentAether, 0);
            Assert.Equal(Mathf.CeilToInt(hz.UltimateCooldownRemaining).ToString(), Text("Ult Cooldown Text"));

            // Over the cooldown the bar refills; the ultimate then fires, empties it and restarts the cooldown.
            Assert.True(ArcadeRun.StepUntil(() => hz.UltimateCooldownRemaining <= 0f, 4000));
            Assert.Equal(100f, hz.CurrentAether, 0);
            Assert.True(hz.UltimateReady);
            Assert.Equal("", Text("Ult Cooldown Text"));
            Press("Base/Ultimate");
            Assert.True(hz.CurrentAether < 1f);
            Assert.Equal(55f, hz.UltimateCooldownRemaining, 0);
            Assert.Equal("55", Text("Ult Cooldown Text"));
            hz.currentAether = 100f;
            Press("Base/Ultimate");
            Assert.Equal(100f, hz.CurrentAether, 0);
        }

        [Fact]
        public void CoreEruption_WithAnEnemyInReach_KeepsItsGrantedStacks_AndIgnitionSurgeThenDoesNotBurnThePlaneItself()
        {
            TestPlayerController player = Fly("BRN-77", out ArcadeSceneManager manager);
            var brn = Assert.IsType<TestBRN_77>(player.AbilityHandler);
            try
            {
                // The ultimate, once its cooldown is over, with an enemy inside the eruption's radius (198):
                // the eruption strikes it, and the ultimate runs with its 99 granted stacks (so the damage resistance).
                Assert.True(ArcadeRun.StepUntil(() => brn.UltimateCooldownRemaining <= 0f && manager.ActiveEnemies.Any(e =>
                    Vector3.Distance(e.transform.position, player.transform.position) < 180f), 3600));
                brn.currentAether = 100f;
                Press("Base/Ultimate");
                Assert.Contains(hits, h => h.enemy && h.request.SourceController == player && h.request.WeaponKey == "TestBRN_77_Passive");
                Assert.True((bool)Wire.Get(brn, "ultimateActive"));
                Assert.Equal(99, (int)Wire.Get(brn, "oroinaStacks"));
                Assert.True(player.StatusHandler.HasModifier("TestBRN_77_Passive_DR"));

                // Ignition Surge at these stacks costs the plane some hull, but its own damage does not burn it.
                brn.currentAether = 35f;
                Press("Base/Skill2");
                Assert.Contains(hits, h => h.health == player.HealthComponent && h.request.WeaponKey == "TestBRN_77_S2");
                Assert.False(player.StatusHandler.HasStatusEffect<TestBurn>());
            }
            finally
            {
                // Shot down, the plane lets go of the world's hit event (an engine reset destroys nothing).
                player.HealthComponent.Die();
            }
        }

        [Fact]
        public void Passive_IsBackAfterADeathAndRespawn_AndAetherKeepsRegenerating()
        {
            TestPlayerController player = Fly("SRX-3", out ArcadeSceneManager manager);
            TestPlaneAbilitySet srx = player.AbilityHandler;
            Assert.True(player.StatusHandler.HasModifier("TestSRX_3_Passive"));

            // Killed (as a crash kills it): the passive goes with the plane...
            player.HealthComponent.Die();
            Assert.False(player.StatusHandler.HasModifier("TestSRX_3_Passive"));
            Assert.True(ArcadeRun.StepUntil(() => !ArcadeRun.Flying(player), 60));

            // ...and comes back with the respawn, and the aether bar fills again.
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 1800), "revived");
            Assert.False(player.HealthComponent.IsDead);
            Assert.True(srx.enabled);
            Assert.True(player.StatusHandler.HasModifier("TestSRX_3_Passive"));
            float aether = srx.CurrentAether;
            for (int i = 0; i < 60; i++) Engine.Step();
            Assert.InRange(srx.CurrentAether - aether, 0.9f, 1.1f);
        }

        [Fact]
        public void StatusEffects_TickForTheirDuration_AndEnd_BurnEndsEarlyWithItsTarget_StealthStaysUntilRemoved()
        {
            var target = new GameObject("Target", typeof(StatusHandler), typeof(TestHealthComponent));
            var health = target.GetComponent<TestHealthComponent>();
            var status = target.GetComponent<StatusHandler>();
            health.Initialise(100);
            var removed = new List<StatusEffect>();
            status.OnStatusEffectRemoved += removed.Add;

            var burn = new TestBurn(status, 3f, null, 5, "Burn");
            var sluggish = new TestSluggish(status, 2f, 0.75f);
            var jam = new TestRadarJam(status, 1f);
            var ionization = new TestIonization(status, 1.5f);
            var stealth = new TestStealth(status);
            foreach (StatusEffect effect in new StatusEffect[] { burn, sluggish, jam, ionization, stealth })
                status.AddStatusEffect(effect);
            // Sluggish slows from the start.
            Assert.Equal(-0.25f, status.GetTotals(StatType.Speed).Percent, 3);

            void Seconds(float s) { for (int i = 0; i < Mathf.RoundToInt(s / Engine.FrameTime); i++) Engine.Step(); }

            Seconds(1.1f);
            Assert.Equal(95, health.CurrentHP);
            Assert.Equal(new StatusEffect[] { jam }, removed);
            Seconds(1f);
            Assert.Equal(90, health.CurrentHP);
            Assert.Contains(sluggish, removed);
            Assert.Contains(ionization, removed);
            Assert.Equal((0f, 0f), status.GetTotals(StatType.Speed));
            Seconds(1f);
            Assert.Equal(85, health.CurrentHP);
            Assert.Contains(burn, removed);
            Seconds(2f);
            Assert.Equal(85, health.CurrentHP);
            Assert.True(status.HasStatusEffect<TestStealth>());
            status.RemoveStatusEffect(stealth);
            Assert.False(status.HasStatusEffect<TestStealth>());

            // A burn on a target it kills stops there.
            health.Initialise(5);
            var lethal = new TestBurn(status, 10f, null, 5, "Burn");
            status.AddStatusEffect(lethal);
            Seconds(1.1f);
            Assert.True(health.IsDead);
            Seconds(0.1f);
            Assert.Contains(lethal, removed);
        }

        [Fact]
        public void Refuge_ShieldsTheAlliesInsideWhenItExpires_ThenGoesBackToThePool_AndServesItsFullTimeWhenDeployedAgain()
        {
            TestPlayerController player = Fly(null, out ArcadeSceneManager manager);
            var vxn = Assert.IsType<TestVXN_09>(player.AbilityHandler);
            player.HealthComponent.ModifyHealth(new TestHealthModificationRequest(HealthModificationType.Damage, 20, Vector3.zero));
            Assert.Equal(30, player.HealthComponent.CurrentShield);

            // Deployed beside the plane, which then circles close by (a long pull on the stick).
            vxn.currentAether = 30f;
            Press("Base/Skill2");
            TestUncertainRefuge refuge = manager.ActiveTestEmplacements.OfType<TestUncertainRefuge>().Single();
            Assert.Same(player, refuge.Owner);
            Assert.Equal(player.Team, refuge.EntityTeam);
            Assert.True(vxn.CurrentAether < 1f);
            InputDriver.Press("<Gamepad>/leftStick/up");
            for (int i = 0; i < 60; i++) Engine.Step();
            InputDriver.Release("<Gamepad>/leftStick/up");

            // While it stands the ally inside, at full health, has its damage reduction; it expires after
            // its duration: the ally gets the exit shield, and the refuge dies back into the pool.
            TestHealthComponent hull = player.HealthComponent;
            bool protectedAtFullHealth = false;
            Assert.True(ArcadeRun.StepUntil(() =>
            {
                protectedAtFullHealth |= hull.CurrentHP == hull.MaxHP && player.StatusHandler.HasModifier("TestUncertainRefuge_DamageReduction");
                return !refuge.gameObject.activeSelf;
            }, 900));
            Assert.True(protectedAtFullHealth, "the refuge never protected the ally at full health");
            Assert.Contains(hits, h => h.health == player.HealthComponent && h.request.Type == HealthModificationType.ShieldRegen
                && h.request.WeaponKey == HarnessContent.UncertainRefuge);
            Assert.Equal(player.HealthComponent.MaxShield, player.HealthComponent.CurrentShield);
            Assert.True(refuge.HealthComponent.IsDead);
            Assert.DoesNotContain(refuge, manager.ActiveTestEmplacements);

            // Deployed again, the pool hands the same refuge out, and it serves its full time anew.
            vxn.currentAether = 30f;
            Press("Base/Skill2");
            Assert.True(refuge.gameObject.activeSelf);
            Assert.Contains(refuge, manager.ActiveTestEmplacements);
            for (int i = 0; i < 120; i++) Engine.Step();
            Assert.True(refuge.gameObject.activeSelf);
            Assert.False(refuge.HealthComponent.IsDead);
        }

        [Fact]
        public void ArkAngel_SpendsItsSyncChargeOnMissilesAndBeam_AndWhenItRunsDryDiesBackIntoThePool()
        {
            TestPlayerController player = Fly(null, out ArcadeSceneManager manager);
            var vxn = Assert.IsType<TestVXN_09>(player.AbilityHandler);
            Assert.True(ArcadeRun.StepUntil(() => vxn.UltimateCooldownRemaining <= 0f, 3600));
            vxn.currentAether = 100f;
            Press("Base/Ultimate");
            TestArkAngelPrototype ark = manager.ActiveTestEmplacements.OfType<TestArkAngelPrototype>().Single();
            Assert.Equal(ark.MaxSyncCharge, ark.CurrentSyncCharge);

            // It fights until its charge is spent while the owner's aether regenerates under the cap;
            // its missiles fly for the owner, so the owner's HUD never warns of them.
            var warning = (GameObject)Wire.Get(UnityEngine.Object.FindAnyObjectByType<TestUIManager>(), "missileWarningPanel");
            bool warned = false;
            Assert.True(ArcadeRun.StepUntil(() => { warned |= warning.activeSelf; return !ark.gameObject.activeSelf; }, 3600),
                $"sync left {ark.CurrentSyncCharge}");
            Assert.False(warned);
            Assert.Contains(hits, h => h.request.WeaponKey == "HSM-84" && h.enemy && h.request.SourceController == player);
            Assert.Contains(hits, h => h.request.WeaponKey == HarnessContent.ArkAngelPrototype && h.enemy);
            Assert.Equal(0f, ark.CurrentSyncCharge);
            Assert.True(ark.HealthComponent.IsDead);
            Assert.DoesNotContain(ark, manager.ActiveTestEmplacements);
        }
    }
}
