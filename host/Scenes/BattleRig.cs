// Host scene part: the battle rig the offline battle scenes hold (RequiredComponentsAutoAssigner
// with the player camera, the HUD with its radar, markers, bars, hero ability UI, health bar and
// altimeter). TestPlayerController finds it in the scene and binds itself to it.
using System.Collections.Generic;
using Host.Content;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// Builds the battle rig: a root holding the auto-assigner, the player camera, its Cinemachine
    /// camera and the HUD. Each HUD part is wired to the manager that uses it.
    /// </summary>
    public static class BattleRig
    {
        /// <summary>
        /// Holds the rig pieces handed back to the scene builder; DemoFlightScene passes the
        /// assigner on to each player plane.
        /// </summary>
        public sealed class Refs
        {
            public RequiredComponentsAutoAssigner assigner;
            public Camera camera;
            public PrimaryCameraController primaryCamera;
            public TestUIManager uiManager;
            public MobileInputHandler mobileInput;
            public GameObject hud;
        }

        public static Refs Build()
        {
            var refs = new Refs();
            var root = new GameObject("Battle Rig", typeof(RequiredComponentsAutoAssigner));
            refs.assigner = root.GetComponent<RequiredComponentsAutoAssigner>();

            var cameraGo = new GameObject("Player Camera", typeof(Camera), typeof(AudioListener), typeof(PrimaryCameraController));
            // Camera.main finds the camera by the MainCamera tag.
            cameraGo.tag = "MainCamera";
            // With worldPositionStays false, the camera keeps its default local pose and sits at
            // the rig root's origin.
            cameraGo.transform.SetParent(root.transform, false);
            refs.camera = cameraGo.GetComponent<Camera>();
            GraphicsContent.AddCameraData(refs.camera);
            refs.primaryCamera = cameraGo.GetComponent<PrimaryCameraController>();

            // The Cinemachine camera the player camera drives (follow, rotate with target, noise).
            var cm = new GameObject("CM Player Camera", typeof(CinemachineCamera), typeof(CinemachineFollow),
                typeof(CinemachineRotateWithFollowTarget), typeof(CinemachineBasicMultiChannelPerlin));
            // The Cinemachine camera is a sibling of the player camera under the same root, not a
            // child of it.
            cm.transform.SetParent(root.transform, false);
            refs.primaryCamera.SetMany(
                "cinemachineCamera", cm.GetComponent<CinemachineCamera>(),
                "globalVolume", GraphicsContent.GlobalVolume());
            Effects.Fill(refs.primaryCamera);

            GameObject hud = UI.Node(root, "HUD", true, typeof(TestUIManager), typeof(MobileInputHandler));
            refs.hud = hud;
            refs.uiManager = hud.GetComponent<TestUIManager>();
            refs.mobileInput = hud.GetComponent<MobileInputHandler>();

            // Radar with its blip prefabs.
            GameObject radarGo = UI.Node(hud, "Radar", true, typeof(TestRadarSystem));
            var radar = radarGo.GetComponent<TestRadarSystem>();
            // Each blip is made under a Prefab.Edit scope with no parent, so it stands apart from
            // the HUD hierarchy as a template. Every call makes a separate object.
            GameObject Blip(string name)
            {
                using (Prefab.Edit())
                    return UI.Node((Transform)null, name, true, typeof(Image));
            }
            // The radar gets its prefabs and camera here; AutoFill below fills its remaining
            // fields from the radar node.
            radar.SetMany(
                "planeBlipPrefab", Blip("Plane Blip"),
                "arrowPrefab", Blip("Direction Arrow"),
                "lifelineBlipPrefab", Blip("Lifeline Blip"),
                "shieldBlipPrefab", Blip("Shield Blip"),
                "missileBlipPrefab", Blip("Missile Blip"),
                "playerCamera", refs.camera);
            UI.AutoFill(radar, radarGo);

            GameObject damageGo = UI.Node(hud, "Damage Direction", true, typeof(DamageDirectionUIManager));
            var indicators = new List<Image>();
            // Four indicators, named Indicator 1 to 4, make up the damage direction pool.
            for (int i = 0; i < 4; i++)
                indicators.Add(UI.Image(damageGo, "Indicator " + (i + 1)));
            damageGo.GetComponent<DamageDirectionUIManager>().SetMany(
                "damageLocationEvent", GameContent.Event(Events.DamageLocation),
                "indicatorPool", indicators);

            GameObject markers = UI.Node(hud, "Markers");
            var pool = new List<TestHUDMarker>();
            // Eight markers make up the HUD marker pool handed to the UI manager.
            for (int i = 0; i < 8; i++)
            {
                // The marker's own group fades the whole marker (texts and bars) in and out.
                GameObject m = UI.Node(markers, "Marker " + (i + 1), true, typeof(CanvasGroup), typeof(TestHUDMarker));
                m.GetComponent<TestHUDMarker>().SetMany(
                    "canvasGroup", m.GetComponent<CanvasGroup>(),
                    "markerTransform", (RectTransform)m.transform);
                UI.AutoFill(m.GetComponent<TestHUDMarker>(), m);
                pool.Add(m.GetComponent<TestHUDMarker>());
            }

            // The UI manager is given the damage direction manager, the radar and the marker pool
            // built above, so those must exist before this call.
            refs.uiManager.SetMany(
                "respawnEvent", GameContent.Event(Events.Respawn),
                "playerCamera", refs.camera,
                "damageDirectionUI", damageGo.GetComponent<DamageDirectionUIManager>(),
                "radarSystem", radar,
                "markerPool", pool);
            GameObject crosshairCanvas = UI.Node(hud, "Crosshair Canvas");
            // The camera renders the crosshair canvas (Screen Space - Camera) and its brain follows
            // the Cinemachine camera.
            var brain = cameraGo.AddComponent<CameraBrain>();
            brain.liveCamera = cm.GetComponent<CinemachineCamera>();
            brain.cameraCanvases = new[] { (RectTransform)crosshairCanvas.transform };
            // The crosshair image sits under the crosshair canvas that is listed in the brain's
            // cameraCanvases.
            refs.uiManager.Set("crosshair", (RectTransform)UI.Image(crosshairCanvas, "Crosshair").transform);
            // AutoFill runs after the explicit fields and the crosshair are already set on the UI
            // manager.
            UI.AutoFill(refs.uiManager, hud);

            GameObject mobile = UI.Node(hud, "Mobile Input");
            UI.AutoFill(refs.mobileInput, mobile);

            GameObject heroGo = UI.Node(hud, "Hero Battle UI", true, typeof(HeroBattleUI));
            UI.AutoFill(heroGo.GetComponent<HeroBattleUI>(), heroGo);

            GameObject healthGo = UI.Node(hud, "Health Bar", true, typeof(TestHealthBar));
            var lives = new List<Image>();
            // Three life images, named Life 1 to 3, go into the health bar's livesImages.
            for (int i = 0; i < 3; i++)
                lives.Add(UI.Image(healthGo, "Life " + (i + 1)));
            healthGo.GetComponent<TestHealthBar>().Set("livesImages", lives);
            // The health bar is auto-filled in two passes: first from its own node with the two
            // named shield fields, then from a new child node named Shield.
            UI.AutoFill(healthGo.GetComponent<TestHealthBar>(), healthGo, "shieldLeft", "shieldRight");
            UI.AutoFill(healthGo.GetComponent<TestHealthBar>(), UI.Node(healthGo, "Shield"));

            GameObject altimeterGo = UI.Node(hud, "Altimeter", true, typeof(AltimeterSystem));
            // The altimeter is the last HUD part built; its fields all come from AutoFill.
            UI.AutoFill(altimeterGo.GetComponent<AltimeterSystem>(), altimeterGo);

            return refs;
        }
    }
}
