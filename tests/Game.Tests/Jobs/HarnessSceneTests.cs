using System;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Job G15: the test harness scenes, each run from the host's command line as a person runs
    /// it (context-menu clicks, the Space key): the harness sets itself up and its subject acts.
    /// </summary>
    [Collection("Engine")]
    public class HarnessSceneTests : IDisposable
    {
        private readonly JobScene scene = JobScene.Offline("harness-test-", createDataDir: false);
        private readonly HitLog hits;

        public HarnessSceneTests()
        {
            // The seed a fresh host starts from, so each run is the one its command line gives.
            UnityEngine.Random.InitState(0);
            hits = new HitLog();
        }

        public void Dispose()
        {
            hits.Dispose();
            scene.Dispose();
        }

        private static T[] All<T>() where T : UnityEngine.Object
            => UnityEngine.Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.InstanceID);

        [Fact]
        public void VxnHarness_DeploysEmplacementsThatKillMovingTargetsWhichRespawn()
        {
            // Deploy the hunter turret and the refuge; the second refuge is over the deploy limit.
            Assert.Equal(0, SceneHost.Run(new[] { "VxnHarness", "--seconds", "15",
                "--click", "1:Spawn Discarded Masterpiece", "--click", "1.5:Spawn Uncertain Refuge",
                "--click", "3:Spawn Uncertain Refuge" }));

            TestAbilityHarnessController owner = All<TestAbilityHarnessController>().Single();
            Assert.Equal("VXN-09 Mock Owner", owner.name);
            TestTurret turret = All<TestTurret>().Single();
            Assert.Same(owner, turret.Owner);
            TestUncertainRefuge refuge = All<TestUncertainRefuge>().Single();
            Assert.Same(owner, refuge.Owner);

            // The turret's gun hit the mock targets and killed at least one of them...
            var targets = All<TestEmplacement>().Where(e => e.name.StartsWith("Mock Target Sphere")).ToList();
            Assert.Equal(3, targets.Count);
            var gunHits = hits.Where(h => h.request.WeaponKey == "LMG-7" && targets.Any(t => t.HealthComponent == h.health)).ToList();
            Assert.NotEmpty(gunHits);
            Assert.Contains(gunHits, h => h.previousHp - h.request.Amount <= 0);
            // ...and each target is back in the fight, alive and registered again.
            ArcadeSceneManager manager = UnityEngine.Object.FindAnyObjectByType<ArcadeSceneManager>();
            foreach (TestEmplacement target in targets)
            {
                Assert.True(target.gameObject.activeInHierarchy, target.name + " should have respawned");
                Assert.False(target.HealthComponent.IsDead);
                Assert.Contains(target, manager.ActiveTestEmplacements);
            }

            // The refuge expired (12 s): dead, put away, and no longer a target the manager offers.
            Assert.True(refuge.HealthComponent.IsDead);
            Assert.False(refuge.gameObject.activeSelf);
            Assert.DoesNotContain(refuge, manager.ActiveTestEmplacements);
        }

        [Fact]
        public void ArkAngelHarness_FiresMissilesAndBeamsAtItsTargetWhichRespawns()
        {
            Assert.Equal(0, SceneHost.Run(new[] { "ArkAngelHarness", "--seconds", "20" }));

            TestHealthComponent target = All<TestHealthComponent>().Single(h => h.name == "ArkAngel Mock Target");
            var onTarget = hits.Where(h => h.health == target && h.request.Type == HealthModificationType.Damage).ToList();
            Assert.Contains(onTarget, h => h.request.WeaponKey == "HSM-84");               // missile pods
            Assert.Contains(onTarget, h => h.request.WeaponKey == "ArkAngel Prototype");   // the beam's ticks
            int kill = onTarget.FindIndex(h => h.previousHp - h.request.Amount <= 0);
            Assert.True(kill >= 0, "the target should have been destroyed");
            // Respawned with its full 200 HP, it is hit again.
            Assert.Contains(onTarget.Skip(kill + 1), h => h.previousHp == 200);
            Assert.True(target.gameObject.activeInHierarchy);
        }

        [Fact]
        public void MissileLauncherTest_LaunchesOnItsTimerAndOnSpace_AtDummiesMovingInsideTheirBounds()
        {
            // Timer launches at 2 s and 4 s; Space adds one at 3 s.
            Assert.Equal(0, SceneHost.Run(new[] { "MissileLauncherTest", "--seconds", "5.5", "--press", "3:Space" }));

            TestMissile[] missiles = All<TestMissile>().Where(m => m.gameObject.scene.IsValid()).ToArray();
            Assert.Equal(3, missiles.Length);
            Vector3 launchPoint = GameObject.Find("Launch Point").transform.position;
            // The first has flown off toward a dummy (pre-launch fall and ignition take 2.35 s).
            Assert.Contains(missiles, m => (m.transform.position - launchPoint).magnitude > 30f);

            foreach (MovingTargetDummy dummy in All<MovingTargetDummy>())
            {
                Vector3 p = dummy.transform.position;
                Assert.True(dummy.GetComponent<Rigidbody>().linearVelocity.magnitude > 1f, dummy.name + " should be moving");
                Assert.InRange(p.x, -dummy.moveBounds.x, dummy.moveBounds.x);
                Assert.InRange(p.y, 0f, dummy.moveBounds.y);
                Assert.InRange(p.z, -dummy.moveBounds.z, dummy.moveBounds.z);
            }
        }

        [Fact]
        public void Checkpoints_SpawnedRingsEachScoreOnceWhenThePlayerFliesThrough()
        {
            Assert.Equal(0, SceneHost.Run(new[] { "Checkpoints", "--seconds", "14",
                "--click", "0.5:Spawn Rings In Target Box", "--press", "1:ThrottleUp:6" }));

            CheckpointRing[] rings = All<CheckpointRing>().Where(r => r.gameObject.scene.IsValid()).ToArray();
            Assert.Equal(5, rings.Length);
            Assert.All(rings, r => Assert.False(r.GetComponent<Collider>().enabled));   // each one passed
            Assert.Equal("5", GameObject.Find("Score").GetComponent<TMP_Text>().text);
        }
    }
}
