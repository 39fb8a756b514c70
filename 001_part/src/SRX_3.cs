/*
 * Gives a plane a permanent speed bonus, a temporary speed boost while boosting or barrel rolling,
 * damage resistance during and shortly after that boost, extra resonance charge gain when charge
 * is low, a periodic nearest-visible-enemy lookup, and three active abilities. Initialize must run
 * before EnablePassive, because EnablePassive and the per-frame Vapor Mantle check use the
 * StatusHandler and ResonanceHandler it fetches. Update advances the crosscurrent cooldown, the
 * Vapor Mantle linger timer and the highlight timer. Every modifier is tagged with a source string
 * built in Awake, and removal matches on that string.
 */
using System;
using UnityEngine;
using Unity.Netcode;


public class SRX_3 : PlaneAbilitySet, IStatModSource
{
    [Header("Passive Settings")]
    public float passiveSpeedBonus = 0.2f;
    public float highlightInterval = 15f;
    public float highlightRange = 1500f;
    /// <summary>
    /// Seconds since the last highlight scan. It is reset to zero by EnablePassive and after each
    /// scan.
    /// </summary>
    private float highlightTimer;

    [Header("Crosscurrent Passive")]
    public float crosscurrentSpeedBonus = 0.15f;
    public float crosscurrentCooldown = 6f;
    [Header("Vapor Mantle Passive")]
    public float vaporMantleDamageResist = 0.5f;
    public float vaporMantleLingerDuration = 1f;
    public float vaporMantleResonanceAmp = 2f;

    [Header("Ability Settings")]
    public float skill1Radius = 750f;
    public int skill1Damage = 5;
    public float skill2WarpDistance = 150f;
    public float ultimateDuration = 6f;
    public float skill1SlowPercent = -0.3f;
    public float skill1LockOnPercent = 0.3f;
    public float skill1EffectDuration = 6f;
    public float skill2SpeedBonus = 0.2f;
    public float skill2RollSpeedMultiplier = 1.5f;
    public float skill2BuffDuration = 2f;
    public float skill2InvulDuration = 0.3f;
    public float skill2ScrambleDuration = 5f;
    public float skill2HitRadius = 5f;
    public int skill2Damage = 10;

    /// <summary>
    /// A one-slot buffer is enough because the line-of-sight checks only need to know whether any
    /// obstacle was hit.
    /// </summary>
    private readonly RaycastHit[] raycastBuffer = new RaycastHit[1];
    private Controller controller;
    private StatusHandler statusHandler;
    private ResonanceHandler resonanceHandler;
    /// <summary>
    /// Crosscurrent cooldown remaining. StartCrosscurrent refuses to start while this is above
    /// zero.
    /// </summary>
    private float crossTimer;
    /// <summary>
    /// Linger time left for Vapor Mantle damage resistance after crosscurrent ends.
    /// </summary>
    private float vaporMantleTimer;
    /// <summary>
    /// True while the crosscurrent speed modifier is applied, so that StopCrosscurrent removes it
    /// and starts the timers only once.
    /// </summary>
    private bool crossActive;
    private string sourcePassive;
    private string sourceSkill1;
    private string sourceSkill2;
    private string sourceUlt;
    private string sourcePassiveTemp;
    private string sourceVaporMantleDR;
    private string sourceVaporMantleR;

    public string SourceId => "SRX_3";

    void Awake()
    {
        // Apply, HasModifier and RemoveByBuffName calls must all use the same field, or a modifier
        // will not be found again.
        sourcePassive = SourceId + "_Passive";
        sourceSkill1 = SourceId + "_S1";
        sourceSkill2 = SourceId + "_S2";
        sourceUlt = SourceId + "_Ult";
        sourcePassiveTemp = sourcePassive + "_Temp";
        sourceVaporMantleDR = SourceId + "_VaporMantle_DR";
        sourceVaporMantleR = SourceId + "_VaporMantle_R";
    }

    protected override void Update()
    {
        // While disabled, base.Update and all three timers are skipped, so they freeze rather than
        // run on.
        if (!enabled) return;

        base.Update();
        // This can go slightly below zero, which StartCrosscurrent treats the same as zero.
        if (crossTimer > 0f) crossTimer -= Time.deltaTime;
        UpdateVaporMantle();
        highlightTimer += Time.deltaTime;
        if (highlightTimer >= highlightInterval)
        {
            // Resetting to zero rather than subtracting the interval drops any overshoot, so scans
            // come at least highlightInterval apart.
            highlightTimer = 0f;
            HighlightIsolatedEnemy();
        }
    }

    public override void Initialize(bool isBot)
    {
        base.Initialize(isBot);
        controller = GetComponent<Controller>();
        statusHandler = GetComponent<StatusHandler>();
        resonanceHandler = GetComponent<ResonanceHandler>();
    }

    public override void EnablePassive()
    {
        enabled = true;
        highlightTimer = 0f;
        crossTimer = 0f;
        vaporMantleTimer = 0f;
        crossActive = false;
        // Tagged with sourcePassive so that DisablePassive can remove it by name.
        StatModifier mod = new StatModifier(StatType.Speed, 0f, passiveSpeedBonus, 0f, true, sourcePassive, this);
        statusHandler.ApplyModifier(mod);
        // Boost start and barrel roll both start crosscurrent, and boost end or the resonance
        // handler's barrel-roll end stops it. DisablePassive unsubscribes these same four
        // handlers.
        InputManager.Instance.OnStartBoost += StartCrosscurrent;
        InputManager.Instance.OnEndBoost += StopCrosscurrent;
        InputManager.Instance.OnBarrelRoll += StartCrosscurrent;
        resonanceHandler.OnEndBarrelRoll += StopCrosscurrent;
    }

    public override void DisablePassive()
    {
        enabled = false;
        statusHandler.RemoveByBuffName(sourcePassive);
        // The temporary speed modifier exists only while crossActive is set.
        if (crossActive) statusHandler.RemoveByBuffName(sourcePassiveTemp);
        statusHandler.RemoveByBuffName(sourceVaporMantleDR);
        statusHandler.RemoveByBuffName(sourceVaporMantleR);
        InputManager.Instance.OnStartBoost -= StartCrosscurrent;
        InputManager.Instance.OnEndBoost -= StopCrosscurrent;
        InputManager.Instance.OnBarrelRoll -= StartCrosscurrent;
        resonanceHandler.OnEndBarrelRoll -= StopCrosscurrent;
    }

    public override bool UseSkill1()
    {
        Vector3 origin = transform.position;
        // Squared distances avoid a square root: a radius of 750 compares against 562500.
        float radiusSqr = skill1Radius * skill1Radius;
        foreach (Controller targetController in SpawnManager.Instance.activeControllers)
        {
            if (targetController == controller) continue;

            Vector3 toTarget = targetController.transform.position - origin;
            if (toTarget.sqrMagnitude > radiusSqr) continue;

            // Any hit on the obstacle mask between the plane and the target blocks it, so only
            // targets in line of sight are affected.
            if (Physics.RaycastNonAlloc(origin, toTarget.normalized, raycastBuffer, toTarget.magnitude, controller.obstacleLayerMask) > 0) continue;

            // Enemies in range take skill1Damage and a Speed modifier of skill1SlowPercent.
            // Allies, excluding this plane, get a FireRate modifier of skill1LockOnPercent
            // instead. Both last skill1EffectDuration.
            if (targetController.EntityTeam != controller.EntityTeam && targetController.TryGetComponent(out HealthComponent health))
                health.ModifyHealth(HealthModificationType.Damage, skill1Damage, controller, sourceSkill1);

            if (targetController.EntityTeam != controller.EntityTeam)
            {
                if (targetController.TryGetComponent(out StatusHandler targetStatus))
                    targetStatus.ApplyModifier(new StatModifier(StatType.Speed, 0f, skill1SlowPercent, skill1EffectDuration, true, sourceSkill1, this));
            }
            else
            {
                if (targetController.TryGetComponent(out StatusHandler targetStatus))
                    targetStatus.ApplyModifier(new StatModifier(StatType.FireRate, 0f, skill1LockOnPercent, skill1EffectDuration, true, sourceSkill1, this));
            }
        }
        return true;
    }

    public override bool UseSkill2()
    {
        Vector3 origin = transform.position;
        Vector3 warpTarget = origin + transform.forward * skill2WarpDistance;
        // Returns false with no damage, warp or buff applied if the destination falls outside the
        // terrain bounds.
        if (!IsWithinMapBounds(warpTarget))
            return false;
            
        float hitRadiusSqr = skill2HitRadius * skill2HitRadius;
        Vector3 warpDir = transform.forward;
        foreach (Controller targetController in SpawnManager.Instance.activeControllers)
        {
            if (targetController == controller || targetController.EntityTeam == controller.EntityTeam) continue;

            Vector3 toTarget = targetController.transform.position - origin;
            // proj is the target's distance along the forward axis. Targets behind the plane or
            // past the warp distance are skipped.
            float proj = Vector3.Dot(toTarget, warpDir);
            if (proj < 0f || proj > skill2WarpDistance) continue;

            Vector3 closest = origin + warpDir * proj;
            // This compares the perpendicular distance to the warp line. With a radius of 5 (25
            // squared), a target 100 ahead and 3 to the side gives 9 and is hit, while one 6 to
            // the side gives 36 and is missed.
            if ((targetController.transform.position - closest).sqrMagnitude > hitRadiusSqr) continue;

            if (Physics.RaycastNonAlloc(origin, toTarget.normalized, raycastBuffer, toTarget.magnitude, controller.obstacleLayerMask) > 0) continue;

            if (targetController.TryGetComponent(out HealthComponent health))
                health.ModifyHealth(HealthModificationType.Damage, skill2Damage, controller, sourceSkill2);
            if (targetController.TryGetComponent(out StatusHandler targetStatus))
                targetStatus.AddStatusEffect(new RadarJam(targetStatus, skill2ScrambleDuration, controller));
        }

        // The teleport happens after the hit checks, so they use the pre-warp origin.
        controller.NetworkTransform.Teleport(warpTarget, transform.rotation, transform.localScale);

        statusHandler.ApplyModifier(new StatModifier(StatType.Speed, 0f, skill2SpeedBonus, skill2BuffDuration, true, sourceSkill2, this));
        // Uses the same DamageTaken stat that Vapor Mantle lowers by vaporMantleDamageResist, here
        // at -1 for skill2InvulDuration.
        statusHandler.ApplyModifier(new StatModifier(StatType.DamageTaken, 0f, -1f, skill2InvulDuration, true, sourceSkill2, this));
        return true;
    }

    private bool IsWithinMapBounds(Vector3 point)
    {
        // With no active terrain, every point counts as inside.
        if (Terrain.activeTerrain == null) return true;
        Terrain terrain = Terrain.activeTerrain;
        // The terrain transform sits at a corner, so adding half the size gives the center. The
        // box also spans height, so a point above terrain height plus size.y fails.
        Bounds bounds = new Bounds(terrain.transform.position + terrain.terrainData.size * 0.5f, terrain.terrainData.size);
        return bounds.Contains(point);
    }

    public override bool UseUltimate()
    {
        // Always returns true. Its only effect is this Speed modifier on the plane itself.
        StatModifier slow = new StatModifier(StatType.Speed, 0f, 0.4f, ultimateDuration, true, sourceUlt, this);
        statusHandler.ApplyModifier(slow);
        return true;
    }

    private void HighlightIsolatedEnemy()
    {
        Vector3 origin = transform.position;
        float rangeSqr = highlightRange * highlightRange;
        Controller closest = null;
        // Starting at MaxValue lets the first visible enemy win. Because equal distances are
        // skipped, the earlier enemy in the list wins a tie.
        float closestSqr = float.MaxValue;

        foreach (Controller targetController in SpawnManager.Instance.activeControllers)
        {
            if (targetController == controller || targetController.EntityTeam == controller.EntityTeam) continue;

            Vector3 toTarget = targetController.transform.position - origin;
            if (toTarget.sqrMagnitude > rangeSqr) continue;

            if (Physics.RaycastNonAlloc(origin, toTarget.normalized, raycastBuffer, toTarget.magnitude, controller.obstacleLayerMask) > 0) continue;

            float distSqr = toTarget.sqrMagnitude;
            if (distSqr >= closestSqr) continue;

            closestSqr = distSqr;
            closest = targetController;
        }

        // If no enemy is in range and in sight, nothing is logged.
        if (closest != null) Debug.Log("[SRX_3] Highlighted " + closest.name);
    }

    private void StartCrosscurrent()
    {
        // A barrel roll during an active boost does not stack a second modifier, and nothing
        // starts during cooldown.
        if (!crossActive && !(crossTimer > 0f) && statusHandler != null)
        {
            crossActive = true;
            StatModifier mod = new StatModifier(StatType.Speed, 0f, crosscurrentSpeedBonus, 0f, true, sourcePassiveTemp, this);
            statusHandler.ApplyModifier(mod);
        }
    }

    private void StopCrosscurrent()
    {
        // Ending a boost that never started crosscurrent must not restart the cooldown or the
        // linger timer.
        if (!crossActive || statusHandler == null) return;
        statusHandler.RemoveByBuffName(sourcePassiveTemp);
        crossActive = false;
        // The cooldown and the Vapor Mantle linger both start when crosscurrent ends, with
        // defaults of 6 seconds and 1 second.
        crossTimer = crosscurrentCooldown;
        vaporMantleTimer = vaporMantleLingerDuration;
    }

    private void UpdateVaporMantle()
    {
        if (statusHandler == null || resonanceHandler == null) return;

        // The linger timer counts down only after crosscurrent has stopped.
        if (!crossActive && vaporMantleTimer > 0f)
            vaporMantleTimer -= Time.deltaTime;

        // With the defaults, resistance covers the whole crosscurrent plus 1 second afterwards.
        bool mantleCondition = crossActive || vaporMantleTimer > 0f;

        if (mantleCondition)
        {
            // The HasModifier check keeps this per-frame method from stacking duplicates.
            if (!statusHandler.HasModifier(sourceVaporMantleDR))
                statusHandler.ApplyModifier(new StatModifier(StatType.DamageTaken, 0f, -vaporMantleDamageResist, 0f, true, sourceVaporMantleDR, this));
        }
        else if (statusHandler.HasModifier(sourceVaporMantleDR))
        {
            statusHandler.RemoveByBuffName(sourceVaporMantleDR);
        }

        // With a MaxCharge of 100, a charge of 25 or less applies the amp and a charge of 26
        // removes it.
        if (resonanceHandler.CurrentCharge <= resonanceHandler.MaxCharge / 4f)
        {
            if (!statusHandler.HasModifier(sourceVaporMantleR))
                statusHandler.ApplyModifier(new StatModifier(StatType.ResonanceCharge, 0f, vaporMantleResonanceAmp, 0f, true, sourceVaporMantleR, this));
        }
        else if (statusHandler.HasModifier(sourceVaporMantleR))
        {
            statusHandler.RemoveByBuffName(sourceVaporMantleR);
        }
    }
}
