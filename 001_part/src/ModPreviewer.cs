using UnityEngine;

/// <summary>
/// Handles live preview of mods on a temporary plane instance.
/// Generates preview stats without committing them, allowing side-by-side comparison.
/// </summary>
public class ModPreviewer : MonoBehaviour
{
    [SerializeField]
    private PlaneStatsHandler previewInstance;

    [SerializeField]
    private PlaneDisplay display;

    private PlaneStatsHandler target;

    /// <summary>
    /// Initialize the previewer with the plane it will preview for.
    /// </summary>
    public void Init(PlaneStatsHandler targetHandler)
    {
        if (!previewInstance || !targetHandler)
            return;

        target = targetHandler;
        // Mirror the target's data so stats are derived from equal baselines
        previewInstance.planeData = target.planeData;
    }

    /// <summary>
    /// Live-preview a specific mod in a specific slot and update the display comparison.
    /// </summary>
    public void PreviewMod(PlaneMod mod, PlaneModSlotType slot)
    {
        if (!previewInstance || !display || !target)
            return;

        previewInstance.CachePlaneStats();
        // Keep the rest of the mods applied, but replace the relevant slot's mod
        previewInstance.ResetAllRuntimeModifiers();

        previewInstance.engineMod = slot == PlaneModSlotType.Engine ? mod : target.engineMod;

        previewInstance.frameMod = slot == PlaneModSlotType.Frame ? mod : target.frameMod;

        previewInstance.storageMod = slot == PlaneModSlotType.Storage ? mod : target.storageMod;

        previewInstance.systemMod = slot == PlaneModSlotType.System ? mod : target.systemMod;

        previewInstance.ApplyMods();

        // Show live comparison between target and preview
        display.CompareWithPreview(previewInstance);
    }

    /// <summary>
    /// Cancel preview and return to original stats.
    /// </summary>
    public void CancelPreview()
    {
        if (!display)
            return;

        display.ClearComparison();
    }
}
