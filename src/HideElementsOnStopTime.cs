/*
 * Hides the listed objects while TimeScaleHandler has time stopped and shows them again when time
 * restarts.
 */
using UnityEngine;

public class HideElementsOnStopTime : MonoBehaviour
{
    [SerializeField]
    private GameObject[] Elements;

    private TimeScaleHandler timeScaleHandler;

    void Awake()
    {
        if (timeScaleHandler == null)
        {
            timeScaleHandler = Singleton<TimeScaleHandler>.GetInstance();
        }

        // Without a handler instance nothing is subscribed, and OnDestroy finds the field null and
        // skips unsubscribing.
        if (timeScaleHandler == null)
            return;

        timeScaleHandler.OnTimeStopped += TimeStopped;
        timeScaleHandler.OnTimeStarted += TimeStarted;
    }

    private void TimeStopped()
    {
        foreach (GameObject obj in Elements)
        {
            obj.SetActive(false);
        }
    }

    private void TimeStarted()
    {
        foreach (GameObject obj in Elements)
        {
            obj.SetActive(true);
        }
    }

    void OnDestroy()
    {
        if (timeScaleHandler == null)
            return;

        timeScaleHandler.OnTimeStopped -= TimeStopped;
        timeScaleHandler.OnTimeStarted -= TimeStarted;
    }
}
