// Host content: the pickups ("Pickup Data"): one ammo pack per ammo class, health, overshield,
// resonance and aether packs, and a weapon pickup.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host.Content
{
    /// <summary>
    /// Builds the pickup assets into Pickups and registers each with the Catalogue. Build must run
    /// after WeaponContent.Build: the weapon crate looks its weapon up by model name, and that
    /// lookup gives null while "PLX-2" is not yet in Weapons.
    /// </summary>
    public static class PickupContent
    {
        public const string PickupLabel = "Pickup Data";

        public static readonly List<PickUpData> Pickups = new List<PickUpData>();

        public static void Build()
        {
            // Clearing first keeps a second Build from leaving two copies of each pickup in the
            // list.
            Pickups.Clear();

            Ammo("Low Caliber Ammo", AmmoClass.LowCaliber, 120);
            Ammo("Medium Caliber Ammo", AmmoClass.MediumCaliber, 80);
            Ammo("High Caliber Ammo", AmmoClass.HighCaliber, 30);
            Ammo("Shotgun Shells", AmmoClass.Shotgun, 16);
            Ammo("Energy Cell", AmmoClass.PureEnergy, 60);
            Ammo("Rocket Rack", AmmoClass.Rocket, 6);

            // Named has already appended each pack to Pickups, so these locals only serve to set
            // each subtype's own field.
            var health = Named(ScriptableObject.CreateInstance<HealthPack>(), "Health Pack", "Restores a quarter of the hull.");
            health.healPercent = 0.25f;
            var shield = Named(ScriptableObject.CreateInstance<OvershieldPack>(), "Overshield Pack", "Adds a shield over the hull.");
            shield.shieldPercent = 0.25f;
            var resonance = Named(ScriptableObject.CreateInstance<ResonancePack>(), "Resonance Pack", "Recharges resonance.");
            resonance.chargePercent = 0.3f;
            var aether = Named(ScriptableObject.CreateInstance<AetherPack>(), "Aether Pack", "Restores aether for abilities.");
            aether.aetherPercent = 0.25f;
            var weapon = Named(ScriptableObject.CreateInstance<WeaponPickUp>(), "Plasma Lance Crate", "Adds a Plasma Lance to the loadout.");
            weapon.weaponData = WeaponContent.Weapon("PLX-2");

            // Catalogue keys come from the display name, e.g. "Pickups/Health Pack", so two
            // pickups with one display name would share a key.
            foreach (PickUpData p in Pickups)
                Catalogue.Add("Pickups/" + p.displayName, p, PickupLabel);
        }

        private static void Ammo(string displayName, AmmoClass ammoClass, int amount)
        {
            // The description interpolates the enum name, so the first pack reads "120 rounds of
            // LowCaliber ammunition."
            var pack = Named(ScriptableObject.CreateInstance<AmmoPack>(), displayName, $"{amount} rounds of {ammoClass} ammunition.");
            pack.ammoClass = ammoClass;
            pack.ammoAmountInPack = amount;
        }

        /// <summary>
        /// Uses one text for both the asset name and displayName, and takes the icon sprite named
        /// from it, e.g. "Rocket Rack Icon". It appends the pack, so Pickups keeps creation order:
        /// six ammo packs, then health, overshield, resonance, aether and the weapon crate.
        /// </summary>
        private static T Named<T>(T data, string displayName, string description) where T : PickUpData
        {
            data.name = displayName;
            data.displayName = displayName;
            data.description = description;
            data.icon = Art.Sprite(displayName + " Icon");
            Pickups.Add(data);
            return data;
        }
    }
}
