// Host scene "Lobby": multiplayer match setup and the lobby list, as the Lobby scene file would hold
// them. It creates the objects and sets their serialized fields: the match settings panel
// (MatchSettingsHandler with one MatchSettingsSectionUI per setting, MatchSettingsCollector with
// the inspector defaults; Host calls the collector's SaveSettings) and the lobby panel
// (LobbyUIManager with its entry prefab and buttons; the host's Start Match goes on into the match),
// beside the persistent ProfileManager, MultiplayerManager and NetworkManager. The game's own code
// does the rest. The scene reaches the services, so the host makes sure they are up (LocalServices)
// and keeps its frames on the wall clock.
using System.Collections.Generic;
using Host.Content;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host.Scenes
{
    public static class LobbyScene
    {
        public const string Name = "Lobby";

        /// <summary>One settings row as the scene holds it: its widget and the inspector values.</summary>
        private sealed class Row
        {
            public MatchSettingType type;
            public string label;
            public string description;
            public bool dropdown;
            public float min, max;
        }

        private static readonly Row[] s_Rows =
        {
            new Row { type = MatchSettingType.GameMode, label = "Game Mode", dropdown = true, description = "How the match is won." },
            new Row { type = MatchSettingType.Map, label = "Map", dropdown = true, description = "The arena the match is fought in." },
            new Row { type = MatchSettingType.MaxPlayers, label = "Max Players", min = 2, max = 16, description = "Players the lobby takes, host included." },
            new Row { type = MatchSettingType.MaxBots, label = "Max Bots", min = 0, max = 16, description = "Bots that fill empty slots; never more than the players." },
            new Row { type = MatchSettingType.MinLevel, label = "Min Level", min = 1, max = 50, description = "Lowest player level that may join; at most your own level." },
            new Row { type = MatchSettingType.MaxLevel, label = "Max Level", min = 1, max = 50, description = "Highest player level that may join; at least your own level." },
            new Row { type = MatchSettingType.TimeLimit, label = "Time Limit", min = 5, max = 30, description = "Minutes before the match ends." },
            new Row { type = MatchSettingType.ScoreLimit, label = "Score Limit", min = 10, max = 100, description = "Score that wins the match." },
            new Row { type = MatchSettingType.Lifeline, label = "Lifelines", min = 1, max = 5, description = "Lifelines each team defends." },
            new Row { type = MatchSettingType.Team, label = "Teams", min = 2, max = 4, description = "Number of teams." },
            new Row { type = MatchSettingType.Laps, label = "Laps", min = 1, max = 5, description = "Laps of a race." },
        };

        /// <summary>The collector's inspector defaults.</summary>
        public static MatchSettings DefaultSettings => new MatchSettings
        {
            maxPlayers = 8,
            maxBots = 4,
            selectedMap = "Shattered Heart",
            minPlayerLevel = 1,
            maxPlayerLevel = 50,
            gameMode = GameMode.Bloodfeud,
            lifelinesPerTeam = 2,
            teams = 2,
            scoreLimit = 30,
            timeLimit = 10,
        };

        public static void Build()
        {
            LocalServices.EnsureStarted();
            new GameObject("Real Time Frames", typeof(RealTimeFrames));

            // Persistent managers first: the collector reads MultiplayerManager when it enables.
            new GameObject("ProfileManager", typeof(ProfileManager));
            new GameObject("MultiplayerManager", typeof(MultiplayerManager));
            AddNetworkManager();
            new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)).tag = "MainCamera";

            GameObject ui = UI.Node((Transform)null, "Lobby UI");
            UI.Node(ui, "EventSystem", true, typeof(EventSystem));

            // The lobby panel comes first so LobbyUIManager.Instance is set when Host is pressed.
            BuildLobbyPanel(ui);
            BuildMatchSettings(ui);
        }

        /// <summary>The session's NetworkManager, which the host's Start Match starts: each client's player object is the match's.</summary>
        public static void AddNetworkManager()
        {
            MatchContent.EnsureBuilt();
            var network = new GameObject("NetworkManager", typeof(NetworkManager)).GetComponent<NetworkManager>();
            network.NetworkConfig.PlayerPrefab = MatchContent.PlayerObject;
        }

        // ---- match settings ---------------------------------------------------------------

        private static void BuildMatchSettings(GameObject ui)
        {
            GameObject panel = UI.Node(ui, "Match Settings Panel");
            var handler = panel.AddComponent<MatchSettingsHandler>();
            var collector = panel.AddComponent<MatchSettingsCollector>();

            UI.Text(panel, "Title", "Match Settings");
            var description = UI.Text(panel, "Description Text");
            GameObject list = UI.Scroll(panel, "Settings List", out ScrollRect _);
            var scrollbar = UI.Node(panel, "Settings Scrollbar", true, typeof(Image), typeof(Scrollbar)).GetComponent<Scrollbar>();

            var sections = new List<MatchSettingsSectionUI>();
            MatchSettingsSectionUI gameMode = null;
            foreach (Row row in s_Rows)
            {
                MatchSettingsSectionUI section = Section(list, row, handler);
                if (row.type == MatchSettingType.GameMode) gameMode = section;
                sections.Add(section);
            }

            // The game mode dropdown tells the handler, set in the inspector, to show the rows the mode uses.
            UIDriver.AddPersistentListener(((TMPro.TMP_Dropdown)gameMode.Field).onValueChanged, handler, "OnDropdownValueChanged");

            handler.SetMany(
                "moveUpAction", GameContent.Action(InputNames.MoveUp),
                "moveDownAction", GameContent.Action(InputNames.MoveDown),
                "moveLeftAction", GameContent.Action(InputNames.MoveLeft),
                "moveRightAction", GameContent.Action(InputNames.MoveRight),
                "selectAction", GameContent.Action(InputNames.Select),
                "deselectAction", GameContent.Action(InputNames.Deselect),
                "descriptionDisplay", description,
                "sections", sections,
                "verticalScrollbar", scrollbar);
            collector.SetMany(
                "navigator", handler,
                "defaultSettings", DefaultSettings);

            UI.Button(panel, "Host Button", "Host", collector, "SaveSettings");
            UI.Button(panel, "Reset Button", "Reset", collector, "ResetToDefaults");
        }

        private static MatchSettingsSectionUI Section(GameObject list, Row row, MatchSettingsHandler handler)
        {
            GameObject go = UI.Node(list, row.label + " Section", true, typeof(Image), typeof(MatchSettingsSectionUI));
            var section = go.GetComponent<MatchSettingsSectionUI>();
            UI.Text(go, "Label", row.label);

            Selectable field;
            TMPro.TMP_Text value = null;
            if (row.dropdown)
            {
                field = UI.Dropdown(go, row.label + " Dropdown");
            }
            else
            {
                field = UI.Slider(go, row.label + " Slider", row.min, row.max, row.min, wholeNumbers: true);
                value = UI.Text(go, "Value");
            }

            section.SetMany(
                "backgroundImage", go.GetComponent<Image>(),
                "field", field,
                "descriptionText", row.description,
                "valueText", value,
                "settingType", row.type,
                "normalColor", new Color(0.12f, 0.12f, 0.16f, 0.8f),
                "highlightColor", new Color(0.3f, 0.3f, 0.38f, 0.9f),
                "selectedColor", new Color(0.93f, 0.78f, 0.23f, 1f),
                "navigator", handler);
            return section;
        }

        // ---- lobby list ----------------------------------------------------------------------

        private static void BuildLobbyPanel(GameObject ui)
        {
            GameObject panel = UI.Node(ui, "Lobby Panel", true, typeof(LobbyUIManager));
            var manager = panel.GetComponent<LobbyUIManager>();

            UI.Text(panel, "Title", "Lobbies");
            var status = UI.Text(panel, "Status Text");
            GameObject entries = UI.Scroll(panel, "Lobby List", out ScrollRect _);

            Button entryPrefab;
            using (Prefab.Edit())
            {
                entryPrefab = UI.Button((GameObject)null, "Lobby Entry", "");
                entryPrefab.GetComponent<Image>().raycastTarget = true;
            }

            manager.SetMany(
                "lobbyListParent", entries.transform,
                "lobbyEntryPrefab", entryPrefab,
                "statusText", status);

            UI.Button(panel, "Refresh Button", "Refresh", manager, "OnRefreshButtonClicked");
            UI.Button(panel, "Leave Button", "Leave", manager, "OnLeaveButtonClicked");
            UI.Button(panel, "Start Match Button", "Start Match", manager, "OnStartMatchButtonClicked");
        }
    }
}
