// Stand-in only (no Unity counterpart): the driver that plays Unity's part for the host and the
// tests. It steps frames with a fixed frame time, runs the script lifecycle, registers scene
// builders and the asset catalogue that Resources and Addressables answer from.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    /// <summary>The frame loop. Each Step is one frame of FrameTime seconds.</summary>
    public static class Engine
    {
        private static readonly MainThreadContext s_Context = new MainThreadContext();

        /// <summary>Length of one frame in seconds (default 1/60).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>
        /// Blank state: drops every object, scene, coroutine and pending call (no callbacks run),
        /// empties the Catalogue and the SceneRegistry; time starts again at 0.
        /// </summary>
        public static void Reset()
        {
            Lifecycle.Reset();
            Coroutines.Reset();
            Invokes.Reset();
            Time.Reset();
            SceneManager.Reset();
            Catalogue.Clear();
            SceneRegistry.Clear();
            Prefab.Reset();
            WorldReset.Run();
            UIDriver.Reset();
            InputDriver.Reset();
            s_Context.Clear();
            s_NextFrame.Clear();
            FrameTime = 1f / 60f;
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            // Every frame advances time by the fixed FrameTime, not by measured time, so runs are
            // repeatable. With the default 1/60, 60 Steps make exactly one second of unscaled
            // time.
            float dt = FrameTime;
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = dt;
            Time.s_UnscaledTime += dt;
            // The realtime clock here advances by the frame time like the other clocks. In Unity,
            // realtimeSinceStartup follows the wall clock, whatever the frame rate.
            Time.s_Realtime += dt;
            float scaled = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.s_DeltaTime = scaled;
            Time.s_Time += scaled;

            SceneManager.ProcessPendingLoads();
            Lifecycle.RunStarts();

            // Fixed steps catch up with game time.
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    Lifecycle.RunPass(Lifecycle.Pass.FixedUpdate);
                    try { Physics.Simulate(Time.fixedDeltaTime); }
                    catch (Exception e) { Debug.LogException(e); }
                    Coroutines.PumpFixed();
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }

            Lifecycle.RunStarts();
            Lifecycle.RunPass(Lifecycle.Pass.Update);
            Invokes.Pump();
            s_Context.Pump();
            RunNextFrameWork();
            Coroutines.PumpFrame();
            Lifecycle.RunPass(Lifecycle.Pass.LateUpdate);
            Coroutines.PumpEndOfFrame();
            Lifecycle.ProcessDestroyQueue();
        }

        private static readonly List<(int frame, Action work)> s_NextFrame = new List<(int, Action)>();

        /// <summary>Queues work (async operation completion) for the next frame, after Update.</summary>
        internal static void OnNextFrame(Action work) => s_NextFrame.Add((Time.frameCount, work));

        private static void RunNextFrameWork()
        {
            if (s_NextFrame.Count == 0) return;
            int frame = Time.frameCount;
            var due = s_NextFrame.FindAll(w => w.frame < frame);
            s_NextFrame.RemoveAll(w => w.frame < frame);
            foreach (var (_, work) in due)
            {
                try { work(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Runs frames until the given seconds of frame time have passed (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>
        /// Runs build with Awake/OnEnable held back, then wakes what it created in execution order,
        /// as Unity does for the objects of a scene once they are all loaded. Scene builders run so.
        /// </summary>
        public static void Batch(Action build)
        {
            Lifecycle.BeginDefer();
            try { build(); }
            finally { Lifecycle.EndDefer(); }
        }

        /// <summary>
        /// Makes the calling thread the engine's main thread for async code: await continuations
        /// posted to it run inside Step (after Update), as on Unity's main thread.
        /// </summary>
        public static void InstallSynchronizationContext()
        {
            SynchronizationContext.SetSynchronizationContext(s_Context);
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly object m_Lock = new object();
            private List<(SendOrPostCallback, object)> m_Queue = new List<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (m_Lock) m_Queue.Add((d, state));
            }

            /// <summary>
            /// Send runs the callback at once on the calling thread, even when that is not the
            /// engine's main thread. Unity's main-thread context instead queues the call from other
            /// threads and blocks until the main thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;

            public void Clear()
            {
                lock (m_Lock) m_Queue.Clear();
            }

            public void Pump()
            {
                List<(SendOrPostCallback, object)> work;
                lock (m_Lock)
                {
                    if (m_Queue.Count == 0) return;
                    work = m_Queue;
                    m_Queue = new List<(SendOrPostCallback, object)>();
                }
                var previous = Current;
                SetSynchronizationContext(this);
                try
                {
                    foreach (var (d, state) in work)
                    {
                        try { d(state); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }
    }

    /// <summary>Scene builders by scene name; build index is the order of registration.</summary>
    public static class SceneRegistry
    {
        private static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();

        public static void Register(string sceneName, Action build)
        {
            int i = s_Scenes.FindIndex(s => s.name == sceneName);
            if (i >= 0) s_Scenes[i] = (sceneName, build);
            else s_Scenes.Add((sceneName, build));
        }

        public static void Clear() => s_Scenes.Clear();

        public static IReadOnlyList<string> Names => s_Scenes.ConvertAll(s => s.name);

        internal static string Resolve(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath)) return null;
            if (s_Scenes.Exists(s => s.name == nameOrPath)) return nameOrPath;
            string n = nameOrPath;
            int slash = n.LastIndexOf('/');
            if (slash >= 0) n = n.Substring(slash + 1);
            if (n.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)) n = n.Substring(0, n.Length - 6);
            return s_Scenes.Exists(s => s.name == n) ? n : null;
        }

        internal static int IndexOf(string name) => s_Scenes.FindIndex(s => s.name == name);

        internal static Action Builder(string name) => s_Scenes.Find(s => s.name == name).build;
    }

    /// <summary>The assets the host makes available to Resources and Addressables.</summary>
    public static class Catalogue
    {
        internal sealed class Entry
        {
            public string address;
            public Object asset;
            public HashSet<string> labels;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        public static void Add(string address, Object asset, params string[] labels)
        {
            s_Entries.Add(new Entry
            {
                address = address ?? "",
                asset = asset,
                labels = new HashSet<string>(labels ?? Array.Empty<string>()),
            });
        }

        public static void Clear() => s_Entries.Clear();

        internal static List<Entry> Entries => s_Entries;

        /// <summary>The asset as T: itself, or a component of a prefab when T is a component type.</summary>
        internal static object As(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
                return go.GetComponent(type);
            return null;
        }

        /// <summary>Entries whose address or one of whose labels equals key.</summary>
        internal static IEnumerable<Entry> Matching(string key, StringComparison comparison)
        {
            foreach (var e in s_Entries)
            {
                if (string.Equals(e.address, key, comparison) || e.labels.Contains(key))
                    yield return e;
            }
        }
    }

    /// <summary>
    /// Prefab assets built in code. An asset GameObject is in no scene, gets no lifecycle calls and
    /// is never activeInHierarchy; Instantiate of it makes a live scene object. Objects parented
    /// under an asset become part of it.
    /// </summary>
    public static class Prefab
    {
        private static int s_EditDepth;

        internal static bool Editing => s_EditDepth > 0;

        internal static void Reset() => s_EditDepth = 0;

        public static GameObject Create(string name, params Type[] components)
        {
            s_EditDepth++;
            try { return new GameObject(name, components); }
            finally { s_EditDepth--; }
        }

        public static GameObject CreateChild(GameObject parent, string name, params Type[] components)
        {
            s_EditDepth++;
            try
            {
                var go = new GameObject(name, components);
                go.transform.SetParent(parent.transform, false);
                return go;
            }
            finally { s_EditDepth--; }
        }

        /// <summary>While the returned scope is open, every new GameObject is a prefab asset.</summary>
        public static IDisposable Edit()
        {
            s_EditDepth++;
            return new Scope();
        }

        public static bool IsAsset(GameObject go) => go != null && go.RootObject.m_IsAsset;

        private sealed class Scope : IDisposable
        {
            private bool m_Disposed;
            public void Dispose()
            {
                if (m_Disposed) return;
                m_Disposed = true;
                s_EditDepth--;
            }
        }
    }

    /// <summary>Script lifecycle: Awake/OnEnable/Start/updates/OnDisable/OnDestroy and destruction.</summary>
    internal static class Lifecycle
    {
        internal enum Pass { FixedUpdate, Update, LateUpdate }

        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static MonoBehaviour[] s_Snapshot = Array.Empty<MonoBehaviour>();
        private static bool s_Dirty;
        private static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_Deferred = new List<MonoBehaviour>();
        private static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        private static readonly List<(Object obj, float time)> s_DestroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
        private static int s_DeferDepth;
        private static long s_Sequence;

        internal static void Reset()
        {
            foreach (var mb in s_Behaviours) mb.m_Destroyed = true;
            foreach (var scene in SceneManager.LoadedScenes)
                foreach (var root in scene.roots) MarkDestroyed(root);
            s_Behaviours.Clear();
            s_Snapshot = Array.Empty<MonoBehaviour>();
            s_Dirty = false;
            s_StartQueue.Clear();
            s_Deferred.Clear();
            s_ScriptableObjects.Clear();
            s_DestroyQueue.Clear();
            s_DeferDepth = 0;
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            foreach (var child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
        }

        internal static int OrderOf(Type type)
        {
            if (!s_Order.TryGetValue(type, out int order))
            {
                var attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                order = attr?.order ?? 0;
                s_Order[type] = order;
            }
            return order;
        }

        private static int Compare(MonoBehaviour a, MonoBehaviour b)
        {
            int c = OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType()));
            // Scripts with equal DefaultExecutionOrder are ordered by creation sequence, so their
            // order is always deterministic. Unity leaves the order of such scripts undefined.
            return c != 0 ? c : a.m_Sequence.CompareTo(b.m_Sequence);
        }

        internal static void RegisterNewRoot(GameObject go)
        {
            if (Prefab.Editing) go.m_IsAsset = true;
            SceneManager.AddRoot(go, null);
        }

        // ---- waking ------------------------------------------------------------------

        internal static void BeginDefer() => s_DeferDepth++;

        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            while (s_Deferred.Count > 0)
            {
                var batch = s_Deferred.ToArray();
                s_Deferred.Clear();
                Array.Sort(batch, Compare);
                foreach (var mb in batch) mb.m_WakeQueued = false;
                foreach (var mb in batch) Wake(mb);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            mb.m_Sequence = ++s_Sequence;
            if (c.m_GameObject.activeInHierarchy) Wake(mb);
        }

        /// <summary>Awake (once) then OnEnable if the script is enabled on an active object.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
            if (s_DeferDepth > 0)
            {
                if (!mb.m_WakeQueued)
                {
                    mb.m_WakeQueued = true;
                    s_Deferred.Add(mb);
                }
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Register(mb);
                Messages.Call(mb, mb.m_Callbacks.awake);
            }
            if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_EnabledCalled && mb.m_GameObject.activeInHierarchy)
                Enable(mb);
        }

        private static void Enable(MonoBehaviour mb)
        {
            mb.m_EnabledCalled = true;
            if (!mb.m_Started && !mb.m_StartQueued)
            {
                mb.m_StartQueued = true;
                s_StartQueue.Add(mb);
            }
            Messages.Call(mb, mb.m_Callbacks.onEnable);
        }

        private static void Disable(MonoBehaviour mb)
        {
            mb.m_EnabledCalled = false;
            Messages.Call(mb, mb.m_Callbacks.onDisable);
        }

        private static void Register(MonoBehaviour mb)
        {
            mb.m_Callbacks = Messages.Callbacks.For(mb);
            if (mb.m_Registered) return;
            mb.m_Registered = true;
            int i = s_Behaviours.BinarySearch(mb, Comparer<MonoBehaviour>.Create(Compare));
            s_Behaviours.Insert(i < 0 ? ~i : i, mb);
            s_Dirty = true;
        }

        private static void Unregister(MonoBehaviour mb)
        {
            if (!mb.m_Registered) return;
            mb.m_Registered = false;
            s_Behaviours.Remove(mb);
            s_Dirty = true;
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.m_Awoken || mb.m_Destroyed) return;
            if (mb.m_Enabled)
            {
                if (!mb.m_EnabledCalled && mb.m_GameObject.activeInHierarchy) Enable(mb);
            }
            else if (mb.m_EnabledCalled)
            {
                Disable(mb);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            var scripts = new List<MonoBehaviour>();
            CollectScripts(go, scripts);
            foreach (var mb in scripts)
            {
                if (mb.m_Destroyed) continue;
                if (active)
                {
                    Wake(mb);
                }
                else
                {
                    Coroutines.StopAll(mb);
                    if (mb.m_EnabledCalled) Disable(mb);
                }
            }
        }

        // Scripts of go and of its children whose own activeSelf is on, parents first.
        private static void CollectScripts(GameObject go, List<MonoBehaviour> into)
        {
            foreach (var c in go.m_Components)
                if (c is MonoBehaviour mb) into.Add(mb);
            foreach (var child in go.m_Transform.m_Children)
                if (child.m_GameObject.m_ActiveSelf) CollectScripts(child.m_GameObject, into);
        }

        internal static void ScriptableObjectCreated(ScriptableObject so)
        {
            s_ScriptableObjects.Add(so);
            var callbacks = Messages.Callbacks.ForType(so.GetType());
            Messages.Call(so, callbacks.awake);
            if (so.m_Destroyed) return;
            so.m_Enabled = true;
            Messages.Call(so, callbacks.onEnable);
        }

        // ---- frame passes --------------------------------------------------------------

        internal static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                var batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                Array.Sort(batch, Compare);
                foreach (var mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledCalled) continue;
                    mb.m_Started = true;
                    var start = mb.m_Callbacks.start;
                    if (start == null) continue;
                    if (typeof(System.Collections.IEnumerator).IsAssignableFrom(start.ReturnType))
                    {
                        var routine = Messages.Call(mb, start) as System.Collections.IEnumerator;
                        if (routine != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                            Coroutines.Start(mb, routine, "Start");
                    }
                    else
                    {
                        Messages.Call(mb, start);
                    }
                }
            }
        }

        internal static void RunPass(Pass pass)
        {
            if (s_Dirty)
            {
                s_Snapshot = s_Behaviours.ToArray();
                s_Dirty = false;
            }
            var snapshot = s_Snapshot;
            foreach (var mb in snapshot)
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnabledCalled) continue;
                var cb = mb.m_Callbacks;
                Action a = pass == Pass.Update ? cb.update : pass == Pass.LateUpdate ? cb.lateUpdate : cb.fixedUpdate;
                if (a == null) continue;
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- finding -------------------------------------------------------------------

        internal static void VisitGameObjects(bool includeInactive, Func<GameObject, bool> visit)
        {
            foreach (var scene in SceneManager.LoadedScenes.ToArray())
                foreach (var root in scene.roots.ToArray())
                    if (!VisitTree(root, includeInactive, visit)) return;
        }

        private static bool VisitTree(GameObject go, bool includeInactive, Func<GameObject, bool> visit)
        {
            if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf)) return true;
            if (!visit(go)) return false;
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (!VisitTree(child.m_GameObject, includeInactive, visit)) return false;
            return true;
        }

        internal static void VisitSceneObjects(Type type, bool includeInactive, Func<Object, bool> visit)
        {
            if (type == typeof(GameObject))
            {
                VisitGameObjects(includeInactive, go => visit(go));
                return;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (var so in s_ScriptableObjects.ToArray())
                    if (!so.m_Destroyed && type.IsInstanceOfType(so) && !visit(so)) return;
                return;
            }
            VisitGameObjects(includeInactive, go =>
            {
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c) && !visit(c)) return false;
                return true;
            });
        }

        // ---- destruction ---------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            obj.m_DestroyPending = true;
            s_DestroyQueue.Add((obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        internal static void ProcessDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0) return;
            float now = Time.time;
            var due = new List<Object>();
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                if (s_DestroyQueue[i].time <= now)
                {
                    due.Add(s_DestroyQueue[i].obj);
                    s_DestroyQueue.RemoveAt(i--);
                }
            }
            foreach (var o in due)
                if (!o.m_Destroyed) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    if (t.m_GameObject != null && !t.m_GameObject.m_Destroyed)
                    {
                        Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                        return;
                    }
                    t.m_Destroyed = true;
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    var callbacks = Messages.Callbacks.ForType(so.GetType());
                    if (so.m_Enabled)
                    {
                        so.m_Enabled = false;
                        Messages.Call(so, callbacks.onDisable);
                    }
                    Messages.Call(so, callbacks.onDestroy);
                    so.m_Destroyed = true;
                    s_ScriptableObjects.Remove(so);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            var go = c.m_GameObject;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                if (mb.m_EnabledCalled) Disable(mb);
                if (mb.m_Awoken) Messages.Call(mb, mb.m_Callbacks.onDestroy);
                Unregister(mb);
            }
            c.m_Destroyed = true;
            go?.m_Components.Remove(c);
        }

        private static void DestroyGameObject(GameObject go)
        {
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            var scripts = new List<MonoBehaviour>();
            foreach (var g in tree)
                foreach (var c in g.m_Components)
                    if (c is MonoBehaviour mb) scripts.Add(mb);

            foreach (var mb in scripts)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                if (mb.m_EnabledCalled && !mb.m_Destroyed) Disable(mb);
            }
            foreach (var mb in scripts)
            {
                if (mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, mb.m_Callbacks.onDestroy);
                Unregister(mb);
            }

            var parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            else SceneManager.RemoveRoot(go);
            go.m_Transform.m_Parent = null;

            foreach (var g in tree)
            {
                foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) Unregister(mb); }
                g.m_Destroyed = true;
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                CollectTree(child.m_GameObject, into);
        }
    }
}
