using UnityEngine;

// =============================================================  
//  PropellerVisualHandler  
//  Controls whether a jet uses:  
//      • static 3D propellers  
//      • OR  
//      • flipbook propellers  
//  Zero per-frame logic. Fully deterministic.  
// =============================================================  
[DisallowMultipleComponent]
public class PropellerVisualHandler : MonoBehaviour
{
    [Header("Propellers")]
    // Normal 3D propellers → ON when flipbook = false  
    [SerializeField] private GameObject[] staticPropellers;

    // Flipbook sprite-based propellers → ON when flipbook = true  
    [SerializeField] private GameObject[] flipbookPropellers;

    // Optional: initialize mode when enabled  
    [SerializeField] private bool useFlipbookOnEnable;

    /// <summary>
    /// Runs on every activation, so a re-enabled jet shows the stored mode.
    /// </summary>
    private void OnEnable()
    {
        // Set correct visual mode when this GameObject becomes active  
        SetPropellerMode(useFlipbookOnEnable);
    }

    // ---------------------------------------------------------  
    //  SetPropellerMode  
    //  Switches between:  
    //      FALSE → static propellers  
    //      TRUE  → flipbook propellers  
    // ---------------------------------------------------------  
    public void SetPropellerMode(bool useFlipbook)
    {
        // Stored so that re-enabling the object restores the mode last set at runtime instead of
        // the inspector value.
        useFlipbookOnEnable = useFlipbook;

        // The two sets are driven to opposite states.
        ToggleObjects(staticPropellers, !useFlipbook);
        ToggleObjects(flipbookPropellers, useFlipbook);
    }

    // ---------------------------------------------------------  
    //  Simple object toggle utility  
    // ---------------------------------------------------------  
    private static void ToggleObjects(GameObject[] objectsToToggle, bool isActive)
    {
        // Null arrays and missing or destroyed entries are skipped, so partly filled arrays are
        // allowed.
        if (objectsToToggle == null)
            return;

        foreach (var obj in objectsToToggle)
        {
            if (obj)
                obj.SetActive(isActive);
        }
    }
}
