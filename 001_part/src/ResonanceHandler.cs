/*
 * Tracks the plane's resonance charge. Update drains it while boosting and refills it when not
 * boosting, after a recharge delay and never during a barrel roll. TryStartBoost and TryBarrelRoll
 * spend fixed amounts and set the matching flag. StopBoost and EndBarrelRoll clear those flags and
 * restart the delay. Initialize must run before anything else, because Update does nothing until
 * it has fetched StatusHandler. The cap, rates and delay come from PlaneStatsHandler base values
 * adjusted by StatusHandler totals, and the charge is shown across two UI images.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResonanceHandler : MonoBehaviour
{
    /// <summary>
    /// Raised by EndBarrelRoll after the rolling flag is cleared and the recharge delay is
    /// restarted.
    /// </summary>
    public event System.Action OnEndBarrelRoll;

    [Header("Resonance Settings")]
    public float maxCharge = 100f;

    [Header("Particle Effects")]
    public ParticleSystem barrelRollVapour;
    public ParticleSystem sonicBoomVapour;
    public ParticleSystem boostVapour;

    public Image resonanceBarLeft;
    public Image resonanceBarRight;

    /// <summary>
    /// Seconds left before recharging may resume; set by StopBoost and EndBarrelRoll and counted
    /// down only while not boosting and below the cap.
    /// </summary>
    private float rechargeTimer;

    private Controller attachedController;
    private TestController attachedTestController;

    private PlaneStatsHandler planeStatsHandler;
    private StatusHandler statusHandler;

    public float CurrentCharge { get; private set; }
    public bool IsBoosting { get; private set; } = false;
    public bool IsRolling { get; private set; } = false;

    private void OnDisable()
    {
        // Passes false so that disabling the component does not call back into the controller.
        if (IsBoosting) StopBoost(false);
        if (IsRolling) EndBarrelRoll();

        boostVapour.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        barrelRollVapour.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        sonicBoomVapour.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    public void Initialize(UIManager ui = null)
    {
        // Without a UI manager both bars stay null, which makes UpdateBar a no-op.
        if (ui == null)
        {
            InitializeInternal();
        }
        else
            InitializeInternal(ui.ResonanceBarLeft, ui.ResonanceBarRight);
    }

    public void Initialize(TestUIManager ui)
    {
        if (ui == null)
        {
            InitializeInternal();
        }
        else
            InitializeInternal(ui.ResonanceBarLeft, ui.ResonanceBarRight);
    }

    private void InitializeInternal(Image leftBar = null, Image rightBar = null)
    {
        statusHandler = GetComponent<StatusHandler>();
        planeStatsHandler = GetComponent<PlaneStatsHandler>();

        attachedController = GetComponent<Controller>();
        attachedTestController = GetComponent<TestController>();

        // Uses the unmodified base field, not MaxCharge; with the default 100 the start is 25,
        // exactly enough for one barrel roll.
        CurrentCharge = maxCharge / 4f;

        if (leftBar == null)
        {
            resonanceBarLeft = null;
            resonanceBarRight = null;
        }
        else
        {
            resonanceBarLeft = leftBar;
            resonanceBarRight = rightBar;

            UpdateBar();
        }
    }

    private void Update()
    {
        // StatusHandler is null until InitializeInternal runs, and the rate getters dereference
        // it, so nothing happens before initialization.
        if (statusHandler == null) return;

        // Stop charging if disabled
        if (attachedTestController is TestPlayerController testPlayer)
            if (!testPlayer.MovementEnabled) return;

        if (IsBoosting)
        {
            // Drain while boosting
            CurrentCharge -= DrainRate * Time.deltaTime;
            CurrentCharge = Mathf.Max(0f, CurrentCharge);

            UpdateBar();

            // Once the charge reaches 5 or less the boost ends with the controller notified; the
            // charge is not allowed to hit zero first.
            if (CurrentCharge <= 5f)
                StopBoost(true);
        }
        else
        {
            // While full, the method returns before the delay countdown, so the remaining delay is
            // held until the charge drops.
            if (CurrentCharge >= MaxCharge) return;

            // Recharge while not boosting
            if (rechargeTimer > 0f)
                rechargeTimer -= Time.deltaTime;
            else
            {
                // Do not recharge while doing a barrel roll - prevents wasting resonance value
                if (!IsRolling)
                {
                    CurrentCharge += ChargeRate * Time.deltaTime;
                    CurrentCharge = Mathf.Min(MaxCharge, CurrentCharge);
                }

                // Runs even while rolling, so the bar still refreshes when the charge is not
                // growing.
                UpdateBar();
            }
        }
    }

    public bool TryStartBoost()
    {
        // Needs strictly more than 10; at 10.5 the boost starts with 0.5 left and ends on the next
        // frame via the 5 threshold.
        if (CurrentCharge <= 10f || IsBoosting || IsRolling)
            return false;

        CurrentCharge -= 10f;
        IsBoosting = true;

        UpdateBar();

        return true;
    }

    public bool TryBarrelRoll()
    {
        // Needs at least 25, unlike the strict check for boosting, and neither action can start
        // while the other is active.
        if (CurrentCharge < 25f || IsBoosting || IsRolling)
            return false;

        CurrentCharge -= 25f;
        IsRolling = true;

        UpdateBar();

        return true;
    }

    public void EndBarrelRoll()
    {
        IsRolling = false;
        rechargeTimer = RechargeDelay;

        OnEndBarrelRoll?.Invoke();
    }

    public void StopBoost(bool notifyController = true)
    {
        IsBoosting = false;
        rechargeTimer = RechargeDelay;

        if (!notifyController) return;

        if (attachedController != null)
        {
            // With no Controller present, the TestController is assumed to be present.
            attachedController.HandleResonanceBoostStopped();
        }
        else
            attachedTestController.HandleResonanceBoostStopped();
    }

    private void UpdateBar()
    {
        if (resonanceBarLeft == null)
            return;

        // Left bar shows the first half of the range and right bar the second; at 0.3 the left bar
        // is 0.6 and the right 0, at 0.75 the left bar is 1 and the right 0.5.
        float normalized = Mathf.Clamp01(CurrentCharge / MaxCharge);

        // Left
        resonanceBarLeft.fillAmount = normalized >= 0.5f ? 1f : normalized / 0.5f;

        // Right
        resonanceBarRight.fillAmount = normalized > 0.5f ? (normalized - 0.5f) / 0.5f : 0f;
    }

    #region Getters

    public float SpeedMultiplier { get => StatUtility.CalculateModifiedValue(planeStatsHandler.resonanceSpeedMultiplier, statusHandler.GetTotals(StatType.ResonanceSpeed)); }
    /// <summary>
    /// Recomputed on every read, so status changes take effect at once; a lower cap does not reduce
    /// a charge already above it.
    /// </summary>
    public float MaxCharge { get => StatUtility.CalculateModifiedValue(maxCharge, statusHandler.GetTotals(StatType.ResonanceMax)); }
    public float ChargeRate { get => StatUtility.CalculateModifiedValue(planeStatsHandler.resonanceRecharge, statusHandler.GetTotals(StatType.ResonanceCharge)); }
    public float DrainRate { get => StatUtility.CalculateModifiedValue(planeStatsHandler.resonanceDrain, statusHandler.GetTotals(StatType.ResonanceDrain)); }

    #endregion

    public void GainCharge(float amount)
    {
        // Only the upper bound is enforced, so a negative amount can push the charge below zero.
        CurrentCharge = Mathf.Min(MaxCharge, CurrentCharge + amount);

        UpdateBar();
    }

    float RechargeDelay => planeStatsHandler.resonanceRechargeDelay;

    /// <summary>
    /// Each flag is checked on its own, so one result can start several effects in the same call.
    /// </summary>
    public void HandleSpeedEvents(SpeedUtility.SpeedEventResult events)
    {
        if (events.rapidSpeedChange)
            boostVapour.Play();

        if (events.barrelRollVapour)
            barrelRollVapour.Play();

        if (events.sonicBoom)
            sonicBoomVapour.Play();
    }
}
