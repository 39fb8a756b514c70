/*
 * Ability set for a support plane that spawns emplacements and supplies them with buffs and
 * resources. Each skill and the ultimate asks SpawnManager to spawn a prefab behind the plane.
 * RegisterSpawnedObject adds a spawned object's health, storage and status components to the lists
 * the passives work on. While the passive is on, Update heals and refills the tracked objects once
 * a second after an idle delay, tethers stat bonuses to nearby emplacements on the server, and
 * grants Aether based on how many friendly emplacements exist. Initialize must run before
 * EnablePassive, because it fetches the WeaponHandler that EnablePassive subscribes to.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Netcode;

public class VXN_09 : PlaneAbilitySet, IStatModSource
{
    /// <summary>
    /// The prefix for every buff name this class creates; Awake builds the per-ability names from
    /// it.
    /// </summary>
    public string SourceId => "VXN_09";

    [Header("Prefabs")]
    public GameObject discardedMasterpiecePrefab; // clamp emplacement
    public GameObject uncertainRefugePrefab;      // ammo emplacement
    public GameObject arkAngelPrototypePrefab;    // ult emplacement

    // Multi-target timers
    [Header("Timers")]
    public float passiveHPDelay = 5f;
    public float passiveAmmoDelay = 10f;
    /// <summary>
    /// Seconds without firing; StartedShooting resets it, and so do enabling and disabling the
    /// passive.
    /// </summary>
    private float timeSinceLastAttack = 0f;
    /// <summary>
    /// Counts up to the one-second tick that paces healing and ammo.
    /// </summary>
    private float passiveTickTimer = 0f;

    /// <summary>
    /// Also holds the plane's own health, added in Initialize, so the plane is healed together with
    /// its emplacements.
    /// </summary>
    private readonly List<HealthComponent> trackedHealthObjects = new();
    /// <summary>
    /// Includes the plane's own storage, added in Initialize.
    /// </summary>
    private readonly List<StorageHandler> trackedStorageObjects = new();
    /// <summary>
    /// Status handlers of spawned objects; each frame they are checked against the tether range.
    /// </summary>
    private readonly List<StatusHandler> trackedEmplacementsList = new();

    private bool passiveEnabled = false;
    private bool isShooting = false;

    [Header("Tether Bloom Passive")]
    public float tetherRange = 400f;
    public float tetherFireRateBonus = 0.10f;
    public float tetherHealBonus = 0.15f;

    private Controller sourceController;
    private WeaponHandler weaponHandler;
    private StatusHandler statusHandler;
    private StorageHandler storageHandler;
    /// <summary>
    /// Emplacements currently holding tether buffs. The stored value is only the fire-rate
    /// modifier; removal goes by the shared buff name sourcePassive.
    /// </summary>
    private readonly Dictionary<StatusHandler, StatModifier> tetheredEmplacements = new();
    private string sourcePassive;
    private string sourceS1;
    private string sourceUltFireRate;
    private string sourceUltRange;

    [Header("Overclock Feedback Passive")]
    public float overclockAetherInterval = 5f;
    public int maxAetherPerTick = 15;
    private float overclockTickTimer = 0f;

    void Awake()
    {
        // Buff names are built here, so they exist before any skill or passive uses them.
        sourcePassive = SourceId + "_Passive";
        sourceS1 = SourceId + "_S1";
        sourceUltFireRate = SourceId + "_Ult_FireRate";
        sourceUltRange = SourceId + "_Ult_Range";
    }

    protected override void Update()
    {
        base.Update();

        // Tether and Aether keep running while the plane fires; only the heal and ammo ticks below
        // pause during fire.
        if (passiveEnabled)
        {
            UpdateTetherBloom();
            UpdateOverclockFeedback();
        }

        if (!passiveEnabled || isShooting)
            return;

        // Time counts only while not firing. With the defaults, healing starts about 5 s after
        // firing stops and ammo about 10 s after; each then adds 1 per one-second tick.
        timeSinceLastAttack += Time.deltaTime;
        passiveTickTimer += Time.deltaTime;

        if (passiveTickTimer < 1f)
            return;

        // Reset to zero, dropping any time past one second, so even a long frame gives a single
        // tick.
        passiveTickTimer = 0f;

        if (timeSinceLastAttack >= passiveHPDelay)
        {
            foreach (var health in trackedHealthObjects)
            {
                if (health && !health.IsDead.Value)
                    health.ModifyHealth(HealthModificationType.Heal, 1, sourceController, sourcePassive);
            }
        }

        // Ammo waits for the longer delay; returning here does not affect the healing above.
        if (timeSinceLastAttack < passiveAmmoDelay)
            return;

        foreach (var storage in trackedStorageObjects)
        {
            storage.UpdateAmmoInStorage(AmmoClass.LowCaliber, 1);
        }
    }

    /// <summary>
    /// Runs only on the server. Each tracked emplacement within tetherRange gets the fire-rate and
    /// heal bonuses once, and loses them when it leaves the range; the dictionary stops the bonuses
    /// from stacking. With tetherRange 400, an emplacement 350 units away is buffed and one 450
    /// away is not.
    /// </summary>
    void UpdateTetherBloom()
    {
        if (!NetworkManager.Singleton.IsServer)
            return;

        // Destroyed emplacements leave the tether.
        trackedEmplacementsList.RemoveAll(e => !e);

        foreach (var emp in trackedEmplacementsList)
        {
            float dist = Vector3.Distance(transform.position, emp.transform.position);
            bool shouldHaveBuff = dist <= tetherRange;

            // Add if in range
            if (shouldHaveBuff && !tetheredEmplacements.ContainsKey(emp))
            {
                // Create FireRate bonus
                StatModifier fireRateBonus = new StatModifier(StatType.FireRate, 0f, tetherFireRateBonus, 0f, true, sourcePassive, this);
                // Create Heal bonus
                StatModifier healBonus = new StatModifier(StatType.Heal, 0f, tetherHealBonus, 0f, true, sourcePassive, this);

                emp.ApplyModifier(fireRateBonus);
                emp.ApplyModifier(healBonus);
                tetheredEmplacements[emp] = fireRateBonus;
            }
            // Remove if out of range
            else if (!shouldHaveBuff && tetheredEmplacements.ContainsKey(emp))
            {
                // Removal goes by the sourcePassive buff name, which both tether modifiers carry.
                if (emp.TryGetComponent(out StatusHandler s))
                    s.RemoveByBuffName(sourcePassive);
                tetheredEmplacements.Remove(emp);
            }
        }
    }
    /// <summary>
    /// Tracks the plane's own health and storage next to spawned objects, and caches the components
    /// that the passive and skills use later.
    /// </summary>
    public override void Initialize(bool isBot)
    {
        base.Initialize(isBot);

        trackedHealthObjects.Add(health);

        sourceController = GetComponent<Controller>();
        weaponHandler = GetComponent<WeaponHandler>();
        storageHandler = GetComponent<StorageHandler>();
        statusHandler = GetComponent<StatusHandler>();
        trackedStorageObjects.Add(storageHandler);
    }

    /// <summary>
    /// Resets all timers and subscribes to the weapon's fire events.
    /// </summary>
    public override void EnablePassive()
    {
        passiveEnabled = true;
        timeSinceLastAttack = 0f;
        passiveTickTimer = 0f;
        overclockTickTimer = 0f;
        isShooting = false;

        weaponHandler.OnStartFiring += StartedShooting;
        weaponHandler.OnStopFiring += StoppedShooting;
    }

    public override void DisablePassive()
    {
        // Unsubscribes from the fire events and strips tether buffs from emplacements that still
        // exist. isShooting is left as it is until the next EnablePassive.
        passiveEnabled = false;
        timeSinceLastAttack = 0f;
        passiveTickTimer = 0f;
        overclockTickTimer = 0f;

        // Make sure to remove all tether buffs on disable
        foreach (var kvp in tetheredEmplacements)
        {
            // Clean up our buff when toggled off (a destroyed emplacement took its buffs with it)
            if (kvp.Key) kvp.Key.GetComponent<StatusHandler>().RemoveByBuffName(sourcePassive);
        }

        tetheredEmplacements.Clear();

        weaponHandler.OnStartFiring -= StartedShooting;
        weaponHandler.OnStopFiring -= StoppedShooting;
    }

    void StartedShooting()
    {
        // Starting to fire also restarts the Aether interval, so starting fire again and again
        // delays the Aether grant.
        timeSinceLastAttack = 0f;
        passiveTickTimer = 0f;
        overclockTickTimer = 0f;
        isShooting = true;
    }

    void StoppedShooting() => isShooting = false;

    // Overclock Feedback Passive methods

    void UpdateOverclockFeedback()
    {
        // Every overclockAetherInterval seconds of passive time, counted from enabling or from the
        // last start of fire, grants Aether.
        overclockTickTimer += Time.deltaTime;

        if (overclockTickTimer >= overclockAetherInterval)
        {
            overclockTickTimer = 0f;
            GrantOverclockAether();
        }
    }

    /// <summary>
    /// Counts this team's emplacements in the whole scene and grants one Aether per emplacement, up
    /// to maxAetherPerTick. With the default cap, 20 emplacements give 15, 3 give 3, and none gives
    /// nothing.
    /// </summary>
    void GrantOverclockAether()
    {
        Emplacement[] emplacements = Object.FindObjectsByType<Emplacement>();
        int emplacementCount = 0;
        Team myTeam = sourceController.EntityTeam;

        for (int i = 0; i < emplacements.Length; i++)
        {
            if (emplacements[i] && emplacements[i].Team.Value == myTeam)
                emplacementCount++;
        }

        int aetherToGrant = Mathf.Min(emplacementCount, maxAetherPerTick);

        if (aetherToGrant > 0)
            GainAether(aetherToGrant);
    }
    #region Spawning Stuff

    // Skill 1: The Clamp + Repair Burst
    public override bool UseSkill1()
    {
        // Spawn 3m behind
        Vector3 spawnPos = transform.position - transform.forward * 3f;
        // The prefab is sent by name along with this plane's NetworkObject. The rotation is
        // identity, so the emplacement does not take the plane's heading.
        SpawnManager.Instance.SpawnEmplacementServerRpc(discardedMasterpiecePrefab.name, spawnPos, Quaternion.identity, GetComponent<NetworkObject>());

        // Repair Burst for support plane
        statusHandler.ApplyModifier(new StatModifier(StatType.Heal, 0f, 2f, 5f, true, sourceS1, this));
        return true;
    }

    // Skill 2: The Refuge + Immediate Flares
    public override bool UseSkill2()
    {
        Vector3 spawnPos = transform.position - transform.forward * 3f;
        // Same spawn point and rotation as Skill 1.
        SpawnManager.Instance.SpawnEmplacementServerRpc(uncertainRefugePrefab.name, spawnPos, Quaternion.identity, GetComponent<NetworkObject>());

        // Immediate Flares: one pack of Low Caliber for support plane
        storageHandler.UpdateAmmoInStorage(AmmoClass.LowCaliber, AssetUtility.ammoPackMap[AmmoClass.LowCaliber].ammoAmountInPack);
        return true;
    }

    // Ultimate: Ark Angel Prototype
    public override bool UseUltimate()
    {
        // 1. Spawn the Big Tower
        Vector3 spawnPos = transform.position - transform.forward * 5f;
        // This emplacement is placed 5 m behind, farther back than the 3 m the skills use.
        SpawnManager.Instance.SpawnEmplacementServerRpc(arkAngelPrototypePrefab.name, spawnPos, Quaternion.identity, GetComponent<NetworkObject>());

        // 2. Prepare the Buffs
        StatModifier fireRateBuff = new StatModifier(StatType.FireRate, 0f, 0.5f, 0f, true, sourceUltFireRate, this);
        // One instance of each modifier is shared by every emplacement buffed below.
        StatModifier rangeBuff = new StatModifier(StatType.Range, 200f, 0f, 0f, true, sourceUltRange, this);

        Team myTeam = sourceController.EntityTeam;
        // Scans every Emplacement in the scene; only those on the plane's team are buffed.
        Emplacement[] allEmplacements = Object.FindObjectsByType<Emplacement>();

        // 3. Apply to all stationary teammates
        foreach (var emp in allEmplacements)
        {
            if (emp.Team.Value != myTeam)
                continue;

            // Each friendly emplacement is expected to carry a StatusHandler.
            var empStatus = emp.GetComponent<StatusHandler>();
            empStatus.ApplyModifier(fireRateBuff);
            empStatus.ApplyModifier(rangeBuff);
        }

        return true;
    }

    /// <summary>
    /// One object can land in several lists, and a StatusHandler alone makes it a tether candidate.
    /// </summary>
    public void RegisterSpawnedObject(GameObject obj)
    {
        if (obj.TryGetComponent(out HealthComponent health))
            trackedHealthObjects.Add(health);

        if (obj.TryGetComponent(out StorageHandler storage))
            trackedStorageObjects.Add(storage);

        if (obj.TryGetComponent(out StatusHandler emp))
            trackedEmplacementsList.Add(emp);

        if (obj.TryGetComponent(out Emplacement emplacement))
            RegisterEmplacement(emplacement);
    }

    public void RegisterEmplacement(Emplacement emplacement) { }
    #endregion
    // ==========================================
    // THE NEW AETHER OVERFLOW HOOK
    // ==========================================
    protected override void HandleAetherOverflow(float overflowAmount)
    {
        // If we earned more Aether than our cap (e.g., killed a jet), shunt the overflow to our emplacements
        if (overflowAmount <= 0f || sourceController == null) return;

        // Every friendly emplacement still present gets the full overflow, not a share: an
        // overflow of 10 with 3 emplacements charges each one by 10.
        Team myTeam = sourceController.EntityTeam;
        Emplacement[] allEmplacements = Object.FindObjectsByType<Emplacement>();

        foreach (var emp in allEmplacements)
        {
            // Only charge your own team's emplacements
            if (!emp || emp.Team.Value != myTeam) continue;

            emp.GainSyncCharge(overflowAmount);
        }
    }
}
