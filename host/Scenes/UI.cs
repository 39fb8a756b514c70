// Host helper: builds UI objects as a scene or prefab file holds them (RectTransform objects with
// the UI components and their fields); buttons get their inspector-set calls as persistent calls.
// Nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host.Scenes
{
    public static class UI
    {
        /// <summary>A UI object under <paramref name="parent"/> (a root when null); inactive when <paramref name="active"/> is false.</summary>
        public static GameObject Node(Transform parent, string name, bool active = true, params Type[] components)
        {
            var types = new List<Type> { typeof(RectTransform) };
            types.AddRange(components);
            var go = new GameObject(name, types.ToArray());
            if (parent != null)
                go.transform.SetParent(parent, false);
            if (!active)
                go.SetActive(false);
            return go;
        }

        public static GameObject Node(GameObject parent, string name, bool active = true, params Type[] components)
            => Node(parent ? parent.transform : null, name, active, components);

        /// <summary>A panel that fades and blocks as a whole.</summary>
        public static CanvasGroup Group(GameObject parent, string name, bool visible = true)
        {
            var group = Node(parent, name, true, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            group.alpha = visible ? 1f : 0f;
            group.interactable = visible;
            group.blocksRaycasts = visible;
            return group;
        }

        public static TMP_Text Text(GameObject parent, string name, string text = "")
        {
            var t = Node(parent, name, true, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            t.text = text;
            t.raycastTarget = false;
            return t;
        }

        public static Image Image(GameObject parent, string name, Sprite sprite = null, bool raycastTarget = false)
        {
            var image = Node(parent, name, true, typeof(Image)).GetComponent<Image>();
            image.sprite = sprite;
            image.raycastTarget = raycastTarget;
            return image;
        }

        /// <summary>An image filled to <paramref name="fill"/> (a bar).</summary>
        public static Image Fill(GameObject parent, string name, float fill = 1f)
        {
            Image image = Image(parent, name);
            image.fillAmount = fill;
            return image;
        }

        /// <summary>A button (Image + Button) with a "Text" label child when <paramref name="label"/> is given.</summary>
        public static Button Button(GameObject parent, string name, string label = null)
        {
            GameObject go = Node(parent, name, true, typeof(Image), typeof(Button));
            if (label != null)
                Text(go, "Text", label);
            return go.GetComponent<Button>();
        }

        /// <summary>A button whose onClick calls <paramref name="method"/> on <paramref name="target"/>, set in the inspector.</summary>
        public static Button Button(GameObject parent, string name, string label, Object target, string method, object argument = null)
        {
            Button button = Button(parent, name, label);
            OnClick(button, target, method, argument);
            return button;
        }

        public static void OnClick(Button button, Object target, string method, object argument = null)
        {
            UIDriver.AddPersistentListener(button.onClick, target, method, argument);
        }

        public static Toggle Toggle(GameObject parent, string name, bool isOn, string label = null)
        {
            GameObject go = Node(parent, name, true, typeof(Image), typeof(Toggle));
            if (label != null)
                Text(go, "Label", label);
            var toggle = go.GetComponent<Toggle>();
            toggle.isOn = isOn;
            return toggle;
        }

        public static Slider Slider(GameObject parent, string name, float min, float max, float value, bool wholeNumbers = false)
        {
            var slider = Node(parent, name, true, typeof(Slider)).GetComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            slider.wholeNumbers = wholeNumbers;
            slider.value = value;
            return slider;
        }

        public static TMP_Dropdown Dropdown(GameObject parent, string name, params string[] options)
        {
            GameObject go = Node(parent, name, true, typeof(Image), typeof(TMP_Dropdown));
            TMP_Text caption = Text(go, "Label");
            var dropdown = go.GetComponent<TMP_Dropdown>();
            var list = new List<TMP_Dropdown.OptionData>();
            foreach (string o in options)
                list.Add(new TMP_Dropdown.OptionData(o));
            dropdown.options = list;
            dropdown.captionText = caption;
            return dropdown;
        }

        /// <summary>
        /// Fills the serialized UI fields of <paramref name="component"/> that are still empty with
        /// new UI objects under <paramref name="under"/>, each named after its field (a text field
        /// gets a text object, an image an image, a panel an inactive object...), the way a scene
        /// holds one UI object per field. Fields set before are left alone; other types are skipped.
        /// </summary>
        public static void AutoFill(Component component, GameObject under, params string[] skip) => AutoFill((object)component, under, skip);

        /// <summary>AutoFill for a [Serializable] group of references held inline by a component.</summary>
        public static void AutoFillGroup(object group, GameObject under) => AutoFill(group, under, Array.Empty<string>());

        private static void AutoFill(object target, GameObject under, string[] skip)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in t.GetFields(flags))
                {
                    bool serialized = f.IsPublic
                        ? !f.IsDefined(typeof(NonSerializedAttribute), false)
                        : f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsInitOnly || Array.IndexOf(skip, f.Name) >= 0)
                        continue;
                    object value = f.GetValue(target);
                    Type type = f.FieldType;
                    if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
                    {
                        // Arrays of UI pieces: fill the empty entries (an array sized in code, e.g. new Image[6]).
                        var array = (Array)value;
                        if (array == null) continue;
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array.GetValue(i) is Object o && o != null) continue;
                            Object element = MakeFor(type.GetElementType(), Nice(f.Name) + " " + (i + 1), under);
                            if (element != null) array.SetValue(element, i);
                        }
                        continue;
                    }
                    if (type.IsClass && !typeof(Object).IsAssignableFrom(type) && type != typeof(string)
                        && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(type)
                        && !typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type))
                    {
                        // A [Serializable] group of references held inline: its own node, filled the same way.
                        if (value == null)
                        {
                            value = Activator.CreateInstance(type, true);
                            f.SetValue(target, value);
                        }
                        AutoFill(value, Node(under, Nice(f.Name)), Array.Empty<string>());
                        continue;
                    }
                    if (value is Object current && current != null)
                        continue;
                    // In a group, "root" is the group's own node.
                    Object made = f.Name == "root" && type == typeof(GameObject) && !(target is Component)
                        ? under
                        : MakeFor(type, Nice(f.Name), under);
                    if (made != null)
                        f.SetValue(target, made);
                }
            }
        }

        private static Object MakeFor(Type type, string name, GameObject under)
        {
            if (type == typeof(TMP_Text) || type == typeof(TextMeshProUGUI)) return Text(under, name);
            if (type == typeof(Image)) return Image(under, name);
            if (type == typeof(RawImage)) return Node(under, name, true, typeof(RawImage)).GetComponent<RawImage>();
            if (type == typeof(Button)) return Button(under, name, name);
            if (type == typeof(Slider)) return Slider(under, name, 0f, 1f, 0f);
            if (type == typeof(Toggle)) return Toggle(under, name, false, name);
            if (type == typeof(TMP_Dropdown)) return Dropdown(under, name);
            if (type == typeof(CanvasGroup)) return Group(under, name);
            if (type == typeof(ScrollRect)) { Scroll(under, name, out ScrollRect s); return s; }
            if (type == typeof(RectTransform)) return Node(under, name).transform;
            if (type == typeof(GameObject) || type == typeof(Transform))
            {
                string lower = name.ToLowerInvariant();
                if (lower.EndsWith("prefab")) return null;
                bool hidden = false;
                foreach (string end in new[] { "panel", "panel root", "popup", "popup root", "overlay" })
                    hidden |= lower.EndsWith(end);
                GameObject go = Node(under, name, !hidden);
                return type == typeof(Transform) ? go.transform : go;
            }
            if (type == typeof(Sprite)) return Host.Content.Art.Sprite(name);
            if (type == typeof(AudioClip)) return Host.Content.Art.Clip(name);
            return null;
        }

        /// <summary>"missileWarningText" → "Missile Warning Text".</summary>
        public static string Nice(string field)
        {
            var sb = new System.Text.StringBuilder();
            string bare = field.StartsWith("m_") ? field.Substring(2) : field.TrimStart('_');
            foreach (char c in bare)
            {
                if (char.IsUpper(c) && sb.Length > 0) sb.Append(' ');
                sb.Append(sb.Length == 0 ? char.ToUpperInvariant(c) : c);
            }
            return sb.ToString();
        }

        /// <summary>A scroll view; returns its "Viewport/Content" object, where the items go.</summary>
        public static GameObject Scroll(GameObject parent, string name, out ScrollRect scrollRect)
        {
            GameObject go = Node(parent, name, true, typeof(Image), typeof(ScrollRect));
            scrollRect = go.GetComponent<ScrollRect>();
            GameObject viewport = Node(go, "Viewport", true, typeof(Image));
            return Node(viewport, "Content");
        }
    }
}
