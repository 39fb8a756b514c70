/*
 * Shows a loading overlay with a clamped progress fill, a status label and a spinner turned each
 * frame in unscaled time, so it still spins when Time.timeScale is zero. Missing references are
 * filled lazily by searching descendants for fixed child names, retried on Awake, OnEnable, Show
 * and SetProgress.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public sealed class ArcadeLoadingScreenController : MonoBehaviour
{
    [SerializeField]
    private Image progressFill;

    [SerializeField]
    private TMP_Text statusText;

    [SerializeField]
    private RectTransform loadingSpinner;

    [SerializeField]
    private float spinnerDegreesPerSecond = 180f;

    private void Awake()
    {
        AutoWireIfNeeded();
    }

    private void OnEnable()
    {
        AutoWireIfNeeded();
    }

    private void Update()
    {
        if (!loadingSpinner)
        {
            return;
        }

        float rotationDelta = spinnerDegreesPerSecond * Time.unscaledDeltaTime;
        // At the default 180 degrees per second and 60 fps this turns 3 degrees per frame,
        // negative Z for clockwise.
        loadingSpinner.Rotate(0f, 0f, -rotationDelta);
    }

    public void Show(string status)
    {
        AutoWireIfNeeded();
        gameObject.SetActive(true);
        SetProgress(0f, status);
    }

    public void SetProgress(float normalizedProgress, string status = null)
    {
        AutoWireIfNeeded();

        if (progressFill)
        {
            // Out-of-range input is clamped, so 1.4 fills fully and -0.2 empties.
            progressFill.fillAmount = Mathf.Clamp01(normalizedProgress);
        }

        // A null or blank status keeps the previous text, allowing progress-only updates.
        if (statusText && !string.IsNullOrWhiteSpace(status))
        {
            statusText.text = status;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void AutoWireIfNeeded()
    {
        progressFill = ResolveComponent(progressFill, "Progress Fill");
        statusText = ResolveComponent(statusText, "Status Text (TMP)");
        loadingSpinner = ResolveComponent(loadingSpinner, "Loading Spinner");
    }

    private T ResolveComponent<T>(T currentValue, string childName)
        where T : Component
    {
        // Destroyed components test false here, so they are looked up again.
        if (currentValue)
        {
            return currentValue;
        }

        Transform child = FindDeepChild(transform, childName);
        return child ? child.GetComponent<T>() : null;
    }

    private static Transform FindDeepChild(Transform root, string childName)
    {
        if (!root || string.IsNullOrWhiteSpace(childName))
        {
            return null;
        }

        foreach (Transform child in root)
        {
            // Depth-first: with duplicate names the first match in hierarchy order wins.
            if (child.name == childName)
            {
                return child;
            }

            Transform nestedChild = FindDeepChild(child, childName);
            if (nestedChild)
            {
                return nestedChild;
            }
        }

        return null;
    }
}
