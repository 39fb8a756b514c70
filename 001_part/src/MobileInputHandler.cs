/*
 * Turns touch and device-tilt input into axis values and drives the look of an on-screen joystick.
 * Initialize stores the controller, records the handle's rest position, decides whether the touch
 * UI shows, and subscribes to InputManager finger start and end events, which OnDestroy removes. A
 * finger that starts inside the joystick panel claims the joystick, moves the handle under it and
 * brightens it. Releasing that same finger snaps the handle back and fades it out in a coroutine.
 * Each frame with gyro on, device orientation becomes GyroAxis, and the gyro settings persist in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[DisallowMultipleComponent]
public sealed class MobileInputHandler : MonoBehaviour
{

    [Header("Movement (Joystick)")]
    [SerializeField] private RectTransform joystickPanel;
    [SerializeField] private RectTransform joystickHandle;
    [SerializeField] private CanvasGroup joystickCanvasGroup;
    [SerializeField] private float joystickInactiveAlpha = 0.1f;
    [SerializeField] private float joystickActiveAlpha = 0.6f;
    /// <summary>
    /// Alpha units per second for MoveTowards, so fading from 0.6 to 0.1 at 8 takes about 0.0625 s.
    /// </summary>
    [SerializeField] private float joystickFadeSpeed = 8f;

    [Header("Flight UI")]
    [SerializeField] private CanvasGroup mobileCanvasGroup;

    [Header("Gyro")]
    [SerializeField][Range(0.001f, 0.2f)] private float gyroSensitivity = 0.02f;

    [Header("Debug")]
    [SerializeField] private bool logMissingRefs = true;

    public Vector2 PrimaryAxis { get; private set; }
    public Vector2 GyroAxis { get; private set; }
    public bool UseGyro { get; private set; }

    /// <summary>
    /// -1 means no finger owns the joystick; 0 and 1 are the first and second base finger.
    /// </summary>
    private int joystickFingerId = -1;
    private bool hasLoggedMissingRefs;
    private TestPlayerController player;
    private Vector2 joystickStartLocalPos;
    /// <summary>
    /// Kept so a new fade, or a finger grabbing the joystick, can stop the running fade instead of
    /// fighting it.
    /// </summary>
    private Coroutine fadeRoutine;


    private enum TouchMode { None, Joystick, Swipe }

    /// <summary>
    /// Applies saved settings before any Initialize call.
    /// </summary>
    private void Awake() => LoadSettingsFromPrefs(applyGyroSettings: true);

    public void Initialize(TestPlayerController controller)
    {
        player = controller;

        // Joystick

        if (joystickHandle != null) joystickStartLocalPos = joystickHandle.anchoredPosition;

       
        // Touch UI is wanted only with no player or no ArcadeSceneManager, and
        // SetTouchInputEnabled further requires a mobile platform.
        SetTouchInputEnabled(player == null || player.ArcadeSceneManager == null);

        LogMissingRefsOnce();
        RegisterEvents();

        // Load settings (so Initialize refreshes if needed)
        LoadSettingsFromPrefs(applyGyroSettings: true);
    }

    private void OnDestroy()
    {
        UnregisterEvents();
    }

    private void Update()
    {
        // Joystick axis
        PrimaryAxis = new Vector2(0, 0);

       

        // Gyro Axis
        if (!UseGyro) return;

        var axis = InputManager.Instance.GetCurrentGyroAxis();
        var euler = axis.eulerAngles;

        // DeltaAngle maps 0..360 Euler values to -180..180, so a small tilt read as 350° becomes
        // -10° instead of a huge positive angle.
        float xAngle = Mathf.DeltaAngle(0f, euler.x);
        float zAngle = Mathf.DeltaAngle(0f, euler.z);

        float g = gyroSensitivity;

        float x = g * xAngle;
        float z = g * zAngle;

        // Example: xAngle -10 at 0.02 gives -0.2, while 80 gives 1.6 and is clamped to 1.
        if (x > 1f) x = 1f; else if (x < -1f) x = -1f;
        if (z > 1f) z = 1f; else if (z < -1f) z = -1f;

        // Roll (z) drives the horizontal component and pitch (x) the vertical one.
        GyroAxis = new Vector2(z, x);

    }

    // ---------------- Settings ----------------

    public void SetUseGyro(bool useGyro)
    {
        UseGyro = useGyro;
        // Stored as 1 or 0 because PlayerPrefs has no bool type.
        PlayerPrefs.SetInt("Settings_UseGyro", useGyro ? 1 : 0);
    }

    /// <summary>
    /// UI slider gives 0..1, we map to [0.001..0.2]
    /// </summary>
    public void SetGyroSensitivity01(float value01)
    {
        // Example: 0.5 saves 0.5 and sets sensitivity to 0.001 + 0.5 × 0.199 = 0.1005.
        float t = Mathf.Clamp01(value01);

        // Save 0..1
        PlayerPrefs.SetFloat("Settings_GyroSensitivity", t);

        const float min = 0.001f;
        const float max = 0.2f;

        // Map 0..1 to min..max
        gyroSensitivity = min + t * (max - min);
    }

    private void LoadSettingsFromPrefs(bool applyGyroSettings)
    {
        // Gyro stays off unless a 1 was saved.
        UseGyro = PlayerPrefs.GetInt("Settings_UseGyro", 0) == 1;

        // A missing key falls back to 0.45, mapped to min..max the same way as SetGyroSensitivity01.
        float storedValue = PlayerPrefs.GetFloat("Settings_GyroSensitivity", 0.45f);
        // With the 0.45 default this gives 0.001 + 0.45 × 0.199 ≈ 0.0906; with false only UseGyro
        // is loaded.
        if (applyGyroSettings)
            gyroSensitivity = Mathf.Lerp(0.001f, 0.2f, storedValue);
    }

    public void SetTouchInputEnabled(bool isEnabled)
    {
        // Off mobile platforms the touch UI is always hidden, whatever the caller asks.
        isEnabled &= Application.isMobilePlatform;

        if (mobileCanvasGroup != null)
        {
            mobileCanvasGroup.alpha = isEnabled ? 1f : 0f;
            mobileCanvasGroup.interactable = isEnabled;
            mobileCanvasGroup.blocksRaycasts = isEnabled;
        }

        // Enabling only shows the group; axes and joystick state are reset only on disable.
        if (isEnabled) return;

        // Reset state on disable
        PrimaryAxis = Vector2.zero;
        GyroAxis = Vector2.zero;
        // Clearing ownership means the held finger's later end event no longer matches and is
        // ignored.
        joystickFingerId = -1;

        // Reset joystick UI
        if (joystickHandle != null)
            joystickHandle.anchoredPosition = joystickStartLocalPos;

        if (joystickCanvasGroup != null)
            joystickCanvasGroup.alpha = joystickInactiveAlpha;
    }

    // ---------------- Events ----------------

    private void RegisterEvents()
    {
        InputManager input = InputManager.Instance;

        // Joystick Events
        input.OnBaseFinger1Start += HandleFinger1Start;
        input.OnBaseFinger1End += HandleFinger1End;

        input.OnBaseFinger2Start += HandleFinger2Start;
        input.OnbaseFinger2End += HandleFinger2End;
    }

    private void UnregisterEvents()
    {
        InputManager input = InputManager.Instance;

        // Joystick Events
        input.OnBaseFinger1Start -= HandleFinger1Start;
        input.OnBaseFinger1End -= HandleFinger1End;

        input.OnBaseFinger2Start -= HandleFinger2Start;
        input.OnbaseFinger2End -= HandleFinger2End;
    }

    // ---------------- Finger routing ----------------

    private void HandleFinger1Start()
    {
        Vector2 p = InputManager.Instance.GetCurrentBaseFirstFingerPosition;

        if (TryAssignJoystickFinger(0, p))
        {
            return;
        }
    }

    private void HandleFinger1End()
    {
        ReleaseJoystickFinger(0);
    }

    private void HandleFinger2Start()
    {
        Vector2 p = InputManager.Instance.GetCurrentBaseSecondFingerPosition;

        if (TryAssignJoystickFinger(1, p))
        {
            return;
        }
    }

    private void HandleFinger2End()
    {
        ReleaseJoystickFinger(1);
    }

    // ---------------- Joystick logic ----------------

    private bool TryAssignJoystickFinger(int fingerId, Vector2 pos)
    {
        // Only one finger can own the joystick, so a second touch while one is held is rejected.
        if (joystickFingerId >= 0) return false;
        if (joystickPanel == null || joystickHandle == null || joystickCanvasGroup == null) return false;

        // A null camera fits a Screen Space Overlay canvas, where screen and canvas space line up.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            joystickPanel,
            pos,
            null,
            out var localPoint
        );

        Rect r = joystickPanel.rect;
        // Inclusive bounds test in the panel's local space, where rect is centred on its pivot.
        bool inside = localPoint.x >= r.xMin && localPoint.x <= r.xMax &&
                      localPoint.y >= r.yMin && localPoint.y <= r.yMax;
        if (!inside) return false;

        joystickFingerId = fingerId;

        // A running fade would otherwise keep pulling alpha down after the joystick is grabbed.
        if (fadeRoutine != null)
            StopCoroutine(fadeRoutine);

        joystickCanvasGroup.alpha = joystickActiveAlpha;
        joystickHandle.localPosition = localPoint;
        return true;
    }


    private void ReleaseJoystickFinger(int fingerId)
    {
        // End events from a finger that does not own the joystick leave it untouched.
        if (joystickFingerId != fingerId) return;

        if (joystickHandle != null)
            joystickHandle.anchoredPosition = joystickStartLocalPos;

        if (fadeRoutine != null)
            StopCoroutine(fadeRoutine);

        fadeRoutine = StartCoroutine(FadeJoystick());

        joystickFingerId = -1;
    }

    private IEnumerator FadeJoystick()
    {
        if (joystickCanvasGroup == null)
            yield break;

        float target = joystickInactiveAlpha;

        // MoveTowards never overshoots, so alpha lands exactly on the target and the loop ends.
        while (Mathf.Abs(joystickCanvasGroup.alpha - target) > 0.001f)
        {
            float step = joystickFadeSpeed * Time.deltaTime;
            joystickCanvasGroup.alpha = Mathf.MoveTowards(
                joystickCanvasGroup.alpha,
                target,
                step
            );
            yield return null;
        }
    }


    // ---------------- Debug helpers ----------------

    private void LogMissingRefsOnce()
    {
        // Logs at most once per component, even if Initialize runs again.
        if (!logMissingRefs || hasLoggedMissingRefs) return;
        hasLoggedMissingRefs = true;

        if (joystickPanel == null || joystickHandle == null || joystickCanvasGroup == null)
            Debug.LogError("[MobileInputHandler] Missing joystick references (panel/handle/canvasGroup).");
        if (mobileCanvasGroup == null)
            Debug.LogWarning("[MobileInputHandler] Missing mobileCanvasGroup reference.");
    }
}
