/*
 * Holds the authored settings for one obstacle type as a project asset. It covers how the obstacle
 * is named and pictured, which prefab is spawned and how it may rotate or hover. It also covers
 * the time and score it costs when crash cleanup removes it, its difficulty and dodge-score
 * weights, and how far behind the player it may fall. Every value sits in a private serialized
 * field and is read through a getter-only property, so code holding the asset reads these values
 * but cannot assign them through the property.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Arcade/Obstacle Data", fileName = "ArcadeObstacleData")]
public class ArcadeObstacleData : ScriptableObject
{
    [Header("Identity")] 
    [SerializeField] private string displayName;
    /// <summary>
    /// Falls back to the asset's own object name when the authored display name is null, empty or
    /// only whitespace, so a blank field on an asset named RockSmall shows RockSmall.
    /// </summary>
    public string DisplayName => string.IsNullOrWhiteSpace(displayName) ? name : displayName;
    [SerializeField] private Sprite displayImage;
    public Sprite DisplayImage => displayImage;
    [SerializeField] private string obstacleId;
    public string ObstacleId => obstacleId;

    [Header("Prefab")] 
    [SerializeField] private ObstacleBehaviour obstaclePrefab;
    public ObstacleBehaviour ObstaclePrefab => obstaclePrefab;

    [Header("Motion")]
    [Tooltip("If false, this obstacle will not animate (no rotate/hover).")]
    [SerializeField] private bool enableMotion = true;
    public bool EnableMotion => enableMotion;
    
    /// <summary>
    /// Range clamps this to 0–1 only when edited in the Inspector, matching its use as a
    /// probability.
    /// </summary>
    [Tooltip("Probability (0-1) that this obstacle will use rotation instead of hovering.")]
    [Range(0f, 1f)]
    [SerializeField] private float rotateProbability = 0.5f;
    public float RotateProbability => rotateProbability;
    
    [Tooltip("Rotation speed in degrees per second.")]
    [SerializeField] private MinMaxFloat rotationSpeedRange = new MinMaxFloat(20.0f, 90.0f);
    public MinMaxFloat RotationSpeedRange => rotationSpeedRange;
    
    [Tooltip("Local rotation axis for rotating obstacles.")]
    [SerializeField] private Vector3 rotationAxis = Vector3.up;
    public Vector3 RotationAxis => rotationAxis;
    
    [Tooltip("Hover displacement amplitude (world units).")]
    [SerializeField] private MinMaxFloat hoverAmplitudeRange = new MinMaxFloat(0.5f, 2.0f);
    public MinMaxFloat HoverAmplitudeRange => hoverAmplitudeRange;
    
    [Tooltip("Hover frequency in cycles per second.")]
    [SerializeField] private MinMaxFloat hoverFrequencyRange = new MinMaxFloat(0.2f, 1.2f);
    public MinMaxFloat HoverFrequencyRange => hoverFrequencyRange;
    
    [Tooltip("Direction to hover along, in local space.")]
    [SerializeField] private Vector3 hoverDirection = Vector3.up;
    public Vector3 HoverDirection => hoverDirection;

    // -------- Destruction Behaviour --------
    [Header("Destruction")] 
    [Tooltip("If true, colliding with any plane destroys this and nearby obstacles.")]
    [SerializeField] private bool destroyOnPlaneCollision = true;
    public bool DestroyOnPlaneCollision => destroyOnPlaneCollision;
    
    /// <summary>
    /// Min keeps the radius from going negative in the Inspector.
    /// </summary>
    [Tooltip("Radius in world units within which other obstacles will be destroyed.")]
    [Min(0f)]
    [SerializeField] private float destructionRadius = 5.0f;
    public float DestructionRadius => destructionRadius;
    
    [Tooltip("Layers considered as obstacles for destruction radius.")]
    [SerializeField] private LayerMask obstacleLayerMask;
    public LayerMask ObstacleLayerMask => obstacleLayerMask;

    /// <summary>
    /// Both crash penalties default to zero until authored on the asset.
    /// </summary>
    [Header("Crash Penalties")]
    [Tooltip("Time penalty applied to the player when this obstacle is removed by crash cleanup.")]
    [SerializeField] private float crashTimePenaltySeconds;
    public float CrashTimePenaltySeconds => crashTimePenaltySeconds;

    [Tooltip("Score penalty applied when this obstacle is removed by crash cleanup.")]
    [SerializeField] private int crashScorePenalty;
    public int CrashScorePenalty => crashScorePenalty;

    // -------- Difficulty Authoring --------
    [Header("Difficulty (Authoring)")]
    [Tooltip("Difficulty contribution of this obstacle at scale = 1.0. Used for level difficulty analysis.")]
    [Min(0f)]
    [SerializeField] private float baseDifficultyAtUnitScale;
    /// <summary>
    /// The difficulty and dodge-score weights are given at scale 1.0, default to zero and are kept
    /// non-negative by Min in the Inspector.
    /// </summary>
    public float BaseDifficultyAtUnitScale => baseDifficultyAtUnitScale;
    
    [Tooltip("Dodge score contribution at scale = 1.0. Used for expected score analysis.")]
    [Min(0f)]
    [SerializeField] private float baseDodgeScoreAtUnitScale;
    public float BaseDodgeScoreAtUnitScale => baseDodgeScoreAtUnitScale;

    /// <summary>
    /// The culling distance defaults to 300 metres, and Min(0) blocks negative values in the
    /// Inspector.
    /// </summary>
    [Header("Path Distance Culling")]
    [Tooltip("Obstacle self-destructs once the player is this many meters ahead.")]
    [Min(0f)]
    [SerializeField] private float destroyDistanceBehindPlayer = 300.0f;
    public float DestroyDistanceBehindPlayer => destroyDistanceBehindPlayer;
}
