// Stand-in for Unity's engine (Component, Behaviour, MonoBehaviour, coroutines and yield
// instructions), not the real engine. Written from Unity's public documentation and from how
// the project calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject?.m_Transform;

        internal override string GetNameInternal() => m_GameObject != null ? m_GameObject.name : m_Name;

        internal override void SetNameInternal(string value)
        {
            if (m_GameObject != null) m_GameObject.name = value;
            else m_Name = value ?? "";
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => m_GameObject.GetComponentsInChildren(includeInactive, result);

        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle bookkeeping (never serialized, never copied).
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_EnabledCalled;   // OnEnable ran and OnDisable has not
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_StartQueued;
        [NonSerialized] internal bool m_WakeQueued;
        [NonSerialized] internal bool m_Registered;
        [NonSerialized] internal long m_Sequence;
        [NonSerialized] internal Messages.Callbacks m_Callbacks;

        // ---- coroutines --------------------------------------------------------------

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        // ---- invoke ------------------------------------------------------------------

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);

        public void CancelInvoke() => Invokes.Cancel(this, null);
    }

    // ---- yield instructions ------------------------------------------------------------

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal Coroutines.WaitKind m_Wait;
        internal int m_WaitFrame;
        internal Func<bool> m_Until;
        internal Coroutine m_WaitingOn;
        internal List<Coroutine> m_Waiters;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitUntilTime = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait) m_WaitUntilTime = -1f;
                return wait;
            }
        }

        public override void Reset() { m_WaitUntilTime = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    // ---- attributes owned here -----------------------------------------------------------

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order) { this.order = order; }
        public int order { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3;
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>Finds and calls script messages by name (private methods included), as Unity does.</summary>
    internal static class Messages
    {
        internal sealed class Callbacks
        {
            public System.Reflection.MethodInfo awake, start, onEnable, onDisable, onDestroy;
            public System.Reflection.MethodInfo updateMethod, fixedUpdateMethod, lateUpdateMethod;
            public Action update, fixedUpdate, lateUpdate;

            private static readonly Dictionary<Type, Callbacks> s_ByType = new Dictionary<Type, Callbacks>();

            internal static Callbacks ForType(Type type)
            {
                lock (s_ByType)
                {
                    if (s_ByType.TryGetValue(type, out var cb)) return cb;
                    cb = new Callbacks
                    {
                        awake = FindMethod(type, "Awake", 0),
                        start = FindMethod(type, "Start", 0),
                        onEnable = FindMethod(type, "OnEnable", 0),
                        onDisable = FindMethod(type, "OnDisable", 0),
                        onDestroy = FindMethod(type, "OnDestroy", 0),
                        updateMethod = FindMethod(type, "Update", 0),
                        fixedUpdateMethod = FindMethod(type, "FixedUpdate", 0),
                        lateUpdateMethod = FindMethod(type, "LateUpdate", 0),
                    };
                    s_ByType[type] = cb;
                    return cb;
                }
            }

            /// <summary>The type's callbacks with the per-frame ones bound to this script.</summary>
            internal static Callbacks For(MonoBehaviour mb)
            {
                var t = ForType(mb.GetType());
                return new Callbacks
                {
                    awake = t.awake, start = t.start, onEnable = t.onEnable, onDisable = t.onDisable,
                    onDestroy = t.onDestroy,
                    updateMethod = t.updateMethod, fixedUpdateMethod = t.fixedUpdateMethod, lateUpdateMethod = t.lateUpdateMethod,
                    update = Bind(mb, t.updateMethod),
                    fixedUpdate = Bind(mb, t.fixedUpdateMethod),
                    lateUpdate = Bind(mb, t.lateUpdateMethod),
                };
            }

            private static Action Bind(MonoBehaviour mb, System.Reflection.MethodInfo m)
            {
                if (m == null) return null;
                if (m.ReturnType == typeof(void) && !m.ContainsGenericParameters)
                    return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
                return () => Call(mb, m);
            }
        }

        private static readonly Dictionary<(Type, string, int), System.Reflection.MethodInfo> s_Methods =
            new Dictionary<(Type, string, int), System.Reflection.MethodInfo>();

        private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance
            | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.DeclaredOnly;

        /// <summary>The most derived instance method with that name and parameter count.</summary>
        internal static System.Reflection.MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out var found)) return found;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject)
                     && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length != parameterCount) continue;
                        found = m;
                        break;
                    }
                    if (found != null) break;
                }
                s_Methods[key] = found;
                return found;
            }
        }

        /// <summary>Calls a message; exceptions are logged, as Unity does.</summary>
        internal static object Call(Object target, System.Reflection.MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args != null && args.Length == 0 ? null : args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>SendMessage on one object: every script with a matching method gets it.</summary>
        internal static bool Send(GameObject go, string methodName, object value, bool hasValue)
        {
            bool received = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                var type = mb.GetType();
                var one = FindMethod(type, methodName, 1);
                var none = FindMethod(type, methodName, 0);
                if (one != null && (hasValue ? one.GetParameters()[0].ParameterType.IsInstanceOfType(value) : !one.GetParameters()[0].ParameterType.IsValueType))
                {
                    received = true;
                    Call(mb, one, value);
                }
                else if (none != null)
                {
                    received = true;
                    Call(mb, none);
                }
                else if (one != null && !hasValue)
                {
                    received = true;
                    Call(mb, one, Activator.CreateInstance(one.GetParameters()[0].ParameterType));
                }
            }
            return received;
        }
    }

    /// <summary>Runs coroutines: stacks of IEnumerators resumed by what they yield.</summary>
    internal static class Coroutines
    {
        internal enum WaitKind { None, NextFrame, Until, FixedUpdate, EndOfFrame, Coroutine }

        private static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static void Reset()
        {
            foreach (var co in s_All) co.m_Done = true;
            s_All.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_All.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            co.m_Wait = WaitKind.None;
            co.m_Until = null;
            co.m_WaitingOn = null;
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co, false);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co, true); return; }
                    continue;
                }
                object y = top.Current;
                co.m_WaitFrame = Time.frameCount;
                switch (y)
                {
                    case null:
                        co.m_Wait = WaitKind.NextFrame;
                        return;
                    case WaitForSeconds w:
                        float until = Time.time + w.m_Seconds;
                        co.m_Until = () => Time.time >= until;
                        co.m_Wait = WaitKind.Until;
                        return;
                    case WaitForFixedUpdate _:
                        co.m_Wait = WaitKind.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = WaitKind.EndOfFrame;
                        return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        (other.m_Waiters ??= new List<Coroutine>()).Add(co);
                        co.m_WaitingOn = other;
                        co.m_Wait = WaitKind.Coroutine;
                        return;
                    case AsyncOperation op:
                        co.m_Until = () => op.isDone;
                        co.m_Wait = WaitKind.Until;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        co.m_Wait = WaitKind.NextFrame;
                        return;
                }
            }
        }

        private static void Finish(Coroutine co, bool resumeWaiters)
        {
            co.m_Done = true;
            co.m_Wait = WaitKind.None;
            s_All.Remove(co);
            if (!resumeWaiters || co.m_Waiters == null) return;
            var waiters = co.m_Waiters.ToArray();
            co.m_Waiters = null;
            foreach (var w in waiters)
                if (!w.m_Done && w.m_Wait == WaitKind.Coroutine && ReferenceEquals(w.m_WaitingOn, co)) Advance(w);
        }

        private static bool OwnerGone(Coroutine co)
            => co.m_Owner.m_Destroyed || co.m_Owner.m_GameObject == null || !co.m_Owner.m_GameObject.activeInHierarchy;

        private static void Pump(Func<Coroutine, bool> ready)
        {
            if (s_All.Count == 0) return;
            foreach (var co in s_All.ToArray())
            {
                if (co.m_Done) continue;
                if (OwnerGone(co)) { Finish(co, false); continue; }
                bool go;
                try { go = ready(co); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co, false);
                    continue;
                }
                if (go) Advance(co);
            }
        }

        /// <summary>After Update: yield null, WaitForSeconds and other waits checked each frame.</summary>
        internal static void PumpFrame()
        {
            int frame = Time.frameCount;
            Pump(co => co.m_WaitFrame < frame &&
                       (co.m_Wait == WaitKind.NextFrame || (co.m_Wait == WaitKind.Until && co.m_Until())));
        }

        internal static void PumpFixed() => Pump(co => co.m_Wait == WaitKind.FixedUpdate);

        internal static void PumpEndOfFrame() => Pump(co => co.m_Wait == WaitKind.EndOfFrame);

        internal static void StopAll(MonoBehaviour owner)
        {
            if (s_All.Count == 0) return;
            foreach (var co in s_All.ToArray())
                if (ReferenceEquals(co.m_Owner, owner)) Finish(co, false);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, owner) && !routine.m_Done) Finish(routine, false);
        }
    }

    /// <summary>Invoke / InvokeRepeating calls, run after Update on game time.</summary>
    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float rate;   // < 0: once
            public bool cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Reset() => s_Entries.Clear();

        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
        {
            s_Entries.Add(new Entry { owner = owner, method = method, time = Time.time + Math.Max(0f, delay), rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            for (int i = s_Entries.Count - 1; i >= 0; i--)
            {
                var e = s_Entries[i];
                if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
                {
                    e.cancelled = true;
                    s_Entries.RemoveAt(i);
                }
            }
        }

        internal static void Pump()
        {
            if (s_Entries.Count == 0) return;
            float now = Time.time;
            foreach (var e in s_Entries.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (e.time > now) continue;
                if (e.rate < 0f) s_Entries.Remove(e);
                else e.time = e.rate > 0f ? e.time + e.rate : now;
                var m = Messages.FindMethod(e.owner.GetType(), e.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    s_Entries.Remove(e);
                    continue;
                }
                Messages.Call(e.owner, m);
            }
        }
    }
}
