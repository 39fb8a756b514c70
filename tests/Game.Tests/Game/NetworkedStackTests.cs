using Unity.Netcode;
using UnityEngine;
using Xunit;

namespace Game.Tests.Game
{
    using Engine = UnityEngine.StandIn.Engine;

    /// <summary>A minimal weapon user: the object that holds the storage a weapon reloads from.</summary>
    public class TestWeaponOwner : MonoBehaviour, IWeaponUser
    {
        public Vector3 GetTargetWorldPosition() => transform.position + transform.forward * 100f;
        public bool IsServerControlled => true;
        public NetworkObject NetworkObjectReference => GetComponent<NetworkObject>();
        public Transform Transform => transform;
        public Team Team => Team.Red;
        public DemoFlightSceneManager DemoFlightManager => null;
        public ArcadeSceneManager ArcadeSceneManager => null;

        public bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent targetHealth)
        {
            fallbackPosition = GetTargetWorldPosition();
            targetHealth = null;
            return false;
        }
    }

    // The engine and Netcode stand-ins are static worlds: these tests share the engine collection.
    [Collection("Engine")]
    public class NetworkedStackTests
    {
        public NetworkedStackTests()
        {
            Engine.Reset();
            new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost();
        }

        private static T SpawnNetworked<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            var networkObject = go.AddComponent<NetworkObject>();
            T component = go.AddComponent<T>();
            networkObject.Spawn();
            return component;
        }

        private static HealthComponent SpawnHealth(int maxHP, int maxShield)
        {
            var health = SpawnNetworked<HealthComponent>("Target");
            health.destructible = ScriptableObject.CreateInstance<DestructibleData>();
            health.destructible.maxHP = maxHP;
            health.destructible.maxShield = maxShield;
            health.InitializeHealthServerRpc();
            return health;
        }

        private static Weapon CreateWeapon(int magazine, float fireRate, float reloadRate)
        {
            var data = ScriptableObject.CreateInstance<WeaponData>();
            data.modelName = "Test Gun";
            data.ammoClass = AmmoClass.LowCaliber;
            data.maxAmmoInMag = magazine;
            data.fireRate = fireRate;
            data.reloadRate = reloadRate;
            data.range = 100f;
            data.damage = 10;

            var go = new GameObject("Weapon");
            go.SetActive(false);
            var weapon = go.AddComponent<Weapon>();
            weapon.weaponData = data;
            go.SetActive(true);
            return weapon;
        }

        #region HealthComponent
        [Fact]
        public void HealthComponent_DamageEmptiesTheShieldBeforeHP_AndTheComponentDiesAtZero()
        {
            HealthComponent health = SpawnHealth(maxHP: 100, maxShield: 30);
            int deaths = 0;
            health.OnDeath += () => deaths++;

            Assert.False(health.IsDead.Value);
            Assert.Equal(100, health.CurrentHP.Value);
            Assert.Equal(30, health.CurrentShield.Value);

            health.ModifyHealth(HealthModificationType.Damage, 20, null, "test");
            Assert.Equal(10, health.CurrentShield.Value);
            Assert.Equal(100, health.CurrentHP.Value);

            // The shield takes what it has left; the rest goes to HP.
            health.ModifyHealth(HealthModificationType.Damage, 25, null, "test");
            Assert.Equal(0, health.CurrentShield.Value);
            Assert.Equal(85, health.CurrentHP.Value);

            health.ModifyHealth(HealthModificationType.Damage, 200, null, "test");
            Assert.Equal(0, health.CurrentHP.Value);
            Assert.True(health.IsDead.Value);
            Assert.Equal(1, deaths);

            // A dead component takes no further changes until it is initialized again.
            health.ModifyHealth(HealthModificationType.Heal, 50, null, "test");
            Assert.Equal(0, health.CurrentHP.Value);

            health.InitializeHealthServerRpc();
            Assert.False(health.IsDead.Value);
            Assert.Equal(100, health.CurrentHP.Value);
            Assert.Equal(30, health.CurrentShield.Value);
        }

        [Fact]
        public void HealthComponent_TrueDamageSkipsTheShield_AndForceKillDiesOnce()
        {
            HealthComponent health = SpawnHealth(maxHP: 50, maxShield: 40);
            int deaths = 0;
            health.OnDeath += () => deaths++;

            health.ModifyHealth(HealthModificationType.TrueDamage, 15, null, "test");
            Assert.Equal(40, health.CurrentShield.Value);
            Assert.Equal(35, health.CurrentHP.Value);

            health.ForceKill();
            health.ForceKill();
            Assert.True(health.IsDead.Value);
            Assert.Equal(0, health.CurrentHP.Value);
            Assert.Equal(1, deaths);
        }
        #endregion

        #region Weapon
        [Fact]
        public void Weapon_EachShotTakesARound_AndAnEmptyMagazineReloadsAfterTheReloadTime()
        {
            Weapon weapon = CreateWeapon(magazine: 3, fireRate: 0.1f, reloadRate: 0.5f);
            weapon.Initialize(null);
            Assert.Equal(3, weapon.ammoInCurrentMagCount);

            Assert.True(weapon.Fire(Vector3.forward * 50f));
            Assert.Equal(2, weapon.ammoInCurrentMagCount);

            // The fire rate spaces the shots.
            Assert.False(weapon.Fire(Vector3.forward * 50f));
            Assert.Equal(2, weapon.ammoInCurrentMagCount);

            Engine.Run(0.1f);
            Assert.True(weapon.Fire(Vector3.forward * 50f));
            Engine.Run(0.1f);
            Assert.True(weapon.Fire(Vector3.forward * 50f));
            Assert.Equal(0, weapon.ammoInCurrentMagCount);

            // The last round starts the reload: the weapon can't fire until it is done.
            Assert.Equal(WeaponReadiness.NotReady, weapon.GetReadiness());
            Engine.Run(0.2f);
            Assert.False(weapon.Fire(Vector3.forward * 50f));
            Assert.Equal(0, weapon.ammoInCurrentMagCount);

            Engine.Run(0.4f);
            Assert.Equal(3, weapon.ammoInCurrentMagCount);
            Assert.Equal(WeaponReadiness.FullyReady, weapon.GetReadiness());
            Assert.True(weapon.Fire(Vector3.forward * 50f));
        }

        [Fact]
        public void Weapon_ReloadTakesOnlyTheRoundsTheOwnersStorageHolds()
        {
            var pack = ScriptableObject.CreateInstance<AmmoPack>();
            pack.ammoClass = AmmoClass.LowCaliber;
            pack.ammoAmountInPack = 10;
            AssetUtility.ammoPackMap[AmmoClass.LowCaliber] = pack;

            StorageHandler storage = SpawnNetworked<StorageHandler>("Owner");
            TestWeaponOwner owner = storage.gameObject.AddComponent<TestWeaponOwner>();
            storage.Initialize(true);
            storage.UpdateAmmoInStorage(AmmoClass.LowCaliber, 4);

            Weapon weapon = CreateWeapon(magazine: 3, fireRate: 0.05f, reloadRate: 0.2f);
            weapon.Initialize(owner);

            for (int i = 0; i < 3; i++)
            {
                Assert.True(weapon.Fire(Vector3.forward * 50f));
                Engine.Run(0.05f);
            }
            Engine.Run(0.3f);
            Assert.Equal(3, weapon.ammoInCurrentMagCount);
            Assert.Equal(1, storage.GetAmmoInStorageCount(AmmoClass.LowCaliber));

            for (int i = 0; i < 3; i++)
            {
                Assert.True(weapon.Fire(Vector3.forward * 50f));
                Engine.Run(0.05f);
            }
            Engine.Run(0.3f);
            Assert.Equal(1, weapon.ammoInCurrentMagCount);
            Assert.Equal(0, storage.GetAmmoInStorageCount(AmmoClass.LowCaliber));

            // Out of rounds altogether: the weapon is not ready and a reload does nothing.
            Assert.True(weapon.Fire(Vector3.forward * 50f));
            Engine.Run(0.3f);
            Assert.Equal(0, weapon.ammoInCurrentMagCount);
            Assert.Equal(WeaponReadiness.NotReady, weapon.GetReadiness());

            AssetUtility.ammoPackMap.Remove(AmmoClass.LowCaliber);
        }
        #endregion

        #region TeamManager
        [Fact]
        public void TeamManager_ScoreEntriesGrowOnePerController_AndCollectThatControllersScores()
        {
            TeamManager teamManager = new GameObject("TeamManager").AddComponent<TeamManager>();
            Assert.Same(teamManager, TeamManager.Instance);
            Assert.Empty(teamManager.scoreEntries);

            PlayerScoreUtility.AddDamageDone(7, 30);
            PlayerScoreUtility.RegisterKill(7);
            Assert.Single(teamManager.scoreEntries);

            PlayerScoreUtility.RegisterDeath(9);
            PlayerScoreUtility.AddDamageReceived(9, 30);
            PlayerScoreUtility.AddDamageDone(7, 5);
            Assert.Equal(2, teamManager.scoreEntries.Count);

            PlayerScoreEntry shooter = teamManager.GetOrCreateScoreEntry(7);
            Assert.Same(shooter, teamManager.scoreEntries.Find(e => e.controllerId == 7));
            Assert.Equal(35, shooter.damageDone);
            Assert.Equal(1, shooter.kills);
            Assert.Equal(0, shooter.deaths);

            PlayerScoreEntry victim = teamManager.GetOrCreateScoreEntry(9);
            Assert.Equal(1, victim.deaths);
            Assert.Equal(30, victim.damageReceived);
            Assert.Equal(2, teamManager.scoreEntries.Count);
        }
        #endregion
    }
}
