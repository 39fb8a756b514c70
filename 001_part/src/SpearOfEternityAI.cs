/*
 * Chooses the boss's next action while it is idle. Each frame, once an owner is wired, the shared
 * action cooldown has run out and no action is active, it tries the main cannon, then the orbit
 * breaker, then a reposition, and records whichever start succeeds in CurrentState. The brain
 * leaves an active state only when that subsystem raises OnCooldownStarted; the matching handler
 * returns to Idle and restarts the cooldown. Initialise must run after the owner's MainCannon,
 * OrbitBreaker and Reposition exist, because subscriptions are made to the instances present at
 * that moment.
 */
using UnityEngine;

[DisallowMultipleComponent]
public sealed class SpearOfEternityAI : MonoBehaviour
{
    public enum BossState
    {
        Idle,
        UsingCannon,
        UsingReposition,
        UsingOrbitBreaker
    }

    [Header("Cannon Decision")]
    [Min(0f)]
    [SerializeField] private float cannonRangeScale = 1f;
    [Range(0f, 180f)]
    [SerializeField] private float cannonCommitYawDeg = 45f;
    [Range(0f, 90f)]
    [SerializeField] private float cannonCommitPitchDeg = 30f;
    [Range(0.1f, 1f)]
    [SerializeField] private float cannonChargeTimeBudgetScale = 0.8f;

    [Header("Orbit Breaker Decision")]
    [Min(0f)]
    [SerializeField] private float orbitBreakerRangeScale = 1f;

    [Header("Decision Cooldown")]
    [Min(0f)]
    [SerializeField] private float actionCooldownSeconds = 5f;

    /// <summary>
    /// Counts down in Update and is clamped at zero; every subsystem release sets it back to
    /// actionCooldownSeconds, whichever state was active.
    /// </summary>
    private float actionCooldownRemaining;

    private SpearOfEternity boss;

    public BossState CurrentState { get; private set; } = BossState.Idle;

    // Owner boss wires this brain after all subsystems are initialised.
    public void Initialise(SpearOfEternity owner)
    {
        // Re-initialising with the same owner returns early, so the handlers are not subscribed a
        // second time and invoked twice per event.
        if (boss == owner)
        {
            return;
        }

        // Unsubscribes from the previous owner's subsystems before switching, so a replaced boss
        // can no longer reset this brain.
        UnwireSubsystemEvents();
        boss = owner;
        WireSubsystemEvents();
    }

    private void OnDestroy()
    {
        UnwireSubsystemEvents();
    }

    private void Update()
    {
        // Unity's object truth test also fails for a destroyed boss, not just a null reference.
        if (!boss)
        {
            return;
        }

        if (actionCooldownRemaining > 0f)
        {
            actionCooldownRemaining -= Time.deltaTime;
            if (actionCooldownRemaining < 0f)
            {
                actionCooldownRemaining = 0f;
            }
        }

        // New decisions are made only from Idle with the cooldown fully elapsed.
        if (CurrentState != BossState.Idle || actionCooldownRemaining > 0f)
        {
            return;
        }

        EvaluateIdleDecision();
    }

    // Subscribes to subsystem lock-release events so decisions can re-enter Idle automatically.
    private void WireSubsystemEvents()
    {
        if (boss == null)
        {
            return;
        }

        SpearOfEternityMainCannon mainCannon = boss.MainCannon;
        SpearOfEternityOrbitBreaker orbitBreaker = boss.OrbitBreaker;
        SpearOfEternityReposition reposition = boss.Reposition;

        if (mainCannon != null) mainCannon.OnCooldownStarted += HandleCannonReleased;
        if (orbitBreaker != null) orbitBreaker.OnCooldownStarted += HandleOrbitBreakerReleased;
        if (reposition != null) reposition.OnCooldownStarted += HandleRepositionReleased;
    }

    // Unsubscribes all subsystem lock events.
    private void UnwireSubsystemEvents()
    {
        if (boss == null)
        {
            return;
        }

        SpearOfEternityMainCannon mainCannon = boss.MainCannon;
        SpearOfEternityOrbitBreaker orbitBreaker = boss.OrbitBreaker;
        SpearOfEternityReposition reposition = boss.Reposition;

        if (mainCannon != null) mainCannon.OnCooldownStarted -= HandleCannonReleased;
        if (orbitBreaker != null) orbitBreaker.OnCooldownStarted -= HandleOrbitBreakerReleased;
        if (reposition != null) reposition.OnCooldownStarted -= HandleRepositionReleased;
    }

    private void HandleCannonReleased()
    {
        // Only clear state when cannon was actually the active brain action.
        if (CurrentState == BossState.UsingCannon)
        {
            CurrentState = BossState.Idle;
        }

        // The cooldown restarts even when the cannon was not the brain's active action, e.g. after
        // a cannon use started elsewhere.
        actionCooldownRemaining = actionCooldownSeconds;
    }

    private void HandleOrbitBreakerReleased()
    {
        if (CurrentState == BossState.UsingOrbitBreaker)
        {
            CurrentState = BossState.Idle;
        }

        actionCooldownRemaining = actionCooldownSeconds;
    }

    private void HandleRepositionReleased()
    {
        if (CurrentState == BossState.UsingReposition)
        {
            CurrentState = BossState.Idle;
        }

        actionCooldownRemaining = actionCooldownSeconds;
    }

    private void EvaluateIdleDecision()
    {
        // Priority order: damage window first, then crowd breaker, then mobility fallback.
        if (CanCommitCannon())
        {
            // When the gate passes but the lock is refused, the method returns without trying
            // lower priorities, so nothing else starts this frame.
            if (boss.TryCommitMainCannonLock())
            {
                CurrentState = BossState.UsingCannon;
            }

            return;
        }

        if (CanCommitOrbitBreaker())
        {
            if (boss.TryStartOrbitBreaker())
            {
                CurrentState = BossState.UsingOrbitBreaker;
            }

            return;
        }

        if (!ShouldCommitReposition())
        {
            return;
        }

        if (!boss.TryStartReposition())
        {
            return;
        }

        CurrentState = BossState.UsingReposition;
    }

    // Cannon commit gate: subsystem legality + burst-window math requiring charger alignment inside the charge budget.
    private bool CanCommitCannon()
    {
        return boss.CanCommitMainCannon() && CanMeetCannonUseRequirements();
    }

    // Orbit Breaker commit gate: subsystem legality + boss-to-player distance pressure.
    private bool CanCommitOrbitBreaker()
    {
        if (!boss.CanStartOrbitBreaker())
        {
            return false;
        }

        SpearOfEternityOrbitBreaker orbitBreaker = boss.OrbitBreaker;
        Transform player = boss.PlayerTarget;
        if (orbitBreaker == null || player == null)
        {
            return false;
        }

        Transform bossCenter = orbitBreaker.BossCenter;
        if (bossCenter == null)
        {
            return false;
        }

        // A non-positive or near-zero scaled range is treated as unusable rather than as "always
        // in range".
        float range = orbitBreaker.MaxRange * orbitBreakerRangeScale;
        if (range <= 0.0001f)
        {
            return false;
        }

        // Distance is measured from the orbit breaker's BossCenter, not from the cannon muzzle
        // used by the cannon test.
        float distance = Vector3.Distance(bossCenter.position, player.position);
        return distance <= range;
    }

    // Reposition is only valid when mobility can be used but cannon check is currently not satisfied.
    private bool ShouldCommitReposition()
    {
        if (!boss.CanStartReposition())
        {
            return false;
        }

        // Reposition is chosen only when the cannon geometry test fails; if geometry passes but
        // the cannon subsystem refuses to commit, the boss stays Idle instead of moving.
        return !CanMeetCannonUseRequirements();
    }

    // Shared cannon-decision math. If target enters range but chargers cannot fit inside charging-time budget, boss keeps orbiting.
    private bool CanMeetCannonUseRequirements()
    {
        SpearOfEternityMainCannon mainCannon = boss.MainCannon;
        SpearOfEternityMobility mobility = boss.Mobility;
        Transform player = boss.PlayerTarget;
        if (mainCannon == null || player == null || mobility == null)
        {
            return false;
        }

        Transform muzzle = mainCannon.Muzzle;
        if (muzzle == null)
        {
            return false;
        }

        Vector3 toPlayer = player.position - muzzle.position;
        float distance = toPlayer.magnitude;
        // A player sitting on the muzzle is rejected, which also keeps the normalisation below
        // from dividing by zero.
        if (distance <= 0.0001f)
        {
            return false;
        }

        float cannonUseRange = mainCannon.MaxRange * cannonRangeScale;
        if (cannonUseRange <= 0.0001f || distance > cannonUseRange)
        {
            return false;
        }

        // Alignment budget is charge duration scaled by time-budget margin.
        float alignmentBudget = mainCannon.ChargeDuration * cannonChargeTimeBudgetScale;
        // toPlayer / distance is the unit direction from muzzle to player that the mobility check
        // must rotate toward within the budget.
        return mobility.CanAlignTowardDirection(toPlayer / distance, cannonCommitYawDeg, cannonCommitPitchDeg, alignmentBudget);
    }
}
