// Host content: the network prefabs of the networked match (scene "Match"), as the project's
// prefab files would hold them: the player object each client gets (PlayerNetworkData), one player
// plane and one bot plane per plane model (Controller stack: stats, health, weapons, storage,
// abilities, resonance, tractor beam, pickups), the lifeline with its team shield, the pooled
// pickup, the mine, and the finishing the networked emplacements (EmplacementContent) need in a
// match: their layers, colliders, target masks and the refuge's storage.
using System;
using System.Collections.Generic;
using Unity.Netcode;
using Unity.Netcode.Components;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host.Content
{
    /// <summary>
    /// Reads PlaneContent and EmplacementContent, which GameContent.Build produces, so it must run
    /// after that. Build refills every static property and list below, and EnsureBuilt decides
    /// whether a rebuild is needed.
    /// </summary>
    public static class MatchContent
    {
        /// <summary>
        /// These are the channel names passed to GameContent.Event; every component given the same
        /// name shares one GameEvent asset.
        /// </summary>
        public const string RoundState = "Round State";
        public const string HealthModified = "Health Modified";
        public const string AnyHealthModified = "Any Health Modified";
        public const string WeaponAmmoText = "Update Weapon Ammo Text";
        public const string ItemSelection = "Item Selection";

        /// <summary>Address of the player object in the catalogue (also tells whether this content is current).</summary>
        public const string PlayerAddress = "Match/Player";

        /// <summary>
        /// With 20 units per slot, a plane whose data lists 6 storage slots gets a capacity of 120
        /// units in the match.
        /// </summary>
        private const int StorageUnitsPerSlot = 20;

        /// <summary>
        /// These hold the objects of the latest Build; EnsureBuilt uses PlayerObject to see whether
        /// that build is still current.
        /// </summary>
        public static GameObject PlayerObject { get; private set; }
        public static GameObject LifelinePrefab { get; private set; }
        public static GameObject PickupPrefab { get; private set; }
        public static GameObject MinePrefab { get; private set; }
        public static MineData Mine { get; private set; }
        /// <summary>
        /// PlayerPlanes and BotPlanes are filled in PlaneContent.Planes order, so index i of each
        /// list is the same plane model.
        /// </summary>
        public static readonly List<GameObject> PlayerPlanes = new List<GameObject>();
        public static readonly List<GameObject> BotPlanes = new List<GameObject>();

        /// <summary>
        /// Maps a plane codename to its ability component type. NewPlane indexes this dictionary
        /// directly, so a codename missing here throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Type> s_Abilities = new Dictionary<string, Type>
        {
            ["BRN-77"] = typeof(BRN_77),
            ["HZ-V4"] = typeof(HZ_V4),
            ["SRX-3"] = typeof(SRX_3),
            ["VXN-09"] = typeof(VXN_09),
        };

        /// <summary>Builds the match prefabs unless the current catalogue already holds them.</summary>
        public static void EnsureBuilt()
        {
            // Both checks are needed. The static PlayerObject can outlive a catalogue that was
            // emptied since, and the catalogue lookup fails on a first call.
            if (Resources.Load<GameObject>(PlayerAddress) != null && PlayerObject != null)
                return;
            Build();
        }

        public static void Build()
        {
            // The lists are cleared first, so a rebuild replaces their planes instead of appending
            // a second set.
            PlayerPlanes.Clear();
            BotPlanes.Clear();

            PlayerObject = Prefab.Create("Player", typeof(NetworkObject), typeof(PlayerNetworkData));
            // Registering the player under PlayerAddress is what lets EnsureBuilt's Resources.Load
            // find it next time.
            Catalogue.Add(PlayerAddress, PlayerObject);

            foreach (PlaneData plane in PlaneContent.Planes)
            {
                // StorageHandler spends 20 units of storage space on each ammo pack; the plane data
                // counts its storage in slots, so the match planes hold the capacity in units.
                PlaneData data = UnityEngine.Object.Instantiate(plane);
                // Instantiate names the copy with a "(Clone)" suffix, so the original name is
                // restored. The clone also keeps the slot count in PlaneContent's own data
                // unchanged.
                data.name = plane.name;
                data.baseStorageCapacity = plane.baseStorageCapacity * StorageUnitsPerSlot;
                // The player and bot planes of one model share the same scaled data copy.
                PlayerPlanes.Add(NewPlane(data, typeof(PlayerController)));
                BotPlanes.Add(NewPlane(data, typeof(BotController)));
            }

            LifelinePrefab = NewLifeline();
            PickupPrefab = NewPickup();
            NewMine();
            // FinishEmplacements edits EmplacementContent's prefabs in place. The VXN-09 planes
            // hold those same prefab objects, so the edits reach them even though the planes were
            // built first.
            FinishEmplacements();
        }

        // ---- planes ---------------------------------------------------------------------

        private static GameObject NewPlane(PlaneData plane, Type controllerType)
        {
            bool isBot = controllerType == typeof(BotController);
            // The ability component comes from s_Abilities and the controller from the caller, so
            // one builder serves both player and bot planes of every model.
            GameObject go = Prefab.Create(plane.codename,
                typeof(NetworkObject), typeof(Rigidbody), typeof(CapsuleCollider), typeof(PlaneStatsHandler),
                typeof(StatusHandler), typeof(HealthComponent), typeof(WeaponHandler), typeof(StorageHandler),
                s_Abilities[plane.codename], typeof(PlanePartHandler), typeof(ResonanceHandler), typeof(NetworkTransform),
                controllerType, typeof(PickUpHandler));
            // The Player layer is what the playerLayerMask set on controllers and emplacements
            // selects.
            go.layer = LayerMask.NameToLayer("Player");

            var rb = go.GetComponent<Rigidbody>();
            rb.useGravity = false;
            // Heavy angular drag: the controller's torque turns the plane at a rate that follows the stick.
            rb.angularDamping = 1500f;
            var collider = go.GetComponent<CapsuleCollider>();
            collider.radius = 3f;
            collider.height = 12f;
            // Direction 2 lays the capsule along local Z: 12 units long with a 3-unit radius.
            collider.direction = 2;

            // The mods are copied from the PlaneContent prefab of the same codename, while
            // planeData takes the scaled clone instead of that prefab's data.
            var source = PlaneContent.PlanePrefabs[plane.codename].GetComponent<PlaneStatsHandler>();
            var stats = go.GetComponent<PlaneStatsHandler>();
            stats.planeData = plane;
            stats.engineMod = source.engineMod;
            stats.frameMod = source.frameMod;
            stats.storageMod = source.storageMod;
            stats.systemMod = source.systemMod;

            var health = go.GetComponent<HealthComponent>();
            // The destructible data is shared with the PlaneContent prefab, not copied.
            health.destructible = PlaneContent.PlanePrefabs[plane.codename].GetComponent<HealthComponent>().destructible;
            health.healthEvent = GameContent.Event(HealthModified);

            var weapons = go.GetComponent<WeaponHandler>();
            // Three empty slot children: left and right 2 units out and 0.5 down, centre 0.8 down
            // and 2 forward.
            weapons.SetMany(
                "leftWeaponSlot", Slot(go, "Left Weapon Slot", new Vector3(-2f, -0.5f, 1f)),
                "rightWeaponSlot", Slot(go, "Right Weapon Slot", new Vector3(2f, -0.5f, 1f)),
                "centreWeaponSlot", Slot(go, "Centre Weapon Slot", new Vector3(0f, -0.8f, 2f)),
                "weaponChangedEvent", GameContent.Event(Events.WeaponChanged));

            var storage = go.GetComponent<StorageHandler>();
            storage.updateWeaponAmmoTextEvent = GameContent.Event(WeaponAmmoText);
            storage.itemSelectionEvent = GameContent.Event(ItemSelection);

            // The cast requires every type in s_Abilities to derive from PlaneAbilitySet.
            var abilities = (PlaneAbilitySet)go.GetComponent(s_Abilities[plane.codename]);
            abilities.planeData = plane;
            // Only VXN-09 gets the emplacement prefabs. They are looked up by the same names as
            // HarnessContent's constants, and a missing key throws.
            if (abilities is VXN_09 vxn)
            {
                vxn.discardedMasterpiecePrefab = EmplacementContent.Prefabs["Discarded Masterpiece"];
                vxn.uncertainRefugePrefab = EmplacementContent.Prefabs["Uncertain Refuge"];
                vxn.arkAngelPrototypePrefab = EmplacementContent.Prefabs["ArkAngel Prototype"];
            }
            // Bot planes get no HUD, so their heroBattleUI field stays unset.
            if (!isBot)
            {
                // The owner's hero ability HUD travels with the player's plane.
                GameObject hud = Scenes.UI.Node(go, "Hero Battle UI", true, typeof(HeroBattleUI));
                Scenes.UI.AutoFill(hud.GetComponent<HeroBattleUI>(), hud);
                abilities.heroBattleUI = hud.GetComponent<HeroBattleUI>();
            }

            var controller = (Controller)go.GetComponent(controllerType);
            controller.roundStateEvent = GameContent.Event(RoundState);
            controller.destructibleLayerMask = LayerMask.GetMask("Destructible");
            controller.playerLayerMask = LayerMask.GetMask("Player");
            controller.obstacleLayerMask = LayerMask.GetMask("Obstacle");
            // Only bots get the accuracy settings; player controllers keep their defaults.
            if (controller is BotController bot)
                bot.SetMany("maxAccuracy", 90f, "inaccuracyMultiplier", 0.1f);

            // Every moving-part array gets an empty array rather than null, and the plane's single
            // model MeshRenderer is its only body renderer.
            GameObject model = Models.AddModel(go, plane.codename + " Model");
            var parts = go.GetComponent<PlanePartHandler>();
            parts.engineNoise = go.AddComponent<AudioSource>();
            parts.elevators = parts.rudders = parts.leftAilerons = parts.rightAilerons = Array.Empty<SkinnedMeshRenderer>();
            parts.leftElevons = parts.rightElevons = parts.sweepWingRenderers = Array.Empty<SkinnedMeshRenderer>();
            parts.nozzleBlendShapeIndexes = Array.Empty<int>();
            parts.nozzleValues = Array.Empty<float>();
            parts.staticPropellers = parts.flipbookPropellers = Array.Empty<GameObject>();
            parts.glowOnlyRenderers = Array.Empty<Renderer>();
            parts.bodyRenderers = new Renderer[] { model.GetComponent<MeshRenderer>() };

            // The bar sits 6 units up, above the 3-unit capsule radius.
            HealthBar(go, new Vector3(0f, 6f, 0f));
            go.FillEffects();
            return go;
        }

        private static Transform Slot(GameObject plane, string name, Vector3 localPosition)
        {
            Transform slot = Models.Child(plane, name).transform;
            slot.localPosition = localPosition;
            return slot;
        }

        /// <summary>The world-space bar over a plane or lifeline: split health and shield fills.</summary>
        private static void HealthBar(GameObject owner, Vector3 localPosition)
        {
            GameObject bar = Scenes.UI.Node(owner, "Health Bar", true, typeof(HealthBar));
            bar.transform.localPosition = localPosition;
            GameObject hull = Scenes.UI.Node(bar, "Health");
            GameObject shield = Scenes.UI.Node(bar, "Shield");
            bar.GetComponent<HealthBar>().SetMany(
                "healthLeft", Scenes.UI.Fill(hull, "Health Left"),
                "healthRight", Scenes.UI.Fill(hull, "Health Right"),
                "shieldLeft", Scenes.UI.Fill(shield, "Shield Left"),
                "shieldRight", Scenes.UI.Fill(shield, "Shield Right"));
        }

        // ---- lifeline -------------------------------------------------------------------

        private static GameObject NewLifeline()
        {
            // The mesh and the BoxCollider both use 12 by 40 by 12, so the visible bounds match
            // the hit box.
            GameObject go = Prefab.Create("Lifeline", typeof(NetworkObject), typeof(MeshFilter), typeof(MeshRenderer),
                typeof(Rigidbody), typeof(BoxCollider), typeof(HealthComponent), typeof(Lifeline));
            go.layer = LayerMask.NameToLayer("Destructible");
            go.GetComponent<MeshFilter>().sharedMesh = BoxMesh("Lifeline Mesh", new Vector3(12f, 40f, 12f));
            go.GetComponent<MeshRenderer>().sharedMaterial = Art.Material("Lifeline");
            go.GetComponent<Rigidbody>().useGravity = false;
            go.GetComponent<BoxCollider>().size = new Vector3(12f, 40f, 12f);

            var destructible = ScriptableObject.CreateInstance<DestructibleData>();
            destructible.name = "Lifeline Core";
            destructible.destructibleType = DestructibleType.Lifeline;
            // The lifeline has 400 HP behind a 150-point shield.
            destructible.maxHP = 400;
            destructible.maxShield = 150;
            var health = go.GetComponent<HealthComponent>();
            health.destructible = destructible;
            health.healthEvent = GameContent.Event(HealthModified);

            Models.AddModel(go, "Core Model");

            // The shield mesh bounds are 70 units on each axis, and the trigger radius of 35 is
            // half that, so the trigger reaches the edge of the bounds on every axis.
            GameObject shieldGo = Models.Child(go, "Shield", typeof(MeshFilter), typeof(MeshRenderer), typeof(SphereCollider), typeof(Shield));
            shieldGo.GetComponent<MeshFilter>().sharedMesh = BoxMesh("Shield Mesh", new Vector3(70f, 70f, 70f));
            shieldGo.GetComponent<MeshRenderer>().sharedMaterial = Art.Material("Team Shield");
            var sphere = shieldGo.GetComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 35f;
            Effects.Fill(shieldGo.GetComponent<Shield>());

            // A box 40 tall centred on the origin has its top at 20, so the bar at 26 sits 6 units
            // above it.
            HealthBar(go, new Vector3(0f, 26f, 0f));
            return go;
        }

        /// <summary>
        /// Only the bounds are replaced, centred on the origin, so the box size given here becomes
        /// the mesh's extent.
        /// </summary>
        private static Mesh BoxMesh(string name, Vector3 size)
        {
            Mesh mesh = Art.Mesh(name);
            mesh.bounds = new Bounds(Vector3.zero, size);
            return mesh;
        }

        // ---- pickup and mine ------------------------------------------------------------

        private static GameObject NewPickup()
        {
            // The pickup trigger has a radius of 6, around a crate mesh 3 units across.
            GameObject go = Prefab.Create("Pickup", typeof(NetworkObject), typeof(Rigidbody), typeof(SphereCollider), typeof(PickUp));
            go.GetComponent<Rigidbody>().useGravity = false;
            var sphere = go.GetComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 6f;
            GameObject model = Models.AddModel(go, "Crate Model");
            // The crate model must already carry a MeshFilter, since its mesh is replaced here.
            model.GetComponent<MeshFilter>().sharedMesh = BoxMesh("Crate Mesh", new Vector3(3f, 3f, 3f));
            return go;
        }

        private static void NewMine()
        {
            Mine = ScriptableObject.CreateInstance<MineData>();
            // The asset name and mineName share one string.
            Mine.name = Mine.mineName = "Proximity Mine";
            Mine.explosionRadius = 45f;
            Mine.damage = 35;
            Mine.explosionEffect = Models.ModelPrefab("Mine Explosion");
            Mine.explosionSound = Art.Clip("Mine Explosion");
            Mine.armedSound = Art.Clip("Mine Armed");
            Mine.detonationTime = 0.5f;
            Mine.armingTime = 1f;

            MinePrefab = Prefab.Create("Proximity Mine", typeof(NetworkObject), typeof(SphereCollider), typeof(Mine));
            var trigger = MinePrefab.GetComponent<SphereCollider>();
            trigger.isTrigger = true;
            // The trigger radius of 40 is smaller than the data's explosionRadius of 45.
            trigger.radius = 40f;
            MinePrefab.GetComponent<Mine>().mineData = Mine;
            // The component's damage is copied from the data, so both read 35.
            MinePrefab.GetComponent<Mine>().damage = Mine.damage;
            Models.AddModel(MinePrefab, "Mine Model");
        }

        // ---- emplacements ---------------------------------------------------------------

        private static void FinishEmplacements()
        {
            // Each check below adds or sets only what is missing. A repeat Build over the same
            // prefabs therefore adds no second StatusHandler, collider or StorageHandler.
            foreach (GameObject prefab in EmplacementContent.Prefabs.Values)
            {
                prefab.layer = LayerMask.NameToLayer("Destructible");
                // Tether Bloom and ArkAngel buff emplacements through their StatusHandler.
                if (!prefab.TryGetComponent(out StatusHandler _))
                    prefab.AddComponent<StatusHandler>();
                // A 3-unit SphereCollider is added only to prefabs that have no collider of any
                // kind.
                if (!prefab.TryGetComponent(out Collider _))
                    prefab.AddComponent<SphereCollider>().radius = 3f;

                if (prefab.TryGetComponent(out WeaponHandler weapons))
                    weapons.Set("weaponChangedEvent", GameContent.Event(Events.WeaponChanged));
                // An existing healthEvent is kept; only an empty one gets the shared Health
                // Modified channel.
                if (prefab.TryGetComponent(out HealthComponent health) && !health.healthEvent)
                    health.healthEvent = GameContent.Event(HealthModified);

                // As in the harness turret, the casts pass boxed LayerMask values instead of ints.
                if (prefab.TryGetComponent(out Turret turret))
                    turret.SetMany(
                        "destructibleLayerMask", (LayerMask)LayerMask.GetMask("Destructible"),
                        "playerLayerMask", (LayerMask)LayerMask.GetMask("Player"),
                        "obstacleLayerMask", (LayerMask)LayerMask.GetMask("Obstacle"));

                // Utility stations get only the destructible and player masks, with no obstacle
                // mask.
                if (prefab.TryGetComponent(out UtilityStation station))
                {
                    station.SetMany(
                        "destructibleLayerMask", (LayerMask)LayerMask.GetMask("Destructible"),
                        "playerLayerMask", (LayerMask)LayerMask.GetMask("Player"));
                    // The refuge rearms its occupants from its own reserve.
                    if (!prefab.TryGetComponent(out StorageHandler _))
                        prefab.AddComponent<StorageHandler>();
                }
            }
        }
    }
}
