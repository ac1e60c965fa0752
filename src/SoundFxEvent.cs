/*
 * Sends a configured sound event when the object starts and another when it is destroyed, skipping
 * empty names. The pool hooks repeat these for reused objects. PoolStart calls Start on reuse, and
 * PoolOnDestroy calls OnDestroy when the object goes back to the pool instead of being destroyed.
 */
using UnityEngine;

public class SoundFxEvent : MonoBehaviour, IPoolable
{

    [SerializeField]
    string startEventName = string.Empty;

    [SerializeField]
    string destroyEventName = string.Empty;

    void OnDestroy()
    {
        if(!string.IsNullOrEmpty(destroyEventName))
            WwiseEventManager.SendSFXEvent(destroyEventName, gameObject, true);
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(startEventName))
            WwiseEventManager.SendSFXEvent(startEventName, gameObject, true);
    }

    void IPoolable.PoolAwake(bool firstTime) { }

    void IPoolable.PoolStart(bool firstTime) {
        if (!firstTime)
            Start();
    }

    void IPoolable.PoolOnDestroy(bool realDestroy) { 
        if (!realDestroy)
            OnDestroy();
    }
}
