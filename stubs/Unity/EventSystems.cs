// Stand-in for Unity's engine (UnityEngine.EventSystems), not the real one. There is no screen
// geometry: the pointer is over whatever the stand-in driver (UnityEngine.StandIn.UIDriver) last
// pointed at, and EventSystem.RaycastAll answers from that. Events reach components through
// ExecuteEvents, as in Unity.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    /// <summary>
    /// Unity's interface declares OnBeginDrag(PointerEventData), but this one declares no method,
    /// so no begin-drag callback can be run through ExecuteEvents.
    /// </summary>
    public interface IBeginDragHandler : IEventSystemHandler { }
    /// <summary>
    /// Like IBeginDragHandler, this declares no OnEndDrag, unlike Unity's interface.
    /// </summary>
    public interface IEndDragHandler : IEventSystemHandler { }

    /// <summary>Base of the UI components (Unity's UIBehaviour).</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>True when the component is enabled and its GameObject active in the hierarchy.</summary>
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public int depth;
        public Vector2 screenPosition;
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        /// <summary>The most recently enabled EventSystem (null when none is enabled).</summary>
        public static EventSystem current
        {
            // Unity returns the earliest enabled system that is still enabled, or the one assigned
            // to current; this stub returns the most recently enabled one and has no setter.
            get
            {
                for (int i = s_Systems.Count - 1; i >= 0; i--)
                {
                    if (s_Systems[i] == null) s_Systems.RemoveAt(i);
                    else return s_Systems[i];
                }
                return null;
            }
        }

        protected virtual void OnEnable()
        {
            s_Systems.Remove(this);
            s_Systems.Add(this);
        }

        protected virtual void OnDisable() => s_Systems.Remove(this);

        /// <summary>
        /// Fills <paramref name="raycastResults"/> with what lies under <paramref name="eventData"/>'s
        /// position: the object the driver's pointer is over (when the position is the driver's) and
        /// its ancestors that carry a raycast-target Graphic, nearest first.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GameObject hit = StandIn.UIDriver.HitAt(eventData.position);
            if (hit == null)
                return;

            int depth = 0;
            for (Transform t = hit.transform; t != null; t = t.parent)
            {
                bool isHit = t.gameObject == hit;
                if (!isHit)
                {
                    UI.Graphic g = t.GetComponent<UI.Graphic>();
                    if (g == null || !g.raycastTarget || !g.isActiveAndEnabled)
                        continue;
                }
                // Unity gathers hits from every active raycaster and sorts them; here only the
                // driver's object and its ancestors are listed, distance stays 0, and depth counts
                // up from the nearest object instead of being the graphic's drawing depth.
                raycastResults.Add(new RaycastResult
                {
                    gameObject = t.gameObject,
                    depth = depth++,
                    screenPosition = eventData.position,
                });
            }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (data is T typed)
                return typed;
            throw new System.ArgumentException($"Invalid type: {data?.GetType()} passed to event expecting {typeof(T)}");
        }

        /// <summary>Calls <paramref name="functor"/> on each active and enabled component of <paramref name="target"/> that implements T.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = GetHandlers<T>(target);
            // Unity catches an exception from each handler, logs it and goes on to the next
            // handler; here the exception escapes and the remaining handlers are not called.
            foreach (T handler in handlers)
                functor(handler, eventData);
            return handlers.Count > 0;
        }

        /// <summary>Executes on the first object from <paramref name="root"/> upwards that handles T; returns it (or null).</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null)
                Execute(handler, eventData, callbackFunction);
            return handler;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => GetHandlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null)
                return null;
            for (Transform t = root.transform; t != null; t = t.parent)
            {
                if (CanHandleEvent<T>(t.gameObject))
                    return t.gameObject;
            }
            return null;
        }

        private static List<T> GetHandlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var result = new List<T>();
            if (go == null || !go.activeInHierarchy)
                return result;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is not T handler)
                    continue;
                if (c is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                result.Add(handler);
            }
            return result;
        }
    }
}
