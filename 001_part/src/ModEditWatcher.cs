using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using System.Collections.Generic;

/// <summary>
/// Global click-away watcher that hides the inventory grid when the player clicks
/// outside the selected equipped ModDisplay, and hides the confirmation panel when the
/// click is outside the selected inventory ModDisplay.
/// </summary>
public class ModEditWatcher : MonoBehaviour
{
    [SerializeField]
    private PlaneDisplay planeDisplay;

    private void OnEnable()
    {
        InputSystem.onEvent += HandleInputEvent;
    }

    private void OnDisable()
    {
        InputSystem.onEvent -= HandleInputEvent;
    }

    private void HandleInputEvent(InputEventPtr eventPtr, InputDevice device)
    {
        // Check if we have an active editing session — if not, exit early
        ModDisplay equippedDisplay = planeDisplay.SelectedEquippedModDisplay;
        if (equippedDisplay == null) return;

        // Only process clicks (not drags, hovers, or held buttons)
        if (Pointer.current == null || !Pointer.current.press.wasPressedThisFrame) return;

        // If the click is outside the equipped ModDisplay, hide the inventory grid
        if (!IsPointerOver(equippedDisplay.gameObject))
            planeDisplay.HideInventory();

        // If the click is outside the selected inventory ModDisplay,
        // hide the confirmation panel
        ModDisplay inventoryDisplay = planeDisplay.SelectedInventoryModDisplay;
        if (inventoryDisplay && !IsPointerOver(inventoryDisplay.gameObject))
            planeDisplay.HideConfirmationPanel();
    }

    /// <summary>
    /// Checks if the pointer is currently over the given GameObject or any of its children.
    /// </summary>
    private bool IsPointerOver(GameObject target)
    {
        if (!EventSystem.current || Pointer.current == null) return false;

        List<RaycastResult> results = new List<RaycastResult>();
        PointerEventData pointer = new PointerEventData(EventSystem.current)
        {
            position = Pointer.current.position.ReadValue()
        };

        EventSystem.current.RaycastAll(pointer, results);

        foreach (RaycastResult result in results)
        {
            if (result.gameObject == target || result.gameObject.transform.IsChildOf(target.transform))
                return true;
        }

        return false;
    }
}
