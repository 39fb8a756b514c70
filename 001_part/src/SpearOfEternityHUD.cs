/*
 * Drives a boss HUD from events raised by a SpearOfEternity component. It shows core HP and energy
 * fills, three ability cooldown widgets with energy-cost markers on a track, and a set of
 * status-effect icons. Awake clears the icons and subscribes to the boss events, and OnDestroy
 * removes the same handlers. Start places the markers and pulls a full snapshot from the boss, so
 * the HUD is correct before any event fires. The cooldown handlers keep a previous value for each
 * ability, so they can tell when a cooldown ends and play a pulse animation then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[DisallowMultipleComponent]
public sealed class SpearOfEternityHUD : MonoBehaviour
{
    [Header("Dependencies")]
    [SerializeField] private SpearOfEternity boss;
    [SerializeField] private ArcadeVisualLibrary visualLibrary;

    [Header("Primary Fills")]
    [SerializeField] private Image coreHpFill;
    [SerializeField] private Image energyFill;

    /// <summary>
    /// Used as the marker track's full length when there is no boss or the boss reports a MaxEnergy
    /// of zero or less.
    /// </summary>
    [Min(1f)]
    [SerializeField] private float fallbackMaxEnergy = 1000f;

    [Header("Energy Marker Layout")]
    [SerializeField] private RectTransform energyMarkerTrack;

    /// <summary>
    /// The main cannon fallback cost applies when there is no boss or its cost is not positive. The
    /// orbit breaker and reposition fallbacks apply only when there is no boss, so a zero cost from
    /// the boss hides their markers.
    /// </summary>
    [SerializeField] private RectTransform mainCannonEnergyMarker;
    [SerializeField] private Image mainCannonCooldownFill;
    [SerializeField] private Image mainCannonCooldownFillBackground;
    [SerializeField] private TMP_Text mainCannonCooldownText;
    [SerializeField] private Animator mainCannonAnimator;
    [Header("Main Cannon")]
    [Min(0f)]
    [SerializeField] private float mainCannonEnergyMarkerFallbackValue = 250f;
    [SerializeField] private Color mainCannonColor = Color.white;

    [SerializeField] private RectTransform orbitBreakerEnergyMarker;
    [SerializeField] private Image orbitBreakerCooldownFill;
    [SerializeField] private Image orbitBreakerCooldownFillBackground;
    [SerializeField] private TMP_Text orbitBreakerCooldownText;
    [SerializeField] private Animator orbitBreakerAnimator;
    [Header("Orbit Breaker")]
    [Min(0f)]
    [SerializeField] private float orbitBreakerEnergyMarkerFallbackValue = 400f;
    [SerializeField] private Color orbitBreakerColor = Color.white;

    [SerializeField] private RectTransform repositionEnergyMarker;
    [SerializeField] private Image repositionCooldownFill;
    [SerializeField] private Image repositionCooldownFillBackground;
    [SerializeField] private TMP_Text repositionCooldownText;
    [SerializeField] private Animator repositionAnimator;
    [Header("Reposition")]
    [Min(0f)]
    [SerializeField] private float repositionEnergyMarkerFallbackValue = 150f;
    [SerializeField] private Color repositionColor = Color.white;

    /// <summary>
    /// A blank trigger name turns that animation off, because TriggerAnimator skips blank names.
    /// </summary>
    [Header("Animation Triggers")]
    [SerializeField] private string pulseTriggerName = "Pulse";
    [SerializeField] private string activateTriggerName = "Activate";

    /// <summary>
    /// Slots from these two arrays are handed out alternately, left then right, so icons fill both
    /// sides evenly.
    /// </summary>
    [Header("Status Images")]
    [SerializeField] private Image[] statusImagesL;
    [SerializeField] private Image[] statusImagesR;

    /// <summary>
    /// A cooldown fraction above this value counts as still cooling down, and anything at or below
    /// it counts as ready.
    /// </summary>
    private const float CooldownReadyEpsilon = 0.0001f;
    /// <summary>
    /// A marker is drawn at full color once current energy reaches the ability's cost, and at half
    /// brightness before that.
    /// </summary>
    private const float MarkerInactiveIntensity = 0.5f;
    private const float MarkerActiveIntensity = 1f;
    private const float CooldownTextMinAlpha = 0.5f;

    /// <summary>
    /// Starts at -1, which is below the ready threshold, so the first event can't count as a
    /// cooldown that just ended. SyncFromBoss overwrites these values in Start.
    /// </summary>
    private float lastMainCannonCooldown01 = -1f;
    private float lastOrbitBreakerCooldown01 = -1f;
    private float lastRepositionCooldown01 = -1f;

    /// <summary>
    /// Maps each modifier key to the slot showing its icon. usedStatusSlots holds the same slot
    /// indices, and the two are always added to and removed from together.
    /// </summary>
    private readonly Dictionary<string, StatusIconSlot> activeStatusSlots = new Dictionary<string, StatusIconSlot>();
    private readonly HashSet<int> usedStatusSlots = new HashSet<int>();

    private void Awake()
    {
        // Runs before the boss check, so any sprites set in the Inspector are hidden even when no
        // boss is assigned.
        ClearAllStatusImages();

        if (boss == null)
            return;

        boss.OnCoreHp01Changed += SetCoreHp01;
        boss.OnEnergy01Changed += HandleEnergy01Changed;
        boss.OnMainCannonCooldown01Changed += HandleMainCannonCooldown01Changed;
        boss.OnOrbitBreakerCooldown01Changed += HandleOrbitBreakerCooldown01Changed;
        boss.OnRepositionCooldown01Changed += HandleRepositionCooldown01Changed;
        boss.OnStatusModifierApplied += HandleStatusModifierApplied;
        boss.OnStatusModifierRemoved += HandleStatusModifierRemoved;

        boss.OnMainCannonUsed += HandleMainCannonUsed;
        boss.OnOrbitBreakerUsed += HandleOrbitBreakerUsed;
        boss.OnRepositionUsed += HandleRepositionUsed;
    }

    private void Start()
    {
        // The markers are placed first, and SyncFromBoss then recolors them through
        // HandleEnergy01Changed using the boss's actual energy.
        RefreshEnergyMarkers();
        SyncFromBoss();
        SyncStatusEffectsFromBoss();
    }

    private void OnDestroy()
    {
        if (boss == null)
            return;

        boss.OnCoreHp01Changed -= SetCoreHp01;
        boss.OnEnergy01Changed -= HandleEnergy01Changed;
        boss.OnMainCannonCooldown01Changed -= HandleMainCannonCooldown01Changed;
        boss.OnOrbitBreakerCooldown01Changed -= HandleOrbitBreakerCooldown01Changed;
        boss.OnRepositionCooldown01Changed -= HandleRepositionCooldown01Changed;
        boss.OnStatusModifierApplied -= HandleStatusModifierApplied;
        boss.OnStatusModifierRemoved -= HandleStatusModifierRemoved;

        boss.OnMainCannonUsed -= HandleMainCannonUsed;
        boss.OnOrbitBreakerUsed -= HandleOrbitBreakerUsed;
        boss.OnRepositionUsed -= HandleRepositionUsed;
    }

    private void SetCoreHp01(float value) => SetFill01(value, coreHpFill);

    private void HandleEnergy01Changed(float value)
    {
        SetFill01(value, energyFill);
        // Marker brightness depends on the boss's CurrentEnergy, read fresh, and not on the
        // normalized value passed in.
        RefreshAbilityMarkerColors();
    }

    private void HandleMainCannonCooldown01Changed(float value)
    {
        // The seconds remaining are read from the boss when the event arrives and are used only
        // for the countdown text.
        HandleCooldownChanged(
            value,
            ref lastMainCannonCooldown01,
            mainCannonCooldownFill,
            mainCannonCooldownFillBackground,
            mainCannonCooldownText,
            mainCannonColor,
            mainCannonAnimator,
            GetMainCannonCooldownRemaining());
    }

    private void HandleOrbitBreakerCooldown01Changed(float value)
    {
        HandleCooldownChanged(
            value,
            ref lastOrbitBreakerCooldown01,
            orbitBreakerCooldownFill,
            orbitBreakerCooldownFillBackground,
            orbitBreakerCooldownText,
            orbitBreakerColor,
            orbitBreakerAnimator,
            GetOrbitBreakerCooldownRemaining());
    }

    private void HandleRepositionCooldown01Changed(float value)
    {
        HandleCooldownChanged(
            value,
            ref lastRepositionCooldown01,
            repositionCooldownFill,
            repositionCooldownFillBackground,
            repositionCooldownText,
            repositionColor,
            repositionAnimator,
            GetRepositionCooldownRemaining());
    }

    private void HandleMainCannonUsed() => HandleAbilityUsed(mainCannonAnimator, mainCannonCooldownText);
    private void HandleOrbitBreakerUsed() => HandleAbilityUsed(orbitBreakerAnimator, orbitBreakerCooldownText);
    private void HandleRepositionUsed() => HandleAbilityUsed(repositionAnimator, repositionCooldownText);

    private void HandleStatusModifierApplied(StatModifier modifier) => ShowStatusModifier(modifier);
    private void HandleStatusModifierRemoved(StatModifier modifier) => ClearStatusModifier(modifier);

    private void SyncStatusEffectsFromBoss()
    {
        // Clears everything and rebuilds from the handler's active modifiers, so icons left over
        // from before are dropped.
        ClearAllStatusImages();

        if (boss == null)
            return;

        AppendActiveModifiers(boss.StatusHandler);
    }

    private void AppendActiveModifiers(StatusHandler handler)
    {
        if (handler == null)
            return;

        foreach (StatModifier modifier in handler.ActiveModifiers)
            ShowStatusModifier(modifier);
    }

    /// <summary>
    /// A modifier whose key is already shown is ignored. If no slot is free, the icon is dropped
    /// and not queued, and it won't appear later when another slot frees up.
    /// </summary>
    private void ShowStatusModifier(StatModifier modifier)
    {
        if (modifier == null || visualLibrary == null)
            return;

        string key = GetStatusModifierKey(modifier);

        if (string.IsNullOrWhiteSpace(key) || activeStatusSlots.ContainsKey(key))
            return;

        // The sprite is looked up before a slot is taken, so a modifier with no sprite never uses
        // up a slot.
        if (!visualLibrary.TryGetStatusEffectSprite(modifier, out Sprite sprite, out bool isUnique) || sprite == null)
            return;

        if (!TryAllocateStatusSlot(out StatusIconSlot slot))
            return;

        // Unique effects are shown white, and other effects are tinted by whether they are a buff
        // or a debuff.
        Color iconColor = GetStatusIconColor(modifier, isUnique);

        slot.image.sprite = sprite;
        slot.image.color = iconColor;

        activeStatusSlots[key] = slot;
        usedStatusSlots.Add(slot.index);
    }

    /// <summary>
    /// A modifier that never got a slot has no entry in the dictionary, so removing it does
    /// nothing. A freed slot is picked up again by the next allocation that reaches it in order.
    /// </summary>
    private void ClearStatusModifier(StatModifier modifier)
    {
        if (modifier == null)
            return;

        string key = GetStatusModifierKey(modifier);

        if (!activeStatusSlots.TryGetValue(key, out StatusIconSlot slot))
            return;

        slot.image.sprite = null;
        slot.image.color = Color.clear;

        activeStatusSlots.Remove(key);
        usedStatusSlots.Remove(slot.index);
    }

    private void ClearAllStatusImages()
    {
        // Every image in both arrays is cleared, including images that were never tracked in the
        // dictionary.
        activeStatusSlots.Clear();
        usedStatusSlots.Clear();

        ClearStatusImageArray(statusImagesL);
        ClearStatusImageArray(statusImagesR);
    }

    private static void ClearStatusImageArray(Image[] images)
    {
        if (images == null)
            return;

        foreach (Image image in images)
        {
            if (image == null)
                continue;

            image.sprite = null;
            image.color = Color.clear;
        }
    }

    /// <summary>
    /// Returns the first free slot in alternating order. For example, with 2 left and 3 right
    /// images the loop runs 3 times and checks indices 0 (L0), 1 (R0), 2 (L1), 3 (R1) and 5 (R2).
    /// Index 4 is skipped because there is no L2. Null images are skipped too.
    /// </summary>
    private bool TryAllocateStatusSlot(out StatusIconSlot slot)
    {
        // Loops up to the longer array's length, so the extra images in the longer array are still
        // reached.
        int maxIndexCount = Mathf.Max(statusImagesL?.Length ?? 0, statusImagesR?.Length ?? 0);

        for (int i = 0; i < maxIndexCount; i++)
        {
            // Order = [L[0], R[0], L[1], R[1], ...]
            if (TryGetStatusSlot(i * 2, statusImagesL, i, out slot) && !usedStatusSlots.Contains(slot.index))
                return true;

            if (TryGetStatusSlot(i * 2 + 1, statusImagesR, i, out slot) && !usedStatusSlots.Contains(slot.index))
                return true;
        }

        slot = default;
        return false;
    }

    /// <summary>
    /// slotIndex is the position in the alternating order, while arrayIndex is the position inside
    /// sourceArray. An index out of range, a null array or a null image gives false with a default
    /// slot.
    /// </summary>
    private static bool TryGetStatusSlot(int slotIndex, Image[] sourceArray, int arrayIndex, out StatusIconSlot slot)
    {
        slot = default;

        if (sourceArray == null || arrayIndex < 0 || arrayIndex >= sourceArray.Length)
            return false;

        Image image = sourceArray[arrayIndex];

        if (image == null)
            return false;

        slot = new StatusIconSlot(slotIndex, image);
        return true;
    }

    /// <summary>
    /// Modifiers from the same source with the same name and stat type share one key and one icon.
    /// For example, source id "A", a blank buffName and a statType that prints as "Speed" give
    /// "A|Speed|Speed". A missing source gives an empty first part.
    /// </summary>
    private static string GetStatusModifierKey(StatModifier modifier)
    {
        string sourceId = modifier.source != null ? modifier.source.SourceId : string.Empty;
        string identity = !string.IsNullOrWhiteSpace(modifier.buffName) ? modifier.buffName : modifier.statType.ToString();

        return $"{sourceId}|{identity}|{modifier.statType}";
    }

    private static Color GetStatusIconColor(StatModifier modifier, bool isUnique)
    {
        if (isUnique)
            return Color.white;

        return modifier.isBuff ? Color.blue : Color.red;
    }

    private void HandleCooldownChanged(
        float currentValue,
        ref float previousValue,
        Image fill,
        Image fillBackground,
        TMP_Text cooldownText,
        Color baseColor,
        Animator abilityAnimator,
        float remainingSeconds)
    {
        // A value of 1 means the cooldown has just started and 0 means the ability is ready.
        currentValue = Mathf.Clamp01(currentValue);

        if (fill != null)
            fill.fillAmount = currentValue;

        // The background fades in as the cooldown runs out. At 0.75 it is the base color times
        // 0.25, and at 0 it is the full base color.
        if (fillBackground != null)
            fillBackground.color = ScaleColor(baseColor, 1f - currentValue);

        // These flags compare the last stored fraction with the new one, so the change from
        // cooling down to ready is caught exactly once.
        bool wasOnCooldown = previousValue > CooldownReadyEpsilon;
        bool isOnCooldown = currentValue > CooldownReadyEpsilon;
        bool becameReady = wasOnCooldown && !isOnCooldown;

        if (isOnCooldown && !wasOnCooldown && cooldownText != null)
            SetTextAlpha(cooldownText, CooldownTextMinAlpha);

        if (cooldownText != null)
        {
            // Remaining seconds are rounded up, so 2.1 s shows "3", and the text is empty once
            // ready.
            cooldownText.text = isOnCooldown
                ? Mathf.CeilToInt(remainingSeconds).ToString()
                : string.Empty;

            // The alpha runs from 0.5 at the start of the cooldown (value 1) to 0.75 halfway
            // through, and nearly 1 just before it ends.
            if (isOnCooldown)
                SetTextAlpha(cooldownText, Mathf.Lerp(1f, CooldownTextMinAlpha, currentValue));
        }

        // Once the ability is ready, the countdown is hidden and the pulse plays. Because
        // previousValue is updated below, this does not repeat on the next event.
        if (becameReady)
        {
            if (cooldownText != null)
                SetTextAlpha(cooldownText, 0f);

            TriggerPulse(abilityAnimator);
        }

        previousValue = currentValue;
    }

    private void HandleAbilityUsed(Animator abilityAnimator, TMP_Text cooldownText)
    {
        // Hides the countdown when the ability fires. The next cooldown event sets its alpha
        // again.
        if (cooldownText != null)
            SetTextAlpha(cooldownText, 0f);

        TriggerAnimator(abilityAnimator, activateTriggerName);
    }

    private void TriggerPulse(Animator abilityAnimator) => TriggerAnimator(abilityAnimator, pulseTriggerName);

    /// <summary>
    /// Called only from Start, so markers are not moved if the boss's max energy or costs change
    /// later.
    /// </summary>
    private void RefreshEnergyMarkers()
    {
        float maxEnergy = GetDisplayMaxEnergy();

        RefreshEnergyMarker(mainCannonEnergyMarker, GetMainCannonEnergyCost(), maxEnergy);
        RefreshEnergyMarker(orbitBreakerEnergyMarker, GetOrbitBreakerEnergyCost(), maxEnergy);
        RefreshEnergyMarker(repositionEnergyMarker, GetRepositionEnergyCost(), maxEnergy);
        RefreshAbilityMarkerColors();
    }

    private void RefreshEnergyMarker(RectTransform marker, float energyValue, float maxEnergy)
    {
        if (marker == null)
            return;

        // A marker is hidden when there is no track or when its cost is not strictly between 0 and
        // max energy. For example, a cost of 250 with a max of 1000 is shown at 0.25 along the
        // track.
        bool shouldDisplay = energyMarkerTrack != null && maxEnergy > 0f && energyValue > 0f && energyValue < maxEnergy;

        marker.gameObject.SetActive(shouldDisplay);

        if (!shouldDisplay)
            return;

        SetMarkerPosition01(marker, Mathf.Clamp01(energyValue / maxEnergy));
    }

    private void RefreshAbilityMarkerColors()
    {
        // With no boss, current energy counts as 0, so every marker with a positive cost shows at
        // half brightness.
        float currentEnergy = boss != null ? boss.CurrentEnergy : 0f;

        ApplyMarkerColor(mainCannonEnergyMarker, mainCannonColor, currentEnergy, GetMainCannonEnergyCost());
        ApplyMarkerColor(orbitBreakerEnergyMarker, orbitBreakerColor, currentEnergy, GetOrbitBreakerEnergyCost());
        ApplyMarkerColor(repositionEnergyMarker, repositionColor, currentEnergy, GetRepositionEnergyCost());
    }

    private static void ApplyMarkerColor(RectTransform marker, Color baseColor, float currentEnergy, float markerEnergy)
    {
        if (marker == null)
            return;

        // The Image is looked up again on every energy change, since it is not cached.
        Image image = marker.GetComponent<Image>();

        if (image == null)
            return;

        float intensity = currentEnergy >= markerEnergy ? MarkerActiveIntensity : MarkerInactiveIntensity;
        image.color = ScaleColor(baseColor, intensity);
    }

    private void SetMarkerPosition01(RectTransform marker, float normalizedPosition)
    {
        if (marker == null || energyMarkerTrack == null)
            return;

        // Interpolates across the track rect's local x range while keeping the marker's y. For a
        // rect from -200 to 200, the value 0.25 gives x = -100.
        Rect rect = energyMarkerTrack.rect;
        float localX = Mathf.Lerp(rect.xMin, rect.xMax, normalizedPosition);

        Vector2 anchoredPosition = marker.anchoredPosition;
        anchoredPosition.x = localX;
        marker.anchoredPosition = anchoredPosition;
    }

    private float GetDisplayMaxEnergy()
    {
        if (boss != null && boss.MaxEnergy > 0f)
            return boss.MaxEnergy;

        return fallbackMaxEnergy;
    }

    /// <summary>
    /// Unlike the other two cost getters, this one also falls back when the boss reports a cost of
    /// zero or less.
    /// </summary>
    private float GetMainCannonEnergyCost()
    {
        if (boss != null && boss.MainCannonEnergyCost > 0f)
            return boss.MainCannonEnergyCost;

        return mainCannonEnergyMarkerFallbackValue;
    }

    private float GetOrbitBreakerEnergyCost()
        => boss != null ? boss.OrbitBreakerEnergyCost : orbitBreakerEnergyMarkerFallbackValue;

    private float GetRepositionEnergyCost()
        => boss != null ? boss.RepositionEnergyCost : repositionEnergyMarkerFallbackValue;

    private void SyncFromBoss()
    {
        if (boss == null)
            return;

        SetCoreHp01(GetHealth01(boss.BossCoreHealth));
        // A max energy of zero or less gives an energy fill of 0 and avoids the division.
        HandleEnergy01Changed(boss.MaxEnergy > 0f ? boss.CurrentEnergy / boss.MaxEnergy : 0f);

        float mainCannon01 = GetCooldown01(GetMainCannonCooldownRemaining(), GetMainCannonCooldownTotal());
        float orbitBreaker01 = GetCooldown01(GetOrbitBreakerCooldownRemaining(), GetOrbitBreakerCooldownTotal());
        float reposition01 = GetCooldown01(GetRepositionCooldownRemaining(), GetRepositionCooldownTotal());

        // The previous values are stored before the visuals are applied, so the next cooldown
        // event compares against this snapshot. A cooldown already running therefore pulses when
        // it ends, and a ready one does not pulse.
        lastMainCannonCooldown01 = mainCannon01;
        lastOrbitBreakerCooldown01 = orbitBreaker01;
        lastRepositionCooldown01 = reposition01;

        ApplyCooldownVisualState(
            mainCannonCooldownFill,
            mainCannonCooldownFillBackground,
            mainCannonCooldownText,
            mainCannonColor,
            mainCannon01,
            GetMainCannonCooldownRemaining());

        ApplyCooldownVisualState(
            orbitBreakerCooldownFill,
            orbitBreakerCooldownFillBackground,
            orbitBreakerCooldownText,
            orbitBreakerColor,
            orbitBreaker01,
            GetOrbitBreakerCooldownRemaining());

        ApplyCooldownVisualState(
            repositionCooldownFill,
            repositionCooldownFillBackground,
            repositionCooldownText,
            repositionColor,
            reposition01,
            GetRepositionCooldownRemaining());
    }

    /// <summary>
    /// Does the same visual work as HandleCooldownChanged without detecting the change to ready, so
    /// it never plays the pulse. When the ability is ready it sets the text alpha straight to 0.
    /// </summary>
    private static void ApplyCooldownVisualState(
        Image fill,
        Image fillBackground,
        TMP_Text cooldownText,
        Color baseColor,
        float cooldown01,
        float remainingSeconds)
    {
        if (fill != null)
            fill.fillAmount = cooldown01;

        if (fillBackground != null)
            fillBackground.color = ScaleColor(baseColor, 1f - cooldown01);

        if (cooldownText == null)
            return;

        bool isOnCooldown = cooldown01 > CooldownReadyEpsilon;

        cooldownText.text = isOnCooldown
            ? Mathf.CeilToInt(remainingSeconds).ToString()
            : string.Empty;

        SetTextAlpha(
            cooldownText,
            isOnCooldown
                ? Mathf.Lerp(1f, CooldownTextMinAlpha, cooldown01)
                : 0f);
    }

    /// <summary>
    /// A missing boss or ability gives 0 remaining seconds, which shows the ability as ready.
    /// </summary>
    private float GetMainCannonCooldownRemaining()
        => boss != null && boss.MainCannon != null ? boss.MainCannon.CooldownTimeRemaining : 0f;

    private float GetMainCannonCooldownTotal()
        => boss != null && boss.MainCannon != null ? boss.MainCannon.CooldownDuration : 0f;

    private float GetOrbitBreakerCooldownRemaining()
        => boss != null && boss.OrbitBreaker != null ? boss.OrbitBreaker.CooldownTimeRemaining : 0f;

    private float GetOrbitBreakerCooldownTotal()
        => boss != null && boss.OrbitBreaker != null ? boss.OrbitBreaker.CooldownDuration : 0f;

    private float GetRepositionCooldownRemaining()
        => boss != null && boss.Reposition != null ? boss.Reposition.CooldownTimeRemaining : 0f;

    private float GetRepositionCooldownTotal()
        => boss != null && boss.Reposition != null ? boss.Reposition.CooldownDuration : 0f;

    private static void SetFill01(float value, Image fill)
    {
        if (fill == null)
            return;

        fill.fillAmount = Mathf.Clamp01(value);
    }

    /// <summary>
    /// CurrentHP is cast to float before dividing, so 30 out of 120 gives 0.25 and not 0. A MaxHP
    /// of zero or less gives 0.
    /// </summary>
    private static float GetHealth01(TestHealthComponent health)
    {
        if (health == null)
            return 0f;

        return health.MaxHP <= 0
            ? 0f
            : Mathf.Clamp01((float)health.CurrentHP / health.MaxHP);
    }

    /// <summary>
    /// A cooldown of 3 s remaining out of 12 s gives 0.25. A total of zero or less counts as ready.
    /// </summary>
    private static float GetCooldown01(float remaining, float total)
    {
        if (total <= 0f)
            return 0f;

        return Mathf.Clamp01(remaining / total);
    }

    /// <summary>
    /// Unity's Color multiplication scales all four channels, alpha included, so a scale of 0 gives
    /// fully transparent black.
    /// </summary>
    private static Color ScaleColor(Color color, float scale)
    {
        color *= Mathf.Clamp01(scale);
        return color;
    }

    /// <summary>
    /// Only the alpha is changed and the RGB of the text color is kept. This does no null check, so
    /// callers check the text first.
    /// </summary>
    private static void SetTextAlpha(TMP_Text text, float alpha)
    {
        Color textColor = text.color;
        textColor.a = Mathf.Clamp01(alpha);
        text.color = textColor;
    }

    /// <summary>
    /// ResetTrigger followed by SetTrigger leaves the trigger set once. A missing animator or a
    /// blank name makes this do nothing.
    /// </summary>
    private static void TriggerAnimator(Animator animator, string triggerName)
    {
        if (animator == null || string.IsNullOrWhiteSpace(triggerName))
            return;

        animator.ResetTrigger(triggerName);
        animator.SetTrigger(triggerName);
    }

    /// <summary>
    /// Pairs an image with its position in the alternating left/right order. That position is the
    /// value stored in usedStatusSlots.
    /// </summary>
    private readonly struct StatusIconSlot
    {
        public readonly int index;
        public readonly Image image;

        public StatusIconSlot(int index, Image image)
        {
            this.index = index;
            this.image = image;
        }
    }
}
