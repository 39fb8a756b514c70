/*
 * Builds the game's input actions in code rather than from an asset file. The constructor creates
 * an empty in-memory InputActionAsset and adds three action maps to it. Each map is handed to a
 * nested wrapper whose constructor adds that map's actions with their default bindings and keeps
 * them as properties. Nothing here enables the actions, so callers enable the maps or actions they
 * need. Disable turns off the whole asset, and Dispose destroys it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, in the shape of the Input System's generated wrapper class: one
/// InputActionAsset with the maps Base (flight), UI (menus) and PlaneSelection (home screen), and a
/// typed accessor per map. Every instance builds its own asset. Map names match the InputMap enum.
/// </summary>
public class PlayerInputList
{
    /// <summary>
    /// Owned by this instance and not saved to the project; after Dispose the action properties of
    /// the three wrappers point into a destroyed asset.
    /// </summary>
    public InputActionAsset asset { get; }

    /// <summary>
    /// Each wrapper is built once in the constructor and is never replaced.
    /// </summary>
    public BaseActions Base { get; }
    public UIActions UI { get; }
    public PlaneSelectionActions PlaneSelection { get; }

    public PlayerInputList()
    {
        // All maps and actions are added before anything can enable them, which the Input System
        // requires, since actions can't be added to an enabled map.
        asset = ScriptableObject.CreateInstance<InputActionAsset>();
        asset.name = nameof(PlayerInputList);

        // nameof gives the enum member's name, so the map is called "Base"; renaming an InputMap
        // member renames the map it names.
        Base = new BaseActions(asset.AddActionMap(nameof(InputMap.Base)));
        UI = new UIActions(asset.AddActionMap(nameof(InputMap.UI)));
        PlaneSelection = new PlaneSelectionActions(asset.AddActionMap(nameof(InputMap.PlaneSelection)));
    }

    /// <summary>
    /// Disables every map of the asset at once, whichever of them are enabled.
    /// </summary>
    public void Disable() => asset.Disable();

    /// <summary>
    /// This is UnityEngine.Object.Destroy, which removes the asset at the end of the current frame
    /// rather than straight away.
    /// </summary>
    public void Dispose() => Object.Destroy(asset);

    /// <summary>Flight controls.</summary>
    public sealed class BaseActions
    {
        internal BaseActions(InputActionMap map)
        {
            // Value actions bound to sticks are read as Vector2; GyroAxis reads the attitude
            // sensor as a Quaternion.
            PrimaryAxis = map.AddAction("PrimaryAxis", InputActionType.Value, "<Gamepad>/leftStick");
            SecondaryAxis = map.AddAction("SecondaryAxis", InputActionType.Value, "<Gamepad>/rightStick");
            GyroAxis = map.AddAction("GyroAxis", InputActionType.Value, "<AttitudeSensor>/attitude");

            FirePrimary = map.AddAction("FirePrimary", InputActionType.Button, "<Mouse>/leftButton");
            FireSecondary = map.AddAction("FireSecondary", InputActionType.Button, "<Mouse>/rightButton");

            ThrottleUp = map.AddAction("ThrottleUp", InputActionType.Button, "<Keyboard>/w");
            // Uses the same key as ThrottleUp, so one press drives both actions: a quick press and
            // release performs both, while a long hold performs only ThrottleUp and the Tap
            // interaction cancels.
            ThrottleUpTap = map.AddAction("ThrottleUpTap", InputActionType.Button, "<Keyboard>/w", interactions: "Tap");
            ThrottleDown = map.AddAction("ThrottleDown", InputActionType.Button, "<Keyboard>/s");
            ThrottleDownTap = map.AddAction("ThrottleDownTap", InputActionType.Button, "<Keyboard>/s", interactions: "Tap");

            Boost = map.AddAction("Boost", InputActionType.Button, "<Keyboard>/leftShift");
            // Performs only after two presses within the multi-tap spacing; a single press of
            // Space starts the action but never performs it.
            BarrelRoll = map.AddAction("BarrelRoll", InputActionType.Button, "<Keyboard>/space", interactions: "MultiTap(tapCount=2)");

            // The Pointer binding also matches the mouse, pen and touchscreen, so Tap fires
            // alongside FirstFinger on touch devices.
            Tap = map.AddAction("Tap", InputActionType.Button, "<Pointer>/press");
            // PassThrough reports every position change without the value checks of a Value
            // action; read it as Vector2.
            Position = map.AddAction("Position", InputActionType.PassThrough, "<Pointer>/position");
            // touch0 and touch1 follow separate fingers, so two-finger gestures can be read from
            // the two press and position pairs.
            FirstFinger = map.AddAction("FirstFinger", InputActionType.Button, "<Touchscreen>/touch0/press");
            FirstFingerPosition = map.AddAction("FirstFingerPosition", InputActionType.PassThrough, "<Touchscreen>/touch0/position");
            SecondFinger = map.AddAction("SecondFinger", InputActionType.Button, "<Touchscreen>/touch1/press");
            SecondFingerPosition = map.AddAction("SecondFingerPosition", InputActionType.PassThrough, "<Touchscreen>/touch1/position");

            // Q, E and Escape are also bound in the UI and PlaneSelection maps, so which action
            // answers a key depends on which maps are enabled.
            Skill1 = map.AddAction("Skill1", InputActionType.Button, "<Keyboard>/q");
            Skill2 = map.AddAction("Skill2", InputActionType.Button, "<Keyboard>/e");
            Ultimate = map.AddAction("Ultimate", InputActionType.Button, "<Keyboard>/r");
            Menu = map.AddAction("Menu", InputActionType.Button, "<Keyboard>/escape");
        }

        public InputAction PrimaryAxis { get; }
        public InputAction SecondaryAxis { get; }
        public InputAction GyroAxis { get; }
        public InputAction FirePrimary { get; }
        public InputAction FireSecondary { get; }
        public InputAction ThrottleUp { get; }
        public InputAction ThrottleUpTap { get; }
        public InputAction ThrottleDown { get; }
        public InputAction ThrottleDownTap { get; }
        public InputAction Boost { get; }
        public InputAction BarrelRoll { get; }
        public InputAction Tap { get; }
        public InputAction Position { get; }
        public InputAction FirstFinger { get; }
        public InputAction FirstFingerPosition { get; }
        public InputAction SecondFinger { get; }
        public InputAction SecondFingerPosition { get; }
        public InputAction Skill1 { get; }
        public InputAction Skill2 { get; }
        public InputAction Ultimate { get; }
        public InputAction Menu { get; }
    }

    /// <summary>Menu navigation: banner tabs and the match settings list.</summary>
    public sealed class UIActions
    {
        /// <summary>
        /// Only keyboard bindings; the arrow keys give discrete presses rather than an axis.
        /// </summary>
        internal UIActions(InputActionMap map)
        {
            NavLeft = map.AddAction("NavLeft", InputActionType.Button, "<Keyboard>/q");
            NavRight = map.AddAction("NavRight", InputActionType.Button, "<Keyboard>/e");
            MoveUp = map.AddAction("MoveUp", InputActionType.Button, "<Keyboard>/upArrow");
            MoveDown = map.AddAction("MoveDown", InputActionType.Button, "<Keyboard>/downArrow");
            MoveLeft = map.AddAction("MoveLeft", InputActionType.Button, "<Keyboard>/leftArrow");
            MoveRight = map.AddAction("MoveRight", InputActionType.Button, "<Keyboard>/rightArrow");
            Select = map.AddAction("Select", InputActionType.Button, "<Keyboard>/enter");
            Deselect = map.AddAction("Deselect", InputActionType.Button, "<Keyboard>/escape");
        }

        public InputAction NavLeft { get; }
        public InputAction NavRight { get; }
        public InputAction MoveUp { get; }
        public InputAction MoveDown { get; }
        public InputAction MoveLeft { get; }
        public InputAction MoveRight { get; }
        public InputAction Select { get; }
        public InputAction Deselect { get; }
    }

    /// <summary>Home screen plane browsing.</summary>
    public sealed class PlaneSelectionActions
    {
        internal PlaneSelectionActions(InputActionMap map)
        {
            // A and D cycle planes here, while in Base the same keys have no binding.
            CycleLeft = map.AddAction("CycleLeft", InputActionType.Button, "<Keyboard>/a");
            CycleRight = map.AddAction("CycleRight", InputActionType.Button, "<Keyboard>/d");
            Select = map.AddAction("Select", InputActionType.Button, "<Keyboard>/enter");
            InfoToggle = map.AddAction("InfoToggle", InputActionType.Button, "<Keyboard>/i");
            GoBack = map.AddAction("GoBack", InputActionType.Button, "<Keyboard>/escape");
            EnterHangar = map.AddAction("EnterHangar", InputActionType.Button, "<Keyboard>/h");

            // These have the same bindings as the Base actions of similar name, but they are
            // separate actions with their own state in this map.
            Tap = map.AddAction("Tap", InputActionType.Button, "<Pointer>/press");
            TapPosition = map.AddAction("TapPosition", InputActionType.PassThrough, "<Pointer>/position");
            FirstFinger = map.AddAction("FirstFinger", InputActionType.Button, "<Touchscreen>/touch0/press");
            FirstFingerPosition = map.AddAction("FirstFingerPosition", InputActionType.PassThrough, "<Touchscreen>/touch0/position");
            SecondFinger = map.AddAction("SecondFinger", InputActionType.Button, "<Touchscreen>/touch1/press");
            SecondFingerPosition = map.AddAction("SecondFingerPosition", InputActionType.PassThrough, "<Touchscreen>/touch1/position");
            // Scroll arrives as a Vector2 with vertical wheel movement in y, passed through on
            // every change.
            Zoom = map.AddAction("Zoom", InputActionType.PassThrough, "<Mouse>/scroll");
        }

        public InputAction CycleLeft { get; }
        public InputAction CycleRight { get; }
        public InputAction Select { get; }
        public InputAction InfoToggle { get; }
        public InputAction GoBack { get; }
        public InputAction EnterHangar { get; }
        public InputAction Tap { get; }
        public InputAction TapPosition { get; }
        public InputAction FirstFinger { get; }
        public InputAction FirstFingerPosition { get; }
        public InputAction SecondFinger { get; }
        public InputAction SecondFingerPosition { get; }
        public InputAction Zoom { get; }
    }
}
