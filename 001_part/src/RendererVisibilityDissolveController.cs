/*
 * Fades a set of renderers in and out by writing visibility and edge values into per-renderer
 * MaterialPropertyBlocks, and switches a set of colliders along with it. Each Play call stops any
 * running transition and starts a coroutine. That coroutine lerps from the last applied visibility
 * toward 0 or 1 over the configured duration, then zeroes the edge intensity and raises the
 * started and completed events. propertyBlocks must stay index-aligned with targetRenderers, which
 * EnsurePropertyBlocks rebuilds. Colliders are switched off for the whole of any transition and
 * are switched back on only once an appearance reaches full visibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Pool;

public class RendererVisibilityDissolveController : MonoBehaviour
{
    /// <summary>
    /// Edge look and length of one direction of the transition; appearance and disappearance each
    /// keep their own copy.
    /// </summary>
    [System.Serializable]
    private struct TransitionSettings
    {
        [ColorUsage(showAlpha: true, hdr: true)]
        public Color edgeColor;
        [Min(0f)]
        public float edgeWidth;
        [Min(0f)]
        public float edgeIntensity;
        [Min(0f)]
        public float duration;

        public TransitionSettings(Color edgeColor, float edgeWidth, float edgeIntensity, float duration)
        {
            this.edgeColor = edgeColor;
            this.edgeWidth = edgeWidth;
            this.edgeIntensity = edgeIntensity;
            this.duration = duration;
        }
    }

    [Header("Targets")]
    [SerializeField]
    private List<Renderer> targetRenderers = new List<Renderer>();
    [SerializeField]
    private List<Collider> targetColliders = new List<Collider>();

    [Header("Appearance")]
    [SerializeField]
    private TransitionSettings appearanceSettings = new TransitionSettings(Color.cyan, 0.05f, 1f, 0.5f);

    [Header("Disappearance")]
    [SerializeField]
    private TransitionSettings disappearanceSettings = new TransitionSettings(Color.cyan, 0.05f, 1f, 0.5f);

    /// <summary>
    /// One entry per renderer, at the same index; null stands for a renderer that was missing when
    /// the list was rebuilt.
    /// </summary>
    private readonly List<MaterialPropertyBlock> propertyBlocks = new List<MaterialPropertyBlock>();
    private Coroutine activeTransitionRoutine;
    /// <summary>
    /// The last clamped visibility written by ApplyState. New transitions start from it, so an
    /// interrupted fade continues from where it stopped.
    /// </summary>
    private float currentVisibility01 = 1f;

    private static readonly int Visibility01PropertyId = Shader.PropertyToID("_Visibility01");
    private static readonly int EdgeColorPropertyId = Shader.PropertyToID("_EdgeColor");
    private static readonly int EdgeWidthPropertyId = Shader.PropertyToID("_EdgeWidth");
    private static readonly int EdgeIntensityPropertyId = Shader.PropertyToID("_EdgeIntensity");

    public event System.Action OnAppearanceStarted;
    public event System.Action OnAppearanceCompleted;
    public event System.Action OnDisappearanceStarted;
    public event System.Action OnDisappearanceCompleted;

    /// <summary>
    /// Starts fully visible with no edge glow.
    /// </summary>
    private void Awake()
    {
        EnsurePropertyBlocks();
        ApplyState(1f, appearanceSettings.edgeColor, appearanceSettings.edgeWidth, 0f);
    }

    /// <summary>
    /// Only the collider state is changed up front; renderers are enabled so the fade-in can be
    /// seen.
    /// </summary>
    public void PlayAppearance()
    {
        if (activeTransitionRoutine != null)
            StopCoroutine(activeTransitionRoutine);
        activeTransitionRoutine = null;
        SetCollidersEnabled(false);
        SetRenderersEnabled(true);
        // StartCoroutine runs the routine up to its first yield before returning, so a
        // zero-duration transition and both of its events complete inside this call.
        Coroutine routine = StartCoroutine(TransitionRoutine(appearanceSettings, currentVisibility01, 1f, OnAppearanceStarted, OnAppearanceCompleted));
        if (activeTransitionRoutine == null)
            activeTransitionRoutine = routine;
    }

    /// <summary>
    /// Renderers are never disabled here; the hidden state comes only from the property values
    /// written at visibility 0.
    /// </summary>
    public void PlayDisappearance()
    {
        if (activeTransitionRoutine != null)
            StopCoroutine(activeTransitionRoutine);
        activeTransitionRoutine = null;
        SetCollidersEnabled(false);
        Coroutine routine = StartCoroutine(TransitionRoutine(disappearanceSettings, currentVisibility01, 0f, OnDisappearanceStarted, OnDisappearanceCompleted));
        if (activeTransitionRoutine == null)
            activeTransitionRoutine = routine;
    }

    /// <summary>
    /// Jumps to full visibility with no edge glow and no events, cancelling any running transition.
    /// </summary>
    public void SetVisibleImmediate()
    {
        if (activeTransitionRoutine != null)
        {
            StopCoroutine(activeTransitionRoutine);
            activeTransitionRoutine = null;
        }
        SetRenderersEnabled(true);
        SetCollidersEnabled(true);
        EnsurePropertyBlocks();
        ApplyState(1f, appearanceSettings.edgeColor, appearanceSettings.edgeWidth, 0f);
    }

    /// <summary>
    /// Leaves renderers enabled and writes visibility 0 using the appearance edge settings with a
    /// non-zero intensity, which matches the state an appearance would start from.
    /// </summary>
    public void SetHiddenImmediate()
    {
        if (activeTransitionRoutine != null)
        {
            StopCoroutine(activeTransitionRoutine);
            activeTransitionRoutine = null;
        }
        SetRenderersEnabled(true);
        SetCollidersEnabled(false);
        EnsurePropertyBlocks();
        ApplyState(0f, appearanceSettings.edgeColor, appearanceSettings.edgeWidth, appearanceSettings.edgeIntensity);
    }

    /// <summary>
    /// Editor context-menu action that replaces targetRenderers with every MeshRenderer and
    /// SkinnedMeshRenderer under this object, inactive ones included, using pooled temporary lists.
    /// It then rebuilds the blocks so the indices match.
    /// </summary>
    [ContextMenu("Find Renderers In Children")]
    private void FindRenderersInChildren()
    {
        targetRenderers.Clear();
        List<MeshRenderer> meshRenderers = CollectionPool<List<MeshRenderer>, MeshRenderer>.Get();
        List<SkinnedMeshRenderer> skinnedMeshRenderers = CollectionPool<List<SkinnedMeshRenderer>, SkinnedMeshRenderer>.Get();
        try
        {
            GetComponentsInChildren(true, meshRenderers);
            GetComponentsInChildren(true, skinnedMeshRenderers);
            foreach (var meshRenderer in meshRenderers)
                targetRenderers.Add(meshRenderer);
            foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
                targetRenderers.Add(skinnedMeshRenderer);
        }
        finally
        {
            CollectionPool<List<MeshRenderer>, MeshRenderer>.Release(meshRenderers);
            CollectionPool<List<SkinnedMeshRenderer>, SkinnedMeshRenderer>.Release(skinnedMeshRenderers);
        }
        EnsurePropertyBlocks();
    }

    /// <summary>
    /// Editor context-menu action that refills targetColliders from the colliders found under this
    /// object, inactive ones included.
    /// </summary>
    [ContextMenu("Find Colliders In Children")]
    private void FindCollidersInChildren()
    {
        targetColliders.Clear();
        List<Collider> foundColliders = CollectionPool<List<Collider>, Collider>.Get();
        try
        {
            GetComponentsInChildren(true, targetColliders);
            foreach (var foundCollider in foundColliders)
                targetColliders.Add(foundCollider);
        }
        finally
        {
            CollectionPool<List<Collider>, Collider>.Release(foundColliders);
        }
    }

    /// <summary>
    /// Rebuilds the blocks first so they match the current renderer list, then invokes onStarted.
    /// </summary>
    private IEnumerator TransitionRoutine(TransitionSettings settings, float startVisibility01, float targetVisibility01, System.Action onStarted, System.Action onCompleted)
    {
        EnsurePropertyBlocks();
        onStarted?.Invoke();
        float duration = Mathf.Max(0f, settings.duration);
        if (duration <= 0f)
        {
            ApplyState(targetVisibility01, settings.edgeColor, settings.edgeWidth, 0f);
            // Only an appearance (target 1) meets the 0.9 threshold, so a disappearance leaves
            // colliders disabled.
            if (targetVisibility01 > 0.9f)
                SetCollidersEnabled(true);
            activeTransitionRoutine = null;
            onCompleted?.Invoke();
            yield break;
        }
        // Uses scaled Time.deltaTime, so the fade pauses while the time scale is 0. Example: start
        // 0.4, target 1, duration 0.5; after 0.25 s progress is 0.5 and visibility is 0.7. The
        // full duration is used even though only part of the range is covered.
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float progress01 = Mathf.Clamp01(elapsed / duration);
            float visibility01 = Mathf.Lerp(startVisibility01, targetVisibility01, progress01);
            ApplyState(visibility01, settings.edgeColor, settings.edgeWidth, settings.edgeIntensity);
            yield return null;
        }
        // The final write sets edge intensity to 0 so the edge glow is gone once the transition is
        // done.
        ApplyState(targetVisibility01, settings.edgeColor, settings.edgeWidth, 0f);
        if (targetVisibility01 > 0.9f)
            SetCollidersEnabled(true);
        activeTransitionRoutine = null;
        onCompleted?.Invoke();
    }

    /// <summary>
    /// Rebuilds the list with one block per renderer, seeded from each renderer's existing block so
    /// other properties are kept.
    /// </summary>
    private void EnsurePropertyBlocks()
    {
        propertyBlocks.Clear();
        foreach (Renderer targetRenderer in targetRenderers)
        {
            if (!targetRenderer)
            {
                propertyBlocks.Add(null);
                continue;
            }
            MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
            targetRenderer.GetPropertyBlock(propertyBlock);
            propertyBlocks.Add(propertyBlock);
        }
    }

    /// <summary>
    /// Writes four shader properties on every live renderer. Each block is re-read from its
    /// renderer before the write, so properties set elsewhere survive. Negative edge intensity is
    /// raised to 0, and a null placeholder is replaced lazily.
    /// </summary>
    private void ApplyState(float visibility01, Color edgeColor, float edgeWidth, float edgeIntensity)
    {
        currentVisibility01 = Mathf.Clamp01(visibility01);
        for (int rendererIndex = 0; rendererIndex < targetRenderers.Count; ++rendererIndex)
        {
            Renderer targetRenderer = targetRenderers[rendererIndex];
            if (!targetRenderer)
                continue;
            MaterialPropertyBlock propertyBlock = propertyBlocks[rendererIndex];
            if (propertyBlock == null)
            {
                propertyBlock = new MaterialPropertyBlock();
                propertyBlocks[rendererIndex] = propertyBlock;
            }
            targetRenderer.GetPropertyBlock(propertyBlock);
            propertyBlock.SetFloat(Visibility01PropertyId, currentVisibility01);
            propertyBlock.SetColor(EdgeColorPropertyId, edgeColor);
            propertyBlock.SetFloat(EdgeWidthPropertyId, edgeWidth);
            propertyBlock.SetFloat(EdgeIntensityPropertyId, Mathf.Max(0f, edgeIntensity));
            targetRenderer.SetPropertyBlock(propertyBlock);
        }
    }

    /// <summary>
    /// Skips destroyed or unassigned entries; SetCollidersEnabled below does the same for
    /// colliders.
    /// </summary>
    private void SetRenderersEnabled(bool isEnabled)
    {
        foreach (Renderer targetRenderer in targetRenderers)
        {
            if (!targetRenderer)
                continue;
            targetRenderer.enabled = isEnabled;
        }
    }

    private void SetCollidersEnabled(bool isEnabled)
    {
        foreach (Collider targetCollider in targetColliders)
        {
            if (!targetCollider)
                continue;
            targetCollider.enabled = isEnabled;
        }
    }
}
