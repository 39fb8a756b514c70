// Host content: what the battle scenes hold for the player's combat and hero abilities:
// VXN-09's deployables (the offline emplacement prefabs of HarnessContent, over the
// shared emplacement data), and the arcade pool manager's pools as the scene file fills them: the
// missiles of the seeker and rocket weapons (the ArkAngel's pods launch from it) and a few of each
// VXN-09 emplacement, which the pool hands out on deploy and takes back when one dies.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host.Content
{
    public static class CombatContent
    {
        /// <summary>The missile weapons the arcade pool keeps missiles for, and how many of each.</summary>
        private static readonly (string weapon, bool homing, int count)[] s_MissilePools =
        {
            ("HSM-84", true, 12),
            ("RK-F1", false, 8),
        };

        private const int EmplacementsPerPool = 2;

        /// <summary>
        /// The plane prefab's ability fields: VXN-09's deployables; HZ-V4's blast radii, which the
        /// prefab sets to reach across a lane or two of the tube (the script's defaults are a few
        /// metres, less than a plane's length of flight in a frame at speed).
        /// </summary>
        public static void WireAbilities(TestPlaneAbilitySet abilities)
        {
            if (abilities is TestVXN_09 vxn)
                WireVxn(vxn);
            if (abilities is TestHZ_V4 hz)
            {
                hz.passiveRadius = 60f;
                hz.skill1Radius = 120f;
                hz.skill2Radius = 150f;
                hz.ultimateRadius = 200f;
            }
        }

        /// <summary>VXN-09's deployables: the hunter turret, the refuge and the ArkAngel escort.</summary>
        private static void WireVxn(TestVXN_09 vxn)
        {
            var hunter = HarnessContent.Data<TurretData>(HarnessContent.DiscardedMasterpiece);
            var escort = HarnessContent.Data<TurretData>(HarnessContent.ArkAngelPrototype);
            var refuge = HarnessContent.Data<UtilityStationData>(HarnessContent.UncertainRefuge);
            vxn.discardedMasterpiecePrefab = HarnessContent.TurretPrefab(hunter, 160, hunter.startingWeapons.ToArray());
            vxn.uncertainRefugePrefab = HarnessContent.RefugePrefab(refuge, 220);
            vxn.arkAngelPrototypePrefab = HarnessContent.ArkAngelPrefab(escort, 300, "HSM-84");
        }

        /// <summary>Fills the pool manager's missile and emplacement pools (inactive objects under one root).</summary>
        public static void FillArcadePools(ArcadePoolManager pool, IEnumerable<GameObject> emplacementPrefabs)
        {
            var root = new GameObject("Combat Pools").transform;

            object missileTemplate = Wire.Get(pool, "missilePoolEntries");
            Type missileEntryType = missileTemplate.GetType().GetElementType();
            var missileEntries = Array.CreateInstance(missileEntryType, s_MissilePools.Length);
            for (int p = 0; p < s_MissilePools.Length; p++)
            {
                WeaponData weapon = WeaponContent.Weapon(s_MissilePools[p].weapon);
                GameObject prefab = HarnessContent.MissilePrefab(weapon.modelName + " Missile", weapon);
                prefab.GetComponent<TestMissile>().isHoming = s_MissilePools[p].homing;
                var missiles = new List<TestMissile>();
                for (int i = 0; i < s_MissilePools[p].count; i++)
                    missiles.Add(Pooled(prefab, root, weapon.modelName + " Missile " + (i + 1)).GetComponent<TestMissile>());
                object entry = Wire.New(missileEntryType);
                entry.Set("weaponKey", weapon.modelName);
                entry.Set("missiles", missiles);
                missileEntries.SetValue(entry, p);
            }
            pool.Set("missilePoolEntries", missileEntries);

            var emplacementEntries = new List<ArcadePoolManager.EmplacementPoolEntry>();
            foreach (GameObject prefab in emplacementPrefabs)
            {
                if (prefab == null || !prefab.TryGetComponent(out TestEmplacement template))
                    continue;
                var emplacements = new List<TestEmplacement>();
                for (int i = 0; i < EmplacementsPerPool; i++)
                    emplacements.Add(Pooled(prefab, root, template.EmplacementData.emplacementName + " " + (i + 1)).GetComponent<TestEmplacement>());
                var entry = (ArcadePoolManager.EmplacementPoolEntry)Wire.New(typeof(ArcadePoolManager.EmplacementPoolEntry));
                entry.Set("emplacementData", template.EmplacementData);
                entry.Set("emplacements", emplacements);
                emplacementEntries.Add(entry);
            }
            pool.Set("emplacementPoolEntries", emplacementEntries.ToArray());
        }

        private static GameObject Pooled(GameObject prefab, Transform root, string name)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab, root);
            go.name = name;
            go.SetActive(false);
            return go;
        }
    }
}
