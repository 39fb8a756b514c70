/*
 * Flies the player's plane and its combat systems frame by frame and checks what comes out. Each
 * fact gets a fresh instance. The constructor clears the selection cache and hooks Record to the
 * static AnyHealthModified event, so every health change in the run lands in hits. Dispose undoes
 * all of this in turn. The scene facts load through ArcadeRun.Load and advance with
 * ArcadeRun.StepUntil and a frame budget. The heat and damage facts build bare objects and call
 * the components directly. Failure messages come from Why, which reads hits and the manager's live
 * enemies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Host.Content;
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
    /// Job G11, the player's flight and combat in a battle scene (ArcadeBattleScene) with its HUD,
    /// and the rules it rests on: weapon heat and overheat, shield before HP with damage modifiers,
    /// a barrel roll's resonance cost, and missiles that home, explode with falloff and knockback.
    /// </summary>
    [Collection("Engine")]
    public class FlightCombatTests : IDisposable
    {
        /// <summary>
        /// Built anew with each instance, since xunit makes one instance per fact, and disposed in
        /// Dispose.
        /// </summary>
        private readonly JobScene scene = JobScene.Offline("flight-combat-test-", false);
        /// <summary>
        /// One entry per health change: the component, the request, HP before, HP as read when the
        /// event fires, and whether the object has an ArcadeEnemyController. The component
        /// reference is kept even after its object is destroyed; see the null checks on shot-down
        /// enemies below.
        /// </summary>
        private readonly List<(TestHealthComponent health, TestHealthModificationRequest request, int previousHp, int hp, bool enemy)> hits =
            new List<(TestHealthComponent, TestHealthModificationRequest, int, int, bool)>();

        public FlightCombatTests()
        {
            // Cleared so no level or plane chosen in an earlier fact is still selected when this
            // one starts.
            SelectionCache.SelectedLevelData = null;
            SelectionCache.SelectedPlaneData = null;
            // The event is static, so this handler outlives the instance unless Dispose removes
            // it; a later fact would then keep writing into this instance's list.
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

        /// <summary>
        /// The previous shield value is not kept; the gun assertions only need HP before and after.
        /// </summary>
        private void Record(TestHealthComponent health, TestHealthModificationRequest request, int previousHp, int previousShield)
            => hits.Add((health, request, previousHp, health.CurrentHP, health.GetComponent<ArcadeEnemyController>() != null));

        /// <summary>
        /// Builds a failure message: the player's pose, then per component it hit the hit count,
        /// last HP and weapon key. It also gives the private magnetTarget read through Wire.Get,
        /// and each enemy in the player's local space, where positive z is ahead of the nose.
        /// </summary>
        private string Why(TestPlayerController player, ArcadeSceneManager manager) =>
            $"player at {player.transform.position} fwd {player.transform.forward} hits {string.Join(",", hits.Where(h => h.request.SourceController == player).GroupBy(h => h.health).Select(g => g.Key.name + g.Key.GetInstanceID() + ":" + g.Count() + ">" + g.Last().hp + "/" + g.Last().request.WeaponKey))} magnet {Wire.Get(player, "magnetTarget")} enemies "
            + string.Join(";", manager.ActiveEnemies.Select(e => player.transform.InverseTransformPoint(e.transform.position).ToString()));

        /// <summary>
        /// Looks the object up by name; a missing object or text component throws instead of
        /// returning empty.
        /// </summary>
        private static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

        [Fact]
        public void G11_StickAndThrottleFlyThePlane_AndFireOnAnEnemyInTheCrosshairShootsItDown()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            TestPlayerController player = manager.player;
            Assert.IsType<TestVXN_09>(player.AbilityHandler);
            // StepUntil advances up to 900 frames and reports whether the condition came true.
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 900));
            Vector3 start = player.transform.position;

            // Throttle up and hold the trigger; the stick puts the nose on the nearest Skiff ahead
            // until the guns have shot one down.
            ArcadeRun.Throttle(fire: true);
            // True once any enemy's HP reached zero from one of the player's LMG-7 rounds.
            bool ShotDown() => hits.Any(h => h.enemy && h.request.SourceController == player && h.request.WeaponKey == "LMG-7" && h.hp == 0);
            Quaternion turned = Quaternion.identity;
            // Each frame, steers at the nearest living enemy more than 30 m ahead, and keeps in
            // turned the rotation furthest from identity seen so far. That rotation later proves
            // the stick turned the plane.
            Assert.True(ArcadeRun.StepUntil(() =>
            {
                // The bare e test relies on Unity's bool conversion, which is false for destroyed
                // objects, so shot-down enemies drop out before IsDead is read.
                ArcadeEnemyController next = manager.ActiveEnemies
                    .Where(e => e && !e.Health.IsDead && player.transform.InverseTransformPoint(e.transform.position).z > 30f)
                    .OrderBy(e => player.transform.InverseTransformPoint(e.transform.position).z)
                    .FirstOrDefault();
                if (next != null) ArcadeRun.SteerTowards(player, next.transform.position);
                if (Quaternion.Angle(player.transform.rotation, Quaternion.identity) > Quaternion.Angle(turned, Quaternion.identity))
                    turned = player.transform.rotation;
                return ShotDown();
            }, 1800), "a Skiff shot down: " + Why(player, manager));

            // Throttle took the plane down the tube and the stick turned its nose.
            Assert.True(player.transform.position.z - start.z > 50f, $"flew on: {player.transform.position}");
            Assert.True(Quaternion.Angle(turned, Quaternion.identity) > 2f, "the stick turned the plane");

            // Each round hit the Skiff in the crosshair for the gun's damage, to zero.
            // (a shot-down enemy leaves the scene: its health reads as destroyed)
            var gunHits = hits.Where(h => h.request.SourceController == player && h.request.WeaponKey == "LMG-7").ToList();
            Assert.All(gunHits, h => Assert.True(h.enemy));
            // Each round takes 3 HP but never below zero: 2 HP left goes to 0, not -1.
            Assert.All(gunHits, h => Assert.Equal(Math.Max(0, h.previousHp - 3), h.hp));
            // Unity's == reports a destroyed object as null, which is what this check relies on.
            var downed = gunHits.Last(h => h.hp == 0).health;
            Assert.True(downed == null, "the Skiff shot down is gone from the scene");
            // ReferenceEquals still matches the destroyed object. The sum of 40 means a 40 HP
            // Skiff: thirteen rounds of 3 leave 1, and the fourteenth takes that last 1.
            Assert.Equal(40, gunHits.Where(h => ReferenceEquals(h.health, downed)).Sum(h => h.previousHp - h.hp));

            // The HUD follows: speed and throttle, enemy markers, radar contacts.
            for (int i = 0; i < 10; i++) Engine.Step();
            // Ten frames give the HUD time to catch up with the flight before it is read.
            Assert.EndsWith(" m/s", Text("Speed Text"));
            Assert.NotEqual("Stationary", Text("Speed Text"));
            Assert.True(GameObject.Find("Throttle Slider").GetComponent<Slider>().value > 0.3f);
            TestUIManager hud = UnityEngine.Object.FindAnyObjectByType<TestUIManager>();
            Assert.Contains(hud.RadarContacts, c => c.Type == RadarContactType.ArcadeEnemy);
            Assert.Contains(UnityEngine.Object.FindObjectsByType<TestHUDMarker>(FindObjectsSortMode.InstanceID),
                m => m.IsInUse && m.GetComponentsInChildren<TMP_Text>().Any(t => t.text == "Skiff"));
        }

        [Fact]
        public void Weapon_HeatRisesPerShot_WarnsPastThreeQuarters_OverheatLocksItForTheCooldown_AndHeatDecaysAfterADelay()
        {
            SceneHost.Setup();
            var gunner = new GameObject("Gunner");
            // The Step lets the new weapon's components start before the first shot.
            TestWeapon beam = TestWeapons.Add(gunner, WeaponContent.Weapon("PLX-2"));
            Engine.Step();
            Assert.True(beam.canOverHeat);
            Vector3 aim = gunner.transform.position + Vector3.forward * 100f;

            // The trigger held: a shot whenever the fire rate allows, one heat each, until it overheats.
            int shots = 0;
            var readiness = new List<(float heat, WeaponReadiness readiness)>();
            // The 600 frame cap ends the loop if the weapon never overheats; the assertions below
            // then fail.
            for (int frame = 0; frame < 600 && !beam.isOverheated; frame++)
            {
                if (beam.Fire(aim)) shots++;
                readiness.Add((beam.currentOverHeatCount, beam.Readiness));
                Engine.Step();
            }
            Assert.True(beam.isOverheated);
            // One heat per shot, so the count of accepted shots equals the maximum.
            Assert.Equal(beam.maxOverHeatCount, shots);
            // The readiness rule, with a max of 20 as an example: heat 15 is FullyReady, 16 is
            // UsableButCautious (above 15), and 20 or more is NotReady.
            Assert.All(readiness, r => Assert.Equal(
                r.heat >= beam.maxOverHeatCount ? WeaponReadiness.NotReady
                : r.heat > beam.maxOverHeatCount * 0.75f ? WeaponReadiness.UsableButCautious : WeaponReadiness.FullyReady,
                r.readiness));
            Assert.Contains(readiness, r => r.readiness == WeaponReadiness.UsableButCautious);

            // Locked for the cooldown penalty, then cold and ready again.
            float lockedFor = 0f;
            // The 10 s cap keeps a weapon that never cools from hanging the fact.
            while (beam.isOverheated && lockedFor < 10f)
            {
                Assert.False(beam.Fire(aim));
                Assert.Equal(WeaponReadiness.NotReady, beam.Readiness);
                Engine.Step();
                lockedFor += Engine.FrameTime;
            }
            // The lock lasts the cooldown penalty, give or take up to 0.1 s of frame rounding.
            Assert.InRange(lockedFor, beam.cooldownPenalty, beam.cooldownPenalty + 0.1f);
            Assert.Equal(0f, beam.currentOverHeatCount);
            Assert.Equal(WeaponReadiness.FullyReady, beam.Readiness);

            // A short burst's heat holds for the decay delay after the last shot, then bleeds off.
            for (int burst = 0; burst < 10; Engine.Step())
                if (beam.Fire(aim)) burst++;
            // The burst loop above steps in its increment, so one Fire is tried per frame until
            // ten succeed.
            float burstHeat = beam.currentOverHeatCount;
            Assert.Equal(10f, burstHeat);
            // Stops two frames short of the decay delay, e.g. a 1 s delay at 1/60 s frames gives
            // 58 steps, so the heat is read while it must still hold.
            for (int frame = 0; frame < (int)(beam.overHeatDecayDelay / Engine.FrameTime) - 2; frame++) Engine.Step();
            Assert.Equal(burstHeat, beam.currentOverHeatCount);
            for (int frame = 0; frame < 120; frame++) Engine.Step();
            Assert.Equal(0f, beam.currentOverHeatCount);
        }

        [Fact]
        public void Damage_TakesTheShieldFirst_ThenHP_TrueDamageSkipsTheShield_AndStatusModifiersScaleIt()
        {
            var target = new GameObject("Target", typeof(StatusHandler), typeof(TestHealthComponent));
            var health = target.GetComponent<TestHealthComponent>();
            var status = target.GetComponent<StatusHandler>();
            int deaths = 0;
            health.OnDeath += () => deaths++;
            // 100 HP and a shield of 20, as the first assertions read them back.
            health.Initialise(100, 20);
            void Hit(HealthModificationType type, int amount) =>
                health.ModifyHealth(new TestHealthModificationRequest(type, amount, Vector3.zero));

            // 15 into a 20 shield leaves 5 and HP untouched.
            Hit(HealthModificationType.Damage, 15);
            Assert.Equal((100, 5), (health.CurrentHP, health.CurrentShield));
            // What the shield can't hold goes through to HP.
            Hit(HealthModificationType.Damage, 15);
            Assert.Equal((90, 0), (health.CurrentHP, health.CurrentShield));
            // Regen of 50 stops at the shield's maximum of 20.
            Hit(HealthModificationType.ShieldRegen, 50);
            Assert.Equal(20, health.CurrentShield);
            Hit(HealthModificationType.TrueDamage, 10);
            Assert.Equal((80, 20), (health.CurrentHP, health.CurrentShield));

            // A damage-taken reduction (the refuge's -25%, an ability's -50%) scales what lands...
            status.ApplyModifier(new StatModifier(StatType.DamageTaken, 0f, -0.5f, 0f, true, "Guard", null));
            // The -0.5 halves the 10 to 5, which comes off the full shield: 20 to 15.
            Hit(HealthModificationType.Damage, 10);
            Assert.Equal((80, 15), (health.CurrentHP, health.CurrentShield));
            // ...and a heal bonus the heals.
            status.ApplyModifier(new StatModifier(StatType.Heal, 0f, 1f, 0f, true, "Mend", null));
            // The bonus doubles the heal of 5 to 10: 80 to 90.
            Hit(HealthModificationType.Heal, 5);
            Assert.Equal(90, health.CurrentHP);
            status.RemoveByBuffName("Guard");
            // Unguarded, 115 empties the 15 shield and the other 100 takes the 90 HP to zero,
            // clamped rather than negative.
            Hit(HealthModificationType.Damage, 115);
            Assert.Equal((0, 0), (health.CurrentHP, health.CurrentShield));
            Assert.True(health.IsDead);
            // A hit on a dead target does not raise OnDeath again.
            Hit(HealthModificationType.Damage, 10);
            Assert.Equal(1, deaths);
        }

        [Fact]
        public void BarrelRoll_RollsOnlyWithTheResonanceItSpends_SoTheChargeNeverGoesBelowZero()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            TestPlayerController player = manager.player;
            ResonanceHandler resonance = player.ResonanceHandler;
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 900));

            bool Rolling() => player.ResonanceHandler.IsRolling;
            // Holds the lowest charge seen across every Track call. Track samples it each frame
            // for up to 1200 frames.
            float lowest = float.MaxValue;
            bool Track(Func<bool> until)
            {
                return ArcadeRun.StepUntil(() => { lowest = Mathf.Min(lowest, resonance.CurrentCharge); return until(); }, 1200);
            }

            // A double tap with the starting quarter charge rolls and spends it.
            Assert.True(Track(() => resonance.CurrentCharge >= 25f));
            float before = resonance.CurrentCharge;
            // Two taps make the double tap that asks for a roll.
            InputDriver.Tap("Base/BarrelRoll", 2);
            Engine.Step();
            Assert.True(Rolling());
            // The roll costs 25, compared to one decimal place.
            Assert.Equal(before - 25f, resonance.CurrentCharge, 1);
            Assert.True(Track(() => !Rolling()));

            // Recharging from there, a double tap short of the cost is refused; at the cost it rolls.
            Assert.True(Track(() => resonance.CurrentCharge >= 18f));
            // Waits until 18 while still under the 25 cost, so the next tap is made short of it.
            Assert.True(resonance.CurrentCharge < 25f);
            InputDriver.Tap("Base/BarrelRoll", 2);
            Engine.Step();
            Assert.False(Rolling());
            Assert.True(Track(() => resonance.CurrentCharge >= 25f));
            InputDriver.Tap("Base/BarrelRoll", 2);
            Engine.Step();
            Assert.True(Rolling());
            Assert.True(Track(() => !Rolling()));
            Assert.True(lowest >= 0f, $"resonance went down to {lowest}");
        }

        [Fact]
        public void Missile_HomesOnItsTarget_ExplodesOnTheProximityFuse_WithFalloffAndKnockback_AndGoesBackToThePool()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(manager.player), 900));

            // Three dummies well away from the tube: the target, one beside it, one out of reach.
            TestHealthComponent Dummy(string name, Vector3 at)
            {
                // A 2 m sphere with no gravity, so the dummy hangs where it is put with 200 HP.
                var go = new GameObject(name, typeof(SphereCollider), typeof(Rigidbody), typeof(TestHealthComponent));
                go.transform.position = at;
                go.GetComponent<SphereCollider>().radius = 2f;
                go.GetComponent<Rigidbody>().useGravity = false;
                go.GetComponent<TestHealthComponent>().Initialise(200);
                return go.GetComponent<TestHealthComponent>();
            }
            var launch = new Vector3(3000f, 0f, 0f);
            // The target is 60 m to the side and 200 m ahead. The identity launch points along +z
            // past it, so reaching it takes homing.
            TestHealthComponent target = Dummy("Target", launch + new Vector3(60f, 0f, 200f));
            // Beside is 7 m from the target; Away is 40 m beyond it.
            TestHealthComponent beside = Dummy("Beside", target.transform.position + new Vector3(7f, 0f, 0f));
            TestHealthComponent away = Dummy("Away", target.transform.position + new Vector3(0f, 0f, 40f));

            var data = new MissileLaunchData { Target = target.transform, TargetPoint = target.transform.position, WeaponKey = "HSM-84" };
            manager.poolManager.LaunchMissile(launch, Quaternion.identity, data);
            // Single fails unless exactly one pooled missile is active.
            TestMissile missile = UnityEngine.Object.FindObjectsByType<TestMissile>(FindObjectsSortMode.None).Single(m => m.gameObject.activeInHierarchy);
            Assert.True(missile.isHoming);

            // It curves onto the target (launched pointing past it) and blows up beside it.
            Assert.True(ArcadeRun.StepUntil(() => target.CurrentHP < 200, 900), $"missile at {missile.transform.position}");
            Vector3 blast = missile.transform.position;
            // The fuse set it off within its trigger distance of the target, with 1 m of slack for
            // the last frame's travel.
            Assert.True(Vector3.Distance(blast, target.transform.position) <= missile.proximityTriggerDistance + 1f);
            int full = Mathf.RoundToInt(missile.damage);
            // The target takes the missile's damage in full, rounded to a whole HP.
            Assert.Equal(200 - full, target.CurrentHP);
            int besideDamage = 200 - beside.CurrentHP;
            // The falloff leaves Beside at least half of full damage but less than all of it; Away
            // takes none.
            Assert.InRange(besideDamage, full / 2, full - 1);
            Assert.Equal(200, away.CurrentHP);
            // The blast pushes what it hits away from it.
            Vector3 push = beside.GetComponent<Rigidbody>().linearVelocity;
            // A positive dot product means Beside's velocity points away from the blast point.
            Assert.True(Vector3.Dot(push, beside.transform.position - blast) > 0f, $"pushed {push}");

            // After its linger it is back in the pool, ready for the next launch.
            Assert.True(ArcadeRun.StepUntil(() => !missile.gameObject.activeSelf, 200));

            // One shot down in flight explodes where it is.
            manager.poolManager.LaunchMissile(launch, Quaternion.identity, data);
            TestMissile second = UnityEngine.Object.FindObjectsByType<TestMissile>(FindObjectsSortMode.None).Single(m => m.gameObject.activeInHierarchy);
            // 150 frames of flight first, then 50 damage to the missile's own health sets off the
            // explosion.
            for (int i = 0; i < 150; i++) Engine.Step();
            second.HealthComponent.ModifyHealth(new TestHealthModificationRequest(HealthModificationType.Damage, 50, Vector3.zero));
            Assert.True(ArcadeRun.StepUntil(() => !second.gameObject.activeSelf, 200));
            // The target's HP is unchanged from the first blast: the second missile did not damage
            // it.
            Assert.Equal(200 - full, target.CurrentHP);
        }

        [Fact]
        public void Radar_ListsTheArcadeEnemies_WarnsOfAMissileHomingOnThePlayer_AndAJammedPlayerSeesNeither()
        {
            ArcadeSceneManager manager = ArcadeRun.Load();
            TestPlayerController player = manager.player;
            TestUIManager hud = UnityEngine.Object.FindAnyObjectByType<TestUIManager>();
            Assert.True(ArcadeRun.StepUntil(() => ArcadeRun.Flying(player), 900));
            for (int i = 0; i < 10; i++) Engine.Step();

            Assert.NotEmpty(hud.RadarContacts);
            Assert.All(hud.RadarContacts, c => Assert.Equal(RadarContactType.ArcadeEnemy, c.Type));
            // One contact per enemy still active in the hierarchy.
            Assert.Equal(manager.ActiveEnemies.Count(e => e.gameObject.activeInHierarchy), hud.RadarContacts.Count);
            Assert.Equal("", Text("Missile Warning Text"));

            // A hostile seeker launched at the player: a missile contact and the warning with its time and distance.
            Vector3 from = player.transform.position + player.transform.forward * 400f + Vector3.up * 40f;
            manager.poolManager.LaunchMissile(from, Quaternion.LookRotation(-player.transform.forward),
                new MissileLaunchData { Target = player.transform, TargetPoint = player.transform.position, WeaponKey = "HSM-84" });
            // The warning panel is a private field, read through Wire.Get.
            var warning = (GameObject)Wire.Get(hud, "missileWarningPanel");
            Assert.False(warning.activeSelf);
            Assert.True(ArcadeRun.StepUntil(() => warning.activeSelf, 300));
            Assert.Contains(hud.RadarContacts, c => c.Type == RadarContactType.Missile);
            // The text is a header line, then an alert colour, seconds and metres.
            Assert.Matches(@"^MISSILE WARNING\n(RED|AMBER|YELLOW) ALERT \d+s - \d+ m$", Text("Missile Warning Text"));

            // Jammed: no contacts and no warning, until the jam runs out.
            player.StatusHandler.AddStatusEffect(new TestRadarJam(player.StatusHandler, 0.5f));
            for (int i = 0; i < 10; i++) Engine.Step();
            Assert.Empty(hud.RadarContacts);
            Assert.False(warning.activeSelf);
            Assert.True(ArcadeRun.StepUntil(() => hud.RadarContacts.Count > 0, 120));
            Assert.Contains(hud.RadarContacts, c => c.Type == RadarContactType.Missile);
        }
    }
}
