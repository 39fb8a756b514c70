// Stand-in for Unity's engine (UnityEngine.GameObject), not the real engine.
// Written from Unity's public documentation and from how the project calls it.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5,
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal int m_Layer;
        [NonSerialized] internal string m_Tag = "Untagged";
        // Scene of a root object (children use their root's); asset (prefab) roots have none.
        [NonSerialized] internal SceneManager.SceneData m_Scene;
        [NonSerialized] internal bool m_IsAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            m_Name = name ?? "";
            bool rect = false;
            if (components != null)
                foreach (var t in components)
                    if (t == typeof(RectTransform)) rect = true;
            var tr = rect ? new RectTransform() : new Transform();
            tr.m_GameObject = this;
            m_Transform = tr;
            m_Components.Add(tr);
            Lifecycle.RegisterNewRoot(this);
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t))
                        AddComponent(t);
        }

        public Transform transform => m_Transform;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    var go = t.m_GameObject;
                    if (!go.m_ActiveSelf) return false;
                    if (t.m_Parent == null) return !go.m_IsAsset;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // On a destroyed object this returns silently, whereas Unity throws a
            // MissingReferenceException.
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) Lifecycle.HierarchyActiveChanged(this, now);
        }

        public int layer
        {
            get => m_Layer;
            // Any value is stored here; Unity accepts only layers 0 to 31 and reports an error for
            // others.
            set => m_Layer = value;
        }

        public string tag
        {
            get => m_Tag;
            // Any non-empty string is accepted here; Unity throws when the tag is not defined in
            // the Tag Manager.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        /// <summary>
        /// Compares strings only; Unity also logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        public Scene scene
        {
            get
            {
                var root = m_Transform.root.m_GameObject;
                return root.m_IsAsset || root.m_Scene == null ? default : new Scene(root.m_Scene);
            }
        }

        internal GameObject RootObject => m_Transform.root.m_GameObject;

        // ---- components --------------------------------------------------------------

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        [NonSerialized] private List<Type> m_Adding;

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) throw new InvalidOperationException("The GameObject has been destroyed.");
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent requires a Component type: " + componentType);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                    ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            // DisallowMultipleComponent is not checked here, so a second copy of such a component
            // is added; Unity refuses it.
            if (componentType.IsAbstract)
                throw new ArgumentException("Cannot add an abstract component: " + componentType);

            // Components that require each other: the one being added counts as present.
            (m_Adding ??= new List<Type>()).Add(componentType);
            try
            {
                foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    {
                        if (t == null || t.IsAbstract || GetComponent(t) != null || m_Adding.Exists(t.IsAssignableFrom)) continue;
                        AddComponent(t);
                    }
                }
            }
            finally
            {
                m_Adding.Remove(componentType);
            }

            var c = (Component)Activator.CreateInstance(componentType, true);
            Serializer.InitializeDefaults(c);
            c.m_GameObject = this;
            m_Components.Add(c);
            Lifecycle.ComponentAdded(c);
            return c;
        }

        internal void ReplaceTransform(Transform replacement)
        {
            var old = m_Transform;
            replacement.m_GameObject = this;
            old.MoveStateTo(replacement);
            int i = m_Components.IndexOf(old);
            m_Components[i] = replacement;
            m_Transform = replacement;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && o == null);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed) results.Add(t);
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
            => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        /// <summary>
        /// Active for GetComponent(s)InChildren: active in the hierarchy, or, for a prefab asset
        /// (never in a scene), active along its own parent chain, so a prefab answers for its children.
        /// </summary>
        private bool ActiveForQueries
        {
            get
            {
                if (activeInHierarchy) return true;
                if (m_Destroyed || !RootObject.m_IsAsset) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !ActiveForQueries) return null;
            var own = GetComponent(type);
            if (own != null) return own;
            foreach (var child in m_Transform.m_Children)
            {
                var go = child.m_GameObject;
                if (!includeInactive && !go.m_ActiveSelf) continue;
                var found = go.GetComponentInChildren(type, includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, results);
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !go.ActiveForQueries) return;
            foreach (var c in go.m_Components)
                if (c is T t && !c.m_Destroyed) results.Add(t);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                CollectInChildren(child.m_GameObject, includeInactive, results);
        }

        public T GetComponentInParent<T>(bool includeInactive)
            => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                var go = t.m_GameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        // ---- messages ----------------------------------------------------------------

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.Send(this, methodName, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        private static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            if (!go.activeInHierarchy) return false;
            bool received = Messages.Send(go, methodName, parameter, parameter != null);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                received |= Broadcast(child.m_GameObject, methodName, parameter);
            return received;
        }

        // ---- find / create -----------------------------------------------------------

        /// <summary>Finds an active GameObject by name, or by hierarchy path with '/'.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            GameObject found = null;
            if (name.IndexOf('/') >= 0)
            {
                bool rooted = name[0] == '/';
                string path = rooted ? name.Substring(1) : name;
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                Lifecycle.VisitGameObjects(false, go =>
                {
                    if (rooted && go.m_Transform.m_Parent != null) return true;
                    if (go.m_Name != first) return true;
                    var t = rest == null ? go.m_Transform : go.m_Transform.Find(rest);
                    if (t != null && t.m_GameObject.activeInHierarchy) { found = t.m_GameObject; return false; }
                    return true;
                });
                return found;
            }
            Lifecycle.VisitGameObjects(false, go =>
            {
                if (go.m_Name == name) { found = go; return false; }
                return true;
            });
            return found;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // No mesh for the shape, no default material and no collider fitting is set up here,
            // unlike Unity, which fills the MeshFilter with the built-in mesh and gives the
            // renderer the default material.
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                default: go.AddComponent<MeshCollider>(); break;
            }
            return go;
        }
    }
}
