/*
 * Loads game content by Addressables label into static lookup tables, then answers lookups from
 * them by name, ammo class or slot. InitializeAsync runs the load methods one after another. Each
 * method clears and refills its own tables. The class is marked initialized only after the last
 * one finishes, so later calls return at once. Getters return null on a missing key, so a lookup
 * made before loading completes simply misses. Every load goes through the replaceable Loader,
 * which by default forwards to Addressables.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

public static class AssetUtility
{
    /// <summary>
    /// Filled by LoadPickupData from AmmoPack pickups, keeping the first pack seen for each ammo
    /// class.
    /// </summary>
    public static readonly Dictionary<AmmoClass, AmmoPack> ammoPackMap = new();
    public static readonly Dictionary<string, Sprite> profilePictures = new();
    /// <summary>
    /// Keys are plane codenames, the same keys used by loadedPlanes, even where a getter's
    /// parameter is named modelName.
    /// </summary>
    public static readonly Dictionary<string, PlaneData> planeDataMap = new();
    public static readonly Dictionary<string, WeaponData> weaponDataMap = new();
    public static readonly Dictionary<string, PlaneMod> planeModMap = new();
    public static readonly Dictionary<string, PickUpData> pickupDataMap = new();
    public static readonly List<BotData> botDataList = new();
    public static readonly Dictionary<string, GameObject> loadedPlanes = new();
    public static readonly Dictionary<string, GameObject> loadedWeapons = new();
    public static readonly Dictionary<string, GameObject> weaponProjectileMap = new();
    public static readonly Dictionary<string, GameObject> emplacementPrefabMap = new();
    /// <summary>
    /// Seeded with an empty list for every PlaneModSlotType value, so a defined slot with no mods
    /// still has a list. It is read only through GetModsForSlot, which hands out copies.
    /// </summary>
    private static readonly Dictionary<PlaneModSlotType, List<PlaneMod>> planeModsBySlot = new();

    /// <summary>
    /// Any IAddressableLoader assigned here before InitializeAsync is used for every load that
    /// follows.
    /// </summary>
    internal static IAddressableLoader Loader = new DefaultAddressableLoader();
    private static bool initialized = false;

    public static async Task InitializeAsync()
    {
        // If any load throws, the flag stays false, so a later call reloads everything from the
        // start.
        if (initialized)
            return;

        await LoadPlaneMods();
        await LoadPickupData();
        await LoadAllPlanes();
        await LoadAllWeapons();
        await LoadEmplacementPrefabs();
        await LoadProfilePictures();
        await LoadBotData();

        Debug.Log("[AssetUtility] Initialization complete. Loaded assets and data.");
        initialized = true;
    }

    // === Get By Ammo Class===
    public static Sprite GetSpriteForAmmoClass(AmmoClass ammoClass) =>
        ammoPackMap.TryGetValue(ammoClass, out var data) ? data.icon : null;

    public static AmmoPack GetPackForAmmoClass(AmmoClass ammoClass) =>
        ammoPackMap.TryGetValue(ammoClass, out var pack) ? pack : null;

    // === Get By Display Name ===
    public static Sprite GetPlaneSprite(string modelName) =>
        planeDataMap.TryGetValue(modelName, out var data) ? data.thumbnail : null;

    public static Sprite GetWeaponSprite(string modelName) =>
        weaponDataMap.TryGetValue(modelName, out var data) ? data.icon : null;

    public static PlaneData GetPlaneData(string modelName) =>
        planeDataMap.TryGetValue(modelName, out var data) ? data : null;

    public static WeaponData GetWeaponData(string modelName) =>
        weaponDataMap.TryGetValue(modelName, out var data) ? data : null;

    public static PlaneMod GetPlaneMod(string modName) =>
        planeModMap.TryGetValue(modName, out var data) ? data : null;

    public static PickUpData GetPickUpData(string displayName) =>
        pickupDataMap.TryGetValue(displayName, out var data) ? data : null;

    public static Sprite GetProfilePicture(string name) =>
        profilePictures.TryGetValue(name, out var sprite) ? sprite : null;

    public static GameObject GetProjectileForWeapon(string modelName) =>
        weaponProjectileMap.TryGetValue(modelName, out var proj) ? proj : null;

    public static GameObject GetEmplacementPrefab(string name) =>
        emplacementPrefabMap.TryGetValue(name, out var go) ? go : null;

    // === Mod Slot Accessors ===
    public static List<PlaneMod> GetModsForSlot(PlaneModSlotType slot, PlaneMod exclude = null)
    {
        // Every path returns a fresh list, so callers may change it without touching the cached
        // one. A null or destroyed exclude fails Unity's boolean check and excludes nothing.
        if (!planeModsBySlot.TryGetValue(slot, out var mods))
            return new List<PlaneMod>();

        return exclude
            ? mods.Where(m => m != exclude).ToList()
            : new List<PlaneMod>(mods);
    }

    /// <summary>
    /// Returns the Unity object names of the four mod references on the prefab's PlaneStatsHandler,
    /// with null for any empty slot. It gives false and an all-null tuple when the codename is
    /// unknown, the prefab is gone or it lacks the component.
    /// </summary>
    public static bool TryGetDefaultModsForPlane(string codename, out (string frame, string engine, string storage, string system) mods)
    {
        mods = default;
        if (!loadedPlanes.TryGetValue(codename, out var planeGO)) return false;
        // Unity's boolean check also catches a destroyed object still held in the map.
        if (!planeGO) return false;
        if (!planeGO.TryGetComponent<PlaneStatsHandler>(out var stats)) return false;

        mods = (
            stats.frameMod ? stats.frameMod.name : null,
            stats.engineMod ? stats.engineMod.name : null,
            stats.storageMod ? stats.storageMod.name : null,
            stats.systemMod ? stats.systemMod.name : null
        );
        return true;
    }

    // === Load Methods ===
    private static async Task LoadPlaneMods()
    {
        planeModMap.Clear();
        planeModsBySlot.Clear();

        foreach (PlaneModSlotType slot in System.Enum.GetValues(typeof(PlaneModSlotType)))
            planeModsBySlot[slot] = new List<PlaneMod>();

        var mods = await Loader.LoadAssetsAsync<PlaneMod>("Plane Mod");

        foreach (var mod in mods)
        {
            // Mods with no modName are left out of both the map and the slot lists.
            if (string.IsNullOrEmpty(mod.modName)) continue;

            // A later mod with the same modName replaces this map entry, while each such mod is
            // still appended to its slot lists.
            planeModMap[mod.modName] = mod;

            foreach (var slot in mod.allowedSlots)
            {
                // Handles slot values outside the enum's defined members, which the seeding loop
                // never created.
                if (!planeModsBySlot.TryGetValue(slot, out var list))
                    planeModsBySlot[slot] = list = new List<PlaneMod>();

                list.Add(mod);
            }
        }

        Debug.Log($"[AssetUtility] Loaded {planeModMap.Count} plane mods.");
    }

    private static async Task LoadPickupData()
    {
        pickupDataMap.Clear();
        ammoPackMap.Clear();

        var allPickups = await Loader.LoadAssetsAsync<PickUpData>("Pickup Data");

        foreach (var data in allPickups)
        {
            if (string.IsNullOrEmpty(data.displayName)) continue;
            // The first pickup with a given display name is kept; later ones are only logged.
            if (!pickupDataMap.ContainsKey(data.displayName))
                pickupDataMap[data.displayName] = data;
            else
                Debug.LogWarning($"[AssetUtility] Duplicate PickUpData displayName: {data.displayName}");

            // This test is separate from the name test, so an AmmoPack with a duplicate display
            // name can still become the entry for its class if that class is not yet taken.
            if (data is AmmoPack ammo && !ammoPackMap.ContainsKey(ammo.ammoClass))
            {
                ammoPackMap[ammo.ammoClass] = ammo;
            }
        }

        Debug.Log($"[AssetUtility] Loaded {pickupDataMap.Count} pickup items. Cached {ammoPackMap.Count} ammo icons.");
    }

    private static async Task LoadBotData()
    {
        botDataList.Clear();
        var bots = await Loader.LoadAssetsAsync<BotData>("Bot Data");

        // Only unnamed bots are skipped; duplicates are kept, in the order the loader returns
        // them.
        foreach (var bot in bots)
            if (!string.IsNullOrEmpty(bot.name))
                botDataList.Add(bot);
    }

    private static async Task LoadAllPlanes()
    {
        loadedPlanes.Clear();
        planeDataMap.Clear();

        var allPlanes = await Loader.LoadAssetsAsync<GameObject>("Plane Model");

        foreach (var plane in allPlanes)
        {
            // Prefabs without PlaneStatsHandler, or whose planeData is missing or lacks a
            // codename, are skipped. A later prefab with a codename already seen replaces both
            // entries.
            if (!plane.TryGetComponent<PlaneStatsHandler>(out var stats)) continue;

            var data = stats.planeData;
            if (!data || string.IsNullOrEmpty(data.codename))
            {
                continue;
            }

            loadedPlanes[data.codename] = plane;
            planeDataMap[data.codename] = data;
        }
    }

    private static async Task LoadAllWeapons()
    {
        loadedWeapons.Clear();
        weaponDataMap.Clear();
        weaponProjectileMap.Clear();

        var allWeapons = await Loader.LoadAssetsAsync<GameObject>("Weapon Model");

        foreach (var weapon in allWeapons)
        {
            if (!weapon.TryGetComponent<Weapon>(out var w)) continue;

            var data = w.weaponData;
            if (!data || string.IsNullOrEmpty(data.modelName))
            {
                continue;
            }

            loadedWeapons[data.modelName] = weapon;
            weaponDataMap[data.modelName] = data;

            // Only weapons with a projectile prefab get an entry. For a repeated modelName, the
            // two maps above take the later weapon, but the first projectile stays here.
            if (data.projectilePrefab && !weaponProjectileMap.ContainsKey(data.modelName))
                weaponProjectileMap[data.modelName] = data.projectilePrefab;
        }
    }

    private static async Task LoadEmplacementPrefabs()
    {
        emplacementPrefabMap.Clear();
        var cannons = await Loader.LoadAssetsAsync<GameObject>("Emplacement");

        // Keyed by the prefab's object name; null prefabs, unnamed ones and any repeat of a name
        // already taken are skipped.
        foreach (var prefab in cannons)
            if (prefab && !string.IsNullOrEmpty(prefab.name) &&
                !emplacementPrefabMap.ContainsKey(prefab.name))
                emplacementPrefabMap[prefab.name] = prefab;
    }

    private static async Task LoadProfilePictures()
    {
        profilePictures.Clear();
        var loadedSprites = await Loader.LoadAssetsAsync<Sprite>("Profile Picture");

        foreach (var sprite in loadedSprites)
            if (sprite && !string.IsNullOrEmpty(sprite.name) && !profilePictures.ContainsKey(sprite.name))
                profilePictures[sprite.name] = sprite;

        Debug.Log($"[AssetUtility] Loaded {profilePictures.Count} profile pictures.");
    }

    // === Loader Interface and Default Implementation ===
    public interface IAddressableLoader
    {
        Task<IList<T>> LoadAssetsAsync<T>(string key);
        Task<T> LoadAssetAsync<T>(string address);
    }

    private class DefaultAddressableLoader : IAddressableLoader
    {
        public Task<IList<T>> LoadAssetsAsync<T>(string key)
        {
            // With a null per-asset callback, the handle's Task completes with the whole list of
            // assets under the key.
            return Addressables.LoadAssetsAsync<T>(key, null).Task;
        }

        public Task<T> LoadAssetAsync<T>(string address)
        {
            return Addressables.LoadAssetAsync<T>(address).Task;
        }
    }
}
