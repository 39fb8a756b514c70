/*
 * Initialize must run with the player transform before any hit can show, because ShowDamageFrom
 * drops hits while the player is unset. Each hit becomes an ActiveIndicator that pairs a pool
 * image with the world-space source and a countdown. Update counts it down and writes it back, and
 * Apply turns the stored position into a rotation and an alpha each frame. Whether a pool image is
 * active is what marks it as busy or free.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows where incoming damage comes from: each hit raised on the damage event lights a pooled
/// indicator around the screen centre that points at the source (relative to the player's
/// heading, re-aimed every frame as the player turns) and fades out.
/// </summary>
public class DamageDirectionUIManager : MonoBehaviour
{
    [Header("Damage Event")]
    [Tooltip("Location event raised with the damage source position (the player's damage VFX event).")]
    [SerializeField] private GameEvent damageLocationEvent;

    [Header("Indicators")]
    [Tooltip("Indicator images; each one's RectTransform turns around its pivot at the screen centre.")]
    [SerializeField] private List<Image> indicatorPool = new List<Image>();
    [Min(0.01f)]
    [SerializeField] private float displayDuration = 1.5f;

    /// <summary>
    /// Kept in hit order, so index 0 is the oldest lit indicator, which TakeIndicator reuses when
    /// the pool runs out.
    /// </summary>
    private readonly List<ActiveIndicator> activeIndicators = new List<ActiveIndicator>();
    private Transform player;
    /// <summary>
    /// Start slot for the next free-slot search, so freed indicators are reused in turn rather than
    /// always from the first slot.
    /// </summary>
    private int nextIndicator;

    /// <summary>
    /// A struct, so Update must copy it out, change it and store it back at the same index, or the
    /// countdown is lost.
    /// </summary>
    private struct ActiveIndicator
    {
        public Image image;
        public Vector3 sourcePosition;
        public float timeLeft;
    }

    public void Initialize(Transform playerTransform)
    {
        player = playerTransform;
        activeIndicators.Clear();
        foreach (Image image in indicatorPool)
        {
            if (image) image.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        if (damageLocationEvent) damageLocationEvent.OnLocationEventRaised += ShowDamageFrom;
    }

    private void OnDisable()
    {
        if (damageLocationEvent) damageLocationEvent.OnLocationEventRaised -= ShowDamageFrom;
    }

    private void ShowDamageFrom(Vector3 sourcePosition)
    {
        if (!player || indicatorPool.Count == 0)
            return;

        Image image = TakeIndicator();
        if (!image)
            return;

        activeIndicators.Add(new ActiveIndicator { image = image, sourcePosition = sourcePosition, timeLeft = displayDuration });
        image.gameObject.SetActive(true);
        Apply(activeIndicators[activeIndicators.Count - 1]);
    }

    private void Update()
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for (int i = activeIndicators.Count - 1; i >= 0; i--)
        {
            ActiveIndicator indicator = activeIndicators[i];
            indicator.timeLeft -= Time.deltaTime;

            if (indicator.timeLeft <= 0f || !indicator.image || !player)
            {
                if (indicator.image) indicator.image.gameObject.SetActive(false);
                activeIndicators.RemoveAt(i);
                continue;
            }

            activeIndicators[i] = indicator;
            Apply(indicator);
        }
    }

    private void Apply(ActiveIndicator indicator)
    {
        // Angle of the source around the player's up axis, 0 straight ahead, positive to the right.
        Vector3 local = player.InverseTransformPoint(indicator.sourcePosition);
        // Atan2(x, z) is 0 for a source straight ahead and 90 for one directly to the right; local
        // (1, 0, 1) gives 45. The Z rotation is negated so a source on the right turns the
        // indicator clockwise.
        float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        indicator.image.transform.localRotation = Quaternion.Euler(0f, 0f, -angle);

        Color color = indicator.image.color;
        // Alpha is the share of displayDuration left: with 1.5 s, 0.75 s left gives half opacity.
        color.a = Mathf.Clamp01(indicator.timeLeft / displayDuration);
        indicator.image.color = color;
    }

    /// <summary>A free indicator, or the oldest one in use when all are lit.</summary>
    private Image TakeIndicator()
    {
        for (int i = 0; i < indicatorPool.Count; i++)
        {
            Image candidate = indicatorPool[(nextIndicator + i) % indicatorPool.Count];
            // Null slots are skipped, and an inactive image is free because Update deactivates
            // expired ones.
            if (candidate && !candidate.gameObject.activeSelf)
            {
                // The next search starts just past the taken slot: with 4 images, nextIndicator 3
                // and a hit at offset 2 (slot 1), the next search starts at slot 2.
                nextIndicator = (nextIndicator + i + 1) % indicatorPool.Count;
                return candidate;
            }
        }

        // With nothing tracked to reuse, the hit is dropped.
        if (activeIndicators.Count == 0)
            return null;

        // The reused image stays active, and ShowDamageFrom adds it again at the end of the list
        // with a fresh countdown.
        Image oldest = activeIndicators[0].image;
        activeIndicators.RemoveAt(0);
        return oldest;
    }
}
