// Host content: the networked emplacements VXN-09 deploys ("Emplacement" prefabs, found by name):
// the Discarded Masterpiece hunter turret, the Uncertain Refuge and the ArkAngel Prototype escort.
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host.Content
{
    /// <summary>
    /// Builds the data assets and networked prefabs for three deployable emplacements: two turrets
    /// and a utility station that acts as a healing and rearming field. Build clears the shared
    /// Data list and Prefabs map, then routes every emplacement through Fill, which sets the common
    /// fields and adds the data to Data. Finish runs last for each one: it links the prefab to its
    /// data, gives it a destructible record with its hit points and a mesh, and stores it in
    /// Prefabs and the Catalogue by emplacement name. The refuge gets its trigger sphere wired
    /// before Finish.
    /// </summary>
    public static class EmplacementContent
    {
        public const string EmplacementLabel = "Emplacement";

        public static readonly List<EmplacementData> Data = new List<EmplacementData>();
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        public static void Build()
        {
            Data.Clear();
            Prefabs.Clear();

            // The escort below starts with zero ammo for its PLX-2, while the hunter starts with
            // 240 rounds for its LMG-7.
            var hunter = Turret("Discarded Masterpiece", MobilityType.Hunter, 160, "LMG-7", 240,
                "A salvaged turret that roams after enemies near its owner.");
            var escort = Turret("ArkAngel Prototype", MobilityType.Escort, 300, "PLX-2", 0,
                "An escort that follows its owner and sweeps enemies with a beam.");

            var refugeData = ScriptableObject.CreateInstance<UtilityStationData>();
            Fill(refugeData, "Uncertain Refuge", EmplacementType.Utility, MobilityType.Escort,
                "A field that heals and rearms allies inside it.");
            refugeData.duration = 12f;
            refugeData.range = 60f;
            refugeData.tickInterval = 1f;
            refugeData.activationSound = Art.Clip("Uncertain Refuge Activation");
            // The refuge prefab carries the UncertainRefuge behaviour instead of Turret, so it is
            // built here rather than by NewTurretPrefab.
            GameObject refuge = Prefab.Create(refugeData.emplacementName, typeof(NetworkObject), typeof(UncertainRefuge));
            var trigger = Models.Child(refuge, "Area", typeof(SphereCollider), typeof(AreaTriggerProxy));
            var sphere = trigger.GetComponent<SphereCollider>();
            sphere.isTrigger = true;
            // The trigger radius is copied from refugeData.range, so it is 60, matching the
            // field's range.
            sphere.radius = refugeData.range;
            // The proxy on the child "Area" object is pointed at the root's UncertainRefuge, which
            // receives the sphere's trigger events.
            trigger.GetComponent<AreaTriggerProxy>().Set("receiverBehaviour", refuge.GetComponent<UncertainRefuge>());
            refuge.GetComponent<UncertainRefuge>().SetMany("emplacementData", refugeData, "areaTrigger", sphere,
                "areaTriggerProxy", trigger.GetComponent<AreaTriggerProxy>());
            // Finish must follow the wiring above, since it registers the prefab as finished in
            // Prefabs and the Catalogue.
            Finish(refuge, refugeData, 220);

            Finish(NewTurretPrefab(hunter), hunter, 160);
            Finish(NewTurretPrefab(escort), escort, 300);
        }

        private static TurretData Turret(string name, MobilityType mobility, int hp, string weapon, int ammo, string description)
        {
            var t = ScriptableObject.CreateInstance<TurretData>();
            Fill(t, name, EmplacementType.Turret, mobility, description);
            t.startingWeapons = new List<string> { weapon };
            t.startingAmmo = new List<int> { ammo };
            t.preferredEngagementRange = 300f;
            t.preferredOwnerDistance = 40f;
            t.detonationTime = 20f;
            return t;
        }

        private static void Fill(EmplacementData d, string name, EmplacementType type, MobilityType mobility, string description)
        {
            d.name = name;
            d.emplacementName = name;
            d.icon = Art.Sprite(name + " Icon");
            d.emplacementType = type;
            d.mobilityType = mobility;
            d.description = description;
            // Every emplacement starts at full charge (100 of 100), gains none passively and is
            // destroyed when the charge runs out.
            d.maxCharge = 100f;
            d.startCharge = 100f;
            d.passiveChargeGain = 0f;
            d.destroyOnChargeDepletion = true;
            // At most one of each emplacement can be deployed at a time.
            d.maxDeployCount = 1;
            Data.Add(d);
        }

        private static GameObject NewTurretPrefab(TurretData data)
        {
            GameObject root = Prefab.Create(data.emplacementName, typeof(NetworkObject), typeof(Turret));
            root.GetComponent<Turret>().Set("emplacementData", data);
            return root;
        }

        private static void Finish(GameObject prefab, EmplacementData data, int hp)
        {
            data.prefab = prefab;
            var destructible = ScriptableObject.CreateInstance<DestructibleData>();
            destructible.name = data.emplacementName + " Destructible";
            destructible.destructibleType = DestructibleType.Emplacement;
            destructible.maxHP = hp;
            // The hit points reach the prefab only if it has a HealthComponent; otherwise the
            // destructible record is created but not attached.
            if (prefab.TryGetComponent(out HealthComponent health))
                health.destructible = destructible;
            Models.AddModel(prefab, "Mesh");
            // Indexing by name overwrites an existing entry, so two emplacements with the same
            // name leave only the last prefab in Prefabs.
            Prefabs[data.emplacementName] = prefab;
            Catalogue.Add("Emplacements/" + data.emplacementName, prefab, EmplacementLabel);
        }
    }
}
