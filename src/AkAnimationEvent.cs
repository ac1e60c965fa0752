/*
 * Plays Wwise audio from animation events. An index selects an entry in eventName, may set the
 * matching Wwise switch on the source object, and then sends the event as a sound effect or as
 * music. The switches array is indexed with the same number as eventName. The last index whose
 * switch was set is remembered, so repeated calls with that index don't set it again.
 */
using UnityEngine;

/// Script to trigger wwise audio events from animation events
public class AkAnimationEvent : MonoBehaviour
{
    private const string OUT_OF_BOUNDS_WARNING = "Event number {0} out of bounds";

    [SerializeField]
    wwiseSWITCH[] switches;
    /// <summary>
    /// Starts at 0, so a first call with index 0 skips setting switch 0; any other index sets its
    /// switch and is remembered.
    /// </summary>
    int lastEventNumber = 0;

    public GameObject source;

    [SerializeField]
    bool checkIfInRange = false;

    // The name used to trigger the event
    public string[] eventName;

    // Index into eventName of each music event
    public enum MusicType { MAINSTATE }


    [System.Serializable]
    public class wwiseSWITCH
    {
        public string switchGroup;
        public string switchValue;
    }

    /// Trigger an event by position on array
    /// eventNumber: event position on array
    public void TriggerEvent(int eventNumber)
    {
        if (eventNumber < 0 || eventNumber >= eventName.Length)
        {
            TaldeDex.Log.w(OUT_OF_BOUNDS_WARNING, eventNumber);
            return;
        }

        // With no source assigned, falls back to this GameObject and stores it, so the fallback
        // persists.
        if (!source)
        {
            source = this.gameObject;
        }

        // Only eventName's bounds are checked above, so a non-empty switches array must be at
        // least as long as eventName.
        if (switches.Length > 0 && lastEventNumber != eventNumber)
        {
            AkSoundEngine.SetSwitch(switches[eventNumber].switchGroup, switches[eventNumber].switchValue, source);
            lastEventNumber = eventNumber;
        }

        WwiseEventManager.SendSFXEvent(eventName[eventNumber], source, checkIfInRange);
    }

    public void TriggerMusicEvent(int eventNumber)
    {
        if (eventNumber < 0 || eventNumber >= eventName.Length)
        {
            TaldeDex.Log.w(OUT_OF_BOUNDS_WARNING, eventNumber);
            return;
        }

        if (!source)
        {
            source = this.gameObject;
        }

        if (switches.Length > 0 && lastEventNumber != eventNumber)
        {
            AkSoundEngine.SetSwitch(switches[eventNumber].switchGroup, switches[eventNumber].switchValue, source);
            lastEventNumber = eventNumber;
        }

        WwiseEventManager.SendMusicEvent(eventName[eventNumber]);
    }
}
