/*
 * Implements an in-game pause menu. Awake binds each assigned button to a handler and hides both
 * panels. Opening raises the popup event, shows the menu, pauses through the scene's
 * TimeStopManager and hides the open button; closing reverses all of this and also hides the
 * confirmation panel. On the confirmation panel, Yes closes the menu, which unpauses the game,
 * before asking SceneLoadingManager to load the home scene. No hides only the confirmation panel.
 * Every reference is optional at runtime because the helpers skip null objects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Controls an arcade/stage in-game menu overlay with:
/// - Open menu button (also pauses time)
/// - Menu panel with Close button and optional background close button
/// - Go Home button -> confirmation panel with Yes/No
/// - Yes loads the home scene
///
/// Intended setup:
/// - Assign references directly in Inspector (simple + reliable).
/// </summary>
[DisallowMultipleComponent]
public sealed class ArcadeGameMenuManager : MonoBehaviour
{
    /// <summary>
    /// This is the only route to the TimeStopManager; without it the menu still opens but the game
    /// keeps running.
    /// </summary>
    [Header("Scene Dependencies")]
    [SerializeField]
    private ArcadeSceneManager arcadeSceneManager;

    [Header("Menu Panel")]
    [SerializeField]
    private GameObject menuPanelRoot;

    [Tooltip("Opens the menu (pauses game).")]
    [SerializeField]
    private Button openMenuButton;

    [Tooltip("Closes the menu (unpauses game). Optional if you rely on background click.")]
    [SerializeField]
    private Button closeMenuButton;

    [Tooltip("Optional: full-screen button behind the menu content that closes the menu when tapped.")]
    [SerializeField]
    private Button menuBackgroundCloseButton;

    [Header("Go Home Confirmation")]
    [SerializeField]
    private Button goToHomeButton;

    [SerializeField]
    private GameObject confirmGoHomePanelRoot;

    [Tooltip("Yes -> loads home scene.")]
    [SerializeField]
    private Button confirmYesButton;

    [Tooltip("No -> closes confirmation panel.")]
    [SerializeField]
    private Button confirmNoButton;

    [Tooltip("Optional: make the full confirmation panel background a button to close it.")]
    [SerializeField]
    private Button confirmBackgroundCloseButton;

    [Header("UI SFX Events")]
    [SerializeField]
    private GameEvent uiClickEvent;
    [SerializeField]
    private GameEvent uiPopupOpenEvent;
    [SerializeField]
    private GameEvent uiPopupCloseEvent;

    /// <summary>
    /// This scene name is passed to SceneLoadingManager when Yes is confirmed.
    /// </summary>
    [SerializeField]
    private string homeSceneToLoad = "Home";

    [Header("Debug")]
    [SerializeField]
    private bool logMissingRefs = true;

    /// <summary>
    /// Set on the first call so the reference report runs at most once per instance.
    /// </summary>
    private bool hasLoggedMissingRefs;

    private void Awake()
    {
        // Runs before binding so that references the bind helpers would silently skip are still
        // reported.
        LogMissingRefsOnce();

        BindButton(openMenuButton, HandleOpenMenuPressed);
        BindButton(closeMenuButton, HandleCloseMenuPressed);
        BindButton(menuBackgroundCloseButton, HandleCloseMenuPressed);

        BindButton(goToHomeButton, HandleGoToHomePressed);
        BindButton(confirmYesButton, HandleConfirmYesPressed);
        BindButton(confirmNoButton, HandleConfirmNoPressed);

        // Allow clicking the background of the confirmation to close as "No" if you set that object up.
        BindButton(confirmBackgroundCloseButton, HandleConfirmNoPressed);

        // Both panels start hidden whatever state they were saved in, so only the open button is
        // visible at start.
        SetActiveSafe(menuPanelRoot, false);
        SetActiveSafe(confirmGoHomePanelRoot, false);
    }

    private void OnDestroy()
    {
        // A method group creates a delegate with the same target and method as the one added in
        // Awake, so RemoveListener finds and removes it.
        UnbindButton(openMenuButton, HandleOpenMenuPressed);
        UnbindButton(closeMenuButton, HandleCloseMenuPressed);
        UnbindButton(menuBackgroundCloseButton, HandleCloseMenuPressed);

        UnbindButton(goToHomeButton, HandleGoToHomePressed);
        UnbindButton(confirmYesButton, HandleConfirmYesPressed);
        UnbindButton(confirmNoButton, HandleConfirmNoPressed);
        UnbindButton(confirmBackgroundCloseButton, HandleConfirmNoPressed);
    }

    /// <summary>
    /// OpenMenu does not check whether the menu is already open. Calling it twice raises the sound
    /// twice, but the second pause request is ignored because SetPaused returns early when the
    /// state is unchanged.
    /// </summary>
    public void OpenMenu()
    {
        // Play popup sound event
        Raise(uiPopupOpenEvent);

        SetActiveSafe(menuPanelRoot, true);
        SetPausedSafe(true);

        if (openMenuButton)
        {
            openMenuButton.gameObject.SetActive(false);
        }
    }

    public void CloseMenu()
    {
        // Play popup sound event
        Raise(uiPopupCloseEvent);

        // The confirmation panel is also hidden so it does not reappear the next time the menu
        // opens.
        SetActiveSafe(menuPanelRoot, false);
        SetActiveSafe(confirmGoHomePanelRoot, false);

        // Unpausing restores the time scale that TimeStopManager saved when the game was paused.
        SetPausedSafe(false);

        if (openMenuButton)
        {
            openMenuButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A button press raises the click event here and then the popup event inside OpenMenu or
    /// CloseMenu, so each press produces two sounds.
    /// </summary>
    private void HandleOpenMenuPressed()
    {
        Raise(uiClickEvent);
        OpenMenu();
    }

    private void HandleCloseMenuPressed()
    {
        Raise(uiClickEvent);
        CloseMenu();
    }

    /// <summary>
    /// The menu panel stays active underneath, so answering No returns straight to the menu.
    /// </summary>
    private void HandleGoToHomePressed()
    {
        Raise(uiClickEvent);

        // Keep the menu open and show confirmation.
        SetActiveSafe(confirmGoHomePanelRoot, true);
        Raise(uiPopupOpenEvent);
    }

    private void HandleConfirmYesPressed()
    {
        // CloseMenu also hides both panels and raises the popup close event before loading starts.
        Raise(uiClickEvent);

        // Ensure we unpause before scene changes.
        CloseMenu();

        // If the loader is absent, the menu has already been closed and the game unpaused, so the
        // player simply stays in the stage.
        if (SceneLoadingManager.Instance)
        {
            // Start loading immediately, and enable auto activate
            SceneLoadingManager.Instance.LoadScene(LoadingMode.Local, homeSceneToLoad, true);
        }
        else
        {
            Debug.LogError("[ArcadeGameMenuManager] SceneLoadingManager.Instance is missing. Cannot load scene.");
        }
    }

    /// <summary>
    /// Only the confirmation panel is hidden; the menu stays open and the game stays paused.
    /// </summary>
    private void HandleConfirmNoPressed()
    {
        Raise(uiClickEvent);

        SetActiveSafe(confirmGoHomePanelRoot, false);
        Raise(uiPopupCloseEvent);
    }

    private void SetPausedSafe(bool isPaused)
    {
        // Without a scene manager, pausing is skipped with no log; a warning appears only when the
        // manager exists but has no TimeStopManager.
        if (!arcadeSceneManager) return;

        TimeStopManager timeStopManager = arcadeSceneManager.TimeStopManager;
        if (!timeStopManager)
        {
            Debug.LogWarning("[ArcadeGameMenuManager] ArcadeSceneManager has no TimeStopManager assigned.");
            return;
        }

        // SetPaused also pauses AudioListener and cancels any running hit-stop while paused.
        timeStopManager.SetPaused(isPaused);
    }

    private static void BindButton(Button button, UnityAction handler)
    {
        if (!button) return;
        if (handler == null) return;

        button.onClick.AddListener(handler);
    }

    private static void UnbindButton(Button button, UnityAction handler)
    {
        if (!button) return;
        if (handler == null) return;

        button.onClick.RemoveListener(handler);
    }

    /// <summary>
    /// Unity's bool conversion on objects treats destroyed objects as missing too, not only null
    /// references.
    /// </summary>
    private static void SetActiveSafe(GameObject go, bool active)
    {
        if (!go) return;
        go.SetActive(active);
    }

    private static void Raise(GameEvent evt)
    {
        if (!evt) return;
        evt.RaiseEvent();
    }

    /// <summary>
    /// Only the references needed for the core flow are checked; the close buttons and sound events
    /// are not reported.
    /// </summary>
    private void LogMissingRefsOnce()
    {
        if (!logMissingRefs) return;
        if (hasLoggedMissingRefs) return;

        hasLoggedMissingRefs = true;

        // A missing menu panel is logged as an error because the menu cannot appear at all; the
        // other gaps are warnings.
        if (!menuPanelRoot)
        {
            Debug.LogError("[ArcadeGameMenuManager] Missing menuPanelRoot reference.");
        }

        if (!openMenuButton)
        {
            Debug.LogWarning("[ArcadeGameMenuManager] Missing openMenuButton reference.");
        }

        if (!goToHomeButton)
        {
            Debug.LogWarning("[ArcadeGameMenuManager] Missing goToHomeButton reference.");
        }

        if (!confirmGoHomePanelRoot)
        {
            Debug.LogWarning("[ArcadeGameMenuManager] Missing confirmGoHomePanelRoot reference.");
        }

        // Either missing button produces this one combined warning.
        if (!confirmYesButton || !confirmNoButton)
        {
            Debug.LogWarning("[ArcadeGameMenuManager] Missing confirm yes/no button references.");
        }

        if (!arcadeSceneManager)
        {
            Debug.LogWarning("[ArcadeGameMenuManager] Missing ArcadeSceneManager reference (pause button will not work).");
        }
    }
}
