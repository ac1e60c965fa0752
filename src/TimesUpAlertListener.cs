/*
 * Invokes its inspector-set event when the death timer turns critical, but only while the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class TimesUpAlertListener : MonoBehaviour
{
    [SerializeField]
    UnityEvent onTimesUpAlert;

    void Start()
    {
        // It subscribes only when listeners are set in the inspector; listeners added at runtime
        // with AddListener are not counted here.
        if (onTimesUpAlert.GetPersistentEventCount() > 0)
        {
            EventDispatcher.onDeathTimerCritical += onDeathTimerCritical;
        }
    }

    void OnDestroy()
    {
        EventDispatcher.onDeathTimerCritical -= onDeathTimerCritical;
    }

    void onDeathTimerCritical(int time)
    {
        if(enabled)
        {
            onTimesUpAlert.Invoke();
        }
    }
}
