// Host content: the boss arena prefab (BossArenaManager with its spawn bounds and player spawn)
// and the Spear of Eternity boss prefab behind its archetype, as the prefab files hold them: the
// hull (core health, status, body), the heat sink, nine thruster groups, four chargers, four
// turrets, the main cannon, the orbit breaker ring, the reposition effects, the coordinators, the
// AI, BossController, and the boss HUD (SpearOfEternityHUD) that follows the boss's events.
// The boss faces +Z; the arena's spawn volume sits ahead of the player spawn, so the player enters
// behind the boss, facing its thrusters.
using System.Collections.Generic;
using Host.Scenes;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host.Content
{
    public static class BossContent
    {
        /// <summary>Base hit points of the parts (the preset difficulty rank adds its bonus on spawn).</summary>
        public const int CoreHp = 600;
        public const int HeatSinkHp = 150;
        public const int ThrusterHp = 40;
        public const int ChargerHp = 100; // what the charger coordinator initialises each charger with
        public const int TurretHp = 40;

        public static GameObject NewBossPrefab(string name)
        {
            // The hull: the core's health and the boss's status (its guard and overload modifiers
            // land on the core), a free body that the mobility drives by velocity.
            GameObject root = Prefab.Create(name, typeof(Rigidbody), typeof(BoxCollider), typeof(StatusHandler),
                typeof(TestHealthComponent), typeof(SpearOfEternityMobility), typeof(BossController), typeof(SpearOfEternityAI),
                typeof(SpearOfEternityChargerCoordinator), typeof(SpearOfEternityMainCannon), typeof(SpearOfEternityOrbitBreaker),
                typeof(SpearOfEternityReposition), typeof(SpearOfEternityTurretCoordinator), typeof(SpearOfEternity));
            var body = root.GetComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = false;
            body.mass = 50000f;
            root.GetComponent<BoxCollider>().size = new Vector3(18f, 14f, 110f);
            var core = root.GetComponent<TestHealthComponent>();
            core.SetMany("maxHP", CoreHp, "maxShield", 0);
            Models.AddModel(root, "Hull");

            // Heat sink on the spine, with its damage smoke and sparks.
            GameObject heatSink = Part(root, "Heat Sink", new Vector3(0f, 8.5f, -20f), HeatSinkHp, new Vector3(7f, 3f, 15f));
            MeshRenderer heatSinkModel = Models.AddModel(heatSink, "Heat Sink Mesh").GetComponent<MeshRenderer>();
            ParticleSystem heatSmoke = Particles(heatSink, "Heat Sink Smoke");
            ParticleSystem heatSparks = Particles(heatSink, "Heat Sink Sparks");

            // Thruster groups: four at the back (forward drive), two on the sides (yaw), one below
            // (pitch up), two on the upper sides (pitch down).
            ThrusterGroupSubsystem Thruster(string groupName, Vector3 at)
            {
                GameObject go = Part(root, groupName, at, ThrusterHp, null, typeof(ThrusterGroupSubsystem));
                var group = go.GetComponent<ThrusterGroupSubsystem>();
                GameObject unit = Models.Child(go, "Afterburner", typeof(AfterburnerUnit));
                MeshRenderer cone = Models.AddModel(unit, "Thruster Cone").GetComponent<MeshRenderer>();
                unit.GetComponent<AfterburnerUnit>().Set("thrusterCone", cone);
                Effects.Fill(unit.GetComponent<AfterburnerUnit>());
                group.SetMany(
                    "units", new[] { unit.GetComponent<AfterburnerUnit>() },
                    "health", go.GetComponent<TestHealthComponent>(),
                    "statusHandler", go.GetComponent<StatusHandler>(),
                    "damageSmoke", Particles(go, "Damage Smoke"),
                    "damageSparks", Particles(go, "Damage Sparks"));
                return group;
            }
            var spear = root.GetComponent<SpearOfEternity>();
            spear.SetMany(
                "backCenterLeft", Thruster("Back Center Left Thrusters", new Vector3(-3.5f, 0f, -57f)),
                "backCenterRight", Thruster("Back Center Right Thrusters", new Vector3(3.5f, 0f, -57f)),
                "backLeft", Thruster("Back Left Thrusters", new Vector3(-9.5f, -2f, -52f)),
                "backRight", Thruster("Back Right Thrusters", new Vector3(9.5f, -2f, -52f)),
                "sideLeft", Thruster("Side Left Thrusters", new Vector3(-11f, 0f, 5f)),
                "sideRight", Thruster("Side Right Thrusters", new Vector3(11f, 0f, 5f)),
                "underside", Thruster("Underside Thrusters", new Vector3(0f, -8.5f, 10f)),
                "leftUpperSide", Thruster("Left Upper Side Thrusters", new Vector3(-6.5f, 7.5f, 15f)),
                "rightUpperSide", Thruster("Right Upper Side Thrusters", new Vector3(6.5f, 7.5f, 15f)));

            // Chargers: each rides a mount on the hull and moves between its up and down heights.
            var chargers = new List<SpearOfEternityChargerUnit>();
            Vector3[] chargerMounts = { new Vector3(-8f, 0f, 30f), new Vector3(8f, 0f, 30f), new Vector3(-8f, 0f, -30f), new Vector3(8f, 0f, -30f) };
            for (int i = 0; i < chargerMounts.Length; i++)
            {
                GameObject mount = Models.Child(root, "Charger Mount " + (i + 1));
                mount.transform.localPosition = chargerMounts[i];
                GameObject go = Part(mount, "Charger " + (i + 1), new Vector3(0f, 7.5f, 0f), ChargerHp, null, typeof(SpearOfEternityChargerUnit));
                var charger = go.GetComponent<SpearOfEternityChargerUnit>();
                charger.SetMany(
                    "health", go.GetComponent<TestHealthComponent>(),
                    "statusHandler", go.GetComponent<StatusHandler>(),
                    "animatedRoot", go.transform,
                    "startPhase01", i * 0.25f,
                    "downHoldBurstVfx", Particles(go, "DownHoldBurst"),
                    "damageSmoke", Particles(go, "DamageSmoke"),
                    "damageSparks", Particles(go, "DamageSparks"));
                chargers.Add(charger);
            }
            GameObject chargerAudio = Models.Child(root, "Charger Audio");
            root.GetComponent<SpearOfEternityChargerCoordinator>().SetMany(
                "chargers", chargers.ToArray(),
                "referenceUnit", chargers[0],
                "coreLoopSource", Audio(chargerAudio, "Core Loop", "Spear Charger Core Loop"),
                "movingLoopSource", Audio(chargerAudio, "Moving Loop", "Spear Charger Moving Loop"),
                "instantVfxSource", Audio(chargerAudio, "Instant Vfx", null),
                "spikeSub2DropVfxClip", Art.Clip("Spear Charger Spike Drop"),
                "downHoldVfxClip", Art.Clip("Spear Charger Down Hold"));

            // Turrets: auto cannons on the upper flanks, plasma cannons on the lower flanks.
            EnemyTurretController Turret(string turretName, Vector3 at, string weapon)
            {
                GameObject go = Part(root, turretName, at, TurretHp, null, typeof(TestWeaponHandler), typeof(EnemyTurretController));
                GameObject yaw = Models.Child(go, "Yaw Pivot");
                Models.AddModel(yaw, "Barrel");
                TestWeapon gun = TestWeapons.Add(yaw, WeaponContent.Weapon(weapon));
                go.GetComponent<TestWeaponHandler>().Set("startingWeapons", new List<TestWeapon> { gun });
                var turret = go.GetComponent<EnemyTurretController>();
                turret.SetMany(
                    "weaponHandler", go.GetComponent<TestWeaponHandler>(),
                    "health", go.GetComponent<TestHealthComponent>(),
                    "statusHandler", go.GetComponent<StatusHandler>(),
                    "yawPivot", yaw.transform,
                    "pitchPivot", yaw.transform,
                    "muzzle", gun.spawnTransforms[0],
                    "fireRange", new MinMaxFloat(0f, 1200f),
                    "losMask", (LayerMask)LayerMask.GetMask("Player"),
                    "targetingDelay", 0.8f,
                    "accuracyRate", 0.2f);
                return turret;
            }
            var turrets = new[]
            {
                Turret("Auto Cannon Turret Left", new Vector3(-7f, 8f, 38f), "AC-20"),
                Turret("Auto Cannon Turret Right", new Vector3(7f, 8f, 38f), "AC-20"),
                Turret("Plasma Cannon Turret Left", new Vector3(-7f, -7f, -15f), "PLX-2"),
                Turret("Plasma Cannon Turret Right", new Vector3(7f, -7f, -15f), "PLX-2"),
            };
            root.GetComponent<SpearOfEternityTurretCoordinator>().SetMany(
                "turrets", turrets,
                "fRankTurretBucket", new[] { turrets[0], turrets[1] });

            // Main cannon at the nose: muzzle, charge/fire/cooldown effects, the beam's lines and its
            // audio; the heat sink glows while it cools.
            GameObject muzzle = Models.Child(root, "Main Cannon Muzzle");
            muzzle.transform.localPosition = new Vector3(0f, 0f, 57f);
            LineRenderer Beam(string beamName)
            {
                var line = Models.Child(muzzle, beamName, typeof(LineRenderer)).GetComponent<LineRenderer>();
                line.useWorldSpace = true;
                line.widthCurve = new AnimationCurve(new Keyframe(0f, 6f), new Keyframe(1f, 6f));
                line.enabled = false;
                return line;
            }
            root.GetComponent<SpearOfEternityMainCannon>().SetMany(
                "muzzle", muzzle.transform,
                "chargeVfx", Particles(muzzle, "Cannon Charge"),
                "fireVfx", Particles(muzzle, "Cannon Fire"),
                "cooldownVfx", Particles(muzzle, "Cannon Cooldown"),
                "fireBeamCenterLine", Beam("Beam Center Line"),
                "fireBeamElectricLine", Beam("Beam Electric Line"),
                "fireBeamParticulateLine", Beam("Beam Particulate Line"),
                "muzzleAudioSource", Audio(muzzle, "Muzzle Audio", null),
                "heatsinkAudioSource", Audio(heatSink, "Heat Sink Audio", null),
                "muzzleChargeVfxClip", Art.Clip("Spear Cannon Charge"),
                "muzzleFireVfxClip", Art.Clip("Spear Cannon Fire"),
                "muzzleCooldownVfxClip", Art.Clip("Spear Cannon Cooldown"),
                "heatsinkCooldownVfxClip", Art.Clip("Spear Heat Sink Cooldown"),
                "heatsinkRenderer", heatSinkModel);

            // Orbit breaker: the ring around the hull's centre and its audio.
            GameObject ring = Models.Child(root, "Orbit Breaker Ring", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
            root.GetComponent<SpearOfEternityOrbitBreaker>().SetMany(
                "bossCenter", root.transform,
                "ringParticleSystem", ring.GetComponent<ParticleSystem>(),
                "vfxLoopAudioSource", Audio(ring, "Ring Loop Audio", null),
                "vfxLoopClip", Art.Clip("Spear Orbit Breaker Loop"),
                "motionAudioSource", Audio(ring, "Ring Motion Audio", null),
                "launchPhaseClip", Art.Clip("Spear Orbit Breaker Launch"));

            // Reposition: sonic boom and trail, charge and loop audio.
            GameObject engines = Models.Child(root, "Reposition Effects");
            engines.transform.localPosition = new Vector3(0f, 0f, -58f);
            root.GetComponent<SpearOfEternityReposition>().SetMany(
                "sonicBoomVFX", Particles(engines, "Sonic Boom"),
                "trailFX", Particles(engines, "Trail"),
                "oneShotAudioSource", Audio(engines, "Reposition One Shot Audio", null),
                "loopAudioSource", Audio(engines, "Reposition Loop Audio", "Spear Reposition Loop"),
                "chargeAudioClip", Art.Clip("Spear Reposition Charge"),
                "sonicBoomClip", Art.Clip("Spear Sonic Boom"),
                "idleVolume", new MinMaxFloat(0.1f, 0.3f),
                "idlePitch", new MinMaxFloat(0.8f, 1f));

            spear.SetMany(
                "mobility", root.GetComponent<SpearOfEternityMobility>(),
                "statusHandler", root.GetComponent<StatusHandler>(),
                "ai", root.GetComponent<SpearOfEternityAI>(),
                "chargerCoordinator", root.GetComponent<SpearOfEternityChargerCoordinator>(),
                "mainCannon", root.GetComponent<SpearOfEternityMainCannon>(),
                "orbitBreaker", root.GetComponent<SpearOfEternityOrbitBreaker>(),
                "reposition", root.GetComponent<SpearOfEternityReposition>(),
                "turretCoordinator", root.GetComponent<SpearOfEternityTurretCoordinator>(),
                "bossController", root.GetComponent<BossController>(),
                "heatSinkHealth", heatSink.GetComponent<TestHealthComponent>(),
                "heatSinkSmokeVfx", heatSmoke,
                "heatSinkSparksVfx", heatSparks,
                "bossCoreHealth", core);

            AddHud(root, spear);
            return root;
        }

        /// <summary>
        /// The boss HUD, part of the boss prefab (it holds the boss it follows): core HP and energy
        /// bars, the energy track with one marker per ability, each ability's cooldown fill, text and
        /// animator, and the status icon slots.
        /// </summary>
        private static void AddHud(GameObject root, SpearOfEternity spear)
        {
            using (Prefab.Edit())
            {
                GameObject hudGo = UI.Node(root.transform, "Spear HUD", true, typeof(SpearOfEternityHUD));
                var hud = hudGo.GetComponent<SpearOfEternityHUD>();
                UI.Text(hudGo, "Boss Name", "Spear of Eternity");
                GameObject track = UI.Node(hudGo, "Energy Marker Track");
                ((RectTransform)track.transform).sizeDelta = new Vector2(400f, 12f);
                RectTransform Marker(string markerName)
                    => (RectTransform)UI.Image(track, markerName).transform;
                Animator AbilityIcon(string iconName)
                    => UI.Node(hudGo, iconName, true, typeof(Image), typeof(Animator)).GetComponent<Animator>();
                hud.SetMany(
                    "boss", spear,
                    "visualLibrary", ArcadeContent.VisualLibrary,
                    "coreHpFill", UI.Fill(hudGo, "Core HP Fill"),
                    "energyFill", UI.Fill(hudGo, "Energy Fill"),
                    "energyMarkerTrack", (RectTransform)track.transform,
                    "mainCannonEnergyMarker", Marker("Main Cannon Energy Marker"),
                    "orbitBreakerEnergyMarker", Marker("Orbit Breaker Energy Marker"),
                    "repositionEnergyMarker", Marker("Reposition Energy Marker"),
                    "mainCannonAnimator", AbilityIcon("Main Cannon Icon"),
                    "orbitBreakerAnimator", AbilityIcon("Orbit Breaker Icon"),
                    "repositionAnimator", AbilityIcon("Reposition Icon"),
                    "statusImagesL", new Image[3],
                    "statusImagesR", new Image[3]);
                UI.AutoFill(hud, hudGo);
            }
        }

        /// <summary>A damageable part: collider, its own status and health.</summary>
        private static GameObject Part(GameObject parent, string partName, Vector3 at, int hp, Vector3? box, params System.Type[] extra)
        {
            var types = new List<System.Type> { box.HasValue ? typeof(BoxCollider) : typeof(SphereCollider), typeof(StatusHandler), typeof(TestHealthComponent) };
            types.AddRange(extra);
            GameObject go = Models.Child(parent, partName, types.ToArray());
            go.transform.localPosition = at;
            if (box.HasValue)
                go.GetComponent<BoxCollider>().size = box.Value;
            else
                go.GetComponent<SphereCollider>().radius = 3f;
            go.GetComponent<TestHealthComponent>().SetMany("maxHP", hp, "statusHandler", go.GetComponent<StatusHandler>());
            Models.AddModel(go, partName + " Mesh");
            return go;
        }

        private static ParticleSystem Particles(GameObject parent, string effectName)
            => Models.Child(parent, effectName, typeof(ParticleSystem), typeof(ParticleSystemRenderer)).GetComponent<ParticleSystem>();

        private static AudioSource Audio(GameObject parent, string sourceName, string clip)
        {
            var source = Models.Child(parent, sourceName, typeof(AudioSource)).GetComponent<AudioSource>();
            if (clip != null)
                source.clip = Art.Clip(clip);
            return source;
        }

        /// <summary>
        /// The arena: a spawn volume just large enough for the boss, 260 m ahead of the player
        /// spawn on the arena's axis; the player arrives facing it.
        /// </summary>
        public static BossArenaManager NewArenaPrefab(string name)
        {
            GameObject root = Prefab.Create(name, typeof(BossArenaManager));
            GameObject bounds = Models.Child(root, "Spawn Bounds", typeof(BoxCollider));
            var box = bounds.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(34f, 30f, 140f);
            bounds.transform.localPosition = new Vector3(0f, 0f, 260f);
            Transform playerSpawn = Models.Child(root, "Player Spawn").transform;
            playerSpawn.localPosition = Vector3.zero;
            root.GetComponent<BossArenaManager>().SetMany("spawnBounds", box, "playerSpawnPoint", playerSpawn);
            return root.GetComponent<BossArenaManager>();
        }
    }
}
