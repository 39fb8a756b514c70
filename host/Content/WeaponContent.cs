// Host content: the weapons (WeaponData) and their "Weapon Model" prefabs holding the project's
// Weapon component, each with a blank preview model and a projectile prefab where it fires one.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host.Content
{
    /// <summary>
    /// Builds the six WeaponData assets and one "Weapon Model" prefab for each, registered with the
    /// Catalogue. Build must run before PickupContent.Build and TestWeapons.Add, both of which read
    /// these assets.
    /// </summary>
    public static class WeaponContent
    {
        public const string WeaponModelLabel = "Weapon Model";

        public static readonly List<WeaponData> Weapons = new List<WeaponData>();
        public static readonly Dictionary<string, GameObject> WeaponPrefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Returns the first weapon with that model name, or null when none matches.
        /// </summary>
        public static WeaponData Weapon(string modelName) => Weapons.Find(w => w.modelName == modelName);

        public static void Build()
        {
            // Clearing both collections lets Build run again without duplicates.
            Weapons.Clear();
            WeaponPrefabs.Clear();

            Weapons.Add(NewWeapon("AC-20", "Autocannon", AmmoClass.MediumCaliber, weight: 12, ads: 0.3f,
                fireRate: 0.12f, reload: 2.2f, range: 900f, damage: 6, mag: 40, color: new Color(0.3f, 0.3f, 0.35f)));
            Weapons.Add(NewWeapon("LMG-7", "Light Machine Gun", AmmoClass.LowCaliber, weight: 6, ads: 0.2f,
                fireRate: 0.07f, reload: 1.8f, range: 700f, damage: 3, mag: 80, color: new Color(0.25f, 0.35f, 0.3f)));
            Weapons.Add(NewWeapon("SG-12", "Flak Scatter", AmmoClass.Shotgun, weight: 10, ads: 0.25f,
                fireRate: 0.8f, reload: 2.6f, range: 350f, damage: 18, mag: 8, color: new Color(0.4f, 0.3f, 0.2f)));
            // The plasma lance is held in a local so its heat fields can be set before it joins
            // the list. It passes zero reload and a zero magazine and gets the overheat settings
            // below instead.
            WeaponData beam = NewWeapon("PLX-2", "Plasma Lance", AmmoClass.PureEnergy, weight: 9, ads: 0.35f,
                fireRate: 0.1f, reload: 0f, range: 800f, damage: 4, mag: 0, color: new Color(0.2f, 0.3f, 0.5f));
            beam.canOverHeat = true;
            beam.heatGainPerShot = 1f;
            beam.maxOverHeatCount = 40;
            beam.overHeatDecayRate = 12f;
            beam.overHeatDecayDelay = 0.6f;
            beam.cooldownPenalty = 2.5f;
            Weapons.Add(beam);
            WeaponData rockets = NewWeapon("RK-F1", "Rocket Pod", AmmoClass.Rocket, weight: 14, ads: 0.5f,
                fireRate: 0.6f, reload: 3f, range: 1200f, damage: 30, mag: 4, color: new Color(0.45f, 0.2f, 0.15f));
            // Only the rocket pod is paired, which gives its prefab a second model and muzzle in
            // the loop below.
            rockets.isPairedWeapon = true;
            Weapons.Add(rockets);
            Weapons.Add(NewWeapon("HSM-84", "Homing Seeker", AmmoClass.Rocket, weight: 16, ads: 0.8f,
                fireRate: 1.2f, reload: 4f, range: 1600f, damage: 45, mag: 2, color: new Color(0.5f, 0.25f, 0.1f)));

            foreach (WeaponData data in Weapons)
            {
                // Only Rocket-class weapons, RK-F1 and HSM-84, get a projectile prefab; the others
                // leave projectilePrefab unset.
                if (data.ammoClass == AmmoClass.Rocket)
                    data.projectilePrefab = ProjectilePrefab(data.modelName + " Projectile");
                // The preview is a separate model-only prefab, e.g. "AC-20 Preview", apart from
                // the weapon prefab made next.
                data.weaponModel = Models.ModelPrefab(data.modelName + " Preview");

                GameObject prefab = Prefab.Create(data.modelName, typeof(Weapon));
                var weapon = prefab.GetComponent<Weapon>();
                weapon.weaponData = data;
                // The muzzle sits 2 units ahead of the prefab root.
                weapon.spawnTransform = Models.Child(prefab, "Muzzle").transform;
                weapon.spawnTransform.localPosition = new Vector3(0f, 0f, 2f);
                if (data.isPairedWeapon)
                {
                    // The paired model sits 1.5 to the left. Its own Muzzle keeps a zero local
                    // position, so the paired shot starts at the paired model's origin.
                    weapon.pairedWeaponObject = Models.AddModel(prefab, "Paired");
                    weapon.pairedWeaponObject.transform.localPosition = new Vector3(-1.5f, 0f, 0f);
                    weapon.pairedWeaponSpawnTransform = Models.Child(weapon.pairedWeaponObject, "Muzzle").transform;
                }
                Models.AddModel(prefab, "Mesh");
                // Keyed by model name; the indexer would replace an earlier prefab of the same
                // name.
                WeaponPrefabs[data.modelName] = prefab;
                Catalogue.Add("Weapons/" + data.modelName, prefab, WeaponModelLabel);
            }
        }

        /// <summary>
        /// The projectile is a trigger sphere with a gravity-free rigidbody, so it flies without
        /// falling and reports overlaps instead of colliding physically.
        /// </summary>
        private static GameObject ProjectilePrefab(string name)
        {
            GameObject root = Prefab.Create(name, typeof(SphereCollider), typeof(Rigidbody));
            root.GetComponent<SphereCollider>().isTrigger = true;
            root.GetComponent<Rigidbody>().useGravity = false;
            Models.AddModel(root, "Mesh");
            return root;
        }

        /// <summary>
        /// The sound clips and icon are named from the model name, e.g. "AC-20 Fire", and every
        /// weapon is marked plane compatible. Heat, pairing, projectile and preview are not
        /// parameters here; callers and Build set them afterwards.
        /// </summary>
        private static WeaponData NewWeapon(string modelName, string weaponName, AmmoClass ammo, int weight, float ads,
            float fireRate, float reload, float range, int damage, int mag, Color color)
        {
            var w = ScriptableObject.CreateInstance<WeaponData>();
            w.name = modelName;
            w.modelName = modelName;
            w.weaponName = weaponName;
            w.flavorText = "";
            w.icon = Art.Sprite(modelName + " Icon");
            w.backgroundColor = color;
            w.fireSFX = Art.Clip(modelName + " Fire");
            w.reloadSFX = Art.Clip(modelName + " Reload");
            w.overheatSFX = Art.Clip(modelName + " Overheat");
            w.ammoClass = ammo;
            w.weaponWeight = weight;
            w.ADSTime = ads;
            w.fireRate = fireRate;
            w.reloadRate = reload;
            w.range = range;
            w.damage = damage;
            w.maxAmmoInMag = mag;
            w.isPlaneCompatible = true;
            return w;
        }
    }
}
