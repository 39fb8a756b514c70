// Host content: the four planes (BRN-77, HZ-V4, SRX-3, VXN-09) with their abilities, the plane
// mods a few per slot, and the plane model prefabs ("Plane Model") that carry PlaneStatsHandler
// with the plane's data and default mods and HealthComponent with the plane's hull, as the
// project's plane prefabs would.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host.Content
{
    /// <summary>
    /// Builds the four PlaneData assets, the plane mods and one plane prefab per plane, and
    /// registers the prefabs and mods with the Catalogue. Planes, Mods and PlanePrefabs start empty
    /// and are filled only by Build, so it must run before anything reads them.
    /// </summary>
    public static class PlaneContent
    {
        public const string PlaneModelLabel = "Plane Model";
        public const string PlaneModLabel = "Plane Mod";

        /// <summary>The planes in menu order (the first two are playable in the selection menu).</summary>
        public static readonly List<PlaneData> Planes = new List<PlaneData>();
        /// <summary>
        /// Keyed by codename and filled in Build only after all planes exist, so a lookup before
        /// Build finds nothing.
        /// </summary>
        public static readonly Dictionary<string, GameObject> PlanePrefabs = new Dictionary<string, GameObject>();
        public static readonly List<PlaneMod> Mods = new List<PlaneMod>();

        /// <summary>
        /// List.Find returns the first plane with that codename, or null when none matches, so
        /// callers must handle null.
        /// </summary>
        public static PlaneData Plane(string codename) => Planes.Find(p => p.codename == codename);
        /// <summary>
        /// Same rule for mods: the first match by modName, or null.
        /// </summary>
        public static PlaneMod Mod(string modName) => Mods.Find(m => m.modName == modName);

        public static void Build()
        {
            // Clearing all three collections lets Build run again without duplicate planes,
            // prefabs or mods.
            Planes.Clear();
            PlanePrefabs.Clear();
            Mods.Clear();

            // Mods are built before the planes because NewPlanePrefab picks each prefab's default
            // mods out of Mods.
            BuildMods();

            // The order of these Add calls is the order of Planes: VXN-09, BRN-77, HZ-V4, SRX-3.
            // Each plane passes a single inertia value and a single axis acceleration value, and
            // NewPlane derives all three axes from them.
            Planes.Add(NewPlane("VXN-09", "Vexen", PlaneClass.Engineer, PlaneGeneration.Second,
                new Color(0.16f, 0.32f, 0.42f), new Color(0.45f, 0.9f, 1f),
                speed: new MinMaxFloat(18f, 44f), accel: 32f, decel: 28f, accelLimit: 90f,
                inertia: 1.6f, axisAccel: 95f, weight: 60, storage: 6,
                passive: Ability("Tether Bloom", 0, 0, "Emplacements near you fire faster and heal more. Staying out of combat restores hull over time."),
                skill1: Ability("Discarded Masterpiece", 35, 0, "Deploys a hunter turret that seeks out enemies near you."),
                skill2: Ability("Uncertain Refuge", 30, 0, "Deploys a refuge that shields allies inside it."),
                ultimate: Ability("ArkAngel Prototype", 100, 45, "Calls in an escort that sweeps the area with a beam.")));

            // BRN-77, with weight 70, ends up with a 170 HP hull in NewPlanePrefab.
            Planes.Add(NewPlane("BRN-77", "Brimstone", PlaneClass.Gunner, PlaneGeneration.First,
                new Color(0.42f, 0.14f, 0.1f), new Color(1f, 0.55f, 0.2f),
                speed: new MinMaxFloat(20f, 46f), accel: 40f, decel: 30f, accelLimit: 110f,
                inertia: 1.9f, axisAccel: 85f, weight: 70, storage: 5,
                passive: Ability("Oroina", 0, 0, "Firing builds heat stacks; at thresholds fire rate rises and damage taken falls."),
                skill1: Ability("Pressure Spike", 30, 0, "Vents built-up heat as a burst that burns nearby enemies."),
                skill2: Ability("Ignition Surge", 35, 0, "Overdrives the guns for a short time at no heat cost."),
                ultimate: Ability("Core Eruption", 100, 50, "After a short delay the core erupts, damaging and burning everything around.")));

            // HZ-V4 has the highest weight (85, giving a 185 HP hull) and the most storage (8).
            Planes.Add(NewPlane("HZ-V4", "Hazard", PlaneClass.Bomber, PlaneGeneration.First,
                new Color(0.3f, 0.3f, 0.12f), new Color(0.95f, 0.85f, 0.3f),
                speed: new MinMaxFloat(16f, 40f), accel: 26f, decel: 34f, accelLimit: 80f,
                inertia: 2.4f, axisAccel: 70f, weight: 85, storage: 8,
                passive: Ability("Bombardier's Creed", 0, 0, "Heavy weapons weigh less, reload faster and reach further."),
                skill1: Ability("Shrapnel Burst", 30, 0, "Blasts the area around the plane."),
                skill2: Ability("Smoke Screen", 25, 0, "Leaves a cloud that hides the plane from radar."),
                ultimate: Ability("Firestorm", 100, 55, "Carpets the area in fire that burns all caught in it.")));

            // SRX-3 has the highest speed range and acceleration and the lowest weight (50), which
            // gives the smallest hull at 150 HP.
            Planes.Add(NewPlane("SRX-3", "Sirocco", PlaneClass.Scout, PlaneGeneration.Third,
                new Color(0.12f, 0.22f, 0.36f), new Color(0.6f, 0.75f, 1f),
                speed: new MinMaxFloat(24f, 54f), accel: 55f, decel: 24f, accelLimit: 140f,
                inertia: 1.1f, axisAccel: 130f, weight: 50, storage: 4,
                passive: Ability("Crosscurrent", 0, 0, "Resonance charges faster; out of sight the plane gains speed and aether."),
                skill1: Ability("Static Field", 30, 0, "Slows and damages enemies nearby and restores resonance."),
                skill2: Ability("Slipstream Warp", 35, 0, "Warps forward, jamming the radar of anything it passes."),
                ultimate: Ability("Ion Tempest", 100, 40, "A pulse that breaks enemy locks and ionizes all in range.")));

            // Prefabs are made only after all four planes are in the list. The dictionary indexer
            // replaces an entry instead of throwing, so a repeated codename would keep only the
            // last prefab.
            foreach (PlaneData plane in Planes)
            {
                GameObject prefab = NewPlanePrefab(plane);
                PlanePrefabs[plane.codename] = prefab;
                Catalogue.Add("Planes/" + plane.codename, prefab, PlaneModelLabel);
            }
            // Mods are registered under their mod name, e.g. "Mods/Cargo Pod".
            foreach (PlaneMod mod in Mods)
                Catalogue.Add("Mods/" + mod.modName, mod, PlaneModLabel);
        }

        /// <summary>
        /// Passives pass zero cost and zero charge time. The icon sprite is named from the ability,
        /// e.g. "Tether Bloom Icon", and associatedObjects starts as an empty list rather than
        /// null.
        /// </summary>
        private static AbilityData Ability(string name, int aetherCost, int chargeTime, string description)
        {
            return new AbilityData
            {
                name = name,
                aetherCost = aetherCost,
                chargeTime = chargeTime,
                description = description,
                flavorText = "",
                icon = Art.Sprite(name + " Icon"),
                associatedObjects = new List<GameObject>(),
            };
        }

        /// <summary>
        /// Copies the arguments into a new PlaneData and fills every other field with fixed values
        /// shared by all planes, so only the passed arguments tell the planes apart.
        /// </summary>
        private static PlaneData NewPlane(string codename, string planeName, PlaneClass planeClass, PlaneGeneration generation,
            Color background, Color highlight, MinMaxFloat speed, float accel, float decel, float accelLimit,
            float inertia, float axisAccel, int weight, int storage,
            AbilityData passive, AbilityData skill1, AbilityData skill2, AbilityData ultimate)
        {
            var p = ScriptableObject.CreateInstance<PlaneData>();
            p.name = codename;
            p.codename = codename;
            p.planeName = planeName;
            p.backgroundColor = background;
            p.highlightColor = highlight;
            p.textColor = Color.white;
            p.thumbnail = Art.Sprite(codename + " Thumbnail");
            // The class enum name is lower-cased, so BRN-77 reads "Brimstone, a gunner airframe."
            p.description = $"{planeName}, a {planeClass.ToString().ToLowerInvariant()} airframe.";
            p.flavourText = "";
            p.planeClass = planeClass;
            p.generation = generation;
            p.uniquePassive = passive;
            p.skill1 = skill1;
            p.skill2 = skill2;
            p.ultimate = ultimate;
            p.speed = speed;
            p.acceleration = accel;
            p.deceleration = decel;
            p.accelerationLimit = accelLimit;
            // Roll takes the passed inertia as is, pitch 1.2 times it and yaw 1.5 times it:
            // BRN-77's 1.9 gives roll 1.9, pitch 2.28 and yaw 2.85.
            p.rollInertia = inertia;
            p.pitchInertia = inertia * 1.2f;
            p.yawInertia = inertia * 1.5f;
            // Pitch takes the passed axis acceleration as is, roll 1.4 times it and yaw 0.6 times
            // it: BRN-77's 85 gives roll 119, pitch 85 and yaw 51.
            p.rollAccel = axisAccel * 1.4f;
            p.pitchAccel = axisAccel;
            p.yawAccel = axisAccel * 0.6f;
            p.autoLevelSpeed = 2f;
            p.barrelRollSpeed = 2.5f;
            p.brakeMultiplier = 0.5f;
            p.quickTurnMultiplier = 2f;
            p.lateralForceMultiplier = 1.5f;
            p.resonanceDrainRate = 0.25f;
            p.resonanceRechargeRate = 8f;
            p.resonanceRechargeDelay = 2f;
            p.resonanceTransitionDuration = 1f;
            p.resonanceSpeedMultiplier = 1.3f;
            p.baseWeight = weight;
            p.weightTolerance = 0.6f;
            p.engineSound = Art.Clip(codename + " Engine");
            p.baseStorageCapacity = storage;
            return p;
        }

        /// <summary>
        /// Makes a prefab asset carrying PlaneStatsHandler and HealthComponent, fills both, and
        /// adds a blank model child. Mods must already be filled when this runs.
        /// </summary>
        private static GameObject NewPlanePrefab(PlaneData plane)
        {
            GameObject root = Prefab.Create(plane.codename, typeof(PlaneStatsHandler), typeof(HealthComponent));
            var stats = root.GetComponent<PlaneStatsHandler>();
            stats.planeData = plane;
            // Each slot takes the first mod in Mods order that IsValidForSlot accepts for that
            // slot, or null if none does. Reordering BuildMods therefore changes every plane's
            // default mods.
            stats.engineMod = Mods.Find(m => m.IsValidForSlot(PlaneModSlotType.Engine));
            stats.frameMod = Mods.Find(m => m.IsValidForSlot(PlaneModSlotType.Frame));
            stats.storageMod = Mods.Find(m => m.IsValidForSlot(PlaneModSlotType.Storage));
            stats.systemMod = Mods.Find(m => m.IsValidForSlot(PlaneModSlotType.System));
            // Each plane gets its own hull data asset, named e.g. "BRN-77 Hull".
            var destructible = ScriptableObject.CreateInstance<DestructibleData>();
            destructible.name = plane.codename + " Hull";
            destructible.destructibleType = DestructibleType.Controller;
            // Hull scales with base weight: VXN-09's 60 gives 160 HP and SRX-3's 50 gives 150 HP.
            destructible.maxHP = 100 + plane.baseWeight;
            root.GetComponent<HealthComponent>().destructible = destructible;
            Models.AddModel(root, plane.codename + " Model");
            return root;
        }

        /// <summary>
        /// Fills Mods in slot groups, so within each slot the first entry is the first that
        /// NewPlanePrefab's searches reach.
        /// </summary>
        private static void BuildMods()
        {
            Mods.Add(NewMod("Afterburner Kit", PlaneModSlotType.Engine, 6, "More top speed and acceleration.",
                m => { m.speedBonus = 0.08f; m.accelerationBonus = 0.1f; }));
            Mods.Add(NewMod("Ion Drive", PlaneModSlotType.Engine, 4, "Resonance recharges faster.",
                m => { m.resonanceRechargeBonus = 0.2f; m.resonanceRechargeDelayBonus = -0.15f; }));
            Mods.Add(NewMod("Torque Coil", PlaneModSlotType.Engine, 5, "Sharper turns at a cost of braking.",
                m => { m.pitchAccelBonus = 0.12f; m.yawAccelBonus = 0.1f; m.brakeMultiplierBonus = -0.1f; }));

            // Weights and bonuses may be negative: Light Frame passes weight -8 and an hpBonus of
            // -0.1, and Compact Rack passes weight -2.
            Mods.Add(NewMod("Light Frame", PlaneModSlotType.Frame, -8, "Sheds weight and some hull.",
                m => { m.weightBonus = -0.1f; m.hpBonus = -0.1f; }));
            Mods.Add(NewMod("Reinforced Frame", PlaneModSlotType.Frame, 12, "A sturdier hull, a heavier plane.",
                m => { m.hpBonus = 0.2f; m.flatHPBonus = 10; m.rollInertiaBonus = 0.1f; }));
            Mods.Add(NewMod("Aero Frame", PlaneModSlotType.Frame, 3, "Less inertia on every axis.",
                m => { m.rollInertiaBonus = -0.12f; m.pitchInertiaBonus = -0.1f; m.yawInertiaBonus = -0.08f; }));

            Mods.Add(NewMod("Cargo Pod", PlaneModSlotType.Storage, 8, "Two more storage slots.",
                m => { m.flatStorageBonus = 2; }));
            Mods.Add(NewMod("Compact Rack", PlaneModSlotType.Storage, -2, "Lighter storage, one slot fewer.",
                m => { m.flatStorageBonus = -1; m.weightToleranceBonus = 0.05f; }));

            Mods.Add(NewMod("Gyro Stabilizer", PlaneModSlotType.System, 2, "Levels out and rolls faster.",
                m => { m.autoLevelSpeedBonus = 0.25f; m.barrelRollSpeedBonus = 0.15f; }));
            Mods.Add(NewMod("Resonance Capacitor", PlaneModSlotType.System, 3, "Boost drains slower and lasts longer.",
                m => { m.resonanceDrainBonus = -0.15f; m.resonanceTransitionBonus = -0.1f; }));
        }

        /// <summary>
        /// Sets the common fields and then runs set, so the callback can overwrite anything set
        /// before it. Each mod lists exactly one allowed slot.
        /// </summary>
        private static PlaneMod NewMod(string modName, PlaneModSlotType slot, int weight, string description, System.Action<PlaneMod> set)
        {
            var m = ScriptableObject.CreateInstance<PlaneMod>();
            m.name = modName;
            m.modName = modName;
            m.description = description;
            m.flavorText = "";
            m.icon = Art.Sprite(modName + " Icon");
            m.allowedSlots = new[] { slot };
            m.weight = weight;
            set(m);
            return m;
        }
    }
}
