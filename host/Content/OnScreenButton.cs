// Host content: plays the part of the Input System package's on-screen button (a UI object that
// acts as a device control: pointer down presses the control at controlPath, pointer up releases
// it), as a scene places one on a menu button that has no click call of its own (the Home screen's
// Select button drives the PlaneSelection/Select action). It only presses; the game's actions decide.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace Host.Content
{
    public sealed class OnScreenButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>The control this button stands for, e.g. "&lt;Keyboard&gt;/enter".</summary>
        public string controlPath;

        [System.NonSerialized] private bool m_Held;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (string.IsNullOrEmpty(controlPath) || m_Held)
                return;
            m_Held = true;
            InputDriver.Press(controlPath);
        }

        public void OnPointerUp(PointerEventData eventData) => Release();

        private void OnDisable() => Release();

        private void Release()
        {
            if (!m_Held)
                return;
            m_Held = false;
            InputDriver.Release(controlPath);
        }
    }
}
