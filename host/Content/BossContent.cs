// Host content: the boss arena prefab (BossArenaManager with its spawn bounds and player spawn)
// and the boss prefab behind the Spear of Eternity archetype (BossController on a plain hull; the
// Spear's own parts come with the boss-arena job).
using UnityEngine;
using UnityEngine.StandIn;

namespace Host.Content
{
    public static class BossContent
    {
        public static GameObject NewBossPrefab(string name)
        {
            GameObject root = Prefab.Create(name, typeof(SphereCollider), typeof(StatusHandler), typeof(TestHealthComponent), typeof(BossController));
            root.GetComponent<SphereCollider>().radius = 60f;
            root.GetComponent<TestHealthComponent>().SetMany("maxHP", 3000, "maxShield", 500);
            Models.AddModel(root, "Hull");
            return root;
        }

        public static BossArenaManager NewArenaPrefab(string name)
        {
            GameObject root = Prefab.Create(name, typeof(BossArenaManager));
            GameObject bounds = Models.Child(root, "Spawn Bounds", typeof(BoxCollider));
            var box = bounds.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(1200f, 400f, 1200f);
            bounds.transform.localPosition = new Vector3(0f, 0f, 900f);
            Transform playerSpawn = Models.Child(root, "Player Spawn").transform;
            playerSpawn.localPosition = new Vector3(0f, 0f, 100f);
            root.GetComponent<BossArenaManager>().SetMany("spawnBounds", box, "playerSpawnPoint", playerSpawn);
            return root.GetComponent<BossArenaManager>();
        }
    }
}
