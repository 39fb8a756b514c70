using System.Collections;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// A weapon model of the networked stack. WeaponHandler spawns one per equipped weapon under the
/// plane's weapon slots, selects it (Initialize) and calls Fire at the weapon's fire rate. Each shot
/// takes a round from the magazine; an empty magazine reloads from the owner's storage.
/// </summary>
public class Weapon : MonoBehaviour
{
    public WeaponData weaponData;

    [Header("Stats (copied from the weapon data)")]
    public AmmoClass ammoClass;
    public int weaponWeight;
    public float ADSTime;
    public float fireRate;
    public float reloadRate;
    public float range;
    public int damage;

    [Header("Magazine")]
    public int maxAmmoInMag;
    public int ammoInCurrentMagCount;

    [Header("Overheat")]
    public float currentOverHeatCount;

    [Header("Spawn Points")]
    public Transform spawnTransform;
    public GameObject pairedWeaponObject;
    public Transform pairedWeaponSpawnTransform;

    private IWeaponUser owner;
    private StorageHandler storage;
    private StatusHandler statusHandler;
    private AudioSource audioSource;

    private bool hasCachedStats;
    private bool isReloading;
    private bool isOverheated;
    private bool firePaired;
    private float timeSinceLastShot = float.MaxValue;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        CacheWeaponDataStats();
    }

    private void OnDisable()
    {
        // A reload or overheat in progress restarts cleanly when the weapon is selected again.
        StopAllCoroutines();
        isReloading = false;
        isOverheated = false;
    }

    /// <summary>
    /// Binds the weapon to its user when it is selected. Stats are copied from the weapon data only
    /// once, so runtime changes made by abilities survive re-selection.
    /// </summary>
    public void Initialize(IWeaponUser user)
    {
        CacheWeaponDataStats();

        owner = user;
        storage = null;
        statusHandler = null;
        if (owner != null && owner.Transform)
        {
            owner.Transform.TryGetComponent(out storage);
            owner.Transform.TryGetComponent(out statusHandler);
        }
    }

    private void CacheWeaponDataStats()
    {
        if (hasCachedStats || !weaponData) return;
        hasCachedStats = true;

        ammoClass = weaponData.ammoClass;
        weaponWeight = weaponData.weaponWeight;
        ADSTime = weaponData.ADSTime;
        fireRate = weaponData.fireRate;
        reloadRate = weaponData.reloadRate;
        range = weaponData.range;
        damage = weaponData.damage;
        maxAmmoInMag = weaponData.maxAmmoInMag;

        // A new weapon comes loaded.
        ammoInCurrentMagCount = maxAmmoInMag;
        currentOverHeatCount = 0f;
    }

    private void Update()
    {
        timeSinceLastShot += Time.deltaTime;

        if (!weaponData || !weaponData.canOverHeat || isOverheated || currentOverHeatCount <= 0f) return;
        if (timeSinceLastShot < weaponData.overHeatDecayDelay) return;

        currentOverHeatCount = Mathf.MoveTowards(currentOverHeatCount, 0f, weaponData.overHeatDecayRate * Time.deltaTime);
    }

    #region Firing
    /// <summary>
    /// Fires one round towards the target position. Returns false if the weapon could not fire
    /// (still cycling, reloading, overheated or empty); an empty magazine starts a reload.
    /// </summary>
    public bool Fire(Vector3 targetPosition)
    {
        if (isReloading || isOverheated || timeSinceLastShot < fireRate * 0.99f)
            return false;

        if (HasMagazine && ammoInCurrentMagCount <= 0)
        {
            Reload();
            return false;
        }

        if (HasMagazine) ammoInCurrentMagCount--;
        timeSinceLastShot = 0f;

        Transform muzzle = GetNextSpawnTransform();
        if (weaponData && weaponData.projectilePrefab)
            LaunchProjectile(muzzle, targetPosition);
        else
            FireHitscan(targetPosition);

        if (audioSource && weaponData && weaponData.fireSFX)
            audioSource.PlayOneShot(weaponData.fireSFX);

        if (weaponData && weaponData.canOverHeat)
            ApplyHeat();

        if (HasMagazine && ammoInCurrentMagCount <= 0)
            Reload();

        return true;
    }

    private void FireHitscan(Vector3 targetPosition)
    {
        GameObject shooter = owner != null && owner.Transform ? owner.Transform.gameObject : gameObject;
        Team shooterTeam = owner != null ? owner.Team : Team.Undefined;

        ShieldHitResult hit = ShieldUtility.CheckShieldBlock(shooter, targetPosition, GetEffectiveRange(), shooterTeam);
        if (hit.Blocked && hit.Owner)
            hit.Owner.PlayShieldImpactServerRpc(targetPosition);

        if (!hit.Target || hit.Target.IsDead.Value)
            return;

        // No friendly fire: teammates' planes, lifelines and emplacements are ignored.
        if (hit.Target.TryGetComponent(out ITeamEntity targetEntity) && targetEntity.EntityTeam == shooterTeam && shooterTeam != Team.Undefined)
            return;

        hit.Target.ModifyHealth(HealthModificationType.Damage, damage, owner as Controller, weaponData ? weaponData.modelName : name);
    }

    private void LaunchProjectile(Transform muzzle, Vector3 targetPosition)
    {
        Vector3 direction = (targetPosition - muzzle.position).normalized;
        if (direction.sqrMagnitude < 0.0001f) direction = muzzle.forward;

        GameObject projectileObject = Instantiate(weaponData.projectilePrefab, muzzle.position, Quaternion.LookRotation(direction));
        if (projectileObject.TryGetComponent(out Projectile projectile))
        {
            projectile.damage = damage;
            projectile.owner = owner as Controller;
        }

        if (projectileObject.TryGetComponent(out NetworkObject networkObject) && NetworkManager.Singleton && NetworkManager.Singleton.IsServer)
            networkObject.Spawn();

        if (projectile) projectile.Initialize(direction);
    }

    private Transform GetNextSpawnTransform()
    {
        Transform muzzle = spawnTransform ? spawnTransform : transform;
        if (!pairedWeaponSpawnTransform) return muzzle;

        // Paired weapons alternate between the left and right muzzles.
        firePaired = !firePaired;
        return firePaired ? muzzle : pairedWeaponSpawnTransform;
    }

    private float GetEffectiveRange()
    {
        if (statusHandler == null) return range;
        return Mathf.Max(0f, StatUtility.CalculateModifiedValue(range, statusHandler.GetTotals(StatType.Range)));
    }
    #endregion

    #region Reload
    /// <summary>
    /// Refills the magazine after reloadRate seconds, taking the rounds from the owner's storage.
    /// Without a storage the reserve is unlimited. Does nothing if full, already reloading or the
    /// storage has no rounds of this ammo class.
    /// </summary>
    public void Reload()
    {
        if (isReloading || ammoInCurrentMagCount >= maxAmmoInMag || GetReserveAmmo() <= 0)
            return;

        if (!isActiveAndEnabled)
            return;

        StartCoroutine(ReloadRoutine());
    }

    private IEnumerator ReloadRoutine()
    {
        isReloading = true;

        if (audioSource && weaponData && weaponData.reloadSFX)
            audioSource.PlayOneShot(weaponData.reloadSFX);

        yield return new WaitForSeconds(reloadRate);

        int needed = maxAmmoInMag - ammoInCurrentMagCount;
        int taken = Mathf.Min(needed, GetReserveAmmo());
        if (storage != null && taken > 0)
            storage.UpdateAmmoInStorage(ammoClass, -taken);

        ammoInCurrentMagCount += taken;
        isReloading = false;
    }

    // A weapon without a magazine (an energy weapon) fires without rounds, held back only by its heat.
    private bool HasMagazine => maxAmmoInMag > 0;

    private int GetReserveAmmo() => storage != null ? storage.GetAmmoInStorageCount(ammoClass) : int.MaxValue;
    #endregion

    #region Overheat
    private void ApplyHeat()
    {
        currentOverHeatCount += weaponData.heatGainPerShot;
        if (currentOverHeatCount < weaponData.maxOverHeatCount) return;

        currentOverHeatCount = weaponData.maxOverHeatCount;
        isOverheated = true;
        if (audioSource && weaponData.overheatSFX)
            audioSource.PlayOneShot(weaponData.overheatSFX);

        StartCoroutine(OverheatCooldown());
    }

    private IEnumerator OverheatCooldown()
    {
        yield return new WaitForSeconds(weaponData.cooldownPenalty);

        currentOverHeatCount = 0f;
        isOverheated = false;
    }
    #endregion

    /// <summary>
    /// How ready the weapon is: NotReady while reloading, overheated or out of ammo altogether;
    /// UsableButCautious when the magazine is low or the heat is near its limit.
    /// </summary>
    public WeaponReadiness GetReadiness()
    {
        if (isReloading || isOverheated || (HasMagazine && ammoInCurrentMagCount <= 0 && GetReserveAmmo() <= 0))
            return WeaponReadiness.NotReady;

        bool lowMagazine = HasMagazine && ammoInCurrentMagCount <= maxAmmoInMag * 0.25f;
        bool runningHot = weaponData && weaponData.canOverHeat && currentOverHeatCount > weaponData.maxOverHeatCount * 0.75f;
        return lowMagazine || runningHot ? WeaponReadiness.UsableButCautious : WeaponReadiness.FullyReady;
    }
}
