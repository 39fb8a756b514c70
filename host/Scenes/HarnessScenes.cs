// Host scenes: the game's test harness scenes, as their scene files would hold them. Each
// holds its harness component with the references and prefabs wired; the harness sets itself up
// from its own Start and the game's code does the rest.
//   VxnHarness           VxnEmplacementCombatMockupHarness: a VXN-09 owner and moving mock targets;
//                        its context-menu actions deploy the emplacements (--click "Spawn Uncertain
//                        Refuge", "Spawn Discarded Masterpiece", "Spawn Ark Angel Prototype").
//   ArkAngelHarness      ArkAngelRuntimeMockupHarness: an ArkAngel Prototype (missile pods from the
//                        pool, beam) and the mock target it hunts.
//   MissileLauncherTest  MissileLauncherTest: launches test missiles at moving target dummies on its
//                        timer and on the Space key.
//   Checkpoints          CheckpointSpawner: rings spawned into its target box by its context-menu
//                        action (--click "Spawn Rings In Target Box"); the player plane flies
//                        through them and each adds to the score label.
using System.Collections.Generic;
using Host.Content;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace Host.Scenes
{
    public static class HarnessScenes
    {
        public static void RegisterAll()
        {
            SceneRegistry.Register(VxnHarness.Name, VxnHarness.Build);
            SceneRegistry.Register(ArkAngelHarness.Name, ArkAngelHarness.Build);
            SceneRegistry.Register(MissileLauncherScene.Name, MissileLauncherScene.Build);
            SceneRegistry.Register(CheckpointsScene.Name, CheckpointsScene.Build);
        }

        /// <summary>
        /// The arcade scene manager a harness scene keeps for target registration, with its pool
        /// manager's missiles for the ArkAngel's pods (no level is built: its level is the scene's
        /// preset and there is no player plane to run it).
        /// </summary>
        internal static ArcadeSceneManager ArenaManager()
        {
            var go = new GameObject("Arcade Scene Manager", typeof(ArcadePoolManager), typeof(TimeStopManager),
                typeof(ArcadeSceneManager));
            var manager = go.GetComponent<ArcadeSceneManager>();
            go.GetComponent<ArcadePoolManager>().SetMany(
                "explosionClip", Art.Clip("Explosion"),
                "sonicBoomClip", Art.Clip("Sonic Boom"));
            manager.levelData = ArcadeContent.Level(ArcadeBattleScene.DefaultLevelId);
            manager.buildLevel = false;
            manager.playerPlanes = new PlaneStatsHandler[0];
            manager.poolManager = go.GetComponent<ArcadePoolManager>();
            manager.Set("timeStopManager", go.GetComponent<TimeStopManager>());
            AddMissilePool(manager.poolManager, WeaponContent.Weapon(ArkAngelPods), 12);
            return manager;
        }

        /// <summary>The ArkAngel Prototype's missile pods.</summary>
        internal const string ArkAngelPods = "HSM-84";

        /// <summary>A pool of inactive missiles for one weapon, as the pool manager's scene entry holds them.</summary>
        private static void AddMissilePool(ArcadePoolManager pool, WeaponData weapon, int count)
        {
            GameObject missilePrefab = HarnessContent.MissilePrefab(weapon.modelName + " Missile", weapon);
            Transform poolRoot = Marker("Missile Pool", Vector3.zero);
            var missiles = new List<TestMissile>();
            for (int i = 0; i < count; i++)
            {
                GameObject m = Object.Instantiate(missilePrefab, poolRoot);
                m.name = weapon.modelName + " Missile " + (i + 1);
                m.SetActive(false);
                missiles.Add(m.GetComponent<TestMissile>());
            }
            object entry = Wire.New(Wire.Get(pool, "missilePoolEntries").GetType().GetElementType());
            entry.Set("weaponKey", weapon.modelName);
            entry.Set("missiles", missiles);
            var entries = System.Array.CreateInstance(entry.GetType(), 1);
            entries.SetValue(entry, 0);
            pool.Set("missilePoolEntries", entries);
        }

        internal static Camera SceneCamera(Vector3 position)
        {
            var go = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
            go.tag = "MainCamera";
            go.transform.position = position;
            return go.GetComponent<Camera>();
        }

        internal static Transform Marker(string name, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            return go.transform;
        }
    }

    /// <summary>Scene "VxnHarness": VXN-09's emplacements against moving mock targets.</summary>
    public static class VxnHarness
    {
        public const string Name = "VxnHarness";

        public static void Build()
        {
            ArcadeSceneManager manager = HarnessScenes.ArenaManager();
            Camera camera = HarnessScenes.SceneCamera(new Vector3(0f, 140f, -260f));

            PlaneData vxn = PlaneContent.Plane("VXN-09");
            var hunter = HarnessContent.Data<TurretData>(HarnessContent.DiscardedMasterpiece);
            var escort = HarnessContent.Data<TurretData>(HarnessContent.ArkAngelPrototype);
            var refuge = HarnessContent.Data<UtilityStationData>(HarnessContent.UncertainRefuge);

            var go = new GameObject("VXN Emplacement Combat Mockup", typeof(VxnEmplacementCombatMockupHarness));
            go.GetComponent<VxnEmplacementCombatMockupHarness>().SetMany(
                "arcadeSceneManager", manager,
                "runtimeCameraTransform", camera.transform,
                "ownerSpawnPoint", HarnessScenes.Marker("Owner Spawn", new Vector3(0f, 120f, -150f)),
                "movementBoxCenter", HarnessScenes.Marker("Target Box Center", new Vector3(0f, 120f, 100f)),
                "vxnOwnerPrefab", HarnessContent.OwnerPlanePrefab(vxn),
                "vxnPlaneData", vxn,
                "targetHp", 150,
                "discardedMasterpiecePrefab", HarnessContent.TurretPrefab(hunter, 160, hunter.startingWeapons.ToArray()),
                "uncertainRefugePrefab", HarnessContent.RefugePrefab(refuge, 220),
                "arkAngelPrototypePrefab", HarnessContent.ArkAngelPrefab(escort, 300, HarnessScenes.ArkAngelPods));
        }
    }

    /// <summary>Scene "ArkAngelHarness": an ArkAngel Prototype against one moving, respawning target.</summary>
    public static class ArkAngelHarness
    {
        public const string Name = "ArkAngelHarness";

        public static void Build()
        {
            ArcadeSceneManager manager = HarnessScenes.ArenaManager();
            HarnessScenes.SceneCamera(new Vector3(0f, 130f, -120f));

            WeaponData pods = WeaponContent.Weapon(HarnessScenes.ArkAngelPods);
            var escort = HarnessContent.Data<TurretData>(HarnessContent.ArkAngelPrototype);
            GameObject ark = Object.Instantiate(HarnessContent.ArkAngelPrefab(escort, 300, pods.modelName),
                new Vector3(0f, 100f, 0f), Quaternion.identity);
            ark.name = HarnessContent.ArkAngelPrototype;

            GameObject target = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            target.name = "ArkAngel Mock Target";
            target.layer = LayerMask.NameToLayer("Destructible");
            target.transform.position = new Vector3(0f, 100f, 320f);
            target.transform.localScale = Vector3.one * 20f;
            var body = target.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = true;
            var health = target.AddComponent<TestHealthComponent>();
            var emplacement = target.AddComponent<TestEmplacement>();

            var go = new GameObject("ArkAngel Runtime Mockup", typeof(ArkAngelRuntimeMockupHarness));
            go.GetComponent<ArkAngelRuntimeMockupHarness>().SetMany(
                "arkAngel", ark.GetComponent<TestArkAngelPrototype>(),
                "arcadeSceneManager", manager,
                "targetHealth", health,
                "targetEmplacement", emplacement,
                "targetRigidbody", body,
                "targetCollider", target.GetComponent<Collider>(),
                "movementBoxCenter", HarnessScenes.Marker("Target Box Center", target.transform.position),
                "targetHp", 200);
        }
    }

    /// <summary>Scene "MissileLauncherTest": a launcher firing test missiles at three moving dummies.</summary>
    public static class MissileLauncherScene
    {
        public const string Name = "MissileLauncherTest";

        public static void Build()
        {
            HarnessScenes.SceneCamera(new Vector3(0f, 60f, -420f));

            var dummies = new List<Transform>();
            for (int i = 0; i < 3; i++)
            {
                var dummy = new GameObject("Target Dummy " + (i + 1), typeof(Rigidbody), typeof(SphereCollider), typeof(MovingTargetDummy));
                dummy.transform.position = new Vector3(-150f + 150f * i, 80f, 200f);
                dummy.GetComponent<SphereCollider>().radius = 6f;
                Models.AddModel(dummy, "Mesh");
                dummies.Add(dummy.transform);
            }

            WeaponData seeker = WeaponContent.Weapon("HSM-84");
            var launcher = new GameObject("Missile Launcher", typeof(MissileLauncherTest));
            launcher.transform.position = new Vector3(0f, 20f, -300f);
            Transform launchPoint = Models.Child(launcher, "Launch Point").transform;
            launchPoint.localPosition = new Vector3(0f, 3f, 2f);
            Models.AddModel(launcher, "Mesh");

            var test = launcher.GetComponent<MissileLauncherTest>();
            test.missilePrefab = HarnessContent.MissilePrefab("Test Missile", seeker).GetComponent<TestMissile>();
            test.launchPoint = launchPoint;
            test.targets = dummies;
            test.launchInterval = 2f;
            test.autoFire = true;
        }
    }

    /// <summary>Scene "Checkpoints": checkpoint rings along the player's line of flight and the score label.</summary>
    public static class CheckpointsScene
    {
        public const string Name = "Checkpoints";

        public static void Build()
        {
            new GameObject("InputManager", typeof(InputManager));
            BattleRig.Refs rig = BattleRig.Build();

            // The player plane, in flight without a scene manager (the controller's quick start).
            GameObject plane = ArcadePlanes.Build(PlaneContent.Plane("BRN-77"), rig.assigner, null);
            plane.transform.position = new Vector3(0f, 100f, 0f);
            plane.SetActive(true);

            GameObject ui = UI.Node((Transform)null, "Checkpoint UI");
            UI.Node(ui, "EventSystem", true, typeof(EventSystem));
            UI.Text(ui, "Score Caption", "Rings");
            var score = UI.Text(ui, "Score", "");

            // The volume the rings are spawned into: a long, narrow box ahead of the plane.
            var volume = new GameObject("Ring Volume", typeof(BoxCollider));
            volume.transform.position = new Vector3(0f, 100f, 300f);
            var box = volume.GetComponent<BoxCollider>();
            box.size = new Vector3(4f, 4f, 300f);
            box.isTrigger = true;
            box.enabled = false;

            var spawner = new GameObject("Checkpoint Spawner", typeof(CheckpointSpawner));
            spawner.GetComponent<CheckpointSpawner>().SetMany(
                "scoreTMP", score,
                "ringPrefab", HarnessContent.RingPrefab(15f),
                "targetBox", box,
                "spawnParent", spawner.transform,
                "spawnCount", 5);
        }
    }
}
