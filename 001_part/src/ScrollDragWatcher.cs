/*
 * Forwards the EventSystem's begin-drag and end-drag callbacks on this object as plain C# events
 * that other scripts can subscribe to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollDragWatcher :
    MonoBehaviour, IBeginDragHandler, IEndDragHandler
{

    public event Action OnBeginDragEvent;
    public event Action OnEndDragEvent;

    public void OnBeginDrag(PointerEventData eventData)
    {
        OnBeginDragEvent?.Invoke();   // notify subscribers
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnEndDragEvent?.Invoke();
    }
}
