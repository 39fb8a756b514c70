using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Host.Content;
using Host.Scenes;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Jobs
{
    using Engine = UnityEngine.StandIn.Engine;

    /// <summary>
    /// The networked match started as the host starts it (scene Match: the session stage starts the
    /// host once the profile has loaded, then the match scene loads). The profile comes from the
    /// server stand-in started here for a new player, who owns only VXN-09.
    /// </summary>
    public abstract class MatchTestBase : IDisposable
    {
        private readonly JobScene scene = JobScene.Online("match-test-", "match-project");

        public void Dispose()
        {
            if (NetworkManager.Singleton) NetworkManager.Singleton.Shutdown();
            scene.Dispose();
        }

        protected static bool StepUntil(Func<bool> done, float maxSeconds)
        {
            int frames = (int)(maxSeconds / Engine.FrameTime);
            for (int i = 0; i < frames && !done(); i++) Engine.Step();
            return done();
        }

        protected static void Step(float seconds) => StepUntil(() => false, seconds);

        /// <summary>
        /// Loads Match and runs until the loadout phase shows its cards. Settings, when given, are
        /// applied to the MultiplayerManager as the lobby applies them, before the host starts.
        /// </summary>
        protected static void StartMatch(MatchSettings? settings = null)
        {
            SceneHost.Setup();
            Engine.FrameTime = 0.05f;
            SceneManager.LoadScene(MatchScene.Name);
            Engine.Step();
            if (settings.HasValue) MultiplayerManager.Instance.ApplyMatchSettings(settings.Value);
            Assert.True(StepUntil(() => ServerTime && ServerTime.LoadoutPhaseEndTime.Value > 0f && UIDriver.Find("Plane Card(Clone)[3]"), 30f),
                "the loadout phase never opened");
            Engine.Step();
        }

        protected static ServerTime ServerTime => UnityEngine.Object.FindAnyObjectByType<ServerTime>();

        protected static PlayerNetworkData LocalPlayer => PlayerDataUtility.GetLocalPlayerNetworkData();

        /// <summary>Picks VXN-09 (the fourth card, the plane the new player owns) and readies up.</summary>
        protected static void PickOwnedPlaneAndReady()
        {
            Assert.True(UIDriver.Click("Plane Card(Clone)[3]"));
            Engine.Step();
            Assert.True(UIDriver.Click("Ready Button"));
            Engine.Step();
        }

        /// <summary>Runs until the round clock runs (the start countdown is over).</summary>
        protected static void RunToRoundStart()
        {
            Assert.True(StepUntil(() => ServerTime.IsRoundStarted.Value
                && NetworkManager.Singleton.ServerTime.TimeAsFloat >= ServerTime.RoundStartTime.Value + 0.2f, 60f),
                "the round never started");
        }

        protected static Controller Plane(string name) => SpawnManager.Instance.activeControllers.First(c => c && c.name == name);
    }

    /// <summary>
    /// Job G17: networked match combat. Players and bots spawn per team, fly, fire and collect
    /// pickups; lifelines and planes take damage; the feed reports it. Then the rules it rests on.
    /// </summary>
    [Collection("Engine")]
    public class MatchCombatTests : MatchTestBase
    {
        [Fact]
        public void PlanesSpawnPerTeam_FlyAndFight_AShotLowersATargetsHP_AndAPickupIsCollected()
        {
            var feed = new List<string>();
            Application.logMessageReceived += OnLog;
            void OnLog(string message, string stack, LogType type) { if (message.StartsWith("[Feed]")) feed.Add(message); }
            try
            {
                StartMatch();
                PickOwnedPlaneAndReady();
                RunToRoundStart();

                List<Controller> planes = SpawnManager.Instance.activeControllers;
                Assert.Equal(6, planes.Count);
                Assert.Equal(3, planes.Count(p => p.EntityTeam == Team.Red));
                Assert.Equal(3, planes.Count(p => p.EntityTeam == Team.Blue));
                Controller guest = Plane("Guest");
                Assert.IsType<PlayerController>(guest);
                Assert.Equal("VXN-09", guest.GetComponent<PlaneStatsHandler>().planeData.codename);
                Assert.Equal(5, planes.Count(p => p is BotController));
                Assert.Contains("[Feed] Guest joined the match", feed);

                var start = planes.ToDictionary(p => p, p => p.transform.position);
                var collected = new List<PickUp>();
                foreach (PickupCategoryEntry category in PickupSpawner.Instance.pickupCategoryEntries)
                    foreach (PickUp pickup in category.pooledPickups)
                    {
                        PickUp p = pickup;
                        p.isActive.OnValueChanged += (was, now) => { if (was && !now) collected.Add(p); };
                    }

                // The player holds the trigger: rounds leave the magazine.
                InputDriver.Press("Base/FirePrimary");
                Step(2f);
                InputDriver.Release("Base/FirePrimary");
                Weapon gun = guest.WeaponHandler.GetSelectedWeapon();
                Assert.True(gun.ammoInCurrentMagCount < gun.maxAmmoInMag, "the player's shots took no rounds");

                // The player steers with the stick for the nearest pickup in the field while the bots
                // hunt each other: a shot lowers a target's HP and is scored; the pickup is collected.
                var flown = planes.ToDictionary(p => p, p => 0f);
                bool Fought()
                {
                    foreach (Controller p in planes)
                        flown[p] = Mathf.Max(flown[p], (p.transform.position - start[p]).magnitude);
                    SteerForNearestPickup(guest);
                    return feed.Any(m => m.Contains(" destroyed ")) && collected.Count > 0;
                }
                Assert.True(StepUntil(Fought, 120f), $"kills in the feed: {feed.Count(m => m.Contains(" destroyed "))}, pickups collected: {collected.Count}");
                InputDriver.Release("Base/PrimaryAxis");
                Assert.All(planes, p => Assert.True(flown[p] > 50f, p.name + " did not fly"));
                PlayerScoreEntry shooter = TeamManager.Instance.scoreEntries.First(e => e.damageDone > 0);
                Assert.Contains(TeamManager.Instance.scoreEntries, e => e.damageReceived > 0 && e.controllerId != shooter.controllerId);
                Assert.Contains(TeamManager.Instance.scoreEntries, e => e.kills > 0);
                Assert.Contains(TeamManager.Instance.scoreEntries, e => e.deaths > 0);
                Assert.All(collected, p => Assert.False(p.gameObject.activeSelf));
            }
            finally
            {
                Application.logMessageReceived -= OnLog;
            }
        }

        /// <summary>Holds the stick towards the nearest pickup lying in the field, as a pilot would.</summary>
        private static void SteerForNearestPickup(Controller plane)
        {
            if (!plane.gameObject.activeSelf) return;
            // The nearest one ahead of the nose, else the nearest at all.
            PickUp nearest = PickupSpawner.Instance.pickupCategoryEntries.SelectMany(c => c.pooledPickups)
                .Where(p => p.gameObject.activeSelf && p.isActive.Value)
                .OrderBy(p => Vector3.Dot(plane.transform.forward, (p.transform.position - plane.transform.position).normalized) > 0.5f ? 0 : 1)
                .ThenBy(p => (p.transform.position - plane.transform.position).sqrMagnitude).FirstOrDefault();
            if (!nearest) return;
            Vector3 local = plane.transform.InverseTransformDirection((nearest.transform.position - plane.transform.position).normalized);
            InputDriver.Press("Base/PrimaryAxis", new Vector2(Mathf.Clamp(local.x, -1f, 1f), Mathf.Clamp(local.y, -1f, 1f)));
        }

        /// <summary>Starts a match and runs to the start countdown: planes placed, nobody flying yet.</summary>
        private static Controller StartAtCountdown()
        {
            StartMatch();
            PickOwnedPlaneAndReady();
            Assert.True(StepUntil(() => ServerTime.IsRoundStarted.Value, 10f));
            Engine.Step();
            return Plane("Guest");
        }

        [Fact]
        public void StorageCountsTwentySpacePerStartedAmmoPack_RefusesWhatDoesNotFit_AndFreesWhatIsTaken()
        {
            StorageHandler storage = StartAtCountdown().GetComponent<StorageHandler>();
            int pack = AssetUtility.ammoPackMap[AmmoClass.MediumCaliber].ammoAmountInPack;
            int capacity = storage.NetMaxStorageSpace.Value;
            Assert.Equal(0, storage.StorageSpaceUsed.Value);

            storage.UpdateAmmoInStorage(AmmoClass.MediumCaliber, 1);
            Assert.Equal(20, storage.StorageSpaceUsed.Value);
            storage.UpdateAmmoInStorage(AmmoClass.MediumCaliber, pack - 1);
            Assert.Equal(20, storage.StorageSpaceUsed.Value);
            storage.UpdateAmmoInStorage(AmmoClass.MediumCaliber, 1);
            Assert.Equal(40, storage.StorageSpaceUsed.Value);
            Assert.Equal(pack + 1, storage.GetAmmoInStorageCount(AmmoClass.MediumCaliber));

            // A change whose packs would pass the capacity is refused whole.
            int free = (capacity - 40) / 20;
            storage.UpdateAmmoInStorage(AmmoClass.MediumCaliber, (free + 1) * pack);
            Assert.Equal(40, storage.StorageSpaceUsed.Value);
            Assert.Equal(pack + 1, storage.GetAmmoInStorageCount(AmmoClass.MediumCaliber));

            // Taking rounds out frees the packs they emptied; a store never goes below zero.
            storage.UpdateAmmoInStorage(AmmoClass.MediumCaliber, -2);
            Assert.Equal(20, storage.StorageSpaceUsed.Value);
            storage.UpdateAmmoInStorage(AmmoClass.MediumCaliber, -5 * pack);
            Assert.Equal(0, storage.StorageSpaceUsed.Value);
            Assert.Equal(0, storage.GetAmmoInStorageCount(AmmoClass.MediumCaliber));
        }

        /// <summary>Lays a pooled pickup of the given kind on the plane, as the spawner places one, and lets it be collected.</summary>
        private static PickUp Collect(Controller plane, PickUpType category, string pickupName)
        {
            PickupCategoryEntry entry = PickupSpawner.Instance.pickupCategoryEntries.First(c => c.type == category);
            PickUp pickup = entry.pooledPickups.First(p => !p.gameObject.activeSelf);
            pickup.transform.position = plane.transform.position;
            pickup.SetPickUpServerRpc(pickupName);
            Assert.True(StepUntil(() => !pickup.isActive.Value, 1f), pickupName + " was not collected");
            return pickup;
        }

        [Fact]
        public void APickupThatCanBeUsedAppliesAtOnce_ElseItIsStored_AndUsingTheStoredItemAppliesAndRemovesIt()
        {
            Controller guest = StartAtCountdown();
            StorageHandler storage = guest.GetComponent<StorageHandler>();
            HealthComponent health = guest.HealthComponent;

            // Ammo always applies: the rounds go to storage.
            PickUp ammo = Collect(guest, PickUpType.Ammo, "Low Caliber Ammo");
            Assert.False(ammo.gameObject.activeSelf);
            Assert.Equal(120, storage.GetAmmoInStorageCount(AmmoClass.LowCaliber));

            // A health pack at full hull can't be used: it is stored and selected.
            Collect(guest, PickUpType.HP, "Health Pack");
            Assert.Equal(health.MaxHP.Value, health.CurrentHP.Value);
            PickupStorageSlot slot = Assert.Single(storage.pickupsInStorage);
            Assert.Equal(PickUpType.HP, slot.type);
            Assert.Equal("Health Pack", storage.GetSelectedItem().displayName);

            // Used after damage, it heals a quarter of the hull and leaves the storage.
            health.ModifyHealth(HealthModificationType.Damage, 60, null, "Test");
            int hurt = health.CurrentHP.Value;
            storage.TryUseSelectedItem();
            Assert.Equal(Mathf.Min(health.MaxHP.Value, hurt + Mathf.RoundToInt(health.MaxHP.Value * 0.25f)), health.CurrentHP.Value);
            Assert.Empty(storage.pickupsInStorage);
            Assert.Null(storage.GetSelectedItem());

            // A weapon crate adds its weapon to the plane.
            Collect(guest, PickUpType.Weapon, "Plasma Lance Crate");
            Assert.Contains(guest.WeaponHandler.weapons, w => w.weaponData.modelName == "PLX-2");

            // The spawner keeps its field full: a collected pickup frees a place for the next one.
            PickupCategoryEntry ammoField = PickupSpawner.Instance.pickupCategoryEntries.First(c => c.type == PickUpType.Ammo);
            int Lying() => ammoField.pooledPickups.Count(p => p.gameObject.activeSelf && p.isActive.Value);
            Assert.True(StepUntil(() => Lying() == ammoField.poolSize, 60f), "the ammo field never filled");
            PickUp lying = ammoField.pooledPickups.First(p => p.gameObject.activeSelf);
            Controller flying = SpawnManager.Instance.activeControllers.First(c => c.gameObject.activeSelf);
            lying.transform.position = flying.transform.position;
            Assert.True(StepUntil(() => !lying.isActive.Value, 1f));
            // Planes flying about may collect others meanwhile: a pickup that wasn't lying comes.
            var left = ammoField.pooledPickups.Where(p => p.gameObject.activeSelf && p.isActive.Value).ToList();
            Assert.True(left.Count < ammoField.poolSize);
            Assert.True(StepUntil(() => ammoField.pooledPickups.Any(p => p.gameObject.activeSelf && p.isActive.Value && !left.Contains(p)),
                ammoField.spawnInterval + 1f), "the collected pickup was never replaced");
        }

        [Fact]
        public void ThePlaneThatTakesTheLastHPScoresTheKill_EarlierAttackersAssist_AndTheVictimRespawns()
        {
            Controller guest = StartAtCountdown();
            var feed = new List<string>();
            void OnLog(string message, string stack, LogType type) { if (message.StartsWith("[Feed]")) feed.Add(message); }
            Application.logMessageReceived += OnLog;
            try
            {
                List<Controller> enemies = SpawnManager.Instance.activeControllers.Where(c => c.EntityTeam != guest.EntityTeam).ToList();
                Controller first = enemies[0], second = enemies[1];
                HealthComponent health = guest.HealthComponent;

                // The attackers' damage stats (passives) may scale a hit: the scores follow what the hull lost.
                health.ModifyHealth(HealthModificationType.Damage, 40, first, "LMG-7");
                int lost = health.MaxHP.Value - health.CurrentHP.Value;
                Assert.True(lost >= 40);
                health.ModifyHealth(HealthModificationType.Damage, 1000, second, "AC-20");
                Assert.True(health.IsDead.Value);
                Assert.Equal(0, health.CurrentHP.Value);

                PlayerScoreEntry Score(Controller c) => TeamManager.Instance.GetOrCreateScoreEntry(c.NetworkObjectId);
                Assert.Equal((0, 1, lost), (Score(first).kills, Score(first).assists, Score(first).damageDone));
                Assert.Equal((1, 0, health.MaxHP.Value - lost), (Score(second).kills, Score(second).assists, Score(second).damageDone));
                Assert.Equal((1, health.MaxHP.Value), (Score(guest).deaths, Score(guest).damageReceived));

                // A dead plane takes no more damage; the feed names killer, victim and weapon.
                health.ModifyHealth(HealthModificationType.Damage, 10, first, "LMG-7");
                Assert.Equal(lost, Score(first).damageDone);
                Engine.Step();
                Assert.Contains($"[Feed] {second.name} destroyed Guest (AC-20)", feed);

                // Out of the match while dead, back at full hull after the respawn delay.
                Assert.False(guest.gameObject.activeSelf);
                Assert.True(StepUntil(() => guest.gameObject.activeSelf && !health.IsDead.Value, 6f), "the plane never respawned");
                Assert.Equal(health.MaxHP.Value, health.CurrentHP.Value);
            }
            finally
            {
                Application.logMessageReceived -= OnLog;
            }
        }

        [Fact]
        public void BotsChooseTheirStateFromHullWeaponAndTarget()
        {
            StartAtCountdown();
            BotController bot = SpawnManager.Instance.activeControllers.OfType<BotController>()
                .First(b => b.WeaponHandler.GetSelectedWeapon().maxAmmoInMag > 0);
            Weapon weapon = bot.WeaponHandler.GetSelectedWeapon();
            StorageHandler storage = bot.GetComponent<StorageHandler>();
            HealthComponent health = bot.HealthComponent;
            Controller enemyPlane = SpawnManager.Instance.activeControllers.First(c => c.EntityTeam != bot.EntityTeam);
            Lifeline enemyLifeline = SpawnManager.Instance.activeLifelines.First(l => l.EntityTeam != bot.EntityTeam);

            void Armed(bool loaded)
            {
                storage.UpdateAmmoInStorage(weapon.ammoClass, -10000);
                weapon.ammoInCurrentMagCount = loaded ? weapon.maxAmmoInMag : 0;
            }
            void Hull(bool low) => health.ModifyHealth(HealthModificationType.SetHP, low ? health.MaxHP.Value / 5 : health.MaxHP.Value, null, "Test");
            BotCombatState Next(BotCombatState from, Transform target = null)
            {
                bot.currentState = from;
                bot.target = target;
                BotStateUtility.StateActions[from](bot);
                return bot.currentState;
            }

            Hull(false);
            Armed(true);
            Assert.Equal(BotCombatState.EnemyHunt, Next(BotCombatState.Idle));
            Assert.Equal(BotCombatState.PlanePursuit, Next(BotCombatState.EnemyHunt, enemyPlane.transform));
            Assert.Equal(BotCombatState.LifelineApproach, Next(BotCombatState.EnemyHunt, enemyLifeline.transform));
            Assert.Equal(BotCombatState.EnemyHunt, Next(BotCombatState.PlanePursuit));
            Assert.Equal(BotCombatState.EnemyHunt, Next(BotCombatState.Flee));
            bot.transform.position = enemyPlane.transform.position - enemyPlane.transform.forward * (weapon.range * 0.5f);
            Assert.Equal(BotCombatState.PlaneDogfight, Next(BotCombatState.PlanePursuit, enemyPlane.transform));

            Armed(false);
            Assert.Equal(WeaponReadiness.NotReady, weapon.GetReadiness());
            Assert.Equal(BotCombatState.AmmoHunt, Next(BotCombatState.Idle));
            Assert.Equal(BotCombatState.AmmoHunt, Next(BotCombatState.EnemyHunt, enemyPlane.transform));
            Assert.Equal(BotCombatState.AmmoHunt, Next(BotCombatState.Flee));
            Assert.Equal(BotCombatState.Evade, Next(BotCombatState.PlaneDogfight, enemyPlane.transform));
            Assert.Equal(BotCombatState.AmmoHunt, Next(BotCombatState.Evade));

            Hull(true);
            Armed(true);
            Assert.Equal(BotCombatState.Flee, Next(BotCombatState.EnemyHunt, enemyPlane.transform));
            Assert.Equal(BotCombatState.Flee, Next(BotCombatState.AmmoHunt));
            Assert.Equal(BotCombatState.Flee, Next(BotCombatState.Evade));
            Assert.Equal(BotCombatState.Flee, Next(BotCombatState.Flee));
        }

        [Fact]
        public void Srx3StaticFieldBuffsAnAllyInRange_WithoutDamagingIt()
        {
            Controller guest = StartAtCountdown();
            Controller srx = SpawnManager.Instance.SpawnPlane(LoadoutItemSelectionManager.CreateDefaultLoadout("SRX-3"),
                guest.EntityTeam, NetworkManager.ServerClientId, true, "Zephyr");
            Engine.Step();
            srx.transform.position = guest.transform.position + guest.transform.forward * 100f;
            HealthComponent health = guest.HealthComponent;
            Assert.Equal(health.MaxHP.Value, health.CurrentHP.Value);

            Assert.True(srx.GetComponent<SRX_3>().UseSkill1());
            Assert.Equal(health.MaxHP.Value, health.CurrentHP.Value);
            Assert.True(guest.GetComponent<StatusHandler>().HasModifier("SRX_3_S1"));
        }

        [Fact]
        public void Hzv4TargetedSolutionBuffsOnlyItsOwnMines_EachOnItsOwnCopyOfTheMineData()
        {
            Controller guest = StartAtCountdown();
            Controller hz = SpawnManager.Instance.SpawnPlane(LoadoutItemSelectionManager.CreateDefaultLoadout("HZ-V4"),
                guest.EntityTeam, NetworkManager.ServerClientId, true, "Zephyr");
            Controller enemy = SpawnManager.Instance.activeControllers.First(c => c.EntityTeam != guest.EntityTeam);
            Mine Lay(Controller owner)
            {
                var mine = UnityEngine.Object.Instantiate(MatchContent.MinePrefab, new Vector3(0f, 2000f, 0f), Quaternion.identity).GetComponent<Mine>();
                mine.owner = owner;
                return mine;
            }
            Mine own = Lay(hz), theirs = Lay(enemy);
            hz.GetComponent<HZ_V4>().buffDelay = 0.5f;
            Step(1f);

            // Only the plane's own mine grows, and the MineData all mines of the type share stays as it was.
            Assert.Equal(45f * 1.1f, own.mineData.explosionRadius, 3);
            Assert.Same(MatchContent.Mine, theirs.mineData);
            Assert.Equal((45f, 35), (MatchContent.Mine.explosionRadius, MatchContent.Mine.damage));
        }
    }
}
