using System;
using UnityEngine;

/// <summary>
/// Attached to instantiated obstacles so they can apply simple procedural motion based
/// on an <see cref="ArcadeObstacleData"/> asset. Motion can be disabled when
/// <see cref="ArcadeObstacleData.EnableMotion"/> is false.
/// </summary>
[DisallowMultipleComponent]
public class ObstacleBehaviour : MonoBehaviour
{
    private enum MotionType
    {
        Rotate,
        Hover,
    }

    [Header("Data")]
    [SerializeField] private ArcadeObstacleData obstacleData;

    private MotionType motionType;

    // Rotation data
    private float rotationSpeed;

    // Hover data
    private float hoverAmplitude;
    private float hoverFrequency;
    private float hoverPhaseOffset;

    private Vector3 basePosition;
    private bool initialized;
    private PathCellGrid cellGrid;
    private PathCellCoord cellCoord;
    private bool hasCellCoord;
    private CellFootprint occupiedFootprint = CellFootprint.SingleCell;
    private EntityId occupancyOwnerId = EntityId.None;

    // Path-progress removal
    private IPathProgressProvider playerPathProvider;
    private float obstaclePathDistance;
    private bool hasPathTracking;
    private ArcadeProgressionManager progressionManager;
    private ArcadeSceneManager sceneManager;
    private bool destroyedByCrashCleanup;
    private ArcadeObstacleData scoreSourceData;

    public ArcadeObstacleData ObstacleData => obstacleData;
    public ArcadeObstacleData ScoreSourceData => scoreSourceData ? scoreSourceData : obstacleData;
    public string DisplayName => obstacleData != null && !string.IsNullOrWhiteSpace(obstacleData.DisplayName) ? obstacleData.DisplayName : name;
    public Sprite DisplayImage => obstacleData != null ? obstacleData.DisplayImage : null;
    public bool DestroyOnPlaneCollision => obstacleData != null ? obstacleData.DestroyOnPlaneCollision : true;
    public float DestructionRadius => obstacleData != null ? obstacleData.DestructionRadius : 5f;
    public LayerMask ObstacleLayerMask => obstacleData != null ? obstacleData.ObstacleLayerMask : default;
    public float CrashTimePenaltySeconds => obstacleData != null ? obstacleData.CrashTimePenaltySeconds : 0f;
    public int CrashScorePenalty => obstacleData != null ? obstacleData.CrashScorePenalty : 0;
    public float BaseDifficultyAtUnitScale => obstacleData != null ? obstacleData.BaseDifficultyAtUnitScale : 0f;
    public float BaseDodgeScoreAtUnitScale => obstacleData != null ? obstacleData.BaseDodgeScoreAtUnitScale : 0f;
    public int DodgeBonusScore => Mathf.RoundToInt(BaseDodgeScoreAtUnitScale * occupiedFootprint.Size);

    /// <summary>
    /// Called once after instantiation by the spawn manager. The seed is used to
    /// deterministically select a motion type and settings so different clients can
    /// produce similar motion from the same seed (if desired).
    /// </summary>
    /// <param name="randomSeed">A value representing the seed used for spawning.</param>
    public void Initialize(int randomSeed)
    {
        System.Random rng = new System.Random(randomSeed);
        basePosition = transform.position;

        // Decide whether this obstacle has any motion at all.
        bool motionEnabled = obstacleData == null || obstacleData.EnableMotion;
        if (!motionEnabled)
        {
            initialized = true;
            return;
        }

        // Choose motion type based on probabilities
        double roll = rng.NextDouble();
        float rotateProb = obstacleData != null ? obstacleData.RotateProbability : 0.5f;
        if (rotateProb < 0f) rotateProb = 0f;
        if (rotateProb > 1f) rotateProb = 1f;

        motionType = roll < rotateProb ? MotionType.Rotate : MotionType.Hover;

        if (motionType == MotionType.Rotate)
        {
            rotationSpeed = obstacleData != null
                ? obstacleData.RotationSpeedRange.RandomValue(rng)
                : new MinMaxFloat(20f, 90f).RandomValue(rng);
        }
        else if (motionType == MotionType.Hover)
        {
            hoverAmplitude = obstacleData != null
                ? obstacleData.HoverAmplitudeRange.RandomValue(rng)
                : new MinMaxFloat(0.5f, 2f).RandomValue(rng);

            hoverFrequency = obstacleData != null
                ? obstacleData.HoverFrequencyRange.RandomValue(rng)
                : new MinMaxFloat(0.2f, 1.2f).RandomValue(rng);

            hoverPhaseOffset = (float)(rng.NextDouble() * Mathf.PI * 2.0);
        }

        initialized = true;
    }

    /// <summary>
    /// Records the authoritative cell coordinate for this obstacle. The spawn
    /// manager calls this so the obstacle can be removed from the grid when it
    /// is destroyed at the path end.
    /// </summary>
    public void AssignCellCoord(PathCellGrid grid, PathCellCoord coord, CellFootprint footprint)
    {
        cellGrid = grid;
        occupiedFootprint = footprint.Normalized();
        occupancyOwnerId = GetEntityId();
        if (grid != null && coord.IsValid(grid.BandCount))
        {
            cellCoord = coord;
            hasCellCoord = true;
        }
        else
        {
            hasCellCoord = false;
        }
    }

    public bool HasCellCoord => hasCellCoord;
    public PathCellCoord CellCoord => cellCoord;

    /// <summary>
    /// Assigns a path distance this obstacle lives at, plus a reference to
    /// the <see cref="IPathProgressProvider"/> (jet) whose progress drives
    /// removal.
    /// </summary>
    public void SetPathTracking(IPathProgressProvider pathProvider, float pathDistance)
    {
        playerPathProvider = pathProvider;
        obstaclePathDistance = pathDistance;
        hasPathTracking = playerPathProvider != null;
    }

    /// <summary>
    /// Receives the scene's progression manager (so the obstacle can count
    /// successful pass-bys) and the originating scene manager (so the
    /// explosion animation can be kicked off through it).
    /// </summary>
    public void SetProgressionManager(ArcadeProgressionManager manager)
    {
        progressionManager = manager;
    }

    public void SetSceneManager(ArcadeSceneManager manager)
    {
        sceneManager = manager;
    }

    /// <summary>
    /// Public hook for the destroy animation system to call into. Delegates
    /// to the active <see cref="ArcadeSceneManager"/>.
    /// </summary>
    public void TriggerExplosionAction()
    {
        if (sceneManager == null) return;

        sceneManager.TriggerObstacleExplosion(ScoreSourceData, transform.position, occupiedFootprint.Size);
    }

    public void SetObstacleData(ArcadeObstacleData data)
    {
        if (data != null) obstacleData = data;
    }

    public void SetScoreSourceData(ArcadeObstacleData sourceData)
    {
        scoreSourceData = sourceData;
        if (obstacleData == null) obstacleData = sourceData;
    }

    public void MarkDestroyedByCrashCleanup()
    {
        destroyedByCrashCleanup = true;
    }

    private void Update()
    {
        // Check remaining path distance to the live player progress.
        if (hasPathTracking && playerPathProvider != null)
        {
            float distanceBehind = playerPathProvider.PathDistance - obstaclePathDistance;
            float destroyDist = obstacleData != null ? obstacleData.DestroyDistanceBehindPlayer : 300f;
            if (distanceBehind >= destroyDist)
            {
                // Only count crossings that are produced by player progression.
                // Environment cleanup after a crash should not inflate score.
                if (!destroyedByCrashCleanup && progressionManager != null)
                {
                    progressionManager.RegisterObstacleDodged(this);
                }

                Destroy(gameObject);
                return;
            }
        }

        bool motionEnabled = obstacleData == null || obstacleData.EnableMotion;
        if (!initialized || !motionEnabled) return;

        if (motionType == MotionType.Rotate)
        {
            float angle = rotationSpeed * Time.deltaTime;
            Vector3 axis = obstacleData != null ? obstacleData.RotationAxis : Vector3.up;
            transform.Rotate(axis, angle, Space.Self);
        }
        else if (motionType == MotionType.Hover)
        {
            float time = Time.time;
            float phase = hoverFrequency * Mathf.PI * 2f;
            float sin = Mathf.Sin(phase * time + hoverPhaseOffset);

            Vector3 direction = obstacleData != null ? obstacleData.HoverDirection : Vector3.up;
            Vector3 offset = hoverAmplitude * sin * direction;

            transform.position = basePosition + offset;
        }
    }

    private void OnDestroy()
    {
        if (!hasCellCoord || cellGrid == null)
        {
            return;
        }

        if (!cellCoord.IsValid(cellGrid.BandCount))
        {
            return;
        }

        cellGrid.RemoveOccupancy(cellCoord, occupiedFootprint, occupancyOwnerId);
        hasCellCoord = false;
        cellGrid = null;
    }
}
