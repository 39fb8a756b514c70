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

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Raised when the operation completes; a handler added after completion runs at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone) value?.Invoke(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        internal void Complete()
        {
            if (m_IsDone) return;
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

    public enum UnloadSceneOptions
    {
        None = 0,
        UnloadAllEmbeddedSceneObjects = 1,
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneManager.SceneData m_Data;

        internal Scene(SceneManager.SceneData data) { m_Data = data; }

        public int handle => m_Data?.handle ?? 0;
        public string name => m_Data?.name;
        public string path => m_Data?.path;
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public bool isLoaded => m_Data != null && m_Data.isLoaded;
        public int rootCount => m_Data?.roots.Count ?? 0;

        public bool IsValid() => m_Data != null;

        public GameObject[] GetRootGameObjects() => m_Data == null ? new GameObject[0] : m_Data.roots.ToArray();

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Data != null) rootGameObjects.AddRange(m_Data.roots);
        }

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

        private static SceneData NewScene(string name, int buildIndex) => new SceneData
        {
            handle = ++s_NextHandle,
            name = name,
            buildIndex = buildIndex,
            path = buildIndex < 0 ? "" : "Assets/Scenes/" + name + ".unity",
        };

        public static int sceneCount => s_Loaded.Count;

        public static int loadedSceneCount => s_Loaded.FindAll(s => s.isLoaded).Count;

        public static int sceneCountInBuildSettings => SceneRegistry.Count;

        public static Scene GetActiveScene() => new Scene(s_Active);

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.isLoaded || !s_Loaded.Contains(scene.m_Data)) return false;
            if (ReferenceEquals(scene.m_Data, s_Active)) return true;
            var old = s_Active;
            s_Active = scene.m_Data;
            Raise(() => activeSceneChanged?.Invoke(new Scene(old), scene));
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index]);

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in s_Loaded)
                if (s.name == name || s.path == name) return new Scene(s);
            return default;
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (var s in s_Loaded)
                if (s.buildIndex == buildIndex) return new Scene(s);
            return default;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var name = SceneRegistry.Resolve(sceneName);
            if (name == null) { NotInBuild(sceneName); return; }
            s_Pending.Add(new PendingLoad { name = name, mode = mode });
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            var name = SceneRegistry.NameAt(sceneBuildIndex);
            if (name == null) { NotInBuild("#" + sceneBuildIndex); return; }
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

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var name = SceneRegistry.NameAt(sceneBuildIndex);
            if (name == null) { NotInBuild("#" + sceneBuildIndex); return null; }
            var op = new AsyncOperation();
            s_Pending.Add(new PendingLoad { name = name, mode = mode, op = op });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var data = scene.m_Data;
            if (data == null || !s_Loaded.Contains(data) || s_Loaded.Count - (s_DontDestroy != null ? 1 : 0) <= 1)
            {
                Debug.LogError("Unloading the last loaded scene or an invalid scene is not supported.");
                return null;
            }
            var op = new AsyncOperation();
            Unload(data);
            op.Complete();
            return op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || scene.m_Data == null || go.transform.parent != null) return;
            RemoveRoot(go);
            AddRoot(go, scene.m_Data);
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

        internal static int RootIndex(GameObject go) => go.m_Scene?.roots.IndexOf(go) ?? 0;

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
