// Host content: the prefabs the test harness scenes hold: the offline (Test*) stack's
// VXN-09 emplacements (the Discarded Masterpiece hunter turret, the Uncertain Refuge and the
// ArkAngel Prototype escort, over the emplacement data of EmplacementContent), a VXN-09 owner
// plane, a homing test missile and a checkpoint ring. Built on demand by the harness scenes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host.Content
{
    /// <summary>
    /// Holds no state besides the name constants. Each public builder makes a new root through
    /// Prefab.Create and returns it, so two calls give two separate prefabs.
    /// </summary>
    public static class HarnessContent
    {
        /// <summary>
        /// Data&lt;T&gt; matches these strings exactly against emplacementName. A misspelt name
        /// makes Find return null, and the cast then yields null rather than throwing.
        /// </summary>
        public const string DiscardedMasterpiece = "Discarded Masterpiece";
        public const string UncertainRefuge = "Uncertain Refuge";
        public const string ArkAngelPrototype = "ArkAngel Prototype";

        /// <summary>The emplacement data asset of that name (shared with the networked prefabs).</summary>
        public static T Data<T>(string emplacementName) where T : EmplacementData
            => (T)EmplacementContent.Data.Find(d => d.emplacementName == emplacementName);

        /// <summary>A turret: kinematic marker body, collider, status, health, weapons and the turret script.</summary>
        public static GameObject TurretPrefab(TurretData data, int hp, params string[] weapons)
            => Turret<TestTurret>(data, hp, weapons);

        /// <summary>The Uncertain Refuge: a station body and the area trigger its proxy reports to.</summary>
        public static GameObject RefugePrefab(UtilityStationData data, int hp)
        {
            // BoxCollider is in the list because Body sizes it whenever it is handed a non-zero
            // box size.
            GameObject root = Prefab.Create(data.emplacementName + " (Offline)", typeof(Rigidbody), typeof(BoxCollider),
                typeof(StatusHandler), typeof(TestHealthComponent), typeof(TestUncertainRefuge));
            // With a 6 by 4 by 6 size, Body sets the BoxCollider. Turret passes Vector3.zero
            // instead, since its root carries a SphereCollider.
            Body(root, hp, new Vector3(6f, 4f, 6f));
            // The area sphere lives on a child, so its trigger contacts reach AreaTriggerProxy
            // rather than the root's own collider.
            GameObject area = Models.Child(root, "Area Trigger", typeof(SphereCollider), typeof(AreaTriggerProxy));
            var sphere = area.GetComponent<SphereCollider>();
            sphere.isTrigger = true;
            // The trigger radius follows the station's range from its data. A range of 30 gives a
            // sphere of radius 30 in the child's local units.
            sphere.radius = data.range;
            var refuge = root.GetComponent<TestUncertainRefuge>();
            // The proxy gets the refuge as its receiver, so the trigger it reports goes to the
            // refuge script on the root.
            area.GetComponent<AreaTriggerProxy>().Set("receiverBehaviour", refuge);
            // Each string names a refuge field and the value after it fills that field. The same
            // sphere and proxy instances set up above are passed here, and the team starts as
            // Undefined.
            refuge.SetMany(
                "emplacementData", data,
                "areaTrigger", sphere,
                "areaTriggerProxy", area.GetComponent<AreaTriggerProxy>(),
                "markerBody", root.GetComponent<Rigidbody>(),
                "targetCollider", root.GetComponent<BoxCollider>(),
                "initialTeam", Team.Undefined);
            // The mesh child is added last, after all component fields are wired.
            Models.AddModel(root, "Mesh");
            return root;
        }

        /// <summary>
        /// The ArkAngel Prototype: a turret body with missile pods, a scanner face, four moving armour
        /// parts and the beam rig (swivel base, barrel, coil, muzzle; charge, core, steam and impact
        /// particles; fire lights; charge, fire and impact audio).
        /// </summary>
        public static GameObject ArkAngelPrefab(TurretData data, int hp, params string[] weapons)
        {
            // Turret supplies the shared body, weapons and common fields; everything below adds
            // only the ArkAngel-specific parts.
            GameObject root = Turret<TestArkAngelPrototype>(data, hp, weapons);
            var ark = root.GetComponent<TestArkAngelPrototype>();

            // The scanner sits 1.5 up and 2 forward of the root, and its face is an empty child
            // the script gets as scannerFaceTransform.
            GameObject scanner = Models.AddModel(root, "Scanner");
            scanner.transform.localPosition = new Vector3(0f, 1.5f, 2f);
            GameObject face = Models.Child(scanner, "Scanner Face");

            // Each call makes a new armour model and a fresh config object. The object's type
            // comes from the topLeftMotionPart field, so all four motion-part fields must share
            // that type. Offsets range from -0.3 to 0.3 on every axis.
            object Part(string name, Vector3 at)
            {
                GameObject part = Models.AddModel(root, name);
                part.transform.localPosition = at;
                object config = Wire.NewFor(ark, "topLeftMotionPart");
                config.Set("motionTransform", part.transform);
                config.Set("positionOffsets", new MinMaxVector3(new Vector3(-0.3f, -0.3f, -0.3f), new Vector3(0.3f, 0.3f, 0.3f)));
                return config;
            }

            // Hierarchy: the swivel base holds the barrel, and the barrel holds the coil and the
            // muzzle. The muzzle is 3 units forward of the barrel, so the core and charge
            // particles start there.
            GameObject swivel = Models.Child(root, "Beam Swivel Base");
            swivel.transform.localPosition = new Vector3(0f, -1f, 1f);
            GameObject barrel = Models.AddModel(swivel, "Beam Barrel");
            GameObject coil = Models.AddModel(barrel, "Beam Coil");
            GameObject muzzle = Models.Child(barrel, "Beam Muzzle");
            muzzle.transform.localPosition = new Vector3(0f, 0f, 3f);

            // Each call adds a ParticleSystem and its renderer plus any extra types. It sets the
            // start lifetime and zeroes the start delay; Beam Impact passes AudioSource as an
            // extra.
            ParticleSystem Particles(GameObject parent, string name, float lifetime, params System.Type[] extra)
            {
                var types = new List<System.Type> { typeof(ParticleSystem), typeof(ParticleSystemRenderer) };
                types.AddRange(extra);
                var ps = Models.Child(parent, name, types.ToArray()).GetComponent<ParticleSystem>();
                var main = ps.main;
                main.startLifetime = lifetime;
                main.startDelay = 0f;
                return ps;
            }

            // The fire lights hang off the barrel and start at zero intensity, so they give no
            // light until the intensity is raised.
            Light FireLight(string name)
            {
                var light = Models.Child(barrel, name, typeof(Light)).GetComponent<Light>();
                light.intensity = 0f;
                return light;
            }

            // The charge and fire audio sources are children of the root, not of the barrel.
            AudioSource Audio(string name) => Models.Child(root, name, typeof(AudioSource)).GetComponent<AudioSource>();

            // C# evaluates arguments left to right, so the armour parts, particle children, lights
            // and audio children are created in the order listed. afterburnerUnits gets an empty
            // array rather than null.
            ark.SetMany(
                "afterburnerUnits", new AfterburnerUnit[0],
                "topLeftMotionPart", Part("Armour Top Left", new Vector3(-2f, 1f, 0f)),
                "topRightMotionPart", Part("Armour Top Right", new Vector3(2f, 1f, 0f)),
                "bottomLeftMotionPart", Part("Armour Bottom Left", new Vector3(-2f, -1f, 0f)),
                "bottomRightMotionPart", Part("Armour Bottom Right", new Vector3(2f, -1f, 0f)),
                "beamCoreParticleSystem", Particles(muzzle, "Beam Core", 1.5f),
                "beamChargeParticleSystem", Particles(muzzle, "Beam Charge", 0.5f),
                "beamCooldownSteamParticleSystem", Particles(barrel, "Beam Cooldown Steam", 1f),
                "beamImpactParticleSystem", Particles(root, "Beam Impact", 0.5f, typeof(AudioSource)),
                "beamSwivelBaseTransform", swivel.transform,
                "beamBarrelTransform", barrel.transform,
                "beamMuzzleTransform", muzzle.transform,
                "beamCoilTransform", coil.transform,
                "beamFireLights", new[] { FireLight("Beam Light Left"), FireLight("Beam Light Right") },
                "beamChargeAudioSource", Audio("Beam Charge Audio"),
                "beamFireAudioSource", Audio("Beam Fire Audio"),
                "beamChargeWindupClip", Art.Clip("ArkAngel Beam Windup"),
                "beamChargeWinddownClip", Art.Clip("ArkAngel Beam Winddown"),
                "beamFireOneShotClip", Art.Clip("ArkAngel Beam Fire"),
                "beamImpactOneShotClip", Art.Clip("ArkAngel Beam Impact"),
                "beamCooldownOneShotClip", Art.Clip("ArkAngel Beam Cooldown"),
                "scannerRenderer", scanner.GetComponent<MeshRenderer>(),
                "scannerFaceTransform", face.transform);
            // The root returned is the same object Turret created, now with the ArkAngel extras
            // attached.
            return root;
        }

        /// <summary>
        /// The VXN-09 plane as a prefab (the player plane of the battle scenes, active), for the
        /// harness to instantiate as the emplacements' owner.
        /// </summary>
        public static GameObject OwnerPlanePrefab(PlaneData plane)
        {
            GameObject go;
            // Build runs inside the Prefab.Edit() scope, which is disposed as soon as Build
            // returns. Only after that are the name and active state set.
            using (Prefab.Edit())
                go = Scenes.ArcadePlanes.Build(plane, null, null);
            go.name = plane.codename;
            // The plane is explicitly activated after the Prefab.Edit() scope ends.
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// A homing test missile: trigger collider, body, health, the missile script with its
        /// audio, damaging what lies on the default, player and destructible layers.
        /// </summary>
        public static GameObject MissilePrefab(string name, WeaponData weapon)
        {
            // The CapsuleCollider, TestHealthComponent and AudioSource on this root are the same
            // components handed to TestMissile below.
            GameObject root = Prefab.Create(name, typeof(Rigidbody), typeof(CapsuleCollider), typeof(TestHealthComponent),
                typeof(AudioSource), typeof(TestMissile));
            var rb = root.GetComponent<Rigidbody>();
            rb.useGravity = false;
            var collider = root.GetComponent<CapsuleCollider>();
            collider.isTrigger = true;
            collider.radius = 0.4f;
            collider.height = 3f;
            // A direction of 2 lays the capsule along local Z: a 3-unit long, 0.4-radius trigger
            // pointing forward.
            collider.direction = 2;
            root.GetComponent<TestHealthComponent>().Set("maxHP", 10);
            Models.AddModel(root, "Mesh");

            var missile = root.GetComponent<TestMissile>();
            missile.MissileRigidbody = rb;
            missile.MissileCollider = collider;
            missile.HealthComponent = root.GetComponent<TestHealthComponent>();
            missile.missileAudio = root.GetComponent<AudioSource>();
            // Clip names are built from the missile name. For example, "Test Missile" asks for
            // "Test Missile Launch", "Test Missile Flare" and "Test Missile Flight Loop".
            missile.launchSound = Art.Clip(name + " Launch");
            missile.flareSound = Art.Clip(name + " Flare");
            missile.flightLoopSound = Art.Clip(name + " Flight Loop");
            // Without a weapon, damage falls back to 100.
            missile.damage = weapon != null ? weapon.damage : 100f;
            missile.isHoming = true;
            // GetMask sets one bit per named layer. A name that has no layer adds no bit.
            missile.damageMask = LayerMask.GetMask("Default", "Player", "Destructible");
            return root;
        }

        /// <summary>A checkpoint ring: a trigger sphere the player flies through, and its model.</summary>
        public static GameObject RingPrefab(float radius)
        {
            // The trigger sphere takes the given radius, so the ring's catch area scales with the
            // caller's value.
            GameObject root = Prefab.Create("Checkpoint Ring", typeof(SphereCollider), typeof(CheckpointRing));
            var sphere = root.GetComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = radius;
            Models.AddModel(root, "Ring Mesh");
            return root;
        }

        /// <summary>
        /// This builder is shared by TurretPrefab and ArkAngelPrefab. T fixes which TestTurret
        /// subclass is added and then receives the common fields.
        /// </summary>
        private static GameObject Turret<T>(TurretData data, int hp, string[] weapons) where T : TestTurret
        {
            // The root carries a SphereCollider and no BoxCollider, which is why Body is called
            // with Vector3.zero.
            GameObject root = Prefab.Create(data.emplacementName + " (Offline)", typeof(Rigidbody), typeof(SphereCollider),
                typeof(StatusHandler), typeof(TestHealthComponent), typeof(AudioSource), typeof(TestWeaponHandler), typeof(T));
            Body(root, hp, Vector3.zero);
            // Radius 4 is the turret's hit volume, and the same collider becomes targetCollider
            // below.
            root.GetComponent<SphereCollider>().radius = 4f;

            var handler = root.GetComponent<TestWeaponHandler>();
            var mounted = new List<TestWeapon>();
            // Each model name resolves through WeaponContent.Weapon and is mounted by
            // TestWeapons.Add in the given order. No names leaves startingWeapons as an empty
            // list.
            foreach (string model in weapons)
                mounted.Add(TestWeapons.Add(root, WeaponContent.Weapon(model)));
            handler.Set("startingWeapons", mounted);
            handler.weaponAudio = root.GetComponent<AudioSource>();

            // GetMask returns an int, so the cast passes a boxed LayerMask rather than a boxed
            // int.
            root.GetComponent<T>().SetMany(
                "emplacementData", data,
                "weaponHandler", handler,
                "obstacleLayerMask", (LayerMask)LayerMask.GetMask("Obstacle"),
                "markerBody", root.GetComponent<Rigidbody>(),
                "targetCollider", root.GetComponent<SphereCollider>());
            Models.AddModel(root, "Mesh");
            return root;
        }

        /// <summary>
        /// Puts the root on the Destructible layer, makes the body kinematic with no gravity, and
        /// sets the health's maxHP.
        /// </summary>
        private static void Body(GameObject root, int hp, Vector3 boxSize)
        {
            root.layer = LayerMask.NameToLayer("Destructible");
            var rb = root.GetComponent<Rigidbody>();
            rb.useGravity = false;
            rb.isKinematic = true;
            // Vector3.zero means "no box": the BoxCollider is looked up only for a non-zero size,
            // so roots without one must pass zero.
            if (boxSize != Vector3.zero)
                root.GetComponent<BoxCollider>().size = boxSize;
            root.GetComponent<TestHealthComponent>().Set("maxHP", hp);
        }
    }
}
