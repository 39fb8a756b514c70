// Stand-in for Unity's engine (legacy UnityEngine.Input), not the real one: keys are pressed and
// released by the stand-in driver (UnityEngine.StandIn.InputDriver.PressKey/ReleaseKey).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
    }

    public static class Input
    {
        private sealed class KeyState
        {
            public bool down;
            public bool pressPending; // pressed and not yet seen by a frame
            public int downFrame = -1; // the frame that saw the press
        }

        private static readonly Dictionary<KeyCode, KeyState> s_Keys = new Dictionary<KeyCode, KeyState>();

        /// <summary>
        /// True during the first frame that asks after the key went down (a press and release made
        /// between two frames still counts once).
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            if (!s_Keys.TryGetValue(key, out KeyState s))
                return false;
            if (s.pressPending)
            {
                s.pressPending = false;
                s.downFrame = Time.frameCount;
            }
            return s.downFrame == Time.frameCount;
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (!s_Keys.TryGetValue(key, out KeyState s))
                s_Keys[key] = s = new KeyState();
            if (down && !s.down)
            {
                s.pressPending = true;
                s.downFrame = -1;
            }
            s.down = down;
        }

        internal static void ResetKeys() => s_Keys.Clear();
    }
}
