/*
 * Stores one arcade level's path, spawn, scoring and end-encounter settings as a Unity asset, and
 * keeps three linked progression controls consistent. Each inspector edit runs OnValidate, which
 * clamps Reference R and normalizes spawn footprints. It then finds which of Reference R,
 * Effective R or Max Points changed, rebuilds bucket counts and slider ranges, derives the other
 * two values from that one, clamps them and snapshots the results for the next change check. Last,
 * it scores path, enemy and obstacle difficulty into a 0–100 value and rank and logs authoring
 * errors. ComputeProgressionCurve repeats the curve math for any segment count without writing
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// ScriptableObject that defines a complete arcade level configuration.
///
/// Architecture rule:
/// - The progression system uses a single fixed 1000m (50 segment) reference ladder for bucket generation.
/// - A level’s achievable points depend on how many of those buckets it uses:
///     LevelBucketCount < ReferenceBucketCount  =>  LevelMaxPoints < 2500
///     LevelBucketCount == ReferenceBucketCount =>  LevelMaxPoints == 2500
///
/// This SO includes exactly 3 user-editable “sliders” (as tooltip/validation-driven values):
/// 1) ReferenceEndStartRatio (clamped to [1..20])
/// 2) EffectiveEndStartRatioThisLevel (clamped to achievable range; typically ≤ Reference R for short levels)
/// 3) MaxProgressionPointsThisLevel (clamped to achievable range; 0..2500 and tied to bucket count)
///
/// Editing any one of these automatically adjusts the other two deterministically.
/// </summary>
[CreateAssetMenu(fileName = "ArcadeLevel", menuName = "Arcade/Level Data")]
public class ArcadeLevelData : ScriptableObject
{
    // ===========================================
    // Identification
    // ===========================================
    [Header("Identification")]
    [FormerlySerializedAs("levelID")]
    public string levelId;
    public string levelName;
    public Sprite levelThumbnail;

    // ===========================================
    // Path Generation (generation settings)
    // ===========================================
    [Header("Path Generation")]
    [Range(1, 50)]
    public int maxSegments = 50;
    /// <summary>
    /// curveChance is read directly by the path difficulty score, where it carries half the path
    /// weight.
    /// </summary>
    [Range(0f, 1f)]
    public float curveChance = 0.35f;
	/// <summary>
	/// This only enters difficulty multiplied by curveChance, so the defaults give a vertical term
	/// of 0.35 × 0.25 = 0.0875 before its 0.25 weight.
	/// </summary>
	[Range(0f, 1f)]
	public float verticalCurveChance = 0.25f;

    [Tooltip("If >= 0, this forces deterministic generation. If < 0, builder picks random.")]
    public int forcedSeed = -1;

    // ===========================================
    // Constants (non-editable)
    // ===========================================
    public const int ReferenceSegmentCount = 50;
    /// <summary>
    /// With the 50 reference segments, 20 bands per segment gives 1000 bands, which is 200 buckets
    /// of 5 bands each.
    /// </summary>
    public const int DefaultBandsPerSegment = 20;

    // Bucket step size in bands.
    private const int BucketStepBands = 5;

    // Reference max points for the reference ladder (all 50 segments).
    // This stays fixed regardless of the currently selected level.
    private const int ReferenceProgressionCapPoints = 2500;

    // Reference R slider bounds
    private const float ReferenceRMin = 1f;
    /// <summary>
    /// Besides bounding the slider, 20 is the fixed steepest ratio used to find the lowest
    /// achievable Max Points and the highest achievable Effective R.
    /// </summary>
    private const float ReferenceRMax = 20f;

    // ===========================================
    // Progression Curve Controls (THREE entry points)
    // ===========================================
    [Header("Progression Curve Controls")]

    [Tooltip("Design assumption for bands per 1km segment.\nKeep this aligned with ArcadeSceneManager / TubePathBuilder (currently 20).")]
    [SerializeField, Min(1)]
    private int bandsPerSegment = DefaultBandsPerSegment;

    /// <summary>
    /// This is the ratio between the weight of the last and the first bucket across the whole
    /// reference ladder, so it sets the per-bucket growth r = R^(1/(refBuckets - 1)).
    /// </summary>
    [Tooltip("Reference end/start ratio over the REFERENCE ladder (50 segments).\n1 = flat distribution. Higher values backload points into later buckets.\nClamped to [1..20].\n\nEditing this will recompute Effective R and Max Points for this level.")]
    [SerializeField, Range(ReferenceRMin, ReferenceRMax)]
    private float referenceEndStartRatio = 10f;

    /// <summary>
    /// Derived as r^(levelBuckets - 1). Example: 200 reference buckets, 100 level buckets and
    /// Reference R 10 give 10^(99/199), about 3.15.
    /// </summary>
    [Tooltip("Effective end/start ratio over THIS level's segment count.\nThis is always <= Reference R when the level has fewer than 50 segments.\n\nEditing this will recompute the required Reference R (clamped to [1..20]) and Max Points.")]
    [SerializeField]
    private float effectiveEndStartRatioThisLevel = 1f;

    /// <summary>
    /// Same example: the level takes (r^100 - 1) / (r^200 - 1), about 0.239 of 2500, which rounds
    /// to 598 points.
    /// </summary>
    [Tooltip("Maximum progression points achievable in THIS level from distance/progression alone.\nThis is <= 2500 when the level is shorter than 50 segments.\n\nEditing this will solve for the required Effective R and Reference R (clamped) to match this cap.")]
    [SerializeField]
    private int maxProgressionPointsThisLevel;

    [Tooltip("Bonus percent of baseline score awarded for a no-crash clear.")]
    [SerializeField, Range(0f, 1f)]
    private float noCrashBonusPercent = 0.20f;

    [Tooltip("Bonus percent of baseline score awarded for a no-damage clear.")]
    [SerializeField, Range(0f, 1f)]
    private float noDamageBonusPercent = 0.30f;

    [Header("Land Prop Patches")]
    [Tooltip("Optional prop patch content profile applied to spawned land meshes after path generation.")]
    [SerializeField]
    private PropPatchContentProfile landPropPatchProfile;

    [Header("Scoring (Authoring)")]
    [Tooltip("Base score penalty applied per crash (multiplied by crash count).")]
    [SerializeField, Min(0)]
    private int baseCrashPenaltyScore = 0;

    // ===========================================
    // Debug (Read-only fields updated by OnValidate)
    // ===========================================
    [Header("Derived Ranges (for Inspector Sliders)")]
    [Tooltip("Achievable min/max Effective R (this level), given Reference R clamped to [1..20].\nCustom editor should use these as the slider bounds.")]
    [SerializeField]
    private float effectiveRRangeMin = 1f;

    /// <summary>
    /// Computed as 20^((levelBuckets - 1) / (refBuckets - 1)); for 100 of 200 buckets this is about
    /// 4.44, while the minimum stays 1.
    /// </summary>
    [SerializeField]
    private float effectiveRRangeMax = 1f;

    [Tooltip("Achievable min/max Max Points (this level), given Reference R clamped to [1..20].\nCustom editor should use these as the slider bounds.")]
    [SerializeField]
    private int maxPointsRangeMin = 0;

    /// <summary>
    /// For 100 of 200 buckets the maximum is the flat share 2500 × 0.5 = 1250 and the minimum, at
    /// Reference R 20, is about 454.
    /// </summary>
    [SerializeField]
    private int maxPointsRangeMax = 0;

    [Header("Debug (Derived Internals)")]
    [Tooltip("Bucket count for the reference ladder (50 segments).")]
    [SerializeField]
    private int referenceBucketCount = 0;

    /// <summary>
    /// Counted from maxSegments, so changing the segment slider shifts both derived ranges on the
    /// next validation.
    /// </summary>
    [Tooltip("Bucket count for the current level's segment count.")]
    [SerializeField]
    private int levelBucketCount = 0;

    /// <summary>
    /// For Reference R 10 over 200 buckets, r = 10^(1/199), about 1.0116; the last bucket then
    /// weighs 10 times the first.
    /// </summary>
    [Tooltip("Per-bucket geometric ratio (r). Weights are w(j) = r^j.")]
    [SerializeField]
    private float perBucketRatio = 1f;

    /// <summary>
    /// Shown for display only: ln(10) is about 2.303, and the Max(1, …) guard keeps it at 0 or
    /// above.
    /// </summary>
    [Tooltip("Exponential coefficient for the reference ladder. Reference R = exp(k).")]
    [SerializeField]
    private float k = 0f;

    [Header("Debug (Last Edit Tracking)")]
    [Tooltip("Which field most recently drove recomputation.\nThis lets you edit Reference R, Effective R, or Max Points and have the others update.")]
    [SerializeField]
    private Driver lastDriver = Driver.ReferenceR;

    /// <summary>
    /// These last* snapshots hold the values left by the previous validation; a field that differs
    /// from its snapshot is taken as the user's edit.
    /// </summary>
    [SerializeField]
    private float lastReferenceR = 10f;

    [SerializeField]
    private float lastEffectiveR = 1f;

    [SerializeField]
    private int lastMaxPoints = 0;

    // ===========================================
    // Score Analysis (Derived, Read-only)
    // ===========================================
    [Header("Score Analysis (Derived)")]

    [SerializeField]
    private float analysisPathLengthMeters = 0f;

    [SerializeField]
    private float analysisPerfectClearTimeSeconds = 0f;

    [SerializeField]
    private int analysisPerfectTimeBonusCapPoints = 0;

    [SerializeField]
    private int analysisExpectedEnemyScoreKillBias = 0;

    [SerializeField]
    private int analysisExpectedEnemyScoreOverspeedBias = 0;

    [SerializeField]
    private int analysisExpectedObstacleDodgeScore = 0;

    [SerializeField]
    private int analysisExpectedTotalScoreKillBias = 0;

    [SerializeField]
    private int analysisExpectedTotalScoreOverspeedBias = 0;

    [SerializeField]
    private int analysisPerfectEnemyScore = 0;

    [SerializeField]
    private int analysisPerfectObstacleScore = 0;

    [SerializeField]
    private int analysisPerfectBaselineScore = 0;

    [SerializeField]
    private int analysisPerfectNoCrashBonusScore = 0;

    [SerializeField]
    private int analysisPerfectNoDamageBonusScore = 0;

    [SerializeField]
    private int analysisPerfectTotalWithBonuses = 0;

    // ===========================================
    // Difficulty Analysis (Derived, Bounded)
    // ===========================================
    [Header("Difficulty Analysis (Derived, Bounded)")]

    [SerializeField]
    private float analysisPathScore100 = 0f;

    /// <summary>
    /// The difficulty fields below are rewritten by RecomputeDifficultyAnalysis on every
    /// validation, so inspector edits to them do not persist.
    /// </summary>
    [SerializeField]
    private float analysisEnemyUnitsRaw = 0f;

    [SerializeField]
    private float analysisEnemyScore100 = 0f;

    [SerializeField]
    private float analysisEnemySaturation = 0f;

    [SerializeField]
    private float analysisObstacleUnitsRaw = 0f;

    [SerializeField]
    private float analysisObstacleScore100 = 0f;

    [SerializeField]
    private float analysisObstacleSaturation = 0f;

    [SerializeField]
    private float analysisDifficultyScore100 = 0f;

    [SerializeField]
    private DifficultyRank analysisDifficultyRank = DifficultyRank.F;

    // Scoring model constants (authoritative):
    // CompositeDifficulty = Clamp(0.30 * PathScore100 + 0.45 * EnemyScore100 + 0.25 * ObstacleScore100, 0, 100)
    private const float PathWeight = 0.30f;
    /// <summary>
    /// The three weights sum to 1, so the composite stays within 0–100 only while each part does;
    /// the final clamp covers enemy or obstacle scores above 100.
    /// </summary>
    private const float EnemyWeight = 0.45f;
    private const float ObstacleWeight = 0.25f;

    // Path composite weights: Length=0.25, Curvature=0.50, Vertical=0.25 (sum = 1.0)
    private const float PathWLength = 0.25f;
    private const float PathWCurve = 0.50f;
    private const float PathWVert = 0.25f;

    // Cap anchors for enemy/obstacle units:
    private const float EnemyUnitsCap = 10000f;
    /// <summary>
    /// Raw units are divided by these anchors: 5000 obstacle units gives saturation 1 and score
    /// 100. The saturation is not clamped, so larger totals exceed 100 until the composite clamp.
    /// </summary>
    private const float ObstacleUnitsCap = 5000f;

    public int BandsPerSegment => bandsPerSegment;
    public float ReferenceEndStartRatio => referenceEndStartRatio;
    public float EffectiveEndStartRatioThisLevel => effectiveEndStartRatioThisLevel;
    public int MaxProgressionPointsThisLevel => maxProgressionPointsThisLevel;

    public int BaseCrashPenaltyScore => baseCrashPenaltyScore;
	
    public float NoCrashBonusPercent => noCrashBonusPercent;
    public float NoDamageBonusPercent => noDamageBonusPercent;

    public int AnalysisPerfectTotalWithBonuses => analysisPerfectTotalWithBonuses;
    public float AnalysisDifficultyScore100 => analysisDifficultyScore100;
    public DifficultyRank AnalysisDifficultyRank => analysisDifficultyRank;
    public PropPatchContentProfile LandPropPatchProfile => landPropPatchProfile;

    /// <summary>
    /// Expresses a high score as a percent of analysisPerfectTotalWithBonuses, e.g. 4500 of 6000
    /// gives 75; a non-positive score or total returns 0, and scores above the total clamp to 100.
    /// </summary>
    public float ComputeScore100FromHighScore(int highScore)
    {
        int denom = analysisPerfectTotalWithBonuses;
        if (highScore <= 0 || denom <= 0)
            return 0f;

        float score100 = (float)highScore / (float)denom * 100f;
        return Mathf.Clamp(score100, 0f, 100f);
    }

    /// <summary>
    /// Uses the same stored perfect total as the denominator, so both score views stay on one
    /// scale.
    /// </summary>
    public ScoreRank ComputeScoreRankFromHighScore(int highScore)
    {
        return ComputeScoreRank(highScore, analysisPerfectTotalWithBonuses);
    }

    /// <summary>
    /// Unity calls this after inspector edits and asset loads, so each step must leave the asset in
    /// a state the next call can compare against.
    /// </summary>
    private void OnValidate()
    {
        // 1) Clamp Reference R to slider range
        referenceEndStartRatio = Mathf.Clamp(referenceEndStartRatio, ReferenceRMin, ReferenceRMax);

        // Footprints are normalized before the difficulty pass reads obstacle entries, though that
        // pass normalizes obstacle footprints again itself.
        NormalizeSpawnEntries();

        // 2) Determine edit driver (single-field drives recompute)
        Driver driver = DetermineDriverFromChanges();

        // 3) Compute achievable bucket counts and ranges
        ComputeBucketCounts();
        // Ranges read the bucket fields, so they must follow ComputeBucketCounts; ApplyDriver
        // recounts buckets on its own as well.
        UpdateAchievableRanges();

        // 4) Recompute the other two from the driver
        ApplyDriver(driver);

        // 5) Clamp values to achievable ranges and keep them consistent
        ClampToAchievableRanges();

        // 6) Recompute derived (for display) so everything stays coherent
        perBucketRatio = ComputePerBucketRatioFromReferenceR(referenceEndStartRatio, referenceBucketCount);
        // perBucketRatio and k are recomputed from the final clamped Reference R so the displayed
        // internals match what the driver settled on.
        k = Mathf.Log(Mathf.Max(ReferenceRMin, referenceEndStartRatio));

        // 7) Store bookkeeping
        lastReferenceR = referenceEndStartRatio;
        // Storing the values after clamping means an unedited next validation finds no differences
        // and keeps the current driver instead of treating clamp results as new edits.
        lastEffectiveR = effectiveEndStartRatioThisLevel;
        lastMaxPoints = maxProgressionPointsThisLevel;
        lastDriver = driver;

        // The difficulty pass does not read the progression values, so its place after them only
        // matters for footprint normalization done earlier.
        RecomputeDifficultyAnalysis();

        // Only logs problems; it does not change any spawn entry.
        ValidateSpawnEntries();

        // This runs on every validation, so the error repeats until the stored perfect total is
        // positive; the score methods above return 0 or ScoreRank.None while it is not.
        if (analysisPerfectTotalWithBonuses <= 0)
        {
            Debug.LogError($"[ArcadeLevelData] '{name}' (ID='{levelId}') has analysisPerfectTotalWithBonuses <= 0. This must be fixed in authoring/analysis before shipping.", this);
        }
    }

    /// <summary>
    /// Runs the three list normalizers in turn; each skips a null list.
    /// </summary>
    private void NormalizeSpawnEntries()
    {
        NormalizeEnemySpawnEntries();
        NormalizeObstacleSpawnEntries();
        NormalizeAerialSpawnEntries();
    }

    private void NormalizeEnemySpawnEntries()
    {
        if (enemySpawns == null)
            return;

        for (int i = 0; i < enemySpawns.Count; i++)
        {
            // The entry is read, changed and written back, which keeps the change when the entry
            // type is a value type.
            EnemySpawnEntry e = enemySpawns[i];
            e.footprint = e.footprint.Normalized();
            enemySpawns[i] = e;
        }
    }

    private void NormalizeObstacleSpawnEntries()
    {
        if (obstacleSpawns == null)
            return;

        for (int i = 0; i < obstacleSpawns.Count; i++)
        {
            ObstacleSpawnEntry e = obstacleSpawns[i];
            e.footprint = e.footprint.Normalized();
            obstacleSpawns[i] = e;
        }
    }

    private void NormalizeAerialSpawnEntries()
    {
        if (aerialSpawns == null)
            return;

        for (int i = 0; i < aerialSpawns.Count; i++)
        {
            AerialSpawnEntry e = aerialSpawns[i];
            e.footprint = e.footprint.Normalized();
            // A negative motion band limit is raised to 0 here, so later readers see only 0 or
            // above.
            e.motionBandLimit = Mathf.Max(0, e.motionBandLimit);
            aerialSpawns[i] = e;
        }
    }

    /// <summary>
    /// Computes the canonical progression-curve controls for this level's segment count and an optional bands-per-segment override.
    ///
    /// Bucket sizing rule (floor + remainder):
    /// refBuckets = ceil((50 * bandsPerSegmentOverride) / BucketStepBands)
    /// levelBuckets = max(0, ceil((segmentCount * bandsPerSegmentOverride) / BucketStepBands))
    ///
    /// Reference ladder (fixed, used for ratio):
    /// r = exp(ln(Mathf.Max(1, ReferenceEndStartRatio)) / (refBuckets - 1))
    ///
    /// Level totals / bucket counts (correctly scales with the bucket count):
    /// T_level   = (r^levelBuckets       - 1) / (r^refBuckets       - 1), for r > 1
    ///             levelBuckets / refBuckets,                           for r == 1
    ///
    /// Derived effects:
    /// MaxProgressionPointsThisLevel = round(2500 * T_level), clamped
    /// EffectiveEndStartRatioThisLevel = r^(levelBuckets - 1)
    ///
    /// This does NOT mutate serialized authoring values.
    /// </summary>
    public ProgressionCurveData ComputeProgressionCurve(int segmentCount, int bandsPerSegmentOverride)
    {
        // Buckets are counted with the given bands per segment rather than the serialized one, so
        // callers can preview other band settings.
        int referenceBuckets = ComputeBucketCountFromSegments(ReferenceSegmentCount, bandsPerSegmentOverride);
        int levelBuckets = ComputeBucketCountFromSegments(Mathf.Max(0, segmentCount), bandsPerSegmentOverride);

        // Only the serialized Reference R is read, so for the same arguments this returns the same
        // curve that OnValidate would produce.
        float perBucketRatioThisCall = ComputePerBucketRatioFromReferenceR(referenceEndStartRatio, referenceBuckets);
        float effectiveR = ComputeRealizedR(perBucketRatioThisCall, levelBuckets);
        int maxPoints = ComputeLevelMaxPoints(perBucketRatioThisCall, referenceBuckets, levelBuckets);

        // Ranges use this call's bucket counts, not the cached fields, so they match the segment
        // count passed in.
        GetEffectiveRRange(referenceBuckets, levelBuckets, out float effectiveMin, out float effectiveMax);
        GetMaxPointsRange(referenceBuckets, levelBuckets, out int pointsMin, out int pointsMax);

        float kThisCall = Mathf.Log(Mathf.Max(ReferenceRMin, referenceEndStartRatio));

        return new ProgressionCurveData(
            referenceBuckets,
            levelBuckets,
            perBucketRatioThisCall,
            kThisCall,
            effectiveR,
            maxPoints,
            effectiveMin,
            effectiveMax,
            pointsMin,
            pointsMax
        );
    }

    // -----------------------------------------------------------------------
    // Public helpers for the 3-point Custom Editor flow
    // -----------------------------------------------------------------------

    public readonly struct ProgressionCurveData
    {
        /// <summary>
        /// An immutable snapshot of one ComputeProgressionCurve result, carrying the bucket counts,
        /// ratios, achieved values and achievable ranges together.
        /// </summary>
        public readonly int ReferenceBucketCount;
        public readonly int LevelBucketCount;

        public readonly float PerBucketRatio;
        public readonly float K;

        public readonly float EffectiveRThisLevel;
        public readonly int MaxProgressionPointsThisLevel;

        public readonly float EffectiveRRangeMin;
        public readonly float EffectiveRRangeMax;

        public readonly int MaxPointsRangeMin;
        public readonly int MaxPointsRangeMax;

        public ProgressionCurveData(
            int referenceBucketCount,
            int levelBucketCount,
            float perBucketRatio,
            float k,
            float effectiveRThisLevel,
            int maxProgressionPointsThisLevel,
            float effectiveRRangeMin,
            float effectiveRRangeMax,
            int maxPointsRangeMin,
            int maxPointsRangeMax)
        {
            ReferenceBucketCount = referenceBucketCount;
            LevelBucketCount = levelBucketCount;
            PerBucketRatio = perBucketRatio;
            K = k;
            EffectiveRThisLevel = effectiveRThisLevel;
            MaxProgressionPointsThisLevel = maxProgressionPointsThisLevel;
            EffectiveRRangeMin = effectiveRRangeMin;
            EffectiveRRangeMax = effectiveRRangeMax;
            MaxPointsRangeMin = maxPointsRangeMin;
            MaxPointsRangeMax = maxPointsRangeMax;
        }
    }

    /// <summary>
    /// Recomputes Effective R and Max Points for THIS level from Reference R.
    /// Reference R is clamped to [1..20].
    /// </summary>
    public void RecomputeFromReferenceR()
    {
        // Clamping here as well as in OnValidate keeps this method correct when a custom editor
        // calls it directly.
        referenceEndStartRatio = Mathf.Clamp(referenceEndStartRatio, ReferenceRMin, ReferenceRMax);

        ComputeBucketCounts();

        // The ratio is derived from the reference bucket count, not the level's, so a shorter
        // level keeps the same per-bucket growth and only sees a prefix of the ladder.
        float r = ComputePerBucketRatioFromReferenceR(referenceEndStartRatio, referenceBucketCount);

        // Both outputs come from the same r, which is what keeps the three controls consistent
        // after a Reference R edit.
        effectiveEndStartRatioThisLevel = ComputeRealizedR(r, levelBucketCount);
        maxProgressionPointsThisLevel = ComputeLevelMaxPoints(r, referenceBucketCount, levelBucketCount);
    }

    /// <summary>
    /// Recomputes Reference R and Max Points from this level's Effective R.
    /// Reference R is clamped to [1..20] and Max Points then recomputed.
    /// Also updates this level's Effective R to the achievable value after recompute.
    ///
    /// For levels with fewer than 50 buckets, the maximum achievable Effective R is limited by the reference ladder.
    /// </summary>
    public void RecomputeFromEffectiveRThisLevel(float desiredEffectiveR)
    {
        ComputeBucketCounts();

        // Values below 1 are raised to 1, the flat distribution.
        float rValue = Mathf.Max(1f, desiredEffectiveR);

        // With one bucket or none no ratio can be defined, so the curve falls back to flat.
        if (referenceBucketCount <= 1 || levelBucketCount <= 1)
        {
            referenceEndStartRatio = ReferenceRMin;
            RecomputeFromReferenceR();
            return;
        }

        // Given r_level = r_ref^((levelBuckets - 1) / (referenceBuckets - 1)),
        // solve r_ref = r_level^((referenceBuckets - 1) / (levelBuckets - 1)).
        float exponent = (float)(levelBucketCount - 1) / (float)(referenceBucketCount - 1);

        if (exponent <= 0f)
        {
            referenceEndStartRatio = ReferenceRMin;
            RecomputeFromReferenceR();
            return;
        }

        // Inverts r_level = r_ref^exponent. Example: desired 3.15 with 100 of 200 buckets gives
        // exponent 99/199, and 3.15^(199/99) is about 10.
        float rRef = Mathf.Pow(rValue, 1f / exponent);
        // If the desired value needs more than 20, the clamp caps it: asking for 6 on the same
        // level needs about 36.8, clamps to 20, and the recompute then leaves Effective R at about
        // 4.44.
        referenceEndStartRatio = Mathf.Clamp(rRef, ReferenceRMin, ReferenceRMax);

        RecomputeFromReferenceR();
    }

    /// <summary>
    /// Recomputes Reference R and Effective R from desired Max Points for THIS level.
    /// Desired max points is clamped to achievable range, then:
    /// - If level segments < 50: solve perBucketRatio by binary search given fixed ReferenceRMax,
    ///   and set: referenceEndStartRatio = perBucketRatio^(refBuckets - 1).
    /// - Effective R is derived after.
    /// </summary>
    public void RecomputeFromMaxPointsThisLevel(int desiredMaxPoints)
    {
        ComputeBucketCounts();

        // First clamp to the global 0–2500 range; the tighter per-level range is applied further
        // down.
        int clamped = Mathf.Clamp(desiredMaxPoints, 0, ReferenceProgressionCapPoints);

        if (referenceBucketCount <= 0 || levelBucketCount <= 0)
        {
            referenceEndStartRatio = ReferenceRMin;
            RecomputeFromReferenceR();
            return;
        }

        // A level as long as the reference ladder always earns the full 2500 whatever the ratio,
        // so the curve is reset to flat and both outputs are pinned.
        if (levelBucketCount >= referenceBucketCount)
        {
            referenceEndStartRatio = ReferenceRMin;
            RecomputeFromReferenceR();
            maxProgressionPointsThisLevel = ReferenceProgressionCapPoints;
            effectiveEndStartRatioThisLevel = referenceEndStartRatio;
            return;
        }

        // For 100 of 200 buckets this clamps the request into about 454–1250.
        GetMaxPointsRange(referenceBucketCount, levelBucketCount, out int minPoints, out int maxPoints);
        clamped = Mathf.Clamp(clamped, minPoints, maxPoints);

        // The binary search starts from the per-bucket ratio that Reference R 20 would give, so
        // its answer can never imply a Reference R above 20.
        float fixedRMax = ComputePerBucketRatioFromReferenceR(ReferenceRMax, referenceBucketCount);
        // Example: 800 points becomes the fraction 0.32 of the reference cap.
        float targetFraction = (float)clamped / ReferenceProgressionCapPoints;

        float solvedPerBucketRatio = SolvePerBucketRatioForMaxFraction(targetFraction, referenceBucketCount, levelBucketCount, fixedRMax);

        // Converts the solved per-bucket ratio back to the end/start ratio; 0.32 of a 100-of-200
        // level lands at a Reference R of roughly 4.5.
        float rRef = Mathf.Pow(solvedPerBucketRatio, referenceBucketCount - 1);
        referenceEndStartRatio = Mathf.Clamp(rRef, ReferenceRMin, ReferenceRMax);

        // Max Points is recomputed from the clamped Reference R, so after rounding it can differ
        // by a point or so from the requested value.
        RecomputeFromReferenceR();
    }

    /// <summary>
    /// Achievable ranges given the current bucket counts.
    /// Useful for custom editors that want explicit min/max to display.
    /// </summary>
    public void GetEffectiveRRange(out float min, out float max)
    {
        GetEffectiveRRange(referenceBucketCount, levelBucketCount, out min, out max);
    }

    /// <summary>
    /// Achievable Max Points range given the current bucket counts.
    /// Useful for custom editors that want explicit min/max to display.
    /// </summary>
    public void GetMaxPointsRange(out int min, out int max)
    {
        GetMaxPointsRange(referenceBucketCount, levelBucketCount, out min, out max);
    }

    // -----------------------------------------------------------------------
    // Internal: deterministic driver + recomputation
    // -----------------------------------------------------------------------

    private Driver DetermineDriverFromChanges()
    {
        // Floats are compared with Mathf.Approximately so small float drift on reload does not
        // count as an edit; the integer points field is compared exactly.
        bool referenceChanged = !Mathf.Approximately(referenceEndStartRatio, lastReferenceR);
        bool effectiveChanged = !Mathf.Approximately(effectiveEndStartRatioThisLevel, lastEffectiveR);
        bool pointsChanged = (maxProgressionPointsThisLevel != lastMaxPoints);

        // Exactly one changed field picks the driver; none or several keep the previous one.
        int changedCount = 0;
        if (referenceChanged) changedCount++;
        if (effectiveChanged) changedCount++;
        if (pointsChanged) changedCount++;

        // If nothing changed (inspector reload, script recompile, etc), keep the last driver.
        if (changedCount == 0)
            return lastDriver;

        // If multiple changed simultaneously (rare), keep the last driver.
        // This avoids spiraling inspector updates.
        if (changedCount > 1)
            return lastDriver;

        // When several fields could apply this order is never reached, because only a single
        // change gets here.
        if (referenceChanged) return Driver.ReferenceR;
        if (effectiveChanged) return Driver.EffectiveRThisLevel;
        return Driver.MaxPointsThisLevel;
    }

    private void ApplyDriver(Driver driver)
    {
        // Each branch rewrites both non-driver fields, and ClampToAchievableRanges runs after this
        // in OnValidate.
        if (driver == Driver.ReferenceR)
        {
            RecomputeFromReferenceR();
            return;
        }

        if (driver == Driver.EffectiveRThisLevel)
        {
            RecomputeFromEffectiveRThisLevel(effectiveEndStartRatioThisLevel);
            return;
        }

        RecomputeFromMaxPointsThisLevel(maxProgressionPointsThisLevel);
    }

    private void UpdateAchievableRanges()
    {
        // These fields only mirror the ranges for a custom editor's slider bounds; the recompute
        // methods work the ranges out again themselves.
        GetEffectiveRRange(referenceBucketCount, levelBucketCount, out float effMin, out float effMax);
        effectiveRRangeMin = effMin;
        effectiveRRangeMax = effMax;

        GetMaxPointsRange(referenceBucketCount, levelBucketCount, out int ptsMin, out int ptsMax);
        maxPointsRangeMin = ptsMin;
        maxPointsRangeMax = ptsMax;
    }

    private void GetEffectiveRRange(int referenceBuckets, int levelBuckets, out float min, out float max)
    {
        // The minimum is always 1, reached when Reference R is 1.
        min = ReferenceRMin;

        if (referenceBuckets <= 1 || levelBuckets <= 1)
        {
            max = ReferenceRMin;
            return;
        }

        float exponent = (float)(levelBuckets - 1) / (float)(referenceBuckets - 1);
        // Raising the largest Reference R to the bucket-count exponent gives the steepest ratio a
        // prefix of the ladder can reach; a full-length level gets 20 itself.
        max = Mathf.Pow(ReferenceRMax, Mathf.Max(0f, exponent));

        if (max < ReferenceRMin)
            max = ReferenceRMin;
    }

    private void GetMaxPointsRange(int referenceBuckets, int levelBuckets, out int min, out int max)
    {
        if (referenceBuckets <= 0 || levelBuckets <= 0)
        {
            min = 0;
            max = 0;
            return;
        }

        if (levelBuckets >= referenceBuckets)
        {
            min = ReferenceProgressionCapPoints;
            max = ReferenceProgressionCapPoints;
            return;
        }

        // Upper bound: flat distribution (Reference R = 1) gives levelBuckets / referenceBuckets of the cap.
        float prefix = (float)levelBuckets / (float)referenceBuckets;
        // Uses the exact flat share rather than ComputeLevelMaxPoints, giving the same rounding as
        // that method's flat branch.
        max = Mathf.Clamp(Mathf.RoundToInt(ReferenceProgressionCapPoints * prefix), 0, ReferenceProgressionCapPoints);

        // Lower bound: the steepest reference ladder (Reference R = 20) backloads the most points beyond this level.
        float rMaxFixed = ComputePerBucketRatioFromReferenceR(ReferenceRMax, referenceBuckets);
        // Points fall as the ratio rises because a steeper ladder pushes more weight past the
        // level's end, so the steepest ratio gives the lower bound.
        min = ComputeLevelMaxPoints(rMaxFixed, referenceBuckets, levelBuckets);
    }

    private void ClampToAchievableRanges()
    {
        // These clamps run after the driver already produced consistent values, so they only
        // matter when rounding or bounds push a value just outside its range.
        GetEffectiveRRange(referenceBucketCount, levelBucketCount, out float effMin, out float effMax);
        effectiveEndStartRatioThisLevel = Mathf.Clamp(effectiveEndStartRatioThisLevel, effMin, effMax);

        GetMaxPointsRange(referenceBucketCount, levelBucketCount, out int ptsMin, out int ptsMax);
        maxProgressionPointsThisLevel = Mathf.Clamp(maxProgressionPointsThisLevel, ptsMin, ptsMax);

        referenceEndStartRatio = Mathf.Clamp(referenceEndStartRatio, ReferenceRMin, ReferenceRMax);
    }

    private void ComputeBucketCounts()
    {
        // The reference count uses the same bandsPerSegment as the level, so changing it scales
        // both counts together.
        referenceBucketCount = ComputeBucketCountFromSegments(ReferenceSegmentCount, bandsPerSegment);
        levelBucketCount = ComputeBucketCountFromSegments(Mathf.Max(0, maxSegments), bandsPerSegment);
    }

    private int ComputeBucketCountFromSegments(int segmentCount, int bandsPerSegmentOverride)
    {
        // Negative segments count as 0 and bands below 1 count as 1, so a non-positive total
        // returns 0 buckets.
        int s = Mathf.Max(0, segmentCount);
        int b = Mathf.Max(1, bandsPerSegmentOverride);

        int totalBands = s * b;
        if (totalBands <= 0)
            return 0;

        // ceil(totalBands / BucketStepBands)
        int buckets = totalBands / BucketStepBands;
        // Integer division rounds down, so a remainder adds one bucket: 7 segments × 3 bands = 21
        // bands gives 4 + 1 = 5 buckets.
        if ((totalBands % BucketStepBands) != 0)
            buckets += 1;

        return buckets;
    }

    // ---------------------------------------------------------------------
    // Spawn validation helpers
    // ---------------------------------------------------------------------

    private void ValidateSpawnEntries()
    {
        // Entries with no archetype are skipped silently; only archetypes whose ModelName is null,
        // empty or whitespace are reported.
        if (enemySpawns != null)
        {
            foreach (EnemySpawnEntry entry in enemySpawns)
            {
                EnemyArchetypeData archetype = entry.archetype;
                if (archetype == null)
                    continue;

                if (!string.IsNullOrWhiteSpace(archetype.ModelName))
                    continue;

                Debug.LogError($"[ArcadeLevelData] '{name}' (ID='{levelId}') references an enemy archetype with no ModelName.", this);
            }
        }

        // Aerial checks still run on this early path, so they are reached whether or not obstacles
        // exist.
        if (obstacleSpawns == null || obstacleSpawns.Count == 0)
        {
            ValidateAerialSpawnEntries();
            return;
        }

        foreach (ObstacleSpawnEntry entry in obstacleSpawns)
        {
            // The same resolution as the difficulty pass is used, so an entry that only sets a
            // prefab is checked through that prefab's data.
            ArcadeObstacleData obstacleData = ResolveObstacleData(entry);

            if (obstacleData == null)
                continue;

            string obstacleId = obstacleData.ObstacleId;

            if (!string.IsNullOrWhiteSpace(obstacleId))
                continue;

            Debug.LogError($"[ArcadeLevelData] '{name}' (ID='{levelId}') has an obstacle entry with a missing ObstacleId.", this);
        }

        ValidateAerialSpawnEntries();
    }

    private void ValidateAerialSpawnEntries()
    {
        if (aerialSpawns == null)
            return;

        foreach (AerialSpawnEntry entry in aerialSpawns)
        {
            // Unity's object truth test skips entries whose prefab is unassigned or destroyed.
            if (!entry.aerialPrefab)
                continue;

            // Only a missing health component is reported, and only as a warning.
            if (entry.aerialPrefab.TestHealthComponent)
                continue;

            Debug.LogWarning($"[ArcadeLevelData] '{name}' (ID='{levelId}') references aerial carrier prefab '{entry.aerialPrefab.name}' without a TestHealthComponent assigned on its AerialAdCarrier.", this);
        }
    }

    private float ComputePerBucketRatioFromReferenceR(float referenceRValue, int refBucketCount)
    {
        // A ladder of one bucket or none has no span to grow across, so it is flat.
        if (refBucketCount <= 1)
            return 1f;

        float rValue = Mathf.Max(ReferenceRMin, referenceRValue);
        // The exponent is 1/(buckets - 1), so bucket 0 weighs 1 and the last bucket weighs exactly
        // the given ratio.
        float exponent = 1f / (refBucketCount - 1);
        return Mathf.Pow(rValue, exponent);
    }

    private float ComputeRealizedR(float rValue, int levelBuckets)
    {
        // With a single bucket the end and start are the same bucket, so the ratio is 1.
        if (levelBuckets <= 1)
            return 1f;

        float clampedR = Mathf.Max(ReferenceRMin, rValue);
        // Example: r about 1.0116 over 100 buckets gives r^99, about 3.15.
        return Mathf.Pow(clampedR, levelBuckets - 1);
    }

    /// <summary>
    /// Computes the level's max progression points as a bucket-mass integral:
    /// Max Points This Level = round(2500 * T_level), where
    /// T_level = (r^levelBuckets - 1) / (r^referenceBuckets - 1).
    ///
    /// This allows the bucket count to scale the max points naturally.
    /// </summary>
    private int ComputeLevelMaxPoints(float rValue, int referenceBuckets, int levelBuckets)
    {
        // Zero buckets on either side give no points rather than a division by zero.
        if (referenceBuckets <= 0 || levelBuckets <= 0)
            return 0;

        double r = System.Math.Max((double)ReferenceRMin, (double)rValue);

        double levelMass;
        double refMass;

        // Ratios within 1e-6 of 1 would make both masses near zero, so they take the exact flat
        // share; a Reference R such as 1.0001 over 200 buckets gives r - 1 below this threshold.
        if (System.Math.Abs(r - ReferenceRMin) <= 1e-6)
        {
            // Flat distribution: fraction is levelBuckets / referenceBuckets
            double fraction = (double)levelBuckets / (double)referenceBuckets;
            int rounded = Mathf.RoundToInt((float)(ReferenceProgressionCapPoints * fraction));
            return Mathf.Clamp(rounded, 0, ReferenceProgressionCapPoints);
        }

        // These are the geometric sums up to the common factor 1/(r - 1), which cancels in the
        // ratio; double keeps r^200 and the subtraction of 1 precise.
        levelMass = System.Math.Pow(r, levelBuckets) - ReferenceRMin;
        refMass = System.Math.Pow(r, referenceBuckets) - ReferenceRMin;

        // For r above 1 the reference mass is positive, so this only guards rounding at the edge.
        if (refMass <= 0.0)
            return 0;

        double fractionValue = levelMass / refMass;
        int rounded2 = Mathf.RoundToInt((float)(ReferenceProgressionCapPoints * fractionValue));
        return Mathf.Clamp(rounded2, 0, ReferenceProgressionCapPoints);
    }

    private float SolvePerBucketRatioForMaxFraction(float targetFraction, int referenceBuckets, int levelBuckets, float rMax)
    {
        // The flat share is the most a shorter level can get, because any ratio above 1 moves
        // weight later.
        float fraction = Mathf.Clamp01(targetFraction);
        float minFraction = referenceBuckets > 0 ? (float)levelBuckets / referenceBuckets : 0f;

        // A target at or above the flat share is met by a flat curve, so the search is skipped and
        // 1 is returned.
        if (fraction >= minFraction - 1e-6f)
            return ReferenceRMin;

        float lo = ReferenceRMin;
        // The 1e-6 floor keeps the bracket from collapsing to a single point.
        float hi = Mathf.Max(ReferenceRMin + 1e-6f, rMax);

        // The level fraction falls as the ratio grows (hi is the "max possible ratio").
        // (No assert needed at runtime; tooltip/validation explains the range.)
        for (int i = 0; i < 48; i++)
        {
            // Each of the 48 steps halves the bracket, which is well below float resolution for
            // ratios this close to 1.
            float mid = 0.5f * (lo + hi);
            float fMid = ComputeMaxFraction(mid, referenceBuckets, levelBuckets);

            // Too much of the cap still lands in the level, so the ratio must rise: the lower end
            // moves up.
            if (fMid > fraction)
                lo = mid;
            else
                hi = mid;
        }

        // The midpoint of the final bracket is returned; RecomputeFromMaxPointsThisLevel then
        // turns it back into a Reference R.
        return 0.5f * (lo + hi);
    }

    /// <summary>
    /// Returns the same fraction as ComputeLevelMaxPoints before scaling and rounding, so the
    /// search targets the exact quantity that later becomes points.
    /// </summary>
    private float ComputeMaxFraction(float rValue, int referenceBuckets, int levelBuckets)
    {
        double r = System.Math.Max((double)ReferenceRMin, (double)rValue);

        if (System.Math.Abs(r - ReferenceRMin) <= 1e-6)
        {
            // Prefix-sum ratio: levelBuckets / referenceBuckets
            if (referenceBuckets <= 0)
                return 0f;

            return (float)((double)levelBuckets / (double)referenceBuckets);
        }

        double levelMass = System.Math.Pow(r, levelBuckets) - ReferenceRMin;
        double refMass = System.Math.Pow(r, referenceBuckets) - ReferenceRMin;

        if (refMass <= 0.0)
            return 0f;

        return (float)(levelMass / refMass);
    }

    // -----------------------------------------------------------------------
    // Difficulty Analysis Recompute
    // -----------------------------------------------------------------------

    public static DifficultyRank ComputeRankFromScore(float score100)
    {
        // Inputs outside 0–100 clamp first, so negative scores map to F and anything above 100 to
        // SSS.
        float score = Mathf.Clamp(score100, 0f, 100f);

        // F: 0-19.999, E: 20-29.999, D: 30-39.999, C: 40-54.999, B: 55-69.999, A: 70-79.999, S: 80-89.999, SS: 90-94.999, SSS: 95-100
        return score switch
        {
            < 20f => DifficultyRank.F,
            < 30f => DifficultyRank.E,
            < 40f => DifficultyRank.D,
            < 55f => DifficultyRank.C,
            < 70f => DifficultyRank.B,
            < 80f => DifficultyRank.A,
            < 90f => DifficultyRank.S,
            < 95f => DifficultyRank.SS,
            // >= 95f
            _ => DifficultyRank.SSS
        };
    }

    public static ScoreRank ComputeScoreRank(int highScore, int perfectTotal)
    {
        if (highScore <= 0 || perfectTotal <= 0)
            return ScoreRank.None;

        // Example: 3000 of a 10000 perfect total gives 30.
        float score100 = (float)highScore / perfectTotal * 100f;

        // Rank steps evenly up to 50% of the perfect total, where rank 5 is reached.
        float normalized = Mathf.Clamp01(score100 / 50f);
        // The 0–50 percent range maps onto 0–4 in whole steps; 30 percent gives floor(2.4) = 2.
        // The 0.0001 nudge stops a value like 3.9999 from rounding down at a step boundary.
        int scaled = Mathf.FloorToInt(normalized * 4f + 0.0001f);

        // Ranks run 1–5: below 12.5 percent gives 1, 30 percent gives 3, and 50 percent or more
        // gives 5.
        int rank = 1 + scaled;

        rank = Mathf.Clamp(rank, 1, 5);
        return (ScoreRank)rank;
    }

    /// <summary>
    /// Estimates how many spawns an entry yields by scaling candidate bands by the chance, then
    /// taking the smallest of the spacing, per-segment, per-band and total caps.
    /// </summary>
    private float ComputeExpectedCount(MinMaxFloat spawnProgress, float chancePerPoint, int minSegmentSpacing, int maxSpawnPerSegment, int minBandSpacing, int maxPerBand, int maxCount)
    {
        if (maxCount <= 0)
            return 0f;

        int segments = Mathf.Max(0, maxSegments);
        int bands = Mathf.Max(1, bandsPerSegment);
        int totalBands = segments * bands;

        // Progress is a 0–1 fraction of the level; a reversed range is swapped rather than
        // rejected.
        float start = Mathf.Clamp01(spawnProgress.min);
        float end = Mathf.Clamp01(spawnProgress.max);

        if (end < start)
        {
            float tmp = start;
            start = end;
            end = tmp;
        }

        float span = Mathf.Clamp01(end - start);

        // Both counts are at least 1, so an empty range still yields one candidate segment and
        // band.
        int segmentsInRange = Mathf.Max(1, Mathf.RoundToInt(segments * span));
        int bandsInRange = Mathf.Max(1, Mathf.RoundToInt(totalBands * span));

        float effectiveChance = Mathf.Clamp01(chancePerPoint);

        // Example: 50 segments at 20 bands with range 0.2–0.6 gives 400 bands, and a 0.05 chance
        // keeps 20 candidates.
        float expectedCandidatesKept = bandsInRange * effectiveChance;

        int spacingSegment = Mathf.Max(0, minSegmentSpacing);
        int spacingBand = Mathf.Max(0, minBandSpacing);

        // A spacing of n allows one spawn every n + 1 units; a segment spacing of 1 over 20
        // segments caps at ceil(20/2) = 10.
        float maxBySpacingSegment = Mathf.Ceil(segmentsInRange / (float)(spacingSegment + 1));
        float maxBySpacingBand = Mathf.Ceil(bandsInRange / (float)(spacingBand + 1));
        float spacingCap = Mathf.Min(maxBySpacingSegment, maxBySpacingBand);

        // A per-segment or per-band limit of 0 or less means no limit from that rule.
        float segmentCap = maxSpawnPerSegment > 0
            ? (float)maxSpawnPerSegment * segmentsInRange
            : float.PositiveInfinity;

        float bandCap = maxPerBand > 0
            ? (float)maxPerBand * bandsInRange
            : float.PositiveInfinity;

        // Same example with maxCount 8: min(20, 10, 8) gives 8 expected spawns.
        float caps = Mathf.Max(0, maxCount);

        float expected = expectedCandidatesKept;
        expected = Mathf.Min(expected, spacingCap);
        expected = Mathf.Min(expected, segmentCap);
        expected = Mathf.Min(expected, bandCap);
        expected = Mathf.Min(expected, caps);

        if (expected < 0f)
            expected = 0f;

        return expected;
    }

    /// <summary>
    /// Rates how concentrated a spawn range is: a narrower range over the same level gives a larger
    /// factor, never below 1.
    /// </summary>
    private float ComputeBurstiness(MinMaxFloat spawnProgress)
    {
        int totalSegments = Mathf.Max(1, maxSegments);

        float start = Mathf.Clamp01(spawnProgress.min);
        float end = Mathf.Clamp01(spawnProgress.max);

        if (end < start)
        {
            float tmp = start;
            start = end;
            end = tmp;
        }

        float span = Mathf.Clamp01(end - start);
        int segments = Mathf.Max(1, Mathf.RoundToInt(totalSegments * span));

        // Example: 50 segments with a 0.4 range gives 20 segments and sqrt(50/20), about 1.58; a
        // full range gives 1.
        float burst = Mathf.Sqrt((float)totalSegments / segments);
        if (burst < 1f)
            burst = 1f;

        return burst;
    }

    /// <summary>
    /// Adds rating × size × repetition × burst for each spawn entry, then adds boss-wave totals
    /// only for boss arena levels.
    /// </summary>
    private float ComputeEnemyUnitsRaw()
    {
        float units = 0f;

        if (enemySpawns != null)
        {
            foreach (EnemySpawnEntry entry in enemySpawns)
            {
                EnemyArchetypeData archetype = entry.archetype;
                if (archetype == null)
                    continue;

                float expected = ComputeExpectedCount(
                    entry.spawnProgress,
                    entry.spawnChancePerPoint,
                    entry.minSegmentSpacing,
                    entry.maxSpawnPerSegment,
                    entry.minBandSpacing,
                    entry.maxPerBand,
                    entry.maxCount);

                if (expected <= 0f)
                    continue;

                float burst = ComputeBurstiness(entry.spawnProgress);

                float sizeMultiplier = 1f;
                // Elite counts 2.5 and Boss 6 times a regular enemy's weight.
                switch (archetype.EnemyClass)
                {
                    case EnemyClass.Elite:
                        sizeMultiplier = 2.5f;
                        break;
                    case EnemyClass.Boss:
                        sizeMultiplier = 6f;
                        break;
                    default:
                        sizeMultiplier = 1f;
                        break;
                }

                // Regular enemies scale linearly with expected count, elites with its square root,
                // and bosses not at all, so many elites add less than many regular enemies of the
                // same rating.
                float repetitionDamping;
                switch (archetype.EnemyClass)
                {
                    case EnemyClass.Elite:
                        repetitionDamping = 1f + Mathf.Sqrt(expected);
                        break;
                    case EnemyClass.Boss:
                        repetitionDamping = 1f;
                        break;
                    default:
                        repetitionDamping = expected;
                        break;
                }

                int difficultyRating = Mathf.Max(0, archetype.DifficultyRating);

                // Example: a regular enemy with rating 3, 8 expected spawns and burst 1.58 adds
                // about 37.9 units.
                float term = difficultyRating * sizeMultiplier * repetitionDamping * burst;
                units += term;
            }
        }

        // Boss waves are boss-only (EndMode == BossArena) and use authored wave totals.
        if (endMode != LevelEndMode.BossArena || bossWaves == null)
            return units;

        // Each wave spawn adds rating × 6 × count, with no burst factor.
        foreach (ArenaBossWave wave in bossWaves)
        {
            if (wave.spawns == null)
                continue;

            foreach (ArenaBossSpawn spawn in wave.spawns)
            {
                if (spawn.archetype == null)
                    continue;

                if (spawn.count <= 0)
                    continue;

                int rating = Mathf.Max(0, spawn.archetype.DifficultyRating);

                // Boss waves are deterministic and high impact; burstiness is baked into the repetition model (N * count).
                units += rating * 6f * spawn.count;
            }
        }

        return units;
    }

    /// <summary>
    /// Prefers the entry's own data; when that is missing it falls back to the data on the entry's
    /// prefab, and returns null if neither is set.
    /// </summary>
    private static ArcadeObstacleData ResolveObstacleData(ObstacleSpawnEntry entry)
    {
        ArcadeObstacleData data = entry.obstacleData;
        // When the entry has data but no prefab this picks the data's prefab, but the result is
        // only read when the entry has no data.
        ObstacleBehaviour prefab = entry.obstaclePrefab != null ? entry.obstaclePrefab : data != null ? data.ObstaclePrefab : null;

        if (data == null && prefab != null)
            data = prefab.ObstacleData;

        return data;
    }

    /// <summary>
    /// Adds authored difficulty × footprint area × expected count × burst for each obstacle entry
    /// that resolves to data.
    /// </summary>
    private float ComputeObstacleUnitsRaw()
    {
        if (obstacleSpawns == null || obstacleSpawns.Count == 0)
            return 0f;

        float units = 0f;

        foreach (ObstacleSpawnEntry entry in obstacleSpawns)
        {
            ObstacleSpawnEntry resolvedEntry = entry;
            ArcadeObstacleData obstacle = ResolveObstacleData(resolvedEntry);

            if (obstacle == null)
                continue;

            float expected = ComputeExpectedCount(
                resolvedEntry.spawnProgress,
                resolvedEntry.spawnChancePerPoint,
                resolvedEntry.minSegmentSpacing,
                resolvedEntry.maxSpawnPerSegment,
                resolvedEntry.minBandSpacing,
                resolvedEntry.maxPerBand,
                resolvedEntry.maxCount);

            if (expected <= 0f)
                continue;

            float burst = ComputeBurstiness(resolvedEntry.spawnProgress);

            // The footprint is normalized again here, so the result does not depend on an earlier
            // normalize pass.
            CellFootprint normalizedFootprint = resolvedEntry.footprint.Normalized();
            // The footprint size is squared as an area, with a floor of 1, so a size 3 footprint
            // weighs 9 and smaller ones never reduce the term.
            float sizeMultiplier = Mathf.Max(1f, normalizedFootprint.Size * normalizedFootprint.Size);

            float authoredObstacleDifficulty = Mathf.Max(0f, obstacle.BaseDifficultyAtUnitScale);
            // Example: difficulty 10, size 2, 5 expected spawns and burst 1 give 10 × 4 × 5 = 200
            // units.
            float term = authoredObstacleDifficulty * sizeMultiplier * expected * burst;
            units += term;
        }

        return units;
    }

    private void RecomputeDifficultyAnalysis()
    {
        // Path score (0..100)
        float segN = Mathf.Clamp01(Mathf.Max(0, maxSegments) / (float)ReferenceSegmentCount);
        // Segment length counts as a fraction of the 50-segment reference, so a level with 25
        // segments adds 0.125 to the weighted sum.
        float curveChanceP = Mathf.Clamp01(curveChance);
        float verticalP = Mathf.Clamp01(curveChance * verticalCurveChance);

        // Default values give 0.25 × 1 + 0.5 × 0.35 + 0.25 × 0.0875 ≈ 0.447, a path score of about
        // 44.7.
        float pathScore01 = PathWLength * segN + PathWCurve * curveChanceP + PathWVert * verticalP;
        analysisPathScore100 = 100f * Mathf.Clamp01(pathScore01);

        // Enemy/obstacle scores as a fraction of their cap anchors
        analysisEnemyUnitsRaw = ComputeEnemyUnitsRaw();
        // 2500 enemy units is a saturation of 0.25 and an enemy score of 25.
        analysisEnemySaturation = analysisEnemyUnitsRaw / EnemyUnitsCap;
        analysisEnemyScore100 = 100f * analysisEnemySaturation;

        analysisObstacleUnitsRaw = ComputeObstacleUnitsRaw();
        analysisObstacleSaturation = analysisObstacleUnitsRaw / ObstacleUnitsCap;
        analysisObstacleScore100 = 100f * analysisObstacleSaturation;

        // Composite (0..100)
        float compositeScore100 = PathWeight * analysisPathScore100 + EnemyWeight * analysisEnemyScore100 + ObstacleWeight * analysisObstacleScore100;
        // With a path score of 44.7, an enemy score of 25 and an obstacle score of 4, the
        // composite is 13.41 + 11.25 + 1 = 25.66, which ranks E.
        analysisDifficultyScore100 = Mathf.Clamp(compositeScore100, 0f, 100f);

        analysisDifficultyRank = ComputeRankFromScore(analysisDifficultyScore100);
    }

    /// <summary>
    /// Identifies which progression control last drove a recompute; it is serialized in lastDriver
    /// so the choice survives reloads.
    /// </summary>
    private enum Driver
    {
        ReferenceR,
        EffectiveRThisLevel,
        MaxPointsThisLevel
    }

    [Header("Enemy Spawns")]
    public List<EnemySpawnEntry> enemySpawns = new(32);

    [Header("Obstacle Spawns")]
    public List<ObstacleSpawnEntry> obstacleSpawns = new(32);

    /// <summary>
    /// FormerlySerializedAs keeps data stored under the old field name when assets load.
    /// </summary>
    [Header("Aerial Spawns")]
    [FormerlySerializedAs("airshipSpawns")]
    public List<AerialSpawnEntry> aerialSpawns = new(16);

    /// <summary>
    /// Besides choosing the ending, BossArena is the only mode in which bossWaves add to enemy
    /// difficulty units.
    /// </summary>
    [Header("End Encounter")]
    public LevelEndMode endMode = LevelEndMode.TubeCapTrigger;
    public EndWinCondition winCondition = EndWinCondition.ReachLevelCap;

    [Header("End Encounter - Tube Cap")]
    public LevelCapTrigger levelCapPrefab;
    [Min(0f)]
    public float capForwardOffsetMeters = 0f;

    [Header("End Encounter - Boss Arena")]
    public LevelCapTrigger bossArenaEntryCapPrefab;
    public BossArenaManager bossArenaPrefab;
    public bool preloadArena = true;
    [Min(0f)]
    public float arenaForwardOffsetMeters = 0f;
    public Vector3 arenaLocalOffset = Vector3.zero;
    public Vector3 arenaLocalEulerOffset = Vector3.zero;

    /// <summary>
    /// Waves are counted in difficulty only when endMode is BossArena; entries with no spawn list,
    /// no archetype or a count of 0 or less add nothing.
    /// </summary>
    [Header("Boss Waves (Boss-only)")]
    public List<ArenaBossWave> bossWaves = new(4);
}
