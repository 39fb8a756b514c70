/*
 * Flies the player's plane on top of TestController and drives its crosshair, throttle and
 * manoeuvres. Start runs once, guarded by hasInitialized: it finds the scene managers and UI
 * through the auto-assigner, wires the camera, radar, weapons and input, subscribes to events and
 * runs the respawn sequence. OnEnable and OnDisable re-add and remove the input subscriptions.
 * Each FixedUpdate ramps a throttle command from held or tapped input and eases the real throttle
 * toward it. During angular acceleration a crosshair assist picks the visible target with the
 * smallest angle to the crosshair ray and briefly caches it. Auto-level, barrel-roll and FOV
 * coroutines are gated on planeState and on their own handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestPlayerController : TestController
{
    [Tooltip("Do not touch unless you know what you're doing. This is used to auto-assign required components if they are missing in the scene.")]
    public RequiredComponentsAutoAssigner requiredComponentsAutoAssignerPrefab;
    /// <summary>
    /// Start fetches the UI manager, radar, camera controller, hero UI and health bar from this
    /// object's children, so it must hold them when Start runs.
    /// </summary>
    public RequiredComponentsAutoAssigner assigner;
    /// <summary>
    /// Optional; Start initializes it only when it is set.
    /// </summary>
    public PathSegmentTracker tracker;
    /// <summary>
    /// Alpha sent with the shield team's colour through updateFilterColorEvent when the plane
    /// enters a shield.
    /// </summary>
    public float shieldFilterAlpha = 0.3f;
    /// <summary>
    /// Lateral push, applied as ForceMode.Acceleration, at the start of a barrel roll that has
    /// sideways input.
    /// </summary>
    public float dodgeStrength = 100f;
    
    /// <summary>
    /// Raised with a colour and an alpha: the team colour on entering a shield, and white with zero
    /// alpha on leaving.
    /// </summary>
    public GameEvent updateFilterColorEvent;
    /// <summary>
    /// Crosshair anchored position in the canvas's local space; zero is the centre it drifts back
    /// to when there is no assist target.
    /// </summary>
    private Vector2 crosshairPosition = Vector2.zero;
    private RectTransform crosshairUI;
    private RectTransform crosshairCanvas;
    private Image crosshairImage;
    private Camera playerCameraComponent;

    [Header("Crosshair Settings")]
    [SerializeField, Range(0.05f, 1f)] private float magnetRadiusAsCrosshairHalfSize01 = 0.3f;
    /// <summary>
    /// Assist cone in degrees. A target must sit strictly inside it to win. It is also the angle at
    /// which the crosshair colour blend input is zero.
    /// </summary>
    [SerializeField] private float assistConeAngle = 2.5f;
    /// <summary>
    /// Fraction per second by which the crosshair closes on the centre; it is multiplied by the
    /// fixed timestep in each step.
    /// </summary>
    [SerializeField] private float crosshairSpeed = 5f;
    /// <summary>
    /// Multiplies only the primary axis. Start loads it from PlayerPrefs and SetStickSensitivity01
    /// sets it, both clamped to 0..1.
    /// </summary>
    [SerializeField] private float stickSensitivity = 1f;
    [SerializeField] private MinMaxColor crosshairColor = new MinMaxColor(Color.blue, Color.red);
    /// <summary>
    /// Used in place of the crosshairColor blend while the current magnet target reports the boss
    /// body response.
    /// </summary>
    [SerializeField] private Color bossBodyAssistColor = new Color(0.75f, 0.32f, 0.05f);

    [Header("Crosshair Assist - Linger")]
    [Tooltip("Seconds to keep the last valid magnet target when it briefly falls out of the cone / occludes.")]
    [SerializeField, Range(0f, 1f)] private float magnetLingerSeconds = 0.25f;

    [Tooltip("During linger, allow the cached target even if its angle rises above assistConeAngle by this margin.")]
    [SerializeField, Range(0f, 10f)] private float lingerAngleMarginDeg = 2.5f;

    /// <summary>
    /// Public offset that is not read anywhere in this class.
    /// </summary>
    public Vector3 cameraOffset = Vector3.zero;
    /// <summary>
    /// Replaces the base TorqueMultiplier while isShooting is true, which slows rotation while
    /// firing.
    /// </summary>
    [SerializeField, Range(0.01f, 0.3f)] private float shootTorqueMultiplier = 0.1f;
    /// <summary>
    /// Maximum seconds between an up tap and a down tap, in either order, for the pair to start an
    /// auto-level.
    /// </summary>
    [SerializeField] private float autoLevelTapWindow = 0.15f; 

    [Header("Throttle Settings")]
    [SerializeField] private MinMaxFloat throttleHoldRate = new MinMaxFloat(0.2f, 1.2f);
    [SerializeField, Min(0.01f)] private float throttleHoldRampTime = 1.4f;
    /// <summary>
    /// Amount added to or taken from throttleCommand by a single tap; the result is clamped to
    /// 0..1.
    /// </summary>
    [SerializeField, Range(0f, 0.1f)] private float throttleTapStep = 0.02f;
    /// <summary>
    /// Maximum change of the real throttle per second toward throttleCommand. A value of zero or
    /// less makes throttle copy the command at once.
    /// </summary>
    [SerializeField, Min(0f)] private float throttleResponseRate = 8f;

    private UnityEngine.UI.Slider throttleSlider;
    public TestHealthBar HealthBar { get; private set; }

    /// <summary>
    /// -1 means no tap yet: a first tap at Time.time t gives a gap of t + 1, which stays above
    /// autoLevelTapWindow while the window is under one second.
    /// </summary>
    private float lastThrottleUpTapTime = -1f;
    private float lastThrottleDownTapTime = -1f;

    /// <summary>
    /// Non-null handles mean the routine is running; the start methods check them to refuse
    /// overlapping runs.
    /// </summary>
    private UnityEngine.Coroutine autoLevelCoroutine;
    private UnityEngine.Coroutine fovTransitionCoroutine;
    private UnityEngine.Coroutine barrelRollCoroutine;
    private bool isShooting = false;
    private TestUIManager uiManager;
    private MobileInputHandler mobileInputHandler;

    /// <summary>
    /// Starts false and stays so until something calls SetMovementEnabled. Start sets it true only
    /// when neither scene manager is found.
    /// </summary>
    public bool MovementEnabled { get; private set; } = false;
    /// <summary>
    /// Target throttle in 0..1 set by taps and holds; UpdateThrottle moves the real throttle toward
    /// it.
    /// </summary>
    private float throttleCommand = 0f;
    private bool isThrottleUpHeld = false;
    private bool isThrottleDownHeld = false;
    private float throttleUpHoldTime = 0f;
    private float throttleDownHoldTime = 0f;
    /// <summary>
    /// Live list copied from the arcade scene manager in Start and read on every assist pass; it
    /// stays null outside arcade scenes.
    /// </summary>
    private IReadOnlyList<ArcadeEnemyController> arcadeEnemyTargets;
    private IReadOnlyList<BossAssistTargetInfo> arcadeBossAssistTargets;
    /// <summary>
    /// Squared magnet radius in canvas local units. An assist target's local point must fall inside
    /// it, or the crosshair recentres instead.
    /// </summary>
    private float crosshairMagnetRadiusSqr;
    /// <summary>
    /// Result of the latest assist pass. RunCrosshairAssist resets these three each pass, and
    /// TryGetTarget reads them.
    /// </summary>
    private Vector3 magnetWorldHitPoint;
    private TestHealthComponent magnetTarget;
    private bool magnetTargetUsesBossBodyResponse;

    /// <summary>
    /// Last winner of a full scan, kept so TryUseLinger can reuse it for up to magnetLingerSeconds
    /// after it stops winning.
    /// </summary>
    private TestHealthComponent cachedMagnetTarget;
    private Vector3 cachedMagnetHitPoint;
    private Vector2 cachedMagnetScreenPos;
    private float cachedMagnetTime;
    private bool cachedMagnetUsesBossBodyResponse;

    /// <summary>
    /// Lets other code initialize the player before Unity calls Start. The hasInitialized guard
    /// turns the later engine call into a no-op.
    /// </summary>
    public void Initialize() => Start();

    protected override void Start()
    {
        if (hasInitialized) return;
        {
            gameObject.name = "Player";
            // Defaults are mid sensitivity and no Y inversion when these settings were never
            // saved.
            SetStickSensitivity01(Mathf.Clamp01(PlayerPrefs.GetFloat("Settings_StickSensitivity", 0.5f)));
            ToggleInversion(PlayerPrefs.GetInt("Settings_InvertYAxis", 0) == 1);
            
            // The scene's assigner comes first; the prefab is instantiated only when none exists.
            if (assigner == null) assigner = FindAnyObjectByType<RequiredComponentsAutoAssigner>();
            if (assigner == null) assigner = Instantiate(requiredComponentsAutoAssignerPrefab);
            assigner.Assign(this);
            
            if (demoFlightManager == null)
                demoFlightManager = FindAnyObjectByType<DemoFlightSceneManager>();
            if (arcadeSceneManager == null)
                arcadeSceneManager = FindAnyObjectByType<ArcadeSceneManager>();
            // These four steps run only in arcade scenes: they take the enemy and boss lists, the
            // pool manager and the blue team.
            if (arcadeSceneManager != null)
                arcadeEnemyTargets = arcadeSceneManager.ActiveEnemies;
            if (arcadeSceneManager != null)
                arcadeBossAssistTargets = arcadeSceneManager.ActiveBossAssistTargets;
            if (arcadeSceneManager != null)
                SetArcadePoolManager(arcadeSceneManager.poolManager);
            if (arcadeSceneManager != null)
                Team = Team.Blue;
            // With no scene manager there is nothing to enable movement later, so it is enabled
            // here.
            if (demoFlightManager == null && arcadeSceneManager == null)
            {
                Debug.LogWarning("[TestPlayerController] No DemoFlightSceneManager or ArcadeSceneManager found in scene. Some features will be disabled. If running Quick Start, ignore this warning. Enabling Movement under the assumption of Quick Start.");
                MovementEnabled = true;
            }

            uiManager = assigner.GetComponentInChildren<TestUIManager>();
            assigner.GetComponentInChildren<TestRadarSystem>().Initialize(this);
            // Must run before the next line, which reads primaryCamera.
            SetPrimaryCameraController(assigner.GetComponentInChildren<PrimaryCameraController>());
            this.playerCameraComponent = primaryCamera.GetComponent<Camera>();
            // The mobile handler is taken from the UI manager's object, so uiManager must be found
            // first; both are dereferenced without null checks.
            mobileInputHandler = uiManager.GetComponent<MobileInputHandler>();
            mobileInputHandler.Initialize(this);

            // Runs after the camera and input handler are set and before the weapon, crosshair and
            // UI setup below.
            base.Start();

            HeroBattleUI heroUI = assigner.GetComponentInChildren<HeroBattleUI>(true);
            if (AbilityHandler) AbilityHandler.BindHeroBattleUI(heroUI);
            crosshairUI = uiManager.CrosshairUI;
            this.WeaponHandler.Initialize(this, uiManager.OverheatBar);
            // The cast throws InvalidCastException if the crosshair's parent is not a
            // RectTransform.
            crosshairCanvas = (RectTransform)crosshairUI.parent;
            crosshairImage = crosshairUI.GetComponent<Image>();
            // Needs crosshairUI, assigned just above; with it unset the radius would be zero and
            // assist could never move the crosshair.
            RecalculateCrosshairMagnetRadius();
            
            uiManager.Initialize(this);
            throttleSlider = uiManager.ThrottleSlider;
            // The slider range matches the 0..1 throttle that FixedUpdate mirrors into it.
            throttleSlider.maxValue = 1f;
            throttleSlider.minValue = 0f;
            throttleSlider.value = 0f;

            if (tracker != null) tracker.Initialize();
            ResonanceHandler.Initialize(uiManager);

            HealthBar = assigner.GetComponentInChildren<TestHealthBar>();
            if (HealthBar != null)
            {
                HealthBar.InitializeHealthBar(HealthComponent);
                HealthBar.AddLife(1);
            }

            // OnEnable skips subscription until hasInitialized is set, so this is the first
            // registration and handlers are not added twice.
            InitializeEvents();

            // Sets the camera follow target and FOV, enables the game input maps and shows the
            // HUD.
            OnRespawnSequence();

            // Set last, so an exception part-way leaves it false and a later Start runs the whole
            // setup again.
            hasInitialized = true;
        }
    }

    protected override void OnEnable()
    {
        // Unity calls OnEnable before Start; skipping it then leaves the first subscription to
        // Start.
        if (!hasInitialized) return;

        base.OnEnable();
        InitializeEvents();
    }

    protected override void OnDisable()
    {
        // Also clears isShooting, so TorqueMultiplier returns to the base value.
        CleanupEvents();
        // Deactivation stops running coroutines, so release their handles and states here.
        if (barrelRollCoroutine != null)
        {
            ResonanceHandler.EndBarrelRoll();
            barrelRollCoroutine = null;
        }
        autoLevelCoroutine = null;
        fovTransitionCoroutine = null;
        // The start methods accept only Flight, so a plane disabled mid-manoeuvre would otherwise
        // never start another one.
        if (planeState == PlaneState.BarrelRoll || planeState == PlaneState.AutoLevel)
            planeState = PlaneState.Flight;
        base.OnDisable();
    }

    protected override void FixedUpdate()
    {
        if (MovementEnabled)
        {       
            // Order matters: the command is updated from input, then the real throttle follows it,
            // then base physics uses the result.
            UpdateThrottleCommand();
            UpdateThrottle();
            base.FixedUpdate();
        }
        else
        {
            // Zeroes the throttle while movement is off, so re-enabling starts from rest. The held
            // flags are left as they are.
            throttleCommand = 0f;
            throttle = 0f;
            throttleUpHoldTime = 0f;
            throttleDownHoldTime = 0f;
        }

        // Runs even with movement off, so the slider drains to zero. Each step covers 2 × dt of
        // the gap, for example 4% at a 0.02 s timestep.
        if (throttleSlider && !Mathf.Approximately(throttleSlider.value, throttle)) throttleSlider.value = Mathf.Lerp(throttleSlider.value, throttle, Time.fixedDeltaTime * 2);
    }

    protected override void ApplyAngularAcceleration()
    {
        base.ApplyAngularAcceleration();
        // Assist runs after base rotation so that the ray uses this step's camera and crosshair
        // positions.
        bool hasAssistTarget = RunCrosshairAssist(out Vector2 targetCrosshairPos, out float angularDistanceToCrosshair);
        // The crosshair snaps to the target only if its screen point maps into the canvas and lies
        // within the magnet radius. Otherwise it closes crosshairSpeed × dt of the way to centre,
        // for example 5 × 0.02 = 10% per step.
        Vector2 newCrosshairPosition = hasAssistTarget
            && RectTransformUtility.ScreenPointToLocalPointInRectangle(crosshairCanvas, targetCrosshairPos, playerCameraComponent, out Vector2 localPoint)
            && localPoint.sqrMagnitude <= crosshairMagnetRadiusSqr
                ? localPoint
                : Vector2.Lerp(crosshairPosition, Vector2.zero, crosshairSpeed * Time.fixedDeltaTime);
        crosshairPosition = newCrosshairPosition;
        crosshairUI.anchoredPosition = crosshairPosition;
        // InverseLerp gives 0 at the cone edge and 1 dead on target; with a 2.5° cone, a target at
        // 1.25° gives 0.5. With no target the angle equals the cone, so the input is 0.
        crosshairImage.color = magnetTargetUsesBossBodyResponse
            ? bossBodyAssistColor
            : crosshairColor.Lerp01(Mathf.InverseLerp(assistConeAngle, 0f, angularDistanceToCrosshair));
    }

    private void InitializeEvents()
    {
        // Each subscription here needs a matching removal in CleanupEvents, or handlers pile up
        // across enable and disable cycles.
        InputManager.Instance.OnStartBoost += StartBoost;
        InputManager.Instance.OnEndBoost += EndBoost;
        InputManager.Instance.OnSkill1 += UseSkill1;
        InputManager.Instance.OnSkill2 += UseSkill2;
        InputManager.Instance.OnUltimate += UseUltimate;
        InputManager.Instance.OnBarrelRoll += StartBarrelRoll;
        InputManager.Instance.OnStartFirePrimaryWeapon += HandleStartFiringWeapon;
        InputManager.Instance.OnEndFirePrimaryWeapon += HandleStopFiringWeapon;
        InputManager.Instance.OnThrottleUpStart += HandleThrottleUpStart;
        InputManager.Instance.OnThrottleUpEnd += HandleThrottleUpEnd;
        InputManager.Instance.OnThrottleDownStart += HandleThrottleDownStart;
        InputManager.Instance.OnThrottleDownEnd += HandleThrottleDownEnd;
        InputManager.Instance.OnThrottleUpTap += HandleThrottleUpTap;
        InputManager.Instance.OnThrottleDownTap += HandleThrottleDownTap;
        if (HealthComponent != null) HealthComponent.CurrentHPChanged += HandleCurrentHPChanged;
    }

    private void CleanupEvents()
    {
        isShooting = false;

        // When InputManager is gone the method returns here, before the HP handler is removed.
        if (InputManager.Instance == null) return;
        InputManager.Instance.OnStartBoost -= StartBoost;
        InputManager.Instance.OnEndBoost -= EndBoost;
        InputManager.Instance.OnSkill1 -= UseSkill1;
        InputManager.Instance.OnSkill2 -= UseSkill2;
        InputManager.Instance.OnUltimate -= UseUltimate;
        InputManager.Instance.OnBarrelRoll -= StartBarrelRoll;
        InputManager.Instance.OnStartFirePrimaryWeapon -= HandleStartFiringWeapon;
        InputManager.Instance.OnEndFirePrimaryWeapon -= HandleStopFiringWeapon;
        InputManager.Instance.OnThrottleUpStart -= HandleThrottleUpStart;
        InputManager.Instance.OnThrottleUpEnd -= HandleThrottleUpEnd;
        InputManager.Instance.OnThrottleDownStart -= HandleThrottleDownStart;
        InputManager.Instance.OnThrottleDownEnd -= HandleThrottleDownEnd;
        InputManager.Instance.OnThrottleUpTap -= HandleThrottleUpTap;
        InputManager.Instance.OnThrottleDownTap -= HandleThrottleDownTap;
        if (HealthComponent != null) HealthComponent.CurrentHPChanged -= HandleCurrentHPChanged;
    }

    private void UseSkill1()
    {
        // AbilityHandler is optional; without one, skill inputs do nothing.
        if (AbilityHandler) AbilityHandler.TryUseSkill1();
    }

    private void UseSkill2()
    {
        if (AbilityHandler) AbilityHandler.TryUseSkill2();
    }

    private void UseUltimate()
    {
        if (AbilityHandler) AbilityHandler.TryUseUltimate();
    }

    /// <summary>
    /// The clamp means sensitivity can only scale the primary axis down, never up.
    /// </summary>
    public void SetStickSensitivity01(float t) => stickSensitivity = Mathf.Clamp01(t);
	public void SetInvertYAxis(bool shouldInvert) => ToggleInversion(shouldInvert);

    /// <summary>
    /// Turning movement off also clears throttle, rotation accumulators and velocities, ends boost
    /// and stops firing.
    /// </summary>
    public void SetMovementEnabled(bool e)
    {
        MovementEnabled = e;

        if (!MovementEnabled)
            ResetMotion(resetThrottle: true, resetVelocities: true, cancelBoost: true);
    }

    /// <summary>
    /// The accumulated pitch, roll and yaw are cleared only with resetThrottle. Firing stops
    /// whatever the flags are.
    /// </summary>
    public void ResetMotion(bool resetThrottle = true, bool resetVelocities = true, bool cancelBoost = true)
    {
        if (resetThrottle)
        {
            throttleCommand = 0f;
            throttle = 0f;
            currentSpeed = 0f;

            accumulatedPitch = 0f;
            accumulatedRoll = 0f;
            accumulatedYaw = 0f;

            isThrottleUpHeld = false;
            isThrottleDownHeld = false;
            throttleUpHoldTime = 0f;
            throttleDownHoldTime = 0f;
        }

        if (resetVelocities && PlaneRigidbody != null)
        {
            PlaneRigidbody.linearVelocity = Vector3.zero;
            PlaneRigidbody.angularVelocity = Vector3.zero;
        }

        if (cancelBoost)
            EndBoost();

        HandleStopFiringWeapon();
    }

    protected override Vector2 GetPrimaryInput()
    {
        // Disabled movement yields no stick input, so base rotation receives zero.
        if (!MovementEnabled) return Vector2.zero;

        // Device input and the mobile stick are added before sensitivity scales the sum.
        Vector2 input = InputManager.Instance.GetCurrentPrimaryAxis;
        if (mobileInputHandler != null)
            input += mobileInputHandler.PrimaryAxis;
        input *= stickSensitivity;
		return input;
    }

    protected override Vector2 GetSecondaryInput()
    {
        if (!MovementEnabled) return Vector2.zero;

        // Mobile gyro input is added here, and this axis is not scaled by stickSensitivity.
        Vector2 input = InputManager.Instance.GetCurrentSecondaryAxis;
        if (mobileInputHandler != null)
            input += mobileInputHandler.GyroAxis;
        return input;
    }

    private void RecalculateCrosshairMagnetRadius()
    {
        // With no crosshair the radius is zero, and only a target exactly at the canvas origin
        // could pass the magnet check.
        if (crosshairUI == null)
        {
            crosshairMagnetRadiusSqr = 0f;
            return;
        }
        float width = crosshairUI.rect.width;
        float height = crosshairUI.rect.height;
        float shortScreenSpanPx = width < height ? width : height;
        float halfShortSpanPx = shortScreenSpanPx * 0.5f;
        // For a 64×48 crosshair and 0.3: the short side is 48, its half is 24, the radius is 7.2
        // and the stored square is 51.84.
        float magnetRadiusPx = halfShortSpanPx * Mathf.Clamp01(magnetRadiusAsCrosshairHalfSize01);
        crosshairMagnetRadiusSqr = magnetRadiusPx * magnetRadiusPx;
    }

    /// <summary>
    /// Lower torque while firing steadies aim; CleanupEvents and HandleStopFiringWeapon clear the
    /// flag.
    /// </summary>
    protected override float TorqueMultiplier => isShooting ? shootTorqueMultiplier : base.TorqueMultiplier;

    /// <summary>
    /// Resolves the closest valid crosshair-assist target among enemy <see cref="TestController"/>s, arcade enemies,
    /// arcade boss assist targets, enemy lifelines and active missiles, falling back to a briefly cached target.
    /// </summary>
    private bool RunCrosshairAssist(out Vector2 targetScreenPos, out float angularDistanceToCrosshair)
    {
        // Without a camera there is no target, and the crosshair eases back to centre.
        if (playerCameraComponent == null)
        {
            targetScreenPos = crosshairUI.position;
            angularDistanceToCrosshair = 0f;
            return false;
        }

        // The ray runs from the camera through the crosshair's world position, so assist measures
        // angles from where the crosshair sits, not from screen centre.
        Ray targetRay = new Ray(
            playerCameraComponent.transform.position,
            (crosshairUI.position - playerCameraComponent.transform.position).normalized);

        magnetTarget = null;
        magnetTargetUsesBossBodyResponse = false;
        magnetWorldHitPoint = Vector3.zero;
        targetScreenPos = crosshairUI.position;
        // The search starts at the cone angle, and EvaluateAssistTarget rejects angles that are
        // not strictly smaller, so only targets inside the cone can win.
        angularDistanceToCrosshair = assistConeAngle;

        // bestAngle shrinks with each winner, so every later candidate must beat all earlier ones.
        // On an exact tie the earlier category keeps the win.
        float bestAngle = angularDistanceToCrosshair;
        Vector2 bestTargetScreenPos = targetScreenPos;
        Vector3 bestTargetWorldHitPoint = Vector3.zero;
        TestHealthComponent bestTarget = null;
        bool bestTargetUsesBossBodyResponse = false;

        // Use a fallback range when no weapon is selected.
        float assistRange = WeaponHandler.SelectedWeapon != null
            ? WeaponHandler.SelectedWeapon.range
            : 400f;

        foreach (TestController enemyController in enemyControllers)
        {
            if (enemyController.HealthComponent.IsDead)
                continue;
            EvaluateAssistTarget(
                enemyController.transform,
                enemyController.HealthComponent,
                playerCameraComponent,
                targetRay,
                assistRange,
                enemyController.PlaneCollider,
                ref bestAngle,
                ref bestTarget,
                ref bestTargetScreenPos,
                ref bestTargetWorldHitPoint,
                usesBossBodyResponse: false,
                ref bestTargetUsesBossBodyResponse);
        }

        if (arcadeEnemyTargets != null)
        {
            foreach (ArcadeEnemyController enemyController in arcadeEnemyTargets)
            {
                if (enemyController == null)
                    continue;

                TestHealthComponent enemyHealth = enemyController.Health;
                if (enemyHealth == null || enemyHealth.IsDead)
                    continue;

                Collider enemyCollider = enemyController.TargetCollider;
                if (enemyCollider == null)
                    continue;

                EvaluateAssistTarget(
                    enemyController.transform,
                    enemyHealth,
                    playerCameraComponent,
                    targetRay,
                    assistRange,
                    enemyCollider,
                    ref bestAngle,
                    ref bestTarget,
                    ref bestTargetScreenPos,
                    ref bestTargetWorldHitPoint,
                    usesBossBodyResponse: false,
                    ref bestTargetUsesBossBodyResponse);
            }
        }

        if (arcadeBossAssistTargets != null)
        {
            foreach (BossAssistTargetInfo bossTarget in arcadeBossAssistTargets)
            {
                // Boss entries are structs checked through IsValid instead of a null test.
                if (!bossTarget.IsValid)
                    continue;

                TestHealthComponent bossHealth = bossTarget.Health;
                if (bossHealth == null || bossHealth.IsDead)
                    continue;

                EvaluateAssistTarget(
                    bossTarget.TargetTransform,
                    bossHealth,
                    playerCameraComponent,
                    targetRay,
                    assistRange,
                    bossTarget.TargetCollider,
                    ref bestAngle,
                    ref bestTarget,
                    ref bestTargetScreenPos,
                    ref bestTargetWorldHitPoint,
                    bossTarget.UsesBossBodyResponse,
                    ref bestTargetUsesBossBodyResponse);
            }
        }

        foreach (TestLifeline lifeLine in enemyLifelines)
        {
            if (lifeLine.HealthComponent.IsDead)
                continue;

            EvaluateAssistTarget(
                lifeLine.transform,
                lifeLine.HealthComponent,
                playerCameraComponent,
                targetRay,
                assistRange,
                lifeLine.LifelineCollider,
                ref bestAngle,
                ref bestTarget,
                ref bestTargetScreenPos,
                ref bestTargetWorldHitPoint,
                usesBossBodyResponse: false,
                ref bestTargetUsesBossBodyResponse);
        }

        if (demoFlightManager != null)
        {
            foreach (var missile in demoFlightManager.activeMissiles)
            {
                if (missile.HealthComponent.IsDead)
                    continue;

                EvaluateAssistTarget(
                    missile.transform,
                    missile.HealthComponent,
                    playerCameraComponent,
                    targetRay,
                    assistRange,
                    missile.MissileCollider,
                    ref bestAngle,
                    ref bestTarget,
                    ref bestTargetScreenPos,
                    ref bestTargetWorldHitPoint,
                    usesBossBodyResponse: false,
                    ref bestTargetUsesBossBodyResponse);
            }
        }

        // A fresh winner is re-cached on every pass, which restarts the linger timer.
        if (bestTarget != null)
        {
            magnetTarget = bestTarget;
            magnetTargetUsesBossBodyResponse = bestTargetUsesBossBodyResponse;
            magnetWorldHitPoint = bestTargetWorldHitPoint;
            targetScreenPos = bestTargetScreenPos;
            angularDistanceToCrosshair = bestAngle;
            CacheMagnetTarget(bestTarget, bestTargetWorldHitPoint, bestTargetScreenPos, bestTargetUsesBossBodyResponse);
            return true;
        }

        // Linger applies only when the full scan found nothing.
        if (TryUseLinger(targetRay, assistRange, out Vector2 lingerScreenPos, out float lingerAngle, out Vector3 lingerHitPoint))
        {
            magnetTarget = cachedMagnetTarget;
            magnetTargetUsesBossBodyResponse = cachedMagnetUsesBossBodyResponse;
            magnetWorldHitPoint = lingerHitPoint;
            targetScreenPos = lingerScreenPos;
            angularDistanceToCrosshair = lingerAngle;
            return true;
        }

        // Leaves magnetTarget null, so TryGetTarget falls back to the base implementation.
        return false;
    }

    private void CacheMagnetTarget(TestHealthComponent target, Vector3 hitPoint, Vector2 screenPos, bool usesBossBodyResponse)
    {
        cachedMagnetTarget = target;
        cachedMagnetHitPoint = hitPoint;
        cachedMagnetScreenPos = screenPos;
        // Time.time stamps the cache; TryUseLinger compares against it to expire the target.
        cachedMagnetTime = Time.time;
        cachedMagnetUsesBossBodyResponse = usesBossBodyResponse;
    }

    private bool TryUseLinger(Ray targetRay, float assistRange, out Vector2 screenPos, out float angle, out Vector3 hitPoint)
    {
        // These defaults are the outputs on every rejected path.
        screenPos = crosshairUI.position;
        angle = assistConeAngle;
        hitPoint = Vector3.zero;

        // Reuse needs linger turned on, a cached target and a cache younger than
        // magnetLingerSeconds. The cached target is tested with Unity's overloaded null check.
        if (magnetLingerSeconds <= 0f) return false;
        if (cachedMagnetTarget == null) return false;
        if (Time.time - cachedMagnetTime > magnetLingerSeconds) return false;

        Transform cachedTransform = cachedMagnetTarget.transform;
        if (cachedTransform == null) return false; // target destroyed

        // Distance + angle gate to keep the cache meaningful even when the cone test fails.
        Vector3 toTarget = cachedTransform.position - targetRay.origin;
        float sqr = toTarget.sqrMagnitude;
        // A target at the ray origin has no direction, and the division two lines below would be
        // by zero.
        if (sqr <= 1e-6f) return false;

        float assistRangeSqr = assistRange * assistRange;
        if (sqr > assistRangeSqr) return false;

        float distance = Mathf.Sqrt(sqr);
        Vector3 dirToTarget = toTarget / distance;
        float angleToTarget = Vector3.Angle(targetRay.direction, dirToTarget);

        // The cone widens during linger; with a 2.5° cone and a 2.5° margin, a cached target stays
        // valid up to 5°.
        float lingerAssistAngle = assistConeAngle + Mathf.Max(0f, lingerAngleMarginDeg);
        if (angleToTarget > lingerAssistAngle) return false;

        // Returns the hit point and screen point stored when the target last won, not recomputed.
        // There is no line-of-sight test on this path.
        hitPoint = cachedMagnetHitPoint;
        screenPos = cachedMagnetScreenPos;
        angle = angleToTarget;
        return true;
    }

    private void EvaluateAssistTarget(
        Transform target,
        TestHealthComponent health,
        Camera cam,
        Ray targetRay,
        float assistRange,
        Collider targetCollider,
        ref float bestAngle,
        ref TestHealthComponent bestTarget,
        ref Vector2 bestScreenPos,
        ref Vector3 bestHitPoint,
        bool usesBossBodyResponse,
        ref bool bestTargetUsesBossBodyResponse)
    {
        // Any missing piece drops the candidate silently.
        if (target == null || health == null || cam == null || targetCollider == null)
            return;

        // Projects the collider's bounds centre onto the ray. A distance along the ray of zero or
        // less means the centre is not ahead of the camera.
        Vector3 toCentroid = targetCollider.bounds.center - targetRay.origin;
        float centroidAlong = Vector3.Dot(toCentroid, targetRay.direction);
        if (centroidAlong <= 1e-6f) return;

        Vector3 closestPointOnRay = targetRay.origin + targetRay.direction * centroidAlong;
        // Takes the collider point nearest that spot on the ray, so large bodies are measured at
        // the surface near the crosshair rather than at their centre.
        Vector3 hitPoint = targetCollider.ClosestPoint(closestPointOnRay);

        Vector3 toHit = hitPoint - targetRay.origin;
        float sqrDist = toHit.sqrMagnitude;
        if (sqrDist <= 1e-6f) return;

        float assistRangeSqr = assistRange * assistRange;
        // Range is measured to that surface point, not to the target's transform.
        if (sqrDist > assistRangeSqr) return;

        float distance = Mathf.Sqrt(sqrDist);
        Vector3 dirToHit = toHit / distance;

        // Pre-map screen reject (also covers behind-camera).
        Vector3 vp = cam.WorldToViewportPoint(hitPoint);
        if (vp.z < 0f || vp.x < 0f || vp.x > 1f || vp.y < 0f || vp.y > 1f) return;

        // The angle from the crosshair ray to the hit point. It must strictly beat the current
        // best, which starts at the cone angle.
        float angleToTarget = Vector3.Angle(targetRay.direction, dirToHit);
        if (angleToTarget >= bestAngle) return;

        // ---------- LOS: one ray cast along the direction to the hit point ----------
        bool hitByCast = Physics.Raycast(
            targetRay.origin,
            dirToHit,
            out RaycastHit castHit,
            distance,
            (int)avoidanceMask);

        // No hit on avoidanceMask up to the hit point counts as a clear view.
        if (hitByCast)
        {
            // Accept the hit only if it is the target itself or one of its children.
            Collider hitCollider = castHit.collider;
            if (hitCollider == null) return;

            Transform hitT = hitCollider.transform;
            if (hitT == null) return;

            bool sameEntity = hitT == target || hitT.IsChildOf(target);
            if (!sameEntity) return; // occluded by another mask-matching object
        }

        // ---------- Winner update ----------
        bestAngle = angleToTarget;
        bestTarget = health;
        bestHitPoint = hitPoint;
        // Stored in screen pixels; ApplyAngularAcceleration later converts it into a canvas local
        // point.
        bestScreenPos = RectTransformUtility.WorldToScreenPoint(cam, hitPoint);
        bestTargetUsesBossBodyResponse = usesBossBodyResponse;
    }

    public override bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent testHealth)
    {
        // With no magnet target this pass, the base targeting is used instead.
        if (magnetTarget == null)
            return base.TryGetTarget(out fallbackPosition, out testHealth);

        fallbackPosition = magnetWorldHitPoint;
        testHealth = magnetTarget;
        return true;
    }

    private void HandleCurrentHPChanged(int previous, int current)
    {
        // The MaxHP check avoids division by zero. For example, 30 of 120 HP passes 0.25 to the
        // low-health effects.
        if (primaryCamera != null && HealthComponent != null && HealthComponent.MaxHP > 0)
        {
            primaryCamera.UpdateLowHealthEffects(Mathf.Clamp01((float)current / HealthComponent.MaxHP));
        }
    }

    private IEnumerator FOVTransition(float toFOV, float duration, Action onComplete = null)
    {
        // Starts from the camera's current FOV, not the previous target, so a transition that is
        // cut short continues smoothly.
        float fromFOV = primaryCamera.CurrentFOV;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            // Advances in physics steps because it waits for fixed updates. A zero duration skips
            // the loop and sets the final FOV at once.
            elapsed += Time.fixedDeltaTime;
            primaryCamera.targetFOV = Mathf.Lerp(fromFOV, toFOV, Mathf.Clamp01(elapsed / duration));
            yield return new WaitForFixedUpdate();
        }
        primaryCamera.targetFOV = toFOV;
        onComplete?.Invoke();
    }

    private void HandleThrottleUpTap()
    {
        // A tap nudges the command even when it also triggers auto-level; up then down returns a
        // command of 0.5 to 0.5 through 0.52.
        throttleCommand = Mathf.Clamp01(throttleCommand + throttleTapStep);
        float now = Time.time;
        lastThrottleUpTapTime = now;
        if (now - lastThrottleDownTapTime <= autoLevelTapWindow) StartAutoLevel();
    }

    private void HandleThrottleDownTap()
    {
        throttleCommand = Mathf.Clamp01(throttleCommand - throttleTapStep);
        float now = Time.time;
        lastThrottleDownTapTime = now;
        // Either order of up and down taps within autoLevelTapWindow starts an auto-level.
        if (now - lastThrottleUpTapTime <= autoLevelTapWindow) StartAutoLevel();
    }

    public void StartAutoLevel()
    {
        // Only from Flight, and never while another auto-level is running.
        if (autoLevelCoroutine != null || planeState != PlaneState.Flight) return;
        planeState = PlaneState.AutoLevel;
        autoLevelCoroutine = StartCoroutine(AutoLevelRoutine());
    }

    private IEnumerator AutoLevelRoutine()
    {
        var startRot = transform.rotation;
        var fwd = transform.forward;
        // The target keeps the current heading with zero pitch and roll: forward flattened onto
        // the horizontal plane, with world up.
        var flattenedFwd = new Vector3(fwd.x, 0f, fwd.z);
        float mag = flattenedFwd.sqrMagnitude;
        // When forward is nearly vertical the flattened vector is too short to normalise, so the
        // raw forward is used.
        flattenedFwd = (mag > 0.0001f) ? flattenedFwd / Mathf.Sqrt(mag) : transform.forward;
        Quaternion targetRot = Quaternion.LookRotation(flattenedFwd, Vector3.up);

        float angleRemaining = Quaternion.Angle(startRot, targetRot);

        while (angleRemaining > 0.5f)
        {
            // RotateTowards caps the turn per step in degrees, so autoLevelSpeed works as degrees
            // per second.
            float step = PlaneStatsHandler.autoLevelSpeed * Time.fixedDeltaTime;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRot, step);

            angleRemaining = Quaternion.Angle(transform.rotation, targetRot);
            yield return new WaitForFixedUpdate();
        }

        // The loop stops within 0.5°, then snaps exactly onto the target before control returns to
        // Flight.
        transform.rotation = targetRot;
        planeState = PlaneState.Flight;
        autoLevelCoroutine = null;
    }

    public void StartBarrelRoll()
    {
        if (barrelRollCoroutine != null || planeState != PlaneState.Flight) return;
        // ResonanceHandler can veto the roll. Once it allows one, EndBarrelRoll is called when the
        // roll finishes or in OnDisable.
        if (!ResonanceHandler.TryBarrelRoll()) return;
        
        planeState = PlaneState.BarrelRoll;
        barrelRollCoroutine = StartCoroutine(PerformBarrelRoll());
    }

    private IEnumerator PerformBarrelRoll()
    {
        // Reads only the InputManager secondary axis, not the mobile gyro. Values under 0.2 in
        // size count as no sideways input.
        float inputX = InputManager.Instance.GetCurrentSecondaryAxis.x;
        if (Mathf.Abs(inputX) < 0.2f) inputX = 0;
        
        bool isYawFlip = Mathf.Approximately(inputX, 0f);
        float elapsed = 0f;
        
        // With no sideways input the isYawFlip case pitches 180°. Otherwise the plane rolls a full
        // 360° toward the input side.
        float rollAmount = isYawFlip ? 0f : 360f * Mathf.Sign(inputX);
        float pitchAmount = isYawFlip ? 180f : 0f;
        
        Quaternion startRot = transform.rotation;

        // Only the sideways roll gets the lateral dodge push.
        if (!isYawFlip)
        {
            Vector3 dodgeDir = transform.right * Mathf.Sign(inputX);
            PlaneRigidbody.AddForce(dodgeDir * dodgeStrength, ForceMode.Acceleration);
        }

        // Replaces any running FOV pulse with a fresh one that matches the 1.2-second manoeuvre.
        if (fovTransitionCoroutine != null) StopCoroutine(fovTransitionCoroutine);
        fovTransitionCoroutine = StartCoroutine(BarrelRollFOV(1.2f));

        while (elapsed < 1.2f)
        {
            elapsed += Time.fixedDeltaTime;
            float t = Mathf.Clamp01(elapsed / 1.2f);
            
            float roll = Mathf.Lerp(0f, rollAmount, t);
            float pitch = Mathf.Lerp(0f, pitchAmount, t);
            
            // The rotation is composed in local space from the start rotation, so flight input
            // during the manoeuvre is overwritten each step.
            Quaternion newRot = startRot * Quaternion.Euler(pitch, 0f, roll);
            transform.rotation = newRot;
            
            yield return new WaitForFixedUpdate();
        }

        // Snaps to the exact end pose. A full roll returns to the start orientation, while the
        // flip ends pitched 180°.
        transform.rotation = startRot * Quaternion.Euler(pitchAmount, 0f, rollAmount);
        ResonanceHandler.EndBarrelRoll();
        planeState = PlaneState.Flight;
        barrelRollCoroutine = null;
    }

    private IEnumerator BarrelRollFOV(float duration)
    {
        // Splits the pulse evenly: it widens to the maximum FOV and then returns to the midpoint,
        // each over half the duration.
        float half = duration * 0.5f;
        yield return StartCoroutine(FOVTransition(primaryCamera.fovRange.max, half));
        yield return StartCoroutine(FOVTransition(primaryCamera.fovRange.Midpoint, half));
        fovTransitionCoroutine = null;
    }

    /// <summary>Arcade combat loss: stop firing, hide the HUD, start the death camera, disable the plane and play the explosion.</summary>
    public void BeginArcadeDeathPresentation(bool willRespawn)
    {
        // Captured before the object is deactivated, so the camera and the explosion use the crash
        // position.
        Vector3 wreckWorld = transform.position;
        HandleStopFiringWeapon();
        if (InputManager.Instance != null)
            InputManager.Instance.DisableGameMaps();
        if (uiManager != null)
            uiManager.SetHUDVisible(false);
        if (primaryCamera != null)
            primaryCamera.StartDeathRoutine(
                wreckWorld,
                arcadeSceneManager != null ? arcadeSceneManager.CrashRecoveryDurationSeconds : 7f,
                willRespawn);
        // Cleared before SetActive(false), which triggers OnDisable and removes the input
        // subscriptions.
        SetMovementEnabled(false);
        gameObject.SetActive(false);
        if (arcadePoolManager != null)
            arcadePoolManager.TryPlayExplosion(wreckWorld);
    }

    protected override void StartDeathSequence()
    {
        // The arcade manager gets the first chance to handle the death: reviving by spending a
        // life, or taking over the game-over flow. Either one skips the default death below.
        if (arcadeSceneManager != null && arcadeSceneManager.TryConsumeLifeAndRevivePlayer(this))
            return;
        if (arcadeSceneManager != null && arcadeSceneManager.TryBeginGameOverDeathSequence(this))
            return;

        HandleStopFiringWeapon();
        InputManager.Instance.DisableGameMaps();
        uiManager.SetHUDVisible(false);
        // Falls back to 7 seconds of crash recovery when there is no arcade manager.
        primaryCamera.StartDeathRoutine(
            transform.position,
            arcadeSceneManager != null ? arcadeSceneManager.CrashRecoveryDurationSeconds : 7f,
            waitForPlayerReacquire: false);
        // The run ends as a loss before the base death sequence runs.
        if (arcadeSceneManager != null)
            arcadeSceneManager.EndRun(false);
        base.StartDeathSequence();
    }

    protected override void OnRespawnSequence()
    {
        base.OnRespawnSequence();
        if (primaryCamera != null)
        {
            primaryCamera.SetFollowTarget(transform);
            // Resets the view to the midpoint FOV with full-health effects, undoing any death or
            // low-health state.
            primaryCamera.targetFOV = primaryCamera.fovRange.Midpoint;
            primaryCamera.ResetPostProcessingDefaults();
            primaryCamera.UpdateLowHealthEffects(1f);
        }

        // Dereferenced without checks, so InputManager and uiManager must exist before Start
        // reaches its respawn call.
        InputManager.Instance.EnableGameMaps();
        uiManager.SetHUDVisible(true);
    }

    private void HandleStartFiringWeapon()
    {
        isShooting = true;
        if (primaryCamera != null) primaryCamera.SetShootAssistActive(true);

        // The IsFiringWeapon check keeps repeated start events from restarting the weapon.
        if (WeaponHandler != null && !WeaponHandler.IsFiringWeapon)
            WeaponHandler.OnStartFiringWeapon();
    }

    private void HandleStopFiringWeapon()
    {
        // Also called from ResetMotion and the death paths, so it must tolerate firing that is
        // already stopped.
        isShooting = false;
        if (WeaponHandler != null && WeaponHandler.IsFiringWeapon)
            WeaponHandler.OnStopFiringWeapon();
        if (primaryCamera != null) primaryCamera.SetShootAssistActive(false);
    }

    private void HandleThrottleUpStart() => isThrottleUpHeld = true;
    private void HandleThrottleUpEnd()   => isThrottleUpHeld = false;
    private void HandleThrottleDownStart() => isThrottleDownHeld = true;
    private void HandleThrottleDownEnd()   => isThrottleDownHeld = false;

    private void UpdateThrottleCommand()
    {
        float dt = Time.fixedDeltaTime;

        // Holding both or neither changes nothing and resets both hold timers, so the next hold
        // ramps from the low rate again.
        if (isThrottleUpHeld && !isThrottleDownHeld)
        {
            throttleDownHoldTime = 0f;
            float rate = EvaluateThrottleHoldRate(ref throttleUpHoldTime, dt);
            throttleCommand = Mathf.Clamp01(throttleCommand + rate * dt);
        }
        else if (isThrottleDownHeld && !isThrottleUpHeld)
        {
            throttleUpHoldTime = 0f;
            float rate = EvaluateThrottleHoldRate(ref throttleDownHoldTime, dt);
            throttleCommand = Mathf.Clamp01(throttleCommand - rate * dt);
        }
        else
        {
            throttleUpHoldTime = 0f;
            throttleDownHoldTime = 0f;
        }
    }

    private float EvaluateThrottleHoldRate(ref float holdTime, float deltaTime)
    {
        // Hold time keeps growing while held, but the ramp saturates at 1. With a 1.4 s ramp, 0.7
        // s of holding gives a fraction of 0.5.
        holdTime += deltaTime;
        float ramp = throttleHoldRampTime <= 0f ? 1f : Mathf.Clamp01(holdTime / throttleHoldRampTime);
        return throttleHoldRate.Lerp01(ramp);
    }

    private void UpdateThrottle()
    {
        // With rate 8 and a 0.02 s timestep, throttle moves 0.16 per step and climbs from 0 to 1
        // in seven steps.
        if (throttleResponseRate <= 0f)
            throttle = throttleCommand;
        else
            throttle = Mathf.MoveTowards(throttle, throttleCommand, throttleResponseRate * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Entering a shield tints the filter with that team's colour; leaving clears it to white with
    /// zero alpha.
    /// </summary>
    protected override void OnShieldEntered(Shield shield) => updateFilterColorEvent.RaiseEvent(TeamUtility.GetTeamColor(shield.Team), shieldFilterAlpha);
    protected override void OnShieldExited(Shield a) => updateFilterColorEvent.RaiseEvent(Color.white, 0);
}
