// Host content helper: an offline-stack weapon (TestWeapon) mounted as a child of a plane, enemy or
// turret prefab, with its weapon data, a muzzle and the data's sounds and projectile.
using UnityEngine;

namespace Host.Content
{
    /// <summary>
    /// Mounts a TestWeapon child on owner and copies the WeaponData values onto it. Call it after
    /// WeaponContent.Build, which is where a rocket weapon's projectilePrefab is set; before that
    /// the copied projectile is null.
    /// </summary>
    public static class TestWeapons
    {
        public static TestWeapon Add(GameObject owner, WeaponData data)
        {
            GameObject go = Models.Child(owner, data.modelName, typeof(TestWeapon));
            // The weapon sits 0.5 below and 1.5 ahead of the owner, and its Muzzle 2 further
            // ahead. With no rotation or scale, shots start at (0, -0.5, 3.5) in the owner's
            // space.
            go.transform.localPosition = new Vector3(0f, -0.5f, 1.5f);
            Transform muzzle = Models.Child(go, "Muzzle").transform;
            muzzle.localPosition = new Vector3(0f, 0f, 2f);

            var weapon = go.GetComponent<TestWeapon>();
            weapon.weaponData = data;
            weapon.weaponName = data.weaponName;
            weapon.ammoClass = data.ammoClass;
            weapon.weaponWeight = data.weaponWeight;
            weapon.ADSTime = data.ADSTime;
            weapon.fireRate = data.fireRate;
            weapon.range = data.range;
            weapon.damage = data.damage;
            weapon.fireSFX = data.fireSFX;
            weapon.overheatSFX = data.overheatSFX;
            weapon.projectilePrefab = data.projectilePrefab;
            // The muzzle is the only spawn point this weapon gets.
            weapon.spawnTransforms = new[] { muzzle };
            weapon.canOverHeat = data.canOverHeat;
            // Heat fields are copied only for weapons that can overheat; for the others they keep
            // whatever values TestWeapon starts with.
            if (data.canOverHeat)
            {
                weapon.heatGainPerShot = data.heatGainPerShot;
                weapon.maxOverHeatCount = data.maxOverHeatCount;
                weapon.overHeatDecayRate = data.overHeatDecayRate;
                weapon.overHeatDecayDelay = data.overHeatDecayDelay;
                weapon.cooldownPenalty = data.cooldownPenalty;
            }
            return weapon;
        }
    }
}
