/*
 * The Display methods pick one of two layouts and reset elapsed time and lifetime, and
 * ApplyExitAnimation can then overwrite that lifetime, so the order of the manager's calls decides
 * which lifetime counts. Evaluate turns elapsed time, lifetime and the fade settings into canvas
 * alpha and scale. It runs when either animation is applied and on each Update. Update deactivates
 * the entry once elapsed reaches lifetime, so a zero lifetime hides it on its first frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One pooled kill-feed entry. A feed manager fills it (Display*), sets its entry and exit
/// animation, then activates it; it pops in, stays for its lifetime, fades out and deactivates
/// itself, which returns it to the pool.
/// </summary>
public class FeedMessage : MonoBehaviour
{
    [Header("Kill Layout")]
    [SerializeField] private GameObject killLayout;
    [SerializeField] private TMP_Text killerText;
    [SerializeField] private TMP_Text victimText;
    [SerializeField] private Image weaponIcon;

    [Header("Event Layout")]
    [SerializeField] private GameObject eventLayout;
    [SerializeField] private TMP_Text eventText;

    [Header("Animation")]
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private RectTransform scaleTarget;

    /// <summary>
    /// Negative until the first event display records the inspector font size and style, so later
    /// plain event lines can undo a styled one.
    /// </summary>
    private float defaultEventFontSize = -1f;
    private FontStyles defaultEventFontStyle;

    private float elapsed;
    private float lifetime;
    private float fadeInDuration;
    private float fadeOutDuration;
    /// <summary>
    /// Scale the entry starts from during fade-in, easing to 1.
    /// </summary>
    private float popScale = 1f;

    // ------------------------------------------------------------------
    //  Content
    // ------------------------------------------------------------------
    public void DisplayKillMessage(string killer, Color killerColor, string victim, Color victimColor, Sprite weapon, float messageLifetime)
    {
        ShowLayout(isKill: true);
        SetText(killerText, killer, killerColor);
        SetText(victimText, victim, victimColor);
        SetIcon(weapon);
        ResetTiming(messageLifetime);
    }

    public void DisplayEnvironmentDeathMessage(string victim, Color victimColor, Sprite causeIcon, float messageLifetime)
    {
        ShowLayout(isKill: true);
        // The killer text is cleared but still coloured, so the line shows only the victim and the
        // cause icon.
        SetText(killerText, string.Empty, victimColor);
        SetText(victimText, victim, victimColor);
        SetIcon(causeIcon);
        ResetTiming(messageLifetime);
    }

    public void DisplayEventMessage(string message, Color color, float messageLifetime)
    {
        ShowLayout(isKill: false);
        // The recorded style is restored before any per-message styling, because this pooled entry
        // may last have shown a bold line at another size.
        RestoreEventStyle();
        SetText(eventText, message, color);
        ResetTiming(messageLifetime);
    }

    /// <summary>An event line in bold at <paramref name="fontSize"/> (kill streaks).</summary>
    public void DisplayStyledEventMessage(string message, Color color, float messageLifetime, float fontSize)
    {
        ShowLayout(isKill: false);
        RestoreEventStyle();
        if (eventText)
        {
            eventText.fontSize = fontSize;
            eventText.fontStyle = FontStyles.Bold;
        }
        SetText(eventText, message, color);
        ResetTiming(messageLifetime);
    }

    // ------------------------------------------------------------------
    //  Animation and lifetime
    // ------------------------------------------------------------------
    public void ApplyEntryAnimation(float fadeIn, float pop)
    {
        fadeInDuration = Mathf.Max(0f, fadeIn);
        popScale = pop;
        // Evaluated at once, so with elapsed 0 the entry already has its starting alpha and
        // popScale before its first Update.
        Evaluate();
    }

    public void ApplyExitAnimation(float messageLifetime, float fadeOut)
    {
        lifetime = Mathf.Max(0f, messageLifetime);
        fadeOutDuration = Mathf.Max(0f, fadeOut);
        Evaluate();
    }

    /// <summary>Shortens the time left to at most <paramref name="remainingLifetime"/> seconds.</summary>
    public void ReduceLifetimeTo(float remainingLifetime)
    {
        // Never extends the lifetime: with lifetime 4 and elapsed 1, ReduceLifetimeTo(1) gives 2,
        // while ReduceLifetimeTo(5) keeps 4. Evaluate measures the fade-out from this new end, so
        // the fade starts earlier.
        lifetime = Mathf.Min(lifetime, elapsed + Mathf.Max(0f, remainingLifetime));
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        // Checked before Evaluate, so the frame that ends the lifetime hides the entry instead of
        // drawing it.
        if (elapsed >= lifetime)
        {
            gameObject.SetActive(false);
            return;
        }

        Evaluate();
    }

    private void Evaluate()
    {
        float alpha = 1f;
        float scale = 1f;

        // Alpha rises linearly and scale eases from popScale to 1: with fade-in 0.2, pop 1.3 and
        // elapsed 0.1, alpha is 0.5 and scale is 1.15.
        if (fadeInDuration > 0f && elapsed < fadeInDuration)
        {
            float t = elapsed / fadeInDuration;
            alpha = t;
            scale = Mathf.Lerp(popScale, 1f, t);
        }

        float timeLeft = lifetime - elapsed;
        // Taking the lower alpha keeps a short lifetime from brightening where the two fades
        // overlap. With lifetime 3, fade-out 0.5 and elapsed 2.8, alpha is 0.4.
        if (fadeOutDuration > 0f && timeLeft < fadeOutDuration)
            alpha = Mathf.Min(alpha, Mathf.Clamp01(timeLeft / fadeOutDuration));

        if (canvasGroup) canvasGroup.alpha = alpha;
        if (scaleTarget) scaleTarget.localScale = Vector3.one * scale;
    }

    private void ResetTiming(float messageLifetime)
    {
        elapsed = 0f;
        lifetime = Mathf.Max(0f, messageLifetime);
    }

    // ------------------------------------------------------------------
    //  Helpers
    // ------------------------------------------------------------------
    private void ShowLayout(bool isKill)
    {
        if (killLayout) killLayout.SetActive(isKill);
        if (eventLayout) eventLayout.SetActive(!isKill);
    }

    private void RestoreEventStyle()
    {
        if (!eventText) return;

        // The first call only records the defaults, before DisplayStyledEventMessage can overwrite
        // them.
        if (defaultEventFontSize < 0f)
        {
            defaultEventFontSize = eventText.fontSize;
            defaultEventFontStyle = eventText.fontStyle;
            return;
        }

        eventText.fontSize = defaultEventFontSize;
        eventText.fontStyle = defaultEventFontStyle;
    }

    private void SetIcon(Sprite sprite)
    {
        if (!weaponIcon) return;

        weaponIcon.sprite = sprite;
        // A Sprite converts to bool, so a null icon hides the image.
        weaponIcon.enabled = sprite;
    }

    private static void SetText(TMP_Text target, string value, Color color)
    {
        if (!target) return;

        // Null is written as an empty string.
        target.text = value ?? string.Empty;
        target.color = color;
    }
}
