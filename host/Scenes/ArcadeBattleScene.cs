// Host scene "ArcadeBattleScene": the arcade run, as the scene file would hold it: the scene
// manager with its tube builder (segment and land prefabs), pools, progression and time stop; the
// scene's own persistent scene loader; the four player planes placed
// disabled (the manager activates the selected one); the battle rig; the countdown, loading,
// respawn, results and pause UI. The level comes from SelectionCache (or the scene's own default).
using System.Collections.Generic;
using Host.Content;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host.Scenes
{
    public static class ArcadeBattleScene
    {
        public const string Name = "ArcadeBattleScene";

        /// <summary>The level the scene file holds for when no level was selected.</summary>
        public const string DefaultLevelId = "1-1";

        public static void Build()
        {
            new GameObject("InputManager", typeof(InputManager));

            // The scene's own persistent loader (the pause menu's Go Home uses it); when the run
            // was started from Home, the one that came along keeps its place and this copy goes.
            GameObject loader = new GameObject("SceneLoadingManager", typeof(SceneLoadingManager));
            GameObject loaderScreen = UI.Node(loader, "Loading Screen", true, typeof(Image));
            UI.Fill(loaderScreen, "Progress Fill", 0f);
            UI.Text(loaderScreen, "Status Text (TMP)", "Loading...");
            UI.Image(loaderScreen, "Loading Spinner");
            loaderScreen.AddComponent<ArcadeLoadingScreenController>();
            loader.GetComponent<SceneLoadingManager>().Set("loadingScreenPanel", loaderScreen);

            BattleRig.Refs rig = BattleRig.Build();
            // The extra-life icons are authored hidden: the health bar shows one per life it grants.
            foreach (Image life in (Image[])Wire.Get(rig.hud.GetComponentInChildren<TestHealthBar>(true), "livesImages"))
            {
                Color c = life.color;
                c.a = 0f;
                life.color = c;
            }

            var managerGo = new GameObject("Arcade Scene Manager",
                typeof(TubePathBuilder), typeof(ArcadePoolManager), typeof(ArcadeProgressionManager),
                typeof(TimeStopManager), typeof(ArcadeSceneManager));
            var manager = managerGo.GetComponent<ArcadeSceneManager>();
            managerGo.GetComponent<TubePathBuilder>().SetMany(
                "segmentPrefabs", new List<TubeSegment>(ArcadeContent.SegmentPrefabs),
                "landPrefabs", new List<GameObject>(ArcadeContent.LandPrefabs));
            var progression = managerGo.GetComponent<ArcadeProgressionManager>();
            managerGo.GetComponent<ArcadePoolManager>().SetMany(
                "explosionClip", Art.Clip("Explosion"),
                "sonicBoomClip", Art.Clip("Sonic Boom"));

            GameObject ui = UI.Node((Transform)null, "Arcade UI");
            UI.Node(ui, "EventSystem", true, typeof(EventSystem));

            // Countdown.
            GameObject countdownGo = UI.Node(ui, "Countdown", true, typeof(CountdownUI));
            GameObject countdownRoot = UI.Node(countdownGo, "Countdown Root", false);
            countdownGo.GetComponent<CountdownUI>().SetMany(
                "root", countdownRoot,
                "countdownText", UI.Text(countdownRoot, "Countdown Text"));

            // Loading screen, found by the manager (and wired by name by the controller).
            GameObject loading = UI.Node(ui, "Loading Screen", true, typeof(Image), typeof(ArcadeLoadingScreenController));
            UI.Fill(loading, "Progress Fill", 0f);
            UI.Text(loading, "Status Text (TMP)");
            UI.Image(loading, "Loading Spinner");

            // Extra-life respawn panel.
            GameObject respawnGo = UI.Node(ui, "Respawn Panel", true, typeof(ArcadeRespawnPanelController));
            CanvasGroup respawnPanel = UI.Group(respawnGo, "Respawn Panel Group", false);
            respawnGo.GetComponent<ArcadeRespawnPanelController>().SetMany(
                "panelCanvasGroup", respawnPanel,
                "fadeCanvasGroup", UI.Group(respawnGo, "Fade", false),
                "countdownLabel", UI.Text(respawnPanel.gameObject, "Countdown Label"));

            // Run HUD and results.
            GameObject runHud = UI.Node(ui, "Run HUD");
            progression.SetMany("arcadeSceneManager", manager, "mobileCanvasGroup", rig.hud.GetComponent<CanvasGroup>());
            GameObject scorePanelPrefab;
            using (Prefab.Edit())
            {
                scorePanelPrefab = UI.Node((Transform)null, "Score Panel", true, typeof(ScorePanelImage));
                UI.AutoFill(scorePanelPrefab.GetComponent<ScorePanelImage>(), scorePanelPrefab);
            }
            progression.SetMany(
                "scorePanelImagePrefab", scorePanelPrefab.GetComponent<ScorePanelImage>(),
                "scoreRankSprites", ArcadeSprites("Score Rank ", 6),
                "stageRankSprites", ArcadeSprites("Stage Rank ", 9));
            // The results panel holds the game-over fields; the rest is the run HUD.
            GameObject results = UI.Node(ui, "Game Over Panel", false);
            progression.Set("gameOverPanel", results.transform);
            string[] runFields = { "mobileCanvasGroup", "timerLabel", "scoreLabel", "pathProgressSlider", "pathProgressLabel", "levelIdText", "levelNameText" };
            UI.AutoFill(progression, runHud, "gameOverPanel", "scoreRankImage", "stageRankImage", "scoreToFiveStarsBaseFillImage",
                "scoreToFiveStarsSheenFillImage", "scoreRankTierImages", "gameOverIdText", "gameOverNameText", "finalScoreText",
                "leftScorePanelContainer", "rightScorePanelContainer");
            UI.AutoFill(progression, results, runFields);

            // Pause menu.
            GameObject menuGo = UI.Node(ui, "Game Menu", true, typeof(ArcadeGameMenuManager));
            GameObject menuPanel = UI.Node(menuGo, "Menu Panel", false);
            GameObject confirmPanel = UI.Node(menuPanel, "Confirm Go Home Panel", false);
            UI.Text(confirmPanel, "Text", "Leave the run and go home?");
            menuGo.GetComponent<ArcadeGameMenuManager>().SetMany(
                "menuPanelRoot", menuPanel,
                "openMenuButton", UI.Button(menuGo, "Menu Button", "Menu"),
                "menuBackgroundCloseButton", UI.Button(menuPanel, "Menu Background", null),
                "closeMenuButton", UI.Button(menuPanel, "Resume Button", "Resume"),
                "goToHomeButton", UI.Button(menuPanel, "Go Home Button", "Home"),
                "confirmGoHomePanelRoot", confirmPanel,
                "confirmBackgroundCloseButton", UI.Button(confirmPanel, "Confirm Background", null),
                "confirmYesButton", UI.Button(confirmPanel, "Confirm Yes Button", "Yes"),
                "confirmNoButton", UI.Button(confirmPanel, "Confirm No Button", "No"),
                "arcadeSceneManager", manager,
                "uiClickEvent", GameContent.Event(Events.UIClick),
                "uiPopupOpenEvent", GameContent.Event(Events.UIPopupOpen),
                "uiPopupCloseEvent", GameContent.Event(Events.UIPopupClose),
                "homeSceneToLoad", HomeScene.Name);
            UI.AutoFill(menuGo.GetComponent<ArcadeGameMenuManager>(), menuGo);

            // The player planes, placed disabled; the manager enables the selected one.
            var planes = new List<PlaneStatsHandler>();
            foreach (PlaneData plane in PlaneContent.Planes)
                planes.Add(ArcadePlanes.Build(plane, rig.assigner, manager).GetComponent<PlaneStatsHandler>());
            // The pool manager's missiles and VXN-09's emplacements.
            var vxn = planes.Find(p => p.GetComponent<TestVXN_09>() != null).GetComponent<TestVXN_09>();
            CombatContent.FillArcadePools(managerGo.GetComponent<ArcadePoolManager>(),
                new[] { vxn.discardedMasterpiecePrefab, vxn.uncertainRefugePrefab, vxn.arkAngelPrototypePrefab });

            manager.levelData = ArcadeContent.Level(DefaultLevelId);
            manager.buildLevel = true;
            manager.pathBuilder = managerGo.GetComponent<TubePathBuilder>();
            manager.poolManager = managerGo.GetComponent<ArcadePoolManager>();
            manager.countdownUI = countdownGo.GetComponent<CountdownUI>();
            manager.playerPlanes = planes.ToArray();
            manager.player = planes[0].GetComponent<TestPlayerController>();
            manager.SetMany(
                "loadingScreenPanel", loading,
                "testUIManager", rig.uiManager,
                "mobileInputHandler", rig.mobileInput,
                "respawnPanelController", respawnGo.GetComponent<ArcadeRespawnPanelController>(),
                "progressionManager", progression,
                "timeStopManager", managerGo.GetComponent<TimeStopManager>());
            rig.uiManager.Set("arcadeSceneManager", manager);
        }

        private static Sprite[] ArcadeSprites(string prefix, int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
                sprites[i] = Art.Sprite(prefix + i);
            return sprites;
        }
    }
}
