/*
 * Keeps one display density for turning screen pixels into physical inches, and switches on the
 * attitude sensor if the device has one. Until Initialize runs, EffectiveDpi stays at 96.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public static class DeviceInfo
{
    private const float DesktopFallbackDpi = 96f;
    private const float IosFallbackDpi = 326f;
    private const float AndroidFallbackDpi = 160f;

    public static float EffectiveDpi { get; private set; } = DesktopFallbackDpi;

    public static void Initialize()
    {
        float dpi = Screen.dpi;
        float fallback = Application.platform == RuntimePlatform.IPhonePlayer ? IosFallbackDpi
            : Application.platform == RuntimePlatform.Android ? AndroidFallbackDpi
            : DesktopFallbackDpi;

        // A reported value of 0 or less means unknown, so the platform default is used instead.
        EffectiveDpi = dpi > 0f ? dpi : fallback;

        AttitudeSensor attitudeSensor = AttitudeSensor.current;
        if (attitudeSensor != null)
        {
            InputSystem.EnableDevice(attitudeSensor);
        }
    }

    public static float PixelsToInches(float pixels)
    {
        // Example: 192 pixels at 96 dpi is 2 inches.
        float safeDpi = Mathf.Max(EffectiveDpi, 1f);
        return pixels / safeDpi;
    }
}
