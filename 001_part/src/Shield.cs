using System;
using UnityEngine;

/// <summary>
/// Team shield around a lifeline: a trigger volume with a tinted visual. Planes and missiles read
/// its team when they enter it; switching it off disables the volume and tells everyone inside
/// through <see cref="OnShieldDeactivated"/>.
/// </summary>
[DisallowMultipleComponent]
public class Shield : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Collider shieldCollider;
    [SerializeField] private Renderer shieldRenderer;
    [SerializeField] private ParticleSystem impactEffect;

    [Header("Visual")]
    [Range(0f, 1f)]
    [SerializeField] private float shieldAlpha = 0.25f;

    [NonSerialized] public TestLifeline parentLifeline;

    public event Action OnShieldDeactivated;

    public Team Team { get; private set; } = Team.Undefined;

    /// <summary>
    /// World bounds of the shield volume. While the volume is switched off the last bounds it had
    /// are kept, so spawn and block checks still know its extent.
    /// </summary>
    public Bounds ShieldBounds
    {
        get
        {
            CacheReferences();
            if (shieldCollider && shieldCollider.enabled)
                lastBounds = shieldCollider.bounds;
            return lastBounds;
        }
    }

    private Bounds lastBounds;
    private bool isShieldActive = true;

    private void Awake() => CacheReferences();

    public void Initialize(Team team, Color color)
    {
        CacheReferences();
        Team = team;
        parentLifeline = GetComponentInParent<TestLifeline>();

        if (shieldRenderer)
        {
            color.a = shieldAlpha;
            shieldRenderer.material.color = color;
        }

        if (shieldCollider && shieldCollider.enabled)
            lastBounds = shieldCollider.bounds;
    }

    public void ToggleShieldState(bool isActive)
    {
        CacheReferences();
        bool wasActive = isShieldActive;

        // Bounds are captured before the volume goes away.
        if (shieldCollider && shieldCollider.enabled)
            lastBounds = shieldCollider.bounds;

        isShieldActive = isActive;
        if (shieldCollider) shieldCollider.enabled = isActive;
        if (shieldRenderer) shieldRenderer.enabled = isActive;

        if (wasActive && !isActive)
            OnShieldDeactivated?.Invoke();
    }

    public void PlayImpactEffect(Vector3 hitPosition)
    {
        if (!isShieldActive || !impactEffect)
            return;

        impactEffect.transform.position = hitPosition;
        impactEffect.Play(true);
    }

    private void CacheReferences()
    {
        if (!shieldCollider) shieldCollider = GetComponent<Collider>();
        if (!shieldRenderer) shieldRenderer = GetComponent<Renderer>();
    }
}
