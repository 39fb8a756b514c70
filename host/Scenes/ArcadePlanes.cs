// Host scene part: the offline (Test*) player plane as the battle scenes place it, disabled until
// the scene manager picks it: stats, flight, resonance, status, health, weapons, the plane's hero
// ability set, path tracking and crash handling, bound to the scene's battle rig.
using System;
using System.Collections.Generic;
using Host.Content;
using UnityEngine;

namespace Host.Scenes
{
    /// <summary>
    /// Builds the offline player plane for the arcade scenes from one PlaneData. The components
    /// come from a fixed list plus the codename's ability type, and the mod settings are copied
    /// from the plane's content prefab.
    /// </summary>
    public static class ArcadePlanes
    {
        /// <summary>
        /// Holds, for each codename, the ability-set component type and the primary and secondary
        /// weapon keys. DemoFlightScene.s_Kits holds the same four entries as a separate table, so
        /// a plane added to one table is not seen by the other.
        /// </summary>
        private static readonly Dictionary<string, (Type abilities, string primary, string secondary)> s_Kits =
            new Dictionary<string, (Type, string, string)>
            {
                ["BRN-77"] = (typeof(TestBRN_77), "AC-20", "RK-F1"),
                ["HZ-V4"] = (typeof(TestHZ_V4), "SG-12", "RK-F1"),
                ["SRX-3"] = (typeof(TestSRX_3), "PLX-2", "HSM-84"),
                ["VXN-09"] = (typeof(TestVXN_09), "LMG-7", "HSM-84"),
            };

        public static GameObject Build(PlaneData plane, RequiredComponentsAutoAssigner assigner, ArcadeSceneManager arcade)
        {
            // A codename outside the four kit keys throws KeyNotFoundException here, before any
            // GameObject exists.
            var kit = s_Kits[plane.codename];
            var go = new GameObject("Plane " + plane.codename,
                typeof(Rigidbody), typeof(CapsuleCollider), typeof(PlaneStatsHandler), typeof(StatusHandler),
                typeof(ResonanceHandler), typeof(TestHealthComponent), typeof(TestWeaponHandler), typeof(PlanePartHandler),
                typeof(PathSegmentTracker), typeof(TubeRecentreCrashHandler), kit.abilities, typeof(TestPlayerController));
            go.tag = "Player";
            // The Player layer must exist in the project's layers; NameToLayer returns -1
            // otherwise, and -1 is not a valid layer.
            go.layer = LayerMask.NameToLayer("Player");
            // The plane stays inactive and takes no part in play until the scene manager activates
            // the plane it picks.
            go.SetActive(false);

            var rb = go.GetComponent<Rigidbody>();
            rb.useGravity = false;
            // The flight code steers by torque (ForceMode.Acceleration) from the accumulated stick
            // input times the plane's axis acceleration; the body's angular drag turns that into a
            // turn rate a pilot can hold (about 1 rad/s for a second of full stick).
            rb.angularDamping = 2000f;
            var collider = go.GetComponent<CapsuleCollider>();
            collider.radius = 2f;
            collider.height = 10f;
            // Direction 2 lays the capsule along local Z, so the body is 10 m long from nose to
            // tail and 4 m across.
            collider.direction = 2;

            GameObject prefab = PlaneContent.PlanePrefabs[plane.codename];
            var source = prefab.GetComponent<PlaneStatsHandler>();
            var stats = go.GetComponent<PlaneStatsHandler>();
            // Only the plane data comes from the argument. The four mods are copied from the
            // codename's prefab, so both must describe the same plane.
            stats.planeData = plane;
            stats.engineMod = source.engineMod;
            stats.frameMod = source.frameMod;
            stats.storageMod = source.storageMod;
            stats.systemMod = source.systemMod;

            // Hit points grow with the plane's base weight: a baseWeight of 30 gives maxHP 130.
            // The shield is a fixed 50.
            go.GetComponent<TestHealthComponent>().SetMany(
                "maxHP", 100 + plane.baseWeight,
                "maxShield", 50,
                "damageVFXEvent", GameContent.Event(Events.DamageLocation));

            TestWeapon primary = TestWeapons.Add(go, WeaponContent.Weapon(kit.primary));
            TestWeapon secondary = TestWeapons.Add(go, WeaponContent.Weapon(kit.secondary));
            var weapons = go.GetComponent<TestWeaponHandler>();
            // The starting list holds the primary first and the secondary second.
            weapons.Set("startingWeapons", new List<TestWeapon> { primary, secondary });
            weapons.onWeaponChangeEvent = GameContent.Event(Events.WeaponChanged);
            weapons.weaponAudio = go.AddComponent<AudioSource>();

            ((TestPlaneAbilitySet)go.GetComponent(kit.abilities)).planeData = plane;
            // Each kit's ability type must derive from TestPlaneAbilitySet, or this cast throws
            // InvalidCastException. The plane data is set on the ability set just above, before
            // the abilities are wired.
            CombatContent.WireAbilities((TestPlaneAbilitySet)go.GetComponent(kit.abilities));

            var player = go.GetComponent<TestPlayerController>();
            player.assigner = assigner;
            player.tracker = go.GetComponent<PathSegmentTracker>();
            player.updateFilterColorEvent = GameContent.Event(Events.UpdateFilterColor);
            player.arcadeSceneManager = arcade;
            player.cameraOffset = new Vector3(0f, 4f, -18f);
            // The destructible mask includes obstacles as well; the obstacle mask covers only the
            // Obstacle layer.
            player.destructibleLayerMask = LayerMask.GetMask("Destructible", "Obstacle");
            player.obstacleLayerMask = LayerMask.GetMask("Obstacle");

            GameObject model = Models.AddModel(go, "Model");
            var parts = go.GetComponent<PlanePartHandler>();
            parts.engineNoise = go.AddComponent<AudioSource>();
            // Every part array is set to an empty array rather than left null.
            parts.elevators = parts.rudders = parts.leftAilerons = parts.rightAilerons = Array.Empty<SkinnedMeshRenderer>();
            parts.leftElevons = parts.rightElevons = parts.sweepWingRenderers = Array.Empty<SkinnedMeshRenderer>();
            parts.nozzleBlendShapeIndexes = Array.Empty<int>();
            parts.nozzleValues = Array.Empty<float>();
            parts.staticPropellers = parts.flipbookPropellers = Array.Empty<GameObject>();
            parts.glowOnlyRenderers = Array.Empty<Renderer>();
            // The single added model is the plane's only body renderer, so it must carry a
            // MeshRenderer; GetComponent returns null otherwise.
            parts.bodyRenderers = new Renderer[] { model.GetComponent<MeshRenderer>() };
            go.FillEffects();
            return go;
        }
    }
}
