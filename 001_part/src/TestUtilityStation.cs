/*
 * Base for test-stack utility stations. Start checks for UtilityStationData and deploys. Each
 * frame, Update advances passive sync charge, expires the station once its duration passes, and
 * calls the subclass OnTick every tick interval. targetBuffer is a shared scratch list filled by
 * the target collectors.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TestHealthComponent))]
public abstract class TestUtilityStation : TestEmplacement
{
    protected float tickTimer;
    protected float activeTime;
    protected readonly List<TestHealthComponent> targetBuffer = new(32);

    protected abstract void OnTick();

    protected UtilityStationData UtilityData => emplacementData as UtilityStationData;

    protected override void Start()
    {
        CacheReferences();

        base.Start();

        // Without station data the component disables itself, so OnDeploy never runs and Update
        // stops being called.
        if (!UtilityData)
        {
            Debug.LogError($"[TestUtilityStation] Missing UtilityStationData on '{name}'.", this);
            enabled = false;
            return;
        }

        OnDeploy();
    }

    public override void Initialize(TestController ownerController)
    {
        // A station taken from the pool again starts a fresh deployment.
        tickTimer = 0f;
        activeTime = 0f;
        base.Initialize(ownerController);
    }

    protected virtual void Update()
    {
        UtilityStationData data = UtilityData;
        if (!data || !HealthComponent || HealthComponent.IsDead)
            return;

        TickPassiveSyncCharge(Time.deltaTime);

        tickTimer += Time.deltaTime;
        activeTime += Time.deltaTime;

        // A duration of zero or less means the station never expires by time.
        if (data.duration > 0f && activeTime >= data.duration)
        {
            OnExpire();
            HealthComponent.Die();
            return;
        }

        if (tickTimer < data.tickInterval)
            return;

        // The timer restarts at zero rather than keeping the overshoot; with interval 1 and a
        // timer of 1.03, the extra 0.03 is dropped.
        tickTimer = 0f;
        OnTick();
    }

    protected void CollectFriendlyTargets()
    {
        if (ArcadeSceneManager == null)
        {
            // With no scene manager the buffer is emptied, so callers see zero targets instead of
            // stale ones.
            targetBuffer.Clear();
            return;
        }

        ArcadeSceneManager.CollectFriendlyTargets(EntityTeam, targetBuffer, HealthComponent);
    }

    protected void CollectHostileTargets()
    {
        if (ArcadeSceneManager == null)
        {
            targetBuffer.Clear();
            return;
        }

        ArcadeSceneManager.CollectHostileTargets(EntityTeam, targetBuffer, HealthComponent);
    }

    protected virtual void OnDeploy()
    {
        UtilityStationData data = UtilityData;
        if (data && data.effectPrefab)
            Instantiate(data.effectPrefab, transform.position, Quaternion.identity);
    }

    protected virtual void OnExpire()
    {
    }

    private void CacheReferences()
    {
    }
}
