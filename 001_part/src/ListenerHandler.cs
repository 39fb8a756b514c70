/*
 * Turns the AudioListener on this object on or off whenever the assigned game event raises its
 * toggle, subscribing while enabled and unsubscribing on disable.
 */
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class ListenerHandler : MonoBehaviour
{
    [SerializeField]
    private GameEvent toggleListenerEvent;

    private AudioListener listener;

    void Awake() => listener = GetComponent<AudioListener>();

    void OnEnable()
    {
        if (toggleListenerEvent)
            toggleListenerEvent.OnToggleEventRaised += ToggleListener;
    }

    void OnDisable()
    {
        if (toggleListenerEvent)
            toggleListenerEvent.OnToggleEventRaised -= ToggleListener;
    }

    public void ToggleListener(bool toggle) => listener.enabled = toggle;
}
