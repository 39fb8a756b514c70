// Stand-in-only driver (not part of Unity): the host and the tests actuate Input System actions by
// name, as a player's device would, and press legacy keys.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace UnityEngine.StandIn
{
    public static class InputDriver
    {
        // Names currently held ("Map/Action" or "Action") and their values, in press order.
        private static readonly List<KeyValuePair<string, object>> s_Held = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Presses (or moves) the control behind every action named <paramref name="action"/>
        /// ("Map/Action", a bare "Action", or a binding's control path such as "&lt;Keyboard&gt;/w", which
        /// reaches every action bound to it): enabled ones run started/performed now, value actions
        /// enabled later pick the value up. <paramref name="value"/> is what ReadValue returns until
        /// Release (null: a button, 1f; else a float, bool, Vector2, Quaternion...). A name that is a
        /// KeyCode (e.g. "Space") also presses that legacy key. Returns how many enabled actions (and
        /// keys) took the press.
        /// </summary>
        public static int Press(string action, object value = null)
        {
            if (string.IsNullOrWhiteSpace(action))
                throw new ArgumentException("An action name is needed", nameof(action));
            action = StickDirection(action, ref value);
            object v = value ?? 1f;
            s_Held.RemoveAll(h => string.Equals(h.Key, action, StringComparison.OrdinalIgnoreCase));
            s_Held.Add(new KeyValuePair<string, object>(action, v));

            int count = 0;
            foreach (InputAction a in Targets(action))
            {
                a.Actuate(v);
                count++;
            }
            if (Enum.TryParse(action, true, out KeyCode key) && key != KeyCode.None)
            {
                PressKey(key);
                count++;
            }
            return count;
        }

        /// <summary>Releases what Press held under this name: enabled actions run canceled. Returns how many took it.</summary>
        public static int Release(string action)
        {
            if (string.IsNullOrWhiteSpace(action))
                throw new ArgumentException("An action name is needed", nameof(action));
            object unused = null;
            action = StickDirection(action, ref unused);
            s_Held.RemoveAll(h => string.Equals(h.Key, action, StringComparison.OrdinalIgnoreCase));

            int count = 0;
            foreach (InputAction a in Targets(action))
            {
                a.Actuate(null);
                count++;
            }
            if (Enum.TryParse(action, true, out KeyCode key) && key != KeyCode.None)
            {
                ReleaseKey(key);
                count++;
            }
            return count;
        }

        /// <summary>Presses and releases <paramref name="count"/> times at once (a Tap interaction performs; MultiTap needs its tap count).</summary>
        public static int Tap(string action, int count = 1)
        {
            int taken = 0;
            for (int i = 0; i < count; i++)
            {
                taken = Math.Max(taken, Press(action));
                Release(action);
            }
            return taken;
        }

        /// <summary>
        /// A stick's direction control ("&lt;Gamepad&gt;/leftStick/up", /down, /left, /right) moves
        /// the stick itself fully that way: the press reaches the actions bound to the stick
        /// ("&lt;Gamepad&gt;/leftStick") with that Vector2 (unless a value is given).
        /// </summary>
        private static string StickDirection(string action, ref object value)
        {
            int slash = action.LastIndexOf('/');
            if (!action.StartsWith("<", StringComparison.Ordinal) || slash < 0)
                return action;
            Vector2 direction;
            switch (action.Substring(slash + 1).ToLowerInvariant())
            {
                case "up": direction = Vector2.up; break;
                case "down": direction = Vector2.down; break;
                case "left": direction = Vector2.left; break;
                case "right": direction = Vector2.right; break;
                default: return action;
            }
            string stick = action.Substring(0, slash);
            if (!stick.EndsWith("Stick", StringComparison.OrdinalIgnoreCase))
                return action;
            value ??= direction;
            return stick;
        }

        public static void PressKey(KeyCode key) => Input.SetKey(key, true);

        public static void ReleaseKey(KeyCode key) => Input.SetKey(key, false);

        /// <summary>
        /// Forgets what is held (no events are raised), the legacy keys, and every action created so
        /// far: later presses reach only actions created after this call.
        /// </summary>
        public static void Reset()
        {
            s_Held.Clear();
            Input.ResetKeys();
            InputAction.ForgetAll();
        }

        // The enabled actions with that name, chosen before any of them runs its callbacks (an
        // action that a callback enables doesn't take this press; one it disables drops out).
        private static IEnumerable<InputAction> Targets(string action)
        {
            List<InputAction> targets = InputAction.AllAlive().FindAll(a => a.enabled && a.IsNamed(action));
            foreach (InputAction a in targets)
            {
                if (a.enabled)
                    yield return a;
            }
        }

        /// <summary>The value held for <paramref name="action"/>, if the driver holds a name for it.</summary>
        internal static bool HeldValue(InputAction action, out object value)
        {
            for (int i = s_Held.Count - 1; i >= 0; i--)
            {
                if (action.IsNamed(s_Held[i].Key))
                {
                    value = s_Held[i].Value;
                    return true;
                }
            }
            value = null;
            return false;
        }
    }
}
