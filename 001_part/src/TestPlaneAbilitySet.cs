/*
 * Base for a plane's ability set. It tracks aether and the ultimate cooldown, gates the abstract
 * skill methods behind costs, switches the passive with the owner's spawn and death, and keeps the
 * battle HUD in step. Initialize must run first: it reads costs from PlaneData, sets
 * hasInitialized and starts the passive if the owner is alive, and until then Update and the
 * enable handlers do nothing. Target queries use the scene manager when one exists and otherwise
 * scan the demo flight manager, filling lists that are reused. Emplacement spawning finds a pose,
 * checks the owner's grid slots and tries the pool before instantiating.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class TestPlaneAbilitySet : MonoBehaviour
{
    public PlaneData planeData;
    public HeroBattleUI heroBattleUI;
    public float currentAether;
    /// <summary>
    /// Local spacing between the owner's grid slots.
    /// </summary>
    private const float OwnerEmplacementGridBlockSize = 20f;
    /// <summary>
    /// An owned, active, living emplacement within this distance of a slot's world point marks that
    /// slot as taken.
    /// </summary>
    private const float OwnerEmplacementSlotOccupancyRadius = 8f;

    [Header("Aether Settings")]
    public float maxAether = 100f;
    public float regenRate = 1f;

    [Header("Ability Data")]
    public float skill1AetherCost;
    public float skill2AetherCost;
    public float ultimateAetherCost;
    public float ultimateCooldown;

    [SerializeField] private Color disabledHighlightColor = new Color(0.3f, 0.3f, 0.3f, 0.9f);
    [SerializeField] private Color disabledIconColor = new Color(0.35f, 0.35f, 0.35f, 0.9f);

    public PlaneData PlaneData => planeData;
    public float CurrentAether => currentAether;
    public float MaxAether => maxAether;
    public float Skill1AetherCost => skill1AetherCost;
    public float Skill2AetherCost => skill2AetherCost;
    public float UltimateAetherCost => ultimateAetherCost;
    public float UltimateCooldown => ultimateCooldown;
    /// <summary>
    /// ultTimer can fall below zero by up to one frame's time, so the exposed value is clamped.
    /// </summary>
    public float UltimateCooldownRemaining => Mathf.Max(0f, ultTimer);
    public bool Skill1Ready => HasEnoughAether(skill1AetherCost);
    public bool Skill2Ready => HasEnoughAether(skill2AetherCost);
    public bool UltimateReady => ultTimer <= 0f && HasEnoughAether(ultimateAetherCost);

    protected TestController Controller;
    /// <summary>
    /// Counts down in Update; the ultimate is usable only at or below zero.
    /// </summary>
    private float ultTimer;
    private bool hasInitialized;
    /// <summary>
    /// Records whether EnablePassive has run without a matching DisablePassive, so spawn and death
    /// events never call either one twice in a row.
    /// </summary>
    private bool passiveActive;
    /// <summary>
    /// The target getters clear and return these same list instances. A caller must finish with one
    /// result before asking for another of the same kind.
    /// </summary>
    private readonly List<TestHealthComponent> friendlyTargets = new List<TestHealthComponent>(32);
    private readonly List<TestHealthComponent> hostileTargets = new List<TestHealthComponent>(32);
    /// <summary>
    /// One slot is enough because the line-of-sight test only needs to know whether anything was
    /// hit.
    /// </summary>
    private readonly RaycastHit[] lineOfSightBuffer = new RaycastHit[1];

    public abstract void EnablePassive();
    public abstract void DisablePassive();
    public abstract bool UseSkill1();
    public abstract bool UseSkill2();
    public abstract bool UseUltimate();

    /// <summary>
    /// Removing the handlers before adding them keeps repeated enables from subscribing them twice.
    /// Before Initialize, there is no controller to subscribe to.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (!hasInitialized || !Controller.HealthComponent)
            return;

        Controller.HealthComponent.OnSpawn -= HandleSpawn;
        Controller.HealthComponent.OnDeath -= HandleDeath;
        Controller.HealthComponent.OnSpawn += HandleSpawn;
        Controller.HealthComponent.OnDeath += HandleDeath;
    }

    protected virtual void OnDisable()
    {
        // A passive that switched the set off (DisablePassive) still waits for the next spawn.
        if (!hasInitialized || !Controller.HealthComponent || gameObject.activeInHierarchy)
            return;

        // Once the object is inactive, the handlers are detached and a running passive is shut
        // down here, because HandleDeath can no longer reach it.
        Controller.HealthComponent.OnSpawn -= HandleSpawn;
        Controller.HealthComponent.OnDeath -= HandleDeath;

        if (!passiveActive)
            return;

        DisablePassive();
        passiveActive = false;
    }

    protected virtual void Update()
    {
        if (!hasInitialized)
            return;

        // While a player controller has movement disabled, the HUD still refreshes, but aether
        // regen and the ultimate countdown pause.
        if (Controller is TestPlayerController playerController && !playerController.MovementEnabled)
        {
            UpdateAbilityHud();
            return;
        }

        if (CanPassivelyGainAether())
            GainAether(regenRate * Time.deltaTime);

        if (ultTimer > 0)
            ultTimer -= Time.deltaTime;

        UpdateAbilityHud();
    }

    public virtual void Initialize(TestController ownerController, bool isBot)
    {
        // Falls back to a TestController on the same object when no owner is passed.
        Controller = ownerController ? ownerController : GetComponent<TestController>();

        // Without PlaneData, the component disables itself before hasInitialized is set, so
        // Update, OnEnable and OnDisable stay inert.
        if (!planeData)
        {
            Debug.LogError($"[{nameof(TestPlaneAbilitySet)}] Missing {nameof(PlaneData)} on '{name}'.", this);
            enabled = false;
            return;
        }

        // A missing skill entry gives a cost of zero, which any non-negative aether satisfies.
        skill1AetherCost = planeData.skill1?.aetherCost ?? 0f;
        skill2AetherCost = planeData.skill2?.aetherCost ?? 0f;
        ultimateAetherCost = planeData.ultimate?.aetherCost ?? 0f;
        ultimateCooldown = planeData.ultimate?.chargeTime ?? 0f;
        // The ultimate starts on a full cooldown rather than ready.
        ultTimer = ultimateCooldown;
        hasInitialized = true;

        // If the component is inactive now, OnEnable subscribes later, since hasInitialized is
        // already true.
        if (isActiveAndEnabled && Controller.HealthComponent)
        {
            Controller.HealthComponent.OnSpawn += HandleSpawn;
            Controller.HealthComponent.OnDeath += HandleDeath;
        }

        // Starts the passive at once for an owner that is already alive, instead of waiting for a
        // spawn event.
        if (Controller.HealthComponent && !Controller.HealthComponent.IsDead)
            HandleSpawn();

        SetAbilityIcons();
        UpdateAbilityHud();
    }

    public bool HasEnoughAether(float cost)
    {
        return currentAether >= cost;
    }

    public void SpendAether(float amount)
    {
        // Clamps at zero, so overspending never leaves negative aether.
        currentAether = Mathf.Max(0f, currentAether - amount);
    }

    public void GainAether(float amount)
    {
        if (amount <= 0f)
            return;

        // Example: with max 100, current 95 and amount 10, aether becomes 100 and 5 is passed to
        // HandleAetherOverflow. With current 80 and amount 10, the result is 90 and there is no
        // overflow.
        float previousAether = currentAether;
        currentAether = Mathf.Min(maxAether, currentAether + amount);

        // Only what the cap cut off overflows (amount minus the actual gain leaves float noise).
        float overflowAmount = previousAether + amount - maxAether;

        if (overflowAmount > 0f)
            HandleAetherOverflow(overflowAmount);
    }

    /// <summary>
    /// Hook that lets subclasses stop regen in Update; the base always allows it.
    /// </summary>
    protected virtual bool CanPassivelyGainAether()
    {
        return true;
    }

    /// <summary>
    /// Hook that receives the aether GainAether could not store; the base discards it.
    /// </summary>
    protected virtual void HandleAetherOverflow(float overflowAmount)
    {
    }

    /// <summary>
    /// Aether is spent only after UseSkill1 reports success, so a skill that declines costs
    /// nothing.
    /// </summary>
    public bool TryUseSkill1()
    {
        if (!HasEnoughAether(skill1AetherCost))
            return false;

        if (!UseSkill1())
            return false;

        SpendAether(skill1AetherCost);
        return true;
    }

    public bool TryUseSkill2()
    {
        if (!HasEnoughAether(skill2AetherCost))
            return false;

        if (!UseSkill2())
            return false;

        SpendAether(skill2AetherCost);
        return true;
    }

    public bool TryUseUltimate()
    {
        // Both the cooldown and the cost must clear. Success spends the aether and restarts the
        // full cooldown.
        if (ultTimer > 0f || !HasEnoughAether(ultimateAetherCost))
            return false;

        if (!UseUltimate())
            return false;

        SpendAether(ultimateAetherCost);
        ultTimer = ultimateCooldown;
        return true;
    }

    protected List<TestHealthComponent> GetFriendlyTargets(bool includeSelf = false)
    {
        friendlyTargets.Clear();

        if (Controller && Controller.ArcadeSceneManager != null)
        {
            // When includeSelf is true, the owner is not excluded from collection, and it is
            // appended if it is alive and not already listed.
            TestHealthComponent excludedTarget = includeSelf ? null : Controller.HealthComponent;
            Controller.ArcadeSceneManager.CollectFriendlyTargets(Controller.Team, friendlyTargets, excludedTarget);
            if (includeSelf && Controller.HealthComponent && !Controller.HealthComponent.IsDead && !friendlyTargets.Contains(Controller.HealthComponent))
                friendlyTargets.Add(Controller.HealthComponent);
            return friendlyTargets;
        }

        // With no scene manager, living controllers and lifelines from the demo flight manager are
        // filtered by team in TryAddTarget.
        if (!Controller || Controller.DemoFlightManager == null)
            return friendlyTargets;

        foreach (var controller in Controller.DemoFlightManager.activeControllers)
            TryAddTarget(friendlyTargets, controller ? controller.HealthComponent : null, includeSelf);

        foreach (var lifeline in Controller.DemoFlightManager.activeLifelines)
            TryAddTarget(friendlyTargets, lifeline ? lifeline.HealthComponent : null, includeSelf);

        return friendlyTargets;
    }

    protected List<TestHealthComponent> GetHostileTargets()
    {
        hostileTargets.Clear();

        if (Controller && Controller.ArcadeSceneManager != null)
        {
            // The owner's own health component is passed as the one to exclude.
            Controller.ArcadeSceneManager.CollectHostileTargets(Controller.Team, hostileTargets, Controller.HealthComponent);
            return hostileTargets;
        }

        if (!Controller || Controller.DemoFlightManager == null)
            return hostileTargets;

        foreach (var controller in Controller.DemoFlightManager.activeControllers)
            TryAddTarget(hostileTargets, controller ? controller.HealthComponent : null, false, true);

        foreach (var lifeline in Controller.DemoFlightManager.activeLifelines)
            TryAddTarget(hostileTargets, lifeline ? lifeline.HealthComponent : null, false, true);

        return hostileTargets;
    }

    protected bool HasLineOfSight(TestHealthComponent target)
    {
        if (!target || !Controller)
            return false;

        Vector3 origin = transform.position;
        Vector3 offset = target.transform.position - origin;
        float distance = offset.magnitude;
        // Targets within 0.01 units count as visible, which also avoids dividing by a near-zero
        // distance when normalising.
        if (distance <= 0.01f)
            return true;

        // Any hit on the obstacle layers along the segment to the target blocks sight.
        int hitCount = Physics.RaycastNonAlloc(origin, offset / distance, lineOfSightBuffer, distance, Controller.obstacleLayerMask);
        bool hasLineOfSight = hitCount == 0;

        // Clearing the slot drops the buffer's reference to the last hit.
        lineOfSightBuffer[0] = default;
        return hasLineOfSight;
    }

    protected bool TrySpawnEmplacement(GameObject prefab, float forwardOffset, out TestEmplacement emplacement)
    {
        emplacement = null;
        if (!prefab)
            return false;

        // Pose selection and clearance checks are left to SpawnUtility; a failure there aborts
        // before anything is created.
        if (!SpawnUtility.TryGetClearEmplacementSpawnPose(
                transform,
                prefab,
                forwardOffset,
                out Vector3 spawnPosition,
                out Quaternion spawnRotation))
            return false;

        return TryCreateEmplacement(prefab, spawnPosition, spawnRotation, out emplacement);
    }

    protected bool TrySpawnEmplacement(GameObject prefab, Vector3Int slotCoordinate, out TestEmplacement emplacement)
    {
        emplacement = null;
        if (!prefab || !Controller)
            return false;

        // An occupied slot is rejected before SpawnUtility is asked for a pose.
        if (!IsOwnerGridSlotAvailable(slotCoordinate))
            return false;

        if (!SpawnUtility.TryGetClearOwnerGridSpawnPose(
                transform,
                prefab,
                slotCoordinate,
                OwnerEmplacementGridBlockSize,
                out Vector3 spawnPosition,
                out Quaternion spawnRotation))
            return false;

        return TryCreateEmplacement(prefab, spawnPosition, spawnRotation, out emplacement);
    }

    protected bool TrySpawnEmplacement(GameObject prefab, IReadOnlyList<Vector3Int> slotCoordinates, out TestEmplacement emplacement)
    {
        emplacement = null;
        if (!prefab || slotCoordinates == null)
            return false;

        // Slots are tried in list order and the first success wins. If all fail, emplacement ends
        // up null because each attempt resets it.
        foreach (Vector3Int slotCoordinate in slotCoordinates)
        {
            if (TrySpawnEmplacement(prefab, slotCoordinate, out emplacement))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Example: slot (1,0,-2) gives local (20,0,-40); callers convert this to world space with this
    /// transform.
    /// </summary>
    protected static Vector3 GetOwnerGridSlotLocalPosition(Vector3Int slotCoordinate)
    {
        return new Vector3(
            slotCoordinate.x * OwnerEmplacementGridBlockSize,
            slotCoordinate.y * OwnerEmplacementGridBlockSize,
            slotCoordinate.z * OwnerEmplacementGridBlockSize);
    }

    protected static bool TryGetEmplacementData(GameObject prefab, out EmplacementData emplacementData)
    {
        emplacementData = null;
        if (!prefab)
            return false;

        if (!prefab.TryGetComponent(out TestEmplacement emplacement))
            return false;

        emplacementData = emplacement.EmplacementData;
        // Reports whether the prefab's component carries emplacement data.
        return emplacementData;
    }

    private bool TryCreateEmplacement(
        GameObject prefab,
        Vector3 spawnPosition,
        Quaternion spawnRotation,
        out TestEmplacement emplacement)
    {
        emplacement = null;

        // The pool is tried only when the prefab has EmplacementData. Otherwise, or if the pool
        // cannot supply one, a fresh copy is instantiated.
        if (Controller.arcadePoolManager &&
            TryGetEmplacementData(prefab, out EmplacementData emplacementData) &&
            Controller.arcadePoolManager.TryAcquireEmplacement(emplacementData, spawnPosition, spawnRotation, out emplacement))
        {
            InitializeSpawnedEmplacement(emplacement);

            return true;
        }

        var emplacementObject = Instantiate(prefab, spawnPosition, spawnRotation);
        if (!emplacementObject.TryGetComponent(out emplacement))
            return true;

        InitializeSpawnedEmplacement(emplacement);

        return true;
    }

    private void InitializeSpawnedEmplacement(TestEmplacement emplacement)
    {
        if (!emplacement)
            return;

        emplacement.Initialize(Controller);
        // Health is re-initialised only when it reports dead, so an emplacement that arrives alive
        // keeps its current health.
        if (emplacement.HealthComponent && emplacement.HealthComponent.IsDead)
            emplacement.HealthComponent.Initialise();
    }

    private bool IsOwnerGridSlotAvailable(Vector3Int slotCoordinate)
    {
        if (!Controller)
            return false;

        // The slot is placed in world space through this plane's transform, so the grid moves and
        // rotates with the plane.
        Vector3 slotWorldPosition = transform.TransformPoint(GetOwnerGridSlotLocalPosition(slotCoordinate));
        float sqrOccupancyRadius = OwnerEmplacementSlotOccupancyRadius * OwnerEmplacementSlotOccupancyRadius;
        // Every emplacement in the scene is scanned, but only this owner's active, living ones can
        // occupy a slot.
        TestEmplacement[] emplacements = FindObjectsByType<TestEmplacement>();

        for (int i = 0; i < emplacements.Length; i++)
        {
            TestEmplacement emplacement = emplacements[i];
            if (!emplacement || emplacement.Owner != Controller || !emplacement.gameObject.activeInHierarchy)
                continue;

            if (emplacement.HealthComponent && emplacement.HealthComponent.IsDead)
                continue;

            if ((emplacement.transform.position - slotWorldPosition).sqrMagnitude <= sqrOccupancyRadius)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Binding a HUD refreshes the icons and HUD at once instead of waiting for the next Update.
    /// </summary>
    public void BindHeroBattleUI(HeroBattleUI hud)
    {
        heroBattleUI = hud;
        SetAbilityIcons();
        UpdateAbilityHud();
    }

    private void SetAbilityIcons()
    {
        if (!heroBattleUI || !planeData)
            return;

        if (heroBattleUI.HeroImage)
            heroBattleUI.HeroImage.sprite = planeData.thumbnail;

        if (heroBattleUI.Skill1IconImage)
            heroBattleUI.Skill1IconImage.sprite = planeData.skill1?.icon;

        if (heroBattleUI.Skill2IconImage)
            heroBattleUI.Skill2IconImage.sprite = planeData.skill2?.icon;

        if (heroBattleUI.UltimateIconImage)
            heroBattleUI.UltimateIconImage.sprite = planeData.ultimate?.icon;
    }

    private void UpdateAbilityHud()
    {
        if (!heroBattleUI)
            return;

        // Without PlaneData, yellow and white are used as fallback colours.
        Color activeHighlightColor = planeData ? planeData.highlightColor : Color.yellow;
        Color activeTextColor = planeData ? planeData.textColor : Color.white;
        Color activeIconColor = Color.white;

        bool skill1Ready = HasEnoughAether(skill1AetherCost);
        if (heroBattleUI.Skill1HighlightImage)
            heroBattleUI.Skill1HighlightImage.color = skill1Ready ? activeHighlightColor : disabledHighlightColor;
        if (heroBattleUI.Skill1IconImage)
            heroBattleUI.Skill1IconImage.color = skill1Ready ? activeIconColor : disabledIconColor;
        if (heroBattleUI.Skill1CostText)
        {
            heroBattleUI.Skill1CostText.text = Mathf.RoundToInt(skill1AetherCost).ToString();
            heroBattleUI.Skill1CostText.color = activeTextColor;
        }

        bool skill2Ready = HasEnoughAether(skill2AetherCost);
        if (heroBattleUI.Skill2HighlightImage)
            heroBattleUI.Skill2HighlightImage.color = skill2Ready ? activeHighlightColor : disabledHighlightColor;
        if (heroBattleUI.Skill2IconImage)
            heroBattleUI.Skill2IconImage.color = skill2Ready ? activeIconColor : disabledIconColor;
        if (heroBattleUI.Skill2CostText)
        {
            heroBattleUI.Skill2CostText.text = Mathf.RoundToInt(skill2AetherCost).ToString();
            heroBattleUI.Skill2CostText.color = activeTextColor;
        }

        bool ultimateReady = ultTimer <= 0f && HasEnoughAether(ultimateAetherCost);
        // Example: a 30 s cooldown with 12 s left gives a fill of 0.6 and a countdown of 12, while
        // 12.2 s left shows 13. A zero cooldown reports full progress and avoids dividing by zero.
        float ultimateCooldownProgress = ultimateCooldown > 0f
            ? 1f - Mathf.Clamp01(ultTimer / ultimateCooldown)
            : 1f;

        if (heroBattleUI.UltimateHighlightImage)
        {
            heroBattleUI.UltimateHighlightImage.color = ultimateReady ? activeHighlightColor : disabledHighlightColor;
            heroBattleUI.UltimateHighlightImage.fillAmount = ultTimer > 0f ? ultimateCooldownProgress : 1f;
        }
        if (heroBattleUI.UltimateIconImage)
            heroBattleUI.UltimateIconImage.color = ultimateReady ? activeIconColor : disabledIconColor;
        if (heroBattleUI.UltimateCostText)
        {
            heroBattleUI.UltimateCostText.text = Mathf.RoundToInt(ultimateAetherCost).ToString();
            heroBattleUI.UltimateCostText.color = activeTextColor;
        }
        if (heroBattleUI.UltimateCooldownText)
        {
            heroBattleUI.UltimateCooldownText.text = ultTimer > 0f
                ? Mathf.CeilToInt(ultTimer).ToString()
                : "";
            heroBattleUI.UltimateCooldownText.color = activeTextColor;
        }

        // The aether bar is drawn as two halves. A normalised 0.3 fills the left to 0.6 and the
        // right to 0; 0.75 fills the left fully and the right to 0.5.
        float normalizedAether = maxAether > 0f ? Mathf.Clamp01(currentAether / maxAether) : 0f;
        if (heroBattleUI.AetherBarLeft)
            heroBattleUI.AetherBarLeft.fillAmount = normalizedAether >= 0.5f ? 1f : normalizedAether / 0.5f;
        if (heroBattleUI.AetherBarRight)
            heroBattleUI.AetherBarRight.fillAmount = normalizedAether > 0.5f ? (normalizedAether - 0.5f) / 0.5f : 0f;
    }

    private void HandleSpawn()
    {
        // passiveActive keeps repeated spawn events from enabling the passive twice; HandleDeath
        // mirrors this on the way down.
        if (passiveActive)
            return;

        EnablePassive();
        passiveActive = true;
    }

    private void HandleDeath()
    {
        if (!passiveActive)
            return;

        DisablePassive();
        passiveActive = false;
    }

    private void TryAddTarget(List<TestHealthComponent> results, TestHealthComponent candidate, bool includeSelf, bool hostileOnly = false)
    {
        // Missing or dead candidates, and the owner unless includeSelf is set, are rejected before
        // any team lookup.
        if (!candidate || candidate.IsDead)
            return;

        if (!includeSelf && candidate == Controller.HealthComponent)
            return;

        var candidateController = candidate.GetComponent<TestController>();
        var candidateLifeline = candidate.GetComponent<TestLifeline>();
        // The team comes from a controller, else a lifeline, else Team.Undefined. An undefined
        // candidate therefore counts as hostile to any owner whose team is defined.
        Team candidateTeam = candidateController ? candidateController.Team : candidateLifeline ? candidateLifeline.Team : Team.Undefined;

        if (hostileOnly ? candidateTeam == Controller.Team : candidateTeam != Controller.Team)
            return;

        // Contains keeps each candidate once, even if it appears in both the controller and
        // lifeline lists.
        if (!results.Contains(candidate))
            results.Add(candidate);
    }
}
