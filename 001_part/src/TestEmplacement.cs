/*
 * A stationary emplacement component that keeps a team, an optional sync-charge pool and a health
 * link. It passes marker and assist target info to an arcade scene manager. Start and Initialize
 * both cache components, reset charge, apply visuals and register. OnEnable re-registers only
 * after Start has run, and not while the flag set by BeginPoolActivation is up; Initialize clears
 * that flag. On death it plays a dissolve-out when a dissolve controller exists, then hands itself
 * to the pool manager, or deactivates when there is none.
 */
using Unity.Netcode;
using UnityEngine;

public class TestEmplacement : MonoBehaviour, IStatModSource, IWeaponUser
{
    [Header("Emplacement Config")]
    [SerializeField]
    protected EmplacementData emplacementData;
    [SerializeField]
    private TestHealthComponent healthComponent;
    [SerializeField]
    private Rigidbody markerBody;
    [SerializeField]
    private Collider targetCollider;
    [SerializeField]
    private RendererVisibilityDissolveController visibilityDissolveController;
    
    private TestController owner;
    private ArcadeSceneManager arcadeSceneManager;
    private ArcadePoolManager arcadePoolManager;
    private bool hasStarted;
    /// <summary>
    /// Set by BeginPoolActivation so a pooled object being re-enabled skips OnEnable registration
    /// until Initialize has given it an owner.
    /// </summary>
    private bool suppressOnEnableRegistration;
    /// <summary>
    /// Guards HandleEmplacementDeath so a second death during the dissolve starts no new
    /// disappearance and releases the object only once.
    /// </summary>
    private bool isReturningToPool;
    /// <summary>
    /// Emplacement position in the owner's local space, captured by Initialize; zero without an
    /// owner.
    /// </summary>
    private Vector3 ownerLocalOffset;

    [Header("Runtime State")]
    [SerializeField]
    private Team initialTeam = Team.Undefined;
    private Team entityTeam = Team.Undefined;
    private float currentSyncCharge;

    public string SourceId => emplacementData ? emplacementData.emplacementName : gameObject.name;
    public virtual Vector3 GetTargetWorldPosition()
    {
        // Default aim point, 100 units straight ahead.
        return transform.position + transform.forward * 100f;
    }
    public bool IsServerControlled => true;
    public NetworkObject NetworkObjectReference => null;
    public Transform Transform => transform;
    Team IWeaponUser.Team => entityTeam;
    public DemoFlightSceneManager DemoFlightManager => owner ? owner.DemoFlightManager : null;

    /// <summary>
    /// The owner's manager wins; otherwise the one cached by ResolveSceneManagerReference.
    /// </summary>
    public ArcadeSceneManager ArcadeSceneManager => owner ? owner.ArcadeSceneManager : arcadeSceneManager;
    /// <summary>
    /// The base version never finds a target: it returns false with null health and the forward aim
    /// point as fallback.
    /// </summary>
    public virtual bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent targetHealth)
    {
        targetHealth = null;
        fallbackPosition = GetTargetWorldPosition();
        return false;
    }
    public Team EntityTeam => entityTeam;
    public TestController Owner => owner;
    public TestHealthComponent HealthComponent => healthComponent;
    public EmplacementData EmplacementData => emplacementData;
    public float CurrentSyncCharge => currentSyncCharge;
    public float MaxSyncCharge => emplacementData ? Mathf.Max(0f, emplacementData.maxCharge) : 0f;
    public float StartSyncCharge => emplacementData ? Mathf.Max(0f, emplacementData.startCharge) : 0f;
    public float PassiveSyncChargeGain => emplacementData ? Mathf.Max(0f, emplacementData.passiveChargeGain) : 0f;
    public bool DestroyOnChargeDepletion => emplacementData && emplacementData.destroyOnChargeDepletion;
    /// <summary>
    /// A max charge of zero, or a negative one clamped to zero, switches the charge system off, and
    /// the charge helpers then treat every cost as paid.
    /// </summary>
    public bool UsesSyncCharge => MaxSyncCharge > 0f;
    protected Rigidbody MarkerBody => markerBody;
    protected Collider TargetCollider => targetCollider;
    protected Vector3 OwnerLocalOffset => ownerLocalOffset;

    protected virtual void OnEnable()
    {
        // Before Start, references and team are not set yet; Start does its own registration.
        if (!hasStarted)
            return;

        if (suppressOnEnableRegistration)
            return;

        TryRegisterWithSceneManager();
    }

    protected virtual void Start()
    {
        CacheReferences();
        if (entityTeam == Team.Undefined)
            entityTeam = initialTeam;
        ResetSyncCharge();
        if (healthComponent)
            healthComponent.OnDeath += HandleEmplacementDeath;
        // From here on OnEnable and OnDisable take over registration.
        hasStarted = true;
        ApplyVisuals();
        TryRegisterWithSceneManager();
    }

    protected virtual void OnDisable()
    {
        if (!hasStarted)
            return;

        // Drops any pending dissolve callback so a disappearance finishing while disabled does not
        // return the object to the pool.
        if (visibilityDissolveController)
            visibilityDissolveController.OnDisappearanceCompleted -= HandleDisappearanceCompleted;

        TryDeregisterFromSceneManager();
    }

    protected virtual void OnDestroy()
    {
        if (healthComponent)
            healthComponent.OnDeath -= HandleEmplacementDeath;

        TryDeregisterFromSceneManager();
    }

    public virtual void Initialize(TestController ownerController)
    {
        CacheReferences();
        suppressOnEnableRegistration = false;
        isReturningToPool = false;
        owner = ownerController;
        entityTeam = ownerController ? ownerController.Team : initialTeam;
        arcadePoolManager = ownerController ? ownerController.arcadePoolManager : arcadePoolManager;
        // Example: owner at (10,0,0) with no rotation or scale, emplacement at (12,0,3), gives an
        // offset of (2,0,3).
        ownerLocalOffset = ownerController
            ? ownerController.Transform.InverseTransformPoint(transform.position)
            : Vector3.zero;
        ResetSyncCharge();
        ApplyVisuals();
        // Hides at once, then fades in on every Initialize.
        PlaySpawnAppearance();
        // Registration comes last so the marker info is built with the new owner and team in
        // place.
        TryRegisterWithSceneManager();
    }

    public void BeginPoolActivation(ArcadePoolManager poolManager)
    {
        arcadePoolManager = poolManager;
        // Registration waits for Initialize.
        suppressOnEnableRegistration = true;
        isReturningToPool = false;
    }

    protected virtual void ApplyVisuals()
    {
    }

    protected void TickPassiveSyncCharge(float deltaTime)
    {
        // Example: a gain of 2 per second with a deltaTime of 0.5 adds 1.
        if (!UsesSyncCharge || PassiveSyncChargeGain <= 0f || deltaTime <= 0f)
            return;

        GainSyncCharge(PassiveSyncChargeGain * deltaTime);
    }

    protected bool HasEnoughSyncCharge(float amount)
    {
        if (!UsesSyncCharge)
            return true;

        // Negative amounts count as zero, so they are always affordable.
        return currentSyncCharge >= Mathf.Max(0f, amount);
    }

    protected bool TryConsumeSyncCharge(float amount)
    {
        if (!UsesSyncCharge)
            return true;

        // Zero or negative costs succeed without spending anything.
        float normalizedAmount = Mathf.Max(0f, amount);
        if (normalizedAmount <= 0f)
            return true;

        if (currentSyncCharge < normalizedAmount)
            return false;

        currentSyncCharge -= normalizedAmount;
        // Example: charge 3, cost 3 leaves 0 and runs HandleSyncChargeDepleted. Only consumption
        // reaches this hook; gaining charge never does.
        if (currentSyncCharge <= 0f)
        {
            currentSyncCharge = 0f;
            HandleSyncChargeDepleted();
        }

        return true;
    }

    public void GainSyncCharge(float amount)
    {
        if (!UsesSyncCharge)
            return;

        if (amount <= 0f)
            return;

        // Capped at the max: charge 8, max 10, gain 5 gives 10.
        currentSyncCharge = Mathf.Min(MaxSyncCharge, currentSyncCharge + amount);
    }

    protected virtual void HandleSyncChargeDepleted()
    {
        if (!DestroyOnChargeDepletion)
            return;

        // Skips Die when there is no health component or it is already dead.
        if (!healthComponent || healthComponent.IsDead)
            return;

        healthComponent.Die();
    }

    protected virtual string ResolveMarkerDisplayName()
    {
        // Blank or whitespace names fall back to the GameObject name.
        return emplacementData && !string.IsNullOrWhiteSpace(emplacementData.emplacementName)
            ? emplacementData.emplacementName
            : gameObject.name;
    }

    protected virtual bool TryBuildMarkerTargetInfo(out BossMarkerTargetInfo markerTargetInfo)
    {
        markerTargetInfo = default;
        if (!healthComponent)
            return false;

        // Success depends on the info's own IsValid, not just on a health component being present.
        markerTargetInfo = new BossMarkerTargetInfo(healthComponent, ResolveMarkerDisplayName(), markerBody);
        return markerTargetInfo.IsValid;
    }

    protected virtual bool TryBuildAssistTargetInfo(out BossAssistTargetInfo assistTargetInfo)
    {
        assistTargetInfo = default;
        if (!healthComponent || !targetCollider)
            return false;

        assistTargetInfo = new BossAssistTargetInfo(healthComponent.transform, targetCollider, healthComponent, false);
        return assistTargetInfo.IsValid;
    }

    protected virtual void HandleEmplacementDeath()
    {
        if (isReturningToPool)
            return;

        isReturningToPool = true;
        // Without a dissolve controller the object is released at once.
        if (!visibilityDissolveController)
        {
            ReturnToPool();
            return;
        }

        // Removing before adding keeps exactly one subscription.
        visibilityDissolveController.OnDisappearanceCompleted -= HandleDisappearanceCompleted;
        visibilityDissolveController.OnDisappearanceCompleted += HandleDisappearanceCompleted;
        visibilityDissolveController.PlayDisappearance();
    }

    private void TryRegisterWithSceneManager()
    {
        ResolveSceneManagerReference();
        ArcadeSceneManager manager = ArcadeSceneManager;
        if (manager == null)
            return;

        // Deregistering first means each call removes this component's previous entry before
        // sending a fresh one.
        TryDeregisterFromSceneManager();
        // The build results are ignored: the info is passed along even when it is invalid or left
        // at its default.
        TryBuildMarkerTargetInfo(out BossMarkerTargetInfo markerTargetInfo);
        TryBuildAssistTargetInfo(out BossAssistTargetInfo assistTargetInfo);
        manager.RegisterTestEmplacement(this, markerTargetInfo, assistTargetInfo);
    }

    private void TryDeregisterFromSceneManager()
    {
        // The manager it registered with: the owner's, else the one found in the scene.
        ArcadeSceneManager manager = ArcadeSceneManager;
        if (manager == null)
            return;

        manager.DeregisterTestEmplacement(this);
    }

    private void ResolveSceneManagerReference()
    {
        // The scene search runs only when there is no owner and no cached manager.
        if (owner || arcadeSceneManager)
            return;

        arcadeSceneManager = FindAnyObjectByType<ArcadeSceneManager>();
    }

    private void CacheReferences()
    {
        // Missing inspector references fall back to a component on this object, and the dissolve
        // controller to one in its children, inactive ones included.
        if (!healthComponent)
            healthComponent = GetComponent<TestHealthComponent>();

        if (!visibilityDissolveController)
            visibilityDissolveController = GetComponentInChildren<RendererVisibilityDissolveController>(true);
    }

    private void PlaySpawnAppearance()
    {
        if (!visibilityDissolveController)
            return;

        visibilityDissolveController.SetHiddenImmediate();
        visibilityDissolveController.PlayAppearance();
    }

    private void HandleDisappearanceCompleted()
    {
        if (visibilityDissolveController)
            visibilityDissolveController.OnDisappearanceCompleted -= HandleDisappearanceCompleted;

        ReturnToPool();
    }

    private void ReturnToPool()
    {
        // With a pool manager the object is released to it; otherwise it is simply deactivated.
        if (arcadePoolManager)
            arcadePoolManager.ReleaseEmplacement(this);
        else
            gameObject.SetActive(false);
    }

    private void ResetSyncCharge()
    {
        if (!UsesSyncCharge)
        {
            currentSyncCharge = 0f;
            return;
        }

        float maxCharge = MaxSyncCharge;
        float startCharge = StartSyncCharge;
        // A start charge of 0 means start full. With max 10: start 0 gives 10, start 15 clamps to
        // 10, start 4 gives 4.
        currentSyncCharge = Mathf.Clamp(startCharge > 0f ? startCharge : maxCharge, 0f, maxCharge);
    }
}
