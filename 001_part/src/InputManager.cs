/*
 * Bridges the generated PlayerInputList wrapper of the Input System to plain C# events and polling
 * getters through one static Instance. Awake builds the wrapper, indexes its action maps by
 * InputMap value, and attaches lambdas that turn action phases into events. It then enables the UI
 * map, and the three switch methods at the end choose which map is live. OnDisable turns every
 * action off, and OnDestroy disposes the wrapper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;

public class InputManager : MonoBehaviour
{
    private PlayerInputList playerInputs;

    private Dictionary<InputMap, InputActionMap> inputMaps;

    public static InputManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // A second manager removes only this component, not its GameObject, and returns before
            // creating a wrapper, which is why the teardown methods use null-conditional calls.
            Destroy(this);
            return;
        }
        Instance = this;

        DeviceInfo.Initialize();

        // Creates the wrapper that owns the actions asset; CacheInputMaps and both Register
        // methods read it, so it must exist before they run.
        if (playerInputs == null)
            playerInputs = new PlayerInputList();

        inputMaps = new Dictionary<InputMap, InputActionMap>(8);
        
        // Populate inputMaps from the .inputactions asset (matched by InputMap enum name)
        CacheInputMaps();
        
        // Builds and links delegates automatically
        RegisterBaseMaps();
        RegisterPlaneSelectionMap();
        // Runs after caching because EnableMap looks the map up in inputMaps; an uncached map
        // would make this call do nothing.
        EnableMap(InputMap.UI);
    }

    private void OnDisable()
    {
        // Disables every action in the wrapper's asset, so no lambda below fires while the
        // component is inactive.
        playerInputs?.Disable();
    }

    private void OnDestroy()
    {
        playerInputs?.Dispose();
        playerInputs = null;
    }

    // --- Event triggers ---
    public event PressEvent OnStartFirePrimaryWeapon;
    /// <summary>
    /// Start and End pairs come from an action's started and canceled phases, so a listener sees
    /// both the press and the release of a held control.
    /// </summary>
    public event PressEvent OnEndFirePrimaryWeapon;
    public event PressEvent OnStartFireSecondaryWeapon;
    public event PressEvent OnEndFireSecondaryWeapon;
    public event PressEvent OnStartBoost;
    public event PressEvent OnEndBoost;
    public event PressEvent OnBarrelRoll;
    public event PressEvent OnThrottleUpTap;
    public event PressEvent OnThrottleUpStart;
    public event PressEvent OnThrottleUpEnd;
    public event PressEvent OnThrottleDownTap;
    public event PressEvent OnThrottleDownStart;
    public event PressEvent OnThrottleDownEnd;
    public event PressEvent OnTouchStart;
    public event PressEvent OnTouchEnd;
    public event Vector2Event OnPointerDown;
    public event Vector2Event OnPointerUp;
    public event PressEvent OnBaseFinger1Start;
    public event PressEvent OnBaseFinger1End;
    public event PressEvent OnBaseFinger2Start;
    public event PressEvent OnbaseFinger2End;
    public event PressEvent OnSkill1;
    public event PressEvent OnSkill2;
    public event PressEvent OnUltimate;
    public event PressEvent OnMenu;
    
    public event PressEvent OnPlaneSelectionCycleLeftStart;
    public event PressEvent OnPlaneSelectionCycleLeftEnd;
    public event PressEvent OnPlaneSelectionCycleRightStart;
    public event PressEvent OnPlaneSelectionCycleRightEnd;
    public event PressEvent OnPlaneSelectionSelect;
    public event PressEvent OnPlaneSelectionInfoToggle;
    public event PressEvent OnPlaneSelectionHangarMove;
    public event PressEvent OnPlaneSelectionGoBack;
    public event Vector2Event OnPlaneSelectionPointerDown;
    public event Vector2Event OnPlaneSelectionPointerUp;
    public event PressEvent OnPlaneSelectionFinger1Start;
    public event PressEvent OnPlaneSelectionFinger1End;
    public event PressEvent OnPlaneSelectionFinger2Start;
    public event PressEvent OnPlaneSelectionFinger2End;
    public event FloatEvent OnPlaneSelectionScroll;

    // --- Event delegates ---
    public delegate void PressEvent();
    /// <summary>
    /// Vector2Event carries a position read at the moment of the phase, and FloatEvent carries the
    /// vertical part of Zoom.
    /// </summary>
    public delegate void Vector2Event(Vector2 position);
    public delegate void FloatEvent(float value);

    // --- Registering action delegates ---
    private void RegisterBaseMaps()
    {
        // Each lambda checks its event for subscribers with ?. only when the action fires, so
        // listeners can subscribe before or after this runs.
        var baseActions = playerInputs.Base;

        // Fire
        baseActions.FirePrimary.started += ctx => OnStartFirePrimaryWeapon?.Invoke();
        // Every started hook in this method has a canceled partner except skills, ultimate and
        // menu, which report only the press.
        baseActions.FirePrimary.canceled += ctx => OnEndFirePrimaryWeapon?.Invoke();

        baseActions.FireSecondary.started += ctx => OnStartFireSecondaryWeapon?.Invoke();
        baseActions.FireSecondary.canceled += ctx => OnEndFireSecondaryWeapon?.Invoke();

        // Throttle
        baseActions.ThrottleUp.started += ctx => OnThrottleUpStart?.Invoke();
        baseActions.ThrottleUp.canceled += ctx => OnThrottleUpEnd?.Invoke();
        baseActions.ThrottleUpTap.performed += ctx =>
        {
            // The action can carry several interactions, and ctx.interaction names the one that
            // completed, so only a finished tap raises OnThrottleUpTap; performed from any other
            // interaction is ignored.
            if (ctx.interaction is TapInteraction)
                OnThrottleUpTap?.Invoke();
        };

        baseActions.ThrottleDown.started += ctx => OnThrottleDownStart?.Invoke();
        baseActions.ThrottleDown.canceled += ctx => OnThrottleDownEnd?.Invoke();
        baseActions.ThrottleDownTap.performed += ctx =>
        {
            if (ctx.interaction is TapInteraction)
                OnThrottleDownTap?.Invoke();
        };

        // Boost
        baseActions.Boost.started += ctx => OnStartBoost?.Invoke();
        baseActions.Boost.canceled += ctx => OnEndBoost?.Invoke();

        // Barrel roll
        baseActions.BarrelRoll.performed += ctx =>
        {
            // MultiTapInteraction performs only once its required tap count is reached within its
            // timing, so a single tap does not roll.
            if (ctx.interaction is MultiTapInteraction)
                OnBarrelRoll?.Invoke();
        };

        // Tap & Pointer
        baseActions.Tap.started += ctx =>
        {
            // The position is read from the separate Position action at the moment Tap starts, not
            // from Tap's own context.
            OnPointerDown?.Invoke(playerInputs.Base.Position.ReadValue<Vector2>());
            OnTouchStart?.Invoke();
        };
        baseActions.Tap.canceled += ctx =>
        {
            OnPointerUp?.Invoke(playerInputs.Base.Position.ReadValue<Vector2>());
            OnTouchEnd?.Invoke();
        };

        // Fingers
        baseActions.FirstFinger.started += ctx => OnBaseFinger1Start?.Invoke();
        baseActions.FirstFinger.canceled += ctx => OnBaseFinger1End?.Invoke();

        baseActions.SecondFinger.started += ctx => OnBaseFinger2Start?.Invoke();
        baseActions.SecondFinger.canceled += ctx => OnbaseFinger2End?.Invoke();

        // Skills
        baseActions.Skill1.started += ctx => OnSkill1?.Invoke();
        baseActions.Skill2.started += ctx => OnSkill2?.Invoke();
        baseActions.Ultimate.started += ctx => OnUltimate?.Invoke();

        // Menu
        baseActions.Menu.started += ctx => OnMenu?.Invoke();
    }

    private void RegisterPlaneSelectionMap()
    {
        // Cycle
        playerInputs.PlaneSelection.CycleLeft.started += ctx => OnPlaneSelectionCycleLeftStart?.Invoke();
        playerInputs.PlaneSelection.CycleRight.started += ctx => OnPlaneSelectionCycleRightStart?.Invoke();
        playerInputs.PlaneSelection.CycleLeft.canceled += ctx => OnPlaneSelectionCycleLeftEnd?.Invoke();
        playerInputs.PlaneSelection.CycleRight.canceled += ctx => OnPlaneSelectionCycleRightEnd?.Invoke();

        // Select & Info
        playerInputs.PlaneSelection.Select.started += ctx => OnPlaneSelectionSelect?.Invoke();
        playerInputs.PlaneSelection.InfoToggle.started += ctx => OnPlaneSelectionInfoToggle?.Invoke();
        playerInputs.PlaneSelection.GoBack.started += ctx => OnPlaneSelectionGoBack?.Invoke();
        playerInputs.PlaneSelection.EnterHangar.started += ctx => OnPlaneSelectionHangarMove?.Invoke();

        // Tap
        playerInputs.PlaneSelection.Tap.started += ctx =>
            OnPlaneSelectionPointerDown?.Invoke(playerInputs.PlaneSelection.TapPosition.ReadValue<Vector2>());
        // Both plane selection tap events read this map's TapPosition instead of Base.Position,
        // because the switch methods never leave Base and PlaneSelection enabled together.
        playerInputs.PlaneSelection.Tap.canceled += ctx =>
            OnPlaneSelectionPointerUp?.Invoke(playerInputs.PlaneSelection.TapPosition.ReadValue<Vector2>());

        // Fingers
        playerInputs.PlaneSelection.FirstFinger.started += ctx => OnPlaneSelectionFinger1Start?.Invoke();
        playerInputs.PlaneSelection.FirstFinger.canceled += ctx => OnPlaneSelectionFinger1End?.Invoke();

        playerInputs.PlaneSelection.SecondFinger.started += ctx => OnPlaneSelectionFinger2Start?.Invoke();
        playerInputs.PlaneSelection.SecondFinger.canceled += ctx => OnPlaneSelectionFinger2End?.Invoke();

        // Only y is passed on: a Zoom value of (0, 120) raises OnPlaneSelectionScroll with 120,
        // and any x part is dropped.
        playerInputs.PlaneSelection.Zoom.performed += ctx => OnPlaneSelectionScroll?.Invoke(ctx.ReadValue<Vector2>().y);
    }

    // --- Polling getters ---
    public Vector2 GetCurrentPrimaryAxis => playerInputs.Base.PrimaryAxis.ReadValue<Vector2>();
    public Vector2 GetCurrentSecondaryAxis => playerInputs.Base.SecondaryAxis.ReadValue<Vector2>();
    /// <summary>
    /// Adjusts the gyro attitude in two steps: it negates z and w, then applies a fixed rotation
    /// about z on landscape screens. Since q and -q give the same rotation, negating z and w equals
    /// negating x and y, so the axis keeps its z part while x and y flip, and the angle is
    /// unchanged.
    /// </summary>
    public Quaternion GetCurrentGyroAxis()
    {
        Quaternion raw = playerInputs.Base.GyroAxis.ReadValue<Quaternion>();

        // Invert Z axis
        Quaternion invertedZ = new Quaternion(
            raw.x,
            raw.y,
            -raw.z,
            -raw.w
        );

        // Apply a 90 deg rotation to account for landscape orientations
        Quaternion orientationCorrection = Quaternion.identity;
        // LandscapeLeft gets -90 degrees about z and LandscapeRight gets +90; any other
        // orientation, portrait included, keeps identity.
        if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            orientationCorrection = Quaternion.Euler(0, 0, -90);
        else if (Screen.orientation == ScreenOrientation.LandscapeRight)
            orientationCorrection = Quaternion.Euler(0, 0, 90);
        // Unity applies the right-hand quaternion first, so the correction rotates the already
        // flipped attitude; swapping the operands gives a different result.
        return orientationCorrection * invertedZ;
    }
    public Vector2 GetCurrentTapPosition => playerInputs.Base.Position.ReadValue<Vector2>();
    public Vector2 GetPlaneSelectionPointerPosition => playerInputs.PlaneSelection.TapPosition.ReadValue<Vector2>();
    public Vector2 GetCurrentPlaneSelectionFirstFingerPosition => playerInputs.PlaneSelection.FirstFingerPosition.ReadValue<Vector2>();
    public Vector2 GetCurrentPlaneSelectionSecondFingerPosition => playerInputs.PlaneSelection.SecondFingerPosition.ReadValue<Vector2>();
    public Vector2 GetCurrentBaseFirstFingerPosition => playerInputs.Base.FirstFingerPosition.ReadValue<Vector2>();
    public Vector2 GetCurrentBaseSecondFingerPosition => playerInputs.Base.SecondFingerPosition.ReadValue<Vector2>();

    // --- Dynamic controls enabling/disabling ---
    // Helper Map Methods

    /// <summary>
    /// Builds the inputMaps dictionary by scanning the generated PlayerInputList's inputactions asset for maps whose names match the InputMap enum labels.
    /// </summary>
    private void CacheInputMaps()
    {
        // Clearing first stops a repeated call from keeping entries for maps that no longer match.
        inputMaps.Clear();
        var actionMaps = playerInputs.asset.actionMaps;
        for (int i = 0, count = actionMaps.Count; i < count; i++)
        {
            var map = actionMaps[i];
            // This TryParse overload matches case-sensitively, so a map named base is skipped;
            // numeric names also parse, and a later map that parses to the same value replaces the
            // earlier entry.
            if (Enum.TryParse(map.name, out InputMap parsed))
                inputMaps[parsed] = map;
        }
    }

    private InputActionMap GetActionMap(InputMap map)
    {
        // An enum value with no matching asset map yields null, which the ?. in EnableMap and
        // DisableMap turns into a no-op.
        if (inputMaps.TryGetValue(map, out var actionMap))
            return actionMap;

        return null;
    }

    private void EnableMap(InputMap map) => GetActionMap(map)?.Enable();
    private void DisableMap(InputMap map) => GetActionMap(map)?.Disable();

    /// <summary>
    /// Enables the gameplay map and disables the UI and plane selection maps.
    /// </summary>
    public void EnableGameMaps()
    {
        // Each switch method sets all three maps, so the outcome does not depend on which map was
        // live before.
        EnableMap(InputMap.Base);
        DisableMap(InputMap.UI);
        DisableMap(InputMap.PlaneSelection);
    }

    public void DisableGameMaps()
    {
        DisableMap(InputMap.Base);
        EnableMap(InputMap.UI);
        DisableMap(InputMap.PlaneSelection);
    }

    /// <summary>
    /// Enables plane selection map.
    /// </summary>
    public void EnablePlaneSelectionMap()
    {
        DisableMap(InputMap.Base);
        DisableMap(InputMap.UI);
        EnableMap(InputMap.PlaneSelection);
    }
}
