/*
 * Base networked plane controller that turns two input axes into rigidbody motion. Initialize
 * caches the required components and must run before anything that uses them. Subclasses supply
 * GetPrimaryInput and GetSecondaryInput, then call ProcessMovement each physics step.
 * ProcessMovement feeds input into the shared pitch, roll and yaw accumulators and the throttle,
 * turns them into velocity and torque, and lets them decay. planeState switches between Flight and
 * Boost through the boost methods, and roundStarted follows the round event.
 */
using System.Collections.Generic;
using Unity.Collections;
using Unity.Netcode;
using Unity.Netcode.Components;
using Unity.Services.Multiplayer;
using UnityEngine;

/// <summary>
/// These attributes make Unity add the listed components, so the GetComponent calls in Initialize
/// find them on the same object.
/// </summary>
[RequireComponent(typeof(PlaneStatsHandler), typeof(WeaponHandler), typeof(HealthComponent))]
[RequireComponent(typeof(StorageHandler), typeof(PlaneAbilitySet), typeof(PlanePartHandler))]
[RequireComponent(typeof(ResonanceHandler), typeof(NetworkTransform), typeof(TractorBeam))]
public class Controller : NetworkBehaviour, ITeamEntity, IWeaponUser
{
    /// <summary>
    /// Event to signal round state changes.
    /// </summary>
    public GameEvent roundStateEvent;

    /// <summary>
    /// Whether this controller is driven by a bot.
    /// </summary>
    public NetworkVariable<bool> IsBot = new NetworkVariable<bool>(true);
    /// <summary>
    /// The team of this controller.
    /// </summary>
    public NetworkVariable<Team> ControllerTeam = new NetworkVariable<Team>(global::Team.Undefined);

    /// <summary>
    /// Every component property is assigned once, in Initialize, and stays null until then.
    /// </summary>
    protected PlaneStatsHandler PlaneStatsHandler {get; private set;}
    internal WeaponHandler WeaponHandler {get; private set;}
    internal HealthComponent HealthComponent {get; private set;}
    protected Rigidbody PlaneRigidbody {get; private set;}
    protected PlanePartHandler PlanePartHandler {get; private set;}
    protected StorageHandler StorageHandler {get; private set;}
    protected PlaneAbilitySet AbilityHandler {get; private set;}

    /// <summary>
    /// Handles the resonance mechanics for boosts and abilities.
    /// </summary>
    protected ResonanceHandler ResonanceHandler {get; private set;}
    internal TractorBeam TractorBeam {get; private set;}
    internal NetworkTransform NetworkTransform {get; private set;}

    /// <summary>
    /// The current team of this entity. Updates when ControllerTeam changes.
    /// </summary>
    public Team EntityTeam => ControllerTeam.Value;

    /// <summary>
    /// Indicates whether this controller is bot-driven.
    /// </summary>
    public bool IsServerControlled => IsBot.Value;
    /// <summary>
    /// These members satisfy the team and weapon-user interfaces; both scene-manager accessors
    /// return null and Owner is the controller itself.
    /// </summary>
    public NetworkObject NetworkObjectReference => NetworkObject;
    public Transform Transform => transform;
    public Team Team => ControllerTeam.Value;
    public DemoFlightSceneManager DemoFlightManager => null;
    public ArcadeSceneManager ArcadeSceneManager => null;
    public Controller Owner => this;

    /// <summary>
    /// Called by Unity when the object becomes enabled and active.
    /// Subscribes to round state changes and resets plane state.
    /// </summary>
    protected virtual void OnEnable()
    {
        // Re-enabling subscribes to round toggles again and resets the plane to Flight with its
        // glow off, so a re-enabled plane never starts in Boost.
        roundStateEvent.OnToggleEventRaised += ToggleRoundState;
        planeState = PlaneState.Flight;
        PlanePartHandler.SetGlowMaterialState(false);
    }

    /// <summary>
    /// Called by Unity when the object becomes disabled or inactive.
    /// Unsubscribes from round state changes.
    /// </summary>
    protected virtual void OnDisable() => roundStateEvent.OnToggleEventRaised -= ToggleRoundState;

    /// <summary>
    /// planeState changes only through TryActivateBoost, DeactivateBoost and
    /// HandleResonanceBoostStopped; ApplyForwardThrust applies the boost multiplier only while it
    /// is Boost.
    /// </summary>
    protected PlaneState planeState = PlaneState.Flight;
    /// <summary>
    /// The accumulators carry angular input between steps: ApplyAngularAcceleration adds and clamps
    /// them, ApplyTorque turns them into torque, and ApplyInertia decays them.
    /// </summary>
    protected float accumulatedPitch;
    protected float accumulatedRoll;
    protected float accumulatedYaw;
    /// <summary>
    /// Throttle normally stays within 0 to 1 and selects the target speed in ApplyForwardThrust.
    /// </summary>
    protected float throttle = 0.75f;
    protected float currentSpeed;
    protected bool isInverted;
    protected bool enableRollStabilization;
    protected bool enablePitchStabilization;
    protected bool enableYawStabilization;
    public LayerMask destructibleLayerMask;
    public LayerMask obstacleLayerMask;
    public LayerMask playerLayerMask;
    /// <summary>
    /// roundStarted is written only by ToggleRoundState from the round event.
    /// </summary>
    protected bool roundStarted;
    protected bool hasInitialized;
    /// <summary>
    /// targetMask is built in Initialize from the destructible and player layers.
    /// </summary>
    protected LayerMask targetMask;

    /// <summary>
    /// Both enemy lists are rebuilt together by CacheEnemyTargets.
    /// </summary>
    protected readonly List<Controller> enemyControllers = new List<Controller>();
    protected readonly List<Lifeline> enemyLifelines = new List<Lifeline>();


    #region Initialization

    /// <summary>
    /// Initializes core components, registers round state, and positions the plane at spawn.
    /// Should be called during plane setup.
    /// </summary>
    public virtual void Initialize()
    {
        // targetMask is set before the component setup calls below.
        targetMask = destructibleLayerMask | playerLayerMask;

        // Cache components
        PlaneStatsHandler = GetComponent<PlaneStatsHandler>();
        WeaponHandler = GetComponent<WeaponHandler>();
        HealthComponent = GetComponent<HealthComponent>();
        PlaneRigidbody = GetComponent<Rigidbody>();
        PlanePartHandler = GetComponent<PlanePartHandler>();
        StorageHandler = GetComponent<StorageHandler>();
        AbilityHandler = GetComponent<PlaneAbilitySet>();
        ResonanceHandler = GetComponent<ResonanceHandler>();
        TractorBeam = GetComponent<TractorBeam>();
        NetworkTransform = GetComponent<NetworkTransform>();

        // Component initialization
        PlanePartHandler.SetPropellerMode(true);
        // StorageHandler receives the IsBot network value through IsServerControlled.
        StorageHandler.Initialize(IsServerControlled);
        PlaneStatsHandler.ApplyMods();
        WeaponHandler.Initialize();
        HealthComponent.RegisterTeamUIToggles(false);

        // Subscribe to round state
        roundStateEvent.OnToggleEventRaised += ToggleRoundState;

        // Only the owner respawns and announces joining
        if (!IsOwner)
            return;

        // Respawn also resets health, so a non-owner instance is neither placed nor re-healed
        // here.
        Respawn();
        MessageFeedManager.Instance.RequestJoinFeedBroadcastAtServerRpc(gameObject.name, ControllerTeam.Value);
    }
    #endregion

    #region Respawn

    /// <summary>
    /// Teleports the bot to its team's spawn area or a new lifeline.
    /// </summary>
    public void Respawn()
    {
        // With any active lifelines, the plane spawns near a random living lifeline of its own
        // team; with none, it spawns in the team spawn area.
        SpawnManager spawnManager = SpawnManager.Instance;
        if (spawnManager.activeLifelines.Count > 0)
        {
            List<Lifeline> teamLifelines = new List<Lifeline>();
            foreach (var lifeline in spawnManager.activeLifelines)
                if (lifeline.team.Value == ControllerTeam.Value && !lifeline.HealthComponent.IsDead.Value)
                    teamLifelines.Add(lifeline);

            // If lifelines exist but none belong to this team or are alive, the method returns
            // before teleporting and before resetting health.
            if (teamLifelines.Count == 0)
            {
                Debug.LogWarning("[Controller] No active lifelines available for respawn.");
                return;
            }

            // The integer Random.Range excludes its upper bound, so with three candidates the
            // index is 0, 1 or 2.
            Lifeline chosenLifeline = teamLifelines[Random.Range(0, teamLifelines.Count)];
            (Vector3 position, Quaternion rotation) = SpawnUtility.GetSafeSpawnPointNearLifeline(
                        ControllerTeam.Value,
                        gameObject,
                        chosenLifeline
                    );
            // Teleport keeps the current local scale and sets only position and rotation.
            NetworkTransform.Teleport(position, rotation, transform.localScale);
        }
        else
        {
            // Find returns null when no entry matches the team; the check below then skips the
            // respawn and the health reset.
            TeamData teamData = TeamManager.Instance.teamDataList.Find(t => t.team == ControllerTeam.Value);
            if (teamData == null)
            {
                Debug.LogWarning($"[Controller] Team data not found for {ControllerTeam.Value}.");
                return;
            }

            Vector3 spawnPos = SpawnUtility.GetRandomPositionWithinRenderer(teamData.teamSpawnArea, gameObject);
            Quaternion spawnRot = teamData.teamSpawnArea.transform.rotation;

            NetworkTransform.Teleport(spawnPos, spawnRot, transform.localScale);
        }

        // Health is reset only after a successful teleport, because both warning paths return
        // earlier.
        HealthComponent.InitializeHealthServerRpc();
    }
    #endregion

    /// <summary>
    /// Despawning broadcasts a leave message for this object and its team through the server RPC.
    /// </summary>
    public override void OnNetworkDespawn()
    => MessageFeedManager.Instance.RequestLeaveFeedBroadcastAtServerRpc(gameObject.name, ControllerTeam.Value);

    protected virtual void FixedUpdate()
    {
        // Each accumulator is divided by its clamp limit to give -1 to 1 for the part visuals; the
        // value passed as rollT comes from accumulatedYaw over twice the limit, matching yaw's
        // wider range. For example, limit 10 and yaw 5 give 0.25.
        float rollT = Mathf.Clamp(accumulatedYaw / (PlaneStatsHandler.accelerationLimit * 2f), -1f, 1f);
        float yawT = Mathf.Clamp(accumulatedRoll / PlaneStatsHandler.accelerationLimit, -1f, 1f);
        float pitchT = Mathf.Clamp(accumulatedPitch / PlaneStatsHandler.accelerationLimit, -1f, 1f);
        float velocityMagnitude = PlaneRigidbody.linearVelocity.magnitude;

        PlanePartHandler.UpdatePartsAndThrusters(velocityMagnitude, rollT, yawT, pitchT);
    }

    /// <summary>
    /// The default aim point lies straight ahead at the selected weapon's range, so a weapon with
    /// range 400 aims 400 units along forward.
    /// </summary>
    public virtual Vector3 GetTargetWorldPosition() => transform.position + transform.forward * WeaponHandler.GetSelectedWeapon().range;
    /// <summary>
    /// The base version always returns false and gives only the fallback aim point from
    /// GetTargetWorldPosition.
    /// </summary>
    public bool TryGetTarget(out Transform targetTransform, out Vector3 fallbackPosition)
    {
        targetTransform = null;
        fallbackPosition = GetTargetWorldPosition();
        return false;
    }
    /// <summary>
    /// The interface form never supplies a target health and forwards to the public TryGetTarget.
    /// </summary>
    bool IWeaponUser.TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent targetHealth)
    {
        targetHealth = null;
        return TryGetTarget(out _, out fallbackPosition);
    }

    /// <summary>
    /// The base controller never reports a pickup target; BotController overrides this.
    /// </summary>
    public virtual bool TryGetPickupTarget(out PickUp target)
    {
        target = null;
        return false;
    }

    /// <summary>
    /// With these zero defaults, ApplyAngularAcceleration returns at once, but inertia and
    /// stabilization still run.
    /// </summary>
    protected virtual Vector2 GetPrimaryInput() => Vector2.zero;
    protected virtual Vector2 GetSecondaryInput() => Vector2.zero;

    protected virtual void ApplyAngularAcceleration()
    {
        Vector2 primary = GetPrimaryInput();
        Vector2 secondary = GetSecondaryInput();

        // With no input on either axis, throttle and accumulators are left untouched for this
        // step.
        if (primary.magnitude <= 0f && secondary.magnitude <= 0f)
            return;

        // A secondary.y of exactly zero keeps the current throttle instead of steering it toward
        // 0.5.
        if (secondary.y != 0f)
        {
            // Map input [-1, 1] to throttle [0, 1]
            float targetThrottle = 0.5f * (secondary.y + 1f);
            // Throttle rises at the acceleration rate and falls at the deceleration rate; -1 maps
            // to 0 and 1 maps to 1.
            float lerpRate = throttle < targetThrottle ? PlaneStatsHandler.acceleration : PlaneStatsHandler.deceleration;
            throttle = Mathf.Lerp(throttle, targetThrottle, lerpRate * Time.fixedDeltaTime * 0.5f);
        }

        // Roll input is negated, yaw input gets an extra 1.75 factor, and the pitch sign flips
        // while isInverted is set.
        accumulatedRoll += -secondary.x * PlaneStatsHandler.rollAccel * Time.fixedDeltaTime;
        accumulatedYaw += primary.x * 1.75f * PlaneStatsHandler.yawAccel * Time.fixedDeltaTime;
        accumulatedPitch += (isInverted ? primary.y : -primary.y) * PlaneStatsHandler.pitchAccel * Time.fixedDeltaTime;

        // Yaw may reach twice the limit of pitch and roll, which the visual mapping in FixedUpdate
        // divides back out.
        accumulatedPitch = Mathf.Clamp(accumulatedPitch, -PlaneStatsHandler.accelerationLimit, PlaneStatsHandler.accelerationLimit);
        accumulatedRoll = Mathf.Clamp(accumulatedRoll, -PlaneStatsHandler.accelerationLimit, PlaneStatsHandler.accelerationLimit);
        accumulatedYaw = Mathf.Clamp(accumulatedYaw, -PlaneStatsHandler.accelerationLimit * 2f, PlaneStatsHandler.accelerationLimit * 2f);
    }

    protected void ApplyForwardThrust()
    {
        // The resonance speed multiplier applies only in Boost; in Flight the factor is 1.
        float boost = planeState == PlaneState.Boost ? ResonanceHandler.SpeedMultiplier : 1f;
        float targetSpeed = PlaneStatsHandler.currentSpeed.Lerp01(throttle) * boost;
        // Speed eases toward the target, using acceleration when slower and deceleration when
        // faster.
        float rate = currentSpeed < targetSpeed ? PlaneStatsHandler.acceleration : PlaneStatsHandler.deceleration;

        currentSpeed = Mathf.Lerp(currentSpeed, targetSpeed, rate * Time.fixedDeltaTime);
        // Velocity is overwritten each step along forward, so any sideways or vertical velocity
        // from the previous step is discarded.
        PlaneRigidbody.linearVelocity = transform.forward * currentSpeed;
    }

    protected void ApplyTorque()
    {
        Vector3 torque = Vector3.zero;

        torque += accumulatedPitch * PlaneStatsHandler.pitchAccel * transform.right;

        // yawAngle is the heading around world up, measured from world forward.
        float yawAngle = Vector3.SignedAngle(Vector3.forward, transform.forward, Vector3.up);
        if (Mathf.Abs(yawAngle) < 360f || !(Mathf.Sign(accumulatedYaw) == Mathf.Sign(yawAngle)))
            torque += accumulatedYaw * PlaneStatsHandler.yawAccel * transform.up;
        else
            accumulatedYaw = 0f;

        float rollAngle = Vector3.SignedAngle(Vector3.up, transform.up, transform.forward);
        if (Mathf.Abs(rollAngle) < 360f || !(Mathf.Sign(accumulatedRoll) == Mathf.Sign(rollAngle)))
            torque += accumulatedRoll * PlaneStatsHandler.rollAccel * transform.forward;
        else
            accumulatedRoll = 0f;

        // Acceleration mode makes the torque independent of the rigidbody mass.
        PlaneRigidbody.AddTorque(torque, ForceMode.Acceleration);
    }

    protected void ApplyInertia()
    {
        // Each accumulator moves toward zero by its inertia times the step, and values within 0.01
        // of zero are left as they are.
        if (Mathf.Abs(accumulatedPitch) > 0.01f)
            accumulatedPitch = Mathf.MoveTowards(accumulatedPitch, 0f, PlaneStatsHandler.pitchInertia * Time.fixedDeltaTime);

        if (Mathf.Abs(accumulatedRoll) > 0.01f)
            accumulatedRoll = Mathf.MoveTowards(accumulatedRoll, 0f, PlaneStatsHandler.rollInertia * Time.fixedDeltaTime);

        if (Mathf.Abs(accumulatedYaw) > 0.01f)
            accumulatedYaw = Mathf.MoveTowards(accumulatedYaw, 0f, PlaneStatsHandler.yawInertia * Time.fixedDeltaTime);
    }

    protected void ProcessMovement()
    {
        // Input comes first, so the stabilizers, which act only on a near-zero accumulator, fill
        // in only the axes nobody steered this step; torque then uses the totals, and inertia
        // decays them for the next step.
        ApplyAngularAcceleration();
        ApplyRollStabilization();
        ApplyPitchStabilization();
        ApplyYawStabilization();
        ApplyForwardThrust();
        ApplyTorque();
        ApplyInertia();
    }

    protected void ToggleRoundState(bool isStarted) => roundStarted = isStarted;

    /// <summary>
    /// The lists are rebuilt from the spawn manager, skipping null entries, entries without health
    /// and same-team entities.
    /// </summary>
    protected void CacheEnemyTargets()
    {
        enemyControllers.Clear();
        foreach (Controller controller in SpawnManager.Instance.activeControllers)
            if (controller != null && controller.HealthComponent != null && controller.EntityTeam != EntityTeam)
                enemyControllers.Add(controller);

        enemyLifelines.Clear();
        foreach (Lifeline lifeline in SpawnManager.Instance.activeLifelines)
            if (lifeline != null && lifeline.HealthComponent != null && lifeline.EntityTeam != EntityTeam)
                enemyLifelines.Add(lifeline);
    }

    protected void ApplyRollStabilization()
    {
        // Stabilization writes the accumulator directly and acts only when the flag is on and the
        // axis is idle.
        if (!enableRollStabilization || Mathf.Abs(accumulatedRoll) > 0.01f) return;

        float angleZ = Mathf.DeltaAngle(0, Vector3.SignedAngle(transform.up, Vector3.up, transform.forward));
        if (Mathf.Abs(angleZ) <= 1f) return;

        float sign = Mathf.Sign(angleZ);
        // A 30 degree roll gives -0.667, and tilts of 45 degrees or more give the full -1 or 1;
        // tilts within 1 degree are ignored.
        accumulatedRoll = -sign * Mathf.Clamp01(Mathf.Abs(angleZ) / 45f);
    }

    protected void ApplyPitchStabilization()
    {
        if (!enablePitchStabilization || Mathf.Abs(accumulatedPitch) > 0.01f) return;

        float angleX = Mathf.DeltaAngle(0, Vector3.SignedAngle(Vector3.ProjectOnPlane(transform.forward, Vector3.right), Vector3.forward, Vector3.right));
        if (Mathf.Abs(angleX) <= 1f) return;

        float sign = Mathf.Sign(angleX);
        accumulatedPitch = -sign * Mathf.Clamp01(Mathf.Abs(angleX) / 45f);
    }

    protected void ApplyYawStabilization()
    {
        if (!enableYawStabilization || Mathf.Abs(accumulatedYaw) > 0.01f) return;

        float angleY = Mathf.DeltaAngle(0, Vector3.SignedAngle(Vector3.ProjectOnPlane(transform.right, Vector3.up), Vector3.right, Vector3.up));
        if (Mathf.Abs(angleY) <= 1f) return;

        float sign = Mathf.Sign(angleY);
        accumulatedYaw = -sign * Mathf.Clamp01(Mathf.Abs(angleY) / 45f);
    }

    /// <summary>
    /// Attempts to enter boost state if resonance charge allows.
    /// </summary>
    /// <returns>True if boost initiated, false if insufficient charge or already boosting.</returns>
    protected bool TryActivateBoost()
    {
        // Boost can start only from Flight, and a failed TryStartBoost leaves state and visuals
        // unchanged.
        if (planeState != PlaneState.Flight) return false;
        if (!ResonanceHandler.TryStartBoost()) return false;

        planeState = PlaneState.Boost;
        PlanePartHandler.SetGlowMaterialState(true);
        PlanePartHandler.StartBoostTransitionVisuals(true);
        return true;
    }

    /// <summary>
    /// Ends boost state and restores default resource regeneration.
    /// </summary>
    protected void DeactivateBoost()
    {
        // Unlike the resonance-stop handler, this also calls StopBoost, so the resonance side is
        // told the boost ended.
        if (planeState != PlaneState.Boost) return;

        PlanePartHandler.StartBoostTransitionVisuals(false);
        PlanePartHandler.SetGlowMaterialState(false);
        ResonanceHandler.StopBoost(false);
        planeState = PlaneState.Flight;
    }

    /// <summary>
    /// Handles external resonance stop events by ending boost and restoring flight state.
    /// </summary>
    public virtual void HandleResonanceBoostStopped()
    {
        // This path resets visuals and state without calling StopBoost, for use when the resonance
        // side has already ended the boost.
        if (planeState != PlaneState.Boost) return;
        PlanePartHandler.StartBoostTransitionVisuals(false);
        PlanePartHandler.SetGlowMaterialState(false);
        planeState = PlaneState.Flight;
    }
}
