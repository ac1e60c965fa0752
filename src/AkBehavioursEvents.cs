using System;
using UnityEngine;

/// Class to trigger wwise audio events when an object is enabled, disabled, starts or its destroyed
public class AkBehavioursEvents : MonoBehaviour, IPoolable
{
    [Serializable]
    public struct wiseEventSwitch
    {
        public string eventName;
        public string switchGroup;
        public string switchValue;
    }

    public GameObject source;

    [SerializeField]
    bool checkIfInRange = false;

    // the audio event and switches triggered when this object is enabled
    [SerializeField]
    wiseEventSwitch enableEvent;

    // the audio event and switches triggered when this object starts
    [SerializeField]
    wiseEventSwitch startEvent;

    // the audio event and switches triggered when this object is disabled
    [SerializeField]
    wiseEventSwitch disableEvent;

    // the audio event and switches triggered when this object is destroyed
    [SerializeField]
    wiseEventSwitch destroyEvent;

    /// <summary>
    /// Ensures the destroy event fires at most once per pool cycle. PoolAwake clears it.
    /// </summary>
    bool destroyUsed = false;

    private void TriggerEvent(wiseEventSwitch ev)
    {
        if (!source)
        {
            source = this.gameObject;
        }

        // The switch is applied only when both group and value are given, and before the event so
        // the event uses it.
        if (!string.IsNullOrEmpty(ev.switchGroup) && !string.IsNullOrEmpty(ev.switchValue))
        {
            AkSoundEngine.SetSwitch(ev.switchGroup, ev.switchValue, source);
        }

        // An empty event name means no sound for this hook.
        if (!string.IsNullOrEmpty(ev.eventName))
        {
            WwiseEventManager.SendSFXEvent(ev.eventName, source, checkIfInRange);
        }
    }

    // New method to be used with pool. More space for pool related tasks, pool awakes and starts when obj gets instantiated
    public void PoolAwake(bool firstTime)
    {
        destroyUsed = false;
    }

    public void PoolStart(bool firstTime)
    {
        // On the first spawn Unity's Start already sent the start event. Only reuses from the pool
        // send it here, which avoids a double start sound.
        if (!firstTime)
        {
            TriggerEvent(startEvent);
        }
    }

    private void Start()
    {
        TriggerEvent(startEvent);
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        if (!destroyUsed)
        {
            destroyUsed = true;
            TriggerEvent(destroyEvent);
        }
    }

    private void Destroy()
    {
        if (!destroyUsed)
        {
            destroyUsed = true;
            TriggerEvent(destroyEvent);
        }
    }

    private void OnEnable()
    {
        TriggerEvent(enableEvent);
    }

    private void OnDisable()
    {
        TriggerEvent(disableEvent);
    }
}
