/*
 * Flies a plane through physics. Steering input builds up clamped pitch, roll and yaw
 * accumulators, and each physics step turns them into torque on the Rigidbody and then decays
 * them. Forward speed eases toward a throttle-chosen target and replaces the velocity outright.
 * Once hasInitialized is set, FixedUpdate runs this pipeline, then applies shield slowdown and
 * healing, evaluates speed events, and passes normalized axis values to the part visuals and the
 * camera. Boost moves between Flight and Boost only through StartBoost, EndBoost or
 * HandleResonanceBoostStopped. One current shield is tracked, and its deactivation event stays
 * subscribed while the plane is inside it.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class TestController : MonoBehaviour, IWeaponUser
{
    #region References & Components
    internal PlaneStatsHandler PlaneStatsHandler { get; private set; }
    internal PlanePartHandler PlanePartHandler { get; private set; }
    internal Rigidbody PlaneRigidbody { get; private set; }
    internal ResonanceHandler ResonanceHandler { get; private set; }
    internal PrimaryCameraController primaryCamera { get; private set; }
    internal ArcadePoolManager arcadePoolManager { get; private set; }
    internal StatusHandler StatusHandler { get; private set; }
    internal TestWeaponHandler WeaponHandler { get; private set; }
    internal TestHealthComponent HealthComponent { get; private set; }
    internal Collider PlaneCollider { get; private set; }
    internal TestPlaneAbilitySet AbilityHandler { get; private set; }
    internal NavMapPathfinder NavMapPathfinder { get; private set; }
    internal Shield ShieldCurrentlyInside { get; private set; }
    #endregion

    #region Team Setup
    /// <summary>
    /// The base class and every subclass other than TestPlayerController count as server
    /// controlled; Start passes this flag to the ability set.
    /// </summary>
    public bool IsServerControlled => !(this is TestPlayerController);
    /// <summary>
    /// Always null here, so IWeaponUser callers get no network object from this controller.
    /// </summary>
    public NetworkObject NetworkObjectReference => null;
    public Transform Transform => transform;
    Team IWeaponUser.Team => Team;
    #endregion

    [Header("Core References")]
    public Team Team = Team.Undefined;
    public DemoFlightSceneManager demoFlightManager;
    public ArcadeSceneManager arcadeSceneManager;

    public DemoFlightSceneManager DemoFlightManager => demoFlightManager;
    public ArcadeSceneManager ArcadeSceneManager => arcadeSceneManager;

    public bool isInverted;

    /// <summary>
    /// Per-axis accumulated angular acceleration: input adds to it, ApplyTorque applies it, and
    /// ApplyInertia decays it toward zero.
    /// </summary>
    protected float accumulatedPitch;
    protected float accumulatedRoll;
    protected float accumulatedYaw;
    protected float currentSpeed;
    protected float throttle;

    protected bool enableRollStabilization;
    protected bool enablePitchStabilization;
    protected bool enableYawStabilization;

    /// <summary>
    /// Passed by ref to SpeedUtility every step so it keeps speed history between frames; OnEnable
    /// resets it.
    /// </summary>
    private SpeedUtility.SpeedEventTracker speedTracker;
    /// <summary>
    /// OnEnable, OnDisable, OnDestroy and FixedUpdate all return at once while this is false.
    /// </summary>
    protected bool hasInitialized;

    /// <summary>
    /// These lists are readonly so their references stay fixed; AssignEnemyTargets clears and
    /// refills their contents.
    /// </summary>
    protected readonly List<TestController> enemyControllers = new();
    protected readonly List<TestLifeline> enemyLifelines = new();
    protected readonly List<TestLifeline> allyLifelines = new();
    protected LayerMask avoidanceMask;
    public LayerMask destructibleLayerMask;
    public LayerMask obstacleLayerMask;

    protected PlaneState planeState = PlaneState.Flight;

    /// <summary>
    /// Both values are handed to the scene manager when a sonic boom event fires.
    /// </summary>
    public float sonicBoomConeAngle = 42f;
    public float forwardOffset = 40f;

    /// <summary>
    /// Stays -1 until SetSpawnNavigationNode stores a node index.
    /// </summary>
    private int cachedSpawnNodeIndex = -1;

    // Shield interactions
    private const float ShieldVelocityDampenFactor = 0.6f;
    /// <summary>
    /// Healing fires once every 5 physics steps at 1 health each; at a 50 Hz physics rate that is
    /// 10 health per second.
    /// </summary>
    private const int FriendlyShieldHealIntervalFrames = 5;
    private int friendlyShieldFrameCounter;
    private bool isInsideFriendlyShield;

    #region Unity Lifecycle Methods

    /// <summary>
    /// Components must be fetched first because every later line in Start uses them. The part
    /// handler's transition duration is copied from the stats before ApplyMods runs.
    /// </summary>
    protected virtual void Start()
    {
        PlaneStatsHandler = GetComponent<PlaneStatsHandler>();
        PlanePartHandler = GetComponent<PlanePartHandler>();
        PlaneRigidbody = GetComponent<Rigidbody>();
        ResonanceHandler = GetComponent<ResonanceHandler>();
        StatusHandler = GetComponent<StatusHandler>();
        WeaponHandler = GetComponent<TestWeaponHandler>();
        HealthComponent = GetComponent<TestHealthComponent>();
        AbilityHandler = GetComponent<TestPlaneAbilitySet>();
        PlaneCollider = GetComponent<Collider>();

        PlanePartHandler.SetPropellerMode(true);
        PlanePartHandler.transitionDuration = PlaneStatsHandler.resonanceTransitionDuration;
        PlaneStatsHandler.ApplyMods();

        if (AbilityHandler) AbilityHandler.Initialize(this, IsServerControlled);

        HealthComponent.Initialise();
        HealthComponent.OnDeath += StartDeathSequence;

        // Bitwise OR, so layers in either mask count for avoidance.
        avoidanceMask = destructibleLayerMask | obstacleLayerMask;
    }

    /// <summary>
    /// Clears speed history, glow and friendly-shield healing state so a re-enabled plane, for
    /// example after death deactivated it, starts fresh.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (!hasInitialized) return;
        speedTracker.Reset();
        PlanePartHandler.SetGlowMaterialState(false);
        friendlyShieldFrameCounter = 0;
        isInsideFriendlyShield = false;
    }

    /// <summary>
    /// Disabling a component does not cancel pending Invoke calls, so both coroutines and invokes
    /// are stopped explicitly here.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (!hasInitialized) return;
        StopAllCoroutines();
        CancelInvoke();
    }

    protected virtual void OnDestroy()
    {
        if (!hasInitialized) return;
        HealthComponent.OnDeath -= StartDeathSequence;
    }

    protected virtual void FixedUpdate()
    {
        if (!hasInitialized) return;

        ApplyAngularAcceleration();

        // In BarrelRoll and AutoLevel, thrust, torque and inertia are skipped. The accumulators
        // then neither act nor decay, and velocity is not overwritten.
        if (planeState != PlaneState.BarrelRoll && planeState != PlaneState.AutoLevel)
        {
            ApplyForwardThrust();
            ApplyTorque();
            ApplyInertia();
        }

        ApplyShieldEffects();

        EvaluateSpeedVisuals();
        // Yaw is normalized against twice the limit. With accelerationLimit 10, a yaw of 15 gives
        // 0.75, while a roll of 15 clamps to 1.
        float yawNorm = Mathf.Clamp(accumulatedYaw / (PlaneStatsHandler.accelerationLimit * 2f), -1f, 1f);
        float rollNorm = Mathf.Clamp(accumulatedRoll / PlaneStatsHandler.accelerationLimit, -1f, 1f);
        float pitchNorm = Mathf.Clamp(accumulatedPitch / PlaneStatsHandler.accelerationLimit, -1f, 1f);
        // Uses the Rigidbody's real speed, which includes shield dampening, rather than
        // currentSpeed.
        float rigidbodySpeed = PlaneRigidbody.linearVelocity.magnitude;
        PlanePartHandler.UpdatePartsAndThrusters(rigidbodySpeed, yawNorm, rollNorm, pitchNorm);

        if (primaryCamera)
            primaryCamera.UpdateCamera(rigidbodySpeed);
    }

    #endregion

    #region Input Handling & Control Actions

    /// <summary>
    /// The base returns no input, so it applies no steering; subclasses supply input by overriding
    /// these.
    /// </summary>
    protected virtual Vector2 GetPrimaryInput() => Vector2.zero;
    protected virtual Vector2 GetSecondaryInput() => Vector2.zero;
    protected virtual float GetSpeedMultiplier() => 1f;
    protected virtual float TorqueMultiplier => 1f;

    /// <summary>
    /// Pitch comes from the summed y axes of both inputs, roll from secondary x and yaw from
    /// primary x. Each step is scaled by 1 + throttle, so higher throttle steers faster and also
    /// raises the caps.
    /// </summary>
    protected virtual void ApplyAngularAcceleration()
    {
        var primaryInput = GetPrimaryInput();
        var secondaryInput = GetSecondaryInput();

        // With no input, clamping is skipped as well. Values above a newly lowered throttle cap
        // stay unclamped until input resumes, though inertia still decays them.
        if (primaryInput.sqrMagnitude == 0 && secondaryInput.sqrMagnitude == 0)
            return;

        float speedMult = 1f + throttle;
        float frameTime = Time.fixedDeltaTime * speedMult;

        float pitchInput = primaryInput.y + secondaryInput.y;
        // Without inversion, positive vertical input subtracts pitch.
        if (pitchInput != 0)
            accumulatedPitch += (isInverted ? pitchInput : -pitchInput) * PlaneStatsHandler.pitchAccel * frameTime;
        if (secondaryInput.x != 0)
            accumulatedRoll += -secondaryInput.x * PlaneStatsHandler.rollAccel * frameTime;
        if (primaryInput.x != 0)
            accumulatedYaw += primaryInput.x * PlaneStatsHandler.yawAccel * frameTime;

        // With accelerationLimit 10 and throttle 0.5, pitch and roll are capped at ±15 and yaw at
        // ±37.5.
        float limit = PlaneStatsHandler.accelerationLimit * speedMult;
        accumulatedPitch = Mathf.Clamp(accumulatedPitch, -limit, limit);
        accumulatedRoll = Mathf.Clamp(accumulatedRoll, -limit, limit);
        accumulatedYaw = Mathf.Clamp(accumulatedYaw, -limit * 2.5f, limit * 2.5f);
    }

    /// <summary>
    /// Eases currentSpeed toward the target at the acceleration rate when below it and the
    /// deceleration rate when above. It then sets the velocity straight along the nose, which
    /// discards any sideways drift each step.
    /// </summary>
    protected void ApplyForwardThrust()
    {
        // The resonance multiplier counts only while planeState is Boost.
        float speedMultiplier = planeState == PlaneState.Boost ? ResonanceHandler.SpeedMultiplier : 1f;
        float targetSpeed = PlaneStatsHandler.currentSpeed.Lerp01(throttle) * speedMultiplier;
        currentSpeed = Mathf.Lerp(currentSpeed, targetSpeed, ((currentSpeed < targetSpeed) ? PlaneStatsHandler.acceleration : PlaneStatsHandler.deceleration) * Time.fixedDeltaTime);
        PlaneRigidbody.linearVelocity = transform.forward * currentSpeed;
    }

    /// <summary>
    /// The stat per axis enters twice: once when input is accumulated and again here. Acceleration
    /// mode applies the torque regardless of the Rigidbody's mass.
    /// </summary>
    protected void ApplyTorque()
    {
        Vector3 netTorque = Vector3.zero;

        netTorque += accumulatedPitch * PlaneStatsHandler.pitchAccel * transform.right;

        float horizontalAngle = Vector3.SignedAngle(Vector3.forward, transform.forward, Vector3.up);
        if (Mathf.Abs(horizontalAngle) < 360f || !Mathf.Approximately(Mathf.Sign(accumulatedYaw), Mathf.Sign(horizontalAngle)))
            netTorque += accumulatedYaw * PlaneStatsHandler.yawAccel * transform.up;
        else
            accumulatedYaw = 0f;

        float rollAngle = Vector3.SignedAngle(Vector3.up, transform.up, transform.forward);
        if (Mathf.Abs(rollAngle) < 360f || !Mathf.Approximately(Mathf.Sign(accumulatedRoll), Mathf.Sign(rollAngle)))
            netTorque += accumulatedRoll * PlaneStatsHandler.rollAccel * transform.forward;
        else
            accumulatedRoll = 0f;

        PlaneRigidbody.AddTorque(netTorque * TorqueMultiplier, ForceMode.Acceleration);
    }

    /// <summary>
    /// Decays each axis linearly toward zero. With pitchInertia 5 and a 0.02 s step, pitch drops
    /// 0.1 per step. Magnitudes at or below 0.01 are left as they are.
    /// </summary>
    protected void ApplyInertia()
    {
        if (Mathf.Abs(accumulatedPitch) > 0.01f)
            accumulatedPitch = Mathf.MoveTowards(accumulatedPitch, 0f, PlaneStatsHandler.pitchInertia * Time.fixedDeltaTime);

        if (Mathf.Abs(accumulatedRoll) > 0.01f)
            accumulatedRoll = Mathf.MoveTowards(accumulatedRoll, 0f, PlaneStatsHandler.rollInertia * Time.fixedDeltaTime);

        if (Mathf.Abs(accumulatedYaw) > 0.01f)
            accumulatedYaw = Mathf.MoveTowards(accumulatedYaw, 0f, PlaneStatsHandler.yawInertia * Time.fixedDeltaTime);
    }

    #endregion

    #region Weapon Targeting & Aiming

    /// <summary>
    /// Aims 100 units ahead when there is no weapon handler or no selected weapon.
    /// </summary>
    public virtual Vector3 GetTargetWorldPosition()
    {
        float distance = WeaponHandler != null && WeaponHandler.SelectedWeapon != null ? WeaponHandler.SelectedWeapon.range : 100f;
        return transform.position + transform.forward * distance;
    }

    /// <summary>
    /// The base never finds a target; it reports false with a point ahead at the selected weapon's
    /// range.
    /// </summary>
    public virtual bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent targetHealth)
    {
        targetHealth = null;
        fallbackPosition = transform.position + transform.forward * WeaponHandler.SelectedWeapon.range;
        return false;
    }

    #endregion

    #region State Management (Boost)

    public void ToggleInversion(bool shouldInvert) => isInverted = shouldInvert;
    protected void SetPrimaryCameraController(PrimaryCameraController cameraController) => primaryCamera = cameraController;
    protected void SetArcadePoolManager(ArcadePoolManager poolManager) => arcadePoolManager = poolManager;

    /// <summary>
    /// Boost starts only from Flight and only if the resonance handler accepts it; otherwise
    /// nothing changes.
    /// </summary>
    protected void StartBoost()
    {
        if (planeState != PlaneState.Flight || !ResonanceHandler.TryStartBoost()) return;

        planeState = PlaneState.Boost;
        PlanePartHandler.SetGlowMaterialState(true);
        PlanePartHandler.StartBoostTransitionVisuals(true);
        if (primaryCamera != null) primaryCamera.TriggerBoostFlare(PlaneStatsHandler.resonanceTransitionDuration);
    }

    /// <summary>
    /// Unlike HandleResonanceBoostStopped, this also tells the resonance handler to stop the boost.
    /// </summary>
    protected void EndBoost()
    {
        if (planeState != PlaneState.Boost) return;

        PlanePartHandler.StartBoostTransitionVisuals(false);
        PlanePartHandler.SetGlowMaterialState(false);
        ResonanceHandler.StopBoost(false);
        planeState = PlaneState.Flight;
        if (primaryCamera != null) primaryCamera.TriggerBoostFlare(PlaneStatsHandler.resonanceTransitionDuration);
    }

    /// <summary>
    /// Performs the same visual and state reset as EndBoost but does not call
    /// ResonanceHandler.StopBoost.
    /// </summary>
    public virtual void HandleResonanceBoostStopped()
    {
        if (planeState != PlaneState.Boost) return;
        PlanePartHandler.StartBoostTransitionVisuals(false);
        PlanePartHandler.SetGlowMaterialState(false);
        planeState = PlaneState.Flight;
        if (primaryCamera != null) primaryCamera.TriggerBoostFlare(PlaneStatsHandler.resonanceTransitionDuration);
    }

    #endregion

    #region Speed & Environmental Effects

    private void EvaluateSpeedVisuals()
    {
        if (PlaneRigidbody == null) return;

        // The settings follow the resonance handler's IsBoosting flag, not planeState.
        SpeedUtility.SpeedEventSettings settings = ResonanceHandler && ResonanceHandler.IsBoosting
            ? SpeedUtility.PlaneBoostSpeedSettings
            : SpeedUtility.PlaneFlightSpeedSettings;

        var speedEvents = SpeedUtility.EvaluateSpeedEvents(ref speedTracker, PlaneRigidbody, transform, Time.fixedDeltaTime, settings);
        ProcessSpeedEvents(speedEvents);
    }

    protected virtual void ProcessSpeedEvents(SpeedUtility.SpeedEventResult speedEvents)
    {
        // Frames with no event return early, so the resonance handler only hears about frames with
        // at least one event; barrel-roll vapour goes only to it.
        if (!speedEvents.sonicBoom && !speedEvents.rapidSpeedChange && !speedEvents.barrelRollVapour)
            return;

        if (speedEvents.sonicBoom && demoFlightManager != null)
            demoFlightManager.TryPlaySonicBoom(transform, sonicBoomConeAngle, forwardOffset);

        if (speedEvents.rapidSpeedChange && PlanePartHandler != null)
            PlanePartHandler.TriggerRapidSpeedFlare();

        ResonanceHandler.HandleSpeedEvents(speedEvents);
    }

    #endregion

    #region Shield Interaction

    protected virtual void OnShieldEntered(Shield shield) { }
    protected virtual void OnShieldExited(Shield shield) { }

    /// <summary>
    /// Any shield entered becomes the current one and gets its deactivation event subscribed. It
    /// counts as friendly only when this plane's Team is defined and matches the shield's.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!other.TryGetComponent(out Shield shield)) return;

        ShieldCurrentlyInside = shield;
        ShieldCurrentlyInside.OnShieldDeactivated += HandleShieldDeactivated;
        OnShieldEntered(shield);

        if (Team != Team.Undefined && shield.Team == Team)
            isInsideFriendlyShield = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.TryGetComponent(out Shield shield)) return;

        // Leaving a shield that is not the current one only drops its subscription; leaving the
        // current one runs the full exit path.
        if (shield != ShieldCurrentlyInside)
        {
            shield.OnShieldDeactivated -= HandleShieldDeactivated;
            return;
        }
        HandleShieldDeactivated();
    }

    /// <summary>
    /// Called by the shield's deactivation event, by trigger exit and by death. The null guard
    /// makes repeated calls harmless.
    /// </summary>
    private void HandleShieldDeactivated()
    {
        if (ShieldCurrentlyInside == null) return;

        OnShieldExited(ShieldCurrentlyInside);
        ShieldCurrentlyInside.OnShieldDeactivated -= HandleShieldDeactivated;
        ShieldCurrentlyInside = null;
        isInsideFriendlyShield = false;
        friendlyShieldFrameCounter = 0;
    }

    private void ApplyShieldEffects()
    {
        if (ShieldCurrentlyInside == null) return;

        // Thrust has already overwritten velocity earlier in this step, so the plane moves at 60%
        // of currentSpeed while inside rather than slowing further each step. In BarrelRoll or
        // AutoLevel, where thrust is skipped, the factor compounds.
        PlaneRigidbody.linearVelocity *= ShieldVelocityDampenFactor;
        if (!isInsideFriendlyShield) return;

        friendlyShieldFrameCounter++;
        if (friendlyShieldFrameCounter < FriendlyShieldHealIntervalFrames) return;

        friendlyShieldFrameCounter = 0;
        // The heal is recorded with the shield's object name as its source.
        HealthComponent.ModifyHealth(new TestHealthModificationRequest(HealthModificationType.Heal, 1, transform.position, null, ShieldCurrentlyInside.gameObject.name, null));
    }

    #endregion

    #region AI Tracking & Navigation

    /// <summary>
    /// Replaces all three lists with copies of the given sequences.
    /// </summary>
    public void AssignEnemyTargets(IEnumerable<TestController> controllers, IEnumerable<TestLifeline> lifelines, IEnumerable<TestLifeline> allies)
    {
        enemyControllers.Clear();
        enemyControllers.AddRange(controllers);

        enemyLifelines.Clear();
        enemyLifelines.AddRange(lifelines);

        allyLifelines.Clear();
        allyLifelines.AddRange(allies);
    }

    public void AssignNavMapPathfinder(NavMapPathfinder pathfinder) => NavMapPathfinder = pathfinder;
    public virtual void SetSpawnNavigationNode(int nodeIndex) => cachedSpawnNodeIndex = nodeIndex;

    #endregion

    #region Lifecycle Sequences (Death/Respawn)

    /// <summary>
    /// Restores health before resetting motion state in OnRespawnSequence.
    /// </summary>
    public void RespawnAt()
    {
        HealthComponent.Respawn();
        OnRespawnSequence();
    }

    /// <summary>
    /// The scene manager is notified and the shield is left before deactivation, which triggers
    /// OnDisable and ends coroutines and invokes.
    /// </summary>
    protected virtual void StartDeathSequence()
    {
        if (demoFlightManager != null) demoFlightManager.HandlePlayerDeath(this);
        HandleShieldDeactivated();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Zeroes velocities, throttle, speed and all accumulators, and returns to Flight, so no motion
    /// carries over from before death.
    /// </summary>
    protected virtual void OnRespawnSequence()
    {
        planeState = PlaneState.Flight;
        PlaneRigidbody.linearVelocity = Vector3.zero;
        PlaneRigidbody.angularVelocity = Vector3.zero;
        throttle = 0f;
        currentSpeed = 0f;
        accumulatedPitch = 0f;
        accumulatedRoll = 0f;
        accumulatedYaw = 0f;
    }

    #endregion
}
