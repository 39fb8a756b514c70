/*
 * Drives a server-owned combat turret. On network spawn the server loads weapons and ammo from
 * TurretData and hooks death and optional ammo-depletion handling. Each server frame it advances
 * passive sync charge, takes its range from the selected weapon, and moves as an escort or hunter.
 * It rescans for the nearest hostile every 0.1 seconds and fires only while facing the target with
 * a clear line of sight. On death it explodes, damaging and knocking back destructibles in its
 * blast radius.
 */
using Unity.Netcode;
using UnityEngine;

[RequireComponent(typeof(WeaponHandler))]
[RequireComponent(typeof(StorageHandler))]
[RequireComponent(typeof(HealthComponent))]
public class Turret : Emplacement, IWeaponFireGate, IWeaponUser
{
    [SerializeField]
    private float followDistance = 5f;
    [SerializeField]
    private float moveSpeed = 10f;
    [SerializeField]
    private float roamCooldown = 2.0f;

    [SerializeField]
    private LayerMask destructibleLayerMask;
    [SerializeField]
    private LayerMask playerLayerMask;
    [SerializeField]
    private LayerMask obstacleLayerMask;

    private WeaponHandler weaponHandler;
    private StorageHandler storageHandler;
    private HealthComponent healthComponent;
    private TurretData turretData;

    private Transform currentTarget;

    private float scanTimer;
    private readonly float scanInterval = 0.1f;

    private float roamTimer;
    private Vector3 roamTarget;

    private float turretRange = 2000;

    private LayerMask targetsMask;

    private static readonly RaycastHit[] LineOfSightHits = new RaycastHit[1];

    /// <summary>
    /// With no target, the aim point is 100 units straight ahead.
    /// </summary>
    public Vector3 GetTargetWorldPosition() => currentTarget
        ? currentTarget.position
        : transform.position + transform.forward * 100f;

    public bool IsServerControlled => true;
    public NetworkObject NetworkObjectReference => NetworkObject;
    public Transform Transform => transform;
    public Team Team => EntityTeam;
    public DemoFlightSceneManager DemoFlightManager => null;
    public ArcadeSceneManager ArcadeSceneManager => null;

    public bool TryGetTarget(out Transform targetTransform, out Vector3 fallbackPosition)
    {
        targetTransform = currentTarget;
        fallbackPosition = GetTargetWorldPosition();
        // Unity's bool conversion makes this false when there is no target or it was destroyed.
        return currentTarget;
    }
    bool IWeaponUser.TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent targetHealth)
    {
        // No target health is supplied on this path, only the aim position.
        targetHealth = null;
        return TryGetTarget(out _, out fallbackPosition);
    }

    private void Awake()
    {
        healthComponent = GetComponent<HealthComponent>();
        weaponHandler = GetComponent<WeaponHandler>();
        storageHandler = GetComponent<StorageHandler>();
    }

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        if (!IsServer)
            return;

        InitializeTurret();

        // Targets are players and destructibles; obstacles only matter for line of sight.
        targetsMask = playerLayerMask | destructibleLayerMask;

        healthComponent.OnDeath += HandleDeath;
    }

    private void InitializeTurret()
    {
        // On bad data turretData stays null, which keeps Update from doing anything.
        if (emplacementData is not TurretData data)
        {
            Debug.LogError($"[Turret] Missing or invalid TurretData on {gameObject.name}");
            return;
        }

        turretData = data;

        weaponHandler.Initialize();
        storageHandler.Initialize(true);

        for (int i = 0; i < turretData.startingWeapons.Count; i++)
        {
            WeaponData weaponData = AssetUtility.GetWeaponData(turretData.startingWeapons[i]);
            // startingAmmo is read by the same index as startingWeapons, so it needs at least as
            // many entries.
            int startAmmo = turretData.startingAmmo[i];

            weaponHandler.AddWeapon(weaponData);
            storageHandler.UpdateAmmoInStorage(weaponData.ammoClass, startAmmo);
        }

        // A turret that explodes on depletion checks its ammo each time firing stops.
        if (turretData.explodesOnDepletion)
            weaponHandler.OnStopFiring += CheckAmmoDepletion;
    }

    private void Update()
    {
        Weapon selectedWeapon = weaponHandler.GetSelectedWeapon();

        if (!IsServer || !turretData || !selectedWeapon)
            return;

        TickPassiveSyncCharge(Time.deltaTime);

        // Range follows the selected weapon every frame, so scanning and roaming use the current
        // weapon's reach.
        turretRange = selectedWeapon.range;

        HandleMovement();

        scanTimer += Time.deltaTime;
        if (scanTimer >= scanInterval)
        {
            scanTimer = 0;
            ScanForTargets();
        }

        HandleFiring();
    }

    private void HandleMovement()
    {
        switch (turretData.mobilityType)
        {
            case MobilityType.Escort:
                FollowOwner();
                break;
            case MobilityType.Hunter:
                MoveTowardRoamTarget();
                break;
        }
    }

    private void ScanForTargets()
    {
        AcquireTarget();

        if (turretData.mobilityType != MobilityType.Hunter)
            return;

        // A hunter heads for its target; with none, it picks a new random point only after its
        // roam cooldown has run out.
        if (currentTarget)
            roamTarget = currentTarget.position;
        else if (roamTimer <= 0)
            PickRandomRoamPoint();
    }

    private void HandleFiring()
    {
        if (!currentTarget)
        {
            weaponHandler.OnStopFiringWeapon();
            return;
        }

        RotateTowardsTarget();

        // Rotation happens first, and firing starts only once the turret faces within 10 degrees
        // and nothing blocks the ray; otherwise firing stops.
        if (IsFacingTarget() && HasLineOfSightToTarget())
            weaponHandler.OnStartFiringWeapon();
        else
            weaponHandler.OnStopFiringWeapon();
    }

    private void AcquireTarget()
    {
        // Results land in the shared static TurretData.hitObjects buffer, so at most its length of
        // colliders is considered.
        int count = Physics.OverlapSphereNonAlloc(transform.position, turretRange, TurretData.hitObjects, targetsMask);
        float closestDist = float.MaxValue;
        Transform bestTarget = null;

        for (int i = 0; i < count; i++)
        {
            Collider col = TurretData.hitObjects[i];
            if (!col.TryGetComponent(out HealthComponent healthComponent))
                continue;

            if (healthComponent.IsDead.Value)
                continue;

            // Only a same-team ITeamEntity is skipped; a target without that interface counts as
            // hostile.
            if (healthComponent.TryGetComponent(out ITeamEntity teamEntity) &&
                teamEntity.EntityTeam == EntityTeam)
                continue;

            float dist = Vector3.Distance(transform.position, col.transform.position);
            if (dist < closestDist)
            {
                closestDist = dist;
                bestTarget = col.transform;
            }
        }

        // With nothing valid in range the target is cleared, which makes HandleFiring stop the
        // weapon.
        currentTarget = bestTarget;
    }

    private void RotateTowardsTarget()
    {
        Vector3 dir = (currentTarget.position - transform.position);
        dir.y = 0;

        // Skips when the target is within 0.1 units horizontally, where the look direction would
        // be undefined; the turn rate is 360 degrees per second, about 6 degrees per frame at 60
        // frames per second.
        if (dir.sqrMagnitude < 0.01f)
            return;

        Quaternion targetRot = Quaternion.LookRotation(dir);
        transform.rotation =
            Quaternion.RotateTowards(transform.rotation, targetRot, 360 * Time.deltaTime);
    }

    private bool IsFacingTarget()
    {
        Vector3 dirToTarget = (currentTarget.position - transform.position);
        dirToTarget.y = 0;

        float angle = Vector3.Angle(transform.forward, dirToTarget);
        return angle < 10f;
    }

    private bool HasLineOfSightToTarget()
    {
        // The ray runs from one unit above each position and only hits obstacleLayerMask; one slot
        // is enough since any hit means blocked.
        Vector3 origin = transform.position + Vector3.up;
        Vector3 target = currentTarget.position + Vector3.up;

        Vector3 dir = target - origin;
        float dist = dir.magnitude;

        bool blocked = Physics.RaycastNonAlloc(origin, dir.normalized, LineOfSightHits, dist, obstacleLayerMask) > 0;
        // The slot is reset so the static array keeps no collider from this cast.
        LineOfSightHits[0] = default;
        return !blocked;
    }

    private void HandleDeath()
    {
        // The death and depletion handlers are detached so this turret's events no longer reach it
        // after death.
        healthComponent.OnDeath -= HandleDeath;

        if (turretData.explodesOnDepletion)
            weaponHandler.OnStopFiring -= CheckAmmoDepletion;

        Vector3 pos = transform.position;
        int count = Physics.OverlapSphereNonAlloc(pos, turretData.explosionRadius, TurretData.hitObjects, destructibleLayerMask);

        for (int i = 0; i < count; i++)
        {
            Collider col = TurretData.hitObjects[i];

            if (!col.TryGetComponent(out HealthComponent healthComponent))
                continue;

            float dist = Vector3.Distance(pos, col.transform.position);

            // With falloff, damage drops linearly to half at the edge; e.g. 100 damage and radius
            // 10 gives 75 at distance 5. Lerp clamps beyond the radius.
            float damage = turretData.damageFalloff
                ? Mathf.Lerp(turretData.explosionDamage, turretData.explosionDamage / 2, dist / turretData.explosionRadius)
                : turretData.explosionDamage;

            healthComponent.ModifyHealth(HealthModificationType.Damage, Mathf.RoundToInt(damage), Owner, emplacementData.emplacementName);

            if (!col.attachedRigidbody)
                continue;

            KnockbackUtility.ApplyExplosionForce(col.attachedRigidbody, KnockbackStrength.Medium, pos, turretData.explosionRadius, 0);
        }

        if (turretData.explosionEffect)
            Instantiate(turretData.explosionEffect, pos, Quaternion.identity);
    }

    private void CheckAmmoDepletion()
    {
        Weapon weapon = weaponHandler.GetSelectedWeapon();

        AmmoClass ammoClass = weapon.ammoClass;

        int reserveCount = storageHandler.GetAmmoInStorageCount(ammoClass);
        int magCount = weapon.ammoInCurrentMagCount;

        // Counting the magazine too means the turret dies only once reserve and loaded ammo are
        // both empty.
        if (reserveCount + magCount <= 0)
            healthComponent.ForceKill();
    }

    private void FollowOwner()
    {
        if (!Owner)
            return;

        Vector3 toOwner = Owner.Transform.position - transform.position;

        // Inside followDistance the turret stays put; e.g. 5 gives a squared limit of 25. Unlike
        // roaming, height is not flattened here.
        if (toOwner.sqrMagnitude <= followDistance * followDistance)
            return;

        transform.position += moveSpeed * Time.deltaTime * toOwner.normalized;
    }

    private void MoveTowardRoamTarget()
    {
        roamTimer -= Time.deltaTime;
        Vector3 toTarget = roamTarget - transform.position;
        toTarget.y = 0;

        // Stops within one unit horizontally of the roam point.
        if (toTarget.sqrMagnitude <= 1f)
            return;

        transform.position += moveSpeed * Time.deltaTime * toTarget.normalized;
    }

    private void PickRandomRoamPoint()
    {
        // The point lies in a square of plus or minus range on x and z around the turret; range
        // 2000 allows up to 2000 units each way.
        roamTarget = transform.position + new Vector3(
            Random.Range(-turretRange, turretRange),
            0,
            Random.Range(-turretRange, turretRange)
        );

        roamTimer = roamCooldown;
    }

    public bool CanFireWeapon(Weapon weapon)
    {
        if (!UsesSyncCharge)
            return true;

        // Each fire check costs one charge; when it cannot be paid the weapon is held.
        return TryConsumeSyncCharge(1f);
    }
}
