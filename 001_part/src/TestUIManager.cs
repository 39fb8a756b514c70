/*
 * Drives the flight HUD. Once Initialize has set the local player, Update runs a data pass every
 * dataUpdateInterval frames. Each pass refreshes the speed readout and asks RadarContactAnalyzer
 * to scan the demo-flight or arcade scene into radarContacts and currentTargets. It then
 * reconciles on-screen markers against those targets. Markers come from the fixed markerPool and
 * are keyed by health component in activeMarkers, so a target with no free pool slot gets no
 * marker until one is free. The same scan feeds the radar system and a tiered missile warning
 * panel, while canvas-group helpers show or hide HUD layers.
 */
using System.Collections.Generic;
using TMPro;
using Unity.Cinemachine.TargetTracking;
using UnityEngine;
using UnityEngine.UI;

public class TestUIManager : MonoBehaviour
{
    /// <summary>
    /// Scales rigidbody speed before quantizing; e.g. a velocity magnitude of 40 becomes 200 before
    /// MeasurementPrecisionUtility.Quantize is applied.
    /// </summary>
    private const float DisplaySpeedMultiplier = 5f;

    #region Serialized Fields
    [Header("Scene References")]
    [SerializeField] private DemoFlightSceneManager demoFlightSceneManager;
    [SerializeField] private ArcadeSceneManager arcadeSceneManager;
    [SerializeField] private CanvasGroup screenUICanvasGroup;
    [SerializeField] private CanvasGroup cameraUICanvasGroup;
    [SerializeField] private CanvasGroup mobileInputUICanvasGroup;
    [SerializeField] private CanvasGroup interactiveUICanvasGroup;
    [SerializeField] private GameEvent respawnEvent;
    [SerializeField] private GameObject respawningPanel;
    [SerializeField] private RectTransform crosshair;
    [SerializeField] private Image overheatBar;

    [Header("Player Data")]
    [SerializeField] private Camera playerCamera;
    [SerializeField] private TMP_Text speedText;
    [SerializeField] private Slider throttleSlider;
    [SerializeField] private Image resonanceBarLeft;
    [SerializeField] private Image resonanceBarRight;

    [Header("Damage VFX")]
    [SerializeField] private DamageDirectionUIManager damageDirectionUI;

    [Header("Radar Integration")]
    [SerializeField] private TestRadarSystem radarSystem;

    [Header("Missile Warning")]
    [SerializeField] private GameObject missileWarningPanel;
    [SerializeField] private TMP_Text missileWarningText;
    #endregion

    #region Inspector Tweaks
    [SerializeField] private float detectionRadius = 1200f;
    [SerializeField] private LayerMask obstructionMask = ~0;
    /// <summary>
    /// Frames between data passes; with 5, speed, targets and markers refresh on every fifth Update
    /// call.
    /// </summary>
    [SerializeField, Range(1, 25)] private int dataUpdateInterval = 5;

    [Header("Marker Settings")]
    [SerializeField] private List<TestHUDMarker> markerPool = new();
    /// <summary>
    /// Impact-time thresholds in seconds, tested red first, then amber, then yellow, so red must be
    /// the smallest for all three tiers to be reachable; with the defaults an impact in 3 s is
    /// amber and one in 7 s shows no warning.
    /// </summary>
    [SerializeField] private float yellowAlertTimeSeconds = 6f;
    [SerializeField] private float amberAlertTimeSeconds = 4f;
    [SerializeField] private float redAlertTimeSeconds = 2f;
    [SerializeField] private Color yellowAlertColor = new Color(1f, 0.92f, 0.16f);
    [SerializeField] private Color amberAlertColor = new Color(1f, 0.6f, 0f);
    [SerializeField] private Color redAlertColor = Color.red;
    #endregion

    #region Private Fields
    /// <summary>
    /// Maps each tracked target to the pooled marker assigned to it; entries are added in
    /// UpdateMarkers and removed through RemoveMarker, which also cleans the marker up.
    /// </summary>
    private readonly Dictionary<TestHealthComponent, TestHUDMarker> activeMarkers = new();
    /// <summary>
    /// Targets from the latest radar scan, compared against activeMarkers to decide which markers
    /// to drop or create.
    /// </summary>
    private readonly HashSet<TestHealthComponent> currentTargets = new();
    private readonly List<RadarContactInfo> radarContacts = new(64);
    private string lastSpeedText = string.Empty;
    /// <summary>
    /// Starts at int.MinValue so the first quantized speed always differs and the text gets
    /// written.
    /// </summary>
    private int lastQuantizedSpeed = int.MinValue;
    private MissileAlertLevel currentMissileAlert = MissileAlertLevel.None;
    private string lastMissileWarningMessage = string.Empty;
    private enum MissileAlertLevel
    {
        None,
        Yellow,
        Amber,
        Red
    }
    /// <summary>
    /// Reused buffer of keys to remove, because activeMarkers cannot be changed while it is being
    /// enumerated.
    /// </summary>
    private readonly List<TestHealthComponent> staleKeys = new(32);
    public RectTransform CrosshairUI => crosshair;
    public Image OverheatBar => overheatBar;
    public Camera PlayerCamera { get => playerCamera; set => playerCamera = value; }
    public Slider ThrottleSlider => throttleSlider;
    public Image ResonanceBarLeft => resonanceBarLeft;
    public Image ResonanceBarRight => resonanceBarRight;
    public IReadOnlyList<RadarContactInfo> RadarContacts => radarContacts;

    public bool TryGetMarker(TestHealthComponent health, out TestHUDMarker marker)
        => activeMarkers.TryGetValue(health, out marker);

    private TestPlayerController localPlayer;
    private Rigidbody playerRigidbody;
    private Transform playerTransform;
    private float detectionRadiusSqr;
    /// <summary>
    /// Round-robin start for the next pool search, so reuse rotates through the pool instead of
    /// always taking the first free marker.
    /// </summary>
    private int nextAvailableMarkerIndex;

    private int dataUpdateFrameCounter;
    #endregion

    #region Initialization

    /// <summary>
    /// Binds the HUD to a player and caches its transform and rigidbody. It squares the detection
    /// radius once for squared-distance checks, resets the speed-text cache, and cleans every
    /// pooled marker before an immediate target scan. The interactive canvas is shown only when no
    /// arcade scene manager is present.
    /// </summary>
    public void Initialize(TestPlayerController player)
    {
        localPlayer = player;
        playerRigidbody = player ? player.PlaneRigidbody : null;
        playerTransform = player ? player.transform : null;
        detectionRadiusSqr = detectionRadius * detectionRadius;
        dataUpdateFrameCounter = 0;
        lastSpeedText = string.Empty;
        lastQuantizedSpeed = int.MinValue;

        // Scene managers left empty in the inspector are looked up in the scene; Update returns
        // early if neither is found.
        if (!demoFlightSceneManager) demoFlightSceneManager = FindAnyObjectByType<DemoFlightSceneManager>();
        if (!arcadeSceneManager) arcadeSceneManager = FindAnyObjectByType<ArcadeSceneManager>();

        foreach (TestHUDMarker marker in markerPool) if (marker) marker.Cleanup();

        CollectTargets();
        SetInteractiveCanvasVisible(arcadeSceneManager == null);
        damageDirectionUI.Initialize(playerTransform);
    }

    #endregion

    #region Event Handling

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps the respawn panel handler from
    /// firing on a disabled HUD.
    /// </summary>
    private void OnEnable() => respawnEvent.OnToggleEventRaised += ToggleRespawnPanel;
    private void OnDisable() => respawnEvent.OnToggleEventRaised -= ToggleRespawnPanel;

    #endregion

    /// <summary>
    /// Only alpha changes for the screen and camera layers, so their interactable and raycast
    /// settings stay as they are.
    /// </summary>
    public void SetHUDVisible(bool isVisible)
    {
        ApplyCanvasGroupVisibility(screenUICanvasGroup, isVisible, false);
        ApplyCanvasGroupVisibility(cameraUICanvasGroup, isVisible, false);
    }

    public void SetInteractiveCanvasVisible(bool isVisible)
    {
        ApplyCanvasGroupVisibility(interactiveUICanvasGroup, isVisible);
    }

    public void SetMobileInputCanvasVisible(bool isVisible)
    {
        // The mobile input layer shows only on mobile platforms, whatever value is requested.
        ApplyCanvasGroupVisibility(mobileInputUICanvasGroup, isVisible && Application.isMobilePlatform);
    }

    /// <summary>
    /// Sets alpha to 1 or 0. When setInteraction is true it also ties interactable and
    /// blocksRaycasts to the same flag, so a hidden group takes no input. A missing group is
    /// ignored.
    /// </summary>
    private static void ApplyCanvasGroupVisibility(CanvasGroup canvasGroup, bool isVisible, bool setInteraction = true)
    {
        if (!canvasGroup) return;

        canvasGroup.alpha = isVisible ? 1f : 0f;
        if (!setInteraction) return;

        canvasGroup.interactable = isVisible;
        canvasGroup.blocksRaycasts = isVisible;
    }

    #region Update Logic

    private void Update()
    {
        bool hasSceneManager = demoFlightSceneManager || arcadeSceneManager;
        if (!localPlayer || !playerCamera || !hasSceneManager)
            return;

        // Throttles the heavy work; with interval 5, frames 1 to 4 return early and frame 5 resets
        // the counter and runs the pass.
        dataUpdateFrameCounter++;
        if (dataUpdateFrameCounter < dataUpdateInterval)
            return;

        dataUpdateFrameCounter = 0;

        // Targets are collected before markers update, so marker reconciliation sees this pass's
        // scan.
        UpdateSpeedText();
        CollectTargets();
        UpdateMarkers();
    }

    /// <summary>
    /// Reconciles markers in three steps. It drops markers whose target left currentTargets or
    /// whose marker is no longer in use, creates markers for new targets from the pool, then
    /// applies state to all. The focus candidate with the smallest FilteredAngle becomes the
    /// focused missile marker. Markers created in this pass are not considered for focus until the
    /// next pass.
    /// </summary>
    private void UpdateMarkers()
    {
        if (!playerCamera) return;

        staleKeys.Clear();
        float missileFocusDistance = float.MaxValue;
        TestHUDMarker focusedMissileMarker = null;

        foreach ((TestHealthComponent health, TestHUDMarker marker) in activeMarkers)
        {
            if (!currentTargets.Contains(health) || !marker.IsInUse)
            {
                staleKeys.Add(health);
                continue;
            }

            // PrepareForUpdate runs before FilteredAngle is read, because the focus comparison
            // uses its result.
            marker.PrepareForUpdate(playerCamera);
            // Keeps the candidate with the smallest FilteredAngle; on a tie the earlier one stays,
            // since the comparison is strict.
            if (!marker.IsFocusCandidate || marker.FilteredAngle >= missileFocusDistance)
                continue;

            missileFocusDistance = marker.FilteredAngle;
            focusedMissileMarker = marker;
        }

        // Removal waits until enumeration ends, because changing activeMarkers inside the loop
        // would invalidate the enumerator.
        foreach (TestHealthComponent key in staleKeys) RemoveMarker(key);

        staleKeys.Clear();

        foreach (TestHealthComponent health in currentTargets)
        {
            if (activeMarkers.ContainsKey(health))
                continue;

            // When the pool is exhausted or the target type is not recognized, no entry is added
            // and the target is tried again on the next pass.
            if (TryCreateMarker(health, out TestHUDMarker marker))
                activeMarkers[health] = marker;
        }

        // Unity object-to-bool conversion: true when a focused marker exists and has not been
        // destroyed. With no focus, missiles are still revealed if any marker reports detail
        // state.
        bool shouldRevealAllMissiles = focusedMissileMarker;
        if (!shouldRevealAllMissiles)
        {
            foreach ((_, TestHUDMarker marker) in activeMarkers)
            {
                if (!marker.HasDetailState)
                    continue;

                shouldRevealAllMissiles = true;
                break;
            }
        }

        foreach ((_, TestHUDMarker marker) in activeMarkers)
            marker.ApplyState(shouldRevealAllMissiles, marker == focusedMissileMarker);
    }

    private void UpdateSpeedText()
    {
        if (!speedText || !playerRigidbody)
            return;

        // Text updates only when the quantized value changes, and the string check below skips
        // rewrites that would produce identical text.
        float displaySpeed = playerRigidbody.linearVelocity.magnitude * DisplaySpeedMultiplier;
        int quantizedSpeed = MeasurementPrecisionUtility.Quantize((int)displaySpeed);
        if (quantizedSpeed == lastQuantizedSpeed)
            return;

        lastQuantizedSpeed = quantizedSpeed;
        // A quantized speed of zero or less shows "Stationary", e.g. a quantize result of 0 at
        // rest.
        string message = quantizedSpeed > 0 ? $"{quantizedSpeed} m/s" : "Stationary";

        if (message == lastSpeedText)
            return;

        speedText.SetText(message);
        lastSpeedText = message;
    }

    /// <summary>
    /// Picks the scan by scene type, with demo flight taking precedence when both managers exist.
    /// The analyzer receives radarContacts and currentTargets and returns the best missile impact
    /// time with its distance. With neither manager nothing is scanned and both lists keep their
    /// previous contents.
    /// </summary>
    private void CollectTargets()
    {
        if (!playerTransform)
            return;

        RadarScanResult radarScan;
        if (demoFlightSceneManager)
        {
            radarScan = RadarContactAnalyzer.ScanDemoFlight(
                demoFlightSceneManager,
                localPlayer,
                playerTransform.position,
                playerRigidbody.linearVelocity,
                detectionRadiusSqr,
                playerCamera,
                obstructionMask,
                radarContacts,
                currentTargets);
        }
        else if (arcadeSceneManager)
        {
            radarScan = RadarContactAnalyzer.ScanArcade(
                arcadeSceneManager,
                localPlayer,
                playerTransform.position,
                playerRigidbody.linearVelocity,
                detectionRadiusSqr,
                playerCamera,
                obstructionMask,
                radarContacts,
                currentTargets);
        }
        else
        {
            return;
        }

        // Without a radar system the missile warning is not updated either, since the method
        // returns before that call.
        if (!radarSystem)
            return;

        radarSystem.UpdateRadar(radarContacts);
        UpdateMissileWarning(radarScan.BestMissileImpactTime, radarScan.DistanceAtBestImpact);
    }

    /// <summary>
    /// Cleans up the marker, then drops its entry; a target with no entry is ignored.
    /// </summary>
    private void RemoveMarker(TestHealthComponent health)
    {
        if (!activeMarkers.TryGetValue(health, out TestHUDMarker marker))
            return;

        marker.Cleanup();
        activeMarkers.Remove(health);
    }

    /// <summary>
    /// Takes a free pooled marker and initializes it only if the target's name, team and body can
    /// be resolved; on failure the marker stays unassigned.
    /// </summary>
    private bool TryCreateMarker(TestHealthComponent health, out TestHUDMarker marker)
    {
        marker = null;
        TestHUDMarker available = GetAvailableMarker();

        if (!available)
            return false;

        if (!TryGetTargetInfo(
            health,
            out string displayName,
            out Team team,
            out Rigidbody body)) return false;

        available.Initialize(health, displayName, team, body);
        marker = available;
        return true;
    }

    /// <summary>
    /// Searches the pool circularly from nextAvailableMarkerIndex, skipping null entries and
    /// markers in use. With 4 markers and index 3 it checks 3, 0, 1, 2, and taking marker 0 moves
    /// the index to 1. An empty pool returns null without a modulo by zero, because the loop never
    /// runs.
    /// </summary>
    private TestHUDMarker GetAvailableMarker()
    {
        int count = markerPool.Count;
        for (int i = 0; i < count; i++)
        {
            int idx = (nextAvailableMarkerIndex + i) % count;
            TestHUDMarker marker = markerPool[idx];

            if (marker && !marker.IsInUse)
            {
                nextAvailableMarkerIndex = (idx + 1) % count;
                return marker;
            }
        }

        return null;
    }

    /// <summary>
    /// Resolves marker data by checking, in order, arcade boss info, then controller, lifeline,
    /// missile and arcade enemy components; the first match wins. Boss and arcade enemy targets
    /// keep team Undefined. Names of same-team controllers and lifelines are shown while other
    /// teams' names are blanked, and missiles never get a name.
    /// </summary>
    private bool TryGetTargetInfo(TestHealthComponent health, out string displayName, out Team team, out Rigidbody body)
    {
        displayName = string.Empty;
        team = Team.Undefined;
        body = null;

        if (!health)
            return false;

        if (arcadeSceneManager != null && arcadeSceneManager.TryGetBossMarkerTargetInfo(health, out BossMarkerTargetInfo bossTargetInfo))
        {
            displayName = bossTargetInfo.DisplayName;
            body = bossTargetInfo.Body;
            return true;
        }

        if (health.TryGetComponent(out TestController controller))
        {
            team = controller.Team;
            body = controller.GetComponent<Rigidbody>();
            // With no local player, the name is shown regardless of team.
            displayName = localPlayer && team != localPlayer.Team ? string.Empty : controller.name;
            return true;
        }

        if (health.TryGetComponent(out TestLifeline lifeline))
        {
            team = lifeline.Team;
            body = lifeline.GetComponent<Rigidbody>();
            displayName = localPlayer && team != localPlayer.Team ? string.Empty : lifeline.name;
            return true;
        }

        if (health.TryGetComponent(out TestMissile missile))
        {
            team = missile.Team;
            body = missile.MissileRigidbody;
            displayName = string.Empty;
            return true;
        }

        if (health.TryGetComponent(out ArcadeEnemyController enemyController))
        {
            team = Team.Undefined;
            body = enemyController.EnemyRigidbody;
            displayName = enemyController.Archetype.DisplayName;
            return true;
        }

        return false;
    }

    #endregion
    #region Missile Alerts

    /// <summary>
    /// Maps the best impact time to a tier: red at or below redAlertTimeSeconds, then amber, then
    /// yellow. A higher time, or an infinite one, hides the panel and resets the cached tier and
    /// message. For example, 1.2 s at 350 m gives "MISSILE WARNING", then "RED ALERT 1s - 350 m" on
    /// the next line.
    /// </summary>
    private void UpdateMissileWarning(float bestMissileImpactTime, float distanceAtBestImpact)
    {
        if (!missileWarningPanel) return;

        if (float.IsInfinity(bestMissileImpactTime))
        {
            if (missileWarningPanel.activeSelf)
                missileWarningPanel.SetActive(false);

            currentMissileAlert = MissileAlertLevel.None;
            lastMissileWarningMessage = string.Empty;
            return;
        }

        MissileAlertLevel nextAlert = MissileAlertLevel.None;
        string alertLabel = string.Empty;
        Color alertColor = redAlertColor;

        if (bestMissileImpactTime <= redAlertTimeSeconds)
        {
            nextAlert = MissileAlertLevel.Red;
            alertLabel = "RED ALERT";
            alertColor = redAlertColor;
        }
        else if (bestMissileImpactTime <= amberAlertTimeSeconds)
        {
            nextAlert = MissileAlertLevel.Amber;
            alertLabel = "AMBER ALERT";
            alertColor = amberAlertColor;
        }
        else if (bestMissileImpactTime <= yellowAlertTimeSeconds)
        {
            nextAlert = MissileAlertLevel.Yellow;
            alertLabel = "YELLOW ALERT";
            alertColor = yellowAlertColor;
        }

        if (nextAlert == MissileAlertLevel.None)
        {
            if (missileWarningPanel.activeSelf)
                missileWarningPanel.SetActive(false);

            currentMissileAlert = MissileAlertLevel.None;
            lastMissileWarningMessage = string.Empty;
            return;
        }

        if (!missileWarningPanel.activeSelf)
            missileWarningPanel.SetActive(true);

        // Both values are rounded to whole numbers for display; a distance of zero or less leaves
        // out the distance part.
        string secondsText = bestMissileImpactTime.ToString("F0");
        string distanceText = distanceAtBestImpact > 0f
            ? $" - {distanceAtBestImpact:F0} m"
            : string.Empty;
        string message = $"MISSILE WARNING\n{alertLabel} {secondsText}s{distanceText}";

        if (missileWarningText)
        {
            // Text and color are rewritten only when the tier or message changes; otherwise only a
            // color that has drifted is restored.
            if (currentMissileAlert != nextAlert || !string.Equals(lastMissileWarningMessage, message))
            {
                missileWarningText.color = alertColor;
                missileWarningText.SetText(message);
                lastMissileWarningMessage = message;
            }
            else if (missileWarningText.color != alertColor)
            {
                missileWarningText.color = alertColor;
            }
        }

        // Stored even when the text object is missing, so tier tracking keeps working.
        currentMissileAlert = nextAlert;
    }
    #endregion
    #region Respawn UI

    /// <summary>
    /// Handler for the respawn event subscribed in OnEnable.
    /// </summary>
    private void ToggleRespawnPanel(bool shouldActivate) => respawningPanel.SetActive(shouldActivate);
    #endregion
}
