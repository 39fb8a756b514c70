/*
 * Runs the networked refuge zone on the server. Deploying sizes a sphere trigger to the station's
 * range and routes its events here, and allies carrying a matching ITeamEntity team become
 * occupants with a death handler that removes them. Each tick prunes occupants that died, went
 * inactive or left range. It then spends one sync charge per occupant to heal it by a fixed amount
 * and add ammo to its storage. On expiry, occupants still inside gain shield directly on their
 * networked value, and disabling or destroying the station drops every subscription.
 */
using System.Collections.Generic;
using UnityEngine;

public class UncertainRefuge : UtilityStation, IAreaTriggerReceiver
{
    [SerializeField]
    private int healAmount = 2;

    [SerializeField]
    private int ammoPerAlly = 2;

    [SerializeField]
    private int exitShieldAmount = 30;

    [SerializeField]
    private AmmoClass ammoType = AmmoClass.LowCaliber;

    [SerializeField]
    private SphereCollider areaTrigger;

    [SerializeField]
    private AreaTriggerProxy areaTriggerProxy;

    private readonly HashSet<HealthComponent> occupants = new HashSet<HealthComponent>();
    private readonly Dictionary<HealthComponent, System.Action> occupantDeathHandlers = new Dictionary<HealthComponent, System.Action>();
    private readonly List<HealthComponent> pruneBuffer = new List<HealthComponent>();

    protected override void OnDeploy()
    {
        base.OnDeploy();
        ConfigureAreaTrigger();
    }

    protected override void OnTick()
    {
        // Ticks do nothing unless the station itself has a StorageHandler, even though ammo goes
        // to the occupants' storage.
        if (!IsServer || utilityData == null || !storageHandler)
            return;

        PruneOccupants();

        foreach (HealthComponent target in occupants)
        {
            if (!target || target == healthComponent)
                continue;

            // Charge costs one per occupant regardless of missing health, and a failed charge ends
            // the tick for everyone later in the set.
            if (!TryConsumeSyncCharge(1f))
                return;

            target.ModifyHealth(
                HealthModificationType.Heal,
                healAmount,
                Owner,
                utilityData.emplacementName);

            // Occupants without a StorageHandler are healed but get no ammo.
            if (!target.TryGetComponent(out StorageHandler reserveStorage))
                continue;

            reserveStorage.UpdateAmmoInStorage(
                ammoType,
                ammoPerAlly);
        }
    }

    protected override void OnExpire()
    {
        if (!IsServer || utilityData == null)
            return;

        PruneOccupants();

        foreach (HealthComponent target in occupants)
        {
            if (!target || target == healthComponent)
                continue;

            // Shield is added straight to the networked value, with no cap applied here.
            target.CurrentShield.Value += exitShieldAmount;
        }
    }

    protected override void HandleSyncChargeDepleted()
    {
        if (!DestroyOnChargeDepletion)
            return;

        // Returning for an already dead station keeps OnExpire from running for it again.
        if (!IsServer || !healthComponent || healthComponent.IsDead.Value)
            return;

        OnExpire();
        healthComponent.ForceKill();
    }

    /// <summary>
    /// Both paths release the death handlers held on other objects.
    /// </summary>
    private void OnDisable() => ClearOccupants();
    public override void OnDestroy() => ClearOccupants();

    public void HandleAreaTriggerEnter(Collider other)
    {
        if (!IsServer || !enabled || !gameObject.activeInHierarchy)
            return;

        if (!other.TryGetComponent(out HealthComponent healthComponent))
            return;

        if (healthComponent == this.healthComponent || healthComponent.IsDead.Value)
            return;

        ITeamEntity teamEntity = healthComponent.GetComponent<ITeamEntity>();
        // Entities without ITeamEntity are ignored.
        if (teamEntity == null || teamEntity.EntityTeam != EntityTeam)
            return;

        RegisterOccupant(healthComponent);
    }

    public void HandleAreaTriggerExit(Collider other)
    {
        // Exit skips the server and team checks, so an occupant is dropped whenever it leaves.
        if (!other.TryGetComponent(out HealthComponent healthComponent))
            return;

        UnregisterOccupant(healthComponent);
    }

    private void ConfigureAreaTrigger()
    {
        if (!utilityData)
            return;

        if (!areaTrigger)
            areaTrigger = GetComponentInChildren<SphereCollider>(true);

        if (!areaTrigger)
            areaTrigger = CreateAreaTriggerChild();

        if (!areaTriggerProxy)
            areaTriggerProxy = areaTrigger.GetComponent<AreaTriggerProxy>();

        if (!areaTriggerProxy)
            areaTriggerProxy = areaTrigger.gameObject.AddComponent<AreaTriggerProxy>();

        areaTrigger.isTrigger = true;
        areaTrigger.radius = Mathf.Max(0f, utilityData.range);
        areaTrigger.center = Vector3.zero;
        areaTriggerProxy.SetReceiver(this);
    }

    private SphereCollider CreateAreaTriggerChild()
    {
        GameObject triggerObject = new GameObject("Area Trigger");
        triggerObject.transform.SetParent(transform, false);
        return triggerObject.AddComponent<SphereCollider>();
    }

    private void RegisterOccupant(HealthComponent target)
    {
        if (!target || !occupants.Add(target))
            return;

        // The delegate is stored so the same instance can later be detached from OnDeath.
        System.Action deathHandler = () => UnregisterOccupant(target);
        occupantDeathHandlers[target] = deathHandler;
        target.OnDeath += deathHandler;
    }

    private void UnregisterOccupant(HealthComponent target)
    {
        // ReferenceEquals lets a destroyed occupant, which Unity compares equal to null, still be
        // removed.
        if (ReferenceEquals(target, null))
            return;

        occupants.Remove(target);
        if (!occupantDeathHandlers.TryGetValue(target, out System.Action deathHandler))
            return;

        target.OnDeath -= deathHandler;
        occupantDeathHandlers.Remove(target);
    }

    private void PruneOccupants()
    {
        // Without data no pruning happens; distances are compared squared, so range 4 keeps
        // occupants up to 16 squared units away.
        if (occupants.Count == 0 || utilityData == null)
            return;

        float rangeSqr = utilityData.range * utilityData.range;
        // Removals are gathered in pruneBuffer because the set cannot change while it is
        // enumerated.
        pruneBuffer.Clear();

        foreach (HealthComponent occupant in occupants)
        {
            if (!occupant
                || occupant.IsDead.Value
                || !occupant.gameObject.activeInHierarchy
                || (occupant.transform.position - transform.position).sqrMagnitude > rangeSqr)
            {
                pruneBuffer.Add(occupant);
            }
        }

        foreach (HealthComponent occupant in pruneBuffer)
            UnregisterOccupant(occupant);

        pruneBuffer.Clear();
    }

    private void ClearOccupants()
    {
        if (occupants.Count == 0 && occupantDeathHandlers.Count == 0)
            return;

        pruneBuffer.Clear();
        foreach (HealthComponent occupant in occupants)
            pruneBuffer.Add(occupant);

        foreach (HealthComponent occupant in pruneBuffer)
            UnregisterOccupant(occupant);

        pruneBuffer.Clear();
        // Both collections are cleared afterwards as a final reset.
        occupants.Clear();
        occupantDeathHandlers.Clear();
    }
}
