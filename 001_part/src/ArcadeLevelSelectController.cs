/*
 * Drives an arcade level-select screen. At Awake it loads every ArcadeLevelData under an
 * Addressables key and groups the valid ones by the area key parsed from their level ids. It then
 * spawns one tile per level of the selected area, with lock state and score visuals taken from the
 * saved progress. Pressing a tile opens an info popup that fills a summary and builds a
 * deduplicated catalog of the level's enemies, bosses and obstacles, shown as a filterable, pooled
 * tile list whose selected entry drives an enemy or obstacle details panel. The battle button
 * stores the chosen level in SelectionCache and loads the battle scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// Most UI references are optional, and each use is guarded by a Unity null check, so a missing
/// inspector reference skips that piece instead of throwing; only the level tile prefab and parent
/// are required.
/// </summary>
public sealed class ArcadeLevelSelectController : MonoBehaviour
{
    /// <summary>
    /// Each event is raised only when assigned: click on tile and battle presses, open and close
    /// around both the level panel and the info popup.
    /// </summary>
    [Header("Audio Events")]
    [SerializeField] private GameEvent clickEvent;
    [SerializeField] private GameEvent popupOpenEvent;
    [SerializeField] private GameEvent popupCloseEvent;
    
    [Header("Scene")]
    [SerializeField] private string sceneToLoad = "ArcadeBattleScene";
    
    [Header("UI")]
    [SerializeField] private GameObject loadingPanel;
    /// <summary>
    /// Without tilePrefab or tileParent, LoadLevelsAsync logs an error and loads nothing, and
    /// isLoaded stays false.
    /// </summary>
    [SerializeField] private ArcadeLevelTileView tilePrefab;
    [SerializeField] private Transform tileParent;
    [SerializeField] private Button openLevelSelectButton;
    [SerializeField] private Button closeLevelSelectButton;
    [SerializeField] private GameObject levelSelectPanel;
    
    [Header("Level Info Popup")]
    [SerializeField] private GameObject levelInfoPopupRoot;
    [SerializeField] private Button backButton;
    [SerializeField] private Button toBattleButton;

    [Header("Level Summary")]
    [SerializeField] private TMP_Text levelIdLabel;
    [SerializeField] private Image difficultyRankImage;
    [SerializeField] private TMP_Text difficultyScoreLabel;
    [SerializeField] private TMP_Text lengthLabel;
    [SerializeField] private TMP_Text curveRatioLabel;
    [SerializeField] private TMP_Text verticalityRatioLabel;

    [Header("Catalog Tiles")]
    [SerializeField] private SpawnableTileView spawnableTilePrefab;
    [SerializeField] private Transform spawnableTileParent;

    [Header("Catalog Filters")]
    [SerializeField] private Button filterAllButton;
    [SerializeField] private Button filterNoneButton;
    [SerializeField] private Toggle showObstaclesToggle;
    [SerializeField] private Toggle showBasicToggle;
    [SerializeField] private Toggle showEliteToggle;
    [SerializeField] private Toggle showBossToggle;

    [Header("Details Panels")]
    [SerializeField] private GameObject enemyDetailsRoot;
    [SerializeField] private GameObject obstacleDetailsRoot;
    [SerializeField] private EnemyDetailBindings enemyDetails;
    [SerializeField] private ObstacleDetailBindings obstacleDetails;

    [Header("Addressables")]
    [SerializeField] private string addressablesKey = "Arcade Level Data";

    [Header("Visuals")]
    [SerializeField] private ArcadeVisualLibrary visualLibrary;
    /// <summary>
    /// Both tints go to each level tile along with its locked flag, and the tile applies them.
    /// </summary>
    [SerializeField] private Color lockedThumbnailTint = new Color(0.4f, 0.4f, 0.4f, 1f);
    [SerializeField] private Color unlockedThumbnailTint = Color.white;

    [Header("Default Save Settings")]
    [SerializeField] private int defaultUnlockedStage = 1;

    /// <summary>
    /// Maps an area key to its levels. Each list holds only levels whose id parsed and was not a
    /// duplicate, and it is sorted by stage number at the end of BuildIndex.
    /// </summary>
    private readonly Dictionary<string, List<LevelEntry>> levelsByArea = new();
    /// <summary>
    /// Area keys in ordinal order, so uppercase sorts before lowercase ("B" before "a"). The first
    /// one becomes the default area after loading.
    /// </summary>
    private readonly List<string> sortedAreas = new();
    /// <summary>
    /// Level tiles of the current area; they are destroyed and rebuilt on every area change, not
    /// pooled.
    /// </summary>
    private readonly List<ArcadeLevelTileView> spawnedTiles = new();

    /// <summary>
    /// Only ever holds an unlocked tile; pressing a locked tile sets it to null.
    /// </summary>
    private ArcadeLevelTileView selectedTile;
    private string selectedAreaKey;
    /// <summary>
    /// Set together by OpenLevelInfoPopup and read by HandleToBattlePressed.
    /// </summary>
    private ArcadeLevelData selectedLevel;
    private bool selectedUnlocked;

    /// <summary>
    /// Full catalog of the open level, rebuilt by BuildCatalogList. The filtered list is the subset
    /// passing the toggles, in the same order.
    /// </summary>
    private readonly List<SpawnableCatalogEntry> catalogEntries = new();
    private readonly List<SpawnableCatalogEntry> filteredCatalogEntries = new();
    /// <summary>
    /// Pool of catalog tiles that only grows. Tile i shows filteredCatalogEntries[i], and tiles
    /// past the filtered count are deactivated.
    /// </summary>
    private readonly List<SpawnableTileView> spawnedCatalogTiles = new();

    private SpawnableCatalogEntry selectedCatalogEntry;
    private SpawnableTileView selectedCatalogTile;
    /// <summary>
    /// True only while SetAllFilters assigns the toggles, so their onValueChanged callbacks do not
    /// each trigger a refresh.
    /// </summary>
    private bool isUpdatingFilters;

    /// <summary>
    /// Together with isLoading, this guards LoadLevelsAsync so it completes at most once; isLoading
    /// also blocks re-entry while the await is pending.
    /// </summary>
    private bool isLoaded;
    private bool isLoading;
    
    /// <summary>
    /// Wires every button and toggle listener before the load starts, so the handlers exist before
    /// any tile can be pressed. The load task is started without awaiting, so Awake returns while
    /// the Addressables request runs.
    /// </summary>
    private void Awake()
    {
        if (openLevelSelectButton) openLevelSelectButton.onClick.AddListener(OpenLevelSelectPanel);
        if (closeLevelSelectButton) closeLevelSelectButton.onClick.AddListener(CloseLevelSelectPanel);

        if (backButton) backButton.onClick.AddListener(HideLevelInfoPopup);
        if (toBattleButton) toBattleButton.onClick.AddListener(HandleToBattlePressed);
        
        // Both the All and None buttons go through SetAllFilters, which performs a single catalog
        // refresh.
        if (filterAllButton) filterAllButton.onClick.AddListener(() => SetAllFilters(true));
        if (filterNoneButton) filterNoneButton.onClick.AddListener(() => SetAllFilters(false));

        RegisterFilterToggle(showObstaclesToggle);
        RegisterFilterToggle(showBasicToggle);
        RegisterFilterToggle(showEliteToggle);
        RegisterFilterToggle(showBossToggle);
        
        
        LoadLevelsAsync();
    }

    /// <summary>
    /// Loads the save, then the level assets, then indexes them, picks an area and builds its
    /// tiles, with loadingPanel shown throughout. Progress is loaded before the tiles because
    /// BuildTilesForArea reads unlock stages and high scores from it.
    /// </summary>
    private async Task LoadLevelsAsync()
    {
        // A second call, whether made while loading or after success, returns at once.
        if (isLoaded || isLoading)
            return;

        if (!tilePrefab || !tileParent)
        {
            Debug.LogError("[ArcadeLevelSelect] Missing tile prefab or parent.");
            return;
        }
    
        isLoading = true;
        if (loadingPanel)
        {
            loadingPanel.SetActive(true);
        }
    
        // Stored in the shared SelectionCache, so every reader works on this same progress object.
        SelectionCache.ProgressSaveData = ArcadeProgressSaveData.LoadOrCreate();

        IList<ArcadeLevelData> levels =
            await AssetUtility.Loader.LoadAssetsAsync<ArcadeLevelData>(addressablesKey);

        BuildIndex(levels);

        // Keeps an area chosen by SetSelectedArea before loading finished; only a blank key falls
        // back to the first sorted area. With no valid levels the key stays blank, and
        // BuildTilesForArea returns without tiles.
        if (sortedAreas.Count > 0 && string.IsNullOrWhiteSpace(selectedAreaKey))
        {
            selectedAreaKey = sortedAreas[0];
        }

        BuildTilesForArea(selectedAreaKey);

        if (loadingPanel)
        {
            loadingPanel.SetActive(false);
        }
        isLoaded = true;
        isLoading = false;
    }
    
    /// <summary>
    /// Rebuilds tiles immediately. Called before loading finishes with a non-blank key, the index
    /// is still empty, so only a warning is logged, but the key is kept and used once loading
    /// completes.
    /// </summary>
    public void SetSelectedArea(string areaKey)
    {
        selectedAreaKey = areaKey;
        BuildTilesForArea(selectedAreaKey);
    }

    /// <summary>
    /// Returns the live list, so callers see its contents change whenever BuildIndex runs again.
    /// </summary>
    public IReadOnlyList<string> GetAreas() => sortedAreas;

    /// <summary>
    /// Clears both indexes first, so a null list leaves them empty. A level is skipped when it is a
    /// null or destroyed object, when its id fails ArcadeLevelIdUtility.TryParse, or when its id
    /// was already seen; the first occurrence in load order wins.
    /// </summary>
    private void BuildIndex(IList<ArcadeLevelData> levels)
    {
        levelsByArea.Clear();
        sortedAreas.Clear();

        // Ordinal comparison makes ids that differ only in letter case distinct.
        HashSet<string> seenLevelIds = new(System.StringComparer.Ordinal);

        if (levels is null)
            return;

        foreach (ArcadeLevelData level in levels)
        {
            if (!level)
                continue;

            if (!ArcadeLevelIdUtility.TryParse(
                    level.levelId,
                    out ArcadeParsedLevelId parsed,
                    out string error))
            {
                Debug.LogError($"[ArcadeLevelSelect] {error}");
                continue;
            }

            if (!seenLevelIds.Add(level.levelId))
            {
                Debug.LogError($"[ArcadeLevelSelect] Duplicate levelId detected: {level.levelId}");
                continue;
            }
            
            // A level whose AnalysisPerfectTotalWithBonuses is zero or negative is still listed;
            // the flag only stops its tile from showing the score fill.
            bool perfectScoreValid = level.AnalysisPerfectTotalWithBonuses > 0;
            if (!perfectScoreValid)
            {
                Debug.LogError($"[ArcadeLevelSelect] Level '{level.levelId}' has AnalysisPerfectTotalWithBonuses <= 0.");
            }

            // A new area key is appended to sortedAreas exactly once, when its list is created, so
            // sortedAreas holds no duplicates.
            if (!levelsByArea.TryGetValue(parsed.AreaKey, out List<LevelEntry> entries))
            {
                entries = new List<LevelEntry>();
                levelsByArea.Add(parsed.AreaKey, entries);
                sortedAreas.Add(parsed.AreaKey);
            }

            entries.Add(new LevelEntry(level, parsed, perfectScoreValid));
        }

        // Sorting runs after all levels are added; for example, stages 3, 1, 2 end up as 1, 2, 3.
        // List.Sort is not stable, so two levels with the same stage number may appear in either
        // order.
        sortedAreas.Sort(System.StringComparer.Ordinal);

        foreach (List<LevelEntry> entries in levelsByArea.Values)
        {
            entries.Sort((a, b) => a.Parsed.StageNumber.CompareTo(b.Parsed.StageNumber));
        }
    }

    /// <summary>
    /// Always destroys the previous tiles and clears the selected tile first, so a blank or unknown
    /// key leaves the grid empty.
    /// </summary>
    private void BuildTilesForArea(string areaKey)
    {
        ClearTiles();
        selectedTile = null;

        if (string.IsNullOrWhiteSpace(areaKey))
            return;

        if (!levelsByArea.TryGetValue(areaKey, out List<LevelEntry> entries))
        {
            Debug.LogWarning($"[ArcadeLevelSelect] No levels found for area '{areaKey}'.");
            return;
        }

        // Reloads progress if the cached save was cleared after loading.
        if (SelectionCache.ProgressSaveData == null)
        {
            SelectionCache.ProgressSaveData = ArcadeProgressSaveData.LoadOrCreate();
        }

        int maxUnlockedStage = SelectionCache.ProgressSaveData.GetMaxUnlockedStage(
            areaKey,
            defaultUnlockedStage);

        var lockIconSprite = visualLibrary ? visualLibrary.LockIconSprite : null;

        foreach (LevelEntry entry in entries)
        {
            ArcadeLevelData level = entry.Level;

            ArcadeLevelTileView tile = Instantiate(tilePrefab, tileParent);
            spawnedTiles.Add(tile);

            int stage = entry.Parsed.StageNumber;
            int highScore = SelectionCache.ProgressSaveData.GetHighScore(level.levelId);
            // Example with maxUnlockedStage 3: stages 1 to 3 are unlocked, and stages 1 and 2 get
            // a score rank computed from their high score. Stage 3 shows ScoreRank.None, as every
            // locked stage does.
            bool unlocked = stage <= maxUnlockedStage;
            var scoreRank = stage < maxUnlockedStage ? level.ComputeScoreRankFromHighScore(highScore) : ScoreRank.None;
            // The fill needs an unlocked tile, a positive perfect total and a high score above
            // -9999; if any one fails, no fill is drawn.
            bool showFill = unlocked && entry.PerfectScoreValid && highScore > -9999;

            Sprite difficultySprite = visualLibrary ? visualLibrary.GetDifficultySprite(level.AnalysisDifficultyRank) : null;
            Sprite scoreSprite = visualLibrary ? visualLibrary.GetScoreSprite(scoreRank) : null;
            // The tile receives the inverse of unlocked as its locked flag, together with both
            // tints.
            tile.ApplyVisuals(level.levelThumbnail, level.levelId, highScore, difficultySprite, scoreSprite, lockIconSprite, !unlocked,
                showFill, lockedThumbnailTint, unlockedThumbnailTint);
                        

            if (tile.Button)
            {
                // tile, entry and unlocked are locals of this iteration, so each lambda keeps its
                // own tile's values. The listeners go away with the tiles on the next rebuild.
                tile.Button.onClick.AddListener(() => HandleTilePressed(tile, entry, unlocked));
            }
        }
    }

    /// <summary>
    /// Locked tiles still open the info popup, but they are shown unselected and leave selectedTile
    /// null; the popup then disables the battle button.
    /// </summary>
    private void HandleTilePressed(ArcadeLevelTileView tile, LevelEntry entry, bool unlocked)
    {
        if (tile)
        {
            if (selectedTile) selectedTile.SetSelected(false);
            tile.SetSelected(unlocked);
            selectedTile = unlocked ? tile : null;
        }

        if (clickEvent)
            clickEvent.RaiseEvent();

        OpenLevelInfoPopup(entry.Level, unlocked);
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so old tiles can stay in the hierarchy briefly
    /// beside newly spawned ones. Entries already destroyed elsewhere are skipped by the Unity null
    /// check.
    /// </summary>
    private void ClearTiles()
    {
        foreach (ArcadeLevelTileView tile in spawnedTiles)
        {
            if (!tile)
                continue;

            Destroy(tile.gameObject);
        }

        spawnedTiles.Clear();
    }
    
    /// <summary>
    /// Only toggles the panel and raises the sound event; tiles are not rebuilt here.
    /// </summary>
    private void OpenLevelSelectPanel()
    {
        if (levelSelectPanel)
            levelSelectPanel.SetActive(true);

        if (popupOpenEvent)
            popupOpenEvent.RaiseEvent();
    }

    private void CloseLevelSelectPanel()
    {
        if (levelSelectPanel)
            levelSelectPanel.SetActive(false);

        if (popupCloseEvent)
            popupCloseEvent.RaiseEvent();
    }

    /// <summary>
    /// Order matters here. BuildCatalogList resets the catalog and its selection, and SetAllFilters
    /// then turns every toggle on and does the single refresh that binds tiles and selects the
    /// first entry. Refreshing before the rebuild would show the previous level's catalog.
    /// </summary>
    private void OpenLevelInfoPopup(ArcadeLevelData level, bool unlocked)
    {
        selectedLevel = level;
        selectedUnlocked = unlocked;

        if (levelInfoPopupRoot)
            levelInfoPopupRoot.SetActive(true);

        BindLevelSummary(level);
        BuildCatalogList(level);
        SetAllFilters(true);

        if (toBattleButton)
            toBattleButton.interactable = unlocked;

        if (popupOpenEvent)
            popupOpenEvent.RaiseEvent();
    }

    /// <summary>
    /// Only hides the root. Catalog tiles and selection remain until the next level's popup
    /// replaces them.
    /// </summary>
    private void HideLevelInfoPopup()
    {
        if (levelInfoPopupRoot)
            levelInfoPopupRoot.SetActive(false);

        if (popupCloseEvent)
            popupCloseEvent.RaiseEvent();
    }

    /// <summary>
    /// Rechecks the unlock flag even though the button is made non-interactable for locked levels.
    /// The level is written to SelectionCache.SelectedLevelData before the scene load is requested.
    /// </summary>
    private void HandleToBattlePressed()
    {
        if (!selectedUnlocked || !selectedLevel)
            return;

        if (clickEvent)
            clickEvent.RaiseEvent();

        SelectionCache.SelectedLevelData = selectedLevel;
        SceneLoadingManager.Instance.LoadScene(LoadingMode.Local, sceneToLoad, true);
    }

    /// <summary>
    /// Formats: F2 gives two decimals, so 12.345 reads 12.35; N0 gives a whole number with group
    /// separators; P0 multiplies by 100 with no decimals, so a curveChance of 0.25 reads as 25 %.
    /// Separators and symbol spacing follow the current culture.
    /// </summary>
    private void BindLevelSummary(ArcadeLevelData level)
    {
        if (!level)
            return;

        if (levelIdLabel)
            levelIdLabel.text = level.levelId ?? string.Empty;

        if (difficultyRankImage)
        {
            difficultyRankImage.sprite = visualLibrary
                ? visualLibrary.GetDifficultySprite(level.AnalysisDifficultyRank)
                : null;
            // The rank image hides itself when no sprite was found, through Unity's object-to-bool
            // conversion.
            difficultyRankImage.gameObject.SetActive(difficultyRankImage.sprite);
        }

        if (difficultyScoreLabel)
            difficultyScoreLabel.text = level.AnalysisDifficultyScore100.ToString("F2");

        if (lengthLabel)
            lengthLabel.text = level.maxSegments.ToString("N0");

        if (curveRatioLabel)
            curveRatioLabel.text = level.curveChance.ToString("P0");

        if (verticalityRatioLabel)
            verticalityRatioLabel.text = level.verticalCurveChance.ToString("P0");
    }

    #region Filter

    /// <summary>
    /// The toggle's new value is ignored, because each refresh rereads all four toggles.
    /// </summary>
    private void RegisterFilterToggle(Toggle toggle)
    {
        if (!toggle)
            return;

        toggle.onValueChanged.AddListener(_ => OnFilterToggleChanged());
    }

    private void OnFilterToggleChanged()
    {
        if (isUpdatingFilters)
            return;

        RefreshCatalogTiles();
    }

    /// <summary>
    /// Setting isOn raises onValueChanged only for toggles whose value actually changes. With the
    /// guard set, those calls return early, and the explicit refresh at the end always runs, even
    /// when no toggle changed.
    /// </summary>
    private void SetAllFilters(bool show)
    {
        isUpdatingFilters = true;

        if (showObstaclesToggle) showObstaclesToggle.isOn = show;
        if (showBasicToggle) showBasicToggle.isOn = show;
        if (showEliteToggle) showEliteToggle.isOn = show;
        if (showBossToggle) showBossToggle.isOn = show;

        isUpdatingFilters = false;
        RefreshCatalogTiles();
    }
    
    #endregion

    #region Spawnable Catalog

    /// <summary>
    /// Adds enemies, then bosses, then obstacles to catalogEntries, dropping any entry without an
    /// id and keeping one entry per id within each kind. It clears the selection but does not touch
    /// the catalog tiles; RefreshCatalogTiles shows the new list.
    /// </summary>
    private void BuildCatalogList(ArcadeLevelData level)
    {
        catalogEntries.Clear();
        selectedCatalogEntry = null;
        selectedCatalogTile = null;

        if (!level)
            return;

        // ---------------------------
        // Enemies
        // ---------------------------
        HashSet<string> seenEnemies = new(System.StringComparer.Ordinal);
        // Enemies are keyed by ModelName. Repeated spawns of one archetype, or different
        // archetypes sharing a model name, give one catalog entry taken from the first spawn.
        if (level.enemySpawns != null)
        {
            foreach (EnemySpawnEntry spawn in level.enemySpawns)
            {
                EnemyArchetypeData archetype = spawn.archetype;
                if (!archetype)
                    continue;

                string id = archetype.ModelName;
                if (string.IsNullOrWhiteSpace(id))
                {
                    continue;
                }

                if (!seenEnemies.Add(id))
                {
                    continue;
                }

                catalogEntries.Add(new SpawnableCatalogEntry
                {
                    Kind = SpawnableKind.Enemy,
                    Enemy = archetype,
                    Icon = archetype.DisplayImage,
                    Id = id,
                    EnemyClass = archetype.EnemyClass
                });
            }
        }
        
        // ---------------------------
        // Bosses
        // ---------------------------
        HashSet<string> seenBosses = new(System.StringComparer.Ordinal);

        // Bosses are listed only in BossArena levels and are keyed by BossId across all waves.
        // Their EnemyClass is set to Boss so the boss filter and badge apply.
        if (level.endMode == LevelEndMode.BossArena && level.bossWaves != null)
        {
            foreach (ArenaBossWave wave in level.bossWaves)
            {
                List<ArenaBossSpawn> spawns = wave.spawns;
                if (spawns == null)
                    continue;

                foreach (ArenaBossSpawn spawn in spawns)
                {
                    var archetype = spawn.archetype;
                    if (!archetype)
                        continue;

                    string id = archetype.BossId;
                    if (string.IsNullOrWhiteSpace(id) || !seenBosses.Add(id))
                    {
                        continue;
                    }

                    catalogEntries.Add(new SpawnableCatalogEntry
                    {
                        Kind = SpawnableKind.Boss,
                        Boss = archetype,
                        Icon = archetype.DisplayImage,
                        Id = id,
                        EnemyClass = EnemyClass.Boss
                    });
                }
            }
        }


        // ---------------------------
        // Obstacles
        // Group duplicates by obstacle data id.
        // Keep the smallest and largest footprint area and the highest difficulty.
        // ---------------------------
        Dictionary<string, ObstacleCatalogInfo> obstacleGroups = new(System.StringComparer.Ordinal);

        if (level.obstacleSpawns != null)
        {
            foreach (ObstacleSpawnEntry rawSpawn in level.obstacleSpawns)
            {
                var spawn = rawSpawn;

                ArcadeObstacleData data = ResolveObstacleData(spawn);
                if (!data)
                    continue;

                string id = data.ObstacleId;
                if (string.IsNullOrWhiteSpace(id))
                {
                    continue;
                }

                // Footprint area is the normalized size squared. A size of 3 gives 9 cells, and
                // with a base difficulty of 1.5 the computed difficulty is 13.5; a negative base
                // difficulty is clamped to 0 first.
                CellFootprint footprint = spawn.footprint.Normalized();
                int footprintArea = footprint.Size * footprint.Size;
                float baseDifficulty = Mathf.Max(0f, data.BaseDifficultyAtUnitScale);
                float computedDifficulty = baseDifficulty * footprintArea;

                // ObstacleCatalogInfo is a struct, so TryGetValue hands back a copy; writing it
                // back into the dictionary is what keeps the merged values.
                if (obstacleGroups.TryGetValue(id, out ObstacleCatalogInfo existing))
                {
                    existing.MinFootprintArea = Mathf.Min(existing.MinFootprintArea, footprintArea);
                    existing.MaxFootprintArea = Mathf.Max(existing.MaxFootprintArea, footprintArea);
                    existing.MaxComputedDifficulty = Mathf.Max(existing.MaxComputedDifficulty, computedDifficulty);
                    obstacleGroups[id] = existing;
                }
                else
                {
                    obstacleGroups.Add(id, new ObstacleCatalogInfo
                    {
                        Data = data,
                        MinFootprintArea = footprintArea,
                        MaxFootprintArea = footprintArea,
                        MaxComputedDifficulty = computedDifficulty
                    });
                }
            }
        }

        // One entry per grouped id, carrying the merged struct by value. RefreshCatalogTiles
        // checks EnemyClass only for the enemy kind, so the class given here does not affect
        // filtering.
        foreach (ObstacleCatalogInfo obstacle in obstacleGroups.Values)
        {
            catalogEntries.Add(new SpawnableCatalogEntry
            {
                Kind = SpawnableKind.Obstacle,
                Obstacle = obstacle,
                Icon = obstacle.Data ? obstacle.Data.DisplayImage : null,
                Id = obstacle.Data ? obstacle.Data.ObstacleId : string.Empty,

                // Not displayed for obstacles.
                EnemyClass = EnemyClass.Grunt
            });
        }
    }

    /// <summary>
    /// Filters catalogEntries by the toggles into filteredCatalogEntries, grows the tile pool as
    /// needed, binds the first N tiles and hides the rest. Without a catalog prefab or parent,
    /// nothing is shown and the details panel is cleared.
    /// </summary>
    private void RefreshCatalogTiles()
    {
        filteredCatalogEntries.Clear();

        if (!spawnableTilePrefab || !spawnableTileParent)
        {
            ClearDetailsPanel();
            return;
        }

        // An unassigned toggle counts as on, so its category is always shown.
        bool showObstacles = !showObstaclesToggle || showObstaclesToggle.isOn;
        bool showBasic = !showBasicToggle || showBasicToggle.isOn;
        bool showElite = !showEliteToggle || showEliteToggle.isOn;
        bool showBoss = !showBossToggle || showBossToggle.isOn;

        // Enemies whose class is none of Grunt, Elite or Boss pass every filter. The Boss toggle
        // covers both boss-class enemies and boss entries.
        foreach (SpawnableCatalogEntry entry in catalogEntries)
        {
            if (entry.Kind == SpawnableKind.Obstacle && !showObstacles)
                continue;

            if (entry.Kind == SpawnableKind.Enemy &&
                entry.EnemyClass == EnemyClass.Grunt &&
                !showBasic)
                continue;

            if (entry.Kind == SpawnableKind.Enemy &&
                entry.EnemyClass == EnemyClass.Elite &&
                !showElite)
                continue;

            if (entry.Kind == SpawnableKind.Enemy &&
                entry.EnemyClass == EnemyClass.Boss &&
                !showBoss)
                continue;

            if (entry.Kind == SpawnableKind.Boss && !showBoss)
                continue;

            filteredCatalogEntries.Add(entry);
        }

        EnsureCatalogTileCount(filteredCatalogEntries.Count);
        // The loop below indexes spawnedCatalogTiles by filtered position, so it needs at least as
        // many tiles as filtered entries.
        if (spawnedCatalogTiles.Count < filteredCatalogEntries.Count)
        {
            ClearDetailsPanel();
            return;
        }

        for (int i = 0; i < spawnedCatalogTiles.Count; i++)
        {
            SpawnableTileView tile = spawnedCatalogTiles[i];
            if (!tile)
                continue;

            // Example: with 5 pooled tiles and 3 filtered entries, tiles 0 to 2 are active and
            // tiles 3 and 4 are hidden. Hidden tiles keep their old visuals until they are reused.
            bool active = i < filteredCatalogEntries.Count;
            tile.gameObject.SetActive(active);

            if (!active)
                continue;

            SpawnableCatalogEntry entry = filteredCatalogEntries[i];
            Sprite badgeSprite = entry.Kind switch
            {
                SpawnableKind.Enemy => visualLibrary ? visualLibrary.GetEnemyClassSprite(entry.EnemyClass) : null,
                SpawnableKind.Boss => visualLibrary ? visualLibrary.GetEnemyClassSprite(EnemyClass.Boss) : null,
                _ => visualLibrary ? visualLibrary.ObstacleSprite : null
            };
            tile.ApplyVisuals(entry.Icon, entry.Id, badgeSprite);
            // Compares by reference. A selection that survives filtering stays highlighted, and
            // its tile is recorded again because its position may have shifted.
            bool isSelectedEntry = entry == selectedCatalogEntry;
            tile.SetSelected(isSelectedEntry);
            if (isSelectedEntry)
                selectedCatalogTile = tile;

            if (tile.Button)
            {
                // Pooled tiles are rebound on every refresh, so old listeners are removed to keep
                // one handler per click.
                tile.Button.onClick.RemoveAllListeners();
                tile.Button.onClick.AddListener(() => SelectCatalogEntry(entry, tile));
            }
        }

        // If the selected entry was filtered out, or nothing is selected yet, the first visible
        // entry is selected. This is what picks an entry right after a level opens.
        if (filteredCatalogEntries.Count == 0)
        {
            ClearDetailsPanel();
        }
        else if (selectedCatalogEntry == null ||
                 !filteredCatalogEntries.Contains(selectedCatalogEntry))
        {
            SelectCatalogEntry(filteredCatalogEntries[0], spawnedCatalogTiles[0]);
        }
    }

    /// <summary>
    /// Never destroys tiles, so the pool only grows to the largest filtered count seen.
    /// </summary>
    private void EnsureCatalogTileCount(int count)
    {
        if (!spawnableTilePrefab || !spawnableTileParent)
            return;

        while (spawnedCatalogTiles.Count < count)
        {
            SpawnableTileView tile = Instantiate(spawnableTilePrefab, spawnableTileParent);
            spawnedCatalogTiles.Add(tile);
        }
    }

    /// <summary>
    /// Moves the highlight from the previous tile to the new one, then fills the details panel that
    /// matches the entry's kind. A null entry clears the panel instead.
    /// </summary>
    private void SelectCatalogEntry(SpawnableCatalogEntry entry, SpawnableTileView tile)
    {
        if (selectedCatalogTile)
            selectedCatalogTile.SetSelected(false);

        selectedCatalogEntry = entry;
        selectedCatalogTile = tile;

        if (selectedCatalogTile)
            selectedCatalogTile.SetSelected(true);

        if (entry == null)
        {
            ClearDetailsPanel();
            return;
        }

        if (entry.Kind == SpawnableKind.Enemy)
            BindEnemyDetails(entry.Enemy);
        else if (entry.Kind == SpawnableKind.Boss)
            BindBossDetails(entry.Boss);
        else
            BindObstacleDetails(entry.Obstacle);
    }

    /// <summary>
    /// Forgets the selected entry and tile and hides both details panels.
    /// </summary>
    private void ClearDetailsPanel()
    {
        selectedCatalogEntry = null;
        selectedCatalogTile = null;

        if (enemyDetailsRoot)
            enemyDetailsRoot.SetActive(false);

        if (obstacleDetailsRoot)
            obstacleDetailsRoot.SetActive(false);
    }

    /// <summary>
    /// Switches the visible panel before the null checks, then fills the header, stat rows and
    /// score rows from the enemy archetype.
    /// </summary>
    private void BindEnemyDetails(EnemyArchetypeData archetype)
    {
        if (enemyDetailsRoot)
            enemyDetailsRoot.SetActive(true);

        if (obstacleDetailsRoot)
            obstacleDetailsRoot.SetActive(false);

        if (enemyDetails == null || !archetype)
            return;

        if (enemyDetails.IconImage)
        {
            enemyDetails.IconImage.sprite = archetype.DisplayImage;
            enemyDetails.IconImage.gameObject.SetActive(archetype.DisplayImage);
        }

        if (enemyDetails.NameLabel)
            enemyDetails.NameLabel.text = archetype.DisplayName ?? string.Empty;

        if (enemyDetails.IdLabel)
            enemyDetails.IdLabel.text = archetype.ModelName ?? string.Empty;

        if (enemyDetails.ClassImage)
        {
            enemyDetails.ClassImage.sprite = visualLibrary
                ? visualLibrary.GetEnemyClassSprite(archetype.EnemyClass)
                : null;
            enemyDetails.ClassImage.gameObject.SetActive(enemyDetails.ClassImage.sprite);
        }

        if (enemyDetails.DifficultyImage)
        {
            // DifficultyRating goes through the same score-to-rank conversion as level scores, so
            // enemies, bosses and obstacles share the rank sprites.
            DifficultyRank rank = ArcadeLevelData.ComputeRankFromScore(archetype.DifficultyRating);
            enemyDetails.DifficultyImage.sprite = visualLibrary
                ? visualLibrary.GetDifficultySprite(rank)
                : null;
            enemyDetails.DifficultyImage.gameObject.SetActive(enemyDetails.DifficultyImage.sprite);
        }

        if (enemyDetails.DifficultyRatingLabel)
            enemyDetails.DifficultyRatingLabel.text = archetype.DifficultyRating.ToString("N0");

        enemyDetails.HpRow?.Set(archetype.MaxHP.ToString("N0"));
        
        // A shield of zero or less hides the shield row instead of showing 0.
        if(archetype.MaxShield > 0)
            enemyDetails.ShieldRow?.Set(archetype.MaxShield.ToString("N0"));
        else
            enemyDetails.ShieldRow?.Set(string.Empty, false);
        // Shows "—" when the primary weapon cannot be resolved.
        enemyDetails.DamagePerShotRow?.Set(GetPrimaryWeaponDamageText(archetype));
        enemyDetails.FireRangeRow?.Set(archetype.FireRange.ToString("F1"));
        enemyDetails.TargetingDelayRow?.Set(archetype.TargetingDelay.ToString("F2"));
        enemyDetails.AccuracyRow?.Set(archetype.AccuracyRate.ToString("P0"));
        enemyDetails.MissOffsetRow?.Set(archetype.AccuracyMaxOffsetMeters.ToString("N0"));

        // Movement
        enemyDetails.UsesResonanceRow?.Set(archetype.UsesResonanceForMovement ? "Yes" : "No");
        // Shown as "min - max" with one decimal each; for example, 4.2 and 10 give "4.2 - 10.0".
        enemyDetails.SpeedRangeRow?.Set($"{archetype.ResonanceSpeed.min:F1} - {archetype.ResonanceSpeed.max:F1}");
        enemyDetails.AccelerationRow?.Set(archetype.Acceleration.ToString("F1"));
        enemyDetails.DecelerationRow?.Set(archetype.Deceleration.ToString("F1"));

        // Resonance
        enemyDetails.ResonanceMaxRow?.Set(archetype.ResonanceMax.ToString("F1"));
        enemyDetails.ResonanceRegenRow?.Set(archetype.ResonanceRegenPerSecond.ToString("F1"));
        enemyDetails.ResonanceDrainRow?.Set(archetype.ResonanceBoostDrainPerSecond.ToString("F1"));
        enemyDetails.ResonanceEnterBoostRow?.Set(archetype.ResonanceEnterBoostFraction.ToString("P0"));

        // Ground behavior
        enemyDetails.DesiredOffsetRow?.Set(archetype.DesiredOffset.ToString("F1"));
        enemyDetails.DistanceToleranceRow?.Set(archetype.DistanceTolerance.ToString("F1"));
        enemyDetails.LoseDistanceRow?.Set(archetype.LosePlayerDistance.ToString("F1"));
        enemyDetails.DetectionDistanceRow?.Set(archetype.DetectionDistance.ToString("F1"));

        // Evade
        bool showEvade = archetype.EnemyClass == EnemyClass.Elite || archetype.CanEvade;
        if (enemyDetails.EliteEvadeGroup)
            enemyDetails.EliteEvadeGroup.SetActive(showEvade);

        if (showEvade)
        {
            enemyDetails.CanEvadeRow?.Set(archetype.CanEvade ? "Yes" : "No");
            enemyDetails.EvadeCostRow?.Set(archetype.EvadeCost.ToString("F1"));
            enemyDetails.EvadeCooldownRow?.Set(archetype.EvadeCooldown.ToString("F1"));
        }

        // Rewards / penalties
        enemyDetails.KillScoreRow?.Set(archetype.KillScore.ToString("N0"));
        enemyDetails.OverspeedBonusRow?.Set(archetype.OverspeedBonusScore.ToString("N0"));
        enemyDetails.CrashTimePenaltyRow?.Set(archetype.CrashTimePenaltySeconds.ToString("F1"));
        enemyDetails.CrashScorePenaltyRow?.Set(archetype.CrashScorePenalty.ToString("N0"));
    }

    /// <summary>
    /// Reuses the enemy panel: the header fields come from the boss archetype, every stat row is
    /// hidden, and the kill score row shows DefeatScore.
    /// </summary>
    private void BindBossDetails(BossArchetypeData archetype)
    {
        if (enemyDetailsRoot)
            enemyDetailsRoot.SetActive(true);

        if (obstacleDetailsRoot)
            obstacleDetailsRoot.SetActive(false);

        if (enemyDetails == null || !archetype)
            return;

        if (enemyDetails.IconImage)
        {
            enemyDetails.IconImage.sprite = archetype.DisplayImage;
            enemyDetails.IconImage.gameObject.SetActive(archetype.DisplayImage);
        }

        if (enemyDetails.NameLabel)
            enemyDetails.NameLabel.text = archetype.DisplayName ?? string.Empty;

        if (enemyDetails.IdLabel)
            enemyDetails.IdLabel.text = archetype.BossId ?? string.Empty;

        if (enemyDetails.ClassImage)
        {
            enemyDetails.ClassImage.sprite = visualLibrary
                ? visualLibrary.GetEnemyClassSprite(EnemyClass.Boss)
                : null;
            enemyDetails.ClassImage.gameObject.SetActive(enemyDetails.ClassImage.sprite);
        }

        if (enemyDetails.DifficultyImage)
        {
            DifficultyRank rank = ArcadeLevelData.ComputeRankFromScore(archetype.DifficultyRating);
            enemyDetails.DifficultyImage.sprite = visualLibrary
                ? visualLibrary.GetDifficultySprite(rank)
                : null;
            enemyDetails.DifficultyImage.gameObject.SetActive(enemyDetails.DifficultyImage.sprite);
        }

        if (enemyDetails.DifficultyRatingLabel)
            enemyDetails.DifficultyRatingLabel.text = archetype.DifficultyRating.ToString("N0");

        // Movement and weapon rows are hidden for bosses.
        enemyDetails.HpRow?.Set(string.Empty, false);
        enemyDetails.ShieldRow?.Set(string.Empty, false);
        enemyDetails.DamagePerShotRow?.Set(string.Empty, false);
        enemyDetails.FireRangeRow?.Set(string.Empty, false);
        enemyDetails.TargetingDelayRow?.Set(string.Empty, false);
        enemyDetails.AccuracyRow?.Set(string.Empty, false);
        enemyDetails.MissOffsetRow?.Set(string.Empty, false);

        enemyDetails.UsesResonanceRow?.Set(string.Empty, false);
        enemyDetails.SpeedRangeRow?.Set(string.Empty, false);
        enemyDetails.AccelerationRow?.Set(string.Empty, false);
        enemyDetails.DecelerationRow?.Set(string.Empty, false);

        enemyDetails.ResonanceMaxRow?.Set(string.Empty, false);
        enemyDetails.ResonanceRegenRow?.Set(string.Empty, false);
        enemyDetails.ResonanceDrainRow?.Set(string.Empty, false);
        enemyDetails.ResonanceEnterBoostRow?.Set(string.Empty, false);

        enemyDetails.DesiredOffsetRow?.Set(string.Empty, false);
        enemyDetails.DistanceToleranceRow?.Set(string.Empty, false);
        enemyDetails.LoseDistanceRow?.Set(string.Empty, false);
        enemyDetails.DetectionDistanceRow?.Set(string.Empty, false);

        if (enemyDetails.EliteEvadeGroup)
            enemyDetails.EliteEvadeGroup.SetActive(false);

        // Boss reward is DefeatScore.
        enemyDetails.KillScoreRow?.Set(archetype.DefeatScore.ToString("N0"));
        enemyDetails.OverspeedBonusRow?.Set(string.Empty, false);
        enemyDetails.CrashTimePenaltyRow?.Set(string.Empty, false);
        enemyDetails.CrashScorePenaltyRow?.Set(string.Empty, false);
    }

    /// <summary>
    /// Reads the merged group info. The difficulty rank and text both use the largest computed
    /// difficulty among the level's spawns of that obstacle.
    /// </summary>
    private void BindObstacleDetails(ObstacleCatalogInfo obstacleInfo)
    {
        if (enemyDetailsRoot)
            enemyDetailsRoot.SetActive(false);

        if (obstacleDetailsRoot)
            obstacleDetailsRoot.SetActive(true);

        ArcadeObstacleData archetype = obstacleInfo.Data;
        if (obstacleDetails == null || !archetype)
            return;

        if (obstacleDetails.IconImage)
        {
            obstacleDetails.IconImage.sprite = archetype.DisplayImage;
            obstacleDetails.IconImage.gameObject.SetActive(archetype.DisplayImage);
        }

        if (obstacleDetails.NameLabel)
            obstacleDetails.NameLabel.text = archetype.DisplayName ?? string.Empty;

        if (obstacleDetails.IdLabel)
            obstacleDetails.IdLabel.text = archetype.ObstacleId ?? string.Empty;

        if (obstacleDetails.DifficultyImage)
        {
            DifficultyRank rank = ArcadeLevelData.ComputeRankFromScore(obstacleInfo.MaxComputedDifficulty);
            obstacleDetails.DifficultyImage.sprite = visualLibrary
                ? visualLibrary.GetDifficultySprite(rank)
                : null;
            obstacleDetails.DifficultyImage.gameObject.SetActive(obstacleDetails.DifficultyImage.sprite);
        }

        if (obstacleDetails.DifficultyText)
            obstacleDetails.DifficultyText.text = obstacleInfo.MaxComputedDifficulty.ToString("F2");

        // Mean of the smallest and largest footprint areas: areas 4 and 16 give 10.00, and a
        // single spawn of area 9 gives 9.00.
        float midScale = 0.5f * (obstacleInfo.MinFootprintArea + obstacleInfo.MaxFootprintArea);
        
        obstacleDetails.MidScaleRow?.Set(midScale.ToString("F2"));
        obstacleDetails.BaseDodgeScoreRow?.Set(archetype.BaseDodgeScoreAtUnitScale.ToString("F1"));
        obstacleDetails.CrashTimePenaltyRow?.Set(archetype.CrashTimePenaltySeconds.ToString("F1"));
        obstacleDetails.CrashScorePenaltyRow?.Set(archetype.CrashScorePenalty.ToString("N0"));
    }

    /// <summary>
    /// Returns the spawn's own obstacleData when it is set; otherwise it falls back to the data on
    /// the spawn's obstaclePrefab, and to null when neither yields one.
    /// </summary>
    private static ArcadeObstacleData ResolveObstacleData(ObstacleSpawnEntry spawn)
    {
        ArcadeObstacleData data = spawn.obstacleData;

        ObstacleBehaviour prefab = spawn.obstaclePrefab
            ? spawn.obstaclePrefab
            : (data ? data.ObstaclePrefab : null);

        if (!data && prefab)
            data = prefab.ObstacleData;

        return data;
    }

    /// <summary>
    /// Returns the primary weapon's damage as a whole number, or "—" when the archetype, weapon
    /// list, index or weapon is missing or out of range.
    /// </summary>
    private static string GetPrimaryWeaponDamageText(EnemyArchetypeData archetype)
    {
        if (!archetype)
            return "—";

        IReadOnlyList<WeaponData> weapons = archetype.Weapons;
        if (weapons == null || weapons.Count == 0)
            return "—";

        int index = archetype.PrimaryWeaponIndex;
        if (index < 0 || index >= weapons.Count)
            return "—";

        WeaponData weapon = weapons[index];
        if (!weapon)
            return "—";

        return weapon.damage.ToString("N0");
    }

    #endregion

    /// <summary>
    /// One label row. Set writes the text, turning null into an empty string, and shows or hides
    /// the row root; either reference may be unassigned.
    /// </summary>
    [System.Serializable]
    private sealed class DetailRow
    {
        [SerializeField] private GameObject root;
        [SerializeField] private TMP_Text value;

        public void Set(string text, bool show = true)
        {
            if (value)
                value.text = text ?? string.Empty;

            if (root)
                root.SetActive(show);
        }
    }

    /// <summary>
    /// Inspector references for the panel shared by enemies and bosses, exposed read-only. Any of
    /// them may be left empty, because every use checks it first.
    /// </summary>
    [System.Serializable]
    private sealed class EnemyDetailBindings
    {
        [SerializeField] private Image iconImage;
        [SerializeField] private TMP_Text nameLabel;
        [SerializeField] private TMP_Text idLabel;
        [SerializeField] private Image classImage;
        [SerializeField] private Image difficultyImage;
        [SerializeField] private TMP_Text difficultyRatingLabel;
        [SerializeField] private DetailRow hpRow;
        [SerializeField] private DetailRow shieldRow;
        [SerializeField] private DetailRow damagePerShotRow;
        [SerializeField] private DetailRow fireRangeRow;
        [SerializeField] private DetailRow targetingDelayRow;
        [SerializeField] private DetailRow accuracyRow;
        [SerializeField] private DetailRow missOffsetRow;
        [SerializeField] private DetailRow usesResonanceRow;
        [SerializeField] private DetailRow speedRangeRow;
        [SerializeField] private DetailRow accelerationRow;
        [SerializeField] private DetailRow decelerationRow;
        [SerializeField] private DetailRow resonanceMaxRow;
        [SerializeField] private DetailRow resonanceRegenRow;
        [SerializeField] private DetailRow resonanceDrainRow;
        [SerializeField] private DetailRow resonanceEnterBoostRow;
        [SerializeField] private DetailRow desiredOffsetRow;
        [SerializeField] private DetailRow distanceToleranceRow;
        [SerializeField] private DetailRow loseDistanceRow;
        [SerializeField] private DetailRow detectionDistanceRow;
        [SerializeField] private GameObject eliteEvadeGroup;
        [SerializeField] private DetailRow canEvadeRow;
        [SerializeField] private DetailRow evadeCostRow;
        [SerializeField] private DetailRow evadeCooldownRow;
        [SerializeField] private DetailRow killScoreRow;
        [SerializeField] private DetailRow overspeedBonusRow;
        [SerializeField] private DetailRow crashTimePenaltyRow;
        [SerializeField] private DetailRow crashScorePenaltyRow;

        public Image IconImage => iconImage;
        public TMP_Text NameLabel => nameLabel;
        public TMP_Text IdLabel => idLabel;
        public Image ClassImage => classImage;
        public Image DifficultyImage => difficultyImage;
        public TMP_Text DifficultyRatingLabel => difficultyRatingLabel;
        public DetailRow HpRow => hpRow;
        public DetailRow ShieldRow => shieldRow;
        public DetailRow DamagePerShotRow => damagePerShotRow;
        public DetailRow FireRangeRow => fireRangeRow;
        public DetailRow TargetingDelayRow => targetingDelayRow;
        public DetailRow AccuracyRow => accuracyRow;
        public DetailRow MissOffsetRow => missOffsetRow;
        public DetailRow UsesResonanceRow => usesResonanceRow;
        public DetailRow SpeedRangeRow => speedRangeRow;
        public DetailRow AccelerationRow => accelerationRow;
        public DetailRow DecelerationRow => decelerationRow;
        public DetailRow ResonanceMaxRow => resonanceMaxRow;
        public DetailRow ResonanceRegenRow => resonanceRegenRow;
        public DetailRow ResonanceDrainRow => resonanceDrainRow;
        public DetailRow ResonanceEnterBoostRow => resonanceEnterBoostRow;
        public DetailRow DesiredOffsetRow => desiredOffsetRow;
        public DetailRow DistanceToleranceRow => distanceToleranceRow;
        public DetailRow LoseDistanceRow => loseDistanceRow;
        public DetailRow DetectionDistanceRow => detectionDistanceRow;
        public GameObject EliteEvadeGroup => eliteEvadeGroup;
        public DetailRow CanEvadeRow => canEvadeRow;
        public DetailRow EvadeCostRow => evadeCostRow;
        public DetailRow EvadeCooldownRow => evadeCooldownRow;
        public DetailRow KillScoreRow => killScoreRow;
        public DetailRow OverspeedBonusRow => overspeedBonusRow;
        public DetailRow CrashTimePenaltyRow => crashTimePenaltyRow;
        public DetailRow CrashScorePenaltyRow => crashScorePenaltyRow;
    }

    /// <summary>
    /// Same pattern as the enemy bindings, for the obstacle panel.
    /// </summary>
    [System.Serializable]
    private sealed class ObstacleDetailBindings
    {
        [SerializeField] private Image iconImage;
        [SerializeField] private TMP_Text nameLabel;
        [SerializeField] private TMP_Text idLabel;
        [SerializeField] private TMP_Text difficultyText;
        [SerializeField] private Image difficultyImage;
        [SerializeField] private DetailRow midScaleRow;
        [SerializeField] private DetailRow baseDodgeScoreRow;
        [SerializeField] private DetailRow crashTimePenaltyRow;
        [SerializeField] private DetailRow crashScorePenaltyRow;

        public Image IconImage => iconImage;
        public TMP_Text NameLabel => nameLabel;
        public TMP_Text IdLabel => idLabel;
        public TMP_Text DifficultyText => difficultyText;
        public Image DifficultyImage => difficultyImage;
        public DetailRow MidScaleRow => midScaleRow;
        public DetailRow BaseDodgeScoreRow => baseDodgeScoreRow;
        public DetailRow CrashTimePenaltyRow => crashTimePenaltyRow;
        public DetailRow CrashScorePenaltyRow => crashScorePenaltyRow;
    }

    /// <summary>
    /// Chooses which fields of a catalog entry are filled and which details binder handles it.
    /// </summary>
    private enum SpawnableKind
    {
        Enemy,
        Boss,
        Obstacle
    }

    /// <summary>
    /// Only the field that matches Kind is set, and the others keep their defaults. Entries are
    /// compared by reference when tracking the selection.
    /// </summary>
    private sealed class SpawnableCatalogEntry
    {
        public SpawnableKind Kind { get; set; }
        public EnemyArchetypeData Enemy { get; set; }
        public BossArchetypeData Boss { get; set; }
        public ObstacleCatalogInfo Obstacle { get; set; }
        public Sprite Icon { get; set; }
        public string Id { get; set; }
        public EnemyClass EnemyClass { get; set; }
    }

    /// <summary>
    /// Merged view of every spawn of one obstacle id in a level: its footprint range and its
    /// highest computed difficulty.
    /// </summary>
    private struct ObstacleCatalogInfo
    {
        public ArcadeObstacleData Data { get; set; }
        public int MinFootprintArea { get; set; }
        public int MaxFootprintArea { get; set; }
        public float MaxComputedDifficulty { get; set; }
    }
    
    /// <summary>
    /// Immutable pairing of a level with its parsed id and the perfect-score check, as built by
    /// BuildIndex.
    /// </summary>
    private readonly struct LevelEntry
    {
        public LevelEntry(ArcadeLevelData level, ArcadeParsedLevelId parsed, bool perfectScoreValid)
        {
            Level = level;
            Parsed = parsed;
            PerfectScoreValid = perfectScoreValid;
        }

        public ArcadeLevelData Level { get; }
        public ArcadeParsedLevelId Parsed { get; }
        public bool PerfectScoreValid { get; }
    }
}
