/*
 * Keeps an enemy at a set path distance from the player by nudging its controller's target speed
 * each tick, and asks for a resonance boost when that speed rises above the free speed. Initialise
 * must run before Tick does anything: it reads the archetype's distances and starts the lanes at
 * the controller's current lane. Each tick works out the signed path error and waits until the
 * absolute error falls within the detection distance. After that it either gives up for good once
 * the error reaches the lose distance, or runs speed control and lane steering.
 */
using UnityEngine;

// Lets enemies use resonance to go fast when needed to keep their distance to the player.
public class EnemyRubberbandAI : MonoBehaviour
{
	[Header("Runtime References")]
	[SerializeField] private EnemyArchetypeData archetype;

    [Header("Runtime State (Debug)")]
    [SerializeField] private float lastEnemyPathDistance;
    [SerializeField] private float lastPlayerPathDistance;
    [Tooltip("Signed: enemy - (player + offset). Positive = enemy ahead.")]
    [SerializeField] private float lastDistanceError;
    [SerializeField] private float lastAbsDistanceError;

    [Header("Lane Following (Debug)")]
    [SerializeField] private int currentLaneIndex;
    [SerializeField] private int desiredLaneIndex;
    [SerializeField] private Vector2 currentLaneLocalOffset;
    [SerializeField] private Vector2 desiredLaneLocalOffset;

    [Header("Lane Following Settings")]
    [SerializeField] private float laneTransitionSpeed = 20f;
    [SerializeField] private float laneArrivalTolerance = 0.1f;

    private IPathProgressProvider playerPath;
    private ArcadeEnemyController controller;
    private EnemyResonance resonance;

    private float desiredOffset;
    private float distanceTolerance;
    private float losePlayerDistance;
    private float detectionDistance;
    private bool usesResonanceForMovement;
    /// <summary>
    /// Once set, Tick returns early on every later call until Initialise clears it.
    /// </summary>
    private bool hasGivenUp;
    private bool isInitialized;

    // Tiny epsilon so we don't treat the "free" speed as a boost.
    private const float BoostSpeedEpsilon = 0.001f;

    public bool HasDetectedPlayer { get; private set; }
    private void Awake()
    {
        CacheComponents();
    }

    public void Initialise(EnemyArchetypeData data, IPathProgressProvider playerPathProvider)
    {
        // Caches again so the components are found even if Initialise runs before Awake; the null
        // checks skip components already found.
        CacheComponents();

        archetype = data;
        playerPath = playerPathProvider;

        CacheArchetypeValues();

        currentLaneIndex = controller != null ? controller.CurrentLaneIndex : 0;
        desiredLaneIndex = currentLaneIndex;
        currentLaneLocalOffset = controller != null ? controller.GetLaneLocalOffset(currentLaneIndex) : Vector2.zero;
        UpdateDesiredLaneOffset();

        hasGivenUp = false;
		HasDetectedPlayer = false;
        isInitialized = true;
    }

    private void CacheComponents()
    {
        if (controller == null) controller = GetComponent<ArcadeEnemyController>();
        if (resonance == null) resonance = GetComponent<EnemyResonance>();
    }

    private void CacheArchetypeValues()
    {
        // Defaults in case archetype is missing
        desiredOffset = 0f;
        distanceTolerance = 0f;
        losePlayerDistance = 0f;
        detectionDistance = 0f;
        usesResonanceForMovement = false;

        // With no archetype every distance stays zero, so detection needs an error of exactly
        // zero, and the lose check (0 >= 0) then gives up on that same tick.
        if (archetype == null) return;

        desiredOffset = archetype.DesiredOffset;
        distanceTolerance = archetype.DistanceTolerance;
        losePlayerDistance = archetype.LosePlayerDistance;
        detectionDistance = archetype.DetectionDistance;
        usesResonanceForMovement = archetype.UsesResonanceForMovement;
    }

    public void Tick(float deltaTime)
    {
        if (!isInitialized) return;

        if (deltaTime <= 0f) return;
        if (playerPath == null || controller == null || resonance == null) return;
        if (controller.IsFrozen || hasGivenUp) return;

        UpdatePathDistances();

        lastAbsDistanceError = Mathf.Abs(lastDistanceError);

        // Detection
        if (!HasDetectedPlayer)
        {
            // For example, with detection 30 and error -40 the method returns here without
            // touching speed or lane; once detected, this check is skipped for good.
            if (lastAbsDistanceError > detectionDistance) return;
            HasDetectedPlayer = true;
        }

        // Losing condition
        if (lastAbsDistanceError >= losePlayerDistance)
        {
            RunGiveUpState();
        }
        else
        {
            ApplyUnifiedSpeedControl(deltaTime);
            UpdateLaneSteering(deltaTime);
        }
    }

    // Compute signed path error between enemy and player + desired offset
    private void UpdatePathDistances()
    {
        lastEnemyPathDistance = controller.PathDistance;

        float playerDistance = playerPath.PathDistance;
        lastPlayerPathDistance = playerDistance;

        float desiredTargetDistance = playerDistance + desiredOffset;
        // For example, player at 100 with offset -5 gives a target of 95; an enemy at 90 gets
        // error -5, meaning it is behind.
        lastDistanceError = lastEnemyPathDistance - desiredTargetDistance;
    }

    private void ApplyUnifiedSpeedControl(float deltaTime)
    {
        // Start from what the controller already had, so any 'free' behaviour still matters
        float targetSpeed = controller.TargetSpeed;

        // With tolerance 2 and error -5 the speed rises by Acceleration * deltaTime. It starts
        // from the controller's current target each tick, so the change builds up over frames.
        if (lastDistanceError < -distanceTolerance)
        {
            // Too far behind - push speed up
            targetSpeed += controller.Acceleration * deltaTime;
        }
        else if (lastDistanceError > distanceTolerance)
        {
            // Too far ahead - ease off
            targetSpeed -= controller.Deceleration * deltaTime;
        }
        else
        {
            // Roughly on perfect distance - don't exceed the free speed cap
            if (targetSpeed > controller.FreeSpeed)
                targetSpeed = controller.FreeSpeed;
        }

        if (targetSpeed < 0f) targetSpeed = 0f;

		// Respect max resonance speed clamp
		if (controller.MaxResonanceSpeed > 0f && targetSpeed > controller.MaxResonanceSpeed)
			targetSpeed = controller.MaxResonanceSpeed;

        // Only boost if this class is configured to use resonance AND we're above free speed.
        bool wantsBoost = targetSpeed > controller.FreeSpeed + BoostSpeedEpsilon;
        // The target speed is applied either way; only the boost request depends on the archetype
        // flag.
        resonance.boostRequested = usesResonanceForMovement && wantsBoost;

        controller.SetTargetSpeed(targetSpeed);
    }

	private void RunGiveUpState()
	{
		hasGivenUp = true;
		
		// Delegate to controller to handle giving up
		controller.HandleGiveUp();
	}

    public void SetDesiredLaneIndex(int laneIndex)
    {
        desiredLaneIndex = Mathf.Clamp(laneIndex, 0, 35);
        UpdateDesiredLaneOffset();
    }

    private void UpdateLaneSteering(float deltaTime)
    {
        UpdateDesiredLaneOffset();

        // MoveTowards moves at most laneTransitionSpeed * deltaTime per tick, so 20 * 0.02 gives
        // 0.4 units, and the offset never overshoots.
        currentLaneLocalOffset = Vector2.MoveTowards(currentLaneLocalOffset, desiredLaneLocalOffset, laneTransitionSpeed * deltaTime);
        controller.SetLaneLocalOffset(currentLaneLocalOffset);

        if (!IsAtDesiredLane) return;

        // Arriving back at the same lane sends no notice while the controller has a cell coord;
        // without one, the controller is notified again even for the same lane.
        if (desiredLaneIndex == currentLaneIndex && controller.HasCellCoord) return;

        currentLaneIndex = desiredLaneIndex;
        controller.NotifyLaneReached(currentLaneIndex);
    }

    private void UpdateDesiredLaneOffset()
    {
        desiredLaneLocalOffset = controller != null ? controller.GetLaneLocalOffset(desiredLaneIndex) : Vector2.zero;
    }

    /// <summary>
    /// Compares the local offsets, not the indices, so the lane counts as reached within
    /// laneArrivalTolerance of the desired offset.
    /// </summary>
    private bool IsAtDesiredLane => Vector2.Distance(currentLaneLocalOffset, desiredLaneLocalOffset) <= laneArrivalTolerance;
}
