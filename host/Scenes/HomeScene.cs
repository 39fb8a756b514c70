// Host scene "Home": the main menu, as the Home scene file would hold it. It creates the objects
// and sets their serialized fields; the game's own components (SelectionManager, BannerNavigator,
// HangarManager, ArmoryManager, LoadoutManager, ProfileManager...) do the rest when they wake.
using System.Collections.Generic;
using Host.Content;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// Builds the main menu in one pass. The builders share a Refs object, and each builder reads
    /// fields that an earlier builder set, so the order of the calls in Build matters.
    /// </summary>
    public static class HomeScene
    {
        public const string Name = "Home";

        /// <summary>
        /// Later steps read what earlier steps stored in the Refs object. Selection and banner need
        /// the camera, showroom and camera targets. Hangar, loadouts page and armory need
        /// scene.loadoutManager, which BuildLoadoutOverlay sets. Settings needs the camera and
        /// volume, and finds the Pages and Banner nodes by name. Moving a call ahead of the one it
        /// depends on hands the components a null field or leaves the safe-area list short.
        /// </summary>
        public static void Build()
        {
            // A single Refs instance is passed to every builder below. It is how one part of the
            // menu hands objects to another.
            var scene = new HomeScene.Refs();

            // The profile (owned planes, loadouts) lives in cloud save: the services must be up,
            // and frames follow the wall clock so their replies land while the menu runs.
            LocalServices.EnsureStarted();
            // Created as a root object with no parent, like the managers below. Nothing in this
            // file keeps a reference to it.
            new GameObject("Real Time Frames", typeof(RealTimeFrames));

            // Persistent managers first: InputManager must be awake before the menus enable.
            BuildManagers(scene);
            // Must run before the UI builders. It fills scene.camera, scene.volume,
            // scene.selectionCamera, scene.displayPlanes, scene.hangarSpawn, scene.armoryPreview
            // and the three camera targets, and those builders pass all of these on.
            BuildCameraAndShowroom(scene);

            // The UI root has no parent. Pages, banner, loadout overlay, settings and mobile
            // controls all hang directly under it.
            GameObject ui = UI.Node((Transform)null, "Home UI");
            // The EventSystem sits under the UI root so that clicks on the buttons built below
            // reach their handlers.
            UI.Node(ui, "EventSystem", true, typeof(EventSystem));
            scene.ui = ui;

            // The name "Pages" is looked up again by BuildSettings with ui.transform.Find.
            // Renaming this node drops it from the UI margin's safe-area targets without any
            // error.
            GameObject pages = UI.Node(ui, "Pages");
            // Launch is the only page created without the false flag, so it is the page showing
            // when the menu opens. The other three are the panels the banner's tabs switch to.
            GameObject launch = UI.Node(pages, "Launch Page");
            GameObject hangar = UI.Node(pages, "Hangar Page", false);
            GameObject loadouts = UI.Node(pages, "Loadouts Page", false);
            GameObject armory = UI.Node(pages, "Armory Page", false);

            // Besides plane selection, this also builds the arcade level select inside the Launch
            // page, opened by its Arcade button.
            BuildSelection(scene, launch);
            // Sets scene.loadoutManager. It comes before the hangar, loadouts and armory builders,
            // which wire that manager into HangarManager, ArmoryManager and the Edit Loadouts
            // button; built after them, those references would be null.
            BuildLoadoutOverlay(scene, ui);
            BuildHangar(scene, hangar);
            BuildLoadoutsPage(scene, loadouts);
            BuildArmory(scene, armory);
            // A tab's position in this array is the index its button passes to SetActiveTab:
            // Launch is 0, Hangar 1, Loadouts 2 and Armory 3. Reordering the array changes which
            // index opens which page.
            BuildBanner(scene, ui, new[] { ("Launch", launch), ("Hangar", hangar), ("Loadouts", loadouts), ("Armory", armory) });
            // After the pages and banner: the UI margin insets them.
            BuildSettings(scene, ui);
        }

        /// <summary>What one builder part hands to another.</summary>
        private sealed class Refs
        {
            /// <summary>
            /// Stored from Build. The builders take the UI root as a parameter rather than reading
            /// it from here.
            /// </summary>
            public GameObject ui;
            /// <summary>
            /// The main camera. The banner gets it as targetCamera to move between camera targets,
            /// and the settings panel gets it as targetCamera.
            /// </summary>
            public Camera camera;
            /// <summary>
            /// The global volume from GraphicsContent. It is handed to the settings panel as
            /// globalVolume.
            /// </summary>
            public UnityEngine.Rendering.Volume volume;
            /// <summary>
            /// Handed to SelectionManager as its cameraController. This rig drives the main camera
            /// through its controlledCamera field.
            /// </summary>
            public SelectionCameraController selectionCamera;
            /// <summary>
            /// One showroom plane for each entry of PlaneContent.Planes, in the same order.
            /// SelectionManager receives it as "planes", next to thumbnails built in that same
            /// order.
            /// </summary>
            public PlaneStatsHandler[] displayPlanes;
            /// <summary>
            /// Origin of the Hangar Bay, handed to HangarManager as planeSpawnPoint.
            /// </summary>
            public Transform hangarSpawn;
            /// <summary>
            /// Offset from the hangar spawn; ArmoryManager receives it as weaponPreviewParent.
            /// </summary>
            public Transform armoryPreview;
            /// <summary>
            /// Points the banner moves the camera to for the Launch, Hangar and Armory tabs.
            /// </summary>
            public Transform launchCameraTarget, hangarCameraTarget, armoryCameraTarget;
            /// <summary>
            /// Null until BuildLoadoutOverlay runs. Hangar, armory and loadouts page all read it
            /// afterwards.
            /// </summary>
            public LoadoutManager loadoutManager;
        }

        // ---- managers -------------------------------------------------------------------

        private static void BuildManagers(Refs scene)
        {
            // Each persistent manager is a root of its own: DontDestroyOnLoad keeps whole roots.
            new GameObject("InputManager", typeof(InputManager));

            // ProfileManager needs no wiring here; the component is only created as its own root.
            new GameObject("ProfileManager", typeof(ProfileManager));

            // The loading screen is a child of the SceneLoadingManager object, so it shares that
            // root. The manager receives the screen object itself as loadingScreenPanel.
            GameObject loading = new GameObject("SceneLoadingManager", typeof(SceneLoadingManager));
            GameObject screen = UI.Node(loading, "Loading Screen", true, typeof(Image));
            // The progress fill starts empty (0). The status text, spinner and
            // ArcadeLoadingScreenController are added to the same screen object.
            UI.Fill(screen, "Progress Fill", 0f);
            UI.Text(screen, "Status Text (TMP)", "Loading...");
            UI.Image(screen, "Loading Spinner");
            screen.AddComponent<ArcadeLoadingScreenController>();
            loading.GetComponent<SceneLoadingManager>().Set("loadingScreenPanel", screen);

            // The AudioSource on the same object plays the UI sounds. Each clip is paired with one
            // event: click, swish, popup open and popup close. The menu components below are
            // handed the same event keys (Events.UIClick and the others).
            GameObject audio = new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager));
            audio.GetComponent<AudioManager>().SetMany(
                "audioMixer", AudioContent.Mixer,
                "applyAudioSettingsEvent", GameContent.Event(Events.ApplyAudioSettings),
                "uiSfxSource", audio.GetComponent<AudioSource>(),
                "uiClickClip", Art.Clip("UI Click"),
                "uiSwishClip", Art.Clip("UI Swish"),
                "uiPopupOpenClip", Art.Clip("UI Popup Open"),
                "uiPopupCloseClip", Art.Clip("UI Popup Close"),
                "uiClickEvent", GameContent.Event(Events.UIClick),
                "uiSwishEvent", GameContent.Event(Events.UISwish),
                "uiPopupOpenEvent", GameContent.Event(Events.UIPopupOpen),
                "uiPopupCloseEvent", GameContent.Event(Events.UIPopupClose));
        }

        /// <summary>
        /// Fills every camera and showroom field of the Refs object. The Refs field notes list
        /// which later builders read each one.
        /// </summary>
        private static void BuildCameraAndShowroom(Refs scene)
        {
            // The MainCamera tag is what makes Unity's Camera.main return this camera.
            // ListenerHandler is wired to the ToggleListener event.
            var cameraGo = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(ListenerHandler));
            cameraGo.tag = "MainCamera";
            // This position is the same as the selection rig's and the Launch camera target's, so
            // the menu opens already at the launch view.
            cameraGo.transform.position = new Vector3(0f, 4f, -12f);
            cameraGo.GetComponent<ListenerHandler>().Set("toggleListenerEvent", GameContent.Event(Events.ToggleListener));
            scene.camera = cameraGo.GetComponent<Camera>();
            GraphicsContent.AddCameraData(scene.camera);
            scene.volume = GraphicsContent.GlobalVolume();

            // The selection rig starts where the camera starts. It is given the camera as
            // controlledCamera, so it moves the main camera and not a camera of its own.
            var rig = new GameObject("Selection Camera", typeof(SelectionCameraController));
            rig.transform.position = new Vector3(0f, 4f, -12f);
            scene.selectionCamera = rig.GetComponent<SelectionCameraController>();
            scene.selectionCamera.Set("controlledCamera", scene.camera);

            // The showroom: one display plane per plane, side by side, as placed in the scene.
            var showroom = new GameObject("Showroom");
            // Each display copies planeData and the four mod slots (engine, frame, storage,
            // system) from that plane's prefab PlaneStatsHandler. Each codename in
            // PlaneContent.Planes therefore needs an entry in PlaneContent.PlanePrefabs.
            var planes = new List<PlaneStatsHandler>();
            for (int i = 0; i < PlaneContent.Planes.Count; i++)
            {
                PlaneData data = PlaneContent.Planes[i];
                GameObject prefab = PlaneContent.PlanePrefabs[data.codename];
                var display = new GameObject("Display " + data.codename, typeof(PlaneStatsHandler));
                // Because false is passed for worldPositionStays, the position set next is
                // relative to the Showroom. The Showroom stays at the origin, so local and world x
                // agree.
                display.transform.SetParent(showroom.transform, false);
                // Displays sit 30 units apart along x. For example, the third plane (i = 2) ends
                // up at x = 60.
                display.transform.localPosition = new Vector3(i * 30f, 0f, 0f);
                var stats = display.GetComponent<PlaneStatsHandler>();
                var source = prefab.GetComponent<PlaneStatsHandler>();
                stats.planeData = data;
                stats.engineMod = source.engineMod;
                stats.frameMod = source.frameMod;
                stats.storageMod = source.storageMod;
                stats.systemMod = source.systemMod;
                Models.AddModel(display, "Model");
                planes.Add(stats);
            }
            // The array index matches the thumbnail index in BuildSelection, since both loop over
            // PlaneContent.Planes in order.
            scene.displayPlanes = planes.ToArray();

            // The Hangar Bay sits at z = 200. The plane spawn is at its origin (0, 0, 200), and
            // the weapon preview at local (40, 2, 0), which is world (40, 2, 200).
            var hangar = new GameObject("Hangar Bay");
            hangar.transform.position = new Vector3(0f, 0f, 200f);
            scene.hangarSpawn = new GameObject("Plane Spawn").transform;
            scene.hangarSpawn.SetParent(hangar.transform, false);
            scene.armoryPreview = new GameObject("Weapon Preview").transform;
            scene.armoryPreview.SetParent(hangar.transform, false);
            scene.armoryPreview.localPosition = new Vector3(40f, 2f, 0f);

            // Each camera target is placed in front of what it looks at. The Launch target matches
            // the camera's start. The Hangar target (0, 6, 180) is 20 units before the plane
            // spawn, and the Armory target (40, 4, 188) is 12 units before the weapon preview.
            scene.launchCameraTarget = Target("Launch Camera Target", new Vector3(0f, 4f, -12f));
            scene.hangarCameraTarget = Target("Hangar Camera Target", new Vector3(0f, 6f, 180f));
            scene.armoryCameraTarget = Target("Armory Camera Target", new Vector3(40f, 4f, 188f));
        }

        /// <summary>
        /// Makes a bare root transform at a world position. The camera targets carry no components.
        /// </summary>
        private static Transform Target(string name, Vector3 position)
        {
            var t = new GameObject(name).transform;
            t.position = position;
            return t;
        }

        // ---- banner tabs ----------------------------------------------------------------

        private static void BuildBanner(Refs scene, GameObject ui, (string label, GameObject page)[] pages)
        {
            // The name "Banner" is found again by BuildSettings for the safe-area targets, just
            // like "Pages".
            GameObject banner = UI.Node(ui, "Banner", true, typeof(BannerNavigator));
            var navigator = banner.GetComponent<BannerNavigator>();
            var tabs = new List<BannerTab>();
            for (int i = 0; i < pages.Length; i++)
            {
                // Each tab button calls navigator.SetActiveTab with its loop index i, so the index
                // matches the page's position in the pages array.
                Button button = UI.Button(banner, pages[i].label + " Tab", null, navigator, "SetActiveTab", i);
                // BannerTab sits on the button object. Its highlight and text are children of the
                // button, and its panel is the page this tab shows. The gold highlight colour is
                // the same one NewCard uses.
                var tab = button.gameObject.AddComponent<BannerTab>();
                tab.SetMany(
                    "highlightImage", UI.Image(button.gameObject, "Highlight"),
                    "panel", pages[i].page,
                    "tabText", UI.Text(button.gameObject, "Text", pages[i].label),
                    "highlightColor", new Color(0.93f, 0.78f, 0.23f, 1f),
                    "defaultColor", Color.white);
                tabs.Add(tab);
            }
            // Left and right navigation come from input actions. The tab list is in the same order
            // as the pages. The field of view per page is 24 for Launch, 30 for Hangar and 20 for
            // Armory.
            navigator.SetMany(
                "navLeft", GameContent.Action(InputNames.NavigateLeft),
                "navRight", GameContent.Action(InputNames.NavigateRight),
                "tabs", tabs,
                "targetCamera", scene.camera,
                "launchCameraTarget", scene.launchCameraTarget,
                "hangarCameraTarget", scene.hangarCameraTarget,
                "armoryCameraTarget", scene.armoryCameraTarget,
                "launchFOV", 24f,
                "hangarFOV", 30f,
                "armoryFOV", 20f);
        }

        // ---- launch page: plane selection ------------------------------------------------

        private static void BuildSelection(Refs scene, GameObject page)
        {
            // SelectionManager sits on the Launch page itself. Home header and view start shown;
            // selection header and view are created with false.
            var manager = page.AddComponent<SelectionManager>();

            // The home state is a header and a view made of CanvasGroups. SelectionManager
            // switches these against the selection header and view.
            CanvasGroup homeHeader = UI.Group(page, "Home Header");
            UI.Text(homeHeader.gameObject, "Title", "Home");
            CanvasGroup homeView = UI.Group(page, "Home View");
            // Wired below as SelectionManager's hangarButton, which leads into plane selection.
            // The Back button is wired as homeButton.
            Button planesButton = UI.Button(homeView.gameObject, "Planes Button", "Planes");
            // The Arcade button is created here and handed to the level select as its
            // openLevelSelectButton.
            BuildLevelSelect(page, UI.Button(homeView.gameObject, "Arcade Button", "Arcade"));

            CanvasGroup hangarHeader = UI.Group(page, "Selection Header", false);
            Button backButton = UI.Button(hangarHeader.gameObject, "Back Button", "Back");
            CanvasGroup selection = UI.Group(page, "Selection View", false);
            GameObject s = selection.gameObject;

            TMP_Text model = UI.Text(s, "Codename Text");
            TMP_Text name = UI.Text(s, "Name Text");
            GameObject stats = UI.Node(s, "Stats");
            (TMP_Text, Image) Stat(string label)
            {
                // Each stat row holds a label, a value text starting at "0.00" and a fill starting
                // at 0. Item1 of the returned tuple is the value text and Item2 is the fill, which
                // is how they are wired below.
                GameObject row = UI.Node(stats, label);
                UI.Text(row, "Label", label);
                return (UI.Text(row, "Value", "0.00"), UI.Fill(row, "Fill", 0f));
            }
            var acceleration = Stat("Acceleration");
            var topSpeed = Stat("Top Speed");
            var handling = Stat("Handling");
            var resonance = Stat("Resonance");

            // The Select button is an on-screen control of the PlaneSelection/Select action.
            Button select = UI.Button(s, "Select Button");
            // The on-screen button feeds presses to the Keyboard enter control path. Only an
            // action bound to Enter reacts to a click on it.
            select.gameObject.AddComponent<OnScreenButton>().controlPath = "<Keyboard>/enter";
            TMP_Text selectText = UI.Text(select.gameObject, "Text", "Select");
            // Starts hidden. SelectionManager gets it as underDevelopmentPanel.
            GameObject underDevelopment = UI.Node(s, "Under Development", false);
            UI.Text(underDevelopment, "Text", "Under development");

            PlaneAbilityPanelController abilities = BuildAbilityPanel(s);

            // The thumbnails go into the scroll's content, one per plane in PlaneContent.Planes
            // order. The ScrollRect comes back through the out parameter as selectionScrollRect.
            GameObject thumbs = UI.Scroll(s, "Plane Thumbnails", out ScrollRect scroll);
            var thumbnails = new List<PlaneSelectionThumbnail>();
            Sprite defaultSprite = Art.Sprite("Thumbnail Frame");
            Sprite selectedSprite = Art.Sprite("Thumbnail Frame Selected");
            foreach (PlaneData plane in PlaneContent.Planes)
            {
                GameObject t = UI.Node(thumbs, "Thumbnail " + plane.codename, true, typeof(Image), typeof(PlaneSelectionThumbnail));
                // The background Image must be a raycast target for the thumbnail to receive
                // pointer clicks. Its sprite starts as the default frame; the selected frame is
                // handed to SelectionManager.
                t.GetComponent<Image>().raycastTarget = true;
                t.GetComponent<Image>().sprite = defaultSprite;
                Image icon = UI.Image(t, "Icon", plane.thumbnail);
                Image indicator = UI.Image(t, "Selected");
                GameObject lockImage = UI.Image(t, "Lock").gameObject;
                t.GetComponent<PlaneSelectionThumbnail>().SetMany(
                    "thumbnailImage", t.GetComponent<Image>(),
                    "selectedIndicatorImage", indicator,
                    "lockImage", lockImage);
                thumbnails.Add(t.GetComponent<PlaneSelectionThumbnail>());
            }

            // The count of 2 is passed as is. The thumbnails array keeps the same order as
            // scene.displayPlanes, so index i in both refers to the same plane.
            manager.SetMany(
                "playablePlaneCount", 2,
                "clickEvent", GameContent.Event(Events.UIClick),
                "swishEvent", GameContent.Event(Events.UISwish),
                "homeUIObjects", homeView,
                "homeHeader", homeHeader,
                "hangarUIObjects", selection,
                "hangarHeader", hangarHeader,
                "homeButton", backButton,
                "hangarButton", planesButton,
                "planes", scene.displayPlanes,
                "cameraController", scene.selectionCamera,
                "selectionScrollRect", scroll,
                "thumbnails", thumbnails.ToArray(),
                "defaultSprite", defaultSprite,
                "selectedSprite", selectedSprite,
                "selectButtonImage", select.GetComponent<Image>(),
                "defaultSelectButtonSprite", Art.Sprite("Select Button"),
                "selectedSelectButtonSprite", Art.Sprite("Select Button Selected"),
                "selectButtonText", selectText,
                "selectButtonObject", select.gameObject,
                "modelText", model,
                "nameText", name,
                "abilityPanelController", abilities,
                "acceleration", acceleration.Item1, "accelerationFill", acceleration.Item2,
                "topSpeed", topSpeed.Item1, "topSpeedFill", topSpeed.Item2,
                "handling", handling.Item1, "handlingFill", handling.Item2,
                "resonance", resonance.Item1, "resonanceFill", resonance.Item2,
                "underDevelopmentPanel", underDevelopment);
        }

        // ---- settings panel ------------------------------------------------------------------

        private static void BuildSettings(Refs scene, GameObject ui)
        {
            // The root holds the controller and the Open Settings button. The panel starts hidden
            // and holds the tabs, contents and the Apply and Close buttons.
            GameObject root = UI.Node(ui, "Settings", true, typeof(SettingsPanelController));
            var settings = root.GetComponent<SettingsPanelController>();
            GameObject panel = UI.Node(root, "Settings Panel", false);

            // Tab strip: four tabs (background, icon, label, highlight, underline anchor) and the
            // one underline that slides under the selected tab.
            GameObject strip = UI.Node(panel, "Tabs");
            // Each tab's underline anchor sits at x = index × 160, y = −28, and is 140 wide and 4
            // high; Graphics (index 2), for example, is at x = 320. Each refs object is made from
            // the audioTab field's type and then used for all four tab fields.
            object Tab(string label, int index)
            {
                Button button = UI.Button(strip, label + " Tab");
                var anchor = (RectTransform)UI.Node(button.gameObject, "Underline Anchor").transform;
                anchor.anchoredPosition = new Vector2(index * 160f, -28f);
                anchor.sizeDelta = new Vector2(140f, 4f);
                object refs = Wire.NewFor(settings, "audioTab");
                return refs.SetMany(
                    "button", button,
                    "icon", UI.Image(button.gameObject, "Icon"),
                    "text", UI.Text(button.gameObject, "Text", label),
                    "background", button.GetComponent<Image>(),
                    "highlight", UI.Image(button.gameObject, "Highlight"),
                    "underlineAnchor", anchor);
            }
            // The index passed here sets each underline anchor. Audio is 0, so its content is the
            // one created visible.
            object audioTab = Tab("Audio", 0), controllerTab = Tab("Controls", 1), graphicsTab = Tab("Graphics", 2), advancedTab = Tab("Advanced", 3);
            // A single underline Image is shared by all tabs, handed over as underlineRect.
            var underline = (RectTransform)UI.Image(strip, "Underline").transform;

            // One content root per tab, each holding its controls with their value labels.
            GameObject audio = UI.Node(panel, "Audio Content");
            // Only Audio's content is created without false. The Controls, Graphics and Advanced
            // contents start hidden.
            GameObject controls = UI.Node(panel, "Controls Content", false);
            GameObject graphics = UI.Node(panel, "Graphics Content", false);
            GameObject advanced = UI.Node(panel, "Advanced Content", false);
            // A row is a node named for the setting with a "Label" text. SliderRow and DropdownRow
            // build on it.
            GameObject Row(GameObject content, string label)
            {
                GameObject row = UI.Node(content, label);
                UI.Text(row, "Label", label);
                return row;
            }
            // Every slider here runs from 0 to 1 and starts at 0. Its value label comes back
            // through the out parameter and is wired as the matching value text.
            Slider SliderRow(GameObject content, string label, out TMP_Text value)
            {
                GameObject row = Row(content, label);
                value = UI.Text(row, "Value");
                return UI.Slider(row, label + " Slider", 0f, 1f, 0f);
            }
            // Toggles don't use Row; the label goes straight to UI.Toggle, so there is no separate
            // row node.
            Toggle ToggleRow(GameObject content, string label) => UI.Toggle(content, label + " Toggle", false, label);
            TMP_Dropdown DropdownRow(GameObject content, string label) => UI.Dropdown(Row(content, label), label + " Dropdown");

            Slider master = SliderRow(audio, "Master Volume", out TMP_Text masterValue);
            Slider sfx = SliderRow(audio, "SFX Volume", out TMP_Text sfxValue);
            Slider music = SliderRow(audio, "Music Volume", out TMP_Text musicValue);

            Toggle useGyro = ToggleRow(controls, "Use Gyro");
            Toggle invertY = ToggleRow(controls, "Invert Y Axis");
            Slider gyro = SliderRow(controls, "Gyro Sensitivity", out TMP_Text gyroValue);
            Slider stick = SliderRow(controls, "Stick Sensitivity", out TMP_Text stickValue);

            TMP_Dropdown preset = DropdownRow(graphics, "Graphics Preset");
            Toggle shadows = ToggleRow(graphics, "Global Shadows");
            Toggle hdr = ToggleRow(graphics, "HDR");
            TMP_Dropdown bloom = DropdownRow(graphics, "Bloom");
            TMP_Dropdown lensFlare = DropdownRow(graphics, "Lens Flare");
            TMP_Dropdown motionBlur = DropdownRow(graphics, "Motion Blur");
            TMP_Dropdown clouds = DropdownRow(graphics, "Clouds");
            TMP_Dropdown cloudShadows = DropdownRow(graphics, "Cloud Shadows");
            Toggle vignette = ToggleRow(graphics, "Vignette");
            Toggle chromatic = ToggleRow(graphics, "Chromatic Aberration");
            Toggle lensDistortion = ToggleRow(graphics, "Lens Distortion");
            Toggle panini = ToggleRow(graphics, "Panini Projection");
            Toggle colorAdjustments = ToggleRow(graphics, "Color Adjustments");
            Toggle filmGrain = ToggleRow(graphics, "Film Grain");
            Slider uiMargin = SliderRow(graphics, "UI Margin", out TMP_Text uiMarginValue);

            GameObject warning = UI.Node(advanced, "Advanced Warning");
            TMP_Dropdown antiAliasing = DropdownRow(advanced, "Anti Aliasing");
            Slider renderScale = SliderRow(advanced, "Render Scale", out TMP_Text renderScaleValue);

            // The mobile touch and gyro layer the controls tab drives, and the menu pages the UI
            // margin insets.
            GameObject mobile = UI.Node(ui, "Mobile Controls", true, typeof(CanvasGroup), typeof(MobileInputHandler));
            // The CanvasGroup on the same object is the one the handler gets as mobileCanvasGroup.
            mobile.GetComponent<MobileInputHandler>().Set("mobileCanvasGroup", mobile.GetComponent<CanvasGroup>());
            // Find searches only the direct children of the UI root. A missing name, or a child
            // without a RectTransform, is skipped by the pattern. For example, if "Banner" were
            // renamed, only Pages would be inset.
            var safeArea = new List<RectTransform>();
            foreach (string name in new[] { "Pages", "Banner" })
                if (ui.transform.Find(name) is RectTransform target)
                    safeArea.Add(target);

            // Values built earlier come in here from Refs: scene.volume as globalVolume and
            // scene.camera as targetCamera.
            settings.SetMany(
                "applyAudioSettingsEvent", GameContent.Event(Events.ApplyAudioSettings),
                "clickEvent", GameContent.Event(Events.UIClick),
                "popupOpenEvent", GameContent.Event(Events.UIPopupOpen),
                "popupCloseEvent", GameContent.Event(Events.UIPopupClose),
                "tabSwitchEvent", GameContent.Event(Events.UITabSwitch),
                "mobileInputHandler", mobile.GetComponent<MobileInputHandler>(),
                "settingsPanel", panel,
                "openSettingsButton", UI.Button(root, "Open Settings Button", "Settings"),
                "applyAndCloseButton", UI.Button(panel, "Apply Settings Button", "Apply"),
                "closeButton", UI.Button(panel, "Close Settings Button", "Close"),
                "underlineRect", underline,
                "audioTab", audioTab, "controllerTab", controllerTab, "graphicsTab", graphicsTab, "advancedTab", advancedTab,
                "audioTabContent", audio, "controllerTabContent", controls, "graphicsTabContent", graphics, "advancedTabContent", advanced,
                "advancedWarningRoot", warning,
                "advancedWarningText", UI.Text(warning, "Text"),
                "masterSlider", master, "sfxSlider", sfx, "musicSlider", music,
                "masterValueText", masterValue, "sfxValueText", sfxValue, "musicValueText", musicValue,
                "useGyroToggle", useGyro, "invertYAxisToggle", invertY,
                "gyroSlider", gyro, "stickSlider", stick,
                "gyroValueText", gyroValue, "stickValueText", stickValue,
                "graphicsPresetDropdown", preset,
                "globalShadowsToggle", shadows, "hdrToggle", hdr,
                "bloomDropdown", bloom, "lensFlareDropdown", lensFlare, "motionBlurDropdown", motionBlur,
                "cloudTierDropdown", clouds, "cloudShadowsDropdown", cloudShadows,
                "vignetteToggle", vignette, "chromaticAberrationToggle", chromatic, "lensDistortionToggle", lensDistortion,
                "paniniToggle", panini, "colorAdjustmentsToggle", colorAdjustments, "filmGrainToggle", filmGrain,
                "uiMarginSlider", uiMargin, "uiMarginValueText", uiMarginValue,
                "safeAreaTargets", safeArea,
                "antiAliasingDropdown", antiAliasing,
                "renderScaleSlider", renderScale, "renderScaleValueText", renderScaleValue,
                "globalVolume", scene.volume,
                "targetCamera", scene.camera);
        }

        // ---- arcade level select (opened from the launch page) ---------------------------------

        private static void BuildLevelSelect(GameObject page, Button openButton)
        {
            // The controller sits on the Level Select node inside the Launch page. Its panel and
            // the level info popup are both created with false.
            GameObject root = UI.Node(page, "Level Select", true, typeof(ArcadeLevelSelectController));
            var controller = root.GetComponent<ArcadeLevelSelectController>();

            GameObject panel = UI.Node(root, "Level Select Panel", false);
            GameObject areas = UI.Node(panel, "Areas");
            // Each area button calls SetSelectedArea with the area's number as a string, "1" or
            // "2".
            foreach (string area in new[] { "1", "2" })
                UI.Button(areas, "Area " + area, "Area " + area, controller, "SetSelectedArea", area);
            // This scroll's content is the tileParent level tiles are made under. The ScrollRect
            // itself isn't kept.
            GameObject tiles = UI.Scroll(panel, "Level Tiles", out _);

            GameObject popup = UI.Node(root, "Level Info Popup", false);
            GameObject catalog = UI.Scroll(popup, "Catalog Tiles", out _);
            GameObject filters = UI.Node(popup, "Filters");

            ArcadeLevelTileView tilePrefab;
            SpawnableTileView spawnablePrefab;
            // The tile and catalog entry are built with no parent inside the Prefab.Edit scope and
            // handed to the controller as tilePrefab and spawnableTilePrefab.
            using (Prefab.Edit())
            {
                GameObject tile = UI.Node((Transform)null, "Level Tile", true, typeof(Image), typeof(Button), typeof(ArcadeLevelTileView));
                tile.GetComponent<Image>().raycastTarget = true;
                tilePrefab = tile.GetComponent<ArcadeLevelTileView>();
                tilePrefab.Set("button", tile.GetComponent<Button>());
                // The badge nodes found next are never created by name in this file; they exist
                // only if UI.AutoFill made them. A missing one makes Find return null and
                // GetComponent throw.
                UI.AutoFill(tilePrefab, tile);
                // The badges and the lock are pictures the tile picks: captions make them readable.
                foreach (string badge in new[] { "Difficulty Rank Image", "Score Rank Image", "Lock Icon Image" })
                    SpriteCaption.Add(tile.transform.Find(badge).GetComponent<Image>());

                GameObject entry = UI.Node((Transform)null, "Catalog Tile", true, typeof(Image), typeof(Button), typeof(SpawnableTileView));
                entry.GetComponent<Image>().raycastTarget = true;
                spawnablePrefab = entry.GetComponent<SpawnableTileView>();
                spawnablePrefab.Set("button", entry.GetComponent<Button>());
                UI.AutoFill(spawnablePrefab, entry);
            }

            // sceneToLoad names the arcade battle scene, and addressablesKey is the label the
            // levels are listed under.
            controller.SetMany(
                "clickEvent", GameContent.Event(Events.UIClick),
                "popupOpenEvent", GameContent.Event(Events.UIPopupOpen),
                "popupCloseEvent", GameContent.Event(Events.UIPopupClose),
                "sceneToLoad", ArcadeBattleScene.Name,
                "tilePrefab", tilePrefab,
                "tileParent", tiles.transform,
                "openLevelSelectButton", openButton,
                "closeLevelSelectButton", UI.Button(panel, "Close Level Select", "Back"),
                "levelSelectPanel", panel,
                "levelInfoPopupRoot", popup,
                "backButton", UI.Button(popup, "Back Button", "Back"),
                "toBattleButton", UI.Button(popup, "To Battle Button", "To Battle"),
                "spawnableTilePrefab", spawnablePrefab,
                "spawnableTileParent", catalog.transform,
                "filterAllButton", UI.Button(filters, "Filter All", "All"),
                "filterNoneButton", UI.Button(filters, "Filter None", "None"),
                "showObstaclesToggle", UI.Toggle(filters, "Show Obstacles", true, "Obstacles"),
                "showBasicToggle", UI.Toggle(filters, "Show Basic", true, "Basic"),
                "showEliteToggle", UI.Toggle(filters, "Show Elite", true, "Elite"),
                "showBossToggle", UI.Toggle(filters, "Show Boss", true, "Boss"),
                "enemyDetailsRoot", UI.Node(popup, "Enemy Details", false),
                "obstacleDetailsRoot", UI.Node(popup, "Obstacle Details", false),
                "addressablesKey", ArcadeContent.LevelLabel,
                "visualLibrary", ArcadeContent.VisualLibrary);
            // The detail bindings live under their details roots, the rest of the summary together.
            GameObject enemyRoot = (GameObject)Wire.Get(controller, "enemyDetailsRoot");
            // The roots are read back from the controller, so these lines must come after the
            // SetMany that assigned them.
            GameObject obstacleRoot = (GameObject)Wire.Get(controller, "obstacleDetailsRoot");
            // Both details objects are made from the types of their fields. They are assigned to
            // the controller before AutoFillGroup builds their bindings under the matching roots.
            object enemy = Wire.NewFor(controller, "enemyDetails");
            object obstacle = Wire.NewFor(controller, "obstacleDetails");
            controller.SetMany("enemyDetails", enemy, "obstacleDetails", obstacle);
            UI.AutoFillGroup(enemy, enemyRoot);
            UI.AutoFillGroup(obstacle, obstacleRoot);
            // The summary is filled with every remaining field except enemyDetails and
            // obstacleDetails, which already have their own groups.
            UI.AutoFill(controller, UI.Node(popup, "Level Summary"), "enemyDetails", "obstacleDetails");
            // The evade rows sit inside the elite evade group, which shows only for evading enemies.
            Transform evadeGroup = enemyRoot.transform.Find("Elite Evade Group");
            // These rows are created directly under the enemy root and then moved into the Elite
            // Evade Group. SetParent with false keeps their local layout, and a missing row or
            // group makes this step throw.
            foreach (string row in new[] { "Can Evade Row", "Evade Cost Row", "Evade Cooldown Row" })
                enemyRoot.transform.Find(row).SetParent(evadeGroup, false);
            // A slash in a Find path walks nested children. "Level Summary/Difficulty Rank Image",
            // for example, is the badge under the popup's Level Summary node.
            foreach (string badge in new[] { "Level Summary/Difficulty Rank Image", "Enemy Details/Class Image",
                         "Enemy Details/Difficulty Image", "Obstacle Details/Difficulty Image" })
                SpriteCaption.Add(popup.transform.Find(badge).GetComponent<Image>());
        }

        private static PlaneAbilityPanelController BuildAbilityPanel(GameObject parent)
        {
            GameObject panel = UI.Node(parent, "Ability Panel");
            var controller = panel.AddComponent<PlaneAbilityPanelController>();
            // Four tiles are built: passive, skill 1, skill 2 and ultimate. Each gets a refs
            // object made from its field's type, filled with the tile's parts and then assigned to
            // that field.
            foreach (var (field, label) in new[] { ("passiveTile", "Passive"), ("skill1Tile", "Skill 1"), ("skill2Tile", "Skill 2"), ("ultimateTile", "Ultimate") })
            {
                Button tile = UI.Button(panel, label + " Tile");
                object refs = Wire.NewFor(controller, field);
                refs.SetMany(
                    "root", (RectTransform)tile.transform,
                    "button", tile,
                    "backgroundImage", tile.GetComponent<Image>(),
                    "iconImage", UI.Image(tile.gameObject, "Icon"),
                    "costIcon", UI.Image(tile.gameObject, "Cost Icon"),
                    "costText", UI.Text(tile.gameObject, "Cost"),
                    "cooldownIcon", UI.Image(tile.gameObject, "Cooldown Icon"),
                    "cooldownText", UI.Text(tile.gameObject, "Cooldown"));
                controller.Set(field, refs);
            }
            // The details group starts hidden. Its Close button is wired as dismissButton.
            CanvasGroup details = UI.Group(panel, "Ability Details", false);
            controller.SetMany(
                "detailPanel", details,
                "abilityNameText", UI.Text(details.gameObject, "Ability Name"),
                "abilityDescriptionText", UI.Text(details.gameObject, "Ability Description"),
                "dismissButton", UI.Button(details.gameObject, "Dismiss Button", "Close"));
            return controller;
        }

        // ---- hangar page ------------------------------------------------------------------

        private static void BuildHangar(Refs scene, GameObject page)
        {
            // The display first: the hangar hands it the selected plane when it enables.
            GameObject displayGo = UI.Node(page, "Plane Display", true, typeof(PlaneDisplay), typeof(ModEditWatcher));
            // ModEditWatcher sits on the same object and is given this display.
            var display = displayGo.GetComponent<PlaneDisplay>();
            displayGo.GetComponent<ModEditWatcher>().Set("planeDisplay", display);

            GameObject info = UI.Node(displayGo, "Plane Info");
            TMP_Text codename = UI.Text(info, "Codename Text");
            TMP_Text planeName = UI.Text(info, "Name Text");

            GameObject statsGo = UI.Node(displayGo, "Plane Stats");
            // Each stat is a node named for the stat with a "Value" text, and the text is what
            // PlaneDisplay receives.
            TMP_Text StatText(string label) => UI.Text(UI.Node(statsGo, label), "Value");

            GameObject passive = UI.Node(displayGo, "Passive Panel", false);
            Image passiveIcon = UI.Image(passive, "Passive Icon");
            TMP_Text passiveName = UI.Text(passive, "Passive Name");
            TMP_Text passiveDescription = UI.Text(passive, "Passive Description");
            // This button calls TogglePlanePassivePanel. Its Image is wired as
            // togglePlanePassiveButtonImage.
            Button passiveToggle = UI.Button(displayGo, "Passive Toggle", null, display, "TogglePlanePassivePanel");

            GameObject modsPanel = UI.Node(displayGo, "Mods Panel");
            Button modsToggle = UI.Button(displayGo, "Mods Toggle", null, display, "ToggleAbilityDisplayPanel");
            var equipped = new List<ModDisplay>();
            // Four equipped slots are built in the order System, Engine, Frame, Storage, which is
            // also their order in modDisplays. A click on one calls SetSelectedEquippedModDisplay
            // with that slot's display.
            foreach (var (label, slot) in new[] { ("System", PlaneModSlotType.System), ("Engine", PlaneModSlotType.Engine), ("Frame", PlaneModSlotType.Frame), ("Storage", PlaneModSlotType.Storage) })
            {
                ModDisplay mod = NewModDisplay(modsPanel, label + " Mod", slot, display, inventory: false);
                UI.OnClick(mod.GetComponent<Button>(), display, "SetSelectedEquippedModDisplay", mod);
                equipped.Add(mod);
            }

            // The selection panel and the confirmation panel start hidden. Inventory entries are
            // made under the scroll content, which is wired as contentHolder.
            GameObject selectionPanel = UI.Node(displayGo, "Mod Selection Panel", false);
            GameObject content = UI.Scroll(selectionPanel, "Mod List", out _);
            GameObject confirmation = UI.Node(displayGo, "Mod Confirmation Panel", false);
            UI.Text(confirmation, "Text", "Equip this mod?");
            // Confirm calls ConfirmModChange and Cancel calls HideConfirmationPanel, both on the
            // display.
            UI.Button(confirmation, "Confirm Mod Button", "Confirm", display, "ConfirmModChange");
            UI.Button(confirmation, "Cancel Mod Button", "Cancel", display, "HideConfirmationPanel");

            GameObject modDisplayPrefab;
            using (Prefab.Edit())
            {
                // The inventory entry is a prefab of its own: its click asks for confirmation.
                ModDisplay prefabMod = NewModDisplay(null, "Inventory Mod", PlaneModSlotType.Engine, null, inventory: true);
                // The prefab has no parent and no display. Its slot is Engine and it has no Edit
                // button, so its click calls ShowConfirmationPanel on itself.
                UI.OnClick(prefabMod.GetComponent<Button>(), prefabMod, "ShowConfirmationPanel");
                modDisplayPrefab = prefabMod.gameObject;
            }

            // The speed slider runs from 0 to 60 and the weight slider from 0 to 150, both
            // starting at 0.
            display.SetMany(
                "textColor", Color.white,
                "leftArrowSprite", Art.Sprite("Arrow Left"),
                "rightArrowSprite", Art.Sprite("Arrow Right"),
                "planeCodename", codename,
                "planeName", planeName,
                "planeSpeed", StatText("Speed"),
                "planeWeight", StatText("Weight"),
                "planeBoostSpeed", StatText("Boost Speed"),
                "planeAcceleration", StatText("Acceleration"),
                "planeDeceleration", StatText("Deceleration"),
                "planeHP", StatText("HP"),
                "boostCharge", StatText("Boost Charge"),
                "boostDrain", StatText("Boost Drain"),
                "storage", StatText("Storage"),
                "rollSpeed", StatText("Roll Speed"),
                "speedSlider", UI.Slider(statsGo, "Speed Slider", 0f, 60f, 0f),
                "weightSlider", UI.Slider(statsGo, "Weight Slider", 0f, 150f, 0f),
                "planePassiveIcon", passiveIcon,
                "planePassiveDescription", passiveDescription,
                "planePassiveName", passiveName,
                "planePassivePanel", passive,
                "togglePlanePassiveButtonImage", passiveToggle.GetComponent<Image>(),
                "modDisplays", equipped,
                "modDisplayPanel", (RectTransform)modsPanel.transform,
                "toggleModDisplayPanelButtonImage", modsToggle.GetComponent<Image>(),
                "modSelectionPanel", selectionPanel,
                "contentHolder", content.transform,
                "modDisplayPrefab", modDisplayPrefab,
                "confirmationPanel", confirmation);

            // Cards: one per plane the catalogue holds, made by HangarManager from this prefab.
            GameObject cards = UI.Scroll(page, "Plane Cards", out _);
            GameObject cardPrefab;
            using (Prefab.Edit())
                cardPrefab = NewCard("Plane Card", typeof(PlaneScrollImage));

            // HangarManager sits on the Hangar page. The loadout manager it gets comes from Refs,
            // so it is non-null only because BuildLoadoutOverlay ran first.
            var hangar = page.AddComponent<HangarManager>();
            hangar.SetMany(
                "loadoutManager", scene.loadoutManager,
                "planeDisplay", display,
                "planeSpawnPoint", scene.hangarSpawn,
                "cardParent", cards.transform,
                "planeCardPrefab", cardPrefab);
            // The button calls SavePlaneToLoadout on the hangar manager.
            UI.Button(page, "Save Plane To Loadout", "Add to Loadout", hangar, "SavePlaneToLoadout");
        }

        /// <summary>
        /// Only equipped (non-inventory) displays get an Edit button. It starts hidden and calls
        /// ShowInventory on the display, while inventory entries leave editButton null.
        /// </summary>
        private static ModDisplay NewModDisplay(GameObject parent, string name, PlaneModSlotType slot, PlaneDisplay display, bool inventory)
        {
            GameObject go = UI.Node(parent, name, true, typeof(Image), typeof(Button), typeof(ModDisplay));
            // The background Image must take raycasts for the Button on the same object to be
            // clickable.
            go.GetComponent<Image>().raycastTarget = true;
            var mod = go.GetComponent<ModDisplay>();
            Button edit = null;
            if (!inventory)
            {
                edit = UI.Button(go, "Edit Button", "Change", display, "ShowInventory");
                edit.gameObject.SetActive(false);
            }
            mod.SetMany(
                "icon", UI.Image(go, "Icon"),
                "nameText", UI.Text(go, "Name"),
                "descriptionText", UI.Text(go, "Description"),
                "flavorText", UI.Text(go, "Flavor"),
                "editButton", edit,
                "slotType", slot,
                "isInventory", inventory,
                "planeDisplay", display,
                "backgroundImage", go.GetComponent<Image>());
            return mod;
        }

        /// <summary>A loadout item card (plane or weapon) as a prefab: icon, highlight, background, lock.</summary>
        private static GameObject NewCard(string name, System.Type cardType)
        {
            // The card has no parent because it is built as a prefab.
            GameObject card = UI.Node((Transform)null, name, true, typeof(Image), typeof(Button), cardType);
            card.GetComponent<Image>().raycastTarget = true;
            // The lock shows only on a card its script locks; its label makes it readable in a dump.
            Image lockImage = UI.Image(card, "Lock");
            UI.Text(lockImage.gameObject, "Text", "Locked");
            lockImage.gameObject.SetActive(false);
            // Fields are set by name on whichever script type was passed in, so PlaneScrollImage
            // and WeaponScrollImage both need these fields. The lock image starts hidden.
            Component script = card.GetComponent(cardType);
            script.SetMany(
                "iconImage", UI.Image(card, "Icon"),
                "highlightImage", UI.Image(card, "Highlight"),
                "backgroundImage", card.GetComponent<Image>(),
                "lockImage", lockImage,
                "highlightColor", new Color(0.93f, 0.78f, 0.23f, 1f));
            // The card's button hands the click to the card (LoadoutItemScrollImage.OnClick).
            UI.OnClick(card.GetComponent<Button>(), script, "OnClick");
            return card;
        }

        // ---- armory page ------------------------------------------------------------------

        private static void BuildArmory(Refs scene, GameObject page)
        {
            // WeaponDisplay gets every weapon stat as a "Value" text under a node named for the
            // stat. It also gets name, model, flavour texts and an ammo class icon.
            GameObject displayGo = UI.Node(page, "Weapon Display", true, typeof(WeaponDisplay));
            TMP_Text Row(string label) => UI.Text(UI.Node(displayGo, label), "Value");
            displayGo.GetComponent<WeaponDisplay>().SetMany(
                "nameText", UI.Text(displayGo, "Weapon Name"),
                "modelText", UI.Text(displayGo, "Model Name"),
                "flavorText", UI.Text(displayGo, "Flavor Text"),
                "ammoClassText", Row("Ammo Class"),
                "ammoClassImage", UI.Image(displayGo, "Ammo Class Icon"),
                "damageText", Row("Damage"),
                "fireRateText", Row("Fire Rate"),
                "reloadRateText", Row("Reload"),
                "rangeText", Row("Range"),
                "weightText", Row("Weight"),
                "adsText", Row("ADS Time"),
                "magSizeText", Row("Magazine"),
                "maxHeatText", Row("Max Heat"),
                "decayRateText", Row("Heat Decay"),
                "delayText", Row("Decay Delay"),
                "cooldownPenaltyText", Row("Cooldown Penalty"));

            GameObject cards = UI.Scroll(page, "Weapon Cards", out _);
            GameObject cardPrefab;
            using (Prefab.Edit())
                cardPrefab = NewCard("Weapon Card", typeof(WeaponScrollImage));

            // ArmoryManager sits on the Armory page. It needs scene.loadoutManager and
            // scene.armoryPreview, both set by earlier builders.
            var armory = page.AddComponent<ArmoryManager>();
            armory.SetMany(
                "loadoutManager", scene.loadoutManager,
                "weaponCardParent", cards.transform,
                "weaponCardPrefab", cardPrefab,
                "displayPanel", displayGo.GetComponent<WeaponDisplay>(),
                "weaponPreviewParent", scene.armoryPreview);
            // The button calls SaveWeaponToLoadout on the armory manager.
            UI.Button(page, "Save Weapon To Loadout", "Add to Loadout", armory, "SaveWeaponToLoadout");
        }

        // ---- loadouts -----------------------------------------------------------------------

        private static void BuildLoadoutsPage(Refs scene, GameObject page)
        {
            // Passing scene.loadoutManager here only works because BuildLoadoutOverlay has already
            // set it.
            UI.Button(page, "Edit Loadouts Button", "Edit Loadouts", scene.loadoutManager, "ShowLoadouts");
        }

        private static void BuildLoadoutOverlay(Refs scene, GameObject ui)
        {
            // The loadout manager hangs directly under the UI root, outside Pages. Its panel
            // therefore isn't a child of any page the banner switches.
            GameObject managerGo = UI.Node(ui, "Loadout Manager", true, typeof(LoadoutManager));
            var manager = managerGo.GetComponent<LoadoutManager>();
            scene.loadoutManager = manager;

            GameObject panel = UI.Node(managerGo, "Loadout Panel", false);
            var displays = new List<LoadoutDisplay>();
            // Three loadout displays, named "Loadout 1" to "Loadout 3".
            for (int i = 1; i <= 3; i++)
            {
                GameObject d = UI.Node(panel, "Loadout " + i, true, typeof(LoadoutDisplay));
                var display = d.GetComponent<LoadoutDisplay>();
                // The hero slot button has no click target. The plane and weapon slots call
                // OnPlaneClick and OnWeaponClick on their display.
                Button hero = UI.Button(d, "Hero Slot");
                Button plane = UI.Button(d, "Plane Slot", null, display, "OnPlaneClick");
                Button weapon = UI.Button(d, "Weapon Slot", null, display, "OnWeaponClick");
                // Hides the button and returns its GameObject, which is the form the remove and
                // info fields take.
                GameObject Hidden(Button b) { b.gameObject.SetActive(false); return b.gameObject; }
                // The plane and weapon remove buttons call TriggerRemoveConfirmation with "Plane"
                // or "Weapon". The hero remove button and every info button get no target.
                display.SetMany(
                    "loadoutManager", manager,
                    "speedText", UI.Text(d, "Speed"),
                    "weightText", UI.Text(d, "Weight"),
                    "heroImage", hero.GetComponent<Image>(),
                    "planeImage", plane.GetComponent<Image>(),
                    "weaponImage", weapon.GetComponent<Image>(),
                    "heroRemoveButton", Hidden(UI.Button(hero.gameObject, "Remove Button", "Remove")),
                    "planeRemoveButton", Hidden(UI.Button(plane.gameObject, "Remove Button", "Remove", display, "TriggerRemoveConfirmation", "Plane")),
                    "weaponRemoveButton", Hidden(UI.Button(weapon.gameObject, "Remove Button", "Remove", display, "TriggerRemoveConfirmation", "Weapon")),
                    "heroInfoButton", Hidden(UI.Button(hero.gameObject, "Info Button", "Info")),
                    "planeInfoButton", Hidden(UI.Button(plane.gameObject, "Info Button", "Info")),
                    "weaponInfoButton", Hidden(UI.Button(weapon.gameObject, "Info Button", "Info")));
                displays.Add(display);
            }

            // The add panel and the remove confirmation panel both start hidden inside the loadout
            // panel.
            GameObject add = UI.Node(panel, "Add Panel", false);
            UI.Text(add, "Text", "Choose a slot");
            GameObject confirm = UI.Node(panel, "Remove Confirm Panel", false);
            // Confirm calls RemoveItem and Cancel calls HideRemoveConfirmPanel on the manager, and
            // Done calls HideLoadouts.
            UI.Button(confirm, "Confirm Remove Button", "Remove", manager, "RemoveItem");
            UI.Button(confirm, "Cancel Remove Button", "Cancel", manager, "HideRemoveConfirmPanel");
            UI.Button(panel, "Close Loadouts Button", "Done", manager, "HideLoadouts");

            // The three displays go in, in order, as loadoutDisplays. The add and remove panels
            // each contribute an item image, and the remove panel also a text.
            manager.SetMany(
                "loadoutDisplays", displays,
                "loadoutPanel", panel,
                "addPanel", add,
                "removeConfirmPanel", confirm,
                "addImage", UI.Image(add, "Item Image"),
                "removeImage", UI.Image(confirm, "Item Image"),
                "removeConfirmText", UI.Text(confirm, "Text"));
        }
    }
}
