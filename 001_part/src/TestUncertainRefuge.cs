/*
 * Runs a friendly healing zone around a deployed station in the offline test stack. Deploying
 * sizes a sphere trigger to the station's range and routes its enter and exit events here. Allies
 * of the station's team are kept in an occupant set, each with a death handler that removes it.
 * Every tick, occupants that left range, died or went inactive are pruned, and the rest are healed
 * from the station's sync charge and given a damage-reduction buff lasting one tick interval. When
 * the station expires, occupants still inside get a shield boost, and disabling or destroying the
 * station drops all subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestUncertainRefuge : TestUtilityStation, IStatModSource, IAreaTriggerReceiver
{
    [SerializeField]
    private int healAmount = 3;

    [SerializeField]
    private int exitShieldAmount = 30;

    [SerializeField, Range(0f, 1f)]
    private float damageReductionPercent = 0.25f;

    [SerializeField]
    private SphereCollider areaTrigger;

    [SerializeField]
    private AreaTriggerProxy areaTriggerProxy;

    private const string SharedDamageReductionBuff = "TestUncertainRefuge_DamageReduction";

    /// <summary>
    /// Each occupant appears once; the dictionary beside it holds the exact delegate added to that
    /// occupant's OnDeath, so the same instance can be removed later.
    /// </summary>
    private readonly HashSet<TestHealthComponent> occupants = new HashSet<TestHealthComponent>();
    private readonly Dictionary<TestHealthComponent, Action> occupantDeathHandlers = new Dictionary<TestHealthComponent, Action>();

    public string SourceId => "TestUncertainRefuge";

    protected override void OnDeploy()
    {
        base.OnDeploy();
        ConfigureAreaTrigger();
    }

    protected override void OnTick()
    {
        UtilityStationData data = UtilityData;
        // The station expires when its data is missing, or when charge has run out and the data
        // asks for destruction on depletion.
        if (!data || (CurrentSyncCharge <= 0f && DestroyOnChargeDepletion))
        {
            ExpireStation();
            return;
        }

        PruneOccupants();

        foreach (TestHealthComponent occupant in occupants)
        {
            if (!occupant || occupant == HealthComponent)
                continue;

            // An occupant at full health is not healed, but still gets the zone's protection.
            int missingHP = Mathf.Max(0, occupant.MaxHP - occupant.CurrentHP);
            if (missingHP > 0)
            {
                // Heal is capped by the set amount, the missing HP and the whole units of charge
                // left; e.g. healAmount 3, 2 HP missing and 5.7 charge heals 2 and consumes 2.
                int healToApply = Mathf.Min(healAmount, missingHP, Mathf.FloorToInt(CurrentSyncCharge));
                // Running out of charge ends the whole tick, so occupants later in the set get
                // neither heal nor buff this time.
                if (healToApply <= 0 || !TryConsumeSyncCharge(healToApply))
                    return;

                occupant.ModifyHealth(
                    HealthModificationType.Heal,
                    healToApply,
                    transform.position,
                    Owner,
                    data.emplacementName);
            }

            if (!occupant.TryGetComponent(out StatusHandler statusHandler))
                continue;

            // Removing the old copy first keeps one such buff per occupant; it lasts one tick
            // interval, so it lapses unless the next tick renews it.
            statusHandler.RemoveByBuffName(SharedDamageReductionBuff);
            statusHandler.ApplyModifier(new StatModifier(
                StatType.DamageTaken,
                0f,
                -damageReductionPercent,
                data.tickInterval,
                true,
                SharedDamageReductionBuff,
                this));
        }
    }

    protected override void OnExpire()
    {
        UtilityStationData data = UtilityData;
        if (!data)
            return;

        PruneOccupants();

        foreach (TestHealthComponent occupant in occupants)
        {
            if (!occupant || occupant == HealthComponent)
                continue;

            occupant.ModifyHealth(
                HealthModificationType.ShieldRegen,
                exitShieldAmount,
                transform.position,
                Owner,
                data.emplacementName);
        }
    }

    protected override void HandleSyncChargeDepleted()
    {
        if (!DestroyOnChargeDepletion)
            return;

        ExpireStation();
    }

    protected override void OnDisable()
    {
        ClearOccupants();
        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        ClearOccupants();
        base.OnDestroy();
    }

    private void ExpireStation()
    {
        // Shields go out before the death so the occupants still registered receive them.
        OnExpire();
        HealthComponent.Die();
    }

    public void HandleAreaTriggerEnter(Collider other)
    {
        if (!enabled || !gameObject.activeInHierarchy)
            return;

        if (!other.TryGetComponent(out TestHealthComponent healthComponent))
            return;

        if (healthComponent == HealthComponent || healthComponent.IsDead)
            return;

        // The offline stack's allies (planes, emplacements, lifelines) are not ITeamEntity.
        Team? occupantTeam = healthComponent.TryGetComponent(out TestController controller) ? controller.Team
            : healthComponent.TryGetComponent(out TestEmplacement emplacement) ? emplacement.EntityTeam
            : healthComponent.TryGetComponent(out TestLifeline lifeline) ? lifeline.Team : null;
        // An entity with none of the three components has no team and is ignored.
        if (occupantTeam == null || occupantTeam != EntityTeam)
            return;

        RegisterOccupant(healthComponent);
    }

    public void HandleAreaTriggerExit(Collider other)
    {
        // Exit checks neither enabled state nor team, so an occupant leaving is dropped even while
        // the station is disabled.
        if (!other.TryGetComponent(out TestHealthComponent healthComponent))
            return;

        UnregisterOccupant(healthComponent);
    }

    private void ConfigureAreaTrigger()
    {
        UtilityStationData data = UtilityData;
        if (!data)
            return;

        // The serialized collider wins, then any sphere on this object or its children (inactive
        // ones included), and only then is a new child made.
        if (!areaTrigger)
            areaTrigger = GetComponentInChildren<SphereCollider>(true);

        if (!areaTrigger)
            areaTrigger = CreateAreaTriggerChild();

        if (!areaTriggerProxy)
            areaTriggerProxy = areaTrigger.GetComponent<AreaTriggerProxy>();

        if (!areaTriggerProxy)
            areaTriggerProxy = areaTrigger.gameObject.AddComponent<AreaTriggerProxy>();

        areaTrigger.isTrigger = true;
        areaTrigger.radius = Mathf.Max(0f, data.range);
        areaTrigger.center = Vector3.zero;
        areaTriggerProxy.SetReceiver(this);
    }

    private SphereCollider CreateAreaTriggerChild()
    {
        GameObject triggerObject = new GameObject("Area Trigger");
        triggerObject.transform.SetParent(transform, false);
        return triggerObject.AddComponent<SphereCollider>();
    }

    private void RegisterOccupant(TestHealthComponent target)
    {
        // A duplicate enter returns here, so no second death handler is attached.
        if (!target || !occupants.Add(target))
            return;

        Action handler = () => UnregisterOccupant(target);
        occupantDeathHandlers[target] = handler;
        target.OnDeath += handler;
    }

    private void UnregisterOccupant(TestHealthComponent target)
    {
        // ReferenceEquals is used instead of Unity's null check because a destroyed occupant
        // compares equal to null yet must still be removed from both collections.
        if (ReferenceEquals(target, null))
            return;

        occupants.Remove(target);
        if (!occupantDeathHandlers.TryGetValue(target, out Action handler))
            return;

        target.OnDeath -= handler;
        occupantDeathHandlers.Remove(target);
    }

    private void PruneOccupants()
    {
        if (occupants.Count == 0)
            return;

        // Squared distances avoid a square root; with range 5, rangeSqr is 25 and an occupant at
        // distance 5 stays. Without data the limit is 0, so nearly every occupant is pruned.
        float rangeSqr = UtilityData ? UtilityData.range * UtilityData.range : 0f;
        // Removals are gathered first because the set cannot change while it is enumerated;
        // targetBuffer is shared with the base class, so it is cleared before and after.
        targetBuffer.Clear();

        foreach (TestHealthComponent occupant in occupants)
        {
            if (!occupant
                || occupant.IsDead
                || !occupant.gameObject.activeInHierarchy
                || (occupant.transform.position - transform.position).sqrMagnitude > rangeSqr)
            {
                targetBuffer.Add(occupant);
            }
        }

        foreach (TestHealthComponent occupant in targetBuffer)
            UnregisterOccupant(occupant);

        targetBuffer.Clear();
    }

    private void ClearOccupants()
    {
        if (occupants.Count == 0 && occupantDeathHandlers.Count == 0)
            return;

        targetBuffer.Clear();
        foreach (TestHealthComponent occupant in occupants)
            targetBuffer.Add(occupant);

        foreach (TestHealthComponent occupant in targetBuffer)
            UnregisterOccupant(occupant);

        targetBuffer.Clear();
        occupants.Clear();
        occupantDeathHandlers.Clear();
    }
}
