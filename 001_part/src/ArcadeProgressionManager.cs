/*
 * Tracks the score for one arcade level. It divides the level into segments and bands, derives
 * expected and perfect score previews from the level's spawn tables, adds up live score from
 * gameplay events, and fills the end-of-level panel and the save data. Initialise first resolves
 * the path tracker and refreshes the progression curve, then rebuilds the previews; the previews
 * read the curve's maximum progression points and the resolved segment count, so that order
 * matters. During a run the Register methods feed running totals and also per-archetype summary
 * records, kept in three dictionaries keyed by model name, boss id and obstacle id.
 * FinalizeRunScore fixes the time and clean-run bonuses into currentFinalScore, which
 * UpdateGameoverScore then ranks, displays and writes to the progress save.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

/// <summary>
/// Arcade level progression and scoring authority for the current run.
/// Stores persistent category totals, score-preview values, runtime score state,
/// and end-of-level presentation data.
/// 
/// Important:
/// - This manager does not guarantee world/content arrays before all systems build.
/// - Arcade bootstrap should call ArcadeSceneManager.BuildLevelWorld()
///   before calling ProgressionManager.Initialise().
/// - For editor-only validation before Initialise(), it will fall back to estimating
///   segment count from level data if runtime spawned content is unavailable.
/// </summary>
[DisallowMultipleComponent]
public sealed class ArcadeProgressionManager : MonoBehaviour
{
   #region content

    #region inspector fields

    /// <summary>
    /// Supplies LevelData, segment counts, path length and the player. When unassigned, every
    /// derivation uses defaults: the override or 50 segments, zero path length, and no level data.
    /// </summary>
    [Header("Dependencies")]
    [Tooltip("Source of runtime references (player, path builder, level data). Used to resolve segment count for this level and for future runtime scoring integration.")]
    [SerializeField] private ArcadeSceneManager arcadeSceneManager;
    /// <summary>
    /// Resolved in Initialise only when left empty: first the player's tracker from the scene
    /// manager, then any PathSegmentTracker in the scene. While it stays null, Update skips the
    /// progress bar.
    /// </summary>
    [SerializeField]
   [Tooltip("Optional explicit provider. If null, ProgressionManager will try to find one via ArcadeSceneManager.")] 
   private PathSegmentTracker pathProgressProvider;

	/// <summary>
	/// Only values above zero take effect; zero leaves the segment count to the scene manager and
	/// level data.
	/// </summary>
	[Header("Level Sizing")]
	[Tooltip("If > 0, overrides the level's generated segment/tube count.\nUse this while level-data plumbing is in flux.")]
	[SerializeField, Min(0)] private int segmentCountOverride = 0;

	// Cached per-level derived sizing values

	[Header("Derived Ranges (Runtime)")]
	[SerializeField] private float runtimeEffectiveRRangeMin = 1f;
	/// <summary>
	/// The runtime fields here are rewritten by RefreshRuntimeProgressionData on every refresh,
	/// including OnValidate, so values typed in the inspector do not last. Without level data the
	/// ratios reset to 1 and the counts and points to 0.
	/// </summary>
	[SerializeField] private float runtimeEffectiveRRangeMax = 1f;

	[SerializeField] private float runtimePerBucketRatio = 1f;
	[SerializeField] private float runtimeEffectiveRThisLevel = 1f;
	[SerializeField] private float runtimeReferenceR = 1f;
   #endregion
   
   #region runtime UI

   /// <summary>
   /// The mobile canvas group is hidden and made non-interactive when the game-over panel opens.
   /// Update refreshes the timer, score and progress labels each frame; Initialise sets the level
   /// id and name once.
   /// </summary>
   [Header("Runtime UI")] 
   [SerializeField]
   private CanvasGroup mobileCanvasGroup;
   [SerializeField] 
   private TMP_Text timerLabel;
	[SerializeField]
	private TMP_Text scoreLabel;
	[SerializeField]
	private Slider pathProgressSlider;
	[SerializeField]
	private TMP_Text pathProgressLabel;
	[FormerlySerializedAs("levelIDText")] [SerializeField]
	private TMP_Text levelIdText;
	[SerializeField]
	private TMP_Text levelNameText;
	
	#endregion
	#region scoring previews

	/// <summary>
	/// Recomputed by UpdateScoringPreviews on every validate or refresh. These are outputs to
	/// inspect, not inputs to tune.
	/// </summary>
	[Header("Score Preview (Path / Time)")]
	[SerializeField] private float pathLengthMeters;
	[SerializeField] private float perfectClearTimeSeconds;
	[SerializeField] private int perfectTimeBonusCapPoints;
	
	[Header("Score Preview (Expected)")]
	[SerializeField] private int expectedEnemyScoreKillBias;
	[SerializeField] private int expectedEnemyScoreOverspeedBias;
	[SerializeField] private int expectedObstacleDodgeScore;
	[SerializeField] private int expectedTotalScoreKillBias;
	[SerializeField] private int expectedTotalScoreOverspeedBias;
	
	[Header("Score Preview (Perfect)")]
	[SerializeField] private int perfectEnemyScore;
	[SerializeField] private int perfectObstacleScore;
	[SerializeField] private int perfectBaselineScore;
	[SerializeField] private int perfectNoCrashBonusScore;
	[SerializeField] private int perfectNoDamageBonusScore;
	[SerializeField] private int perfectTotalWithBonuses;

	#endregion
	
	#region to-be score

	/// <summary>
	/// Zeroed by ResetRunState and changed only through the Register methods and FinalizeRunScore.
	/// currentFinalScore holds the last finalised total.
	/// </summary>
	[Header("Runtime Scoring (Accumulated)")]
	[SerializeField] private int currentKillScore;
	[SerializeField] private int currentOverspeedScore;
	[SerializeField] private int currentDodgeScore;
	[SerializeField] private int currentProgressionScore;
	[SerializeField] private int currentTimeBonusScore;
	[SerializeField] private int currentCrashPenaltyScore;
	[SerializeField] private float currentCrashTimePenalty;
	[SerializeField] private int currentNoCrashBonusScore;
	[SerializeField] private int currentNoDamageBonusScore;
	[SerializeField] private int currentFinalScore;
	[SerializeField] private float runElapsedTime;
	[SerializeField] private int crashCount;
	[SerializeField] private bool tookDamage;

    #endregion

   #region  score panel

   [Header("Score Panel (Gameover)")]
   [SerializeField] private Transform gameOverPanel;
   [SerializeField] private Image scoreRankImage;
   [SerializeField] private Image stageRankImage;
   [Tooltip("Progress bar base fill (gold). FillAmount is driven by score-to-5-stars.")]
   [SerializeField] private Image scoreToFiveStarsBaseFillImage;
   [Tooltip("Progress bar sheen overlay. FillAmount matches base; alpha equals fillAmount.")]
   [SerializeField] private Image scoreToFiveStarsSheenFillImage;
   [Tooltip("6 images representing the 6 score ranks (index 0..5). Images above current rank are greyed out (alpha reduced).")]
   [SerializeField] private Image[] scoreRankTierImages = new Image[6];
   /// <summary>
   /// scoreRankSprites is indexed by score rank 0..5 and stageRankSprites by the level's
   /// AnalysisDifficultyRank. An index out of range leaves the current sprite in place.
   /// </summary>
   [SerializeField] private Sprite[] scoreRankSprites;
   [SerializeField] private Sprite[] stageRankSprites;
   [FormerlySerializedAs("gameOverIDText")] [SerializeField] private TMP_Text gameOverIdText;
   [SerializeField] private TMP_Text gameOverNameText;
   [SerializeField] private TMP_Text finalScoreText;
   [SerializeField] private ScorePanelImage scorePanelImagePrefab;
   [SerializeField] private Transform leftScorePanelContainer;
   [SerializeField] private Transform rightScorePanelContainer;
   /// <summary>
   /// Rows created by UpdateGameoverScore are kept here so ClearScorePanelImages can destroy them
   /// before the next fill or level.
   /// </summary>
   [SerializeField] private List<ScorePanelImage> scorePanelImages = new ();
	/// <summary>
	/// Copied from the progression curve's MaxPointsRangeMin and MaxPointsRangeMax; zero without
	/// level data.
	/// </summary>
	[SerializeField] private int runtimeMaxPointsRangeMin;
	[SerializeField] private int runtimeMaxPointsRangeMax;
	
	#endregion

	#region derived internals (debug)

	/// <summary>
	/// Debug copies of the curve's bucket counts, K and maximum progression points.
	/// runtimeMaxProgressionPointsThisLevel also sets the time bonus cap and every preview total.
	/// </summary>
	[Header("Debug (Derived Internals)")]
	[SerializeField] private int runtimeReferenceBucketCount;
	[SerializeField] private int runtimeLevelBucketCount;
	[SerializeField] private float runtimeK;
	[SerializeField] 
	private int runtimeMaxProgressionPointsThisLevel;
	
   #endregion

	#endregion


	#region properties

	public ArcadeSceneManager ArcadeSceneManager => arcadeSceneManager;
	/// <summary>
	/// Set on each RefreshRuntimeProgressionData call and stays 0 until the first one runs.
	/// </summary>
	public int ResolvedSegmentCount { get; private set; }

	public float ReferenceR => runtimeReferenceR;
	public float EffectiveRThisLevel => runtimeEffectiveRThisLevel;

	public int MaxProgressionPointsThisLevel => runtimeMaxProgressionPointsThisLevel;
	public float EffectiveRRangeMin => runtimeEffectiveRRangeMin;
	public float EffectiveRRangeMax => runtimeEffectiveRRangeMax;
	public int MaxPointsRangeMin => runtimeMaxPointsRangeMin;
	public int MaxPointsRangeMax => runtimeMaxPointsRangeMax;

	public float PathLengthMeters => pathLengthMeters;
	public float PerfectClearTimeSeconds => perfectClearTimeSeconds;
	public int PerfectTimeBonusCapPoints => perfectTimeBonusCapPoints;
	public int ExpectedEnemyScoreKillBias => expectedEnemyScoreKillBias;
	public int ExpectedEnemyScoreOverspeedBias => expectedEnemyScoreOverspeedBias;
	public int ExpectedObstacleDodgeScore => expectedObstacleDodgeScore;
	public int ExpectedTotalScoreKillBias => expectedTotalScoreKillBias;
	public int ExpectedTotalScoreOverspeedBias => expectedTotalScoreOverspeedBias;
	public int PerfectEnemyScore => perfectEnemyScore;
	public int PerfectObstacleScore => perfectObstacleScore;
	public int PerfectBaselineScore => perfectBaselineScore;
	public int PerfectNoCrashBonusScore => perfectNoCrashBonusScore;
	public int PerfectNoDamageBonusScore => perfectNoDamageBonusScore;
	public int PerfectTotalWithBonuses => perfectTotalWithBonuses;

	public int CurrentKillScore => currentKillScore;
	public int CurrentOverspeedScore => currentOverspeedScore;
	public int CurrentDodgeScore => currentDodgeScore;
	public int CurrentProgressionScore => currentProgressionScore;
	public int CurrentTimeBonusScore => currentTimeBonusScore;
	public int CurrentCrashPenaltyScore => currentCrashPenaltyScore;
	public float CurrentCrashTimePenalty => currentCrashTimePenalty;
	public int CurrentNoCrashBonusScore => currentNoCrashBonusScore;
	public int CurrentNoDamageBonusScore => currentNoDamageBonusScore;
	public int CurrentFinalScore => currentFinalScore;
	public float RunElapsedTime => runElapsedTime;
	public int CrashCount => crashCount;
	public bool TookDamage => tookDamage;
	/// <summary>
	/// Recomputed on every read from the accumulated categories, so it moves during the run, unlike
	/// CurrentFinalScore, which changes only in FinalizeRunScore.
	/// </summary>
	public int CurrentScore => ComputeCurrentScore();
	/// <summary>
	/// Raw elapsed time plus the accumulated crash time penalty. For example, a 90 s run with two
	/// 2.5 s penalties gives 95 s. FinalizeRunScore uses this when no positive clear time is
	/// passed.
	/// </summary>
	public float ActualClearTimeSeconds => runElapsedTime + currentCrashTimePenalty;

	#endregion

	#region public API

	/// <summary>
	/// Called by bootstrap after the level build has completed.
	/// Resolves dependencies and prepares progression data.
	/// </summary>
	public void Initialise()
	{
		// Lookup order is the inspector value, then the player's tracker from the scene manager,
		// then a scene-wide search. An assigned value is never replaced.
		if (!pathProgressProvider)
		{
			if (arcadeSceneManager && arcadeSceneManager.player)
			{
				pathProgressProvider = arcadeSceneManager.player.tracker;
			}

			if (!pathProgressProvider)
			{
				pathProgressProvider = FindAnyObjectByType<PathSegmentTracker>();
			}
		}

		// Must run before UpdateScoringPreviews, which reads ResolvedSegmentCount and
		// runtimeMaxProgressionPointsThisLevel set here.
		RefreshRuntimeProgressionData();
		UpdateScoringPreviews();

		// Shows "N/A" when either the scene manager or its LevelData is missing.
		if (levelIdText)
		{
			levelIdText.text = arcadeSceneManager && arcadeSceneManager.LevelData
				? arcadeSceneManager.LevelData.levelId
				: "N/A";
		}

		if (levelNameText)
		{
			levelNameText.text = arcadeSceneManager && arcadeSceneManager.LevelData
				? arcadeSceneManager.LevelData.levelName
				: "N/A";
		}
		
		// Empties the summary dictionaries and destroys existing panel rows. The run totals are
		// left for ResetRunState.
		PrepareLevelScoreTracking();
	}

	/// <summary>
	/// Optional convenience hook if you later want to force a refresh immediately
	/// after build without re-running the full initialise path.
	/// </summary>
	public void NotifyLevelBuilt()
	{
		// Same refresh pair as Initialise, without the provider lookup, the label updates or
		// clearing score tracking.
		RefreshRuntimeProgressionData();
		UpdateScoringPreviews();
	}

	private void OnValidate()
	{
		// Runs in the editor whenever inspector values change, so previews stay current before
		// Initialise. With nothing spawned, the segment count comes from the override, the
		// configured count or the level data.
		RefreshRuntimeProgressionData();
		UpdateScoringPreviews();
	}

	private void Update()
	{
		if (timerLabel)
		{
			// Formats the raw elapsed time as mm:ss: 125.7 s gives minutes 2 and secs 5, shown as
			// "02:05". Crash time penalty is not included.
			float seconds = RunElapsedTime;
			int minutes = Mathf.FloorToInt(seconds / 60f);
			int secs = Mathf.FloorToInt(seconds % 60f);
			timerLabel.text = $"{minutes:00}:{secs:00}";
		}

		if (scoreLabel)
		{
			// Shows the live computed score, crash penalty deductions included.
			scoreLabel.text = CurrentScore.ToString();
		}

		if (!pathProgressProvider)
		{
			return;
		}

		float progress01 = pathProgressProvider.NormalizedPathProgress;
		// Skips UI writes while progress has not moved. lastPathProgress01 starts at -1, so the
		// first frame always writes.
		if (Mathf.Approximately(progress01, lastPathProgress01))
		{
			return;
		}

		lastPathProgress01 = progress01;

		if (pathProgressSlider)
		{
			pathProgressSlider.value = progress01;
		}

		if (pathProgressLabel)
		{
			// Progress times 100 with two decimals: 0.4567 shows as "45.67%".
			pathProgressLabel.text = $"{(100f * progress01):00.00}%";
		}
	}

	/// <summary>
	/// Rebuilds the expected and perfect previews from the level's spawn tables. Expected values
	/// multiply a probable spawn count by each score. Perfect values assume the maximum feasible
	/// count and the best score for each spawn. Every preview is zeroed first, so without level
	/// data only path length, perfect clear time and the time bonus cap stay set.
	/// </summary>
	private void UpdateScoringPreviews()
	{
		pathLengthMeters = ResolvePathLengthMeters();
		// Path length divided by 200: 4000 m gives 20 s. A non-positive length gives 0, which
		// later turns off the time bonus.
		perfectClearTimeSeconds = (pathLengthMeters > 0f)
			? pathLengthMeters / 200f
			: 0f;
		// The time bonus cap equals the level's maximum progression points, so
		// perfectBaselineScore below includes that value twice.
		perfectTimeBonusCapPoints = runtimeMaxProgressionPointsThisLevel;

		expectedEnemyScoreKillBias = 0;
		expectedEnemyScoreOverspeedBias = 0;
		expectedObstacleDodgeScore = 0;
		expectedTotalScoreKillBias = 0;
		expectedTotalScoreOverspeedBias = 0;

		perfectEnemyScore = 0;
		perfectObstacleScore = 0;
		perfectBaselineScore = 0;
		perfectNoCrashBonusScore = 0;
		perfectNoDamageBonusScore = 0;
		perfectTotalWithBonuses = 0;

		ArcadeLevelData levelData = arcadeSceneManager ? arcadeSceneManager.LevelData : null;
		if (!levelData)
		{
			return;
		}

		// Negative segment counts become 0, which makes bandCount 0 and every feasible spawn count
		// 0.
		int segmentCount = Mathf.Max(0, ResolvedSegmentCount);
		int bandCount = GetTotalBandCount(segmentCount);

		List<EnemySpawnEntry> enemySpawns = levelData.enemySpawns;
		if (enemySpawns != null)
		{
			foreach (EnemySpawnEntry entry in enemySpawns)
			{
				EnemyArchetypeData archetype = entry.archetype;
				if (!archetype)
				{
					continue;
				}

				// The final 36 is the per-band and per-segment limit used when the entry leaves
				// its own limit at 0 or below.
				int maxFeasible = ComputeMaxFeasibleSpawnCount(
					bandCount,
					segmentCount,
					entry.spawnProgress,
					entry.minSegmentSpacing,
					entry.maxSpawnPerSegment,
					entry.minBandSpacing,
					entry.maxPerBand,
					entry.maxCount,
					36);

				float expectedCount = ComputeExpectedSpawnCount(
					bandCount,
					entry.spawnProgress,
					entry.spawnChancePerPoint,
					maxFeasible);

				// Rounded per entry, so totals can differ from rounding the sum. For example, 7.6
				// expected spawns at 30 points adds 228.
				expectedEnemyScoreKillBias += Mathf.RoundToInt(expectedCount * archetype.KillScore);
				expectedEnemyScoreOverspeedBias += Mathf.RoundToInt(expectedCount * archetype.OverspeedBonusScore);

				// A perfect run takes whichever of kill or overspeed pays more, for every feasible
				// spawn.
				int bestPerfectEnemyScore = Mathf.Max(archetype.KillScore, archetype.OverspeedBonusScore);
				perfectEnemyScore += maxFeasible * bestPerfectEnemyScore;
			}
		}

		// Boss waves count only in BossArena levels. Each spawn's full count is assumed defeated,
		// so the same DefeatScore total goes into both expected biases and the perfect enemy
		// score. Spawns with a count of 0 or less, or no archetype, are skipped.
		if (levelData.endMode == LevelEndMode.BossArena
		    && levelData.bossWaves != null)
		{
			foreach (ArenaBossWave wave in levelData.bossWaves)
			{
				List<ArenaBossSpawn> spawns = wave.spawns;
				if (spawns == null)
				{
					continue;
				}

				foreach (ArenaBossSpawn spawn in spawns)
				{
					if (spawn.count <= 0 || !spawn.archetype)
					{
						continue;
					}

					int count = spawn.count;
					BossArchetypeData archetype = spawn.archetype;
					expectedEnemyScoreKillBias += count * archetype.DefeatScore;
					expectedEnemyScoreOverspeedBias += count * archetype.DefeatScore;
					perfectEnemyScore += count * archetype.DefeatScore;
				}
			}
		}

		List<ObstacleSpawnEntry> obstacleSpawns = levelData.obstacleSpawns;
		if (obstacleSpawns != null)
		{
			foreach (ObstacleSpawnEntry spawnEntry in obstacleSpawns)
			{
				ObstacleSpawnEntry localSpawnEntry = spawnEntry;
				ArcadeObstacleData obstacleData = localSpawnEntry.obstacleData;
				// The entry's own prefab wins, otherwise the obstacle data's prefab. When only a
				// prefab is given, its ObstacleData supplies the data below.
				ObstacleBehaviour obstaclePrefab = localSpawnEntry.obstaclePrefab
				                                   ? localSpawnEntry.obstaclePrefab
				                                   : obstacleData
					                                   ? obstacleData.ObstaclePrefab
					                                   : null;

				if (!obstacleData && obstaclePrefab)
				{
					obstacleData = obstaclePrefab.ObstacleData;
				}

				// An entry with neither data nor a prefab that carries data adds nothing.
				if (!obstacleData)
				{
					continue;
				}

				int maxFeasible = ComputeMaxFeasibleSpawnCount(
					bandCount,
					segmentCount,
					localSpawnEntry.spawnProgress,
					localSpawnEntry.minSegmentSpacing,
					localSpawnEntry.maxSpawnPerSegment,
					localSpawnEntry.minBandSpacing,
					localSpawnEntry.maxPerBand,
					localSpawnEntry.maxCount,
					36);

				float expectedCount = ComputeExpectedSpawnCount(
					bandCount,
					localSpawnEntry.spawnProgress,
					localSpawnEntry.spawnChancePerPoint,
					maxFeasible);

				// Dodge score scales with footprint area: a normalised Size of 2 covers 4 cells,
				// so a base of 12.5 becomes 50 per dodge.
				CellFootprint normalisedFootprint = localSpawnEntry.footprint.Normalized();
				int footprintCellCount = normalisedFootprint.Size * normalisedFootprint.Size;
				int scaledDodgeScore = Mathf.RoundToInt(obstacleData.BaseDodgeScoreAtUnitScale * footprintCellCount);

				expectedObstacleDodgeScore += Mathf.RoundToInt(expectedCount * scaledDodgeScore);

				perfectObstacleScore += maxFeasible * scaledDodgeScore;
			}
		}

		// Both expected totals include the full progression pool, as if the path is completed;
		// they differ only in which enemy bias they use.
		expectedTotalScoreKillBias =
			runtimeMaxProgressionPointsThisLevel +
			expectedEnemyScoreKillBias +
			expectedObstacleDodgeScore;

		expectedTotalScoreOverspeedBias =
			runtimeMaxProgressionPointsThisLevel +
			expectedEnemyScoreOverspeedBias +
			expectedObstacleDodgeScore;

		perfectBaselineScore =
			runtimeMaxProgressionPointsThisLevel +
			perfectEnemyScore +
			perfectObstacleScore +
			perfectTimeBonusCapPoints;

		float noCrashBonusPercent = levelData.NoCrashBonusPercent;
		float noDamageBonusPercent = levelData.NoDamageBonusPercent;
		
		// The bonus percents are fractions of the baseline: a baseline of 1000 with 0.1 gives 100.
		// Both bonuses use the same baseline, so they do not compound.
		perfectNoCrashBonusScore = Mathf.RoundToInt(perfectBaselineScore * noCrashBonusPercent);
		perfectNoDamageBonusScore = Mathf.RoundToInt(perfectBaselineScore * noDamageBonusPercent);

		perfectTotalWithBonuses =
			perfectBaselineScore + perfectNoCrashBonusScore + perfectNoDamageBonusScore;
	}

	/// <summary>
	/// Uses the built path length when positive, otherwise the scene manager's estimate; with no
	/// scene manager it returns 0.
	/// </summary>
	private float ResolvePathLengthMeters()
	{
		if (!arcadeSceneManager)
		{
			return 0f;
		}

		float builtLength = arcadeSceneManager.BuiltPathLengthMeters;
		if (builtLength > 0f)
		{
			return builtLength;
		}

		return arcadeSceneManager.EstimatedPathLengthMeters;
	}

	/// <summary>
	/// Segments times bands per segment: 50 × 4 = 200. Segments are clamped at 0 and bands per
	/// segment at 1.
	/// </summary>
	private int GetTotalBandCount(int segmentCount)
	{
		int safeSegmentCount = Mathf.Max(0, segmentCount);
		int safeBandsPerSegment = Mathf.Max(1, GetBandsPerSegment());
		return safeSegmentCount * safeBandsPerSegment;
	}

	/// <summary>
	/// Eligible band count times the per-point chance clamped to 0..1, capped at the feasible
	/// maximum. For example, 31 bands at 0.25 give 7.75, kept when maxFeasible is 10. No feasible
	/// spawns or no eligible bands gives 0.
	/// </summary>
	private float ComputeExpectedSpawnCount(
		int totalBands,
		MinMaxFloat spawnProgress,
		float spawnChancePerPoint,
		int maxFeasible)
	{
		if (maxFeasible <= 0)
		{
			return 0f;
		}

		int eligibleBandCount = GetEligibleBandCount(totalBands, spawnProgress);
		if (eligibleBandCount <= 0)
		{
			return 0f;
		}

		float expectedCount =
			eligibleBandCount
			* Mathf.Clamp01(spawnChancePerPoint);

		return Mathf.Min(expectedCount, maxFeasible);
	}

	/// <summary>
	/// The smallest of maxCount, the band-spacing limit and the segment-spacing limit. For example,
	/// 31 eligible bands with minBandSpacing 2 and maxPerBand 1 give ceil(31/3) = 11. Then 8
	/// eligible segments with no segment spacing and maxPerSegment 0 give 8 × 36 = 288. With
	/// maxCount 10 the result is 10.
	/// </summary>
	private int ComputeMaxFeasibleSpawnCount(
		int totalBands,
		int totalSegments,
		MinMaxFloat spawnProgress,
		int minSegmentSpacing,
		int maxPerSegment,
		int minBandSpacing,
		int maxPerBand,
		int maxCount,
		int bandCapacityFallback)
	{
		// A non-positive cap, band total or segment total means nothing can spawn.
		if (maxCount <= 0 || totalBands <= 0 || totalSegments <= 0)
		{
			return 0;
		}

		int eligibleBandCount = GetEligibleBandCount(totalBands, spawnProgress);
		int eligibleSegmentCount = GetEligibleSegmentCount(totalBands, totalSegments, spawnProgress);
		if (eligibleBandCount <= 0 || eligibleSegmentCount <= 0)
		{
			return 0;
		}

		int perBandLimit = maxPerBand > 0
			? maxPerBand
			: Mathf.Max(1, bandCapacityFallback);

		int perSegmentLimit = maxPerSegment > 0
			? maxPerSegment
			: Mathf.Max(1, bandCapacityFallback);

		int maxBandsBySpacing =
			Mathf.CeilToInt(eligibleBandCount / (float)(Mathf.Max(0, minBandSpacing) + 1));
		// Each band that fits the spacing may hold up to perBandLimit spawns.
		maxBandsBySpacing *= Mathf.Max(1, perBandLimit);

		int maxSegmentsBySpacing;
		// When segment spacing is set, perSegmentLimit is not applied, and each kept segment
		// counts once.
		if (minSegmentSpacing > 0)
		{
			maxSegmentsBySpacing =
				Mathf.CeilToInt(eligibleSegmentCount / (float)(minSegmentSpacing + 1));
		}
		else
		{
			maxSegmentsBySpacing = eligibleSegmentCount * perSegmentLimit;
		}

		int feasible =
			Mathf.Min(
				maxCount,
				Mathf.Min(maxBandsBySpacing, maxSegmentsBySpacing));

		return Mathf.Max(0, feasible);
	}

	/// <summary>
	/// Maps the spawn progress window onto band indices and counts them inclusively. Min and max
	/// are clamped to 0..1, swapped if reversed, scaled by totalBands, rounded, then clamped to the
	/// last band index. For example, 100 bands with a window of 0.2..0.5 give indices 20 and 50, so
	/// 31 bands. A window of 1..1 gives 100, which clamps to 99, so 1 band.
	/// </summary>
	private int GetEligibleBandCount(int totalBands, MinMaxFloat spawnProgress)
	{
		if (totalBands <= 0)
		{
			return 0;
		}

		// bandIndexMax - 1 equals totalBands, so progress 1.0 scales to one past the last index
		// before clamping.
		int bandIndexMax = totalBands + 1;

		float minProgress = Mathf.Clamp01(spawnProgress.min);
		float maxProgress = Mathf.Clamp01(spawnProgress.max);

		if (maxProgress < minProgress)
		{
			float temp = minProgress;
			minProgress = maxProgress;
			maxProgress = temp;
		}

		// Holds the last band index, totalBands - 1, and serves as the upper clamp below.
		int firstValidBand = Mathf.Max(0, totalBands - 1);

		int eligibleBandIndexMin = Mathf.RoundToInt(minProgress * (bandIndexMax - 1));
		int eligibleBandIndexMax = Mathf.RoundToInt(maxProgress * (bandIndexMax - 1));

		eligibleBandIndexMin = Mathf.Clamp(eligibleBandIndexMin, 0, firstValidBand);
		eligibleBandIndexMax = Mathf.Clamp(eligibleBandIndexMax, 0, firstValidBand);

		if (eligibleBandIndexMax < eligibleBandIndexMin)
		{
			return 0;
		}

		return eligibleBandIndexMax - eligibleBandIndexMin + 1;
	}

	/// <summary>
	/// Takes the same band window as GetEligibleBandCount and divides its end indices by bands per
	/// segment to find their segments, counting inclusively. With 100 bands at 4 per segment (25
	/// segments) and a window of 0.2..0.5, bands 20 and 50 fall in segments 5 and 12, giving 8.
	/// </summary>
	private int GetEligibleSegmentCount(int totalBands, int totalSegments, MinMaxFloat spawnProgress)
	{
		if (totalBands <= 0 || totalSegments <= 0)
		{
			return 0;
		}

		int bandIndexMax = totalBands + 1;

		float minProgress = Mathf.Clamp01(spawnProgress.min);
		float maxProgress = Mathf.Clamp01(spawnProgress.max);

		if (maxProgress < minProgress)
		{
			float temp = minProgress;
			minProgress = maxProgress;
			maxProgress = temp;
		}

		int firstValidBand = Mathf.Max(0, totalBands - 1);

		int eligibleBandIndexMin = Mathf.RoundToInt(minProgress * (bandIndexMax - 1));
		int eligibleBandIndexMax = Mathf.RoundToInt(maxProgress * (bandIndexMax - 1));

		eligibleBandIndexMin = Mathf.Clamp(eligibleBandIndexMin, 0, firstValidBand);
		eligibleBandIndexMax = Mathf.Clamp(eligibleBandIndexMax, 0, firstValidBand);

		if (eligibleBandIndexMax < eligibleBandIndexMin)
		{
			return 0;
		}

		int bandsPerSegment = Mathf.Max(1, GetBandsPerSegment());
		// Integer division maps a band index to its segment. Clamping to totalSegments - 1 keeps
		// the result in range when the counts disagree.
		int firstDistancedSegment = Mathf.Clamp(eligibleBandIndexMin / bandsPerSegment, 0, totalSegments - 1);
		int lastDistancedSegment = Mathf.Clamp(eligibleBandIndexMax / bandsPerSegment, 0, totalSegments - 1);

		return lastDistancedSegment - firstDistancedSegment + 1;
	}

   #endregion
   
	#region public API - level scoring

	/// <summary>
	/// Clears per-level/run category tracking while keeping current design definitions
	/// and rebuild-time dependencies intact.
	/// Call this once before each gameplay level start / rebuild.
	/// </summary>
	public void PrepareLevelScoreTracking()
	{
		// Dropping the records means the next Register call for each archetype creates a fresh
		// record from its data.
		enemyArchetypeScores.Clear();
		bossArchetypeScores.Clear();
		obstacleScores.Clear();
		ClearScorePanelImages();
	}

	/// <summary>
	/// Clears only the active run's scoring/timing state.
	/// Persistent category totals remain available.
	/// </summary>
	public void ResetRunState()
	{
		// Keeps every summary record under its key and calls its ResetRunStatsPreservingSpawns
		// before the totals below are zeroed. Unlike PrepareLevelScoreTracking, no record is
		// removed.
		ResetTrackedRunStats();

		currentKillScore = 0;
		currentOverspeedScore = 0;
		currentDodgeScore = 0;
		currentProgressionScore = 0;
		currentTimeBonusScore = 0;
		currentCrashPenaltyScore = 0;
		currentCrashTimePenalty = 0f;
		currentNoCrashBonusScore = 0;
		currentNoDamageBonusScore = 0;
		currentFinalScore = 0;
		runElapsedTime = 0f;
		crashCount = 0;
		tookDamage = false;
	}

	/// <summary>
	/// Adds run time while gameplay is active.
	/// This keeps run length tracking separate from your current mobile timer label.
	/// </summary>
	public void AddRunElapsedTime(float deltaTime)
	{
		// Zero and negative deltas are ignored, so elapsed time never goes down.
		if (deltaTime <= 0f)
		{
			return;
		}

		runElapsedTime += deltaTime;
	}

	/// <summary>
	/// Records one confirmed enemy kill using the archetype's KillScore.
	/// </summary>
	public void RegisterEnemyKilled(EnemyArchetypeData archetype)
	{
		if (!archetype)
		{
			return;
		}

		// The running kill total and the archetype's summary record both get the same KillScore.
		currentKillScore += archetype.KillScore;

		EnemyArchetypeScoreData archetypeData = GetOrCreateArchetypeScoreData(archetype);
		archetypeData.RegisterKilled(archetype.KillScore);
		// Records are keyed by ModelName, so archetypes that share a model name share one summary
		// row. The updated record is stored back under that key.
		enemyArchetypeScores[archetype.ModelName] = archetypeData;
	}

	/// <summary>
	/// Records one overspeed escape / far-behind cleanup using the archetype's OverspeedBonusScore.
	/// </summary>
	public void RegisterEnemyOverspeedEscape(EnemyArchetypeData archetype)
	{
		if (!archetype)
		{
			return;
		}

		// Overspeed points have their own running total, separate from kills; both count toward
		// CurrentScore.
		currentOverspeedScore += archetype.OverspeedBonusScore;

		EnemyArchetypeScoreData archetypeData = GetOrCreateArchetypeScoreData(archetype);
		archetypeData.RegisterOverspeed(archetype.OverspeedBonusScore);
		enemyArchetypeScores[archetype.ModelName] = archetypeData;
	}

	/// <summary>
	/// Call when an enemy is spawned to increment spawn count for scoring summary image.
	/// </summary>
	public void RegisterEnemySpawned(EnemyArchetypeData archetype)
	{
		if (!archetype)
		{
			return;
		}

		EnemyArchetypeScoreData archetypeData = GetOrCreateArchetypeScoreData(archetype);
		archetypeData.RegisterSpawned();
		// Changes only the summary. A record needs at least one registered spawn to appear in the
		// game-over panel.
		enemyArchetypeScores[archetype.ModelName] = archetypeData;
	}

	/// <summary>
	/// Call when an enemy self-destructs from crash penalty proximity.
	/// It subtracts from the archetype's loss total while remaining visible in summary counts.
	/// </summary>
	public void RegisterEnemyDestroyedByCrashPenalty(EnemyArchetypeData archetype)
	{
		if (!archetype)
		{
			return;
		}

		// Only the summary record takes the archetype's CrashScorePenalty;
		// currentCrashPenaltyScore is not changed here.
		EnemyArchetypeScoreData archetypeData = GetOrCreateArchetypeScoreData(archetype);
		archetypeData.RegisterPenaltyDestroyed(archetype.CrashScorePenalty);
		enemyArchetypeScores[archetype.ModelName] = archetypeData;
	}

	/// <summary>
	/// Records a spawned boss instance for end-of-level boss defeat scoring and summary UI.
	/// </summary>
	public void RegisterBossSpawned(BossArchetypeData archetype)
	{
		// Bosses without a usable BossId are ignored, because the id is the dictionary key.
		if (!archetype || string.IsNullOrWhiteSpace(archetype.BossId))
		{
			return;
		}

		BossArchetypeScoreData bossData = GetOrCreateBossScoreData(archetype);
		bossData.RegisterSpawned();
		bossArchetypeScores[archetype.BossId] = bossData;
	}

	/// <summary>
	/// Records one boss defeat using the archetype's defeat score.
	/// </summary>
	public void RegisterBossDefeated(BossArchetypeData archetype)
	{
		if (!archetype || string.IsNullOrWhiteSpace(archetype.BossId))
		{
			return;
		}

		// Boss defeats add to the same running kill total as enemy kills.
		currentKillScore += archetype.DefeatScore;

		BossArchetypeScoreData bossData = GetOrCreateBossScoreData(archetype);
		bossData.RegisterDefeated(archetype.DefeatScore);
		bossArchetypeScores[archetype.BossId] = bossData;
	}

	/// <summary>
	/// Registers an obstacle prefab spawned into the run for expected/perfect score preview.
	/// </summary>
	public void RegisterObstacleSpawned(ArcadeObstacleData obstacleData)
	{
		if (!obstacleData)
		{
			return;
		}

		ObstacleScoreData scoreData = GetOrCreateObstacleScoreData(obstacleData);
		scoreData.RegisterSpawned();
		// Obstacle records are keyed by ObstacleId, so prefabs sharing one data asset share a row.
		obstacleScores[obstacleData.ObstacleId] = scoreData;
	}

	/// <summary>
	/// Registers successful obstacle dodge score.
	/// </summary>
	public void RegisterObstacleDodged(ObstacleBehaviour obstacle)
	{
		if (!obstacle)
		{
			return;
		}

		// A negative DodgeBonusScore counts as 0 in the running total, while the record receives
		// the raw value.
		currentDodgeScore += Mathf.Max(0, obstacle.DodgeBonusScore);

		// The source is ScoreSourceData when set, otherwise ObstacleData. With neither, the points
		// above still count but no summary row changes.
		ArcadeObstacleData scoreSource = GetObstacleScoreSource(obstacle);
		if (!scoreSource)
		{
			return;
		}

		ObstacleScoreData scoreData = GetOrCreateObstacleScoreData(scoreSource);
		scoreData.RegisterDodged(obstacle.DodgeBonusScore);
		obstacleScores[scoreSource.ObstacleId] = scoreData;
	}

	/// <summary>
	/// Registers obstacle despawn due to crash penalty and summary-only accounting.
	/// </summary>
	public void RegisterObstacleDestroyedByCrashPenalty(ObstacleBehaviour obstacle)
	{
		if (!obstacle)
		{
			return;
		}

		ArcadeObstacleData scoreSource = GetObstacleScoreSource(obstacle);
		if (!scoreSource)
		{
			return;
		}

		ObstacleScoreData scoreData = GetOrCreateObstacleScoreData(scoreSource);
		// Summary only: the obstacle's CrashScorePenalty goes into its record, not into
		// currentCrashPenaltyScore.
		scoreData.RegisterPenaltyDestroyed(obstacle.CrashScorePenalty);
		obstacleScores[scoreSource.ObstacleId] = scoreData;
	}

	/// <summary>
	/// Adds progression score as player advances through the level.
	/// This can later be driven by segment events, path events, or boss waypoint events.
	/// </summary>
	public void RegisterProgressionScore(int points)
	{
		// Zero or negative points are ignored, so progression score never goes down.
		if (points <= 0)
		{
			return;
		}

		currentProgressionScore += points;
	}

	/// <summary>
	/// Registers one confirmed crash occurrence.
	/// Final crash penalty should come from CrashPenaltyCalculator.GetCrashPenaltyScore(...),
	/// then be added via RegisterCrashPenaltyScore(...), while the crash-specific time penalty
	/// continues to be added via RegisterCrashPenaltyTime(...).
	/// </summary>
	public void RegisterCrashOccurred()
	{
		// Each call also adds the level's BaseCrashPenaltyScore: 0 without level data, and clamped
		// to 0 when negative. Any score later passed to RegisterCrashPenaltyScore is added on top
		// of it.
		crashCount++;

		// Safe fallback branch only.
		// Preferred path is to call RegisterCrashPenaltyScore(...) separately with a per-health penalty result.
		currentCrashPenaltyScore += Mathf.Max(0, GetBaseCrashPenaltyScore());
	}

	/// <summary>
	/// Adds resolved crash penalty score for the current crash.
	/// This is the preferred integration point for CrashPenaltyCalculator.
	/// </summary>
	public void RegisterCrashPenaltyScore(int penaltyScore)
	{
		// Non-positive penalties are ignored, so the crash penalty total only grows.
		if (penaltyScore <= 0)
		{
			return;
		}

		currentCrashPenaltyScore += penaltyScore;
	}

	/// <summary>
	/// Adds the non-scoring time penalty portion of a crash.
	/// Final time penalty should come from CrashPenaltyCalculator.GetCrashPenaltyTimeSeconds(...).
	/// </summary>
	public void RegisterCrashPenaltyTime(float penaltySeconds)
	{
		// Non-positive values are ignored. The time penalty lengthens ActualClearTimeSeconds and
		// so lowers the time bonus, but the mm:ss timer does not show it.
		if (penaltySeconds <= 0f)
		{
			return;
		}

		currentCrashTimePenalty += penaltySeconds;
	}

	/// <summary>
	/// Marks that the player has taken any health damage this run.
	/// Useful if you later make the no-damage bonus independent of crash.
	/// </summary>
	public void RegisterDamageTaken()
	{
		// Once set, only ResetRunState clears it.
		tookDamage = true;
	}

	/// <summary>
	/// Finalises level score after completion.
	/// Adds:
	/// - time bonus
	/// - perfect no-crash bonus if crashCount == 0
	/// - perfect no-damage bonus if tookDamage == false
	///
	/// Call this when the level is actually completed; a failed run (cleared false) keeps the
	/// points it earned and gets none of the clear bonuses.
	/// </summary>
	public void FinalizeRunScore(float clearTimeSeconds, bool cleared = true)
	{
		// A non-positive clearTimeSeconds falls back to ActualClearTimeSeconds, which includes
		// crash time penalties.
		float resolvedClearTime = clearTimeSeconds > 0f
			? clearTimeSeconds
			: ActualClearTimeSeconds;

		// A failed run keeps its accumulated categories but gets no time bonus.
		currentTimeBonusScore = cleared ? ComputeTimeBonusScore(resolvedClearTime) : 0;

		// If level completed with 0 crashes, award perfect no-crash bonus
		currentNoCrashBonusScore = (cleared && crashCount == 0) ? perfectNoCrashBonusScore : 0;

		// If level completed with no HP damage taken, award perfect no-damage bonus
		currentNoDamageBonusScore = (cleared && !tookDamage) ? perfectNoDamageBonusScore : 0;

		// UpdateGameoverScore and the high-score save read this snapshot, so this method must run
		// before the game-over panel is filled.
		currentFinalScore = ComputeCurrentScore();
	}
	
	/// <summary>
	/// Scales the cap by how close the run came to the perfect time. Perfect 20 s and actual 25 s
	/// give 0.8, so 80 of a cap of 100. Clearing faster than perfect clamps to the full cap; a zero
	/// perfect or actual time gives 0.
	/// </summary>
	private int ComputeTimeBonusScore(float actualClearTimeSeconds)
	{
		if (perfectClearTimeSeconds <= 0f || actualClearTimeSeconds <= 0f)
		{
			return 0;
		}

		float ratio = Mathf.Clamp01(perfectClearTimeSeconds / actualClearTimeSeconds);
		return Mathf.RoundToInt(perfectTimeBonusCapPoints * ratio);
	}

	/// <summary>
	/// Adds every gain category and subtracts the crash penalty, so the result can be negative. For
	/// example, 300 + 50 + 80 − 120 = 310.
	/// </summary>
	private int ComputeCurrentScore()
	{
		int score =
			currentKillScore +
			currentOverspeedScore +
			currentDodgeScore +
			currentProgressionScore +
			currentTimeBonusScore +
			currentNoCrashBonusScore +
			currentNoDamageBonusScore;

		score -= currentCrashPenaltyScore;

		return score;
	}
	
	#endregion

	#region public API - gameover panel

	/// <summary>
	/// Populates gameover panel content:
	/// - bands for level progress, star rank and difficulty rank
	/// - dynamic per-archetype score rows under a content parent
	/// </summary>
	public void UpdateGameoverScore(bool cleared = true)
	{
		// If the row prefab, either container or the panel is missing, nothing is shown and
		// nothing is saved.
		if (!scorePanelImagePrefab || !leftScorePanelContainer || !rightScorePanelContainer || !gameOverPanel)
		{
			return;
		}
        
		// disable mobile level ui
		mobileCanvasGroup.alpha = 0;
		mobileCanvasGroup.interactable = false;
		mobileCanvasGroup.blocksRaycasts = false;

		gameOverPanel.gameObject.SetActive(true);

		// Header ids
		gameOverIdText.text = arcadeSceneManager && arcadeSceneManager.LevelData
			? arcadeSceneManager.LevelData.levelId
			: "N/A";
		gameOverNameText.text = arcadeSceneManager && arcadeSceneManager.LevelData
			? arcadeSceneManager.LevelData.levelName
			: "N/A";

		// Stage + score ranks (progress bar + star icons come from here)
		UpdateRankImages(cleared);

		// Dynamic score rows under both panel parents
		ClearScorePanelImages();

		// All three categories are collected first so they can be sorted together by display name,
		// using ordinal comparison that does not depend on culture.
		List<ScorePanelEntry> panelEntries = new();
		AppendEnemyScoreEntries(panelEntries);
		AppendBossScoreEntries(panelEntries);
		AppendObstacleScoreEntries(panelEntries);

		panelEntries.Sort(static (left, right) =>
			string.Compare(left.SortName, right.SortName, StringComparison.Ordinal));

		for (int i = 0; i < panelEntries.Count; i++)
		{
			// Rows alternate columns: index 0 left, 1 right, 2 left, and so on.
			Transform parent = ResolveScorePanel(i);
			ScorePanelImage panel = Instantiate(scorePanelImagePrefab, parent);
			scorePanelImages.Add(panel);
			// Each entry's lambda captured its own loop record, so Apply writes that row's counts
			// and points into the new panel.
			panelEntries[i].Apply(panel);
			panel.SetVisible(true);
		}

		// Final score display (and Arcade meta persistence)
		finalScoreText.text = currentFinalScore.ToString();

		// Reads level data through arcadeSceneManager, which must be assigned by this point.
		ArcadeLevelData levelData = arcadeSceneManager.LevelData;
		// A run started without the level select (which loads the save) loads it here.
		SelectionCache.ProgressSaveData ??= ArcadeProgressSaveData.LoadOrCreate();
		// Saving needs level data, a non-blank id and a loaded save.
		if (levelData && !string.IsNullOrWhiteSpace(levelData.levelId) && SelectionCache.ProgressSaveData != null)
		{
			// An id that fails to parse is only logged; no unlock, high score or save follows.
			if (!ArcadeLevelIdUtility.TryParse(levelData.levelId, out ArcadeParsedLevelId levelId, out string error))
			{
				Debug.Log(error);
			}
			else
			{
				if (cleared)
				{
					// Only cleared runs unlock the next stage; the high score is offered either
					// way.
					SelectionCache.ProgressSaveData.TryUnlockNextStage(levelId.AreaKey, levelId.StageNumber);
				}
				
				// Computes and sets the score to the selection cache save data
				SelectionCache.ProgressSaveData.TrySetHighScore(levelData.levelId, currentFinalScore);
				
				// Save the game to persist the data
				SelectionCache.ProgressSaveData.Save();
			}
		}
	}

	/// <summary>
	/// Returns the record stored for the ModelName, or creates and stores one. Callers still write
	/// the updated record back.
	/// </summary>
	private EnemyArchetypeScoreData GetOrCreateArchetypeScoreData(EnemyArchetypeData archetype)
	{
		string key = archetype.ModelName;
		if (enemyArchetypeScores.TryGetValue(key, out EnemyArchetypeScoreData existing))
		{
			return existing;
		}

		EnemyArchetypeScoreData created = new EnemyArchetypeScoreData(archetype);
		enemyArchetypeScores.Add(key, created);
		return created;
	}

	private BossArchetypeScoreData GetOrCreateBossScoreData(BossArchetypeData archetype)
	{
		string key = archetype.BossId;
		if (bossArchetypeScores.TryGetValue(key, out BossArchetypeScoreData existing))
		{
			return existing;
		}

		BossArchetypeScoreData created = new BossArchetypeScoreData(archetype);
		bossArchetypeScores.Add(key, created);
		return created;
	}

	/// <summary>
	/// Returns default for missing data instead of creating a record.
	/// </summary>
	private ObstacleScoreData GetOrCreateObstacleScoreData(ArcadeObstacleData obstacleData)
	{
		if (!obstacleData)
		{
			return default;
		}

		string key = obstacleData.ObstacleId;
		if (obstacleScores.TryGetValue(key, out ObstacleScoreData existing))
		{
			return existing;
		}

		ObstacleScoreData created = new ObstacleScoreData(obstacleData);
		obstacleScores.Add(key, created);
		return created;
	}

	/// <summary>
	/// ScoreSourceData takes priority over ObstacleData, so an obstacle can report under another
	/// data asset's id.
	/// </summary>
	private static ArcadeObstacleData GetObstacleScoreSource(ObstacleBehaviour obstacle)
	{
		if (!obstacle)
		{
			return null;
		}

		return obstacle.ScoreSourceData
			? obstacle.ScoreSourceData
			: obstacle.ObstacleData;
	}

	private void AppendEnemyScoreEntries(List<ScorePanelEntry> entries)
	{
		foreach (EnemyArchetypeScoreData data in enemyArchetypeScores.Values)
		{
			// Records with no archetype or no registered spawns are left out of the panel, even if
			// they gathered points.
			if (!data.Archetype || data.TotalSpawned <= 0)
			{
				continue;
			}

			entries.Add(new ScorePanelEntry(
				data.Archetype.DisplayName,
				panel => panel.SetEnemyData(
					data.Archetype,
					data.KilledCount,
					data.OverspeedCount,
					data.TotalSpawned,
					data.GainPoints,
					data.LossPoints,
					data.SumPoints)));
		}
	}

	private void AppendBossScoreEntries(List<ScorePanelEntry> entries)
	{
		foreach (BossArchetypeScoreData data in bossArchetypeScores.Values)
		{
			if (!data.Archetype || data.TotalSpawned <= 0)
			{
				continue;
			}

			entries.Add(new ScorePanelEntry(
				data.Archetype.DisplayName,
				panel => panel.SetBossData(
					data.Archetype,
					data.DefeatedCount,
					data.TotalSpawned,
					data.GainPoints,
					data.LossPoints,
					data.SumPoints)));
		}
	}

	private void AppendObstacleScoreEntries(List<ScorePanelEntry> entries)
	{
		foreach (ObstacleScoreData data in obstacleScores.Values)
		{
			if (!data.ObstacleData || data.TotalSpawned <= 0)
			{
				continue;
			}

			entries.Add(new ScorePanelEntry(
				data.ObstacleData.DisplayName,
				panel => panel.SetObstacleData(
					data.ObstacleData,
					data.DodgedCount,
					data.PenaltyDestroyedCount,
					data.GainPoints,
					data.LossPoints,
					data.SumPoints)));
		}
	}

	/// <summary>
	/// Destroy is deferred and valid only in play mode, so the editor path uses DestroyImmediate.
	/// Entries already destroyed elsewhere are skipped, and the list is emptied either way.
	/// </summary>
	private void ClearScorePanelImages()
	{
		foreach (ScorePanelImage panel in scorePanelImages)
		{
			if (!panel)
			{
				continue;
			}

			if (Application.isPlaying)
			{
				Destroy(panel.gameObject);
			}
			else
			{
				DestroyImmediate(panel.gameObject);
			}
		}

		scorePanelImages.Clear();
	}

	/// <summary>
	/// Pairs a sort key with a deferred fill action, so rows of every category can be sorted before
	/// any panel exists. A null name becomes empty so sorting never meets null.
	/// </summary>
	private readonly struct ScorePanelEntry
	{
		public ScorePanelEntry(string sortName, Action<ScorePanelImage> apply)
		{
			SortName = sortName ?? string.Empty;
			Apply = apply;
		}

		public string SortName { get; }
		public Action<ScorePanelImage> Apply { get; }
	}

	private Transform ResolveScorePanel(int index)
	{
		return index % 2 == 0
			? leftScorePanelContainer
			: rightScorePanelContainer;
	}

	/// <summary>
	/// Resets run stats in all three dictionaries without removing any record.
	/// </summary>
	private void ResetTrackedRunStats()
	{
		ResetEnemyRunStats();
		ResetBossRunStats();
		ResetObstacleRunStats();
	}

	private void ResetEnemyRunStats()
	{
		// Keys are copied first so each record can be written back inside the loop without
		// enumerating the dictionary being changed.
		List<string> keys = new List<string>(enemyArchetypeScores.Keys);

		foreach (string key in keys)
		{
			EnemyArchetypeScoreData data = enemyArchetypeScores[key];
			data.ResetRunStatsPreservingSpawns();
			enemyArchetypeScores[key] = data;
		}
	}

	private void ResetBossRunStats()
	{
		List<string> keys = new List<string>(bossArchetypeScores.Keys);

		foreach (string key in keys)
		{
			BossArchetypeScoreData data = bossArchetypeScores[key];
			data.ResetRunStatsPreservingSpawns();
			bossArchetypeScores[key] = data;
		}
	}

	private void ResetObstacleRunStats()
	{
		List<string> keys = new List<string>(obstacleScores.Keys);

		foreach (string key in keys)
		{
			ObstacleScoreData data = obstacleScores[key];
			data.ResetRunStatsPreservingSpawns();
			obstacleScores[key] = data;
		}
	}

	// =========================================================================
	// Ranks (progress bar fill + star icons)
	// =========================================================================

	private void UpdateRankImages(bool cleared)
	{
		ArcadeLevelData levelData = arcadeSceneManager ? arcadeSceneManager.LevelData : null;

		// -------------------- Stage rank image (by difficulty rank) --------------------
		if (stageRankImage && stageRankSprites != null && levelData)
		{
			// Casts the difficulty rank to an index; a value outside the sprite array leaves the
			// image unchanged.
			int index = (int)levelData.AnalysisDifficultyRank;
			if (index >= 0 && index < stageRankSprites.Length)
			{
				stageRankImage.sprite = stageRankSprites[index];
			}
		}

		// -------------------- Score rank image / tiers / progress bar --------------------
		ComputeScoreValues(cleared, out int scoreRank, out float scoreNormalised);

		if (scoreRankImage && scoreRankSprites != null)
		{
			if (scoreRank >= 0 && scoreRank < scoreRankSprites.Length)
			{
				scoreRankImage.sprite = scoreRankSprites[scoreRank];
			}

			// Tier colouring in row order == rank order (tier index = 0..5)
			for (int i = 0; i < scoreRankTierImages.Length; i++)
			{
				Image image = scoreRankTierImages[i];
				if (!image)
				{
					continue;
				}

				Color colour = image.color;

				// Tiers above the rank turn grey, except index 1, which becomes fully transparent.
				// The current and lower tiers turn white, so with rank 3, tiers 0 to 3 are white
				// and 4 and 5 grey.
				if (i > scoreRank)
				{
					// Not achieved for this play through
					colour = (i == 1) ? Color.clear : Color.gray;
				}
				else
				{
					// Achieved for this play through
					colour = Color.white;
				}

				image.color = colour;
			}
		}

		// Same fillAmount on two layers: base fill + white sheen.
		if (scoreToFiveStarsBaseFillImage)
		{
			scoreToFiveStarsBaseFillImage.fillAmount = scoreNormalised;
		}

		// Without a sheen image, the base fill is still set.
		if (!scoreToFiveStarsSheenFillImage)
		{
			return;
		}

		scoreToFiveStarsSheenFillImage.fillAmount = scoreNormalised;

		Color sheenColour = scoreToFiveStarsSheenFillImage.color;
		// Sheen alpha matches the fill, so a half-filled bar has a half-transparent sheen.
		sheenColour.a = scoreNormalised;
		scoreToFiveStarsSheenFillImage.color = sheenColour;
	}
	
	/// <summary>
	/// A failed run gives rank 0 and an empty bar; a cleared run scoring 0 or less gives rank 1.
	/// Otherwise the bar fills at half the perfect total: with a perfect total of 2000, 600 gives
	/// 0.6 and rank 1 + floor(2.4001) = 3, and 1000 or more gives rank 5. A perfect total of 0
	/// makes the division infinite, which Clamp01 turns into 1.
	/// </summary>
	private void ComputeScoreValues(bool cleared, out int scoreRank, out float scoreNormalised)
	{
		// Clean defaults
		scoreRank = 0;
		scoreNormalised = 0f;

		// If unsuccessful and fail-zero, fill stays empty and rank 0 (no stars)
		if (!cleared)
		{
			return;
		}

		// If score is 0 (or less), it lands in "0 stars" bucket (ceiling behaviour)
		if (!(currentFinalScore > 0))
		{
			// Rank 1 is the lowest a cleared run reaches; rank 0 occurs only for failed runs.
			scoreRank = 1;
			return;
		}

		// Ceiling thresholds: 50% of perfect clear final score => 5 stars
		float fiveStarThreshold = 0.5f * perfectTotalWithBonuses;

		// Normalise the score and clamp
		scoreNormalised = Mathf.Clamp01(currentFinalScore / fiveStarThreshold);

		// Six buckets (0..5), upper-boundary-inclusive at 0.49999 etc.
		scoreRank = 1 + Mathf.FloorToInt(4f * scoreNormalised + 0.0001f);
	}
	
	/// <summary>
	/// Order: a positive inspector override, then the scene manager (spawned, then configured, then
	/// the level's maxSegments), then a fixed 50.
	/// </summary>
	private int ResolveSegmentCountForLevel()
	{
		// Hard override used while level-data plumbing is in flux.
		// Once SegmentCount is in ArcadeLevelData, this becomes the insurance path.
		if (segmentCountOverride > 0)
		{
			return segmentCountOverride;
		}

		// Preferred path: runtime build data.
		if (TryResolveSegmentCountFromSceneManager(out int builtSegmentCount))
		{
			return Mathf.Max(0, builtSegmentCount);
		}

		return 50; // "50 segments each" initial range
	}

	/// <summary>
	/// Returns true only when it finds a positive count. Spawned segments win over configured ones,
	/// which win over the level's maxSegments.
	/// </summary>
	private bool TryResolveSegmentCountFromSceneManager(out int segmentCount)
	{
		segmentCount = 0;

		if (!arcadeSceneManager)
		{
			return false;
		}

		int spawnedSegments = arcadeSceneManager.SpawnedSegmentCount;
		if (spawnedSegments > 0)
		{
			segmentCount = spawnedSegments;
			return true;
		}

		int configuredSegments = arcadeSceneManager.ConfiguredSegmentCount;
		if (configuredSegments > 0)
		{
			segmentCount = configuredSegments;
			return true;
		}

		ArcadeLevelData levelData = arcadeSceneManager.LevelData;
		if (!levelData)
		{
			return false;
		}

		segmentCount = Mathf.Max(0, levelData.maxSegments);
		return segmentCount > 0;
	}

	/// <summary>
	/// Reads per-level/run-time inputs and runs the level curve calc (100-point pool for now).
	/// </summary>
	private void RefreshRuntimeProgressionData()
	{
		// Resolved before the level-data check, so ResolvedSegmentCount is set even when the curve
		// values fall back to defaults.
		ResolvedSegmentCount = ResolveSegmentCountForLevel();

		ArcadeLevelData levelData = arcadeSceneManager ? arcadeSceneManager.LevelData : null;
		if (!levelData)
		{
			runtimeReferenceBucketCount = 0;
			runtimeLevelBucketCount = 0;
			runtimePerBucketRatio = 1f;
			runtimeK = 0f;
			runtimeEffectiveRThisLevel = 1f;
			runtimeReferenceR = 1f;
			runtimeMaxProgressionPointsThisLevel = 0;
			runtimeEffectiveRRangeMin = 1f;
			runtimeEffectiveRRangeMax = 1f;
			runtimeMaxPointsRangeMin = 0;
			runtimeMaxPointsRangeMax = 0;
			return;
		}

		// Bands per segment is clamped to at least 1 before the curve is computed.
		int bandsPerSegment = Mathf.Max(1, levelData.BandsPerSegment);

		ArcadeLevelData.ProgressionCurveData curve =
			levelData.ComputeProgressionCurve(ResolvedSegmentCount, bandsPerSegment);

		runtimeReferenceBucketCount = curve.ReferenceBucketCount;
		runtimeLevelBucketCount = curve.LevelBucketCount;
		runtimePerBucketRatio = curve.PerBucketRatio;
		runtimeK = curve.K;
		runtimeEffectiveRThisLevel = curve.EffectiveRThisLevel;
		// ReferenceR comes straight from the level data, not from the curve result.
		runtimeReferenceR = levelData.ReferenceEndStartRatio;

		runtimeMaxProgressionPointsThisLevel = curve.MaxProgressionPointsThisLevel;

		runtimeEffectiveRRangeMin = curve.EffectiveRRangeMin;
		runtimeEffectiveRRangeMax = curve.EffectiveRRangeMax;
		runtimeMaxPointsRangeMin = curve.MaxPointsRangeMin;
		runtimeMaxPointsRangeMax = curve.MaxPointsRangeMax;
	}

	/// <summary>
	/// Falls back to ArcadeLevelData.DefaultBandsPerSegment without level data; callers still clamp
	/// it to at least 1.
	/// </summary>
	private int GetBandsPerSegment()
	{
		ArcadeLevelData levelData = arcadeSceneManager ? arcadeSceneManager.LevelData : null;
		return levelData ? levelData.BandsPerSegment : ArcadeLevelData.DefaultBandsPerSegment;
	}

	/// <summary>
	/// Returns 0 without level data, so RegisterCrashOccurred then adds nothing.
	/// </summary>
	private int GetBaseCrashPenaltyScore()
	{
		ArcadeLevelData levelData = arcadeSceneManager ? arcadeSceneManager.LevelData : null;
		return levelData ? levelData.BaseCrashPenaltyScore : 0;
	}
	
	/// <summary>
	/// -1 lies outside the 0..1 progress range, so the first Update always writes the slider and
	/// label.
	/// </summary>
	private float lastPathProgress01 = -1f;
	/// <summary>
	/// Summary records keyed by ModelName, BossId and ObstacleId. PrepareLevelScoreTracking empties
	/// all three.
	/// </summary>
	private readonly Dictionary<string, EnemyArchetypeScoreData> enemyArchetypeScores = new ();
	private readonly Dictionary<string, BossArchetypeScoreData> bossArchetypeScores = new ();
	private readonly Dictionary<string, ObstacleScoreData> obstacleScores = new ();

	#endregion
}
