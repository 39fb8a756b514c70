// Stand-in for Unity's Input System package (UnityEngine.InputSystem, .Controls, .Interactions,
// .LowLevel, .Utilities), not the real one. There are no physical devices: actions are actuated by
// the stand-in driver (UnityEngine.StandIn.InputDriver) by name, and then run their phases
// (started/performed/canceled, with the Tap and MultiTap interactions) and answer ReadValue as the
// package documents. The only pointer device is a mouse that the UI driver presses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough,
    }

    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled,
    }

    public interface IInputInteraction { }

    public class InputAction
    {
        /// <summary>Every action created, for the driver to find by name.</summary>
        private static readonly List<WeakReference<InputAction>> s_All = new List<WeakReference<InputAction>>();

        private readonly string m_Name;
        private readonly InputActionType m_Type;
        private readonly string m_Interactions;
        private readonly List<(string path, string interactions)> m_Bindings = new List<(string, string)>();
        private bool m_Enabled;
        private InputActionPhase m_Phase = InputActionPhase.Disabled;
        private object m_Value;
        private bool m_Actuated;
        private double m_StartTime;
        private double m_LastPressTime;
        private double m_LastReleaseTime = double.NegativeInfinity;
        private int m_TapsDone;
        private IInputInteraction m_Interaction;
        private bool m_InteractionResolved;

        /// <summary>
        /// The processors and expectedControlType arguments are ignored, so values reach ReadValue
        /// and the callbacks unprocessed. The package instead applies processors such as scale or
        /// invert.
        /// </summary>
        public InputAction(string name = null, InputActionType type = default, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
            m_Name = name ?? string.Empty;
            m_Type = type;
            m_Interactions = interactions ?? string.Empty;
            if (!string.IsNullOrEmpty(binding))
                m_Bindings.Add((binding, string.Empty));
            lock (s_All)
                s_All.Add(new WeakReference<InputAction>(this));
        }

        public struct CallbackContext
        {
            private readonly InputAction m_Action;
            private readonly InputActionPhase m_Phase;
            private readonly object m_Value;
            private readonly double m_Time;
            private readonly IInputInteraction m_Interaction;

            internal CallbackContext(InputAction action, InputActionPhase phase, object value, double time, IInputInteraction interaction)
            {
                m_Action = action;
                m_Phase = phase;
                m_Value = value;
                m_Time = time;
                m_Interaction = interaction;
            }

            /// <summary>The interaction that drove this callback (null for an action without one).</summary>
            public IInputInteraction interaction => m_Interaction;

            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(m_Value, m_Action);
        }

        public string name => m_Name;
        public InputActionMap actionMap { get; internal set; }
        public bool enabled => m_Enabled;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (m_Enabled)
                return;
            m_Enabled = true;
            m_Phase = InputActionPhase.Waiting;
            m_TapsDone = 0;

            // Initial state check: a value action picks up a control that is already held.
            if (m_Type == InputActionType.Value && StandIn.InputDriver.HeldValue(this, out object held))
                Actuate(held);
        }

        public void Disable()
        {
            if (!m_Enabled)
                return;
            m_Enabled = false;
            if (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed)
                Cancel(m_Value);
            m_Phase = InputActionPhase.Disabled;
            m_Value = null;
            m_Actuated = false;
            m_TapsDone = 0;
        }

        /// <summary>The current value of the control driving the action; default when none.</summary>
        public TValue ReadValue<TValue>() where TValue : struct => m_Enabled ? Convert<TValue>(m_Value, this) : default;

        /// <summary>True while the driving control is actuated at or past the press point.</summary>
        public bool IsPressed() => m_Enabled && Magnitude(m_Value) >= InputSettingsDefaults.PressPoint;

        public override string ToString() => actionMap != null ? $"{actionMap.name}/{m_Name}" : m_Name;

        internal static List<InputAction> AllAlive()
        {
            var result = new List<InputAction>();
            lock (s_All)
            {
                for (int i = s_All.Count - 1; i >= 0; i--)
                {
                    if (s_All[i].TryGetTarget(out InputAction a)) result.Add(a);
                    else s_All.RemoveAt(i);
                }
            }
            result.Reverse();
            return result;
        }

        /// <summary>Drops every action created so far from the driver's reach.</summary>
        internal static void ForgetAll()
        {
            lock (s_All)
                s_All.Clear();
        }

        /// <summary>
        /// True when <paramref name="actionName"/> ("Map/Action" or "Action") names this action, or,
        /// given as a control path ("&lt;Keyboard&gt;/w"), is one of its bindings.
        /// </summary>
        internal bool IsNamed(string actionName)
        {
            if (actionName.StartsWith("<", StringComparison.Ordinal))
                return m_Bindings.Exists(b => string.Equals(b.path, actionName, StringComparison.OrdinalIgnoreCase));
            int slash = actionName.LastIndexOf('/');
            if (slash < 0)
                return string.Equals(actionName, m_Name, StringComparison.OrdinalIgnoreCase);
            return actionMap != null
                && string.Equals(actionName.Substring(slash + 1), m_Name, StringComparison.OrdinalIgnoreCase)
                && string.Equals(actionName.Substring(0, slash), actionMap.name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The driving control changes to <paramref name="value"/> (null or zero: released).</summary>
        internal void Actuate(object value)
        {
            if (!m_Enabled)
                return;
            bool wasActuated = m_Actuated;
            bool actuated = value != null && (m_Type == InputActionType.Button
                ? Magnitude(value) >= InputSettingsDefaults.PressPoint
                : Magnitude(value) > 0f);
            object previous = m_Value;
            m_Value = actuated ? value : null;
            m_Actuated = actuated;

            switch (Interaction)
            {
                case TapInteraction tap:
                    if (actuated != wasActuated)
                        RunTap(tap, actuated, previous);
                    return;
                case MultiTapInteraction multiTap:
                    if (actuated != wasActuated)
                        RunMultiTap(multiTap, actuated, previous);
                    return;
            }

            if (m_Type == InputActionType.PassThrough)
            {
                // Performed on every change, never started.
                Raise(performed, InputActionPhase.Performed, value);
                if (!actuated)
                    m_Phase = InputActionPhase.Waiting;
            }
            else if (actuated && !wasActuated)
            {
                m_StartTime = Now;
                Raise(started, InputActionPhase.Started, m_Value);
                Raise(performed, InputActionPhase.Performed, m_Value);
            }
            else if (actuated)
            {
                if (m_Type == InputActionType.Value)
                    Raise(performed, InputActionPhase.Performed, m_Value);
            }
            else if (wasActuated)
            {
                Cancel(null);
            }
        }

        // Tap: started on press; performed on a release within the tap time, otherwise canceled.
        private void RunTap(TapInteraction tap, bool pressed, object previous)
        {
            double now = Now;
            if (pressed)
            {
                m_StartTime = now;
                Raise(started, InputActionPhase.Started, m_Value);
                return;
            }
            if (m_Phase != InputActionPhase.Started)
                return;
            float maxTime = tap.duration > 0f ? tap.duration : InputSettingsDefaults.TapTime;
            if (now - m_StartTime <= maxTime)
            {
                Raise(performed, InputActionPhase.Performed, previous);
                m_Phase = InputActionPhase.Waiting;
            }
            else
            {
                // A held tap is canceled here only when it is finally released. The package's
                // TapInteraction cancels on a timer as soon as the hold passes its duration.
                Cancel(null);
            }
        }

        // MultiTap: started on the first press; each press must be released within the tap time and
        // the next press follow within the tap delay; performed on the last release of tapCount taps.
        private void RunMultiTap(MultiTapInteraction multiTap, bool pressed, object previous)
        {
            double now = Now;
            float tapTime = multiTap.tapTime > 0f ? multiTap.tapTime : InputSettingsDefaults.TapTime;
            float tapDelay = multiTap.tapDelay > 0f ? multiTap.tapDelay : InputSettingsDefaults.MultiTapDelayTime;
            int tapCount = multiTap.tapCount > 0 ? multiTap.tapCount : 2;
            if (pressed)
            {
                // A gap longer than tapDelay is found only at the next press, and a hold longer
                // than tapTime only at its release. The package's MultiTapInteraction cancels on a
                // timer as soon as either runs out.
                if (m_Phase == InputActionPhase.Started && m_TapsDone > 0 && now - m_LastReleaseTime > tapDelay)
                {
                    Cancel(null);
                    m_TapsDone = 0;
                }
                if (m_TapsDone == 0)
                {
                    m_StartTime = now;
                    Raise(started, InputActionPhase.Started, m_Value);
                }
                m_LastPressTime = now;
                return;
            }
            if (m_Phase != InputActionPhase.Started)
                return;
            if (now - m_LastPressTime > tapTime)
            {
                Cancel(null);
                m_TapsDone = 0;
                return;
            }
            m_TapsDone++;
            m_LastReleaseTime = now;
            if (m_TapsDone >= tapCount)
            {
                Raise(performed, InputActionPhase.Performed, previous);
                m_TapsDone = 0;
                m_Phase = InputActionPhase.Waiting;
            }
        }

        private static double Now => Time.unscaledTime;

        private void Raise(Action<CallbackContext> handlers, InputActionPhase phase, object value)
        {
            // A callback that disabled the action ends its run: only the cancel still goes out.
            if (!m_Enabled && phase != InputActionPhase.Canceled)
                return;
            m_Phase = phase;
            handlers?.Invoke(new CallbackContext(this, phase, value, Now, Interaction));
        }

        private void Cancel(object value)
        {
            Raise(canceled, InputActionPhase.Canceled, value);
            if (m_Phase == InputActionPhase.Canceled)
                m_Phase = m_Enabled ? InputActionPhase.Waiting : InputActionPhase.Disabled;
        }

        private IInputInteraction Interaction
        {
            get
            {
                if (!m_InteractionResolved)
                {
                    m_Interaction = CreateInteraction();
                    m_InteractionResolved = true;
                }
                return m_Interaction;
            }
        }

        /// <summary>The action's interaction: its own, else its bindings' first one (Tap and MultiTap run; others are ignored).</summary>
        private IInputInteraction CreateInteraction()
        {
            string spec = m_Interactions;
            if (string.IsNullOrWhiteSpace(spec))
            {
                foreach (var b in m_Bindings)
                {
                    if (!string.IsNullOrWhiteSpace(b.interactions)) { spec = b.interactions; break; }
                }
            }
            if (string.IsNullOrWhiteSpace(spec))
                return null;

            // "MultiTap(tapCount=3,tapTime=0.2)": the first interaction, its parameters in brackets.
            spec = spec.Trim();
            int end = spec.IndexOfAny(new[] { '(', ',', ';' });
            string kind = (end < 0 ? spec : spec.Substring(0, end)).Trim();
            var parameters = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
            if (end >= 0 && spec[end] == '(')
            {
                int close = spec.IndexOf(')', end);
                string inner = close > end ? spec.Substring(end + 1, close - end - 1) : spec.Substring(end + 1);
                foreach (string pair in inner.Split(','))
                {
                    string[] kv = pair.Split('=');
                    if (kv.Length == 2 && float.TryParse(kv[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                        parameters[kv[0].Trim()] = f;
                }
            }

            float Param(string key) => parameters.TryGetValue(key, out float v) ? v : 0f;
            switch (kind.ToLowerInvariant())
            {
                case "tap":
                    return new TapInteraction { duration = Param("duration") };
                case "multitap":
                    return new MultiTapInteraction
                    {
                        tapTime = Param("tapTime"),
                        tapDelay = Param("tapDelay"),
                        tapCount = (int)Param("tapCount"),
                    };
                // Any interaction other than Tap or MultiTap, such as Hold, SlowTap or Press,
                // gives null, so the action runs its default phases. Only the first listed
                // interaction is read. The package runs each interaction listed.
                default:
                    return null;
            }
        }

        internal static float Magnitude(object value) => value switch
        {
            null => 0f,
            bool b => b ? 1f : 0f,
            float f => Math.Abs(f),
            double d => (float)Math.Abs(d),
            int i => Math.Abs(i),
            Vector2 v => v.magnitude,
            Vector3 v => v.magnitude,
            _ => 1f,
        };

        internal static TValue Convert<TValue>(object value, InputAction action) where TValue : struct
        {
            switch (value)
            {
                case null:
                    return default;
                case TValue same:
                    return same;
            }
            object converted = null;
            if (typeof(TValue) == typeof(float))
            {
                converted = value switch
                {
                    bool b => b ? 1f : 0f,
                    double d => (float)d,
                    int i => (float)i,
                    _ => null,
                };
            }
            else if (typeof(TValue) == typeof(bool))
            {
                converted = Magnitude(value) >= InputSettingsDefaults.PressPoint;
            }
            if (converted is TValue result)
                return result;
            throw new InvalidOperationException(
                $"Cannot read value of type '{typeof(TValue).Name}' from a control of type '{value.GetType().Name}' driving action '{action}'");
        }
    }

    /// <summary>The package's default interaction settings.</summary>
    internal static class InputSettingsDefaults
    {
        public const float PressPoint = 0.5f;
        public const float TapTime = 0.2f;
        public const float MultiTapDelayTime = 0.75f;
    }

    public sealed class InputActionMap : IEnumerable<InputAction>
    {
        private readonly string m_Name;
        private readonly List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            m_Name = name ?? string.Empty;
        }

        public string name => m_Name;
        public InputActionAsset asset { get; internal set; }
        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(m_Actions.ToArray());

        public void Enable()
        {
            foreach (InputAction a in m_Actions)
                a.Enable();
        }

        public void Disable()
        {
            foreach (InputAction a in m_Actions)
                a.Disable();
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            // This matches by name only, so an action's id finds nothing here. The package also
            // accepts ids.
            InputAction found = m_Actions.Find(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}' in map '{m_Name}'", nameof(actionNameOrId));
            return found;
        }

        internal void Add(InputAction action)
        {
            action.actionMap = this;
            m_Actions.Add(action);
        }

        public IEnumerator<InputAction> GetEnumerator() => m_Actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();

        public ReadOnlyArray<InputActionMap> actionMaps => new ReadOnlyArray<InputActionMap>(m_Maps.ToArray());

        public void Disable()
        {
            foreach (InputActionMap m in m_Maps)
                m.Disable();
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            // This matches by name only, unlike the package, which also finds a map by its id.
            InputActionMap found = m_Maps.Find(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound)
                throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{name}'", nameof(nameOrId));
            return found;
        }

        /// <summary>Finds "Map/Action", or "Action" in any map.</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = null;
            int slash = actionNameOrId?.IndexOf('/') ?? -1;
            if (slash >= 0)
                found = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            else
            {
                foreach (InputActionMap m in m_Maps)
                {
                    found = m.FindAction(actionNameOrId);
                    if (found != null) break;
                }
            }
            if (found == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}' in '{name}'", nameof(actionNameOrId));
            return found;
        }

        internal void Add(InputActionMap map)
        {
            map.asset = this;
            m_Maps.Add(map);
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            foreach (InputActionMap m in m_Maps)
                foreach (InputAction a in m)
                    yield return a;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Unity's InputActionSetupExtensions: building maps and actions in code.</summary>
    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name);
            asset.Add(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default,
            string binding = null, string interactions = null, string processors = null, string groups = null,
            string expectedControlLayout = null)
        {
            // The groups argument is dropped, so the binding belongs to no control scheme group.
            // In the package, groups tie the binding to control schemes.
            var action = new InputAction(name, type, binding, interactions, processors, expectedControlLayout);
            map.Add(action);
            return action;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        [NonSerialized] private InputAction m_Action;

        public InputAction action => m_Action;

        public void Set(InputAction action)
        {
            m_Action = action;
            name = action?.ToString() ?? string.Empty;
        }

        public static InputActionReference Create(InputAction action)
        {
            if (action == null)
                return null;
            InputActionReference reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }
    }

    public class InputDevice
    {
        public bool enabled { get; internal set; } = true;
    }

    public class Pointer : InputDevice
    {
        public ButtonControl press { get; } = new ButtonControl();
        public Vector2Control position { get; } = new Vector2Control();

        /// <summary>The pointer last used: the stand-in's mouse.</summary>
        public static Pointer current => Mouse.current;
    }

    public class Mouse : Pointer
    {
        private static Mouse s_Current;

        /// <summary>
        /// This is never null here, since a mouse is made on first use. The package gives null when
        /// no mouse is connected.
        /// </summary>
        public static new Mouse current => s_Current ??= new Mouse();
    }

    /// <summary>No touchscreen is attached to the stand-in.</summary>
    public class Touchscreen : Pointer
    {
        public static new Touchscreen current => null;
    }

    /// <summary>No attitude sensor is attached to the stand-in.</summary>
    public class AttitudeSensor : InputDevice
    {
        public static AttitudeSensor current => null;
    }

    public static class InputSystem
    {
        /// <summary>Raised for each input event, before the event is applied to its device's state.</summary>
        public static event Action<InputEventPtr, InputDevice> onEvent;

        public static void EnableDevice(InputDevice device)
        {
            // A null device is ignored here. The package throws ArgumentNullException instead.
            if (device != null)
                device.enabled = true;
        }

        /// <summary>
        /// The event handed to onEvent is an empty InputEventPtr that holds no event data. In the
        /// package, the pointer refers to the event being processed.
        /// </summary>
        internal static void RaiseEvent(InputDevice device) => onEvent?.Invoke(new InputEventPtr(), device);
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        private bool m_IsPressed;
        private int m_PressFrame = -10;
        private bool m_PressIsLastEvent;

        /// <summary>Pressed by the latest input event, which came in this frame (or just before it began).</summary>
        public bool wasPressedThisFrame => m_IsPressed && m_PressIsLastEvent && Time.frameCount - m_PressFrame <= 1;

        internal void Apply(bool pressed)
        {
            m_PressIsLastEvent = pressed && !m_IsPressed;
            if (m_PressIsLastEvent)
                m_PressFrame = Time.frameCount;
            m_IsPressed = pressed;
        }

        internal void OtherEvent() => m_PressIsLastEvent = false;
    }

    public class Vector2Control
    {
        private Vector2 m_Value;

        public Vector2 ReadValue() => m_Value;

        internal void Apply(Vector2 value) => m_Value = value;
    }
}

namespace UnityEngine.InputSystem.Interactions
{
    public class TapInteraction : IInputInteraction
    {
        public float duration;
    }

    public class MultiTapInteraction : IInputInteraction
    {
        public float tapTime;
        public float tapDelay;
        public int tapCount = 2;
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public struct InputEventPtr
    {
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public readonly struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] m_Array;

        public ReadOnlyArray(TValue[] array)
        {
            m_Array = array;
        }

        public int Count => m_Array?.Length ?? 0;
        /// <summary>
        /// An index out of range throws IndexOutOfRangeException here, and a default-constructed
        /// array throws NullReferenceException. The package checks the range and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public TValue this[int index] => m_Array[index];

        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(m_Array ?? Array.Empty<TValue>())).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
