// Host scene "Match": the networked match (Netcode stand-in, this process as host), as the Match
// scene file would hold it: the match managers with their NetworkObjects (TeamManager, SpawnManager,
// DestructibleNetworkManager, PickupSpawner, MessageFeedManager, ServerTime with GameOverManager),
// the team spawn areas, the pickup area, the mines, and the match UI (loadout phase picker and team
// panel, loading panel with the start countdown, round clock, kill feed, game over panel). The
// game's own code runs the match from there.
//
// The game reaches this scene from the lobby, whose Start Match has started the session as host
// (MultiplayerManager.StartHost) with the profile and catalogues loaded. Started directly, the scene
// first holds what that path starts from (the persistent managers, the NetworkManager with the
// player object prefab, a LobbyUIManager) and a launcher that, once the profile has loaded, plays
// the lobby's Host and Start Match; Start Match loads the match scene.
using System.Collections;
using System.Collections.Generic;
using Host.Content;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host.Scenes
{
    public static class MatchScene
    {
        public const string Name = "Match";

        /// <summary>The settings the scene's TeamManager holds for a match started without lobby settings.</summary>
        public static MatchSettings DefaultSettings => new MatchSettings
        {
            maxPlayers = 6,
            maxBots = 5,
            selectedMap = "Skyreach",
            minPlayerLevel = 1,
            maxPlayerLevel = 50,
            gameMode = GameMode.Dominion,
            lifelinesPerTeam = 2,
            teams = 2,
            scoreLimit = 20,
            timeLimit = 2,
        };

        public static void Build()
        {
            MatchContent.EnsureBuilt();
            NetworkManager network = NetworkManager.Singleton;
            if (network != null && network.IsListening)
                BuildMatch();
            else
                BuildSession();
        }

        // ---- what the lobby path leaves behind -------------------------------------------

        private static void BuildSession()
        {
            LocalServices.EnsureStarted();
            if (!ProfileManager.Instance) new GameObject("ProfileManager", typeof(ProfileManager));
            if (!MultiplayerManager.Instance) new GameObject("MultiplayerManager", typeof(MultiplayerManager));
            if (!Object.FindAnyObjectByType<NetworkManager>()) LobbyScene.AddNetworkManager();
            // The profile and the lobby reach the services on the wall clock; the match scene's load lets go of it.
            new GameObject("Real Time Frames", typeof(RealTimeFrames));
            new GameObject("Lobby", typeof(LobbyUIManager), typeof(MatchLauncher));
        }

        // ---- the match scene -------------------------------------------------------------

        private static void BuildMatch()
        {
            if (!InputManager.Instance) new GameObject("InputManager", typeof(InputManager));

            // World: each team's spawn area (planes and lifelines), the pickup field between them.
            Renderer redArea = Area("Red Spawn Area", new Vector3(0f, 100f, -600f), new Vector3(400f, 40f, 120f));
            Renderer blueArea = Area("Blue Spawn Area", new Vector3(0f, 100f, 600f), new Vector3(400f, 40f, 120f));
            blueArea.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            Renderer pickupArea = Area("Pickup Field", new Vector3(0f, 80f, 0f), new Vector3(300f, 50f, 500f));

            // Mines laid across the lanes out of the Red base.
            foreach (float x in new[] { -100f, 100f })
            {
                GameObject mine = Object.Instantiate(MatchContent.MinePrefab, new Vector3(x, 70f, -380f), Quaternion.identity);
                mine.name = "Proximity Mine";
            }

            GameObject ui = UI.Node((Transform)null, "Match UI");
            UI.Node(ui, "EventSystem", true, typeof(EventSystem));

            // Round clock, start countdown, loadout phase and game over: ServerTime drives them.
            GameObject serverTimeGo = UI.Node(ui, "Server Time", true, typeof(NetworkObject), typeof(AudioSource),
                typeof(ServerTime), typeof(GameOverManager));
            var serverTime = serverTimeGo.GetComponent<ServerTime>();
            GameObject timerVisual = UI.Node(serverTimeGo, "Round Timer");
            GameObject loadingPanel = UI.Node(ui, "Loading Panel");
            GameObject loadoutPanel = UI.Node(ui, "Loadout Panel");
            GameObject gameOverPanel = UI.Node(ui, "Game Over Panel", false);

            LoadoutItemSelectionManager picker = BuildLoadoutPanel(loadoutPanel, out TeamLoadoutPanelManager teamPanel);

            serverTime.RoundStateEvent = GameContent.Event(MatchContent.RoundState);
            serverTime.LoadoutSelectionManager = picker;
            serverTime.TeamLoadoutPanelManager = teamPanel;
            serverTime.serverTimeText = UI.Text(timerVisual, "Time Left", "");
            serverTime.timerVisual = timerVisual;
            serverTime.startCDText = UI.Text(loadingPanel, "Start Countdown", "Waiting for players...");
            serverTime.loadingPanel = loadingPanel;
            serverTime.loadoutTimerText = UI.Text(loadoutPanel, "Loadout Timer", "");
            serverTime.loadoutTimerImage = UI.Image(loadoutPanel, "Loadout Timer Banner");
            serverTime.loadoutPanel = loadoutPanel;
            serverTime.audioSource = serverTimeGo.GetComponent<AudioSource>();
            serverTime.genericTickClip = Art.Clip("Timer Tick");
            serverTime.fiveMinuteClip = Art.Clip("Five Minutes Left");
            serverTime.twoMinuteClip = Art.Clip("Two Minutes Left");
            serverTime.oneMinuteClip = Art.Clip("One Minute Left");
            serverTime.thirtySecondClip = Art.Clip("Thirty Seconds Left");
            serverTime.tenSecondClip = Art.Clip("Ten Seconds Left");

            serverTimeGo.GetComponent<GameOverManager>().SetMany(
                "roundStateEvent", GameContent.Event(MatchContent.RoundState),
                "gameOverPanel", gameOverPanel,
                "resultText", UI.Text(gameOverPanel, "Result"),
                "scoreboardText", UI.Text(gameOverPanel, "Scoreboard"));

            // Match managers.
            var teams = new GameObject("Team Manager", typeof(NetworkObject), typeof(TeamManager)).GetComponent<TeamManager>();
            teams.teamDataList = new List<TeamData>
            {
                new TeamData { team = Team.Red, teamSpawnArea = redArea },
                new TeamData { team = Team.Blue, teamSpawnArea = blueArea },
            };
            teams.SetMany(
                "defaultMatchSettings", DefaultSettings,
                "serverTime", serverTime,
                "loadoutPhaseDuration", 20f);

            new GameObject("Spawn Manager", typeof(NetworkObject), typeof(SpawnManager)).GetComponent<SpawnManager>().SetMany(
                "lifelinePrefab", MatchContent.LifelinePrefab,
                "playerPlanePrefabs", MatchContent.PlayerPlanes,
                "botPlanePrefabs", MatchContent.BotPlanes,
                "serverTime", serverTime,
                "roundStartDelay", 5f);

            new GameObject("Destructible Network Manager", typeof(NetworkObject), typeof(DestructibleNetworkManager))
                .GetComponent<DestructibleNetworkManager>().SetMany(
                    "HealthModificationEvent", GameContent.Event(MatchContent.AnyHealthModified),
                    "respawnDelay", 5f);

            var pickups = new GameObject("Pickup Spawner", typeof(NetworkObject), typeof(PickupSpawner)).GetComponent<PickupSpawner>();
            pickups.spawnRenderer = pickupArea;
            pickups.pickupCategoryEntries = new List<PickupCategoryEntry>
            {
                Category(PickUpType.Ammo, 8, 5, 6f, PickupContent.Pickups.FindAll(p => p is AmmoPack)),
                Category(PickUpType.HP, 4, 2, 8f, PickupContent.Pickups.FindAll(p => p is HealthPack || p is OvershieldPack)),
                Category(PickUpType.Aether, 3, 2, 10f, PickupContent.Pickups.FindAll(p => p is AetherPack || p is ResonancePack)),
                Category(PickUpType.Weapon, 2, 1, 15f, PickupContent.Pickups.FindAll(p => p is WeaponPickUp)),
            };

            BuildFeed(ui);
        }

        private static Renderer Area(string name, Vector3 position, Vector3 size)
        {
            var go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
            go.transform.position = position;
            Mesh mesh = Art.Mesh(name + " Volume");
            mesh.bounds = new Bounds(Vector3.zero, size);
            go.GetComponent<MeshFilter>().sharedMesh = mesh;
            return go.GetComponent<MeshRenderer>();
        }

        private static PickupCategoryEntry Category(PickUpType type, int poolSize, int initial, float interval, List<PickUpData> pickups)
        {
            var entry = new PickupCategoryEntry
            {
                type = type,
                prefab = MatchContent.PickupPrefab,
                poolSize = poolSize,
                initialSpawnCount = initial,
                spawnInterval = interval,
            };
            foreach (PickUpData data in pickups)
                entry.entries.Add(new WeightedPickupEntry { pickupData = data, normalizedWeight = 1f / pickups.Count });
            return entry;
        }

        // ---- UI ----------------------------------------------------------------------------

        private static LoadoutItemSelectionManager BuildLoadoutPanel(GameObject panel, out TeamLoadoutPanelManager teamPanel)
        {
            GameObject planeCards = UI.Scroll(panel, "Plane Cards", out _);
            GameObject weaponCards = UI.Scroll(panel, "Weapon Cards", out _);
            GameObject planeCard, weaponCard;
            using (Prefab.Edit())
            {
                planeCard = Card("Plane Card", typeof(PlaneScrollImage));
                weaponCard = Card("Weapon Card", typeof(WeaponScrollImage));
            }

            var picker = panel.AddComponent<LoadoutItemSelectionManager>();
            picker.SetMany(
                "planeCardParent", planeCards.transform,
                "planeCardPrefab", planeCard,
                "weaponCardParent", weaponCards.transform,
                "weaponCardPrefab", weaponCard,
                "selectionText", UI.Text(panel, "Selection", ""));
            UI.Button(panel, "Ready Button", "Ready", picker, "OnReadyButtonClicked");

            GameObject team = UI.Node(panel, "Team Panel", true, typeof(TeamLoadoutPanelManager));
            GameObject rows = UI.Node(team, "Rows");
            TMP_Text rowPrefab;
            using (Prefab.Edit())
                rowPrefab = UI.Text((GameObject)null, "Teammate Row");
            teamPanel = team.GetComponent<TeamLoadoutPanelManager>();
            teamPanel.SetMany(
                "rowParent", rows.transform,
                "rowPrefab", rowPrefab,
                "teamTitleText", UI.Text(team, "Team Title"));
            return picker;
        }

        /// <summary>A loadout card prefab whose button calls the card's OnClick, as the card prefab wires it.</summary>
        private static GameObject Card(string name, System.Type cardType)
        {
            GameObject card = UI.Node((Transform)null, name, true, typeof(Image), typeof(Button), cardType);
            card.GetComponent<Image>().raycastTarget = true;
            var script = (LoadoutItemScrollImage)card.GetComponent(cardType);
            script.SetMany(
                "iconImage", UI.Image(card, "Icon"),
                "highlightImage", UI.Image(card, "Highlight"),
                "backgroundImage", card.GetComponent<Image>(),
                "lockImage", UI.Image(card, "Lock"),
                "highlightColor", new Color(0.93f, 0.78f, 0.23f, 1f));
            UI.OnClick(card.GetComponent<Button>(), script, "OnClick");
            return card;
        }

        private static void BuildFeed(GameObject ui)
        {
            GameObject feedGo = UI.Node(ui, "Message Feed", true, typeof(NetworkObject), typeof(AudioSource), typeof(MessageFeedManager));
            GameObject container = UI.Node(feedGo, "Messages");
            var pool = new List<FeedMessage>();
            for (int i = 0; i < 6; i++)
            {
                GameObject m = UI.Node(container, "Feed Message " + (i + 1), true, typeof(CanvasGroup), typeof(FeedMessage));
                GameObject kill = UI.Node(m, "Kill Layout");
                GameObject ev = UI.Node(m, "Event Layout");
                m.GetComponent<FeedMessage>().SetMany(
                    "killLayout", kill,
                    "killerText", UI.Text(kill, "Killer"),
                    "weaponIcon", UI.Image(kill, "Weapon Icon"),
                    "victimText", UI.Text(kill, "Victim"),
                    "eventLayout", ev,
                    "eventText", UI.Text(ev, "Event Text"),
                    "canvasGroup", m.GetComponent<CanvasGroup>(),
                    "scaleTarget", (RectTransform)m.transform);
                pool.Add(m.GetComponent<FeedMessage>());
            }
            feedGo.GetComponent<MessageFeedManager>().SetMany(
                "messagePool", pool,
                "crashIcon", Art.Sprite("Crash Icon"),
                "audioSource", feedGo.GetComponent<AudioSource>(),
                "defaultClip", Art.Clip("Feed Message"));
        }
    }

    /// <summary>
    /// Host-side start of a match run directly (no lobby scene): once the profile has loaded, plays
    /// the lobby's Host (with the scene's own settings unless some were applied) and, once the
    /// lobby is up, its Start Match.
    /// </summary>
    public sealed class MatchLauncher : MonoBehaviour
    {
        private IEnumerator Start()
        {
            yield return new WaitUntil(() => ProfileManager.Instance.IsLoaded);
            if (MultiplayerManager.Instance.MatchSettings.IsNull)
                MultiplayerManager.Instance.ApplyMatchSettings(MatchScene.DefaultSettings);
            LobbyUIManager lobby = GetComponent<LobbyUIManager>();
            lobby.OnHostButtonClicked();
            yield return new WaitUntil(() => lobby.CurrentLobby != null);
            lobby.OnStartMatchButtonClicked();
        }
    }
}
