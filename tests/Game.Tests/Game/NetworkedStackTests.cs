/*
 * Checks a Weapon's magazine, the spacing between shots and its reload: first with no owner, then
 * reloading from the ammo count of a networked StorageHandler. Each test's constructor resets the
 * static engine and starts a host. SpawnNetworked needs that host to spawn the storage as a
 * NetworkObject. TestWeaponOwner is the IWeaponUser the second weapon is initialised with, and it
 * sits on the same object as that storage. Each weapon is built around a WeaponData made in code.
 */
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

        /// <summary>
        /// Never reports a target: it returns false, gives the point 100 units ahead as the
        /// fallback and leaves the health null.
        /// </summary>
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
        /// <summary>
        /// The reset comes first, so objects from earlier tests are gone before this test's
        /// NetworkManager is created and started as host.
        /// </summary>
        public NetworkedStackTests()
        {
            Engine.Reset();
            new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost();
        }

        /// <summary>
        /// The NetworkObject is added before the component and spawned last, after the whole object
        /// is built; the host from the constructor must already be running for Spawn to succeed.
        /// </summary>
        private static T SpawnNetworked<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            var networkObject = go.AddComponent<NetworkObject>();
            T component = go.AddComponent<T>();
            networkObject.Spawn();
            return component;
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

            // The object stays inactive while Weapon is added, so its Awake and OnEnable run only
            // on SetActive(true), once weaponData is already set.
            var go = new GameObject("Weapon");
            go.SetActive(false);
            var weapon = go.AddComponent<Weapon>();
            weapon.weaponData = data;
            go.SetActive(true);
            return weapon;
        }

        #region Weapon
        [Fact]
        public void Weapon_EachShotTakesARound_AndAnEmptyMagazineReloadsAfterTheReloadTime()
        {
            Weapon weapon = CreateWeapon(magazine: 3, fireRate: 0.1f, reloadRate: 0.5f);
            // With a null owner there is no storage to draw on; the magazine still starts full at
            // 3 rounds.
            weapon.Initialize(null);
            Assert.Equal(3, weapon.ammoInCurrentMagCount);

            Assert.True(weapon.Fire(Vector3.forward * 50f));
            Assert.Equal(2, weapon.ammoInCurrentMagCount);

            // The fire rate spaces the shots.
            Assert.False(weapon.Fire(Vector3.forward * 50f));
            Assert.Equal(2, weapon.ammoInCurrentMagCount);

            // A fire rate of 0.1 s means that after 0.1 s of engine time the next shot is allowed,
            // so shots two and three empty the 3-round magazine.
            Engine.Run(0.1f);
            Assert.True(weapon.Fire(Vector3.forward * 50f));
            Engine.Run(0.1f);
            Assert.True(weapon.Fire(Vector3.forward * 50f));
            Assert.Equal(0, weapon.ammoInCurrentMagCount);

            // The last round starts the reload: the weapon can't fire until it is done.
            Assert.Equal(WeaponReadiness.NotReady, weapon.GetReadiness());
            // The 0.5 s reload is only 0.2 s in here, so the magazine is still empty; another 0.4
            // s makes 0.6 s, past the reload, and the magazine holds 3 again.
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
            // The reload looks up the ammo pack for the weapon's ammo class in this shared map;
            // the entry is removed at the end because the map outlives the test.
            var pack = ScriptableObject.CreateInstance<AmmoPack>();
            pack.ammoClass = AmmoClass.LowCaliber;
            pack.ammoAmountInPack = 10;
            AssetUtility.ammoPackMap[AmmoClass.LowCaliber] = pack;

            StorageHandler storage = SpawnNetworked<StorageHandler>("Owner");
            TestWeaponOwner owner = storage.gameObject.AddComponent<TestWeaponOwner>();
            // The storage is initialised before its count is set; 4 rounds cover one full 3-round
            // magazine plus 1 more.
            storage.Initialize(true);
            storage.UpdateAmmoInStorage(AmmoClass.LowCaliber, 4);

            Weapon weapon = CreateWeapon(magazine: 3, fireRate: 0.05f, reloadRate: 0.2f);
            weapon.Initialize(owner);

            // Three shots 0.05 s apart empty the magazine; 0.3 s is longer than the 0.2 s reload,
            // which takes 3 of the 4 stored rounds and leaves 1.
            for (int i = 0; i < 3; i++)
            {
                Assert.True(weapon.Fire(Vector3.forward * 50f));
                Engine.Run(0.05f);
            }
            Engine.Run(0.3f);
            Assert.Equal(3, weapon.ammoInCurrentMagCount);
            Assert.Equal(1, storage.GetAmmoInStorageCount(AmmoClass.LowCaliber));

            // The second reload can only take the 1 round left: the magazine ends with 1 and the
            // storage with 0.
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
            // The last round is fired and 0.3 s passes, but the empty storage gives nothing, so
            // the magazine stays at 0.
            Engine.Run(0.3f);
            Assert.Equal(0, weapon.ammoInCurrentMagCount);
            Assert.Equal(WeaponReadiness.NotReady, weapon.GetReadiness());

            AssetUtility.ammoPackMap.Remove(AmmoClass.LowCaliber);
        }
        #endregion
    }
}
