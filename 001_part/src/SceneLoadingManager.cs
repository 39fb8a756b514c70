using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent scene loader. Loads a scene asynchronously while its loading screen shows the
/// progress, and hides the screen once the new scene is active. One instance lives across scenes;
/// later copies destroy themselves.
/// </summary>
[DisallowMultipleComponent]
public class SceneLoadingManager : MonoBehaviour
{
    public static SceneLoadingManager Instance { get; private set; }

    [Header("Loading Screen")]
    [Tooltip("Loading screen root (kept with this object across scenes).")]
    [SerializeField] private GameObject loadingScreenPanel;
    [SerializeField] private string loadingStatus = "Loading...";

    private ArcadeLoadingScreenController loadingScreen;
    private Coroutine loadRoutine;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        // Only root objects survive a scene load.
        if (transform.parent) transform.SetParent(null, true);
        DontDestroyOnLoad(gameObject);
        EnsureLoadingScreen();
        if (loadingScreen) loadingScreen.Hide();
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Starts loading <paramref name="sceneName"/> in place of the current scene. With
    /// <paramref name="autoActivate"/> off the scene stays loaded but inactive at 90%, as Unity
    /// holds it. A call while a load is running is ignored. In this single-process game a network
    /// load is the host loading the scene for everyone, so both modes load it here.
    /// </summary>
    public void LoadScene(LoadingMode mode, string sceneName, bool autoActivate)
    {
        if (string.IsNullOrWhiteSpace(sceneName))
        {
            Debug.LogError("[SceneLoadingManager] No scene name given.");
            return;
        }

        if (loadRoutine != null)
        {
            Debug.LogWarning($"[SceneLoadingManager] Already loading a scene; '{sceneName}' ({mode}) ignored.");
            return;
        }

        loadRoutine = StartCoroutine(LoadSceneRoutine(sceneName, autoActivate));
    }

    private IEnumerator LoadSceneRoutine(string sceneName, bool autoActivate)
    {
        EnsureLoadingScreen();
        if (loadingScreen) loadingScreen.Show(loadingStatus);

        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        if (operation == null)
        {
            Debug.LogError($"[SceneLoadingManager] Scene '{sceneName}' could not be loaded.");
            if (loadingScreen) loadingScreen.Hide();
            loadRoutine = null;
            yield break;
        }

        operation.allowSceneActivation = autoActivate;

        // Unity reports 0..0.9 while loading and the last 0.1 on activation.
        while (!operation.isDone)
        {
            if (loadingScreen) loadingScreen.SetProgress(Mathf.Clamp01(operation.progress / 0.9f));
            yield return null;
        }

        if (loadingScreen)
        {
            loadingScreen.SetProgress(1f);
            loadingScreen.Hide();
        }

        loadRoutine = null;
    }

    private void EnsureLoadingScreen()
    {
        if (loadingScreen || !loadingScreenPanel)
            return;

        loadingScreen = loadingScreenPanel.GetComponent<ArcadeLoadingScreenController>();
        if (!loadingScreen)
            loadingScreen = loadingScreenPanel.AddComponent<ArcadeLoadingScreenController>();
    }
}
