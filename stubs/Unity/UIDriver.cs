// Stand-in-only driver (not part of Unity): the host and the tests point, click and set values on
// UI objects by name, the way a player's mouse would, and list the UI that is showing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class UIDriver
    {
        private static GameObject s_Hover;      // what the pointer is over
        private static Vector2 s_HoverPosition; // where the pointer is
        private static GameObject s_Press;      // what took the last pointer down

        /// <summary>
        /// Finds the active GameObject named <paramref name="objectName"/>: a name, or a path's tail
        /// ("Panel/Apply"), optionally followed by "[n]" for the n-th match (0-based) in hierarchy
        /// order. Returns null when there is none.
        /// </summary>
        public static GameObject Find(string objectName)
        {
            List<GameObject> matches = FindAll(objectName, out int index);
            return index < matches.Count ? matches[index] : null;
        }

        /// <summary>
        /// Clicks the named object as a mouse would (move over it, press, release): its Button
        /// raises onClick, its Toggle flips, or the nearest IPointerClickHandler above it is called.
        /// Nothing happens when the object is missing or a CanvasGroup above blocks raycasts.
        /// Returns true when a click handler took the click.
        /// </summary>
        public static bool Click(string objectName)
        {
            GameObject go = Reachable(objectName);
            if (go == null)
                return false;

            PointerEventData data = MoveTo(go, out _);
            Down(go, data);
            return Up(go, data);
        }

        /// <summary>
        /// Sets the value of the named object's control as a player would (events fire): Slider and
        /// Scrollbar take a number, Toggle a bool, TMP_Dropdown an index, ScrollRect a number
        /// (horizontal position) or a Vector2. Returns false when there is no such control, or it is
        /// not interactable.
        /// </summary>
        public static bool SetValue(string objectName, object value)
        {
            GameObject go = Reachable(objectName);
            if (go == null)
                return false;

            if (go.GetComponent<Slider>() is Slider slider && slider.IsActive() && slider.IsInteractable())
                slider.value = Convert.ToSingle(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<Toggle>() is Toggle toggle && toggle.IsActive() && toggle.IsInteractable())
                toggle.isOn = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown && dropdown.IsActive() && dropdown.IsInteractable())
                dropdown.value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<Scrollbar>() is Scrollbar scrollbar && scrollbar.IsActive() && scrollbar.IsInteractable())
                scrollbar.value = Convert.ToSingle(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<ScrollRect>() is ScrollRect scrollRect && scrollRect.IsActive())
            {
                if (value is Vector2 v) scrollRect.normalizedPosition = v;
                else scrollRect.horizontalNormalizedPosition = Convert.ToSingle(value, CultureInfo.InvariantCulture);
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Adds a call saved with the event, as a scene or prefab sets it up in Unity's inspector:
        /// <paramref name="methodName"/> on <paramref name="target"/>, with the event's arguments or
        /// with <paramref name="argument"/> (an Object, string, float, int or bool). Such calls are
        /// copied by Instantiate and then point at the clone's objects.
        /// </summary>
        public static void AddPersistentListener(UnityEventBase unityEvent, Object target, string methodName, object argument = null)
        {
            if (unityEvent == null) throw new ArgumentNullException(nameof(unityEvent));
            if (target == null) throw new ArgumentNullException(nameof(target));
            var call = new PersistentCall { target = target, methodName = methodName };
            switch (argument)
            {
                case null: break;
                case Object o: call.objectArgument = o; call.argumentKind = 1; break;
                case string s: call.stringArgument = s; call.argumentKind = 2; break;
                case float f: call.floatArgument = f; call.argumentKind = 3; break;
                case int i: call.intArgument = i; call.argumentKind = 4; break;
                case bool b: call.boolArgument = b; call.argumentKind = 5; break;
                default: throw new ArgumentException($"A persistent call can't keep a {argument.GetType().Name}", nameof(argument));
            }
            unityEvent.AddPersistentCall(call);
        }

        /// <summary>
        /// One line per active UI element, in hierarchy order: its path and what it shows (text,
        /// image fill, slider/scrollbar value, toggle state, dropdown choice, button state), marked
        /// "(hidden)" when a CanvasGroup above has faded it out.
        /// </summary>
        public static List<string> Dump()
        {
            var lines = new List<string>();
            foreach (Transform t in ActiveInOrder())
            {
                GameObject go = t.gameObject;
                var parts = new List<string>();
                if (go.GetComponent<TMP_Text>() is TMP_Text text && text.isActiveAndEnabled)
                    parts.Add($"text=\"{text.text.Replace("\n", "\\n")}\"");
                if (go.GetComponent<Image>() is Image image && image.isActiveAndEnabled && image.fillAmount < 1f)
                    parts.Add(F("fill", image.fillAmount));
                if (go.GetComponent<Slider>() is Slider slider && slider.isActiveAndEnabled)
                    parts.Add(F("value", slider.value));
                if (go.GetComponent<Scrollbar>() is Scrollbar scrollbar && scrollbar.isActiveAndEnabled)
                    parts.Add(F("value", scrollbar.value));
                if (go.GetComponent<Toggle>() is Toggle toggle && toggle.isActiveAndEnabled)
                    parts.Add($"isOn={toggle.isOn}");
                if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown && dropdown.isActiveAndEnabled)
                    parts.Add(dropdown.value < dropdown.options.Count
                        ? $"value={dropdown.value} \"{dropdown.options[dropdown.value].text}\""
                        : $"value={dropdown.value}");
                if (go.GetComponent<Button>() is Button button && button.isActiveAndEnabled)
                    parts.Add(button.IsInteractable() ? "button" : "button(not interactable)");
                if (parts.Count == 0)
                    continue;
                if (!CanvasGroup.AllowAll(go, g => g.alpha > 0f))
                    parts.Add("(hidden)");
                lines.Add(PathOf(t) + ": " + string.Join(" ", parts));
            }
            return lines;
        }

        /// <summary>Forgets where the pointer is and what it pressed.</summary>
        public static void Reset()
        {
            s_Hover = null;
            s_Press = null;
            s_HoverPosition = default;
            Mouse.current.press.Apply(false);
            Mouse.current.press.OtherEvent();
            Mouse.current.position.Apply(Vector2.zero);
        }

        /// <summary>What lies under <paramref name="position"/>: the hovered object when that is where the pointer is.</summary>
        internal static GameObject HitAt(Vector2 position)
        {
            if (s_Hover == null || !s_Hover.activeInHierarchy)
                return null;
            return (position - s_HoverPosition).sqrMagnitude < 0.0001f ? s_Hover : null;
        }

        private static string F(string label, float value) => label + "=" + value.ToString("0.###", CultureInfo.InvariantCulture);

        private static GameObject Reachable(string objectName)
        {
            GameObject go = Find(objectName);
            if (go == null || !CanvasGroup.AllowAll(go, g => g.blocksRaycasts))
                return null;
            return go;
        }

        private static PointerEventData NewData(GameObject go) => new PointerEventData(EventSystem.current)
        {
            position = s_HoverPosition,
            button = PointerEventData.InputButton.Left,
            pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = s_HoverPosition },
        };

        // The mouse moves over go: exit for what it leaves, enter for what it reaches.
        private static PointerEventData MoveTo(GameObject go, out bool entered)
        {
            entered = false;
            Vector2 position = go.transform.position;
            Mouse mouse = Mouse.current;
            InputSystem.InputSystem.RaiseEvent(mouse);
            mouse.press.OtherEvent();
            mouse.position.Apply(position);

            GameObject previous = s_Hover;
            Vector2 previousPosition = s_HoverPosition;
            s_Hover = go;
            s_HoverPosition = position;
            PointerEventData data = NewData(go);
            data.delta = position - previousPosition;
            if (previous != go)
            {
                GameObject common = CommonAncestor(previous, go);
                if (previous != null)
                    ExecuteUpTo(previous, common, data, ExecuteEvents.pointerExitHandler);
                entered = ExecuteUpTo(go, common, data, ExecuteEvents.pointerEnterHandler);
            }
            return data;
        }

        private static GameObject Down(GameObject go, PointerEventData data)
        {
            Mouse mouse = Mouse.current;
            InputSystem.InputSystem.RaiseEvent(mouse);
            mouse.press.Apply(true);

            data.pressPosition = data.position;
            data.clickCount = 1;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            s_Press = pressed;
            return pressed;
        }

        private static bool Up(GameObject go, PointerEventData data)
        {
            Mouse mouse = Mouse.current;
            mouse.press.OtherEvent(); // the release comes in an input update of its own
            InputSystem.InputSystem.RaiseEvent(mouse);
            mouse.press.Apply(false);

            GameObject pressed = s_Press;
            s_Press = null;
            data.clickCount = 1;
            if (pressed != null)
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (pressed == null || pressed != clickHandler)
                return false;
            return ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
        }

        // Executes on from and each parent up to (not including) stop.
        private static bool ExecuteUpTo<T>(GameObject from, GameObject stop, BaseEventData data, ExecuteEvents.EventFunction<T> f)
            where T : IEventSystemHandler
        {
            bool any = false;
            for (Transform t = from != null ? from.transform : null; t != null; t = t.parent)
            {
                if (stop != null && t.gameObject == stop)
                    break;
                any |= ExecuteEvents.Execute(t.gameObject, data, f);
            }
            return any;
        }

        private static GameObject CommonAncestor(GameObject a, GameObject b)
        {
            if (a == null || b == null)
                return null;
            for (Transform t = a.transform; t != null; t = t.parent)
            {
                for (Transform u = b.transform; u != null; u = u.parent)
                {
                    if (t == u)
                        return t.gameObject;
                }
            }
            return null;
        }

        private static List<GameObject> FindAll(string objectName, out int index)
        {
            index = 0;
            string name = objectName?.Trim() ?? string.Empty;
            if (name.EndsWith("]", StringComparison.Ordinal))
            {
                int open = name.LastIndexOf('[');
                if (open > 0 && int.TryParse(name.Substring(open + 1, name.Length - open - 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
                {
                    index = n;
                    name = name.Substring(0, open);
                }
            }
            string[] tail = name.Split('/');

            var result = new List<GameObject>();
            foreach (Transform t in ActiveInOrder())
            {
                if (EndsWithPath(t, tail))
                    result.Add(t.gameObject);
            }
            return result;
        }

        private static bool EndsWithPath(Transform t, string[] tail)
        {
            for (int i = tail.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.gameObject.name != tail[i])
                    return false;
            }
            return true;
        }

        // Every active object, roots in the order the engine lists them, children in sibling order.
        private static List<Transform> ActiveInOrder()
        {
            var roots = new List<Transform>();
            foreach (Transform t in Object.FindObjectsByType<Transform>(FindObjectsSortMode.InstanceID))
            {
                if (t.parent == null && t.gameObject.activeInHierarchy)
                    roots.Add(t);
            }
            var result = new List<Transform>();
            foreach (Transform root in roots)
                AddActive(root, result);
            return result;
        }

        private static void AddActive(Transform t, List<Transform> result)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            result.Add(t);
            for (int i = 0; i < t.childCount; i++)
                AddActive(t.GetChild(i), result);
        }

        private static string PathOf(Transform t)
        {
            var sb = new StringBuilder(t.gameObject.name);
            for (Transform p = t.parent; p != null; p = p.parent)
                sb.Insert(0, p.gameObject.name + "/");
            return sb.ToString();
        }
    }
}
