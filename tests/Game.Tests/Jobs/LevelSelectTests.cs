/*
 * Tests the arcade level select reached from the Home scene's Arcade button, and the rules beneath
 * it: level id parsing and stage order, unlocks and high scores saved in arcade_progress.json with
 * its .tmp and .bak fallbacks, and the score and difficulty ranks. xUnit builds a new instance for
 * each test, so each test gets its own online JobScene with an existing data folder and starts
 * with the arcade selection cleared. UI tests call SceneHost.Setup, seed the save, load Home and
 * read tiles through UIDriver. The rule tests call ArcadeProgressSaveData, ArcadeLevelIdUtility
 * and ArcadeLevelData directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Host.Content;
using Host.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs
{
    // Inside Game.Tests the name Engine is a test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;

    /// <summary>
    /// Job G7, the arcade level select on the Home scene's launch page, and the rules it rests on:
    /// level id parsing and stage order, the unlock and high score rules of arcade_progress.json
    /// with its .tmp/.bak recovery, and the ranks shown from scores.
    /// </summary>
    [Collection("Engine")]
    public class LevelSelectTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the engine reset and
        /// GAME_DATA_DIR are in place before ClearSelection runs. createDataDir lets Seed write
        /// into the folder straight away.
        /// </summary>
        private readonly JobScene scene = JobScene.Online("levelselect-test-", "levelselect-project", createDataDir: true);

        /// <summary>
        /// Clears any arcade selection left by an earlier test, since the G7 test expects
        /// SelectionCache.SelectedLevelData to be null after a locked stage's To Battle.
        /// </summary>
        public LevelSelectTests() => ArcadeRun.ClearSelection(andPlane: false);

        public void Dispose()
        {
            // The scene goes first, resetting the engine, restoring the environment and deleting
            // the data folder; the selection is then cleared again so the next test does not
            // inherit it.
            scene.Dispose();
            ArcadeRun.ClearSelection(andPlane: false);
        }

        private string dataDir => scene.DataDir;

        /// <summary>
        /// The recovery and backup tests build the sibling files by appending ".tmp" or ".bak" to
        /// this path.
        /// </summary>
        private string SavePath => Path.Combine(dataDir, "arcade_progress.json");

        /// <summary>Writes arcade_progress.json as ArcadeProgressSaveData.Save writes it.</summary>
        private void Seed(string path, (string area, int maxStage)[] unlocks, (string id, int score)[] scores)
        {
            // Seed takes any path, so the recovery test can use it to write a .tmp or .bak file
            // instead of the primary.
            var save = new ArcadeProgressSave();
            foreach (var (area, maxStage) in unlocks) save.areaUnlocks.Add(new AreaUnlockProgress { areaKey = area, maxUnlockedStage = maxStage });
            foreach (var (id, score) in scores) save.highScores.Add(new LevelHighScore { levelId = id, highScore = score });
            File.WriteAllText(path, JsonUtility.ToJson(save, true));
        }

        /// <summary>
        /// Lowers JobScene's default limit of 600 frames to 300 for this class.
        /// </summary>
        private static bool StepUntil(Func<bool> done, int maxFrames = 300) => JobScene.StepUntil(done, maxFrames);

        /// <summary>The level tiles the panel holds now, in order (tiles of an area left are destroyed).</summary>
        private static List<ArcadeLevelTileView> Tiles()
        {
            Transform content = UIDriver.Find("Level Tiles/Viewport/Content").transform;
            var tiles = new List<ArcadeLevelTileView>();
            for (int i = 0; i < content.childCount; i++)
                if (content.GetChild(i).GetComponent<ArcadeLevelTileView>() is ArcadeLevelTileView tile && tile) tiles.Add(tile);
            return tiles;
        }

        private static string Id(ArcadeLevelTileView tile) => tile.transform.Find("Level Id Label").GetComponent<TMP_Text>().text;
        private static GameObject Part(ArcadeLevelTileView tile, string name) => tile.transform.Find(name).gameObject;

        /// <summary>
        /// Expects SceneHost.Setup to have run already. The panel must exist right after the click,
        /// but the tiles may take some frames to appear.
        /// </summary>
        private static void LoadHomeLevelSelect()
        {
            SceneManager.LoadScene(HomeScene.Name);
            Assert.True(StepUntil(() => UIDriver.Find("Arcade Button") != null), "the Home menu never came");
            Assert.True(UIDriver.Click("Arcade Button"));
            Assert.NotNull(UIDriver.Find("Level Select Panel"));
            Assert.True(StepUntil(() => Tiles().Count > 0), "the level tiles never came");
        }

        [Fact]
        public void G7_TilesFollowTheSavedProgress_ALockedStageCannotStart_ToBattleLoadsTheChosenLevel()
        {
            SceneHost.Setup();
            ArcadeLevelData first = ArcadeContent.Level("1-1");
            // 30% of the perfect total: three stars. Stage 1 is cleared (stage 2 is the highest unlocked).
            int score = (int)(first.AnalysisPerfectTotalWithBonuses * 0.3f);
            // Area "1" with highest unlocked stage 2 opens 1-1 and 1-2 and locks 1-3; only 1-1 has
            // a score.
            Seed(SavePath, new[] { ("1", 2) }, new[] { ("1-1", score) });
            LoadHomeLevelSelect();

            List<ArcadeLevelTileView> tiles = Tiles();
            Assert.Equal(new[] { "1-1", "1-2", "1-3" }, tiles.Select(Id));
            ArcadeVisualLibrary library = ArcadeContent.VisualLibrary;

            Assert.False(Part(tiles[0], "Lock Icon Image").activeSelf);
            // "N0" formats with group separators and no decimals, matching the label.
            Assert.Equal(score.ToString("N0"), Part(tiles[0], "High Score Label").GetComponent<TMP_Text>().text);
            Assert.True(Part(tiles[0], "High Score Label").activeSelf);
            Assert.True(Part(tiles[0], "Score Rank Image").activeSelf);
            Assert.Same(library.GetScoreSprite(ScoreRank.ThreeStars), Part(tiles[0], "Score Rank Image").GetComponent<Image>().sprite);
            // Unlocked, never played: no score, no rank.
            Assert.False(Part(tiles[1], "Lock Icon Image").activeSelf);
            Assert.False(Part(tiles[1], "High Score Label").activeSelf || Part(tiles[1], "Score Rank Image").activeSelf);
            // Past the highest unlocked stage: locked, nothing but the lock.
            Assert.True(Part(tiles[2], "Lock Icon Image").activeSelf);
            Assert.False(Part(tiles[2], "Difficulty Rank Image").activeSelf);

            // The locked stage's info opens, but To Battle does nothing.
            Assert.True(UIDriver.Click("Level Tile(Clone)[2]"));
            // Clone index [2] is the third tile, so the summary shows 1-3 even though it is
            // locked.
            Assert.Equal("1-3", UIDriver.Find("Level Summary/Level Id Label").GetComponent<TMP_Text>().text);
            Assert.False(UIDriver.Find("To Battle Button").GetComponent<Button>().interactable);
            // The click goes to a non-interactable button; after a frame nothing is selected and
            // Home is still active.
            UIDriver.Click("To Battle Button");
            Engine.Step();
            Assert.Null(SelectionCache.SelectedLevelData);
            Assert.Equal(HomeScene.Name, SceneManager.GetActiveScene().name);

            // Area 2 has no entry in the save: only its first stage is open.
            Assert.True(UIDriver.Click("Area 2"));
            Engine.Step();
            // With no save entry, area 2 opens only its first stage, as GetMaxUnlockedStage("2",
            // 1) returns 1 in the progress test.
            Assert.Equal(new[] { false, true, true }, Tiles().Select(t => Part(t, "Lock Icon Image").activeSelf));

            Assert.True(UIDriver.Click("Area 1"));
            Engine.Step();
            Assert.True(UIDriver.Click("Level Tile(Clone)[1]"));
            Assert.True(UIDriver.Click("To Battle Button"));
            // Checked before any frame is stepped: To Battle stores the selection at once and
            // shows the loading screen.
            Assert.Same(ArcadeContent.Level("1-2"), SelectionCache.SelectedLevelData);
            GameObject loadingScreen = SceneLoadingManager.Instance.transform.Find("Loading Screen").gameObject;
            Assert.True(loadingScreen.activeSelf, "the loading screen does not show while the scene loads");

            // The battle scene must be active within 10 frames; one more frame lets the loading
            // screen hide.
            Assert.True(StepUntil(() => SceneManager.GetActiveScene().name == ArcadeBattleScene.Name, 10));
            Engine.Step();
            Assert.False(loadingScreen.activeSelf);
            // The battle scene's manager must have received the level chosen on the Home scene.
            Assert.Equal("1-2", UnityEngine.Object.FindAnyObjectByType<ArcadeSceneManager>().LevelData.levelId);
        }

        [Fact]
        public void Tiles_GroupByAreaAndOrderByStageNumber_SkippingMalformedAndDuplicateIds()
        {
            SceneHost.Setup();
            // Each copy clones level 1-1, takes the given id and is added to the catalogue under
            // the level label. The Guid keeps each catalogue key distinct, so the duplicate "1-2"
            // still gets added.
            ArcadeLevelData Copy(string id)
            {
                ArcadeLevelData level = UnityEngine.Object.Instantiate(ArcadeContent.Level("1-1"));
                level.levelId = id;
                Catalogue.Add("Levels/extra " + id + " " + Guid.NewGuid().ToString("N"), level, ArcadeContent.LevelLabel);
                return level;
            }
            Copy("1-10");
            // Shows that spaces around the segments are accepted: the tile keeps its raw id and
            // sorts as stage 4.
            Copy(" 1 - 4 ");
            Copy("1-x");
            Copy("1-2");
            var errors = new List<string>();
            // Collects only error-level log messages, the kind the parser and duplicate check
            // write.
            Application.LogCallback collect = (condition, _, type) => { if (type == LogType.Error) errors.Add(condition); };
            Application.logMessageReceived += collect;
            // The handler is removed in finally, so a failed load does not leave it attached for
            // later tests.
            try { LoadHomeLevelSelect(); }
            finally { Application.logMessageReceived -= collect; }

            // Stage numbers, not text: 10 after 4 after 3; the second "1-2" and "1-x" are left out.
            Assert.Equal(new[] { "1-1", "1-2", "1-3", " 1 - 4 ", "1-10" }, Tiles().Select(Id));
            Assert.Contains(errors, e => e.Contains("Duplicate levelId detected: 1-2"));
            Assert.Contains(errors, e => e.Contains("'1-x' has a non-numeric stage segment"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("-3")]
        [InlineData("3-")]
        [InlineData(" -3")]
        public void LevelId_RejectsMalformedIdsWithAReason(string id)
        {
            // Each id lacks an area or a stage, or is null; TryParse must fail and give a
            // non-blank reason.
            Assert.False(ArcadeLevelIdUtility.TryParse(id, out _, out string error));
            Assert.False(string.IsNullOrWhiteSpace(error));
        }

        [Fact]
        public void Progress_UnlocksOnlyUpward_KeepsTheBestScore_AndSavesWithABackup()
        {
            // The data folder is empty, so this is a new save: stage 1 for area "1" and no score
            // for 1-1.
            ArcadeProgressSaveData progress = ArcadeProgressSaveData.LoadOrCreate();
            Assert.Equal(1, progress.GetMaxUnlockedStage("1", 1));
            Assert.Equal(ArcadeProgressSaveData.MissingHighScore, progress.GetHighScore("1-1"));

            // Clearing stage 2 opens stage 3; a later report of stage 1 returns false and does not
            // lower the maximum from 3.
            Assert.True(progress.TryUnlockNextStage("1", 2));
            Assert.False(progress.TryUnlockNextStage("1", 1));
            Assert.Equal(3, progress.GetMaxUnlockedStage("1", 1));
            // A score only replaces a higher one: 500 is kept over 400.
            Assert.True(progress.TrySetHighScore("1-1", 500));
            Assert.False(progress.TrySetHighScore("1-1", 400));
            progress.Save();
            // The first save has no earlier file, so no backup is made.
            Assert.False(File.Exists(SavePath + ".bak"));

            // On the second save the earlier file, with 500, becomes the .bak; the .tmp does not
            // remain, and the primary holds 700.
            Assert.True(progress.TrySetHighScore("1-1", 700));
            progress.Save();
            Assert.False(File.Exists(SavePath + ".tmp"));
            Assert.Equal(500, JsonUtility.FromJson<ArcadeProgressSave>(File.ReadAllText(SavePath + ".bak")).highScores.Single().highScore);

            // Reloading from disk gives the saved unlock and score; area "2", never touched, still
            // reports stage 1.
            ArcadeProgressSaveData loaded = ArcadeProgressSaveData.LoadOrCreate();
            Assert.Equal(3, loaded.GetMaxUnlockedStage("1", 1));
            Assert.Equal(700, loaded.GetHighScore("1-1"));
            Assert.Equal(1, loaded.GetMaxUnlockedStage("2", 1));
        }

        [Theory]
        [InlineData(".tmp", "")]
        [InlineData(".tmp", "{ not json")]
        [InlineData(".bak", null)]
        public void Progress_RecoversFromTheTmpOrBakFile_WhenThePrimaryIsMissingOrBroken(string from, string primary)
        {
            // The fallback file holds the data; the primary is empty, holds broken JSON, or is
            // absent when primary is null.
            Seed(SavePath + from, new[] { ("1", 3) }, new[] { ("1-2", 1234) });
            if (primary != null) File.WriteAllText(SavePath, primary);

            ArcadeProgressSaveData loaded = ArcadeProgressSaveData.LoadOrCreate();

            Assert.Equal(3, loaded.GetMaxUnlockedStage("1", 1));
            Assert.Equal(1234, loaded.GetHighScore("1-2"));
            // The recovered copy becomes the primary again, and a backup is kept.
            Assert.Equal(1234, JsonUtility.FromJson<ArcadeProgressSave>(File.ReadAllText(SavePath)).highScores.Single().highScore);
            // The primary is rewritten from the recovered data, as the assertion above shows, and
            // a .bak exists afterwards.
            Assert.True(File.Exists(SavePath + ".bak"));
        }

        [Theory]
        [InlineData(0, 1000, ScoreRank.None)]
        [InlineData(124, 1000, ScoreRank.OneStar)]
        [InlineData(125, 1000, ScoreRank.TwoStars)]
        [InlineData(250, 1000, ScoreRank.ThreeStars)]
        [InlineData(375, 1000, ScoreRank.FourStars)]
        [InlineData(500, 1000, ScoreRank.FiveStars)]
        public void ScoreRank_StepsEvenlyToFiveStarsAtHalfThePerfectTotal(int highScore, int perfectTotal, ScoreRank rank)
        {
            // With a perfect total of 1000, each star step is 125: 0 gives None, 124 gives one
            // star, and 500, half the total, gives five.
            Assert.Equal(rank, ArcadeLevelData.ComputeScoreRank(highScore, perfectTotal));
        }

        [Theory]
        [InlineData(19.9f, DifficultyRank.F)]
        [InlineData(20f, DifficultyRank.E)]
        [InlineData(54.9f, DifficultyRank.C)]
        [InlineData(55f, DifficultyRank.B)]
        [InlineData(94.9f, DifficultyRank.SS)]
        [InlineData(95f, DifficultyRank.SSS)]
        public void DifficultyRank_FollowsTheScoreBands(float score100, DifficultyRank rank)
        {
            // Each pair sits at a band edge: 19.9 and 20 split F from E, 54.9 and 55 split C from
            // B, and 94.9 and 95 split SS from SSS.
            Assert.Equal(rank, ArcadeLevelData.ComputeRankFromScore(score100));
        }
    }
}
