/*
 * Stores wing flap mode configs as an asset and copies them into or out of a DualWingFlapHandler,
 * doing nothing when the handler is missing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AetherKrafte/Dual Wing Flap Config", fileName = "DualWingFlapConfig")]
public class DualWingFlapConfigAsset : ScriptableObject
{
    public WingFlapModeConfig[] modeConfigs;

    public void ApplyToHandler(DualWingFlapHandler handler)
    {
        if (!handler) return;
        handler.ImportModeConfigs(modeConfigs);
    }

    public void CaptureFromHandler(DualWingFlapHandler handler)
    {
        if (!handler) return;
        modeConfigs = handler.ExportModeConfigs();
    }
}
