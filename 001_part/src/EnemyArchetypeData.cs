/*
 * Defines one enemy type for arcade play. It covers identity and class, prefab, health and
 * scoring, and a resonance pool that pays for speed within a band. It also sets evade costs, the
 * path offset kept from the player, lane safety horizons, weapons, hitscan targeting and the
 * telegraph look. Settings live in private serialized fields read through getter-only properties,
 * with the weapon list exposed as IReadOnlyList. OnValidate clamps the speed band into the
 * SpeedUtility limits and logs errors for a missing model name, an empty weapon list or a primary
 * weapon index outside that list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Arcade/Enemy Archetype", fileName = "EnemyArchetype")]
public class EnemyArchetypeData : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string displayName;
    public string DisplayName => displayName;

    [SerializeField] private Sprite displayImage;
    public Sprite DisplayImage => displayImage;

    [TextArea]
    [SerializeField] private string flavorText;
    public string FlavorText => flavorText;

    [SerializeField] private string modelName;
    public string ModelName => modelName;

    [SerializeField] private EnemyClass enemyClass;
    public EnemyClass EnemyClass => enemyClass;

    [SerializeField] private int difficultyRating;
    public int DifficultyRating => difficultyRating;

    [Header("Prefab")]
    [SerializeField] private GameObject enemyPrefab;
    public GameObject EnemyPrefab => enemyPrefab;

    /// <summary>
    /// Min(1) keeps max HP at least 1 in the Inspector, while the shield may be zero.
    /// </summary>
    [Header("Health")]
    [Min(1)]
    [SerializeField] private int maxHP = 100;
    public int MaxHP => maxHP;

    [Min(0)]
    [SerializeField] private int maxShield;
    public int MaxShield => maxShield;

    [Header("Scoring")]
    [SerializeField] private int killScore;
    public int KillScore => killScore;

    [SerializeField] private int overspeedBonusScore;
    public int OverspeedBonusScore => overspeedBonusScore;

    // -------- Resonance Usage --------
    [Header("Resonance Usage")]
    [SerializeField] private bool usesResonanceForMovement = true;
    public bool UsesResonanceForMovement => usesResonanceForMovement;

    [SerializeField] private bool canEvade;
    public bool CanEvade => canEvade;

    // -------- Core Speed Settings --------
    [Header("Speed Settings")]
    [Tooltip("Below Min is free. Within [Min, Max] we spend Resonance.")]
    [MinMaxFloatOptions(0f, 200f)]
    [SerializeField] private MinMaxFloat resonanceSpeed = new MinMaxFloat(40f, 80f);
    /// <summary>
    /// Per its tooltip, speeds below the band's minimum cost nothing and speeds within [min, max]
    /// spend resonance; OnValidate clamps both ends into SpeedUtility's limits whenever the asset
    /// validates.
    /// </summary>
    public MinMaxFloat ResonanceSpeed => resonanceSpeed;

    [Min(1f)]
    [SerializeField] private float acceleration = 40f;
    public float Acceleration => acceleration;
    
    [Min(1f)]
    [SerializeField] private float deceleration = 60f;
    public float Deceleration => deceleration;

    // -------- Resonance Pool --------
    [Header("Resonance Settings")]
    [Min(0f)]
    [SerializeField] private float resonanceMax = 100f;
    public float ResonanceMax => resonanceMax;
    
    [Min(0f)]
    [SerializeField] private float resonanceRegenPerSecond = 15f;
    public float ResonanceRegenPerSecond => resonanceRegenPerSecond;
    
    [Min(0f)]
    [SerializeField] private float resonanceBoostDrainPerSecond = 25f;
    public float ResonanceBoostDrainPerSecond => resonanceBoostDrainPerSecond;
    
    /// <summary>
    /// Per the tooltip, entering boost needs this fraction of ResonanceMax, and exit happens only
    /// at zero. With the defaults, 0.5 × 100 gives a 50-point entry threshold, which at 25 per
    /// second of boost drain would last 2 seconds. Min(0.1) sets only a floor, so fractions above 1
    /// can still be authored.
    /// </summary>
    [Tooltip("Fraction of max needed before entering boost. Exit is at 0.")]
    [Min(0.1f)]
    [SerializeField] private float resonanceEnterBoostFraction = 0.5f;
    public float ResonanceEnterBoostFraction => resonanceEnterBoostFraction;

    // -------- Evade (Elite Only) --------
    [Header("Evade Settings (Elite Only)")]
    [Min(0f)]
    [SerializeField] private float evadeCost = 50f;
    public float EvadeCost => evadeCost;

    [Min(0f)]
    [SerializeField] private float evadeCooldown = 2f;
    public float EvadeCooldown => evadeCooldown;

    // -------- Rubberband Distance Control --------
    [Header("Rubberband Distance Settings (Along Path)")]
    [Tooltip("Default positive: enemy tends to stay ahead of player.")]
    [SerializeField] private float desiredOffset = 100f;
    /// <summary>
    /// Per the tooltips, a positive offset keeps the enemy ahead along the path and the tolerance
    /// is an error band around it; with the defaults that band is 100 ± 20, i.e. 80 to 120 units
    /// ahead.
    /// </summary>
    public float DesiredOffset => desiredOffset;
    
    [Tooltip("Acceptable path-distance error band around the desired offset.")]
    [Min(0f)]
    [SerializeField] private float distanceTolerance = 20f;
    public float DistanceTolerance => distanceTolerance;

    [Min(0f)]
    [SerializeField] private float losePlayerDistance = 300f;
    public float LosePlayerDistance => losePlayerDistance;

    // -------- Detection --------
    [Header("Detection")]
    [Min(0f)]
    [SerializeField] private float detectionDistance = 80f;
    public float DetectionDistance => detectionDistance;

    // -------- Crash Penalties --------
    [Header("Crash Penalties")]
    [Tooltip("Time penalty applied to the player when this enemy is removed by crash cleanup instead of being killed normally.")]
    [SerializeField] private float crashTimePenaltySeconds;
    public float CrashTimePenaltySeconds => crashTimePenaltySeconds;

    [Tooltip("Score penalty applied when this enemy is removed by crash cleanup.")]
    [SerializeField] private int crashScorePenalty;
    public int CrashScorePenalty => crashScorePenalty;

    // -------- Horizon Band Safety (Local) --------
    [Header("Lane Safety")]
    [Min(1)]
    [Tooltip("Distance that must be unoccupied for lane to be considered")]
    [SerializeField] private int hardHorizonBands = 1;
    /// <summary>
    /// Min(1) here and Min(2) on the soft horizon are Inspector floors only. Per the tooltips, the
    /// hard bands must be unoccupied for a lane to be considered, while the soft bands may be
    /// occupied and feed the lane's score.
    /// </summary>
    public int HardHorizonBands => hardHorizonBands;

    [Min(2)]
    [Tooltip("Additional distance that may be occupied and is used for scoring for lane to be selected")]
    [SerializeField] private int softHorizonBands = 2;
    public int SoftHorizonBands => softHorizonBands;

    // -------- Weapons --------
    [Header("Weapons")]
    [SerializeField] private List<WeaponData> weapons = new List<WeaponData>();
    public IReadOnlyList<WeaponData> Weapons => weapons;

    /// <summary>
    /// OnValidate logs an error when this index falls outside the weapon list, but nothing here
    /// clamps it.
    /// </summary>
    [SerializeField] private int primaryWeaponIndex;
    public int PrimaryWeaponIndex => primaryWeaponIndex;

    // -------- Targeting / Firing (Hitscan Miss Logic) --------
    [Header("Targeting (Cadence + Hitscan Miss Logic)")]
    [Range(0f, 300f)]
    [SerializeField] private float fireRange = 100f;
    public float FireRange => fireRange;
    
    [Range(0f, 5f)]
    [SerializeField] private float targetingDelay = 0.6f;
    public float TargetingDelay => targetingDelay;

    /// <summary>
    /// Range keeps the rate within 0–1 in the Inspector, the same span as Random.value that the
    /// tooltip compares it with.
    /// </summary>
    [Tooltip("Per shot: roll an accuracy value. If Random.value <= rolledAccuracy, the shot is guaranteed to hit.")]
    [Range(0f, 1f)]
    [SerializeField] private float accuracyRate = 0.25f;
    public float AccuracyRate => accuracyRate;
    
    /// <summary>
    /// The offset is stored as an int, so only whole metres can be authored, and Min(0) keeps it
    /// non-negative.
    /// </summary>
    [Tooltip("Per shot: max world-space offset (meters) applied to the target point before raycasting.")]
    [Min(0)]
    [SerializeField] private int accuracyMaxOffsetMeters = 20;
    public int AccuracyMaxOffsetMeters => accuracyMaxOffsetMeters;

    // -------- Telegraph / Preview --------
    [Header("Telegraph")]
    [SerializeField] private Color telegraphColor = Color.red;
    public Color TelegraphColor => telegraphColor;
    
    [Range(0f, 5f)]
    [SerializeField] private float telegraphIntensityMax = 1f;
    public float TelegraphIntensityMax => telegraphIntensityMax;
    
    [Range(0f, 1f)]
    [SerializeField] private float telegraphEyeWeight = 0.5f;
    public float TelegraphEyeWeight => telegraphEyeWeight;

    private void OnValidate()
    {
        // Each end is clamped separately into the span from SpeedUtility.MinSpeed to
        // SpeedUtility.MaxSpeed every time the asset validates.
        resonanceSpeed.min = Mathf.Clamp(resonanceSpeed.min, SpeedUtility.MinSpeed, SpeedUtility.MaxSpeed);
        resonanceSpeed.max = Mathf.Clamp(resonanceSpeed.max, SpeedUtility.MinSpeed, SpeedUtility.MaxSpeed);

        if (string.IsNullOrWhiteSpace(modelName))
            Debug.LogError($"[{nameof(EnemyArchetypeData)}] '{name}' is missing a {nameof(ModelName)}.", this);

        // A null or empty weapon list returns early, since the primary index check below would
        // have no valid range to test against.
        if (weapons == null || weapons.Count == 0)
        {
            Debug.LogError($"[{nameof(EnemyArchetypeData)}] '{name}' must define at least one weapon.", this);
            return;
        }

        if (primaryWeaponIndex < 0 || primaryWeaponIndex >= weapons.Count)
            Debug.LogError($"[{nameof(EnemyArchetypeData)}] '{name}' has an invalid {nameof(PrimaryWeaponIndex)}.", this);
    }
}
