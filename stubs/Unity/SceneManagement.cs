// Stand-in for Unity's engine (UnityEngine.SceneManagement and AsyncOperation), not the real
// engine. Scenes are built in code: loading a scene runs the builder registered for its name
// with UnityEngine.StandIn.SceneRegistry.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>An operation finishing over later frames (scene loads, resource requests).</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;
        internal bool m_IsDone;
        internal float m_Progress;

        public bool isDone => m_IsDone;

        public float progress => m_Progress;

        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            if (m_IsDone) return;
            // Progress jumps straight to 1 when the load runs, or sits at 0.9 while
            // allowSceneActivation is off. Before that it stays at 0. Unity instead reports
            // progress rising over the frames the load takes.
            m_Progress = 1f;
            m_IsDone = true;
            var handlers = m_Completed;
            m_Completed = null;
            if (handlers == null) return;
            foreach (Action<AsyncOperation> h in handlers.GetInvocationList())
            {
                try { h(this); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneManager.SceneData m_Data;

        internal Scene(SceneManager.SceneData data) { m_Data = data; }

        public int handle => m_Data?.handle ?? 0;
        public string name => m_Data?.name;

        public bool IsValid() => m_Data != null;

        public bool Equals(Scene other) => ReferenceEquals(m_Data, other.m_Data);
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.Equals(b);
        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public string path;
            public int buildIndex = -1;
            public bool isLoaded;
            public readonly List<GameObject> roots = new List<GameObject>();
        }

        private sealed class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        private static SceneData s_Active;
        private static SceneData s_CreationTarget;
        private static SceneData s_DontDestroy;
        private static int s_NextHandle;

        static SceneManager() => Reset();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static void Reset()
        {
            foreach (var s in s_Loaded) { s.isLoaded = false; s.roots.Clear(); }
            s_Loaded.Clear();
            s_Pending.Clear();
            s_DontDestroy = null;
            s_CreationTarget = null;
            s_NextHandle = 0;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            s_Active = NewScene("Untitled", -1);
            s_Active.isLoaded = true;
            s_Loaded.Add(s_Active);
        }

        /// <summary>
        /// A registered scene's path is always built from its name under a fixed Assets/Scenes
        /// folder, while in Unity it is wherever the scene asset actually lies; the Untitled and
        /// DontDestroyOnLoad scenes get an empty path.
        /// </summary>
        private static SceneData NewScene(string name, int buildIndex) => new SceneData
        {
            handle = ++s_NextHandle,
            name = name,
            buildIndex = buildIndex,
            path = buildIndex < 0 ? "" : "Assets/Scenes/" + name + ".unity",
        };

        public static Scene GetActiveScene() => new Scene(s_Active);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var name = SceneRegistry.Resolve(sceneName);
            if (name == null) { NotInBuild(sceneName); return; }
            s_Pending.Add(new PendingLoad { name = name, mode = mode });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var name = SceneRegistry.Resolve(sceneName);
            if (name == null) { NotInBuild(sceneName); return null; }
            var op = new AsyncOperation();
            s_Pending.Add(new PendingLoad { name = name, mode = mode, op = op });
            return op;
        }

        private static void NotInBuild(string sceneName)
        {
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }

        private static void Raise(Action raise)
        {
            try { raise(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- internals used by the object model and the frame driver ---------------------

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            if (go.m_IsAsset) { go.m_Scene = null; return; }
            scene ??= s_CreationTarget ?? s_Active;
            go.m_Scene = scene;
            scene.roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            go.m_Scene?.roots.Remove(go);
            go.m_Scene = null;
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            var roots = go.m_Scene?.roots;
            if (roots == null) return;
            roots.Remove(go);
            index = Math.Max(0, Math.Min(index, roots.Count));
            roots.Insert(index, go);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (go.m_IsAsset) return;
            if (s_DontDestroy == null)
            {
                s_DontDestroy = NewScene("DontDestroyOnLoad", -1);
                s_DontDestroy.isLoaded = true;
                s_Loaded.Add(s_DontDestroy);
            }
            if (ReferenceEquals(go.m_Scene, s_DontDestroy)) return;
            RemoveRoot(go);
            AddRoot(go, s_DontDestroy);
        }

        /// <summary>Loaded scenes in load order (the DontDestroyOnLoad scene included).</summary>
        internal static List<SceneData> LoadedScenes => s_Loaded;

        /// <summary>Runs the loads requested since the last frame (called by the frame driver).</summary>
        internal static void ProcessPendingLoads()
        {
            if (s_Pending.Count == 0) return;
            var pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (var p in pending)
            {
                if (p.op != null && !p.op.allowSceneActivation)
                {
                    p.op.m_Progress = 0.9f;
                    s_Pending.Add(p);
                    continue;
                }
                // Every queued load, async ones included, finishes in full within a single
                // ProcessPendingLoads call at the start of the next frame. In Unity, an
                // asynchronous load usually spreads over several frames.
                Load(p.name, p.mode);
                p.op?.Complete();
            }
        }

        private static void Unload(SceneData data)
        {
            foreach (var root in data.roots.ToArray())
                Lifecycle.DestroyNow(root);
            data.roots.Clear();
            data.isLoaded = false;
            s_Loaded.Remove(data);
            if (ReferenceEquals(s_Active, data))
            {
                var next = s_Loaded.Find(s => !ReferenceEquals(s, s_DontDestroy));
                s_Active = next;
            }
            Raise(() => sceneUnloaded?.Invoke(new Scene(data)));
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            var build = SceneRegistry.Builder(name);
            var scene = NewScene(name, SceneRegistry.IndexOf(name));
            var oldActive = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in s_Loaded.ToArray())
                    if (!ReferenceEquals(s, s_DontDestroy)) Unload(s);
            }
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = scene;
            }
            else if (s_Active == null)
            {
                s_Active = scene;
            }

            var previousTarget = s_CreationTarget;
            s_CreationTarget = scene;
            try
            {
                Engine.Batch(() =>
                {
                    try { build?.Invoke(); }
                    catch (Exception e) { Debug.LogException(e); }
                });
            }
            finally
            {
                s_CreationTarget = previousTarget;
            }
            scene.isLoaded = true;

            if (!ReferenceEquals(oldActive, s_Active))
                Raise(() => activeSceneChanged?.Invoke(new Scene(oldActive), new Scene(s_Active)));
            Raise(() => sceneLoaded?.Invoke(new Scene(scene), mode));
        }
    }
}
