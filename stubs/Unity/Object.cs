// Stand-in for Unity's engine (UnityEngine.Object and friends), not the real engine.
// Written from Unity's public documentation and from how the project calls it.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public enum FindObjectsSortMode
    {
        None = 0,
        InstanceID = 1,
    }

    public enum FindObjectsInactive
    {
        Exclude = 0,
        Include = 1,
    }

    /// <summary>Identifier of an object; None is the empty id.</summary>
    [Serializable]
    public struct EntityId : IEquatable<EntityId>
    {
        private int m_Value;

        internal EntityId(int value) { m_Value = value; }

        public static EntityId None => default;

        public bool Equals(EntityId other) => m_Value == other.m_Value;
        public override bool Equals(object obj) => obj is EntityId other && Equals(other);
        public override int GetHashCode() => m_Value;
        public override string ToString() => m_Value.ToString();

        public static bool operator ==(EntityId a, EntityId b) => a.m_Value == b.m_Value;
        public static bool operator !=(EntityId a, EntityId b) => a.m_Value != b.m_Value;
    }

    /// <summary>
    /// Base of everything the engine manages. A destroyed object compares equal to null and
    /// converts to false, as in Unity.
    /// </summary>
    public class Object
    {
        private static int s_NextInstanceId;

        [NonSerialized] private int m_InstanceId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal bool m_DestroyPending;
        [NonSerialized] internal string m_Name = "";
        [NonSerialized] private HideFlags m_HideFlags;

        public Object()
        {
            m_InstanceId = ++s_NextInstanceId;
        }

        internal static bool IsNativeAlive(Object o) => (object)o != null && !o.m_Destroyed;

        public string name
        {
            get => GetNameInternal();
            set => SetNameInternal(value);
        }

        /// <summary>
        /// These base accessors do not check m_Destroyed, so a destroyed object still returns and
        /// accepts a name here; Unity throws MissingReferenceException when name is used on a
        /// destroyed object.
        /// </summary>
        internal virtual string GetNameInternal() => m_Name;
        internal virtual void SetNameInternal(string value) => m_Name = value ?? "";

        public HideFlags hideFlags
        {
            get => m_HideFlags;
            set => m_HideFlags = value;
        }

        public int GetInstanceID() => m_InstanceId;

        public EntityId GetEntityId() => new EntityId(m_InstanceId);

        public override int GetHashCode() => m_InstanceId;

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            if (other == null) return !IsNativeAlive(this);
            return false;
        }

        public override string ToString()
        {
            if (!IsNativeAlive(this)) return "null";
            return name + " (" + GetType().FullName + ")";
        }

        public static implicit operator bool(Object exists) => IsNativeAlive(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !IsNativeAlive(x);
            bool yNull = !IsNativeAlive(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        // ---- Instantiate -------------------------------------------------------------

        public static T Instantiate<T>(T original) where T : Object
            => (T)Cloner.Instantiate(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)Cloner.Instantiate(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Instantiate(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Instantiate(original, parent, true, position, rotation);

        // ---- Destroy -----------------------------------------------------------------

        /// <summary>Destroys the object at the end of the frame (or after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNativeAlive(obj)) return;
            Lifecycle.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// allowDestroyingAssets is never read, so an asset is destroyed like any other object;
        /// Unity refuses to destroy an asset and logs an error unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (!IsNativeAlive(obj)) return;
            Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsNativeAlive(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SceneManager.MoveToDontDestroyOnLoad(go);
        }

        // ---- Find --------------------------------------------------------------------

        public static T FindAnyObjectByType<T>() where T : Object => FindFirst<T>(false);
        public static T FindAnyObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object
            => FindFirst<T>(findObjectsInactive == FindObjectsInactive.Include);

        public static T[] FindObjectsByType<T>() where T : Object
            => FindAll<T>(false, FindObjectsSortMode.None);
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
            => FindAll<T>(false, sortMode);
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
            => FindAll<T>(findObjectsInactive == FindObjectsInactive.Include, sortMode);

        private static T FindFirst<T>(bool includeInactive) where T : Object
            => (T)FindFirst(typeof(T), includeInactive);

        private static Object FindFirst(Type type, bool includeInactive)
        {
            Object found = null;
            Lifecycle.VisitSceneObjects(type, includeInactive, o => { found = o; return false; });
            return found;
        }

        private static T[] FindAll<T>(bool includeInactive, FindObjectsSortMode sortMode) where T : Object
        {
            var list = new List<T>();
            Lifecycle.VisitSceneObjects(typeof(T), includeInactive, o => { list.Add((T)o); return true; });
            if (sortMode == FindObjectsSortMode.InstanceID)
                list.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
            return list.ToArray();
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Which fields Unity would serialize, and the defaults its serializer gives them: serialized
    /// arrays, lists, strings and [Serializable] classes that are null start empty.
    /// </summary>
    internal static class Serializer
    {
        private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance
            | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, System.Reflection.FieldInfo[]> s_Serialized = new Dictionary<Type, System.Reflection.FieldInfo[]>();
        private static readonly Dictionary<Type, System.Reflection.FieldInfo[]> s_Engine = new Dictionary<Type, System.Reflection.FieldInfo[]>();
        private static readonly System.Reflection.Assembly s_EngineAssembly = typeof(Object).Assembly;

        internal static bool IsEngineType(Type t) => t.Assembly == s_EngineAssembly;

        private static bool IsBase(Type t) =>
            t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        private static bool HasAttribute(System.Reflection.FieldInfo f, string name)
        {
            foreach (var a in f.CustomAttributes)
                if (a.AttributeType.Name == name) return true;
            return false;
        }

        internal static bool IsSerializeReference(System.Reflection.FieldInfo f) => HasAttribute(f, "SerializeReference");

        /// <summary>Fields Unity serializes on a script or [Serializable] type: public or [SerializeField], not [NonSerialized].</summary>
        internal static System.Reflection.FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Serialized)
            {
                if (s_Serialized.TryGetValue(type, out var fields)) return fields;
                var list = new List<System.Reflection.FieldInfo>();
                for (var t = type; !IsBase(t); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Flags))
                    {
                        if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) continue;
                        bool byRef = IsSerializeReference(f);
                        if (!f.IsPublic && !byRef && !HasAttribute(f, "SerializeField")) continue;
                        if (!byRef && !IsSerializable(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                fields = list.ToArray();
                s_Serialized[type] = fields;
                return fields;
            }
        }

        /// <summary>Fields copied on engine types (declared below Component/Behaviour): all but [NonSerialized] and delegates.</summary>
        internal static System.Reflection.FieldInfo[] EngineFields(Type type)
        {
            lock (s_Engine)
            {
                if (s_Engine.TryGetValue(type, out var fields)) return fields;
                var list = new List<System.Reflection.FieldInfo>();
                for (var t = type; !IsBase(t); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Flags))
                    {
                        if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) continue;
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                fields = list.ToArray();
                s_Engine[type] = fields;
                return fields;
            }
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Whether Unity's serializer keeps values of this type.</summary>
        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) return false;
            if (t.IsAbstract || t.ContainsGenericParameters) return false;
            if (IsEngineType(t)) return true;
            return t.IsSerializable;
        }

        private static bool IsElement(Type t) => !t.IsArray && !IsList(t) && IsSerializable(t);

        /// <summary>Gives null serialized collections, strings and [Serializable] objects their serializer defaults.</summary>
        internal static void InitializeDefaults(Object target)
        {
            if (target is MonoBehaviour || target is ScriptableObject)
                InitializeFields(target, 0);
        }

        private static void InitializeFields(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.FieldType.IsValueType || IsSerializeReference(f)) continue;
                var value = f.GetValue(target);
                if (value != null)
                {
                    if (IsPlainSerializableClass(f.FieldType) && !IsEngineType(value.GetType())) InitializeFields(value, depth + 1);
                    continue;
                }
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsPlainSerializableClass(t) && depth < 7 && HasDefaultConstructor(t))
                {
                    var created = Create(t);
                    if (created == null) continue;
                    if (!IsEngineType(t)) InitializeFields(created, depth + 1);
                    f.SetValue(target, created);
                }
            }
        }

        internal static bool IsPlainSerializableClass(Type t)
            => t.IsClass && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !IsList(t) && t != typeof(string) && IsSerializable(t);

        private static bool HasDefaultConstructor(Type t)
            => t.GetConstructor(Flags & ~System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null;

        internal static object Create(Type t)
        {
            try
            {
                if (t.IsValueType || HasDefaultConstructor(t))
                    return Activator.CreateInstance(t, true);
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>Instantiate: copies a hierarchy (or a ScriptableObject/asset) and remaps references inside it.</summary>
    internal static class Cloner
    {
        private sealed class RefComparer : IEqualityComparer<object>
        {
            public static readonly RefComparer Instance = new RefComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace,
            Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsNativeAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");

            if (original is GameObject || original is Component)
            {
                var srcGo = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<object, object>(RefComparer.Instance);
                Lifecycle.BeginDefer();
                try
                {
                    var pairs = new List<(Component src, Component dst)>();
                    var clone = CloneTree(srcGo, map, pairs);
                    clone.m_Name = srcGo.m_Name + "(Clone)";
                    foreach (var (src, dst) in pairs) CopyComponent(src, dst, map);
                    Place(srcGo.m_Transform, clone.m_Transform, parent, worldSpace, position, rotation);
                    foreach (var (_, dst) in pairs) Lifecycle.ComponentAdded(dst);
                    return (Object)map[original];
                }
                finally
                {
                    Lifecycle.EndDefer();
                }
            }

            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Serializer.Create(so.GetType());
                var map = new Dictionary<object, object>(RefComparer.Instance) { [so] = copy };
                CopySerialized(so, copy, map, 0);
                copy.m_Name = so.m_Name + "(Clone)";
                Lifecycle.ScriptableObjectCreated(copy);
                return copy;
            }

            {
                var copy = (Object)Serializer.Create(original.GetType());
                var map = new Dictionary<object, object>(RefComparer.Instance) { [original] = copy };
                CopyEngine(original, copy, map, 0);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject go = src.m_Transform is RectTransform
                ? new GameObject(src.m_Name, typeof(RectTransform))
                : new GameObject(src.m_Name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Layer = src.m_Layer;
            go.m_Tag = src.m_Tag;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            var st = src.m_Transform;
            var dt = go.m_Transform;
            map[st] = dt;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform srt && dt is RectTransform drt) CopyEngine(srt, drt, map, 0, typeof(RectTransform));

            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }

            foreach (var child in st.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                var childClone = CloneTree(child.m_GameObject, map, pairs);
                SceneManager.RemoveRoot(childClone);
                childClone.m_Transform.m_Parent = dt;
                dt.m_Children.Add(childClone.m_Transform);
            }
            return go;
        }

        private static void Place(Transform src, Transform clone, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (position.HasValue)
            {
                if (parent != null) clone.SetParent(parent, false);
                clone.position = position.Value;
                clone.rotation = rotation ?? Quaternion.identity;
                return;
            }
            if (parent != null)
            {
                if (worldSpace)
                {
                    clone.m_LocalPosition = src.position;
                    clone.m_LocalRotation = src.rotation;
                    clone.m_LocalScale = src.lossyScale;
                    clone.SetParent(parent, true);
                }
                else
                {
                    clone.SetParent(parent, false);
                }
                return;
            }
            clone.m_LocalPosition = src.position;
            clone.m_LocalRotation = src.rotation;
        }

        private static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            dst.hideFlags = src.hideFlags;
            if (src is MonoBehaviour) CopySerialized(src, dst, map, 0);
            else CopyEngine(src, dst, map, 0);
        }

        private static void CopySerialized(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Serializer.SerializedFields(src.GetType()))
            {
                var value = f.GetValue(src);
                f.SetValue(dst, CopyValue(value, map, depth, Serializer.IsSerializeReference(f)));
            }
        }

        private static void CopyEngine(object src, object dst, Dictionary<object, object> map, int depth, Type only = null)
        {
            foreach (var f in Serializer.EngineFields(src.GetType()))
            {
                if (only != null && f.DeclaringType != only) continue;
                var value = f.GetValue(src);
                if (f.IsInitOnly)
                {
                    // readonly collections made by the constructor: copy their contents
                    if (value is System.Collections.IList from && f.GetValue(dst) is System.Collections.IList to && !to.IsFixedSize && !ReferenceEquals(from, to))
                    {
                        to.Clear();
                        foreach (var item in from) to.Add(CopyValue(item, map, depth + 1, false));
                    }
                    continue;
                }
                f.SetValue(dst, CopyValue(value, map, depth, false));
            }
        }

        /// <summary>Copies a field value: references into the clone remapped, collections and plain data deep-copied.</summary>
        private static object CopyValue(object value, Dictionary<object, object> map, int depth, bool byReference)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array arr:
                {
                    var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, byReference), i);
                    return copy;
                }
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (Serializer.IsList(type))
            {
                var from = (System.Collections.IList)value;
                var to = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in from) to.Add(CopyValue(item, map, depth + 1, byReference));
                return to;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var from = (System.Collections.IDictionary)value;
                var to = (System.Collections.IDictionary)Activator.CreateInstance(type);
                foreach (System.Collections.DictionaryEntry e in from) to[e.Key] = CopyValue(e.Value, map, depth + 1, byReference);
                return to;
            }
            if (depth > 10) return type.IsValueType ? value : null;
            bool engine = Serializer.IsEngineType(type);
            if (!type.IsValueType && !byReference && !engine && !type.IsSerializable) return value;
            if (type.IsValueType && engine) return value;
            if (!type.IsValueType && map.TryGetValue(value, out var already)) return already;
            var clone = Serializer.Create(type);
            if (clone == null) return value;
            // The map is filled for plain [Serializable] objects as well as [SerializeReference]
            // ones. So one such object reached from two fields is copied once, and both fields in
            // the clone share that copy. Unity serializes plain classes inline unless the field is
            // [SerializeReference], so in Unity each field gets its own copy.
            if (!type.IsValueType) map[value] = clone;
            if (engine) CopyEngine(value, clone, map, depth + 1);
            else CopySerialized(value, clone, map, depth + 1);
            return clone;
        }
    }
}
