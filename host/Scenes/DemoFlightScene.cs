// Host scene "DemoFlight": the offline team match, as the scene file would hold it: the demo flight
// manager with its pools (tracers, sonic booms, explosions, audio, RK-F1 and HSM-84 missiles), the
// nav map and its pathfinder, four team lifelines 900 m apart with shields around them, rock
// pillars, a missile battery aimed at the player, the player planes (placed disabled; the manager
// picks one) with the battle rig, fifteen bots (teams of up to five), the kill feed and the team
// badges. The manager assigns teams, places everyone and runs the match; nothing here plays it.
using System;
using System.Collections.Generic;
using Host.Content;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// Lays out the whole DemoFlight scene in code and wires each object to the
    /// DemoFlightSceneManager; nothing here starts or runs the match.
    /// </summary>
    public static class DemoFlightScene
    {
        public const string Name = "DemoFlight";

        /// <summary>Where the four lifelines stand (x, z) at <see cref="LifelineHeight"/>.</summary>
        public static readonly Vector2[] LifelineSpots =
        {
            new Vector2(-450f, -450f), new Vector2(450f, -450f), new Vector2(450f, 450f), new Vector2(-450f, 450f),
        };

        /// <summary>
        /// Lifelines sit at (±450, ±450), so neighbouring lifelines stand 900 m apart and opposite
        /// ones about 1273 m apart. All of them are 260 m up, inside the nav volume.
        /// </summary>
        public const float LifelineHeight = 260f;
        /// <summary>
        /// Used both as each shield sphere's radius and for the spawn-node search box, a 500 m cube
        /// centred on the lifeline. Neighbouring shields cannot meet, because 250 + 250 is less
        /// than 900.
        /// </summary>
        public const float ShieldRadius = 250f;

        /// <summary>The nav volume: 1600 × 560 × 1600 m in 80 m cells, from the ground up.</summary>
        public static readonly Vector3 NavCentre = new Vector3(0f, 280f, 0f);
        /// <summary>
        /// Centred 280 m up with a height of 560 m, the volume runs from y 0 to 560 and from -800
        /// to 800 in x and z. With 80 m cells that gives 20 × 7 × 20 = 2800 cells.
        /// </summary>
        public static readonly Vector3 NavSize = new Vector3(1600f, 560f, 1600f);
        public const float NavCellSize = 80f;

        /// <summary>
        /// Fifteen bots: four each of BRN-77, HZ-V4 and SRX-3, and three VXN-09. Every codename
        /// must be a key in s_Kits and be known to PlaneContent.Plane.
        /// </summary>
        private static readonly (string name, string plane)[] s_Bots =
        {
            ("Kestrel", "BRN-77"), ("Marauder", "HZ-V4"), ("Zephyr", "SRX-3"), ("Tinker", "VXN-09"),
            ("Viper", "BRN-77"), ("Raven", "SRX-3"), ("Orca", "HZ-V4"), ("Falcon", "VXN-09"),
            ("Hornet", "BRN-77"), ("Mako", "HZ-V4"), ("Wraith", "SRX-3"), ("Bolt", "VXN-09"),
            ("Condor", "BRN-77"), ("Jackal", "HZ-V4"), ("Specter", "SRX-3"),
        };

        /// <summary>
        /// The same four kits as ArcadePlanes.s_Kits, kept here as a separate table.
        /// </summary>
        private static readonly Dictionary<string, (Type abilities, string primary, string secondary)> s_Kits =
            new Dictionary<string, (Type, string, string)>
            {
                ["BRN-77"] = (typeof(TestBRN_77), "AC-20", "RK-F1"),
                ["HZ-V4"] = (typeof(TestHZ_V4), "SG-12", "RK-F1"),
                ["SRX-3"] = (typeof(TestSRX_3), "PLX-2", "HSM-84"),
                ["VXN-09"] = (typeof(TestVXN_09), "LMG-7", "HSM-84"),
            };

        /// <summary>
        /// Builds in dependency order. The manager is made early because the feed, planes, bots and
        /// battery all point at it, and every obstacle and lifeline exists before the nav map is
        /// baked from their bounds.
        /// </summary>
        public static void Build()
        {
            new GameObject("InputManager", typeof(InputManager));
            BattleRig.Refs rig = BattleRig.Build();

            var managerGo = new GameObject("Demo Flight Scene Manager", typeof(DemoFlightSceneManager));
            var manager = managerGo.GetComponent<DemoFlightSceneManager>();

            // Arena: rock pillars at the edges, the battery's platform in the middle.
            var obstacles = new List<Bounds>();
            // Four pillars stand 700 m out on each axis, each 200 × 560 × 200 m and centred 280 m
            // up, so each spans the whole nav height from 0 to 560 m. The pillar at z 700 reaches
            // from 600 to 800, the edge of the volume.
            foreach (Vector3 spot in new[] { new Vector3(0f, 280f, 700f), new Vector3(0f, 280f, -700f), new Vector3(700f, 280f, 0f), new Vector3(-700f, 280f, 0f) })
                obstacles.Add(Obstacle("Rock Pillar", spot, new Vector3(200f, 560f, 200f)).bounds);
            // A 60 × 200 × 60 m block centred 100 m up, so its top is at 200 m; the battery is
            // parented to it at the end of Build.
            BoxCollider platform = Obstacle("Battery Platform", new Vector3(0f, 100f, 0f), new Vector3(60f, 200f, 60f));
            obstacles.Add(platform.bounds);

            // Lifelines with their shields; their cores are obstacles to the nav map too.
            var lifelines = new List<TestLifeline>();
            for (int i = 0; i < LifelineSpots.Length; i++)
            {
                // Lifelines are numbered from 1, so LifelineSpots[0] becomes Lifeline 1.
                TestLifeline lifeline = BuildLifeline(i + 1, LifelineSpots[i]);
                lifelines.Add(lifeline);
                // The core's 40 × 60 × 40 m box goes into the obstacle list; the shield sphere
                // does not.
                obstacles.Add(lifeline.GetComponent<BoxCollider>().bounds);
            }

            // Nav map and pathfinder; the lifelines' spawn nodes are baked from its graph.
            var navGo = new GameObject("Nav Map Pathfinder", typeof(NavMapPathfinder));
            var pathfinder = navGo.GetComponent<NavMapPathfinder>();
            // The obstacle layer is passed as a LayerMask rather than as the int that GetMask
            // returns.
            pathfinder.SetMany(
                "navMapAsset", NavMapContent.Bake("DemoFlight NavMap", NavCentre, NavSize, NavCellSize, obstacles),
                "obstacleLayer", (LayerMask)LayerMask.GetMask("Obstacle"),
                "drawDebugGizmos", false);
            foreach (TestLifeline lifeline in lifelines)
            {
                // A cube 500 m on a side (twice the shield radius), centred on each core, bounds
                // the lowest nav nodes stored for that lifeline.
                var shieldBounds = new Bounds(lifeline.transform.position, Vector3.one * ShieldRadius * 2f);
                lifeline.Set("lowestNodeMetadata", NavMapContent.LowestNodes(pathfinder, shieldBounds));
            }

            // Pools.
            GameObject pools = new GameObject("Pools");
            var tracers = new List<Tracer>();
            // 24 tracers, each with its line renderer wired, all inactive until used.
            for (int i = 0; i < 24; i++)
            {
                var t = Child(pools, "Tracer " + (i + 1), typeof(LineRenderer), typeof(Tracer));
                t.GetComponent<Tracer>().Set("lineRenderer", t.GetComponent<LineRenderer>());
                t.SetActive(false);
                tracers.Add(t.GetComponent<Tracer>());
            }
            var booms = new List<ParticleSystem>();
            // Non-looping one-shot effects: four sonic booms lasting 0.8 s and eight plane
            // explosions lasting 1.5 s.
            for (int i = 0; i < 4; i++)
                booms.Add(OneShotEffect(pools, "Sonic Boom " + (i + 1), 0.8f));
            var explosions = new List<ParticleSystem>();
            for (int i = 0; i < 8; i++)
                explosions.Add(OneShotEffect(pools, "Plane Explosion " + (i + 1), 1.5f));
            var audio = new List<AudioSource>();
            for (int i = 0; i < 8; i++)
                audio.Add(Child(pools, "Audio Source " + (i + 1), typeof(AudioSource)).GetComponent<AudioSource>());
            // RK-F1 gets eight unguided missiles at 60 damage; HSM-84 gets twelve homing missiles
            // at 80 damage.
            List<TestMissile> rkF1 = MissilePool(pools, "RK-F1", 8, homing: false, damage: 60f);
            List<TestMissile> hsm84 = MissilePool(pools, "HSM-84", 12, homing: true, damage: 80f);

            // UI: loading screen, team badges and the kill feed.
            GameObject ui = UI.Node((Transform)null, "Demo Flight UI");
            // An EventSystem routes pointer and navigation input to Unity UI.
            UI.Node(ui, "EventSystem", true, typeof(EventSystem));
            GameObject loading = UI.Node(ui, "Loading Screen", true, typeof(Image));
            UI.Text(loading, "Loading Text", "Loading...");
            GameObject badges = UI.Node(ui, "Team Badges");
            // The feed receives the manager now; the manager receives the feed back in the SetMany
            // below.
            var feed = BuildFeed(ui, manager);

            // Lifelines keep the LifelineSpots order, with Lifeline 1 at index 0.
            manager.testLifelines = lifelines.ToArray();
            manager.loadingScreenPanel = loading;
            manager.planeExplosions = explosions.ToArray();
            manager.respawnEvent = GameContent.Event(Events.Respawn);
            // Five badge images for each of the four team colours.
            manager.redPlaneImages = Badges(badges, "Red Plane", 5);
            manager.bluePlaneImages = Badges(badges, "Blue Plane", 5);
            manager.greenPlaneImages = Badges(badges, "Green Plane", 5);
            manager.yellowPlaneImages = Badges(badges, "Yellow Plane", 5);
            manager.redLifelineImage = UI.Image(badges, "Red Lifeline");
            manager.blueLifelineImage = UI.Image(badges, "Blue Lifeline");
            manager.greenLifelineImage = UI.Image(badges, "Green Lifeline");
            manager.yellowLifelineImage = UI.Image(badges, "Yellow Lifeline");
            manager.SetMany(
                "navMapPathfinder", pathfinder,
                "tracerPool", tracers,
                "sonicBoomPool", booms,
                "audioSourcePool", audio,
                "explosionClip", Art.Clip("Explosion"),
                "sonicBoomClip", Art.Clip("Sonic Boom"),
                "messageFeedManager", feed,
                "rkF1Missiles", rkF1,
                "hsm84Missiles", hsm84);

            // The player planes (placed disabled; the manager enables the selected one) and the bots.
            var players = new List<PlaneStatsHandler>();
            // One player plane per entry in PlaneContent.Planes; each codename must be a key in
            // s_Kits.
            foreach (PlaneData plane in PlaneContent.Planes)
            {
                GameObject go = BuildPlane(plane, "Plane " + plane.codename, typeof(TestPlayerController));
                // Player planes are deactivated after they are built; bots stay active.
                go.SetActive(false);
                var player = go.GetComponent<TestPlayerController>();
                player.assigner = rig.assigner;
                player.demoFlightManager = manager;
                player.updateFilterColorEvent = GameContent.Event(Events.UpdateFilterColor);
                player.cameraOffset = new Vector3(0f, 4f, -18f);
                go.GetComponent<TestWeaponHandler>().onWeaponChangeEvent = GameContent.Event(Events.WeaponChanged);
                go.GetComponent<TestHealthComponent>().Set("damageVFXEvent", GameContent.Event(Events.DamageLocation));
                // players keeps the PlaneContent.Planes order, so players[0] is the first plane
                // listed there.
                players.Add(go.GetComponent<PlaneStatsHandler>());
            }
            manager.playerPlanes = players.ToArray();

            var bots = new List<TestBotController>();
            foreach (var (botName, codename) in s_Bots)
            {
                // Bot objects are named from the table, for example "Bot Kestrel" flying a BRN-77.
                GameObject go = BuildPlane(PlaneContent.Plane(codename), "Bot " + botName, typeof(TestBotController));
                var bot = go.GetComponent<TestBotController>();
                bot.botName = botName;
                bot.demoFlightManager = manager;
                // The demo's bots always read their target's true position (the prefab default is 0.25).
                bot.Set("accuracyRate", 1f);
                bots.Add(bot);
            }
            // The battery below targets players[0]; if PlaneContent.Planes is empty, that index
            // throws ArgumentOutOfRangeException.
            manager.botPlanes = bots.ToArray();

            // The missile battery on the central platform, aimed at the player's default plane.
            BuildBattery(manager, players[0].transform, players[0].GetComponent<TestHealthComponent>(), platform.transform);
        }

        /// <summary>
        /// A plane as the demo flight prefabs hold it: flight, stats, status, resonance, health, the
        /// plane's gun and missile rack, its hero ability set, and the given controller.
        /// </summary>
        public static GameObject BuildPlane(PlaneData plane, string objectName, Type controller)
        {
            // Differs from ArcadePlanes.Build: no path tracker or crash handler, a flat 75 HP with
            // no shield, a body material per codename, and the object is left active for the
            // caller to handle.
            var kit = s_Kits[plane.codename];
            var go = new GameObject(objectName,
                typeof(Rigidbody), typeof(CapsuleCollider), typeof(PlaneStatsHandler), typeof(StatusHandler),
                typeof(ResonanceHandler), typeof(TestHealthComponent), typeof(TestWeaponHandler), typeof(PlanePartHandler),
                kit.abilities, controller);
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Player");

            var rb = go.GetComponent<Rigidbody>();
            rb.useGravity = false;
            var collider = go.GetComponent<CapsuleCollider>();
            collider.radius = 2f;
            collider.height = 10f;
            collider.direction = 2;

            var source = PlaneContent.PlanePrefabs[plane.codename].GetComponent<PlaneStatsHandler>();
            var stats = go.GetComponent<PlaneStatsHandler>();
            stats.planeData = plane;
            stats.engineMod = source.engineMod;
            stats.frameMod = source.frameMod;
            stats.storageMod = source.storageMod;
            stats.systemMod = source.systemMod;

            // Every demo plane gets 75 HP and no shield, whatever its weight.
            go.GetComponent<TestHealthComponent>().SetMany("maxHP", 75, "maxShield", 0);

            TestWeapon primary = TestWeapons.Add(go, WeaponContent.Weapon(kit.primary));
            TestWeapon secondary = TestWeapons.Add(go, WeaponContent.Weapon(kit.secondary));
            var weapons = go.GetComponent<TestWeaponHandler>();
            // The primary comes first and the secondary second.
            weapons.Set("startingWeapons", new List<TestWeapon> { primary, secondary });
            weapons.weaponAudio = go.AddComponent<AudioSource>();

            ((TestPlaneAbilitySet)go.GetComponent(kit.abilities)).planeData = plane;

            // controller must be a TestController type; both TestPlayerController and
            // TestBotController are passed here. Any other type makes this cast throw
            // InvalidCastException.
            var controllerComponent = (TestController)go.GetComponent(controller);
            controllerComponent.destructibleLayerMask = LayerMask.GetMask("Destructible", "Obstacle");
            controllerComponent.obstacleLayerMask = LayerMask.GetMask("Obstacle");

            GameObject model = Models.AddModel(go, "Model");
            var parts = go.GetComponent<PlanePartHandler>();
            parts.engineNoise = go.AddComponent<AudioSource>();
            parts.elevators = parts.rudders = parts.leftAilerons = parts.rightAilerons = Array.Empty<SkinnedMeshRenderer>();
            parts.leftElevons = parts.rightElevons = parts.sweepWingRenderers = Array.Empty<SkinnedMeshRenderer>();
            parts.nozzleBlendShapeIndexes = Array.Empty<int>();
            parts.nozzleValues = Array.Empty<float>();
            parts.staticPropellers = parts.flipbookPropellers = Array.Empty<GameObject>();
            parts.glowOnlyRenderers = Array.Empty<Renderer>();
            parts.bodyRenderers = new Renderer[] { model.GetComponent<MeshRenderer>() };
            // The material name follows the codename, for example "SRX-3 Body".
            model.GetComponent<MeshRenderer>().sharedMaterial = Art.Material(plane.codename + " Body");

            // Vapour, steam, heal and ability effects: one child per effect field, as the prefab holds them.
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                Effects.Fill(behaviour);
            return go;
        }

        /// <summary>A team base: a destructible core with health and shield points, its shield sphere around it.</summary>
        public static TestLifeline BuildLifeline(int number, Vector2 spot)
        {
            // A lifeline is a destructible core on the Destructible layer with a trigger shield as
            // its child.
            var go = new GameObject("Lifeline " + number,
                typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer), typeof(TestHealthComponent), typeof(TestLifeline));
            go.layer = LayerMask.NameToLayer("Destructible");
            var position = new Vector3(spot.x, LifelineHeight, spot.y);
            // LookRotation of the negated flat spot turns the core toward the arena centre: the
            // spot (-450, -450) looks along (450, 0, 450).
            go.transform.SetPositionAndRotation(position, Quaternion.LookRotation(new Vector3(-spot.x, 0f, -spot.y)));
            // A 40 × 60 × 40 m box, which at the 260 m lifeline height spans 230 to 290 m.
            go.GetComponent<BoxCollider>().size = new Vector3(40f, 60f, 40f);
            go.GetComponent<MeshRenderer>().sharedMaterial = Art.Material("Lifeline Core");
            // 1500 HP behind a 400-point shield.
            go.GetComponent<TestHealthComponent>().SetMany("maxHP", 1500, "maxShield", 400);

            GameObject shieldGo = Child(go, "Shield", typeof(SphereCollider), typeof(MeshFilter), typeof(MeshRenderer), typeof(Shield));
            var sphere = shieldGo.GetComponent<SphereCollider>();
            // As a trigger, the sphere reports overlaps without blocking the planes or missiles
            // that enter it.
            sphere.isTrigger = true;
            sphere.radius = ShieldRadius;
            shieldGo.GetComponent<MeshRenderer>().sharedMaterial = Art.Material("Shield");
            var shield = shieldGo.GetComponent<Shield>();
            GameObject impact = Child(shieldGo, "Impact Effect", typeof(ParticleSystem));
            shield.SetMany("shieldCollider", sphere, "shieldRenderer", shieldGo.GetComponent<MeshRenderer>(),
                "impactEffect", impact.GetComponent<ParticleSystem>());

            var lifeline = go.GetComponent<TestLifeline>();
            lifeline.shield = shield;
            lifeline.SetMany(
                "healthComponent", go.GetComponent<TestHealthComponent>(),
                "lifelineCollider", go.GetComponent<BoxCollider>(),
                "lifelineRenderer", go.GetComponent<MeshRenderer>());
            return lifeline;
        }

        private static void BuildBattery(DemoFlightSceneManager manager, Transform target, TestHealthComponent targetHealth, Transform platform)
        {
            var go = new GameObject("Enemy Missile Battery", typeof(EnemyMissileBattery));
            go.transform.SetParent(platform, false);
            // Placed 110 m above the platform's centre, which is a world height of 210 m, 10 m
            // above the platform top.
            go.transform.localPosition = new Vector3(0f, 110f, 0f);
            var points = new List<Transform>();
            for (int i = 0; i < 3; i++)
            {
                Transform p = Child(go, "Launch Point " + (i + 1)).transform;
                // Launch points sit at x -6, 0 and 6 m and 4 m up, one for each missile of the
                // three-missile salvo.
                p.localPosition = new Vector3((i - 1) * 6f, 4f, 0f);
                points.Add(p);
            }
            // The target and its health come from the caller; in Build that is the first player
            // plane.
            go.GetComponent<EnemyMissileBattery>().SetMany(
                "demoFlightManager", manager,
                "launchPoints", points,
                "targetTransform", target,
                "targetHealth", targetHealth,
                "losMask", (LayerMask)LayerMask.GetMask("Obstacle"),
                "missilesPerSalvo", 3,
                "weaponKey", "HSM-84",
                "weaponIcon", Art.Sprite("Missile Battery Icon"));
        }

        /// <summary>The kill feed: six pooled messages, each with a kill layout (killer, weapon icon, victim) and an event line.</summary>
        public static OfflineMessageFeedManager BuildFeed(GameObject ui, DemoFlightSceneManager manager)
        {
            // The feed root carries its own AudioSource for the ping and streak clips.
            GameObject feedGo = UI.Node(ui, "Kill Feed", true, typeof(OfflineMessageFeedManager), typeof(AudioSource));
            GameObject container = UI.Node(feedGo, "Messages");
            var pool = new List<FeedMessage>();
            for (int i = 0; i < 6; i++)
            {
                GameObject m = UI.Node(container, "Feed Message " + (i + 1), true, typeof(CanvasGroup), typeof(FeedMessage));
                // Each message holds both a kill layout and an event layout under the same node.
                GameObject kill = UI.Node(m, "Kill Layout");
                GameObject ev = UI.Node(m, "Event Layout");
                m.GetComponent<FeedMessage>().SetMany(
                    "killLayout", kill,
                    "killerText", UI.Text(kill, "Killer"),
                    "weaponIcon", UI.Image(kill, "Weapon Icon"),
                    "victimText", UI.Text(kill, "Victim"),
                    "eventLayout", ev,
                    "eventText", UI.Text(ev, "Event Text"),
                    "canvasGroup", m.GetComponent<CanvasGroup>(),
                    "scaleTarget", (RectTransform)m.transform);
                pool.Add(m.GetComponent<FeedMessage>());
            }
            var feed = feedGo.GetComponent<OfflineMessageFeedManager>();
            // Five streak clips: index 0 holds "Kill Streak 2" and index 4 holds "Kill Streak 6".
            var streakClips = new AudioClip[5];
            for (int i = 0; i < streakClips.Length; i++)
                streakClips[i] = Art.Clip("Kill Streak " + (i + 2));
            feed.SetMany(
                "sceneManager", manager,
                "messageContainer", container.transform,
                "messagePool", pool,
                "crashIcon", Art.Sprite("Crash Icon"),
                "audioSource", feedGo.GetComponent<AudioSource>(),
                "defaultClip", Art.Clip("Feed Ping"),
                "killStreakClips", streakClips);
            return feed;
        }

        /// <summary>
        /// Builds count inactive missiles for one weapon. Names and sound clips are derived from
        /// the weapon key, for example "HSM-84 Missile 3" and "HSM-84 Launch".
        /// </summary>
        private static List<TestMissile> MissilePool(GameObject parent, string weapon, int count, bool homing, float damage)
        {
            var list = new List<TestMissile>();
            for (int i = 0; i < count; i++)
            {
                GameObject go = Child(parent, weapon + " Missile " + (i + 1),
                    typeof(Rigidbody), typeof(SphereCollider), typeof(TestHealthComponent), typeof(AudioSource), typeof(TestMissile));
                go.SetActive(false);
                // On the Destructible layer, the missile falls within the planes'
                // destructibleLayerMask.
                go.layer = LayerMask.NameToLayer("Destructible");
                go.GetComponent<Rigidbody>().useGravity = false;
                var sphere = go.GetComponent<SphereCollider>();
                // A 1 m trigger sphere on a body without gravity.
                sphere.isTrigger = true;
                sphere.radius = 1f;
                go.GetComponent<TestHealthComponent>().Set("maxHP", 10);
                Models.AddModel(go, "Mesh");
                var missile = go.GetComponent<TestMissile>();
                missile.MissileRigidbody = go.GetComponent<Rigidbody>();
                missile.HealthComponent = go.GetComponent<TestHealthComponent>();
                missile.MissileCollider = sphere;
                missile.missileAudio = go.GetComponent<AudioSource>();
                // The damage mask covers Default, Player and Destructible; the shield mask covers
                // Default only.
                missile.damageMask = LayerMask.GetMask("Default", "Player", "Destructible");
                missile.shieldMask = LayerMask.GetMask("Default");
                missile.isHoming = homing;
                missile.damage = damage;
                missile.launchSound = Art.Clip(weapon + " Launch");
                missile.flareSound = Art.Clip(weapon + " Flare");
                missile.flightLoopSound = Art.Clip(weapon + " Flight");
                list.Add(missile);
            }
            return list;
        }

        /// <summary>
        /// The Obstacle layer and tag match the Obstacle masks given to the controllers, the
        /// pathfinder and the battery. The box is returned so callers can read its bounds.
        /// </summary>
        private static BoxCollider Obstacle(string name, Vector3 position, Vector3 size)
        {
            var go = new GameObject(name, typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer));
            go.layer = LayerMask.NameToLayer("Obstacle");
            go.tag = "Obstacle";
            go.transform.position = position;
            var box = go.GetComponent<BoxCollider>();
            box.size = size;
            return box;
        }

        private static ParticleSystem OneShotEffect(GameObject parent, string name, float duration)
        {
            var ps = Child(parent, name, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // main returns a module struct whose setters write straight to the particle system, so
            // changing this local copy is enough.
            ParticleSystem.MainModule main = ps.main;
            main.loop = false;
            main.duration = duration;
            return ps;
        }

        /// <summary>
        /// Names run from the prefix followed by 1 up to the prefix followed by count, for example
        /// "Red Plane 5".
        /// </summary>
        private static Image[] Badges(GameObject parent, string prefix, int count)
        {
            var images = new Image[count];
            for (int i = 0; i < count; i++)
                images[i] = UI.Image(parent, prefix + " " + (i + 1));
            return images;
        }

        /// <summary>
        /// With worldPositionStays false, the child sits at its parent's origin with default local
        /// rotation and scale.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
